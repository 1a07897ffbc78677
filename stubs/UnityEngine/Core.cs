// Stand-in for the Unity engine, which hosts these scripts and is not to be had here: objects,
// components and the message loop (Awake, OnEnable, Start, FixedUpdate, Update, OnDisable,
// coroutines), run by the host through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null); }

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject o in Engine.objects)
				if (o.activeSelf && o.GetComponent<T>() != null)
					return o.GetComponent<T>();
			return null;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).persistent = true;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool persistent;
		public bool activeSelf { get; private set; }
		public bool activeInHierarchy { get { return activeSelf; } }
		public Transform transform { get { return GetComponent<Transform>(); } }

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			Engine.objects.Add(this);
			AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this, name = name };
			components.Add(c);
			if (activeSelf)
			{
				c.Awaken();
				c.Refresh();
			}
			return c;
		}

		public T GetComponent<T>() where T : Object
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return null;
		}

		public T GetComponentInChildren<T>() where T : Object { return GetComponent<T>(); }

		/// <summary>Switching on wakes every component, then enables the enabled ones unless a callback switched the object off again.</summary>
		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			activeSelf = value;
			Component[] all = components.ToArray();
			if (value)
				foreach (Component c in all)
					c.Awaken();
			foreach (Component c in all)
			{
				if (activeSelf != value)
					return;
				c.Refresh();
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		bool awoken;
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public T GetComponent<T>() where T : Object { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Object { return gameObject.GetComponent<T>(); }

		internal void Awaken()
		{
			if (!awoken)
			{
				awoken = true;
				Send("Awake");
			}
		}

		internal virtual void Refresh() { }

		/// <summary>Calls a message by name, private ones included; like Unity, an exception is logged and the frame goes on.</summary>
		internal void Send(string message)
		{
			MethodInfo m;
			if (!messages.TryGetValue((GetType(), message), out m))
			{
				for (Type t = GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[(GetType(), message)] = m;
			}
			try
			{
				m?.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine("Exception in " + name + "." + message + ": " + e.InnerException);
			}
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool onEnabled, hasStarted;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				isEnabled = value;
				if (gameObject != null && gameObject.activeSelf)
					Refresh();
			}
		}

		internal override void Refresh()
		{
			bool on = isEnabled && gameObject.activeSelf;
			if (on == onEnabled)
				return;
			onEnabled = on;
			Send(on ? "OnEnable" : "OnDisable");
		}
	}

	public class MonoBehaviour : Behaviour
	{
		readonly List<(IEnumerator routine, double wake)> routines = new List<(IEnumerator, double)>();

		public void StartCoroutine(IEnumerator routine)
		{
			Resume(routine);
		}

		void Resume(IEnumerator routine)
		{
			if (!routine.MoveNext())
				return;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			// Half a step of slack: null waits for the next frame, a wait ends on the step that reaches it.
			routines.Add((routine, Engine.now + (wait != null ? wait.seconds - Time.deltaTime / 2 : Time.deltaTime / 2)));
		}

		internal void RunCoroutines()
		{
			foreach (var r in routines.ToArray())
			{
				if (Engine.now < r.wake)
					continue;
				routines.Remove(r);
				Resume(r.routine);
			}
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float deltaTime { get { return 0.02f; } }
		public static float time { get { return (float)Engine.now; } }
	}

	public enum KeyCode { Space }

	public static class Input
	{
		internal static KeyCode? pressed;
		public static bool GetKeyDown(KeyCode key) { return pressed == key; }
	}

	/// <summary>The host's side of the engine: runs frames and clears the world.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static double now;

		public static void Frame()
		{
			now += Time.deltaTime;
			Each<Behaviour>(b =>
			{
				if (!b.hasStarted)
				{
					b.hasStarted = true;
					b.Send("Start");
				}
			});
			// A script enabled during this frame waits for its Start on the next one.
			Each<Behaviour>(b => { if (b.hasStarted) b.Send("FixedUpdate"); });
			Each<Rigidbody>(r => r.Step());
			Each<Behaviour>(b => { if (b.hasStarted) b.Send("Update"); });
			Each<MonoBehaviour>(b => b.RunCoroutines());
			Input.pressed = null;
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
				Frame();
		}

		public static void PressKey(KeyCode key) { Input.pressed = key; }

		/// <summary>Switches every object off and forgets it; with keepPersistent, those marked DontDestroyOnLoad stay.</summary>
		public static void Clear(bool keepPersistent)
		{
			foreach (GameObject o in objects.ToArray())
			{
				if (keepPersistent && o.persistent)
					continue;
				o.SetActive(false);
				objects.Remove(o);
			}
		}

		static void Each<T>(Action<T> act) where T : Component
		{
			foreach (GameObject o in objects.ToArray())
				foreach (Component c in o.components.ToArray())
					if (o.activeSelf && c is T t && (!(c is Behaviour b) || b.enabled))
						act(t);
		}
	}
}
