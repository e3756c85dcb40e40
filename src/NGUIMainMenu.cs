/*
 * Drives the main menu scene. On startup it spawns persistent manager objects once per process and
 * restores options from PlayerPrefs. It then shows either a loading panel, until profile
 * statistics arrive through EventsManager, or the main panel. Navigation goes through the SetPanel
 * coroutine, which hides the old panel, shows the new one and calls OnEnterPanel so that panel's
 * widgets are rebuilt from the shared GlobalManager profile. Clicks are routed by the clicked
 * button's parent name to per-panel handlers that buy, upgrade and equip items and then save the
 * profile. Online play runs a small state machine from Update over Photon, while Photon callbacks
 * clear connectingToRoom or load the map once a room is joined.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GalraTix;

public class NGUIMainMenu : Photon.MonoBehaviour
{
	// STATIC VARIABLES

	private static GameObject globalManagerInstance = null;

	// PUBLIC VARIABLES

	public GameObject globalManagerPrefab;
	public GameObject adsManagerPrefab;
	/// <summary>
	/// Static, so the reference outlives this component when the menu scene is reloaded; Awake
	/// checks it so the ads manager is spawned only once per process, and the same holds for the
	/// other static instance fields.
	/// </summary>
	private static GameObject adsManagerInstance = null;
	public GameObject voManagerPrefab;
	private static GameObject voManagerInstance = null;
	public GameObject antihackPrefab;
	private static GameObject antihackInstance = null;

	// Panels
	public UIWindow upBarPanel;
	public UIWindow mainPanel;
	public UIWindow missionsPanel;
	public UIWindow onlinePanel;
	public UIWindow createPanel;
	public UIWindow searchMatchPanel;
	public UIWindow optionsPanel;
	public UIWindow weaponsPanel;
	public Camera weaponsCamera;
	public UIWindow weaponsEquipPanel;
	public UIWindow armorPanel;
	public UIWindow changeUsernamePanel;
	public UIWindow profilePanel;
	public UIWindow loadingPanel;
	public UIWindow creditsPanel;
	public UIWindow giftPanel;

	// Popup boxes
	public GameObject popupBoxRoot;
	/// <summary>
	/// Tags what the open popup is for: "quit" makes ConfirmButton quit the application and
	/// "message" marks an info box. ClosePopupBox resets it to empty, and OnBackPressed only closes
	/// the popup while it is non-empty.
	/// </summary>
	private string popupBoxState;

	// Menu character
	public GameObject menuMarine;

	// Up bar
	public GameObject upBarSettingsButton;
	public GameObject upBarBackButton;
	public UILabel upBarPlayerNameLabel;
	public UILabel upBarPlayerLevelLabel;
	public UISlider upBarExpSlider;
	public UILabel upBarCashLabel;
	public UITexture upBarAvatarTexture;

	// Username UI
	public UIInput namePopupInput;

	// Chat UI
	public GameObject chatElements;
	public UIInput chatInput;
	public UILabel chatText;
	/// <summary>
	/// Flipped by the main panel's ChatButton and used as the new active state of chatElements.
	/// </summary>
	private bool chatBoxActive;

	// Gifts UI
	public GameObject giftElements;

	// Online match making
	private eMatchMakingState m_matchMakingState = eMatchMakingState.IDLE;
	/// <summary>
	/// Countdown in seconds before the next connect or JoinLobby attempt; 0 means try on the next
	/// frame, and each attempt sets it back to 3.
	/// </summary>
	float connectTimer;
	/// <summary>
	/// Countdown until the room list is scanned again in SEARCHING_ROOMS: 1 second before the first
	/// scan after joining the lobby, then 5 seconds between scans.
	/// </summary>
	float checkRoomsTimer;
	/// <summary>
	/// Seconds spent in UpdateSearchOnlineMatch since the online panel was last entered;
	/// OnEnterPanel resets it.
	/// </summary>
	float matchMakingTimer;
	/// <summary>
	/// Seconds spent in SEARCHING_ROOMS; once it passes 30 the search stops looking and creates its
	/// own room.
	/// </summary>
	float matchMakingSearchRoomsTimer;

	// Options UI
	public UISlider optionsVolumeSlider;
	public UISlider optionsSensitivitySlider;
	public UIToggle optionsLowQualityButton;
	public UIToggle optionsMediumQualityButton;
	public UIToggle optionsHighQualityButton;
	public UIToggle optionsChatToggle;
	public UIToggle invertYAxisToggle;
	public UIToggle antialisingToggle;
	public UIToggle joystickLeftToggle;
	public UIToggle joystickRightToggle;
	public UIInput optionsPlayerNameInput;
	public GameObject optionsRussianLangObj;

	// Weapons UI
	public GameObject[] guiWeaponsList;
	public GameObject[] modelWeaponsList;
	public UILabel selectedWeaponLabel;
	public UILabel selectedWeaponInfoLabel;
	public GameObject weaponUpgradeButton;
	public GameObject weaponLockedSprite;
	public GameObject weaponEquipButton;
	public GameObject weaponUnequipButton;

	// Weapon info UI
	public UISlider damageSlider;
	public UISlider upgradeDamageSlider;
	public UISlider fireRateSlider;
	public UISlider upgradeFireRateSlider;
	public UISlider accuracySlider;
	public UISlider upgradeAccuracySlider;
	public UISlider ammoSlider;
	public UISlider upgradeAmmoSlider;

	// Weapon equip UI
	public GameObject equipSlotOneButton;
	public GameObject equipSlotTwoButton;
	public GameObject equipSlotThreeButton;

	// Armor UI
	public GameObject[] guiArmorList;
	public UILabel selectedArmorPriceLabel;
	public UILabel selectedArmorLabel;
	public UILabel selectedArmorInfoLabel;
	public UILabel selectedArmorEquippedLabel;
	public UITexture selectedArmorTexture;
	public GameObject armorEquipButton, armorBuyButton;

	// Online UI
	public UILabel connectingOnlineLabel;
	public GameObject roomListRow;
	public MenuGameModes Toggles_GameModes;
	public MenuGameLevels Toggles_GameLevels;

	// Profile UI
	public UILabel profileLabel;

	// Missions UI
	public GameObject missionOneObj, missionTwoObj, missionThreeObj;

	// Gifts UI
	public UILabel giftMessageLabel;
	public GameObject giftCashObj;
	public UILabel giftCashLabel;
	public GameObject giftXpObj;
	public UILabel giftXpLabel;

	// PRIVATE VARIABLES

	private bool connectingProfile, connectingToRoom;

	// All available maps
	public List<string> allMaps;

	// Current panel
	private UIWindow currentPanel;

	// Current loading async
	AsyncOperation loadingLevelAsync;

	// Online rooms
	private RoomInfo[] allRooms;
	/// <summary>
	/// Rebuilt on each room scan with only the rooms that still have a free slot; the random
	/// auto-join pick is drawn from it.
	/// </summary>
	private List<RoomInfo> selectedRoomsCache = new List<RoomInfo>();
	/// <summary>
	/// Row objects cloned from roomListRow for the online panel; RefreshRoomList destroys and
	/// rebuilds all of them on every refresh.
	/// </summary>
	private List<GameObject> roomListTable = new List<GameObject>();
	/// <summary>
	/// Seconds until the online panel's list is rebuilt; OnEnterPanel sets it to 0 so the first
	/// rebuild happens on the next frame.
	/// </summary>
	private float refreshRoomListTimer = 3.0f;

	// Selected language
	private string currentLanguage = "English";

	// Selected items
	private int selectedWeapon = -1;
	/// <summary>
	/// Indices into profile.weapons and profile.armors. -1 means nothing is chosen yet, and
	/// WeaponsPanel_UpdateGUI and ArmorPanel_UpdateGUI replace -1 with a default before indexing.
	/// </summary>
	private int selectedArmor = -1;

	/// <summary>
	/// States of the search-match loop in UpdateSearchOnlineMatch. IDLE moves straight to
	/// CONNECTING on the next tick, and JOINING_ROOM waits until connectingToRoom is cleared.
	/// </summary>
	enum eMatchMakingState
	{
		IDLE,
		CONNECTING,
		SEARCHING_ROOMS,
		JOINING_ROOM,
	}

	/// <summary>
	/// Each manager prefab is instantiated only when its static slot is empty and a prefab is
	/// assigned. DontDestroyOnLoad keeps it alive across scene loads, so re-entering the menu
	/// reuses the first copies instead of stacking new ones.
	/// </summary>
	void Awake()
	{
		// Forces normal game speed on entering the menu; LoadMap's WaitForSeconds and the
		// Time.deltaTime timers in Update depend on a non-zero scale.
		Time.timeScale = 1f;

		if (globalManagerInstance == null && globalManagerPrefab)
		{
			globalManagerInstance = Instantiate(globalManagerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			DontDestroyOnLoad(globalManagerInstance);

			// Encrypted prefs are initialised in the same branch as the first global manager, so
			// this runs once per process and not on every menu visit.
			ZPlayerPrefs.Initialize("<PREFS_PASSWORD>", "<PREFS_SALT>");
		}

		if (adsManagerInstance == null && adsManagerPrefab)
		{
			adsManagerInstance = Instantiate(adsManagerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			DontDestroyOnLoad(adsManagerInstance);
		}

		if (voManagerInstance == null && voManagerPrefab)
		{
			voManagerInstance = Instantiate(voManagerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			DontDestroyOnLoad(voManagerInstance);
		}

		if (antihackInstance == null && antihackPrefab)
		{
			antihackInstance = Instantiate(antihackPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			DontDestroyOnLoad(antihackInstance);
		}

		// The popup starts hidden; ShowPopupBox is the only method here that turns it on.
		NGUITools.SetActive(this.popupBoxRoot, false);

		if (GlobalManager.TEST_BUILD)
		{
			NGUITools.SetActive(this.chatElements, false);
		}
		else
		{
			NGUITools.SetActive(this.chatElements, false);
		}

		// roomListRow acts as a template. It stays inactive and is only switched on briefly inside
		// RefreshRoomList while clones are made from it.
		this.roomListRow.gameObject.SetActive(false);
	}

	/// <summary>
	/// Photon's message queue is switched back on here because LoadMap turns it off before leaving
	/// for a level. The event handler is registered before DelayStart can start a profile load that
	/// reports back through OnEvent.
	/// </summary>
	void Start()
	{
		NGUITools.SetActive(this.optionsRussianLangObj, true);

		// Leave mission room
		GlobalManager.Instance.missions.LeaveMission();

		// Leave possible transition room
		PhotonNetwork.isMessageQueueRunning = true;
		PhotonNetwork.autoJoinLobby = true;

		// Register our callback function to be called when data request finishes
		EventsManager.Register(OnEvent);

		RefreshPlayerSettings();
		RefreshUpBarData();

		UpdateMenuCharacterArmor();

		// Defers the panel choice by a short delay, so it runs on a later frame after Start has
		// finished.
		Invoke("DelayStart", 0.01f);
	}

	/// <summary>
	/// When statistics are not loaded, it loads local data, starts the register/login request,
	/// hides the up bar and shows the loading panel; the STATISTICS_LOADED case in OnEvent later
	/// swaps to the main panel. Otherwise it shows the main panel at once.
	/// </summary>
	private void DelayStart()
	{
		// Player data hasn't beed downloaded yet... download it now and show loading screen
		if (GlobalManager.Instance.profile.statisticsLoaded == false)
		{
			GlobalManager.Instance.profile.LoadData(true);
			TryRegisterOrLogin();

			this.upBarPanel.Hide(true);
			StartCoroutine(SetPanel(loadingPanel, null, true, true));
			// Seeds the options name field with the profile's current name so the field matches
			// the up bar.
			optionsPlayerNameInput.value = GlobalManager.Instance.profile.PlayerName;
		}

		// Player data was already downloaded, we can go to main menu
		else
		{
			this.upBarPanel.Show(true);
			StartCoroutine(SetPanel(mainPanel, null, true, true));

			// LastAdTime lives on GlobalManager, so the 60-second gap holds across menu visits.
			// For example, with the last ad at 100 s and now 150 s, no ad is shown; at 161 s one
			// is shown and the stamp moves to 161.
			if (Time.time - GlobalManager.Instance.LastAdTime > 60)
			{
				AdManager.Instance.ShowAd();
				GlobalManager.Instance.LastAdTime = Time.time;
			}
		}

	}

	void OnDestroy()
	{
		EventsManager.UnRegister(OnEvent);
	}

	/// <summary> Updates the menu using values from PlayerPrefs and defaults </summary>
	private void RefreshPlayerSettings()
	{
		// Volume has no fallback: without the key the slider keeps its scene value and
		// AudioListener.volume is left untouched.
		if (PlayerPrefs.HasKey("Volume"))
		{
			this.optionsVolumeSlider.value = (PlayerPrefs.GetFloat("Volume"));
			AudioListener.volume = this.optionsVolumeSlider.value;
		}

		// Sensitivity first takes the global default, and a stored value overrides it.
		this.optionsSensitivitySlider.value = GlobalManager.DEFAULT_SENSITIVITY_FACTOR;
		if (PlayerPrefs.HasKey("Sensitivity"))
		{
			this.optionsSensitivitySlider.value = PlayerPrefs.GetFloat("Sensitivity");
		}

		// The three quality buttons map to the first, middle (Length / 2) and last project levels.
		// With six levels that is 0, 3 and 5; any other current level leaves all three toggles
		// off.
		string[] names = QualitySettings.names;
		int lowLevel = 0;
		int mediumLevel = names.Length / 2;
		int highLevel = names.Length - 1;

		this.optionsLowQualityButton.value = (lowLevel == QualitySettings.GetQualityLevel());
		this.optionsMediumQualityButton.value = (mediumLevel == QualitySettings.GetQualityLevel());
		this.optionsHighQualityButton.value = (highLevel == QualitySettings.GetQualityLevel());

		bool chatEnable = true;
		if (PlayerPrefs.HasKey("ChatEnable"))
		{
			// The HasKey guard makes GetInt's default irrelevant; the local initial value before
			// each check is the real default for a missing key.
			chatEnable = (PlayerPrefs.GetInt("ChatEnable", 1) > 0);
		}
		this.optionsChatToggle.value = chatEnable;

		bool invertYAxis = false;
		if (PlayerPrefs.HasKey("InvertYAxis"))
		{
			invertYAxis = (PlayerPrefs.GetInt("InvertYAxis", 1) > 0);
		}
		this.invertYAxisToggle.value = invertYAxis;

		bool antialising = false;
		if (PlayerPrefs.HasKey("Antialiasing"))
		{
			antialising = (PlayerPrefs.GetInt("Antialiasing", 0) > 0);
		}
		this.antialisingToggle.value = antialising;

		bool joystickLeft = true;
		if (PlayerPrefs.HasKey("JoystickLeft"))
		{
			joystickLeft = (PlayerPrefs.GetInt("JoystickLeft", 1) > 0);
		}
		this.joystickLeftToggle.value = joystickLeft;
		// The right-hand toggle is always set to the opposite of the left-hand one, so exactly one
		// reads true after loading.
		this.joystickRightToggle.value = !joystickLeft;

		if (PlayerPrefs.HasKey("Language"))
		{
			this.currentLanguage = PlayerPrefs.GetString("Language", "English");
		}

		// The language is applied only if I2 Localization knows it. Otherwise the localisation
		// manager keeps its current language, while currentLanguage still holds the stored name.
		if (I2.Loc.LocalizationManager.HasLanguage(currentLanguage, true, true))
		{
			I2.Loc.LocalizationManager.CurrentLanguage = currentLanguage;
		}
	}

	/// <summary> Refresh labels and icons in up bar </summary>
	public void RefreshUpBarData()
	{
		// The settings button is active on every panel. The back button shows only away from the
		// main panel, or hides when no panel has been set yet.
		if (currentPanel == null || currentPanel == mainPanel)
		{
			NGUITools.SetActive(upBarSettingsButton, true);
			NGUITools.SetActive(upBarBackButton, false);
		}

		else
		{
			NGUITools.SetActive(upBarSettingsButton, true);
			NGUITools.SetActive(upBarBackButton, true);

		}

		int level = GlobalManager.Instance.profile.Level;
		int xp = GlobalManager.Instance.profile.Xp;
		// The slider shows progress inside the current level, with GetXpForLevel(level - 1) as the
		// span's start and GetXpForLevel(level) as its end. For example, start 1000, end 2000 and
		// xp 1500 give 0.5; Clamp01 bounds any value outside that span.
		int minXp = GlobalManager.Instance.profile.GetXpForLevel(level - 1);
		int maxXp = GlobalManager.Instance.profile.GetXpForLevel(level);

		float xpAmount = (float)(xp - minXp) / (float)(maxXp - minXp);
		upBarExpSlider.value = Mathf.Clamp01(xpAmount);
		upBarPlayerNameLabel.text = GlobalManager.Instance.profile.PlayerName;
		upBarPlayerLevelLabel.text = "Lvl. " + level;
		upBarCashLabel.text = GlobalManager.Instance.profile.GetCash().ToString();

		// Refresh avatar icon
		string currentArmorName = GlobalManager.Instance.profile.GetActiveArmorNameByClass((int)GlobalDefines.ArmorClass.Mask);
		Texture avatarTexture = GlobalManager.Instance.resources.GetTexture(currentArmorName);
		if (avatarTexture != null)
		{
			upBarAvatarTexture.mainTexture = avatarTexture;
		}

		// The flag is cleared here, so the level-label pulse plays once per level-up and not on
		// every refresh.
		if (GlobalManager.Instance.profile.hasJustLeveledUp)
		{
			GlobalManager.Instance.profile.hasJustLeveledUp = false;
			StartCoroutine(GameUtils.TweenScaleGO(upBarPlayerLevelLabel.gameObject, upBarPlayerLevelLabel.transform.localScale, upBarPlayerLevelLabel.transform.localScale + new Vector3(0.1f, 0.1f, 0.1f), 0.75f, 0.1f));
		}
	}

	/// <summary> Called when volume slider has been changed </summary>
	public void OnVolumeSliderValueChange()
	{
		// Applies the volume immediately and persists it; RefreshPlayerSettings reads it back at
		// the next Start.
		AudioListener.volume = this.optionsVolumeSlider.value;
		PlayerPrefs.SetFloat("Volume", this.optionsVolumeSlider.value);
	}

	/// <summary> Called when sensitivity slider value change </summary>
	public void OnSensitivitySliderValueChange()
	{
		// Only persists the value; RefreshPlayerSettings restores the slider from it.
		PlayerPrefs.SetFloat("Sensitivity", this.optionsSensitivitySlider.value);
	}

	/// <summary> Called when graphics quality toggle has been changed </summary>
	public void OnQualityToggleChange()
	{
		// Starts from the current level, and the last true toggle wins in low, medium, high order.
		// SetQualityLevel and the "Quality" key are written only when the result differs, so
		// repeated calls with the same selection do nothing.
		string[] names = QualitySettings.names;
		int low = 0;
		int medium = names.Length / 2;
		int high = names.Length - 1;

		int newValue = QualitySettings.GetQualityLevel();

		if (optionsLowQualityButton.value == true)
		{
			newValue = low;
		}

		if (optionsMediumQualityButton.value == true)
		{
			newValue = medium;
		}

		if (optionsHighQualityButton.value == true)
		{
			newValue = high;
		}

		if (newValue != QualitySettings.GetQualityLevel())
		{
			QualitySettings.SetQualityLevel(newValue, true);
			PlayerPrefs.SetInt("Quality", newValue);
		}
	}

	/// <summary> Called when chat toggle has been changed </summary>
	public void OnChatToggleChange()
	{
		PlayerPrefs.SetInt("ChatEnable", optionsChatToggle.value ? 1 : 0);
	}

	/// <summary> Called when invert Y axis toggle has been changed </summary>
	public void OnInvertYAxisToggleChange()
	{
		PlayerPrefs.SetInt("InvertYAxis", this.invertYAxisToggle.value ? 1 : 0);
	}

	/// <summary> Called when anti-aliasing toggle has been changed </summary>
	public void OnAntialisingToggleChange()
	{
		PlayerPrefs.SetInt("Antialiasing", this.antialisingToggle.value ? 1 : 0);
	}

	/// <summary> Called when changing hand side toggle has been changed </summary>
	public void OnJoystickToggleChange()
	{
		// Both toggles are read because this handler runs for either one; if both read true, the
		// right toggle, checked last, wins and stores 0.
		if (joystickLeftToggle.value == true)
		{
			PlayerPrefs.SetInt("JoystickLeft", 1);
		}

		if (joystickRightToggle.value == true)
		{
			PlayerPrefs.SetInt("JoystickLeft", 0);
		}
	}

	/// <summary> Called when player name have been changed (onSubmit) on option panel </summary>
	public void OnOptionsPlayerNameChange()
	{
		// Names need at least two characters. Shorter or null input is ignored and the profile
		// keeps its current name.
		if (optionsPlayerNameInput.value != null && optionsPlayerNameInput.value.Length > 1)
		{
			GlobalManager.Instance.profile.PlayerName = optionsPlayerNameInput.value;
			PlayerPrefs.SetString("Username", GlobalManager.Instance.profile.PlayerName);
			RefreshUpBarData();
		}
	}

	/// <summary> Called when androids back button has been pressed </summary>
	private void OnBackPressed()
	{
		// Close popup box
		if (popupBoxRoot.activeInHierarchy == true && !string.IsNullOrEmpty(popupBoxState))
		{
			ClosePopupBox();
		}

		else if (currentPanel == missionsPanel || currentPanel == onlinePanel || currentPanel == weaponsPanel || currentPanel == armorPanel || currentPanel == optionsPanel || currentPanel == changeUsernamePanel || currentPanel == profilePanel || currentPanel == searchMatchPanel || currentPanel == giftPanel)
		{
			StartCoroutine(SetPanel(mainPanel, currentPanel, false, true));
		}

		else if (currentPanel == weaponsEquipPanel)
		{
			StartCoroutine(SetPanel(weaponsPanel, currentPanel, false, true));
		}

		else if (currentPanel == createPanel)
		{
			StartCoroutine(SetPanel(onlinePanel, currentPanel, false, true));
		}

		else if (currentPanel == creditsPanel)
		{
			StartCoroutine(SetPanel(optionsPanel, currentPanel, false, true));
		}

		// Quit game
		else if (currentPanel == mainPanel)
		{
			// Tags the popup so that ConfirmButton in OnPopupBoxClick calls Application.Quit.
			popupBoxState = "quit";
			ShowPopupBox("Are you sure you want to quit ?", true);
		}
	}

	void Update()
	{
		// Escape is ignored while no panel is set or a transition is running, because SetPanel
		// would drop a second request started during a transition.
		if (Input.GetKeyDown(KeyCode.Escape) && currentPanel != null && !settingPanelBusy)
		{
			OnBackPressed();
		}

		// In test builds the backtick key flips the chat elements on and off directly.
		if (Input.GetKeyDown("`") && GlobalManager.TEST_BUILD)
		{
			NGUITools.SetActive(this.chatElements, !this.chatElements.activeInHierarchy);
		}

		// The search panel drives the matchmaking state machine once per frame.
		if (currentPanel == searchMatchPanel)
		{
			UpdateSearchOnlineMatch();
		}

		else if (currentPanel == onlinePanel || currentPanel == createPanel)
		{
			// Losing the Photon connection on the online or create panel sends the player to the
			// search panel in CONNECTING with a zero timer, so a reconnect is tried on the next
			// frame.
			if (!PhotonNetwork.connected)
			{
				connectTimer = 0f;
				m_matchMakingState = eMatchMakingState.CONNECTING;
				connectingOnlineLabel.text = "Connecting...";
				StartCoroutine(SetPanel(searchMatchPanel, currentPanel, false, true));
			}
		}

		// The room list is rebuilt every 3 seconds while connected on the online panel.
		// OnEnterPanel zeroes the timer, so the first rebuild comes on the next frame.
		if (currentPanel == onlinePanel && PhotonNetwork.connected)
		{
			if (refreshRoomListTimer > 0)
			{
				refreshRoomListTimer -= Time.deltaTime;
			}

			else
			{
				refreshRoomListTimer = 3.0f;
				RefreshRoomList();
			}
		}
	}

	private void UpdateSearchOnlineMatch()
	{
		matchMakingTimer += Time.deltaTime;

		switch (m_matchMakingState)
		{
			// IDLE only arms an immediate connect attempt and hands over to CONNECTING.
			case eMatchMakingState.IDLE:
				{
					connectTimer = 0f;
					m_matchMakingState = eMatchMakingState.CONNECTING;
					break;
				}

			case eMatchMakingState.CONNECTING:
				{
					// While disconnected, a connect is attempted at most every 3 seconds, and only
					// when Photon is not already connecting, initialising or disconnecting, so
					// attempts do not overlap.
					if (!PhotonNetwork.connected)
					{
						if (connectTimer > 0f)
						{
							connectTimer -= Time.deltaTime;
						}

						else
						{
							if (PhotonNetwork.connectionState != ConnectionState.Connecting &&
							   PhotonNetwork.connectionState != ConnectionState.InitializingApplication &&
							   PhotonNetwork.connectionState != ConnectionState.Disconnecting)
							{
								PhotonNetwork.PhotonServerSettings.PreferredRegion = CloudRegionCode.eu;
								// Photon keeps clients apart by this version string, so only
								// clients passing the same string meet in the same lobby and
								// rooms.
								PhotonNetwork.ConnectUsingSettings("A1.0.0");
							}

							connectTimer = 3f;
						}
					}

					else
					{
						// Once connected, JoinLobby is retried every 3 seconds until insideLobby
						// is true. In the lobby the scan timers are primed and the online panel is
						// shown; its OnEnterPanel resets the state to IDLE.
						if (!PhotonNetwork.insideLobby)
						{
							if (connectTimer > 0f)
							{
								connectTimer -= Time.deltaTime;
							}

							else
							{
								PhotonNetwork.JoinLobby();
								connectTimer = 3f;
							}
						}

						else
						{
							this.checkRoomsTimer = 1f;
							this.matchMakingSearchRoomsTimer = 0f;
							StartCoroutine(SetPanel(onlinePanel, currentPanel, false, true));
						}
					}
					break;
				}

			case eMatchMakingState.SEARCHING_ROOMS:
				{
					matchMakingSearchRoomsTimer += Time.deltaTime;

					// After 30 seconds without a room, it creates an open, visible TDM room on a
					// random allMaps entry with 8 slots and 300-second rounds. Integer
					// Random.Range(1111, 9999) gives 1111 to 9998, so names look like Room4821.
					// The three properties are also published to the lobby so room lists can read
					// map, duration and mode.
					if (matchMakingSearchRoomsTimer > 30f)
					{
						// Create new room, so we wont search room anymore
						string roomName = "Room" + UnityEngine.Random.Range(1111, 9999);
						int maxPlayers = 8;
						string gamemode = "TDM";
						int roundDuration = 5 * 60;

						PhotonNetwork.player.name = GlobalManager.Instance.profile.PlayerName;

						ExitGames.Client.Photon.Hashtable roomOptions = new ExitGames.Client.Photon.Hashtable();
						roomOptions.Add("MapName", allMaps[UnityEngine.Random.Range(0, allMaps.Count)]);
						roomOptions.Add("RoundDuration", roundDuration);
						roomOptions.Add("GameMode", gamemode);

						string[] customRoomPropertiesForLobby = new string[3] { "MapName", "RoundDuration", "GameMode" };
						RoomOptions ro = new RoomOptions()
						{
							isVisible = true,
							isOpen = true,
							maxPlayers = (byte)maxPlayers,
							customRoomProperties = roomOptions,
							customRoomPropertiesForLobby = customRoomPropertiesForLobby
						};

						PhotonNetwork.CreateRoom(roomName, ro, null);
						connectingToRoom = true;
						m_matchMakingState = eMatchMakingState.JOINING_ROOM;
					}

					// Otherwise, update list of available rooms
					if (checkRoomsTimer > 0f)
					{
						this.checkRoomsTimer -= Time.deltaTime;
					}

					else
					{
						// Only rooms with a free slot are kept: a 7/8 room is a candidate, an 8/8
						// room is skipped.
						selectedRoomsCache.Clear();

						RoomInfo[] roomsArray = PhotonNetwork.GetRoomList();
						for (int i = 0; i < roomsArray.Length; ++i)
						{
							RoomInfo curRoom = roomsArray[i];

							string mapName = curRoom.customProperties["MapName"] != null ? (string)curRoom.customProperties["MapName"] : string.Empty;

							if (curRoom.playerCount < curRoom.maxPlayers)
							{
								this.selectedRoomsCache.Add(curRoom);
							}
						}

						// Some rooms available, join a random one
						if (this.selectedRoomsCache.Count > 0)
						{
							GlobalManager.Instance.OnlineGame = true;
							var selectedIndex = UnityEngine.Random.Range(0, this.selectedRoomsCache.Count);
							PhotonNetwork.JoinRoom(this.selectedRoomsCache[selectedIndex].name);
							PhotonNetwork.playerName = GlobalManager.Instance.profile.PlayerName;
							connectingToRoom = true;
							m_matchMakingState = eMatchMakingState.JOINING_ROOM;
						}

						checkRoomsTimer = 5f;
					}

					break;
				}

			case eMatchMakingState.JOINING_ROOM:
				{
					// connectingToRoom is cleared by the join-failed, create-failed and left-room
					// callbacks; when that happens, the search returns to IDLE and the online
					// panel. A successful join reaches OnJoinedRoom instead, which loads the map.
					if (!connectingToRoom)
					{
						m_matchMakingState = eMatchMakingState.IDLE;
						StartCoroutine(SetPanel(onlinePanel, currentPanel, false, true));
					}
					break;
				}
		}
	}

	/// <summary>
	/// Shared click handler that routes by the clicked button's parent object name, so a button's
	/// behaviour depends on where it sits in the hierarchy. Buttons under any other parent, such as
	/// the up bar, fall to the last branch, which is ignored while loading.
	/// </summary>
	public void OnClick()
	{
		GameObject go = UIButton.current.gameObject;
		GameObject parent = UIButton.current.transform.parent.gameObject;

		string buttonName = go.name;
		string parentName = parent.name;

		if (parentName == "MainPanel")
		{
			HandleMainPanelClick(buttonName);
		}

		else if (parentName == "OnlinePanel")
		{
			HandleOnlinePanelClick(buttonName);
		}

		else if (parentName == "CreatePanel")
		{
			HandleCreatePanelClick(buttonName);
		}

		else if (parentName == "WeaponsPanel")
		{
			HandleWeaponsPanelClick(buttonName);
		}

		else if (parentName == "WeaponEquipPanel")
		{
			HandleWeaponsEquipPanelClick(buttonName);
		}

		else if (parentName == "ArmorPanel")
		{
			HandleArmorPanelClick(buttonName);
		}

		else if (parentName == "OptionsPanel")
		{
			// Language buttons store the choice and apply it at once if I2 Localization has that
			// language, using the same check as RefreshPlayerSettings.
			if (buttonName == "CreditsButton")
			{
				StartCoroutine(SetPanel(creditsPanel, currentPanel, false, true));
			}

			else if (buttonName == "EnglishButton")
			{
				this.currentLanguage = "English";
				PlayerPrefs.SetString("Language", this.currentLanguage);
				if (I2.Loc.LocalizationManager.HasLanguage(currentLanguage, true, true))
				{
					I2.Loc.LocalizationManager.CurrentLanguage = currentLanguage;
				}
			}

			else if (buttonName == "RussianButton")
			{
				this.currentLanguage = "Russian";
				PlayerPrefs.SetString("Language", this.currentLanguage);
				if (I2.Loc.LocalizationManager.HasLanguage(currentLanguage, true, true))
				{
					I2.Loc.LocalizationManager.CurrentLanguage = currentLanguage;
				}
			}

		}

		else if (parentName == "GiftPanel")
		{
			HandleGiftPanelClick(buttonName);
		}

		else if (currentPanel != loadingPanel)
		{
			// Settings opens only while the back button is hidden, which RefreshUpBarData arranges
			// on the main panel or before any panel is set.
			if (buttonName == "SettingsButton" && !upBarBackButton.activeInHierarchy)
			{
				StartCoroutine(SetPanel(optionsPanel, currentPanel, false, true));
			}

			else if (buttonName == "BackButton")
			{
				OnBackPressed();
			}
		}
	}

	/// <summary> Updates the locked/unlocked state of a button depending if build is full or demo </summary>
	private void UpdateLockedButton(GameObject obj)
	{
		// In demo builds the "Label" child is hidden and the "Locked" child shown; full builds get
		// the reverse. Both children are found by name anywhere under obj.
		GameObject labelObj = GalraTix.Utils.FindGameObjectChildrenRecursively(obj, "Label");
		NGUITools.SetActive(labelObj, !GlobalManager.IS_DEMO);

		GameObject lockedObj = GalraTix.Utils.FindGameObjectChildrenRecursively(obj, "Locked");
		NGUITools.SetActive(lockedObj, GlobalManager.IS_DEMO);
	}

	/// <summary> Updates missions data </summary>
	private void MissionsPanel_UpdateGUI()
	{
		// Each of the three mission slots is shown only when its mission exists. Its description,
		// cash and xp labels are found by child name and filled, and its play button is marked
		// locked in demo builds.
		MissionsManager missionsManager = GlobalManager.Instance.missions;

		if (missionsManager.MissionOne != null)
		{
			NGUITools.SetActive(missionOneObj, true);
			UILabel txtMissionOne = GalraTix.Utils.FindGameObjectChildrenRecursively(missionOneObj, "MissionText").GetComponent<UILabel>();
			UILabel txtNovacoinsOne = GalraTix.Utils.FindGameObjectChildrenRecursively(missionOneObj, "RewardCashLabel").GetComponent<UILabel>();
			UILabel txtXpOne = GalraTix.Utils.FindGameObjectChildrenRecursively(missionOneObj, "RewardXpLabel").GetComponent<UILabel>();

			txtMissionOne.text = missionsManager.MissionOne.GetDescriptionText();
			txtNovacoinsOne.text = "" + missionsManager.MissionOne.rewardCash;
			txtXpOne.text = "" + missionsManager.MissionOne.rewardXp;

			GameObject buttonOne = GalraTix.Utils.FindGameObjectChildrenRecursively(missionOneObj, "PlayButton");
			UpdateLockedButton(buttonOne);
		}

		else
		{
			NGUITools.SetActive(missionOneObj, false);
		}

		if (missionsManager.MissionTwo != null)
		{
			NGUITools.SetActive(missionTwoObj, true);
			UILabel txtMissionTwo = GalraTix.Utils.FindGameObjectChildrenRecursively(missionTwoObj, "MissionText").GetComponent<UILabel>();
			UILabel txtNovacoinsTwo = GalraTix.Utils.FindGameObjectChildrenRecursively(missionTwoObj, "RewardCashLabel").GetComponent<UILabel>();
			UILabel txtXpTwo = GalraTix.Utils.FindGameObjectChildrenRecursively(missionTwoObj, "RewardXpLabel").GetComponent<UILabel>();

			txtMissionTwo.text = missionsManager.MissionTwo.GetDescriptionText();
			txtNovacoinsTwo.text = "" + missionsManager.MissionTwo.rewardCash;
			txtXpTwo.text = "" + missionsManager.MissionTwo.rewardXp;

			GameObject buttonTwo = GalraTix.Utils.FindGameObjectChildrenRecursively(missionTwoObj, "PlayButton");
			UpdateLockedButton(buttonTwo);
		}

		else
		{
			NGUITools.SetActive(missionTwoObj, false);
		}

		if (missionsManager.MissionThree != null)
		{
			NGUITools.SetActive(missionThreeObj, true);
			UILabel txtMissionThree = GalraTix.Utils.FindGameObjectChildrenRecursively(missionThreeObj, "MissionText").GetComponent<UILabel>();
			UILabel txtNovacoinsThree = GalraTix.Utils.FindGameObjectChildrenRecursively(missionThreeObj, "RewardCashLabel").GetComponent<UILabel>();
			UILabel txtXpThree = GalraTix.Utils.FindGameObjectChildrenRecursively(missionThreeObj, "RewardXpLabel").GetComponent<UILabel>();

			txtMissionThree.text = missionsManager.MissionThree.GetDescriptionText();
			txtNovacoinsThree.text = "" + missionsManager.MissionThree.rewardCash;
			txtXpThree.text = "" + missionsManager.MissionThree.rewardXp;

			GameObject buttonThree = GalraTix.Utils.FindGameObjectChildrenRecursively(missionThreeObj, "PlayButton");
			UpdateLockedButton(buttonThree);
		}

		else
		{
			NGUITools.SetActive(missionThreeObj, false);
		}
	}

	/// <summary> Plays missions ( or first level in campaign ) </summary>
	public void OnPlayMissionClick()
	{
		// Demo builds stop here with a message popup. Otherwise it starts a fixed offline setup:
		// Factory, TDM, 300-second rounds, 4 players and all weapons, passed to the level through
		// GameManager's static fields.
		if (GlobalManager.IS_DEMO)
		{
			popupBoxState = "message";
			ShowPopupBox("Single-player missions are not available in demo version.", false);
			return;
		}

		GlobalManager.Instance.OnlineGame = false;
		GameManager.playerName = GlobalManager.Instance.profile.PlayerName;

		GameManager.mapName = "Factory";
		GameManager.roundDuration = 300;
		GameManager.gameMode = "TDM";
		GameManager.maxPlayers = 4;
		GameManager.gameWeaponMode = "All weapons";
		GlobalManager.Instance.OnNewSPGame();
		StartCoroutine(LoadMap(GameManager.mapName));
	}

	public void OnPlayMissionOneClick()
	{
		if (GlobalManager.IS_DEMO)
		{
			popupBoxState = "message";
			ShowPopupBox("Single-player missions are not available in demo version.", false);
			return;
		}

		MissionsManager missionsManager = GlobalManager.Instance.missions;

		// Ignored while connectingToRoom is set, which LoadMap does, so a second click during
		// loading does not start another load. mapId indexes allMaps, so it must be below
		// allMaps.Count.
		if (missionsManager.MissionOne != null && !connectingToRoom)
		{
			GlobalManager.Instance.OnlineGame = false;
			GameManager.playerName = GlobalManager.Instance.profile.PlayerName;

			GameManager.mapName = this.allMaps[missionsManager.MissionOne.mapId];
			GameManager.roundDuration = 300;
			GameManager.gameMode = "Mission";
			GameManager.maxPlayers = 4;
			GameManager.gameWeaponMode = "All weapons";
			GlobalManager.Instance.OnNewSPGame();

			StartCoroutine(LoadMap(GameManager.mapName));

			// Set after StartCoroutine: the coroutine runs up to its first yield immediately, but
			// the scene only loads after the one-second wait, so the id is in place before the
			// level starts.
			GameManager.missionId = missionsManager.MissionOne.missionId;
		}
	}

	public void OnPlayMissionTwoClick()
	{
		if (GlobalManager.IS_DEMO)
		{
			popupBoxState = "message";
			ShowPopupBox("Single-player missions are not available in demo version.", false);
			return;
		}

		MissionsManager missionsManager = GlobalManager.Instance.missions;

		// Same flow as mission one, using MissionTwo's map and id.
		if (missionsManager.MissionTwo != null && !connectingToRoom)
		{
			GlobalManager.Instance.OnlineGame = false;
			GameManager.playerName = GlobalManager.Instance.profile.PlayerName;

			GameManager.mapName = this.allMaps[missionsManager.MissionTwo.mapId];
			GameManager.roundDuration = 300;
			GameManager.gameMode = "Mission";
			GameManager.maxPlayers = 4;
			GameManager.gameWeaponMode = "All weapons";
			GlobalManager.Instance.OnNewSPGame();

			StartCoroutine(LoadMap(GameManager.mapName));

			GameManager.missionId = missionsManager.MissionTwo.missionId;
		}
	}

	public void OnPlayMissionThreeClick()
	{
		if (GlobalManager.IS_DEMO)
		{
			popupBoxState = "message";
			ShowPopupBox("Single-player missions are not available in demo version.", false);
			return;
		}

		MissionsManager missionsManager = GlobalManager.Instance.missions;

		// Same flow as mission one, using MissionThree's map and id.
		if (missionsManager.MissionThree != null && !connectingToRoom)
		{
			GlobalManager.Instance.OnlineGame = false;
			GameManager.playerName = GlobalManager.Instance.profile.PlayerName;

			GameManager.mapName = this.allMaps[missionsManager.MissionThree.mapId];
			GameManager.roundDuration = 300;
			GameManager.gameMode = "Mission";
			GameManager.maxPlayers = 4;
			GameManager.gameWeaponMode = "All weapons";
			GlobalManager.Instance.OnNewSPGame();

			StartCoroutine(LoadMap(GameManager.mapName));

			GameManager.missionId = missionsManager.MissionThree.missionId;
		}
	}

	/// <summary> On join a selected room </summary>
	public void OnJoinRoomClick()
	{
		// Reads the room name from the "Room Name" label beside the clicked Join button in the
		// same row, as RefreshRoomList filled it. connectingToRoom blocks repeat joins until a
		// Photon callback clears it.
		if (!connectingToRoom)
		{
			GameObject go = UIButton.current.gameObject;
			GameObject parent = UIButton.current.transform.parent.gameObject;
			string roomName = parent.transform.Find("Room Name").GetComponent<UILabel>().text;

			GlobalManager.Instance.OnlineGame = true;
			PhotonNetwork.JoinRoom(roomName);
			PhotonNetwork.playerName = GlobalManager.Instance.profile.PlayerName;
			connectingToRoom = true;
			m_matchMakingState = eMatchMakingState.JOINING_ROOM;
			connectingOnlineLabel.text = I2.Loc.ScriptLocalization.Get("Joining room") + "...";
			StartCoroutine(SetPanel(searchMatchPanel, currentPanel, false, true));
		}
	}

	/// <summary> Updates Menu panel, called before showing this panel </summary>
	private void MenuPanel_UpdateGUI()
	{
		GiftManager giftManager = GlobalManager.Instance.gifts;
		PlayerProfile profile = GlobalManager.Instance.profile;

		// Generate level gift
		if (profile.LevelGiftCollected < profile.Level)
		{
			string id = "LevelUp" + (profile.LevelGiftCollected + 1);
			giftManager.AddGift(id.GetHashCode(), I2.Loc.ScriptLocalization.Get("Congratulations for Level") + " " + (profile.LevelGiftCollected + 1) + "!", 0, 500 + 100 * (profile.LevelGiftCollected + 1), Gift_CollectLevelUpReward);
		}

		// Generate daily gift
		DateTime date = DateTime.Now;
		// The daily gift is offered while the stored day-of-year differs from today, and only the
		// day number is compared. Rewards cycle on day mod 3: day 100 gives 100 % 3 = 1, so 250
		// cash and 400 xp.
		int curDayId = date.DayOfYear;

		if (profile.DailyGiftDayOfYear != curDayId)
		{
			string id = "DailyGift";
			giftManager.AddGift(id.GetHashCode(), I2.Loc.ScriptLocalization.Get("Daily gift") + "!", 200 + (curDayId % 3) * 50, 300 + (curDayId % 3) * 100, Gift_CollectDailyGiftReward);
		}

		// If there are some gifts, show gift box
		bool hasGifts = (giftManager.GetGift() != null);
		NGUITools.SetActive(giftElements, hasGifts);
	}

	/// <summary> Collects level up reward ( Link to GiftManager's delegate CollectGift ) </summary>
	public static void Gift_CollectLevelUpReward(GiftManager.Gift gift)
	{
		// Being static, it needs no menu instance when invoked as the gift's callback. Increasing
		// LevelGiftCollected makes the next missed level eligible on the next main-panel entry;
		// rewards are applied and the profile saved.
		PlayerProfile profile = GlobalManager.Instance.profile;

		profile.LevelGiftCollected++;
		profile.AddCash(gift.cashReward);
		profile.AddXp(gift.xpReward);
		profile.SaveData();
	}

	/// <summary> Collects daily gift with some reward ( Link to GiftManager's delegate CollectGift ) </summary>
	public static void Gift_CollectDailyGiftReward(GiftManager.Gift gift)
	{
		PlayerProfile profile = GlobalManager.Instance.profile;

		// Storing today's DayOfYear stops MenuPanel_UpdateGUI from offering the daily gift again
		// until the day number changes.
		DateTime date = DateTime.Now;
		int curDayId = date.DayOfYear;

		profile.DailyGiftDayOfYear = curDayId;
		profile.AddCash(gift.cashReward);
		profile.AddXp(gift.xpReward);
		profile.SaveData();
	}

	/// <summary> Handle clicks in main menu panel </summary>
	private void HandleMainPanelClick(string buttonName)
	{
		if (buttonName == "PlayCampaignButton")
		{
			StartCoroutine(SetPanel(missionsPanel, currentPanel, false, true));
		}

		else if (buttonName == "PlayOnlineButton")
		{
			// Online play goes through the search panel's connect loop when disconnected;
			// otherwise it opens the room list directly.
			if (!PhotonNetwork.connected)
			{
				connectTimer = 0f;
				m_matchMakingState = eMatchMakingState.CONNECTING;
				connectingOnlineLabel.text = "Connecting...";
				StartCoroutine(SetPanel(searchMatchPanel, currentPanel, false, true));
			}
			else
			{
				StartCoroutine(SetPanel(onlinePanel, currentPanel, false, true));
			}
		}

		else if (buttonName == "WeaponsButton")
		{
			StartCoroutine(SetPanel(weaponsPanel, currentPanel, false, true));
		}

		else if (buttonName == "ArmorButton")
		{
			StartCoroutine(SetPanel(armorPanel, currentPanel, false, true));
		}

		else if (buttonName == "ProfileButton")
		{
			StartCoroutine(SetPanel(profilePanel, currentPanel, false, true));
		}

		else if (buttonName == "ChatButton")
		{
			this.chatBoxActive = !this.chatBoxActive;
			NGUITools.SetActive(chatElements, this.chatBoxActive);
		}

		else if (buttonName == "GiftBox")
		{
			StartCoroutine(SetPanel(giftPanel, currentPanel, false, true));
		}

		else if (buttonName == "GalraTix" && GlobalManager.IS_DEMO)
		{
			Application.OpenURL("http://galratix.com/");
		}
	}

	/// <summary> Called when chat input submits new message </summary>
	public void OnChatSendMessage()
	{
		string str = chatInput.value;

		// Empty input is ignored. Only text starting with '/' is interpreted, and only in test
		// builds; any other non-empty text, command or not, is just cleared from the input.
		if (str.Length == 0)
		{
			return;
		}

		// Server command
		if (str[0] == '/')
		{
			// The text after the slash is split on single spaces, so "/addcash 500" gives
			// "addcash" and "500".
			string[] spl = str.Substring(1).Split(' ');

			if (GlobalManager.TEST_BUILD)
			{
				Debug.Log("Handle message " + str);

				if (spl[0] == "resetsave")
				{
					GlobalManager.Instance.profile.ResetData();
					GlobalManager.Instance.profile.SaveData();
					RefreshUpBarData();
					Debug.Log("Reset save");
				}

				if (spl[0] == "addcash")
				{
					// The argument counts only when exactly two parts exist: "/addcash" alone adds
					// 1000. int.Parse throws on non-numeric text.
					int newCash = (spl.Length == 2 ? int.Parse(spl[1]) : 1000);
					GlobalManager.Instance.profile.AddCash(newCash);
					RefreshUpBarData();
					Debug.Log("Add cash " + newCash);
				}

				if (spl[0] == "addxp")
				{
					int newXp = (spl.Length == 2 ? int.Parse(spl[1]) : 1000);
					GlobalManager.Instance.profile.AddXp(newXp);
					RefreshUpBarData();
					Debug.Log("Add xp " + newXp);
				}

				if (spl[0] == "unlockall")
				{
					// Unlocks each weapon in memory and raises upgrade 0 to 1, which the weapons
					// panel treats as owned.
					for (int j = 0; j < GlobalManager.Instance.profile.weapons.Length; ++j)
					{
						PlayerProfile.ProfileWeapon weapon = GlobalManager.Instance.profile.weapons[j];
						weapon.unlocked = true;
						if (weapon.upgrade == 0)
							weapon.upgrade = 1;
					}
				}

				if (spl[0] == "mission")
				{
					int mapId = (spl.Length >= 2 ? int.Parse(spl[1]) : 0);
					int missionType = (spl.Length >= 3 ? int.Parse(spl[2]) : 1);
					int todo = (spl.Length >= 4 ? int.Parse(spl[3]) : 10);
					int progress = (spl.Length >= 5 ? int.Parse(spl[4]) : 1);
					int maxPlayers = (spl.Length >= 6 ? int.Parse(spl[5]) : 4);

					MissionsManager missionsManager = GlobalManager.Instance.missions;

					if (missionsManager.MissionOne != null)
					{
						missionsManager.MissionOne.mapId = mapId;
						missionsManager.MissionOne.missionType = (MissionsManager.MissionType)missionType;
						missionsManager.MissionOne.todo = todo;
						missionsManager.MissionOne.progress = progress;
						missionsManager.MissionOne.maxPlayers = maxPlayers;
					}
				}

				if (spl[0] == "invulnerable" || spl[0] == "god")
				{
					GlobalManager.PLAYER_INVULNERABLE = !GlobalManager.PLAYER_INVULNERABLE;
				}
			}
		}

		chatInput.value = string.Empty;
	}

	/// <summary> Handle clicks in online panel </summary>
	private void HandleOnlinePanelClick(string buttonName)
	{
		if (buttonName == "CreateButton")
		{
			StartCoroutine(SetPanel(createPanel, currentPanel, false, true));
		}

		else if (buttonName == "QuickPlayButton" && !connectingToRoom)
		{
			GlobalManager.Instance.OnlineGame = true;
			PhotonNetwork.player.name = GlobalManager.Instance.profile.PlayerName;
			PhotonNetwork.JoinRandomRoom();
			connectingToRoom = true;
			m_matchMakingState = eMatchMakingState.JOINING_ROOM;
			connectingOnlineLabel.text = I2.Loc.ScriptLocalization.Get("Joining room") + "...";
			StartCoroutine(SetPanel(searchMatchPanel, currentPanel, false, true));
		}
	}


	/// <summary> Handle clicks in create panel </summary>
	private void HandleCreatePanelClick(string buttonName)
	{
		if (buttonName == "StartButton" && !connectingToRoom)
		{
			// Reseeds Unity's random generator from time values before picking the room number.
			// For example, 12 s since startup, second 30, millisecond 500 and minute 4 give seed
			// 546.
			UnityEngine.Random.InitState((int)Time.realtimeSinceStartup + DateTime.Now.Second + DateTime.Now.Millisecond + DateTime.Now.Minute);
			string roomName = "Room" + UnityEngine.Random.Range(1111, 9999);
			int maxPlayers = 8;
			string gamemode = GetGameModeFromToggle();
			int roundDuration = 5 * 60;

			PhotonNetwork.player.name = GlobalManager.Instance.profile.PlayerName;

			ExitGames.Client.Photon.Hashtable roomOptions = new ExitGames.Client.Photon.Hashtable();

			// Map and mode come from the create panel's toggles; duration and slots are fixed at
			// 300 seconds and 8 players.
			roomOptions.Add("MapName", GetGameLevelFromToggle());
			roomOptions.Add("RoundDuration", roundDuration);
			roomOptions.Add("GameMode", gamemode);

			string[] customRoomPropertiesForLobby = new string[3] { "MapName", "RoundDuration", "GameMode" };

			RoomOptions ro = new RoomOptions()
			{
				isVisible = true,
				isOpen = true,
				maxPlayers = (byte)maxPlayers,
				customRoomProperties = roomOptions,
				customRoomPropertiesForLobby = customRoomPropertiesForLobby
			};

			GlobalManager.Instance.OnlineGame = true;
			PhotonNetwork.CreateRoom(roomName, ro, null);
			connectingToRoom = true;
			m_matchMakingState = eMatchMakingState.JOINING_ROOM;
			connectingOnlineLabel.text = I2.Loc.ScriptLocalization.Get("Joining room") + "...";
			StartCoroutine(SetPanel(searchMatchPanel, currentPanel, false, true));
		}
	}

	public void OnGameModeToggle()
	{
	}

	public void OnGameLevelToggle()
	{
	}

	/// <summary> Get selected game mode from toggle </summary>
	private string GetGameModeFromToggle()
	{
		// The first true toggle wins in DM, TDM, DOOM order; with none selected the mode falls
		// back to DM.
		if (Toggles_GameModes.DeathMatch.value == true)
		{
			return "DM";
		}

		if (Toggles_GameModes.TeamDeathMatch.value == true)
		{
			return "TDM";
		}

		if (Toggles_GameModes.DoomsdayMatch.value == true)
		{
			return "DOOM";
		}

		return "DM";
	}

	/// <summary> Get selected game level from toggle </summary>
	private string GetGameLevelFromToggle()
	{
		// Same first-match rule over the five map toggles, defaulting to Factory.
		if (Toggles_GameLevels.factoryMap.value == true)
		{
			return "Factory";
		}

		if (Toggles_GameLevels.shipMap.value == true)
		{
			return "Ship";
		}

		if (Toggles_GameLevels.snowMap.value == true)
		{
			return "Snow";
		}

		if (Toggles_GameLevels.mazeMap.value == true)
		{
			return "Maze";
		}

		if (Toggles_GameLevels.mapMap.value == true)
		{
			return "Map";
		}

		return "Factory";
	}

	/// <summary> On some weapon on main weapon panel is clicked - save selected weapon </summary>
	public void WeaponsPanel_OnWeaponClick()
	{
		// The clicked grid item's object name must equal a profile weaponName; with no match the
		// previous selection is kept.
		GameObject go = UIButton.current.gameObject;
		string name = go.name;
		PlayerProfile profile = GlobalManager.Instance.profile;

		for (int i = 0; i < profile.weapons.Length; ++i)
		{
			if (name == profile.weapons[i].weaponName)
			{
				selectedWeapon = i;
			}
		}

		WeaponsPanel_UpdateGUI();
	}


	/// <summary> Updates weapon grid and selected weapon stats </summary>
	private void WeaponsPanel_UpdateGUI()
	{
		PlayerProfile profile = GlobalManager.Instance.profile;

		// With no selection yet, the first profile weapon is shown.
		if (selectedWeapon < 0)
		{
			selectedWeapon = 0;
		}

		PlayerProfile.ProfileWeapon selProfileWep = profile.weapons[selectedWeapon];
		WeaponInfo selWeapon = GlobalDefines.GetWeaponInfo(selProfileWep.weaponName);

		// Go through grid items and show which weapon is equipped, locked or active
		foreach (GameObject item in guiWeaponsList)
		{
			// Clearing tweenTarget stops the button's own colour tween from overriding the
			// background colour set below.
			item.GetComponent<UIButton>().tweenTarget = null;

			PlayerProfile.ProfileWeapon pWeapon = profile.GetProfileWeaponByName(item.name);
			WeaponInfo w = GlobalDefines.GetWeaponInfo(pWeapon.weaponName);

			// Weapons unlock here once the player's level reaches requiredLevel; the change is
			// written to the in-memory profile while the grid is drawn.
			if (pWeapon.unlocked == false && profile.Level >= w.requiredLevel)
			{
				pWeapon.unlocked = true;
			}

			bool isActive = (item.name == selProfileWep.weaponName);

			GameObject borderObj = Utils.FindGameObjectChildrenRecursively(item, "Border");
			UITexture borderTexture = borderObj.GetComponent<UITexture>();
			borderTexture.enabled = isActive;

			GameObject bgObj = Utils.FindGameObjectChildrenRecursively(item, "Background");
			UISprite bg = bgObj.GetComponent<UISprite>();
			bg.color = isActive ? new Color(1, 1, 1) : new Color(0.75f, 0.75f, 0.75f);

			UILabel eqLabel = Utils.FindGameObjectChildrenRecursively(item, "Label").GetComponent<UILabel>();
			// Owned items show their slot number, e.g. "2" for slot two; unequipped or locked
			// items show nothing.
			eqLabel.text = pWeapon.unlocked ? (pWeapon.equipped > 0 ? pWeapon.equipped.ToString() : string.Empty) : string.Empty;

			GameObject lockedSprite = Utils.FindGameObjectChildrenRecursively(item, "Locked");
			lockedSprite.SetActive(pWeapon.unlocked == false);
		}

		// Show weapon models
		foreach (GameObject model in modelWeaponsList)
		{
			bool isActive = (model.name == selProfileWep.weaponName);
			model.SetActive(isActive);
		}

		// Show info about selected weapon
		selectedWeaponLabel.text = selWeapon.aliasWeaponName;
		selectedWeaponInfoLabel.text = selProfileWep.unlocked == false ? I2.Loc.ScriptLocalization.Get("Locked! Required level") + " " + selWeapon.requiredLevel : string.Empty;

		int maxUpgrade = selWeapon.GetMaxUpgrade();
		int curUpgradeLevel = selProfileWep.upgrade;
		WeaponStats curStats = selWeapon.GetStatsForUpgrade(curUpgradeLevel);

		// Get [0..1] real value for sliders
		// All values are in [0..100] range, but we just have to set [0..1]
		float damageVal = curStats.damage / 100.0f;
		float rateVal = curStats.fireRate / 100.0f;
		float accVal = curStats.accuracy / 100.0f;
		float ammoVal = curStats.ammo / 100.0f;

		// Refresh stats sliders
		damageSlider.value = damageVal;
		fireRateSlider.value = rateVal;
		accuracySlider.value = accVal;
		ammoSlider.value = ammoVal;

		// Next slider value is almost the same as current one if next upgrade does not exist
		if (curUpgradeLevel == 0 || curUpgradeLevel == maxUpgrade)
		{
			upgradeDamageSlider.value = damageVal;
			upgradeFireRateSlider.value = rateVal;
			upgradeAccuracySlider.value = accVal;
			upgradeAmmoSlider.value = ammoVal;
		}

		// Otherwise, show next upgrade in different color
		else
		{
			int nextUpgradeLevel = curUpgradeLevel + 1;
			WeaponStats nextStats = selWeapon.GetStatsForUpgrade(nextUpgradeLevel);

			float nextDamageVal = nextStats.damage / 100.0f;
			float nextRateVal = nextStats.fireRate / 100.0f;
			float nextAccVal = nextStats.accuracy / 100.0f;
			float nextAmmoVal = nextStats.ammo / 100.0f;

			upgradeDamageSlider.value = nextDamageVal;
			upgradeFireRateSlider.value = nextRateVal;
			upgradeAccuracySlider.value = nextAccVal;
			upgradeAmmoSlider.value = nextAmmoVal;
		}

		// Update upgrade button
		if (selProfileWep.unlocked == false)
		{
			NGUITools.SetActive(weaponUpgradeButton, false);
			NGUITools.SetActive(weaponLockedSprite, true);
		}

		else if (curUpgradeLevel == maxUpgrade)
		{
			// Max upgrade level has been reached, so just hide upgrade button
			NGUITools.SetActive(weaponUpgradeButton, false);
			NGUITools.SetActive(weaponLockedSprite, false);
		}

		else
		{
			// Upgrade wep. possible, so show upgrade button
			NGUITools.SetActive(weaponUpgradeButton, true);
			NGUITools.SetActive(weaponLockedSprite, false);

			// Update upgrade button's texts
			UILabel multiLabel = Utils.FindGameObjectChildrenRecursively(weaponUpgradeButton, "Label").GetComponent<UILabel>();
			UILabel priceLabel = Utils.FindGameObjectChildrenRecursively(weaponUpgradeButton, "CashLabel").GetComponent<UILabel>();

			// Upgrade 0 means the weapon is not owned yet, so the first purchase reads "Buy" and
			// later ones read "Upgrade".
			multiLabel.text = (curUpgradeLevel == 0) ? I2.Loc.ScriptLocalization.Get("Buy") : I2.Loc.ScriptLocalization.Get("Upgrade");

			int nextUpgradeLevel = curUpgradeLevel + 1;
			WeaponStats nextStats = selWeapon.GetStatsForUpgrade(nextUpgradeLevel);
			priceLabel.text = nextStats.price.ToString();
		}

		// Equip and unequip are offered only for owned weapons, and only one of the two at a time,
		// depending on whether a slot is set.
		if (selProfileWep.unlocked && curUpgradeLevel > 0)
		{
			NGUITools.SetActive(weaponEquipButton, selProfileWep.equipped == 0);
			NGUITools.SetActive(weaponUnequipButton, selProfileWep.equipped > 0);
		}

		else
		{
			NGUITools.SetActive(weaponEquipButton, false);
			NGUITools.SetActive(weaponUnequipButton, false);
		}
	}

	/// <summary> Handle clicks in weapons panel </summary>
	private void HandleWeaponsPanelClick(string buttonName)
	{
		// User requested to upgrade weapon and pressed upgrade button
		if (buttonName == "UpgradeButton")
		{
			if (selectedWeapon >= 0)
			{
				PlayerProfile profile = GlobalManager.Instance.profile;
				PlayerProfile.ProfileWeapon selProfileWep = profile.weapons[selectedWeapon];
				WeaponInfo selWeapon = GlobalDefines.GetWeaponInfo(selProfileWep.weaponName);

				int maxUpgrade = selWeapon.GetMaxUpgrade();
				int curUpgradeLevel = selProfileWep.upgrade;

				// Buying and upgrading share one path: upgrade 0 to 1 is the purchase. A true
				// result from BuyItem is taken as the purchase going through, and only then is the
				// upgrade raised and saved.
				if (selProfileWep.unlocked && curUpgradeLevel < maxUpgrade)
				{
					int nextUpgradeLevel = curUpgradeLevel + 1;
					WeaponStats nextStats = selWeapon.GetStatsForUpgrade(nextUpgradeLevel);
					int price = nextStats.price;

					if (profile.BuyItem(price))
					{
						GlobalManager.UnlockAchievement("Buy a weapon");
						selProfileWep.upgrade += 1;
						profile.SaveData();

						RefreshUpBarData();
						WeaponsPanel_UpdateGUI();
					}

					else
					{
						popupBoxState = "message";
						ShowPopupBox("You need more money for that.", false);
					}
				}
			}
		}

		else if (buttonName == "EquipButton")
		{
			StartCoroutine(SetPanel(weaponsEquipPanel, currentPanel, false, true));
		}

		else if (buttonName == "UnequipButton")
		{
			// selectedWeapon is already at least 0 here, because WeaponsPanel_UpdateGUI set a
			// default when the panel was entered.
			PlayerProfile profile = GlobalManager.Instance.profile;
			PlayerProfile.ProfileWeapon selProfileWep = profile.weapons[selectedWeapon];

			selProfileWep.equipped = 0;

			profile.SaveData();
			RefreshUpBarData();
			WeaponsPanel_UpdateGUI();
		}
	}

	/// <summary> Weapon equip panel - handle clicks </summary>
	private void HandleWeaponsEquipPanelClick(string buttonName)
	{
		// Each slot button equips the selected weapon and returns to the weapons panel, whose
		// OnEnterPanel redraws the grid with the new slot numbers.
		if (buttonName == "SlotOneButton")
		{
			EquipSelectedWeaponOnSlot(1);
			StartCoroutine(SetPanel(weaponsPanel, currentPanel, false, true));
		}

		else if (buttonName == "SlotTwoButton")
		{
			EquipSelectedWeaponOnSlot(2);
			StartCoroutine(SetPanel(weaponsPanel, currentPanel, false, true));
		}

		else if (buttonName == "SlotThreeButton")
		{
			EquipSelectedWeaponOnSlot(3);
			StartCoroutine(SetPanel(weaponsPanel, currentPanel, false, true));
		}
	}

	/// <summary> Equip selected weapon on given slot </summary>
	private void EquipSelectedWeaponOnSlot(int slotId)
	{
		PlayerProfile profile = GlobalManager.Instance.profile;

		// Any weapon already in the slot is cleared first, so each slot holds at most one weapon.
		// A weapon moved from slot 1 to slot 2 simply has its value overwritten, which frees slot
		// 1.
		for (int i = 0; i < profile.weapons.Length; ++i)
		{
			if (profile.weapons[i].equipped == slotId)
			{
				// Unequip other weapon on this slot
				profile.weapons[i].equipped = 0;
			}
		}

		PlayerProfile.ProfileWeapon wep = profile.weapons[selectedWeapon];
		wep.equipped = slotId;

		profile.SaveData();
	}

	/// <summary> Update weapon equip panel data </summary>
	private void WeaponEquipPanel_UpdateGUI()
	{
		PlayerProfile profile = GlobalManager.Instance.profile;
		GameResources resources = GlobalManager.Instance.resources;

		// Show equipped weapons icons
		int equippedWepIdOne = -1;
		int equippedWepIdTwo = -1;
		int equippedWepIdThr = -1;

		// Finds which weapon index fills slots 1 to 3; if several carried the same slot, the last
		// wins. A -1 index hides that slot's weapon icon.
		for (int i = 0; i < profile.weapons.Length; ++i)
		{
			if (profile.weapons[i].equipped == 1)
			{
				equippedWepIdOne = i;
			}

			else if (profile.weapons[i].equipped == 2)
			{
				equippedWepIdTwo = i;
			}

			else if (profile.weapons[i].equipped == 3)
			{
				equippedWepIdThr = i;
			}
		}

		// Update weapon slot one
		GameObject wepSlotOne = Utils.FindGameObjectChildrenRecursively(equipSlotOneButton, "Weapon");
		NGUITools.SetActive(wepSlotOne, (equippedWepIdOne >= 0));

		if (equippedWepIdOne >= 0)
		{
			UITexture wepSlotOneTexture = Utils.FindGameObjectChildrenRecursively(wepSlotOne, "Texture").GetComponent<UITexture>();
			// Icons are looked up by weapon name in the shared resources.
			wepSlotOneTexture.mainTexture = resources.GetTexture(profile.weapons[equippedWepIdOne].weaponName);
		}

		// Update weapon slot two
		GameObject wepSlotTwo = Utils.FindGameObjectChildrenRecursively(equipSlotTwoButton, "Weapon");
		NGUITools.SetActive(wepSlotTwo, (equippedWepIdTwo >= 0));

		if (equippedWepIdTwo >= 0)
		{
			UITexture wepSlotTwoTexture = Utils.FindGameObjectChildrenRecursively(wepSlotTwo, "Texture").GetComponent<UITexture>();
			wepSlotTwoTexture.mainTexture = resources.GetTexture(profile.weapons[equippedWepIdTwo].weaponName);
		}

		// Update weapon slot three
		GameObject wepSlotThr = Utils.FindGameObjectChildrenRecursively(equipSlotThreeButton, "Weapon");
		NGUITools.SetActive(wepSlotThr, (equippedWepIdThr >= 0));

		if (equippedWepIdThr >= 0)
		{
			UITexture wepSlotThrTexture = Utils.FindGameObjectChildrenRecursively(wepSlotThr, "Texture").GetComponent<UITexture>();
			wepSlotThrTexture.mainTexture = resources.GetTexture(profile.weapons[equippedWepIdThr].weaponName);
		}
	}

	/// <summary> On some armor is clicked on armor panel </summary>
	public void ArmorPanel_OnArmorClick()
	{
		GameObject go = UIButton.current.gameObject;
		string name = go.name;
		PlayerProfile profile = GlobalManager.Instance.profile;

		for (int i = 0; i < profile.armors.Length; ++i)
		{
			// Same name match as for weapons; with no match the previous armor selection is kept.
			if (name == profile.armors[i].armorName)
			{
				this.selectedArmor = i;
			}
		}

		ArmorPanel_UpdateGUI();
	}

	/// <summary> Update armor panel values </summary>
	private void ArmorPanel_UpdateGUI()
	{
		PlayerProfile profile = GlobalManager.Instance.profile;

		// Without a selection, the last equipped armor among at most the first three entries is
		// picked, or index 0 if none of them is equipped.
		if (this.selectedArmor < 0)
		{
			int selectedArm = -1;

			for (int i = 0; i < Mathf.Min(profile.armors.Length, 3); ++i)
			{
				if (profile.armors[i].equipped == 1)
				{
					selectedArm = i;
				}
			}

			this.selectedArmor = (selectedArm >= 0 ? selectedArm : 0);
		}

		PlayerProfile.ProfileArmor selProfileArm = profile.armors[this.selectedArmor];
		ArmorInfo selectedArmorInfo = GlobalDefines.GetArmorInfo(selProfileArm.armorName);

		foreach (GameObject item in this.guiArmorList)
		{
			// Clearing tweenTarget keeps the background colour below from being overridden by the
			// button's colour tween.
			item.GetComponent<UIButton>().tweenTarget = null;

			PlayerProfile.ProfileArmor pArmor = profile.GetProfileArmorByName(item.name);
			ArmorInfo w = GlobalDefines.GetArmorInfo(pArmor.armorName);

			bool isActive = (item.name == selProfileArm.armorName);

			GameObject borderObj = Utils.FindGameObjectChildrenRecursively(item, "Border");
			UITexture borderTexture = borderObj.GetComponent<UITexture>();
			borderTexture.enabled = isActive;

			GameObject bgObj = Utils.FindGameObjectChildrenRecursively(item, "Background");
			UISprite bg = bgObj.GetComponent<UISprite>();
			bg.color = isActive ? new Color(1, 1, 1) : new Color(0.75f, 0.75f, 0.75f);

			// The selected item's texture is copied to the large preview at double size, e.g.
			// 64x64 becomes 128x128.
			if (isActive == true)
			{
				GameObject texObj = Utils.FindGameObjectChildrenRecursively(item, "Texture");

				if (texObj != null)
				{
					UITexture tex = texObj.GetComponent<UITexture>();

					if (tex != null)
					{
						this.selectedArmorTexture.mainTexture = tex.mainTexture;
						this.selectedArmorTexture.width = tex.width * 2;
						this.selectedArmorTexture.height = tex.height * 2;
					}
				}
			}
		}

		this.selectedArmorLabel.text = selectedArmorInfo.aliasArmorName;
		this.selectedArmorInfoLabel.text = I2.Loc.ScriptLocalization.Get("Armor") + " +" + selectedArmorInfo.bonusHp;
		this.selectedArmorEquippedLabel.text = selProfileArm.equipped > 0 ? I2.Loc.ScriptLocalization.Get("Equipped") : string.Empty;
		NGUITools.SetActive(this.selectedArmorEquippedLabel.gameObject, (selProfileArm.equipped > 0));
		this.selectedArmorPriceLabel.text = selectedArmorInfo.price.ToString();

		// Armor is either bought or not, and upgrade above 0 counts as owned. Buy shows for
		// unowned pieces; equip shows for owned pieces that are not equipped.
		bool armorOwned = (selProfileArm.upgrade > 0); // Check whether armor has been bought
		NGUITools.SetActive(this.armorBuyButton, !armorOwned);
		NGUITools.SetActive(this.armorEquipButton, (selProfileArm.equipped == 0 && armorOwned));

		// Hide armor info for armor class 1
		bool isMaskArmor = (selectedArmorInfo.armorClass == (int)GlobalDefines.ArmorClass.Mask);
		NGUITools.SetActive(this.selectedArmorInfoLabel.gameObject, !isMaskArmor);
	}

	/// <summary> Handle clicks in armor panel </summary>
	private void HandleArmorPanelClick(string buttonName)
	{
		// User requested to buy armor and pressed buy button
		if (buttonName == "BuyButton")
		{
			if (this.selectedArmor >= 0)
			{
				PlayerProfile profile = GlobalManager.Instance.profile;
				PlayerProfile.ProfileArmor selProfileArm = profile.armors[this.selectedArmor];
				ArmorInfo selArmor = GlobalDefines.GetArmorInfo(selProfileArm.armorName);

				int currUpgrade = selProfileArm.upgrade;

				// Only upgrade below 1 can be bought, and a purchase sets it to exactly 1.
				if (currUpgrade < 1)
				{
					int price = selArmor.price;

					if (profile.BuyItem(price))
					{
						selProfileArm.upgrade = 1;
						profile.SaveData();

						RefreshUpBarData();
						ArmorPanel_UpdateGUI();
					}

					else
					{
						popupBoxState = "message";
						ShowPopupBox("You need more money for that.", false);
					}
				}
			}
		}

		else if (buttonName == "EquipButton")
		{
			PlayerProfile profile = GlobalManager.Instance.profile;
			PlayerProfile.ProfileArmor selProfileArm = profile.armors[this.selectedArmor];
			ArmorInfo selArmor = GlobalDefines.GetArmorInfo(selProfileArm.armorName);

			if (selProfileArm.upgrade > 0)
			{
				// Equipping clears every other armor of the same class, so each class ends up with
				// one equipped piece, such as one mask and one body.
				foreach (PlayerProfile.ProfileArmor profArm in profile.armors)
				{
					if (profArm != selProfileArm && profArm.armorClass == selProfileArm.armorClass)
					{
						profArm.equipped = 0;
					}
				}

				selProfileArm.equipped = 1;
				profile.SaveData();

				ArmorPanel_UpdateGUI();
			}

			// The menu character and up bar are refreshed whether or not the armor was owned.
			UpdateMenuCharacterArmor();
			RefreshUpBarData();
		}

	}

	/// <summary> Update profile panel data </summary>
	private void ProfilePanel_UpdateGUI()
	{
		PlayerProfile profile = GlobalManager.Instance.profile;
		// Produces values only, one per line, in this fixed order: level, xp, kills, cash.
		profileLabel.text =
			profile.Level + "\n" +
			profile.Xp + "\n" +
			profile.TotalKills + "\n" +
			profile.Cash;
	}

	/// <summary> Update gift panel values </summary>
	private void GiftPanel_UpdateGUI()
	{
		GiftManager.Gift gift = GlobalManager.Instance.gifts.GetGift();

		// With no pending gift the labels keep whatever they showed last.
		if (gift != null)
		{
			giftMessageLabel.text = gift.message;

			// Reward rows with zero are hidden, so a level gift with 0 cash shows only its xp row.
			NGUITools.SetActive(giftCashObj, (gift.cashReward > 0));
			if (gift.cashReward > 0)
			{
				giftCashLabel.text = "+" + gift.cashReward;
			}

			NGUITools.SetActive(giftXpObj, gift.xpReward > 0);
			if (gift.xpReward > 0)
			{
				giftXpLabel.text = "+" + gift.xpReward;
			}
		}
	}

	/// <summary> Handle clicks in gifts panel </summary>
	private void HandleGiftPanelClick(string buttonName)
	{
		if (buttonName == "CollectButton")
		{
			GiftManager giftManager = GlobalManager.Instance.gifts;
			GiftManager.Gift gift = giftManager.GetGift();

			// Returning to the main panel reruns MenuPanel_UpdateGUI, which refreshes the gift box
			// and may offer the next level gift.
			if (gift != null)
			{
				GlobalManager.UnlockAchievement("Collect a gift");
				giftManager.CollectGift(gift);
			}

			StartCoroutine(SetPanel(mainPanel, currentPanel, false, true));
		}

	}

	/// <summary> Hanlde popup box clicks </summary>
	public void OnPopupBoxClick()
	{
		GameObject go = UIButton.current.gameObject;
		string buttonName = go.name;

		// Question box clicks
		if (buttonName == "CancelButton")
		{
			ClosePopupBox();
		}

		else if (buttonName == "ConfirmButton")
		{
			// Only the "quit" state gives ConfirmButton any effect beyond closing the popup.
			if (popupBoxState == "quit")
			{
				Application.Quit();
			}

			ClosePopupBox();
		}

		// Message box clicks
		else if (buttonName == "ConfirmMsgButton")
		{
			ClosePopupBox();
		}
	}

	/// <summary> Shows a question or message popup box
	///  * isQuestion - indicates whether this popupbox is only message box or question, e.g { attack building ? }
	/// </summary>
	private void ShowPopupBox(string message, bool isQuestion, bool playSound = true)
	{
		// Hides the current panel and the weapon preview camera without changing currentPanel, so
		// ClosePopupBox can bring the same panel back.
		NGUITools.SetActive(popupBoxRoot, true);
		if (currentPanel != null)
		{
			currentPanel.Hide(true);
		}

		weaponsCamera.enabled = false;

		GameObject labelMsg = Utils.FindGameObjectChildrenRecursively(popupBoxRoot, "Message");
		labelMsg.GetComponent<UILabel>().text = message;

		GameObject confirmCancelButtons = Utils.FindGameObjectChildrenRecursively(popupBoxRoot, "CancelButton");
		GameObject confirmButtons = Utils.FindGameObjectChildrenRecursively(popupBoxRoot, "ConfirmButton");

		GameObject confirmMsgButtons = Utils.FindGameObjectChildrenRecursively(popupBoxRoot, "ConfirmMsgButton");

		// Questions show Confirm and Cancel; messages show only the single confirm-message button.
		if (isQuestion == true)
		{
			NGUITools.SetActive(confirmCancelButtons, true);
			NGUITools.SetActive(confirmButtons, true);
			NGUITools.SetActive(confirmMsgButtons, false);
		}

		else
		{
			NGUITools.SetActive(confirmCancelButtons, false);
			NGUITools.SetActive(confirmButtons, false);
			NGUITools.SetActive(confirmMsgButtons, true);
		}
	}

	/// <summary> Close / hide popup box </summary>
	private void ClosePopupBox()
	{
		// Reshows the panel and reruns OnEnterPanel, which re-enables the weapon camera on the
		// weapons panel and redraws the view, e.g. after a "need more money" message.
		this.popupBoxState = string.Empty;
		NGUITools.SetActive(popupBoxRoot, false);
		if (currentPanel != null)
		{
			currentPanel.Show(true);
		}

		OnEnterPanel(currentPanel);
	}

	/// <summary>
	/// True while a SetPanel transition runs; SetPanel calls started meanwhile end at once and are
	/// not queued.
	/// </summary>
	private bool settingPanelBusy;

	/// <summary> Set current panel to given panel. When all panels are hidden, it's gonna call OnEnterPanel </summary>
	private IEnumerator SetPanel(UIWindow panel, UIWindow oldPanel = null, bool instant = false, bool waitForFade = true, bool instantHide = false, float delay = 0.0f)
	{
		// The delay, if any, comes first. Then oldPanel is hidden and its fade waited on unless
		// instant or instantHide is set, the new panel is shown, currentPanel is swapped between
		// OnExitPanel and OnEnterPanel, and the new fade is waited on before the busy flag clears.
		// Until the swap, currentPanel still names the old panel.
		if (!settingPanelBusy)
		{
			settingPanelBusy = true;
			// The weapon camera is switched off for every transition; only OnEnterPanel for the
			// weapons panel turns it back on.
			weaponsCamera.enabled = false;

			if (delay > 0.0f)
			{
				yield return new GalraTix.WaitForSecondsRealtime(delay);
			}

			if (oldPanel)
			{
				// OnEvent passes instantHide true, so the loading panel disappears at once while
				// the main panel still fades in.
				oldPanel.Hide(instant || instantHide);

				if (!instant && !instantHide && waitForFade == true)
				{
					yield return new GalraTix.WaitForSecondsRealtime(oldPanel.fadeDuration);
				}
			}

			panel.Show(instant);

			OnExitPanel(this.currentPanel);
			this.currentPanel = panel;
			OnEnterPanel(this.currentPanel);

			if (!instant)
			{
				yield return new GalraTix.WaitForSecondsRealtime(panel.fadeDuration);
			}

			settingPanelBusy = false;
		}
	}

	/// <summary> Called when given panel is shown open </summary>
	private void OnEnterPanel(UIWindow panel)
	{
		if (panel == mainPanel)
		{
			MenuPanel_UpdateGUI();
		}

		else if (panel == onlinePanel)
		{
			// Entering the online panel resets the list timer, the matchmaking timer and the
			// state, and shows an ad if more than 60 seconds have passed since the last one.
			this.refreshRoomListTimer = 0f;
			matchMakingTimer = 0f;
			m_matchMakingState = eMatchMakingState.IDLE;

			if (Time.time - GlobalManager.Instance.LastAdTime > 60)
			{
				AdManager.Instance.ShowAd();
				GlobalManager.Instance.LastAdTime = Time.time;
			}
		}

		else if (panel == weaponsPanel)
		{
			weaponsCamera.enabled = true;
			WeaponsPanel_UpdateGUI();
		}

		else if (panel == weaponsEquipPanel)
		{
			WeaponEquipPanel_UpdateGUI();
		}

		else if (panel == armorPanel)
		{
			ArmorPanel_UpdateGUI();
		}

		else if (panel == profilePanel)
		{
			ProfilePanel_UpdateGUI();
		}

		else if (panel == missionsPanel)
		{
			MissionsPanel_UpdateGUI();
		}

		else if (panel == giftPanel)
		{
			GiftPanel_UpdateGUI();
		}

		// The up bar is refreshed on every entry, so the back button follows the current panel.
		RefreshUpBarData();
	}

	/// <summary> Called after panel is hidden </summary>
	private void OnExitPanel(UIWindow panel) { }

	/// <summary> Refresh available online rooms </summary>
	private void RefreshRoomList()
	{
		// Show one row ( table would be empty )
		this.roomListRow.SetActive(true);

		// Rows are placed 68 units apart under the template's parent: row 0 at y 0, row 2 at y
		// -136. Rows are named by index.
		allRooms = PhotonNetwork.GetRoomList();
		Transform parentTransform = this.roomListRow.transform.parent;

		// Destroy existing list items
		for (int i = 0; i < roomListTable.Count; ++i)
		{
			// Destroy takes effect at the end of the frame; the list itself is cleared right away.
			Destroy(roomListTable[i]);
		}

		roomListTable.Clear();

		// Create row for each available room
		for (int i = 0; i < allRooms.Length; ++i)
		{
			GameObject curRoomObj = Instantiate(this.roomListRow, Vector3.zero, Quaternion.identity) as GameObject;
			curRoomObj.transform.parent = parentTransform;
			curRoomObj.transform.localPosition = new Vector3(0.0f, -68.0f * i, 0.0f);
			curRoomObj.transform.localScale = new Vector3(1, 1, 1);
			curRoomObj.name = string.Empty + i;

			RoomInfo curRoom = allRooms[i];
			curRoomObj.transform.Find("Room Name").GetComponent<UILabel>().text = curRoom.name;
			// Assumes each room carries string MapName and GameMode properties, which every room
			// created in this class sets.
			curRoomObj.transform.Find("Map").GetComponent<UILabel>().text = GameUtils.GetDisplayNameOfLevel((string)curRoom.customProperties["MapName"]);
			curRoomObj.transform.Find("Mode").GetComponent<UILabel>().text = (string)curRoom.customProperties["GameMode"];
			curRoomObj.transform.Find("Players").GetComponent<UILabel>().text = string.Empty + curRoom.playerCount + " / " + curRoom.maxPlayers;

			// Full rooms keep their row but lose their Join button.
			if (curRoom.playerCount == curRoom.maxPlayers)
			{
				curRoomObj.transform.Find("JoinButton").gameObject.SetActive(false);
			}

			// Add it to list
			this.roomListTable.Add(curRoomObj);
		}

		// Hide row listing
		this.roomListRow.SetActive(false);
	}

	/// <summary>
	/// This function is called by Unity when the client is 
	/// connected to a Room and joins it
	/// </summary>
	private void OnJoinedRoom()
	{
		// Photon calls this after a join and also after a successful create. The room's MapName is
		// passed to LoadMap as a scene name, so map names must match scene names.
		print("Joined room: " + (string)PhotonNetwork.room.customProperties["MapName"]);
		StartCoroutine(LoadMap((string)PhotonNetwork.room.customProperties["MapName"]));
	}

	/// <summary>
	/// This function is called by Unity when the client is 
	/// connected to the Photon Cloud master server
	/// </summary>
	private void OnJoinedLobby()
	{
		print("Joined master server");
	}

	/// <summary>
	/// This function is called by Unity when the client leaves a room
	/// </summary>
	private void OnLeftRoom()
	{
		// Clearing the flag lets JOINING_ROOM fall back to IDLE and the online panel, and
		// re-enables the mission and join buttons.
		connectingToRoom = false;
	}


	/// <summary>
	/// This function is called by Unity when the client
	/// fails to join a room
	/// </summary>
	private void OnPhotonJoinRoomFailed()
	{
		print("Failed on connecting to room");
		// Same effect as leaving a room: the search returns to the online panel.
		connectingToRoom = false;
	}

	/// <summary>
	/// This function is called by Unity when the client
	/// successfully created a room
	/// </summary>
	private void OnCreatedRoom()
	{
		// Tells the global manager this client is hosting, after Photon reports the room was
		// created.
		GlobalManager.Instance.OnHostGame();
		Debug.Log("OnCreatedRoom");
	}

	/// <summary>
	/// This function is called by Unity when the client
	/// fails to create a room
	/// </summary>
	private void OnPhotonCreateRoomFailed()
	{
		print("Failed on creating room");
		// Clears the flag so the search loop leaves JOINING_ROOM.
		connectingToRoom = false;
	}

	/// <summary>
	/// This function is called by Unity whenever
	/// a new player connects
	/// </summary>
	void OnPhotonPlayerConnected()
	{
		print("Player connected");
	}

	/// <summary>
	/// This function is called when the client
	/// successfully connects to the Photon Cloud master server
	/// </summary>
	void OnConnectedToPhoton()
	{
		print("We connected to Photon Cloud");

		// On a fresh connection any room still held is left, and the pending-join flag is cleared.
		if (PhotonNetwork.room != null)
		{
			PhotonNetwork.LeaveRoom();
		}

		connectingToRoom = false;
	}

	/// <summary>
	/// This function is called when the client
	/// disconnects from the Photon Cloud service
	/// </summary>
	void OnDisconnectedFromPhoton()
	{
		print("We disconencted from Photon Cloud");
	}

	void OnConnectionFail()
	{
	}

	/// <summary>
	/// This function is called if no rooms are available
	/// </summary>
	void OnPhotonRandomJoinFailed()
	{
		// Fallback for quick play. It creates a room with DM or TDM chosen at random (Range(0, 2)
		// gives 0 or 1), a random allMaps entry, 8 players and 300-second rounds, and waits in
		// JOINING_ROOM on the search panel.
		UnityEngine.Random.InitState((int)Time.realtimeSinceStartup + DateTime.Now.Second + DateTime.Now.Millisecond + DateTime.Now.Minute);
		string roomName = "Room" + UnityEngine.Random.Range(1111, 9999);
		int maxPlayers = 8;
		string gamemode = UnityEngine.Random.Range(0, 2) == 0 ? "DM" : "TDM";
		int roundDuration = 5 * 60;

		PhotonNetwork.player.name = GlobalManager.Instance.profile.PlayerName;

		ExitGames.Client.Photon.Hashtable roomOptions = new ExitGames.Client.Photon.Hashtable();
		roomOptions.Add("MapName", allMaps[UnityEngine.Random.Range(0, allMaps.Count)]);
		roomOptions.Add("RoundDuration", roundDuration);
		roomOptions.Add("GameMode", gamemode);

		string[] customRoomPropertiesForLobby = new string[3] { "MapName", "RoundDuration", "GameMode" };
		RoomOptions ro = new RoomOptions()
		{
			isVisible = true,
			isOpen = true,
			maxPlayers = (byte)maxPlayers,
			customRoomProperties = roomOptions,
			customRoomPropertiesForLobby = customRoomPropertiesForLobby
		};

		GlobalManager.Instance.OnlineGame = true;
		PhotonNetwork.CreateRoom(roomName, ro, null);
		connectingToRoom = true;
		m_matchMakingState = eMatchMakingState.JOINING_ROOM;
		connectingOnlineLabel.text = I2.Loc.ScriptLocalization.Get("Joining room") + "...";
		StartCoroutine(SetPanel(searchMatchPanel, currentPanel, false, true));
	}

	private IEnumerator LoadMap(string sceneName)
	{
		// Setting connectingToRoom blocks the mission and join buttons during loading. Pausing
		// Photon's message queue holds incoming network messages until Start in the menu, or the
		// loaded level, turns it back on.
		connectingToRoom = true;
		PhotonNetwork.isMessageQueueRunning = false;

		upBarPanel.Hide();
		StartCoroutine(SetPanel(loadingPanel, currentPanel, false, true));

		// This scaled one-second wait lets the loading panel fade in before the scene loads.
		yield return new WaitForSeconds(1.0f);

		Application.LoadLevel(sceneName);

		Debug.Log("Loading complete");
	}

	/// <summary> Registers player name, or if it's already registered, tries to receive profile </summary>
	private void TryRegisterOrLogin(bool idnet = true, bool autologin = false, bool register = false, bool online = true)
	{
		// Logs out first, then runs the register/login request as a coroutine on this component.
		// DelayStart relies on the STATISTICS_LOADED case in OnEvent to leave the loading panel
		// afterwards.
		GlobalManager.Instance.LogOut();
		connectingProfile = true;
		StartCoroutine(GlobalManager.Instance.RequestRegisterData(GlobalManager.Instance.profile.PlayerName, idnet, autologin, register, online));
	}

	/// <summary> Handle game event </summary>
	private void OnEvent(EventsManager sender, GameEventArgs _event)
	{
		switch (_event.nType)
		{
			case eEventType.STATISTICS_LOADED:
				{
					// Hide loading panel
					this.upBarPanel.Show();
					// Leaves the loading panel without waiting for its fade, then refreshes the up
					// bar and character from the loaded profile. If another transition is running,
					// this SetPanel call is dropped.
					StartCoroutine(SetPanel(this.mainPanel, currentPanel, false, false, true));
					RefreshUpBarData();
					UpdateMenuCharacterArmor();
					break;
				}
		}
	}

	/// <summary> Updates hero's armors </summary>
	private void UpdateMenuCharacterArmor()
	{
		// These default part names are used until statistics are loaded. Afterwards the body armor
		// id indexes the ammo, body, hand, pants and shoes tables, and the mask id indexes the
		// head table.
		string ammoParentName = "ammo_02";
		string bodyParentName = "body_02";
		string handParentName = "hand_02";
		string headParentName = "head_02";
		string pantsParentName = "pants_02";
		string shoesParentName = "shoes_02";

		PlayerProfile profile = GlobalManager.Instance.profile;

		if (profile.statisticsLoaded == true)
		{
			int bodyArmorId = profile.GetActiveArmorIdByClass((int)GlobalDefines.ArmorClass.Body);
			int maskArmorId = profile.GetActiveArmorIdByClass((int)GlobalDefines.ArmorClass.Mask);

			ammoParentName = GlobalDefines.g_ArmorAmmo[bodyArmorId];
			bodyParentName = GlobalDefines.g_ArmorBody[bodyArmorId];
			handParentName = GlobalDefines.g_ArmorHand[bodyArmorId];
			headParentName = GlobalDefines.g_ArmorMasks[maskArmorId];
			pantsParentName = GlobalDefines.g_ArmorPants[bodyArmorId];
			shoesParentName = GlobalDefines.g_ArmorShoes[bodyArmorId];
		}

		// Among the character's direct children, each part group (by a name containing e.g.
		// "body_") shows only the child whose full name equals the chosen one. Children matching
		// none of the six keys are left as they are.
		for (int i = 0; i < menuMarine.transform.childCount; ++i)
		{
			Transform parentTransform = menuMarine.transform.GetChild(i);

			if (parentTransform.gameObject.name.Contains("ammo_"))
			{
				parentTransform.gameObject.SetActive(parentTransform.gameObject.name == ammoParentName);
			}

			else if (parentTransform.gameObject.name.Contains("body_"))
			{
				parentTransform.gameObject.SetActive(parentTransform.gameObject.name == bodyParentName);
			}

			else if (parentTransform.gameObject.name.Contains("hand_"))
			{
				parentTransform.gameObject.SetActive(parentTransform.gameObject.name == handParentName);
			}

			else if (parentTransform.gameObject.name.Contains("head_"))
			{
				parentTransform.gameObject.SetActive(parentTransform.gameObject.name == headParentName);
			}

			else if (parentTransform.gameObject.name.Contains("pants_"))
			{
				parentTransform.gameObject.SetActive(parentTransform.gameObject.name == pantsParentName);
			}

			else if (parentTransform.gameObject.name.Contains("shoes_"))
			{
				parentTransform.gameObject.SetActive(parentTransform.gameObject.name == shoesParentName);
			}
		}
	}

	/// <summary> Called when name label in top bar is clicked </summary>
	public void OnNameLabelClicked()
	{
		StartCoroutine(SetPanel(this.changeUsernamePanel, currentPanel, false, true));
	}

	/// <summary> Called when change username panel button is clicked </summary>
	public void OnChangeUsername()
	{
		// Uses the same two-character minimum as the options field. The panel returns to main only
		// when the name is accepted.
		if (this.namePopupInput.value != null && this.namePopupInput.value.Length > 1)
		{
			GlobalManager.Instance.profile.PlayerName = this.namePopupInput.value;
			PlayerPrefs.SetString("Username", GlobalManager.Instance.profile.PlayerName);
			RefreshUpBarData();
			StartCoroutine(SetPanel(mainPanel, currentPanel, false, true));
		}
	}

	/// <summary>
	/// Serializable, so the grouped toggles can be assigned in the inspector; GetGameModeFromToggle
	/// reads them in declaration order.
	/// </summary>
	[Serializable]
	public class MenuGameModes
	{
		public UIToggle DeathMatch;
		public UIToggle TeamDeathMatch;
		public UIToggle DoomsdayMatch;
	}

	/// <summary>
	/// Serializable group of map toggles, read in declaration order by GetGameLevelFromToggle.
	/// </summary>
	[Serializable]
	public class MenuGameLevels
	{
		public UIToggle factoryMap;
		public UIToggle shipMap;
		public UIToggle snowMap;
		public UIToggle mazeMap;
		public UIToggle mapMap;
	}
}
