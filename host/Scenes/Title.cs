// Scene 0, "title": the title screen. Main screen at camera x=0 (modes, tutorial, help, ads
// menu, sign-in buttons, the instrument), the settings shelf to the left (camera x=-5 or -3.98),
// the help pages at x=10 and x=20.
using System;
using System.Reflection;
using Trollpants.CloudOnce.QuickStart;
using UnityEngine;

public static partial class Scenes
{
    static void Title()
    {
        Camera cam = MainCamera();
        Persistent();
        Set(cam.gameObject.AddComponent<NightModeSettings>(), "type", 0);    // Camera
        Obj("SpriteDictionary").AddComponent<SpriteDictionary>();
        GameObject background = Obj("Background", null, 0, 0, 10);
        background.AddComponent<tk2dSprite>();
        background.AddComponent<NightModeSettings>();   // a tk2d sprite by default
        TitleMainScreen();
        TitleSettings();
        TitleHelp();
        TitleInstrument();
        TitleButton("Leaderboards", null, 3.5f, 7f).AddComponent<LeaderboardVoButton>();
        TitleButton("Achievements", null, 5f, 7f).AddComponent<AchievementsVoButton>();
    }

    /// <summary>TitleMenu and what it moves: main items, one-player menu, back button, cover, ads menu.</summary>
    static void TitleMainScreen()
    {
        GameObject root = Obj("TitleMenu");
        root.tag = "AdObject";  // AdArcadeManager's adsMetaUpdated reaches positionAdsMenu
        GameObject logo = Obj("logo", root.transform, 0, 6.5f);
        logo.AddComponent<TextMesh>().text = "blocks";
        GameObject main = Obj("mainButtons", root.transform);
        TitleMode("onePlayer", main.transform, -2.5f, 3f, ModeSelect.onePlayer);
        TitleMode("twoPlayer", main.transform, 2.5f, 3f, ModeSelect.twoPlayer);
        TitleButton("tutorial", main.transform, -2.5f, 1f).AddComponent<MenuButton>().loadLevel = "howtoplayopen";
        TitleButton("howtoplay", main.transform, 2.5f, 1f).AddComponent<MenuButton>().loadLevel = "htpNext";

        GameObject onePlayer = Obj("1player", root.transform);
        TitleMode("match", onePlayer.transform, -2.5f, -3f, ModeSelect.onePlayerMatch);
        TitleMode("survival", onePlayer.transform, 2.5f, -3f, ModeSelect.survival).AddComponent<GenericButtonBehavior>();
        TitleArcade(onePlayer.transform);

        GameObject back = TitleMode("back", root.transform, -4.6f, -7f, ModeSelect.Back);
        back.AddComponent<LerpToTarget>();
        GameObject cover = Obj("cover", root.transform, 0, 24f);

        GameObject ads = Obj("adsMenu", root.transform, 0, -1f);
        ads.tag = "AdObject";
        ads.AddComponent<AdObjectState>();
        WatchAdButton(ads.transform);

        TitleMenu menu = root.AddComponent<TitleMenu>();
        Set(menu, "mainscreenGOs", new GameObject[] { logo, main });
        Set(menu, "backButton", back.transform);
        Set(menu, "cover", cover.transform);
        Set(menu, "onePlayerMenu", onePlayer.transform);
        Set(menu, "adsMenu", ads.transform);
    }

    /// <summary>The arcade in the one-player menu: five tier buttons (each shows its best time)
    /// and the button that starts the ladder against the CPU on the versus board.</summary>
    static void TitleArcade(Transform onePlayer)
    {
        for (int i = 0; i < GameData.arcadeLevelStrings.Length; i++)
        {
            GameObject tier = TitleButton(GameData.arcadeLevelStrings[i], onePlayer, -4f + 2f * i, 0.5f);
            tier.AddComponent<TextMesh>().text = GameData.arcadeLevelStrings[i];
            tier.AddComponent<LerpToScale>();
            tier.AddComponent<GenericButtonBehavior>();
            Obj("button", tier.transform).AddComponent<LerpToScale>();
            GameObject best = Obj("best", tier.transform, 0, -0.8f);
            best.AddComponent<LerpToScale>();
            ArcadeDifficultyButton button = tier.AddComponent<ArcadeDifficultyButton>();
            button.difficulty = i;
            Set(button, "displayBlock", best);
            Set(button, "time", Obj("time", best.transform).AddComponent<TextMesh>());
            Set(button, "timeCenti", Obj("centi", best.transform, 0.6f, 0).AddComponent<TextMesh>());
        }
        GameObject start = TitleButton("arcade", onePlayer, 0, -3f);
        start.AddComponent<TextMesh>().text = "arcade";
        start.AddComponent<GenericButtonBehavior>();
        MenuButton run = start.AddComponent<MenuButton>();
        run.gameMode = GameMode.Arcade;
        run.boardMode = "versus";
        run.CPUon = true;
        run.loadLevel = "main";
    }

    /// <summary>The shelf left of the title: both open/close pairs, the switches, the survival colours.</summary>
    static void TitleSettings()
    {
        GameObject open = TitleButton("SettingsButton", null, -5f, 7f);
        open.AddComponent<BoxCollider2D>();
        open.AddComponent<MenuButton>().loadLevel = "settingsopen";
        GameObject tab = TitleButton("ShelfTab", null, -5f, 5.5f);

        GameObject shelf = Obj("Settings", null, -8.5f, 0);
        GameObject close = TitleButton("SettingsClose", shelf.transform, 0, -5.5f);
        close.AddComponent<BoxCollider2D>();
        close.AddComponent<MenuButton>().loadLevel = "settingsclose";
        GameObject shelfClose = TitleButton("ShelfClose", shelf.transform, 1.6f, -5.5f);
        SettingsShelfToggle toggleOpen = tab.AddComponent<SettingsShelfToggle>();
        toggleOpen.toggleOpen = true;
        toggleOpen.other = shelfClose.GetComponent<SimpleButton>();
        shelfClose.AddComponent<SettingsShelfToggle>().other = tab.GetComponent<SimpleButton>();

        GameObject colors = TitleButton("SurvivalColors", shelf.transform, 1.6f, -1.5f);
        colors.AddComponent<AudioSource>().clip = new AudioClip("colour", 0.1f);
        tk2dSprite[] sprites = new tk2dSprite[4];
        for (int i = 0; i < 4; i++)
        {
            sprites[i] = Obj("block" + i, colors.transform, -0.3f + 0.2f * i, 0).AddComponent<tk2dSprite>();
        }
        Set(colors.AddComponent<SurvivalColors>(), "sprites", sprites);

        string[] prefs = { "music", "nightMode", "useBGs", "2AxisDrag", "strictAxisLocking", "lock survival colors", "video sharing" };
        for (int i = 0; i < prefs.Length; i++)
        {
            GameObject sw = TitleButton(prefs[i], shelf.transform, 0, 6f - 1.5f * i);
            sw.GetComponent<SimpleButton>().soundless = true;  // the switch picks click or note itself
            sw.AddComponent<AudioSource>().clip = new AudioClip("click", 0.05f);
            Obj("Check", Obj("Box", sw.transform).transform);
            PlayerPrefSwitch prefSwitch = sw.AddComponent<PlayerPrefSwitch>();
            prefSwitch.pref = prefs[i];
            if (prefs[i] == "lock survival colors")
            {
                Set(prefSwitch, "survivalColors", colors.transform);
            }
            if (prefs[i] == "video sharing")
            {
                sw.AddComponent<replaykitEnable>();
            }
        }
    }

    /// <summary>Help pages, opened at camera x=20 by htpNext: "howtoplaypage" at x=10 (back to the
    /// title, next) and "howtoplaypage2" at x=20 (back); "howtoplayscreen" covers page 2 until its
    /// close moves it off to x=-15.</summary>
    static void TitleHelp()
    {
        Transform first = Obj("howtoplaypage", null, 10f, 0).transform;
        HelpButton("htpBack", first, -3f, -6f);
        HelpButton("htpNext", first, 3f, -6f);
        HelpButton("htpBack", Obj("howtoplaypage2", null, 20f, 0).transform, -3f, -6f);
        HelpButton("howtoplayclose", Obj("howtoplayscreen", null, 20f, 0).transform, 3f, 6f);
    }

    /// <summary>A help button whose MenuButton's loadLevel is its name.</summary>
    static void HelpButton(string name, Transform page, float x, float y)
    {
        TitleButton(name, page, x, y).AddComponent<MenuButton>().loadLevel = name;
    }

    /// <summary>"Title Blocks": eight keys (ids 0-7; 0 and 7 hidden), their notes, the easter egg.</summary>
    static void TitleInstrument()
    {
        GameObject blocks = Obj("Title Blocks", null, 0, -5.2f);
        AudioClip[] notes = new AudioClip[8];
        GameObject[] keys = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            notes[i] = new AudioClip("note" + i, 0.5f);
            keys[i] = Obj("key" + i, blocks.transform, -5.25f + 1.5f * i, 0);
            Animation bounce = keys[i].AddComponent<Animation>();
            bounce.playAutomatically = false;
            bounce.AddClip("bounce", 0.3f);
            Obj("faceSprite", Obj("face", Obj("Pivot", keys[i].transform).transform).transform).AddComponent<Animator>();
            InstrumentKey key = keys[i].AddComponent<InstrumentKey>();
            key.touchRect = new Rect(0, 0, 1.4f, 1.4f);
            Set(key, "clip", notes[i]);
            Set(key, "id", i);
        }
        GameObject egg = Obj("mystery", blocks.transform, 0, -1.6f);
        egg.AddComponent<TextMesh>().text = "?";
        egg.SetActive(false);
        InstrumentManager manager = blocks.AddComponent<InstrumentManager>();
        Set(manager, "easterEgg", egg);
        Set(manager, "hiddenKeys", new GameObject[] { keys[0], keys[7] });
        Set(manager, "keyAudio", notes);
    }

    /// <summary>A SimpleButton whose round touch area (radius 0.6) is centred on the object.</summary>
    static GameObject TitleButton(string name, Transform parent, float x, float y)
    {
        GameObject go = Obj(name, parent, x, y);
        go.AddComponent<SimpleButton>().touchRadius = 0.6f;
        return go;
    }

    /// <summary>The ad offer: "watchAd", whose tap asks the ad stand-in for a rewarded ad.</summary>
    static void WatchAdButton(Transform parent)
    {
        TitleButton("watchAd", parent, 0, 0).AddComponent<WatchAd>();
    }

    static GameObject TitleMode(string name, Transform parent, float x, float y, ModeSelect mode)
    {
        GameObject go = TitleButton(name, parent, x, y);
        go.AddComponent<ModeSelectButton>().mode = mode;
        return go;
    }
}
