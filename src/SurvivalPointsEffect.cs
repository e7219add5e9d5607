/*
 * Shows a pooled points popup. Trigger sets the number text and the particle color, then fires one
 * of four animations by group size: 36 and up, 20 to 35, 5 to 19, or 4 and below. The other
 * handlers hide the object and start or stop its particles.
 */
using UnityEngine;
using TMPro;

public class SurvivalPointsEffect : MonoBehaviour {
	private TextMeshPro tmpText;
	private Animator anim;
	private ParticleSystem ps;

	void Awake ()
	{
		// The components are looked up only while tmpText is still unset.
		if (tmpText == null)
		{
			tmpText = GetComponentInChildren<TextMeshPro>();
			anim = GetComponent<Animator>();
			ps = GetComponentInChildren<ParticleSystem>();
		}
	}

	public void Trigger (int size, int points, Color bgColor, Color blockColor)
	{
		// Formats with thousands separators; blockColor is not used here.
		tmpText.text = string.Format("{0:n0}", points);
		ps.GetComponent<Renderer>().material.SetColor("_Color1", bgColor);
		if (size >= 36) {
			anim.SetTrigger ("HugePoints");
		} else if (size >= 20) {
			anim.SetTrigger ("LargePoints");
		} else if (size > 4) {
			anim.SetTrigger ("MediumPoints");
		} else {
			anim.SetTrigger ("SmallPoints");
		}
	}

	void Disable()
	{
		this.gameObject.SetActive (false);
	}

	void startParticles()
	{
		Utils.PlayParticleSystem(ps, true);
	}

	void stopParticles()
	{
		Utils.PlayParticleSystem(ps, false);
	}
}
