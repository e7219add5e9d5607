// Scene 1, "main": the board for a versus match on one device (and its columns variant), the
// versus bar, the countdown, the pause buttons, the in-game menu, the new-team unlock panel and the
// phone/tablet layout parts (camera fitting, frame, pause button places).
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    // The board is 8x14 on a tablet; its centre sits at y -1.45, where the menu and the win text
    // are placed (Board.cs, MenuManager.cs), so the camera looks there.
    const float MainCentreY = -1.45f;

    static void MainScene()
    {
        Camera cam = MainCamera();
        cam.transform.position = new Vector3(0, MainCentreY, -10);
        cam.gameObject.AddComponent<AudioListener>();
        cameraShake shake = cam.gameObject.AddComponent<cameraShake>();
        shake.shake_decay = 2f;
        Persistent();
        MainCameraResize();

        // Looked up by the blocks as they wake, so it comes before the board.
        SpriteDictionary dictionary = Obj("SpriteDictionary").AddComponent<SpriteDictionary>();
        for (int i = 0; i < dictionary.facesBasic.Length; i++)
        {
            dictionary.facesBasic[i] = new RuntimeAnimatorController("face" + i);
        }
        ComputerPlayer cpu = Obj("CPU").AddComponent<ComputerPlayer>();
        cpu.enabled = false;

        VersusBar bar = MainVersusBar();
        MainBackgrounds();
        MainFrame();
        Transform[] pauseButtons = { MainPauseButton(0, 5f, 5.6f, 3.8f), MainPauseButton(1, -5f, -8.5f, -3.8f) };
        MainMenu(pauseButtons);
        MainCover();
        GameObject countdown = MainCountdown();
        MainWinLose();

        GameObject difficulty = Obj("DifficultyDisplay", null, 5f, MainCentreY, -1);
        difficulty.AddComponent<DifficultyDisplay>().text = difficulty.AddComponent<TMPro.TextMeshPro>();

        // The board: its local origin is the top-left corner of the grid (row i at y -i).
        GameObject boardObject = Obj("Board", null, -4f, MainCentreY + 7f, 0);
        Board board = boardObject.AddComponent<Board>();
        MainBoardParts(board);
        // Beside BlocksRoot, whose children all go back to the pool when the board resets.
        MainFloor(boardObject.transform, 0, 2f);
        MainFloor(boardObject.transform, 1, -16f);

        TutorialManager tutorial = boardObject.AddComponent<TutorialManager>();
        Set(tutorial, "CPU", cpu);
        Set(tutorial, "versusBar", bar);
        Set(tutorial, "tutorialClip", new AudioClip("tutorial", 60f));
        // The alert icons hear "barStopped" in every match, so they exist outside the tutorial too.
        Transform[] alerts = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject alert = Obj("alertIcon" + i, null, 0, MainCentreY, -2.5f);
            alert.SetActive(false);
            alerts[i] = alert.transform;
        }
        Set(tutorial, "alertIcons", alerts);
        MainTutorial(tutorial, alerts);

        IntroBoardAnimation intro = boardObject.AddComponent<IntroBoardAnimation>();
        intro.countdown = countdown;
        intro.bar = bar.transform.Find("bar").gameObject;
        intro.halfCircles = new[] { bar.transform.Find("halfCircle0").gameObject, bar.transform.Find("halfCircle1").gameObject };
        intro.stripes = new[] { bar.targets[0].Find("Stripes").gameObject, bar.targets[1].Find("Stripes").gameObject };
        intro.stripeHalfCircs = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject half = Obj("stripeHalfCirc" + i, bar.targets[i / 2]);
            half.AddComponent<MeshRenderer>();
            intro.stripeHalfCircs[i] = half;
        }
        intro.checkerMat = new Material();
        intro.pauseButtons = pauseButtons;

        Engine.RegisterResource("GameObjects/new character unlock", MainUnlockAsset());
    }

    /// <summary>The corners that the camera must show: the tablet board with the pause buttons
    /// beside it, or the narrower phone board with the buttons above and below it. It comes after
    /// the manager, which decides the phone layout (mobileMode) on the first launch.</summary>
    static void MainCameraResize()
    {
        GameObject resize = Obj("CameraResize", null, 0, MainCentreY);
        Obj("top", resize.transform, 0, 8f);
        Obj("bottom", resize.transform, 0, -8f);
        Obj("left", resize.transform, -6f, 0);
        Obj("right", resize.transform, 6f, 0);
        Obj("mobile top", resize.transform, 0, 8f);
        Obj("mobile bottom", resize.transform, 0, -8f);
        Obj("mobile left", resize.transform, -4.75f, 0);
        Obj("mobile right", resize.transform, 4.75f, 0);
        resize.AddComponent<CameraResize>();
    }

    /// <summary>The frame around the board, one drawing for each layout.</summary>
    static void MainFrame()
    {
        GameObject frame = Obj("BoardFrame", null, 0, MainCentreY, 1.5f);
        GameObject phone = Obj("phone", frame.transform);
        phone.AddComponent<SpriteRenderer>();
        phone.transform.localScale = new Vector3(6.4f, 11.4f, 1);
        GameObject tablet = Obj("tablet", frame.transform);
        tablet.AddComponent<SpriteRenderer>();
        tablet.transform.localScale = new Vector3(8.4f, 14.4f, 1);
        PhoneTabletVersions versions = frame.AddComponent<PhoneTabletVersions>();
        Set(versions, "phoneVersion", phone);
        Set(versions, "defaultVersion", tablet);
    }

    static ParticleSystem MainParticles(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = Obj(name, parent, x, y);
        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        ps.playOnAwake = false;
        return ps;
    }

    /// <summary>A spawned effect (particles and a renderer); callers add the receivers that its
    /// senders message.</summary>
    static GameObject MainFx(string name)
    {
        GameObject fx = Engine.CreatePrefab(name);
        fx.AddComponent<ParticleSystem>().playOnAwake = false;
        fx.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        return fx;
    }

    /// <summary>The board's roots and prefabs: slot, block, drag placeholder, poof and explosion.</summary>
    static void MainBoardParts(Board board)
    {
        board.SlotsRoot = Obj("SlotsRoot", board.transform).transform;
        board.BlocksRoot = Obj("BlocksRoot", board.transform).transform;
        GameObject slot = Engine.CreatePrefab("Slot");
        slot.AddComponent<SlotBehavior>();
        board.SlotPrefab = slot;
        board.BlockPrefab = MainBlockAsset("Block", 0);
        board.BlockPlaceholderPrefab = MainBlockAsset("BlockPlaceholder", -1);
        board.poofEffect = MainFx("poof");
        board.explosionClip = new AudioClip("explosion", 1.5f);
    }

    static void MainFloor(Transform parent, int player, float y)
    {
        // Landings past the last row freeze against these; the loser's blocks fall toward them.
        GameObject floor = Obj("floor" + player, parent, 0, y);
        floor.tag = "Block";
        floor.layer = player == 0 ? 13 : 15;
        floor.AddComponent<Rigidbody2D>().isKinematic = true;
        BoxCollider2D box = floor.AddComponent<BoxCollider2D>();
        box.size = new Vector2(8f, 1f);
        box.offset = new Vector2(4f, 0f);
    }

    /// <summary>The block prefab (character 0) or the drag placeholder (character -1).</summary>
    static GameObject MainBlockAsset(string name, int character)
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
        script.hitEffect = MainFx("hit");
        script.ringEffect = MainFx("stun ring");
        script.ringEffect.AddComponent<fxRingController>();
        Animation ring = script.ringEffect.AddComponent<Animation>();
        ring.playAutomatically = false;
        ring.AddClip("StunRingShort", 0.3f);
        ring.AddClip("StunRingLong", 0.5f);
        script.circleParticles = MainFx("circle particles");
        script.circleParticles.AddComponent<CircleParticlesController>();
        script.shatterEffect = MainFx("shatter");
        script.shatterEffect.AddComponent<ParticleController>();

        // Pivot: the sliced body, its face, drag trail and highlight (tk2dSlice.Awake).
        tk2dSlice slice = SlicePivot(block.transform);
        Transform pivot = slice.transform;
        if (character < 0)
        {
            // The placeholder is never coloured by the board; its slice still needs a set to darken.
            slice.characterSet = "basic";
            slice.character = 0;
        }
        MainParticles("BlockDragTrail", pivot);
        Obj("highlight", pivot, 0, 0, 0.05f).AddComponent<Animator>();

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

    /// <summary>The dividing line that the sent groups push: slider, goal targets, music.</summary>
    static VersusBar MainVersusBar()
    {
        GameObject root = Obj("VersusBar", null, 0, MainCentreY + 6.3f, -0.5f);
        AudioSource music = root.AddComponent<AudioSource>();
        music.playOnAwake = false;
        music.loop = true;
        VersusBar bar = root.AddComponent<VersusBar>();
        // The first overtime truncate comes after one play of bgm.
        bar.bgm = new AudioClip("bgm", 60f);
        bar.bgmFast = new AudioClip("bgm fast", 60f);
        bar.bossBgm = new AudioClip("boss bgm", 90f);
        bar.bossBgmFast = new AudioClip("boss bgm fast", 60f);
        bar.TruncateClip = new AudioClip("truncate", 0.5f);
        music.clip = bar.bgm;
        bar.explodeFX = MainFx("explode");
        bar.hitFX = MainFx("bar hit");
        Set(bar, "barMat", new Material());

        Obj("bar", root.transform, 0, -6.3f).AddComponent<MeshRenderer>();
        Obj("halfCircle0", root.transform, 0, -0.26f).AddComponent<MeshRenderer>();
        Obj("halfCircle1", root.transform, 0, -12.35f).AddComponent<MeshRenderer>();
        for (int i = 0; i < 2; i++)
        {
            Transform target = Obj("target" + i, root.transform, 0, i == 0 ? -0.2574613f : -12.34606f).transform;
            target.gameObject.AddComponent<TargetBehavior>().versusbar = bar;
            Obj("Stripes", target).AddComponent<MeshRenderer>().sharedMaterial = new Material();
            bar.targets[i] = target;
        }

        GameObject slider = Obj("slider", root.transform, 0, -6.3f, -0.1f);
        slider.AddComponent<tk2dSprite>();
        Animation ping = slider.AddComponent<Animation>();
        ping.playAutomatically = false;
        ping.AddClip("slider_ping", 0.5f);
        bar.slider = slider.transform;
        Obj("StretchLine", slider.transform).AddComponent<MeshRenderer>();
        GameObject line = Obj("line", slider.transform);
        line.AddComponent<MeshRenderer>();
        bar.line = line.transform;
        Obj("slider_ping", slider.transform).AddComponent<MeshRenderer>();
        Obj("Clipped Slider1", slider.transform).AddComponent<MeshRenderer>();

        for (int i = 0; i < 2; i++)
        {
            bar.playerHPtext[i] = Obj("HP" + i, root.transform, 5f, i == 0 ? -1f : -11.6f).AddComponent<TextMesh>();
        }
        ParticleSystem[] panic = new ParticleSystem[16];
        for (int i = 0; i < panic.Length; i++)
        {
            // One per column and side: 0-7 on player 0's wall, 8-15 on player 1's.
            panic[i] = MainParticles("columnPanic" + i, root.transform, -3.5f + i % 8, i < 8 ? -0.3f : -12.3f);
            panic[i].gameObject.SetActive(false);
        }
        Set(bar, "columnPanicParticles", panic);
        ParticleSystem[] hits = new ParticleSystem[8];
        for (int i = 0; i < hits.Length; i++)
        {
            hits[i] = MainParticles("lineHit" + i, line.transform, -3.5f + i, 0);
            hits[i].gameObject.SetActive(false);
        }
        Set(bar, "lineHitParticles", hits);
        return bar;
    }

    /// <summary>The player backgrounds and the per-column backgrounds of the columns board.</summary>
    static void MainBackgrounds()
    {
        Obj("p0_bg", null, 0, MainCentreY + 3.5f, 2).AddComponent<SpriteRenderer>();
        Obj("p1_bg", null, 0, MainCentreY - 3.5f, 2).AddComponent<SpriteRenderer>();
        for (int i = 0; i < 8; i++)
        {
            Obj("p1_bg" + i, null, -3.5f + i, MainCentreY - 3.5f, 1.9f).AddComponent<SpriteRenderer>();
            GameObject column = Obj("columnsBG" + i, null, -3.5f + i, MainCentreY, 1.8f);
            column.AddComponent<SpriteRenderer>();
            MainParticles("columnParticle0", column.transform, 0, 6.5f);
            MainParticles("columnParticle1", column.transform, 0, -6.5f);
        }
    }

    /// <summary>A corner pause button (x on a tablet, phoneX on a phone), which the intro and the
    /// menu slide off and back.</summary>
    static Transform MainPauseButton(int player, float x, float y, float phoneX)
    {
        GameObject go = Obj("PauseButton" + player, null, x, y, -2);
        if (player == 0)
        {
            go.transform.localEulerAngles = new Vector3(0, 0, 180);
        }
        PhoneModePosition place = go.AddComponent<PhoneModePosition>();
        Set(place, "defaultPos", new Vector3(x, y, -2));
        Set(place, "phonePos", new Vector3(phoneX, y, -2));
        go.AddComponent<tk2dSprite>();
        go.AddComponent<SimpleButton>().touchRect = new Rect(0, 0, 1.5f, 1.5f);
        go.AddComponent<PauseButton>().player = player;
        LerpToTarget lerp = go.AddComponent<LerpToTarget>();
        lerp.ignoreTimeScale = true;
        return go.transform;
    }

    static GameObject MainMenuItem(Transform menu, string name, float x, float y = 0)
    {
        GameObject item = Obj(name, menu, x, y);
        item.AddComponent<tk2dSprite>();
        item.AddComponent<SimpleButton>().touchRect = new Rect(0, 0, 2f, 2f);
        item.AddComponent<GenericButtonBehavior>();
        return item;
    }

    static void MainMenuButton(GameObject item, string loadLevel, GameMode gameMode = GameMode.Versus)
    {
        MenuButton button = item.AddComponent<MenuButton>();
        button.loadLevel = loadLevel;
        button.gameMode = gameMode;
    }

    /// <summary>The pause and game-over menu, parked off screen until it opens.</summary>
    static void MainMenu(Transform[] pauseButtons)
    {
        GameObject menu = Obj("Menu", null, -18.24f, MainCentreY, -2);
        menu.transform.localScale = new Vector3(0.9f, 0.9f, 1);
        MenuManager manager = menu.AddComponent<MenuManager>();
        manager.pauseButtons = pauseButtons;

        GameObject play = MainMenuItem(menu.transform, "play", 0);
        Obj("arrow", play.transform, 0.07f, 0);
        play.AddComponent<PauseButton>();
        MainMenuButton(MainMenuItem(menu.transform, "main menu", -2.5f), "title");
        GameObject rematch = MainMenuItem(menu.transform, "rematch", 2.5f);
        MainMenuButton(rematch, "reset");
        Obj("sprite", rematch.transform).AddComponent<tk2dSprite>();
        MainMenuButton(MainMenuItem(menu.transform, "character select", 2.5f), "charSelectv2");
        MainMenuItem(menu.transform, "nextLevel", 0).AddComponent<NextLevelButton>();
        // The share buttons sit below the row of the other items (MenuManager keeps their height),
        // the ad offer below them.
        MainMenuItem(menu.transform, "share image", 0).AddComponent<ShareButton>().transform.localPosition = new Vector3(0, -2.5f, 0);
        MainMenuItem(menu.transform, "share video", 0).transform.localPosition = new Vector3(0, -2.5f, 0);
        WatchAdButton(Obj("Ads Buttons", menu.transform, 0, -4.5f).transform);
        Obj("finalscore", menu.transform, 0, 2f).AddComponent<TextMesh>();
        Obj("highscore", menu.transform, 0, 3f).AddComponent<TextMesh>();
        Obj("Leaderboard", menu.transform, 0, -3f);
    }

    static void MainCover(float y = MainCentreY)
    {
        GameObject cover = Obj("GameOverCover", null, 0, y, -1.9f);
        tk2dSlicedSprite sprite = cover.AddComponent<tk2dSlicedSprite>();
        sprite.color = new Color(0, 0, 0, 0);
        cover.AddComponent<intermediateAnimatorSliced>().sprite = sprite;
        cover.AddComponent<MeshRenderer>().enabled = false;
    }

    /// <summary>3, 2, 1, go: the clip's events start the music and then the match.</summary>
    static GameObject MainCountdown()
    {
        GameObject countdown = Obj("countdown", null, 0, MainCentreY, -3);
        Obj("text", countdown.transform).AddComponent<TextMesh>();
        AudioSource intro = countdown.AddComponent<AudioSource>();
        intro.playOnAwake = false;
        intro.clip = new AudioClip("intro", 3f);
        countdown.AddComponent<ParticleSystem>().playOnAwake = false;
        countdown.AddComponent<Countdown>();
        Animator clip = countdown.AddComponent<Animator>();
        clip.AddEvent(null, 0f, "playIntroMusic");
        clip.AddEvent(null, 0f, "setText", "3");
        clip.AddEvent(null, 1f, "setText", "2");
        clip.AddEvent(null, 2f, "setText", "1");
        clip.AddEvent(null, 3f, "setText", "GO!");
        clip.AddEvent(null, 3f, "particleBurst");
        clip.AddEvent(null, 3f, "gameStart");
        clip.AddEvent(null, 3.5f, "disable");
        // Active in the scene: the intro (or the arcade) hides it before its clip plays.
        return countdown;
    }

    static void MainWinLose()
    {
        GameObject root = Obj("winloseRoot", null, 0, MainCentreY, -2);
        string[] names = { "WinText", "LoseText" };
        string[] words = { "WIN!", "LOSE" };
        for (int i = 0; i < 2; i++)
        {
            GameObject text = Obj(names[i], root.transform, 0, 0, -1);
            text.transform.localScale = Vector3.zero;
            text.AddComponent<TextMesh>().text = words[i];
            // Board sets the "Win" or "Lose" trigger; the clips only animate the text.
            text.AddComponent<Animator>();
        }
    }

    /// <summary>The panel that reveals a team earned by match count: its team of four blocks
    /// behind a lock; a tap opens the lock, the next tap opens the menu.</summary>
    static GameObject MainUnlockAsset()
    {
        GameObject unlock = Engine.CreatePrefab("new character unlock");
        unlock.AddComponent<SimpleButton>().touchRect = new Rect(0, 0, 6f, 6f);
        NewCharacterUnlock script = unlock.AddComponent<NewCharacterUnlock>();

        GameObject team = Team(Obj("group", unlock.transform));
        team.GetComponent<CharacterSliderCharacter>().characterSet = "basic";
        Set(script, "group", team.GetComponent<CharacterSliderCharacter>());

        GameObject lockSprite = Obj("lock", unlock.transform, 0, 0, -0.5f);
        lockSprite.AddComponent<tk2dSprite>();
        Set(script, "lockSprite", lockSprite.transform);
        ParticleSystem[] particles = new ParticleSystem[4];
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i] = MainParticles("particles" + i, unlock.transform);
            particles[i].gameObject.SetActive(false);
        }
        Set(script, "particles", particles);
        return unlock;
    }
}
