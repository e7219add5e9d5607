// Scene 3, "survival": one board whose bottom side (player 1) is filled by half-rows falling
// from the top; sent groups fly off the top for points. The score, the level, the finger hint,
// the pull listener over the board, one pause button and the pause / game-over menu.
using System.Reflection;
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
            Cover();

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
            board.SlotsRoot = Obj("SlotsRoot", boardObject.transform).transform;
            board.BlocksRoot = Obj("BlocksRoot", boardObject.transform).transform;
            Floor(board.BlocksRoot);
            GameObject slot = Engine.CreatePrefab("Slot");
            slot.AddComponent<SlotBehavior>();
            board.SlotPrefab = slot;
            board.BlockPrefab = BlockAsset("Block", 0);
            board.BlockPlaceholderPrefab = BlockAsset("BlockPlaceholder", -1);
            board.poofEffect = Fx("poof");
            board.explosionClip = new AudioClip("explosion", 1.5f);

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

        /// <summary>Sets a serialized private field of a game script, as the inspector would.</summary>
        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        static ParticleSystem Particles(string name, Transform parent, float x = 0, float y = 0)
        {
            GameObject go = Obj(name, parent, x, y);
            ParticleSystem ps = go.AddComponent<ParticleSystem>();
            ps.playOnAwake = false;
            return ps;
        }

        /// <summary>A spawned effect: particles, plus the receivers that its senders message.</summary>
        static GameObject Fx(string name)
        {
            GameObject fx = Engine.CreatePrefab(name);
            fx.AddComponent<ParticleSystem>().playOnAwake = false;
            fx.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            return fx;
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

        static void Floor(Transform blocksRoot)
        {
            // A block falling in an empty column lands on this, one row below the last.
            GameObject floor = Obj("floor1", blocksRoot, 0, -15f);
            floor.tag = "Block";
            floor.layer = 15;
            floor.AddComponent<Rigidbody2D>().isKinematic = true;
            BoxCollider2D box = floor.AddComponent<BoxCollider2D>();
            box.size = new Vector2(8f, 1f);
            box.offset = new Vector2(4f, 0f);
        }

        /// <summary>The block prefab (character 0) or the drag placeholder (character -1).</summary>
        static GameObject BlockAsset(string name, int character)
        {
            GameObject block = Engine.CreatePrefab(name);
            block.tag = "Block";
            block.layer = 13;
            Rigidbody2D body = block.AddComponent<Rigidbody2D>();
            body.isKinematic = true;
            body.gravityScale = 0;
            BoxCollider2D box = block.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(0.9f, 0.99f);
            box.offset = new Vector2(0.45f, -0.495f);
            Animation poke = block.AddComponent<Animation>();
            poke.playAutomatically = false;
            poke.AddClip("BlockPoked", 0.3f);
            Block script = block.AddComponent<Block>();
            script.character = character;
            script.swipeClip = new[] { new AudioClip("swipe", 0.2f), new AudioClip("swipe fireball", 0.3f) };
            script.crashClip = new AudioClip("crash", 0.5f);
            script.fallClip = new AudioClip("fall", 1f);
            script.poofClip = new AudioClip("poof", 0.5f);
            script.growClip = new AudioClip("grow", 0.5f);
            script.clickClip = new AudioClip("click", 0.1f);
            script.hitEffect = Fx("hit");
            script.ringEffect = Fx("stun ring");
            script.ringEffect.AddComponent<fxRingController>();
            Animation ring = script.ringEffect.AddComponent<Animation>();
            ring.playAutomatically = false;
            ring.AddClip("StunRingShort", 0.3f);
            ring.AddClip("StunRingLong", 0.5f);
            script.circleParticles = Fx("circle particles");
            script.circleParticles.AddComponent<CircleParticlesController>();
            script.shatterEffect = Fx("shatter");
            script.shatterEffect.AddComponent<ParticleController>();

            // Pivot: the sliced body, its face, drag trail and highlight (tk2dSlice.Awake).
            GameObject pivot = Obj("Pivot", block.transform);
            tk2dSlicedSprite sprite = pivot.AddComponent<tk2dSlicedSprite>();
            intermediateAnimatorSliced animator = pivot.AddComponent<intermediateAnimatorSliced>();
            animator.sprite = sprite;
            tk2dSlice slice = pivot.AddComponent<tk2dSlice>();
            slice.nineslice = sprite;
            if (character < 0)
            {
                slice.characterSet = "basic";
                slice.character = 0;
            }
            GameObject face = Obj("face", pivot.transform, 0.45f, -0.45f, -0.1f);
            GameObject faceSprite = Obj("faceSprite", face.transform);
            faceSprite.AddComponent<SpriteRenderer>();
            faceSprite.AddComponent<Animator>();
            faceSprite.AddComponent<FaceController>();
            Particles("BlockDragTrail", pivot.transform, 0.45f, -0.45f);
            Obj("highlight", pivot.transform, 0.45f, -0.45f, 0.05f).AddComponent<Animator>();

            GameObject buttonBase = Obj("ButtonBase", block.transform, 0, 0, 0.1f);
            Set(slice, "buttonBase", buttonBase.AddComponent<tk2dSlicedSprite>());
            Set(script, "buttonBase", buttonBase);

            Obj("StunCount", block.transform, 0.45f, -0.45f, -0.2f).AddComponent<TMPro.TextMeshPro>();
            GameObject stunRing = Obj("StunRing", block.transform, 0.45f, -0.45f, -0.2f);
            GameObject arc = Obj("arc", stunRing.transform);
            arc.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            Obj("lock", stunRing.transform).AddComponent<tk2dSprite>();
            Set(stunRing.AddComponent<StunBehavior>(), "arc", arc);
            return block;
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

        static GameObject MenuItem(Transform menu, string name, float x, float y = 0)
        {
            GameObject item = Obj(name, menu, x, y);
            item.AddComponent<tk2dSprite>();
            item.AddComponent<SimpleButton>().touchRect = new Rect(0, 0, 2f, 2f);
            item.AddComponent<GenericButtonBehavior>();
            return item;
        }

        static void LevelButton(GameObject item, string loadLevel)
        {
            MenuButton button = item.AddComponent<MenuButton>();
            button.loadLevel = loadLevel;
            button.gameMode = GameMode.Survival;
        }

        /// <summary>The pause and game-over menu, parked off screen until it opens at the camera.</summary>
        static void Menu(Transform pauseButton)
        {
            GameObject menu = Obj("Menu", null, -18.24f, 0, -2);
            menu.transform.localScale = new Vector3(0.9f, 0.9f, 1);
            MenuManager manager = menu.AddComponent<MenuManager>();
            manager.pauseButtons = new Transform[] { null, pauseButton };

            GameObject play = MenuItem(menu.transform, "play", 0);
            Obj("arrow", play.transform, 0.07f, 0);
            play.AddComponent<PauseButton>();
            LevelButton(MenuItem(menu.transform, "main menu", -2.5f), "title");
            GameObject rematch = MenuItem(menu.transform, "rematch", 2.5f);
            LevelButton(rematch, "reset");
            Obj("sprite", rematch.transform).AddComponent<tk2dSprite>();
            MenuItem(menu.transform, "share image", 0, -2.5f).AddComponent<ShareButton>();
            Obj("Ads Buttons", menu.transform, 0, -4.5f);
            Obj("finalscore", menu.transform, 0, 3f).AddComponent<TextMesh>();
            Obj("highscore", menu.transform, 0, 2f).AddComponent<TextMesh>();
            Obj("Leaderboard", menu.transform, 2.5f, -2.5f);
        }

        static void Cover()
        {
            GameObject cover = Obj("GameOverCover", null, 0, 0, -1.9f);
            tk2dSlicedSprite sprite = cover.AddComponent<tk2dSlicedSprite>();
            sprite.color = new Color(0, 0, 0, 0);
            cover.AddComponent<intermediateAnimatorSliced>().sprite = sprite;
            cover.AddComponent<MeshRenderer>().enabled = false;
        }
    }
}
