using UnityEngine;

/// <summary>
/// Receiver for SetColor and Emit messages; the system is fetched lazily since a message may arrive
/// before Start.
/// </summary>
public class ParticleController : MonoBehaviour {
	
	private ParticleSystem ps;

	void Start () {
		ps = GetComponent<ParticleSystem>();
	}
	
	void Update () {
	
	}
	
	//needed to receive function from touchscript gesture
	private void SetColor( Color col){
		VerifyParticleSystem();
		ps.startColor = col;
	}
	
	//needed to receive function from touchscript gesture
	private void Emit( int numParticles){
		VerifyParticleSystem();
		ps.Emit(numParticles);
	}
	
	private void VerifyParticleSystem(){
		if (ps == null){
			ps = GetComponent<ParticleSystem>();
		}
	}
}
