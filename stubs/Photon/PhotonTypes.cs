// Stand-in for Photon PUN's data types: Hashtable, rooms, players, options and enums (the library is not available here).
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object v; TryGetValue(key, out v); return v; }
			set { base[key] = value; }
		}

		internal void Merge(Hashtable changes)
		{
			foreach (var kv in changes)
				if (kv.Value == null) Remove(kv.Key); else base[kv.Key] = kv.Value;
		}
	}
}

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }

public enum CloudRegionCode { eu }

public enum PhotonTargets { All }

public class ServerSettings
{
	public CloudRegionCode PreferredRegion;
}

public class TypedLobby { }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	public byte maxPlayers;
	public ExitGames.Client.Photon.Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class PhotonPlayer
{
	public string name = "";
	public int ID { get; internal set; }
	public bool isLocal { get; internal set; }
	public ExitGames.Client.Photon.Hashtable customProperties { get; } = new ExitGames.Client.Photon.Hashtable();
	public bool isMasterClient { get { return PhotonNetwork.room != null && PhotonNetwork.room.master == this; } }

	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
	{
		// The properties merge at once, and no OnPhotonPlayerPropertiesChanged callback is sent as
		// it is in PUN.
		customProperties.Merge(propertiesToSet);
	}
}

public class RoomInfo
{
	public string name { get; internal set; }
	public ExitGames.Client.Photon.Hashtable customProperties { get; internal set; } = new ExitGames.Client.Photon.Hashtable();
	public int playerCount { get; internal set; }
	public int maxPlayers { get; internal set; }
	public bool open { get; internal set; }
	public bool visible { get; internal set; }
}

public class Room : RoomInfo
{
	internal List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal PhotonPlayer master;
	internal string[] lobbyKeys;
	internal int lastId;

	public new bool open { get { return base.open; } set { base.open = value; } }
	public new bool visible { get { return base.visible; } set { base.visible = value; } }

	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
	{
		// The properties merge at once, and no OnPhotonCustomRoomPropertiesChanged callback is
		// sent as it is in PUN.
		customProperties.Merge(propertiesToSet);
	}

	internal bool full { get { return maxPlayers > 0 && playerCount >= maxPlayers; } }

	internal void Add(PhotonPlayer p)
	{
		p.ID = ++lastId;
		players.Add(p);
		if (master == null) master = p;
		playerCount = players.Count;
	}

	internal RoomInfo Listing()
	{
		var info = new RoomInfo { name = name, playerCount = playerCount, maxPlayers = maxPlayers, open = open, visible = visible };
		foreach (var key in lobbyKeys ?? new string[0])
			if (customProperties.ContainsKey(key)) info.customProperties[key] = customProperties[key];
		return info;
	}
}
