/*
 * Plays voice barks through a single AudioSource, gated by a cooldown per bark and a shared
 * cooldown per group. BarkEvent checks both and then plays a random clip of the bark after its
 * start delay.
 */
using UnityEngine;
using System.Collections.Generic;

public class VOManager : MonoBehaviour 
{
	public static VOManager Instance;

	public enum eBark
	{
		KILL,
		STREAK,
		HEADSHOT,
		OUT_OF_AMMO,
		WIN_MISSION,
		LOSE_MISSION,
		VICTORY_PVP,
		DEFEAT_PVP,
	}

	[System.Serializable]
	public class cBark
	{
		public VOManager.eBark Id;
		public int Group;
		public AudioClip[] Clips;
		public float DelayStartTimer;
		public float TimerBetweenBarks;
		[System.NonSerialized]
		public float LastBarkTime = 0f;
	}

	public List<cBark> m_Barks;
	public AudioSource m_GroupOneSource;
	public float m_TimerBetweenGroupBarks = 5f;

	private Dictionary<int, float> m_GroupTimer = new Dictionary<int, float>();

	private void Awake()
	{
		Instance = this;
	}

	private bool CheckGroupTimer(int groupId)
	{
		if (!m_GroupTimer.ContainsKey(groupId))
		{
			m_GroupTimer.Add(groupId, 0f);
		}

		// A group's first check compares against 0, so it passes once Time.time exceeds
		// m_TimerBetweenGroupBarks.
		bool bCanPlayBark = Time.time - m_GroupTimer[groupId] > m_TimerBetweenGroupBarks;
		if(bCanPlayBark)
			m_GroupTimer[groupId] = Time.time;

		return bCanPlayBark;
	}

	public bool CanPlayBark(eBark BarkId)
	{
		cBark pBark = m_Barks.Find(x => x.Id == BarkId);
		// The group check runs last and records the time only when it passes, so a bark blocked by
		// its own cooldown leaves its group's timer unchanged.
		if(pBark != null 
		   && Time.time - pBark.LastBarkTime > pBark.TimerBetweenBarks 
		   && CheckGroupTimer(pBark.Group))
		{
			return true;
		}

		return false;
	}

	public void PlayBark(eBark BarkId)
	{
		cBark pBark = m_Barks.Find(x => x.Id == BarkId);
		if(pBark != null)
		{
			pBark.LastBarkTime = Time.time;
			m_GroupOneSource.clip = pBark.Clips[Random.Range(0, pBark.Clips.Length)];
			m_GroupOneSource.PlayDelayed(pBark.DelayStartTimer);
		}
	}

	public void BarkEvent(eBark BarkId)
	{
		if(CanPlayBark(BarkId))
			PlayBark(BarkId);
	}
}
