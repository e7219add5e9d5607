using UnityEngine;

public static class Utils {

	public static AudioSource AddAudio(GameObject go, AudioClip clip, bool loop, bool playAwake, float vol)
	{
		AudioSource newAudio = go.AddComponent<AudioSource>();
		newAudio.clip = clip;
		newAudio.loop = loop;
		newAudio.playOnAwake = playAwake;
		newAudio.volume = vol;
		return newAudio;
	}

	// Callers ask for play every time their state is re-checked, so a running system is left
	// alone rather than restarted; stop only stops one that is running.
	public static void PlayParticleSystem(ParticleSystem ps, bool play)
	{
		if (ps == null)
			return;

		if (play)
		{
			if (!ps.isPlaying)
				ps.Play();
		}
		else if (ps.isPlaying)
		{
			ps.Stop();
		}
	}

	// True when the world point lies inside the slider's BoxCollider2D, tested in the slider's
	// local space so its position, scale and rotation are taken into account.
	public static bool collidesWithSlider(Vector2 worldPoint, GameObject slider)
	{
		BoxCollider2D box = slider.GetComponent<BoxCollider2D>();
		if (box == null)
			return false;

		Vector3 local = slider.transform.InverseTransformPoint(new Vector3(worldPoint.x, worldPoint.y, slider.transform.position.z));
		Vector2 halfSize = new Vector2(Mathf.Abs(box.size.x), Mathf.Abs(box.size.y)) * 0.5f;

		return Mathf.Abs(local.x - box.offset.x) <= halfSize.x
			&& Mathf.Abs(local.y - box.offset.y) <= halfSize.y;
	}

	// Writes minutes:seconds to main and the hundredths to centi. A negative time means no saved
	// time and shows dashes. padMinutes gives the minutes two digits ("01:05", the win screen's
	// clock); otherwise they are unpadded ("1:05", the difficulty buttons).
	public static void displayFormattedTime(float seconds, TextMesh main, TextMesh centi, bool padMinutes)
	{
		if (seconds < 0f)
		{
			main.text = padMinutes ? "--:--" : "-:--";
			centi.text = "--";
			return;
		}

		// The small nudge keeps float error from dropping a hundredth (1.15 * 100 = 114.99999).
		int hundredths = Mathf.FloorToInt(seconds * 100f + 0.001f);
		int minutes = hundredths / 6000;
		int secs = (hundredths / 100) % 60;

		main.text = (padMinutes ? minutes.ToString("00") : minutes.ToString()) + ":" + secs.ToString("00");
		centi.text = (hundredths % 100).ToString("00");
	}

	// Fisher-Yates, in place.
	public static void shuffle(this int[] a)
	{
		for (int i = a.Length - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			int tmp = a[i];
			a[i] = a[j];
			a[j] = tmp;
		}
	}
}
