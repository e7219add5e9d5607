/*
 * Runs one pooled block on a two-player grid. Init sets up references and audio once, and OnEnable
 * resets motion and stun state on every activation. Each frame Update does one of two things: it
 * glides the block to a target cell, or, while falling or switching sides, it accelerates the
 * block along its player's direction. It then counts down any stun. A landing goes from
 * dealWithLanding or HandleTrigger into freeze, which snaps the block to a row; then a group may
 * break, followers land on it, and the board rechecks groups. Player 0 travels toward positive
 * local y and player 1 toward negative, so acceleration and maxSpeed carry that sign and most
 * comparisons flip with player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Block : MonoBehaviour {

    /// <summary>
    /// Guards Init so that whichever of Start or OnEnable runs first sets up references and audio
    /// sources, and the other skips it.
    /// </summary>
    private bool hasInitialized;
    /// <summary>
    /// The last object passed to HandleTrigger, set whether or not a landing followed.
    /// </summary>
    public GameObject landedOn;
    public int player;
    public int character;
    public int id;
    /// <summary>
    /// Copies of the versus bar's score and truncation. Update rebroadcasts setNumBlocks only when
    /// either one differs from these.
    /// </summary>
    private int score;
    private int truncated;
    public bool ignoreScore;

    public GameObject hitEffect;
    public GameObject ringEffect;
    public GameObject circleParticles;
    public GameObject shatterEffect;

    public bool switchingSides;
    public bool falling;
    /// <summary>
    /// Set 0.2 s after switchSides by makePoppable, and cleared by OnEnable and makeTopLeft. pop
    /// breaks a group only while this is true.
    /// </summary>
    private bool poppable;
    public bool Stunned;
    /// <summary>
    /// Seconds left in a stun. Update and reduceStun lower it, and the ring fill is 1 - stunTime /
    /// unStunMaxTime.
    /// </summary>
    private float stunTime;
    /// <summary>
    /// Group size handed to stun when a side-switching block lands; only setGroupSize writes it.
    /// </summary>
    private int groupSize;
    /// <summary>
    /// Only the forefront block plays the fall sound on switchSides and the crash sound on landing.
    /// The crash clears the flag.
    /// </summary>
    public bool isForefrontBlock;

    public AudioClip[] swipeClip;
    public AudioClip crashClip;
    public AudioClip fallClip;
    public AudioClip poofClip;
    public AudioClip growClip;
    public AudioClip clickClip;
    private AudioClip voiceClip;
    private AudioSource[] swipeAudio;
    private AudioSource crashAudio;
    private AudioSource fallAudio;
    private AudioSource poofAudio;
    private AudioSource voiceAudio;
    private AudioSource growAudio;
    private AudioSource clickAudio;

    /// <summary>
    /// While true, Update does not glide toward targetPos.
    /// </summary>
    private bool switching;
    public float speed;
    private SpriteDictionary spriteDictionary;
    public tk2dSlice nineSlice;
    private intermediateAnimatorSliced intermediateAnimator;
    [SerializeField] private GameObject buttonBase;
    private TMPro.TextMeshPro stunCount;
    private StunBehavior stunRing;
    private Board board;
    private Transform pivot;
    private Transform trailParticles;
    /// <summary>
    /// Blocks that land right behind this one. HandleTrigger lands each against this block and then
    /// empties the list.
    /// </summary>
    public List<Block> follower;
    /// <summary>
    /// The cell to glide to. (-100, -100, -100) means no target, and only its x is tested.
    /// </summary>
    public Vector3 targetPos;
    private bool trackedByTutorial;
    private bool isCurving;
    /// <summary>
    /// The character before the last setCharacter, so restoreCharacter can undo one change; -1
    /// until setCharacter first runs.
    /// </summary>
    private int cachedCharacter = -1;

    /// <summary>
    /// Darkening applied while stunned. stun sets it, and updateStun unstuns once it passes 0.9.
    /// </summary>
    private float stunVal = 1f;
    /// <summary>
    /// Stun seconds for the smallest and largest clamped group sizes.
    /// </summary>
    private float unStunMinTime = 3f;
    private float unStunMaxTime = 10f;
    /// <summary>
    /// Size in cells. 1 by 1 is a single block; anything larger is a merged group drawn by this
    /// block.
    /// </summary>
    private int w = 1;
    private int h = 1;
    /// <summary>
    /// Signed per player by setPlayer and switchSides. maxSpeed's sign is kept whenever its size is
    /// reset from defaultMaxSpeed.
    /// </summary>
    public float acceleration = 9.81f;
    private float defaultMaxSpeed = 10f;
    private float maxSpeed = 10f;

    void Start() {
        if (!hasInitialized) {
            Init();
        }
    }

    /// <summary>
    /// Stops tweens on this object and its children so none keeps running while the block is
    /// disabled.
    /// </summary>
    void OnDisable() {
        if (iTween.Count(gameObject) > 0) {
            iTween.Stop(gameObject, true);
        }
    }

    /// <summary>
    /// Every activation, including reuse after ObjectPoolExtensions.Recycle, clears glide, fall,
    /// stun and side-switch state. It also makes the rigidbody a kinematic trigger with no rotation
    /// or gravity.
    /// </summary>
    void OnEnable() {
        if (!hasInitialized) {
            Init();
        }

        // unStun drives nineSlice, so it runs only when a slice was found.
        if (nineSlice != null) {
            unStun();
            if (iTween.Count(gameObject) > 0) {
                iTween.Stop(gameObject, true);
            }
        }

        targetPos = new Vector3(-100f, -100f, -100f);
        falling = false;
        follower.Clear();
        switchingSides = false;
        isForefrontBlock = false;
        poppable = false;
        Stunned = false;
        stunTime = 0f;
        stunVal = 0f;

        // Restores the speed limit but keeps its sign, which carries the direction; e.g. -4
        // becomes -10 and 6 becomes 10.
        float direction = maxSpeed > 0f ? 1f : -1f;
        maxSpeed = defaultMaxSpeed * direction;

        // The layer is BlockP0 or BlockP1. HandleTrigger only lands on objects in the same layer
        // as the block.
        gameObject.layer = LayerMask.NameToLayer("BlockP" + player);
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GetComponent<Rigidbody2D>().isKinematic = true;
        GetComponent<Collider2D>().isTrigger = true;
        GetComponent<Rigidbody2D>().fixedAngle = true;
        GetComponent<Rigidbody2D>().gravityScale = 0f;
        transform.localEulerAngles = new Vector3(0f, 0f, 0f);

        if (trailParticles != null) {
            playParticleTrail(false);
        }
    }

    /// <summary>
    /// Finds SpriteDictionary and Board by object name, and StunCount, StunRing, Pivot and
    /// Pivot/BlockDragTrail by child path, so all of these must exist. Stun visuals start hidden.
    /// </summary>
    private void Init() {
        follower = new List<Block>();
        spriteDictionary = GameObject.Find("SpriteDictionary").GetComponent<SpriteDictionary>();
        board = GameObject.Find("Board").GetComponent<Board>();
        nineSlice = GetComponentInChildren<tk2dSlice>();

        stunCount = transform.FindChild("StunCount").GetComponent<TMPro.TextMeshPro>();
        stunCount.gameObject.SetActive(false);
        stunRing = transform.FindChild("StunRing").GetComponent<StunBehavior>();
        stunRing.gameObject.SetActive(false);

        pivot = transform.Find("Pivot");
        intermediateAnimator = pivot.GetComponent<intermediateAnimatorSliced>();
        trailParticles = transform.FindChild("Pivot/BlockDragTrail");
        targetPos = new Vector3(-100f, -100f, -100f);

        // A negative character skips sprite and side setup. initFromPool supplies both later,
        // through setPlayer and then setCharacter.
        if (character >= 0) {
            nineSlice.setSprite(board.players[player].characterSet, character);
            setPlayer(player);
            nineSlice.anchorStunCount();
        }

        // Adds one AudioSource per clip to this object, in clip order. playSwipe indexes 0 and 1,
        // so it expects at least two swipe clips.
        swipeAudio = new AudioSource[swipeClip.Length];
        for (int i = 0; i < swipeAudio.Length; i++) {
            swipeAudio[i] = AddAudio(swipeClip[i], false, false, 0.9f);
        }
        crashAudio = AddAudio(crashClip, false, false, 0.6f);
        growAudio = AddAudio(growClip, false, false, 0.7f);
        fallAudio = AddAudio(fallClip, false, false, 0.1f);
        poofAudio = AddAudio(poofClip, false, false, 1f);
        clickAudio = AddAudio(clickClip, false, false, 1f);

        hasInitialized = true;
    }

    void Update() {
        // Glide case: within 0.001 units the block snaps exactly and endSwitching settles it.
        // Otherwise it closes 25 * deltaTime of the remaining gap each frame, about 42% at 60 fps.
        if (!switching && targetPos.x != -100f) {
            if (Vector3.Distance(transform.localPosition, targetPos) < 0.001f) {
                transform.localPosition = targetPos;
                endSwitching();
            } else {
                transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, 25f * Time.deltaTime);
            }
        } else if (falling || switchingSides) {
            // Falling blocks stop moving after game over, except in survival.
            if (!board.gameOver || board.mode == "survival") {
                float nextSpeed = speed + acceleration * Time.deltaTime;
                // Speed grows by acceleration each frame. It is clamped between 0 and maxSpeed for
                // player 0, and between maxSpeed and 0 for player 1, whose values are negative.
                // E.g. at 60 fps with acceleration 9.81, player 0 gains about 0.16 per frame until
                // it reaches 10.
                speed = player == 0 ? Mathf.Clamp(nextSpeed, 0f, maxSpeed) : Mathf.Clamp(nextSpeed, maxSpeed, 0f);

                // Only the y velocity is replaced; x keeps whatever the body already has.
                Vector2 velocity = GetComponent<Rigidbody2D>().velocity;
                velocity.y = speed;
                GetComponent<Rigidbody2D>().velocity = velocity;

                // Looking one frame ahead lands the block before it would move past its lowest
                // opening.
                if (PassedLowest(true)) {
                    dealWithLanding();
                }

                // in survival, blocks sent off the top of player one's side leave the board
                if (board.mode == "survival" && player == 0 && transform.localPosition.y > h) {
                    // Only the forefront block owns the fall sound, so only its exit stops it.
                    if (isForefrontBlock) {
                        fallAudio.Stop();
                    }
                    switchingSides = false;
                    freeze(transform);
                    ObjectPoolExtensions.Recycle(gameObject);
                }
            }
        }

        // In tutorial steps 5 and 6 the countdown and ring hold for that player, but game over
        // still ends the stun.
        if (Stunned || stunTime > 0f) {
            bool tutorialHold = GameData.StartTutorial && board.tutorial != null &&
                                (board.tutorial.playerSteps[player] == 5 || board.tutorial.playerSteps[player] == 6);
            if (!tutorialHold) {
                stunTime -= Time.deltaTime;
                // The ring fills as 1 - stunTime / 10.
                stunRing.setTarget(1f - stunTime / unStunMaxTime);
            }
            if (stunTime <= 0f || board.gameOver) {
                unStun();
            }
        }

        // Only versus and solo show counts. Children with setNumBlocks get the player's score
        // whenever it or the truncation changes.
        if (!ignoreScore && (board.mode == "versus" || board.mode == "solo")) {
            if (board.versusBar.score[player] != score || board.versusBar.truncated != truncated) {
                truncated = board.versusBar.truncated;
                score = board.versusBar.score[player];
                BroadcastMessage("setNumBlocks", score, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void dealWithLanding() {
        // The target row is one step past the lowest opening, against the direction of travel:
        // opening - 1 for player 0 and opening + 1 for player 1. E.g. player 1 with opening 3
        // targets row 4.
        int direction = player == 0 ? -1 : 1;
        Vector2 lowest = findLowestOpening();
        int column = Mathf.RoundToInt(lowest.x);
        int row = Mathf.RoundToInt(lowest.y + direction);

        GameObject landing = null;
        // Past the last row, or below row 0 outside survival, the player's floor object is the
        // target. Otherwise the block in that cell is the target. If there is neither, nothing
        // happens this frame and Update tries again.
        if (row < 0 && board.mode != "survival" || row >= board.grid.GetLength(0)) {
            landing = GameObject.Find("floor" + player);
        } else if (board.getGridBlock(row, column, true) != null) {
            landing = board.getGridBlock(row, column, false).gameObject;
        }

        if (landing != null) {
            // Groups (w > 1) skip HandleTrigger's lowest-opening snap and freeze against the
            // target instead.
            HandleTrigger(landing, w > 1);
            playParticleTrail(false);
            // Keeps the direction sign while restoring the default limit, undoing any setMaxSpeed.
            float sign = maxSpeed > 0f ? 1f : -1f;
            maxSpeed = defaultMaxSpeed * sign;
        }
    }

    /// <summary>
    /// Settles a block that finished gliding. Its slot is read by rounded position, with row = -y
    /// and column = x. It then returns to its normal layer, the slot refreshes its overlap, and the
    /// target is cleared.
    /// </summary>
    private void endSwitching() {
        SlotBehavior slot = board.grid[Mathf.Abs(Mathf.RoundToInt(transform.localPosition.y)), Mathf.RoundToInt(transform.localPosition.x)];
        setTransition(false);
        slot.getOverlap();
        targetPos = new Vector3(-100f, -100f, -100f);

        // If the slot then holds a block with character -1, that block is moved to x = -9 and the
        // slot re-reads its overlap.
        if (slot.getCurrentBlock(false).getCharacter() == -1) {
            slot.getCurrentBlock().transform.localPosition = new Vector3(-9f, 0f, 0f);
            slot.getOverlap();
        }

        // After game over the group check is skipped.
        if (!board.gameOver) {
            board.checkGroups();
        }
    }

    public void setCharacter(int characterIn) {
        // Only one level is remembered: restoreCharacter twice swaps back and forth between the
        // last two characters.
        cachedCharacter = character;
        character = characterIn;
        // A negative index is stored but leaves the sprite as it was.
        if (character >= 0) {
            nineSlice.setSprite(board.players[player].characterSet, character);
        }
    }

    public void restoreCharacter() {
        setCharacter(cachedCharacter);
    }

    public void setFollower(Block followIn) {
        follower.Add(followIn);
    }

    /// <summary>
    /// Sets the layer, signs acceleration and maxSpeed (positive for player 0, negative for player
    /// 1) and places the face for that side.
    /// </summary>
    public void setPlayer(int playerIn) {
        player = playerIn;
        gameObject.layer = LayerMask.NameToLayer("BlockP" + player);
        acceleration = player == 0 ? Mathf.Abs(acceleration) : -Mathf.Abs(acceleration);
        maxSpeed = player == 0 ? Mathf.Abs(maxSpeed) : -Mathf.Abs(maxSpeed);
        nineSlice.positionFace(player);
    }

    /// <summary>
    /// The Transition layer variant is used while a block moves. Either setting also drops any
    /// glide target.
    /// </summary>
    public void setTransition(bool transition) {
        string suffix = transition ? "Transition" : string.Empty;
        string layerName = "BlockP" + player + suffix;
        targetPos = new Vector3(-100f, -100f, -100f);
        gameObject.layer = LayerMask.NameToLayer(layerName);
    }

    public void setSwitching(bool switchIn, Vector3 targetPosIn) {
        switching = switchIn;
        targetPos = targetPosIn;
        // Stopping with the no-target value settles the block at once. Otherwise Update takes over
        // the glide once switching is false.
        if (!switching && targetPos.x == -100f) {
            endSwitching();
        }
    }

    public void setSwitching(bool switchIn) {
        switching = switchIn;
        if (!switching) {
            // Ending a drag glides the block to its nearest whole cell; e.g. (2.4, -3.6) goes to
            // (2, -4).
            targetPos = new Vector3(Mathf.Round(transform.localPosition.x),
                                    Mathf.Round(transform.localPosition.y),
                                    transform.localPosition.z);
        }
    }

    public void setGroupSize(int sizeIn) {
        groupSize = sizeIn;
    }

    public void startForefrontBlock() {
        isForefrontBlock = true;
        // The collider stays resized until freeze calls resizeCollider(false).
        nineSlice.resizeCollider(true);
    }

    public void resize(int wIn, int hIn) {
        w = wIn;
        h = hIn;
        nineSlice.resize(w, h, player);
    }

    /// <summary>
    /// Turns this block into the drawn top-left of a wIn by hIn group. It stops tweens and curved
    /// pivot moves, resizes, moves forward to z -0.5, and refreshes inputs and slots. Sound and
    /// particles play only when the slice's x scale is above 0.1.
    /// </summary>
    public void makeTopLeft(int wIn, int hIn) {
        iTween.Stop(gameObject, true);
        isCurving = false;
        resize(wIn, hIn);
        poppable = false;
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -0.5f);
        board.players[player].updateAllInputs();
        board.updateAllSlots();

        if (nineSlice.nineslice.scale.x > 0.1f) {
            growAudio.Play();
            GameObject particles = CFX_SpawnSystem.GetNextObject(circleParticles, true);

            if (board.mode == "survival") {
                board.SendMessage("groupMade", SendMessageOptions.DontRequireReceiver);
            }

            Vector3 particlePos = nineSlice.transform.position;
            particlePos.z -= 0.65f;
            particles.transform.position = particlePos;

            // Particles take a colour halfway between the character's colour and a light grey.
            Color particleColor = Color.Lerp(spriteDictionary.charactercol[board.players[player].characterSet][character],
                                             new Color(0.94509804f, 0.94509804f, 0.94509804f), 0.5f);
            // The radius is the shorter side minus one; e.g. a 3 by 2 group gets 1.
            float radius = w > h ? h - 1f : w - 1f;
            particles.SendMessage("SetRadius", radius);
            particles.SendMessage("SetColor", particleColor);
            particles.SendMessage("Emit", 10);
        }
    }

    /// <summary>
    /// Shrinks a block hidden inside a group back to one cell at z 0.
    /// </summary>
    public void hideInGroup() {
        resize(1, 1);
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0f);
    }

    /// <summary>
    /// Launches the block toward the other side. It starts from speedIn, makes the body
    /// non-kinematic, and sets switchingSides so Update moves it and HandleTrigger treats its stop
    /// as a side-switch landing.
    /// </summary>
    public void switchSides(float speedIn = 0f) {
        playParticleTrail(true);
        if (isForefrontBlock) {
            fallAudio.time = 0f;
            fallAudio.Play();
        }

        // The player flips before setTransition, so the layer and the signs of acceleration and
        // maxSpeed are those of the new side.
        player = player == 0 ? 1 : 0;
        setTransition(true);
        speed = speedIn;
        acceleration = player == 0 ? Mathf.Abs(acceleration) : -Mathf.Abs(acceleration);
        maxSpeed = player == 0 ? Mathf.Abs(maxSpeed) : -Mathf.Abs(maxSpeed);
        GetComponent<Rigidbody2D>().isKinematic = false;
        switchingSides = true;
        // A launched group can be popped only after 0.2 s.
        StartCoroutine(makePoppable(0.2f));
    }

    IEnumerator makePoppable(float delay) {
        yield return new WaitForSeconds(delay);
        poppable = true;
    }

    /// <summary>
    /// Breaks a launched group (w &gt; 1) at its rounded cell, with row = -y, passing its current
    /// speed. Tutorial steps 5 and 6 block this, and so does a block that is not yet poppable.
    /// </summary>
    private void pop() {
        bool tutorialHold = GameData.StartTutorial && board.tutorial != null &&
                            (board.tutorial.playerSteps[player] == 5 || board.tutorial.playerSteps[player] == 6);
        if (!tutorialHold && w > 1 && poppable) {
            board.breakGroup(this, Mathf.RoundToInt(transform.localPosition.x), -Mathf.RoundToInt(transform.localPosition.y),
                             w, h, player, speed, true);
        }
    }

    /// <summary>
    /// Stops the block against colTransform and snaps it to a whole row next to it: y - 1 for
    /// player 0 and y + h for player 1.
    /// </summary>
    public void freeze(Transform colTransform) {
        setTransition(false);
        falling = false;
        GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
        GetComponent<Rigidbody2D>().isKinematic = true;

        int rows = board.grid.GetLength(0);
        float offset = player == 0 ? -1f : 1f * h;
        // The other object's y is first clamped to between -rows and 1.
        float landedY = Mathf.Clamp(colTransform.localPosition.y, -rows, 1f);

        // For player 0 meeting a block inside that range, a taller block lowers the y by its extra
        // height. E.g. a height-3 block at -2 gives -4, so this block settles at -5.
        if (player == 0 && landedY != 1f && landedY != -rows) {
            Block landedBlock = colTransform.GetComponent<Block>();
            if (landedBlock.getSize().y > 1f) {
                landedY -= landedBlock.getSize().y - 1f;
            }
        }

        // Rows are clamped to between -(rows - 1) and 0, or up to 1 in survival.
        float top = board.mode == "survival" ? 1f : 0f;
        float newY = Mathf.Clamp(Mathf.Round(landedY + offset), -(rows - 1f), top);
        transform.localPosition = new Vector3(Mathf.Round(transform.localPosition.x), newY, 0f);

        // In survival, a block with negative acceleration (player 1's direction) that settles at y
        // 0 reports game over to the board.
        if (board.mode == "survival" && acceleration < 0f && newY == 0f) {
            board.SendMessage("SurvivalModeGameOver", transform);
        }

        speed = 0f;
        nineSlice.resizeCollider(false);
    }

    /// <summary>
    /// Snaps like the Transform overload, but to a given y, and it leaves isKinematic alone.
    /// </summary>
    public void freeze(float yIn) {
        setTransition(false);
        falling = false;
        GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);

        float top = board.mode == "survival" ? 1f : 0f;
        float newY = Mathf.Clamp(Mathf.Round(yIn), -(board.grid.GetLength(0) - 1f), top);
        transform.localPosition = new Vector3(Mathf.Round(transform.localPosition.x), newY, 0f);

        if (board.mode == "survival" && acceleration < 0f && newY == 0f) {
            board.SendMessage("SurvivalModeGameOver", transform);
        }

        speed = 0f;
        nineSlice.resizeCollider(false);
    }

    /// <summary>
    /// Resumes motion at speedIn in side-switch mode, so the eventual landing gets the shake, hit
    /// effect and stun.
    /// </summary>
    public void continueFall(float speedIn) {
        speed = speedIn;
        setTransition(true);
        switchingSides = true;
    }

    public void fall() {
        setTransition(true);
        falling = true;
    }

    public void setMaxSpeed(float maxIn) {
        // Keeps the direction sign; e.g. maxSpeed -10 with maxIn 6 becomes -6.
        float sign = maxSpeed > 0f ? 1f : -1f;
        maxSpeed = maxIn * sign;
    }

    public void sendToPool() {
        if (w != 1 && h != 1) {
            resize(1, 1);
        }
        // Clears the glide target and any stun before the object goes back to the pool.
        targetPos = new Vector3(-100f, -100f, -100f);
        unStun();
        ObjectPoolExtensions.Recycle(gameObject);
    }

    /// <summary>
    /// Reparents under BlocksRoot at column x and row y (local y = -y) as a single block of the
    /// given player.
    /// </summary>
    public void returnToBoard(int x, int y, int playerIn) {
        transform.parent = board.BlocksRoot;
        transform.localPosition = new Vector3(x, y * -1f, 0f);
        setPlayer(playerIn);
        resize(1, 1);
    }

    public void returnToBoard(float x, float y, int playerIn) {
        transform.parent = board.BlocksRoot;
        transform.localPosition = new Vector3(x, -y, 0f);
        setPlayer(playerIn);
        resize(1, 1);
    }

    /// <summary>
    /// setPlayer must come first, because setCharacter picks the sprite from that player's
    /// character set.
    /// </summary>
    public void initFromPool(int playerIn, int characterIn) {
        setPlayer(playerIn);
        setCharacter(characterIn);
    }

    private void resetValues() {
    }

    /// <summary>
    /// Looks across the w columns from the rounded x and keeps the most extreme lowest opening: the
    /// largest for player 0, the smallest for player 1, with the leftmost winning ties. E.g. player
    /// 0 with openings 2, 4, 3 returns (x + 1, 4).
    /// </summary>
    private Vector2 findLowestOpening() {
        int startColumn = Mathf.RoundToInt(transform.localPosition.x);
        int lowestColumn = startColumn;
        float lowest = board.players[player].lowestOpening[startColumn];

        if (w > 1) {
            for (int column = startColumn + 1; column < startColumn + w; column++) {
                float opening = board.players[player].lowestOpening[column];
                if (player == 0 && opening > lowest || player == 1 && opening < lowest) {
                    lowest = opening;
                    lowestColumn = column;
                }
            }
        }

        return new Vector2(lowestColumn, lowest);
    }

    private bool PassedLowest(bool checkNextFrame) {
        // The limit is minus the opening, plus h - 1 for player 1 blocks taller than one cell.
        float limit = -findLowestOpening().y;
        if (player == 1 && h > 1) {
            limit += h - 1;
        }

        float y = transform.localPosition.y;
        // Player 0 has passed the limit when y is at or above it, player 1 when y is at or below
        // it.
        if (player == 0 && y >= limit || player == 1 && y <= limit) {
            return true;
        }

        if (checkNextFrame) {
            // Predicts next frame's y with the same clamped speed update as Update. E.g. player 0
            // at -3.05 with limit -3 and speed 6 at 60 fps reaches about -2.95, so this returns
            // true a frame early.
            float nextSpeed = speed + acceleration * Time.deltaTime;
            nextSpeed = player == 0 ? Mathf.Clamp(nextSpeed, 0f, maxSpeed) : Mathf.Clamp(nextSpeed, maxSpeed, 0f);
            float nextY = y + nextSpeed * Time.deltaTime;
            if (player == 0 && nextY >= limit || player == 1 && nextY <= limit) {
                return true;
            }
        }

        return false;
    }

    public int getCharacter() {
        return character;
    }

    public int getPlayer() {
        return player;
    }

    public Vector2 getSize() {
        return new Vector2(w, h);
    }

    public bool isStunned() {
        return Stunned;
    }

    public float getStunTime() {
        return stunTime;
    }

    public bool isSingle() {
        return w == 1 && h == 1;
    }

    public Vector3 getPivotPosition() {
        return pivot.position;
    }

    /// <summary>
    /// Animates the drawn pivot from a world position back to its rest spot while the block itself
    /// stays put. A call is ignored while the pivot already has an iTween. Only the straight
    /// version calls checkGroups when it ends.
    /// </summary>
    public void tweenPivotFromPosition(Vector3 tweenFrom, bool isCurved = false) {
        if (iTween.Count(pivot.gameObject) != 0) {
            return;
        }

        if (isCurved) {
            StartCoroutine(tweenPivotFromPositionCurved(tweenFrom));
        } else {
            Vector3 restPos = pivot.localPosition;
            pivot.position = tweenFrom;
            iTween.MoveTo(pivot.gameObject, iTween.Hash("position", restPos,
                                                        "islocal", true,
                                                        "time", 0.3f,
                                                        "easetype", iTween.EaseType.easeOutBack,
                                                        "oncompletetarget", gameObject,
                                                        "oncomplete", "checkGroups"));
        }
    }

    /// <summary>
    /// Moves the pivot over 0.15 s along the longer axis of the move and bows it sideways by up to
    /// 0.6 units, to one side or the other depending on player. It returns at once if a curve is
    /// already running, and makeTopLeft cancels one by clearing isCurving.
    /// </summary>
    IEnumerator tweenPivotFromPositionCurved(Vector3 tweenFrom) {
        if (isCurving) {
            yield break;
        }

        isCurving = true;
        float t = 0f;
        float duration = 0.15f;
        float curveAmount = 0.6f;
        float invert = player == 0 ? -1f : 1f;

        Vector3 endPos = pivot.localPosition;
        pivot.position = tweenFrom;
        Vector3 startPos = pivot.localPosition;
        // The axis with the larger gap is interpolated, and the other axis takes the curve offset
        // from its end value.
        bool lerpingX = Mathf.Abs(startPos.y - endPos.y) < Mathf.Abs(startPos.x - endPos.x);

        while (t < duration && isCurving) {
            t += Time.deltaTime;
            float progress = Mathf.Clamp01(t / duration);
            // bulges most at the midpoint of the move, perpendicular to its direction
            float curve = Mathf.Sin(Mathfx.map(Mathf.Abs(progress - 0.5f), 0.5f, 0f, 0f, 1.5707964f)) * curveAmount * invert;

            float posX = lerpingX ? Mathf.Lerp(startPos.x, endPos.x, progress) : endPos.x - curve;
            float posY = lerpingX ? endPos.y + curve : Mathf.Lerp(startPos.y, endPos.y, progress);
            // The pivot is drawn at z -1 during the move and drops back to 0 on the last step.
            float posZ = progress == 1f ? 0f : -1f;
            pivot.localPosition = new Vector3(posX, posY, posZ);

            if (progress == 1f) {
                isCurving = false;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Called by name through iTween's oncomplete from tweenPivotFromPosition.
    /// </summary>
    private void checkGroups() {
        if (!board.gameOver) {
            board.checkGroups();
        }
    }

    /// <summary>
    /// Waits delay seconds, then runs the immediate overload.
    /// </summary>
    public IEnumerator stun(float delay, int grpSize) {
        yield return new WaitForSeconds(delay);
        stun(grpSize);
    }

    /// <summary>
    /// On: the pivot's scale is tweened to 1.25 over 0.05 s through its ScaleTo handler, and the
    /// block moves to z -1. Off: scale returns to 1 and pivot tweens stop.
    /// </summary>
    private void setHighlight(bool on) {
        nineSlice.SendMessage("Highlight", on);

        if (on) {
            Vector3 highlightScale = pivot.localScale;
            highlightScale.x = 1.25f;
            highlightScale.y = 1.25f;
            iTween.ValueTo(pivot.gameObject, iTween.Hash("time", 0.05f,
                                                         "from", pivot.GetComponent<intermediateAnimatorSliced>().scale,
                                                         "to", highlightScale,
                                                         "onupdatetarget", pivot.gameObject,
                                                         "onupdate", "ScaleTo"));
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1f);
        } else {
            pivot.GetComponent<intermediateAnimatorSliced>().setScale(new Vector3(1f, 1f, 1f), true);
            iTween.Stop(pivot.gameObject, true);
            nineSlice.SendMessage("deactivateHighlight");
        }
    }

    /// <summary>
    /// Excited shows 20 on the count display; otherwise it shows the cached score.
    /// </summary>
    private void setExcited(bool excited) {
        if (excited) {
            BroadcastMessage("setNumBlocks", 20, SendMessageOptions.DontRequireReceiver);
        } else {
            BroadcastMessage("setNumBlocks", score, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Starting a trail takes the character colour, sets size from the width, and uses half alpha
    /// for groups. A trail that is already playing is left alone.
    /// </summary>
    public void playParticleTrail(bool letPlay) {
        ParticleSystem trail = trailParticles.GetComponent<ParticleSystem>();

        if (letPlay) {
            if (!trail.isPlaying) {
                if (trailParticles != null) {
                    trail.startColor = spriteDictionary.charactercol[board.players[player].characterSet][character];
                }
                trail.startSize = w;
                if (w > 1) {
                    Color faded = trail.startColor;
                    faded.a = 0.5f;
                    trail.startColor = faded;
                }
                trail.Play();
            }
        } else if (trail.isPlaying) {
            trail.Stop();
        }
    }

    /// <summary>
    /// Group sizes are clamped to 4 to 9; the stun time maps to 3 to 10 s and is rounded.
    /// </summary>
    public void stun(int grpSize) {
        float clampedSize = Mathf.Clamp(grpSize, 4, 9);
        Stunned = true;
        nineSlice.setFaceActive(false);

        stunVal = Mathfx.map(clampedSize, 4f, 9f, 0.6f, 0.15f);
        stunTime = Mathf.Round(Mathfx.map(clampedSize, 4f, 9f, unStunMinTime, unStunMaxTime));

        stunRing.gameObject.SetActive(true);
        // The ring takes the character's colour.
        stunRing.setColor(spriteDictionary.charactercol[board.players[player].characterSet][character]);

        bool tutorialHold = GameData.StartTutorial && board.tutorial != null &&
                            (board.tutorial.playerSteps[player] == 5 || board.tutorial.playerSteps[player] == 6);
        // In tutorial steps 5 and 6 the ring starts empty. Otherwise it starts at 1 - stunTime /
        // 10; e.g. a 6 s stun fills it to 0.4.
        if (tutorialHold) {
            stunRing.setAngle(0f);
        } else {
            stunRing.setAngle(1f - stunTime / unStunMaxTime);
        }

        nineSlice.SetDarken(stunVal);
        nineSlice.setFaceActive(false);
        buttonBase.SetActive(true);
        nineSlice.buttonPress(player, false);

        if (GameData.StartTutorial) {
            board.SendMessage("TutorialBlockWasStunned", this);
        }
    }

    /// <summary>
    /// Once darkness passes 0.9 the block unstuns.
    /// </summary>
    private void updateStun(float newVal) {
        stunVal = newVal;
        nineSlice.SetDarken(stunVal);
        if (stunVal > 0.9f) {
            unStun();
        }
    }

    /// <summary>
    /// A press always reaches the slice, but a release only does while the block is stunned.
    /// </summary>
    public void buttonPressed(bool pressed) {
        if (pressed) {
            nineSlice.buttonPress(player, true);
        } else if (Stunned) {
            nineSlice.buttonPress(player, false);
        }
    }

    /// <summary>
    /// Each poke takes 4 s off a stun and advances the ring; e.g. 10 s takes three pokes (6, 2,
    /// then -2). The last poke plays the long ring, the poke animation and a shatter, tells the
    /// tutorial, and unstuns. Earlier pokes play the short ring.
    /// </summary>
    public void reduceStun() {
        if (!Stunned || stunTime <= 0f) {
            return;
        }

        clickAudio.time = 0f;
        clickAudio.Play();
        stunTime -= 4f;
        stunRing.setTarget(1f - stunTime / unStunMaxTime);

        GameObject ring = CFX_SpawnSystem.GetNextObject(ringEffect, true);
        Vector3 ringPos = nineSlice.transform.position;
        ringPos.z -= 0.6f;
        ring.transform.position = ringPos;

        if (stunTime <= 0f) {
            ring.SendMessage("playAnimation", "StunRingLong");
            GetComponent<Animation>().Play("BlockPoked");

            GameObject shatter = CFX_SpawnSystem.GetNextObject(shatterEffect, true);
            Vector3 shatterPos = nineSlice.transform.position;
            shatterPos.z -= 0.55f;
            shatter.transform.position = shatterPos;

            Color shatterColor = Color.Lerp(spriteDictionary.charactercol[board.players[player].characterSet][character],
                                            new Color(0.94509804f, 0.94509804f, 0.94509804f), 0.5f);
            shatter.SendMessage("SetColor", shatterColor);
            shatter.SendMessage("Emit", 4);

            if (GameData.StartTutorial) {
                board.SendMessage("TutorialBlockWasUnstunned", player);
            }
            unStun();
        } else {
            ring.SendMessage("playAnimation", "StunRingShort");
        }
    }

    /// <summary>
    /// Restores full brightness, hides the ring and the button base, and shows the face again. It
    /// reports to the board once if the tutorial tracks this block, then stops tracking.
    /// </summary>
    private void unStun() {
        Stunned = false;
        nineSlice.SetDarken(1f);
        stunTime = 0f;
        stunRing.gameObject.SetActive(false);
        buttonBase.SetActive(false);
        nineSlice.setFaceActive(true);
        nineSlice.buttonPress(player, true);
        BroadcastMessage("setFaceTrigger", "Wee!", SendMessageOptions.DontRequireReceiver);

        if (trackedByTutorial) {
            board.SendMessage("blockUnstunned", this);
            trackedByTutorial = false;
        }
    }

    public void setTrackedByTutorial(bool tracked) {
        trackedByTutorial = tracked;
    }

    private void playSwipe(bool thirdSwitch) {
        // Index 1 is used for a third switch and index 0 otherwise.
        swipeAudio[thirdSwitch ? 1 : 0].Play();
    }

    public void playPoof() {
        poofAudio.Play();
    }

    /// <summary>
    /// Each call adds a new AudioSource component, which is why Init must run only once.
    /// </summary>
    private AudioSource AddAudio(AudioClip clip, bool loop, bool playAwake, float vol) {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = loop;
        source.playOnAwake = playAwake;
        source.volume = vol;
        return source;
    }

    /// <summary>
    /// Stores this block's row as the column's lowest opening: row + h for player 0, row - 1 for
    /// player 1. E.g. player 0 with h 2 at y -3 stores 5.
    /// </summary>
    private void setToLowestBlock() {
        int column = Mathf.RoundToInt(transform.localPosition.x);
        int row = Mathf.RoundToInt(-transform.localPosition.y);
        board.players[player].lowestOpening[column] = player == 1 ? row - 1 : row + h;
    }

    /// <summary>
    /// Lands a moving block that met an object on its own player's layer, unless it is game over
    /// outside survival. After game over, a side-switching block that meets anything else is handed
    /// to physics with rotation allowed and half gravity.
    /// </summary>
    public void HandleTrigger(GameObject collision, bool ignoreLowest = false) {
        landedOn = collision;
        // Speed is captured before freeze zeroes it, so breakGroup receives the landing speed.
        float landingSpeed = speed;

        if ((falling || switchingSides)
            && collision.gameObject.layer == LayerMask.NameToLayer("BlockP" + player)
            && (!board.gameOver || board.mode == "survival")) {

            if (isForefrontBlock && switchingSides) {
                crashAudio.time = 0f;
                crashAudio.Play();
                fallAudio.Stop();
                isForefrontBlock = false;
            }

            bool frozeAtLowest = false;
            // A block already past its lowest opening snaps to that opening instead of to the
            // object it hit.
            if (PassedLowest(false) && !ignoreLowest) {
                int column = Mathf.RoundToInt(transform.localPosition.x);
                float lowestY = -board.players[player].lowestOpening[column];
                if (player == 1 && h > 1) {
                    lowestY += h - 1;
                }
                freeze(lowestY);
                frozeAtLowest = true;
            } else {
                freeze(collision.transform);
            }

            int width = w;
            int height = h;
            bool broke = false;
            if (w > 1) {
                broke = board.breakGroup(this, Mathf.RoundToInt(transform.localPosition.x), -Mathf.RoundToInt(transform.localPosition.y),
                                         w, h, player, landingSpeed, false);
            }

            // If breakGroup broke the group, followers, board refresh and landing effects are all
            // skipped.
            if (!broke) {
                foreach (Block block in follower) {
                    // Followers land against this block and take on whether it froze at the lowest
                    // opening.
                    block.HandleTrigger(gameObject, frozeAtLowest);
                }
                follower.Clear();
                board.updateAllSlots();
                board.checkGroups();

                if (switchingSides) {
                    float shakeAmount = board.mode == "survival" ? 0.1f : 0.15f;
                    Camera.main.GetComponent<cameraShake>().Shake(shakeAmount);
                    switchingSides = false;

                    GameObject hit = CFX_SpawnSystem.GetNextObject(hitEffect, true);
                    hit.GetComponent<ParticleSystem>().startColor = new Color(0.94509804f, 0.94509804f, 0.94509804f);
                    hit.GetComponent<ParticleSystem>().startSize = 0.25f;
                    // The hit effect sits at the block's leading edge: y for player 0, y - height
                    // + 0.1 for player 1, centred across its width.
                    float hitY = player == 0 ? transform.position.y : transform.position.y - height + 0.1f;
                    hit.transform.position = new Vector3(transform.position.x + (width * 0.5f - 0.1f), hitY, transform.position.z - 1f);

                    // Outside survival, a block that lands after switching sides is stunned by its
                    // groupSize.
                    if (board.mode != "survival") {
                        stun(groupSize);
                    }
                }
            }
        } else if (switchingSides && board.gameOver) {
            GetComponent<Rigidbody2D>().isKinematic = false;
            GetComponent<Rigidbody2D>().fixedAngle = false;
            GetComponent<Rigidbody2D>().gravityScale *= 0.5f;
        }
    }

    /// <summary>
    /// Lands at a given y. Followers each land one row further along (y - 1 for player 0, y + 1 for
    /// player 1), then the board refreshes. A side-switching block also gets a shake, a hit effect
    /// and a stun.
    /// </summary>
    private void HandleLanding(float targetY) {
        if (isForefrontBlock && switchingSides) {
            crashAudio.time = 0f;
            crashAudio.Play();
            fallAudio.Stop();
            isForefrontBlock = false;
        }

        Debug.Log("LANDED!!!");
        freeze(targetY);

        float followerY = player == 0 ? transform.localPosition.y - 1f : transform.localPosition.y + 1f;
        foreach (Block block in follower) {
            block.HandleLanding(followerY);
        }
        follower.Clear();
        board.updateAllSlots();
        board.checkGroups();

        if (switchingSides) {
            Camera.main.GetComponent<cameraShake>().Shake(0.15f);
            switchingSides = false;

            GameObject hit = CFX_SpawnSystem.GetNextObject(hitEffect, true);
            hit.GetComponent<ParticleSystem>().startColor = new Color(0.94509804f, 0.94509804f, 0.94509804f);
            float hitY = player == 0 ? transform.position.y : transform.position.y - 1f;
            hit.transform.position = new Vector3(transform.position.x + 0.5f, hitY, transform.position.z - 1f);
            stun(groupSize);
        }
    }
}
