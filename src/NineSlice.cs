/*
 * Builds a resizable block from nine sprite pieces, plus a face and a stun counter. Start looks up
 * the child pieces by path and calls resize. resize moves the right column and bottom row out to
 * the block's extent, stretches the middle pieces to fill the gaps, centres and scales the face,
 * and then fits the collider. Extents run right along +x and down along −y from the pivot, which
 * is why the vertical offsets are negated.
 */
using UnityEngine;

public class NineSlice : MonoBehaviour {
	public SpriteDictionary spriteDictionary;
	private BoxCollider2D myCollider;
	private GameObject tl;
	private GameObject tc;
	private GameObject tr;
	private GameObject ml;
	private GameObject mc;
	private GameObject mr;
	private GameObject bl;
	private GameObject bc;
	private GameObject br;
	private GameObject face;
	private GameObject faceSprite;
	private GameObject stunCount;
	private GameObject highlight;
	
	//lower block size to make some blocks overlap the shadow
	private float blockSize = 0.9f;
	
	//used to set block size for each instance of block
	public int width = 1;
	public int height = 1;
	
	//default sprite
	public string spritePrefix = "yellow";
	public string characterSet = string.Empty;
	public int character = -1;
	
	void Start () {
		spriteDictionary = GameObject.Find("SpriteDictionary").GetComponent<SpriteDictionary>();
		
		tl = transform.Find("Pivot/nineslice/tl").gameObject;
		tc = transform.Find("Pivot/nineslice/tc").gameObject;
		tr = transform.Find("Pivot/nineslice/tr").gameObject;
		
		ml = transform.Find("Pivot/nineslice/ml").gameObject;
		mc = transform.Find("Pivot/nineslice/mc").gameObject;
		mr = transform.Find("Pivot/nineslice/mr").gameObject;
		
		bl = transform.Find("Pivot/nineslice/bl").gameObject;
		bc = transform.Find("Pivot/nineslice/bc").gameObject;
		br = transform.Find("Pivot/nineslice/br").gameObject;
		
		face = transform.Find("Pivot/nineslice/face").gameObject;
		stunCount = transform.Find("StunCount").gameObject;
        highlight = face.transform.Find("highlight").gameObject;
		highlight.GetComponent<Animator>().enabled = false;
		highlight.SetActive(false);
		faceSprite = face.transform.Find("faceSprite").gameObject;
		
		myCollider = GetComponent<BoxCollider2D>();
		
		// Uses player 1's orientation until a later resize passes the real player.
		resize(width,height,1);
	}
	
	private void refreshSprites(){
	}
	
	public void positionFace(int player) {
		// The face is centred at half the extent, below the pivot. For a 2×1 block, w = 1.9 and h
		// = 0.9, so the face sits at (0.95, −0.45).
		float w = (width-1) + blockSize;
        float h = (height-1) + blockSize;
        // Player 0 sees the face turned 180°, player 1 sees it upright, and any other value keeps
        // the current rotation.
        if (player == 0){
        	face.transform.localEulerAngles = new Vector3(0,0,180);
			stunCount.transform.localEulerAngles = new Vector3(0,0,180);
        }else if(player==1){
        	face.transform.localEulerAngles = new Vector3(0,0,0);
        	stunCount.transform.localEulerAngles = new Vector3(0,0,0);
        }

        face.transform.localPosition = new Vector3(w/2f, (h*0.5f)*-1, face.transform.localPosition.z);
        stunCount.transform.localPosition = new Vector3(w/2f, (h*0.5f)*-1, stunCount.transform.localPosition.z);
    }

	void Update () {
	
	}

	public void Ouch(){
		faceSprite.GetComponent<Animator>().SetTrigger("Ouch");
	}
	
	private void Highlight(bool on){
	
		if (on){
	        highlight.SetActive(true);
	        iTween.ScaleTo(highlight.gameObject,new Vector3(1,1,1),0.1f);
		}else{
			// iTween calls deactivateHighlight by name on this GameObject once the shrink ends, so
			// renaming that method stops the highlight from being hidden.
			iTween.ScaleTo(highlight.gameObject,iTween.Hash("scale",new Vector3(0.7f,0.7f,1),"time",0.1f,
							"oncomplete","deactivateHighlight","oncompletetarget",this.gameObject));
		}
		
	}
	
	private void deactivateHighlight(){
		highlight.SetActive(false);
	}

	public void SetDarken(float darken){
		//darken is between 0 and 1, where 0 is completely black and 1 is the original color.
		Color newC = new Color(darken,darken,darken);
		tl.GetComponent<SpriteRenderer>().color = newC;
		tc.GetComponent<SpriteRenderer>().color = newC;
		tr.GetComponent<SpriteRenderer>().color = newC;

		ml.GetComponent<SpriteRenderer>().color = newC;
		mc.GetComponent<SpriteRenderer>().color = newC;
		mr.GetComponent<SpriteRenderer>().color = newC;

		bl.GetComponent<SpriteRenderer>().color = newC;
		bc.GetComponent<SpriteRenderer>().color = newC;
		br.GetComponent<SpriteRenderer>().color = newC;
		
		faceSprite.GetComponent<SpriteRenderer>().color = newC;

	}

	public void resize(int w, int h, int player) {
		width = w;
		height = h;
		// With blockSize 0.9, a block w units wide spans w − 0.1: w = 1 gives 0.9 and w = 3 gives
		// 2.9.
		float x = (w-1) + blockSize;
		float y = (h-1) + blockSize;
		tr.transform.localPosition = new Vector3(x,0,0);
		mr.transform.localPosition = new Vector3(x,mr.transform.localPosition.y, 0);
		br.transform.localPosition = new Vector3(x,y*-1,0);
		bl.transform.localPosition = new Vector3(0,y*-1,0);
		bc.transform.localPosition = new Vector3(bc.transform.localPosition.x,y*-1,0);
		
		// Edge pieces are 0.3334 units, so middles scale to fill the gap.
		float sizedW = ((x-(2*0.3334f))/0.3334f)+0.01f;
		float sizedH = ((y-(2*0.3334f))/0.3334f)+0.01f;

		// For w = 2, x = 1.9 and sizedW = (1.9 − 0.6668) / 0.3334 + 0.01 ≈ 3.71, so the top and
		// bottom centre pieces stretch to about 3.71 times their native width.
		tc.transform.localScale = new Vector3(sizedW,1,1);
		bc.transform.localScale = new Vector3(sizedW,1,1);
		
		ml.transform.localScale = new Vector3(1,sizedH,1);
		mr.transform.localScale = new Vector3(1,sizedH,1);
		mc.transform.localScale = new Vector3(sizedW,sizedH,1);
		
		positionFace(player);
		
		// Scaling by the shorter extent keeps the face inside narrow or short blocks; a 3×1 block
		// gives 0.9.
		float smallest = (x<y)?x:y;
		
		face.transform.localScale = new Vector3(smallest,smallest,1);
		stunCount.transform.localScale = new Vector3(smallest,smallest,1);
		
		resizeCollider(false);
	}
	
	/// <summary>
	/// For height 1, the falling collider is 1.5 tall with offset y −0.45, so it reaches past the
	/// block on both sides. The resting collider is 0.99 tall with offset y −0.495.
	/// </summary>
	public void resizeCollider(bool falling){
		float x = (width-1) + blockSize;
		float y = (height-1) + blockSize;
        if (falling) {
            myCollider.size = new Vector2(x,height+0.5f);
            myCollider.offset = new Vector2(width/2.0f-0.05f, -y / 2f );
        }else{
			myCollider.size = new Vector2(width-0.1f,height-0.01f);
			myCollider.offset = new Vector2(width / 2.0f - 0.05f, height / 2f * -0.99f);
		}
	}
}
