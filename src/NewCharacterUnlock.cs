/*
 * Shows a locked character card that unlocks on the first release and dismisses itself on the
 * next. Initialize must be called with a character set; it tints the particles and starts the
 * entry animation, in which the card stretches open and then the character group and the lock grow
 * in. The coroutines only write groupScale, which LateUpdate copies onto the group every frame.
 * The first release wakes and fills the character, removes the lock, turns on the particles,
 * shakes the camera and may unlock an achievement; the next release animates out, destroys the
 * object and asks the Board to open its menu.
 */
using UnityEngine;
using System.Collections;

public class NewCharacterUnlock : MonoBehaviour
{
	
	[SerializeField]
	private CharacterSliderCharacter group;
	[SerializeField]
	private Transform lockSprite;
	
	private Vector3 groupScale;
	private Vector3 lockScale;
	
	private SpriteDictionary spriteDictionary;
	
	[SerializeField]
	private ParticleSystem[] particles = new ParticleSystem[4];
	
	private string characterSet = "witchesbrew";
	private bool firstupdate = true;
	private bool locked = true;
	
	private void Start()
	{
		groupScale = Vector3.one;
		group.Init();
		group.BroadcastMessage("setAsleep",true);
		
		// The card starts flattened to 0.01 in y and the lock hidden, with its authored scale
		// saved for the animations.
		transform.localScale = new Vector3( transform.localScale.x, 0.01f, transform.localScale.z );
		groupScale = new Vector3( 0.01f, 0.01f, 0.01f );
		
		lockScale = lockSprite.localScale;
		lockSprite.localScale = Vector3.zero;
	}
	
	private void Update()
	{
		
	}
	
	public void Initialize(string setIn)
	{
		spriteDictionary = GameObject.Find("SpriteDictionary").GetComponent<SpriteDictionary>();
		
		characterSet = setIn;
		// Each particle system takes the color at its own index, so the set's color list needs at
		// least as many entries as there are particle systems.
		for( int i = 0; i < particles.Length; i++ )
		{
			particles[i].startColor = spriteDictionary.charactercol[characterSet][i];
		}
		StartCoroutine( this.animateIn() );
	}
	
	private void LateUpdate()
	{
		group.transform.localScale = groupScale;	
	}
	
	private IEnumerator animateIn()
	{
		
		
		float t = 0;
		float duration = 0.5f;		

		StartCoroutine( this.animateGroupIn(0.2f) );
		StartCoroutine( this.animateLockIn(0.4f) );
		// Clamping p makes the final frame land on exactly 1 even when t overshoots; at t = 0.25,
		// p is 0.5. The group starts growing at 0.2 s and the lock at 0.4 s, each over 0.3 s.
		while( t < duration )
		{
			t += Time.deltaTime;

			float p = Mathf.Clamp01(t / duration);
			
			float scaleY = Mathf.Lerp(0.01f, 1f, VoHelp.SmoothOut(p));
			transform.localScale = new Vector3( transform.localScale.x, scaleY, transform.localScale.z );
			if(p == 1)
			{
				
			}
			yield return null;
		}
	}
	
	private IEnumerator animateOut()
	{
		float t = 0;
		float duration = 0.5f;

		StartCoroutine( this.animateGroupIn(0.5f) );
		StartCoroutine( this.animateLockIn(0.7f) );
		while( t < duration )
		{
			t += Time.deltaTime;

			float p = Mathf.Clamp01(t / duration);
			
			float scaleY = Mathf.Lerp(1f, 0f, VoHelp.SmoothOut(p));
			transform.localScale = new Vector3( transform.localScale.x, scaleY, transform.localScale.z );
			if(p == 1)
			{
				Destroy(this.gameObject);
			}
			yield return null;
		}
	}
	
	private IEnumerator animateGroupIn( float delay )
	{
		
		yield return new WaitForSeconds( delay );
		
		float t = 0;
		float duration = 0.3f;
		
		while( t < duration )
		{
			t += Time.deltaTime;

			float p = Mathf.Clamp01(t / duration);
			
			groupScale = Vector3.Lerp( new Vector3(0.01f,0.01f,0.01f), Vector3.one, VoHelp.SmoothIn(p) );
			
			if(p == 1)
			{
				
			}
			yield return null;
		}
	}

	private IEnumerator animateLockIn( float delay )
	{
		
		yield return new WaitForSeconds( delay );
		
		float t = 0;
		float duration = 0.3f;
		
		while( t < duration )
		{
			t += Time.deltaTime;

			float p = Mathf.Clamp01(t / duration);
			
			Vector3 scale = Vector3.Lerp( Vector3.zero, lockScale, VoHelp.SmoothIn(p) );
			lockSprite.localScale = scale;
			
			if(p == 1)
			{
				
			}
			yield return null;
		}
	}
	
	private IEnumerator animateLockOut()
	{
		float t = 0;
		float duration = 0.3f;
		
		while( t < duration )
		{
			t += Time.deltaTime;

			float p = Mathf.Clamp01(t / duration);
			
			Vector3 scale = Vector3.Lerp( lockScale, Vector3.zero, VoHelp.SmoothOut(p) );
			lockSprite.localScale = scale;
			
			if(p == 1)
			{
				
			}
			yield return null;
		}
	}
	
	private void ButtonDown()
	{
		if(locked)
		{
			// While locked, a press squeezes the lock to 75% of its saved scale, and cancel or
			// release restores it.
			lockSprite.localScale = lockScale * 0.75f;	
		}
		else
		{
			
		}
	}
	
	private void ButtonCancelled()
	{
		if(locked)
		{
			lockSprite.localScale = lockScale;	
		}
	}
	
	private void ButtonUp()
	{
		if(locked)
		{
			lockSprite.localScale = lockScale;
			
			group.BroadcastMessage("setAsleep",false);
			group.BroadcastMessage("setNumBlocks", 10);
			StartCoroutine(animateLockOut());
			group.SetCharacterSet( characterSet );
			group.setSelected( true );
			group.setBGgray();
			for( int i = 0; i < particles.Length; i++ )
			{
				particles[i].gameObject.SetActive( true );
			}
			locked = false;
			Camera.main.GetComponent<cameraShake>().Shake(0.8f);
			
			GetComponent<SimpleButton>().soundless = true;
			
			// The first and the last entries of the unlock list each have an achievement; because
			// of the else-if, a list of one entry fires only the first.
			if( characterSet == GameData.characterSetUnlockConditions[0].characterUnlocked )
			{
				Trollpants.CloudOnce.Achievements.MoreFriends.Unlock();
			}
			else if( characterSet == GameData.characterSetUnlockConditions[GameData.characterSetUnlockConditions.Length - 1].characterUnlocked )
			{
				Trollpants.CloudOnce.Achievements.FriendsForever.Unlock();
			}
		}
		else
		{
			// Any release after unlocking dismisses the card.
			StartCoroutine( animateOut() );
			GameObject.Find("Board").SendMessage("openMenuNow");
		}
	}
}
