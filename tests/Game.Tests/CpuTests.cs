/*
 * Plays matches against the CPU. A static board and typed commands drive player 1, either idle or
 * as a simple human that makes and sends squares. PlayOut finds the board after the countdown and
 * steps the game in half-second slices until the match ends. HumanMove reads the grid, searches
 * for a drag that completes a two-by-two square of one colour, runs that drag and returns the tap
 * that sends it. The tests then check the winner, the stored highest level, next-level plays and
 * ads, and the share intent.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// A match against the CPU (issue 6): the CPU's play, the next level and sharing a win.
public class CpuTests
{
    /// <summary>
    /// Set by PlayOut and read by At and HumanMove, so these two work only after PlayOut has run in
    /// the current world.
    /// </summary>
    static Board board;

    static List<string> NewWorld(float level)
    {
        List<string> lines = World.New();
        GameData.gameMode = GameMode.Versus;
        GameData.boardMode = "versus";
        GameData.playerSelects = new[] { "icecream", "basic" };
        GameData.CPUplayer = true;
        GameData.CPUdifficulty = level;
        GameData.StartTutorial = GameData.StartColumnsTutorial = false;
        PlayerPrefs.SetInt("playedTutorial", 1);
        PlayerPrefs.SetInt("playedColumnsTutorial", 1);
        return lines;
    }

    /// <summary>Runs the match from its start until it ends (at most the given game time), with
    /// player 1 idle or (human) making a square and sending it whenever it can.</summary>
    static void PlayOut(bool human, float seconds = 90)
    {
        World.Run("wait 5");
        board = GameObject.Find("Board").GetComponent<Board>();
        // The counter t counts only these half-second steps and not board time. The 5 s lead
        // before the loop and the 2 s tail after it come on top.
        for (float t = 0; t < seconds && !board.gameOver; t += 0.5f)
        {
            // In human mode HumanMove may already run a drag and a 0.3 s wait before it returns
            // the tap that this line runs.
            World.Run(human ? HumanMove() : "wait 0.5");
        }
        World.Run("wait 2");
    }

    static string At(int x, int y)
    {
        // Gives the centre of a cell: x + 0.5 to the right and y + 0.5 down from the board's
        // origin. For example, cell (2, 3) is at the origin plus (2.5, -3.5).
        Vector3 p = board.transform.position + new Vector3(x + 0.5f, -y - 0.5f, 0);
        return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>Player 1's turn as typed commands: a straight drag of a free block over one to
    /// three free blocks that makes a square, then a tap on the new group; when there is none, a
    /// random swap.</summary>
    static string HumanMove()
    {
        int rows = board.getGridLength(0), cols = board.getGridLength(1);
        int[,] c = new int[rows, cols];
        for (int y = 0; y < rows; y++)
        {
            for (int x = 0; x < cols; x++)
            {
                Block b = board.getGridBlock(y, x);
                // A free player-1 block on layer 15 keeps its colour. Every other cell gets its
                // own negative code, -1 - x - y × cols, which never equals a colour or another
                // cell. With 6 columns, cell (2, 1) gets -9.
                c[y, x] = b != null && b.player == 1 && b.isSingle() && !b.isStunned() && b.gameObject.layer == 15 ? b.character : -1 - x - y * cols;
            }
        }
        List<string> swaps = new List<string>();
        for (int i = 0; i < rows * cols * 12; i++)
        {
            // Each cell takes 12 values of i: i / 12 is the cell, k = 1 + i % 12 / 4 is the drag
            // length from 1 to 3, and i % 4 picks the direction (right, left, down, up). For
            // example, i = 29 gives cell 2, k = 2 and left.
            int x = i / 12 % cols, y = i / 12 / cols, k = 1 + i % 12 / 4;
            int dx = i % 4 == 0 ? 1 : i % 4 == 1 ? -1 : 0, dy = i % 4 == 2 ? 1 : i % 4 == 3 ? -1 : 0;
            int x2 = x + dx * k, y2 = y + dy * k;
            // Skips drags that end off the grid, start on a cell that is not free, or would just
            // swap two blocks of the same colour.
            if (x2 < 0 || y2 < 0 || x2 >= cols || y2 >= rows || c[y, x] < 0 || c[y, x] == c[y2, x2])
            {
                continue;
            }
            // The dragged block ends at (x2, y2) and each block it passes shifts back one cell.
            int[,] s = (int[,])c.Clone();
            s[y2, x2] = c[y, x];
            // Every block passed over must also be free, or the drag cannot shift it.
            bool free = true;
            for (int j = 1; j <= k; j++)
            {
                free &= c[y + dy * j, x + dx * j] >= 0;
                s[y + dy * (j - 1), x + dx * (j - 1)] = c[y + dy * j, x + dx * j];
            }
            if (!free)
            {
                continue;
            }
            string drag = "drag " + At(x, y) + " " + At(x2, y2);
            // Only one-cell drags are kept as fallback swaps, for turns where no square can be
            // made.
            if (k == 1)
            {
                swaps.Add(drag);
            }
            // Checks each top-left corner of a two-by-two window in the shifted grid. Negative
            // codes are all different, so only four equal colours can match.
            for (int w = 0; w < (rows - 1) * (cols - 1); w++)
            {
                int wx = w % (cols - 1), wy = w / (cols - 1), q = s[wy, wx];
                if (q >= 0 && s[wy + 1, wx] == q && s[wy, wx + 1] == q && s[wy + 1, wx + 1] == q)
                {
                    // Runs the drag at once and returns the tap, which PlayOut then runs on the
                    // group at the window's top-left cell.
                    World.Run(drag, "wait 0.3");
                    return "tap " + At(wx, wy);
                }
            }
        }
        return swaps.Count > 0 ? swaps[Random.Range(0, swaps.Count)] : "wait 0.5";
    }

    [Fact]
    public void TheCpuAtXBeatsAnIdlePlayerInBoundedGameTimeAndSoonerThanAtLevelOne()
    {
        NewWorld(3);
        Engine.Boot(0);
        // Picks the one-player match, taps a team, drags the level handle from level 3 to its end
        // (12, shown as X) and taps the start plate.
        World.Run("wait 1", "tap TitleMenu/mainButtons/onePlayer", "wait 1", "tap TitleMenu/1player/match", "wait 1.5",
            "tap 3.43 -4.66", "wait 1", "drag -2.58 4.66 5.9 4.66 0.5", "wait 0.5", "tap 0 0", "wait 1");
        Assert.Equal("main", Engine.LoadedSceneName);
        Assert.Equal(12f, GameData.CPUdifficulty);
        PlayOut(false);

        // The winner 0 is the CPU, since player 1 stays idle. The loss leaves "highest cpu level
        // versus" at 0.
        Assert.Equal(0, board.getWinner());
        float atX = board.timeSinceGameStart;
        Assert.True(atX < 20f, "the CPU at X took " + atX + " s");
        Assert.True(GameObject.Find("LoseText").transform.position.y < board.versusBar.transform.position.y);
        Assert.Null(GameObject.Find("WinText"));
        Assert.NotNull(GameObject.Find("Menu/rematch"));
        Assert.Equal(0, PlayerPrefs.GetInt("highest cpu level versus"));

        NewWorld(1);
        // Boot(1) goes straight to the board scene with the level just set, so no menus are
        // needed.
        Engine.Boot(1);
        PlayOut(false, atX);
        // Level 1 has not won after as many loop steps as X needed, plus PlayOut's own lead and
        // tail.
        Assert.False(board.gameOver);
        PlayOut(false, 150);
        Assert.Equal(0, board.getWinner());
        Assert.True(board.timeSinceGameStart > atX, "level 1 took " + board.timeSinceGameStart + " s, X " + atX + " s");
    }

    [Fact]
    public void AWinBelowTenOffersTheNextLevelWhichSpendsAPlayOrAsksForAnAd()
    {
        List<string> lines = NewWorld(1);
        Engine.Boot(1);
        PlayOut(true);
        Assert.Equal(1, board.getWinner());
        // The human win at level 1 stores 1 as the highest level beaten.
        Assert.Equal(1, PlayerPrefs.GetInt("highest cpu level versus"));

        ZPlayerPrefs.SetInt("PlaysLeft", 0);
        Advertisement.NextResultForTest = ShowResult.Finished;
        World.Run("tap Menu/nextLevel", "wait 0.5");
        Assert.Contains("ads: show rewardedVideo -> Finished", lines);
        // The ad refills the plays to 4 but does not move on: the level is still 1 until the next
        // tap spends a play.
        Assert.Equal(1f, GameData.CPUdifficulty);
        Assert.Equal(4, ZPlayerPrefs.GetInt("PlaysLeft"));

        World.Run("tap Menu/nextLevel", "wait 0.5");
        Assert.Equal(3, ZPlayerPrefs.GetInt("PlaysLeft"));
        Assert.Equal(2f, GameData.CPUdifficulty);
        // The next level brings a CPU team that is neither of the two just played.
        Assert.DoesNotContain(GameData.playerSelects[0], new[] { "icecream", "basic" });
        // main has loaded twice: once at boot and once for the next level.
        Assert.Equal(2, lines.FindAll(l => l.StartsWith("scene loaded: main")).Count);
        Assert.False(GameObject.Find("Board").GetComponent<Board>().gameOver);
    }

    [Fact]
    public void ShareImageHandsTheSavedScreenshotOfAWinToTheShareSheet()
    {
        List<string> lines = NewWorld(1);
        Engine.Boot(1);
        PlayOut(true);
        Assert.Equal(1, board.getWinner());
        Assert.True(Screenshot.Instance.hasSaved());

        World.Run("tap Menu/share image", "wait 0.5");
        // The share goes out as a logged Android startActivity line that carries the screenshot's
        // file path and the beaten level.
        string share = lines.Find(l => l.StartsWith("android: ") && l.Contains("startActivity"));
        Assert.NotNull(share);
        Assert.Contains("file://" + Screenshot.Instance.getPath(), share);
        Assert.Contains("I just beat level 1", share);
    }
}
