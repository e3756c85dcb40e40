/*
 * Drives the offline Factory match through TestHost's command lines and checks game state and the
 * text `Shown` prints. The constructor resets the engine and sets the static match settings that
 * `Match` loads the scene with. `Join` builds on `Match`: it clicks Join, waits for the HUD and
 * returns my soldier, which the other helpers read or move. Each test plays clicks, taps, stick
 * moves and waits, then compares fields such as ammo, team, position or alpha with what the HUD or
 * pause panel shows.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class OfflineMatchTests
{
	// A team match of six, as the offline screen sets it up, with the AI off (no stray shot takes my
	// life, and with it the ammo a test counts) unless a test turns it on.
	public OfflineMatchTests()
	{
		TestHost.Fresh();
		// Set after `TestHost.Fresh`, which turns the AI back on; in the other order the AI would
		// stay on.
		GlobalManager.AI_ENABLED = false;
		GameManager.gameMode = "TDM";
		GameManager.maxPlayers = 6;
		GameManager.missionId = -1;
		GameManager.gameWeaponMode = "All weapons";
	}

	/// <summary>
	/// Both are looked up on each use, so they follow whatever scene is loaded; `Room` is null
	/// before `Match` has loaded Factory.
	/// </summary>
	static GameManager Gm => GameManager.Instance;
	static RoomSingleplayerMenu Room => Object.FindObjectOfType<RoomSingleplayerMenu>();

	static void Match()
	{
		TestHost.Load("Factory");
		// Runs half a second of frames after the load, so checks made right after `Match` see the
		// paused room rather than a half-started scene.
		TestHost.Play("wait 0.5");
	}

	static GameObject Join()
	{
		Match();
		TestHost.Play("click PausedPanel/Join");
		// `Opened` also waits out the panel's fade, so the soldier is read only once the HUD takes
		// input.
		TestHost.Opened("HUD");
		return Gm.myPlayer.shooter;
	}

	static WeaponScript Held(GameObject soldier)
	{
		// `true` includes inactive children, so the manager is found even when its object is
		// switched off.
		var wm = soldier.GetComponentInChildren<WeaponManager>(true);
		return wm.GetAvailableWeapons()[wm.index];
	}

	static float Yaw(GameObject g) => g.transform.eulerAngles.y;

	/// <summary>
	/// Unity keeps Euler x in 0..360, so looking up would read near 360 raw; the swipe test
	/// compares the normalized value against -2.
	/// </summary>
	static float Pitch(GameObject me) => GalraTix.UtilsMath.NormalizeAngle(me.transform.Find("LookObject").localEulerAngles.x);

	// Puts the soldier dist metres from me, deg degrees right of where I face.
	static void Place(GameObject soldier, GameObject me, float dist, float deg) =>
		soldier.transform.position = me.transform.position + Quaternion.Euler(0, Yaw(me) + deg, 0) * Vector3.forward * dist;

	// Frames with time scaled up (the room resets the scale every frame) until game time has moved on by seconds.
	static void FastForward(float seconds)
	{
		// At 20 s left the scale is capped at 50; at 0.3 s left it is 0.9, so the last frames slow
		// down and the loop stops within 0.01 s of the end.
		for (float end = Time.time + seconds; end - Time.time > 0.01f;)
		{
			// Lets some real time pass between frames, so each frame has a step for the scale to
			// multiply.
			Thread.Sleep(10);
			// A frame's step is at most a third of a second scaled, so this never passes the end.
			Time.timeScale = Mathf.Min(50, (end - Time.time) * 3);
			EngineHost.Frame();
		}
	}

	[Fact]
	public void MatchOpensPausedWithArmedAiThenJoinPutsMeOnTheSmallerTeam()
	{
		// Only `Match`, not `Join`, so the room stays paused with me as a spectator.
		Match();
		string shown = TestHost.Shown();
		Assert.True(Room.isPaused);
		Assert.Contains("Panels: PausedPanel", shown);
		Assert.Contains("PausedPanel/Join/Label: Join", shown);
		Assert.Equal("Spectators", Gm.myPlayer.teamName);
		// The first entry is taken as mine; the rest are the AI.
		var ai = Gm.players.Skip(1).ToList();
		// Expected table order: the "Team A" heading, Team A's names, the "Team B" heading, then
		// Team B's names.
		var rows = ai.Where(p => p.teamName == "Team A").Select(p => p.name).Prepend("Team A").Append("Team B")
			.Concat(ai.Where(p => p.teamName == "Team B").Select(p => p.name)).ToList();
		// The AI count plus two headings; with six players that is five names and two headings,
		// seven rows.
		Assert.Equal(Gm.players.Count + 1, rows.Count);
		// The trailing newline makes each name match whole, so a name that is only the start of
		// another does not pass.
		for (int i = 0; i < rows.Count; i++) Assert.Contains($"PausedPanel/PlayersTable/Row{i}/Name: {rows[i]}\n", shown);
		foreach (var p in ai)
		{
			Assert.Equal(p.name, p.shooter.name);
			Assert.True(Held(p.shooter).gameObject.activeSelf);
			Assert.Contains(Held(p.shooter).weaponName, GameManager.weapons);
		}
		Assert.True(ai.Count(p => p.teamName == "Team A") < ai.Count(p => p.teamName == "Team B"));
		// For instance, 2 against 3 becomes 4 against 1, so the join must count the teams at click
		// time to put me on Team B.
		foreach (var p in ai.Where(p => p.teamName == "Team B").Take(2)) p.teamName = "Team A";

		TestHost.Play("click PausedPanel/Join");
		TestHost.Until(() => !Room.isPaused);
		var me = Gm.myPlayer.shooter;
		Assert.Equal("Team B", Gm.myPlayer.teamName);
		Assert.Contains(Room.team_2.spawnPoints, t => Vector3.Distance(t.position, me.transform.position) < 0.5f);
		Assert.False(Room.isPaused);
		var gun = Held(me).machineGun;
		Assert.Equal("Smg", Held(me).weaponName);
		shown = TestHost.Shown();
		Assert.Contains("Panels: HUD", shown);
		Assert.Contains("HUD/HP: HP " + (int)me.GetComponent<PlayerDamage>().currentHp, shown);
		// A fresh magazine shows `bulletsPerClip` over the spare `clips`.
		Assert.Contains($"HUD/Ammo: {gun.bulletsPerClip} / {gun.clips}", shown);
	}

	[Fact]
	public void StickSwipeJumpAndCrouchMoveMe()
	{
		var me = Join();
		var motor = me.GetComponent<FPScontroller>();
		// The body's animation follows the stick, also on a character without a weapon manager.
		var anim = me.GetComponent<CharacterAnimation>();
		anim.weaponManager = null;
		Vector3 start = me.transform.position, forward = me.transform.forward;
		float yaw = Yaw(me);
		TestHost.Play("stick 0 1");
		// Full forward stick must both run and carry me more than a metre.
		TestHost.Until(() => motor.Running && Vector3.Distance(me.transform.position, start) > 1);
		Assert.True(motor.Running); // full stick runs
		Assert.True(anim.CharRunning);
		TestHost.Play("stick 0 0", "wait 0.1");
		Assert.True(Vector3.Dot(me.transform.position - start, forward) > 1);
		// Zero cross product to one decimal means the move went straight ahead without sideways
		// drift.
		Assert.Equal(0, Vector3.Cross(me.transform.position - start, forward).magnitude, 1);

		TestHost.Play("swipe 100 50", "wait 0.1");
		// Yaw grows, a turn to the right; negative pitch is Unity's tilt upward.
		Assert.True(GalraTix.UtilsMath.NormalizeAngle(Yaw(me) - yaw) > 5);
		Assert.True(Pitch(me) < -2);

		float ground = me.transform.position.y;
		TestHost.Play("tap JumpButton");
		TestHost.Until(() => me.transform.position.y > ground + 0.3f);
		Assert.True(me.transform.position.y > ground + 0.3f);
		TestHost.Until(() => motor.grounded);
		Assert.Equal(ground, me.transform.position.y, 1);

		// Tapping StandupButton crouches me and puts CrouchButton in its place; tapping
		// CrouchButton stands me up and brings StandupButton back.
		TestHost.Play("tap StandupButton", "wait 0.1");
		Assert.True(motor.crouch);
		Assert.Equal(motor.crouchHeight, me.GetComponent<CharacterController>().height);
		Assert.NotNull(GameObject.Find("CrouchButton"));
		Assert.Null(GameObject.Find("StandupButton"));
		TestHost.Play("tap CrouchButton", "wait 0.1");
		Assert.False(motor.crouch);
		Assert.NotNull(GameObject.Find("StandupButton"));
	}

	[Fact]
	public void FiringLowersHudAmmoReloadRefillsFromClipsAndChangeSwitchesWeapons()
	{
		var me = Join();
		var smg = Held(me);
		int clips = smg.machineGun.clips;
		TestHost.Play("press ActivateButton");
		// Held down, the button reads as pressed down once.
		Assert.Equal(1, Enumerable.Range(0, 5).Count(_ => { EngineHost.Frame(); return GameInput.GetActivateDown(); }));
		// Half a second of fire must leave between 1 and 28 of the 30 rounds: at least two shots,
		// but not an empty magazine.
		TestHost.Play("wait 0.5", "release ActivateButton", "wait 0.1");
		int left = smg.machineGun.bulletsLeft;
		Assert.InRange(left, 1, 28);
		Assert.Contains($"HUD/Ammo: {left} / {clips}", TestHost.Shown());

		TestHost.Play("tap ReloadButton");
		// The refill comes out of the spare clips; with 20 left and 90 spare, this reads "30 /
		// 80".
		TestHost.Shows($"HUD/Ammo: 30 / {clips - (30 - left)}");

		TestHost.Play("tap ChangeButton");
		TestHost.Until(() => Held(me).weaponName == "Pistol" && Held(me).gameObject.activeSelf);
		Assert.Equal("Pistol", Held(me).weaponName);
		Assert.False(smg.gameObject.activeSelf);
		// The pistol shows a full magazine of 12.
		TestHost.Shows($"HUD/Ammo: 12 / {Held(me).machineGun.clips}");
		TestHost.Play("tap ChangeLeftButton");
		// ChangeLeft must bring back the same weapon instance, not a new SMG.
		TestHost.Until(() => Held(me) == smg);
		Assert.Same(smg, Held(me));
	}

	[Fact]
	public void EmptyMagazineReloadsByItselfAndBlocksTheWeaponChange()
	{
		var me = Join();
		var gun = Held(me).machineGun;
		int clips = gun.clips;
		// One round left, so the press empties the magazine.
		gun.bulletsLeft = 1;
		// The Change tap comes right after the magazine empties; the weapon staying Smg shows that
		// the automatic reload blocks the switch.
		TestHost.Play("press ActivateButton", "wait 0.3", "release ActivateButton", "tap ChangeButton", "wait 0.3");
		Assert.Equal("Smg", Held(me).weaponName);
		Assert.Equal(0, gun.bulletsLeft);
		TestHost.Until(() => gun.bulletsLeft > 0);
		Assert.Equal(gun.bulletsPerClip, gun.bulletsLeft);
		// The automatic reload takes one full clip from the spare rounds.
		Assert.Equal(clips - gun.bulletsPerClip, gun.clips);
	}

	[Fact]
	public void WalkingOntoAPickupOffersItAndTakingItArmsMe()
	{
		var me = Join();
		// The test then walks straight ahead and expects the prompt, so it needs this nearest
		// pickup to lie in front of the spawn.
		var pickup = Object.FindObjectsOfType<WPickupController>().OrderBy(p => Vector3.Distance(p.transform.position, me.transform.position)).First().gameObject;
		// For example "SmgPickup(Clone)" gives "Smg".
		string weapon = pickup.name.Replace("Pickup(Clone)", "");
		TestHost.Play("stick 0 1");
		TestHost.Shows("HUD/LowerInfo: Pick up " + GlobalDefines.GetWeaponAlias(weapon));
		TestHost.Play("stick 0 0", "wait 0.1");
		Assert.NotNull(GameObject.Find("PickupButton"));

		TestHost.Play("click HUD/PickupButton");
		TestHost.Until(() => Held(me).weaponName == weapon);
		Assert.Equal(weapon, Held(me).weaponName);
		Assert.True(Held(me).gameObject.activeSelf);
		// Unity's `==` reads a destroyed object as null, so this checks that the pickup was
		// removed.
		Assert.True(pickup == null);
		string shown = TestHost.Shown();
		Assert.Contains("HUD/LowerInfo: \n", shown);
		// The localized "Picked" text and the weapon name, joined by " | ".
		Assert.Contains("HUD/ActionsInfo: " + I2.Loc.ScriptLocalization.Get("Picked") + " | " + weapon, shown);
	}

	[Fact]
	public void PickupOfAnOwnedWeaponAddsAClipOnContact()
	{
		var me = Join();
		var gun = Held(me).machineGun;
		int clips = gun.clips;
		var pickup = Object.FindObjectsOfType<WPickupController>().First(p => p.name == "SmgPickup(Clone)").gameObject;
		// Three metres to my right, so "stick 1 0" strafes straight into it.
		pickup.transform.position = me.transform.position + me.transform.right * 3;
		TestHost.Play("stick 1 0");
		// Contact alone takes it; no button is clicked.
		TestHost.Until(() => pickup == null);
		TestHost.Play("stick 0 0", "wait 0.1");
		// An owned weapon gains one full clip of spare rounds.
		Assert.Equal(clips + gun.bulletsPerClip, gun.clips);
		Assert.True(pickup == null);
		string shown = TestHost.Shown();
		Assert.Contains($"HUD/Ammo: {gun.bulletsLeft} / {clips + gun.bulletsPerClip}", shown);
		Assert.Contains("HUD/ActionsInfo: " + I2.Loc.ScriptLocalization.Get("Picked ammo for") + " | Smg", shown);
		Assert.Contains("HUD/LowerInfo: \n", shown);
	}

	[Fact]
	public void PickupLeftAloneIsGoneAfterSixtySeconds()
	{
		Match();
		var pickups = Object.FindObjectsOfType<WPickupController>();
		// Factory starts with six pickups.
		Assert.Equal(6, pickups.Length);
		FastForward(58);
		// At 58 s none is gone yet; at 61 s all are, which brackets a sixty-second lifetime.
		Assert.DoesNotContain(pickups, p => p == null);
		FastForward(3);
		Assert.All(pickups, p => Assert.True(p == null));
	}

	[Fact]
	public void PauseMenuListsMeStopsControlsSavesOptionsResumesAndLeaves()
	{
		Join();
		TestHost.Play("key Escape");
		TestHost.Opened("PausedPanel");
		Assert.True(Room.isPaused);
		string shown = TestHost.Shown();
		Assert.Contains("PausedPanel/Resume/Label: Resume", shown);
		int row = Gm.players.Where(p => p.teamName == "Team A").ToList().IndexOf(Gm.myPlayer) + 1;
		Assert.Contains($"PausedPanel/PlayersTable/Row{row}/Name: {Gm.myPlayer.name}\nPausedPanel/PlayersTable/Row{row}/Kills: 0", shown);

		// Pausing stops game time and hides the touch controls.
		Assert.True(Time.timeScale < 0.01f);
		foreach (var control in new[] { "MoveJoystick", "JumpButton", "ActivateButton", "ReloadButton", "ChangeButton" })
			Assert.Null(GameObject.Find(control));

		TestHost.Play("click PausedPanel/Options", "set PausedPanel/Options/SensitivitySlider 0.9");
		// The options page replaces the players table.
		Assert.Null(GameObject.Find("PlayersTable"));
		Assert.Equal(0.9f, PlayerPrefs.GetFloat("Sensitivity"));
		// The slider writes both the saved pref and the live input sensitivity.
		Assert.Equal(0.9f, GameInput.Instance.rotateSensitivity);
		TestHost.Play("click PausedPanel/Back", "click PausedPanel/Resume");
		TestHost.Opened("HUD");
		Assert.False(Room.isPaused);

		TestHost.Play("key Escape", "click PausedPanel/Leave Room");
		TestHost.Shows("Scene: MainMenuNGUI");
	}

	// Puts the soldier 5 m away, 3 degrees right of my aim, for 0.6 s of game time; gives how far I turned.
	static float Turned(GameObject me, GameObject soldier)
	{
		float yaw = Yaw(me);
		Place(soldier, me, 5, 3);
		// Loops on game time, not real time, so the soldier stands there for 0.6 s of play.
		for (float end = Time.time + 0.6f; Time.time < end;) TestHost.Play("wait 0.03");
		// The angle in degrees between my starting heading and my rotation now.
		return Quaternion.Angle(Quaternion.Euler(0, yaw, 0), me.transform.rotation);
	}

	[Fact]
	public void AutoAimTurnsMeToAnEnemyInItsConeUnlessSwitchedOffInOptions()
	{
		var me = Join();
		// Keeps the soldiers still once `Turned` places them.
		TestHost.HoldAi();
		var enemy = Gm.players.First(p => p.teamName == "Team B").shooter;
		// Skip(1) leaves out my own entry, so this is a Team A soldier other than me.
		var friend = Gm.players.Skip(1).First(p => p.teamName == "Team A").shooter;
		// A friend in the cone must not turn me (zero to one decimal).
		Assert.Equal(0, Turned(me, friend), 1);
		// Moves the friend far from the spot where the enemy will be placed, so only the enemy is
		// near my aim.
		friend.transform.position += Vector3.right * 50;
		// The enemy stands 3 degrees off, so a turn of 0.5 to 5 degrees shows a pull toward it.
		Assert.InRange(Turned(me, enemy), 0.5f, 5);
		TestHost.Play("key Escape", "click PausedPanel/Options", "set PausedPanel/Options/AutoAimToggle off", "click PausedPanel/Resume", "wait 0.1");
		Assert.False(GlobalManager.AUTO_AIM);
		Assert.Equal(0, PlayerPrefs.GetInt("AutoAim"));
		// With auto aim off, no turn at all.
		Assert.Equal(0, Turned(me, enemy));
	}

	[Fact]
	public void BeforeJoiningOptionsHoldTheDefaultsAndAutoAimSwitchedOffThereStaysOff()
	{
		Match();
		TestHost.Play("click PausedPanel/Options");
		// At once: the menu reads the saved settings only about ten seconds later in the paused room.
		Assert.Contains(string.Join("\n", "VolumeSlider: 1", "SensitivitySlider: 0.5", "LowQuality: off", "MediumQuality: on", "HighQuality: off",
			"ChatToggle: on", "JoystickLeft: on", "JoystickRight: off", "AutoAimToggle: on").Replace("\n", "\nPausedPanel/Options/"), TestHost.Shown());
		TestHost.Play("set PausedPanel/Options/AutoAimToggle off");
		// The default of 1 means a missing key would fail here; the toggle must write 0.
		Assert.Equal(0, PlayerPrefs.GetInt("AutoAim", 1));
		TestHost.Play("click PausedPanel/Back", "click PausedPanel/Join");
		TestHost.Opened("HUD");
		Assert.False(NGUIGameMenu.Instance.autoAimChatToggle.value);
		Assert.False(GlobalManager.AUTO_AIM);
	}

	[Fact]
	public void InADeathmatchWithoutAMissionTheAiFightEachOtherAndAutoAimTurnsMeToOne()
	{
		// Set after the constructor; the mission id stays at the constructor's -1.
		GameManager.gameMode = "DM";
		// AI on for this test only, so the two soldiers fight.
		GlobalManager.AI_ENABLED = true;
		var me = Join();
		var ai = Gm.players.Where(p => p != Gm.myPlayer).Select(p => p.shooter).ToList();
		// Only the first two AI soldiers are kept.
		foreach (var g in ai.Skip(2)) Object.Destroy(g);
		me.transform.position = new Vector3(95, 0, 95);
		ai[0].transform.position = new Vector3(0, 0, 0);
		ai[1].transform.position = new Vector3(0, 0, 8);
		ai[1].transform.eulerAngles = new Vector3(0, 180, 0);
		var hp = ai.Take(2).Select(g => g.GetComponent<PlayerDamage>()).ToList();
		bool Hurt() => hp.Any(h => h.currentHp < h.hp);
		// Waits until either of them has lost health.
		TestHost.Until(Hurt);
		Assert.True(Hurt());
		Assert.DoesNotContain(EngineHost.Logs, l => l.Contains("Invalid faction name"));

		// Stops the fight, so `Turned` can place the first soldier and measure the pull.
		TestHost.HoldAi();
		Assert.InRange(Turned(me, ai[0]), 0.5f, 5);
	}

	[Fact]
	public void TheTowerFadesOutBetweenTheLodRadii()
	{
		var me = Join();
		var tower = GameObject.Find("Tower").GetComponent<MeshRenderer>();
		me.transform.rotation = Quaternion.identity;
		// 30 m away, near the start radius (25 m), it is nearly opaque; at 48 m, near the end (50 m), nearly gone.
		me.transform.position = new Vector3(0, 0, 15);
		// Waits for the fade to pass a threshold, then checks the band. A straight fade over
		// 25..50 m would give (50-30)/25 = 0.8 and (50-48)/25 = 0.08, which fall inside the two
		// asserted ranges.
		TestHost.Until(() => tower.material.color.a < 0.9f);
		Assert.InRange(tower.material.color.a, 0.8f, 0.9f);
		me.transform.position = new Vector3(0, 0, -3);
		TestHost.Until(() => tower.material.color.a < 0.2f);
		Assert.InRange(tower.material.color.a, 0.05f, 0.15f);
	}

	[Fact]
	public void GTogglesTheFlashlight()
	{
		// The light shows up as a line naming my soldier's LookObject.
		string light = "Light: " + Join().name + "/LookObject\n";
		Assert.DoesNotContain(light, TestHost.Shown());
		TestHost.Play("key G");
		Assert.Contains(light, TestHost.Shown());
		TestHost.Play("key G");
		Assert.DoesNotContain(light, TestHost.Shown());
	}

	[Fact]
	public void AimingTheSniperHidesItsRenderersAndDrawsTheScope()
	{
		ZPlayerPrefs.SetInt("WeaponShop_Equipped_9", 1); // Sniper's profile slot as primary
		var sniper = Held(Join());
		Assert.Equal("Sniper", sniper.weaponName);
		// Aiming must switch this first listed renderer off and draw the scope texture; aiming
		// again undoes both.
		var body = sniper.GetComponent<SniperScope>().renderersToDeactivate[0];
		Assert.True(body.enabled);
		TestHost.Play("tap AimButton", "wait 0.1");
		Assert.True(sniper.aimed);
		Assert.False(body.enabled);
		Assert.Contains("texture: Scope", TestHost.Shown());
		TestHost.Play("tap AimButton", "wait 0.1");
		Assert.False(sniper.aimed);
		Assert.True(body.enabled);
		Assert.DoesNotContain("texture: Scope", TestHost.Shown());
	}
}
