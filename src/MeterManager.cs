/*
 * Drives a twelve-bit meter shared by two players: Init must run first, loading both players'
 * background colors and gathering bits 0–5 from p1_meter in reverse name order and bits 6–11 from
 * p0_meter. updateY colors the bits below yIn with player 1's color and the rest with player 0's,
 * then sets each side's panic animation. Truncate shrinks away the outermost remaining bit at each
 * end.
 */
using UnityEngine;

public class MeterManager : MonoBehaviour {

	Board board;
	GameObject[] meterBit;
	Animator[] exclamation;
	Color p0Col = new Color(0.3F,0.3F,0.3F);
	Color p1Col = new Color(0.6F,0.6F,0.6F);
	
	int truncated;
		
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void Init(){
		board = GameObject.Find("Board").GetComponent<Board>();
		p0Col = board.spriteDictionary.characterBGcol[board.players[0].characterSet];
		p1Col = board.spriteDictionary.characterBGcol[board.players[1].characterSet];
		
		Debug.Log(p0Col);
		
		meterBit = new GameObject[12];
		//get child meter_bits

		for(int i = 0; i < 6; i++)
		{
			meterBit[i] =transform.Find("p1_meter/meter_"+(5-i)).gameObject;
			meterBit[i + 6] =transform.Find("p0_meter/meter_"+i).gameObject;
		}
		
		exclamation = new Animator[2];
		for(int i = 0; i < 2; i++)
		{
			exclamation[i] = transform.Find("p"+i+"_meter" +"/exclamation").gameObject.GetComponent<Animator>();
		}
	}
	
	public int getMeterbitLength()
	{
		return meterBit.Length;
	}
	
	void Truncate()
	{
		iTween.MoveBy(meterBit[0 + truncated],new Vector3(0,0.7F,0), 1.5F);
		iTween.ScaleTo(meterBit[0 + truncated],new Vector3(0,0,0), 2.0F);
		
		iTween.MoveBy(meterBit[meterBit.Length - 1 - truncated],new Vector3(0,0.7F,0), 1.5F);
		iTween.ScaleTo(meterBit[meterBit.Length - 1 - truncated],new Vector3(0,0,0), 2.0F);
		
		
		// The first call removes bits 0 and 11, the next bits 1 and 10, and so on.
		truncated ++;
	}
	
	void updateY(int yIn)
	{
		for(int i = 0; i < meterBit.Length; i ++)
		{
			if(i < yIn)
			{
				meterBit[i].SendMessage("setTargetColor",p1Col);
			}
			else
			{
				meterBit[i].SendMessage("setTargetColor",p0Col);
			}
		}
		
		
		// Each side's warning threshold moves inward with every truncation.
		if(yIn <= 2 + truncated )
			exclamation[0].SetBool("panic",true);
		else
			exclamation[0].SetBool("panic",false);
		
		// exclamation[1] belongs to p1_meter; e.g. yIn 9 with truncated 1 gives 9 >= 9, so its
		// panic turns on.
		if(yIn >= 10 - truncated)
			exclamation[1].SetBool("panic",true);
		else
			exclamation[1].SetBool("panic",false);
	}
}
