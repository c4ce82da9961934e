// Stand-in for Unity's coroutines: YieldInstruction, WaitForSeconds, WaitForEndOfFrame, Coroutine,
// AsyncOperation, and the scheduler that resumes them each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>
	/// Resumes the coroutine after that many seconds of scaled time.
	/// </summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Resumes the coroutine at the end of the frame, after LateUpdate.
	/// </summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// A running coroutine; yielding it waits until it has finished.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal int yieldFrame;
		internal float resumeTime;
		internal bool done;
	}

	/// <summary>
	/// A scene that loads over a few frames (Application.LoadLevelAdditiveAsync).
	/// </summary>
	public sealed class AsyncOperation : YieldInstruction
	{
		internal int level = -1;
		float progressValue;
		bool doneValue;

		internal AsyncOperation(bool done)
		{
			doneValue = done;
			progressValue = done ? 1 : 0;
		}

		public bool isDone { get { return doneValue; } }
		public float progress { get { return progressValue; } }

		/// <summary>
		/// At the end of each frame: progress rises by a quarter; at 1 the scene is built.
		/// </summary>
		internal void Step()
		{
			if(doneValue)
				return;
			progressValue += 0.25f;
			if(progressValue < 1)
				return;
			Engine.LoadLevel(level, true, false);
			progressValue = 1;
			doneValue = true;
		}
	}

	public static partial class Engine
	{
		internal static List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>
		/// Runs the routine to its first yield at once, then on as its yields allow.
		/// </summary>
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if(owner.destroyed || owner.gameObject.isPrefab || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach(Coroutine c in coroutines)
			{
				if(ReferenceEquals(c.owner, owner) && (methodName == null || c.methodName == methodName))
					c.done = true;
			}
		}

		/// <summary>
		/// Moves the coroutine on until it yields something to wait for, or ends.
		/// </summary>
		static void Step(Coroutine c)
		{
			scriptDepth++;
			try
			{
				while(!c.done)
				{
					IEnumerator top = c.stack.Peek();
					bool more;
					try
					{
						more = top.MoveNext();
					}
					catch(Exception e)
					{
						LogException(e);
						c.done = true;
						return;
					}
					if(c.done)
						return;
					if(!more)
					{
						c.stack.Pop();
						if(c.stack.Count == 0)
						{
							Finish(c);
							return;
						}
						continue;
					}
					object current = top.Current;
					if(current is IEnumerator)
					{
						c.stack.Push((IEnumerator)current);
						continue;
					}
					Coroutine child = current as Coroutine;
					if(child != null && child.done)
						continue;
					c.waitFor = current;
					c.yieldFrame = frameCount;
					WaitForSeconds wait = current as WaitForSeconds;
					if(wait != null)
						c.resumeTime = Time.now + wait.seconds;
					return;
				}
			}
			finally
			{
				scriptDepth--;
			}
		}

		/// <summary>
		/// A coroutine that ran to its end resumes those waiting for it.
		/// </summary>
		static void Finish(Coroutine c)
		{
			c.done = true;
			foreach(Coroutine waiting in coroutines.ToArray())
			{
				if(!waiting.done && ReferenceEquals(waiting.waitFor, c))
				{
					waiting.waitFor = null;
					Step(waiting);
				}
			}
		}

		/// <summary>
		/// After Update (yield null, WaitForSeconds, AsyncOperation), or at the end of the frame
		/// (WaitForEndOfFrame).
		/// </summary>
		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach(Coroutine c in coroutines.ToArray())
			{
				if(c.done || c.waitFor is Coroutine || (c.waitFor is WaitForEndOfFrame) != endOfFrame)
					continue;
				object wait = c.waitFor;
				bool ready;
				if(wait is WaitForEndOfFrame)
					ready = true;
				else if(wait is AsyncOperation)
					ready = ((AsyncOperation)wait).isDone;
				else if(wait is WaitForSeconds)
					ready = c.yieldFrame < frameCount && Time.now >= c.resumeTime;
				else
					ready = c.yieldFrame < frameCount;
				if(ready)
				{
					c.waitFor = null;
					Step(c);
				}
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
