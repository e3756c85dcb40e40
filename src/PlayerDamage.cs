/*
 * TotalDamage lowers currentHp, refreshes the HUD for our own player, reports a PLAYER_HIT and
 * calls Die once HP reaches zero. Die sets dead first, so any later hit returns at once. Online,
 * kills and deaths go into the Photon players' custom properties; offline, into GameManager's
 * player records. Respawn runs as a coroutine on the GameManager because this object is destroyed
 * in the same call.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A soldier's health. Hits arrive through its HitBoxes. At zero HP the soldier dies once: kills,
/// deaths and team scores are counted, PLAYER_DEAD is sent, its weapon is dropped, the body is
/// removed and, offline, the player respawns after respawnTime.
/// </summary>
public class PlayerDamage : MonoBehaviour
{
	/// <summary>
	/// Full health, set with ChangeHP.
	/// </summary>
	public float hp = 100f;
	/// <summary>
	/// Lowered by TotalDamage and never below zero. The HUD shows it rounded up, so 0.4 HP shows as
	/// 1.
	/// </summary>
	[HideInInspector]
	public float currentHp = 100f;
	/// <summary>
	/// Left where the soldier died, if set; it should carry a RagdollController.
	/// </summary>
	public GameObject ragdoll;
	public float respawnTime = 3f;

	private PlayerSPController playerController;
	private HitBox bodyBox;
	private HitBox headBox;
	/// <summary>
	/// Set only by Die and never cleared; the object is destroyed right after, so one soldier's
	/// death is counted once.
	/// </summary>
	private bool dead;

	void Awake()
	{
		playerController = GetComponent<PlayerSPController>();
		// Inactive children count too. A box with any other name is ignored, and of several with
		// the same name the last one found wins.
		foreach(HitBox box in GetComponentsInChildren<HitBox>(true))
		{
			if(box.hitBoxName == "Body")
				bodyBox = box;
			else if(box.hitBoxName == "Head")
				headBox = box;
		}
	}

	private bool IsMine()
	{
		return playerController != null && playerController.isMine;
	}

	/// <summary>
	/// Sets full and current health together, so a change also heals fully.
	/// </summary>
	public void ChangeHP(float value)
	{
		hp = value;
		currentHp = value;
		UpdateHud();
	}

	public bool IsDead()
	{
		return dead;
	}

	public Vector3 GetBodyBoxPosition()
	{
		return bodyBox != null ? bodyBox.transform.position : transform.position;
	}

	public Vector3 GetHeadBoxPosition()
	{
		return headBox != null ? headBox.transform.position : transform.position;
	}

	public void TotalDamage(float damage, string shooterName, string weaponName, string hitBoxName, Vector3 hitPos)
	{
		if(dead || (IsMine() && GlobalManager.PLAYER_INVULNERABLE))
			return;

		// Example: with 30 HP left, a 50 damage hit gives 0, not -20, and Die runs below.
		currentHp = Mathf.Max(0f, currentHp - damage);
		UpdateHud();

		GameEventArgs hit = new GameEventArgs(eEventType.PLAYER_HIT);
		hit.obj1 = gameObject;
		hit.strParam2 = shooterName;
		// nParam1 is the shooter's Photon ID online, or 0 offline or when no player has that name.
		PhotonPlayer shooter = GlobalManager.Instance.OnlineGame ? FindPhotonPlayer(shooterName) : null;
		hit.nParam1 = shooter != null ? shooter.ID : 0;
		EventsManager.SendEvent(hit);

		if(currentHp <= 0f)
			Die(shooterName, weaponName);
	}

	private void UpdateHud()
	{
		if(IsMine())
			NGUIGameMenu.SetPlayerHp((int)System.Math.Ceiling(currentHp));
	}

	private void Die(string shooterName, string weaponName)
	{
		dead = true;
		bool mine = IsMine();
		bool online = GlobalManager.Instance.OnlineGame;
		bool suicide = shooterName == gameObject.name;
		GameManager gameManager = GameManager.Instance;

		if(online)
		{
			// Players are matched by name, since a spawned body's object name is its Photon player
			// name.
			AddToProperty(FindPhotonPlayer(gameObject.name), "Deaths");
			if(!suicide)
				AddToProperty(FindPhotonPlayer(shooterName), "Kills");
		}
		else
		{
			GameManager.Player victim = gameManager.GetPlayerByShooter(gameObject);
			if(victim != null)
				victim.deaths++;

			GameManager.Player killer = suicide ? null : gameManager.GetPlayerByName(shooterName);
			if(killer != null)
			{
				killer.kills++;
				// A killer on neither team adds to no team score.
				if(killer.teamName == gameManager.GetFriendlyTeamName())
					gameManager.Team1Score++;
				else if(killer.teamName == gameManager.GetEnemyTeamName())
					gameManager.Team2Score++;
			}
		}

		// Kill rewards go only to the local player, matched by name.
		if(!suicide && shooterName == (online ? PhotonNetwork.playerName : gameManager.myPlayer.name))
		{
			GlobalManager.Instance.OnKill();
			if(weaponName == "Pistol")
				GlobalManager.Instance.OnPistolKill();
			else if(weaponName == "Sniper")
				GlobalManager.Instance.OnSniperKill();
			else if(weaponName == "RPG")
				GlobalManager.Instance.OnRPGKill();
		}
		if(mine)
			GlobalManager.Instance.OnDeath();

		GameEventArgs death = new GameEventArgs(eEventType.PLAYER_DEAD);
		death.obj1 = gameObject;
		death.strParam2 = shooterName;
		death.nParam1 = mine ? 1 : 0;
		EventsManager.SendEvent(death);

		WeaponManager weaponManager = GetComponentInChildren<WeaponManager>();
		if(weaponManager != null)
			weaponManager.DropWeapon();

		if(ragdoll != null)
			Instantiate(ragdoll, transform.position, transform.rotation);

		if(online)
		{
			// No respawn starts here online; RoomMultiplayerMenu notices the missing body and
			// spawns a new one on its own timer.
			PhotonNetwork.Destroy(gameObject);
		}
		else
		{
			if(mine)
				gameManager.room.roomCamera.SetActive(true);
			gameManager.StartCoroutine(Respawn(gameManager, gameObject.name, respawnTime));
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Runs on the GameManager, since the body is gone by then. A player already given a new body
	/// (by a restart) is left alone.
	/// </summary>
	private static IEnumerator Respawn(GameManager gameManager, string playerName, float delay)
	{
		yield return new WaitForSeconds(delay);
		if(gameManager.GetPlayerShooterByName(playerName) == null)
			gameManager.RespawnPlayer(playerName);
	}

	private static PhotonPlayer FindPhotonPlayer(string playerName)
	{
		foreach(PhotonPlayer player in PhotonNetwork.playerList)
		{
			if(player.name == playerName)
				return player;
		}
		return null;
	}

	private static void AddToProperty(PhotonPlayer player, string key)
	{
		if(player == null)
			return;

		// A missing property counts as 0, so Kills 4 becomes 5 and none becomes 1. Only this key
		// is sent, so other properties keep their values.
		object value = player.customProperties[key];
		ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
		properties[key] = (value != null ? (int)value : 0) + 1;
		player.SetCustomProperties(properties);
	}
}
