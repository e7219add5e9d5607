/*
 * Keeps a single GameManager alive across scene loads, writes default settings to PlayerPrefs and
 * ZPlayerPrefs, and sends a player who has not finished the tutorial to scene 1. Awake enforces
 * the singleton: the first instance becomes manager and survives scene loads, while later copies
 * destroy their own GameObjects. A static flag lets the prefs setup run only once per process, so
 * Start can rely on the tutorial keys existing. After each scene load, the surviving manager looks
 * up the scene's SpriteDictionary again.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{

	//These attributes allow us to manipulate this inside the inspector
	public ArcadeMode arcade;
    public StripeCover stripeCover;
    public SpriteDictionary spriteDictionary;

	/// <summary>
	/// The first GameManager to run Awake claims this reference, and any later instance is
	/// destroyed.
	/// </summary>
	public static GameManager manager = null;

    DeviceOrientation currentOrientation;
    /// <summary>
    /// This flag is static, so it outlives the instance that set it, and a duplicate created by
    /// reloading a scene skips prefs setup.
    /// </summary>
    static bool initializedPrefs;

	void Awake()
	{
        if (manager == null)
        {
            DontDestroyOnLoad(gameObject);
            manager = this;
            // Unity does not raise this callback for the first scene, so it is called by hand to
            // give that scene the same sprite lookup and frame rate as later loads.
            OnLevelWasLoaded(Application.loadedLevel);
        }
        else if (manager != this)
        {
            // Unity defers the destroy to the end of the frame, so the duplicate still runs the
            // rest of Awake, but initializedPrefs is already true and the prefs setup is skipped.
            Destroy(gameObject);
        }


        // Starting from Portrait, OrientationChanged returns true only for one of the other three
        // orientations it handles.
        currentOrientation = DeviceOrientation.Portrait;
        OrientationChanged();

        // Auto-rotation is limited to the two portrait orientations.
        Screen.autorotateToPortrait = true;
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortraitUpsideDown = true;

        if (!initializedPrefs)
        {
            InitPlayerPrefs();
        }
	}
	
	void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            
        }
    }

    void OnApplicationFocus(bool isFocused)
    {
        if (isFocused)
        {
            
        }
    }

    void InitPlayerPrefs()
    {
        // ZPlayerPrefs gets its two strings before any of its keys are read or written below.
        ZPlayerPrefs.Initialize("PLACEHOLDER_PREFS_PASSWORD", "PLACEHOLDER_PREFS_SALT");

        if (!ZPlayerPrefs.HasKey("GamePurchased"))
        {
            ZPlayerPrefs.SetInt("GamePurchased", 0);
        }

        // Setting GamePurchased to 1 here replaces any stored value, including the 0 default just
        // written.
        if (GameData.bypassDRM)
        {
            ZPlayerPrefs.SetInt("GamePurchased", 1);
        }

        Debug.Log("GamePurchased pref is " + ZPlayerPrefs.GetInt("GamePurchased"));

        if (!PlayerPrefs.HasKey("useBGs"))
        {
            PlayerPrefs.SetInt("useBGs", 0); //zero is false, one is true
        }
        if (!PlayerPrefs.HasKey("music"))
        {
            PlayerPrefs.SetInt("music", 1);
        }
        if (!PlayerPrefs.HasKey("batterySavingMode"))
        {
            PlayerPrefs.SetInt("batterySavingMode", 0);
        }
        if (!PlayerPrefs.HasKey("nightMode"))
        {
            PlayerPrefs.SetInt("nightMode", 0);
        }
        if (!PlayerPrefs.HasKey("2AxisDrag"))
        {
            PlayerPrefs.SetInt("2AxisDrag", 1);
        }
        if (!PlayerPrefs.HasKey("strictAxisLocking"))
        {
            PlayerPrefs.SetInt("strictAxisLocking", 0);
        }
        // Unlike the neighbouring keys, columnsHP, overtimeTruncate and randomizeBlocks are
        // overwritten on every launch.
        PlayerPrefs.SetInt("columnsHP", 0);
        if (!PlayerPrefs.HasKey("autoBalancing"))
        {
            PlayerPrefs.SetInt("autoBalancing", 1);
        }
        PlayerPrefs.SetInt("overtimeTruncate", 1);
        PlayerPrefs.SetInt("randomizeBlocks", 1);

        if (!PlayerPrefs.HasKey("survivalOffsetRows"))
        {
            PlayerPrefs.SetInt("survivalOffsetRows", 0);
        }
        if (!PlayerPrefs.HasKey("video sharing"))
        {
            PlayerPrefs.SetInt("video sharing", 0);
        }
        if (!PlayerPrefs.HasKey("replaykit permission")) {
        PlayerPrefs.SetInt("replaykit permission", 0);
        }

        if (!PlayerPrefs.HasKey("num matches"))
        {
            PlayerPrefs.SetInt("num matches", 0);
        }

        if (!PlayerPrefs.HasKey("highest cpu level versus"))
        {
            PlayerPrefs.SetInt("highest cpu level versus", 0);
        }

        if (!PlayerPrefs.HasKey("highest level survival"))
        {
            PlayerPrefs.SetInt("highest level survival", 0);
        }

        if (!PlayerPrefs.HasKey("lock survival colors"))
        {
            PlayerPrefs.SetInt("lock survival colors", 0);
        }

        if (!PlayerPrefs.HasKey("survival color"))
        {
            PlayerPrefs.SetString("survival color", "basic");
        }

        if (!PlayerPrefs.HasKey("our characters"))
        {
            PlayerPrefs.SetString("our characters", "basic,icecream,ice,fire");
        }
        string ourCharacters = PlayerPrefs.GetString("our characters", "basic,icecream,ice,fire");
        // The default string splits into four entries: basic, icecream, ice and fire. An empty
        // stored string would give one empty entry.
        string[] values = ourCharacters.Split(','); //this splits on commas
        GameData.ourCharacters = values;
        //we calculate the screen diagonal in inches to decide if the device is 'mobile' and store it in playerprefs.
         if (!PlayerPrefs.HasKey("mobileMode"))
        {
            int mobileMode = 0;

            // For example, 1080x1920 pixels at 440 dpi gives 2.45 by 4.36 inches and a diagonal of
            // about 5.0, so mobileMode is 1. Because the key is stored, the screen is only
            // measured once.
            float horz = Screen.width / Screen.dpi;
            float vert = Screen.height / Screen.dpi;
            float diagonalInches = Mathf.Sqrt(Mathf.Pow(horz, 2) + Mathf.Pow(vert, 2));
            
            if (diagonalInches <= 6.5f)
            {
            	mobileMode = 1;
            }
            PlayerPrefs.SetInt("mobileMode", mobileMode);
        }

        if (!PlayerPrefs.HasKey("playedTutorial"))
        {
            PlayerPrefs.SetInt("playedTutorial", 0);
        }
        if (!PlayerPrefs.HasKey("playedColumnsTutorial"))
        {
            PlayerPrefs.SetInt("playedColumnsTutorial", 0);
        }
        if (!PlayerPrefs.HasKey("AdSupport"))
        {
            PlayerPrefs.SetInt("AdSupport", 0);
        }

        if (!ZPlayerPrefs.HasKey("PlaysLeft"))
        {
            ZPlayerPrefs.SetInt("PlaysLeft", 10);
        }

        // AdSupport is recomputed on every launch, so the purchase flag decides it and the default
        // written above does not.
        if (ZPlayerPrefs.GetInt("GamePurchased") == 1)
        {
            PlayerPrefs.SetInt("AdSupport", 0);
        }
        else
        {
            PlayerPrefs.SetInt("AdSupport", 1);
        }
        
        Debug.Log("PREFS UPDATED");

        initializedPrefs = true;
    }

    void Start()
    {
        if (PlayerPrefs.GetInt("playedTutorial", 0) == 0)
        {
            // On a first run, the camera moves to z 35, GameData is flagged, and the scene at
            // build index 1 is loaded.
            Camera.main.transform.position = new Vector3(0, 0, 35);
            GameData.StartTutorial = true;
            Application.LoadLevel(1);
        }

        // This check is separate from the one above, so a first run sets both tutorial flags.
        if (PlayerPrefs.GetInt("playedColumnsTutorial", 0) == 0)
        {
            GameData.StartColumnsTutorial = true;
        }
    }

    void OnEnable()
    {

    }

    void Update()
    {

    }

    bool OrientationChanged()
    {
        DeviceOrientation newOrientation = Input.deviceOrientation;
        // FaceUp, FaceDown and Unknown fail the inner test, so currentOrientation stays the same
        // and the method returns false.
        if (newOrientation != currentOrientation)
        {
            if (newOrientation == DeviceOrientation.Portrait ||
                newOrientation == DeviceOrientation.PortraitUpsideDown ||
                newOrientation == DeviceOrientation.LandscapeLeft ||
                newOrientation == DeviceOrientation.LandscapeRight)
            {
                currentOrientation = newOrientation;
                return true;
            }
        }

        return false;
    }

	void OnLevelWasLoaded(int level)
	{
        // Only the singleton updates its fields, so a duplicate waiting to be destroyed changes
        // nothing.
        if (manager == this)
        {
            if (GameObject.Find("SpriteDictionary") != null)
            {
                spriteDictionary = GameObject.Find("SpriteDictionary").GetComponent<SpriteDictionary>();
            }
            else
            {
                // If the new scene has no object named SpriteDictionary, the reference is cleared
                // so it does not point to a sprite dictionary from an earlier scene.
                spriteDictionary = null;
            }

            // The 60 fps target is set again on every scene load.
            Application.targetFrameRate = 60;
        }
    }
}
