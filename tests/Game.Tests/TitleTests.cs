// The title scene's jobs (issue 3), driven by the host's typed commands.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TitleTests
{
    /// <summary>
    /// Boots the title scene, index 0. bypassDRM is true only across Engine.Boot, so only this boot
    /// reads the purchased state and later scenes start with the flag off.
    /// </summary>
    static List<string> Title(bool purchased = false)
    {
        List<string> lines = World.New();
        GameData.StartTutorial = GameData.CPUplayer = false;
        GameData.boardMode = "";
        GameData.bypassDRM = purchased;
        PlayerPrefs.SetInt("playedTutorial", 1);
        Engine.Boot(0);
        GameData.bypassDRM = false;
        World.Run("wait 0.5");
        return lines;
    }

    /// <summary>An object by path from its root, active or not.</summary>
    static GameObject At(string path)
    {
        // Splits at the first slash only, so "TitleMenu/1player/match" gives root "TitleMenu" and
        // the path "1player/match". Walking the roots and using Transform.Find reaches inactive
        // objects, which GameObject.Find skips.
        string[] parts = path.Split(new[] { '/' }, 2);
        foreach (GameObject root in Engine.RootObjects)
        {
            if (root.name == parts[0])
            {
                return parts.Length == 1 ? root : root.transform.Find(parts[1]).gameObject;
            }
        }
        return null;
    }

    /// <summary>The scene was asked for: loaded, or the host said it lacks it.</summary>
    static bool Asked(List<string> lines, string scene)
    {
        // Either message counts, so the check holds whether or not the host has the scene. The
        // trailing space stops a scene name from matching a longer name that starts with it.
        return lines.Exists(l => l == "no scene named " + scene || l.StartsWith("scene loaded: " + scene + " "));
    }

    static void CameraAt(float x)
    {
        // Compares to two decimal places.
        Assert.Equal(x, Camera.main.transform.position.x, 2);
    }

    /// <summary>Taps buttons in turn, each after checking that it stands in the camera's view.</summary>
    static void Tap(params string[] paths)
    {
        foreach (string path in paths)
        {
            // Viewport coordinates run from 0 to 1 across the view, so a button outside that range
            // fails the test before it is tapped. Each tap is followed by 1.1 seconds before the
            // next check.
            Vector3 v = Camera.main.WorldToViewportPoint(GameObject.Find(path).transform.position);
            Assert.True(v.x > 0 && v.x < 1 && v.y > 0 && v.y < 1, path + " is out of view");
            World.Run("tap " + path, "wait 1.1");
        }
    }

    [Fact]
    public void ModeChoice()
    {
        List<string> lines = Title();
        World.Run("tap TitleMenu/mainButtons/twoPlayer");
        Assert.True(Asked(lines, "charSelectv2"));
        Assert.Equal("versus", GameData.boardMode);
        Assert.False(GameData.CPUplayer);

        lines = Title();
        // match is fetched with At while it is still inactive, which GameObject.Find could not do.
        GameObject match = At("TitleMenu/1player/match");
        World.Run("tap TitleMenu/mainButtons/onePlayer", "wait 1");
        Assert.True(match.activeSelf && !At("TitleMenu/mainButtons").activeSelf);
        Assert.Equal(Vector3.one, match.transform.localScale);
        Assert.Equal(-7f, At("TitleMenu/back").transform.position.y, 2);
        // Escape acts like the back button and shows the main buttons again.
        World.Run("key Escape");
        Assert.True(!match.activeSelf && At("TitleMenu/mainButtons").activeSelf);
        World.Run("wait 1", "tap TitleMenu/mainButtons/onePlayer", "wait 1", "tap TitleMenu/back");
        Assert.False(match.activeSelf);
        World.Run("wait 1", "tap TitleMenu/mainButtons/onePlayer", "wait 1", "tap TitleMenu/1player/match");
        Assert.True(Asked(lines, "charSelectv2") && GameData.CPUplayer);
    }

    [Fact]
    public void HowToPlay()
    {
        List<string> lines = Title();
        Tap("TitleMenu/mainButtons/howtoplay");
        // Each htpBack moves the camera 10 left and htpNext moves it 10 right, so from 20 two
        // backs return to 0.
        CameraAt(20f);
        Tap("howtoplaypage2/htpBack");
        CameraAt(10f);
        Tap("howtoplaypage/htpNext");
        CameraAt(20f);
        Tap("howtoplaypage2/htpBack", "howtoplaypage/htpBack");
        CameraAt(0f);
        Tap("TitleMenu/mainButtons/howtoplay", "howtoplayscreen/howtoplayclose");
        // Closing moves howtoplayscreen to x -15. The page back buttons still return the camera to
        // 0, and the one-player menu then opens.
        Assert.Equal(-15f, At("howtoplayscreen").transform.position.x);
        Tap("howtoplaypage2/htpBack", "howtoplaypage/htpBack", "TitleMenu/mainButtons/onePlayer");
        CameraAt(0f);
        Assert.True(At("TitleMenu/1player/match").activeSelf);

        lines = Title();
        World.Run("tap TitleMenu/mainButtons/tutorial");
        Assert.True(GameData.StartTutorial);
        Assert.True(lines.Exists(l => l == "no scene with build index 1" || l.EndsWith("(index 1)")));
    }

    [Fact]
    public void SettingsSwitches()
    {
        List<string> lines = Title();
        World.Run("tap SettingsButton", "wait 0.7");
        CameraAt(-5f);
        string[] prefs = { "music", "nightMode", "useBGs", "2AxisDrag", "strictAxisLocking", "lock survival colors" };
        // Each pref is tapped once, so these are the values right after one toggle, and each
        // checkbox mirrors its value.
        int[] after = { 0, 1, 1, 0, 1, 1 };
        for (int i = 0; i < prefs.Length; i++)
        {
            World.Run("tap Settings/" + prefs[i]);
            Assert.Equal(after[i], PlayerPrefs.GetInt(prefs[i]));
            Assert.Equal(after[i] == 1, At("Settings/" + prefs[i] + "/Box/Check").activeSelf);
        }
        // With nightMode on, both the camera background and the Background sprite have a red
        // channel of 36/255.
        float night = 36f / 255;
        Assert.Equal(night, Camera.main.backgroundColor.r);
        Assert.Equal(night, At("Background").GetComponent<tk2dSprite>().color.r);
        World.Run("tap Settings/SurvivalColors");
        Assert.Equal("icecream", PlayerPrefs.GetString("survival color"));

        // Turning video sharing on logs a stop-recording call and stores 1.
        World.Run("tap Settings/video sharing", "wait 0.1");
        Assert.Contains("replaykit: stop recording", lines);
        Assert.Equal(1, PlayerPrefs.GetInt("video sharing"));
        Assert.True(At("Settings/video sharing/Box/Check").activeSelf);

        World.Run("tap Settings/SettingsClose", "wait 0.7");
        CameraAt(0f);
        World.Run("tap ShelfTab", "wait 0.7");
        // ShelfTab moves the camera to -3.98, and Escape brings it back to 0.
        CameraAt(-3.98f);
        World.Run("key Escape", "wait 0.7");
        CameraAt(0f);
    }

    [Fact]
    public void Instrument()
    {
        Title();
        World.Run("tap Title Blocks/key3");
        Assert.True(At("Title Blocks/key3").GetComponent<AudioSource>().isPlaying);
        // key7 starts hidden and appears after the keys 5, 4, 2. The fifteen-key tune that follows
        // reveals mystery.
        Assert.False(At("Title Blocks/key7").activeSelf);
        foreach (int key in new[] { 5, 4, 2 })
        {
            World.Run("tap Title Blocks/key" + key);
        }
        Assert.True(At("Title Blocks/key7").activeSelf);
        foreach (int key in new[] { 5, 5, 6, 7, 7, 6, 5, 4, 3, 3, 4, 5, 5, 4, 4 })
        {
            World.Run("tap Title Blocks/key" + key);
        }
        World.Run("wait 0.2");
        Assert.True(At("Title Blocks/mystery").activeSelf);

        // Quick toggles click until keyAudioIndex, raised before its check from -8, reaches the tune.
        World.Run("tap SettingsButton", "wait 0.7");
        AudioSource click = At("Settings/music").GetComponent<AudioSource>();
        AudioSource note = System.Array.Find(At("Title Blocks").GetComponentsInChildren<AudioSource>(),
            s => s.gameObject.name == "Title Blocks" && s.clip.name == "note5");
        // Seven quick taps leave only the click playing, and the eighth plays note5 instead.
        for (int i = 0; i < 7; i++)
        {
            World.Run("tap Settings/music");
        }
        Assert.True(click.isPlaying && !note.isPlaying);
        World.Run("tap Settings/music");
        Assert.True(!click.isPlaying && note.isPlaying);
    }

    [Fact]
    public void LeaderboardsAndAchievementsSignInThenOpen()
    {
        foreach (string button in new[] { "Leaderboards", "Achievements" })
        {
            // Each button gets a fresh title. The first tap signs in and opens its overlay once,
            // and the second tap opens it again, making two in total.
            List<string> lines = Title();
            string overlay = button == "Leaderboards" ? "cloudonce: leaderboard overlay" : "cloudonce: achievements overlay";
            World.Run("tap " + button);
            Assert.Contains("cloudonce: signed in", lines);
            Assert.Single(lines.FindAll(l => l.StartsWith(overlay)));
            World.Run("tap " + button);
            Assert.Equal(2, lines.FindAll(l => l.StartsWith(overlay)).Count);
        }
    }

    [Fact]
    public void PlaysLeftGateAndAdsMenu()
    {
        List<string> lines = Title();
        // An unpurchased game shows the ads menu and raises the main buttons to y 1, against 0
        // when purchased.
        Assert.True(At("TitleMenu/adsMenu").activeSelf);
        Assert.Equal(1f, At("TitleMenu/mainButtons").transform.localPosition.y);
        ZPlayerPrefs.SetInt("PlaysLeft", 0);
        // With no plays left, the survival tap and watchAd together produce two ad shows. Survival
        // does not load, and PlaysLeft stays at 0.
        World.Run("tap TitleMenu/mainButtons/onePlayer", "wait 1", "tap TitleMenu/1player/survival", "tap TitleMenu/adsMenu/watchAd");
        Assert.Equal(2, lines.FindAll(l => l.StartsWith("ads: show")).Count);
        Assert.Equal(Vector3.one, At("TitleMenu/1player/survival").transform.localScale);
        Assert.False(Asked(lines, "survival"));
        Assert.Equal(0, ZPlayerPrefs.GetInt("PlaysLeft"));

        ZPlayerPrefs.SetInt("PlaysLeft", 10);
        World.Run("tap TitleMenu/1player/survival");
        Assert.True(Asked(lines, "survival"));
        // Starting survival spends one play, taking 10 down to 9.
        Assert.Equal(9, ZPlayerPrefs.GetInt("PlaysLeft"));
        Assert.Equal(0, ZPlayerPrefs.GetInt("GamePurchased"));
    }

    [Fact]
    public void PurchasedGameHasNoAdsMenuAndSpendsNoPlays()
    {
        List<string> lines = Title(purchased: true);
        Assert.False(At("TitleMenu/adsMenu").activeSelf);
        Assert.Equal(0f, At("TitleMenu/mainButtons").transform.localPosition.y);
        World.Run("tap TitleMenu/mainButtons/onePlayer", "wait 1", "tap TitleMenu/1player/survival");
        Assert.True(Asked(lines, "survival"));
        // A purchased game starts survival without spending any of the 10 plays.
        Assert.Equal(10, ZPlayerPrefs.GetInt("PlaysLeft"));
    }
}
