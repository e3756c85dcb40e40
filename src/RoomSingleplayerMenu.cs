/*
 * Runs a single-player mission room. Awake starts the mission, sets the kill threshold from it,
 * merges both teams' spawn points and restores the stored sensitivity. Update toggles pause from
 * the keyboard and turns the on-screen controls on or off to match. FixedUpdate rebuilds a
 * kill-sorted player list in deathmatch modes, copies team scores, checks the active mode's win
 * condition and sends progress text to NGUIGameMenu. When a condition is met, RoundEnded pays
 * rewards, closes the mission, saves and shows the end screen. Leaving or disconnecting sets the
 * leaving flag and loads the main menu scene after a fade delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class RoomSingleplayerMenu : MonoBehaviour {

	/// <summary>
	/// Taken from the same GameObject in Awake. FixedUpdate, the spawn paths and both menus
	/// dereference it and its myPlayer without null checks.
	/// </summary>
	private GameManager gameManager;
	
	// the GUIskin used to display GUI
	public GUISkin guiSkin;
	/// <summary>
	/// Supplies the button, text field and slider styles used below, so it must be assigned in the
	/// Inspector before Awake runs.
	/// </summary>
	public GUISkin mySkin;
    public GUIStyle myStyle;
	/// <summary>
	/// Awake sets this and tinyButtonSelectedStyle to the same mySkin.button, so highlighted and
	/// plain menu buttons render alike.
	/// </summary>
	private GUIStyle tinyButtonStyle;
	private GUIStyle textFieldStyle;
    private GUIStyle tinyButtonSelectedStyle;
																		
	// the player prefab
	public GameObject playerPrefab;

	// starting weapon shot by the player
	public string startingWeaponName;

	public Texture2D blackScreen;

	public GameObject roomCamera;

    /// <summary>
    /// Reference resolution for all IMGUI rects. OnGUI scales GUI.matrix by Screen size over these,
    /// so at 1920x1200 every rect below is drawn 1.5 times larger.
    /// </summary>
    public static float originalWidth = 1280;
    public static float originalHeight = 800;
    /// <summary>
    /// The menu is 1024x640 units, 80% of the reference size; MainMenuRect places it at (128, 80)
    /// so that it is centred.
    /// </summary>
    private static float mainMenuWidth = originalWidth * 0.8f;
    private static float mainMenuHeight = originalHeight * 0.8f;
    private static Color secondAlfaColor = new Color(1, 1, 1, 0.8f);
    private static Rect MainMenuRect = new Rect(originalWidth * 0.1f, originalHeight * 0.1f, mainMenuWidth, mainMenuHeight);
    private static Color alfaColor = new Color(1, 1, 1, 0.7f);
    private static float upperLineHeight = originalHeight * 0.02f;
    /// <summary>
    /// Resolves to x 576, y 16, width 128, height 34.4. timerRect2 sits one 37.6-unit step (0.047
    /// of the height) below it.
    /// </summary>
    private static Rect timerRect = new Rect(originalWidth * 0.45f, upperLineHeight, originalWidth * 0.1f, originalHeight * 0.043f);
    private static Rect timerRect2 = new Rect(originalWidth * 0.45f, upperLineHeight + originalHeight * 0.047f, originalWidth * 0.1f, originalHeight * 0.043f);
    /// <summary>
    /// The two team score boxes are 192 units wide. They sit at x 384 and x 704, either side of the
    /// 128-wide timer at x 576.
    /// </summary>
    private static Rect TDMTeamOneRect = new Rect(originalWidth * 0.3f, upperLineHeight, originalWidth * 0.15f, originalHeight * 0.05f);
    private static Rect TDMTeamTwoRect = new Rect(originalWidth * 0.55f, upperLineHeight, originalWidth * 0.15f, originalHeight * 0.05f);
    private static Rect LeadingPlayerRect = new Rect(originalWidth * 0.35f, upperLineHeight, originalWidth * 0.3f, originalHeight * 0.043f);
    private static Rect RoundEndedRect = new Rect(originalWidth * 0.3f, originalHeight * 0.16f, originalWidth * 0.4f, originalHeight * 0.1f);
    private static Rect FullScreenRect = new Rect(0, 0, originalWidth, originalHeight);
    /// <summary>
    /// A 256x80 box centred on the 1280x800 reference screen, at (512, 360).
    /// </summary>
    private static Rect loadingScreenRect = new Rect(originalWidth * 0.4f, originalHeight * 0.45f, originalWidth * 0.2f, originalHeight * 0.1f);

	public Texture2D lodingTexture;
	
	[System.Serializable]
	public class AllTeams {		
		[HideInInspector]
		public string teamName;	
		public List<Transform> spawnPoints;
	}
	
	/// <summary>
	/// Awake merges both lists into allSpawnPoints, team_1's points first. Team names are written
	/// there, not in the Inspector.
	/// </summary>
	public AllTeams team_1;	
	public AllTeams team_2;
	
	[HideInInspector]
	public bool isPaused = true;

	[HideInInspector]
	public Color team_1_Color = Color.cyan;
	[HideInInspector]
	public Color team_2_Color = Color.yellow;
	
	[System.NonSerialized]
	public GameObject enableHelper;
	
	/// <summary>
	/// True shows the scoreboard in OnGUIPaused and false shows the key help. Awake sets it to
	/// true.
	/// </summary>
	private bool playerList = true;
	private Resolution[] resolutions;
	private string[] QualityNames;
	/// <summary>
	/// Awake points this at the middle of Screen.resolutions. With 7 entries, (7 - 1) / 2 gives 3;
	/// with none, -1 / 2 truncates to 0.
	/// </summary>
	private int resolutionIndex = 3;

	private float updateRate = 5.0f;

	/// <summary>
	/// Cleared and refilled each FixedUpdate only in DM/TDM modes, sorted by descending kills. In
	/// every other mode it stays empty, so scoreboards and team counts see no players.
	/// </summary>
	private List<GameManager.Player> allPlayers = new List<GameManager.Player>();

	private Vector2 scroll;
	private Vector2 scroll2;
	private Vector2 scroll3;

    //For screen Fade
    private int fadeDir;
    /// <summary>
    /// Ramps from 0 to 1 in FadeScreen once LoadMap sets fadeDir to 1. It is the alpha of the black
    /// overlay.
    /// </summary>
    private float fadeValue;

	private float nextUpdateTime;

	private int roundDuration;
	private float referenceTime;
	private float currentRoundTime;
	[HideInInspector]
	public string gameMode;
	/// <summary>
	/// Seconds played while unpaused. It is the clock for the SURVIVE and PROTECT_POINT win checks.
	/// </summary>
	private float gameTime;
	private MissionsManager missionsManager;

	public List<Transform> allSpawnPoints = new List<Transform>();

	/// <summary>
	/// Set by RoundEnded and cleared by Restart. While true, FixedUpdate skips win checks, Update
	/// leaves Time.timeScale alone and the pause key is ignored.
	/// </summary>
	public bool roundEnded = false;

	private string finalText = string.Empty;
	private int team1Score;
	private int team2Score;
	private float finalTextTimer = 0;

	private string leadingPlayer;

	/// <summary>
	/// Set once leaving starts. Update then blocks the pause toggle, keeps timeScale unchanged and
	/// forces every control off even though isPaused is false.
	/// </summary>
	private bool leaving = false;
	/// <summary>
	/// The pause key only works while this is true.
	/// </summary>
	public bool joinedBattle = false;

	private Vector3 scale;

	/// <summary>
	/// Held true by WaitBeforeCheck for a short window after Awake. If Time.time is 0 at Awake, the
	/// coroutine never starts and this stays true.
	/// </summary>
	private bool delayAction = true;

	/// <summary>
	/// When true, an enabled Join button in MainMenu acts as if clicked. MainMenu clears it after
	/// drawing its buttons.
	/// </summary>
	private bool continuePressed = false;

	private bool isInChat;

	/// <summary>
	/// Camera sensitivity shared by both sliders, range 0.01 to 2. It is saved under the
	/// PlayerPrefs key "Sensibility".
	/// </summary>
	private float sensibilitySlider = GlobalManager.DEFAULT_SENSITIVITY_FACTOR;

	private int TeamDeathMatchWinsNeeded = 25; // DEFAULT
	private int DeathMatchWinsNeeded = 25;

	private string textChat = string.Empty;
	private Vector2 scrollChat;

	public bool m_LeaveRoom = false;

    /// <summary>
    /// 1-based index of the highlighted MainMenu button: row aux is index 1 + aux, and -1 means
    /// none. applySelectedButton fires that button once and is cleared after each MainMenu pass.
    /// </summary>
    private int currentButtonSelected = -1;
    private bool applySelectedButton = false;
    private float oldVerticalAxis;
    private float delaySelect;

	void Awake()
	{		
		// GameManager must live on this GameObject. Nothing else in this class re-fetches it.
		gameManager = GetComponent<GameManager>();
		// Time.timeScale is global, and RoundEnded and pausing leave it at 0.001, so the new room
		// resets it first.
		Time.timeScale = 1f;
		isPaused = true;
		resolutions = Screen.resolutions;		
		resolutionIndex = (resolutions.Length - 1) / 2;
		QualityNames = QualitySettings.names;
		playerList = true;
		// FindChild returns null if no child is named "EnableHelper", and .gameObject then throws.
		enableHelper = transform.FindChild("EnableHelper").gameObject;
		
		// Fixed names that every team comparison, spawn and SwapTeams call matches against.
		// Changing one here changes which players count as team members.
		team_1.teamName = "Team A";
		team_2.teamName = "Team B";
		team_1_Color = Color.cyan;
		team_2_Color = Color.yellow;

		// Copies GameManager's static round settings. gameMode decides the DM/TDM branches
		// alongside the mission type.
		roundDuration = GameManager.roundDuration;
		gameMode = GameManager.gameMode;
		gameTime = 0;

		missionsManager = GlobalManager.Instance.missions;
		missionsManager.StartMission(GameManager.missionId);

        if (missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.TEAM_DEATHMATCH)
            TeamDeathMatchWinsNeeded = missionsManager.GetCurrentMissionTodo();
        else if(missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.DEATHMATCH)
            DeathMatchWinsNeeded = missionsManager.GetCurrentMissionTodo();

		referenceTime = Time.time;
		// Cleared before merging so the list holds only this room's points: team_1's in order,
		// then team_2's, with duplicates kept.
		allSpawnPoints.Clear();
		foreach (Transform spawnpoint in team_1.spawnPoints)
			allSpawnPoints.Add(spawnpoint);
		foreach (Transform spawnpoint in team_2.spawnPoints)
			allSpawnPoints.Add(spawnpoint);

		if(referenceTime > 0)
			StartCoroutine(WaitBeforeCheck());

        tinyButtonStyle = mySkin.button;
        textFieldStyle = mySkin.textField;
        tinyButtonSelectedStyle = mySkin.button;

		SpawnPickupWeapons();

		// Starts from the global default and takes the saved value only when the key exists. This
		// is the same key both sliders write.
		sensibilitySlider = GlobalManager.DEFAULT_SENSITIVITY_FACTOR;
		if (PlayerPrefs.HasKey("Sensibility"))
			sensibilitySlider = PlayerPrefs.GetFloat("Sensibility");
		
		FactionManager.Reset();
	}	

    void Start()
    {
        var menu = NGUIGameMenu.Instance;
        if (missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.KILL_ENEMIES)
        {
            menu.SetRoomInfoText(ScriptLocalization.Get("Eliminate enemies mission"));
            menu.SetMissionInfoText(ScriptLocalization.Get("You have to eliminate") + " " + missionsManager.GetCurrentMissionTodo() + " " + ScriptLocalization.Get("enemies") + ".");
        }
        else if (missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.SURVIVE)
        {
            menu.SetRoomInfoText(ScriptLocalization.Get("Survival mission"));
            menu.SetMissionInfoText(ScriptLocalization.Get("You have to survive for") + " "
             + missionsManager.GetCurrentMissionTodo() + " " + ScriptLocalization.Get("seconds") + ".\n"
             + ScriptLocalization.Get("Your movement speed is reduced in this mission") + ".");
        }

        // Paired with UnRegister in OnDestroy, so OnEvent stops once this object is destroyed.
        EventsManager.Register(OnEvent);
    }

	/// <summary>
	/// Holds delayAction true for the 0.3 s GalraTix wait, then clears it.
	/// </summary>
	IEnumerator WaitBeforeCheck()
	{
		delayAction = true;
		yield return new GalraTix.WaitForSecondsRealtime(0.3f);
		delayAction = false;
	}

	void Update () {
		// Escape, Tab or F1 flip pause only after joining, while the round runs and before
		// leaving. Any flip also closes chat.
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Tab) || Input.GetKeyDown(KeyCode.F1))
		{
			if (joinedBattle && !roundEnded && !leaving)
			{
				isPaused = !isPaused;
				isInChat = false;
			}			
		}

		// Mirrors the pause flag into GlobalManager every frame, including after the round ends.
		GlobalManager.Instance.OfflinePause = isPaused;

		// A paused game runs at 0.001 rather than 0. Once the round has ended or leaving has
		// begun, timeScale is left as RoundEnded or earlier frames set it.
		if(!roundEnded && !leaving)
			Time.timeScale = isPaused ? 0.001f : 1;

		if(isPaused)
		{
			// activeSelf is checked first so SetActive is called only on an actual change, not
			// every frame.
			if(enableHelper.activeSelf)
				enableHelper.SetActive(false);

			// While paused, every touch control and swiping is disabled so the menus get the
			// input.
			GameInput.SetMoveJoystickEnable(false);
			GameInput.SetJumpButtonEnable(false);
			GameInput.SetAimButtonEnable(false);
			GameInput.SetActivateButtonEnable(false);
			GameInput.SetChangeButtonEnable(false);
			GameInput.SetChangeLeftButtonEnable(false);
			GameInput.SetReloadButtonEnable(false);
			GameInput.SetCrouchStandButtons(false, false);
            GameInput.SetCanSwipe(false);
		}
		else
		{
			if(!enableHelper.activeSelf)
				enableHelper.SetActive(true);

			if(!leaving)
			{
				GameInput.SetMoveJoystickEnable(true);
				GameInput.SetJumpButtonEnable(true);
                GameInput.SetAimButtonEnable(true);
				GameInput.SetActivateButtonEnable(true);
				GameInput.SetChangeButtonEnable(true);
				GameInput.SetChangeLeftButtonEnable(true);
				GameInput.SetReloadButtonEnable(true);
				// Crouch buttons mirror the shooter's FPScontroller crouch state, or false when
				// there is no player or shooter. The shooter must carry FPScontroller, or
				// GetComponent returns null here.
				GameInput.SetCrouchStandButtons(true, gameManager.myPlayer != null && gameManager.myPlayer.shooter != null ? gameManager.myPlayer.shooter.GetComponent<FPScontroller>().crouch : false);
                GameInput.SetCanSwipe(true);
			}
			else
			{
				GameInput.SetMoveJoystickEnable(false);
				GameInput.SetJumpButtonEnable(false);
                GameInput.SetAimButtonEnable(false);
				GameInput.SetActivateButtonEnable(false);
				GameInput.SetChangeButtonEnable(false);
				GameInput.SetChangeLeftButtonEnable(false);
				GameInput.SetReloadButtonEnable(false);
				GameInput.SetCrouchStandButtons(false, false);
                GameInput.SetCanSwipe(false);
			}

			// Scaled time is added only when unpaused, so menu time does not count toward survival
			// timers.
			gameTime += Time.deltaTime;
		}			
	}

	void FixedUpdate()
    {
        // Publishes the local shooter, or null, every physics tick for other systems to read.
        GlobalManager.Instance.MyPlayerInstance = gameManager != null && gameManager.myPlayer != null ? gameManager.myPlayer.shooter : null;

        // The scoreboard is rebuilt only for deathmatch play, chosen either by the gameMode string
        // or by the mission type.
        if (gameMode == "DM" || gameMode == "TDM" || missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.DEATHMATCH || missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.TEAM_DEATHMATCH)
        {
            allPlayers.Clear();
            foreach (GameManager.Player player in gameManager.players)
                allPlayers.Add(player);
            if (allPlayers != null)
            {
                // SortPlayers orders by kills, highest first, and leadingPlayer is whoever lands
                // at index 0. List.Sort is unstable, so the order among tied players is not fixed.
                allPlayers.Sort(SortPlayers);
                leadingPlayer = allPlayers[0].name;
            }
        }
        // Scores are copied every tick whatever the mode; only the TDM branch reads them.
        team1Score = gameManager.Team1Score;
        team2Score = gameManager.Team2Score;

        var menu = NGUIGameMenu.Instance;
        // RoundEnded sets roundEnded at once, so a met condition starts the coroutine a single
        // time.
        if (roundEnded == false)
        {
            /* ==============================
					***** GAME MODE *****
		   ============================== */
            if (gameMode == "TDM" || missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.TEAM_DEATHMATCH)
            {
                // Either team reaching the threshold ends the round. The winner is the team with
                // the strictly higher score, so 25 vs 20 gives Team A and 25 vs 25 gives Team B.
                // The player wins if their teamName equals the winner's.
                if (team1Score >= TeamDeathMatchWinsNeeded || team2Score >= TeamDeathMatchWinsNeeded)
                {
                    string winning = team1Score > team2Score ? team_1.teamName : team_2.teamName;

                    string pTeamName = (gameManager.myPlayer).teamName;
                    bool playerWin = pTeamName == winning;
                    StartCoroutine(RoundEnded(playerWin));
                }
                else
                {
                    menu.SetInGameState(NGUIGameMenu.EInGameMenuState.TEAM_SCORE_VIEW);
                    menu.UpdateInGameTeamScore(team1Score, team2Score);
                    menu.SetRoomInfoText(ScriptLocalization.Get("Team Deathmatch Mission") + "\n"
                        + ScriptLocalization.Get("Victory at") + " " + TeamDeathMatchWinsNeeded + " " + ScriptLocalization.Get("kills"));
                }
            }
            else if (gameMode == "DM" || missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.DEATHMATCH)
            {
                // Ends when the top player reaches the threshold. The local player wins only if
                // their name equals leadingPlayer; for example, a bot with 25 kills against a
                // threshold of 25 is a loss.
                if (allPlayers.Count > 0 && allPlayers[0].kills >= DeathMatchWinsNeeded)
                    StartCoroutine(RoundEnded(gameManager.myPlayer.name == leadingPlayer));
                else
                {
                    menu.SetInGameState(NGUIGameMenu.EInGameMenuState.INFO_VIEW);
                    menu.UpdateInGameInfoText(ScriptLocalization.Get("Leading Player") + ": " + leadingPlayer);
                    menu.SetRoomInfoText(ScriptLocalization.Get("Deathmatch Mission") + "\n"
                        + ScriptLocalization.Get("Victory at") + " " + DeathMatchWinsNeeded + " " + ScriptLocalization.Get("kills"));
                }
            }
            else if (missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.KILL_ENEMIES)
            {
                var killsToWin = missionsManager.GetCurrentMissionTodo();
                if (gameManager.myPlayer.kills >= killsToWin)
                    StartCoroutine(RoundEnded(true));
                else
                {
                    menu.SetInGameState(NGUIGameMenu.EInGameMenuState.INFO_VIEW);
                    menu.UpdateInGameInfoText(ScriptLocalization.Get("Enemies eliminated") + " " +
                    gameManager.myPlayer.kills + " / " + killsToWin);
                }
            }
            else if (missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.SURVIVE)
            {
                var timeToSurvive = missionsManager.GetCurrentMissionTodo();
                if (gameTime >= timeToSurvive)
                {
                    StartCoroutine(RoundEnded(true));
                }
                else
                {
                    var remainingSeconds = timeToSurvive - Mathf.FloorToInt(gameTime);
                    menu.SetInGameState(NGUIGameMenu.EInGameMenuState.INFO_VIEW);
                    menu.UpdateInGameInfoText(ScriptLocalization.Get("Remaining time") + " " +
                    (remainingSeconds / 60).ToString("D1") + ":" + (remainingSeconds % 60).ToString("D2"));
                }
            }
            else if (missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.PROTECT_POINT)
            {
                var timeToSurvive = missionsManager.GetCurrentMissionTodo();
                if (gameTime >= timeToSurvive)
                {
                    StartCoroutine(RoundEnded(true));
                }
                else
                {
                    var remainingSeconds = timeToSurvive - Mathf.FloorToInt(gameTime);
                    menu.SetInGameState(NGUIGameMenu.EInGameMenuState.INFO_VIEW);
                    menu.UpdateInGameInfoText(ScriptLocalization.Get("Remaining time") + " " +
                    (remainingSeconds / 60).ToString("D1") + ":" + (remainingSeconds % 60).ToString("D2"));
                }
            }
        }
    }

    IEnumerator RoundEnded(bool playerWin)
	{
		// Pausing and flagging first stops FixedUpdate from starting this coroutine again and
		// disables controls in the next Update.
		isPaused = true;

		roundEnded = true;
		gameMode = GameManager.gameMode;
        
        int missionCashReward = missionsManager.GetCurrentMissionCashReward();
        int missionXpReward = missionsManager.GetCurrentMissionXpReward();
        int totalKills = gameManager.myPlayer.kills;

        // Kills earn 5 cash and 10 XP each, and a win adds the mission rewards. For example, 7
        // kills with a 100 cash and 200 XP reward gives 135 and 270 on a win, or 35 and 70 on a
        // loss.
        int cashReward = (totalKills * 5) + (playerWin ? missionCashReward : 0);
        GlobalManager.Instance.profile.AddCash(cashReward);

        int xpReward = (totalKills * 10) + (playerWin ? missionXpReward : 0);
        GlobalManager.Instance.profile.AddXp(xpReward);

        // The mission result is recorded, the mission list reloaded and then everything saved.
        // SaveData comes last so the saved profile includes the rewards.
        missionsManager.EndMission(playerWin);
		missionsManager.LoadMissions();

        GlobalManager.Instance.SaveData();

        NGUIGameMenu.Instance.GameEndSP(playerWin, totalKills, cashReward, xpReward);
        VOManager.Instance.PlayBark(playerWin ? VOManager.eBark.WIN_MISSION : VOManager.eBark.LOSE_MISSION);

        // switch on global camera again
        roomCamera.SetActive(true);

		// Update no longer sets timeScale once roundEnded is true, so the world is slowed here for
		// the end screen.
		Time.timeScale = 0.001f;

		yield return new GalraTix.WaitForSecondsRealtime(1);
    }

	/// <summary>
	/// Resets the round: GameManager restarts its state and ragdolls are destroyed. After a short
	/// wait the round is unflagged and the menu is reset.
	/// </summary>
	private IEnumerator Restart()
	{
		referenceTime = Time.time;
		gameManager.OnRestart();
		
		// FindObjectsOfType returns an empty array when none exist, so the loop simply does
		// nothing.
		RagdollController[] ragdolls = FindObjectsOfType<RagdollController>();
		if (ragdolls != null && ragdolls.Length > 0)
		{
			foreach (RagdollController ragdoll in ragdolls)
				Destroy(ragdoll.gameObject);
		}
		
		// roundEnded stays true during this wait, so FixedUpdate cannot end the round again before
		// the menu is reset.
		yield return new GalraTix.WaitForSecondsRealtime(0.2f);
		roundEnded = false;
		NGUIGameMenu.Instance.RestartGame();
		SpawnPickupWeapons();
	}

	void OnGUI()
	{
		// Non-uniform scale: at 1920x1080 it is 1.5 across and 1.35 down, so reference rects
		// stretch to fill any aspect ratio.
		scale.x = Screen.width/originalWidth; // calculate hor scale
        scale.y = Screen.height/originalHeight; // this is the calculate vert scale
		scale.z = 1;
		var svMat = GUI.matrix; // save current matrix
		// substitute matrix - only scale is altered from standard
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);		

		GUI.skin = guiSkin;
		
		if (isPaused) {
			return;
		}
		
		GUI.color = alfaColor;
		
		GUI.color = Color.white;
		
		GUI.matrix = svMat; // restore matrix
	}

    /// <summary>
    /// Subtracting A from B gives a descending order. A with 3 kills against B with 8 returns 5,
    /// which places A after B.
    /// </summary>
    private static int SortPlayers(GameManager.Player A, GameManager.Player B)
    {
        return B.kills - A.kills;
    }

	/// <summary>
	/// Puts the local player into play: it spawns a new shooter or moves an existing one to a team,
	/// unpauses and announces the team by SendMessage.
	/// </summary>
	public void SpawnPlayer_SP()
	{		
		if(gameMode == "TDM" || missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.TEAM_DEATHMATCH)
		{
			// In TDM a spectator without a shooter joins the smaller team, with ties going to
			// team_1: 3 vs 2 picks Team B, 2 vs 2 picks Team A. Anyone else leaves both flags
			// false and is placed on team_2.
			bool changeToTeam1 = false;
			bool changeToTeam2 = false;
			if(gameManager.myPlayer.shooter == null && gameManager.myPlayer.teamName == "Spectators")
			{
				int team_1_count = 0;
				int team_2_count = 0;
				foreach(GameManager.Player player in allPlayers)
				{
					if(player.teamName == team_1.teamName) team_1_count++;
					else if(player.teamName == team_2.teamName) team_2_count++;
				}
				
				if(team_1_count > team_2_count) changeToTeam2 = true;
				else changeToTeam1 = true;
			}
			
			if(gameManager.myPlayer.shooter == null)
				gameManager.SpawnPlayer(changeToTeam1 ? team_1.teamName : team_2.teamName);
			else
				SwapTeams(changeToTeam1 ? team_1.teamName : team_2.teamName);
			
			isPaused = false;
			// SendMessage reaches only components on this GameObject, and DontRequireReceiver
			// keeps it silent when none handles PlayerJoinedTeam.
			gameObject.SendMessage("PlayerJoinedTeam",(changeToTeam1 ? team_1.teamName : team_2.teamName), SendMessageOptions.DontRequireReceiver);
		}
		else				
		{
			// Outside TDM everyone goes to team_1, and listeners receive "battle" instead of a
			// team name.
			if(gameManager.myPlayer.shooter == null)
				gameManager.SpawnPlayer(team_1.teamName);
			else
				SwapTeams(team_1.teamName);

			isPaused = false;
			gameObject.SendMessage("PlayerJoinedTeam","battle", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Window function, so rects are relative to the window. aux counts the rows drawn so far. With
	/// a 640-unit menu each row is 83.2 high, so the first button is at y 64 and the second at
	/// 147.2.
	/// </summary>
	void MainMenu(int windowID)
	{
		GUI.FocusWindow(windowID);
		
		int aux = 0;
		float menuItemX = mainMenuWidth * 0.7f;
		float menuItemWidth = mainMenuWidth*0.25f;
        float menuItemHeight = mainMenuHeight * 0.13f;
		
		if(gameMode == "TDM")
		{
			bool changeToTeam1 = false;
			bool changeToTeam2 = false;
			if(gameManager.myPlayer.shooter == null && gameManager.myPlayer.teamName == "Spectators")
			{
				int team_1_count = 0;
				int team_2_count = 0;
				foreach(GameManager.Player player in allPlayers)
				{
					if(player.teamName == team_1.teamName) team_1_count++;
					else if(player.teamName == team_2.teamName) team_2_count++;
				}
				
				if(team_1_count > team_2_count) changeToTeam2 = true;
				else changeToTeam1 = true;
			}
			
			// Join is enabled only for a spectator with no shooter. The keyboard paths
			// (continuePressed or the selected-and-applied index) fire only while it is enabled.
			GUI.enabled = (gameManager.myPlayer.shooter != null || gameManager.myPlayer.teamName != "Spectators") ? false : true; 
			if(GUI.Button(new Rect(menuItemX, mainMenuHeight * 0.1f + (menuItemHeight * aux), menuItemWidth, menuItemHeight), "Join", currentButtonSelected == 1 + aux ? tinyButtonSelectedStyle : tinyButtonStyle) || (GUI.enabled && continuePressed) || (GUI.enabled && currentButtonSelected == 1 + aux && applySelectedButton))
			{
				if(gameManager.myPlayer.shooter == null)
					gameManager.SpawnPlayer(changeToTeam1 ? team_1.teamName : team_2.teamName);
				else
					SwapTeams(changeToTeam1 ? team_1.teamName : team_2.teamName);
				isPaused = false;
				gameObject.SendMessage("PlayerJoinedTeam",(changeToTeam1 ? team_1.teamName : team_2.teamName), SendMessageOptions.DontRequireReceiver);
 			}
			aux++;
		}
		else
		{	
			GUI.enabled = (gameManager.myPlayer.shooter != null || gameManager.myPlayer.teamName != "Spectators") ? false : true; 
			if(GUI.Button(new Rect(menuItemX, mainMenuHeight * 0.1f + (menuItemHeight * aux), menuItemWidth, menuItemHeight), "Join", currentButtonSelected == 1 + aux ? tinyButtonSelectedStyle : tinyButtonStyle) || (GUI.enabled && continuePressed) || (GUI.enabled && currentButtonSelected == 1 + aux && applySelectedButton))
			{
				if(gameManager.myPlayer.shooter == null)
					gameManager.SpawnPlayer(team_1.teamName);
				else
					SwapTeams(team_1.teamName);
				isPaused = false;
				gameObject.SendMessage("PlayerJoinedTeam","battle", SendMessageOptions.DontRequireReceiver);
			}
			aux++;
		}
		
		GUI.enabled = true;
		// Resume appears only once a shooter exists, so Leave Room's selection index is 2 or 3
		// depending on that.
		if(gameManager.myPlayer.shooter != null)
		{
			if(GUI.Button(new Rect(menuItemX, mainMenuHeight * 0.1f + (menuItemHeight * aux), menuItemWidth, menuItemHeight), "Resume",currentButtonSelected == 1 + aux ? tinyButtonSelectedStyle : tinyButtonStyle) || (currentButtonSelected == 1 + aux && applySelectedButton))
			{
				isPaused = false;
	 		}	
			aux++;
		}

		if(GUI.Button(new Rect(menuItemX, mainMenuHeight * 0.1f + (menuItemHeight * aux), menuItemWidth, menuItemHeight), "Leave Room",currentButtonSelected == 1 + aux ? tinyButtonSelectedStyle : tinyButtonStyle) || (currentButtonSelected == 1 + aux && applySelectedButton))
		{
			LeaveRoom();
		}
		aux++;

		GUI.color = secondAlfaColor;

		// Rows are 48 units high within a scroll view 68% of the menu width. The local player's
		// row is tinted yellow.
		float lineHeight = mainMenuHeight * 0.075f;
		GUILayout.Space(mainMenuHeight * 0.05f);
		scroll3 = GUILayout.BeginScrollView(scroll3, GUILayout.Width(mainMenuWidth * 0.68f), GUILayout.Height(mainMenuHeight * 0.8f));
		if(gameMode == "TDM")
		{
			/* ==============================
						*** TEAM DEATHMATCH ***
			   ============================== */
			GUILayout.BeginHorizontal(string.Empty, GUILayout.Width(mainMenuWidth * 0.65f), GUILayout.Height(lineHeight));
			GUILayout.FlexibleSpace();
			GUI.color = team_1_Color;			
			GUILayout.Label(team_1.teamName, GUILayout.Height(lineHeight));
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();			
			
			foreach (GameManager.Player player in allPlayers)
			{
				if(player.teamName == team_1.teamName)
				{
					if(gameManager.myPlayer.name == player.name)
						GUI.color = Color.yellow;
					else
						GUI.color = Color.white;
					GUILayout.BeginHorizontal("box", GUILayout.Width(mainMenuWidth * 0.65f), GUILayout.Height(lineHeight));
					GUILayout.Label(player.name, GUILayout.Width(mainMenuWidth * 0.2f), GUILayout.Height(lineHeight));		
					GUILayout.Label("Kills: " + player.kills.ToString(), GUILayout.Width(mainMenuWidth * 0.15f), GUILayout.Height(lineHeight));		
					GUILayout.Label("Deaths: " + player.deaths.ToString(), GUILayout.Width(mainMenuWidth * 0.15f), GUILayout.Height(lineHeight));		
					GUILayout.EndHorizontal();
				}
			}			

			GUILayout.BeginHorizontal(string.Empty, GUILayout.Width(mainMenuWidth * 0.65f), GUILayout.Height(lineHeight));
			GUILayout.FlexibleSpace();
			GUI.color = team_2_Color;
			GUILayout.Label(team_2.teamName, GUILayout.Height(lineHeight));
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			foreach (GameManager.Player player in allPlayers)
			{
				if(player.teamName == team_2.teamName)
				{
					if(gameManager.myPlayer.name == player.name)
						GUI.color = Color.yellow;
					else
						GUI.color = Color.white;
					GUILayout.BeginHorizontal("box", GUILayout.Width(mainMenuWidth * 0.65f), GUILayout.Height(lineHeight));
					GUILayout.Label(player.name, GUILayout.Width(mainMenuWidth * 0.2f), GUILayout.Height(lineHeight));		
					GUILayout.Label("Kills: " + player.kills.ToString(), GUILayout.Width(mainMenuWidth * 0.15f), GUILayout.Height(lineHeight));		
					GUILayout.Label("Deaths: " + player.deaths.ToString(), GUILayout.Width(mainMenuWidth * 0.15f), GUILayout.Height(lineHeight));		
					GUILayout.EndHorizontal();
				}
			}
		}
		else
		{
			/* ==============================
						***** OTHERS *****
			   ============================== */
			GUILayout.BeginHorizontal(string.Empty, GUILayout.Width(mainMenuWidth * 0.65f), GUILayout.Height(lineHeight));
			GUILayout.FlexibleSpace();
			GUI.color = Color.green;			
			GUILayout.Label("All Players");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();			
			
			foreach (GameManager.Player player in allPlayers)
			{
				if(player.teamName != "Spectators")
				{
					if(gameManager.myPlayer.name == player.name)
						GUI.color = Color.yellow;
					else
						GUI.color = Color.white;
					GUILayout.BeginHorizontal("box", GUILayout.Width(mainMenuWidth * 0.65f), GUILayout.Height(lineHeight));
					GUILayout.Label(player.name, GUILayout.Width(mainMenuWidth * 0.2f), GUILayout.Height(lineHeight));		
					GUILayout.Label("Kills: " + player.kills.ToString(), GUILayout.Width(mainMenuWidth * 0.15f), GUILayout.Height(lineHeight));		
					GUILayout.Label("Deaths: " + player.deaths.ToString(), GUILayout.Width(mainMenuWidth * 0.15f), GUILayout.Height(lineHeight));		
					GUILayout.EndHorizontal();
				}
			}		
		}
		GUILayout.EndScrollView();

        // Cleared after the buttons have read them, so one keypress triggers at most one button.
        continuePressed = false;
        applySelectedButton = false;

        //Sensitivity
		GUI.color = Color.white;
		GUI.Label(new Rect(mainMenuWidth * 0.1f, mainMenuHeight * 0.9f, mainMenuWidth * 0.2f, mainMenuHeight * 0.09f), "Sensitivity", myStyle);
		// The value is saved and applied to GameInput only when the slider moves, not on every GUI
		// pass.
		float newValue = GUI.HorizontalSlider(new Rect(mainMenuWidth * 0.3f, mainMenuHeight * 0.9f, mainMenuWidth * 0.3f, mainMenuHeight * 0.09f), sensibilitySlider, 0.01f, 2f, mySkin.horizontalSlider, mySkin.horizontalSliderThumb);
		if (newValue != sensibilitySlider)
		{
			sensibilitySlider = newValue;
			PlayerPrefs.SetFloat("Sensibility", newValue);
			GameInput.Instance.rotateSensitivity = newValue;			
		}
	}

    void OnGUIPaused() // Pause Menu
    {
        GUI.color = Color.white;

        // Drawn directly in reference coordinates, not in a window. OnGUI's scale matrix maps them
        // to the screen.
        float menuItemWidth = originalWidth * 0.15f; // 192f;
        float menuItemHeight = originalHeight * 0.07f; // 56f;

        float menuItemX = originalWidth * 0.69f; // 768f;
        float menuItemY = originalHeight * 0.15f; // 120f;

        if (gameMode == "TDM")
        {
            bool changeToTeam1 = false;
            bool changeToTeam2 = false;
            if (gameManager.myPlayer.shooter == null && gameManager.myPlayer.teamName == "Spectators")
            {
                int team_1_count = 0;
                int team_2_count = 0;
                foreach (GameManager.Player player in allPlayers)
                {
                    if (player.teamName == team_1.teamName) team_1_count++;
                    else if (player.teamName == team_2.teamName) team_2_count++;
                }

                if (team_1_count > team_2_count) changeToTeam2 = true;
                else changeToTeam1 = true;
            }

            GUI.enabled = (gameManager.myPlayer.shooter != null || gameManager.myPlayer.teamName != "Spectators") ? false : true;
            GUI.enabled = (gameManager.myPlayer.shooter != null || gameManager.myPlayer.teamName != "Spectators") ? false : true;

            // Each button first advances menuItemY by one height plus an 8-unit gap, so Join lands
            // at 184 and the following buttons every 64 units below it.
            menuItemY = menuItemY + menuItemHeight + originalHeight * 0.01f;
            if (GUI.Button(new Rect(menuItemX, menuItemY, menuItemWidth, menuItemHeight), "Join"))
            {
                if (gameManager.myPlayer.shooter == null)
                    gameManager.SpawnPlayer(changeToTeam1 ? team_1.teamName : team_2.teamName);
                else
                    SwapTeams(changeToTeam1 ? team_1.teamName : team_2.teamName);
                isPaused = false;
                gameObject.SendMessage("PlayerJoinedTeam", (changeToTeam1 ? team_1.teamName : team_2.teamName), SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            GUI.enabled = (gameManager.myPlayer.shooter != null || gameManager.myPlayer.teamName != "Spectators") ? false : true;
            menuItemY = menuItemY + menuItemHeight + originalHeight * 0.01f;
            if (GUI.Button(new Rect(menuItemX, menuItemY, menuItemWidth, menuItemHeight), "Join"))
            {
                if (gameManager.myPlayer.shooter == null)
                    gameManager.SpawnPlayer(team_1.teamName);
                else
                    SwapTeams(team_1.teamName);
                isPaused = false;
                gameObject.SendMessage("PlayerJoinedTeam", "battle", SendMessageOptions.DontRequireReceiver);
            }
        }

        GUI.enabled = true;
        if (gameManager.myPlayer.shooter != null)
        {
            menuItemY = menuItemY + menuItemHeight + originalHeight * 0.01f;
            if (GUI.Button(new Rect(menuItemX, menuItemY, menuItemWidth, menuItemHeight), "Resume"))
				isPaused = false;
        }

        menuItemY = menuItemY + menuItemHeight + originalHeight * 0.01f;
        //Sound
        bool soundIsOn = AudioListener.volume > 0;
        if(GUI.Button(new Rect(menuItemX, menuItemY, menuItemWidth, menuItemHeight), soundIsOn ? "Sound On" : "Sound Off"))
        {
            AudioListener.volume = (soundIsOn ? 0 : 1);
        }

        menuItemY = menuItemY + menuItemHeight + originalHeight * 0.01f;
        if (GUI.Button(new Rect(menuItemX, menuItemY, menuItemWidth, menuItemHeight), "Leave Room"))
        {
            LeaveRoom();
        }

        //Sensitivity
        GUI.Box(new Rect(originalWidth * 0.475f, originalHeight * 0.73f, originalWidth * 0.188f, originalHeight * 0.1f), string.Empty);
        GUI.Label(new Rect(originalWidth * 0.485f, originalHeight * 0.71f, originalWidth * 0.15f, originalHeight * 0.1f), "Camera sensitivity");
        float newValue = GUI.HorizontalSlider(new Rect(originalWidth * 0.495f, originalHeight * 0.79f, originalWidth * 0.15f, originalHeight * 0.1f), sensibilitySlider, 0.01f, 2f, mySkin.horizontalSlider, mySkin.horizontalSliderThumb);
        if(newValue != sensibilitySlider)
        {
            sensibilitySlider = newValue;
            PlayerPrefs.SetFloat("Sensibility", newValue);
            GameInput.Instance.rotateSensitivity = newValue;
        }

        //name sorted scoreboard
        GUI.BeginGroup(new Rect(originalWidth * 0.2f, originalHeight * 0.23f, originalWidth * 0.46875f, originalHeight * 0.470625f));
        GUI.color = Color.white;
        scroll3 = GUILayout.BeginScrollView(scroll3, GUILayout.Width(originalWidth * 0.46875f), GUILayout.Height(originalHeight * 0.470625f));
        // playerList picks between the key help text and the team or all-player scoreboard.
        if (!playerList)
        {
            GUI.color = new Color(20, 20, 0, 0.6f);
            GUILayout.Label("P - Pause Menu");
            GUILayout.Label("T - Chat / Enter - send");
            GUILayout.Label("C - crouch");
            GUILayout.Label("LMB - fire");
            GUILayout.Label("RMB - aim");
            GUILayout.Label("F - weapon pick up");
            GUILayout.Label("R - reload");
            GUILayout.Label("Left Shift - run");
            GUILayout.Label("Space - jump");
            GUILayout.Label("1/2 - weapon change");
        }
        else
        {
            GUI.color = new Color(1, 1, 1, 0.8f);
            if (gameMode == "TDM")
            {
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                GUI.color = team_1_Color;
                GUILayout.Label(team_1.teamName);
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();

                foreach (GameManager.Player player in allPlayers)
                {
                    if (player.teamName == team_1.teamName)
                    {
                        if (gameManager.myPlayer.name == player.name)
                            GUI.color = Color.yellow;
                        else
                            GUI.color = Color.white;
                        GUILayout.BeginHorizontal("box");
                        GUILayout.Label(player.name, GUILayout.Width(originalWidth * 0.146f));
                        GUILayout.Label("Kills: " + player.kills.ToString(), GUILayout.Width(originalWidth * 0.1123f));
                        GUILayout.Label("Deaths: " + player.deaths.ToString(), GUILayout.Width(originalWidth * 0.1123f));
                        GUILayout.EndHorizontal();
                    }
                }

                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                GUI.color = team_2_Color;
                GUILayout.Label(team_2.teamName);
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                foreach (GameManager.Player player in allPlayers)
                {
                    if (player.teamName == team_2.teamName)
                    {
                        if (gameManager.myPlayer.name == player.name)
                            GUI.color = Color.yellow;
                        else
                            GUI.color = Color.white;
                        GUILayout.BeginHorizontal("box");
                        GUILayout.Label(player.name, GUILayout.Width(originalWidth * 0.146f));
                        GUILayout.Label("Kills: " + player.kills.ToString(), GUILayout.Width(originalWidth * 0.1123f));
                        GUILayout.Label("Deaths: " + player.deaths.ToString(), GUILayout.Width(originalWidth * 0.1123f));
                        GUILayout.EndHorizontal();
                    }
                }
            }
            else
            {
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                GUI.color = Color.green;
                GUILayout.Label("All Players");
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();

                foreach (GameManager.Player player in allPlayers)
                {
                    if (player.teamName != "Spectators")
                    {
                        if (gameManager.myPlayer.name == player.name)
                            GUI.color = Color.yellow;
                        else
                            GUI.color = Color.white;
                        GUILayout.BeginHorizontal("box");
                        GUILayout.Label(player.name, GUILayout.Width(originalWidth * 0.146f));
                        GUILayout.Label("Kills: " + player.kills.ToString(), GUILayout.Width(originalWidth * 0.1123f));
                        GUILayout.Label("Deaths: " + player.deaths.ToString(), GUILayout.Width(originalWidth * 0.1123f));
                        GUILayout.EndHorizontal();
                    }
                }
            }
        }
        GUILayout.EndScrollView();
        GUI.EndGroup();
        GUI.color = Color.white;
    }
		
	/// <summary>
	/// The entry equal to the 1280x800 reference size gets the first tint, not the current
	/// resolution. A click records the index but applies it only in fullscreen.
	/// </summary>
	void Resolutions()
	{
		GUILayout.BeginVertical(new GUILayoutOption[0]);
		GUILayout.Label("Resolution", new GUILayoutOption[0]);
		this.scroll = GUILayout.BeginScrollView(this.scroll, new GUILayoutOption[]
		{
			GUILayout.Width(140f),
			GUILayout.Height(100f)
		});
		GUILayout.BeginVertical(new GUILayoutOption[0]);
		for (int i = 0; i < this.resolutions.Length; i++)
		{
			if ((this.resolutions[i].width == originalWidth && this.resolutions[i].height == originalHeight))
			{
				GUI.color = new Color(0f, 20f, 20f, 0.6f);
			}
			else
			{
				GUI.color = new Color(20f, 20f, 20f, 0.6f);
			}
			if (GUILayout.Button(string.Concat(new object[]
			{
				this.resolutions[i].width,
				" x ",
				this.resolutions[i].height
			}), new GUILayoutOption[0]))
			{
				this.resolutionIndex = i;
				if (Screen.fullScreen)
				{
					Screen.SetResolution(this.resolutions[this.resolutionIndex].width, this.resolutions[this.resolutionIndex].height, true);
				}
			}
		}
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
	}

	/// <summary>
	/// The current level is found by name comparison, so levels that share a name would all get the
	/// first tint. Passing true to SetQualityLevel also applies the expensive settings.
	/// </summary>
	void QualityWindow()
	{
		GUILayout.BeginVertical(new GUILayoutOption[0]);
		GUI.color = Color.white;
		GUILayout.Label("Quality", new GUILayoutOption[0]);
		this.scroll2 = GUILayout.BeginScrollView(this.scroll2, new GUILayoutOption[]
		{
			GUILayout.Width(140f),
			GUILayout.Height(100f)
		});
		GUILayout.BeginVertical(new GUILayoutOption[0]);
		for (int i = 0; i < this.QualityNames.Length; i++)
		{
			if (this.QualityNames[i] == this.QualityNames[QualitySettings.GetQualityLevel()])
			{
				GUI.color = new Color(0f, 20f, 20f, 0.6f);
			}
			else
			{
				GUI.color = new Color(20f, 20f, 20f, 0.6f);
			}
			if (GUILayout.Button(this.QualityNames[i], new GUILayoutOption[0]))
			{
				QualitySettings.SetQualityLevel(i, true);
			}
		}
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
	}
	
    /// <summary>
    /// Draws nothing until LoadMap sets fadeDir to 1. Then the overlay alpha rises by
    /// Time.deltaTime each call, clamped to 1.
    /// </summary>
    void FadeScreen()
    {
        //Fade Screen
        if (fadeDir == 1)
        {
            fadeValue += fadeDir * Time.deltaTime;
            fadeValue = Mathf.Clamp01(fadeValue);
            GUI.color = new Color(1, 1, 1, fadeValue);
            GUI.DrawTexture(FullScreenRect, blackScreen);
            float xsize = 245;
            float ysize = 52;
            // Centres the 245x52 loading texture on the reference screen at (517.5, 374).
            GUI.DrawTexture(new Rect(originalWidth * 0.5f - xsize * 0.5f, originalHeight * 0.5f - ysize * 0.5f, xsize, ysize), lodingTexture);
        }
    }
	
	/// <summary>
	/// Needs an existing shooter, and each caller checks this. The team name changes first, then
	/// the shooter's own SwapTeams handler runs.
	/// </summary>
	void SwapTeams(string teamName)
	{
		gameManager.myPlayer.teamName = teamName;
		gameManager.myPlayer.shooter.SendMessage("SwapTeams");
	}
	
	/// <summary>
	/// The mission is abandoned before the room is left, which starts the scene change.
	/// </summary>
	public void LeaveRoom()
	{		
		missionsManager.LeaveMission();
		m_LeaveRoom = true;
		OnLeftRoom();
	}

	/// <summary>
	/// Starts the fade, waits the GalraTix one-second delay, then loads the scene in the background
	/// at high priority. The log runs only after the load completes.
	/// </summary>
	IEnumerator LoadMap(string sceneName)
	{
        fadeDir = 1;
        yield return new GalraTix.WaitForSecondsRealtime(1);
		Application.backgroundLoadingPriority = ThreadPriority.High;
		AsyncOperation async = Application.LoadLevelAsync(sceneName);
		yield return async;
		Debug.Log("Loading complete");
	}
	
	/// <summary>
	/// Leaves the same way as OnLeftRoom, adding a log line.
	/// </summary>
	void OnDisconnectedFromPhoton()
	{
		print("Disconnected from Photon");
		leaving = true;
		isPaused = false;
		roomCamera.SetActive(true);
		StartCoroutine(LoadMap("MainMenuNGUI"));
	}
	
	/// <summary>
	/// Sets leaving and clears pause, so Update's leaving branch keeps every control off. It
	/// reactivates the room camera and loads the main menu.
	/// </summary>
	void OnLeftRoom()
	{
		leaving = true;
		isPaused = false;
		roomCamera.SetActive(true);
		StartCoroutine(LoadMap("MainMenuNGUI"));
	}
	
	void SpawnPickupWeapons()
	{
	}
	

	/// <summary>
	/// Matches the Register call in Start.
	/// </summary>
	void OnDestroy()
	{
		EventsManager.UnRegister(OnEvent);
	}

    /// <summary>
    /// Ignores every event while AI is off. Only PLAYER_DEAD has handling; all other types fall to
    /// the empty default.
    /// </summary>
    void OnEvent(EventsManager sender, GameEventArgs _event)
    {
        if (!GlobalManager.AI_ENABLED) return;

        eEventType nId = _event.nType;
        switch (nId)
        {
            default:
                {
                }
                break;

            case eEventType.PLAYER_DEAD:
                {
                    // A PLAYER_DEAD event with nParam1 equal to 1 ends a running round as a loss.
                    // Deathmatch and team deathmatch are excluded, so the round carries on in
                    // those modes.
                    if (_event.nParam1 == 1 && !roundEnded && gameMode != "DM" && gameMode != "TDM" && missionsManager.GetCurrentMissionType() != MissionsManager.MissionType.TEAM_DEATHMATCH && missionsManager.GetCurrentMissionType() != MissionsManager.MissionType.DEATHMATCH)
                    {
                        StartCoroutine(RoundEnded(false));
                    }
                }
                break;
        }
    }
}
