// Stand-in for Photon PUN's PhotonNetwork with an in-process cloud (the library and its servers are not available here).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonNetwork
{
	public static ServerSettings PhotonServerSettings = new ServerSettings();
	public static bool autoJoinLobby, isMessageQueueRunning;
	public static ConnectionState connectionState { get; private set; }
	public static bool connected { get { return connectionState == ConnectionState.Connected; } }
	public static bool insideLobby { get; private set; }
	public static Room room { get; private set; }
	public static PhotonPlayer player { get; private set; }
	public static string playerName { get { return player.name; } set { player.name = value; } }
	public static bool isMasterClient { get { return player.isMasterClient; } }
	public static PhotonPlayer[] playerList { get { return room == null ? new[] { player } : room.players.ToArray(); } }
	public static PhotonPlayer[] otherPlayers { get { return playerList.Where(p => p != player).ToArray(); } }

	static readonly List<Action> incoming = new List<Action>();
	static readonly List<GameObject> spawned = new List<GameObject>();
	static PhotonHandler handler;
	static int lastViewId;

	static PhotonNetwork()
	{
		Reset();
	}

	static void Later(Action message)
	{
		if (handler == null)
		{
			var go = new GameObject("PhotonMono");
			UnityEngine.Object.DontDestroyOnLoad(go);
			handler = go.AddComponent<PhotonHandler>();
		}
		incoming.Add(message);
	}

	internal static void Reset()
	{
		connectionState = ConnectionState.Disconnected;
		insideLobby = false;
		room = null;
		player = new PhotonPlayer { isLocal = true, ID = -1 };
		autoJoinLobby = isMessageQueueRunning = true;
		incoming.Clear();
		spawned.Clear();
	}

	internal static void Dispatch()
	{
		for (int n = incoming.Count; n > 0 && isMessageQueueRunning; n--)
		{
			var message = incoming[0];
			incoming.RemoveAt(0);
			message();
		}
	}

	static void Send(string callback, object arg = null)
	{
		foreach (var mb in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
			if (mb) EngineHost.Call(mb, callback, arg);
	}

	static bool Ready(string operation)
	{
		if (connected && room == null) return true;
		Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations.");
		return false;
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connectionState != ConnectionState.Disconnected) return false;
		connectionState = ConnectionState.Connecting;
		Later(() =>
		{
			connectionState = ConnectionState.Connected;
			// PUN sends OnConnectedToMaster here when autoJoinLobby is off, but this stub never
			// sends it, so with autoJoinLobby off nothing follows OnConnectedToPhoton.
			Send("OnConnectedToPhoton");
			if (autoJoinLobby) JoinLobby();
		});
		return true;
	}

	public static void Disconnect()
	{
		if (connectionState == ConnectionState.Disconnected) return;
		connectionState = ConnectionState.Disconnecting;
		Later(() =>
		{
			bool wasInRoom = room != null;
			if (wasInRoom) Leave();
			insideLobby = false;
			connectionState = ConnectionState.Disconnected;
			if (wasInRoom) Send("OnLeftRoom");
			Send("OnDisconnectedFromPhoton");
		});
	}

	public static bool JoinLobby()
	{
		if (!Ready("JoinLobby")) return false;
		Later(() =>
		{
			if (!connected || room != null || insideLobby) return;
			insideLobby = true;
			Send("OnJoinedLobby");
		});
		return true;
	}

	public static RoomInfo[] GetRoomList()
	{
		return insideLobby ? PhotonCloud.rooms.Where(r => r.visible).Select(r => r.Listing()).ToArray() : new RoomInfo[0];
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!Ready("CreateRoom")) return false;
		var o = roomOptions ?? new RoomOptions();
		Later(() =>
		{
			if (PhotonCloud.Find(roomName) != null)
			{
				Send("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." });
				return;
			}
			var r = new Room { name = roomName, maxPlayers = o.maxPlayers, lobbyKeys = o.customRoomPropertiesForLobby };
			r.open = o.isOpen;
			r.visible = o.isVisible;
			if (o.customRoomProperties != null) r.SetCustomProperties(o.customRoomProperties);
			PhotonCloud.rooms.Add(r);
			Enter(r);
			Send("OnCreatedRoom");
			Send("OnJoinedRoom");
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!Ready("JoinRoom")) return false;
		Later(() =>
		{
			var r = PhotonCloud.Find(roomName);
			if (r == null || !r.open || r.full)
				Send("OnPhotonJoinRoomFailed", r == null ? new object[] { (short)32758, "Game does not exist" } : new object[] { (short)(r.open ? 32765 : 32764), r.open ? "Game full" : "Game closed" });
			else
				Join(r);
		});
		return true;
	}

	public static bool JoinRandomRoom()
	{
		if (!Ready("JoinRandomRoom")) return false;
		Later(() =>
		{
			var r = PhotonCloud.rooms.FirstOrDefault(x => x.open && x.visible && !x.full);
			if (r == null)
				Send("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" });
			else
				Join(r);
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (room == null)
		{
			Debug.LogError("PhotonNetwork.LeaveRoom() failed. Client is not in a room.");
			return false;
		}
		Later(() =>
		{
			if (room == null) return;
			Leave();
			Send("OnLeftRoom");
			if (autoJoinLobby) JoinLobby();
		});
		return true;
	}

	static void Enter(Room r)
	{
		r.Add(player);
		insideLobby = false;
		room = r;
	}

	static void Join(Room r)
	{
		Enter(r);
		Send("OnJoinedRoom");
	}

	static void Leave()
	{
		room.players.Remove(player);
		room.playerCount = room.players.Count;
		if (room.master == player) room.master = room.players.FirstOrDefault();
		if (room.playerCount == 0) PhotonCloud.rooms.Remove(room);
		room = null;
		player.ID = -1;
		foreach (var go in spawned)
			if (go != null) UnityEngine.Object.Destroy(go);
		spawned.Clear();
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		GameObject prefab;
		// Prefabs are looked up in the names registered with PhotonCloud.RegisterPrefab, not
		// loaded from Resources as PUN does.
		if (room == null || !PhotonCloud.prefabs.TryGetValue(prefabName, out prefab))
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + (room == null ? ". Client should be in a room." : ". Verify the Prefab is registered by that name."));
			return null;
		}
		// A prefab without a PhotonView gets one added to the prefab itself, while PUN logs an
		// error and returns null for it.
		if (prefab.GetComponent<PhotonView>() == null) prefab.AddComponent<PhotonView>();
		var views = prefab.GetComponentsInChildren<PhotonView>(true);
		foreach (var v in views) v.viewID = player.ID * 1000 + ++lastViewId;
		var go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		foreach (var v in views) v.viewID = 0;
		spawned.Add(go);
		return go;
	}

	public static void Destroy(GameObject targetGo)
	{
		var view = targetGo.GetComponent<PhotonView>();
		if (view == null || !view.isMine)
		{
			Debug.LogError("Failed to 'network-remove' GameObject " + targetGo.name + ". Client is neither owner nor masterClient taking over for owner who left.");
			return;
		}
		UnityEngine.Object.Destroy(targetGo);
	}
}

public class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update()
	{
		PhotonNetwork.Dispatch();
	}
}

/// <summary>Host side of the stand-in cloud: other players' rooms and the prefabs PhotonNetwork.Instantiate finds by name.</summary>
public static class PhotonCloud
{
	internal static readonly List<Room> rooms = new List<Room>();
	internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	internal static Room Find(string name)
	{
		return rooms.FirstOrDefault(r => r.name == name);
	}

	/// <summary>For tests: an empty cloud, no prefabs, the client disconnected.</summary>
	public static void Reset()
	{
		rooms.Clear();
		prefabs.Clear();
		PhotonNetwork.Reset();
	}

	public static void RegisterPrefab(string name, GameObject prefab)
	{
		prefabs[name] = prefab;
	}

	/// <summary>Adds another player's room with the keys the menus store (MapName, GameMode, RoundDuration) and that many remote players.</summary>
	public static bool AddRoom(string name, string map, string mode, int players, int maxPlayers)
	{
		if (Find(name) != null) return false;
		var r = new Room { name = name, maxPlayers = maxPlayers, lobbyKeys = new[] { "MapName", "RoundDuration", "GameMode" } };
		r.open = r.visible = true;
		r.SetCustomProperties(new Hashtable { { "MapName", map }, { "RoundDuration", 300 }, { "GameMode", mode } });
		for (int i = 1; i <= players; i++) r.Add(new PhotonPlayer { name = "Player" + i });
		rooms.Add(r);
		return true;
	}
}
