/*
 * Animates block-break bursts with a fixed ring of resolution hidden GameObjects, each one driving
 * the particle at the same index. newBurst claims a run of slots, and blockBreakAnim scatters them
 * around the origin. animToTarget then flies each one along a path to a slider target, and
 * disableParticle parks and hides it. Every frame, Update copies each moving transform into its
 * particle and pushes the whole array to the ParticleSystem. After a delay the slider moves by the
 * group size.
 */
using UnityEngine;
using System;
using System.Collections;

public class ParticleManager : MonoBehaviour {
	public GameObject hitFX;
	private ParticleSystem.Particle[] particles;
	private GameObject[] particleTransforms;
	private Transform slider;
	private Transform[] sliderPoint;
	private Transform[] sliderHit;
	private Transform[] sliderTarget;
	public int resolution = 256;
	private int currentIndex;
	private GameObject versusBar;
	
	void Start() {
		GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "particles";
		GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 1;
		
		// Particles start parked at y = 20. Update treats an inactive slot whose particle sits at
		// y = 20 as idle and skips it.
		particles = new ParticleSystem.Particle[resolution];
		particleTransforms = new GameObject[resolution];

		slider = GameObject.Find("slider").transform;
		versusBar = GameObject.Find("VersusBar");

		sliderPoint = new Transform[4];
		sliderPoint[0] = GameObject.Find("slider0_p0_point").transform;
		sliderPoint[1] = GameObject.Find("slider0_p1_point").transform;
		sliderPoint[2] = GameObject.Find("slider1_p0_point").transform;
		sliderPoint[3] = GameObject.Find("slider1_p1_point").transform;

		sliderHit = new Transform[4];
		sliderHit[0] = GameObject.Find("slider0_p0_hit").transform;
		sliderHit[1] = GameObject.Find("slider0_p1_hit").transform;
		sliderHit[2] = GameObject.Find("slider1_p0_hit").transform;
		sliderHit[3] = GameObject.Find("slider1_p1_hit").transform;

		sliderTarget = new Transform[2];
		sliderTarget[0] = GameObject.Find("slider0_target").transform;
		sliderTarget[1] = GameObject.Find("slider1_target").transform;

		for( int i = 0; i < particles.Length; i++){
			particleTransforms[i] = new GameObject();
			particleTransforms[i].transform.parent = gameObject.transform;
			particleTransforms[i].SetActive(false);

			particles[i].position = new Vector3(-10f, 20f, -1.2f);
			particles[i].color = new Color(1f,0f,1f);
			particles[i].size = 0.22f;
		}
	}

	void Update () {
		for (int i = 0; i < particles.Length; i++){
			// After disableParticleAfterFrame parks a transform at y = 20, the next frame still
			// copies it once, so the drawn particle also moves to the parking spot; only after
			// that does the skip apply.
			if (!particleTransforms[i].activeSelf && particles[i].position.y == 20f ){
				continue;
			}
			particles[i].position = particleTransforms[i].transform.position;
		}

		GetComponent<ParticleSystem>().SetParticles(particles, particles.Length);
	}

	private void newBurst( BlockParticleGroup grp ){
		grp.setIndex( currentIndex );
		// A burst takes twice its count in slots (see blockBreakAnim). Wraps the ring start index.
		currentIndex += grp.getCount()*2;
		if( currentIndex >= particleTransforms.Length){
			currentIndex = currentIndex - particleTransforms.Length;
		}
		blockBreakAnim( grp );
	}

	private void blockBreakAnim( BlockParticleGroup particlesData ){
		int count = particlesData.getCount()*2;
		float radiusOfExplosion = 2;
		Vector3 origin = particlesData.getOrigin();
		// The first count slots fly to target 0 and the rest fly to target 1.
		int shootingParticleStart = particlesData.getIndex()+particlesData.getCount();
		
		for( int i = particlesData.getIndex(); i < particlesData.getIndex()+count; i++ ){
			int index = i;
			// Continuing the example, i runs from 250 to 261 and fills slots 250–255 and then 0–5.
			// The unwrapped i, not index, decides the target.
			if (index >= particleTransforms.Length ){
				index = index-particleTransforms.Length;
			}
			Vector2 loc = UnityEngine.Random.insideUnitCircle * radiusOfExplosion;
			particleTransforms[index].SetActive(true);
			particleTransforms[index].transform.position = origin;
			particles[index].color = particlesData.getColor();
			Hashtable ht = new Hashtable();
			ht.Add("particle",particleTransforms[index]);
			ht.Add("particleData", particlesData);
			int targetIndex = i >= shootingParticleStart ? 1 : 0;
			ht.Add("target", targetIndex);
			
			iTween.MoveTo(particleTransforms[index],iTween.Hash("position", new Vector3(loc.x, loc.y,origin.z)+origin, "time",0.2f,"easetype",iTween.EaseType.easeOutCirc,
																"oncomplete","animToTarget","oncompletetarget",this.gameObject,
																"oncompleteparams",ht  ));
		}
		// Player 0 moves the slider by −groupSize, and any other player moves it by +groupSize.
		int adjustment = (particlesData.getPlayer() == 0 )? -particlesData.getGroupSize() : particlesData.getGroupSize();
		// The 0.6 s delay equals the 0.2 s scatter plus the 0.4 s flight.
		StartCoroutine(updateSlider(adjustment,0.6f));
		
	}
	
	private void animToTarget( Hashtable data ){
		GameObject gobj = (GameObject)data["particle"];
		BlockParticleGroup grp = (BlockParticleGroup)data["particleData"];
		int target = (int)data["target"];
		// sliderPoint and sliderHit are ordered slider0 p0, slider0 p1, slider1 p0, slider1 p1. So
		// player + offset picks this player's pair on the chosen slider: player 1 on target 1 uses
		// index 3.
		int offset = ( target == 0 )?0:2;
		
		iTween.MoveTo(gobj,iTween.Hash("position", new Vector3(sliderTarget[target].position.x, sliderTarget[target].position.y, gobj.transform.position.z ),
										"time",0.4f,"easetype",iTween.EaseType.easeInCirc, 
										"path", new Vector3[]{	new Vector3(sliderPoint[grp.getPlayer() + offset].transform.position.x + UnityEngine.Random.Range(-0.5f,0.5f) ,
																	sliderPoint[grp.getPlayer() + offset].transform.position.y + UnityEngine.Random.Range(-0.5f,0.5f) , 
																		gobj.transform.position.z ),
																new Vector3(	sliderHit[grp.getPlayer() + offset].position.x, 
																				sliderHit[grp.getPlayer() + offset].position.y,
																				gobj.transform.position.z)		},
										"oncomplete","disableParticle","oncompletetarget",this.gameObject,"oncompleteparams",gobj));
	}
	
	private void disableParticle( GameObject obj ){
		StartCoroutine(disableParticleAfterFrame(obj));
	}

	IEnumerator disableParticleAfterFrame( GameObject obj ){
		yield return new WaitForEndOfFrame();
		obj.transform.position = new Vector3(-10f,20f,-2f);
		obj.SetActive(false);
	}

	IEnumerator updateSlider(int adjustment, float delay){
		yield return new WaitForSeconds(delay);
		versusBar.SendMessage("updateSlider",adjustment);
		// Hit effects spawn at both slider targets only when the slider actually moves.
		if (adjustment != 0){
			for( int i = 0; i < 2; i++ ){
				GameObject effect = CFX_SpawnSystem.GetNextObject(hitFX,true);
				effect.transform.position = sliderTarget[i].position;
			}
		}
	}
}
