using UnityEngine;
using System;

// Tells the volume sliders and their readouts to store their values.
public class mouseManager : MonoBehaviour {

	public static event Action OnSave;
}
