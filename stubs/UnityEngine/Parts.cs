// Stand-in for the Unity engine's parts that the scripts use: Transform, a plain Rigidbody (no
// collisions), colliders, the Animator with the footballers' states, sound, camera, renderer, UI,
// PlayerPrefs kept in a text file, Resources, JsonUtility, Debug and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public enum Space { World }
	public enum ForceMode { Acceleration }

	public class Transform : Component
	{
		public Vector3 position;
		Quaternion rot = Quaternion.identity;

		public Quaternion rotation { get { return rot; } set { rot = value.Normalized(); } }
		public Vector3 forward { get { return rot * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 point) { return position + rot * point; }
		public Vector3 TransformDirection(Vector3 direction) { return rot * direction; }
		public Vector3 InverseTransformVector(Vector3 vector) { return rot.Inverse() * vector; }
		public void Rotate(Vector3 axis, float angle, Space relativeTo) { rotation = Quaternion.AngleAxis(angle, axis) * rot; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic;
		public float drag;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!isKinematic)
				velocity += force * Time.deltaTime;
		}

		public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }

		/// <summary>One fixed step: the body moves by its velocity and the drag slows it.</summary>
		internal void Step()
		{
			if (isKinematic)
				return;
			transform.position += velocity * Time.deltaTime;
			velocity *= Mathf.Clamp(1f - drag * Time.deltaTime, 0f, 1f);
		}
	}

	public class BoxCollider : Component { public Vector3 center; }
	public class CapsuleCollider : Component { public float radius; }

	public struct AnimatorStateInfo
	{
		public int fullPathHash;
		public float normalizedTime;
	}

	/// <summary>
	/// Stands in for the footballers' animator controller too: a true "kick", "sliding_tackle" or
	/// "commemorate" enters its state after a 0.1 s transition, and the state plays its 0.5 s clip
	/// to the end; otherwise the state is Locomotion while "velocity" is above 0, else Idle.
	/// </summary>
	public class Animator : Behaviour
	{
		const float transitionTime = 0.1f, clipLength = 0.5f;
		static readonly (string parameter, string state)[] actions = { ("kick", "Base.Kick"), ("sliding_tackle", "Base.SlidingTackle"), ("commemorate", "Base.Commemoration") };
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		AnimatorStateInfo current = new AnimatorStateInfo { fullPathHash = StringToHash("Base.Idle") };
		float transition;
		bool playing;

		public static int StringToHash(string name) { return name.GetHashCode(); }

		public void SetBool(string name, bool value) { parameters[name] = value ? 1f : 0f; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { float v; return parameters.TryGetValue(name, out v) ? v : 0f; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return current; }
		public void SetLookAtPosition(Vector3 position) { }
		public void SetLookAtWeight(float weight) { }

		void Update()
		{
			if (playing)
			{
				current.normalizedTime += Time.deltaTime / clipLength;
				if (current.normalizedTime < 1f)
					return;
				playing = false;
			}
			string next = actions.FirstOrDefault(a => GetFloat(a.parameter) > 0f).state;
			transition = next == null ? 0f : transition + Time.deltaTime;
			if (next != null && transition >= transitionTime - 1e-4f)
			{
				current = new AnimatorStateInfo { fullPathHash = StringToHash(next) };
				playing = true;
				transition = 0f;
				return;
			}
			current = new AnimatorStateInfo { fullPathHash = StringToHash(GetFloat("velocity") > 0f ? "Base.Locomotion" : "Base.Idle") };
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, playOnAwake;
		public float volume;
		public void Play() { }
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { return FindObjectOfType<Camera>(); } }
	}

	public class Texture : Object { }
	public class Material { public Texture mainTexture; }
	public class Renderer : Component { public Material material = new Material(); }
	public class TextAsset : Object { public string text; }

	public static class Resources
	{
		/// <summary>Text assets ship as .txt files in a Resources folder beside the program.</summary>
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } as T : null;
		}
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true }); }
	}

	/// <summary>Kept as key=value lines in PlayerPrefs.txt in the current folder: read at first use, written by Save.</summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = (File.Exists(file) ? File.ReadAllLines(file) : new string[0]).Where(l => l.Contains('='))
						.ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
				return prefs;
			}
		}

		public static int GetInt(string key) { int v; int.TryParse(GetString(key), out v); return v; }
		public static void SetInt(string key, int value) { Prefs[key] = value.ToString(); }
		public static string GetString(string key) { string v; return Prefs.TryGetValue(key, out v) ? v : ""; }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteAll() { Prefs.Clear(); }
		public static void Save() { File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value)); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
	}

	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}

namespace UnityEngine.UI
{
	public class Button : Behaviour { public bool interactable = true; }
	public class Image : Behaviour { public Color color; }
	public class Text : Behaviour { public string text; }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static string requested;

		/// <summary>Records the scene asked for; the host loads it.</summary>
		public static void LoadScene(string sceneName) { requested = sceneName; }

		public static string TakeRequest()
		{
			string scene = requested;
			requested = null;
			return scene;
		}
	}
}
