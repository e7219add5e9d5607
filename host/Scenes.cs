// The scenes of the build, in build order, each built in code with what the game's scripts look
// up (there are no scene files); art and audio are blank placeholders.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        // The project's script execution order: a block's slice is set up before the block uses it.
        Engine.SetExecutionOrder(typeof(tk2dSlice), -100);
        Engine.RegisterScene("title", Title);
        Engine.RegisterScene("main", MainScene);
        Engine.RegisterScene("charSelectv2", CharSelect);
        Engine.RegisterScene("survival", Survival);
    }

    /// <summary>A new object under parent (a root when null) at a local position.</summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>Sets a serialized field of a game script (private ones too), as the inspector would.</summary>
    static void Set(object target, string field, object value)
    {
        FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        f.SetValue(target, f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, value) : value);
    }

    /// <summary>A team as the character slider and the unlock panel show it: four blocks in its
    /// colours (each with its slice on a centred "Pivot") over stripes and a gray plate.</summary>
    static GameObject Team(GameObject team)
    {
        team.AddComponent<CharacterSliderCharacter>();
        Animation picked = team.AddComponent<Animation>();
        picked.playAutomatically = false;
        picked.AddClip("SelectGroupTapped", 0.3f);
        picked.AddClip("SelectGroupFlicked", 0.3f);
        Obj("Stripes", team.transform, 0, 0, 0.2f).AddComponent<MeshRenderer>();
        Obj("graybg", team.transform, 0, 0, 0.3f).AddComponent<tk2dSprite>();
        GameObject blocks = Obj("Blocks", team.transform);
        for (int c = 0; c < 4; c++)
        {
            SliceBlock("Block" + c, blocks.transform, c % 2 == 0 ? -1f : 0f, c < 2 ? 1f : 0f, c);
        }
        return team;
    }

    /// <summary>The camera tagged MainCamera, orthographic as in every scene of the game.</summary>
    static Camera MainCamera(float size = 8f)
    {
        GameObject go = Obj("Main Camera", null, 0, 0, -10);
        go.tag = "MainCamera";
        Camera cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = size;
        return cam;
    }

    /// <summary>What every scene carries so that it can also start first: the persistent
    /// GameManager (with its arcade and stripe cover children) and the touch input.</summary>
    static void Persistent()
    {
        if (GameManager.manager != null)
        {
            // Already carried over from an earlier scene; a second copy would only destroy itself,
            // after its arcade had moved a second Lives into this scene's menu.
            return;
        }
        GameObject manager = Obj("GameManager");
        GameManager gm = manager.AddComponent<GameManager>();
        manager.AddComponent<Screenshot>();
        // The arcade ladder sits right of the board, where the camera goes to show the challengers.
        GameObject arcade = Obj("ArcadeMode", manager.transform, 17f, -3f);
        gm.arcade = arcade.AddComponent<ArcadeMode>();
        Obj("Blocks", arcade.transform);
        gm.arcade.blockPrefab = MainBlockAsset("ArcadeBlock", 0);
        gm.arcade.LineTick = Engine.CreatePrefab("LineTick");
        gm.arcade.Line = Obj("Line", arcade.transform, 0, -0.5f).AddComponent<tk2dSlicedSprite>();

        // Three lives: each a small block whose face hears setNumBlocks and whose clip drops it.
        gm.arcade.Lives = Obj("Lives", arcade.transform);
        GameObject[] lives = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            lives[i] = ArcadeSliceBlock("life" + i, gm.arcade.Lives.transform, -1.2f + 1.2f * i, 0).gameObject;
            Animation drop = lives[i].AddComponent<Animation>();
            drop.playAutomatically = false;
            drop.AddClip("LoseLife", 1f);
        }
        Set(gm.arcade.Lives.AddComponent<ArcadeLivesManager>(), "livesObjects", lives);

        ArcadeWinScreen(arcade.transform);
        GameObject stripes = Obj("StripeCover", manager.transform, 0, 0, -5f);
        for (int i = 0; i < 4; i++)
        {
            Obj("stripe" + i, stripes.transform, 0, -6f + 4f * i).transform.localScale = new Vector3(0, 1, 1);
        }
        gm.stripeCover = stripes.AddComponent<StripeCover>();
        GameObject input = Obj("VoInput");
        input.AddComponent<VoInput>().dontDestroy = true;
    }

    /// <summary>The arcade's win screen: clear badge, tier, run time, best time, new record,
    /// meteors; its clip's keys show the badge, the clear text and the time, and its events count
    /// the time up, launch the meteors and shake the camera.</summary>
    static void ArcadeWinScreen(Transform arcade)
    {
        GameObject win = Obj("ArcadeWinScreen", arcade, 0, 1.55f, -1f);
        ArcadeWinScreenController controller = win.AddComponent<ArcadeWinScreenController>();
        Set(controller, "clearBadge", Obj("clearBadge", win.transform, 0, 4f));
        Set(controller, "difficultyText", Obj("difficulty", win.transform, 0, 3f).AddComponent<TextMesh>());
        Set(controller, "clearText", Obj("clear", win.transform, 0, 2f));
        GameObject time = Obj("time", win.transform, 0, 0.5f);
        Set(controller, "timeRoot", time);
        Set(controller, "timeText", Obj("text", time.transform).AddComponent<TextMesh>());
        Set(controller, "timeTextCenti", Obj("centi", time.transform, 1.5f, 0).AddComponent<TextMesh>());
        GameObject best = Obj("bestTime", win.transform, 0, -0.5f);
        best.SetActive(false);
        best.AddComponent<Animation>().AddClip("bestTime", 0.5f);
        Set(controller, "bestTimeIcon", best);
        Set(controller, "bestTimeText", Obj("text", best.transform).AddComponent<TextMesh>());
        Set(controller, "bestTimeTextCenti", Obj("centi", best.transform, 1.5f, 0).AddComponent<TextMesh>());
        GameObject record = Obj("newRecord", win.transform, 0, -0.5f);
        record.SetActive(false);
        record.AddComponent<TextMesh>().text = "new record";
        record.AddComponent<Animation>().AddClip("newRecord", 0.5f);
        Obj("star", record.transform, 1.5f, 0);
        Set(controller, "newRecordGameObject", record);
        GameObject meteors = Obj("meteors", win.transform, 0, -3f);
        meteors.SetActive(false);
        for (int i = 0; i < 3; i++)
        {
            // They wake in the board scene when launched; the meteor script sits after the
            // slice on the pivot, so the slice wakes before it hears setCharacterSet.
            Set(ArcadeSliceBlock("meteor" + i, meteors.transform, -1.5f + 1.5f * i, 0).gameObject.AddComponent<ArcadeMeteorBlock>(), "delay", 0.2f * i);
        }
        Set(controller, "meteorRoot", meteors);
        Animation clip = win.AddComponent<Animation>();
        clip.playAutomatically = false;
        clip.AddClip("ArcadeWinScreen", 3f);
        // The badge is shown and scales in, then the clear text and the time show before they count up.
        for (int i = 1; i <= 4; i++)
        {
            clip.AddKey("ArcadeWinScreen", 0.1f * i, "clearBadge", Vector3.one * (i / 4f));
        }
        clip.AddKey("ArcadeWinScreen", 0.4f, "clear");
        clip.AddKey("ArcadeWinScreen", 0.4f, "time");
        clip.AddEvent("ArcadeWinScreen", 0.5f, "animateTime");
        clip.AddEvent("ArcadeWinScreen", 1.5f, "launchMeteors");
        clip.AddEvent("ArcadeWinScreen", 2f, "camShake");
    }

    /// <summary>A lone coloured block (no Block script): the slice on its centred "Pivot", which
    /// hears setCharacterSet, and the face that hears setNumBlocks. Returns the slice.</summary>
    static tk2dSlice SliceBlock(string name, Transform parent, float x, float y, int character)
    {
        GameObject block = Obj(name, parent, x, y);
        Obj("StunCount", block.transform).SetActive(false);
        tk2dSlice slice = SlicePivot(block.transform);
        slice.character = character;
        Set(slice, "buttonBase", Obj("ButtonBase", block.transform, 0, 0, 0.1f).AddComponent<tk2dSlicedSprite>());
        return slice;
    }

    /// <summary>A block's "Pivot": the sliced body and its slice, and the face. Its place is the anchor
    /// that resize scales by the block's size (0.5, -0.5: the centre); the face rests at the pivot,
    /// where FaceController leans it from.</summary>
    static tk2dSlice SlicePivot(Transform block)
    {
        GameObject pivot = Obj("Pivot", block, 0.5f, -0.5f);
        tk2dSlicedSprite sprite = pivot.AddComponent<tk2dSlicedSprite>();
        intermediateAnimatorSliced animator = pivot.AddComponent<intermediateAnimatorSliced>();
        animator.sprite = sprite;
        tk2dSlice slice = pivot.AddComponent<tk2dSlice>();
        slice.nineslice = sprite;
        slice.intermediate = animator;
        GameObject faceSprite = Obj("faceSprite", Obj("face", pivot.transform, 0, 0, -0.1f).transform);
        faceSprite.AddComponent<SpriteRenderer>();
        faceSprite.AddComponent<Animator>();
        faceSprite.AddComponent<FaceController>();
        return slice;
    }

    /// <summary>An arcade life or meteor: a block with its collider; no set yet (the sprite
    /// dictionary may wake later): setCharacterSet colours it.</summary>
    static tk2dSlice ArcadeSliceBlock(string name, Transform parent, float x, float y)
    {
        tk2dSlice slice = SliceBlock(name, parent, x, y, 0);
        slice.transform.parent.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.99f);
        return slice;
    }
}
