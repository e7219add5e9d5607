/*
 * Drives a menu button that opens or closes a linked panel. It sets the button's sprite by the
 * object's name, counts how often each button was opened, and fills score or achievement content
 * when those features are on. With sound effects off, it also enables audio listeners only while
 * the panel is closed. OnEnable resets the sprite from the name and fetches the achievement
 * manager if one exists.
 */
using UnityEngine;

public class OpeningButton : MonoBehaviour {

    /// <summary>
    /// The panel this button toggles.
    /// </summary>
    [SerializeField] private GameObject opening;
    UnityEngine.UI.Image img;
    private AchievementManager achievementManager;

    void Awake() {
        // The Image child is cached once and reused in OpenButton.
        img = transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>();
    }

    void OnEnable () {
        // Toggles the sprite on an Enable event if the name was changed through BuildButtonFromScorePack ('score_achievement' conversion)
        switch(name) {
            case "story":
                transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().sprite = GameObject.Find("AchievSpriteSheet").GetComponent<TK2DSpritesheet>().SpriteIndexToNamedUI("StoryText_BW");
                break;
            case "score":
                transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().sprite = GameObject.Find("AchievSpriteSheet").GetComponent<TK2DSpritesheet>().SpriteIndexToNamedUI("ScoreText_BW");
                break;
            case "achievement":
                transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().sprite = GameObject.Find("AchievSpriteSheet").GetComponent<TK2DSpritesheet>().SpriteIndexToNamedUI("AchievText_BW");
                break;
            default:
                break;
        }

        //This breaks  when the program is first loaded up, so check if anything is found first.
        GameObject managerObject = GameObject.Find("AchievementManager");
        // achievementManager stays null when no object is found, and OpenButton passes it on to
        // updateButtonView unchanged.
        if (managerObject != null)
        {
            achievementManager = managerObject.GetComponent<AchievementManager>();
        }
    }

    public void TestPress() {
        Debug.Log(gameObject.name);
    }

    public void OpenButton() {
        // The count is kept under opened_ plus this object's name in the user's totaldata counter.
        AchievementManager.user.counter["totaldata"].values["opened_"+gameObject.name]++;

        // When the panel is the achievement viewer, its three tab images reset to their _BW
        // sprites before the panel toggles.
        if (opening.name == "AchievementViewer(Clone)") {
            opening.transform.FindChild("buttonContainer/buttonStory/Image")   .GetComponent<UnityEngine.UI.Image>().sprite = GameObject.Find("AchievSpriteSheet").GetComponent<TK2DSpritesheet>().SpriteIndexToNamedUI("StoryText_BW");
            opening.transform.FindChild("buttonContainer/buttonScore/Image")   .GetComponent<UnityEngine.UI.Image>().sprite = GameObject.Find("AchievSpriteSheet").GetComponent<TK2DSpritesheet>().SpriteIndexToNamedUI("ScoreText_BW");
            opening.transform.FindChild("buttonContainer/buttonAchievement/Image").GetComponent<UnityEngine.UI.Image>().sprite = GameObject.Find("AchievSpriteSheet").GetComponent<TK2DSpritesheet>().SpriteIndexToNamedUI("AchievText_BW");
        }


        // The panel toggles, so the same button both opens and closes it.
        opening.SetActive(!opening.activeSelf);
        switch(gameObject.name) {
            case "story":
                img.sprite = GameObject.Find("AchievSpriteSheet").GetComponent<TK2DSpritesheet>().SpriteIndexToNamedUI("StoryText_On");
                break;
            case "score":
                // With scores on, every child of ScoreContainer builds its button straight away.
                img.sprite = GameObject.Find("AchievSpriteSheet").GetComponent<TK2DSpritesheet>().SpriteIndexToNamedUI("ScoreText_On");
                
                //check the properties
                if(!GameData.isScoreOn) {
                    //Do nothing, do not run through the scorepacks
                } else {
                    //Run through the score packs
                    foreach (Transform child in opening.transform.Find("ScoreContainer"))
                    {
                        //Instantly build the button
                        child.gameObject.GetComponent<ScorePackButton>().BuildButtonFromScorePack();
                    }
                }
                break;
            case "achievement":
                // With achievements off, the button keeps its _BW sprite and the list is not
                // refreshed.
                if(!GameData.isAchievOn) {
                    //Do nothing, do not generate achievements to ui
                    img.sprite = GameObject.Find("AchievSpriteSheet").GetComponent<TK2DSpritesheet>().SpriteIndexToNamedUI("AchievText_BW");
                } else {
                    //Run through the achievements
                    foreach (Transform child in opening.transform.Find("AchiContainer"))
                    {
                        // Only children tagged achievement are refreshed.
                        if (child.gameObject.CompareTag("achievement"))
                        { 
                            child.GetComponent<AchievementButton>().updateButtonView(achievementManager);
                        }
                    }
                    img.sprite = GameObject.Find("AchievSpriteSheet").GetComponent<TK2DSpritesheet>().SpriteIndexToNamedUI("AchievText_On");
                }
                
                break;
            default:
                break;
        }

        // With sound effects off, every AudioListener is kept across scene loads and enabled only
        // while the panel is closed.
        AudioListener[] fxArray = Object.FindObjectsOfType(typeof(AudioListener)) as AudioListener[];

        if (!GameData.SfxOn)
        {
            foreach (AudioListener listener in fxArray)
            {
                DontDestroyOnLoad(listener.gameObject);

                listener.GetComponent<AudioListener>().enabled = !opening.activeSelf;
            }
        }

    }

    /// <summary>
    /// Toggles the panel and, with sound effects off, turns every AudioListener back on whatever
    /// the panel's new state.
    /// </summary>
    public void CloseFormButton() {
        opening.SetActive(!opening.activeSelf);

        AudioListener[] fxArray = Object.FindObjectsOfType(typeof(AudioListener)) as AudioListener[];

        if (!GameData.SfxOn)
        {
            foreach (AudioListener listener in fxArray)
            {
                DontDestroyOnLoad(listener.gameObject);

                listener.GetComponent<AudioListener>().enabled = true;
            }
        }
    }
}
