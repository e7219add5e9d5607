/*
 * Stores a difficulty value passed to setDifficulty in the static GameData.CPUdifficulty, and logs
 * the stored value.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DifficultySlider : MonoBehaviour, IPointerDownHandler {

    public Slider slider;
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void setDifficulty(float d)
    {

        // The field is static, so the value outlives this component and any scene change.
        GameData.CPUdifficulty = d;
        Debug.Log(GameData.CPUdifficulty);
        

    }

    /// <summary>
    /// Required by IPointerDownHandler, the interface this class implements.
    /// </summary>
    public void OnPointerDown(PointerEventData data)
    {
       
    }
    public void OnPointerUp(PointerEventData data)
    {
        
    }

    void OnMouseUp()
    {
     
    }
}
