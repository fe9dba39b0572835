// Part of the stand-in for the Unity engine: MonoBehaviour, coroutines, Invoke and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;

		/// <summary>Set once its serialized fields have been filled; a copy keeps its original's.</summary>
		internal bool fieldsFilled;

		internal bool started;

		/// <summary>OnEnable has run and OnDisable has not yet.</summary>
		internal bool enableCalled;

		internal List<Coroutine> coroutines = new List<Coroutine>();

		internal List<Engine.InvokeTimer> invokes = new List<Engine.InvokeTimer>();

		public bool useGUILayout { get; set; } = true;

		/// <summary>Clears the engine state a copy must not share with its original.</summary>
		internal void ResetEngineState()
		{
			this.awoken = false;
			this.started = false;
			this.enableCalled = false;
			this.coroutines = new List<Coroutine>();
			this.invokes = new List<Engine.InvokeTimer>();
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}

		#region Coroutines

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!this.gameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + this.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			this.coroutines.Add(coroutine);
			Engine.RunCoroutine(coroutine);
			return coroutine;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return this.StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Engine.FindMethod(this.GetType(), methodName, value != null);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 1 ? new[] { value } : null;
			Coroutine coroutine = this.StartCoroutine((IEnumerator)method.Invoke(this, args));
			if (coroutine != null)
			{
				coroutine.methodName = methodName;
			}
			return coroutine;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine coroutine in this.coroutines.ToArray())
			{
				if (ReferenceEquals(coroutine.routine, routine))
				{
					coroutine.Stop();
				}
			}
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && ReferenceEquals(routine.owner, this))
			{
				routine.Stop();
			}
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine coroutine in this.coroutines.ToArray())
			{
				if (coroutine.methodName == methodName)
				{
					coroutine.Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in this.coroutines.ToArray())
			{
				coroutine.Stop();
			}
		}

		#endregion

		#region Invoke

		public void Invoke(string methodName, float time)
		{
			this.invokes.Add(new Engine.InvokeTimer(methodName, Time.time + time, -1f));
			Engine.TrackInvokes(this);
		}

		/// <summary>
		/// repeatRate is stored as given. Unity throws when repeatRate is not above 0.00001.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			this.invokes.Add(new Engine.InvokeTimer(methodName, Time.time + time, repeatRate));
			Engine.TrackInvokes(this);
		}

		public void CancelInvoke()
		{
			this.invokes.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			this.invokes.RemoveAll(timer => timer.methodName == methodName);
		}

		public bool IsInvoking()
		{
			return this.invokes.Count > 0;
		}

		public bool IsInvoking(string methodName)
		{
			return this.invokes.Exists(timer => timer.methodName == methodName);
		}

		#endregion
	}

	public class YieldInstruction
	{
	}

	/// <summary>A running coroutine: a stack of enumerators, the innermost on top.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;

		internal readonly IEnumerator routine;

		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

		internal string methodName;

		internal bool done;

		/// <summary>Listed among the running coroutines.</summary>
		internal bool registered;

		/// <summary>What the coroutine waits for, and the frame in which it began to wait.</summary>
		internal object waitingFor;

		internal int waitFrame;

		internal float waitStart;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			this.stack.Push(routine);
		}

		internal void Stop()
		{
			this.done = true;
			this.owner.coroutines.Remove(this);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return this.keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		/// <summary>
		/// This only jumps from 0 to 1 when isDone is set. Unity reports in-between values while
		/// the operation runs.
		/// </summary>
		public float progress
		{
			get { return this.isDone ? 1f : 0f; }
		}
	}
}
