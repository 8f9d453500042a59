// Stand-in for the Unity player loop: the host part that runs the scripts. A frame starts the new
// behaviours, updates them, runs the due Invokes and steps the coroutines; time is simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const float DeltaTime = 1f / 30f;

		/// <summary>Exceptions thrown by messages and coroutines: logged and kept, as Unity logs them and goes on.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>> invokes = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>>();
		static List<Action> nextFrame = new List<Action>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		/// <summary>Runs an action at the start of the next frame: how the SDK stand-ins answer "later".</summary>
		public static void OnNextFrame(Action action)
		{
			nextFrame.Add(action);
		}

		/// <summary>One frame.</summary>
		public static void Step()
		{
			Time.frameCount++;
			Time.time += DeltaTime;
			List<Action> actions = nextFrame;
			nextFrame = new List<Action>();
			foreach (Action action in actions)
			{
				Guard(action);
			}
			List<MonoBehaviour> behaviours = Behaviours();
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
			{
				b.started = true;
				Send(b, "Start");
			}
			foreach (MonoBehaviour b in Behaviours())
			{
				Send(b, "Update");
			}
			foreach (var due in invokes.Where(i => i.Value.Value <= Time.time).ToList())
			{
				invokes.Remove(due);
				if (due.Key != null) Send(due.Key, due.Value.Key);
			}
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
				else if (c.Ready()) c.Advance();
				if (c.done) coroutines.Remove(c);
			}
		}

		/// <summary>Steps frames until done answers true or maxFrames have run; answers done.</summary>
		public static bool RunUntil(Func<bool> done, int maxFrames = 10000)
		{
			for (int i = 0; i < maxFrames && !done(); i++)
			{
				Step();
			}
			return done();
		}

		/// <summary>Destroys every object, kept ones too, and clears time, queues and the scene.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.Where(go => go.transform.parent == null).ToList())
			{
				go.DestroyHierarchy();
			}
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			nextFrame.Clear();
			Exceptions.Clear();
			Resources.loaded.Clear();
			Time.time = 0;
			Time.frameCount = 0;
			SceneManagement.SceneManager.buildIndex = 0;
		}

		/// <summary>A prefab as the scene holds it: an object outside the scene, to be instantiated.</summary>
		public static GameObject Prefab(string name)
		{
			return new GameObject(name, false);
		}

		internal static List<GameObject> Live()
		{
			return objects.ToList();
		}

		static List<MonoBehaviour> Behaviours()
		{
			return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>())
				.Where(b => b.enabled && b.awoken && !b.destroyed).ToList();
		}

		/// <summary>Calls a message on a component by name, whatever its access, as Unity does.</summary>
		internal static void Send(Component target, string message, params object[] args)
		{
			var key = new KeyValuePair<Type, string>(target.GetType(), message);
			if (!methods.TryGetValue(key, out MethodInfo[] found))
			{
				var list = new List<MethodInfo>();
				for (Type t = target.GetType(); t != null; t = t.BaseType)
				{
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == message));
				}
				methods[key] = found = list.ToArray();
			}
			MethodInfo method = found.FirstOrDefault(m => m.GetParameters().Length == args.Length) ?? found.FirstOrDefault(m => m.GetParameters().Length <= 1);
			if (method != null)
			{
				int count = method.GetParameters().Length;
				Guard(() => method.Invoke(target, count == 0 ? null : count == args.Length ? args : new object[1]));
			}
		}

		internal static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				Exceptions.Add(inner);
				Debug.LogException(inner);
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float until;

		public WaitForSeconds(float seconds)
		{
			until = Time.time + seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		object current;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal bool Ready()
		{
			switch (current)
			{
				case Coroutine c: return c.done;
				case WaitForSeconds w: return Time.time >= w.until;
				case AsyncOperation a: return a.isDone;
				case WWW www: return www.isDone;
				default: return true;
			}
		}

		internal void Advance()
		{
			bool more = false;
			Host.Guard(() => more = routine.MoveNext());
			done = !more;
			current = more ? routine.Current : null;
			if (current is IEnumerator nested)
			{
				current = owner.StartCoroutine(nested);
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		readonly int startFrame = Time.frameCount;

		/// <summary>Done from the frame after it started.</summary>
		public bool isDone { get { return Time.frameCount > startFrame; } }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
