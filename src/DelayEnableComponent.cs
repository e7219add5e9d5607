/*
 * Enables a serialized Behaviour after waiting delay seconds, counted from this component's Start.
 */
using UnityEngine;
using System.Collections;

public class DelayEnableComponent : MonoBehaviour {

    [SerializeField]
    private Behaviour component;
    [SerializeField]
    private float delay;

	// Use this for initialization
	void Start () {
        StartCoroutine(delayEnable());
	}
	
	void Update () {
	
	}

    private IEnumerator delayEnable()
    {
        yield return new WaitForSeconds(delay);
        component.enabled = true;
    }

}
