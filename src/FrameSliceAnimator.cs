/*
 * Holds serialized references to a sliced frame sprite and its left, right, top and bottom
 * transforms, plus a matching set for a mobile frame.
 */
using UnityEngine;

public class FrameSliceAnimator : MonoBehaviour {
    [SerializeField]
    private tk2dSlicedSprite frame;
    [SerializeField]
    private Transform left;
    [SerializeField]
    private Transform right;
    [SerializeField]
    private Transform top;
    [SerializeField]
    private Transform bottom;

    /// <summary>
    /// Mobile counterparts of the frame fields above, assigned in the inspector.
    /// </summary>
    [SerializeField]
    private tk2dSlicedSprite mobileFrame;
    [SerializeField]
    private Transform mobileLeft;
    [SerializeField]
    private Transform mobileRight;
    [SerializeField]
    private Transform mobileTop;
    [SerializeField]
    private Transform mobileBottom;


    // Use this for initialization
    void Start()
    {
        if (GameData.StartTutorial && frame.gameObject.activeInHierarchy)
        {
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
