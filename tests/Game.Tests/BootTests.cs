/*
 * Boots from scene 0 in a fresh world and checks two paths: a first launch, seen through the
 * logged lines, the stored prefs and GameData, and a returning player on a phone-sized screen.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void FirstLaunchSeedsPrefsAndAsksForTheTutorialBoard()
    {
        List<string> lines = World.New();
        Engine.Boot(0);
        World.Run("wait 0.1");

        Assert.Contains("GamePurchased pref is 0", lines);
        Assert.Contains("PREFS UPDATED", lines);
        Assert.Equal(10, ZPlayerPrefs.GetInt("PlaysLeft"));
        // ZPlayerPrefs reads back 10, yet the raw pref under the plain key is absent, so PlaysLeft
        // is stored in some other form.
        Assert.Null(Engine.PrefValue("PlaysLeft"));
        Assert.Equal(1, PlayerPrefs.GetInt("AdSupport"));
        Assert.Equal(0, PlayerPrefs.GetInt("mobileMode"));
        Assert.True(GameData.StartTutorial);
        Assert.Contains("scene loaded: main (index 1)", lines);
    }

    [Fact]
    public void PhoneScreenIsMobileAndAReturningPlayerStaysOnTheTitle()
    {
        // The phone-sized screen passed to World.New is what makes mobileMode 1.
        World.New(1080, 1920, 400);
        GameData.StartTutorial = false;
        PlayerPrefs.SetInt("playedTutorial", 1);
        Engine.Boot(0);
        World.Run("wait 0.5");

        Assert.Equal(1, PlayerPrefs.GetInt("mobileMode"));
        Assert.False(GameData.StartTutorial);
        Assert.Equal("title", Engine.LoadedSceneName);
    }
}
