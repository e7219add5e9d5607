/*
 * Swaps a camera background, text, sprite or material colour to a night palette entry when the
 * nightMode preference is 1, and back to the captured original otherwise. Awake and OnEnable both
 * capture the original and apply the switch, so objects enabled after a toggle still match the
 * preference. PlayerPrefSwitch sends doSwitch by message when the setting changes.
 */
using UnityEngine;
using TMPro;

public class NightModeSettings : MonoBehaviour
{
	//Color switch between normal and night mode for camera, iTextMeshPro, iTK2DSprite 
	//
	//Instructions////
	//1: Select the targeted object type from the dropdown menu
	//2: Attach this script to a camera, iTextMeshPro object or iTK2DSprite
	//3: Set the colorChoice of the Night Mode Settings

	private enum NightModeObjectType{Camera, TextMeshPro, TK2DSprite, Shader, TextMesh, TK2DSlicedSprite};
	/// <summary>
	/// Chooses which component storeOriginal and doSwitch read and write, so a component of that
	/// type must be on this GameObject.
	/// </summary>
	[SerializeField]
	private NightModeObjectType type = NightModeObjectType.TK2DSprite;
	
	private Color originalCol;
	
	/// <summary>
	/// Member order matters because doSwitch casts the value to an int to index cols, so the four
	/// members line up with the four entries built in Awake.
	/// </summary>
	private enum nmColor{bgDarkGray, DarkGray, OffWhite, DarkGrayOnDarkGray};
	[SerializeField]
	private nmColor newColor;
	
	Color[] cols = new Color[4];
	
	private bool switched, stored;

	void Awake(){
		cols[0] = new Color(36f/255, 37f/255, 38f/255);
		cols[1] = new Color(51f/255f, 51f/255, 51f/255);
		cols[2] = new Color(244f/255f, 244f/255, 244f/255);
		cols[3] = new Color(10f /255f, 10f/255, 10f/255);		
		storeOriginal ();
		doSwitch ();
	}

	void OnEnable(){
		storeOriginal ();
		doSwitch ();
	}
	
	/// <summary>
	/// The stored flag captures the colour only on the first call. Without it, an OnEnable after
	/// night mode was applied would record the night colour as the original, and restoring would
	/// then change nothing.
	/// </summary>
	void storeOriginal(){
		if (!stored) {
			if (type == NightModeObjectType.Camera) {
				originalCol = this.gameObject.GetComponent<Camera> ().backgroundColor;
			} else if (type == NightModeObjectType.TextMeshPro) {
				originalCol = this.gameObject.GetComponent<TextMeshPro> ().color;
			} else if (type == NightModeObjectType.TK2DSprite) {
				originalCol = this.gameObject.GetComponent<tk2dSprite> ().color;
			} else if (type == NightModeObjectType.TK2DSlicedSprite) {
				originalCol = this.gameObject.GetComponent<tk2dSlicedSprite> ().color;
			} else if (type == NightModeObjectType.Shader) {
				originalCol = this.gameObject.GetComponent<MeshRenderer> ().material.GetColor ("_Color");
			}else if (type == NightModeObjectType.TextMesh){
				originalCol = this.gameObject.GetComponent<TextMesh>().color;
			}
			stored = true;
		}
	}
	
	void doSwitch(){
		if( PlayerPrefs.GetInt("nightMode") == 1 ){
			Color nightCol = cols[(int)newColor];
			// Keeps the original alpha so faded or transparent objects stay that way in night
			// mode.
			nightCol.a = originalCol.a;
			if (type == NightModeObjectType.Camera)
				this.gameObject.GetComponent<Camera> ().backgroundColor = nightCol;
			else if (type == NightModeObjectType.TextMeshPro)
				this.gameObject.GetComponent<TextMeshPro> ().color = nightCol;
			else if (type == NightModeObjectType.TK2DSprite)
				this.gameObject.GetComponent<tk2dSprite> ().color = nightCol;
			else if (type == NightModeObjectType.TK2DSlicedSprite)
				this.gameObject.GetComponent<tk2dSlicedSprite> ().color = nightCol;
			else if (type == NightModeObjectType.Shader)
				this.gameObject.GetComponent<MeshRenderer> ().material.SetColor ("_Color", nightCol );
			else if (type == NightModeObjectType.TextMesh)
				this.gameObject.GetComponent<TextMesh>().color = nightCol;
			// Marks that a night colour was applied, so a later call with night mode off restores
			// originalCol; objects that were never switched are left alone.
			switched = true;
		} else if (switched) {
			if (type == NightModeObjectType.Camera)
				this.gameObject.GetComponent<Camera> ().backgroundColor = originalCol;
			else if (type == NightModeObjectType.TextMeshPro)
				this.gameObject.GetComponent<TextMeshPro> ().color = originalCol;
			else if (type == NightModeObjectType.TK2DSprite)
				this.gameObject.GetComponent<tk2dSprite> ().color = originalCol;
			else if (type == NightModeObjectType.TK2DSlicedSprite)
				this.gameObject.GetComponent<tk2dSlicedSprite> ().color = originalCol;
			else if (type == NightModeObjectType.Shader)
				this.gameObject.GetComponent<MeshRenderer> ().material.SetColor ("_Color", originalCol);
			else if (type == NightModeObjectType.TextMesh)
				this.gameObject.GetComponent<TextMesh>().color = originalCol;
		} 
	}
}
