/*
 * Draws an ellipse with a LineRenderer in local space, using segments+1 points so the last point
 * closes the loop. Points start 20 degrees around and step 360/segments degrees.
 */
using UnityEngine;

public class Circle : MonoBehaviour {
	public int segments;
	public float xradius;
	public float yradius;

	private LineRenderer line;

	void Start () {

	line=gameObject.GetComponent<LineRenderer>();

	line.SetVertexCount (segments + 1);
	line.useWorldSpace = false;
	CreatePoints ();
	}

	void CreatePoints (){		
		float x;
		float y;
		float z = 0f;

		float angle = 20f;

		for (int i = 0; i < (segments + 1); i++)
		{
			x = Mathf.Sin (Mathf.Deg2Rad * angle) * xradius;
			y = Mathf.Cos (Mathf.Deg2Rad * angle) * yradius;

			line.SetPosition (i,new Vector3(x,y,z) );

			angle += (360f / segments);
		}
	}
}
