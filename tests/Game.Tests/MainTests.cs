/*
 * Plays the board scene with two local players, driving the blocks by typed drags and taps and by
 * raw finger calls on the Engine. StartMatch builds a fresh world and boots straight into main.
 * FreeColour and Swaps turn the grid into colour codes and search up to three neighbour swaps for
 * a two-by-two square. MakeAndSendGroup performs those swaps, taps the new group to send it and
 * can hold a second finger on a block meanwhile. The tests read the resulting bar count, stuns,
 * end screens, prefs, menu positions and touch slots.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

// The board scene "main": a versus match on one device, its columns variant and its menu.
public class MainTests
{
    /// <summary>
    /// Boot(1) loads main directly. The 5.5 s wait covers the start of the match, so input is
    /// enabled by the time the test acts. matches presets the "num matches" pref for the unlock
    /// test.
    /// </summary>
    static List<string> StartMatch(string boardMode, int matches = 0, bool phone = false)
    {
        List<string> lines = phone ? World.New(1080, 1920, 400) : World.New();
        GameData.gameMode = GameMode.Versus;
        GameData.boardMode = boardMode;
        GameData.playerSelects = new[] { "icecream", "basic" };
        GameData.CPUplayer = false;
        GameData.StartTutorial = false;
        GameData.StartColumnsTutorial = false;
        PlayerPrefs.SetInt("playedTutorial", 1);
        PlayerPrefs.SetInt("playedColumnsTutorial", 1);
        PlayerPrefs.SetInt("num matches", matches);
        Engine.Boot(1);
        World.Run("wait 5.5");
        return lines;
    }

    static Board TheBoard()
    {
        return GameObject.Find("Board").GetComponent<Board>();
    }

    static Vector3 Cell(Board board, int x, int y)
    {
        return board.transform.position + new Vector3(x + 0.5f, -y - 0.5f, 0);
    }

    static string At(Vector3 p)
    {
        return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>The colour of a player's settled, free single block at a cell, or -1.</summary>
    static int FreeColour(Board board, int player, int x, int y)
    {
        Block b = board.getGridBlock(y, x);
        // Stricter than a plain colour check: falling blocks and blocks switching sides count as
        // not free, so the swaps never grab a block in motion.
        bool free = b != null && b.player == player && b.isSingle() && !b.isStunned() && !b.falling && !b.switchingSides;
        return free ? b.character : -1;
    }

    /// <summary>Whether four of a colour make a square; when deep, only a square with a block of
    /// the colours beyond it (player 1's side, rows above) counts.</summary>
    static bool HasSquare(int[,] c, bool deep)
    {
        for (int y = 0; y + 1 < c.GetLength(0); y++)
        {
            for (int x = 0; x + 1 < c.GetLength(1); x++)
            {
                // With deep set, a square at rows y and y+1 counts only if the cell above its left
                // column holds a free block. For example, a square on rows 3-4 needs one at (x,
                // 2), and a square on row 0 never counts.
                if (c[y, x] >= 0 && c[y + 1, x] == c[y, x] && c[y, x + 1] == c[y, x] && c[y + 1, x + 1] == c[y, x] && (!deep || (y > 0 && c[y - 1, x] >= 0)))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>Up to `depth` swaps of neighbouring colours (x1, y1, x2, y2) that make a square.</summary>
    static List<int[]> Swaps(int[,] c, int depth, bool deep)
    {
        // Tries every pair of neighbours: d 0 takes the right neighbour and d 1 the one below, and
        // pairs that are not free or have equal colours are skipped. After each swap it checks for
        // a square or searches deeper, returning the first sequence found, in order, or null.
        for (int y = 0; y < c.GetLength(0); y++)
        {
            for (int x = 0; x < c.GetLength(1); x++)
            {
                for (int d = 0; d < 2; d++)
                {
                    int x2 = x + 1 - d, y2 = y + d;
                    if (x2 >= c.GetLength(1) || y2 >= c.GetLength(0) || c[y, x] < 0 || c[y2, x2] < 0 || c[y, x] == c[y2, x2])
                    {
                        continue;
                    }
                    int[,] s = (int[,])c.Clone();
                    s[y, x] = c[y2, x2];
                    s[y2, x2] = c[y, x];
                    // An empty list means this swap alone makes the square. Null means a dead end
                    // at this depth, and the loop goes on.
                    List<int[]> rest = HasSquare(s, deep) ? new List<int[]>() : depth > 1 ? Swaps(s, depth - 1, deep) : null;
                    if (rest != null)
                    {
                        rest.Insert(0, new[] { x, y, x2, y2 });
                        return rest;
                    }
                }
            }
        }
        return null;
    }

    static Vector2 Screen(Vector3 world)
    {
        // WorldToScreenPoint returns a Vector3, and returning it as a Vector2 drops z.
        return Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>
    /// Set by the hold branch of MakeAndSendGroup and read back by the versus test after the group
    /// has gone.
    /// </summary>
    static Block held;

    /// <summary>Drags the player's blocks so that four of a colour make a square, then taps that
    /// group to send it. With hold, another finger first drags player 1's front block in the group's
    /// column against the empty cell beyond it (it over-pulls by 0.35) and keeps holding it while
    /// the group goes, which cancels that drag. Returns the group block.</summary>
    static Block MakeAndSendGroup(Board board, int player, bool hold = false)
    {
        int[,] colour = new int[board.getGridLength(0), board.getGridLength(1)];
        for (int y = 0; y < colour.GetLength(0); y++)
        {
            for (int x = 0; x < colour.GetLength(1); x++)
            {
                colour[y, x] = FreeColour(board, player, x, y);
            }
        }
        List<int[]> swaps = null;
        // Searches with depth 1, then 2, then 3, so the shortest swap sequence found is used.
        for (int depth = 1; swaps == null && depth <= 3; depth++)
        {
            swaps = Swaps(colour, depth, hold);
        }
        if (swaps == null)
        {
            return null;
        }
        foreach (int[] s in swaps)
        {
            World.Run("drag " + At(Cell(board, s[0], s[1])) + " " + At(Cell(board, s[2], s[3])), "wait 0.3");
        }
        // The first grouped block of this player that is not switching sides is taken as the new
        // group.
        foreach (Block group in board.BlocksRoot.GetComponentsInChildren<Block>())
        {
            if (group.player == player && !group.isSingle() && !group.switchingSides)
            {
                // The grid position comes from the group's local position: column = round(x), row
                // = -round(y) - 1. For example, (2, -4) gives column 2, row 3.
                int gx = Mathf.RoundToInt(group.transform.localPosition.x), row = -Mathf.RoundToInt(group.transform.localPosition.y) - 1;
                int finger = -1;
                if (hold)
                {
                    // Walks up through player 1's free blocks in that column to the last one,
                    // which faces the empty cell beyond.
                    while (FreeColour(board, 1, gx, row - 1) >= 0)
                    {
                        row--;
                    }
                    held = board.getGridBlock(row, gx);
                    finger = Engine.FingerDown(Screen(Cell(board, gx, row)));
                    Engine.Step();
                    // The finger moves 0.6 up but the block stops 0.35 above its cell. For
                    // example, at row 2 its local y becomes 0.35 - 2 = -1.65.
                    Engine.FingerMove(finger, Screen(Cell(board, gx, row) + new Vector3(0, 0.6f, 0)));
                    Engine.Step();
                    Assert.Equal(0.35f - row, held.transform.localPosition.y, 2);
                }
                // The group's centre is half a cell right and down from its position.
                World.Run("tap " + At(group.transform.position + new Vector3(0.5f, -0.5f, 0)));
                if (hold)
                {
                    // The finger is lifted only after the group has been tapped, so the held drag
                    // is still going while the group goes.
                    Engine.FingerUp(finger);
                    Engine.Step();
                }
                return group;
            }
        }
        return null;
    }

    [Fact]
    public void VersusSwapsMakeGroupsThatStunTheOtherSideAndTheBarEndsTheMatch()
    {
        List<string> lines = StartMatch("versus");
        Board board = TheBoard();
        VersusBar bar = board.versusBar;
        Assert.False(board.InputDisabled);

        lines.Clear();
        Assert.Equal(new Vector2(2, 2), MakeAndSendGroup(board, 1, true).getSize());
        World.Run("wait 0.1");
        // One sent square moves the bar count to 36.
        Assert.Equal(36, bar.currentNum);
        World.Run("wait 1.4");
        Assert.False(held.falling);
        // The held block has settled back into the grid cell that matches its rounded position, so
        // the cancelled drag did not leave it out of place.
        Assert.Same(held, board.getGridBlock(-Mathf.RoundToInt(held.transform.localPosition.y), Mathf.RoundToInt(held.transform.localPosition.x)));
        Block stunned = null;
        foreach (Block b in board.BlocksRoot.GetComponentsInChildren<Block>())
        {
            // Keeps the last stunned block of player 0 found among the blocks.
            stunned = b.player == 0 && b.isStunned() ? b : stunned;
        }
        Assert.True(stunned.getStunTime() > 0.5f);
        // A tap on the stunned block ends its stun.
        World.Run("tap " + At(stunned.transform.position + new Vector3(0.5f, -0.5f, 0)));
        Assert.False(stunned.isStunned());
        Assert.DoesNotContain(lines, line => line.Contains("Exception"));

        // Overtime: after one play of the song the goals close in by one step.
        World.Run("wait " + (bar.bgm.length + 0.1f - board.timeSinceGameStart));
        Assert.Equal(1, bar.truncated);
        Assert.Equal(new[] { 22f, 42f }, new[] { bar.winNum, bar.loseNum });

        // Keeps sending squares until the count reaches loseNum (42 after the truncate), which
        // gives player 1 the match.
        while (bar.currentNum < bar.loseNum)
        {
            Assert.Equal(new Vector2(2, 2), MakeAndSendGroup(board, 1).getSize());
            World.Run("wait 1");
        }
        World.Run("wait 4");
        Assert.True(board.gameOver);
        Assert.Equal(1, board.getWinner());
        Assert.Equal(1, PlayerPrefs.GetInt("num matches"));
        Assert.True(GameObject.Find("WinText").transform.localPosition.y < 0);
        Assert.True(GameObject.Find("LoseText").transform.localPosition.y > 0);
        Assert.Equal(-0.013f, GameObject.Find("Menu").transform.position.x, 3);
        World.Run("tap Menu/character select");
        Assert.Equal("charSelectv2", Engine.LoadedSceneName);
    }

    [Fact]
    public void ColumnsFullColumnsDriftTheBarUntilTheMatchEnds()
    {
        StartMatch("columns");
        Board board = TheBoard();
        VersusBar bar = board.versusBar;
        // Sends squares until one of player 0's column openings is at 8. From then on the full
        // columns drift the bar without further sends.
        while (System.Array.IndexOf(board.players[0].lowestOpening, 8f) < 0)
        {
            MakeAndSendGroup(board, 1);
            World.Run("wait 1.5");
        }
        // After these sends the count is 32, and the slider keeps rising by itself afterwards.
        Assert.Equal(32, bar.currentNum);
        float y = bar.slider.position.y;
        World.Run("wait 1");
        Assert.True(bar.slider.position.y > y);
        World.Run("wait 15");
        Assert.True(board.gameOver);
        Assert.Equal(1, board.getWinner());
        Assert.Equal(1, PlayerPrefs.GetInt("num matches"));
    }

    [Fact]
    public void PauseOpensTheMenuWhoseItemsResumeReloadOrLeave()
    {
        List<string> lines = StartMatch("versus");
        World.Run("tap PauseButton1", "wait 0.5");
        // Pausing sets the time scale to 0, so board time stands still during the next wait.
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.Find("Menu/play"));
        Assert.NotNull(GameObject.Find("Menu/rematch"));
        Assert.Null(GameObject.Find("Menu/character select"));
        float t = TheBoard().timeSinceGameStart;
        World.Run("wait 1");
        Assert.Equal(t, TheBoard().timeSinceGameStart);
        World.Run("tap Menu/play", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(-18.24f, GameObject.Find("Menu").transform.position.x, 2);

        World.Run("tap PauseButton0", "wait 0.5", "tap Menu/rematch");
        // A rematch from the pause menu reloads main and spends a play, from the 10 that a first
        // launch seeds down to 9.
        Assert.Equal(9, ZPlayerPrefs.GetInt("PlaysLeft"));
        Assert.Equal(2, lines.FindAll(line => line == "scene loaded: main (index 1)").Count);
        Assert.Equal(1f, Time.timeScale);

        ZPlayerPrefs.SetInt("PlaysLeft", 0);
        World.Run("wait 5.5", "tap PauseButton1", "wait 0.5", "tap Menu/rematch");
        // With no plays left the rematch asks for an ad. The logged result is Skipped, which gives
        // no reload, so main still has only two loads.
        Assert.Contains("ads: show rewardedVideo -> Skipped", lines);
        Assert.Equal(2, lines.FindAll(line => line == "scene loaded: main (index 1)").Count);
        World.Run("tap Menu/main menu");
        Assert.Equal("title", Engine.LoadedSceneName);
    }

    /// <summary>Player 1 sends three squares; on a tablet that pushes the bar to player 0's end.</summary>
    static void PlayerOneWins(Board board)
    {
        for (int i = 0; i < 3; i++)
        {
            MakeAndSendGroup(board, 1);
            World.Run("wait 1");
        }
        World.Run("wait 4");
        Assert.True(board.gameOver);
        Assert.Equal(1, board.getWinner());
    }

    [Fact]
    public void TheMatchThatBringsTheCountToFiveUnlocksForestWhichATapOpens()
    {
        // With 4 matches already played, this win makes 5, which adds forest to the teams.
        List<string> lines = StartMatch("versus", 4);
        Board board = TheBoard();
        PlayerOneWins(board);
        Assert.Equal(5, PlayerPrefs.GetInt("num matches"));
        Assert.Equal("basic,icecream,ice,fire,forest", PlayerPrefs.GetString("our characters"));
        Assert.Contains("forest", GameData.ourCharacters);
        Assert.Equal(-18.24f, GameObject.Find("Menu").transform.position.x, 2);

        World.Run("tap new character unlock(Clone)", "wait 0.5");
        Assert.Contains("cloudonce: achievement MoreFriends unlocked", lines);
        Color first = board.spriteDictionary.charactercol["forest"][0];
        // The unlock's first block is drawn in forest's first colour.
        Assert.Equal(first, GameObject.Find("new character unlock(Clone)/group/Blocks/Block0/Pivot").GetComponent<tk2dSlicedSprite>().color);
        World.Run("tap new character unlock(Clone)", "wait 1");
        Assert.Null(GameObject.Find("new character unlock(Clone)"));
        Assert.Equal(-0.013f, GameObject.Find("Menu").transform.position.x, 3);
    }

    [Fact]
    public void APhoneScreenGetsTheSmallBoardAndThePhoneLayout()
    {
        StartMatch("versus", 0, true);
        Board board = TheBoard();
        VersusBar bar = board.versusBar;
        // The phone board has 11 rows and 6 columns.
        Assert.Equal(new[] { 11, 6 }, new[] { board.getGridLength(0), board.getGridLength(1) });
        Assert.Equal(new Vector3(-2.95f, 4f, 0), board.transform.position);
        // The phone anchors span 9.5 units of the 9 that the screen shows at size 8.
        Assert.Equal(8f * 9.5f / 9f, Camera.main.orthographicSize, 3);
        Assert.NotNull(GameObject.Find("BoardFrame/phone"));
        Assert.Null(GameObject.Find("BoardFrame/tablet"));
        Assert.Equal(3.8f, GameObject.Find("PauseButton0").transform.position.x, 2);
        // On a phone the goals start at 22 and 42, the same values the tablet reaches only after
        // its first overtime step.
        Assert.Equal(new[] { 22f, 42f }, new[] { bar.winNum, bar.loseNum });

        for (int i = 0; i < 2; i++)
        {
            MakeAndSendGroup(board, 1);
            World.Run("wait 1");
        }
        // Two squares bring the phone's bar to 40.
        Assert.Equal(40, bar.currentNum);
        // The first overtime step brings player 0's goal to the bar.
        World.Run("wait " + (bar.bgm.length + 2f - board.timeSinceGameStart));
        Assert.True(board.gameOver);
        Assert.Equal(1, board.getWinner());
        Assert.Equal(-5f, GameObject.Find("WinText").transform.localPosition.y, 2);
    }

    [Fact]
    public void FacesLeanWithTheTiltWhichAfterTheEndMovesTheFallenBlocks()
    {
        StartMatch("versus");
        Board board = TheBoard();
        // The block at row 13, column 0. Its face starts centred.
        Transform face = board.getGridBlock(13, 0).transform.Find("Pivot/face");
        Assert.Equal(0f, face.localPosition.x, 3);
        World.Run("tilt 0.8 0 0", "wait 1");
        // A tilt of 0.8 is expected to shift the face by -0.5 × 0.085 × its x scale.
        Assert.Equal(-0.5f * 0.085f * face.localScale.x, face.localPosition.x, 3);

        World.Run("tilt 0 0 0");
        PlayerOneWins(board);
        Rigidbody2D fallen = null;
        foreach (Rigidbody2D body in board.BlocksRoot.GetComponentsInChildren<Rigidbody2D>())
        {
            // Keeps the last block body that is not kinematic, meaning one that fell loose when
            // the match ended.
            fallen = body.isKinematic ? fallen : body;
        }
        float x = fallen.transform.position.x;
        World.Run("tilt -1 0 0", "wait 1");
        // A tilt of -1 pushes that fallen body more than 5 units left within one second.
        Assert.True(fallen.transform.position.x < x - 5f);
    }

    [Fact]
    public void ABlockSquishedAgainstTheFloorSwapsOnlyUpOrDown()
    {
        StartMatch("versus");
        Board board = TheBoard();
        int row = board.getGridLength(0) - 1, x = 2;
        Block block = board.getGridBlock(row, x), right = board.getGridBlock(row, x + 1);
        // Pressed 1 below the floor, then 0.9 to the right: still squished down, it stays put.
        int finger = Engine.FingerDown(Screen(Cell(board, x, row)));
        for (int i = 1; i <= 20; i++)
        {
            Engine.Step();
            // The first ten steps press 0.1 further below the cell each time, down to -1.0. Steps
            // 11 to 20 then add 0.09 to the right each time, up to 0.9, while staying 1 below.
            Engine.FingerMove(finger, Screen(Cell(board, x, row) + new Vector3(i < 10 ? 0 : 0.09f * (i - 10), -0.1f * System.Math.Min(i, 10), 0)));
        }
        Engine.FingerUp(finger);
        World.Run("wait 0.5");
        Assert.Same(block, board.getGridBlock(row, x));
        Assert.Same(right, board.getGridBlock(row, x + 1));
    }

    [Fact]
    public void EachFingerKeepsItsOwnTouchSlotAndOneMoreThanTheSlotsIsLeftOut()
    {
        List<string> lines = StartMatch("versus");
        Vector2 aside = Screen(new Vector3(6.5f, 0, 0)), button = Screen(GameObject.Find("PauseButton1").transform.position);
        // Finger 0 lifts; finger 1 takes its slot and a new finger 0 a later one; then finger 1 lifts.
        int first = Engine.FingerDown(aside);
        Engine.Step();
        Engine.FingerUp(first);
        Engine.Step();
        int other = Engine.FingerDown(aside);
        Engine.Step();
        int finger = Engine.FingerDown(button);
        Engine.Step();
        Engine.FingerUp(other);
        Engine.Step();
        for (int i = 1; i <= 20; i++)
        {
            // Slides 10 pixels right per step, 200 in all, so the finger is off the pause button
            // when it lifts.
            Engine.FingerMove(finger, button + new Vector2(10f * i, 0));
            Engine.Step();
        }
        Engine.FingerUp(finger);
        World.Run("wait 0.5");
        // It slid off the pause button, so the button does nothing.
        Assert.Equal(1f, Time.timeScale);

        // One finger more than there are slots: it is left out.
        List<int> fingers = new List<int>();
        // The loop runs from 0 to MAX_TOUCHES inclusive, so one finger more than the slots goes
        // down, each 20 pixels above the last.
        for (int i = 0; i <= VoInput.MAX_TOUCHES; i++)
        {
            fingers.Add(Engine.FingerDown(aside + new Vector2(0, 20f * i)));
        }
        Engine.Step();
        fingers.ForEach(Engine.FingerUp);
        World.Run("wait 0.5");
        Assert.DoesNotContain(lines, line => line.Contains("Exception"));
        // The extra finger produces this logged assertion, and no exception.
        Assert.Contains("Error: Assertion failed: Ran out of touches!", lines);
    }
}
