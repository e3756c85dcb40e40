/*
 * Runs a single-player match: Awake fills the room and mission references, and Start builds the
 * roster. In the roster, index 0 is the local player and every later index is an AI. Shooters are
 * spawned at points picked away from other shooters, and AI health and damage grow with mission
 * progress. Deaths are respawned by name. Static fields hold the match settings across scene
 * loads, while the roster, team scores and two scratch lists of spawn points belong to the
 * instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameManager : MonoBehaviour 
{
	public static GameManager Instance;
	public GameObject myPlayerPrefab;
	public GameObject aiPlayerPrefab;

	/// <summary>
	/// Static settings keep their values across scene loads, so each one holds until something
	/// assigns it again.
	/// </summary>
	public static string missionName = "Mission";
	public static string missionDescription = "Kill 25 enemies";
	public static string mapName = string.Empty;
	public static string gameMode = "DM";
	public static int missionId = -1;
	public static string playerName = "Player";
	/// <summary>
	/// 10 * 60 gives 600.
	/// </summary>
	public static int roundDuration = 10 * 60;
	
	/// <summary>
	/// Counts the local player's slot at index 0 too, so a value of 2 gives one AI.
	/// </summary>
	public static int maxPlayers = 2;
	public static string gameWeaponMode = "All weapons";//"All weapons", "Random weapon", "Pistol", "Machine gun", "Sniper rifle", "RPG"
	/// <summary>
	/// The order matters because GetWeaponFromWeaponMode picks by index: Length - 1 leaves out the
	/// last entry, RPG.
	/// </summary>
	public static string[] weapons = new string[]{"Pistol", "Shotgun", "Minigun", "Smg", "Sniper", "RPG"};
	public RoomSingleplayerMenu room;
	[NonSerialized]
	public List <Player> players;
	
	[NonSerialized]
	public int Team1Score = 0;
	[NonSerialized]
	public int Team2Score = 0;
	
	/// <summary>
	/// Scratch lists for GetFreeSpawnPoint. They are cleared at the start of every call, so no
	/// result carries over.
	/// </summary>
	private List <Transform> freeSpawnpointsFar = new List <Transform>();
	private List <Transform> freeSpawnpoints = new List <Transform>();
	
	// Temp variables
	private List<string> names = new List<string>(){"ANDY", "ARLIE", "BERNIE", "BRAIDY", "CASIMIR", "CASS", "DARWIN", "DAVID",
		"ELIOTT", "ERNIE", "FREEMAN", "GABBY", "GARLAND", "GERARD", "HARLEY", "IRVIN"};
	private MissionsManager missionsManager;
	
	/// <summary>
	/// One roster entry. shooter is the spawned GameObject and stays null until the entry is first
	/// spawned.
	/// </summary>
	public class Player
	{
		public string name = string.Empty;
		public string teamName = string.Empty;
		public GameObject shooter;
		public int kills;
		public int deaths;
	}
	
	[NonSerialized]
	public Player myPlayer;
	
	void Awake () 
	{
		Instance = this;
		missionsManager = GlobalManager.Instance.missions;
		
		// Clears the stored weapon choice each time a match scene starts.
		PlayerPrefs.DeleteKey("lastSelectedWeapon");
		room = GetComponent<RoomSingleplayerMenu>();
		players = new List<Player>();
		room.team_1.teamName = "Team A";
		room.team_2.teamName = "Team B";
	}
	
	// Use this for initialization
	void Start () 
	{
		EventsManager.Register(OnEvent);
		// A running mission's slot count overrides the one chosen in the menu.
		if (missionsManager.MissionIsActive())
			maxPlayers = missionsManager.GetCurrentMissionMaxPlayers();
		
		// Builds one entry per slot. In a team match with maxPlayers = 6, 6/2 = 3, so the AI at 1
		// and 2 join Team A and those at 3, 4 and 5 join Team B.
		for(int i = 0; i < maxPlayers; ++i)
		{		
			Player anP = new Player();
			
			// The local player starts as a spectator and only gets a shooter through SpawnPlayer.
			if(i == 0)
			{
				myPlayer = anP;
				anP.name = GameManager.playerName;
				anP.teamName = "Spectators";					
			}
			else
			{
				// Team death match
				if(missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.DEATHMATCH ||
					missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.TEAM_DEATHMATCH)
				{
					// GetRandomName removes the name it returns from the pool, so no two AI in one
					// match share a name.
					anP.name = GetRandomName();
				}
				else // Otherwise ai has a random name.
				{
					anP.name = GetRandomName();
				}
				
				// Outside team modes an AI keeps an empty team name, so SpawnAiPlayer sends it
				// down its final branch to team 2's spawn points.
				if(gameMode == "TDM" || missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.TEAM_DEATHMATCH)
				{
					anP.teamName = i < maxPlayers/2 ? room.team_1.teamName : room.team_2.teamName;
				}
			}
			
			players.Add(anP);                        					
		}			
		
		SpawnAiPlayers();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void OnDestroy()
	{
		EventsManager.UnRegister(OnEvent);
		Instance = null;
	}
	
	/// <summary>
	/// Zeroes scores and per-player stats, then respawns everyone. A spectating local player stays
	/// without a shooter.
	/// </summary>
	public void OnRestart ()
	{
		Team1Score = 0;
		Team2Score = 0;
		
		foreach(Player anP in players)
		{
			anP.kills = 0;
			anP.deaths = 0;
		}
		if(myPlayer.teamName != "Spectators")
		{
			SpawnPlayer(myPlayer.teamName);
		}
		SpawnAiPlayers();
	}
	
	/// <summary>
	/// Returns the first entry whose name CompareTo rates as equal, or null if none does.
	/// </summary>
	public Player GetPlayerByName(string name)
	{
		foreach(Player anP in players)
		{
			if(anP.name.CompareTo(name) == 0)
				return anP;
		}
		
		return null;
	}
	
	public GameObject GetPlayerShooterByName(string name)
	{
		foreach(Player anP in players)
		{
			if(anP.name.CompareTo(name) == 0)
				return anP.shooter;
		}
		
		return null;
	}
	
	/// <summary>
	/// Matches by object reference, so a destroyed or replaced shooter no longer finds its owner.
	/// </summary>
	public Player GetPlayerByShooter(GameObject shooter)
	{
		foreach(Player anP in players)
		{
			if(anP.shooter == shooter)
				return anP;
		}
		
		return null;
	}
	
	/// <summary>
	/// Replaces any existing shooter with a new one. Team 1 spawns at team 1's points in team modes
	/// and at any room point otherwise; every other team name uses team 2's points.
	/// </summary>
	public void SpawnPlayer(string teamName)
	{
		if(myPlayer.shooter)
		{
			Destroy(myPlayer.shooter);	
		}
		
		room.joinedBattle = true;
		room.enableHelper.SetActive(true);
		myPlayer.teamName = teamName;

		Transform spawnPoint;
		if(teamName ==  room.team_1.teamName)
		{
			if(gameMode == "TDM" || missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.TEAM_DEATHMATCH)
			{
				spawnPoint = GetFreeSpawnPoint(room.team_1.spawnPoints);
				myPlayer.shooter = Instantiate(myPlayerPrefab, spawnPoint.position, spawnPoint.rotation) as GameObject;
				myPlayer.shooter.name = myPlayer.name;
			}
			else // FFA
			{
				spawnPoint = GetFreeSpawnPoint(room.allSpawnPoints);
				myPlayer.shooter = Instantiate(myPlayerPrefab, spawnPoint.position, spawnPoint.rotation) as GameObject;
				myPlayer.shooter.name = myPlayer.name;
			}
		}
		else
		{
			spawnPoint = GetFreeSpawnPoint(room.team_2.spawnPoints);
			myPlayer.shooter = Instantiate(myPlayerPrefab, spawnPoint.position, spawnPoint.rotation) as GameObject;
			myPlayer.shooter.name = myPlayer.name;
		}
			
		// Hides the room camera, presumably because the spawned prefab carries its own view.
		room.roomCamera.SetActive(false);

		WeaponManager wm = myPlayer.shooter.GetComponentInChildren<WeaponManager>();
		// An empty game mode is passed here, so the DOOM-only RPG is not added.
		wm.SetPlayerWeapon(string.Empty);
	}
	
	/// <summary>
	/// Starts at 1 to skip the local player at index 0.
	/// </summary>
	public void SpawnAiPlayers()
	{
		for(int i = 1; i < players.Count; ++i)
		{
			SpawnAiPlayer(i);
		}
	}
	
	/// <summary>
	/// Respawns the AI at idx. It gets a weapon, difficulty, health and damage factor, all drawn
	/// fresh on each call.
	/// </summary>
	public void SpawnAiPlayer(int idx)
	{
		Player anP = players[idx];

		if(anP.shooter)
		{
			Destroy(anP.shooter);	
		}
		
		Transform spawnPoint;
		if(anP.teamName ==  room.team_1.teamName)
		{
			if(gameMode == "TDM" || missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.TEAM_DEATHMATCH)
			{
				spawnPoint = GetFreeSpawnPoint(room.team_1.spawnPoints);
				anP.shooter = Instantiate(aiPlayerPrefab, spawnPoint.position, spawnPoint.rotation) as GameObject;
				anP.shooter.name = anP.name;
			}
			else // FFA
			{
				spawnPoint = GetFreeSpawnPoint(room.allSpawnPoints);
				anP.shooter = Instantiate(aiPlayerPrefab, spawnPoint.position, spawnPoint.rotation) as GameObject;
				anP.shooter.name = anP.name;
			}
		}
		else
		{
			spawnPoint = GetFreeSpawnPoint(room.team_2.spawnPoints);
			anP.shooter = Instantiate(aiPlayerPrefab, spawnPoint.position, spawnPoint.rotation) as GameObject;
			anP.shooter.name = anP.name;
		}
		
		// includeRpg is true on kill-enemies missions or when Random.Range(0, 100) lands on 76–99,
		// which is 24 of 100 values.
		anP.shooter.BroadcastMessage("SetWeapon", GetWeaponFromWeaponMode(false, missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.KILL_ENEMIES || UnityEngine.Random.Range(0, 100) > 75));
		
		// Disable names for enemy AI
		DrawPlayerName name = anP.shooter.GetComponent<DrawPlayerName>();
		// Only team 1 (friendly) AI show their name.
		name.enabled = anP.teamName == room.team_1.teamName;

		// The difficulty comes from words inside gameWeaponMode and is NORMAL when none match.
		AIController.AiDifficulty difficulty = AIController.AiDifficulty.NORMAL;
		if(gameWeaponMode.Contains("Chaos") || gameWeaponMode.Contains("Impossible"))
		{
			difficulty = AIController.AiDifficulty.HARD;
		}
		else if(gameWeaponMode.Contains("Easy"))
		{
			difficulty = AIController.AiDifficulty.EASY;
		}
		
		var ctrl = anP.shooter.GetComponent<AIController>();
		ctrl.difficulty = difficulty;
		
		var curProgress = missionsManager.GetCurrentMissionProgress();
		// The base is an integer from 25 to 29. Progress adds 5 per point up to 5, then 1 per
		// point after that. Progress 3 gives 40–44, and progress 10 gives 25 + 5 = 30 more, so
		// 55–59.
		float playerHP = UnityEngine.Random.Range(25, 30) + (curProgress > 5 ? 25 + (curProgress - 5) * 1 : curProgress * 5);
		// Progress 10 gives 0.15–0.16, and from about progress 20 the result reaches the 0.2 cap
		// below.
		float weaponDamageFactor = UnityEngine.Random.Range(0.1f, 0.11f) + 0.005f * curProgress; // Weapon damage
		
		if(missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.SURVIVE)
		{
			playerHP += 30;
		}
		
		// The clamp keeps health between 20 and 100 even after the +30 for survive missions.
		anP.shooter.GetComponent<PlayerDamage>().ChangeHP(Mathf.Clamp(playerHP, 20, 100));
		
		anP.shooter.BroadcastMessage("SetWeaponDamageFactor", Mathf.Clamp(weaponDamageFactor, 0, 0.2f));
	}
	
	/// <summary>
	/// Called by name after a death; an enemy is not spawned again when the kill-enemies target can
	/// already be reached.
	/// </summary>
	public void RespawnPlayer(string playerName)
	{
		// Overkill check.
		if(missionsManager.GetCurrentMissionType() == MissionsManager.MissionType.KILL_ENEMIES)
		{
			int todo = missionsManager.GetCurrentMissionTodo();
			int aliveEnemies = myPlayer.kills;
			
			for(int t = 0; t < players.Count; ++t)
			{
				// AI with no shooter, or without a PlayerDamage component, are not counted.
				if(players[t].shooter != null && players[t] != myPlayer)
				{
					PlayerDamage damge = players[t].shooter.GetComponent<PlayerDamage>();
					if(damge != null)
					{
						if(!damge.IsDead())
						{
							aliveEnemies++;
						}
					}
				}
			}
			
			// The local player is always respawned, whatever the count.
			if(aliveEnemies >= todo && playerName != myPlayer.name)
			{
				return;
			}
		}
		
		// The index decides which spawner to use. A name not found in the roster spawns nothing.
		int idx = -1;
		for (int i = 0; i < players.Count; ++i)
		{
			if(players[i].name.CompareTo(playerName) == 0)
			{
				idx = i;
				break;
			}
		}
		
		if (idx >= 0) 
		{
			if (idx == 0)
			{
				SpawnPlayer (myPlayer.teamName);				
			} 
			else 
			{
				SpawnAiPlayer (idx);
			}
		}
	}
	
	void OnEvent (EventsManager sender, GameEventArgs _event)	
	{	
		eEventType nType = _event.nType;	
		switch (nType)		
		{		
		case eEventType.PLAYER_DEAD:
			break;		
		}	
	}
	
	/// <summary>
	/// Picks a weapon name from gameWeaponMode. The checks run in order and the first Contains
	/// match wins. A mode that matches none, such as one with only "Chaos", gets weapons[1].
	/// </summary>
	public static string GetWeaponFromWeaponMode(bool player = true, bool includeRpg = false)
	{
		var ret = weapons[1];
		// The local player gets weapons[1] here. An AI draws from the first five entries, or from
		// all six when includeRpg is true. includeRpg has no effect in any other mode.
		if(gameWeaponMode.Contains("All weapons"))
		{
			if(player)
				ret = weapons[1];
			else
				ret = weapons[UnityEngine.Random.Range(0, weapons.Length - (includeRpg ? 0 : 1))];
		}
		else if(gameWeaponMode.Contains("Rand"))
		{
			// Here the local player may draw any entry, while an AI never gets the last one.
			if(player)
				ret = weapons[UnityEngine.Random.Range(0, weapons.Length)];
			else
				ret = weapons[UnityEngine.Random.Range(0, weapons.Length - 1)];
		}
		else if(gameWeaponMode.Contains("RPG"))
		{
			ret = weapons[5];
		}
		else if(gameWeaponMode.Contains("Sniper"))
		{
			ret = weapons[4];
		}
		else if(gameWeaponMode.Contains("Machine gun"))
		{
			ret = weapons[2];
		}
		else if(gameWeaponMode.Contains("Pistol"))
		{
			ret = weapons[0];
		}
		else if(gameWeaponMode.Contains("Impossible"))
		{
			// The local player draws at random and the AI always get RPG.
			if(player)
				ret = weapons[UnityEngine.Random.Range(0, weapons.Length)];
			else
				ret = weapons[5];
		}
		return ret;
	}
	
	/// <summary>
	/// Sorts points by the distance to the nearest shooter: under 15 rules a point out, and under
	/// 30 only drops it from the far set. It picks at random among the far points when there are at
	/// least two, otherwise among all points beyond 15, and otherwise among every point.
	/// </summary>
	public Transform GetFreeSpawnPoint(List <Transform> spawnpoints)
	{
		freeSpawnpointsFar.Clear();
		freeSpawnpoints.Clear();
		
		float dstFar = 30;
		float dst = 15;
		
		foreach(Transform sp in spawnpoints)
		{
			var foundPlayerFar = true;
			var foundPlayer = true;
			
			for(int i = 0; i < players.Count; ++i)
			{		
				if( players[i].shooter == null)
					continue;
				
				// A shooter this close rules the point out, so no other shooter needs to be
				// checked.
				if ( Vector3.Distance(sp.position, players[i].shooter.transform.position ) < dst )
				{
					foundPlayerFar = false;
					foundPlayer = false;
					break;
				}
				
				if ( Vector3.Distance(sp.position, players[i].shooter.transform.position ) < dstFar )
				{
					foundPlayerFar = false;
				}	
			}
		
			if(foundPlayerFar)
				freeSpawnpointsFar.Add(sp);
			
			if(foundPlayer)
				freeSpawnpoints.Add(sp);
		}
		
		// With exactly one far point the pick falls through to the wider free set, which also
		// contains that point.
		if(freeSpawnpointsFar.Count > 1)
		{
			return freeSpawnpointsFar[UnityEngine.Random.Range(0, freeSpawnpointsFar.Count)];
		}
		else
		{
			if(freeSpawnpoints.Count > 0)
				return freeSpawnpoints[UnityEngine.Random.Range(0, freeSpawnpoints.Count)];
			return spawnpoints[UnityEngine.Random.Range(0, spawnpoints.Count)];
		}
	}
	
	public void FlyCheatToPlayer(bool enable)
	{
	}
	
	public void DoubleSpeedCheatToPlayer(bool enable)
	{
	}	
	
	public void OnNewGame()
	{
		
	}
	
	/// <summary>
	/// Draws without replacement from this instance's pool of 16 names.
	/// </summary>
	string GetRandomName()
	{
		var idx = UnityEngine.Random.Range(0, names.Count);
		var ret = names[idx];
		names.RemoveAt(idx);			
		return ret;
	}
	
	// Team Stuff
	public string GetFriendlyTeamName()
	{
		// Team 1 is the friendly side, which is also why only team 1 AI show their name.
		return room.team_1.teamName;
	}
	
	public string GetEnemyTeamName()
	{
		return room.team_2.teamName;
	}
}
