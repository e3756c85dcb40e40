/*
 * Builds three missions from the per-slot progress counters in the player profile and tracks which
 * one is being played. Each slot reseeds Unity's global Random with its progress value plus a
 * fixed offset, so the same progress always gives the same mission type and map. StartMission
 * picks a mission by id, EndMission(true) raises that slot's profile counter, and the getters read
 * CurrentMission. Progress changes only show up once LoadMissions is called again.
 */
using UnityEngine;

public class MissionsManager : MonoBehaviour
{
	public class MissionData
	{
		public int missionId;
		public int progress;

		public MissionType missionType;
		public int mapId;

		public int todo;
		public string requirement;
		public int maxPlayers;

		public int rewardCash;
		public int rewardXp;

		/// <summary>
		/// Rewards grow with progress; progress 3 gives 350 cash and 1200 XP. The targets cycle
		/// through progress with modulo. SURVIVE at progress 11 needs 50 + 2*10 = 70 seconds with 2
		/// + 1 = 3 players, and past 15 it always uses 3 players.
		/// </summary>
		public MissionData(int _missionId, int _progress, MissionType _type, int _mapId)
		{
			missionId = _missionId;
			progress = _progress;
			missionType = _type;
			mapId = _mapId;
			rewardCash = 200 + _progress * 50;
			rewardXp = 900 + _progress * 100;

            switch (missionType)
            {
                case MissionType.KILL_ENEMIES:
                    // For example, progress 4 gives 2 kills and 3 players.
                    todo = 1 + _progress % 3;
                    maxPlayers = 2 + _progress % 3;//2,3,4
                    requirement = string.Empty;
                    break;
                case MissionType.PROTECT_POINT:
                    todo = 30;
                    maxPlayers = 4;
                    requirement = string.Empty;
                    break;
                case MissionType.SURVIVE:
                    todo = (_progress > 10 ? 50 : 40) + (_progress % 3) * 10;
                    maxPlayers = 2 + (_progress > 15 ? 1 : _progress % 2);
                    requirement = string.Empty;
                    break;
                case MissionType.DEATHMATCH:
                    todo = 10 + (_progress % 3) * 4;
                    maxPlayers = 3 + (_progress % 4);
                    requirement = string.Empty;
                    break;
                case MissionType.TEAM_DEATHMATCH:
                    todo = 10 + (_progress % 4) * 4;
                    maxPlayers = 4 + (_progress % 3) * 2;
                    requirement = string.Empty;
                    break;
            }
		}

		string GetRequirementText()
		{
			return string.Empty;
		}

		public string GetDescriptionText()
		{
            // Types not listed here, such as NONE, give an empty string.
            switch (missionType)
            {
                case MissionType.KILL_ENEMIES:
                    return I2.Loc.ScriptLocalization.Get("Eliminate") + " " + todo + " " + I2.Loc.ScriptLocalization.Get("enemies") + ".\n" + GetRequirementText() + I2.Loc.ScriptLocalization.Get("Mission Level") + ": " + progress;
                case MissionType.PROTECT_POINT:
                    return I2.Loc.ScriptLocalization.Get("Protect zone for") + " " + todo + " " + I2.Loc.ScriptLocalization.Get("seconds") + ".\n" + GetRequirementText() + I2.Loc.ScriptLocalization.Get("Mission Level") + ": " + progress;
                case MissionType.SURVIVE:
                    return I2.Loc.ScriptLocalization.Get("Survive for") + " " + todo + " " + I2.Loc.ScriptLocalization.Get("seconds") + ".\n" + GetRequirementText() + I2.Loc.ScriptLocalization.Get("Mission Level") + ": " + progress;
                case MissionType.DEATHMATCH:
                    return I2.Loc.ScriptLocalization.Get("Win a DeathMatch game") + ".\n" + GetRequirementText() + I2.Loc.ScriptLocalization.Get("Mission Level") + ": " + progress;
                case MissionType.TEAM_DEATHMATCH:
                    return I2.Loc.ScriptLocalization.Get("Win a Team DeathMatch game") + ".\n" + GetRequirementText() + I2.Loc.ScriptLocalization.Get("Mission Level") + ": " + progress;
            }
            return string.Empty;
		}
	}

	/// <summary>
	/// The int values set the ranges used in GetRandomMissionType. Values from KILL_ENEMIES up to
	/// but not including MAX can be drawn, so PROTECT_POINT is never generated here.
	/// </summary>
	public enum MissionType
	{
		NONE,
		KILL_ENEMIES,
		DEATHMATCH,
		TEAM_DEATHMATCH,
		SURVIVE,
		MAX,
		PROTECT_POINT
	}

	public MissionData MissionOne;
	public MissionData MissionTwo;
	public MissionData MissionThree;
	public MissionData CurrentMission;

	public MissionsManager()
	{

	}

	public void LoadMissions()
	{
		PlayerProfile profile = GlobalManager.Instance.profile;
		LoadMissions(
			profile.MissionProgressOne,
			profile.MissionProgressTwo,
			profile.MissionProgressThree
		);
	}

	public void LoadMissions(int progressOne,
		int progressTwo,
		int progressThree)
	{
		int progress_one = progressOne;
		int progress_two = progressTwo;
		int progress_three = progressThree;

		// Ids are 10000, 20000 or 30000 plus progress, so each slot has its own id range while
		// progress stays below 10000. Slots two and three add 1 and 3 to the seed, so the same
		// progress gives a different draw in each slot. Progress at or above the threshold gives
		// no mission for that slot.
		MissionOne = (progress_one < 2147483637) ? new MissionData(10000 + progress_one, progress_one, GetRandomMissionType(progress_one), GetRandomMapId(progress_one)) : null;
		MissionTwo = (progress_two < 2147483637) ? new MissionData(20000 + progress_two, progress_two, GetRandomMissionType(progress_two + 1), GetRandomMapId(progress_two + 1)) : null;
		MissionThree = (progress_three < 2147483637) ? new MissionData(30000 + progress_three, progress_three, GetRandomMissionType(progress_three + 3), GetRandomMapId(progress_three + 3)) : null;
		CurrentMission = null;
	}

	/// <summary>
	/// Setting the seed makes the result depend only on the seed. It also resets the shared random
	/// state for any later Random calls. The first branch uses an exclusive upper bound of SURVIVE,
	/// so it yields KILL_ENEMIES, DEATHMATCH or TEAM_DEATHMATCH. The second branch can also yield
	/// SURVIVE.
	/// </summary>
	MissionType GetRandomMissionType(int seed)
	{
        UnityEngine.Random.seed = 3104 + seed * 31;
        if (UnityEngine.Random.Range(0, 100) < 50)
            return (MissionType)UnityEngine.Random.Range((int)MissionType.KILL_ENEMIES, (int)MissionType.SURVIVE);
        else
            return (MissionType)UnityEngine.Random.Range((int)MissionType.KILL_ENEMIES, (int)MissionType.MAX);
	}

	int GetRandomMapId(int seed)
	{
        int max_maps = 5;
        UnityEngine.Random.seed = 1301 + seed * 71;
        // The integer Range excludes its upper bound, so map ids run from 0 to 4.
        return UnityEngine.Random.Range(0, max_maps);
	}

	public void StartMission(int missionId)
	{
        // If no slot's id matches, no mission stays active.
        CurrentMission = null;
        if (MissionOne.missionId == missionId)
        {
            CurrentMission = MissionOne;
        }
        else if (MissionTwo.missionId == missionId)
        {
            CurrentMission = MissionTwo;
        }
        else if (MissionThree.missionId == missionId)
        {
            CurrentMission = MissionThree;
        }
	}

	public bool MissionIsActive()
	{
		return CurrentMission != null;
	}

    public void LeaveMission()
    {
        CurrentMission = null;
    }

	/// <summary>
	/// The counter is increased only on success and only for the slot whose id matches. In both
	/// cases the current mission is cleared. The stored MissionData objects are not rebuilt here.
	/// </summary>
	public void EndMission(bool success)
	{
		if (CurrentMission != null)
		{
			if (success)
			{
				PlayerProfile profile = GlobalManager.Instance.profile;
                int mission_id = CurrentMission.missionId;

                if (MissionOne.missionId == mission_id)
                {
                    profile.MissionProgressOne++;
                }
                else if (MissionTwo.missionId == mission_id)
                {
                    profile.MissionProgressTwo++;
                }
                else if (MissionThree.missionId == mission_id)
                {
                    profile.MissionProgressThree++;
                }
			}
			CurrentMission = null;
		}
	}

	public int GetCurrentMissionCashReward()
	{
		if (CurrentMission != null)
		{
			return CurrentMission.rewardCash;
		}
		return 0;
	}

	public int GetCurrentMissionXpReward()
	{
		if (CurrentMission != null)
		{
			return CurrentMission.rewardXp;
		}
		return 0;
	}

	public MissionType GetCurrentMissionType()
	{
		if (CurrentMission != null)
		{
			return CurrentMission.missionType;
		}
		return MissionType.NONE;
	}
	public int GetCurrentMissionTodo()
	{
		if (CurrentMission != null)
		{
			return CurrentMission.todo;
		}
		return 0;
	}
	public int GetCurrentMissionMaxPlayers()
	{
		if (CurrentMission != null)
		{
			return CurrentMission.maxPlayers;
		}
		return 0;
	}
	public int GetCurrentMissionProgress()
	{
		if (CurrentMission != null)
		{
			return CurrentMission.progress;
		}
		// Returns 1, not 0, when no mission is active.
		return 1;
	}
}
