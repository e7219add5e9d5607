/*
 * Previews a CPU difficulty as a block whose size, face and colour follow the public difficulty
 * field, which the slider sets during a drag. Each Update clamps that value to 1 to 12 and eases
 * size and colour toward their targets. resizeBlock also picks the face, and when the face changes
 * it sets a new colour target and turns the particle aura on or off.
 */
using UnityEngine;

public class DifficultySliderMKIIBlock : MonoBehaviour {
	
	public float difficulty;
	public tk2dSlicedSprite nineslice;
	public Transform face;
	[SerializeField]
	private GameObject[] faceSpriteArr;
	[SerializeField]
	private ParticleSystem particleAura;

	private Vector3 size = new Vector3 (1, 1, 1);
	/// <summary>
	/// Maps face index 0 to 3 to the colour index taken from the basic character set.
	/// </summary>
	private int[] characters = {1, 0, 3, 2};
	private float blockSize = .9f;
	private float targetSize;
	private float faceY = .4f;
	/// <summary>
	/// -1 matches no face, so the first resizeBlock call, made in Start before the colour is
	/// applied, always chooses a face and sets a colour target.
	/// </summary>
	private int currentFace = -1;
	private Color targetColor;

	// Use this for initialization
	void Start () {
		difficulty = GameData.CPUdifficulty;
		targetSize = getTargetSize ();
		resizeBlock (targetSize, targetSize);
		nineslice.color = targetColor;
	}

	// Update is called once per frame
	void Update () {
		difficulty = Mathf.Clamp (difficulty, 1, 12);
		targetSize = Mathf.Lerp (targetSize, getTargetSize(), Time.deltaTime * 10);
		resizeBlock (targetSize, targetSize);
		nineslice.color = Color.Lerp(nineslice.color, targetColor, Time.deltaTime * 10);
	}
	
	/// <summary>
	/// Size grows by half a cell per level. Level 12 goes back
	/// to size 1 and gets a distinct face instead.
	/// </summary>
	private float getTargetSize()
	{
		float outSize;
		if (difficulty < 12)
		{
			// Example: level 1 gives 1, level 4 gives 2.5, and level 10 gives 5.5.
			outSize = (difficulty / 2f) + .5f;
		}
		else
		{
			outSize = 1;
		}
		return outSize;
	}

	private void resizeBlock(float xIn, float yIn)
	{
		// A target of 1 gives a 0.9-unit block; each further unit of target adds one unit of width
		// and height.
		size.x = xIn - 1 + blockSize;
		size.y = yIn - 1 + blockSize;
		
		Vector3 ninesliceTexelSize = nineslice.GetCurrentSpriteDef().texelSize;
		nineslice.dimensions = new Vector3(size.x / ninesliceTexelSize.x, 
		                                              size.y / ninesliceTexelSize.y, 
		                                              1f);
		// The face scales with the smaller side and is raised by faceY per unit of that scale.
		float scaleOut = (xIn < yIn)? xIn: yIn;
		Vector3 facePos = face.localPosition;
		facePos.y = faceY * scaleOut;
		face.localPosition = facePos;
		face.localScale = new Vector3 (scaleOut, scaleOut, scaleOut);

		bool changedFace = false;
		if (difficulty == 12)
		{
			if (currentFace != 4)
			{
				currentFace = 4;
				changedFace = true;
			}
		}
		else
		{
			// Face 0 below 2.5, face 1 below 5.5, face 2 below 7.5, face 3 below 11. Values from
			// 11 up to just under 12 keep the current face.
			if (difficulty < 2.5f)
			{
				if (currentFace != 0)
				{
					currentFace = 0;
					changedFace = true;
				}
			}
			else if (difficulty < 5.5f)
			{
				if (currentFace != 1)
				{
					currentFace = 1;
					changedFace = true;
				}
			}
			else if (difficulty < 7.5f)
			{
				if (currentFace != 2)
				{
					currentFace = 2;
					changedFace = true;
				}
			}
			else if (difficulty < 11f)
			{
				if (currentFace != 3)
				{
					currentFace = 3;
					changedFace = true;
				}
			}
		}

		if (changedFace)
		{
			for (int i = 0; i < faceSpriteArr.Length; i++)
			{
				faceSpriteArr[i].SetActive(false);
			}
			// faceSpriteArr needs at least five entries, because level 12 uses index 4.
			faceSpriteArr[currentFace].SetActive(true);
			
			if (currentFace == 4)
			{
				targetColor = new Color(.2f, .2f, .2f);
				particleAura.gameObject.SetActive(true);
			}
			else
			{
				targetColor = GameManager.manager.spriteDictionary.charactercol["basic"][characters[currentFace]];
				particleAura.gameObject.SetActive(false);
			}
		}
	}
	
	private void playParticleAura(bool letPlay)
	{
		if (letPlay)
		{
			if (!particleAura.isPlaying)
			{
				particleAura.Play();
			}
		}
		else
		{
			if (particleAura.isPlaying)
			{
				particleAura.Stop();
			}
		}
	}

}
