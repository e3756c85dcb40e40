/*
 * Collects the on-screen touch controls behind one static input API for gameplay code. Awake finds
 * each button and the move joystick by object name, and Start lays them out for the joystick side
 * stored in PlayerPrefs. Swipes by a single tracked finger add up in rotationCumul, which
 * GetRotateAxisX and GetRotateAxisY hand out and flag for clearing at the next
 * RefreshRotationReset, so each read returns the movement gathered since the previous read. Button
 * getters forward to the per-button components, and the Set…Enable methods show or hide their
 * objects. Static getters reach the controls through Instance, which Awake sets.
 */
using UnityEngine;
using System;

public class GameInput : MonoBehaviour {
	public static bool ENABLE_AUTOSHOOT = false;

	/// <summary>
	/// Pairs a weapon name with a texture for the reload button. Serializable so the weaponIcons
	/// array can be filled in the Inspector, and OnPlayerWeaponChange matches weaponName against
	/// the weapon reported to it.
	/// </summary>
	[Serializable]
	public class UIWeaponIcon {
		public string weaponName;
		public Texture texture;
	}

	//VARS
	public UIWeaponIcon[] weaponIcons;

	private AimButton AimButton;
	private EasyButton AimEasyButton;
	/// <summary>
	/// Screen rectangles of the aim, jump and activate buttons, cached once in Start.
	/// </summary>
	private Rect AimButtonRect;
	private JumpButton JumpButton;
	private EasyButton JumpEasyButton;
	private Rect JumpButtonRect;
	private ActivateButton ActivateButton;
	private EasyButton ActivateEasyButton;
	private Rect ActivateButtonRect;
	private ChangeButton ChangeButton;
	private EasyButton ChangeEasyButton;
	private ChangeLeftButton ChangeLeftButton;
	private EasyButton ChangeLeftEasyButton;
	/// <summary>
	/// Shown and hidden together with the ChangeLeft button.
	/// </summary>
	private EasyButton WeapBackgroundTextureButton;
	private ReloadButton ReloadButton;
	private EasyButton ReloadEasyButton;
	private MoveJoystick MoveJoystick;
	private EasyJoystick MoveEasyJoystick;
	private Rect MoveJoystickRect;
	private CrouchButton CrouchButton;
	private EasyButton CrouchEasyButton;
	private StandupButton StandupButton;
	private EasyButton StandupEasyButton;

	public bool weaponHasReload = false;

	/// <summary>
	/// Set when a rotation axis is read; RefreshRotationReset then zeros that axis of
	/// rotationCumul.
	/// </summary>
	private bool rotationResetX = false;
	private bool rotationResetY = false;
	/// <summary>
	/// Swipe movement, scaled by rotateSensitivity and screenFactor, summed for each axis since it
	/// was last consumed.
	/// </summary>
	private Vector2 rotationCumul = new Vector2(0,0);
	public float rotateSensitivity = GlobalManager.DEFAULT_SENSITIVITY_FACTOR;
	/// <summary>
	/// Multiplier from the device's physical screen size; stays 1 on platforms that
	/// CalculateScreenFactor skips.
	/// </summary>
	private float screenFactor = 1.0f;

	/// <summary>
	/// While false, the swipe handlers ignore input; changed through SetCanSwipe.
	/// </summary>
	private bool canSwipe = true;

	/// <summary>
	/// Set in Awake, and the static API reads and writes through it, so a later GameInput replaces
	/// an earlier one.
	/// </summary>
	public static GameInput Instance;

	/// <summary>
	/// Layout side last applied, compared against the JoystickLeft preference to skip relayouts
	/// that would change nothing.
	/// </summary>
	private bool m_joystickLeft = true;

	/// <summary>
	/// run is true while the joystick is pushed forward past 0.5 outside SURVIVE missions; runTimer
	/// counts seconds of continuous running and goes back to 0 otherwise.
	/// </summary>
	private bool run = false;
	private float runTimer = 0f;

	private bool mogaConnected = false;
	private bool m_invertYAxis = false;

	/// <summary>
	/// Finger index of the swipe driving rotation; -2 means no finger is tracked.
	/// </summary>
	private int swipeGestureIndex = -2;

	/// <summary>
	/// When false, the movement and button getters return zero or false, and the rotation getters
	/// read the mouse axes instead.
	/// </summary>
	public static bool USE_MOBILE_INPUT = true;
	
	private bool isSwiping = false;
	/// <summary>
	/// Makes the first On_Swipe of a gesture add a unit-length step rather than the raw delta.
	/// </summary>
	private bool justStartedSwiping = false;

	public static bool CameraControlEnabled = false;

	void CalculateScreenFactor()
	{
		// Only phones and iPads are scaled; every other platform keeps screenFactor at 1.
		if( Application.platform == RuntimePlatform.IPhonePlayer ||
		   Application.platform == RuntimePlatform.Android ||
		   SystemInfo.deviceModel.Contains("iPad") )
		{
			float width = ((float)Screen.width / Screen.dpi);
			float height = ((float)Screen.height / Screen.dpi);
			double screenInches = Mathf.Sqrt (Mathf.Pow (width, 2) + Mathf.Pow (height, 2));

			// The diagonal in inches comes from pixels divided by dpi. Example: 1080x1920 at 400
			// dpi is 2.7 by 4.8 inches, a diagonal near 5.51, which gives 5.51/6 × 1.3 ≈ 1.19.
			// Above 1 it is squared to about 1.42 and clamped to [0.25, 2]. A 4-inch screen gives
			// about 0.87 and is used unsquared and unclamped.
			this.screenFactor = (float)screenInches / 6;
			this.screenFactor *= 1.3f;
			if( this.screenFactor > 1.0f )
			{
				this.screenFactor *= this.screenFactor;
				this.screenFactor = Mathf.Clamp( this.screenFactor, 0.25f, 2 );
			}
		}
	}

	void Awake (){
		Instance = this;

		// GameObject.Find returns only active objects, so the scene must hold active objects with
		// these names. The game-side component and its EasyButton or EasyJoystick come from the
		// same object.
		this.JumpButton = GameObject.Find ("JumpButton").GetComponent<JumpButton> ();
		this.JumpEasyButton = GameObject.Find ("JumpButton").GetComponent<EasyButton> ();
		this.AimButton = GameObject.Find ("AimButton").GetComponent<AimButton> ();
		this.AimEasyButton = GameObject.Find ("AimButton").GetComponent<EasyButton> ();
		this.ActivateButton = GameObject.Find ("ActivateButton").GetComponent<ActivateButton> ();
		this.ActivateEasyButton = GameObject.Find ("ActivateButton").GetComponent<EasyButton>();
		this.ChangeButton = GameObject.Find ("ChangeButton").GetComponent<ChangeButton>();
		this.ChangeEasyButton = GameObject.Find ("ChangeButton").GetComponent<EasyButton>();
		this.ChangeLeftButton = GameObject.Find ("ChangeLeftButton").GetComponent<ChangeLeftButton>();
		this.ChangeLeftEasyButton = GameObject.Find ("ChangeLeftButton").GetComponent<EasyButton>();
		this.WeapBackgroundTextureButton = GameObject.Find ("WeapBackgroundTexture").GetComponent<EasyButton>();
		this.ReloadButton = GameObject.Find ("ReloadButton").GetComponent<ReloadButton>();
		this.ReloadEasyButton = GameObject.Find ("ReloadButton").GetComponent<EasyButton>();
		this.MoveJoystick = GameObject.Find ("MoveJoystick").GetComponent<MoveJoystick>();
		this.MoveEasyJoystick = GameObject.Find ("MoveJoystick").GetComponent<EasyJoystick>();
		this.CrouchButton = GameObject.Find ("CrouchButton").GetComponent<CrouchButton>();
		this.CrouchEasyButton = GameObject.Find ("CrouchButton").GetComponent<EasyButton>();
		this.StandupButton = GameObject.Find ("StandupButton").GetComponent<StandupButton>();
		this.StandupEasyButton = GameObject.Find ("StandupButton").GetComponent<EasyButton>();

		// Screen factor and sensitivity are set before any swipe can be scaled by them.
		this.CalculateScreenFactor ();
		this.RefreshSensitivity ();
	}

	/// <summary>
	/// Re-reads the Sensitivity preference, falling back to GlobalManager's default. The value is
	/// floored at 0.01, so a stored zero or negative value cannot stop or reverse swipe rotation.
	/// </summary>
	public void RefreshSensitivity(){
		rotateSensitivity = GlobalManager.DEFAULT_SENSITIVITY_FACTOR;
		if (PlayerPrefs.HasKey ("Sensitivity")) {
			rotateSensitivity = PlayerPrefs.GetFloat ("Sensitivity");
		}
		if (rotateSensitivity < 0.01f) {
			rotateSensitivity = 0.01f;
		}
	}
	
	/// <summary>
	/// Swipe events are subscribed only while enabled. OnDestroy unsubscribes as well, and removing
	/// a handler that is not attached does nothing.
	/// </summary>
	void OnEnable(){
		this.SubscribeEvent ();
	}	
	void OnDisable(){
		this.UnsubscribeEvent ();
	}
	void OnDestroy(){
		this.UnsubscribeEvent ();
	}
	
	// Use this for initialization
	void Start () {
		// The same 0.1 tolerance is applied here and again 0.1 seconds later through DelayStart.
		EasyTouch.SetStationnaryTolerance (0.1f);

		JumpButtonRect = JumpEasyButton.GetButtonRect ();
		AimButtonRect = AimEasyButton.GetButtonRect ();
		ActivateButtonRect = ActivateEasyButton.GetButtonRect ();
		mogaConnected = false;

		// Crouch and stand-up buttons start hidden until SetCrouchStandButtons shows one of them.
		CrouchButton.gameObject.SetActive (false);
		StandupButton.gameObject.SetActive (false);

		// Forced, so the layout is applied even when the stored side matches m_joystickLeft's
		// initial value of true.
		this.RefreshJoystickPosition (true);

		Invoke ("DelayStart", 0.1f);

		m_invertYAxis = false;
		// A stored value above 0 enables Y inversion; without the key it stays off.
		if (PlayerPrefs.HasKey ("InvertYAxis")) {
			m_invertYAxis = PlayerPrefs.GetInt ("InvertYAxis",1) > 0;
		}
	}

	void DelayStart(){
		EasyTouch.SetStationnaryTolerance (0.1f);
	}

	/// <summary>
	/// Without the JoystickLeft key, the joystick goes on the left. The layout is rewritten only
	/// when the preference differs from the applied side or forceUpdate is set.
	/// </summary>
	public void RefreshJoystickPosition(bool forceUpdate = false){
		bool joystick_left = true;
		if (PlayerPrefs.HasKey ("JoystickLeft")) {
			joystick_left = PlayerPrefs.GetInt ("JoystickLeft",1) > 0;
		}

		if (m_joystickLeft != joystick_left || forceUpdate ) {
			m_joystickLeft = joystick_left;
			// Left layout puts the joystick at lower left and aim, jump and activate at lower
			// right with negative x offsets. The else branch mirrors this with positive x offsets,
			// and crouch and stand-up follow the joystick's side with their own offsets.
			if( joystick_left ){
				AimEasyButton.Anchor = EasyButton.ButtonAnchor.LowerRight;
				AimEasyButton.Offset = new Vector2( -40, -200 );

				JumpEasyButton.Anchor = EasyButton.ButtonAnchor.LowerRight;
				JumpEasyButton.Offset = new Vector2( -40, -290 );

				ActivateEasyButton.Anchor = EasyButton.ButtonAnchor.LowerRight;
				ActivateEasyButton.Offset = new Vector2( -50, -50 );

				MoveEasyJoystick.JoyAnchor = EasyJoystick.JoystickAnchor.LowerLeft;
				MoveEasyJoystick.JoystickPositionOffset = new Vector2( 25, -20 );

				CrouchEasyButton.Anchor = EasyButton.ButtonAnchor.LowerLeft;
				CrouchEasyButton.Offset = new Vector2( 10, -10 );
				StandupEasyButton.Anchor = EasyButton.ButtonAnchor.LowerLeft;
				StandupEasyButton.Offset = new Vector2( 10, -10 );
			}
			else{
				AimEasyButton.Anchor = EasyButton.ButtonAnchor.LowerLeft;
				AimEasyButton.Offset = new Vector2( 40, -200 );
				
				JumpEasyButton.Anchor = EasyButton.ButtonAnchor.LowerLeft;
				JumpEasyButton.Offset = new Vector2( 40, -290 );

				ActivateEasyButton.Anchor = EasyButton.ButtonAnchor.LowerLeft;
				ActivateEasyButton.Offset = new Vector2( 50, -50 );
				
				MoveEasyJoystick.JoyAnchor = EasyJoystick.JoystickAnchor.LowerRight;
				MoveEasyJoystick.JoystickPositionOffset = new Vector2( -25, -20 );

				CrouchEasyButton.Anchor = EasyButton.ButtonAnchor.LowerRight;
				CrouchEasyButton.Offset = new Vector2( -40, -250 );
				StandupEasyButton.Anchor = EasyButton.ButtonAnchor.LowerRight;
				StandupEasyButton.Offset = new Vector2( -40, -250 );
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// Clears the axes consumed since the last refresh before this frame's logic runs.
		this.RefreshRotationReset ();

		// Example: a joystick y of 0.6 in a non-SURVIVE mission sets run and adds Time.deltaTime
		// to runTimer. Dropping to 0.5 or below resets both. GlobalManager.Instance.missions must
		// exist here.
		if (GetMoveAxisVertical() > 0.5f && GlobalManager.Instance.missions.GetCurrentMissionType() != MissionsManager.MissionType.SURVIVE) {
			runTimer += Time.deltaTime;	
			run = true;
		} else {
			run = false;
			runTimer = 0f;
		}
	}

	void OnGUI(){
	}

	void SubscribeEvent(){
		EasyTouch.On_SwipeStart += new EasyTouch.SwipeStartHandler (On_SwipeStart);
		EasyTouch.On_Swipe += new EasyTouch.SwipeHandler (On_Swipe);
		EasyTouch.On_SwipeEnd += new EasyTouch.SwipeEndHandler (On_SwipeEnd);
	}
	
	void UnsubscribeEvent(){
		EasyTouch.On_SwipeStart -= new EasyTouch.SwipeStartHandler (On_SwipeStart);
		EasyTouch.On_Swipe -= new EasyTouch.SwipeHandler (On_Swipe);
		EasyTouch.On_SwipeEnd -= new EasyTouch.SwipeEndHandler (On_SwipeEnd);
	}

	/// <summary>
	/// A swipe takes over rotation only if it did not start on a picked object, swiping is allowed
	/// and time is running. It claims the tracked finger when none is tracked or it is the only
	/// touch. It never does so when it starts inside the visible move joystick, so steering and
	/// looking stay on separate fingers.
	/// </summary>
	void On_SwipeStart( Gesture gesture ){
		if( gesture.pickObject == null && this.canSwipe && Time.timeScale > 0 ){
			if( this.swipeGestureIndex == -2 || EasyTouch.GetTouchCount() == 1 ){
				if( !(this.MoveJoystick.gameObject.activeInHierarchy && this.MoveEasyJoystick.TestPoint(gesture.position)) ){
					this.swipeGestureIndex = gesture.fingerIndex;
					this.isSwiping = true;
					this.justStartedSwiping = true;
				}
			}
		}
	}
	
	void On_Swipe( Gesture gesture ){
		// Zeroing consumed axes first keeps a value that was already read from being returned
		// again along with the new delta.
		this.RefreshRotationReset ();

		if( gesture.pickObject == null && this.canSwipe && Time.timeScale > 0 ){
			// Only the tracked finger rotates; swipes by other fingers are ignored.
			if( this.swipeGestureIndex == gesture.fingerIndex ){
				if( this.justStartedSwiping ){
					this.justStartedSwiping = false;
					// Example: a first delta of (30, 0) adds (1, 0) × rotateSensitivity ×
					// screenFactor, so the first step has the same length however far the finger
					// moved.
					this.rotationCumul += (gesture.deltaPosition.normalized) * this.rotateSensitivity * this.screenFactor;
				} else {
					this.rotationCumul += (gesture.deltaPosition) * this.rotateSensitivity * this.screenFactor;
				}
			}
		}
	}

	void On_SwipeEnd( Gesture gesture ){
		// Only the tracked finger's end frees rotation. This check ignores canSwipe and timeScale,
		// so a swipe still ends after SetCanSwipe(false) or a pause.
		if( gesture.fingerIndex == this.swipeGestureIndex ){
			this.swipeGestureIndex = -2;
	
			this.isSwiping = false;
		}
	}

	void RefreshRotationReset(){
		// Zeros only the axes read since the last refresh and leaves the unread one accumulating.
		// Example: after GetRotateAxisX alone, rotationCumul (4, 2) becomes (0, 2).
		if (this.rotationResetX && this.rotationResetY) {
			this.rotationCumul = new Vector2(0,0);
			this.rotationResetX = false;
			this.rotationResetY = false;
		} else if (this.rotationResetX) {
			this.rotationCumul = new Vector2(0,Instance.rotationCumul.y);
			this.rotationResetX = false;
		} else if( this.rotationResetY ){
			this.rotationCumul = new Vector2(Instance.rotationCumul.x,0);
			this.rotationResetY = false;
		}
	}

	/// <summary>
	/// Clears all accumulated rotation and pending resets at once. Does nothing before a GameInput
	/// exists or after it is destroyed, because a destroyed Unity object tests false.
	/// </summary>
	public static void ResetInputData(){
		if (Instance) {
			Instance.rotationCumul = new Vector2(0,0);
			Instance.rotationResetX = false;
			Instance.rotationResetY = false;
		}
	}
	
	/// <summary>
	/// Reads Instance without a null check, so a GameInput must have run Awake first. With mobile
	/// input off, it returns 0.
	/// </summary>
	public static float GetMoveAxisVertical(){
		if (GameInput.USE_MOBILE_INPUT) {
			if( GameInput.Instance.MoveEasyJoystick.JoystickValue.y != 0 ){
				return GameInput.Instance.MoveEasyJoystick.JoystickValue.y;
			}
		}
		return 0f;
	}
	
	public static float GetMoveAxisHorizontal(){
		if (GameInput.USE_MOBILE_INPUT) {
			if( GameInput.Instance.MoveEasyJoystick.JoystickValue.x != 0 ){
				return GameInput.Instance.MoveEasyJoystick.JoystickValue.x;
			}
		}	
		return 0f;
	}
	
	/// <summary>
	/// Returns everything accumulated on X since the last consume and flags X for clearing at the
	/// next RefreshRotationReset. A second call before that refresh returns the same total again.
	/// </summary>
	public static float GetRotateAxisX(){
		if (GameInput.USE_MOBILE_INPUT) {
			float retVal = Instance.rotationCumul.x;
			Instance.rotationResetX = true;
			return retVal;
		}
		return Input.GetAxis("Mouse X");
	}
	
	public static float GetRotateAxisY(){
		if (GameInput.USE_MOBILE_INPUT) {
			float retVal = Instance.rotationCumul.y;
			Instance.rotationResetY = true;
			return retVal;
		}
		return Input.GetAxis("Mouse Y");
	}
	
	/// <summary>
	/// JumpButton.GetPressed clears the press, so only the first caller after a tap sees true.
	/// </summary>
	public static bool GetButtonJump(){
		if (GameInput.USE_MOBILE_INPUT) {
			bool retVal = GameInput.Instance.JumpButton.GetPressed();
			if( retVal ){
				return retVal;
			}
		} 
		return false;
	}

	/// <summary>
	/// Consumes the aim press the same way AimButton.GetPressed clears it.
	/// </summary>
	public static bool GetButtonAim(){
		if (GameInput.USE_MOBILE_INPUT) {
			bool retVal = GameInput.Instance.AimButton.GetPressed();
			if( retVal ){
				return retVal;
			}
		} 
		return false;
	}

	/// <summary>
	/// Reload is the press reported by ReloadButton.GetDown, not a held state.
	/// </summary>
	public static bool GetButtonReload(){
		return GameInput.GetReloadDown ();
	}

	/// <summary>
	/// Activate as an axis: 1 while the button is held, 0 otherwise.
	/// </summary>
	public static float GetActivateAxis(){
		if (GameInput.USE_MOBILE_INPUT) {
			if( GameInput.Instance.ActivateButton.GetPressed() ){
				return 1f;
			}
		} 
		return 0.0f;
	}

	public static bool GetActivatePressed(){
		if (GameInput.USE_MOBILE_INPUT) {
			return GameInput.Instance.ActivateButton.GetPressed();
		}
		return false;
	}

	/// <summary>
	/// The Down getters report a press until the button's next Update after a true read.
	/// GetActivatePressed, by contrast, follows the held state.
	/// </summary>
	public static bool GetActivateDown(){
		if (GameInput.USE_MOBILE_INPUT) {
			return GameInput.Instance.ActivateButton.GetDown();
		}
		return false;
	}
	
	public static bool GetChangeDown(){
		if (GameInput.USE_MOBILE_INPUT) {
			return GameInput.Instance.ChangeButton.GetDown();
		}
		return false;
	}

	public static bool GetChangeLeftDown(){
		if (GameInput.USE_MOBILE_INPUT) {
			return GameInput.Instance.ChangeLeftButton.GetDown();
		}
		return false;
	}

	public static bool GetReloadDown(){
		if (GameInput.USE_MOBILE_INPUT) {
			return GameInput.Instance.ReloadButton.GetDown();
		}
		return false;
	}

	public static bool GetCrouchDown(){
		if (GameInput.USE_MOBILE_INPUT) {
			return GameInput.Instance.CrouchButton.GetDown ();
		}
		return false;
	}
	public static bool GetStandupDown(){
		if (GameInput.USE_MOBILE_INPUT) {
			return GameInput.Instance.StandupButton.GetDown ();
		}
		return false;
	}

	/// <summary>
	/// Changes the object only when the requested state differs from activeInHierarchy. A hidden
	/// joystick also stops blocking swipe starts in On_SwipeStart.
	/// </summary>
	public static void SetMoveJoystickEnable( bool enable ){
		if (GameInput.Instance && GameInput.Instance.MoveJoystick != null) {
			if( enable != GameInput.Instance.MoveJoystick.gameObject.activeInHierarchy ){
				GameInput.Instance.MoveJoystick.gameObject.SetActive(enable);
			}
		}		
	}
	
	public static void SetJumpButtonEnable( bool enable ){
		if (GameInput.Instance && GameInput.Instance.JumpButton != null) {
			if( enable != GameInput.Instance.JumpButton.gameObject.activeInHierarchy ){
				GameInput.Instance.JumpButton.gameObject.SetActive(enable);
			}
		}
	}
	
	public static void SetAimButtonEnable( bool enable ){
		if (GameInput.Instance && GameInput.Instance.AimButton != null) {
			if( enable != GameInput.Instance.AimButton.gameObject.activeInHierarchy ){
				GameInput.Instance.AimButton.gameObject.SetActive(enable);
			}
		}
	}
		
	public static void SetActivateButtonEnable( bool enable ){
		if (GameInput.Instance && GameInput.Instance.ActivateButton != null) {
			if( enable != GameInput.Instance.ActivateButton.gameObject.activeInHierarchy ){
				GameInput.Instance.ActivateButton.gameObject.SetActive(enable);
			}
		}
	}

	public static void SetChangeButtonEnable( bool enable ){
		if (GameInput.Instance && GameInput.Instance.ChangeButton != null) {
			if( enable != GameInput.Instance.ChangeButton.gameObject.activeInHierarchy ){
				GameInput.Instance.ChangeButton.gameObject.SetActive(enable);
			}
		}
	}

	/// <summary>
	/// The weapon background texture is toggled with this button, and only when the button's own
	/// state changes.
	/// </summary>
	public static void SetChangeLeftButtonEnable( bool enable ){
		if (GameInput.Instance && GameInput.Instance.ChangeLeftButton != null) {
			if( enable != GameInput.Instance.ChangeLeftButton.gameObject.activeInHierarchy ){
				GameInput.Instance.ChangeLeftButton.gameObject.SetActive(enable);
				GameInput.Instance.WeapBackgroundTextureButton.gameObject.SetActive(enable);
			}
		}
	}
	
	public static void SetReloadButtonEnable( bool enable ){
		if (GameInput.Instance && GameInput.Instance.ReloadButton != null) {
			if( enable != GameInput.Instance.ReloadButton.gameObject.activeInHierarchy ){
				GameInput.Instance.ReloadButton.gameObject.SetActive(enable);
			}
		}
	}

	/// <summary>
	/// With enable set, isInCrouch true shows the crouch button and hides stand-up, and false does
	/// the reverse. With enable cleared, both are hidden. Each SetActive runs only when the state
	/// would change, and unlike the other setters the buttons are not null-checked.
	/// </summary>
	public static void SetCrouchStandButtons( bool enable, bool isInCrouch ){
		if (GameInput.Instance) {
			if( enable == true ){
				if( isInCrouch ){
					if( !GameInput.Instance.CrouchButton.gameObject.activeInHierarchy )
						GameInput.Instance.CrouchButton.gameObject.SetActive(true);
					if( GameInput.Instance.StandupButton.gameObject.activeInHierarchy )
						GameInput.Instance.StandupButton.gameObject.SetActive(false);
				}
				else{
					if( GameInput.Instance.CrouchButton.gameObject.activeInHierarchy )
						GameInput.Instance.CrouchButton.gameObject.SetActive(false);
					if( !GameInput.Instance.StandupButton.gameObject.activeInHierarchy )
						GameInput.Instance.StandupButton.gameObject.SetActive(true);
				}
			}
			else{
				if( GameInput.Instance.CrouchButton.gameObject.activeInHierarchy )
					GameInput.Instance.CrouchButton.gameObject.SetActive(false);
				if( GameInput.Instance.StandupButton.gameObject.activeInHierarchy )
					GameInput.Instance.StandupButton.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The swipe handlers check this flag before starting or extending a rotation swipe.
	/// </summary>
	public static void SetCanSwipe( bool enable ){
		if (GameInput.Instance && GameInput.Instance.canSwipe != enable) {
			GameInput.Instance.canSwipe = enable;
		}
	}

	/// <summary>
	/// Reports false when no GameInput exists.
	/// </summary>
	public static bool GetRunInput(){
		if (GameInput.Instance) {
			return Instance.run;
		}
		return false;
	}

	public static bool GetIsSwiping(){
		if (GameInput.Instance) {
			return Instance.isSwiping;
		}
		return false;
	}

	/// <summary>
	/// Always reports no controller connected.
	/// </summary>
	public static bool GetMogaConnected(){
		return false;
	}

	/// <summary>
	/// Sets the reload button's normal and active textures to the first icon whose weaponName
	/// compares equal to weaponName; with no match they stay as they were. A texture that is not a
	/// Texture2D becomes null through the as cast. weaponIcons and each entry's weaponName must be
	/// non-null for the loop to run.
	/// </summary>
	public static void OnPlayerWeaponChange(string weaponName)
	{
		if (Instance != null) {
			for (var i = 0; i < Instance.weaponIcons.Length; i++) {
				UIWeaponIcon icon = Instance.weaponIcons [i];
				if (icon.weaponName.CompareTo (weaponName) == 0) {
					Instance.ReloadEasyButton.NormalTexture = icon.texture as Texture2D;
					Instance.ReloadEasyButton.ActiveTexture = icon.texture as Texture2D;
					break;
				}
			}
		}
	}
}
