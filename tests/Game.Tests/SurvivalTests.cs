// The survival scene (issue 8): falling half-rows, pulls, groups sent for points, levels, the end
// and the best score; pause and leave. Driven by the host's typed commands.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class SurvivalTests
{
    /// <summary>
    /// Sets up survival on scene index 3 with the tutorial and the CPU player off and the tutorial
    /// marked as played. A fresh world is made only when newWorld is true, so a caller that sets
    /// prefs first passes false and gets null back instead of the host's message lines.
    /// </summary>
    static List<string> StartSurvival(bool newWorld = true)
    {
        List<string> lines = newWorld ? World.New() : null;
        GameData.gameMode = GameMode.Survival;
        GameData.boardMode = "";
        GameData.CPUplayer = false;
        GameData.StartTutorial = false;
        PlayerPrefs.SetInt("playedTutorial", 1);
        Engine.Boot(3);
        World.Run("wait 0.5");
        return lines;
    }

    static Board TheBoard()
    {
        return GameObject.Find("Board").GetComponent<Board>();
    }

    static int Score()
    {
        // The score text carries thousands separators, since the end menu formats it with "n0". It
        // is therefore parsed with AllowThousands under the invariant culture, so "1,600" gives
        // 1600.
        return int.Parse(GameObject.Find("Score").GetComponent<TextMesh>().text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
    }

    static string Cell(Board board, int x, int y)
    {
        // Maps column x and row y to the world point at the cell's centre, negating y because rows
        // grow downward. With the board at the origin, cell (2, 3) gives "2.5 -3.5", and the
        // invariant culture keeps a dot decimal in the typed command.
        Vector3 p = board.transform.position + new Vector3(x + 0.5f, -y - 0.5f, 0);
        return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>Colours of the settled single blocks (-1 elsewhere), or 4 + colour for a settled group's cells.</summary>
    static int[,] Colours(Board board)
    {
        // The result is indexed [row, column], matching getGridBlock(y, x).
        int[,] c = new int[board.getGridLength(0), board.getGridLength(1)];
        for (int y = 0; y < c.GetLength(0); y++)
        {
            for (int x = 0; x < c.GetLength(1); x++)
            {
                Block b = board.getGridBlock(y, x);
                // Only player 1's blocks count, and only while they are neither falling nor
                // switching sides, so a plan never aims at a moving block. Singles keep their
                // character and group cells get 4 added, so Swaps reads values below 4 as free
                // singles and SendGroup reads 4 and above as groups.
                bool settled = b != null && b.player == 1 && !b.falling && !b.switchingSides;
                c[y, x] = !settled ? -1 : b.isSingle() ? b.character : 4 + b.character;
            }
        }
        return c;
    }

    /// <summary>
    /// Returns the top-left {x, y} of the first 2x2 of one non-negative value, scanning row by row,
    /// or null when there is none.
    /// </summary>
    static int[] Square(int[,] c)
    {
        for (int y = 0; y + 1 < c.GetLength(0); y++)
        {
            for (int x = 0; x + 1 < c.GetLength(1); x++)
            {
                int k = c[y, x];
                if (k >= 0 && c[y + 1, x] == k && c[y, x + 1] == k && c[y + 1, x + 1] == k)
                {
                    return new[] { x, y };
                }
            }
        }
        return null;
    }

    /// <summary>Swaps of two different free single neighbours: x, y, x2, y2.</summary>
    static List<int[]> Swaps(int[,] c)
    {
        List<int[]> list = new List<int[]>();
        for (int y = 0; y < c.GetLength(0); y++)
        {
            for (int x = 0; x < c.GetLength(1); x++)
            {
                for (int d = 0; d < 2; d++)
                {
                    // d = 0 pairs a cell with its right neighbour and d = 1 with the one below it,
                    // so each adjacent pair is listed once. For example, (2, 5) yields {2,5,3,5}
                    // and {2,5,2,6}.
                    int x2 = x + 1 - d, y2 = y + d;
                    // Equal colours are skipped because swapping them changes nothing.
                    if (x2 < c.GetLength(1) && y2 < c.GetLength(0) && c[y, x] >= 0 && c[y, x] < 4 && c[y2, x2] >= 0 && c[y2, x2] < 4 && c[y, x] != c[y2, x2])
                    {
                        list.Add(new[] { x, y, x2, y2 });
                    }
                }
            }
        }
        return list;
    }

    static int[,] Swapped(int[,] c, int[] s)
    {
        // The grid is cloned so the caller's grid stays intact for the next candidate swap.
        int[,] r = (int[,])c.Clone();
        r[s[1], s[0]] = c[s[3], s[2]];
        r[s[3], s[2]] = c[s[1], s[0]];
        return r;
    }

    /// <summary>One or two swaps after which four of a colour make a square, or null.</summary>
    static List<int[]> Plan(int[,] colour)
    {
        // Every first swap is tried alone, then with every follow-up swap, and the first plan to
        // make a square wins. The search therefore grows with the square of the number of swaps.
        foreach (int[] first in Swaps(colour))
        {
            int[,] once = Swapped(colour, first);
            if (Square(once) != null)
            {
                return new List<int[]> { first };
            }
            foreach (int[] second in Swaps(once))
            {
                if (Square(Swapped(once, second)) != null)
                {
                    return new List<int[]> { first, second };
                }
            }
        }
        return null;
    }

    /// <summary>Taps a settled group, or first drags blocks so that one forms; returns the group's
    /// block count and the score it added, or null when there is none.</summary>
    static int[] SendGroup(Board board, int tries = 3)
    {
        int[,] colour = Colours(board);
        for (int y = 0; y < colour.GetLength(0); y++)
        {
            for (int x = 0; x < colour.GetLength(1); x++)
            {
                if (colour[y, x] >= 4)
                {
                    // getSize gives the group's width and height in cells, and their product is
                    // its block count, so a 2x3 group gives 6.
                    Vector2 size = board.getGridBlock(y, x).getSize();
                    // Score is read just before and just after the tap, so the second element is
                    // what that tap added.
                    int before = Score();
                    World.Run("tap " + Cell(board, x, y));
                    return new[] { (int)(size.x * size.y), Score() - before };
                }
            }
        }
        // tries limits the recursion: after three rounds of drags with no group formed, the result
        // is null.
        List<int[]> plan = tries > 0 ? Plan(colour) : null;
        if (plan == null)
        {
            return null;
        }
        foreach (int[] s in plan)
        {
            // Each swap is dragged from one cell centre to the other, with a pause before the next
            // drag or the next reading of the board.
            World.Run("drag " + Cell(board, s[0], s[1]) + " " + Cell(board, s[2], s[3]), "wait 0.3");
        }
        // The recursion re-reads the board, since blocks may have landed or moved during the
        // drags.
        return SendGroup(board, tries - 1);
    }

    /// <summary>Sends a group, waiting for more blocks while no swaps make one.</summary>
    static int[] SendAnyGroup(Board board)
    {
        int[] sent = SendGroup(board);
        // Allows up to 20 one-second waits for more blocks; if none of them yields a group, the
        // assert fails the test.
        for (int i = 0; i < 20 && sent == null; i++)
        {
            World.Run("wait 1");
            sent = SendGroup(board);
        }
        Assert.NotNull(sent);
        return sent;
    }

    /// <summary>A sent group scores its size squared times the level factor (a wave may fall meanwhile).</summary>
    static void AssertPoints(int[] sent, float levelFactor)
    {
        // A 4-block group gives 16 at factor 1 and 24 at 1.5. The extra 100 allows for one wave
        // landing between the two score reads, since each wave adds 100 as the opening checks
        // show.
        int points = Mathf.RoundToInt(sent[0] * sent[0] * levelFactor);
        Assert.Contains(sent[1], new[] { points, points + 100 });
    }

    static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<TextMesh>().text;
    }

    /// <summary>Pulls wave after wave down until a block freezes in the top row, then lets the menu open.</summary>
    static void PullToTheEnd(Board board)
    {
        // Each drag pulls three units down at x 0. Up to 80 pulls are allowed before the assert
        // demands game over.
        for (int i = 0; i < 80 && !board.gameOver; i++)
        {
            World.Run("drag 0 6.3 0 3.3", "wait 0.2");
        }
        Assert.True(board.gameOver);
        World.Run("wait 3");
    }

    [Fact]
    public void WavesPullsAndSentGroupsScoreLevelsRiseAndTheEndKeepsTheBest()
    {
        List<string> lines = StartSurvival();
        Board board = TheBoard();
        // A new game starts at 100, and one pull brings a wave worth another 100.
        Assert.Equal(100, Score());
        World.Run("drag 0 5.5 0 2.5", "wait 0.2");
        Assert.Equal(200, Score());
        World.Run("wait 1.5");
        int[] sent = SendAnyGroup(board);
        Assert.Equal(4, sent[0]);
        AssertPoints(sent, 1f);
        // The floating points effect shows 16, which is the 4-block group's size squared at factor
        // 1.
        Assert.Equal("16", Object.FindObjectOfType<SurvivalPointsEffect>().GetComponentInChildren<TMPro.TextMeshPro>().text);
        PullToTheEnd(board);
        int first = Score();
        Assert.Equal(first.ToString("n0", CultureInfo.InvariantCulture), Text("Menu/finalscore"));
        Assert.Equal(first, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("highest level survival"));
        Assert.Contains("cloudonce: leaderboard SurvivalHighScore score " + first, lines);
        // The play button exists only in the pause menu, as the pause test shows, so the end menu
        // lacks it.
        Assert.Null(GameObject.Find("Menu/play"));
        World.Run("tap Menu/share image", "wait 0.1");
        Assert.Contains(lines, l => l.Contains("I scored " + Text("Menu/finalscore") + " in @bitbitblocks survival mode!"));
        World.Run("tap Menu/Leaderboard");
        Assert.Contains("cloudonce: signed in", lines);
        Assert.Contains("cloudonce: leaderboard overlay: SurvivalHighScore best " + first, lines);

        // The second run sends 40 blocks for level 2 (the next colours, a higher factor) and beats the best.
        World.Run("tap Menu/rematch", "wait 0.5");
        board = TheBoard();
        Assert.Equal("basic", board.players[1].characterSet);
        // Sends groups at factor 1 while the level text still reads 1, at most 20 times.
        for (int i = 0; i < 20 && Text("Level") == "1"; i++)
        {
            AssertPoints(SendAnyGroup(board), 1f);
        }
        Assert.Equal("2", Text("Level"));
        Assert.Equal("icecream", board.players[1].characterSet);
        AssertPoints(SendAnyGroup(board), 1.5f);
        // With no plays left, the end menu's watch-ad tap leads to exactly one skipped rewarded
        // video, and PlaysLeft stays at 0.
        ZPlayerPrefs.SetInt("PlaysLeft", 0);
        PullToTheEnd(board);
        World.Run("tap Menu/Ads Buttons/watchAd");
        Assert.Single(lines.FindAll(l => l == "ads: show rewardedVideo -> Skipped"));
        Assert.Equal(0, ZPlayerPrefs.GetInt("PlaysLeft"));
        Assert.True(Score() > first);
        Assert.Equal(Score(), PlayerPrefs.GetInt("HighScore"));
        Assert.Equal(2, PlayerPrefs.GetInt("highest level survival"));
    }

    [Fact]
    public void PauseStopsTheDropsAndTheMenuLeavesForTheTitle()
    {
        World.New();
        PlayerPrefs.SetInt("lock survival colors", 1);
        PlayerPrefs.SetString("survival color", "fire");
        StartSurvival(false);
        Assert.Equal("fire", TheBoard().players[1].characterSet);
        // While paused, timeScale is 0, so ten seconds pass without a wave and the score stays
        // 100. After resuming, four seconds bring one wave.
        World.Run("tap PauseButton", "wait 10");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(100, Score());
        Assert.NotNull(GameObject.Find("Menu/play"));
        World.Run("tap Menu/play", "wait 4");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(200, Score());
        // Leaving through the pause menu restores timeScale to 1 before the title loads.
        World.Run("tap PauseButton", "wait 0.5", "tap Menu/main menu", "wait 0.5");
        Assert.Equal("title", Engine.LoadedSceneName);
        Assert.Equal(1f, Time.timeScale);
    }
}
