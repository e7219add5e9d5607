/*
 * Runs the play-mode selection screen. Start hides the sliders, labels, back button, board-mode
 * switch and character select, then reopens one- or two-player selection when GameData already
 * holds a board mode, choosing by CPUplayer. switchMode writes the choice into GameData and slides
 * the matching character and difficulty sliders in or out; none clears the choice and returns to
 * the default screen. Escape during selection leaves for the title scene.
 */
using UnityEngine;

public class ModeManager : MonoBehaviour
{
	
	public BoardModeSwitch bmSwitch;
	public GameObject DifficultySlider;
	public GameObject[] CharacterSlider = new GameObject[2];
	public Animator[] CharacterSliderLabel = new Animator[2];
	public GameObject CharSelectManager;
	public ModeSelect currentMode;
	public GameObject DefaultScreen;

	public GameObject[] BackButton = new GameObject[2];
	
	private float charSliderY = 1.26f;
	
	private void Start()
	{
		this.DifficultySlider.SetActive( false );
		this.CharacterSlider[0].SetActive( false );
		this.CharacterSlider[1].SetActive( false );
		CharacterSliderLabel[0].gameObject.SetActive( false );
		CharacterSliderLabel[1].gameObject.SetActive( false );
		BackButton[0].SetActive( false );
		bmSwitch.gameObject.SetActive( false );
		CharSelectManager.SetActive(false);
		
		if( GameData.boardMode != string.Empty )
		{
			if( GameData.CPUplayer )
			{
				switchMode( ModeSelect.onePlayer );
			}
			else
			{
				switchMode( ModeSelect.twoPlayer );
			}
		}
	}
	
	private void Update()
	{
		if( currentMode == ModeSelect.onePlayer || currentMode == ModeSelect.twoPlayer )
		{
			if( Input.GetKeyDown(KeyCode.Escape) )
			{
				Back();
			}
		}
	}
	
	private void switchMode( ModeSelect modeIn )
	{
		
		if( modeIn == ModeSelect.none )
		{
			GameData.boardMode = string.Empty;
			GameData.CPUplayer = false;
			
			// Only the sliders the current mode showed are retracted; character slider 1 is shown
			// in both modes, so it is always retracted.
			if( currentMode == ModeSelect.twoPlayer )
			{
				SetCharSelectActive( this.CharacterSlider[0], false, 0 );
			}

			if( currentMode == ModeSelect.onePlayer )
			{
				SetCharSelectActive( this.DifficultySlider, false, -1 );
			}
			
			SetCharSelectActive( this.CharacterSlider[1], false, 1 );
			
			CharSelectManager.SetActive(false);
			DefaultScreen.SetActive(true);
			BackButton[0].SetActive( false );
			bmSwitch.gameObject.SetActive( false );
		}
		else if( modeIn == ModeSelect.twoPlayer )
		{
			bmSwitch.gameObject.SetActive( true );
			// Both player modes copy the switch's board mode and set the game to Versus; they
			// differ in CPUplayer, in showing character slider 0 or the difficulty slider, and in
			// the back button, which only two-player shows.
			GameData.boardMode = bmSwitch.mode;
			GameData.CPUplayer = false;
			GameData.gameMode = GameMode.Versus;
			
			CharSelectManager.SetActive( true );
			DefaultScreen.SetActive( false );
			SetCharSelectActive( this.CharacterSlider[0], true, 0 );
			SetCharSelectActive( this.CharacterSlider[1], true, 1 );
			
			BackButton[0].SetActive( true );
		}
		else if( modeIn == ModeSelect.onePlayer )
		{
			bmSwitch.gameObject.SetActive( true );
			GameData.boardMode = bmSwitch.mode;
			GameData.CPUplayer = true;
			GameData.gameMode = GameMode.Versus;
			
			CharSelectManager.SetActive( true );
			DefaultScreen.SetActive( false );
			SetCharSelectActive( this.CharacterSlider[1], true, 1 );
			SetCharSelectActive( this.DifficultySlider, true, -1 );
			BackButton[0].SetActive( false );
		}
		
		currentMode = modeIn;
	}

	/// <summary>
	/// The index picks the label and direction: 1 slides to y −1.26, while 0 or −1 slide to +1.26;
	/// −1 marks the difficulty slider, which has no label. Hiding sends ReturnToOrigin while the
	/// slider is still active, then deactivates it.
	/// </summary>
	private void SetCharSelectActive( GameObject slider, bool active, int index = -1 )
	{
		if( active )
		{
			if( index != -1 )
			{
				CharacterSliderLabel[index].gameObject.SetActive( true );
			}
			slider.SetActive( true );
			float y = index == 1 ? -charSliderY : charSliderY;
			slider.SendMessage( "SetTarget", new Vector3(0, y, 0) );
		}
		else
		{
			if( index != -1 )
			{
				CharacterSliderLabel[index].gameObject.SetActive( false );
			}
			slider.SendMessage( "ReturnToOrigin", false );
			slider.SetActive( false );
		}
	}

	private void SwitchBoardMode( string boardmodeIn )
	{
		GameData.boardMode = boardmodeIn;
	}
	
	/// <summary>
	/// Clears the CPU flag before loading the title scene.
	/// </summary>
	private void Back()
	{
		GameData.CPUplayer = false;
		Application.LoadLevel("title");
	}
}
