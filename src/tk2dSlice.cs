/*
 * Lays out and animates a resizable nine-sliced block measured in grid cells. resize turns a cell
 * count into body and button-base sprite dimensions, a resting pivot position, a face scale and a
 * parent collider size. Squash effects work in two steps: setAnchor picks a target scale and a
 * target position that holds one edge still, then updateScale blends from rest toward that target
 * by a 0..1 factor. buttonPress shifts the block off its cached pivot, and Update re-raises it
 * whenever it is found back on that pivot while flagged up. Colors come from a shared sprite
 * dictionary indexed by character set and character.
 */
using UnityEngine;

public class tk2dSlice : MonoBehaviour {
	
	/// <summary>
	/// Fraction of a cell the block fills. resize, positionFace and resizeCollider take whole cells
	/// minus one, plus this, to leave a gap between neighbours.
	/// </summary>
	private float blockSize = 0.9f;
	
	public int width = 1;
	public int height = 1;
	
	// This is the size
	private Vector3 size = new Vector3(1.0f, 1.0f, 1.0f);
	public float faceScale = 1.0f;
	
	private Vector3 spriteScale = new Vector3(1,1,1);
	
	public string characterSet = "";
	
	public int character = -1;
	
	/// <summary>
	/// Scale updateScale starts from unless originalSize is requested, so a squash begins from a
	/// slightly enlarged block.
	/// </summary>
	private Vector3 touchedSize = new Vector3(1.25f,1.25f,1);
	/// <summary>
	/// Last factor given to updateScale: 0 at rest, 1 at the full target.
	/// </summary>
	public float currentSquish;
	
	/// <summary>
	/// Local position captured in Awake before the first resize; resize multiplies it by the block
	/// size to place the pivot and the base.
	/// </summary>
	private Vector3 centerAnchor;
	
	public bool debug = false;
	
	public string anchor;
	
	private Vector3 targetPos;
	private Vector3 originalPosition;
	
	private Vector3 targetScale;
	private Vector3 originalScale;
	
	public tk2dSlicedSprite nineslice;
	public intermediateAnimatorSliced intermediate;
	
	[SerializeField]
	private tk2dSlicedSprite buttonBase;
	/// <summary>
	/// Resting local position set by resize. buttonPress offsets from it, and Update compares
	/// against it.
	/// </summary>
	private Vector3 cachedPivotPos;
	private bool buttonUp;
	private SpriteDictionary spriteDictionary;
	
	private BoxCollider2D myCollider;
	private Transform face;
	private GameObject faceSprite;
	private Transform particleTrail;
	private GameObject stunCount;
	private GameObject stunRing;
	private GameObject highlight;
	
	private intermediateAnimatorSliced intermediateAnimator;
	
	private float scalePerc;
	
	/// <summary>
	/// The order matters: centerAnchor is read before resize(1, 1, 1) moves the transform, and
	/// originalScale and originalPosition are taken after it, so later squashes measure from the
	/// 1x1 rest pose.
	/// </summary>
	void Awake () {
		spriteDictionary = GameObject.Find("SpriteDictionary").GetComponent<SpriteDictionary>();
		face = transform.Find("face");
		faceSprite = face.transform.Find("faceSprite").gameObject;
		particleTrail = transform.Find("BlockDragTrail");
		// The collider and stun count live on the parent, so the block must sit under one.
		myCollider = transform.parent.GetComponent<BoxCollider2D>();
		stunCount = transform.parent.Find("StunCount").gameObject;
		if (transform.parent.Find("StunRing")) {
			stunRing = transform.parent.Find("StunRing").gameObject;
		}
		
		Transform hi = transform.Find("highlight");
		highlight = hi != null ? hi.gameObject : null;
		if (highlight != null) {
			highlight.GetComponent<Animator>().enabled = false;
			highlight.SetActive(false);
		}
		
		intermediate = GetComponent<intermediateAnimatorSliced>();
		
		centerAnchor = transform.localPosition;
		resize(1, 1, 1);
		
		originalScale = transform.localScale;
		originalPosition = transform.localPosition;
		setAnchor("bottom");
	
		// The sprite is set here only when both a set name and a character index were supplied in
		// the inspector.
		if (characterSet != string.Empty && character != -1) {
			setSprite(characterSet, character);
		}
	}
	
	void Update () {
		
		if (debug) {
			for (int i = 1; i < 10; ++i) {
				// In debug mode, number keys 1 to 9 resize the block to a square of that many
				// cells.
				if (Input.GetKeyDown(""+i)) {
					resize(i, i, 1);
				}
			}
			
			if (Input.GetKeyDown("space")) {
				targetScale = new Vector3(0.5f, 1.1f, 1);
				targetPos = scaleFromAnchor(targetScale, new Vector3(1,0.5f,1));
				// Drives updateScale from 0 to 1 over one second with an elastic ease.
				iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1f, "onupdatetarget", gameObject, "onUpdate", "updateScale", "easetype", iTween.EaseType.easeOutElastic));
			}
			
			Vector3 m = Input.mousePosition;
			// Mouse offset from the screen centre picks both the anchor edge and the squash
			// amount.
			Vector2 delta = new Vector2(m.x - Screen.width/2f, m.y - Screen.height/2f);
			
			if (Mathf.Abs(delta.x) > 30 || Mathf.Abs(delta.y) > 30) {
				// Whichever direction is further gives the anchor
				if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) {
					// Left Right
					if (delta.x < 0 && anchor != "left") {
						setAnchor("left");
						Debug.Log("setting anchor left");
					} else if (delta.x > 0 && anchor != "right") {
						setAnchor("right");
						Debug.Log("setting anchor right");
					}
				} else {
					// Top Bottom
					if (delta.y < 0 && anchor != "bottom") {
						setAnchor("bottom");
						Debug.Log("setting anchor bottom");
					} else if (delta.y > 0 && anchor != "top") {
						setAnchor("top");
						Debug.Log("setting anchor top");
					}
				}
				
				float t; 
				if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) {
					// 30 px dead zone, then the next 100 px maps to 0..1.
					t = Mathf.Clamp01(Mathfx.map(Mathf.Abs(delta.x) - 30, 0, 100, 0, 1));
				} else {
					// For example, a 80 px offset leaves 50 px after the dead zone, so t = 0.5.
					t = Mathf.Clamp01(Mathfx.map(Mathf.Abs(delta.y) - 30, 0, 100, 0, 1));
				}
				updateScale(t);
			} else {
				// Inside the dead zone the body snaps back to its stored rest scale and position.
				if (nineslice.scale.x != 1) {
					nineslice.scale = originalScale;
					nineslice.transform.localPosition = originalPosition;
				}
			}
		}
		
		if (buttonUp) {
			if (transform.localPosition == cachedPivotPos) {
				buttonPress(transform.parent.GetComponent<Block>().getPlayer(), false);
			}
		}
	}
	
	private void refreshSprites () {
		setSprite(characterSet, character);
	}
	
	private void setCharacterSet(string characterSetIn) {
		characterSet = characterSetIn;
		refreshSprites();
	}
	
	/// <summary>
	/// Unlike setSprite, this leaves the face animator alone. It sends lerpToColor to this object
	/// and its children, and objects without a receiver are ignored.
	/// </summary>
	private void lerpToNewCharacterSet (string characterSetIn) {
		characterSet = characterSetIn;
		BroadcastMessage("lerpToColor", spriteDictionary.charactercol[characterSet][character], SendMessageOptions.DontRequireReceiver);
		
		if (particleTrail != null) {
			particleTrail.GetComponent<ParticleSystem >().startColor = spriteDictionary.charactercol[characterSet][character];
		}
	}
	
	public void setSprite (string characterSetIn, int characterIn) {
		characterSet = characterSetIn;
		character = characterIn;
		
		// The same dictionary entry colors the body and the drag trail, so both always match.
		intermediate.setColor(spriteDictionary.charactercol[characterSet][character]);
		faceSprite.GetComponent<Animator>().runtimeAnimatorController = spriteDictionary.facesBasic[character];
		
		if (particleTrail != null) {
			particleTrail.GetComponent<ParticleSystem>().startColor = spriteDictionary.charactercol[characterSet][character];
		}
	}
	
	public void setFaceActive (bool value) {
		faceSprite.GetComponent<Renderer>().enabled = value;
	}
	
	/// <summary>
	/// Player 0 turns the face upside down and player 1 keeps it upright; any other value leaves
	/// the rotation as it was.
	/// </summary>
	public void positionFace (int player) {
		float w = width - 1 + blockSize;
		float h = height - 1 + blockSize;
		
		if (player == 0) {
			face.transform.localEulerAngles = new Vector3(0,0,180);
		} else if (player == 1) {
			face.transform.localEulerAngles = new Vector3(0,0,0);
		}
	}
	
	public void anchorStunCount () {
		// Reparenting under the face makes the stun count follow the face's rotation and scale.
		stunCount.transform.parent = face.transform;
		stunCount.transform.localPosition = new Vector3(0, 0.015f, stunCount.transform.localPosition.z);
		stunCount.transform.localEulerAngles = new Vector3(0,0,0);
		
		// A block may have no stun ring (Awake allows it).
		if (stunRing == null) {
			return;
		}
		stunRing.transform.parent = face.transform;
		// The ring takes the stun count's z so both share one depth.
		stunRing.transform.localPosition = new Vector3(0, 0, stunCount.transform.localPosition.z);
		stunRing.transform.localEulerAngles = new Vector3(0,0,-90f);
		stunRing.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
	}
	
	public void Ouch () {
		faceSprite.SendMessage("setFaceTrigger", "Ouch");
	}
	
	private void Highlight (bool on) {
		// A block may have no highlight (Awake allows it).
		if (highlight == null) {
			return;
		}
		// The highlight grows to 1.25 when shown, and deactivateHighlight shrinks it to 0.7 before
		// hiding it.
		if (on) {
			highlight.SetActive(true);
			highlight.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
		} else {
			deactivateHighlight();
		}
	}
	private void deactivateHighlight () {
		if (highlight == null) {
			return;
		}
		highlight.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		highlight.SetActive(false);
	}
	
	/// <summary>
	/// A darken value of 0 gives black and 1 gives the full character color. For example, 0.5 gives
	/// a half-bright body, a 0.5 grey face and a base at 0.4.
	/// </summary>
	public void SetDarken (float darken) {
		Color darkerColor = Color.Lerp(Color.black, spriteDictionary.charactercol[characterSet][character], darken);
		intermediate.setColor(darkerColor);
		faceSprite.GetComponent<SpriteRenderer>().color = new Color(darken, darken, darken);
		// The base stays 0.1 darker than the body, clamped at black.
		buttonBase.color = Color.Lerp(Color.black, spriteDictionary.charactercol[characterSet][character], Mathf.Clamp01(darken - 0.1f));
	}
	
	public void SetGrey (bool grey) {
		Color c;
		
		if (grey) {
			c = new Color(0.25f, 0.25f, 0.25f);
		} else {
			c = spriteDictionary.charactercol[characterSet][character];
		}
		intermediate.setColor(c);
		// The base is drawn at 60% of the body color.
		buttonBase.color = Color.Lerp(Color.black, c, Mathf.Clamp01(0.6f));
	}
	
	/// <summary>
	/// At t = 0 the position is originalPosition and the scale is sizeIn; at t = 1 both reach
	/// targetPos and targetScale. When an intermediate animator exists, it takes the scale instead
	/// of the sliced sprite.
	/// </summary>
	public void updateScale (float t, bool originalSize = false) {
		currentSquish = t;
		transform.localPosition = Vector3.Lerp(originalPosition, targetPos, t);
		// These are just copies of whatever is being applied to the main scaled object
		
		Vector3 sizeIn = originalSize ? originalScale :touchedSize;
		
		if (intermediate != null) {
			intermediate.scale = Vector3.Lerp(sizeIn, targetScale, t);
		} else {
			nineslice.scale = Vector3.Lerp(sizeIn, targetScale, t);
			if (face != null) {
				face.localScale = nineslice.scale;
			}
		}
	}
	
	public void setAnchor (string anchorIn) {
		// Resetting to t = 0 first moves the transform back to originalPosition, which
		// scaleFromAnchor reads as its starting point.
		updateScale(0f);
		switch (anchorIn) {
			case "top":
				targetScale = new Vector3(1.5f, 0.5f, 1);
				targetPos = scaleFromAnchor(targetScale, new Vector3(0.5f, 0,1));
				anchor = "top";
				break;
			case "bottom":
				targetScale = new Vector3(1.5f, 0.5f, 1);
				targetPos = scaleFromAnchor(targetScale, new Vector3(0.5f, 1,1));
				anchor = "bottom";
				break;
			case "left":
				targetScale = new Vector3(0.5f, 1.5f, 1);
				targetPos = scaleFromAnchor(targetScale, new Vector3(0, 0.5f,1));
				anchor = "left";
				break;
			case "right":
				targetScale = new Vector3(0.5f, 1.5f, 1);
				targetPos = scaleFromAnchor(targetScale, new Vector3(1, 0.5f,1));
				anchor = "right";
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// For example, take a block with pivot (0,0), original scale 1, anchor (0.5,1) and dimensions
	/// (2,-2). Then perc = (1,-2) and offset = (-1,2). With scaleIn (1.5,0.5), the scaled offset is
	/// (-1.5,1), so the method returns (-0.5,-1).
	/// </summary>
	private Vector3 scaleFromAnchor (Vector3 scaleIn, Vector3 anchorIn) {
		// where scaleIn is a vector3 in range 0f-1f and anchorIn is a critical point on the block. i.e. 0, 0.5, 1
		// Full block size in local units. Y is negated so anchor fractions count downward from the
		// pivot.
		Vector3 dimensions = Vector3.Scale(nineslice.GetBounds().extents, size) * 2f;
		dimensions.y *= -1;
		
		Vector3 perc = Vector3.Scale(dimensions, anchorIn); 
		
		Vector3 offset = transform.localPosition - perc;
		Vector3 scaleRatio = new Vector3 (scaleIn.x / originalScale.x, scaleIn.y / originalScale.y, scaleIn.z / originalScale.z);
		// Scales the pivot's offset from the anchor point, keeping that point fixed.
		return Vector3.Scale(scaleRatio, offset) + perc;
	}
	
	/// <summary>
	/// For example, xIn = 3 gives size.x = 2.9, which is divided by the sprite's texel size to get
	/// sprite dimensions.
	/// </summary>
	public void resize (int xIn, int yIn, int player) {
		width = xIn;
		height = yIn;
		// Each extra cell adds 1 and the last adds blockSize, leaving a 0.1 gap.
		size.x = xIn - 1 + blockSize;
		size.y = yIn - 1 + blockSize;
		
		Vector3 texelSize = nineslice.GetCurrentSpriteDef().texelSize;
		
		nineslice.dimensions = new Vector3(size.x / texelSize.x, size.y / texelSize.y, 1); // Works for phone/browser
		
		transform.localPosition = new Vector3(size.x * centerAnchor.x, size.y * centerAnchor.y, 0);
		cachedPivotPos = transform.localPosition;
		
		buttonBase.dimensions = new Vector3(size.x / texelSize.x, size.y / texelSize.y, 1); // Works for phone/browser
		
		// The base gets the same dimensions and position as the body, but sits 0.1 further along
		// z.
		buttonBase.transform.localPosition = new Vector3(size.x * centerAnchor.x, size.y * centerAnchor.y, 0.1f);
		
		// A raised block is re-raised from the new cachedPivotPos in the given player's direction.
		if (buttonUp) {
			buttonUp = false;
			buttonPress(player, false);
		}
		
		resizeCollider(false);
		
		positionFace(player);
		
		// The smaller side keeps the face inside the block.
		faceScale = size.x < size.y ? size.x : size.y; // smaller of the two
		
		face.transform.localScale = new Vector3(faceScale, faceScale, 1);
	}
	
	public void buttonPress (int player, bool pressed) {
		// Player 0 moves the block down by 0.08 when raised, and every other player moves it up. A
		// pressed block returns to the pivot.
		int dir = player == 0 ? -1 : 1;
		float pressAmount = 0.08f;
		
		if (!pressed) {
			Vector3 moveTo = cachedPivotPos;
			moveTo.y += (pressAmount * dir);
			transform.localPosition = moveTo;
			buttonUp = true;
		} else {
			transform.localPosition = cachedPivotPos;
			buttonUp = false;
		}
	}
	// Collider Updates
	
	public void resizeCollider (bool falling) {
		// For example, width 2 and height 1 at rest give size (1.9, 0.99) and offset (0.95,
		// -0.495). Falling gives size (1.9, 1.5) and offset (0.95, -0.45).
		if (myCollider != null) {
			float w = width - 1 + blockSize;
			float h = height - 1 + blockSize;
			
			if (falling) {
				// Falling adds half a cell of height.
				myCollider.size = new Vector2(w, height + 0.5f);
				myCollider.offset = new Vector2(width/2f - 0.05f, -h / 2);
			} else {
				myCollider.size = new Vector2(width - 0.1f, height - 0.01f);
				// Negative y offset hangs the collider below the parent origin.
				myCollider.offset = new Vector2(width/2f-0.05f, ((height / 2f) * -0.99f));
			}
		}
	}
}
