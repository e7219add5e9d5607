// The arcade ladder, started from the title by typed commands: challengers, lives, the win and
// its best time, and the video recording of a match.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.iOS;
using Xunit;

public class ArcadeTests
{
    // Title -> one player -> a tier -> arcade; then the challengers show and the wipe starts the match.
    static List<string> StartRun(string tier, bool video = false, bool versusFirst = false)
    {
        // GameData's fields are static, so each one is set again here before Engine.Boot(0) loads
        // the title, instead of keeping whatever value an earlier test left behind.
        List<string> lines = World.New();
        GameData.gameMode = GameMode.Versus;
        GameData.boardMode = "";
        GameData.CPUplayer = false;
        GameData.StartTutorial = false;
        GameData.StartColumnsTutorial = false;
        GameData.arcadeLevel = 0;
        GameData.playerSelects = new[] { "icecream", "basic" };
        // Marking the tutorial as played keeps the boot on the title; BootTests shows that a first
        // launch asks for the tutorial board instead.
        PlayerPrefs.SetInt("playedTutorial", 1);
        // The recording test passes true. There an arcade run records its match, and with 0
        // nothing should record.
        PlayerPrefs.SetInt("video sharing", video ? 1 : 0);
        Engine.Boot(0);
        // Plays a two-player match first: the start plate, a pause and then the main menu. This
        // way the arcade starts in a game that has already held a versus board.
        if (versusFirst)
        {
            World.Run("wait 1", "tap TitleMenu/mainButtons/twoPlayer", "wait 2", "tap ModeManager/CharSelectManager/StartPlate",
                "wait 6", "tap PauseButton1", "wait 1", "tap Menu/main menu", "wait 1");
        }
        // The tier is a child of TitleMenu/1player ("beginner", "easy"), and its name is also
        // where the title shows that tier's best time.
        World.Run("wait 1", "tap TitleMenu/mainButtons/onePlayer", "wait 1", "tap TitleMenu/1player/" + tier, "wait 1",
            "tap TitleMenu/1player/arcade", "wait 0.5");
        // The list keeps filling while later World.Run calls log, so the tests can check it after
        // the run.
        return lines;
    }

    static Board TheBoard()
    {
        return GameObject.Find("Board").GetComponent<Board>();
    }

    static float CpuDifficulty(Board board)
    {
        // Reads the private field by reflection. The cast unboxes, so the field has to be a float
        // or the cast throws.
        return (float)typeof(ComputerPlayer).GetField("difficulty", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(board.CPU);
    }

    [Fact]
    public void AVersusMatchPlayedBeforeLeavesTheArcadeItsLives()
    {
        StartRun("easy", versusFirst: true);
        World.Run("wait 4.5");
        GameObject lives = GameManager.manager.arcade.Lives;
        Assert.True(lives != null && lives.GetComponent<ArcadeLivesManager>() != null);
        Assert.Same(TheBoard().menu.transform, lives.transform.parent);
    }

    [Fact]
    public void ARunFromTheTitleShowsTheChallengersPlaysTheCpuAndEndsAfterThreeLostLives()
    {
        StartRun("easy");
        Assert.Equal("main", Engine.LoadedSceneName);
        Assert.True(GameData.gameMode == GameMode.Arcade && GameData.CPUplayer && GameData.arcadeLevel == 1);
        Assert.Equal(17f, Camera.main.transform.position.x);
        Assert.Equal(7, GameObject.Find("GameManager/ArcadeMode").GetComponentsInChildren<Block>().Length);

        World.Run("wait 4.5");
        Board board = TheBoard();
        Assert.Equal(0f, Camera.main.transform.position.x);
        Assert.False(board.InputDisabled);
        Assert.True(board.CPU.enabled);
        // The first easy challenger plays at difficulty 1.5.
        Assert.Equal(1.5f, CpuDifficulty(board));
        Assert.Equal("icecream", board.players[0].characterSet);
        Assert.Same(board.menu.transform, GameManager.manager.arcade.Lives.transform.parent);

        // Three lives: after losses 1 and 2 the menu offers a rematch, and after the third only
        // the main menu is left.
        for (int lost = 1; lost <= 3; lost++)
        {
            // startGameOver(1) ends the match as a loss for the human side, which costs a life.
            // The win test passes 0 instead.
            board.startGameOver(1);
            World.Run("wait 4");
            Assert.True(board.gameOver);
            Assert.Equal(lost < 3, GameObject.Find("Menu/rematch") != null);
            Assert.NotNull(GameObject.Find("Menu/main menu"));
            if (lost < 3)
            {
                World.Run("tap Menu/rematch", "wait 4");
                Assert.False(board.gameOver);
                Assert.True(board.CPU.enabled);
            }
        }
        World.Run("tap Menu/main menu", "wait 1");
        Assert.Equal("title", Engine.LoadedSceneName);
    }

    [Fact]
    public void AWonLadderShowsTheTimeAndKeepsTheBestOnTheTierButtonAndANewRunStartsAfresh()
    {
        List<string> lines = StartRun("beginner");
        World.Run("wait 4.5");
        Board board = TheBoard();
        for (int round = 0; round < 7; round++)
        {
            Assert.False(board.gameOver);
            Assert.Equal(GameData.challengers[0, round].difficulty, CpuDifficulty(board));
            World.Run("wait 10");
            board.startGameOver(0);
            World.Run("wait 12");
        }
        Assert.True(board.versusBar.isBossMusic());
        Assert.True(GameManager.manager.arcade.Win);
        float best = PlayerPrefs.GetFloat("ArcadeHighScore0");
        // The best time is the sum of the seven played rounds, about 10 s each, so it lands
        // between 70 and 75 s.
        Assert.InRange(best, 70f, 75f);
        // The win screen counts up to the run's time (minutes:seconds), the sum of the seven rounds.
        Transform win = GameManager.manager.arcade.transform.Find("ArcadeWinScreen");
        // Because the best lies between 70 and 75 s, it is always one minute and 1x seconds. For
        // example, 72.4 gives (int)72 % 10 = 2 and so "01:12"; 75.0 gives "01:15".
        Assert.Equal("01:1" + ((int)best % 10), win.Find("time/text").GetComponent<TextMesh>().text);
        Assert.True(win.Find("clear").gameObject.activeSelf && win.Find("time").gameObject.activeSelf);
        Assert.True(win.Find("clearBadge").gameObject.activeSelf);
        Assert.Equal(Vector3.one, win.Find("clearBadge").localScale);

        World.Run("tap Menu/main menu", "wait 1", "tap TitleMenu/mainButtons/onePlayer", "wait 1", "tap TitleMenu/1player/beginner", "wait 1");
        // The tier button shows the same time without the leading zero, for example "1:12".
        Assert.Equal("1:1" + ((int)best % 10), GameObject.Find("TitleMenu/1player/beginner/best/time").GetComponent<TextMesh>().text);

        // A second run, at easy: the first challenger, seven of them, three lives in the new board's menu,
        // and a win screen that names this tier and holds none of the last clear.
        World.Run("tap TitleMenu/1player/easy", "wait 1", "tap TitleMenu/1player/arcade", "wait 0.5");
        Assert.Equal(17f, Camera.main.transform.position.x);
        // The same win screen transform is used again for the second run. Its difficulty text now
        // names easy, while the pieces of the last clear are hidden.
        Assert.Equal("easy", win.Find("difficulty").GetComponent<TextMesh>().text);
        foreach (string piece in new[] { "clearBadge", "clear", "time", "newRecord", "bestTime", "meteors" })
            Assert.False(win.Find(piece).gameObject.activeSelf, piece);
        Assert.Equal(7, GameObject.Find("GameManager/ArcadeMode").GetComponentsInChildren<Block>().Length);
        World.Run("wait 4.5");
        board = TheBoard();
        Assert.False(GameManager.manager.arcade.Win);
        Assert.Equal(GameData.challengers[1, 0].difficulty, CpuDifficulty(board));
        // Each life is a child of the lives object, so a fresh run has three.
        Assert.Equal(3, board.menu.GetComponentsInChildren<ArcadeLivesManager>()[0].transform.childCount);
        board.startGameOver(1);
        World.Run("wait 4");
        Assert.NotNull(GameObject.Find("Menu/rematch"));
        // The log is searched both for exceptions and for "no receiver" lines.
        Assert.DoesNotContain(lines, l => l.Contains("Exception") || l.Contains("no receiver"));
    }

    [Fact]
    public void ARematchAfterAnOvertimeTruncateStartsTheBarAfresh()
    {
        StartRun("beginner");
        World.Run("wait 4.5");
        Board board = TheBoard();
        // The overtime truncate that the bar makes after one play of its music.
        board.versusBar.Truncate();
        World.Run("wait 1");
        board.startGameOver(1);
        World.Run("wait 4", "tap Menu/rematch", "wait 4");
        Assert.False(board.gameOver);
        // The CPU pushes the bar to its end: the stretch line reaches the untruncated bar's length.
        World.Run("wait 50");
        Assert.True(board.gameOver);
        // -9.5 is checked to three decimal places: the stretch line keeps the bar's full length
        // and does not keep the truncated one.
        Assert.Equal(-9.5f, board.versusBar.slider.Find("StretchLine").localScale.y, 3);
    }

    [Fact]
    public void WithVideoSharingAnArcadeMatchRecordsUntilTwoSecondsAfterItsEnd()
    {
        StartRun("beginner", true);
        // Recording starts as soon as the arcade is entered, before the match itself.
        Assert.True(ReplayKit.isRecording);
        World.Run("wait 4.5");
        TheBoard().startGameOver(1);
        // Still recording 1.5 s after the end and stopped by 2.5 s: together the two checks
        // bracket the two-second stop.
        World.Run("wait 1.5");
        Assert.True(ReplayKit.isRecording);
        World.Run("wait 1");
        Assert.False(ReplayKit.isRecording);
    }
}
