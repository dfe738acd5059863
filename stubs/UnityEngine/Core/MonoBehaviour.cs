// Stand-in for the Unity engine: MonoBehaviour with coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<Coroutine> coroutines = new List<Coroutine>();
		internal List<Host.Invocation> invokes = new List<Host.Invocation>();

		internal override void ResetAsNew()
		{
			base.ResetAsNew();
			awoken = started = false;
			coroutines = new List<Coroutine>();
			invokes = new List<Host.Invocation>();
		}

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// Unlike Unity, which logs an error and starts nothing when the GameObject is
			// inactive, this stub starts the coroutine without checking whether its object is
			// active.
			if (routine == null) return null;
			var co = new Coroutine(this, routine);
			coroutines.Add(co);
			co.Advance();
			return co;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName, value != null ? 1 : 0) ?? Host.FindMethod(GetType(), methodName, -1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)Host.Invoke(this, m, value);
			Coroutine co = StartCoroutine(routine);
			if (co != null) co.methodName = methodName;
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray()) if (co.methodName == methodName) co.Stop();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in coroutines.ToArray()) if (co.Runs(routine)) co.Stop();
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }

		public void StopAllCoroutines() { foreach (Coroutine co in coroutines.ToArray()) co.Stop(); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new Host.Invocation { method = methodName, due = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke() { invokes.Clear(); }

		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }

		public bool IsInvoking(string methodName) { return invokes.Exists(i => i.method == methodName); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public partial class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		Action<AsyncOperation> onCompleted;
		/// <summary>As in Unity, a handler added once the operation is done runs at once.</summary>
		public event Action<AsyncOperation> completed { add { if (done) value(this); else onCompleted += value; } remove { onCompleted -= value; } }
		internal void Complete() { done = true; onCompleted?.Invoke(this); }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Update, Fixed, EndOfFrame }

		internal readonly MonoBehaviour owner;
		internal string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingFor;
		float resumeAt;
		internal bool finished;
		internal int lastFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }

		internal void Stop()
		{
			finished = true;
			stack.Clear();
			owner.coroutines.Remove(this);
		}

		internal Phase WaitPhase
		{
			get { return waitingFor is WaitForFixedUpdate ? Phase.Fixed : waitingFor is WaitForEndOfFrame ? Phase.EndOfFrame : Phase.Update; }
		}

		internal bool Ready()
		{
			switch (waitingFor)
			{
				case null: return true;
				case WaitForSeconds _: return Time.time >= resumeAt;
				case CustomYieldInstruction c: return !c.keepWaiting;
				case AsyncOperation op: return op.isDone;
				case Coroutine other: return other.finished;
				default: return true;
			}
		}

		internal void Advance()
		{
			waitingFor = null;
			lastFrame = Time.frameCount;
			while (!finished && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Host.Report(e); Stop(); return; }
				if (finished) return;
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
				waitingFor = y;
				if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				return;
			}
			finished = true;
			owner.coroutines.Remove(this);
		}
	}
}
