/*
 * Turns the owner's yaw and the pitch of a child named "LookObject" toward the enemy that is
 * easiest to see. Start builds the list of enemy factions from the Photon room properties, or
 * offline from the game mode and mission type. Each Update, gated by GlobalManager.AUTO_AIM and
 * AutoAimEnabled, GetPossibleTarget scores each enemy by distance and angle and returns the best
 * aim point. UpdateLookAt then turns toward that point. currentTargetVisibilityPower carries the
 * winning score from the search into the turn speed.
 */
using System.Collections.Generic;
using UnityEngine;
using GalraTix;

public class AutoAimController : MonoBehaviour
{
	public bool AutoAimEnabled = true;
	public float AutoAimPower = 10f;
	public float AutoAimDistVisibility = 50f;

	public float AutoAimAngleVisibilityMin = 1f;
	public float AutoAimAngleVisibilityMax = 10f;
	public float AutoAimAngleVisibilityMaxDist = 50f;

	Transform objectRotationX;
	Transform objectRotationY;

	Transform lookObject;

	GameObject currentTarget;
	/// <summary>
	/// The score of the last chosen target, from 0 to 1, which scales the degrees turned per second
	/// in UpdateLookAt.
	/// </summary>
	float currentTargetVisibilityPower = 1f;

	GameManager gameManager;

	List<string> enemyFactions = new List<string>();

	private void Awake()
	{
		// Yaw is applied to this transform and pitch to the child; if no direct child is named
		// exactly "LookObject", both lookObject and objectRotationY stay null.
		objectRotationX = transform;
		foreach (Transform child in gameObject.transform)
		{
			if (child.gameObject.name == "LookObject")
			{
				lookObject = child;
				objectRotationY = child;
				break;
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		gameManager = FindObjectOfType<GameManager>();

		// Cleared first so a repeated Start does not stack factions; GetPossibleTarget reads only
		// the first entry.
		enemyFactions.Clear();
		if (GlobalManager.Instance.OnlineGame)
		{
			string gameMode = (string)PhotonNetwork.room.customProperties["GameMode"];
			// In "DM" or "DOOM" every object of the "Player" faction counts as an enemy; in other
			// online modes the enemy is the team opposite to the Photon owner's "TeamName".
			if (gameMode == "DM" || gameMode == "DOOM")
			{
				enemyFactions.Add("Player");
			}
			else
			{
				string playerTeam = string.Empty;
				if (GlobalManager.Instance.OnlineGame)
				{
					if (gameObject.GetPhotonView() != null && gameObject.GetPhotonView().owner != null && gameObject.GetPhotonView().owner.customProperties["TeamName"] != null && !string.IsNullOrEmpty((string)(gameObject.GetPhotonView().owner.customProperties["TeamName"])))
					{
						playerTeam = (string)(gameObject.GetPhotonView().owner.customProperties["TeamName"]);
					}
				}
				else
				{
					if (gameManager.GetPlayerByShooter(gameObject) != null) playerTeam = gameManager.GetPlayerByShooter(gameObject).teamName;
				}

				// Any team other than "Team A", including an empty one, makes "Team A" the enemy.
				if (playerTeam == "Team A")
				{
					enemyFactions.Add("Team B");
				}
				else
				{
					enemyFactions.Add("Team A");
				}
			}
		}
		else if (GameManager.gameMode == "TDM" || GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.TEAM_DEATHMATCH)
		{
			string playerTeam = string.Empty;
			if (gameManager.GetPlayerByShooter(gameObject) != null) playerTeam = gameManager.GetPlayerByShooter(gameObject).teamName;

			if (playerTeam == "Team A")
			{
				enemyFactions.Add("Team B");
			}
			else
			{
				enemyFactions.Add("Team A");
			}
		}
		else if ((GameManager.gameMode == "DM" && !GlobalManager.Instance.missions.MissionIsActive()) || GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.DEATHMATCH)
		{
			enemyFactions.Add("Player");
		}
		else if (GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.KILL_ENEMIES
			|| GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.SURVIVE
			|| GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.PROTECT_POINT)
		{
			enemyFactions.Add(gameManager.GetEnemyTeamName());
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (!GlobalManager.AUTO_AIM) return;

		if (!AutoAimEnabled) return;

		Vector3 box = Vector3.zero;
		GameObject targetCapsule = GetPossibleTarget(out box);

		// currentTarget becomes null when no enemy qualifies, and then UpdateLookAt is skipped for
		// the frame.
		if (currentTarget != targetCapsule)
		{
			currentTarget = targetCapsule;
		}

		if (currentTarget)
		{
			UpdateLookAt(box);
		}
	}

	GameObject GetPossibleTarget(out Vector3 o_targetPos)
	{
		GameObject closestTarget = null;
		Vector3 visiblePos = Vector3.zero;
		float visibilityPower = 0;

		if(enemyFactions.Count==0)
		{
			o_targetPos = visiblePos;
			return null;
		}



		// Only the objects of enemyFactions[0] are scanned, and each must carry a PlayerDamage
		// component.
		List<GameObject> listEnemies = FactionManager.GetObjectsFromFaction(enemyFactions[0]);
		for (int i = 0; i < listEnemies.Count; i++)
		{
			GameObject enemy = listEnemies[i];
			if (enemy == gameObject) continue;

			PlayerDamage playerDamage = enemy.GetComponent<PlayerDamage>();
			if (playerDamage.IsDead()) continue;

			Vector3 body = playerDamage.GetBodyBoxPosition(); // player body position

			Vector3 dirToPlayer = body - lookObject.position;
			// The squared length avoids a square root; m stays squared and is used again in the
			// cone and score formulas.
			float m = dirToPlayer.sqrMagnitude;
			dirToPlayer.Normalize();
			if (m > AutoAimDistVisibility*AutoAimDistVisibility) continue; // player out of visibility distance

			float angleBetween = Vector3.Angle(lookObject.forward, dirToPlayer); // get angle between object and player

			
			Vector3 head = playerDamage.GetHeadBoxPosition(); // player head position

			Vector3 dirToPlayerHead = head - lookObject.position;
			dirToPlayerHead.Normalize();

			float angleBetweenHead = Vector3.Angle(lookObject.forward, dirToPlayerHead); // get angle between object and player's head
			

			// The smaller of the body and head angles is kept, so the enemy counts if either point
			// is inside the cone.
			if (angleBetweenHead < angleBetween) angleBetween = angleBetweenHead;

			// LinearFunc gets the squared distance clamped to [0, AutoAimAngleVisibilityMaxDist²]
			// and uses AutoAimAngleVisibilityMax and AutoAimAngleVisibilityMin as its end values;
			// the result is the widest angle allowed at that range.
			float maxAllowedAngleBetween = UtilsMath.LinearFunc(0, AutoAimAngleVisibilityMaxDist*AutoAimAngleVisibilityMaxDist, AutoAimAngleVisibilityMax, AutoAimAngleVisibilityMin, Mathf.Clamp(m, 0, AutoAimAngleVisibilityMaxDist*AutoAimAngleVisibilityMaxDist));

			if (angleBetween > maxAllowedAngleBetween) continue; // player out of visibile cone

			// After the two filters, both factors lie between 0 and 1. Example: 25 units away with
			// range 50 gives 1 − 625/2500 = 0.75; an angle of 2 against an allowed 8 gives 0.75;
			// the score is 0.5625.
			float currentVisiblityPower = (1 - m/(AutoAimDistVisibility*AutoAimDistVisibility)) *( 1-angleBetween/maxAllowedAngleBetween ) ;
			if(closestTarget == null || visibilityPower<currentVisiblityPower)
			{
				closestTarget = enemy;
				visibilityPower = currentVisiblityPower;
				// The head is the aim point when its angle was the smaller one or tied; otherwise
				// the body is.
				visiblePos = angleBetweenHead==angleBetween? head: body;
				currentTargetVisibilityPower = currentVisiblityPower;
			}

		}

		o_targetPos = visiblePos;
		return closestTarget;
	}

	void UpdateLookAt(Vector3 box)
	{
		// For yaw the direction is flattened onto XZ and compared with objectRotationX.forward.
		// Each frame turns by score × AutoAimPower × deltaTime degrees, and the rest of the angle
		// is snapped when it is smaller. Example: 0.5 × 10 × 0.02 = 0.1°.
		Vector3 dirBoxBody = box - objectRotationY.position;
		Vector3 dirBoxBodyXZ = dirBoxBody;
		dirBoxBodyXZ.y = 0;
		dirBoxBodyXZ.Normalize();

		// This local direction is taken before the yaw rotation; localDir2 below is taken after
		// it. Pitch then uses whichever gives the smaller angle.
		Vector3 localDir = objectRotationY.InverseTransformDirection(dirBoxBody);

		Vector3 localDirYZ = localDir;
		localDirYZ.x = 0;
		localDirYZ.Normalize();

		// ГОРИЗОНТАЛЬНАЯ ОСЬ
		Quaternion qTempX = Quaternion.FromToRotation(objectRotationX.forward, dirBoxBodyXZ);

		float angleX = UtilsMath.NormalizeAngle(qTempX.eulerAngles.y);
		if (Mathf.Abs(currentTargetVisibilityPower * AutoAimPower * Time.deltaTime * Mathf.Sign(angleX)) < Mathf.Abs(angleX))
			objectRotationX.Rotate(new Vector3(0, currentTargetVisibilityPower * AutoAimPower * Time.deltaTime * Mathf.Sign(angleX), 0));
		else objectRotationX.Rotate(new Vector3(0, angleX, 0));



		// ВЕРТИКАЛЬНАЯ ОСЬ
		Vector3 dirBone = box - objectRotationY.position;

		Vector3 localDir2 = objectRotationY.InverseTransformDirection(dirBone);


		Vector3 localDirYZ2 = localDir2;
		localDirYZ2.x = 0;
		localDirYZ2.Normalize();

		// Pitch is corrected only when the target lies within 90° of the current yaw.
		if (Mathf.Abs(angleX) < 90f)
		{

			Quaternion qTempY = Quaternion.FromToRotation(Vector3.forward, localDirYZ);
			Vector3 eulersY = qTempY.eulerAngles;
			float angleY = UtilsMath.NormalizeAngle(eulersY.x);

			float angleY2 = UtilsMath.NormalizeAngle(Quaternion.FromToRotation(Vector3.forward, localDirYZ2).eulerAngles.x);

			if (Mathf.Abs(angleY2) < Mathf.Abs(angleY)) angleY = angleY2;

			float delta = currentTargetVisibilityPower * AutoAimPower * Time.deltaTime * Mathf.Sign(angleY);
			float y;

			if (Mathf.Abs(delta) < Mathf.Abs(angleY))
			{
				y = objectRotationY.localEulerAngles.x + delta;
			}
			else
			{
				y = objectRotationY.localEulerAngles.x + angleY;
			}

			// Pitch is written only while the world pitch, after NormalizeAngle, is below 60 when
			// moving one way and above −60 when moving the other, so it stops at about ±60°, give
			// or take one step.
			if (delta >= 0 && UtilsMath.NormalizeAngle(objectRotationY.eulerAngles.x) < 60 || delta < 0 && UtilsMath.NormalizeAngle(objectRotationY.eulerAngles.x) > -60)
			{
				// Roll is forced to 0 and local yaw is kept as it is.
				objectRotationY.localEulerAngles = new Vector3(y, objectRotationY.localEulerAngles.y, 0);
			}
		}

		
	}

	/// <summary>
	/// Works like UpdateLookAt, except that yaw aims at the body and the second pitch candidate
	/// aims at the head.
	/// </summary>
	void UpdateLookAtOld(Vector3 body, Vector3 head)
	{
		Vector3 dirBoxBody = body - objectRotationY.position;
		Vector3 dirBoxBodyXZ = dirBoxBody;
		dirBoxBodyXZ.y = 0;
		dirBoxBodyXZ.Normalize();

		Vector3 localDir = objectRotationY.InverseTransformDirection(dirBoxBody);

		Vector3 localDirYZ = localDir;
		localDirYZ.x = 0;
		localDirYZ.Normalize();

		// ГОРИЗОНТАЛЬНАЯ ОСЬ
		Quaternion qTempX = Quaternion.FromToRotation(objectRotationX.forward, dirBoxBodyXZ);

		float angleX = UtilsMath.NormalizeAngle(qTempX.eulerAngles.y);
		if (Mathf.Abs(currentTargetVisibilityPower*AutoAimPower * Time.deltaTime * Mathf.Sign(angleX)) < Mathf.Abs(angleX))
			objectRotationX.Rotate(new Vector3(0, currentTargetVisibilityPower*AutoAimPower * Time.deltaTime * Mathf.Sign(angleX), 0));
		else objectRotationX.Rotate(new Vector3(0, angleX, 0));



		// ВЕРТИКАЛЬНАЯ ОСЬ
		Vector3 dirBone = head - objectRotationY.position;

		Vector3 localDir2 = objectRotationY.InverseTransformDirection(dirBone);


		Vector3 localDirYZ2 = localDir2;
		localDirYZ2.x = 0;
		localDirYZ2.Normalize();

		if (Mathf.Abs(angleX) < 90f)
		{

			Quaternion qTempY = Quaternion.FromToRotation(Vector3.forward, localDirYZ);
			Vector3 eulersY = qTempY.eulerAngles;
			float angleY = UtilsMath.NormalizeAngle(eulersY.x);

			float angleY2 = UtilsMath.NormalizeAngle(Quaternion.FromToRotation(Vector3.forward, localDirYZ2).eulerAngles.x);

			if (Mathf.Abs(angleY2) < Mathf.Abs(angleY)) angleY = angleY2;

			float delta = currentTargetVisibilityPower * AutoAimPower * Time.deltaTime * Mathf.Sign(angleY);
			float y;

			if (Mathf.Abs(delta) < Mathf.Abs(angleY))
			{
				y = objectRotationY.localEulerAngles.x + delta;
			}
			else
			{
				y = objectRotationY.localEulerAngles.x + angleY;
			}

			if (delta >= 0 && UtilsMath.NormalizeAngle(objectRotationY.eulerAngles.x) < 60 || delta < 0 && UtilsMath.NormalizeAngle(objectRotationY.eulerAngles.x) > -60)
			{
				objectRotationY.localEulerAngles = new Vector3(y, objectRotationY.localEulerAngles.y, 0);
			}
		}


	}

	/// <summary>
	/// Sets the flag that Update checks every frame.
	/// </summary>
	public void EnableAutoAim(bool value)
	{
		AutoAimEnabled = value;
	}
}
