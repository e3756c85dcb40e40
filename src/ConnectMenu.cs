/*
 * Runs the game's main menu with Unity's immediate-mode GUI. m_state selects the one screen that
 * OnGUI draws each frame, and ChangeState switches screens while showing or hiding the
 * leaderboard. Update handles Escape navigation and waits for GlobalManager to report a login that
 * TryRegisterOrLogin started, then opens the online profile screen or the offline screen. In
 * online mode Update keeps a Photon connection alive, retrying every 3 seconds; in offline mode it
 * disconnects. Rooms carry the map, round duration and game mode as Photon custom properties, and
 * OnJoinedRoom loads that map. Offline play copies the same settings into GameManager's static
 * fields and loads the map directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;


public class ConnectMenu : Photon.MonoBehaviour
{
	/// <summary>
	/// The menu screens. OnGUI draws exactly one of them per frame, chosen by m_state.
	/// </summary>
	enum eMainMenuState
	{
		MAIN_MENU = 0,
		PLAYER_PROFILE,
		CONNECT,
		PLAY_OFFLINE,
		FEEDBACK,
		LEADERBOARD 
	}
	
	/// <summary>
	/// The current screen. Change it only through ChangeState so that leaving or entering
	/// LEADERBOARD also hides or shows the leaderboard.
	/// </summary>
	private eMainMenuState m_state;
	
	public GameObject GlobalManagerPrefab;
	/// <summary>
	/// Static, and marked DontDestroyOnLoad in Awake, so the global manager created on the first
	/// visit stays alive when the menu scene is loaded again.
	/// </summary>
	private static GameObject s_GlobalManager;
	
	public GameObject AdsManagerPrefab;
	private static GameObject s_AdsManagerInstance;
	
	public GUISkin guiSKin;
	
	public Texture blackScreen;
	public Texture2D unityGalraTixBanner;
	public Texture2D unityBlackScreen;
	public Texture2D unityGalraTixCropped;
	public Texture2D unityGameBanner;
	public Texture2D multiplayerBanner;
	
	public GUIStyle unityGalraTixStyle;
	public GUIStyle rateGameButtonStyle;
	
	public Texture2D maskedShootersBanner;
	public Texture2D greenBackground;
	
	public Texture2D lodingTexture;
	
	public GUIStyle newButtonStyle;
	
	/// <summary>
	/// One selectable map. mapName is passed to Application.LoadLevel as a scene name, directly
	/// when offline and through the room's "MapName" property when online. mapPreview is an
	/// optional picture shown beside the map list.
	/// </summary>
	[System.Serializable]
	public class AllMaps
	{
		public string mapName;
		public Texture2D mapPreview;
		
		public AllMaps(){}
	}
	
	/// <summary>
	/// Maps offered when creating an online room. allOfflineMaps lists the offline ones; both lists
	/// are indexed by the same selectedMap.
	/// </summary>
	public List<AllMaps> allMaps;
	public List<AllMaps> allOfflineMaps;
	
	string newRoomName;
	string playerName;
	
	/// <summary>
	/// maxPlayers holds one of the maxPlayersOptions values and is cast to byte for RoomOptions;
	/// gameMode holds "DM" or "TDM".
	/// </summary>
	int maxPlayers;
	int selectedMap;
	string gameMode;
	
	/// <summary>
	/// Kept out of Unity serialization, so the field initializer applies instead of a value saved
	/// in the inspector. It is sent as the "RoundDuration" room property online and copied to
	/// GameManager offline.
	/// </summary>
	[System.NonSerialized]
	public int roundDuration = 480;	//8 minutes  
	
	List<int> maxPlayersOptions = new List<int>();
	
	Vector2 scroll;
	Vector2 mapScroll;
	
	/// <summary>
	/// fadeValue is the alpha of the black overlay drawn by FadeScreen. It rises by 1 per second
	/// and is clamped to 1.
	/// </summary>
	float fadeValue;
	int fadeDir;
	
	/// <summary>
	/// Snapshot of Photon's room list. Start takes it, and Update refreshes it every frame while
	/// connected.
	/// </summary>
	RoomInfo[] allRooms;
	
	/// <summary>
	/// While true, the profile and connect screens show the room-creation form instead of the room
	/// list. Escape and Back clear it before they leave the screen.
	/// </summary>
	bool createRoom;
	/// <summary>
	/// Set when a join, create or scene load starts. It is cleared by the failure callbacks,
	/// OnLeftRoom and OnConnectedToPhoton. While it is true, FadeScreen draws the loading overlay.
	/// </summary>
	bool connectingToRoom;
	
	float GAME_DRAW_GALRATIX_TIMER = 5.0f;
	float galratixTimer;
	
	/// <summary>
	/// Message shown on the profile screen. Update counts infoTimer down with unscaled time and
	/// empties the label when the timer reaches zero. So a label set with infoTimer = 3 disappears
	/// after 3 real seconds, even while timeScale is 0.
	/// </summary>
	public string infoLabel = string.Empty;
	
	/// <summary>
	/// One-shot flag set by TryRegisterOrLogin. Update waits for GlobalManager.Instance.isLoggedIn,
	/// then clears the flag and switches screens exactly once.
	/// </summary>
	bool connectingProfile;
	
	public float infoTimer;
	
	LeaderboardManager leaderboardManager;

	/// <summary>
	/// Limits connect and disconnect attempts in Update to one every 3 seconds.
	/// </summary>
	float connectTimer;
	
	/// <summary>
	/// Ratio of the real screen to the virtual canvas, recomputed every OnGUI call. For example, a
	/// 1920x1080 screen with the default 1280x800 canvas gives (1.5, 1.35).
	/// </summary>
	Vector3 scale;
	
	public float originalWidth = 1280.0f;  // define here the original resolution
	public float originalHeight = 800.0f; // you can also define it and change it in the editor
	
	/// <summary>
	/// While true, the main menu shows the guest/register panel instead of the name field. Entering
	/// MAIN_MENU resets it.
	/// </summary>
	bool guestModeCheck;
	
	private bool CanClick = true;
	
	/// <summary>
	/// Alpha of the menu fade-in. OnGUIUpdateFade raises any value below 1 by 0.5 per second, so a
	/// fade from 0 takes 2 seconds.
	/// </summary>
	float guiAlpha = 1.0f;
	
	int drawLoadingCheck = 30;
	
	/// <summary>
	/// Text set by the Photon connection callbacks together with a 5-second timer. The profile
	/// screen shows it while the timer is positive.
	/// </summary>
	string connectingStatusMessage = string.Empty;
	float connectingStatusMsgTimer;

	public void CheckDomains()
	{
		
	}

	/// <summary>
	/// Runs the exit step for the old state before the enter step for the new one. Changing from
	/// LEADERBOARD to LEADERBOARD therefore hides the leaderboard and shows it again. Awake calls
	/// this before leaderboardManager is fetched. That works only because m_state starts at
	/// MAIN_MENU (the enum default 0) and those calls never leave or enter LEADERBOARD.
	/// </summary>
	void ChangeState( eMainMenuState state )
	{
		eMainMenuState oldState = m_state;
		 
		m_state = state;
		
		switch (oldState)
		{
		case eMainMenuState.LEADERBOARD: leaderboardManager.HideLeaderboard(); break;
		}
		
		switch (m_state)
		{
		case eMainMenuState.MAIN_MENU:
			guestModeCheck = false;
			break;
		case eMainMenuState.LEADERBOARD: leaderboardManager.ShowLeaderboard(); break;
		}
	}
	
	/// <summary>
	/// Call once per OnGUI, after the background and before the screens, so the alpha tints
	/// everything drawn after it. When the fade is done, the else branch puts GUI.color alpha back
	/// to 1.
	/// </summary>
	void OnGUIUpdateFade()
	{
		if (guiAlpha < 1.0f)
		{
			guiAlpha +=Time.deltaTime * 0.5f;
			guiAlpha = Mathf.Clamp(guiAlpha, 0.0f, 1.0f);
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, guiAlpha);
		}
		else if (GUI.color.a < 1.0f)
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1.0f);
	}
	
	/// <summary>
	/// True only for the first ConnectMenu Awake in the process. Later loads of the menu scene take
	/// the returning-player branch in Awake.
	/// </summary>
	private static bool firstInit = true;
	
	void Awake()
	{	
		// A stored name is reused only if it contains "Shooter". Otherwise a new name such as
		// "Shooter4821" is generated and saved. Random.Range with ints excludes the maximum, so
		// the number runs from 1111 to 9998.
		if (PlayerPrefs.HasKey("Username")
			&& PlayerPrefs.GetString("Username").Contains("Shooter"))
		{
			playerName = PlayerPrefs.GetString("Username");
		}
		else
		{
			playerName = "Shooter" + Random.Range(1111, 9999).ToString();
			PlayerPrefs.SetString("Username", playerName);
		}

		// First visit: create the persistent global manager and start on the main menu.
		if (firstInit)
		{
			firstInit = false;
			
			galratixTimer = GAME_DRAW_GALRATIX_TIMER;

			if (s_GlobalManager == null)
			{
				s_GlobalManager = (GameObject)Instantiate(GlobalManagerPrefab, Vector3.zero, Quaternion.identity);
				DontDestroyOnLoad(s_GlobalManager);
			}
			ChangeState(eMainMenuState.MAIN_MENU);
		}
		else
		{
			// Returning visit: depends on GlobalManager.Instance, which comes from the manager
			// kept alive since the first visit. A logged-in online player goes back to the profile
			// screen. An offline session is logged out. A player who is not logged in gets an
			// automatic login attempt.
			playerName = GlobalManager.Instance.profile.PlayerName;
			if (GlobalManager.Instance.isLoggedIn)
			{
				if (GlobalManager.Instance.OnlineGame)
				{
					ChangeState(eMainMenuState.PLAYER_PROFILE);
				}
				else
				{
					GlobalManager.Instance.LogOut();
					ChangeState(eMainMenuState.MAIN_MENU);
				}
			}
			else
			{
				ChangeState(eMainMenuState.MAIN_MENU);
				TryRegisterOrLogin(true, false, false, true);
			}
			
			// Invoke finds the method by its string name, so renaming DelayShowAd breaks this call
			// without any compile error.
			Invoke("DelayShowAd", 0.5f);
		}

		// leaderboardManager must be fetched here, after the ChangeState calls above, which do not
		// use it.
		ResolvePageAddress();
		leaderboardManager = GetComponent<LeaderboardManager>();
	}
	
	/// <summary>
	/// Turns the Photon message queue back on, since LoadMap pauses it before a scene load.
	/// autoJoinLobby makes the room list arrive after connecting.
	/// </summary>
	void Start()
	{
		guestModeCheck = false;

		PhotonNetwork.isMessageQueueRunning = true;
		PhotonNetwork.autoJoinLobby = true;
		Screen.lockCursor = false;
		
		allRooms = PhotonNetwork.GetRoomList();
		
		// Default room name, from "Room Name 1111" to "Room Name 9998".
		newRoomName = "Room Name " + Random.Range(1111, 9999);
		
		maxPlayersOptions.Add(2);
		maxPlayersOptions.Add(4);
		maxPlayersOptions.Add(6);
		maxPlayersOptions.Add(8);
		maxPlayersOptions.Add(10);
		maxPlayersOptions.Add(12);
		
		// Index 3 is 8 players, given the order of the Add calls above. Changing that order
		// changes this default and the defaults set by the Play online and Play offline buttons.
		maxPlayers = maxPlayersOptions[3];
		selectedMap = 0;
		if (roundDuration == 0)
		{
			roundDuration = 480;	//8 minutes
		}
		gameMode = "DM";		
	}
	
	/// <summary>
	/// Called by name through Invoke, 1 second after a login. It makes a second LoadData call with
	/// false, following the LoadData(true) made in Update.
	/// </summary>
	public void DelayLoadData()
	{
		GlobalManager.Instance.LoadData(false);
	}
	
	private void DelayShowAd()
	{
		
	}
	
	/// <summary>
	/// Runs in this order each frame: status timer, Escape navigation, login completion, info
	/// timer, then connection upkeep.
	/// </summary>
	void Update()
	{
		if (connectingStatusMsgTimer > 0.0f)
		{
			connectingStatusMsgTimer -= Time.deltaTime;
		}
		
		//Quit
		if ( Input.GetKeyDown(KeyCode.Escape) )
		{
			if ( m_state == eMainMenuState.MAIN_MENU )
			{
				Application.Quit();
			} 
			else
			if ( m_state == eMainMenuState.PLAYER_PROFILE )
			{
				if (createRoom == true)
				{
					createRoom = false;
				}
				else
				{
					ChangeState(eMainMenuState.MAIN_MENU);
				}
			}
			else
			if ( m_state == eMainMenuState.PLAY_OFFLINE )
			{
				ChangeState(eMainMenuState.MAIN_MENU);
			}
			else
			if ( m_state == eMainMenuState.LEADERBOARD )
			{
				ChangeState(eMainMenuState.PLAYER_PROFILE);
			}
		}
		
		// Completes the login started by TryRegisterOrLogin. The name is taken from the profile,
		// data is loaded now and again 1 second later, and OnlineGame chooses between the online
		// profile screen and the offline screen.
		if (connectingProfile == true && GlobalManager.Instance.isLoggedIn == true)
		{
			Debug.Log("yolo");
			
			connectingProfile = false;
			
			playerName = GlobalManager.Instance.profile.PlayerName;
			
			GlobalManager.Instance.LoadData(true);
			Invoke("DelayLoadData", 1.0f);
			
			if (GlobalManager.Instance.OnlineGame)
			{
				ChangeState(eMainMenuState.PLAYER_PROFILE);			
			}
			else
			{
				ChangeState(eMainMenuState.PLAY_OFFLINE);			
			}
		}
		
		if (infoTimer > 0.0f)
		{
			infoTimer -= Time.unscaledDeltaTime;
			
			if (infoTimer <= 0.0f)
			{
				infoLabel = string.Empty;
				infoTimer = 0.0f;
			}
		}
		
		if (connectTimer > 0.0f)
		{
			connectTimer -= Time.deltaTime;
		}
		
		// Online mode: whenever the connection is down and the 3-second throttle has run out,
		// check Photon's state. A new connect starts only if Photon is not already connecting,
		// initializing or disconnecting. The timer is reset either way, so the check repeats at
		// most every 3 seconds.
		if (GlobalManager.Instance.OnlineGame == true)
		{
			if (PhotonNetwork.connected == false && connectTimer <= 0.0f)
			{
				if (PhotonNetwork.connectionState != ConnectionState.Connecting &&
				    PhotonNetwork.connectionState != ConnectionState.InitializingApplication &&
				    PhotonNetwork.connectionState != ConnectionState.Disconnecting)
				{
                    // Forces the EU region before each connect. The version string passed next
                    // keeps this client in the same Photon matchmaking pool as other clients that
                    // use the same string.
                    PhotonNetwork.PhotonServerSettings.PreferredRegion = CloudRegionCode.eu;
					PhotonNetwork.ConnectUsingSettings("v2.0.1");
				}
				
				connectTimer = 3.0f;
				
			}
			
			// The room list is copied again each frame, so closed and new rooms show at once.
			if (PhotonNetwork.connected)
			{
				allRooms = PhotonNetwork.GetRoomList();
			}
		}
		else
		{
			if (PhotonNetwork.connected && connectTimer <= 0.0f)
			{
				PhotonNetwork.Disconnect();
				connectTimer = 3.0f;
			}
		}
	}
	
	/// <summary>
	/// All layout below uses virtual coordinates on an originalWidth x originalHeight canvas. The
	/// scale matrix maps them to the real screen. The saved matrix is restored at the end so other
	/// GUI code is drawn unscaled.
	/// </summary>
	void OnGUI()
	{
		scale.x = Screen.width / originalWidth; // calculate hor scale
		scale.y = Screen.height / originalHeight; // calculate vert scale
		scale.z = 1;
		
		var svMat = GUI.matrix; // save current matrix
		
		// substitute matrix - only scale is altered from standard
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
		
		
		GUI.skin = guiSKin;
		// In Unity, a lower GUI.depth draws on top, so GUI scripts with depth below 2 appear over
		// this menu.
		GUI.depth = 2;
		
		// Faint black wash over the whole canvas. The height is width × 0.6865, about 879 units at
		// the default 1280 width, so it reaches past the 800-unit canvas.
		GUI.color = new Color(0,0,0,0.1f);
		GUI.DrawTexture( new Rect(0, 0, originalWidth * 1.0f, originalWidth * 0.6865f), blackScreen);
		GUI.color = Color.white;
		
		OnGUIUpdateFade();
		
		// Main menu header: a banner centered horizontally. x = W·(0.5 − 0.5·a) centers a width of
		// W·a. At W = 1280 and a ≈ 0.659, the banner is about 844 wide and starts at about 218.
		if ( m_state == eMainMenuState.MAIN_MENU )
		{
			float gameBannerAspect = 0.6591797f;
			
			GUI.DrawTexture( new Rect(originalWidth * (0.5f - 0.5f * gameBannerAspect), originalHeight * 0.01f, originalWidth * gameBannerAspect, originalWidth * gameBannerAspect * 0.4311f), unityGameBanner);
			
			float unityAspect = 0.252972f;
			
			if (GUI.Button( new Rect(originalWidth * (0.8f - 0.5f * unityAspect), originalHeight * 0.83f, originalWidth * unityAspect, originalWidth * unityAspect * 0.3179f), string.Empty, unityGalraTixStyle))
			{
				
			}
		}
		else
		{
			// Every other screen gets a stronger 0.2-alpha darkening behind its content.
			GUI.color = new Color(1,1,1,0.2f);
			GUI.DrawTexture(new Rect(0, 0, originalWidth, originalHeight), blackScreen);
			GUI.color = Color.white;
		}
		
		// Draws exactly one screen, chosen by m_state. A state with no case here draws only the
		// background.
		switch ( m_state )
		{
		case eMainMenuState.MAIN_MENU:
			{
				OnGUIMainMenuState();									
			}break;

		case eMainMenuState.PLAYER_PROFILE:
			{
				OnGUIPlayerProfileState();
			}break;
			
		case eMainMenuState.CONNECT:
			{
				OnGUIConnectState();		
			}break;
		
		case eMainMenuState.PLAY_OFFLINE:
			{
				OnGUIPlayOfflineState();			
			}break;
		
		case eMainMenuState.FEEDBACK:
			{
				OnGUIFeedback();
			}break;
			
		case eMainMenuState.LEADERBOARD:
			{
				OnGUILeaderboard();
			}break;
		}
		
		GUI.matrix = svMat; // restore matrix
	}
	
	public void ResolvePageAddress()
	{
		
	}
	
	public void SetPageAddress(string address)
	{
		
	}
	
	/// <summary>
	/// Button sizes at the default canvas are about 251.6 × 96 with a 20.8 margin. Row i of the
	/// center column sits at y = 400 + i·116.8, so Play online is at 400, Play offline at about 517
	/// and More Games at about 634.
	/// </summary>
	void OnGUIMainMenuState()
	{
		float globalScale = 0.9f;
		float buttonWidth = (originalWidth * 0.2183783f) * globalScale;
		float buttonHeight = (originalHeight * 0.133333333f) * globalScale;
		float buttonMargin = originalHeight * 0.02604167f;
		
		if (guestModeCheck)
		{
			// GUI.skin is shared by every later draw this frame, so the label alignment is saved
			// here and restored at the end of the panel.
			TextAnchor svAlignment = GUI.skin.label.alignment;
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			
			Vector2 pos = new Vector2(originalWidth * 0.5f, originalHeight * 0.5f);
			GUI.Box(new Rect(pos.x - originalWidth * 0.187f, pos.y - originalHeight * 0.16f, originalWidth * 0.375f, originalHeight * 0.555f), string.Empty, GUI.skin.GetStyle("Box2"));
			GUI.Label(new Rect(pos.x - originalWidth * 0.275f, pos.y - originalHeight * 0.175f, originalWidth * 0.55f, originalHeight * 0.09f), "Warning");
			GUI.Label(new Rect(pos.x - originalWidth * 0.275f, pos.y - originalHeight * 0.115f, originalWidth * 0.55f, originalHeight * 0.09f), "Playing as guest will save your");
			GUI.Label(new Rect(pos.x - originalWidth * 0.275f, pos.y - originalHeight * 0.075f, originalWidth * 0.55f, originalHeight * 0.09f), "progress offline, only at this computer");
			
			float smallerButtonWidth = buttonWidth * 0.8f;
			float smallerButtonHeight = buttonHeight * 0.8f;

			// Guest play logs in online without the register flags. The Register button passes the
			// first and third flags as true. TryRegisterOrLogin passes all four flags on to
			// GlobalManager.
			if (GUI.Button( new Rect(pos.x - smallerButtonWidth * 0.5f, pos.y + originalHeight * 0.0f, smallerButtonWidth, smallerButtonHeight), "Play as guest", newButtonStyle ))
			{
				TryRegisterOrLogin(false, false, false, true);
			}
			
			GUI.Label(new Rect(pos.x - originalWidth * 0.275f, pos.y + originalHeight * 0.067f, originalWidth * 0.55f, originalHeight * 0.09f), "or");

			if (GUI.Button( new Rect(pos.x - smallerButtonWidth * 0.5f, pos.y + originalHeight * 0.15f, smallerButtonWidth, smallerButtonHeight), "Register", newButtonStyle ))
			{
				TryRegisterOrLogin(true, false, true, true);
			}
			
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			GUI.Label(new Rect(pos.x - originalWidth * 0.105f, pos.y + originalHeight * 0.225f, originalWidth * 0.55f, originalHeight * 0.09f), "- save your data online");
			GUI.Label(new Rect(pos.x - originalWidth * 0.105f, pos.y + originalHeight * 0.27f, originalWidth * 0.55f, originalHeight * 0.09f), "- unlock achievements");
			GUI.Label(new Rect(pos.x - originalWidth * 0.105f, pos.y + originalHeight * 0.315f, originalWidth * 0.55f, originalHeight * 0.09f), "- submit your score");
			
			GUI.skin.label.alignment = svAlignment;
		}
		else
		{
			int indexer = 0;
			
			// The text field returns the edited string each frame; it is cut to 16 characters
			// afterwards.
			playerName = GUI.TextField( new Rect(originalWidth * 0.4f, originalHeight * 0.4f, originalWidth * 0.2f, originalHeight * 0.05f), playerName, guiSKin.textField);
			if (playerName.Length > 16)
			{
				playerName = playerName.Substring(0, 16);
			}
			
	 		// Play online presets 8 players and Play offline presets 4. The last argument sets
	 		// online or offline, and Update later reads OnlineGame to choose the next screen.
	 		if (GUI.Button( new Rect((originalWidth * 0.5f - buttonWidth * 0.5f), (originalHeight * 0.5f) + indexer * (buttonHeight + buttonMargin), buttonWidth, buttonHeight), "Play online", newButtonStyle ))
	 		{
				maxPlayers = maxPlayersOptions[3];
				TryRegisterOrLogin(false, false, false, true);
	 		}
	 		indexer++;
			
	 		if (GUI.Button( new Rect((originalWidth * 0.5f - buttonWidth * 0.5f), (originalHeight * 0.5f) + indexer * (buttonHeight + buttonMargin), buttonWidth, buttonHeight), "Play offline", newButtonStyle ))
	 		{
				maxPlayers = maxPlayersOptions[1];
				TryRegisterOrLogin(false, false, false, false);
	 		}
			indexer++;
			
			if (GUI.Button( new Rect((originalWidth * 0.5f - buttonWidth * 0.5f), (originalHeight * 0.5f) + indexer * (buttonHeight + buttonMargin), buttonWidth, buttonHeight), "More Games", newButtonStyle ))
			{
				// Opens an external web page in the system browser.
				Application.OpenURL("http://galratix.com/");
			}
			indexer++;
		}
	}
		
	/// <summary>
	/// Online lobby screen. It shows the player's name and TotalKills, a right-hand button column,
	/// a Leaderboard button on the left, and a middle area with either the room list or the
	/// creation form, depending on createRoom.
	/// </summary>
	void OnGUIPlayerProfileState()
	{
		float smallBoardAspect = 0.6f;
		GUI.DrawTexture( new Rect(originalWidth * (0.5f - 0.5f * smallBoardAspect), originalHeight * 0.01f, originalWidth * smallBoardAspect, originalWidth * smallBoardAspect  * 0.115f), maskedShootersBanner);
		
		if (createRoom == false)
		{
			GUI.color = new Color(1,1,1, 0.8f);
			GUI.DrawTexture( new Rect(originalWidth * 0.24f, originalHeight * 0.14f, originalWidth * 0.51f, originalHeight * 0.10f), greenBackground);
			GUI.color = Color.white;
			
			int originalFontSize = GUI.skin.label.fontSize;
			TextAnchor originalTextAlignment = GUI.skin.label.alignment;

			GUI.skin.label.fontSize = 23;
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			GUI.Label( new Rect(originalWidth * 0.25f, originalHeight * 0.13f, originalWidth * 0.20f, originalHeight * 0.07f), "Welcome, " + playerName );
			
			GUI.skin.label.fontSize = 23;
			GUI.Label( new Rect(originalWidth * 0.25f, originalHeight * 0.175f, originalWidth * 0.20f, originalHeight * 0.07f), "your score: " + GlobalManager.Instance.profile.TotalKills );
			
			GUI.skin.label.fontSize = originalFontSize;
			GUI.skin.label.alignment = originalTextAlignment;
			GUI.color = Color.white;
		}
		
		float globalScale = 0.9f;
		float buttonWidth = (originalWidth * 0.2183783f) * globalScale;
		float buttonHeight = (originalHeight * 0.133333333f) * globalScale;
		float buttonMargin = originalHeight * 0.02604167f;
		
		int indexer = 0;
		
		if (createRoom == false)
		{
			// The right-hand buttons are usable only while Photon is connected. The previous
			// GUI.enabled is restored after them.
			bool svState = GUI.enabled;
			
			GUI.enabled = PhotonNetwork.connected;
			
			if(GUI.Button( new Rect(originalWidth * 0.955f - buttonWidth, (originalHeight * 0.25f) + indexer * (buttonHeight + buttonMargin), buttonWidth, buttonHeight), "Create room", newButtonStyle))
			{
				createRoom = true;
				
				CheckPlayerNameAndRoom();
			}
			indexer++;
			
			// Quick start tries any open room. If none can be joined, OnPhotonRandomJoinFailed
			// creates a new room from the current form values.
			if(GUI.Button( new Rect(originalWidth * 0.955f - buttonWidth, (originalHeight * 0.25f) + indexer * (buttonHeight + buttonMargin), buttonWidth, buttonHeight), "Quick start", newButtonStyle))
			{
				connectingToRoom = true;
				
				CheckPlayerNameAndRoom();
				
				PhotonNetwork.player.name = playerName;

                PhotonNetwork.JoinRandomRoom();
			}
			indexer++;
			
			GUI.enabled = svState;
		}
		else
		{
			if(GUI.Button( new Rect(originalWidth * 0.955f - buttonWidth, (originalHeight * 0.25f) + indexer * (buttonHeight + buttonMargin), buttonWidth, buttonHeight), "Continue", newButtonStyle))
			{
				CheckPlayerNameAndRoom();
				
				PhotonNetwork.player.name = playerName;

				// These properties travel with the room. Listing the keys in
				// customRoomPropertiesForLobby also copies them into the lobby room list, so
				// ShowConnectMenu can show the map and mode without joining. OnJoinedRoom reads
				// "MapName" to pick the scene.
				Hashtable startProperties = new Hashtable();
				startProperties["MapName"] 		= allMaps[selectedMap].mapName;
				startProperties["RoundDuration"] 	= roundDuration;
				startProperties["GameMode"] 	= gameMode;

                string[] customLobbyProperties = { "MapName", "RoundDuration", "GameMode" };

                RoomOptions roomOptions = new RoomOptions();
                roomOptions.isVisible = true;
                roomOptions.isOpen = true;
                // Every value in maxPlayersOptions (2 to 12) fits in the byte Photon expects.
                roomOptions.maxPlayers = (byte)maxPlayers;
                roomOptions.customRoomProperties = startProperties;
                roomOptions.customRoomPropertiesForLobby = customLobbyProperties;
                
				// When creation succeeds, Photon calls OnCreatedRoom, and because the creator also
				// joins the room, OnJoinedRoom then loads the map. A failure goes to
				// OnPhotonCreateRoomFailed.
				PhotonNetwork.CreateRoom(newRoomName, roomOptions, null);
			}
			indexer++;			
		}
		
		if (createRoom == false)
		{
			// Logs out and returns to the main menu with the guest panel closed.
			if(GUI.Button( new Rect(originalWidth * 0.955f - buttonWidth, (originalHeight * 0.25f) + indexer * (buttonHeight + buttonMargin), buttonWidth, buttonHeight), "Log out", newButtonStyle))
			{
				guestModeCheck = false;

				GlobalManager.Instance.LogOut();
				
				ChangeState( eMainMenuState.MAIN_MENU );
			}
			indexer++;
		}
		else
		{
			if(GUI.Button( new Rect(originalWidth * 0.955f - buttonWidth, (originalHeight * 0.25f) + indexer * (buttonHeight + buttonMargin), buttonWidth, buttonHeight), "Back", newButtonStyle))
			{
				createRoom = false;
			}
			indexer++;
		}
		
		if (createRoom == false)
		{
			int leftButtonindexer = 0;
			
			// Left column: at the default canvas, x = 1280·0.235 − 251.6, about 49.
			if(GUI.Button( new Rect(originalWidth * 0.235f - buttonWidth, (originalHeight * 0.25f) + leftButtonindexer * (buttonHeight + buttonMargin), buttonWidth, buttonHeight), "Leaderboard", newButtonStyle))
			{
				ChangeState (eMainMenuState.LEADERBOARD);
			}
			leftButtonindexer++; 
		}
		
		if (infoLabel.Length > 0)
		{
			GUI.Label(new Rect(originalWidth * 0.25f, originalHeight * 0.85f, originalWidth * 0.50f, originalHeight * 0.1f), infoLabel);
		}
		
		// Everything drawn after this point, including the room list, the Join buttons and the
		// creation form, is greyed out until Photon connects.
		if (PhotonNetwork.connected == false)
		{
			GUI.enabled = false;
		}
		else
		{
			
			GUI.enabled = true;
		}
		
		float areaWidth = originalWidth * 0.50f;
		float areaHeight = originalHeight * 0.50f;
		
		// The creation form is placed further left (x 0.14) than the room list (x 0.24). Both
		// areas are 640 × 400 at the default canvas.
		if (createRoom)
		{
			GUILayout.BeginArea( new Rect(originalWidth * 0.14f, originalHeight * 0.25f, areaWidth, areaHeight), string.Empty );
			ShowConnectMenu(areaWidth, areaHeight);
			GUILayout.EndArea();
		}
		else
		{
			GUILayout.BeginArea( new Rect(originalWidth * 0.24f, originalHeight * 0.25f, areaWidth, areaHeight), string.Empty );
			ShowConnectMenu(areaWidth, areaHeight);
			GUILayout.EndArea();
		}
		
		if (PhotonNetwork.connected == false)
		{
			GUI.color = Color.white;
			// The box has a fixed size of 150 × 30 virtual units, centered on the canvas.
			GUI.Box( new Rect(originalWidth / 2 - 75, originalHeight / 2 - 15, 150, 30), "Connecting...");
		}
		
		// Re-enables GUI so the status box is not greyed out when the connection is down.
		if (connectingStatusMsgTimer > 0.0f)
		{
			GUI.enabled = true;
			GUI.color = Color.white;
			GUI.Box( new Rect(originalWidth / 2 - 150, originalHeight * 0.85f, 300, 40), connectingStatusMessage);			
		}
		
		// Drawn last so the loading overlay covers the whole screen.
		FadeScreen();
	}
	
	/// <summary>
	/// Older variant of the lobby screen with only Create/Continue and Back. Back closes the
	/// creation form first and returns to the profile screen on the next press.
	/// </summary>
	void OnGUIConnectState()
	{
		float globalScale = 0.9f;
		float buttonWidth = (originalWidth * 0.2183783f) * globalScale;
		float buttonHeight = (originalHeight * 0.133333333f) * globalScale;
		float buttonMargin = originalHeight * 0.02604167f;
		
		int indexer = 0;
		
		if (createRoom == false)
		{
			if(GUI.Button( new Rect(originalWidth * 0.9f - buttonWidth, (originalHeight * 0.2f) + indexer * (buttonHeight + buttonMargin), buttonWidth, buttonHeight), "Create Room", newButtonStyle))
			{
				createRoom = true;
			
				CheckPlayerNameAndRoom();
			}
		}
		else
		{
			if(GUI.Button( new Rect(originalWidth * 0.9f - buttonWidth, (originalHeight * 0.2f) + indexer * (buttonHeight + buttonMargin), buttonWidth, buttonHeight), "Continue", newButtonStyle))
			{
				CheckPlayerNameAndRoom();
				
				PhotonNetwork.player.name = playerName;

                Hashtable startProperties = new Hashtable();
                startProperties["MapName"] = allMaps[selectedMap].mapName;
                startProperties["RoundDuration"] = roundDuration;
                startProperties["GameMode"] = gameMode;

                string[] customLobbyProperties = { "MapName", "RoundDuration", "GameMode" };

                RoomOptions roomOptions = new RoomOptions();
                roomOptions.isVisible = true;
                roomOptions.isOpen = true;
                roomOptions.maxPlayers = (byte)maxPlayers;
                roomOptions.customRoomProperties = startProperties;
                roomOptions.customRoomPropertiesForLobby = customLobbyProperties;

                PhotonNetwork.CreateRoom(newRoomName, roomOptions, null);
			}
		}
		indexer++;
		
		if(GUI.Button( new Rect(originalWidth * 0.9f - buttonWidth, (originalHeight * 0.2f) + indexer * (buttonHeight + buttonMargin), buttonWidth, buttonHeight), "Back", newButtonStyle))
		{
			if (createRoom == true)
			{
				createRoom = false;
			}
			else
			{
				ChangeState(eMainMenuState.PLAYER_PROFILE);
			}
		}
		indexer++;
		
		// As on the profile screen, controls drawn after this point are disabled while Photon is
		// disconnected.
		if (PhotonNetwork.connected == false)
		{
			GUI.enabled = false;
		}
		else
		{
			
			GUI.enabled = true;
		}
		
		GUILayout.BeginArea (new Rect(originalWidth * 0.1f, originalHeight * 0.2f, 500, 330), string.Empty);
		
		
		GUILayout.EndArea();
		
		if (PhotonNetwork.connected == false)
		{
			GUI.color = Color.white;
			GUI.Box( new Rect(originalWidth / 2 - 75, originalHeight / 2 - 15, 150, 30), "Connecting...");
		}
		
		FadeScreen();
	}
	
	/// <summary>
	/// Offline setup screen. Continue copies the chosen settings into GameManager's static fields,
	/// fixes the weapon mode to "All weapons", then loads the selected offline map through LoadMap,
	/// which fades the screen first.
	/// </summary>
	void OnGUIPlayOfflineState()
	{
		float smallBoardAspect = 0.6f;
		GUI.DrawTexture( new Rect(originalWidth * (0.5f - 0.5f * smallBoardAspect), originalHeight * 0.01f, originalWidth * smallBoardAspect, originalWidth * smallBoardAspect  * 0.115f), maskedShootersBanner);
		
		float globalScale = 0.9f;
		float buttonWidth = (originalWidth * 0.2183783f) * globalScale;
		float buttonHeight = (originalHeight * 0.133333333f) * globalScale;
		float buttonMargin = originalHeight * 0.02604167f;
		
		int indexer = 0;
		
		if(GUI.Button( new Rect(originalWidth * 0.9f - buttonWidth, (originalHeight * 0.2f) + indexer * (buttonHeight + buttonMargin), buttonWidth, buttonHeight), "Continue", newButtonStyle))
		{
			CheckPlayerNameAndRoom();
			
			GameManager.playerName = playerName;
			// Uses selectedMap, the same index as the online list, but reads it from
			// allOfflineMaps.
			GameManager.mapName = allOfflineMaps[selectedMap].mapName;
			GameManager.roundDuration = roundDuration;
			GameManager.gameMode = gameMode;
			GameManager.maxPlayers = maxPlayers;
			GameManager.gameWeaponMode = "All weapons";
			
			StartCoroutine(LoadMap(allOfflineMaps[selectedMap].mapName));
		}
		indexer++;
		
		if(GUI.Button( new Rect(originalWidth * 0.9f - buttonWidth, (originalHeight * 0.2f) + indexer * (buttonHeight + buttonMargin), buttonWidth, buttonHeight), "Back", newButtonStyle))
		{
			ChangeState(eMainMenuState.MAIN_MENU);
		}
		indexer++;
		
		GUI.color = new Color(1,1,1, 0.8f);
		GUI.DrawTexture( new Rect(originalWidth * 0.35f, originalHeight * 0.127f, originalWidth * 0.30f, originalHeight * 0.05f), greenBackground);
		GUI.Label( new Rect(originalWidth * 0.443f, originalHeight * 0.1f, originalWidth * 0.10f, originalHeight * 0.1f), "Offline battle");
		
		float areaWidth = originalWidth * 0.50f;
		float areaHeight = originalHeight * 0.50f;
		
		GUILayout.BeginArea( new Rect(originalWidth * 0.14f, originalHeight * 0.25f, areaWidth, areaHeight), string.Empty );
		
		ShowPlayOfflineCreate(areaWidth, areaHeight);
		
		GUILayout.EndArea();
		
		FadeScreen();
	}
	
	/// <summary>
	/// Window callback for GUI.Window id 99, so its rectangles are relative to the window. The
	/// green forumLink label is placed over the run of spaces left in mainText. The label skin
	/// settings are restored before the button is drawn.
	/// </summary>
	void FeedbackWindowGUI(int id)
	{
		string mainText = "Masked Shooters games are supported by \nID forum url:                         , where you can:\n- write suggestions\n- report problems and bugs\n- share your opinion\n- reach the game developer\n... and much more!";
		string forumLink = "forum.id.net";
		
		TextAnchor svAlignment = GUI.skin.label.alignment;
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		
		int svFontSize = GUI.skin.label.fontSize;
		GUI.skin.label.fontSize = 18;
		
		GUI.Label( new Rect(10, 5, originalWidth * 0.2f, originalHeight * 0.09f), mainText);
		GUI.color = Color.green;
		GUI.Label( new Rect(10 + originalWidth * 0.138f, 5 + originalHeight * 0.035f, originalWidth * 0.2f, originalHeight * 0.09f), forumLink);

		GUI.skin.label.alignment = svAlignment;
		GUI.skin.label.fontSize = svFontSize;
		GUI.color = Color.white;
		
		float globalScale = 0.9f;
		float smallerButtonWidth = (originalWidth * 0.2183783f) * globalScale;
		float smallerButtonHeight = (originalHeight * 0.133333333f) * globalScale;
		float buttonMargin = originalHeight * 0.02604167f;
		
		if (GUI.Button( new Rect(originalWidth * 0.25f - smallerButtonWidth * 0.5f, originalHeight * 0.28f, smallerButtonWidth, smallerButtonHeight), "Visit the forum", newButtonStyle ))
		{
			Application.OpenURL("http://forum.id.net/t/masked-shooters-serie-3d-fps-games/247");
		}
	}
	
	/// <summary>
	/// Feedback screen: a Back button to the profile screen plus window 99, whose contents
	/// FeedbackWindowGUI draws.
	/// </summary>
	void OnGUIFeedback()
	{
		float smallBoardAspect = 0.6f;
		GUI.DrawTexture( new Rect(originalWidth * (0.5f - 0.5f * smallBoardAspect), originalHeight * 0.001f, originalWidth * smallBoardAspect, originalWidth * smallBoardAspect  * 0.115f), maskedShootersBanner);
		
		float globalScale = 0.9f;
		float buttonWidth = (originalWidth * 0.2183783f) * globalScale;
		float buttonHeight = (originalHeight * 0.133333333f) * globalScale;
		float buttonMargin = originalHeight * 0.02604167f;
		
		int indexer = 0;
		
		if(GUI.Button( new Rect(originalWidth * 0.955f - buttonWidth, (originalHeight * 0.25f) + indexer * (buttonHeight + buttonMargin), buttonWidth, buttonHeight), "Back", newButtonStyle))
		{
			ChangeState(eMainMenuState.PLAYER_PROFILE);
		}
		indexer++;
		
		GUI.Window(99, new Rect(originalWidth * 0.24f, originalHeight * 0.25f, originalWidth * 0.50f, originalHeight * 0.42f), FeedbackWindowGUI, string.Empty);
	}
	
	/// <summary>
	/// The leaderboard itself is shown and hidden by leaderboardManager from ChangeState. This
	/// screen only draws the banner and a Back button.
	/// </summary>
	void OnGUILeaderboard()
	{
		float smallBoardAspect = 0.6f;
		GUI.DrawTexture( new Rect(originalWidth * (0.5f - 0.5f * smallBoardAspect), originalHeight * 0.01f, originalWidth * smallBoardAspect, originalWidth * smallBoardAspect  * 0.115f), maskedShootersBanner);
		
		float globalScale = 0.9f;
		float buttonWidth = (originalWidth * 0.2183783f) * globalScale;
		float buttonHeight = (originalHeight * 0.133333333f) * globalScale;
		float buttonMargin = originalHeight * 0.02604167f;
		
		int indexer = 0;

		if(GUI.Button( new Rect(originalWidth * 0.955f - buttonWidth, (originalHeight * 0.25f) + indexer * (buttonHeight + buttonMargin), buttonWidth, buttonHeight), "Back", newButtonStyle))
		{
			ChangeState(eMainMenuState.PLAYER_PROFILE);
		}
		indexer++;		
	}	
	
	/// <summary>
	/// Must be called inside GUILayout.BeginArea and EndArea. When createRoom is false it lists the
	/// rooms in allRooms; otherwise it draws the room-creation form that writes to newRoomName,
	/// maxPlayers, gameMode and selectedMap.
	/// </summary>
	void ShowConnectMenu( float areaWidth, float areaHeight )
	{
		GUILayout.Space(10);
	
		if ( createRoom == false )
		{ 
			scroll = GUILayout.BeginScrollView(scroll, GUILayout.Width(areaWidth), GUILayout.Height(areaHeight));
			foreach (RoomInfo game in allRooms)
			{
	    		if (allRooms.Length > 0)
				{ 
		        	GUILayout.BeginHorizontal("box");
				
		        	GUILayout.Label(game.name, GUILayout.Width(areaWidth * 0.3125f));
				
					GUILayout.Label((string)game.customProperties["MapName"], GUILayout.Width(areaWidth * 0.20f));
					
					// Rooms without a "GameMode" property show an empty mode. A room in Deathmatch
					// with 3 of 8 players reads "DM 3/8".
					string gameModeString = game.customProperties.ContainsKey("GameMode") ? (string)game.customProperties["GameMode"] : string.Empty;

		        	GUILayout.Label( gameModeString + " "+ game.playerCount +"/" +game.maxPlayers, GUILayout.Width(areaWidth * 0.16f));
				
		        	GUILayout.FlexibleSpace();
				
		        	if (GUILayout.Button("Join Room", GUILayout.Width(areaWidth * 0.21f)))
		        	{
						// The name checks run and the name is set before the join.
						CheckPlayerNameAndRoom();
						
						PhotonNetwork.playerName = playerName;
						
						// Starts the loading overlay. The outcome arrives in OnJoinedRoom or in
						// OnPhotonJoinRoomFailed.
						connectingToRoom = true;
						
						PhotonNetwork.JoinRoom(game.name);
		        	}
		
		        	GUILayout.EndHorizontal();
				}
			}
		
			if (allRooms.Length == 0)
			{			
				GUILayout.Label("No rooms created...");
			}
			GUILayout.EndScrollView();
		}
		else
		{
			GUILayout.BeginHorizontal(); 
			GUILayout.Label("Room Name: ", GUILayout.Width(areaWidth * 0.27f));
			// The overload with a length limit stops input at 15 characters.
			newRoomName = GUILayout.TextField(newRoomName, 15, GUILayout.Height(areaHeight * 0.10f));
			GUILayout.EndHorizontal();
			
			GUILayout.Space(5);
			
			GUILayout.BeginHorizontal(); 
			GUILayout.Label("Max Players: ", GUILayout.Width(areaWidth * 0.27f));
			
			// One button per option. The currently chosen count is tinted green and the others
			// white, and white is restored after the row.
			for ( int i = 0; i < maxPlayersOptions.Count; i++ )
			{
				if (maxPlayers == maxPlayersOptions[i])
				{
					GUI.color = Color.green;
				}
				else
				{
					GUI.color = Color.white;
				}

				if (GUILayout.Button(maxPlayersOptions[i].ToString(), GUILayout.Width(areaWidth * 0.05625f), GUILayout.Height(areaHeight * 0.10f)))
				{
					maxPlayers = maxPlayersOptions[i];
				}
			}
			GUI.color = Color.white;
			GUILayout.EndHorizontal();
			
			GUILayout.Space(5);
			
			GUILayout.BeginHorizontal(); 
			GUILayout.Label("Game Mode: ", GUILayout.Width(areaWidth * 0.27f));
			
			//Game mode
			if (gameMode == "TDM")
			{
				GUI.color = Color.green;
			}
			if (GUILayout.Button("TeamDeathmatch", GUILayout.Width(areaWidth * 0.3f), GUILayout.Height(areaHeight * 0.10f)))
			{
				gameMode = "TDM";
			}
			GUI.color = Color.white;
			
			if (gameMode == "DM")
			{
				GUI.color = Color.green;
			}
			if (GUILayout.Button("Deathmatch", GUILayout.Width(areaWidth * 0.3f), GUILayout.Height(areaHeight * 0.10f)))
			{
				gameMode = "DM";
			}
			
			GUILayout.EndHorizontal();
			GUI.color = Color.white;
			
			GUILayout.Space(5);

			GUILayout.BeginHorizontal(); 
			mapScroll = GUILayout.BeginScrollView(mapScroll, false, true, GUILayout.Width(areaWidth * 0.50f), GUILayout.Height(areaHeight * 0.50f));
			 
			// The chosen map is tinted green. Clicking a map only stores its index, and the
			// preview beside the list follows it.
			for ( int i = 0; i < allMaps.Count; i++ )
			{
				if (selectedMap == i)
				{
					GUI.color = Color.green;
				}
				else
				{
					GUI.color = Color.white;
				}
				if(GUILayout.Button(allMaps[i].mapName, GUILayout.Height(areaHeight * 0.10f)))
				{
					selectedMap = i;
				}
			}
			GUI.color = Color.white;
			GUILayout.EndScrollView();
			
			GUILayout.Space(10);
			if (allMaps[selectedMap].mapPreview != null)
			{
				GUILayout.Label(allMaps[selectedMap].mapPreview, GUILayout.Width(areaWidth * 0.50f), GUILayout.Height(areaHeight * 0.50f));
			}
			
			GUILayout.EndHorizontal();
			
			GUILayout.FlexibleSpace();
		}
	}
	
	/// <summary>
	/// Same form as the creation branch of ShowConnectMenu without the room name, built from
	/// allOfflineMaps. It shares selectedMap, maxPlayers and gameMode with the online form.
	/// </summary>
	void ShowPlayOfflineCreate(float areaWidth, float areaHeight)
	{
		GUILayout.Space(10);
		
		GUILayout.Space(5);
		
		GUILayout.BeginHorizontal(); 
		GUILayout.Label("Max Players: ", GUILayout.Width(areaWidth * 0.27f));
		
		for ( int i = 0; i < maxPlayersOptions.Count; i++ )
		{
			if (maxPlayers == maxPlayersOptions[i])
			{
				GUI.color = Color.green;
			}
			else
			{
				GUI.color = Color.white;
			}

			if (GUILayout.Button(maxPlayersOptions[i].ToString(), GUILayout.Width(areaWidth * 0.05625f), GUILayout.Height(areaHeight * 0.10f)))
			{
				maxPlayers = maxPlayersOptions[i];
			}
		}
		GUI.color = Color.white;
		GUILayout.EndHorizontal();
		
		GUILayout.Space(5);
		
		GUILayout.BeginHorizontal(); 
		GUILayout.Label("Game Mode: ", GUILayout.Width(areaWidth * 0.27f));
		
		//Game mode
		if (gameMode == "TDM")
		{
			GUI.color = Color.green;
		}
		if (GUILayout.Button("TeamDeathmatch", GUILayout.Width(areaWidth * 0.3f), GUILayout.Height(areaHeight * 0.10f)))
		{
			gameMode = "TDM";
		}
		GUI.color = Color.white;
		
		if (gameMode == "DM")
		{
			GUI.color = Color.green;
		}
		if (GUILayout.Button("Deathmatch", GUILayout.Width(areaWidth * 0.3f), GUILayout.Height(areaHeight * 0.10f)))
		{
			gameMode = "DM";
		}
		
		GUILayout.EndHorizontal();
		GUI.color = Color.white;
		
		GUILayout.Space(5);

		GUILayout.BeginHorizontal(); 
		mapScroll = GUILayout.BeginScrollView(mapScroll, false, true, GUILayout.Width(areaWidth * 0.50f), GUILayout.Height(areaHeight * 0.50f));
		for ( int i = 0; i < allOfflineMaps.Count; i++ )
		{
			if (selectedMap == i)
			{
				GUI.color = Color.green;
			}
			else
			{
				GUI.color = Color.white;
			}
			
			if(GUILayout.Button(allOfflineMaps[i].mapName, GUILayout.Height(areaHeight * 0.10f)))
			{
				selectedMap = i;
			}
		}
		GUI.color = Color.white;
		GUILayout.EndScrollView();
		
		GUILayout.Space(10);
		if (allOfflineMaps[selectedMap].mapPreview != null)
		{
			GUILayout.Label(allOfflineMaps[selectedMap].mapPreview, GUILayout.Width(areaWidth * 0.50f), GUILayout.Height(areaHeight * 0.50f));
		}
		
		GUILayout.EndHorizontal();
		
		GUILayout.FlexibleSpace();
	}
	
	/// <summary>
	/// Has an effect only while connectingToRoom is true. Because fadeValue rises by 1 per second,
	/// the overlay becomes opaque in about 1 second, matching LoadMap's 1-second wait. The loading
	/// image is a fixed 245 × 52 units, centered.
	/// </summary>
	void FadeScreen()
	{
		if (connectingToRoom == true)
		{
			fadeDir = 1;
			fadeValue += fadeDir * Time.deltaTime;
			fadeValue = Mathf.Clamp01(fadeValue);
			
			GUI.color = new Color(1,1,1,fadeValue);
			GUI.DrawTexture(new Rect(0, 0, originalWidth, originalHeight), blackScreen);
			
			float width = 245.0f;
			float height = 52.0f;
			
			GUI.DrawTexture (new Rect(originalWidth * 0.5f - width * 0.5f, originalHeight * 0.5f - height * 0.5f, width, height), lodingTexture);
		}
	}
	
	/// <summary>
	/// Pauses Photon's message queue so network messages are not delivered while the scene changes;
	/// the menu's Start turns it back on. The 1-second wait lets FadeScreen darken the screen
	/// before the scene load is requested.
	/// </summary>
	IEnumerator LoadMap(string sceneName)
	{
		connectingToRoom = true;
		PhotonNetwork.isMessageQueueRunning = false;
				
		fadeDir = 1;
		
		yield return new WaitForSeconds(1);
		
		Application.LoadLevel(sceneName);
		
		Debug.Log("Loading complete");
	}
	
	/// <summary>
	/// Spaces are removed only for the emptiness test. A name made only of spaces becomes "Shooter"
	/// plus 111 to 998, and an empty room name becomes "Room Name" plus a number in the same range.
	/// Other names are kept unchanged.
	/// </summary>
	void CheckPlayerNameAndRoom()
	{
		string tempString = playerName.Replace(" ",string.Empty);
		
		if (tempString ==  string.Empty)
		{
			playerName = "Shooter" + Random.Range(111, 999);
		}
		
		tempString = newRoomName.Replace(" ",string.Empty);
		
		if (tempString ==  string.Empty)
		{
			newRoomName = "Room Name " + Random.Range(111, 999);
		}
	}
	
	/// <summary>
	/// Photon callback, called after both joining and creating. Every client loads the scene named
	/// by the room's "MapName", so all players load the map the creator chose.
	/// </summary>
	void OnJoinedRoom()
	{
		print("Joined room: " + newRoomName);
		
		connectingToRoom = true;
		
		StartCoroutine(LoadMap((string)PhotonNetwork.room.customProperties["MapName"]));
	}
	
	void OnJoinedLobby()
	{
		print("Joined master server");
	}
	
	/// <summary>
	/// Leaving a room, or a failed join or create below, clears connectingToRoom so the loading
	/// overlay stops.
	/// </summary>
	void OnLeftRoom()
	{
		connectingToRoom = false;
	}
	
	void OnPhotonJoinRoomFailed()
	{
		print("Failed on connecting to room");
		connectingToRoom = false;
	}
	
	/// <summary>
	/// Tells GlobalManager that this client is hosting. The map load still goes through
	/// OnJoinedRoom.
	/// </summary>
	void OnCreatedRoom()
	{
		GlobalManager.Instance.OnHostGame();
		Debug.Log("OnCreatedRoom");
	}
	
	void OnPhotonCreateRoomFailed()
	{
		print("Failed on creating room");
		connectingToRoom = false;
	}
	
	void OnPhotonPlayerConnected()
	{
		print("Player connected");
	}
	
	/// <summary>
	/// On a fresh connection, leaves any room that is still joined, stops the overlay and shows
	/// "Connected to server" for 5 seconds on the profile screen.
	/// </summary>
	void OnConnectedToPhoton()
	{
		print("We connected to Photon Cloud");
		
		if (PhotonNetwork.room != null)
		{
			PhotonNetwork.LeaveRoom();
		}
		
		connectingToRoom = false;
		
		connectingStatusMessage = "Connected to server";
		connectingStatusMsgTimer = 5.0f;
	}
	
	void OnDisconnectedFromPhoton()
	{
		print("We disconencted from Photon Cloud");
		
		connectingStatusMessage = "Disconnected from server";
		connectingStatusMsgTimer = 5.0f;
	}
	
	void OnConnectionFail()
	{
		connectingStatusMessage = "Failed to connect to server";
		connectingStatusMsgTimer = 5.0f;
	}
	
	/// <summary>
	/// Quick start fallback: creates a new room from the current form values, which default to map
	/// 0, the preset player count and "DM" unless the player changed them.
	/// </summary>
	void OnPhotonRandomJoinFailed()
	{
		CheckPlayerNameAndRoom();
		
		PhotonNetwork.player.name = playerName;

        Hashtable startProperties = new Hashtable();
        startProperties["MapName"] = allMaps[selectedMap].mapName;
        startProperties["RoundDuration"] = roundDuration;
        startProperties["GameMode"] = gameMode;

        string[] customLobbyProperties = { "MapName", "RoundDuration", "GameMode" };

        RoomOptions roomOptions = new RoomOptions();
        roomOptions.isVisible = true;
        roomOptions.isOpen = true;
        roomOptions.maxPlayers = (byte)maxPlayers;
        roomOptions.customRoomProperties = startProperties;
        roomOptions.customRoomPropertiesForLobby = customLobbyProperties;

        PhotonNetwork.CreateRoom(newRoomName, roomOptions, null);
	}
	
	/// <summary>
	/// Logs out any previous session before each attempt. Names shorter than 2 characters are
	/// replaced by "Shooter" plus four digits. The name is saved to PlayerPrefs, but Awake reuses a
	/// saved name only if it contains "Shooter". The GlobalManager coroutine runs on this
	/// component, so it stops if this menu object is destroyed. connectingProfile makes Update
	/// finish the switch once isLoggedIn becomes true.
	/// </summary>
	void TryRegisterOrLogin( bool idnet = true, bool autologin = false, bool register = false, bool online = true)
	{
		GlobalManager.Instance.LogOut();
		
		if (playerName.Length < 2)
		{
			playerName = "Shooter" + Random.Range(1111, 9999).ToString();
		}
		PlayerPrefs.SetString("Username", playerName);
		
		connectingProfile = true;
		StartCoroutine(GlobalManager.Instance.RequestRegisterData( playerName, idnet, autologin, register, online ));
	}
}
