/*
 * Sets world z rotation to the parent's z minus offset.
 */
using UnityEngine;

public class GrassController : MonoBehaviour {

    public void setAngle(float offset) {
        transform.eulerAngles = new Vector3(0f, 0f, transform.parent.eulerAngles.z - offset);
    }
}
