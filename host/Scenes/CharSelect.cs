// Scene "charSelectv2": character select. Two team carousels (player 0 on top, turned to face
// the far side; player 1 at the bottom), the start plate between them, the board variant switch,
// the CPU level slider (one player) and the back buttons.
using TouchScript.Gestures;
using UnityEngine;

public static partial class Scenes
{
    static void CharSelect()
    {
        CharSelectParts.Build();
    }

    /// <summary>The builder and its helpers, nested so their names stay out of the other scenes' way.</summary>
    static class CharSelectParts
    {
        const int CarouselLayer = 8;
        const int DifficultyLayer = 9;

        internal static void Build()
        {
            MainCamera();
            Persistent();

            SpriteDictionary dictionary = Obj("SpriteDictionary").AddComponent<SpriteDictionary>();
            for (int i = 0; i < dictionary.facesBasic.Length; i++)
            {
                dictionary.facesBasic[i] = new RuntimeAnimatorController("faceBasic" + i);
            }

            GameObject root = Obj("ModeManager");
            ModeManager modes = root.AddComponent<ModeManager>();
            modes.DefaultScreen = Obj("DefaultScreen", root.transform);

            // The start plate: its "Tapped" clip calls LoadMain half a second in.
            modes.CharSelectManager = Obj("CharSelectManager", root.transform);
            GameObject plate = Obj("StartPlate", modes.CharSelectManager.transform);
            Animator plateAnimator = plate.AddComponent<Animator>();
            plateAnimator.AddEvent("Tapped", 0.5f, "LoadMain");
            BoxCollider2D plateCollider = plate.AddComponent<BoxCollider2D>();
            plateCollider.size = new Vector2(4f, 1.2f);
            plateCollider.enabled = false;
            plate.AddComponent<TapGesture>();
            plate.AddComponent<CharSelectMonitor>();
            Text("Text", plate.transform, 0, 0, "start");

            GameObject switchObject = Obj("BoardModeSwitch", root.transform, 3.6f, 0);
            Button(switchObject, "board");
            // The arrow points up for "versus"; the switch turns it down for "columns".
            Obj("arrow", switchObject.transform, 0, 0.5f).AddComponent<tk2dSprite>();
            modes.bmSwitch = switchObject.AddComponent<BoardModeSwitch>();

            for (int p = 0; p < 2; p++)
            {
                float side = p == 0 ? 1 : -1;
                GameObject back = Obj("BackButton" + p, root.transform, -3.6f, 7.2f * side);
                if (p == 0)
                {
                    back.transform.localEulerAngles = new Vector3(0, 0, 180);
                }
                Button(back, "back");
                back.AddComponent<ModeSelectButton>().mode = ModeSelect.Back;
                modes.BackButton[p] = back;
            }

            // Each side: the carousel (slid in by LerpToTarget to local y 1.26 or -1.26) and its team label.
            GameObject characterSet = CharacterSetPrefab();
            Transform[] halves = new Transform[2];
            for (int p = 0; p < 2; p++)
            {
                float side = p == 0 ? 1 : -1;
                GameObject half = Obj("Player" + p, null, 0, 3.4f * side);
                halves[p] = half.transform;

                GameObject label = Obj("TeamLabel" + p, half.transform, 0, -1.8f * side);
                if (p == 0)
                {
                    label.transform.localEulerAngles = new Vector3(0, 0, 180);
                }
                modes.CharacterSliderLabel[p] = label.AddComponent<Animator>();
                Text("Label", label.transform, 0, 0, "").AddComponent<TeamLabelBehavior>();

                GameObject holder = Obj("CharacterSlider" + p, half.transform, 0, 9f * side);
                holder.AddComponent<LerpToTarget>().speed = 8f;
                modes.CharacterSlider[p] = holder;
                GameObject slider = Obj("Slider", holder.transform);
                slider.layer = CarouselLayer;
                BoxCollider2D sliderCollider = slider.AddComponent<BoxCollider2D>();
                sliderCollider.size = new Vector2(4f, 3f);
                slider.AddComponent<TapGesture>();
                slider.AddComponent<FlickGesture>();
                AudioSource tick = slider.AddComponent<AudioSource>();
                tick.playOnAwake = false;
                tick.clip = new AudioClip("select", 0.2f);
                CharacterSlider carousel = slider.AddComponent<CharacterSlider>();
                carousel.player = p;
                Set(carousel, "characterSetPrefab", characterSet);
                Set(carousel, "labelAnimator", label);
            }

            modes.DifficultySlider = DifficultySlider(halves[0]);
        }

        /// <summary>One team of a carousel: four blocks in the team's colours over stripes and a gray
        /// plate; the slider instantiates one per entry of GameData.ourCharacters.</summary>
        static GameObject CharacterSetPrefab()
        {
            return Team(Engine.CreatePrefab("CharacterSet"));
        }

        /// <summary>The CPU level slider: the line, ten ticks and the handle (with its text) on the
        /// "Track", whose origin is the line's left end, and the preview block above.</summary>
        static GameObject DifficultySlider(Transform parent)
        {
            GameObject holder = Obj("DifficultySlider", parent, 0, 9f);
            holder.AddComponent<LerpToTarget>().speed = 8f;
            // fitLine spreads the ticks over 0.8 of the view's width from the track's origin.
            float halfLine = 0.4f * 2f * 8f * Screen.width / Screen.height;
            GameObject track = Obj("Track", holder.transform, -halfLine, 0);
            track.layer = DifficultyLayer;
            track.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1.4f);
            DifficultySliderMKII slider = track.AddComponent<DifficultySliderMKII>();
            Set(slider, "line", Obj("Line", holder.transform, 0, -0.3f).AddComponent<tk2dSlicedSprite>());
            Transform[] ticks = new Transform[10];
            for (int i = 0; i < ticks.Length; i++)
            {
                ticks[i] = Obj("Tick" + (i + 1), track.transform, 0, -0.3f).transform;
            }
            Set(slider, "difficultyTicks", ticks);
            GameObject handle = Obj("Handle", track.transform, 0, 0, -0.1f);
            handle.AddComponent<tk2dSprite>();
            Text("Text", handle.transform, 0, 0, "");
            Set(slider, "handle", handle.transform);

            GameObject preview = Obj("PreviewBlock", holder.transform, 0, 1.2f);
            DifficultySliderMKIIBlock block = preview.AddComponent<DifficultySliderMKIIBlock>();
            block.nineslice = preview.AddComponent<tk2dSlicedSprite>();
            block.face = Obj("Face", preview.transform, 0, 0, -0.1f).transform;
            GameObject[] faces = new GameObject[5];
            for (int i = 0; i < faces.Length; i++)
            {
                faces[i] = Obj(i == 4 ? "FaceX" : "Face" + i, block.face);
                faces[i].AddComponent<SpriteRenderer>();
            }
            Set(block, "faceSpriteArr", faces);
            GameObject aura = Obj("Aura", preview.transform);
            Set(block, "particleAura", aura.AddComponent<ParticleSystem>());
            Set(slider, "displayBlock", block);
            return holder;
        }

        /// <summary>A round SimpleButton (radius 0.8) with the pressed look.</summary>
        static void Button(GameObject go, string text)
        {
            go.AddComponent<tk2dSprite>();
            SimpleButton button = go.AddComponent<SimpleButton>();
            button.touchRadius = 0.8f;
            AudioSource click = go.AddComponent<AudioSource>();
            click.playOnAwake = false;
            click.clip = new AudioClip("click", 0.2f);
            go.AddComponent<GenericButtonBehavior>();
            Text("Text", go.transform, 0, 0, text);
        }

        static GameObject Text(string name, Transform parent, float x, float y, string text)
        {
            GameObject go = Obj(name, parent, x, y, -0.2f);
            go.AddComponent<TMPro.TextMeshPro>().text = text;
            return go;
        }
    }
}
