/*
 * Holds a serialized button base reference and has no behaviour.
 */
using UnityEngine;

public class ButtonController : MonoBehaviour {

	[SerializeField] private GameObject buttonBase;
}
