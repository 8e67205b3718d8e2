// Stand-in for the game engine's player loop: scene list, lifecycle messages, coroutines, frames and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The part of the engine that the host and the tests drive: they build a scene between BeginLoad
	/// and EndLoad, run frames with Run, and clear everything with Reset.
	/// </summary>
	public static class Engine
	{
		public const float FrameStep = 1f / 30f;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Object> pendingDestroy = new List<Object>();
		static bool loading;
		static int frame;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Errors raised by the game's code during engine calls, logged as the engine's console would.</summary>
		public static List<string> errors = new List<string>();
		public static bool quitRequested { get; internal set; }

		/// <summary>Runs before the updates of each frame (input) and when the scene is cleared.</summary>
		internal static event Action BeforeUpdate;
		internal static event Action OnReset;

		/// <summary>Every object of the scene (not the prefab templates, nor destroyed ones).</summary>
		public static IEnumerable<GameObject> SceneObjects
		{
			get
			{
				foreach (GameObject go in objects.ToArray())
					if (go.inScene)
						yield return go;
			}
		}

		/// <summary>Begins the loading of a scene; the scripts run in the invariant culture, the device's language reaches them only through Application.systemLanguage.</summary>
		public static void BeginLoad()
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			loading = true;
		}

		/// <summary>Ends the loading of a scene: every active object is awakened, as the engine's loader does.</summary>
		public static void EndLoad()
		{
			loading = false;
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					AwakeObject(go);
		}

		/// <summary>Marks a root object as a prefab: a template outside the scene.</summary>
		public static void MakePrefab(GameObject go)
		{
			go.prefab = true;
		}

		/// <summary>Runs frames of FrameStep for the given time (at least one frame).</summary>
		public static void Run(float seconds)
		{
			int count = Math.Max(1, (int)Math.Ceiling(seconds / FrameStep - 0.001f));
			for (int i = 0; i < count && !quitRequested; i++)
				Frame();
		}

		/// <summary>Clears the whole scene and every stand-in's static state (tests).</summary>
		public static void Reset()
		{
			objects.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			errors.Clear();
			loading = false;
			frame = 0;
			quitRequested = false;
			Time.time = 0f;
			Time.deltaTime = 0f;
			if (OnReset != null)
				OnReset();
		}

		static void Frame()
		{
			frame++;
			Time.deltaTime = FrameStep;
			Time.time += FrameStep;
			if (BeforeUpdate != null)
				Call(BeforeUpdate);

			List<Component> live = LiveComponents();
			foreach (Component c in live)
			{
				if (!c.m_Started && Alive(c))
				{
					c.m_Started = true;
					Send(c, "Start");
				}
			}
			foreach (Component c in live)
				if (c.m_Started && Alive(c))
					Send(c, "Update");

			foreach (Coroutine co in coroutines.ToArray())
				Step(co);
			coroutines.RemoveAll(co => co.done);

			GUI.BeginPass();
			foreach (Component c in LiveComponents())
				Send(c, "OnGUI");
			GUI.EndPass();

			DestroyPending();
		}

		static List<Component> LiveComponents()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (Alive(c))
							list.Add(c);
			return list;
		}

		static bool Alive(Component c)
		{
			if (c.destroyed || c.gameObject.destroyed || !c.gameObject.activeInHierarchy)
				return false;
			Behaviour b = c as Behaviour;
			return b == null || b.enabled;
		}

		internal static void AwakeObject(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				AwakeComponent(c);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeInHierarchy)
					AwakeObject(child.gameObject);
		}

		internal static void AwakeComponent(Component c)
		{
			if (loading || !c.gameObject.activeInHierarchy)
				return;
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				Send(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b == null || b.enabled)
				Send(c, "OnEnable");
		}

		internal static bool Loading { get { return loading; } }

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void Destroy(Object obj)
		{
			if (!pendingDestroy.Contains(obj))
				pendingDestroy.Add(obj);
		}

		static void DestroyPending()
		{
			while (pendingDestroy.Count > 0)
			{
				Object obj = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				if (obj.destroyed)
					continue;
				GameObject go = obj as GameObject;
				if (go != null)
				{
					DestroyTree(go);
					go.transform.SetParentRaw(null);
				}
				else
				{
					Component c = (Component)obj;
					Send(c, "OnDestroy");
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				if (c.m_Awoken)
					Send(c, "OnDestroy");
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		//COROUTINES
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.routine = routine;
			co.name = name;
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == owner && co.name == name)
					co.done = true;
		}

		static void Step(Coroutine co)
		{
			if (co.done)
				return;
			if (co.owner.destroyed || co.owner.gameObject.destroyed)
			{
				co.done = true;
				return;
			}
			if (co.waitFor != null && !co.waitFor.done)
				return;
			if (Time.time < co.resumeAt || co.lastFrame == frame)
				return;
			Advance(co);
		}

		static void Advance(Coroutine co)
		{
			co.lastFrame = frame;
			co.waitFor = null;
			co.resumeAt = 0f;
			bool more = false;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Log(e);
			}
			if (!more)
			{
				co.done = true;
				return;
			}
			object current = co.routine.Current;
			if (current is WaitForSeconds)
				co.resumeAt = Time.time + ((WaitForSeconds)current).seconds - 0.0001f;
			else if (current is Coroutine)
				co.waitFor = (Coroutine)current;
		}

		//MESSAGES
		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract)
					{
						found = m;
						break;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a method by name on one component, with at most one argument, as the engine's messages do.</summary>
		internal static bool Send(Component c, string name, object arg = null)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null)
				return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? new object[0] : new object[] { Convert(arg, ps[0].ParameterType) };
			try
			{
				m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Log(e.InnerException);
			}
			return true;
		}

		internal static object Convert(object arg, Type type)
		{
			if (arg == null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(arg))
				return arg;
			if (arg is IConvertible && type.IsPrimitive)
				return System.Convert.ChangeType(arg, type);
			return arg;
		}

		internal static void Call(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Log(e);
			}
		}

		internal static void Log(Exception e)
		{
			errors.Add(e.ToString());
			Console.Error.WriteLine(e);
		}
	}
}
