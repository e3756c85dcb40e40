/*
 * Runs offline matches on the Factory map through TestHost steps and checks damage, deaths,
 * respawns, team scores, AI behaviour and round-end rewards. Open fills GameManager's static match
 * settings, loads the map and waits; Join then clicks the paused panel's Join button. JoinHeld and
 * JoinAgainstOne each put one more step between the two. Soldiers are placed with Put, my weapon
 * fires through the ActivateButton steps, and results are read from PlayerDamage, the player
 * records, EngineHost's log and the text TestHost.Shown returns.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CombatTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so AutoAim is stored as 0 before every test, right
	/// after TestHost.Fresh.
	/// </summary>
	public CombatTests()
	{
		TestHost.Fresh();
		PlayerPrefs.SetInt("AutoAim", 0);
	}

	static GameManager Gm => GameManager.Instance;
	static GameManager.Player Me => Gm.myPlayer;
	/// <summary>
	/// Team leaves out my own player, so Team("Team A") holds only my teammates, which is how the
	/// rocket test finds one.
	/// </summary>
	static GameManager.Player[] Team(string name) => Gm.players.Where(p => p != Me && p.teamName == name).ToArray();
	static WeaponManager Weapons => Me.shooter.GetComponentInChildren<WeaponManager>();
	static PlayerDamage Hp(GameManager.Player p) => p.shooter.GetComponent<PlayerDamage>();

	// A six-player match (team deathmatch unless told) without a mission, as ConnectMenu's Play offline
	// sets it; it opens paused.
	static void Open(string mode = "TDM")
	{
		GameManager.gameMode = mode;
		GameManager.maxPlayers = 6;
		GameManager.missionId = -1;
		GameManager.gameWeaponMode = "All weapons";
		TestHost.Load("Factory");
		TestHost.Play("wait 0.5");
	}

	static void Join() => TestHost.Play("click PausedPanel/Join", "wait 0.1");

	// Joined with the AI switched off and every soldier told to stay where it is put.
	static void JoinHeld()
	{
		Open();
		TestHost.HoldAi();
		Join();
	}

	// Joined with only this soldier of the AI left in the map.
	static GameManager.Player JoinAgainstOne()
	{
		Open();
		var foe = Team("Team B")[0];
		// Object.Destroy takes effect at the end of the frame, so the 0.1 s wait lets the other
		// soldiers go before Join is clicked.
		foreach (var p in Gm.players.Where(p => p != Me && p != foe)) Object.Destroy(p.shooter);
		TestHost.Play("wait 0.1", "click PausedPanel/Join");
		return foe;
	}

	/// <summary>
	/// True when any log line begins with the given text, so the line may carry more after it.
	/// </summary>
	static bool Logged(string line) => EngineHost.Logs.Any(l => l.StartsWith(line));

	// Near enough that the spread keeps every shot from the fire point (0.2 m right of the eye, 1.4 m up)
	// on the body box (0.8 m, top at 1.5 m, 10 cm under the head box).
	const float Close = 1.8f;

	/// <summary>
	/// Only yaw is set, on the ground plane: yaw 0 faces +z, and yaw 180 turns a soldier standing
	/// further along z back toward one at the origin.
	/// </summary>
	static void Put(GameObject g, float x, float z, float yaw)
	{
		g.transform.position = new Vector3(x, 0, z);
		g.transform.eulerAngles = new Vector3(0, yaw, 0);
	}

	[Fact]
	public void MyBulletsHurtAndKillAnEnemyWhoComesBackAndTheScoresShowIt()
	{
		JoinHeld();
		var foe = Team("Team B")[0];
		var body = foe.shooter;
		var hp = body.GetComponent<PlayerDamage>();
		hp.ChangeHP(100);
		hp.respawnTime = 0.5f;
		Put(Me.shooter, 0, 0, 0);
		// x 0.2 lines the foe up with the fire point 0.2 m right of my eye, so with the two facing
		// each other the shots travel straight along z.
		Put(body, 0.2f, Close, 180);
		var smg = Weapons.SelectedWeapon;
		TestHost.Play("tap ActivateButton", "wait 0.1");
		// One tap must land exactly one bullet: for example, a damage of 10 with a DamageFactor of
		// 1 must leave 90, checked to 3 decimal places.
		Assert.Equal(100 - smg.machineGun.damage * smg.DamageFactor, hp.currentHp, 3);

		TestHost.Play("press ActivateButton");
		TestHost.Until(hp.IsDead);
		TestHost.Play("release ActivateButton", "wait 0.1");
		Assert.Equal((1, 0, 0, 1, 1, 0), (Me.kills, Me.deaths, foe.kills, foe.deaths, Gm.Team1Score, Gm.Team2Score));
		Assert.Contains("HUD/TeamScore/Blue: 1\nHUD/TeamScore/Red: 0", TestHost.Shown());

		TestHost.Until(() => foe.shooter && foe.shooter != body);
		Assert.True(foe.shooter && foe.shooter != body);
		Assert.InRange(foe.shooter.transform.position.x, 25, 30);
		Assert.Equal(Hp(foe).hp, Hp(foe).currentHp);

		TestHost.Play("key Escape", "wait 0.1");
		string shown = TestHost.Shown();
		// The backreference \1 makes Kills and Deaths come from the same table row as the name.
		Assert.Matches("Row(\\d+)/Name: " + Me.name + "\n.*Row\\1/Kills: 1\n.*Row\\1/Deaths: 0\n", shown);
		Assert.Matches("Row(\\d+)/Name: " + foe.name + "\n.*Row\\1/Kills: 0\n.*Row\\1/Deaths: 1\n", shown);
	}

	[Fact]
	public void RocketBlastHurtsEnemiesByDistanceAndNoTeammate()
	{
		JoinHeld();
		Assert.True(Weapons.PickupWeapon(Weapons.allWeapons.First(w => w.name == "RPG")));
		Put(Me.shooter, 0, 6, 0);
		var near = Team("Team B")[0].shooter;
		var far = Team("Team B")[1].shooter;
		var mate = Team("Team A")[0].shooter;
		Put(near, 1.5f, 12.5f, 180);
		Put(far, -3, 12.5f, 180);
		Put(mate, -1.2f, 12.8f, 180);
		var bodies = new[] { near, far, mate };
		foreach (var b in bodies) b.GetComponent<PlayerDamage>().ChangeHP(500);
		TestHost.Play("tap ActivateButton");
		TestHost.Until(() => Object.FindObjectsOfType<ExplosionDamage>().Any());
		var blast = Object.FindObjectsOfType<ExplosionDamage>().Single(e => e.shooterName == Me.name).transform.position;
		var lost = bodies.Select(b => 500 - b.GetComponent<PlayerDamage>().currentHp).ToArray();
		// Each hitbox loses 100, scaled down linearly to 0 at 5 m from its bounds' nearest point.
		// A box 2 m away loses 60, one at 5 m or more loses nothing, and a body's loss is the sum
		// over its boxes.
		float Expected(GameObject g) => g.GetComponentsInChildren<HitBox>()
			.Sum(h => 100 * (1 - Mathf.Clamp01(Vector3.Distance(h.GetComponent<Collider>().ClosestPointOnBounds(blast), blast) / 5)));
		Assert.Equal(Expected(near), lost[0], 2);
		Assert.Equal(Expected(far), lost[1], 2);
		Assert.True(lost[0] > lost[1] && lost[1] > 0);
		// The mate is inside the blast radius, so its zero loss comes from being on my team, not
		// from distance.
		Assert.True(Expected(mate) > 0);
		Assert.Equal(0, lost[2]);
	}

	[Fact]
	public void BulletsStopAtAWall()
	{
		JoinHeld();
		var foe = Team("Team B")[0].shooter;
		float full = foe.GetComponent<PlayerDamage>().currentHp;
		Put(Me.shooter, 0, 8, 0);
		Put(foe, 0.2f, 20, 180);
		// Holding fire for 0.3 s sends several shots from z 8 toward the foe at z 20. All of them
		// must end at z 13.5, where the wall stops them, and the foe keeps full HP.
		TestHost.Play("press ActivateButton", "wait 0.3", "release ActivateButton", "wait 0.1");
		var bullets = Object.FindObjectsOfType<Bullet>();
		Assert.NotEmpty(bullets);
		Assert.All(bullets, b => Assert.Equal(13.5f, b.transform.position.z, 2));
		Assert.Equal(full, foe.GetComponent<PlayerDamage>().currentHp);
	}

	[Fact]
	public void ShotgunPelletsLandingTogetherKillOnce()
	{
		JoinHeld();
		var foe = Team("Team B")[0];
		var body = foe.shooter;
		int dead = 0;
		EventsManager.Register((s, e) => dead += e.nType == eEventType.PLAYER_DEAD && e.obj1 == body ? 1 : 0);
		Assert.True(Weapons.PickupWeapon(Weapons.allWeapons.First(w => w.name == "Shotgun")));
		Put(Me.shooter, 0, 0, 0);
		Put(body, 0.2f, Close, 180);
		TestHost.Play("tap ActivateButton", "wait 0.1");
		// Eight pellets rest at z 1.4, which is Close (1.8) minus 0.4, half the 0.8 m body box, so
		// they stopped on its front face. One death event and one ragdoll show the death was
		// handled once.
		Assert.Equal(8, Object.FindObjectsOfType<Bullet>().Count(b => Mathf.Abs(b.transform.position.z - (Close - 0.4f)) < 0.01f));
		Assert.Equal(1, dead);
		Assert.Equal((1, 1, 1), (Me.kills, foe.deaths, Gm.Team1Score));
		Assert.Single(Object.FindObjectsOfType<RagdollController>());
	}

	[Fact]
	public void WhenIDieTheEnemyScoresAndIComeBackWhileTheRoundGoesOn()
	{
		var foe = JoinAgainstOne();
		var body = Me.shooter;
		var hp = body.GetComponent<PlayerDamage>();
		hp.respawnTime = 0.5f;
		hp.TotalDamage(1000, foe.name, "Smg", "Body", Vector3.zero);
		TestHost.Play("wait 0.1");
		Assert.Equal((1, 1, 0, 1), (Me.deaths, foe.kills, Gm.Team1Score, Gm.Team2Score));
		Assert.Contains("HUD/HP: HP 0", TestHost.Shown());
		Assert.Equal("RoomCamera", Camera.main.name);
		TestHost.Until(() => Me.shooter && Me.shooter != body);
		var room = Object.FindObjectOfType<RoomSingleplayerMenu>();
		Assert.False(room.roundEnded);
		Assert.True(Me.shooter && Me.shooter != body);
		Assert.Equal(-30, Me.shooter.transform.position.x, 3);
		TestHost.Until(() => TestHost.Shown().Contains("HUD/HP: HP " + Hp(Me).hp));
		Assert.Contains("HUD/HP: HP " + Hp(Me).hp, TestHost.Shown());
		Assert.Equal("LookObject", Camera.main.name);
	}

	[Fact]
	public void AnEnemySpotsMeTurnsAndFiresButCannotHurtMeWhileInvulnerable()
	{
		var foe = JoinAgainstOne();
		Put(Me.shooter, 0, 0, 0);
		// The foe stands 8 m ahead at yaw 0, so it faces away from me and has to turn. Its fire
		// may come as bullets or projectiles, so Shot checks both.
		Put(foe.shooter, 0, 8, 0);
		float full = Hp(Me).currentHp;
		GlobalManager.PLAYER_INVULNERABLE = true;
		bool Shot() => Object.FindObjectsOfType<Bullet>().Any(b => b.shooterName == foe.name) || Object.FindObjectsOfType<Projectile>().Any(p => p.shooterName == foe.name);
		TestHost.Until(Shot);
		Assert.True(Shot());
		float Angle() => Vector3.Angle(foe.shooter.transform.forward, Me.shooter.transform.position - foe.shooter.transform.position);
		TestHost.Until(() => Angle() < 10);
		Assert.True(Angle() < 10);
		Assert.Equal(full, Hp(Me).currentHp);

		GlobalManager.PLAYER_INVULNERABLE = false;
		TestHost.Until(() => Hp(Me).currentHp < full);
		Assert.True(Hp(Me).currentHp < full);
		Assert.Contains("HUD/HP: HP " + Math.Ceiling(Hp(Me).currentHp), TestHost.Shown());
	}

	[Fact]
	public void AnAiWithNobodyInSightPatrolsToAWaypoint()
	{
		var foe = JoinAgainstOne();
		Put(Me.shooter, 95, 95, 0);
		TestHost.Play("wait 0.1");
		var agent = foe.shooter.GetComponent<NavMeshAgent>();
		// The waypoint is the one within 1 cm of the agent's destination, and GetIsFree returning
		// false shows the soldier has claimed it.
		var waypoint = Object.FindObjectsOfType<GalraTix.AiWaypoint>().Single(w => Vector3.Distance(w.transform.position, agent.destination) < 0.01f);
		Assert.False(waypoint.GetIsFree());
		var from = foe.shooter.transform.position;
		string Seen() => TestHost.Shown().Split('\n').Single(l => l.StartsWith("Soldier " + foe.name + ": "));
		string seen = Seen();
		Assert.Equal($"Soldier {foe.name}: position {from} HP {Math.Ceiling(Hp(foe).currentHp)}", seen);
		TestHost.Until(() => Vector3.Distance(foe.shooter.transform.position, from) > 1);
		Assert.NotEqual(seen, Seen());
		Assert.True(foe.shooter.GetComponent<GalraTix.Brain>().HasGoal(GalraTix.eGoalType.PATROL));
		Assert.Equal(waypoint.transform.position, agent.destination);
		var step = foe.shooter.transform.position - from;
		Assert.True(step.magnitude > 1 && Vector3.Angle(step, agent.destination - from) < 1);
	}

	[Fact]
	public void DeathmatchWonPaysMyKillsSavesThemAndContinueShowsThemInTheMenu()
	{
		// XP starts at 900; the win adds 250, giving 1150, which the menu shows as level 2.
		ZPlayerPrefs.SetInt("PlayerXp", 900);
		Open("DM");
		Join();
		Assert.Equal("Deathmatch mission\nVictory at 25 kills", NGUIGameMenu.Instance.roomLabelName.text);
		// The announcer keeps quiet for the first 5 s of game time (its group cooldown starts at 0).
		TestHost.Until(() => Time.time > 5.1f);
		// Each Kill under my name counts as mine, and 25 kills reach the victory count. At 5 $ and
		// 10 XP a kill, that pays 125 $ and 250 XP.
		for (int i = 0; i < 25; i++) TestHost.Kill(Me.name);
		TestHost.Shows("EndPanelSPWin/Label: Kills: 25\nReward: 125 $\n+250 XP");
		Assert.True(Logged("Audio: play KILL on VOManager"));
		Assert.True(Logged("Audio: play WIN_MISSION on VOManager"));

		TestHost.Play("click EndPanelSPWin/ContinueButton");
		string shown = TestHost.Shows("Panels: UpBar, MainPanel");
		Assert.Contains("Scene: MainMenuNGUI", shown);
		Assert.Contains("UpBar/CashLabel: 125", shown);
		Assert.Contains("UpBar/LevelLabel: Lvl. 2", shown);

		// After Restart, LoadData reads the profile back, so cash, XP and kills must all have been
		// saved.
		TestHost.Restart();
		var profile = TestHost.Global().profile;
		profile.LoadData(false);
		Assert.Equal((125, 1150, 25), (profile.Cash, profile.Xp, profile.TotalKills));
	}

	[Fact]
	public void TeamRoundLostPaysNothingAndRestartReloadsTheMap()
	{
		Open();
		Join();
		var old = Gm;
		var foe = Team("Team B")[0];
		// Twenty-five kills credited to the foe's side end the round as a loss, and my 0 kills pay
		// 0 $ and 0 XP.
		for (int i = 0; i < 25; i++) TestHost.Kill(foe.name);
		TestHost.Shows("EndPanelSPLose/Label: Kills: 0\nReward: 0 $\n+0 XP");
		Assert.True(Logged("Audio: play LOSE_MISSION on VOManager"));

		TestHost.Play("click EndPanelSPLose/RestartButton");
		TestHost.Until(() => Gm && Gm != old);
		string shown = TestHost.Shows("PausedPanel/Join/Label: Join");
		Assert.Contains("Scene: Factory", shown);
		Assert.Contains("PausedPanel/Join/Label: Join", shown);
		Assert.NotSame(old, Gm);
		Assert.False(Object.FindObjectOfType<RoomSingleplayerMenu>().roundEnded);
		Assert.Equal((6, 0), (Gm.players.Count, Gm.Team2Score));
	}
}
