/*
 * Drives the character select screen with typed taps and drags, then reads the picks back from
 * GameData. Each test first calls Open, which builds a fresh world, sets the prefs and GameData,
 * boots and loads charSelectv2 directly. The asserted results are what later scenes read:
 * playerSelects, boardMode, CPUdifficulty and the PlaysLeft count.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// Character select ("charSelectv2") on the default tablet screen: carousels at y 4.66 (player 0,
// turned) and -4.66 (player 1), teams 3.43 apart, the start plate at 0, CPU level d at
// x -4.64 + 1.031 (d - 1) and y 4.66.
public class CharSelectTests
{
    /// <summary>
    /// The teams listed in "our characters" are the ones the carousels offer. boardMode is set
    /// after Engine.Boot(0), just before the scene loads.
    /// </summary>
    static List<string> Open(bool cpu, string boardMode = "versus", string teams = "basic,icecream,ice,fire")
    {
        List<string> lines = World.New();
        PlayerPrefs.SetInt("playedTutorial", 1);
        PlayerPrefs.SetString("our characters", teams);
        GameData.playerSelects = new[] { "icecream", "basic" };
        GameData.CPUplayer = cpu;
        GameData.gameMode = GameMode.Versus;
        GameData.CPUdifficulty = 3;
        Engine.Boot(0);
        GameData.boardMode = boardMode;
        Application.LoadLevel("charSelectv2");
        World.Run("wait 1.5");
        return lines;
    }

    [Fact]
    public void TwoPlayersGetBothCarouselsAndPickByTapOrDrag()
    {
        Open(false);
        Assert.NotNull(GameObject.Find("Player0/CharacterSlider0"));
        Assert.Null(GameObject.Find("Player0/DifficultySlider"));
        TextMeshPro label = GameObject.Find("Player1/TeamLabel1/Label").GetComponent<TextMeshPro>();

        // A tap one team to the right on player 1's row picks the neighbour of basic, which is
        // icecream. The drag on player 0's turned row then moves that row one team, from icecream
        // to ice.
        World.Run("tap 3.43 -4.66");
        Assert.Equal(0f, label.color.a);    // the team label flies in anew with the pick
        // The drag arguments are start x and y, end x and y, and a duration in seconds. The wait
        // lets the label's fade-in finish.
        World.Run("drag 0 4.66 3.43 4.66 3", "wait 1");

        Assert.Equal(new[] { "ice", "icecream" }, GameData.playerSelects);
        Assert.Equal("ice cream team", label.text);
        Assert.Equal(1f, label.color.a);
        World.Run("key Escape", "wait 0.1");
        Assert.Equal("title", Engine.LoadedSceneName);
    }

    [Fact]
    public void OnePlayerGetsTheLevelSliderAndATapPickRepicksTheCpu()
    {
        // With only two teams on offer, player 1's tap pick is basic, and the CPU side takes the
        // other team.
        Open(true, "versus", "basic,icecream");
        Assert.Null(GameObject.Find("Player0/CharacterSlider0"));
        Assert.NotNull(GameObject.Find("Player0/DifficultySlider"));
        Assert.Equal(new[] { "icecream", "basic" }, GameData.playerSelects);

        World.Run("tap 3.43 -4.66", "wait 1");

        Assert.Equal(new[] { "basic", "icecream" }, GameData.playerSelects);
    }

    [Fact]
    public void ATapWhileTheRowStillCoastsIsNoPick()
    {
        Open(false);
        // A 0.1 s drag leaves the row still coasting, so the tap at x 5 comes before it stops and
        // picks nothing; the pick stays on a basic variant.
        World.Run("drag 0 -4.66 -1.5 -4.66 0.1", "tap 5 -4.66", "wait 1");
        Assert.StartsWith("basic", GameData.playerSelects[1]);    // not "ice", the team tapped
    }

    [Fact]
    public void AFlickTogglesTheAltPalette()
    {
        Open(false);
        // A short upward flick from y -5.5 to -3.8 on player 1's row appends "Alt" to the pick.
        // The same flick again removes it.
        World.Run("drag 0 -5.5 0 -3.8 0.1", "wait 0.5");
        Assert.Equal("basicAlt", GameData.playerSelects[1]);
        World.Run("drag 0 -5.5 0 -3.8 0.1", "wait 0.5");
        Assert.Equal("basic", GameData.playerSelects[1]);
    }

    [Fact]
    public void TheSwitchTogglesTheBoardVariantAndAReopenKeepsIt()
    {
        // Opening with "columns" checks that the mode already set stays as it is. Each tap on the
        // switch flips the mode, and the 0.6 s wait covers the switch's move.
        Open(false, "columns");
        Assert.Equal("columns", GameData.boardMode);
        World.Run("tap ModeManager/BoardModeSwitch", "wait 0.6");
        Assert.Equal("versus", GameData.boardMode);
        World.Run("tap ModeManager/BoardModeSwitch", "wait 0.6");
        Assert.Equal("columns", GameData.boardMode);
    }

    [Fact]
    public void DraggingTheHandleSetsTheCpuLevelUpToX()
    {
        Open(true);
        TextMeshPro handle = GameObject.Find("Player0/DifficultySlider/Track/Handle/Text").GetComponent<TextMeshPro>();
        // The handle starts at level 3, x -4.64 + 1.031 × 2 = -2.578. Dropping it at x 1.55 ≈
        // -4.64 + 1.031 × 6 gives level 7.
        World.Run("drag -2.58 4.66 1.55 4.66 0.5", "wait 0.5");
        Assert.Equal(7f, GameData.CPUdifficulty);
        Assert.Equal("7", handle.text);

        // Dropping the handle further right at x 5.9 is expected to give level 12. The handle
        // shows 12 as "X", and the preview block shows the X face.
        World.Run("drag 1.55 4.66 5.9 4.66 0.5", "wait 0.5");
        Assert.Equal(12f, GameData.CPUdifficulty);
        Assert.Equal("X", handle.text);
        Assert.NotNull(GameObject.Find("Player0/DifficultySlider/PreviewBlock/Face/FaceX"));
    }

    [Fact]
    public void StartSpendsOnePlayOnceAndAtZeroPlaysAsksForAnAd()
    {
        List<string> lines = Open(false);
        // With no plays left, the start plate asks for a rewarded ad. A finished ad leaves 4 plays
        // and stays on character select, without starting the match.
        ZPlayerPrefs.SetInt("PlaysLeft", 0);
        Advertisement.NextResultForTest = ShowResult.Finished;
        World.Run("tap 0 0", "wait 1");
        Assert.Contains("ads: show rewardedVideo -> Finished", lines);
        Assert.Equal("charSelectv2", Engine.LoadedSceneName);
        Assert.Equal(4, ZPlayerPrefs.GetInt("PlaysLeft"));

        // A second tap in the same run does not spend a second play: the count drops only to 3,
        // and main loads just once.
        World.Run("tap 0 0", "tap 0 0", "wait 1");
        Assert.Equal(3, ZPlayerPrefs.GetInt("PlaysLeft"));
        Assert.Equal("main", Engine.LoadedSceneName);
        Assert.Single(lines, l => l.StartsWith("scene loaded: main"));
    }

    [Fact]
    public void TheBackButtonLoadsTheTitle()
    {
        Open(true);
        World.Run("tap ModeManager/BackButton1", "wait 0.1");
        Assert.Equal("title", Engine.LoadedSceneName);
    }
}
