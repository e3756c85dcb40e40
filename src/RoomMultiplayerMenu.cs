using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Runs the online match of the joined Photon room: it pauses play and enables or disables touch
/// controls, spawns the local player in deathmatch or on a team, keeps every player's TeamName,
/// Kills and Deaths in their custom properties, ends the round at the kill target with rewards,
/// and leaves the room back to the main menu.
/// </summary>
public class RoomMultiplayerMenu : Photon.MonoBehaviour {

	// the player prefab, found by its name by PhotonNetwork.Instantiate
	public GameObject playerPrefab;

	public GameObject roomCamera;

	public RoomSingleplayerMenu.AllTeams team_1;
	public RoomSingleplayerMenu.AllTeams team_2;

	[HideInInspector]
	public bool isPaused = true;

	[HideInInspector]
	public string gameMode;

	public bool roundEnded = false;
	public bool joinedBattle = false;
	public bool m_LeaveRoom = false;

	// the room's players, most kills first
	[HideInInspector]
	public List<PhotonPlayer> allPlayers = new List<PhotonPlayer>();

	private GameObject myPlayer;

	private int winNeededKills = 25;

	private float respawnTimer = 0f;

	void Awake()
	{
		// The menu stopped the message queue for the scene switch; room callbacks flow again from
		// here.
		PhotonNetwork.isMessageQueueRunning = true;

		team_1.teamName = "Team A";
		team_2.teamName = "Team B";

		gameMode = (string)PhotonNetwork.room.customProperties["GameMode"];

		PhotonNetwork.player.SetCustomProperties(new Hashtable { { "TeamName", "Spectators" }, { "Kills", 0 }, { "Deaths", 0 } });
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Tab) || Input.GetKeyDown(KeyCode.F1))
		{
			if (joinedBattle && !roundEnded && !m_LeaveRoom)
			{
				isPaused = !isPaused;
			}
		}

		bool controls = !isPaused && !m_LeaveRoom;
		GameInput.SetMoveJoystickEnable(controls);
		GameInput.SetJumpButtonEnable(controls);
		GameInput.SetAimButtonEnable(controls);
		GameInput.SetActivateButtonEnable(controls);
		GameInput.SetChangeButtonEnable(controls);
		GameInput.SetChangeLeftButtonEnable(controls);
		GameInput.SetReloadButtonEnable(controls);
		// The crouch and stand buttons follow the player's crouch state, standing without a player.
		GameInput.SetCrouchStandButtons(controls, controls && myPlayer != null && myPlayer.GetComponent<FPScontroller>().crouch);
		GameInput.SetCanSwipe(controls);

		// Online PlayerDamage removes a dead player's body: the room camera shows until a new body
		// spawns on the same team three seconds later.
		if (joinedBattle && myPlayer == null && !roundEnded && !m_LeaveRoom)
		{
			roomCamera.SetActive(true);
			respawnTimer += Time.deltaTime;
			if (respawnTimer >= 3f)
			{
				respawnTimer = 0f;
				if (gameMode == "TDM")
					SpawnPlayerTDM((string)PhotonNetwork.player.customProperties["TeamName"] == team_1.teamName, false);
				else
					SpawnPlayerDM();
			}
		}

		allPlayers.Clear();
		allPlayers.AddRange(PhotonNetwork.playerList);
		allPlayers.Sort(SortPlayers);

		if (roundEnded) return;

		var menu = NGUIGameMenu.Instance;
		if (gameMode == "TDM")
		{
			int team1Score = 0;
			int team2Score = 0;
			foreach (PhotonPlayer player in allPlayers)
			{
				if ((string)player.customProperties["TeamName"] == team_1.teamName) team1Score += GetKills(player);
				else if ((string)player.customProperties["TeamName"] == team_2.teamName) team2Score += GetKills(player);
			}

			if (team1Score >= winNeededKills || team2Score >= winNeededKills)
			{
				// On a tie the second team wins, as offline.
				string winning = team1Score > team2Score ? team_1.teamName : team_2.teamName;
				RoundEnded((string)PhotonNetwork.player.customProperties["TeamName"] == winning);
			}
			else
			{
				menu.SetInGameState(NGUIGameMenu.EInGameMenuState.TEAM_SCORE_VIEW);
				menu.UpdateInGameTeamScore(team1Score, team2Score);
			}
		}
		else
		{
			if (GetKills(allPlayers[0]) >= winNeededKills)
			{
				RoundEnded(allPlayers[0] == PhotonNetwork.player);
			}
			else
			{
				menu.SetInGameState(NGUIGameMenu.EInGameMenuState.INFO_VIEW);
				menu.UpdateInGameInfoText(ScriptLocalization.Get("Leading Player") + ": " + allPlayers[0].name);
			}
		}
	}

	public int GetWinNeededKills()
	{
		return winNeededKills;
	}

	/// <summary>
	/// Ends the round once: every kill pays 5 cash and 10 XP, the profile is saved and the end
	/// panel shows.
	/// </summary>
	void RoundEnded(bool playerWin)
	{
		isPaused = true;
		roundEnded = true;

		int totalKills = GetKills(PhotonNetwork.player);
		int cashReward = totalKills * 5;
		int xpReward = totalKills * 10;
		GlobalManager.Instance.profile.AddCash(cashReward);
		GlobalManager.Instance.profile.AddXp(xpReward);
		GlobalManager.Instance.OnRoundEnded();
		GlobalManager.Instance.SaveData();

		NGUIGameMenu.Instance.GameEndMP(playerWin, totalKills, cashReward, xpReward);
		VOManager.Instance.PlayBark(playerWin ? VOManager.eBark.VICTORY_PVP : VOManager.eBark.DEFEAT_PVP);

		roomCamera.SetActive(true);
	}

	private static int GetKills(PhotonPlayer player)
	{
		return player.customProperties["Kills"] != null ? (int)player.customProperties["Kills"] : 0;
	}

	private static int SortPlayers(PhotonPlayer A, PhotonPlayer B)
	{
		return GetKills(B) - GetKills(A);
	}

	public void SpawnPlayerDM()
	{
		List<Transform> spawnPoints = new List<Transform>(team_1.spawnPoints);
		spawnPoints.AddRange(team_2.spawnPoints);
		SpawnPlayer(team_1.teamName, spawnPoints);
	}

	/// <summary>
	/// With autoBalance the player joins the team with fewer players, a tie going to team 1;
	/// otherwise teamA chooses.
	/// </summary>
	public void SpawnPlayerTDM(bool teamA, bool autoBalance)
	{
		if (autoBalance)
		{
			int team_1_count = 0;
			int team_2_count = 0;
			foreach (PhotonPlayer player in PhotonNetwork.otherPlayers)
			{
				if ((string)player.customProperties["TeamName"] == team_1.teamName) team_1_count++;
				else if ((string)player.customProperties["TeamName"] == team_2.teamName) team_2_count++;
			}
			teamA = team_1_count <= team_2_count;
		}

		RoomSingleplayerMenu.AllTeams team = teamA ? team_1 : team_2;
		SpawnPlayer(team.teamName, team.spawnPoints);
	}

	void SpawnPlayer(string teamName, List<Transform> spawnPoints)
	{
		PhotonNetwork.player.SetCustomProperties(new Hashtable { { "TeamName", teamName } });

		Transform spawnPoint = GameUtils.GetFreeSpawnPoint(spawnPoints);
		myPlayer = PhotonNetwork.Instantiate(playerPrefab.name, spawnPoint.position, spawnPoint.rotation, 0);
		myPlayer.name = PhotonNetwork.player.name;

		joinedBattle = true;
		isPaused = false;
		roomCamera.SetActive(false);

		myPlayer.GetComponentInChildren<WeaponManager>().SetPlayerWeapon(string.Empty);
	}

	public void LeaveRoom()
	{
		m_LeaveRoom = true;
		PhotonNetwork.LeaveRoom();
	}

	void OnLeftRoom()
	{
		m_LeaveRoom = true;
		Application.LoadLevel("MainMenuNGUI");
	}
}
