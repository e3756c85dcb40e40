// Stand-in for UnityEngine's MonoBehaviour: coroutines, Invoke and print (the engine is not available here).
using System.Collections;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		public static void print(object message) => Debug.Log(message);

		/// Runs the routine to its first yield now; it stops when this object is deactivated or destroyed.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			EngineHost.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (var c in EngineHost.coroutines.ToArray())
				if (ReferenceEquals(c.owner, this)) c.Stop();
		}

		/// Calls the method (public or private, no argument) after time seconds of game time.
		public void Invoke(string methodName, float time)
		{
			if (EngineHost.Method(GetType(), methodName) == null)
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
			else EngineHost.invokes.Add((this, methodName, Time.time + time));
		}

		public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.b, this));
	}
}
