/*
 * Turns raw Unity touches, and mouse-simulated fake touches in the editor, into per-frame flick,
 * slide, hold and tap events. Each frame Update clears every event pool and ends gestures whose
 * finger vanished. It then matches each Touch by fingerId to one of MAX_TOUCHES Gesture slots and
 * ticks it: Tick writes a Slide and maybe a Hold, and End writes a Flick or a Tap. Callers read
 * the current frame's events through GetFlicks, GetSlides, GetHolds and GetTaps, and mark handled
 * ones with Consume. Event pools are rebuilt every frame, while Gesture slots and the last-tap
 * statics carry over between frames.
 */
using UnityEngine;
using System;

public sealed class VoInput : VoSingleton<VoInput>
{
    private bool isMobile;
    /// <summary>
    /// When true, Update still clears every pool but skips all touch processing, so every getter
    /// returns an empty view and hasTouch stays false.
    /// </summary>
    public static bool disabled = false;
    [HideInInspector]
    public int numFakeTouches;
    /// <summary>
    /// Sets the size of every pool and of the gesture array, and every loop here and in TouchArray
    /// indexes up to it, so it must not change after Awake has allocated the arrays.
    /// </summary>
    public static int MAX_TOUCHES = 16;

    /// <summary>
    /// Times are in seconds. Every distance except EDGE_BUFFER is a fraction of the longer screen
    /// side; EDGE_BUFFER is in inches, because it is compared against positions divided by
    /// Screen.dpi.
    /// </summary>
    private static float TAP_TIME = 0.5f;
    private static float TAP_DIST = 0.04f;
    private static float DOUBLE_TAP_TIME = 1f;
    private static float DOUBLE_TAP_DIST = 0.08f;
    private static float HOLD_TIME = 0.2f;
    private static float HOLD_DIST = 0.02f;
    private static float EDGE_BUFFER = 0.1f;

    /// <summary>
    /// One pool per event kind, each emptied by Clear at the start of Update and refilled by the
    /// gestures; gestures holds the per-finger state that carries across frames.
    /// </summary>
    private Flick[] flicks;
    private Slide[] slides;
    private Hold[] holds;
    private Tap[] taps;
    private Gesture[] gestures;

    public static bool hasTouch;
    /// <summary>
    /// Kept across frames so that a tap within DOUBLE_TAP_TIME seconds and DOUBLE_TAP_DIST of the
    /// previous tap gets a count one higher.
    /// </summary>
    public static int lastTapCount;
    public static float lastTapTime;
    public static Vector2 lastTapPos;

    /// <summary>
    /// Each getter reuses one of these views instead of allocating a new one, so the next call to
    /// the same getter overwrites a TouchArray returned earlier.
    /// </summary>
    static TouchArray flicksArray = new TouchArray();
    static TouchArray slidesArray = new TouchArray();
    static TouchArray holdsArray = new TouchArray();
    static TouchArray tapsArray = new TouchArray();

    public static bool IsMobile()
    {
        return VoInput.I.isMobile;
    }

    /// <summary>
    /// SetInputs rescans the pool on every call, so the count reflects any events consumed since
    /// the previous call.
    /// </summary>
    public static TouchArray GetFlicks()
    {
        flicksArray.SetInputs(VoInput.I.flicks);
        return flicksArray;
    }

    public static TouchArray GetSlides()
    {
        slidesArray.SetInputs(VoInput.I.slides);
        return slidesArray;
    }

    public static TouchArray GetHolds()
    {
        holdsArray.SetInputs(VoInput.I.holds);
        return holdsArray;
    }

    public static TouchArray GetTaps()
    {
        tapsArray.SetInputs(VoInput.I.taps);
        return tapsArray;
    }

    /// <summary>
    /// Allocates every slot object once, so pools are reused each frame without new allocations.
    /// isMobile is set true here, which leaves mouse simulation to the Application.isEditor check
    /// in Update.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        flicks = new Flick[VoInput.MAX_TOUCHES];
        slides = new Slide[VoInput.MAX_TOUCHES];
        holds = new Hold[VoInput.MAX_TOUCHES];
        taps = new Tap[VoInput.MAX_TOUCHES];
        gestures = new Gesture[VoInput.MAX_TOUCHES];
        for (int i = 0; i < VoInput.MAX_TOUCHES; i++)
        {
            flicks[i] = new Flick();
            slides[i] = new Slide();
            holds[i] = new Hold();
            taps[i] = new Tap();
            gestures[i] = new Gesture();
        }
        isMobile = true;
        Clear();
    }

    /// <summary>
    /// Resets only the event pools and hasTouch, not the gestures, so events last a single frame
    /// while gesture state carries over.
    /// </summary>
    void Clear()
    {
        for (int i = 0; i < VoInput.MAX_TOUCHES; i++)
        {
            flicks[i].active = false;
            flicks[i].consumed = false;

            slides[i].active = false;
            slides[i].consumed = false;

            holds[i].active = false;
            holds[i].consumed = false;

            taps[i].active = false;
            taps[i].consumed = false;
        }
        hasTouch = false;
    }

    /// <summary>
    /// The order of steps matters. Last frame's events are cleared first. Gestures whose finger
    /// vanished are closed next, so their slots are free before new touches claim them. Live
    /// touches tick after that, and mouse simulation runs last.
    /// </summary>
    void Update()
    {
        Clear();
        if (VoInput.disabled)
        {
            return;
        }

        for (int i = 0; i < VoInput.MAX_TOUCHES; i++)
        {
            Gesture g = gestures[i];
            if(!g.active)
            {
                continue;
            }

            // Negative IDs belong to fake mouse touches, which never appear in Input.touches, so
            // the vanished-finger check would close them every frame.
            if (g.touchID < 0)
            {
                continue;
            }

            // The finger disappeared without an Ended or Canceled phase. The gesture gets a
            // released tick at its last position, so a RELEASED slide and any flick or tap are
            // still emitted.
            if (!TouchExists(g.touchID))
            {
                g.Tick(g.saveCurPos, true);
                g.End(true);
            }
        }

        for (int touchIdx = 0; touchIdx < Input.touchCount; touchIdx++)
        {
            Touch t = Input.GetTouch(touchIdx);

            // gi is -1 when no active slot is tracking this fingerId yet.
            int gi = GetGestureIndex(t.fingerId);

            // A final released tick and End free the slot; an ending touch with no slot produces
            // nothing.
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                if (gi != -1)
                {
                    gestures[gi].Tick(t.position, true);
                    gestures[gi].End(true);
                }
                continue;
            }

            // If all slots are busy, gi stays -1: the assert reports it and the touch is skipped.
            if (gi == -1)
            {
                // we have a new touch.
                for (int i = 0; i < VoInput.MAX_TOUCHES; i++)
                {
                    if (!gestures[i].active)
                    {
                        gestures[i].NewTouch(t);
                        gi = i;
                        break;
                    }
                }
                VoHelp.Assert(gi != -1, "Ran out of touches!");
                if (gi == -1)
                {
                    continue;
                }
            }
            else if (t.phase == TouchPhase.Began)
            {
                // A tracked fingerId reporting Began again is treated as a fresh press, so the
                // slot restarts rather than continuing the old gesture.
                gestures[gi].NewTouch(t);
            }
            gestures[gi].active = true;
            gestures[gi].Tick(t.position);
            hasTouch = true;
        }

        // A left-button press starts a fake touch in the first free slot, and the cursor drives
        // it. DownArrow keeps the current mouse touch alive after the button is released, and
        // UpArrow ends one such kept touch.
        if (!isMobile || Application.isEditor)
        {
            // debug simulation
            if (Input.GetMouseButtonDown(0))
            {
                for (int i = 0; i < VoInput.MAX_TOUCHES; i++)
                {
                    if (!gestures[i].active)
                    {
                        gestures[i].FakeNewTouch();
                        break;
                    }
                }
            }
            // Every active gesture sets hasTouch. A mouse-driven gesture follows the cursor and
            // gets a released tick on button-up. Any other gesture re-ticks at its last position,
            // so it reads as still.
            for (int i = 0; i < VoInput.MAX_TOUCHES; i++)
            {
                if (gestures[i].active)
                {
                    hasTouch = true;
                    if (gestures[i].mouseControlled)
                    {
                        gestures[i].Tick(Input.mousePosition, Input.GetMouseButtonUp(0));
                    }
                    else
                    {
                        gestures[i].ReTick();
                    }
                }
            }
            // Releases only the first mouse-driven slot. Unless DownArrow marked it to stay, End
            // frees the slot and may emit a flick or tap; a kept slot stays active and keeps
            // re-ticking.
            if (Input.GetMouseButtonUp(0))
            {
                for (int i = 0; i < VoInput.MAX_TOUCHES; i++)
                {
                    if (gestures[i].mouseControlled)
                    {
                        gestures[i].mouseControlled = false;
                        if (!gestures[i].mouseKeepAround)
                        {
                            gestures[i].End(true);
                        }
                        break;
                    }
                }
            }

            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                // keep the touch around
                for (int i = 0; i < VoInput.MAX_TOUCHES; i++)
                {
                    if (gestures[i].active && gestures[i].mouseControlled)
                    {
                        gestures[i].mouseKeepAround = true;
                        break;
                    }
                }
            }
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                // release it
                for (int i = 0; i < VoInput.MAX_TOUCHES; i++)
                {
                    // Picks the first active gesture that is not mouse-driven; in the editor this
                    // can also be a real touch.
                    if (gestures[i].active && !gestures[i].mouseControlled)
                    {
                        gestures[i].mouseKeepAround = false;
                        gestures[i].End(true);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws a red wire box at each slide's world position. With an orthographic camera the box
    /// scales with orthographicSize, so a size of 5 gives sides of 0.5 units.
    /// </summary>
    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        Camera cam = Camera.main;
        TouchArray sa = VoInput.GetSlides();
        int n = sa.Count();
        for(int i=0; i<n; i++)
        {
            Slide s = sa.Get(i) as Slide;
            Vector3 box = new Vector3(1f, 1f, 1f) * (cam.orthographic? cam.orthographicSize*0.1f : 1f);

            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(WorldPos(s.curPos), box);
        }
    }

    /// <summary>
    /// ScreenToWorldPoint reads z as the distance from the camera, so adding Vector3.forward places
    /// the point one unit in front of the main camera.
    /// </summary>
    public static Vector3 WorldPos(Vector3 pos)
    {
        return Camera.main.ScreenToWorldPoint(pos + Vector3.forward);
    }

    /// <summary>
    /// Claims the first inactive slot of a pool and marks it active. When all MAX_TOUCHES slots are
    /// in use, it calls VoHelp.Assert with false and returns null, so callers that cast the result
    /// and write its fields need a free slot.
    /// </summary>
    public static BaseInput AddTouch(BaseInput[] array)
    {
        for (int i = 0; i < VoInput.MAX_TOUCHES; i++)
        {
            if (!array[i].active)
            {
                array[i].active = true;
                return array[i];
            }
        }
        VoHelp.Assert(false, string.Empty);
        return null;
    }

    /// <summary>
    /// Only active slots match, so a released slot whose touchID was reset to 0 is not mistaken for
    /// finger 0.
    /// </summary>
    int GetGestureIndex(int touchID)
    {
        for (int i = 0; i < VoInput.MAX_TOUCHES; i++)
        {
            if (gestures[i].active && gestures[i].touchID == touchID)
            {
                return i;
            }
        }
        return -1;
    }

    public static bool TouchExists(int fingerId)
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).fingerId == fingerId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// When no touch has this fingerId, it asserts and returns a default Touch, so callers check
    /// TouchExists first.
    /// </summary>
    public static Touch GetTouch(int fingerId)
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            if (t.fingerId == fingerId)
            {
                return t;
            }
        }
        VoHelp.Assert(false, "Touch doesn't exist!");
        return default(Touch);
    }

    /// <summary>
    /// Rejects the origin and any point on or beyond a screen edge. On a 1920-pixel-wide screen, x
    /// must satisfy 0 &lt; x &lt; 1920, so x = 0 and x = 1920 both fail.
    /// </summary>
    public static bool ValidPos(Vector2 pos)
    {
        if (pos.sqrMagnitude == 0f)
        {
            return false;
        }
        if (pos[0] <= 0f || pos[0] >= Screen.width)
        {
            return false;
        }
        if (pos[1] <= 0f || pos[1] >= Screen.height)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Marks the event and every gesture with the same touchID as consumed. Those gestures emit no
    /// further slides, holds, flicks or taps until a new touch resets consumed.
    /// </summary>
    public static void Consume(BaseInput input)
    {
        input.consumed = true;
        for (int i = 0; i < VoInput.MAX_TOUCHES; i++)
        {
            if (VoInput.I.gestures[i].touchID == input.touchID)
            {
                VoInput.I.gestures[i].consumed = true;
            }
        }
    }

    /// <summary>
    /// n is read once because VoInput.Consume does not lower the TouchArray's size. With three live
    /// slides, n is 3 and three Get(0) calls consume them in order. This also consumes every
    /// gesture that produced a slide this frame.
    /// </summary>
    public static void ConsumeAll()
    {
        TouchArray sa = VoInput.GetSlides();
        int n = sa.Count();
        while (n > 0)
        {
            // consumed slides are skipped, so the first one is always the next
            Slide s = sa.Get(0) as Slide;
            Consume(s);
            n--;
        }
    }

    /// <summary>
    /// Per-finger state that lives in a fixed slot across frames; touchID links it to a Unity
    /// fingerId, or holds a negative value for a mouse-simulated touch.
    /// </summary>
    [Serializable]
    class Gesture
    {
        public bool active;
        public int touchID;
        public bool mouseControlled;
        public bool mouseKeepAround;
        /// <summary>
        /// Set once the finger strays more than 20% of the long side from rootPos, or after a
        /// direction reversal; until it is set, End checks for a flick only on release.
        /// </summary>
        public bool canFlick;
        public bool hasMoved;
        /// <summary>
        /// Records that a hold of at least HOLD_TIME ended by moving, so later holds report
        /// firstHold as false.
        /// </summary>
        public bool hasHeld;
        /// <summary>
        /// True until the first Tick, which marks that slide NEW.
        /// </summary>
        public bool isNew;
        public float lifetime;
        public float holdTime;

        public Vector2 startPos;
        public Vector2 prevPos;
        /// <summary>
        /// An anchor that drifts toward the finger under the per-axis rule in Tick; canFlick is
        /// measured against it.
        /// </summary>
        public Vector2 rootPos;
        public Vector2 dir;
        /// <summary>
        /// holdPos is where the current still period began; holdTime grows while the finger stays
        /// within HOLD_DIST of it.
        /// </summary>
        public Vector2 holdPos;
        /// <summary>
        /// startPos moves to the current point on each direction reset, while saveStartPos stays at
        /// the first press point. saveCurPos and saveLifeTime likewise cover the whole touch and
        /// drive tap detection.
        /// </summary>
        public Vector2 saveStartPos;
        public Vector2 saveCurPos;
        public float saveLifeTime;
        public bool consumed;

        public Gesture()
        {

        }

        public void NewTouch(Touch t)
        {
            touchID = t.fingerId;
            Reset(t.position);
            NewTouchFinish();
        }

        /// <summary>
        /// The count is raised before being negated, so with no live fake touch the new one gets
        /// touchID -1.
        /// </summary>
        public void FakeNewTouch()
        {
            VoInput.I.numFakeTouches++;
            touchID = -VoInput.I.numFakeTouches; // make it < 0
            mouseControlled = true;
            mouseKeepAround = false;
            Reset(Input.mousePosition);
            NewTouchFinish();
        }

        /// <summary>
        /// Must run after Reset, so that startPos already holds the press point. It seeds the
        /// whole-touch fields from startPos and clears consumed.
        /// </summary>
        public void NewTouchFinish()
        {
            prevPos = startPos;
            saveCurPos = startPos;
            saveStartPos = startPos;
            saveLifeTime = 0.0f;
            isNew = true;
            consumed = false;

            // Touches that start within EDGE_BUFFER inches of the top or bottom edge are consumed
            // at once.
            if (Screen.dpi > 0f)
            {
            // Converts pixels to inches, and the enclosing check skips this when Screen.dpi
            // reports 0. At 320 dpi a 1920-pixel-tall screen is 6 inches tall, so presses below
            // 0.1 inch (32 px) or above 5.9 inches are consumed at once.
            float h = Screen.height / Screen.dpi;
            Vector2 pos = startPos / Screen.dpi;
            if (pos.y <= VoInput.EDGE_BUFFER || pos.y >= h - VoInput.EDGE_BUFFER)
            {
                consumed = true;
            }
        }
        }

        /// <summary>
        /// Restarts the per-segment state at curPos but leaves touchID, consumed and the save
        /// fields alone, so Tick can call it on a direction reversal without losing the whole-touch
        /// record.
        /// </summary>
        public void Reset(Vector2 curPos)
        {
            active = true;
            holdPos = curPos;
            startPos = curPos;
            rootPos = curPos;
            canFlick = false;
            hasMoved = false;
            hasHeld = false;
            lifetime = 0f;
            holdTime = 0f;
            dir = Vector2.zero;
        }

        /// <summary>
        /// Runs once per frame for each live gesture and always emits a Slide. Once the finger has
        /// been still longer than HOLD_TIME, it emits a Hold and stops there. Otherwise it tracks
        /// movement, restarts the segment on a reversal, drags rootPos along and lets End test for
        /// a flick.
        /// </summary>
        public void Tick(Vector2 curPos, bool released= false)
        {
            // A consumed gesture emits nothing, and its positions freeze until a new touch resets
            // it.
            if (consumed)
            {
                return;
            }

            // The longer screen side in pixels, so every threshold scales with resolution and
            // orientation.
            float size = Mathf.Max(Screen.width, Screen.height);

            // rootDiff points from the finger back to rootPos, and diff is this frame's motion;
            // the two are compared axis by axis below.
            Vector2 rootDiff = rootPos - curPos;
            Vector2 diff = curPos - prevPos;

            // Saved because Reset overwrites rootPos on a reversal and the old anchor must be
            // restored afterwards.
            Vector2 saveRootPos = rootPos;

            bool savedHasHeld = hasHeld;

            saveCurPos = curPos;
            saveLifeTime += Time.deltaTime;
            lifetime += Time.deltaTime;

            // add a slide
            Slide s = VoInput.AddTouch(VoInput.I.slides) as Slide;
            s.touchID = touchID;
            s.curPos = curPos;
            s.prevPos = prevPos;
            s.rootPos = rootPos;
            s.startPos = saveStartPos;
            s.lifetime = lifetime;
            s.moved = hasMoved;
            // Uses dir from earlier frames, and dir is still zero on a touch's first tick, so the
            // first slide never reports a flick.
            s.flick = DoesPassFlickThreshold();
            // RELEASED takes priority over NEW.
            s.state = released ? SlideState.RELEASED : isNew? SlideState.NEW : SlideState.TICK;
            prevPos = curPos;
            isNew = false;

            // test for hold
            Vector2 holdDiff = curPos - holdPos;
            // On a 1920x1080 screen size is 1920, so the finger counts as still while it stays
            // within 0.02 x 1920 = 38.4 px of holdPos.
            if (holdDiff.magnitude <= VoInput.HOLD_DIST * size)
            {
                holdTime += Time.deltaTime;
                // After more than 0.2 s of stillness, a Hold is emitted every frame and the method
                // returns early, skipping the reversal check and End. firstHold is true unless an
                // earlier hold ended by moving.
                if (holdTime > VoInput.HOLD_TIME)
                {
                    // total hold
                    Hold hold = VoInput.AddTouch(VoInput.I.holds) as Hold;
                    hold.touchID = this.touchID;
                    hold.pos = curPos;
                    hold.lifetime = this.holdTime;
                    hold.hasMoved = this.hasMoved;
                    hold.firstHold = !hasHeld;

                    return;
                }
            }
            else
            {
                // Moving away after a full hold records it, so later holds report firstHold as
                // false.
                if (holdTime >= VoInput.HOLD_TIME)
                {
                    hasHeld = true;
				}

                holdPos = curPos;
                holdTime = 0f;
                hasMoved = true;

                // Moving more than 20% of the long side from root allows a flick.
                if (((curPos - rootPos).magnitude > 0.2f * size))
                {
                    canFlick = true;
                }
            }

            // A released tick stops here, skipping direction tracking and End(false).
            if(released)
            {
                return;
            }

            // The first frame with motion fixes dir. Normalizing a zero vector gives zero, so a
            // still first frame leaves dir unset until the finger moves.
            if (dir.sqrMagnitude == 0f)
            {
                dir = diff.normalized;
            }
            else if (Vector2.Dot(diff, dir) < 0f)
            {
                // Motion against dir, for example dir (1,0) and diff (-3,1) with a dot product of
                // -3, counts as a reversal. End(false) may flick the finished stroke, then the
                // segment restarts with canFlick forced on, the old anchor restored and hasHeld
                // kept.
                End(false);
                Reset(curPos);
                // fake end move
                canFlick = true;
                rootPos = saveRootPos;

                hasMoved = true;
                hasHeld = savedHasHeld;
                return;
            }

            // On each axis, rootPos eases toward the finger only when this frame's motion on that
            // axis heads toward rootPos. The step is 6 x deltaTime of the gap, about 0.1 at 60
            // fps, so with the root at x 0 and the finger moving from 10 to 8, the root moves to
            // 0.8.
            if (Mathf.Sign(diff[0]) == Mathf.Sign(rootDiff[0]) && Mathf.Abs(diff[0]) > 0f)
            {
                rootPos[0] = Mathf.Lerp(rootPos[0], curPos[0], 6f * Time.deltaTime);
            }

            if (Mathf.Sign(diff[1]) == Mathf.Sign(rootDiff[1]) && Mathf.Abs(diff[1]) > 0f)
            {
                rootPos[1] = Mathf.Lerp(rootPos[1], curPos[1], 6f * Time.deltaTime);
            }

            // Lets a flick fire mid-drag once canFlick is set; End(false) leaves the slot active.
            End(false);
        }

        /// <summary>
        /// Ticks again at the last position, so diff is zero and the gesture moves toward a Hold.
        /// </summary>
        public void ReTick()
        {
            Tick(prevPos);
        }

        /// <summary>
        /// Called with released true when a touch ends, and with false after every unreleased tick;
        /// a release frees the slot first. Unless the gesture is consumed, it then emits one Flick,
        /// or failing that possibly one Tap.
        /// </summary>
        public void End(bool released)
        {
            // The flick or tap below reports the finger that made it, even as the slot is freed.
            int id = touchID;
            if (released)
            {
                if (touchID < 0)
                {
                    VoInput.I.numFakeTouches--;
                }
                active = false;
                touchID = 0;
            }
            if (consumed)
            {
                return;
            }

            float size = Mathf.Max(Screen.width, Screen.height);

            if (canFlick || released)
            {
                // A flick needs dir to be set and the threshold to be passed. Afterwards canFlick
                // is cleared, so another mid-drag flick waits until a far move or a reversal sets
                // it again.
                if (dir.sqrMagnitude > 0f && DoesPassFlickThreshold())
                {
                    Vector2 outV = saveCurPos - startPos;

                    Flick f = VoInput.AddTouch(VoInput.I.flicks) as Flick;
                    // Velocity in pixels per second over the current segment; Max guards against a
                    // zero lifetime. For example, 300 px over 0.15 s gives 2000 px/s.
                    f.vector = outV / Mathf.Max(lifetime, Time.deltaTime);
                    f.dir = outV.normalized;
                    f.onRelease = released;
                    f.startPos = startPos;
                    f.touchID = id;

                    canFlick = false;
                    return;
                }
            }

            // A tap needs the whole touch to last under TAP_TIME and to travel under TAP_DIST of
            // the long side in net distance, which on a 1920-pixel side means under 76.8 px. A
            // flick has already returned above.
            if(released && saveLifeTime < VoInput.TAP_TIME)
            {
                float dist = (saveStartPos - saveCurPos).magnitude / size;

                float tDiff = Time.time - VoInput.lastTapTime;
                float pmag = (saveCurPos - VoInput.lastTapPos).magnitude / size;

                if (dist < VoInput.TAP_DIST)
                {
                    // tap
                    Tap tap = VoInput.AddTouch(VoInput.I.taps) as Tap;
                    tap.touchID = id;
                    tap.pos = saveCurPos;

                    // Taps chain: a tap within 1 s and 8% of the long side of the previous tap
                    // counts one more, so a third quick tap gets count 3.
                    if (tDiff < VoInput.DOUBLE_TAP_TIME && pmag < VoInput.DOUBLE_TAP_DIST)
                    {
                        // double tap
                        tap.count = VoInput.lastTapCount + 1;
                    }
                    else
                    {
                        tap.count = 1;
                    }

                    VoInput.lastTapTime = Time.time;
                    VoInput.lastTapPos = tap.pos;
                    VoInput.lastTapCount = tap.count;
                }
            }
        }

        /// <summary>
        /// Needs distance of at least 2% of the screen and speed above a curve rising with
        /// distance.
        /// </summary>
        public bool DoesPassFlickThreshold()
        {
            // we have to call this every frame we want to test for flickiness
            if (dir.sqrMagnitude == 0f)
            {
                return false;
            }

            float size = Mathf.Max(Screen.width, Screen.height);
            Vector2 diff = (saveCurPos - startPos)/size;
            float mag = diff.magnitude;
            // Speed is in screen-lengths per second over the current segment. A move of 0.2 needs
            // a speed of at least 1.739 x 0.2 + 0.130 = 0.478, so it must take no more than about
            // 0.42 s.
            float speed = mag/lifetime;
            float minDist = VoInput.HOLD_DIST;
            float curve = 1.739f * mag + 0.130f;
            

            return mag >= minDist && speed >= curve;
        }
    }
}
