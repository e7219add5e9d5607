/*
 * Emits a burst of particles, lays them out evenly on a circle of the stored radius, each moving
 * outward along its angle at the start speed, then spins the object over one particle lifetime.
 * The particle system is re-fetched when null, so color and emission work even before Start runs.
 */
using UnityEngine;

public class CircleParticlesController : MonoBehaviour {

	private ParticleSystem ps;
	private float radius;	

	// Use this for initialization
	void Start () {
	
		ps = GetComponent<ParticleSystem>();
		


	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void SetColor(Color col)
	{

		VerifyParticleSystem();

		ps.startColor = col;
	}

	private void SetRadius(float rad)
	{
		radius = rad;
	}

	private void Emit(int numParticles)
	{

		VerifyParticleSystem();


		ps.Emit(numParticles);


		// Sized after emitting, so particles still alive from earlier bursts are included and laid
		// out on the circle again.
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ps.particleCount];
		var newTotalParticleCount = ps.GetParticles (particles);
		// loop through every single particle
			
		for (var particleIndex = 0;particleIndex < newTotalParticleCount;particleIndex++)
		{	
			
			float vel = ps.startSpeed;
			float angle = Mathf.PI * 2;
			// The step uses the array length, so particles are spaced evenly around the full
			// circle.
			float angleStep = angle / particles.Length;
			
			// manipulate the particle
			var velocity = particles[particleIndex].velocity;
			// With 4 particles the step is π/2, so particle 1 sits at (0, radius) and moves along
			// +y.
			velocity.x = Mathf.Cos(particleIndex * angleStep)*(vel);
			velocity.y = Mathf.Sin(particleIndex * angleStep)*(vel);
			particles[particleIndex].velocity = velocity;
			
			
			Vector3 tempPosition = new Vector3(0,0,0);
			tempPosition.x = Mathf.Cos(particleIndex * angleStep) * radius;
			tempPosition.y = Mathf.Sin(particleIndex * angleStep) * radius;
			particles[particleIndex].position = tempPosition;
			
		}	
		
		ps.SetParticles (particles, newTotalParticleCount);
		
		// Resetting first keeps each burst's spin from adding to the previous one.
		transform.localEulerAngles = new Vector3 (0, 0, 0);
		
		iTween.RotateBy (gameObject,iTween.Hash ("amount", new Vector3 (0, 0, 0.75f),"time",ps.startLifetime,"easetype"
		    , iTween.EaseType.easeOutCubic));
			
		
	}
	
	private void VerifyParticleSystem()
	{
		if (ps == null)
		{
			ps = GetComponent<ParticleSystem>();
		}
	}
}
