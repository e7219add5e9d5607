using UnityEngine;
using System.Collections.Generic;

// The CPU opponent. It plays player 0's side with the board's own moves, as a player does: it
// drags blocks with player 0's gesture 0 (ended through the board's stopCPUGesture), sends its
// groups with Board.sendGroup and taps stunned blocks free with reduceStun. It sits disabled on
// the object "CPU" until Board.startGame enables it. Level 1 to 10, 12 for "X": a higher level
// thinks and drags faster, looks further and makes fewer mistakes. Level 0 (the tutorial's) is
// the weakest.
public class ComputerPlayer : MonoBehaviour {

    // Never a real touch's fingerId (Board ends gestures whose fingerId matches a lifted touch),
    // and not -1, which would make the gesture follow the mouse.
    private const int fingerId = 99;

    private float difficulty;
    private Board board;
    private List<IntVector2> breakableGroups = new List<IntVector2>();
    private float thinkTimer;

    // The drag in progress: the cells the block goes through, the next one and the pointer.
    private BlockDragGesture gesture;
    private List<IntVector2> path;
    private int step;
    private Vector3 pointer;
    private float stallTime;

    // Read here rather than in Start or OnEnable, so a setDifficulty made before the CPU is first
    // enabled (arcade, tutorial) is kept.
    void Awake() {
        difficulty = GameData.CPUdifficulty;
    }

    void Start() {
        board = GameObject.Find("Board").GetComponent<Board>();
        thinkTimer = thinkTime();
    }

    void OnDisable() {
        // Board.endAllGestures leaves player 0 alone while the CPU plays, so the CPU ends its own.
        if (gesture != null && gesture.isActive && board != null && board.gameObject.activeInHierarchy) {
            board.SendMessage("stopCPUGesture");
        }
        gesture = null;
        breakableGroups.Clear();
    }

    public void setDifficulty(float level) {
        difficulty = level;
    }

    // The board reports every group's top-left cell on each slot update, so repeats are dropped.
    public void AddBreakableGroup(int x, int y) {
        IntVector2 group = new IntVector2(x, y);
        if (!breakableGroups.Contains(group)) {
            breakableGroups.Add(group);
        }
    }

    void Update() {
        if (board == null || board.gameOver) {
            return;
        }
        if (gesture != null) {
            if (board.InputDisabled) {
                stopDrag();
            } else {
                updateDrag();
            }
            return;
        }
        if (board.InputDisabled || Time.timeScale <= 0f) {
            return;
        }

        thinkTimer -= Time.deltaTime;
        if (thinkTimer > 0f) {
            return;
        }
        thinkTimer = thinkTime();

        // One action a think: send a group, else make one, else free a stunned block, else stir.
        if (sendBestGroup()) {
            return;
        }
        List<IntVector2> move = findMove();
        if (move != null) {
            startDrag(move);
            return;
        }
        if (tapStunnedBlock()) {
            return;
        }
        move = randomSwap();
        if (move != null) {
            startDrag(move);
        }
    }

    // 0 at level 1, 1 at "X".
    float level() {
        return Mathf.Clamp01((difficulty - 1f) / 11f);
    }

    float thinkTime() {
        return Mathf.Lerp(2.4f, 0.15f, level()) * Random.Range(0.8f, 1.2f);
    }

    float dragSpeed() {
        return Mathf.Lerp(3f, 20f, level());
    }

    //**************//
    //*** GROUPS ***//
    //**************//

    bool sendBestGroup() {
        IntVector2 best = new IntVector2(-1, -1);
        int bestSize = 0;
        for (int i = breakableGroups.Count - 1; i >= 0; i--) {
            IntVector2 g = breakableGroups[i];
            Block block = board.getGridBlock(g.y, g.x);
            Group group = block != null ? board.groupGrid[g.y, g.x] : null;
            // Stale entries (sent, merged, broken or taken over) are dropped.
            if (group == null || group.tlX != g.x || group.tlY != g.y || block.getPlayer() != 0 || block.isSingle()) {
                breakableGroups.RemoveAt(i);
                continue;
            }
            // A stunned or moving group waits, as it would for a finger.
            if (block.isStunned() || block.gameObject.layer != board.players[0].layer) {
                continue;
            }
            if (group.w * group.h > bestSize) {
                bestSize = group.w * group.h;
                best = g;
            }
        }
        if (bestSize == 0) {
            return false;
        }
        breakableGroups.Remove(best);
        board.sendGroup(best.x, best.y);
        return true;
    }

    bool tapStunnedBlock() {
        for (int y = 0; y < board.getGridLength(0); y++) {
            for (int x = 0; x < board.getGridLength(1); x++) {
                Block block = board.getGridBlock(y, x);
                if (block != null && block.getPlayer() == 0 && block.isStunned() && block.getStunTime() > 0f) {
                    block.buttonPressed(true);
                    block.reduceStun();
                    block.buttonPressed(false);
                    return true;
                }
            }
        }
        return false;
    }

    //**************//
    //*** SEARCH ***//
    //**************//

    // Colours of player 0's settled single blocks: >= 0 for a block that can be dragged, -2 - c
    // for a stunned block of colour c (it still matches but cannot move), -1 for anything else.
    int[,] readBoard() {
        int rows = board.getGridLength(0);
        int cols = board.getGridLength(1);
        int[,] cells = new int[rows, cols];
        for (int y = 0; y < rows; y++) {
            for (int x = 0; x < cols; x++) {
                Block block = board.getGridBlock(y, x);
                cells[y, x] = -1;
                if (block == null || block.getPlayer() != 0 || !block.isSingle() || block.getCharacter() < 0 ||
                    block.gameObject.layer != board.players[0].layer || block.falling || block.switchingSides) {
                    continue;
                }
                cells[y, x] = block.isStunned() ? -2 - block.getCharacter() : block.getCharacter();
            }
        }
        return cells;
    }

    static int colour(int cell) {
        return cell >= 0 ? cell : (cell <= -2 ? -2 - cell : -1);
    }

    static bool square(int[,] cells, int x, int y) {
        int c = colour(cells[y, x]);
        return c >= 0 && colour(cells[y + 1, x]) == c && colour(cells[y, x + 1]) == c && colour(cells[y + 1, x + 1]) == c;
    }

    // The best drag that makes a group, a path of up to maxLength steps: more squares first, then
    // the shorter path. A low level sometimes plays a random swap instead.
    List<IntVector2> findMove() {
        if (Random.value < Mathf.Lerp(0.4f, 0f, level())) {
            return randomSwap();
        }
        int[,] cells = readBoard();
        int maxLength = difficulty < 3f ? 2 : 3;
        // With "2AxisDrag" off a drag keeps its first axis, so only straight paths are tried.
        bool turns = PlayerPrefs.GetInt("2AxisDrag", 1) == 1;
        List<IntVector2> best = null;
        float bestScore = 0f;
        List<IntVector2> current = new List<IntVector2>();
        for (int y = 0; y < cells.GetLength(0); y++) {
            for (int x = 0; x < cells.GetLength(1); x++) {
                if (cells[y, x] < 0) {
                    continue;
                }
                current.Clear();
                current.Add(new IntVector2(x, y));
                search(cells, current, maxLength, turns, ref best, ref bestScore);
            }
        }
        return best;
    }

    void search(int[,] cells, List<IntVector2> current, int maxLength, bool turns, ref List<IntVector2> best, ref float bestScore) {
        IntVector2 last = current[current.Count - 1];
        int[] dx = { 1, -1, 0, 0 };
        int[] dy = { 0, 0, 1, -1 };
        for (int d = 0; d < 4; d++) {
            IntVector2 next = new IntVector2(last.x + dx[d], last.y + dy[d]);
            if (next.x < 0 || next.y < 0 || next.y >= cells.GetLength(0) || next.x >= cells.GetLength(1) ||
                cells[next.y, next.x] < 0 || current.Contains(next)) {
                continue;
            }
            if (current.Count > 1 && !turns && (next.x - last.x != last.x - current[current.Count - 2].x || next.y - last.y != last.y - current[current.Count - 2].y)) {
                continue;
            }
            current.Add(next);
            float score = scorePath(cells, current) - 0.1f * (current.Count - 1);
            if (score > bestScore) {
                bestScore = score;
                best = new List<IntVector2>(current);
            }
            if (current.Count <= maxLength) {
                search(cells, current, maxLength, turns, ref best, ref bestScore);
            }
            current.RemoveAt(current.Count - 1);
        }
    }

    // New one-colour squares once the path is dragged: the block goes to its end and every block
    // it passes shifts back one cell.
    static int scorePath(int[,] cells, List<IntVector2> path) {
        int[,] after = (int[,])cells.Clone();
        after[path[path.Count - 1].y, path[path.Count - 1].x] = cells[path[0].y, path[0].x];
        for (int i = 1; i < path.Count; i++) {
            after[path[i - 1].y, path[i - 1].x] = cells[path[i].y, path[i].x];
        }
        int made = 0;
        for (int y = 0; y < cells.GetLength(0) - 1; y++) {
            for (int x = 0; x < cells.GetLength(1) - 1; x++) {
                if (square(after, x, y) && !square(cells, x, y)) {
                    made++;
                }
            }
        }
        return made;
    }

    // Any swap of two neighbouring blocks of different colours, to stir the board.
    List<IntVector2> randomSwap() {
        int[,] cells = readBoard();
        List<List<IntVector2>> swaps = new List<List<IntVector2>>();
        for (int y = 0; y < cells.GetLength(0); y++) {
            for (int x = 0; x < cells.GetLength(1); x++) {
                if (cells[y, x] < 0) {
                    continue;
                }
                if (x + 1 < cells.GetLength(1) && cells[y, x + 1] >= 0 && cells[y, x + 1] != cells[y, x]) {
                    swaps.Add(new List<IntVector2> { new IntVector2(x, y), new IntVector2(x + 1, y) });
                }
                if (y + 1 < cells.GetLength(0) && cells[y + 1, x] >= 0 && cells[y + 1, x] != cells[y, x]) {
                    swaps.Add(new List<IntVector2> { new IntVector2(x, y), new IntVector2(x, y + 1) });
                }
            }
        }
        return swaps.Count > 0 ? swaps[Random.Range(0, swaps.Count)] : null;
    }

    //************//
    //*** DRAG ***//
    //************//

    void startDrag(List<IntVector2> cells) {
        BlockDragGesture g = board.players[0].blockGesture[0];
        Block block = board.getGridBlock(cells[0].y, cells[0].x);
        if (g.isActive || block == null) {
            return;
        }
        gesture = g;
        path = cells;
        step = 1;
        stallTime = 0f;
        // Board space: a block's local position, (x, -row).
        pointer = new Vector3(cells[0].x, -cells[0].y, 0f);
        gesture.newInput(pointer, block.transform, fingerId, true);
    }

    // The pointer goes to the centre of each cell of the path in turn; the gesture swaps the block
    // on its way (Board.Update runs it). At a corner the pointer is at the centre first, so the
    // gesture can release its axis.
    void updateDrag() {
        if (!gesture.isActive || gesture.fingerId != fingerId) {
            // Ended or cancelled by the board.
            gesture = null;
            return;
        }
        IntVector2 cell = path[step];
        Vector3 target = new Vector3(cell.x, -cell.y, 0f);
        pointer = Vector3.MoveTowards(pointer, target, dragSpeed() * Time.deltaTime);
        gesture.setBoardPosition(pointer);

        if (pointer != target) {
            return;
        }
        if (gesture.x == cell.x && gesture.y == cell.y) {
            step++;
            stallTime = 0f;
            if (step >= path.Count) {
                stopDrag();
            }
            return;
        }
        // The swap did not happen (the neighbour changed under the drag): let go.
        stallTime += Time.deltaTime;
        if (stallTime > 0.2f) {
            stopDrag();
        }
    }

    void stopDrag() {
        board.SendMessage("stopCPUGesture");
        gesture = null;
    }
}
