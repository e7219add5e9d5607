/*
 * Activates the child named modetype and hides every other child; if no name matches, all are
 * hidden.
 */
using UnityEngine;

public class Instructions : MonoBehaviour {


    public void SetMode(string modetype)
    {
        foreach (Transform child in transform)
        {
            if (child.name.Equals(modetype))
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
    }
}
