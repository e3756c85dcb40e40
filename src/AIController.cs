/*
 * Drives a bot. It picks attack targets, steers a NavMeshAgent, turns its body and look child
 * toward points, and passes events to a Brain whose goals call back into it. Awake gathers
 * components and waypoints. Start joins a faction, finds the player record, picks armor and starts
 * patrolling. Update re-aims the agent every 0.5 s and raises OnTargetReached on arrival.
 * LateUpdate applies the look-at, then either scans for enemies or checks that an attack goal
 * still runs, falling back to patrol; GlobalManager.AI_ENABLED gates all three.
 */
using System.Collections.Generic;
using GalraTix;
using UnityEngine;

public class AIController : MonoBehaviour
{
	public enum AiDifficulty {
		EASY,
		NORMAL,
		HARD
	}
	
	private GameManager 					gameManager;
	private FPScontroller					compFPScontroller;
	private GameObject						objectRotationX;
	private GameObject						objectRotationY;
	private WeaponManager					weaponManager;
	
	/// <summary>
	/// Receives goals and events from this controller; its HasGoal answers decide in LateUpdate
	/// whether the bot keeps attacking or returns to patrol.
	/// </summary>
	private Brain							brain;
	/// <summary>
	/// Every waypoint in the scene, gathered once in Awake, so waypoints created later are never
	/// searched by the closest and random queries.
	/// </summary>
	private AiWaypoint[]					arrWaypoints;
	
	/// <summary>
	/// Counts down from 0.5 s; at zero Update resends the destination, so a moving target is
	/// re-pathed about twice a second.
	/// </summary>
	private float							repathTimer;

	/// <summary>
	/// Set by SetLookAt and cleared by CancelLookAt; while lookAt is true LateUpdate turns the body
	/// and look child toward lookAtPoint and keeps the agent from rotating the body.
	/// </summary>
	private Vector3							lookAtPoint;
	private bool							lookAt;

	private WhoKilledWho					networkMessages;

	/// <summary>
	/// Empty until RefreshFaction joins one; a non-empty value means the object is registered with
	/// FactionManager and is removed again on refresh or destroy.
	/// </summary>
	private string							faction = string.Empty;

	/// <summary>
	/// Current enemy shooter; null puts LateUpdate in patrol mode. Set by a hit or by
	/// LookForTarget, cleared once no attack goal remains.
	/// </summary>
	private GameObject						m_attackTarget;

	private GameManager.Player				playerInfo;

	private string 							gameMode = string.Empty;
	
	public AiDifficulty						difficulty = AiDifficulty.NORMAL;
	public int 								bodyArmorId = -1;
	public int 								maskArmorId = -1;
	public bool 							isEnemy = true;// isEnemy = false means is friend;isEnemy = true means is enemy
	/// <summary>
	/// Cleared and refilled by each LookForTarget scan; one entry is then picked at random.
	/// </summary>
	private List<GameObject> 				enemies = new List<GameObject>();
	
	/// <summary>
	/// Scratch list for GetRandomWaypoint, cleared on every call.
	/// </summary>
	private List<AiWaypoint>				cacheWaypoints = new List<AiWaypoint>();
		
	//////////// for MoveTo
	private Transform 						m_target;
	/// <summary>
	/// Destination for MoveTo; Update uses it only while m_target is null.
	/// </summary>
	private Vector3							m_targetPos;
	/// <summary>
	/// True while a MoveTo or Follow is running; Update clears it on an invalid path or on arrival,
	/// and IsMoving reports it.
	/// </summary>
	private bool							m_canMove;
	private NavMeshAgent					m_navMeshAgentComp;

	/// <summary>
	/// Seconds spent without an attack target, zeroed each frame a target exists; in KILL_ENEMIES
	/// missions, past 30 s, opponents count as enemies even when unseen.
	/// </summary>
	private float							lookingTimer;
	/// <summary>
	/// Time until the next enemy scan; set to 1 s when an attack ends, so the bot patrols briefly
	/// before scanning again.
	/// </summary>
	private float							lookForTargetTimer;
	
    private void Awake()
	{
		brain = gameObject.GetComponent<Brain>();
		
		compFPScontroller = gameObject.GetComponent<FPScontroller>();
		// The bot's own transform carries the yaw; objectRotationY, the child named LookObject,
		// carries the pitch.
		objectRotationX = gameObject;	
		weaponManager = gameObject.GetComponentInChildren<WeaponManager>();
		gameManager = FindObjectOfType<GameManager>();
		
		m_navMeshAgentComp = GetComponent<NavMeshAgent>();
				
		// Only direct children are searched; the look and sight methods all rely on a child named
		// LookObject being found here.
		foreach(Transform child in gameObject.transform)
		{
			if(child.gameObject.name == "LookObject")
			{
				objectRotationY = child.gameObject;
				break;
			}
		}

		arrWaypoints = FindObjectsOfType<AiWaypoint>();

		// The network stuff
		networkMessages = ((RoomSingleplayerMenu)FindObjectOfType(typeof(RoomSingleplayerMenu))).transform.GetComponent<WhoKilledWho>();
	}
	
	private void Start()
	{	
		// Leaves any old faction and joins the one the current game mode and mission call for.
		RefreshFaction();

		// Looked up by GameObject name, so the bot's object must share its name with its player
		// entry; LookForTarget compares against this record and reads its team.
		playerInfo = gameManager.GetPlayerByName(gameObject.name);
		
		// Patrol is the starting goal; LateUpdate restores it whenever there is no target.
		brain.SetGoal(new GoalPatrol(this));		
		
		gameMode = GameManager.gameMode;		
		
		// The int overload excludes the upper bound, giving 0 to 3. One draw serves both ids, so
		// body and mask match unless one was preset: a draw of 2 with bodyArmorId preset to 1
		// gives body 1, mask 2.
		int nArmorModel = UnityEngine.Random.Range(0,4);
		if(bodyArmorId < 0)
		{
			bodyArmorId = nArmorModel;
		}
		
		if(maskArmorId < 0)
		{
			maskArmorId = nArmorModel;
		}
		
		RefreshArmorMesh();
		
		// Registered once here and unregistered in OnDestroy.
		EventsManager.Register(OnEvent);
    }
	
	private void OnEnable()
	{		
	}
	
	private void OnDisable()
	{
	}
	
	/// <summary>
	/// Reacts only to PLAYER_HIT events whose hit object is this bot. With no current target the
	/// shooter becomes the target under a new GoalAttack; otherwise the shooter is passed to the
	/// brain in an OnHit event, where GoalAttack may switch to it.
	/// </summary>
	private void OnEvent(EventsManager sender, GameEventArgs args)	{
		
		if(!GlobalManager.AI_ENABLED)
		{
			return;
		}
		
		switch (args.nType)
		{
			case eEventType.PLAYER_HIT:								
				GameObject objHit = args.obj1;
				string shooterName = args.strParam2;
				if(objHit == gameObject)
				{
					// Resolved from the shooter name in strParam2; a null result drops the hit.
					GameObject objShooter = gameManager.GetPlayerShooterByName(shooterName);
					if(objShooter != null)
					{
						if(m_attackTarget == null)
						{
							m_attackTarget = objShooter;
							brain.SetGoal(new GoalAttack(this, m_attackTarget));
						}
						else
						{
							AIGenericEvent e = new AIGenericEvent("OnHit");
							e.dataGameObj = objShooter;
							brain.OnEvent(e);
						}							
					}
				}				
				break;
		}
    }
	
	/// <summary>
	/// Chases a moving transform: the destination is set now and refreshed every 0.5 s by Update
	/// from the target's current position. Running uses the controller's run speed and doubles the
	/// agent's turn rate from 200 to 400.
	/// </summary>
	public void Follow(GameObject obj, bool run = false)	
	{
		m_target = obj.transform;
		repathTimer = 0.5f;

		m_navMeshAgentComp.SetDestination(m_target.transform.position);
		m_canMove = true;
		
		// Resume undoes the Stop issued by an earlier Stay.
		m_navMeshAgentComp.Resume();
		compFPScontroller.inputRun = run;
		m_navMeshAgentComp.speed = (run) ? compFPScontroller.movement.RunSpeed : compFPScontroller.movement.WalkSpeed;
		m_navMeshAgentComp.angularSpeed = (run) ? 400.0f : 200.0f;
	}
	
	/// <summary>
	/// Same as Follow but toward a fixed point; clearing m_target makes Update resend m_targetPos
	/// instead of a transform position.
	/// </summary>
	public void MoveTo(Vector3 pos, bool run = false)
	{		
		m_target = null;
		m_canMove = true;
		repathTimer = 0.5f;
		m_targetPos = pos;
		
		m_navMeshAgentComp.SetDestination(pos);
		m_navMeshAgentComp.Resume();
		compFPScontroller.inputRun = run;
		m_navMeshAgentComp.speed = (run) ? compFPScontroller.movement.RunSpeed : compFPScontroller.movement.WalkSpeed;
		m_navMeshAgentComp.angularSpeed = (run) ? 400.0f : 200.0f;
	}

	/// <summary>
	/// Ends any movement without raising OnTargetReached; the agent is only told to stop while it
	/// is on the NavMesh.
	/// </summary>
	public void Stay()
	{
		m_target = null;
		m_canMove = false;
		compFPScontroller.inputRun = false;
		if(m_navMeshAgentComp.isOnNavMesh) {
			m_navMeshAgentComp.Stop();
		}
	}
	
	public void SetLookAt(Vector3 point)
	{
		lookAtPoint = point;
		lookAt = true;
	}
	
	public void CancelLookAt()
	{
		lookAt = false;
	}

	private void Update()
	{
		if(!GlobalManager.AI_ENABLED)
		{
			return;
		}		
		
		// A followed transform takes priority over a fixed point; both are re-pathed at most every
		// 0.5 s.
		if(m_target != null)
		{
			if(repathTimer > 0.0f)
			{
				repathTimer -= Time.deltaTime;
			}
			else
			{
				repathTimer = 0.5f;
				m_navMeshAgentComp.SetDestination(m_target.transform.position);
			}
		}
		else if(m_canMove)
		{
			if(repathTimer > 0.0f)
			{
				repathTimer -= Time.deltaTime;
			}
			else
			{
				repathTimer = 0.5f;
				m_navMeshAgentComp.SetDestination(m_targetPos);
			}
		}
		
		// Check if we've reached the destination
		if(m_canMove)
		{
			// An invalid path ends movement silently, with no OnTargetReached.
			if(m_navMeshAgentComp.pathStatus == NavMeshPathStatus.PathInvalid)
			{
				m_canMove = false;
			}
			
			// Arrival needs the path computed and the remaining distance within stopping distance,
			// plus either no path left or zero velocity. m_canMove is cleared first, so
			// OnTargetReached fires once per move.
			if(!m_navMeshAgentComp.pathPending && m_navMeshAgentComp.remainingDistance <= m_navMeshAgentComp.stoppingDistance)
			{
				if(!m_navMeshAgentComp.hasPath || m_navMeshAgentComp.velocity.sqrMagnitude == 0.0f)
				{
					// Done
					m_canMove = false;
					OnTargetReached();
				}
			}
		}
	}
	
	private void LateUpdate()
	{
		if(!GlobalManager.AI_ENABLED)
		{
			// With AI disabled every goal is cleared each frame, so the bot starts again from
			// patrol once AI is enabled.
			brain.ClearGoals();
			return;
		}		
		
		// The controller's direct move input is reset each frame; path following is left to the
		// agent.
		compFPScontroller.inputMoveDirection = Vector3.zero;
		

		if(m_canMove)
		{
			// With a look point the agent's own rotation is switched off so UpdateLookAt controls
			// yaw; without one the agent turns the body and the pitch child is set back to level.
			if(lookAt)
			{
				m_navMeshAgentComp.updateRotation = false;
				UpdateLookAt(lookAtPoint);
			}
			else
			{
				m_navMeshAgentComp.updateRotation = true;
				ClearLookAt();
			}
		}
		else
		{
			if(lookAt)
			{
				m_navMeshAgentComp.updateRotation = false;
				UpdateLookAt(lookAtPoint);
			}
			else
			{
				m_navMeshAgentComp.updateRotation = true;
				ClearLookAt();
			}
		}
		
		if(m_attackTarget == null)
		{
			// PATROL
			if(!brain.HasGoal(eGoalType.PATROL))
			{
				brain.SetGoal(new GoalPatrol(this));											
			}
			
			// FOR ATTACK
			LookForTarget();
		}
		else
		{
			lookingTimer = 0.0f;
			
			// is a target, engage it
			UpdateAttack();
			
			// Once neither an ATTACK nor a FAST_ATTACK goal remains, for example after GoalAttack
			// removed itself, the target is dropped and patrol resumes.
			if(!brain.HasGoal(eGoalType.ATTACK) && !brain.HasGoal(eGoalType.FAST_ATTACK))
			{
				m_attackTarget = null;				
				brain.SetGoal(new GoalPatrol(this));
				lookForTargetTimer = 1.0f;
			}
		}
    }
	
	private void UpdateAttack()
	{
		
	}	
	
	/// <summary>
	/// Passes a position where another shooter fired to the brain as an OnFireRemote event; the
	/// active goal decides the reaction.
	/// </summary>
	public void OnFireRemote(Vector3 pos)
	{
		AIGenericEvent e = new AIGenericEvent("OnFireRemote");
		e.dataVector = pos;
		brain.OnEvent(e);
	}
	
	private void LookForTarget()	
	{
		// lookingTimer grows every frame, while the scan itself runs only once lookForTargetTimer
		// has run out.
		lookingTimer += Time.deltaTime;
		
		if(lookForTargetTimer > 0.0f)
		{
			lookForTargetTimer -= Time.deltaTime;
		}
		else
		{
			// Scans every 0.5 s. DEATHMATCH, or DM without a mission, treats everyone as an enemy; other
			// modes only players whose team name differs.
			lookForTargetTimer = 0.5f;
			string mine_teamName = playerInfo.teamName;
			enemies.Clear();
			foreach(GameManager.Player otherPlayer in gameManager.players)
			{
				if((gameMode == "DM" && !GlobalManager.Instance.missions.MissionIsActive()) || GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.DEATHMATCH
				   || mine_teamName.CompareTo (otherPlayer.teamName) != 0)
				{
					// Skips the bot's own record, compared by reference.
					if(otherPlayer != playerInfo)
					{
						// Falls back to a scene search by player name when the record holds no
						// shooter object.
						GameObject objOtherShooter = (otherPlayer.shooter != null) ? otherPlayer.shooter : GameObject.Find(otherPlayer.name);
						// In SURVIVE missions any opponent with an object qualifies; in
						// KILL_ENEMIES they also qualify after 30 s of looking; otherwise the
						// opponent must pass CanSeeObject and have a clear ray.
						if(objOtherShooter != null && 
							(GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.SURVIVE || 
							 	(GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.KILL_ENEMIES && lookingTimer > 30.0f) ||
						 		(CanSeeObject(objOtherShooter) && TestRayToObject(objOtherShooter))))
						{
							enemies.Add(objOtherShooter);							
						}
					}					
				}
			}
				
			if(enemies.Count > 0)
			{
				// A random pick among all qualifying enemies; SURVIVE gets a GoalFastAttack, every
				// other mode a GoalAttack.
				m_attackTarget = enemies[UnityEngine.Random.Range(0, enemies.Count)];		        
				
				if(GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.SURVIVE)
				{
					brain.SetGoal(new GoalFastAttack(this, m_attackTarget));
				}
				else
				{
					brain.SetGoal(new GoalAttack(this, m_attackTarget));
				}
			}
		}
	}
	
	private GameObject FindRemotePlayerObject(string name)
	{
		GameObject ret = null;
		// Returns the first object tagged Remote with the given name, or null.
		GameObject [] arr = GameObject.FindGameObjectsWithTag("Remote");
		for(int i=0;i<arr.Length;++i)
		{
			if(arr[i].name == name)
			{
				ret = arr[i];
				break;
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Casts from 2 m above the bot and 0.25 m toward the target, aimed 0.25 m below the target's
	/// origin, and is true only if the first collider hit belongs to the target. Example: a target
	/// 20 m away gives a cast of about 25 m.
	/// </summary>
	public bool TestRayToObject(GameObject obj)
	{
		RaycastHit hit;
		Vector3 dir = obj.transform.position - transform.position;
		dir.y -= 0.25f;
		float distToObj = dir.magnitude + 5.0f; // give 5m so that the ai knows if the enemy is behind an obstacle
		dir.Normalize();
		Vector3 origin = transform.position + dir*0.25f;
		origin.y += 2.0f;
		
		if (Physics.Raycast(origin, dir, out hit, distToObj))
		{
			if(hit.collider != null && hit.collider.gameObject != null)
			{
				Transform tRoot = hit.collider.gameObject.transform.root;
				// Compared by root, so a hit on any child of the target counts, but only when the
				// target is itself a root object.
				if(tRoot.gameObject == obj)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Two steps: the target's flat bearing must lie within 10 degrees of the body's forward, then
	/// its pitch in the look child's space must also lie within 10 degrees.
	/// </summary>
	public bool IsLookingAtObj(GameObject obj)
	{
		bool bRet = false;
		Vector3 dir = obj.transform.position - transform.position;
		
		// ROTATION X
		Vector3 dir0 = dir;
		dir0.y = 0.0f;
		dir0.Normalize();		
		Quaternion rot = Quaternion.FromToRotation(objectRotationX.transform.forward, dir0);
		float rotAngleY = UtilsMath.NormalizeAngle(rot.eulerAngles.y);				
		if(Mathf.Abs(rotAngleY) < 10.0f)
		{
			Vector3 dir1 = objectRotationY.transform.InverseTransformDirection(dir);
			
			Vector3 dir2 = dir1;
			// Zeroing x leaves only the up and forward parts, so the rotation measures pitch
			// alone.
			dir2.x = 0.0f;
			dir2.Normalize();
			Quaternion rot2 = Quaternion.FromToRotation(Vector3.forward, dir2);
			
			float rotAngleX = UtilsMath.NormalizeAngle(rot2.eulerAngles.x);		
				
			if(Mathf.Abs(rotAngleX) < 10.0f)
			{
				bRet = true;				
			}
		}
			
		return bRet;
	}
	
	public bool IsLookingAtPoint(Vector3 point)
	{
		bool bRet = false;
		Vector3 dir = point - transform.position;
		
		// ROTATION X
		Vector3 dir0 = dir;
		dir0.y = 0.0f;
		dir0.Normalize();		
		Quaternion rot = Quaternion.FromToRotation(objectRotationX.transform.forward, dir0);
		float rotAngleY = UtilsMath.NormalizeAngle(rot.eulerAngles.y);				
		if(Mathf.Abs(rotAngleY) < 10.0f)
		{
			// Within 3 m (squared distance under 9) the pitch check is skipped and facing alone
			// counts.
			if(dir.sqrMagnitude < 3*3)
			{
				bRet = true;
			}
			else
			{
				Vector3 dir1 = objectRotationY.transform.InverseTransformDirection(dir);
				
				Vector3 dir2 = dir1;
				dir2.x = 0.0f;
				dir2.Normalize();
				Quaternion rot2 = Quaternion.FromToRotation(Vector3.forward, dir2);
				
				float rotAngleX = UtilsMath.NormalizeAngle(rot2.eulerAngles.x);		
				if(Mathf.Abs(rotAngleX) < 10.0f)
				{
					bRet = true;				
				}	
			}			
		}
		
		return bRet;
	}

	
	/// <summary>
	/// HARD sees anything within 40 m whatever its facing and otherwise has a 90-degree cone;
	/// NORMAL sees anything within 20 m with a 60-degree cone; EASY only has the cone. Example:
	/// NORMAL bot, enemy 25 m away and 70 degrees off forward: beyond 20 m and above 60 degrees, so
	/// false.
	/// </summary>
	public bool CanSeeObject(GameObject obj)
	{		
		float angleX = 60.0f;
		float angleY = 60.0f;
		
		Vector3 dir = obj.transform.position - transform.position;
		
		if(difficulty == AiDifficulty.HARD)
		{
			angleX = 90.0f;
			angleY = 90.0f;
			if(dir.sqrMagnitude < 40.0f*40.0f)
			{
				return true;
			}
		}
		else if(difficulty == AiDifficulty.NORMAL)
		{
			if(dir.sqrMagnitude < 20.0f*20.0f)
			{
				return true;
			}
		}
		
		
		
		// ROTATION X
		Vector3 dir0 = dir;
		dir0.y = 0.0f;
		dir0.Normalize();		
		Quaternion rot = Quaternion.FromToRotation(objectRotationX.transform.forward, dir0);
		float rotAngleY = UtilsMath.NormalizeAngle(rot.eulerAngles.y);				
		if(Mathf.Abs(rotAngleY) < angleY)
		{
			Vector3 dir1 = objectRotationY.transform.InverseTransformDirection(dir);

			Vector3 dir2 = dir1;
			dir2.x = 0.0f;
			dir2.Normalize();
			Quaternion rot2 = Quaternion.FromToRotation(Vector3.forward, dir2);
			
			float rotAngleX = UtilsMath.NormalizeAngle(rot2.eulerAngles.x);
			
			
			if(Mathf.Abs(rotAngleX) < angleX)
			{
				return true;				
			}	
		}
		
		return false;
	}
	
	public void Fire()
	{
		// Sets the selected weapon's startFire flag; GoalAttack.TryShoot calls this once its fire
		// delay has run out.
		weaponManager.SelectedWeapon.startFire = true;
	}

	public bool IsTargetInCursor(GameObject obj)
	{
		// Casts from the fire point along its forward axis, to 10 m past the target's distance,
		// with the given layer mask, then walks up through the hit collider's parents so a hit on
		// any child of obj counts.
		float maxDistance = (obj.transform.position - weaponManager.SelectedWeapon.firePoint.position).magnitude + 10.0f;
		RaycastHit hit;
		if(Physics.Raycast (weaponManager.SelectedWeapon.firePoint.position, weaponManager.SelectedWeapon.firePoint.forward, out hit, maxDistance, 4))
		{
			Transform t = hit.collider.gameObject.transform;			
			while(t)
			{
				if(t.gameObject == obj)
				{
					return true;
				}	
				t = t.parent;
			}			
		}
		
		return false;
	}
	
	public void OnTargetReached()
	{
		brain.OnEvent(new AIGenericEvent("OnTargetReached"));
	}
	
	private void UpdateMoveTo(Vector3 point)
	{
		Vector3 dir = (point - transform.position);
		dir.Normalize();		
		compFPScontroller.inputMoveDirection = dir;
	}

	private void ClearLookAt()
	{
		objectRotationY.transform.localEulerAngles = Vector3.zero;
	}
	
	/// <summary>
	/// Turns the body toward point at up to 160 degrees per second and, when the point lies within
	/// 90 degrees of forward, pitches the look child at up to 80 degrees per second within 60
	/// degrees either way. Example: at 60 fps the yaw step is about 2.67 degrees; a remaining 1
	/// degree is taken in full.
	/// </summary>
	private void UpdateLookAt(Vector3 point)
	{		
		Vector3 dir = (point - transform.position);
		
		Vector3 dir0 = dir;
		dir0.y = 0.0f;
		dir0.Normalize();
		
		Vector3 dir2 = objectRotationY.transform.InverseTransformDirection( dir );
		
		Vector3 dir3 = dir2;
		dir3.x = 0.0f;
		dir3.Normalize();
		
		Quaternion rot = Quaternion.FromToRotation(objectRotationX.transform.forward, dir0);
		float rotAngleY = UtilsMath.NormalizeAngle(rot.eulerAngles.y);				
		
		float newRotY = 160.0f * Time.deltaTime * Mathf.Sign(rotAngleY);
		if(Mathf.Abs(newRotY) < Mathf.Abs(rotAngleY))
		{
			objectRotationX.transform.Rotate(0.0f, newRotY, 0.0f);
		}
		else
		{
			objectRotationX.transform.Rotate(0.0f, rotAngleY, 0.0f);
		}

		
		if(Mathf.Abs(rotAngleY) < 90.0f)
		{		
			Quaternion rot2 = Quaternion.FromToRotation(Vector3.forward, dir3);
			
			float rotAngleX = UtilsMath.NormalizeAngle(rot2.eulerAngles.x);
			
			// Within 3 m the pitch eases back toward level instead of toward the point.
			if(dir.sqrMagnitude < 3.0f*3.0f)
			{
				float fCurrAngleX = UtilsMath.NormalizeAngle(objectRotationY.transform.localEulerAngles.x);
				rotAngleX = -fCurrAngleX;
			}
			
			float newRotX = 80.0f * Time.deltaTime * Mathf.Sign(rotAngleX);
			float newAngleX = 0.0f;
			if(Mathf.Abs(newRotX) < Mathf.Abs(rotAngleX))
			{
				newAngleX = objectRotationY.transform.localEulerAngles.x + newRotX;
			}
			else
			{
				newAngleX = objectRotationY.transform.localEulerAngles.x + rotAngleX;
			}		
			
			// max angles (60, -60)
			if( (newRotX >= 0.0f && UtilsMath.NormalizeAngle(objectRotationY.transform.eulerAngles.x) < 60.0f) || 
				(newRotX < 0.0f && UtilsMath.NormalizeAngle(objectRotationY.transform.eulerAngles.x) > -60.0f))
			{
				// The limit is tested on the pitch before this step is applied, so one step can
				// end a little past 60 degrees.
				objectRotationY.transform.localEulerAngles = new Vector3(newAngleX, objectRotationY.transform.localEulerAngles.y, 0.0f);
			}
		}
		
	}
	
	/// <summary>
	/// Linear search on squared distance; the first waypoint seeds the minimum, and an empty array
	/// returns null.
	/// </summary>
	public AiWaypoint GetClosestWaypoint()	
	{
		AiWaypoint ret = null;
		float minSqDist = 0;		
		for(int i=0;i<arrWaypoints.Length;++i)
		{
			Vector3 dir = arrWaypoints[i].transform.position - transform.position;
			float sqDist = dir.sqrMagnitude;
			if(ret == null || sqDist < minSqDist)
			{
				ret = arrWaypoints[i];
				minSqDist = sqDist;
			}
		}
		return ret;
	}
	
	public AiWaypoint GetClosestWaypointToPos(Vector3 point)	
	{
		AiWaypoint ret = null;
		float minSqDist = 0;		
		for(int i=0;i<arrWaypoints.Length;++i)
		{
			Vector3 dir = arrWaypoints[i].transform.position - point;
			float sqDist = dir.sqrMagnitude;
			if(ret == null || sqDist < minSqDist)
			{
				ret = arrWaypoints[i];
				minSqDist = sqDist;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Picks at random among waypoints farther than minDist (compared squared, so 10 m becomes 100)
	/// and, with checkFree, free ones; when none qualify any waypoint is returned, which needs at
	/// least one waypoint in the scene.
	/// </summary>
	public AiWaypoint GetRandomWaypoint(float minDist = 10, bool checkFree = false)	
	{
		cacheWaypoints.Clear();
		for(int i=0;i<arrWaypoints.Length;++i)
		{
			Vector3 dir = arrWaypoints[i].transform.position - transform.position;
			float sqDist = dir.sqrMagnitude;
			if(sqDist > minDist*minDist)
			{
				if(!checkFree || arrWaypoints[i].GetIsFree())
				{
					cacheWaypoints.Add(arrWaypoints[i]);
				}				
			}
		}
		
		if(cacheWaypoints.Count > 0)
		{
			return cacheWaypoints[UnityEngine.Random.Range(0,cacheWaypoints.Count)];			
		}
		
		// Didn't find anything that matches, return anything
		return arrWaypoints[UnityEngine.Random.Range(0, arrWaypoints.Length)];	
	}
	
	public AiWaypoint[] GetWaypoints()	
	{
		// Returns the array itself, so changes by callers affect this controller's waypoints.
		return arrWaypoints;
	}
	
	public bool IsMoving()	
	{
		return m_canMove;
	}
	
	private void OnDestroy()
	{
		// Lets the brain release its goals, leaves the faction if one was joined, and removes the
		// handler registered in Start.
		if(brain != null)
		{
			brain.OnDestroy();
		}

		if (faction.Length > 0)
		{
			FactionManager.RemoveObjectFromFaction(gameObject, faction);
		}
		EventsManager.UnRegister(OnEvent);
	}

	private void RefreshFaction()
	{
		// Leaves the current faction first, so a refresh never registers the object twice.
		if (faction.Length > 0)
		{
			FactionManager.RemoveObjectFromFaction(gameObject, faction);
			faction = string.Empty;
		}

		string gameMode = GameManager.gameMode;
		// TDM uses the team name; DM and DEATHMATCH put everyone in one faction; mission
		// modes choose a side by isEnemy. An empty result joins no faction.
		if (gameMode == "TDM" || GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.TEAM_DEATHMATCH)
		{
            
			if (gameManager.GetPlayerByShooter(gameObject) != null)
			{
				faction = gameManager.GetPlayerByShooter(gameObject).teamName;
			}
		}
		else if (gameMode == "DM" && GlobalManager.Instance.OnlineGame)
		{
			faction = "Player";
		}
		else if ((gameMode == "DM" && !GlobalManager.Instance.missions.MissionIsActive()) || GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.DEATHMATCH)
		{
			faction = "Player";
		}
		else if (GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.KILL_ENEMIES
		         || GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.SURVIVE
		         || GlobalManager.Instance.missions.GetCurrentMissionType() == MissionsManager.MissionType.PROTECT_POINT)
		{
			// isEnemy chooses between the enemy and friendly team names for mission modes.
			faction = isEnemy ? gameManager.GetEnemyTeamName() : gameManager.GetFriendlyTeamName();
		}

		if (faction.Length > 0)
		{
			FactionManager.AddObjectToFaction(gameObject, faction);
		}
		else
		{
			Debug.LogWarning("Invalid faction name");
		}
	}
	
	// refresh marine model
	private void RefreshArmorMesh()
	{
		string ammoArmorName = "ammo_02";
		string bodyArmorName = "body_02";
		string handArmorName = "hand_02";
		string headArmorName = "head_02";
		string pantsArmorName = "pants_02";
		string shoesArmorName = "shoes_02";
		
		Transform marine_prefab = gameObject.transform.FindChild("marine_prefab");
		if(marine_prefab != null)
		{
			int nBodyArmorIndex = bodyArmorId;
			int nMaskArmorIndex = maskArmorId;						
			
			ammoArmorName = GlobalDefines.g_ArmorAmmo[nBodyArmorIndex];	
			bodyArmorName = GlobalDefines.g_ArmorBody[nBodyArmorIndex];	
			handArmorName = GlobalDefines.g_ArmorHand[nBodyArmorIndex];	
			headArmorName = GlobalDefines.g_ArmorMasks[nMaskArmorIndex];
			pantsArmorName = GlobalDefines.g_ArmorPants[nBodyArmorIndex];
			shoesArmorName = GlobalDefines.g_ArmorShoes[nBodyArmorIndex];
									
			for(int i = 0; i < marine_prefab.childCount; i++)
			{				
				Transform child = marine_prefab.GetChild(i);
				// Names are matched by substring in this order, so a child is handled by the first
				// kind its name contains.
				if(child.gameObject.name.Contains("ammo_"))
				{
					child.gameObject.SetActive((child.gameObject.name == ammoArmorName));
				}
				else if(child.gameObject.name.Contains("body_"))
				{
					child.gameObject.SetActive((child.gameObject.name == bodyArmorName));							
				}
				else if(child.gameObject.name.Contains("hand_"))
				{
					child.gameObject.SetActive((child.gameObject.name == handArmorName));							
				}
				else if(child.gameObject.name.Contains("head_"))
				{
					child.gameObject.SetActive((child.gameObject.name == headArmorName));							
				}
				else if(child.gameObject.name.Contains("pants_"))
				{
					child.gameObject.SetActive((child.gameObject.name == pantsArmorName));							
				}
				else if(child.gameObject.name.Contains("shoes_"))
				{
					child.gameObject.SetActive((child.gameObject.name == shoesArmorName));							
				}
			}
		}		
	}
	
	private void UpdateHpFromArmor()
	{
		// Base 100 HP plus the bonus of the body and mask entries; ids outside the tables add
		// nothing. Example: bonuses of 20 and 10 give 130.
		float playerHP = 100.0f;
		
		ArmorInfo curBodyArmor = bodyArmorId >= 0 && bodyArmorId < GlobalDefines.g_armorsData.Length ? GlobalDefines.g_armorsData[bodyArmorId] : null;
		ArmorInfo curMaskArmor = maskArmorId >= 0 && maskArmorId < GlobalDefines.g_masksData.Length ? GlobalDefines.g_masksData[maskArmorId] : null;			
		if(curBodyArmor != null)
		{		
			playerHP += curBodyArmor.bonusHp;
		}
		
		if(curMaskArmor != null)
		{			
			playerHP += curMaskArmor.bonusHp;
		}		
	
		if(GetComponent<PlayerDamage>() != null)
		{
			GetComponent<PlayerDamage>().ChangeHP(playerHP);
		}
	}

	
}
