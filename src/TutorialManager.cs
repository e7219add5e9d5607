/*
 * Runs the scripted two-player tutorial on the Board component of the same GameObject, or, for the
 * columns board, only its intro comics before a countdown. Progress is kept per player in
 * playerSteps, which the event handlers (group made, group sent, block stunned or unstunned, comic
 * closed) advance. When both players reach the same milestone, timed coroutines recycle the
 * blocks, lay out the next fixed arrangement and show finger or tap hints. When cpuOn is set,
 * player 0 gets no hints or comic, and its step is pushed past the steps meant for a human.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Controls player 0's side when enabled; its difficulty and enabled state are set by the step
    /// logic and by delayed coroutines.
    /// </summary>
    [SerializeField] private ComputerPlayer CPU;
    /// <summary>
    /// When true, player 0 gets no tap hints, finger guides, arrows or comic. It is copied from
    /// GameData on the columns path and switched on by activateCPU when player 0 sits idle.
    /// </summary>
    public bool cpuOn;
    [SerializeField] private VersusBar versusBar;
    [SerializeField] private AudioClip tutorialClip;
    private AudioSource tutorialMusic;
    /// <summary>
    /// Read by onMusicEnd at the end of each loop of the tutorial clip; once setPlayGameMusic sets
    /// it, the next loop end starts the versus bar music instead of replaying the clip.
    /// </summary>
    private bool playGameMusic = false;

    /// <summary>
    /// Per-player progress: 0 first group, 1 group made, 2 sent, 3 bigger-group round, 4 sent, 5
    /// unstun round, 6 sent, 7 comics shown, 8 comic closed. Shared steps move together only when
    /// both players match.
    /// </summary>
    public int[] playerSteps = new int[2];
    /// <summary>
    /// Set only in setupTutorial, so on the columns path they stay 0; the alert icons and arrows
    /// are placed at these x positions.
    /// </summary>
    private float boardWidth, leftLane, rightLane;
    private Board board;
    private bool mobileMode;

    /// <summary>
    /// Last group reported per player; a report with the same id is ignored so one group is handled
    /// once.
    /// </summary>
    private Block[] playerGroups = new Block[2];
    /// <summary>
    /// The one stunned block tracked per player; further stuns are ignored until blockUnstunned
    /// clears the slot.
    /// </summary>
    private Block[] playerStunned = new Block[2];
    /// <summary>
    /// Unstuns counted during step 5; the second one starts the drag guide.
    /// </summary>
    private int[] playerUnStunned = new int[2];

    [SerializeField] private GameObject[] diagram1 = new GameObject[2];

    /// <summary>
    /// -1 means player 0 has never touched; activateCPU takes over only if this stays -1 or is
    /// older than 20 seconds.
    /// </summary>
    private float lastPlayer0Touch = -1;
    [SerializeField] private Transform[] tapExample = new Transform[2];
    [SerializeField] private TutorialFingerBehavior[] fingerExample = new TutorialFingerBehavior[2];
    [SerializeField] private TutorialComic[] comics = new TutorialComic[2];
    [SerializeField] private Transform[] alertIcons = new Transform[2];
    [SerializeField] private Transform[] arrows = new Transform[4];

    private bool[] unstunTriedDragging = new bool[2];
    /// <summary>
    /// [player, 0] is the block the guide drags and [player, 1] the block whose pivot is the
    /// destination. It is filled by storeBlocksForTestFingerStep3.
    /// </summary>
    private Block[,] unstunDemoDragBlocks = new Block[2,2];
    /// <summary>
    /// Keeps UnstunDemo to one run, since every send while both players are at step 4 starts it
    /// again.
    /// </summary>
    private bool unstunDemoStarted = false;

    /// <summary>
    /// Selects the comic-only path: no block layouts and no recycling, and the game begins through
    /// startCountdown.
    /// </summary>
    private bool columnsTutorial = false;

    // Use this for initialization
    void Start()
    {
        // check if mobile mode enabled
        if (PlayerPrefs.GetInt("mobileMode", 0) == 1)
        {
            mobileMode = true;
        }

        // Exactly one of three paths runs: the full tutorial, the columns comics, or neither.
        if (GameData.StartTutorial)
        {
            // setup board
            setupTutorial();
            // test fingers
            StartCoroutine(animateTestFingerStep1(4));
            // start music
            tutorialMusic = Utils.AddAudio(this.gameObject, tutorialClip, false, false, 0.7f);
            // The clip starts 3.2 seconds in; playMusic then keeps replaying it through
            // onMusicEnd.
            StartCoroutine(delayPlayMusic(3.2f));
        }
        else if (GameData.StartColumnsTutorial && GameData.gameMode == GameMode.Versus && GameData.boardMode == "columns")
        {
            columnsTutorial = true;
            if (GameData.CPUplayer == true) cpuOn = true;

            // Fetched here because setupTutorial, which also sets board, is skipped on this path.
            board = this.gameObject.GetComponent<Board>();
            // loadComics reads columnsTutorial, so the flag must be set before this call.
            loadComics();
            // With columnsTutorial set, openComics only covers the board and shows the comics,
            // without recycling or laying out blocks.
            StartCoroutine(openComics(0));
        }
        else
        {
            // Neither tutorial applies, so the component is disabled and no setup runs.
            this.enabled = false;
        }
    }

    // Update is called once per frame 
    void Update()
    {

    }

    private void setupTutorial()
    {
        // Every later method uses board, so this must run before any layout or hint.
        board = this.gameObject.GetComponent<Board>();

        // use appropriate PlayerPrefs to enable tutorial mode
        PlayerPrefs.SetInt("overtimeTruncate", 0);
        // Both settings are set back to 1 in endTutorial.
        PlayerPrefs.SetInt("randomizeBlocks", 0);
        // Stays off until openComics or startTutorialGame turns it back on.
        versusBar.allowPanic = false;

        // find lanes locations for alert icons
        boardWidth = (PlayerPrefs.GetInt("mobileMode", 0) == 1) ? 6.0f : 8.0f;
        // Lanes sit a quarter of the spare width in from each edge.
        leftLane = (this.transform.position.x + ((boardWidth - 4) / 4)) - 0.1f;
        // On desktop with x = 0: the spare width is 4, a quarter is 1, so leftLane = 0.9 and
        // rightLane = 7. On mobile, with width 6, leftLane = 0.4 and rightLane = 5.5.
        rightLane = this.transform.position.x + boardWidth - ((boardWidth - 4) / 4);

        // Each icon is switched on only to receive its x, then hidden until movingBar shows it.
        alertIcons[0].gameObject.SetActive(true);
        alertIcons[0].SendMessage("setX", leftLane);
        alertIcons[0].gameObject.SetActive(false);
        alertIcons[1].gameObject.SetActive(true);
        alertIcons[1].SendMessage("setX", rightLane);
        alertIcons[1].gameObject.SetActive(false);

        // Recycle parts of the board that are not necessary for this tutorial step
        recycleBoard();

        // layout blocks for tutorial step 1
        if (PlayerPrefs.GetInt("mobileMode", 0) == 1)
        {
            layoutBlocks(GameData.tutorialStep1CharsMobile);
        }
        else
        {
            layoutBlocks(GameData.tutorialStep1Chars);
        }

        // load comics
        loadComics();

        // create the finger tap examples
        GameObject tap0 = GameObject.Instantiate((GameObject)Resources.Load("GameObjects/finger example", typeof(GameObject))) as GameObject;
        // Player 0's tap hint is turned 180 degrees about z, as comic 0 is. The serialized
        // tapExample entries are replaced by these instances.
        tap0.transform.localEulerAngles = new Vector3(0, 0, 180);
        tapExample[0] = tap0.transform;
        GameObject tap1 = GameObject.Instantiate((GameObject)Resources.Load("GameObjects/finger example", typeof(GameObject))) as GameObject;
        tapExample[1] = tap1.transform;
    }

    private void loadComics()
    {
        // comic 1
        GameObject comic1 = GameObject.Instantiate((GameObject)Resources.Load("GameObjects/tutorial comic root", typeof(GameObject))) as GameObject;
        // Comic 1 is placed and turned for player 0. Comic 2 keeps the prefab pose until
        // openComics moves it.
        comic1.transform.localPosition = new Vector3(0, 1.73f, -2.5f);
        comic1.transform.eulerAngles = new Vector3(0, 0, -180);

        // comic 2
        GameObject comic2 = GameObject.Instantiate((GameObject)Resources.Load("GameObjects/tutorial comic root", typeof(GameObject))) as GameObject;

        comics[0] = comic1.GetComponent<TutorialComic>();
        // Only comic 0 has its player set; comic 1 keeps whatever the prefab holds.
        comics[0].player = 0;

        comics[1] = comic2.GetComponent<TutorialComic>();
        if (columnsTutorial)
        {
            // On the columns path both comics switch to their columns content before they are
            // shown.
            comics[0].setupColumnsTutorial();
            comics[1].setupColumnsTutorial();
        }
    }

    private void recycleBoard()
    {
        // recycle all currently spawned blocks
        board.BlockPrefab.RecycleAll();
    }

    private void layoutTutorialStep1Blocks()
    {
        int xLane = (PlayerPrefs.GetInt("mobileMode", 0) == 1) ? 1 : 2;
        int characterIndex = 0;

        // top blocks
        for (int y = 2; y < 4; y++)
        {
            for (int x = xLane; x < xLane + 4; x++)
            {
                GameObject blockObj = board.BlockPrefab.Spawn(); // cover the Board
                blockObj.GetComponent<Block>().returnToBoard(x, y, 0);
                board.grid[y, x].getCurrentBlock().setCharacter(GameData.tutorialStep1Chars[characterIndex]);

                characterIndex++;
            }
        }

        // bottom blocks
        characterIndex = GameData.tutorialStep1Chars.Length - 1;
        for (int y = (board.getGridLength(0) - 4); y < (board.getGridLength(0) - 2); y++)
        {
            for (int x = xLane; x < xLane + 4; x++)
            {
                GameObject blockObj = board.BlockPrefab.Spawn(); // cover the Board
                blockObj.GetComponent<Block>().returnToBoard(x, y, 1);
                board.grid[y, x].getCurrentBlock().setCharacter(GameData.tutorialStep1Chars[characterIndex]);

                characterIndex--;
            }
        }

    }

    /// <summary>
    /// Gives the recycle animation time to finish before new blocks spawn.
    /// </summary>
    IEnumerator delayLayoutBlocks(int[] chars, float delay)
    {
        yield return new WaitForSeconds(delay);
        layoutBlocks(chars);
    }

    /// <summary>
    /// Fills the four top rows for player 0 by reading chars forward, and the four bottom rows for
    /// player 1 by reading chars backward, so both sides get a point-mirrored copy. chars needs at
    /// least four rows' worth of entries: 32 for an 8-wide grid.
    /// </summary>
    private void layoutBlocks(int[] chars)
    {
        int index = 0;
        for (int y = 0; y < board.grid.GetLength(0); y++)
        {

            // Rows in the top half belong to player 0, the rest to player 1.
            int player = (y < (board.grid.GetLength(0) / 2)) ? 0 : 1;

            // fill top and bottom zone rows with blocks
            if (y < 4 || y >= (board.grid.GetLength(0) - 4))
            {
                for (int x = 0; x < board.grid.GetLength(1); x++)
                {
                    // On a 16-row, 8-column grid, rows 0-3 use chars[0..31]. After the reset, row
                    // 12 column 0 takes chars[len-1], and row 15 column 7 takes chars[len-32].
                    int character = (player == 0) ? chars[index] : chars[chars.Length - 1 - index];

                    GameObject blockObj = board.BlockPrefab.Spawn(); // cover the Board
                    blockObj.GetComponent<Block>().returnToBoard(x, y, player);
                    board.grid[y, x].getCurrentBlock().setCharacter(character);

                    // New blocks start at zero scale, so they stay hidden until
                    // animateRemainingBlocksIn grows them.
                    blockObj.BroadcastMessage("forceScaleTo", new Vector3(0, 0, 0));

                    index++;
                }
            }
            else
            {
                // The middle rows reset the counter, so the bottom zone starts reading again from
                // the end of chars.
                index = 0;
            }
        }
        // check if any groups have been made with these blocks and resize them to fit
        board.checkGroups();

        // reset pivot positions
        index = 0;
        // A second pass over the same cells: checkGroups may have resized blocks, so each is
        // forced back to zero scale now and once more on a later frame.
        for (int y = 0; y < board.grid.GetLength(0); y++)
        {

            int player = (y < (board.grid.GetLength(0) / 2)) ? 0 : 1;

            if (y < 4 || y >= (board.grid.GetLength(0) - 4))
            {
                for (int x = 0; x < board.grid.GetLength(1); x++)
                {
                    Block theBlock = board.grid[y, x].getCurrentBlock(false);
                    theBlock.BroadcastMessage("forceScaleTo", new Vector3(0, 0, 0));
                    StartCoroutine(scalePivotTo0EOF(theBlock.gameObject));
                    index++;
                }
            }
            else
            {
                index = 0;
            }
        }
        // again because we forced the block scale back to 0
        board.checkGroups();
    }

    /// <summary>
    /// WaitForSeconds(0) resumes on a later frame, after other same-frame scaling. Blocks recycled
    /// in between are inactive and skipped.
    /// </summary>
    IEnumerator scalePivotTo0EOF(GameObject blockObj)
    {
        yield return new WaitForSeconds(0);
        if (blockObj.activeInHierarchy)
        {
            blockObj.BroadcastMessage("forceScaleTo", new Vector3(0, 0, 0));
        }
    }

    /// <summary>
    /// Even indices go to leftLane and odd to rightLane. Arrows 0 and 1 sit above the slider, and 2
    /// and 3 below it. With the slider at y = 5 on desktop, they sit at 5.7 and 4.3.
    /// </summary>
    private void positionArrows()
    {
        for (int i = 0; i < arrows.Length; i++)
        {
            Vector3 pos = arrows[i].position;
            pos.x = (i % 2 == 0) ? leftLane : rightLane;
            float yDiff = (PlayerPrefs.GetInt("mobileMode", 0) == 1) ? 0.1f : 0.7f;
            pos.y = (i > 1) ? versusBar.slider.transform.position.y - yDiff : versusBar.slider.transform.position.y + yDiff;
            arrows[i].position = pos;
        }
    }

    private void playMusic()
    {
        // With no "music" key, GetInt returns 0 and nothing plays, so the loop never starts.
        if (PlayerPrefs.GetInt("music") == 1)
        {
            tutorialMusic.PlayOneShot(tutorialClip);
            // Schedules onMusicEnd for when this play finishes, which makes the clip loop.
            StartCoroutine(onMusicEnd(tutorialClip.length));
        }
    }

    IEnumerator delayPlayMusic(float delay)
    {
        yield return new WaitForSeconds(delay);
        playMusic();
    }


    /// <summary>
    /// Each closed comic marks its player as 8. With the CPU on, openComics already set player 0 to
    /// 8, so player 1 closing alone starts the game.
    /// </summary>
    private void TutorialComicClosed(int playerIn)
    {
        playerSteps[playerIn] = 8;

        // if both players closed their comics
        if (playerSteps[0] == 8 && playerSteps[1] == 8)
        {
            board.menu.animateCoverOut(0.5f);
            if (columnsTutorial)
            {
                SendMessage("startCountdown");
            }
            else
            {
                StartCoroutine(startTutorialGame());
            }
        }
    }

    /// <summary>
    /// Replays the tutorial clip until playGameMusic is set, then hands music to the versus bar.
    /// </summary>
    IEnumerator onMusicEnd(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (playGameMusic == true)
        {
            versusBar.startMusic();
        }
        else
        {
            playMusic();
        }
    }

    /// <summary>
    /// Puts back the prefs changed in setupTutorial and marks the tutorial played. With the CPU on,
    /// the next game keeps the CPU at difficulty 2; otherwise the mode is reset to a human-only
    /// versus board.
    /// </summary>
    private void endTutorial()
    {
        Debug.Log("end the tutorial");
        GameData.StartTutorial = false;
        if (cpuOn)
        {
            GameData.CPUplayer = true;
            GameData.CPUdifficulty = 2;
        }
        else
        {
            GameData.boardMode = "versus";
            GameData.gameMode = GameMode.Versus;
            GameData.CPUplayer = false;
        }
        PlayerPrefs.SetInt("overtimeTruncate", 1);
        PlayerPrefs.SetInt("randomizeBlocks", 1);
        PlayerPrefs.SetInt("playedTutorial", 1);
    }

    /// <summary>
    /// Shows both icons, pointing toward the player the bar is moving to, but only while that
    /// player is at step 3 or lower. The icon's active state keeps setPlayer from being resent
    /// while it is shown.
    /// </summary>
    private void movingBar(int towardsPlayer)
    {
        // show alert icon
        if (!alertIcons[towardsPlayer].gameObject.activeSelf && playerSteps[towardsPlayer] <= 3)
        {
            for (int i = 0; i < alertIcons.Length; i++)
            {
                alertIcons[i].gameObject.SetActive(true);
                alertIcons[i].SendMessage("setPlayer", towardsPlayer);
            }
        }
    }

    private void barStopped()
    {
        alertIcons[0].gameObject.SetActive(false);
        alertIcons[1].gameObject.SetActive(false);
    }

    /// <summary>
    /// At step 0 any new group advances to 1; at step 3 only a group larger than 4 cells counts, so
    /// 3x2 = 6 qualifies and 2x2 does not; at step 5 any group counts. A counted group cancels the
    /// finger guide and, for a human player, queues a tap hint.
    /// </summary>
    private void PlayerMadeGroup(Block groupIn)
    {
        int player = groupIn.player;

        if (playerGroups[player] == null || groupIn.id != playerGroups[player].id)
        {
            playerGroups[player] = groupIn;

            if (playerSteps[player] == 0 || (playerSteps[player] == 3 && (groupIn.getSize().x * groupIn.getSize().y > 4)) || playerSteps[player] == 5)
            {
                fingerExample[player].CancelExample();
                if (playerSteps[player] == 0)
                {
                    playerSteps[player] = 1;
                }

                if (player == 1 || (player == 0 && !cpuOn))
                {
                    Vector3 pos = groupIn.transform.position;
                    // z -2.8 draws the hint in front of the blocks.
                    pos.z = -2.8f;
                    // Player 1 sees the board rotated, so the hint moves to the group's far
                    // corner.
                    pos.x = (player == 0) ? pos.x + 0.45f : pos.x + ((groupIn.getSize().x - 1) + 0.45f);
                    // For a 2x2 group at (3, 10), player 0's tap goes to (3.45, 9.55) and player
                    // 1's to (4.45, 8.55).
                    pos.y = (player == 0) ? pos.y - 0.45f : pos.y - ((groupIn.getSize().y - 1) + 0.45f);
                    // The step is captured now, so the hint is dropped if the player moves on
                    // during the one-second delay.
                    StartCoroutine(activateTapForStep(pos, player, playerSteps[player], 1));
                }
            }
        }
    }

    private void PlayerSentGroup(Block groupIn)
    {

        // Clears the remembered group so a new group with the same id can count again.
        playerGroups[groupIn.player] = null;

        if (playerSteps[groupIn.player] == 1)
        {
            playerSteps[groupIn.player] = 2;
            tapExample[groupIn.player].gameObject.SetActive(false);

            // After a human's first send, the CPU takes over player 0 one second later, but only
            // if player 0 has stayed idle.
            if (!cpuOn)
            {
                StartCoroutine(activateCPU(1));
            }
        }

        if (playerSteps[groupIn.player] == 3)
        {
            playerSteps[groupIn.player] = 4;
            tapExample[groupIn.player].gameObject.SetActive(false);
        }

        // Both sent once: new round. Over time, blocks recycle for 2s, the next layout spawns at
        // 3s, grows in at 4s, and finger guides start at 4.6s.
        if (playerSteps[0] == 2 && playerSteps[1] == 2)
        {
            playerSteps[0] = 3;
            playerSteps[1] = 3;
            if (cpuOn == true)
            {
                // With the CPU on, it drops to difficulty 0, switches off after 1s, and skips the
                // bigger-group round by jumping player 0 to 4.
                CPU.setDifficulty(0);
                StartCoroutine(setCPUenabled(1, false));
                playerSteps[0] = 4;
            }
            SendMessage("animateBlocksRecycle", 2f);
            if (PlayerPrefs.GetInt("mobileMode", 0) == 1)
            {
                StartCoroutine(delayLayoutBlocks(GameData.tutorialStep2CharsMobile, 3));
            }
            else
            {
                StartCoroutine(delayLayoutBlocks(GameData.tutorialStep2Chars, 3));
            }

            StartCoroutine(animateRemainingBlocksIn(4));
            StartCoroutine(animateTestFingerStep2(4.6f));

        }
        else if (playerSteps[0] == 4 && playerSteps[1] == 4)
        {
            StartCoroutine(UnstunDemo());
        }
        else if (playerSteps[groupIn.getPlayer()] == 5)
        {
            tapExample[groupIn.player].gameObject.SetActive(false);
            playerSteps[groupIn.getPlayer()] = 6;

            if (playerSteps[0] == 6 && playerSteps[1] == 6)
            {
                playerSteps[0] = 7;
                playerSteps[1] = 7;
                StartCoroutine(openComics(2f));
            }
        }
    }

    /// <summary>
    /// Tracks a player's first stunned block. From step 5 on, before any unstun is counted, it
    /// points a tap hint at that block for human players.
    /// </summary>
    private void TutorialBlockWasStunned(Block blockIn)
    {
        int player = blockIn.getPlayer();
        if (playerStunned[player] == null)
        {
            playerStunned[player] = blockIn;
            blockIn.setTrackedByTutorial(true);

            if (playerSteps[player] > 4 && playerUnStunned[player] < 1)
            {
                // activate tap for unstun double demo
                if (player == 1 || (player == 0 && !cpuOn))
                {
                    activateTapAt(blockIn);
                }
            }
        }
    }

    /// <summary>
    /// Counts unstuns only in step 5; the second starts the drag guide half a second later.
    /// </summary>
    private void TutorialBlockWasUnstunned(int player)
    {
        if (playerSteps[player] == 5)
        {
            playerUnStunned[player] += 1;
            tapExample[player].gameObject.SetActive(false);
            if (playerUnStunned[player] == 2)
            {
                StartCoroutine(animateTestFingerStep3(0.5f, player));
            }
        }
    }

    /// <summary>
    /// Frees the slot so TutorialBlockWasStunned can track the next stunned block.
    /// </summary>
    private void blockUnstunned(Block blockIn)
    {
        int player = blockIn.getPlayer();
        playerStunned[player] = null;
        tapExample[player].gameObject.SetActive(false);
    }

    /// <summary>
    /// Passes the grabbed block's id so the finger guide can react to the player taking over.
    /// </summary>
    private void TutorialBlockGrabbed(Block blockIn)
    {
        fingerExample[blockIn.getPlayer()].blockHasBeenGrabbed(blockIn.id);
    }

    /// <summary>
    /// The cells are fixed positions in the step 3 layouts: row 8 or 11 for player 1 and row 2 for
    /// player 0. They depend on those arrays being laid out.
    /// </summary>
    IEnumerator delayShowTapForUnstunDemo(int player)
    {
        yield return new WaitForSeconds(1);
        // highlight block to restore
        if (player == 1)
        {
            if (PlayerPrefs.GetInt("mobileMode", 0) == 1)
            { // mobile pieces
                activateTapAt(board.grid[8, 2].getCurrentBlock());
            }
            else
            { // normal pieces
                activateTapAt(board.grid[11, 3].getCurrentBlock());
            }
        }

        else if (!cpuOn && player == 0)
        {
            if (PlayerPrefs.GetInt("mobileMode", 0) == 1)
            { // mobile pieces
                activateTapAt(board.grid[2, 3].getCurrentBlock());
            }
            else
            { // normal pieces
                activateTapAt(board.grid[2, 4].getCurrentBlock());
            }
        }
    }

    IEnumerator animateRemainingBlocksIn(float startDelay, bool enableInput = true)
    {
        yield return new WaitForSeconds(startDelay);
        board.animateRemainingBlocksIn(enableInput);
    }

    /// <summary>
    /// Timeline: after 1.5s input stops and blocks recycle; after 2s more the bar resets, step 3
    /// blocks spawn and grow in 0.5s later. At 1.3s the groups at column 3 in row 2 and in the
    /// third row from the end are sent; at 1.35s the steps change and the hints are queued.
    /// </summary>
    IEnumerator UnstunDemo()
    {
        if (!unstunDemoStarted)
        {
            unstunDemoStarted = true;

            // wait for blocks to finish moving out
            yield return new WaitForSeconds(1.5f);
            board.InputDisabled = true;
            board.endAllGestures();
            SendMessage("animateBlocksRecycle", 0f);

            yield return new WaitForSeconds(2);
            versusBar.reset(true);
            if (PlayerPrefs.GetInt("mobileMode", 0) == 1)
            {
                layoutBlocks(GameData.tutorialStep3CharsMobile);
            }
            else
            {
                layoutBlocks(GameData.tutorialStep3Chars);
            }
            // The true argument passes enableInput to the board, for input that was stopped above.
            StartCoroutine(animateRemainingBlocksIn(0.5f, true));

            StartCoroutine(delaySendGroup(3, 2, 1.3f));
            StartCoroutine(delaySendGroup(3, board.grid.GetLength(0) - 3, 1.3f));

            yield return new WaitForSeconds(1.35f);
            if (cpuOn)
            {
                // With the CPU on, player 0 skips the unstun round and waits at 6 for player 1.
                playerSteps[0] = 6;
            }
            else
            {
                playerSteps[0] = 5;
            }
            playerSteps[1] = 5;
            StartCoroutine(delayShowTapForUnstunDemo(1));
            if (!cpuOn) StartCoroutine(delayShowTapForUnstunDemo(0));
            // The drag blocks are read from the grid after 0.1s, once this layout is in place.
            StartCoroutine(storeBlocksForTestFingerStep3());
        }
    }

    /// <summary>
    /// Covers the board, then after 3 seconds brings in the comics. On the non-columns path it also
    /// swaps in the full game layout, hidden under the cover with input off.
    /// </summary>
    private IEnumerator openComics(float delay = 2)
    {
        yield return new WaitForSeconds(delay);

        board.InputDisabled = true;
        board.endAllGestures();
        if (!columnsTutorial)
        {
            SendMessage("animateBlocksRecycle", 0f);
            SendMessage("animateStripesIn", 1f);
        }

        board.menu.animateCoverIn(2.5f, 0.5f);

        yield return new WaitForSeconds(3.0f);

        if (!columnsTutorial)
        {
            versusBar.reset(true);
        }
        versusBar.allowPanic = true;

        if (!columnsTutorial)
        {
            if (PlayerPrefs.GetInt("mobileMode", 0) == 1)
            {
                layoutBlocks(GameData.tutorialCharsMobile);
            }
            else
            {
                layoutBlocks(GameData.tutorialChars);
            }
            StartCoroutine(animateRemainingBlocksIn(0, false));
        }


        comics[1].gameObject.SetActive(true);

        // With the CPU on, only comic 1 is shown, centered on the camera, and player 0 counts as
        // closed. Otherwise the comics sit 2.3 units below and above the camera center.
        if (cpuOn)
        {
            playerSteps[0] = 8;
            comics[1].setSolo();
            comics[1].transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, comics[1].transform.position.z);
        }
        else
        {
            comics[1].transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y - 2.3f, comics[1].transform.position.z);
            comics[0].gameObject.SetActive(true);
            comics[0].transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y + 2.3f, comics[1].transform.position.z);
            comics[0].animateComicIn();
        }
        comics[1].animateComicIn();
    }

    /// <summary>
    /// Countdown after 1s, the game music flag 2s after that, and the CPU switched on 3.5s after
    /// the countdown.
    /// </summary>
    private IEnumerator startTutorialGame()
    {
        versusBar.allowPanic = true;
        yield return new WaitForSeconds(1);
        SendMessage("activateCountdown", 0.0f);
        StartCoroutine(setPlayGameMusic(2f, true));

        if (cpuOn == true)
        {
            StartCoroutine(setCPUenabled(3.5f, true));
        }
    }

    /// <summary>
    /// Timeline: after 3s input stops and blocks recycle; after 2s the bar resets, the full layout
    /// spawns and stripes animate in; after 2s more the goals flash and arrows appear; 5s later the
    /// countdown starts and both players move to step 5.
    /// </summary>
    private IEnumerator AnimateStripeGoalsDemo()
    {
        yield return new WaitForSeconds(3);

        board.InputDisabled = true;
        board.endAllGestures();
        SendMessage("animateBlocksRecycle", 0f);

        yield return new WaitForSeconds(2);

        versusBar.reset(true);
        if (PlayerPrefs.GetInt("mobileMode", 0) == 1)
        {
            layoutBlocks(GameData.tutorialCharsMobile);
        }
        else
        {
            layoutBlocks(GameData.tutorialChars);
        }
        SendMessage("animateStripesIn", 1f);

        yield return new WaitForSeconds(2);

        StartCoroutine(animateRemainingBlocksIn(5));
        SendMessage("startFlashGoalMaterial", 4f);
        StartCoroutine(animateArrows(0));
        versusBar.allowPanic = true;

        yield return new WaitForSeconds(5);

        SendMessage("activateCountdown", 0.0f);
        StartCoroutine(setPlayGameMusic(2, true));
        playerSteps[0] = 5;
        playerSteps[1] = 5;

        if (cpuOn == true)
        {
            StartCoroutine(setCPUenabled(3.5f, true));
        }
    }

    /// <summary>
    /// Sends only if a group still occupies the cell when the delay ends; groupGrid is indexed row
    /// first.
    /// </summary>
    IEnumerator delaySendGroup(int xIn, int yIn, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (board.groupGrid[yIn, xIn] != null)
        {
            board.sendGroup(xIn, yIn, null);
        }
    }

    IEnumerator setPlayGameMusic(float delay, bool play)
    {
        yield return new WaitForSeconds(delay);
        playGameMusic = play;
    }

    /// <summary>
    /// Switching the component is how the CPU is paused or resumed.
    /// </summary>
    IEnumerator setCPUenabled(float delay, bool enable)
    {
        yield return new WaitForSeconds(delay);
        CPU.enabled = enable;
    }

    /// <summary>
    /// Arrows 0 and 1 always show; the lower pair, 2 and 3, shows only for a human player 0.
    /// </summary>
    IEnumerator animateArrows(float delay)
    {
        yield return new WaitForSeconds(delay);
        positionArrows();
        arrows[0].gameObject.SetActive(true);
        arrows[1].gameObject.SetActive(true);

        if (!cpuOn)
        {
            arrows[2].gameObject.SetActive(true);
            arrows[3].gameObject.SetActive(true);
        }
    }

    IEnumerator versusBarPing(float delay)
    {
        yield return new WaitForSeconds(delay);
        versusBar.PlaySliderPing();
    }

    /// <summary>
    /// Runs the takeover only if the CPU is still off and player 0 has never touched or was idle
    /// over 20 seconds. Setting cpuOn makes later steps skip player 0's hints.
    /// </summary>
    IEnumerator activateCPU(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (!CPU.enabled)
        {
            if (lastPlayer0Touch == -1 || Time.time - lastPlayer0Touch > 20f)
            {
                CPU.enabled = true;
                this.cpuOn = true;
                CPU.setDifficulty(4);
                fingerExample[0].gameObject.SetActive(false);
            }
        }
    }

    IEnumerator goToStep(int step, float delay)
    {
        yield return new WaitForSeconds(delay);
        playerSteps[0] = step;
        playerSteps[1] = step;
    }

    /// <summary>
    /// Player 1's guide starts first and player 0's half a second later, each only if that player
    /// still has no group. On desktop, player 1 drags the block at row 10, column 2 toward the
    /// pivot at row 11, column 4.
    /// </summary>
    IEnumerator animateTestFingerStep1(float delay)
    {
        yield return new WaitForSeconds(delay);
        fingerExample[1].gameObject.SetActive(true);
        fingerExample[1].init();

        int p0startX = (mobileMode) ? 4 : 5;
        int p0targetX = (mobileMode) ? 2 : 3;
        int p1startX = (mobileMode) ? 1 : 2;
        int p1startY = (mobileMode) ? 7 : 10;
        int p1targetX = (mobileMode) ? 3 : 4;
        int p1targetY = (mobileMode) ? 8 : 11;

        if (playerSteps[1] == 0)
        {
            fingerExample[1].GuideBlockTo(board.grid[p1startY, p1startX].getCurrentBlock(), board.grid[p1targetY, p1targetX].getCurrentBlock().getPivotPosition());
        }
        else
        {
            fingerExample[1].gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(0.5f);
        fingerExample[0].gameObject.SetActive(true);
        fingerExample[0].init();
        if (playerSteps[0] == 0)
        {
            fingerExample[0].GuideBlockTo(board.grid[3, p0startX].getCurrentBlock(), board.grid[2, p0targetX].getCurrentBlock().getPivotPosition());
        }
        else
        {
            fingerExample[0].gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Two guides are requested per human player, one per row: player 0 moves column 5 to 4 in rows
    /// 2 and 3, and player 1 moves column 2 to 3 in rows 11 and 10 (desktop).
    /// </summary>
    IEnumerator animateTestFingerStep2(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (!cpuOn)
        {
            int p0startX = (mobileMode) ? 4 : 5;
            int p0targetX = (mobileMode) ? 3 : 4;
            fingerExample[0].gameObject.SetActive(true);
            fingerExample[0].GuideBlockTo(board.grid[2, p0startX].getCurrentBlock(), board.grid[2, p0targetX].getCurrentBlock().getPivotPosition());
            fingerExample[0].GuideBlockTo(board.grid[3, p0startX].getCurrentBlock(), board.grid[3, p0targetX].getCurrentBlock().getPivotPosition());
        }

        int p1startX = (mobileMode) ? 1 : 2;
        int p1startY = (mobileMode) ? 7 : 10;
        int p1targetX = (mobileMode) ? 2 : 3;
        int p1targetY = (mobileMode) ? 7 : 10;
        fingerExample[1].gameObject.SetActive(true);
        fingerExample[1].GuideBlockTo(board.grid[p1startY + 1, p1startX].getCurrentBlock(), board.grid[p1targetY + 1, p1targetX].getCurrentBlock().getPivotPosition());
        fingerExample[1].GuideBlockTo(board.grid[p1startY, p1startX].getCurrentBlock(), board.grid[p1targetY, p1targetX].getCurrentBlock().getPivotPosition());
    }

    /// <summary>
    /// The Block objects are kept rather than grid cells, so the later guide follows these blocks
    /// even after the grid changes.
    /// </summary>
    IEnumerator storeBlocksForTestFingerStep3()
    {
        yield return new WaitForSeconds(0.1f);

        int p0startX = (mobileMode) ? 4 : 5;
        int p0targetX = (mobileMode) ? 1 : 2;
        unstunDemoDragBlocks[0, 0] = board.grid[2, p0startX].getCurrentBlock();
        unstunDemoDragBlocks[0, 1] = board.grid[2, p0targetX].getCurrentBlock();

        int p1startX = (mobileMode) ? 1 : 2;
        int p1startY = (mobileMode) ? 8 : 11;
        int p1targetX = (mobileMode) ? 4 : 5;
        int p1targetY = (mobileMode) ? 8 : 11;
        unstunDemoDragBlocks[1, 0] = board.grid[p1startY, p1startX].getCurrentBlock();
        unstunDemoDragBlocks[1, 1] = board.grid[p1targetY, p1targetX].getCurrentBlock();
    }

    /// <summary>
    /// Reached after a player's second unstun; player 0 gets the guide only without the CPU.
    /// </summary>
    IEnumerator animateTestFingerStep3(float delay, int player)
    {
        yield return new WaitForSeconds(delay);
        if (!cpuOn && player == 0)
        {
            fingerExample[0].gameObject.SetActive(true);
            fingerExample[0].GuideBlockTo(unstunDemoDragBlocks[0, 0], unstunDemoDragBlocks[0, 1].getPivotPosition());
        }
        else if (player == 1)
        {
            fingerExample[1].gameObject.SetActive(true);
            fingerExample[1].GuideBlockTo(unstunDemoDragBlocks[1, 0], unstunDemoDragBlocks[1, 1].getPivotPosition());
        }
    }

    private void animateDiagram1In(float delay)
    {
        // With the CPU on, player 0's diagram is skipped.
        int minPlayer = (cpuOn) ? 1 : 0;
        for (int player = minPlayer; player < diagram1.Length; player++)
        {
            diagram1[player].SetActive(true);
            Vector3 toPos = this.transform.position;
            toPos.x += (PlayerPrefs.GetInt("mobileMode", 0) == 1) ? 2 : 3;
            // Subtracting -0.257 adds 0.257, and player 0's x is then mirrored.
            toPos.x -= -(0.257f);
            // With transform x = 0 on desktop, toPos.x = 3.257, and player 0's diagram goes to
            // -3.257.
            if (player == 0) toPos.x *= -1;
            int yOffset = (PlayerPrefs.GetInt("mobileMode", 0) == 1) ? 11 : 14;
            // Player 0 sits 1.9 below the transform; player 1 sits 12 below on desktop and 9 on
            // mobile.
            toPos.y += (player == 0) ? -1.9f : -yOffset + 2;
            toPos.z = 1.19f;

            Vector3 fromPos = toPos;
            // Each diagram starts 2 units beyond its target, on the side of its player, and slides
            // in over 0.7 seconds.
            fromPos.y += (player == 0) ? 2 : -2;
            fromPos.z = 1.19f;

            diagram1[player].transform.position = fromPos;
            iTween.MoveTo(diagram1[player],
                iTween.Hash("position", toPos, "time", 0.7f,
                    "delay", delay,
                    "easetype", iTween.EaseType.easeOutCirc));
        }
    }

    /// <summary>
    /// Moves the diagram 2 units back the way it came in, then DisableGameObject hides it when the
    /// tween completes.
    /// </summary>
    private void animateDiagram1Out(int player)
    {
        float yLoc = (player == 1) ? -1 : 1;
        iTween.MoveBy(diagram1[player],
            iTween.Hash("time", 0.3f,
                "y", 2 * yLoc,
                "easetype", iTween.EaseType.easeInQuad,
                "oncompletetarget", this.gameObject,
                "oncomplete", "DisableGameObject",
                "oncompleteparams", diagram1[player])
        );
    }

    /// <summary>
    /// Shows the hint only if the player is still at the step recorded when it was queued.
    /// </summary>
    IEnumerator activateTapForStep(Vector3 pos, int player, int step, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (playerSteps[player] == step)
        {
            activateTapAt(pos, player);
        }
    }

    private void activateTapAt(Vector3 pos, int player)
    {
        tapExample[player].gameObject.SetActive(true);
        tapExample[player].GetComponent<Animator>().SetTrigger("tap");
        tapExample[player].position = pos;
    }

    /// <summary>
    /// Uses the same corner offset as PlayerMadeGroup, so the hint lands on the block's far corner
    /// for player 1.
    /// </summary>
    private void activateTapAt(Block blockIn)
    {
        int player = blockIn.getPlayer();
        tapExample[player].gameObject.SetActive(true);
        tapExample[player].GetComponent<Animator>().SetTrigger("tap");
        Vector3 pos = blockIn.transform.position;
        pos.z = -2.8f;
        pos.x = (player == 0) ? pos.x + 0.45f : pos.x + ((blockIn.getSize().x - 1) + 0.45f);
        pos.y = (player == 0) ? pos.y - 0.45f : pos.y - ((blockIn.getSize().y - 1) + 0.45f);
        tapExample[player].position = pos;
    }

    private void player0Touched()
    {
        // Read by activateCPU to decide whether player 0 is idle.
        lastPlayer0Touch = Time.time;
    }

    /// <summary>
    /// Target of the tween's completion callback, which passes in the diagram to hide.
    /// </summary>
    private void DisableGameObject(GameObject go)
    {
        go.SetActive(false);
    }
}
