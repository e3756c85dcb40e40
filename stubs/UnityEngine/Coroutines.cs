// Stand-in for UnityEngine's coroutine types: Coroutine, the yield instructions and AsyncOperation (the engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Only isDone exists here, and the host sets it once a pending load has finished; Unity's
		/// AsyncOperation also has progress, priority and allowSceneActivation.
		/// </summary>
		public bool isDone { get; internal set; }
	}

	/// Waits while keepWaiting is true, checked once a frame.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float waitTime;
		public WaitForSecondsRealtime(float time) { waitTime = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < waitTime;
	}

	/// A running routine; a yielded IEnumerator (a CustomYieldInstruction too) runs nested inside it.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal bool done;
		float until;
		int frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Ready() => wait switch
		{
			WaitForSeconds _ => Time.time >= until,
			Coroutine c => c.done,
			AsyncOperation a => a.isDone,
			WaitForEndOfFrame _ => true,
			_ => frame < Time.frameCount,
		};

		internal void Step()
		{
			while (stack.Count > 0 && !done)
			{
				var e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { Debug.LogException(x); break; }
				if (!more) { stack.Pop(); continue; }
				wait = e.Current;
				if (wait is IEnumerator n) { stack.Push(n); continue; }
				frame = Time.frameCount;
				if (wait is WaitForSeconds w) until = Time.time + w.seconds;
				return;
			}
			Stop();
		}

		internal void Stop()
		{
			done = true;
			EngineHost.coroutines.Remove(this);
		}
	}
}
