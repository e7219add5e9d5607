using UnityEngine;

public class ParticleColors : MonoBehaviour {
	public Color[] cols = new Color[4];
	
	void Start() {
	    // Gives each of 60 particles a random colour from cols, then fills the system with them.
	    ParticleSystem.Particle[] points = new ParticleSystem.Particle[60];
	    for (int i=0; i < points.Length; i++) {
	      points[i].color = cols[UnityEngine.Random.Range(0,cols.Length)];
	    }
	    gameObject.GetComponent<ParticleSystem>().SetParticles(points, 60);
	    Debug.Log(gameObject.GetComponent<ParticleSystem>().particleCount +  " particles!");
	  }

	void Update() {
	}
}
