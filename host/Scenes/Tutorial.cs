// The tutorial's parts of the board scene "main": what TutorialManager and its comic and finger
// demo look up.
using UnityEngine;

public static partial class Scenes
{
    static void MainTutorial(TutorialManager tutorial, Transform[] alerts)
    {
        foreach (Transform alert in alerts)
        {
            alert.gameObject.AddComponent<tk2dSprite>();
            alert.gameObject.AddComponent<TutorialAlertBehavior>();
        }

        // The drag demos: a finger that presses on a block and, once down, carries it to its target.
        TutorialFingerBehavior[] fingers = new TutorialFingerBehavior[2];
        for (int i = 0; i < 2; i++)
        {
            fingers[i] = TutorialFinger(Obj("fingerExample" + i, null, 0, MainCentreY, -2));
        }
        Set(tutorial, "fingerExample", fingers);

        // The goal diagrams and the lane arrows (parked; the tutorial places them).
        GameObject[] diagrams = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            diagrams[i] = Obj("diagram" + i, null, 0, MainCentreY, 1.19f);
            diagrams[i].AddComponent<tk2dSprite>();
            diagrams[i].SetActive(false);
        }
        Set(tutorial, "diagram1", diagrams);
        Transform[] arrows = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject arrow = Obj("arrow" + i, null, 0, MainCentreY, -2);
            arrow.AddComponent<tk2dSprite>();
            arrow.SetActive(false);
            arrows[i] = arrow.transform;
        }
        Set(tutorial, "arrows", arrows);

        // The tap hint is the same finger, whose "tap" trigger plays a press.
        Engine.RegisterResource("GameObjects/finger example", TutorialFinger(Engine.CreatePrefab("finger example")).gameObject);
        Engine.RegisterResource("GameObjects/tutorial comic root", TutorialComicAsset());
    }

    /// <summary>The finger: its "finger down" clip presses, then lets it move (startMoving).</summary>
    static TutorialFingerBehavior TutorialFinger(GameObject finger)
    {
        finger.AddComponent<tk2dSprite>();
        Animator clip = finger.AddComponent<Animator>();
        clip.AddEvent("finger down", 0f, "stopMoving");
        clip.AddEvent("finger down", 0.5f, "startMoving");
        return finger.AddComponent<TutorialFingerBehavior>();
    }

    /// <summary>The comic: a picture panel, two captions and the prev, next and close buttons.</summary>
    static GameObject TutorialComicAsset()
    {
        GameObject comic = Engine.CreatePrefab("tutorial comic root");
        Transform[] panels = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            panels[i] = Obj("panel" + i, comic.transform, 0, 0, -0.1f).transform;
            panels[i].localScale = Vector3.zero;
        }
        GameObject picture = Obj("comic", panels[3], 0, 0.5f, -0.1f);
        SpriteRenderer sprite = picture.AddComponent<SpriteRenderer>();
        sprite.sprite = new Sprite("comic page 1");
        Transform[] text = new Transform[2];
        string[] captions = { "make groups of four or more", "tap a group to send it" };
        for (int i = 0; i < 2; i++)
        {
            GameObject caption = Obj("text" + i, comic.transform, 0, -2.2f, -0.2f);
            caption.AddComponent<TMPro.TextMeshPro>().text = captions[i];
            caption.SetActive(false);
            text[i] = caption.transform;
        }
        Transform[] buttons = new Transform[3];
        string[] names = { "prevPanel", "nextPanel", "closeComic" };
        float[] xs = { -2.5f, 2.5f, 2.5f };
        for (int i = 0; i < 3; i++)
        {
            GameObject button = Obj(names[i], comic.transform, xs[i], -3.2f, -0.3f);
            button.AddComponent<tk2dSprite>();
            SimpleButton simple = button.AddComponent<SimpleButton>();
            simple.touchRect = new Rect(0, 0, 1.5f, 1.5f);
            Set(simple, "sendUpwards", names[i]);
            button.AddComponent<GenericButtonBehavior>();
            buttons[i] = button.transform;
        }
        TutorialComic script = comic.AddComponent<TutorialComic>();
        // The prefab is the bottom player's; the tutorial turns the first copy to player 0.
        script.player = 1;
        Set(script, "comicSprite", sprite);
        Set(script, "panels", panels);
        Set(script, "text", text);
        Set(script, "buttons", buttons);
        Set(script, "sprites", new[] { sprite.sprite, new Sprite("comic page 2") });
        Set(script, "columnSprites", new[] { new Sprite("columns page 1"), new Sprite("columns page 2") });
        return comic;
    }
}
