using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The tutorials of the board scene "main": the first-launch lesson.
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
    }
}
