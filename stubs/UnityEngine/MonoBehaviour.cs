// Stand-in for UnityEngine.MonoBehaviour and coroutines (Coroutine, WaitForSeconds, WaitForFixedUpdate, AsyncOperation).
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal bool runs { get { return !destroyed && enabled && go.activeInHierarchy; } }

		public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		// as Unity: the named method, with the one value given or none
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object[] args = value == null ? null : new[] { value };
			IEnumerator routine = Engine.Method(GetType(), methodName, value == null ? 0 : 1).Invoke(this, args) as IEnumerator;
			return Start(routine, methodName);
		}

		Coroutine Start(IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine, name = name };
			if (!go.activeInHierarchy)
			{
				Engine.Print("[error] Coroutine couldn't be started because the game object '" + go.name + "' is inactive!");
				c.done = true;
				return c;
			}
			Engine.routines.Add(c);
			c.Advance();
			return c;
		}

		// as Unity: only coroutines started by this name
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.routines)
				if (c.owner == this && c.name == methodName)
					c.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.routines)
				if (c.owner == this)
					c.done = true;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		object wait;
		int frame;
		float until;

		internal void Tick()
		{
			if (done)
				return;
			if (!owner || !owner.gameObject.activeInHierarchy)
				done = true;
			else if (Ready())
				Advance();
		}

		bool Ready()
		{
			if (frame >= Engine.frame)
				return false;
			if (wait is WaitForSeconds)
				return Engine.time >= until;
			if (wait is WWW)
				return ((WWW)wait).isDone;
			if (wait is Coroutine)
				return ((Coroutine)wait).done;
			if (wait is AsyncOperation)
				return ((AsyncOperation)wait).isDone;
			// Any other yielded value, WaitForFixedUpdate included, resumes on the next frame in
			// this stub, whereas Unity resumes WaitForFixedUpdate after the next fixed update.
			return true;
		}

		internal void Advance()
		{
			try
			{
				if (!routine.MoveNext())
				{
					done = true;
					return;
				}
			}
			catch (Exception e)
			{
				done = true;
				Engine.Report(e);
				return;
			}
			wait = routine.Current;
			frame = Engine.frame;
			if (wait is WaitForSeconds)
				until = Engine.time + ((WaitForSeconds)wait).seconds;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone { get { return done; } }
		/// <summary>
		/// Only 0 or 1 in this stub, unlike Unity, which reports fractional progress while an
		/// operation runs.
		/// </summary>
		public float progress { get { return done ? 1 : 0; } }
	}
}
