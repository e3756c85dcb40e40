// Stand-in for Photon PUN's PhotonView, Photon.MonoBehaviour and the GetPhotonView extension (the library is not available here).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;

	public PhotonPlayer owner
	{
		get { return PhotonNetwork.room == null ? null : PhotonNetwork.room.players.FirstOrDefault(p => p.ID == viewID / 1000); }
	}

	public bool isMine
	{
		get { var o = owner; return o == null ? PhotonNetwork.isMasterClient : o.isLocal; }
	}

	static MethodInfo FindMethod(Type type, string name, Func<MethodInfo, bool> fits)
	{
		for (; type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
			foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == name && fits(m)) return m;
		return null;
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (PhotonNetwork.room == null)
		{
			Debug.LogError("Cannot send RPC \"" + methodName + "\" when not in a room.");
			return;
		}
		bool found = false;
		foreach (var mb in GetComponents<UnityEngine.MonoBehaviour>())
		{
			// A method is found only when its parameter count equals the argument count, so a
			// [PunRPC] method with a trailing PhotonMessageInfo parameter, which PUN fills in, is
			// not called here.
			var m = FindMethod(mb.GetType(), methodName, x => x.IsDefined(typeof(PunRPC), true) && x.GetParameters().Length == parameters.Length);
			if (m == null) continue;
			found = true;
			m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, parameters, null);
		}
		if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] property! Args: " + parameters.Length);
	}
}

public static class PhotonExtensions
{
	public static PhotonView GetPhotonView(this GameObject go)
	{
		return go.GetComponent<PhotonView>();
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}
