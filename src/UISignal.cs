using UnityEngine;

// One volume signal: a bar whose height between minY and maxY stands for a volume in [0,1].
// Helper signals follow the main one while it is dragged.
public class UISignal : MonoBehaviour {

	public float minY;
	public float maxY;
	public float Volume = 1f;
	public UISignal[] helpArray = new UISignal[0];
	public AudioSource mainbg;

	public float convertTo_0_1(float y)
	{
		return Mathf.InverseLerp(minY, maxY, y);
	}

	public void setVol(float vol)
	{
		Volume = Mathf.Clamp01(vol);
	}

	public float getVol()
	{
		return Volume;
	}

	// Linear remap of value from [inMin,inMax] to [outMin,outMax], unclamped.
	public float convertBetweenRange(float value, float inMin, float inMax, float outMin, float outMax)
	{
		if (Mathf.Approximately(inMax, inMin))
			return outMin;
		return outMin + (value - inMin) * (outMax - outMin) / (inMax - inMin);
	}

	public void setYPos(float y)
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(pos.x, y, pos.z);
	}

	// Shows or hides the whole signal: the helper signals appear while the main one is held.
	public void entirelyOnOff(bool on)
	{
		foreach (UISignal helper in helpArray)
		{
			if (helper != null)
				helper.gameObject.SetActive(on);
		}
	}
}
