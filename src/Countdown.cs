/*
 * Drives a countdown overlay. It finds a child TextMesh and the scene's Board and VersusBar, then
 * offers public steps to set the text, start play, emit particles, play intro music and hide
 * itself. Board and VersusBar are found by object name, so both must exist in the scene when Init
 * runs.
 */
using UnityEngine;
using System.Collections;

public class Countdown : MonoBehaviour {

    private VersusBar versusBar;
    private Board board;
    private TextMesh text;
	
	// Use this for initialization

    void Awake()
    {
        Init();
    }

    void OnEnable()
    {
        // Init normally runs in Awake; this repeats it on enable only when no TextMesh was found.
        if (text == null)
        {
            Init();
        }
    }

    void Init()
    {
        text = transform.GetComponentInChildren<TextMesh>();
        board = GameObject.Find("Board").GetComponent<Board>();
        versusBar = GameObject.Find("VersusBar").GetComponent<VersusBar>();
    }

	void Update () {
	
	}

    public void setText(string textIn)
    {
        this.text.text = textIn;
    }

    public void gameStart()
    {
        if (GameData.StartTutorial)
        {
            board.InputDisabled = false;
        }
        else
        {
            board.startGame();
        }
    }

    public void disable()
    {
        // Hiding is deferred to the end of the frame by the SetInactive coroutine.
        StartCoroutine("SetInactive");
    }

    public void particleBurst()
    {
        GetComponent<ParticleSystem>().Emit(40);
    }

    public void playIntroMusic()
    {
        if (PlayerPrefs.GetInt("music") == 1)
        {
            if (versusBar.isBossMusic())
            {
                versusBar.startMusic();
            }
            else if (!GameData.StartTutorial)
            {
                GetComponent<AudioSource>().Play();
            }
        }
    }

    IEnumerator SetInactive()
    {
        yield return new WaitForEndOfFrame();
        gameObject.SetActive(false);
    }

}
