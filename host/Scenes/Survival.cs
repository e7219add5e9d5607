// Scene 3, "survival": one board whose bottom side (player 1) is filled by half-rows falling
// from the top; sent groups fly off the top for points. The score, the level, the finger hint,
// the pull listener over the board, one pause button and the pause / game-over menu.
using System.Reflection;
using Trollpants.CloudOnce.QuickStart;
using UnityEngine;

public static partial class Scenes
{
    static void Survival()
    {
        SurvivalParts.Build();
    }

    /// <summary>The builder and its helpers, nested so their names stay out of the other scenes' way.</summary>
    static class SurvivalParts
    {
        // The board's local origin is the top-left corner of the 8x14 grid (row i at y -i): the
        // grid spans y 6.5 to -7.5 and the drops appear just above it.
        const float BoardLeft = -4f;
        const float BoardTop = 6.5f;

        internal static void Build()
        {
            Camera cam = MainCamera();
            cam.gameObject.AddComponent<AudioListener>();
            cam.gameObject.AddComponent<cameraShake>().shake_decay = 2f;
            Persistent();

            // Looked up by the blocks as they wake and read by SurvivalMode.Awake, so before the board.
            SpriteDictionary dictionary = Obj("SpriteDictionary").AddComponent<SpriteDictionary>();
            for (int i = 0; i < dictionary.facesBasic.Length; i++)
            {
                dictionary.facesBasic[i] = new RuntimeAnimatorController("face" + i);
            }

            // The tinted background and the music (Board.PauseMusic pauses this source).
            GameObject bg = Obj("SurvivalBG", null, 0, 0, 5);
            tk2dSprite bgSprite = bg.AddComponent<tk2dSprite>();
            bg.AddComponent<intermediateAnimator>().sprite = bgSprite;
            AudioSource music = bg.AddComponent<AudioSource>();
            music.playOnAwake = false;
            music.loop = true;
            music.clip = new AudioClip("survival bgm", 120f);

            Obj("BlockPool").AddComponent<BlockPool>();

            Transform pause = PauseButton();
            Menu(pause);
            MainCover(0);

            GameObject score = Obj("Score", null, 0, BoardTop + 0.8f, -1);
            score.AddComponent<TextMesh>();
            score.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            score.AddComponent<TimerBehavior>();
            TextMesh level = Obj("Level", null, 3.2f, BoardTop + 0.8f, -1).AddComponent<TextMesh>();
            GameObject finger = Obj("FingerHint", null, 0, 0, -1.5f);
            finger.AddComponent<SpriteRenderer>();
            Animator fingerAnim = finger.AddComponent<Animator>();
            Animator[] columns = new Animator[8];
            for (int i = 0; i < columns.Length; i++)
            {
                GameObject column = Obj("columnBG" + i, null, BoardLeft + 0.5f + i, BoardTop - 7f, 4);
                column.AddComponent<SpriteRenderer>();
                columns[i] = column.AddComponent<Animator>();
            }

            // The pull listener covers the board; a downward pull that starts off the blocks drops a wave.
            GameObject pull = Obj("PullListener", null, 0, BoardTop - 7f, 1);
            pull.AddComponent<BoxCollider2D>().size = new Vector2(8f, 14f);
            pull.AddComponent<SurvivalPullListener>();

            GameObject boardObject = Obj("Board", null, BoardLeft, BoardTop, 0);
            Board board = boardObject.AddComponent<Board>();
            board.mode = "survival";
            MainBoardParts(board);
            MainFloor(board.BlocksRoot, 1, -15f);

            SurvivalMode survival = boardObject.AddComponent<SurvivalMode>();
            Set(survival, "levelText", level);
            Set(survival, "columnBG", columns);
            Set(survival, "fingerAnim", fingerAnim);
            survival.timer = score;
            survival.bgm = music.clip;
            survival.bgmFast = new AudioClip("survival bgm fast", 90f);
            survival.ding1 = new AudioClip("ding1", 0.5f);
            survival.ding2 = new AudioClip("ding2", 0.8f);
            survival.bgmSrc = music;
            survival.pointsEffectPrefab = PointsEffect();
        }

        /// <summary>The points popup: its clip per size starts the particles, then hides it for reuse.</summary>
        static GameObject PointsEffect()
        {
            GameObject popup = Engine.CreatePrefab("SurvivalPointsEffect");
            Obj("text", popup.transform).AddComponent<TMPro.TextMeshPro>();
            GameObject particles = Obj("particles", popup.transform);
            particles.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            particles.AddComponent<ParticleSystem>().playOnAwake = false;
            Animator animator = popup.AddComponent<Animator>();
            foreach (string size in new[] { "SmallPoints", "MediumPoints", "LargePoints", "HugePoints" })
            {
                animator.AddEvent(size, 0f, "startParticles");
                animator.AddEvent(size, 0.8f, "stopParticles");
                animator.AddEvent(size, 1f, "Disable");
            }
            popup.AddComponent<SurvivalPointsEffect>();
            return popup;
        }

        /// <summary>The one pause button, top left; the menu slides it off while open.</summary>
        static Transform PauseButton()
        {
            GameObject go = Obj("PauseButton", null, -3.5f, BoardTop + 0.8f, -2);
            go.AddComponent<tk2dSprite>();
            go.AddComponent<SimpleButton>().touchRect = new Rect(0, 0, 1.2f, 1.2f);
            go.AddComponent<PauseButton>().player = 1;
            go.AddComponent<LerpToTarget>().ignoreTimeScale = true;
            return go.transform;
        }

        /// <summary>The pause and game-over menu, parked off screen until it opens at the camera.</summary>
        static void Menu(Transform pauseButton)
        {
            GameObject menu = Obj("Menu", null, -18.24f, 0, -2);
            menu.transform.localScale = new Vector3(0.9f, 0.9f, 1);
            MenuManager manager = menu.AddComponent<MenuManager>();
            manager.pauseButtons = new Transform[] { null, pauseButton };

            GameObject play = MainMenuItem(menu.transform, "play", 0);
            Obj("arrow", play.transform, 0.07f, 0);
            play.AddComponent<PauseButton>();
            MainMenuButton(MainMenuItem(menu.transform, "main menu", -2.5f), "title", GameMode.Survival);
            GameObject rematch = MainMenuItem(menu.transform, "rematch", 2.5f);
            MainMenuButton(rematch, "reset", GameMode.Survival);
            Obj("sprite", rematch.transform).AddComponent<tk2dSprite>();
            MainMenuItem(menu.transform, "share image", 0, -2.5f).AddComponent<ShareButton>();
            WatchAdButton(Obj("Ads Buttons", menu.transform, 0, -4.5f).transform);
            Obj("finalscore", menu.transform, 0, 3f).AddComponent<TextMesh>();
            Obj("highscore", menu.transform, 0, 2f).AddComponent<TextMesh>();
            TitleButton("Leaderboard", menu.transform, 2.5f, -2.5f).AddComponent<LeaderboardVoButton>();
        }
    }
}
