using UnityEngine;

// One entry of the score viewer, built from its score pack when the viewer opens.
public class ScorePackButton : MonoBehaviour {

	public bool built;

	public void BuildButtonFromScorePack()
	{
		built = true;
		gameObject.SetActive(true);
	}
}
