/*
 * Shows the last challenger of one difficulty row as a sized, sprite-skinned block, shifted down
 * and back according to the row index.
 */
using UnityEngine;

public class DifficultyBlock : MonoBehaviour {

	[SerializeField]
	private int difficulty;

	private Challenger challenger;
	private Transform blockTransform;

	
	// Use this for initialization
	void Start () {
		blockTransform = transform.GetChild (0);
		// difficulty is used as a row index, so it must be 0 to 4. The last column holds each
		// row's largest challenger; for example, row 4 gives the 6 by 6 witchesbrew block.
		challenger = GameData.challengers [difficulty, GameData.challengers.GetLength (1) - 1];


		tk2dSlice sprite = GetComponentInChildren<tk2dSlice> ();
		sprite.setSprite (challenger.sprite, challenger.character);
		sprite.resize (challenger.size.x, challenger.size.y, 1);

		Vector3 pos = blockTransform.localPosition;
		pos.x = sprite.GetComponent<Renderer>().bounds.size.x * -.5f;
		pos.y = sprite.GetComponent<Renderer>().bounds.size.y - difficulty*0.027f;
		pos.z = difficulty*0.1f;
		blockTransform.localPosition = pos;

		if (blockTransform.position.x < 0.19f) 
		{
			Vector3 blockPos = blockTransform.position;
			blockPos.x = 0.19f;
			blockTransform.position = blockPos;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
