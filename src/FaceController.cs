/*
 * Moves a face sprite's parent anchor by small offsets, so the face looks toward a block being
 * dragged nearby or leans with the device's horizontal tilt. Each Update sets a target rootOffset,
 * then eases the anchor toward it and snaps once within snapDist. It also wraps Animator calls and
 * defers triggers to the end of the frame.
 */
using UnityEngine;
using System.Collections;

public class FaceController : MonoBehaviour {
    private Board board;
    private Transform anchor;
    private float dist;
    private SpriteRenderer sprite;
    private int player;
    private float snapDist = .01f;
    private float lookatDist = 1.75f;
    private Vector3 faceOffset = new Vector3(.45f,-.45f, 0);

    public Vector3 rootOffset = new Vector3(0, 0, 0);

    void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        GameObject boardObject = GameObject.Find("Board");
        if (boardObject != null)
        {
            board = boardObject.GetComponent<Board>();
        }
        anchor = transform.parent;
    }

    void Update()
    {
        if (board != null && sprite.enabled)
        {
            // An anchor with no z rotation reads players[1]; any rotation reads players[0].
            if (anchor.localEulerAngles.z == 0)
            {
                player = 1;
            }
            else
            {
                player = 0;
            }
            bool reactedToGesture = false;
            for (int i = 0; i < board.players[player].blockGesture.Length; i++)
            {
                BlockDragGesture gesture = board.players[player].blockGesture[i];
                if (gesture.isActive)
                {
                    Vector3 blockPos = gesture.getBlockPos() + faceOffset;
                    dist = Vector2.Distance(anchor.position, blockPos);
                    // Only gestures between 0.3 and 1.75 units away steer the face. When several
                    // qualify, the last one in the array wins, and each axis offset is clamped to
                    // 0.085 times the anchor's x scale.
                    if (dist <= lookatDist && dist > 0.3f)
                    {
                        float scaleOffset = 0.085f * anchor.localScale.x;
                        rootOffset = new Vector3(Mathf.Clamp(blockPos.x - anchor.position.x, -scaleOffset, scaleOffset),
                                                    Mathf.Clamp(blockPos.y - anchor.position.y, -scaleOffset, scaleOffset), 0);
                        reactedToGesture = true;
                    }
                }
            }

            if (!reactedToGesture)
            {
                respondToTilt();
            }
        }
        else if (!sprite.enabled && anchor.localPosition != new Vector3(0, 0, 0))
        {
            anchor.localPosition = new Vector3(0, 0, 0);
            rootOffset = new Vector3(0, 0, 0);
        }
        else
        {
            respondToTilt();
        }

        if (anchor.localPosition != rootOffset)
        {
            // Snapping within snapDist ends the lerp, which on its own would only approach
            // rootOffset and never reach it.
            if (Vector3.Distance(anchor.localPosition, rootOffset) <= snapDist)
            {
                anchor.localPosition = rootOffset;
            }
            else
            {
                anchor.localPosition = Vector3.Lerp(anchor.localPosition, rootOffset, Time.deltaTime * 10);
            }
        }
    }

    private void respondToTilt()
    {
        float scaleOffset = 0.085f * anchor.localScale.x;
        // Example: acceleration x of 0.8 clamps to 0.5 and flips to -0.5, so at x scale 1 the
        // target x is -0.0425. The target y and z keep the anchor's current values.
        float tiltHorz = Mathf.Clamp(Input.acceleration.x, -.5f, .5f) * -1;
        rootOffset = new Vector3(tiltHorz * scaleOffset, anchor.localPosition.y, anchor.localPosition.z);
    }

    public void nextIdleAnim()
    {
        StartCoroutine(nextIdleAnimEOF());
    }
    private IEnumerator nextIdleAnimEOF()
    {
        yield return new WaitForEndOfFrame();

        // Roughly 30 percent of calls fire Blink.
        float trigger = Random.value;
        if (trigger < 0.30f)
            GetComponent<Animator>().SetTrigger("Blink");
    }

    private void setNumBlocks(int num)
    {
        GetComponent<Animator>().SetInteger("numBlocks", num);
    }
    private void setAsleep(bool asleep)
    {
        GetComponent<Animator>().SetBool("Asleep", asleep);
    }

    private void setFaceTrigger(string triggerIn)
    {
        StartCoroutine(setFaceTriggerEOF(triggerIn));
    }
    private IEnumerator setFaceTriggerEOF(string triggerIn)
    {
        yield return new WaitForEndOfFrame();
        GetComponent<Animator>().SetTrigger(triggerIn);
    }
}
