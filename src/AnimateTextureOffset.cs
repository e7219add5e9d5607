using UnityEngine;

public class AnimateTextureOffset : MonoBehaviour {
	
	Material mat;

	[SerializeField] float offsetSpeed;

	// Use this for initialization
	void Start () {
		// Accessing material gives this renderer its own copy, so objects sharing it don't scroll.
		mat = GetComponent<Renderer>().material;
	}
	
	// Update is called once per frame
	void Update () {
		Vector2 offset;		
	
		offset = mat.GetTextureOffset( "_MainTex" );

		offset.x += offsetSpeed * Time.deltaTime;
					
		mat.SetTextureOffset( "_MainTex" , offset);		// update
	}
}
