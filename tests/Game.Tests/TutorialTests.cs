using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The tutorials of the board scene "main": the first-launch lesson and the columns comic.
public class TutorialTests
{
    [Fact]
    public void FirstLaunchLessonEndsInAMatchAndIsPlayedOnce()
    {
        string prefs = Path.Combine(Path.GetTempPath(), "tutorial-test.prefs");
        File.Delete(prefs);
        List<string> lines = World.New();
        Engine.PrefsFile = prefs;
        Engine.Boot(0);
        World.Run("wait 6");
        Board board = GameObject.Find("Board").GetComponent<Board>();
        TutorialManager tutorial = board.GetComponent<TutorialManager>();
        Assert.Equal(0, board.getGridBlock(11, 2).character);
        Assert.Equal(-1, board.getGridBlock(11, 1).character);

        // Player 1 drags a 1 into a square and sends it; player 0 stays idle and the CPU takes over.
        World.Run("drag -1.5 -4.95 -1.5 -5.95", "wait 0.3", "drag -1.5 -5.95 -0.5 -5.95", "wait 0.3", "drag -0.5 -5.95 0.5 -5.95", "wait 2");
        Assert.Equal(1, tutorial.playerSteps[1]);
        World.Run("tap 0.5 -4.95", "wait 14");
        Assert.True(tutorial.cpuOn);
        Assert.Equal(3, tutorial.playerSteps[1]);

        // A group of six moves on to the unstun demo; four taps free the stunned blocks.
        World.Run("drag -1.5 -4.95 -0.5 -4.95", "wait 0.3", "drag -1.5 -5.95 -0.5 -5.95", "wait 0.5", "tap -0.5 -4.95", "wait 8");
        Assert.Equal(5, tutorial.playerSteps[1]);
        Assert.True(board.getGridBlock(10, 3).isStunned());
        World.Run("tap -0.5 -4.95", "tap 0.5 -4.95", "tap -0.5 -5.95", "tap 0.5 -5.95", "wait 1");
        Assert.False(board.getGridBlock(10, 3).isStunned());
        World.Run("drag -1.5 -5.95 -0.5 -5.95", "wait 0.3", "drag -0.5 -5.95 0.5 -5.95", "wait 0.3", "drag 0.5 -5.95 1.5 -5.95", "wait 0.5", "tap 1.5 -4.95", "wait 8");
        Assert.Equal(7, tutorial.playerSteps[1]);

        // The comic: next, back, next, close; then the countdown and a match against the CPU.
        string comic = "tutorial comic root(Clone)/";
        World.Run("tap " + comic + "nextPanel", "wait 0.5", "tap " + comic + "prevPanel", "wait 0.5");
        Assert.NotNull(GameObject.Find(comic + "text0"));
        World.Run("tap " + comic + "nextPanel", "wait 0.5", "tap " + comic + "closeComic", "wait 3");
        Assert.Equal(8, tutorial.playerSteps[1]);
        Assert.NotNull(GameObject.Find("countdown"));
        World.Run("wait 200");
        Assert.Contains("end the tutorial", lines);
        Assert.Equal(1, PlayerPrefs.GetInt("playedTutorial"));

        // The next launch opens on the title.
        World.New();
        Engine.PrefsFile = prefs;
        Engine.Boot(0);
        World.Run("wait 1");
        Assert.Equal("title", Engine.LoadedSceneName);
        File.Delete(prefs);

        // On a phone the lesson opens with the small board and the mobile step-1 layout.
        World.New(1080, 1920, 400);
        Engine.Boot(0);
        World.Run("wait 6");
        board = GameObject.Find("Board").GetComponent<Board>();
        Assert.Equal(6, board.getGridLength(1));
        Assert.Equal(1, board.getGridBlock(2, 1).character);
        Assert.Equal(0, board.getGridBlock(2, 4).character);
    }

    [Fact]
    public void TheFirstColumnsMatchOpensAComicForEachPlayerAndItsEndMarksItPlayed()
    {
        List<string> lines = World.New();
        GameData.gameMode = GameMode.Versus;
        GameData.boardMode = "columns";
        GameData.CPUplayer = false;
        PlayerPrefs.SetInt("playedTutorial", 1);
        PlayerPrefs.SetInt("playedColumnsTutorial", 0);
        Engine.Boot(1);
        World.Run("wait 5");
        Assert.Equal(2, Object.FindObjectsOfType<TutorialComic>().Length);
        Assert.Equal("clear columns to push the red marker", GameObject.Find("tutorial comic root(Clone)/text0").GetComponent<TMPro.TextMeshPro>().text);

        // Each player pages on and closes their comic (the top one is turned round); then the countdown.
        World.Run("tap -2.5 4.05", "wait 0.5", "tap -2.5 4.05", "wait 1");
        Assert.Single(Object.FindObjectsOfType<TutorialComic>());
        Assert.Null(GameObject.Find("countdown"));
        World.Run("tap 2.5 -6.95", "wait 0.5", "tap 2.5 -6.95", "wait 3");
        Assert.Empty(Object.FindObjectsOfType<TutorialComic>());
        Assert.NotNull(GameObject.Find("countdown"));
        World.Run("wait 4");
        Assert.Contains("analytics: start game {players=two player, mode=Versus, board mode=columns}", lines);

        // The match ends the way the bar ends it; the comic is then marked as played.
        Assert.Equal(0, PlayerPrefs.GetInt("playedColumnsTutorial"));
        GameObject.Find("Board").GetComponent<Board>().startGameOver(1);
        World.Run("wait 2");
        Assert.Equal(1, PlayerPrefs.GetInt("playedColumnsTutorial"));
    }
}
