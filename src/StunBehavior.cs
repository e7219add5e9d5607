/*
 * Drives a stun arc by writing a "_Clip" value into the arc's material and tinting the arc and its
 * "lock" child sprite. setTarget only stores a goal, and Update eases arcVal toward it each frame.
 * setAngle jumps straight to a value and also makes it the new target.
 */
using UnityEngine;

/** @brief Stun sprite method. */
public class StunBehavior : MonoBehaviour
{
    // Set in editor
    [SerializeField] private GameObject arc;

    private Material arcMat;
    private tk2dSprite lockSprite;

    private float arcVal;
    private float targetArcVal;

    private void Awake() {
        // Renderer.material gives this renderer its own material instance, so _Clip changes here
        // stay on this arc.
        arcMat = arc.GetComponent<Renderer>().material;
		lockSprite = this.transform.FindChild("lock").GetComponent<tk2dSprite>();
    }

    private void Start() {

    }

    private void Update() {
        if (arcVal != targetArcVal) {
            // Each frame moves deltaTime × 5 of the remaining gap. At 60 fps that is about 0.083,
            // so going from 0 toward 1 the first step lands near 0.083.
            float val = Mathf.Lerp(arcVal, targetArcVal, Time.deltaTime * 5f);
            // Within 0.001 of the target the value snaps to it, so the easing ends instead of
            // creeping forever.
            if (Mathf.Abs(val - targetArcVal) <= 0.001f) {
                setAngle(targetArcVal);
            }
            else {
                // Not setAngle, which would also make this step the target.
                arcVal = val;
                arcMat.SetFloat("_Clip", arcVal);
            }
        }
    }

    public void setColor(Color colIn)
    {
        if (this.gameObject.activeInHierarchy) {
            arcMat.color = new Color(0.94509804f, 0.94509804f, 0.94509804f);
            lockSprite.color = new Color(0.30588236f, 0.30588236f, 0.30588236f);
        }
    }

    public void setTarget(float target)
    {
        targetArcVal = target;
    }

    public void setAngle(float value)
    {
        if (this.gameObject.activeInHierarchy) {
            arcVal = value;
            targetArcVal = arcVal;
            arcMat.SetFloat("_Clip", arcVal);
        }
    }
}
