/*
 * Shows either a safe or an unsafe wall sprite and swaps them whenever SwitchMode is set, with at
 * most one swap per frame. A Player-tagged object entering the trigger turns the wall by
 * changeoffset over 0.3 s, and leaving turns it back.
 */
using UnityEngine;

public class WallSwitcher : MonoBehaviour {
    //Bools
    //SwitchMode - Determines when the walls are swapped
    public bool SwitchMode;
    //Toggler - Determines the visibility of the walls
    public bool toggler;
    //IsOff - at the beginning, determines whether the switcher is active
    public bool IsOff;

    /// <summary>
    /// Degrees added to the start angle while a player is inside.
    /// </summary>
    [SerializeField] float changeoffset;

    SpriteRenderer unsafeSprite;
    SpriteRenderer safeSprite;
    Vector3 touchedAngle;

	// Use this for initialization
	void Start () {
        // The touched angle is fixed once from the start rotation, so the exit tween always
        // returns to that start angle.
        touchedAngle = new Vector3(0, 0, transform.eulerAngles.z + changeoffset);
        
        unsafeSprite = this.transform.Find("wallUnsafe").GetComponent<SpriteRenderer>();
        Color uCol = unsafeSprite.color;

        safeSprite = this.transform.Find("wall").GetComponent<SpriteRenderer>();
        Color sCol = safeSprite.color;

        // IsOff shows the safe sprite and sets toggler, so the first flip reveals the unsafe one.
        if (IsOff) {
            uCol.a = 0;
            unsafeSprite.color = uCol;
            toggler = true;
            transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z);
        } else {
            sCol.a = 0;
            safeSprite.color = sCol;
            toggler = false;
            transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z);
        }
    }

    // Update is called once per frame
    void Update () {
        if (SwitchMode) {
            FlipPanels(); 
            // The flag is consumed, so each request flips the panels once.
            SwitchMode = false;
        }
    }

    void FlipPanels(){
        Color uTemp = unsafeSprite.color;
        Color sTemp = safeSprite.color;

        if (toggler) {
            // A shown panel gets alpha 0.3 in cloud mode and 0.8 otherwise, and the other panel
            // becomes invisible.
            uTemp.a = ( GameData.IsCloud? 0.3f : 0.8f);
            sTemp.a = 0.0f;
            toggler = false;
        } else {
            uTemp.a = 0.0f;
            sTemp.a = ( GameData.IsCloud? 0.3f : 0.8f);
            toggler = true;
       }
        unsafeSprite.color = uTemp;
        safeSprite.color = sTemp;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.CompareTag("Player"))
        {
            // The running tween stops first, so enter and exit tweens never run at once.
            iTween.Stop(gameObject);
            iTween.ValueTo(gameObject, iTween.Hash("from", transform.eulerAngles.z,
                                "to", touchedAngle.z,
                               "time", 0.3f,
                "onupdatetarget", gameObject,
                 "onupdate", "AnimateWalls"));
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if(col.gameObject.CompareTag("Player"))
        {
            iTween.Stop(gameObject);
            iTween.ValueTo(gameObject, iTween.Hash("from", transform.eulerAngles.z,
                                "to", touchedAngle.z - changeoffset,
                               "time", 0.3f,
                "onupdatetarget", gameObject,
                 "onupdate", "AnimateWalls"));
        }
    }

    /// <summary>
    /// Called by iTween's onupdate with each tweened angle.
    /// </summary>
    void AnimateWalls(float val) {
        transform.eulerAngles = new Vector3(0, 0, val);
    }
}
