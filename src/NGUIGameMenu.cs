/*
 * Runs the in-match NGUI menus: the HUD, the pause screen with its player table and options, the
 * loading screen, and the win and lose end panels, for both online and offline games. Awake picks
 * the online or offline room component from the RoomSelector object. Update then watches that
 * room's isPaused flag and swaps windows through the SetPanel coroutine whenever the flag flips.
 * UpdateButtonNamesState renames the pause-menu buttons, and OnClick routes each click by that
 * button name and by the parent object's name. Option controls write PlayerPrefs that
 * RefreshPlayerSettings reads back at start, and static helpers let gameplay code update HUD
 * labels through the Instance singleton.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NGUIGameMenu : MonoBehaviour
{
    /// <summary>
    /// One row of the pause-screen player table. The whole row is toggled through obj, and the
    /// labels are filled by the UpdatePlayersTable methods.
    /// </summary>
    [Serializable]
    public class PlayerListEntry
    {
        public GameObject   obj;
        public UILabel      playerNameLabel;
        public UILabel      killsLabel;
        public UILabel      deathsLabel;
        public UILabel      pingLabel;
        public UITexture    rankTexture;
    }

    /// <summary>
    /// Chooses which in-game overlay is shown. SetInGameState toggles the team score view and the
    /// info view from this value.
    /// </summary>
    public enum EInGameMenuState
    {
        TEAM_SCORE_VIEW = 0,
        INFO_VIEW,
        NONE
    }

    /// <summary>
    /// Pause-menu layouts. Each value fixes which names, and so which actions,
    /// UpdateButtonNamesState gives the first buttons of menuButtons.
    /// </summary>
    public enum MenuState
    {
        NONE = 0,
        MENU_DEAD_MATCH,
        MENU_DEAD_MATCH_JOIN,
        MENU_TEAM_DEAD_MATCH,
        MENU_TEAM_DEAD_MATCH_JOIN,
        MENU_CHAT,
        MENU_OPTIONS
    }

    /// <summary>
    /// Singleton set in Awake and cleared in OnDestroy. The static HUD helpers dereference it
    /// without a null check, so they throw if called outside that window.
    /// </summary>
    public static NGUIGameMenu  Instance = null;

    /// <summary>
    /// Online room component; only used while GlobalManager.Instance.OnlineGame is true.
    /// </summary>
    private RoomMultiplayerMenu 	room = null;
    /// <summary>
    /// Offline room component; used whenever the game is not online.
    /// </summary>
    private RoomSingleplayerMenu    roomSP = null;

    public Camera               hudCamera = null;

    // windows
    public UIWindow     hudPanel = null;
    public UIWindow     pausedPanel = null;
    public UIWindow     loadingPanel = null;
    public UIWindow     endMpPanelWin = null;
    public UIWindow     endMpPanelLose = null;
    public UIWindow     endSpPanelWin = null; 
    public UIWindow     endSpPanelLose = null; 

    // components
    public GameObject   playerListTableObj = null;
    public GameObject   optionsObj = null;
    public GameObject   missionInfoObj = null;

    // labels
    public UILabel      gameEndedWinLabel = null;
    public UILabel      gameEndedLoseLabel = null;
    public UILabel      gameEndedSpWinLabel = null;
    public UILabel      gameEndedSpLoseLabel = null;
    public GameObject   inGameTeamScoreView = null;
    public GameObject   inGameInfoView = null;
    public UILabel      inGameBlueScoreLabel = null;
    public UILabel      inGameRedScoreLabel = null;
    public UILabel      inGameInfoLabel = null;
    public GameObject   statsObj = null;
    public UILabel      hpLabel = null;
    public UILabel      ammoLabel = null;
    public UISlider     optionsVolumeSlider = null;
    public UISlider     optionsSensitivitySlider = null;
    public UIToggle     optionsLowQualityButton = null;
    public UIToggle     optionsMediumQualityButton = null;
    public UIToggle     optionsHighQualityButton = null;
    public UIToggle     optionsChatToggle = null;
    public UIToggle     joystickLeftToggle = null;
    public UIToggle     joystickRightToggle = null;
    public UIToggle     autoAimChatToggle = null;   
    public UILabel      roomLabelName = null;
    public UILabel      missionInfoLabel = null;
    public UILabel      lowerInfoLabel = null;
    public UIButton     pickupButton = null;   
    public UILabel      actionsInfoLabel = null; 

    // buttons list
    public List<UIButton>   menuButtons = new List<UIButton>();

    // players list table
    public List<PlayerListEntry>    playerListTable = new List<PlayerListEntry>();

    public GameObject pauseButtonObj = null;

    /// <summary>
    /// Last layout applied by UpdateButtonNamesState. Update reads it to leave options or chat when
    /// a pause begins, and to skip table refreshes while options are open.
    /// </summary>
    private MenuState           currentMenuState = MenuState.NONE;
    /// <summary>
    /// Starts as NONE, so the SetInGameState(NONE) call in Awake returns early and changes nothing.
    /// </summary>
    private EInGameMenuState    inGameState = EInGameMenuState.NONE;

    /// <summary>
    /// Window currently shown. SetPanel assigns it once a transition finishes, and Update uses it
    /// to stop working on the loading and end panels.
    /// </summary>
    private UIWindow    currentPanel = null;

    /// <summary>
    /// Last pause flag seen from the room. Update compares it with the live flag to detect a
    /// change, so panels are switched only once per change.
    /// </summary>
    private bool        isPausedCache = false;
    /// <summary>
    /// Set once Leave Room or an end-panel exit starts. From then on Update does nothing, so no
    /// later pause change can replace the loading panel.
    /// </summary>
    private bool        leaving = false;

    private MissionsManager missionsManager = null;

    /// <summary>
    /// Countdown in seconds until the next online table refresh while paused.
    /// </summary>
    private float       refreshTableTimer = 0f;

    private string gameMode = string.Empty;

    private List<PhotonPlayer>      playersTeam1 = new List<PhotonPlayer>();
    private List<PhotonPlayer>      playersTeam2 = new List<PhotonPlayer>();

    private List<GameManager.Player>      playersTeam1_offline = new List<GameManager.Player>();
    private List<GameManager.Player>      playersTeam2_offline = new List<GameManager.Player>();

    /// <summary>
    /// True after the player has joined from the pause menu. It decides whether the menus offer
    /// Resume or Join.
    /// </summary>
    private bool joinedGame = false;

    /// <summary>
    /// Makes SetPanel calls run one at a time: a new call waits while another one is between hiding
    /// and showing.
    /// </summary>
    private bool settingPanelBusy = false;

    /// <summary>
    /// Latched by the pickup button and reported by SetLowerInfoText until the lower info text is
    /// cleared.
    /// </summary>
    private bool pickupWeaponPressed = false;
    /// <summary>
    /// Time that the lower info text has been shown without a break, capped once it reaches the
    /// show threshold.
    /// </summary>
    private float pickupShowTimer = 0f;

    /// <summary>
    /// Sets up references before other code can use Instance. It forces Time.timeScale back to 1,
    /// reads the game mode from the Photon room properties when online or from GameManager
    /// otherwise, and fills the room label.
    /// </summary>
    private void Awake()
	{
        Instance = this;

        missionsManager = GlobalManager.Instance.missions;

        Time.timeScale = 1f;

        // A RoomSelector object with an OnlineOfflineGOSelect component must exist in the scene;
        // both room references are taken from its online and offline objects.
        GameObject roomSelector = GameObject.Find("RoomSelector");

        OnlineOfflineGOSelect onlineOfflineSelect = roomSelector.GetComponent<OnlineOfflineGOSelect>();

        room = onlineOfflineSelect.onlineObj.GetComponent<RoomMultiplayerMenu>();
        roomSP = onlineOfflineSelect.offlineObj.GetComponent<RoomSingleplayerMenu>();

        gameMode = GlobalManager.Instance.OnlineGame ? (string)PhotonNetwork.room.customProperties["GameMode"] : GameManager.gameMode;

        // Online this shows the room name and a line such as "Victory at 20 kills". Offline both
        // parts are empty, so the label holds only the newline.
        roomLabelName.text = (GlobalManager.Instance.OnlineGame ? PhotonNetwork.room.name : string.Empty) + "\n" + (GlobalManager.Instance.OnlineGame ? "Victory at " + room.GetWinNeededKills() + " kills" : string.Empty);

        // start in-game state
        SetInGameState(EInGameMenuState.NONE);
    }
	
	// Use this for initialization
	private void Start () {        
        // Seeds Unity's random generator from whole seconds since startup plus the current clock's
        // second, millisecond and minute; for example 42 + 15 + 230 + 7 gives seed 294.
        UnityEngine.Random.InitState((int)Time.realtimeSinceStartup + System.DateTime.Now.Second + System.DateTime.Now.Millisecond + System.DateTime.Now.Minute);

        NGUITools.SetActive(pauseButtonObj, false);

        lowerInfoLabel.text = string.Empty;
        NGUITools.SetActive(pickupButton.gameObject, false);

        actionsInfoLabel.text = string.Empty;

        // Loads saved settings and shows the first panel in DelayStart, 0.01 seconds later,
        // instead of in Start itself.
        Invoke("DelayStart", 0.01f);

        // Offline games always use the deathmatch join layout. Online, DM and DOOM use it and TDM
        // gets the team layout; any other online mode leaves the buttons as they are.
        if (gameMode == "DM" || gameMode == "DOOM" || !GlobalManager.Instance.OnlineGame)
        {
            UpdateButtonNamesState(MenuState.MENU_DEAD_MATCH_JOIN);
        }
        else if (gameMode == "TDM")
        {
            UpdateButtonNamesState(MenuState.MENU_TEAM_DEAD_MATCH_JOIN);
        }

        // Shows the player table or the mission info, not the options, when the pause screen first
        // appears.
        UpdatePausedInterface(false);
    }

    /// <summary>
    /// Applies saved settings and opens the pause panel or the HUD, both without fade, depending on
    /// whether the room already starts paused. Caching the flag here keeps Update from switching
    /// panels again on its first check.
    /// </summary>
    private void DelayStart()
    {
        RefreshPlayerSettings();

        isPausedCache = GlobalManager.Instance.OnlineGame ? room.isPaused : roomSP.isPaused;

        if (isPausedCache)
        {
            StartCoroutine(SetPanel(pausedPanel, currentPanel, true));
            UpdatePlayersTable();
        }
        else
        {
            StartCoroutine(SetPanel(hudPanel, currentPanel, true));
        }

    }

    /// <summary>
    /// Copies PlayerPrefs into the option controls and applies the values that take effect at once.
    /// Volume is applied only if it was saved. Sensitivity falls back to the global default, and
    /// chat, left joystick and auto aim default to on when no key exists.
    /// </summary>
    private void RefreshPlayerSettings()
    {
        if (PlayerPrefs.HasKey("Volume"))
        {
            optionsVolumeSlider.value = PlayerPrefs.GetFloat("Volume");
            AudioListener.volume = optionsVolumeSlider.value;
        }

        optionsSensitivitySlider.value = GlobalManager.DEFAULT_SENSITIVITY_FACTOR;
        if (PlayerPrefs.HasKey("Sensitivity"))
        {
            optionsSensitivitySlider.value = PlayerPrefs.GetFloat("Sensitivity");
        }

        // Quality buttons map to the first, middle and last entries of Unity's quality list; with
        // six levels that is 0, 3 and 5. Any other current level leaves all three toggles off.
        string[] names = QualitySettings.names;
        int lowQualityIndex = 0;
        int mediumQualityIndex = (names.Length / 2);
        int highQualityIndex = names.Length - 1;

        optionsLowQualityButton.value = (lowQualityIndex == QualitySettings.GetQualityLevel());
        optionsMediumQualityButton.value = (mediumQualityIndex == QualitySettings.GetQualityLevel());
        optionsHighQualityButton.value = (highQualityIndex == QualitySettings.GetQualityLevel());

        bool chatEnable = true;
        if (PlayerPrefs.HasKey("ChatEnable"))
        {
            chatEnable = PlayerPrefs.GetInt("ChatEnable", 1) > 0;
        }

        optionsChatToggle.value = chatEnable; 

        // joystick left side
        bool joystickLeft = true;
        if (PlayerPrefs.HasKey("JoystickLeft"))
        {
            joystickLeft = PlayerPrefs.GetInt("JoystickLeft", 1) > 0;
        }

        joystickLeftToggle.value = joystickLeft;
        // Left and right are set as opposites, so exactly one joystick side toggle starts
        // selected.
        joystickRightToggle.value = !joystickLeft;

        bool autoAim = true;
        if (PlayerPrefs.HasKey("AutoAim"))
        {
            autoAim = PlayerPrefs.GetInt("AutoAim", 1) > 0;
        }

        autoAimChatToggle.value = autoAim;
        // Pushes the auto-aim setting into the global flag so gameplay sees it before any option
        // is touched.
        GlobalManager.AUTO_AIM = autoAimChatToggle.value;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// Each frame it detects pause changes and switches between the pause panel and the HUD. It
    /// does nothing while loading, leaving, or showing an end panel, and ignores pause changes once
    /// the round has ended.
    /// </summary>
    private void Update()
    {
        // exit when in loading
        if (currentPanel == loadingPanel) return;

        // exit when leaving
        if (leaving) return;
        
        // exit when in end game panel
        if (currentPanel == endMpPanelWin || currentPanel == endMpPanelLose || currentPanel == endSpPanelWin || currentPanel == endSpPanelLose) return;

        if (GlobalManager.Instance.OnlineGame)
        {
            ///// ONLINE MODE ///////////

            // check if paused
            if (isPausedCache != room.isPaused && !room.roundEnded)
            {
                isPausedCache = room.isPaused;

                if (isPausedCache)
                {
                    // A pause that begins while options or chat is open goes back to the table
                    // view and the normal pause buttons for the current mode and join state.
                    if (currentMenuState == MenuState.MENU_CHAT || currentMenuState == MenuState.MENU_OPTIONS)
                    {
                        UpdatePausedInterface(false);

                        MenuState newState = GetPausedMenuStateFromGameMode();
                        UpdateButtonNamesState(newState);
                    }

                    StartCoroutine(SetPanel(pausedPanel, currentPanel, true));

                    // Fills the table right away so the pause screen never shows stale rows before
                    // the first timed refresh.
                    UpdatePlayersTable();
                }
                else
                {
                    StartCoroutine(SetPanel(hudPanel, currentPanel, true));
                }
            }

            // refresh players table
            if (isPausedCache)
            {
                if (refreshTableTimer > 0f)
                {
                    refreshTableTimer -= Time.deltaTime;
                }
                else
                {
                    // Refreshes the online table once per second while paused, but not while
                    // options or chat cover it. Offline games only refresh when a pause begins.
                    refreshTableTimer = 1f;

                    if (currentMenuState != MenuState.MENU_CHAT && currentMenuState != MenuState.MENU_OPTIONS)
                    {
                        UpdatePlayersTable();
                    }
                }
            }
        }
        else
        {
            ///// SINGLEPLAYER MODE ///////////

            // check if paused
            if (isPausedCache != roomSP.isPaused && !roomSP.roundEnded)
            {
                isPausedCache = roomSP.isPaused;

                if (isPausedCache)
                {
                    if (currentMenuState == MenuState.MENU_CHAT || currentMenuState == MenuState.MENU_OPTIONS)
                    {
                        UpdatePausedInterface(false);

                        MenuState newState = GetPausedMenuStateFromGameMode();
                        UpdateButtonNamesState(newState);
                    }

                    StartCoroutine(SetPanel(pausedPanel, currentPanel, true));

                    UpdatePlayersTable();
                }
                else
                {
                    StartCoroutine(SetPanel(hudPanel, currentPanel, true));
                }
            }
        }
    }

    /// <summary>
    /// Receives NGUI button clicks. The clicked button's GameObject name, set by
    /// UpdateButtonNamesState, is the action key, and the parent object's name picks the handler.
    /// Clicks under any other parent are ignored.
    /// </summary>
    public void OnClick()
    {
        GameObject buttonObj = UIButton.current.gameObject;
        GameObject menuParentObj = UIButton.current.transform.parent.gameObject;

        string buttonName = buttonObj.name;
        string parentMenuName = menuParentObj.name;

        if (parentMenuName == "PausedPanel")
        {
            HandlePausedPanelClick(buttonName);
        }
        else if (parentMenuName == "Options")
        {
            HandleOptionsClick(buttonName);
        }
        else if (parentMenuName == "EndPanelSPWin")
        {
            HandleEndSPWinClick(buttonName);
        }
        else if (parentMenuName == "EndPanelSPLose")
        {
            HandleEndSPLoseClick(buttonName);
        }
        else if (parentMenuName == "EndPanelMPWin")
        {
            HandleEndMPWinClick(buttonName);
        }
        else if (parentMenuName == "EndPanelMPLose")
        {
            HandleEndMPLoseClick(buttonName);
        }
    }

    private void HandlePausedPanelClick(string buttonName)
    {
        // handle online/offline game

        if (GlobalManager.Instance.OnlineGame)
        {
            HandlePausedPanelButtonPressed_Online(buttonName);
        }
        else
        {
            HandlePausedPanelButtonPressed_Offline(buttonName);
        }
    }

    /// <summary>
    /// Carries out a pause-menu action online. Join spawns by game mode: in TDM it calls
    /// SpawnPlayerTDM(true, true), while Team A and Team B choose a side explicitly. After a
    /// successful join the buttons switch to the Resume layout.
    /// </summary>
    private void HandlePausedPanelButtonPressed_Online(string buttonText)
    {
        if (buttonText == "Join")
        {
            if (room.gameMode == "TDM")
            {
                room.SpawnPlayerTDM(true, true);
                joinedGame = true;
                UpdateButtonNamesState(MenuState.MENU_TEAM_DEAD_MATCH);
            }
            else
            {
                room.SpawnPlayerDM();
                joinedGame = true;
                UpdateButtonNamesState(MenuState.MENU_DEAD_MATCH);
            }
        }
        else if (buttonText == "Team A")
        {
            room.SpawnPlayerTDM(true, false);
            joinedGame = true;
            UpdateButtonNamesState(MenuState.MENU_TEAM_DEAD_MATCH);
        }
        else if (buttonText == "Team B")
        {
            room.SpawnPlayerTDM(false, false);
            joinedGame = true;
            UpdateButtonNamesState(MenuState.MENU_TEAM_DEAD_MATCH);
        }
        else if (buttonText == "Options")
        {
            UpdatePausedInterface(true);
            UpdateButtonNamesState(MenuState.MENU_OPTIONS);
        }
        else if (buttonText == "Leave Room")
        {
            // m_LeaveRoom guards against starting a second leave when the button is pressed again
            // during the fade to the loading panel.
            if (!room.m_LeaveRoom)
            {
                room.LeaveRoom();
                leaving = true;
                StartCoroutine(SetPanel(loadingPanel, currentPanel, false));
            }
        }
        else if (buttonText == "Send")
        {
        }
        else if (buttonText == "Back")
        {
            UpdatePausedInterface(false);

            MenuState newState = GetPausedMenuStateFromGameMode();
            UpdateButtonNamesState(newState);
        }
        else if (buttonText == "Resume")
        {
            // Resume only clears the pause when the room reports the player has joined the battle;
            // otherwise the click does nothing.
            if (room.joinedBattle)
            {
                room.isPaused = false;
            }
        }
    }

    /// <summary>
    /// Offline version of the pause-menu actions. Join always spawns a single-player character and
    /// switches to the deathmatch Resume layout.
    /// </summary>
    private void HandlePausedPanelButtonPressed_Offline(string buttonText)
    {
        if (buttonText == "Join")
        {
            roomSP.SpawnPlayer_SP();
            joinedGame = true;
            UpdateButtonNamesState(MenuState.MENU_DEAD_MATCH);
        }
        else if (buttonText == "Options")
        {
            UpdatePausedInterface(true);
            UpdateButtonNamesState(MenuState.MENU_OPTIONS);
        }
        else if (buttonText == "Leave Room")
        {
            if (!roomSP.m_LeaveRoom)
            {
                roomSP.LeaveRoom();
                leaving = true;
                StartCoroutine(SetPanel(loadingPanel, currentPanel, false));
            }
        }
        else if (buttonText == "Send")
        {
        }
        else if (buttonText == "Back")
        {
            UpdatePausedInterface(false);

            MenuState newState = GetPausedMenuStateFromGameMode();
            UpdateButtonNamesState(newState);
        }
        else if (buttonText == "Resume")
        {
            if (roomSP.joinedBattle)
            {
                roomSP.isPaused = false;
            }
        }
    }

    private void HandleOptionsClick(string buttonName)
    {
        
    }

    /// <summary>
    /// End-of-mission win panel: Continue leaves through whichever room is active and fades to the
    /// loading panel.
    /// </summary>
    private void HandleEndSPWinClick(string buttonName)
    {
        if (buttonName == "ContinueButton")
        {
            if (GlobalManager.Instance.OnlineGame)
            {
                room.LeaveRoom();
                leaving = true;
                StartCoroutine(SetPanel(loadingPanel, currentPanel, false));
            }
            else
            {
                roomSP.LeaveRoom();
                leaving = true;
                StartCoroutine(SetPanel(loadingPanel, currentPanel, false));
            }
        }
    }

    /// <summary>
    /// End-of-mission lose panel. Continue leaves like the win panel. Restart calls OnNewSPGame and
    /// then reloads the current scene by index, so the whole menu is rebuilt.
    /// </summary>
    private void HandleEndSPLoseClick(string buttonName)
    {
        if (buttonName == "ContinueButton")
        {
            if (GlobalManager.Instance.OnlineGame)
            {
                room.LeaveRoom();
                leaving = true;
                StartCoroutine(SetPanel(loadingPanel, currentPanel, false));
            }
            else
            {
                roomSP.LeaveRoom();
                leaving = true;
                StartCoroutine(SetPanel(loadingPanel, currentPanel, false));
            }
        }
        else if (buttonName == "RestartButton")
        {
            GlobalManager.Instance.OnNewSPGame();           
            Application.LoadLevel(Application.loadedLevel);
        }
    }

    /// <summary>
    /// End-of-match panels for online play: Leave exits through the active room and shows the
    /// loading panel. The lose panel below does the same.
    /// </summary>
    private void HandleEndMPWinClick(string buttonName)
    {
        if (buttonName == "LeaveButton")
        {
            if (GlobalManager.Instance.OnlineGame)
            {
                room.LeaveRoom();
                leaving = true;
                StartCoroutine(SetPanel(loadingPanel, currentPanel, false));
            }
            else
            {
                roomSP.LeaveRoom();
                leaving = true;
                StartCoroutine(SetPanel(loadingPanel, currentPanel, false));
            }
        }
    }

    private void HandleEndMPLoseClick(string buttonName)
    {
        if (buttonName == "LeaveButton")
        {
            if (GlobalManager.Instance.OnlineGame)
            {
                room.LeaveRoom();
                leaving = true;
                StartCoroutine(SetPanel(loadingPanel, currentPanel, false));
            }
            else
            {
                roomSP.LeaveRoom();
                leaving = true;
                StartCoroutine(SetPanel(loadingPanel, currentPanel, false));
            }
        }
    }

    /// <summary>
    /// Chooses the pause layout to return to from options. Offline, DM and DOOM give the deathmatch
    /// layouts, TDM gives the team ones, and joinedGame picks Resume over Join. Any other online
    /// mode gives NONE, which hides every button.
    /// </summary>
    private MenuState GetPausedMenuStateFromGameMode()
    {
        MenuState menuState = MenuState.NONE;

        if (gameMode == "DM" || gameMode == "DOOM" || !GlobalManager.Instance.OnlineGame)
        {
            menuState = joinedGame ? MenuState.MENU_DEAD_MATCH : MenuState.MENU_DEAD_MATCH_JOIN;
        }
        else if (gameMode == "TDM")
        {
            menuState = joinedGame ? MenuState.MENU_TEAM_DEAD_MATCH : MenuState.MENU_TEAM_DEAD_MATCH_JOIN;
        }

        return menuState;
    }

    /// <summary>
    /// Records the layout, names the first buttons after their actions, hides the rest and sets
    /// each label to the localized text for its name. For example, MENU_OPTIONS before joining
    /// shows Back and Leave Room and hides buttons 2 to 5. NONE uses no buttons.
    /// </summary>
    private void UpdateButtonNamesState(MenuState state)
    {
        currentMenuState = state;

        int numButtonsUsed = 0;

        // set buttons names
        switch (currentMenuState)
        {
            case MenuState.MENU_DEAD_MATCH_JOIN:
                numButtonsUsed = 3;

                menuButtons[0].name = "Join";
                menuButtons[1].name = "Options";
                menuButtons[2].name = "Leave Room";
                break;
            case MenuState.MENU_DEAD_MATCH:
                numButtonsUsed = 3;

                menuButtons[0].name = "Resume";
                menuButtons[1].name = "Options";
                menuButtons[2].name = "Leave Room";
                break;

            case MenuState.MENU_TEAM_DEAD_MATCH_JOIN:
                numButtonsUsed = 3;

                menuButtons[0].name = "Join";
                menuButtons[1].name = "Options";
                menuButtons[2].name = "Leave Room";
                break;
            case MenuState.MENU_TEAM_DEAD_MATCH:
                numButtonsUsed = 3;

                menuButtons[0].name = "Resume";
                menuButtons[1].name = "Options";
                menuButtons[2].name = "Leave Room";
                break;         

            case MenuState.MENU_CHAT:
                if (joinedGame)
                {
                    numButtonsUsed = 4;

                    menuButtons[0].name = "Send";
                    menuButtons[1].name = "Back";
                    menuButtons[2].name = "Resume";
                    menuButtons[3].name = "Leave Room";
                }
                else
                {
                    numButtonsUsed = 3;

                    menuButtons[0].name = "Send";
                    menuButtons[1].name = "Back";
                    menuButtons[2].name = "Leave Room";
                }
                break;
            case MenuState.MENU_OPTIONS:
                if (joinedGame)
                {
                    numButtonsUsed = 3;

                    menuButtons[0].name = "Back";
                    menuButtons[1].name = "Resume";
                    menuButtons[2].name = "Leave Room";
                }
                else
                {
                    numButtonsUsed = 2;

                    menuButtons[0].name = "Back";
                    menuButtons[1].name = "Leave Room";
                }
                break;
        }

        // disable unused buttons
        for (int i = 0; i < 6; i++)
        {
            // Always touches indices 0 to 5, so menuButtons must have at least six entries even
            // when fewer buttons are used.
            menuButtons[i].gameObject.SetActive(i < numButtonsUsed);
        }

        // set buttons labels
        for (int i = 0; i < numButtonsUsed; i++)
        {
            // The button name doubles as the localization key, so names must match entries in the
            // localization data.
            menuButtons[i].GetComponentInChildren<UILabel>(true).text = I2.Loc.ScriptLocalization.Get(menuButtons[i].name);
        }
    }

    #region players table

    /// <summary>
    /// Fills the table from network player data when online or from the local GameManager player
    /// list when offline.
    /// </summary>
    private void UpdatePlayersTable()
    {
        if (GlobalManager.Instance.OnlineGame)
        {
            UpdatePlayersTable_Online();
        }
        else
        {
            UpdatePlayersTable_Offline();
        }
    }

    /// <summary>
    /// DM and DOOM list room.allPlayers one row each in the order given, with blank stats for
    /// players whose TeamName is Spectators. TDM builds two team sections. Any other mode leaves
    /// the table unchanged.
    /// </summary>
    private void UpdatePlayersTable_Online()
    {
        List<PhotonPlayer> sortedPlayers = room.allPlayers;

        if (gameMode == "DM" || gameMode == "DOOM")
        {
            // toggle player infos
            for (int i = 0; i < playerListTable.Count; i++)
            {
                playerListTable[i].obj.SetActive(i < sortedPlayers.Count);
            }

            // update players info
            for (int i = 0; i < sortedPlayers.Count; i++)
            {
                PhotonPlayer player = sortedPlayers[i];

                playerListTable[i].playerNameLabel.text = player.name;
                
                // A player without a TeamName property compares as null, so that player is not
                // treated as a spectator and stats are shown.
                bool spectator = ((string)player.customProperties["TeamName"] == "Spectators");

                if (spectator)
                {
                    playerListTable[i].killsLabel.text = string.Empty;
                    playerListTable[i].deathsLabel.text = string.Empty;
                    playerListTable[i].pingLabel.text = string.Empty;
                }
                else
                {
                    // Missing Kills, Deaths or Ping properties count as 0. A stored value that is
                    // not an int throws on the cast.
                    int kills = player.customProperties["Kills"] != null ? (int)player.customProperties["Kills"] : 0;
                    int deaths = player.customProperties["Deaths"] != null ? (int)player.customProperties["Deaths"] : 0;
                    int ping = player.customProperties["Ping"] != null ? (int)player.customProperties["Ping"] : 0;

                    playerListTable[i].killsLabel.text = "" + kills;
                    playerListTable[i].deathsLabel.text = "" + deaths;
                    // A ping of 0 or less shows as a blank cell instead of a number.
                    playerListTable[i].pingLabel.text = (ping > 0) ? "" + ping : ("" + string.Empty);
                }
            }
        }
        else if (gameMode == "TDM")
        {
            string teamName_1 = room.team_1.teamName;
            string teamName_2 = room.team_2.teamName;

            playersTeam1.Clear();
            playersTeam2.Clear();

            for (int i = 0; i < sortedPlayers.Count; i++)
            {
                PhotonPlayer player = sortedPlayers[i];

                // Players whose TeamName matches neither team, such as spectators, get no row in
                // team mode.
                if ((string)player.customProperties["TeamName"] == teamName_1)
                {
                    playersTeam1.Add(player);
                }
                else if ((string)player.customProperties["TeamName"] == teamName_2)
                {
                    playersTeam2.Add(player);
                }
            }

            // Two extra rows hold the Team A and Team B headers. With 3 players on A and 2 on B
            // there are 7 rows: header A at 0, A players at 1 to 3, header B at 4, and B players
            // at 5 and 6.
            int playersCount = 2 + playersTeam1.Count + playersTeam2.Count;

            // toggle player infos
            for (int i = 0; i < playerListTable.Count; i++)
            {
                playerListTable[i].obj.SetActive(i < playersCount);
            }

            int playerIndex = 0;

            // update team 1 players info
            playerListTable[playerIndex].playerNameLabel.text = "Team A";
            playerListTable[playerIndex].killsLabel.text = string.Empty;
            playerListTable[playerIndex].deathsLabel.text = string.Empty;
            playerListTable[playerIndex].pingLabel.text = string.Empty;
            playerIndex++;

            for (int i = 0; i < playersTeam1.Count; i++)
            {
                PhotonPlayer player = playersTeam1[i];

                playerListTable[playerIndex].playerNameLabel.text = player.name;

                int kills = player.customProperties["Kills"] != null ? (int)player.customProperties["Kills"] : 0;
                int deaths = player.customProperties["Deaths"] != null ? (int)player.customProperties["Deaths"] : 0;
                int ping = player.customProperties["Ping"] != null ? (int)player.customProperties["Ping"] : 0;

                playerListTable[playerIndex].killsLabel.text = "" + kills;
                playerListTable[playerIndex].deathsLabel.text = "" + deaths;
                playerListTable[playerIndex].pingLabel.text = (ping > 0) ? "" + ping : ("" + string.Empty);

                playerIndex++;
            }

            // update team 2 players info
            playerListTable[playerIndex].playerNameLabel.text = "Team B";
            playerListTable[playerIndex].killsLabel.text = string.Empty;
            playerListTable[playerIndex].deathsLabel.text = string.Empty;
            playerListTable[playerIndex].pingLabel.text = string.Empty;
            playerIndex++;

            for (int i = 0; i < playersTeam2.Count; i++)
            {
                PhotonPlayer player = playersTeam2[i];

                playerListTable[playerIndex].playerNameLabel.text = player.name;

                int kills = player.customProperties["Kills"] != null ? (int)player.customProperties["Kills"] : 0;
                int deaths = player.customProperties["Deaths"] != null ? (int)player.customProperties["Deaths"] : 0;
                int ping = player.customProperties["Ping"] != null ? (int)player.customProperties["Ping"] : 0;

                playerListTable[playerIndex].killsLabel.text = "" + kills;
                playerListTable[playerIndex].deathsLabel.text = "" + deaths;
                playerListTable[playerIndex].pingLabel.text = (ping > 0) ? "" + ping : ("" + string.Empty);

                playerIndex++;
            }          
        }
    }

     /// <summary>
     /// Offline version of the table. It shows deathmatch rows when the mode is DM or DOOM or the
     /// current mission is a deathmatch, and team sections for TDM or team-deathmatch missions,
     /// using the roomSP team names. The ping column is always blank.
     /// </summary>
     private void UpdatePlayersTable_Offline()
    {
        List<GameManager.Player> sortedPlayers = GameManager.Instance.players;

        if (gameMode == "DM" || gameMode == "DOOM" || missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.DEATHMATCH)
        {
            // toggle player infos
            for (int i = 0; i < playerListTable.Count; i++)
            {
                playerListTable[i].obj.SetActive(i < sortedPlayers.Count);
            }

            // update players info
            for (int i = 0; i < sortedPlayers.Count; i++)
            {
                GameManager.Player player = sortedPlayers[i];

                playerListTable[i].playerNameLabel.text = player.name;

                int kills = player.kills;
                int deaths = player.deaths;

                playerListTable[i].killsLabel.text = "" + kills;
                playerListTable[i].deathsLabel.text = "" + deaths;
                playerListTable[i].pingLabel.text = "" + string.Empty;
            }
        }
        else if (gameMode == "TDM" || missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.TEAM_DEATHMATCH)
        {
            string teamName_1 = roomSP.team_1.teamName;
            string teamName_2 = roomSP.team_2.teamName;

            playersTeam1_offline.Clear();
            playersTeam2_offline.Clear();

            for (int i = 0; i < sortedPlayers.Count; i++)
            {
                GameManager.Player player = sortedPlayers[i];

                if (player.teamName == teamName_1)
                {
                    playersTeam1_offline.Add(player);
                }
                else if (player.teamName == teamName_2)
                {
                    playersTeam2_offline.Add(player);
                }
            }

            int playersCount = 2 + playersTeam1_offline.Count + playersTeam2_offline.Count;

            // toggle player infos
            for (int i = 0; i < playerListTable.Count; i++)
            {
                playerListTable[i].obj.SetActive(i < playersCount);
            }

            int playerIndex = 0;

            // update team 1 players info
            playerListTable[playerIndex].playerNameLabel.text = "Team A";
            playerListTable[playerIndex].killsLabel.text = string.Empty;
            playerListTable[playerIndex].deathsLabel.text = string.Empty;
            playerListTable[playerIndex].pingLabel.text = string.Empty;
            playerIndex++;

            for (int i = 0; i < playersTeam1_offline.Count; i++)
            {
                GameManager.Player player = playersTeam1_offline[i];

                playerListTable[playerIndex].playerNameLabel.text = player.name;

                int kills = player.kills;
                int deaths = player.deaths;

                playerListTable[playerIndex].killsLabel.text = "" + kills;
                playerListTable[playerIndex].deathsLabel.text = "" + deaths;
                playerListTable[playerIndex].pingLabel.text = "" + string.Empty;

                playerIndex++;
            }

            // update team 2 players info
            playerListTable[playerIndex].playerNameLabel.text = "Team B";
            playerListTable[playerIndex].killsLabel.text = string.Empty;
            playerListTable[playerIndex].deathsLabel.text = string.Empty;
            playerListTable[playerIndex].pingLabel.text = string.Empty;
            playerIndex++;

            for (int i = 0; i < playersTeam2_offline.Count; i++)
            {
                GameManager.Player player = playersTeam2_offline[i];

                playerListTable[playerIndex].playerNameLabel.text = player.name;

                int kills = player.kills;
                int deaths = player.deaths;

                playerListTable[playerIndex].killsLabel.text = "" + kills;
                playerListTable[playerIndex].deathsLabel.text = "" + deaths;
                playerListTable[playerIndex].pingLabel.text = "" + string.Empty;

                playerIndex++;
            }
        }
    }

    #endregion

    public void OnLoadingLevel(AsyncOperation _async)
    {

    }

    /// <summary>
    /// Parses a server reply of the form "Success" followed by a space and an integer. A reply that
    /// contains Success but has no second token, or a token that is not numeric, throws.
    /// </summary>
    private void HandleServerGameOverResponse(string serverResponse)
    {
        if (serverResponse.Contains("Success"))
        {
            string[] splittedString = serverResponse.Split(' ');

            int fortune = int.Parse(splittedString[1]);
            if (fortune > 0)
            {
            }
        }
    }

    #region events

    /// <summary>
    /// Applies the slider value straight to the listener volume and saves it as Volume, which
    /// RefreshPlayerSettings reads back next time.
    /// </summary>
    public void OnVolumeSliderValueChange()
    {
        float vol = Mathf.Clamp(optionsVolumeSlider.value, 0f, 1f);

        AudioListener.volume = optionsVolumeSlider.value;
        PlayerPrefs.SetFloat("Volume", optionsVolumeSlider.value);
    }

    /// <summary>
    /// Saves the slider value as Sensitivity and asks GameInput, when one exists, to reload it.
    /// </summary>
    public void OnSensitivitySliderValueChange()
    {
        float sensitivity = Mathf.Clamp(optionsSensitivitySlider.value, 0f, 1f);

        PlayerPrefs.SetFloat("Sensitivity", optionsSensitivitySlider.value);

        if (GameInput.Instance != null)
        {
            GameInput.Instance.RefreshSensitivity();
        }
    }

    /// <summary>
    /// Sets the quality level from whichever toggle is on, using the same first, middle and last
    /// mapping as RefreshPlayerSettings. If several are on, the higher one wins. If none is on, the
    /// current level is kept, and only a real change is applied and saved.
    /// </summary>
    public void OnQualityToggleChange()
    {
        string[] names = QualitySettings.names;
        int lowQualityIndex = 0;
        int mediumQualityIndex = (names.Length / 2);
        int highQualityIndex = names.Length - 1;

        int qualityIndex = QualitySettings.GetQualityLevel();

        if (optionsLowQualityButton.value) qualityIndex = lowQualityIndex;
        if (optionsMediumQualityButton.value) qualityIndex = mediumQualityIndex;
        if (optionsHighQualityButton.value) qualityIndex = highQualityIndex;

        if (qualityIndex != QualitySettings.GetQualityLevel())
        {
            QualitySettings.SetQualityLevel(qualityIndex, true);
            PlayerPrefs.SetInt("Quality", qualityIndex);
        }
    }

    public void OnChatToggleChange()
    {
        // Stores the chat setting as 1 or 0, then tells MultiplayerChat to reread it.
        PlayerPrefs.SetInt("ChatEnable", optionsChatToggle.value ? 1 : 0);

        MultiplayerChat.UpdateChatEnable();
    }

    public void OnAutoAimToggleChange()
    {
        PlayerPrefs.SetInt("AutoAim", autoAimChatToggle.value ? 1 : 0);

        GlobalManager.AUTO_AIM = autoAimChatToggle.value;
    }

    /// <summary>
    /// Saves the joystick side as 1 for left or 0 for right. If both toggles are on, right is
    /// written last and wins; if neither is on, the stored value is left as it was.
    /// </summary>
    public void OnJoystickToggleChange()
    {
        if (joystickLeftToggle.value)
        {
            PlayerPrefs.SetInt("JoystickLeft", 1);
        }

        if (joystickRightToggle.value)
        {
            PlayerPrefs.SetInt("JoystickLeft", 0);
        }

        if (GameInput.Instance != null)
        {
            GameInput.Instance.RefreshJoystickPosition(false);
        }
    }

    #endregion

    #region paused mode

    /// <summary>
    /// Picks what fills the pause screen's content area. Options mode shows only the options.
    /// Otherwise it shows the player table for deathmatch-style play or the mission info for other
    /// offline missions.
    /// </summary>
    private void UpdatePausedInterface(bool options)
    {
        if (options)
        {
            NGUITools.SetActive(playerListTableObj, false);
            NGUITools.SetActive(optionsObj, true);
            NGUITools.SetActive(missionInfoObj, false);
        }
        else
        {
            // Online games, matches without a mission and deathmatch-type missions show the
            // player table; other offline missions show mission info instead.
            bool deathmatch = GlobalManager.Instance.OnlineGame || !missionsManager.MissionIsActive() ||
                              missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.DEATHMATCH || 
                              missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.TEAM_DEATHMATCH;

            if (deathmatch)
            {
                NGUITools.SetActive(playerListTableObj, true);
                NGUITools.SetActive(optionsObj, false);
                NGUITools.SetActive(missionInfoObj, false);
            }
            else
            {
                NGUITools.SetActive(playerListTableObj, false);
                NGUITools.SetActive(optionsObj, false);
                NGUITools.SetActive(missionInfoObj, true);
            }
        }
    }

    #endregion

    #region in-game state

    /// <summary>
    /// Shows at most one of the team score and info overlays. Setting the state already active
    /// returns at once without touching the objects.
    /// </summary>
    public void SetInGameState(EInGameMenuState state)
    {
        if (state == inGameState) return;

        inGameState = state;

        switch (inGameState)
        {
            case EInGameMenuState.TEAM_SCORE_VIEW:
                NGUITools.SetActive(inGameTeamScoreView, true);
                NGUITools.SetActive(inGameInfoView, false);
                break;
            case EInGameMenuState.INFO_VIEW:
                NGUITools.SetActive(inGameTeamScoreView, false);
                NGUITools.SetActive(inGameInfoView, true);
                break;
            case EInGameMenuState.NONE:
                NGUITools.SetActive(inGameTeamScoreView, false);
                NGUITools.SetActive(inGameInfoView, false);
                break;
        }
    }

    public void UpdateInGameTeamScore(int blueScore, int redScore)
    {
        inGameBlueScoreLabel.text = blueScore.ToString();
        inGameRedScoreLabel.text = redScore.ToString();
    }

    public void UpdateInGameInfoText(string text)
    {
        inGameInfoLabel.text = text;
    }

    #endregion

    /// <summary>
    /// Unlocks the win achievement on victory and fades from the current window to the matching end
    /// panel. Its text reads, for example, "Kills: 12", "Reward: 300 $" and "+50 Xp" on three
    /// lines, with the words localized. The label is filled at once while the fade is still
    /// running.
    /// </summary>
    public void GameEndMP(bool win, int totalKills, int cashReward, int xpReward)
    {
        if (win)
        {
            GlobalManager.UnlockAchievement("Win one multiplayer match");

            StartCoroutine(SetPanel(endMpPanelWin, currentPanel));

            gameEndedWinLabel.text = I2.Loc.ScriptLocalization.Get("Kills") + ": " + totalKills + "\n" + I2.Loc.ScriptLocalization.Get("Reward") + ": " + cashReward + " $" + "\n" + "+" + xpReward + " " + I2.Loc.ScriptLocalization.Get("Xp");
        }
        else
        {
            StartCoroutine(SetPanel(endMpPanelLose, currentPanel));

            gameEndedLoseLabel.text = I2.Loc.ScriptLocalization.Get("Kills") + ": " + totalKills + "\n" + I2.Loc.ScriptLocalization.Get("Reward") + ": " + cashReward + " $" + "\n" + "+" + xpReward + " " + I2.Loc.ScriptLocalization.Get("Xp");
        }
    }

    /// <summary>
    /// Only flips the active room's pause flag. Update notices the change on a later frame and
    /// switches panels, unless the round has ended.
    /// </summary>
    public void OnPausePressed()
    {
        if (GlobalManager.Instance.OnlineGame)
        {
            room.isPaused = !room.isPaused;
        }
        else
        {
            roomSP.isPaused = !roomSP.isPaused;
        }
    }

    /// <summary>
    /// Single-player version of GameEndMP. It unlocks the mission achievement on a win and fills
    /// the single-player win or lose panel.
    /// </summary>
    public void GameEndSP(bool win, int totalKills, int cashReward, int xpReward)
    {
        if (win)
        {
            GlobalManager.UnlockAchievement("Complete any mission");

            StartCoroutine(SetPanel(endSpPanelWin, currentPanel));

            gameEndedSpWinLabel.text = I2.Loc.ScriptLocalization.Get("Kills") + ": " + totalKills + "\n" + I2.Loc.ScriptLocalization.Get("Reward") + ": " + cashReward + " $" + "\n" + "+" + xpReward + " " + I2.Loc.ScriptLocalization.Get("Xp");
        }
        else
        {
            StartCoroutine(SetPanel(endSpPanelLose, currentPanel));

            gameEndedSpLoseLabel.text = I2.Loc.ScriptLocalization.Get("Kills") + ": " + totalKills + "\n" + I2.Loc.ScriptLocalization.Get("Reward") + ": " + cashReward + " $" + "\n" + "+" + xpReward + " " + I2.Loc.ScriptLocalization.Get("Xp");
        }
    }

    /// <summary>
    /// Fades from whatever window is current back to the HUD.
    /// </summary>
    public void RestartGame()
    {
        StartCoroutine(SetPanel(hudPanel, currentPanel));
    }

    #region windows stuff

    /// <summary>
    /// Coroutine that swaps windows. It waits until no other swap is running, then waits the
    /// optional delay, hides the old window and waits for its fade unless the swap is instant,
    /// shows the new window and records it as currentPanel. Because waitForFade and instantHide are
    /// fixed locals, only the instant argument decides whether it waits.
    /// </summary>
    private IEnumerator SetPanel(UIWindow panel, UIWindow oldPanel = null, bool instant = false, float delay = 0f)
    {
        while (settingPanelBusy)
        {
            yield return new WaitForEndOfFrame();
        }

        bool waitForFade = true;
        bool instantHide = false;

        settingPanelBusy = true;

        if (delay > 0f)
        {
            yield return new GalraTix.WaitForSecondsRealtime(delay);
        }

        if (oldPanel != null)
        {
            oldPanel.Hide(instant);

            if (!instant && !instantHide && waitForFade)
            {
                yield return new GalraTix.WaitForSecondsRealtime(oldPanel.fadeDuration);
            }
        }

        panel.Show(instant);
        currentPanel = panel;

        settingPanelBusy = false;
    }

    #endregion

    #region hud UI handling

    /// <summary>
    /// Changes the stats object only when its active-in-hierarchy state differs from the requested
    /// one.
    /// </summary>
    public static void SetPlayerStatsVisible(bool visible)
    {
        if (Instance.statsObj.activeInHierarchy != visible)
        {
            NGUITools.SetActive(Instance.statsObj, visible);
        }
    }

    public static void SetPlayerHp(int hp)
    {
        Instance.hpLabel.text = "HP " + hp;
    }

    public static void SetPlayerAmmo(string text)
    {
        Instance.ammoLabel.text = text;
    }

    public void OnPickupWeaponPressed()
    {
        pickupWeaponPressed = true;
    }

    /// <summary>
    /// Meant to be called every frame with the current pickup prompt. An empty text resets the
    /// press and the timer. The pickup button appears only after the text has stayed non-empty for
    /// 0.06 seconds; at 60 frames per second that is on the fourth call. Once pressed, it returns
    /// true on every visible call until the text is cleared.
    /// </summary>
    public static bool SetLowerInfoText(string text)
    {
        float maxPickupShowTimer = 0.06f;

        Instance.lowerInfoLabel.text = text;

        if (text.Length == 0)
        {
            Instance.pickupWeaponPressed = false;
            Instance.pickupShowTimer = 0f;
        }
        else
        {
            if (Instance.pickupShowTimer < maxPickupShowTimer)
            {
                Instance.pickupShowTimer += Time.deltaTime;
            }
        }

        bool visible = (text.Length > 0 && Instance.pickupShowTimer >= maxPickupShowTimer);

        NGUITools.SetActive(Instance.pickupButton.gameObject, visible);

        return visible ? Instance.pickupWeaponPressed : false;
    }

    public static void SetActionsInfoText(string text)
    {
        Instance.actionsInfoLabel.text = text;
    }

    public void SetRoomInfoText(string text)
    {
        roomLabelName.text = text;
    }

    public void SetMissionInfoText(string text)
    {
        missionInfoLabel.text = text;
    }

    #endregion


}
