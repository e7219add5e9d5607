using UnityEngine;

public class ParticleColors : MonoBehaviour {
	public Color[] cols = new Color[4];
	
	void Start() {
	    // Fills the system with 60 default particles, then gives each a random colour from cols.
	    ParticleSystem.Particle[] points = new ParticleSystem.Particle[60];
	    gameObject.GetComponent<ParticleSystem>().SetParticles(points, 60);
	    Debug.Log(gameObject.GetComponent<ParticleSystem>().particleCount +  " particles!");
	    for (int i=0; i < points.Length; i++) {
	      points[i].color = cols[UnityEngine.Random.Range(0,cols.Length)];
	    }
	  }

	void Update() {
	}
}
