// Stand-in for the Unity engine (UnityEngine), which can't run here: the objects, components and lifecycle
// that the game's scripts use, and Engine, the host's side of the player loop that the example drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		/// <summary>
		/// Only this conversion treats a destroyed object as gone. The stub defines no == operator,
		/// so a destroyed object still compares unequal to null, unlike in Unity.
		/// </summary>
		public static implicit operator bool(Object obj)
		{
			return obj != null && !obj.destroyed;
		}

		/// <summary>
		/// Destruction takes effect at once and sends no OnDisable or OnDestroy. Unity destroys at
		/// the end of the frame and calls OnDestroy.
		/// </summary>
		public static void Destroy(Object obj)
		{
			obj.destroyed = true;
			GameObject gameObject = obj as GameObject;
			if (gameObject == null)
			{
				((Component)obj).gameObject.components.Remove((Component)obj);
				return;
			}
			Engine.objects.Remove(gameObject);
			if (gameObject.transform.parent != null)
			{
				gameObject.transform.parent.children.Remove(gameObject.transform);
			}
			foreach (Component component in gameObject.components)
			{
				component.destroyed = true;
			}
			foreach (Transform child in gameObject.transform.children.ToArray())
			{
				Destroy(child.gameObject);
			}
		}

		public static GameObject Instantiate(GameObject original)
		{
			GameObject copy = original.Clone(original.name + "(Clone)");
			copy.Activate();
			return copy;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
			// Marks the whole root even when given a child. Unity ignores DontDestroyOnLoad on a
			// non-root object and logs a warning.
			gameObject.transform.root.gameObject.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool keep;

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get; private set; }

		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Switching an object off sends no OnDisable here, unlike Unity.
		/// </summary>
		public void SetActive(bool value)
		{
			bool wasActive = activeInHierarchy;
			activeSelf = value;
			if (!wasActive)
			{
				Activate();
			}
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		// What the editor does when a script is put on an object of the scene.
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			if (activeInHierarchy && component is MonoBehaviour)
			{
				(component as MonoBehaviour).Enable();
			}
			return component;
		}

		internal void Activate()
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				behaviour.Enable();
			}
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.Activate();
			}
		}

		internal GameObject Clone(string cloneName)
		{
			GameObject copy = new GameObject(cloneName);
			copy.activeSelf = activeSelf;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			// Only MonoBehaviours are copied, each one shallowly, so a copy's fields still point
			// at the original's objects and an AudioSource is dropped. Unity copies every
			// component and redirects references that point inside the copied hierarchy.
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>())
			{
				copy.components.Add(behaviour.CopyTo(copy));
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.Clone(child.gameObject.name).transform.SetParent(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		internal Transform parent;
		internal List<Transform> children = new List<Transform>();

		public Transform root
		{
			get { return parent == null ? this : parent.root; }
		}

		/// <summary>
		/// Keeps localPosition, so the world position can change. Unity's SetParent keeps the world
		/// position by default.
		/// </summary>
		public void SetParent(Transform newParent)
		{
			if (parent != null)
			{
				parent.children.Remove(this);
			}
			parent = newParent;
			if (parent != null)
			{
				parent.children.Add(this);
			}
		}

		/// <summary>
		/// Matches direct children by exact name only. Unity's Find also accepts a path such as
		/// "a/b".
		/// </summary>
		public Transform FindChild(string childName)
		{
			return children.FirstOrDefault(child => child.gameObject.name == childName);
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled sends no OnEnable or OnDisable here, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		internal void Enable()
		{
			if (!awoken)
			{
				awoken = true;
				Send("Awake");
			}
			if (enabled)
			{
				Send("OnEnable");
			}
		}

		internal void Send(string message)
		{
			MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
			{
				method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}

		internal MonoBehaviour CopyTo(GameObject owner)
		{
			MonoBehaviour copy = (MonoBehaviour)MemberwiseClone();
			copy.gameObject = owner;
			copy.awoken = false;
			copy.started = false;
			return copy;
		}

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Run(routine, () => this && gameObject.activeInHierarchy);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0f, 0f, 0f); }
		}

		public static Vector3 one
		{
			get { return new Vector3(1f, 1f, 1f); }
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public enum RuntimePlatform { LinuxPlayer, OSXPlayer, IPhonePlayer }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		// The device's platform and reachability: the host part sets them.
		public static RuntimePlatform platform;
		public static NetworkReachability internetReachability;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return ints.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			ints.Clear();
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public AudioClip clip;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// The host part hands over what Unity's asset database holds, such as a prefab it built: it leaves the scene.
		public static void Add(string path, GameObject asset)
		{
			assets[path] = asset;
			Leave(asset);
		}

		static void Leave(GameObject asset)
		{
			Engine.objects.Remove(asset);
			foreach (Transform child in asset.transform.children)
			{
				Leave(child.gameObject);
			}
		}

		// Images ship in the game's Resources folder beside the build.
		public static Object Load(string path)
		{
			Object asset;
			if (assets.TryGetValue(path, out asset))
			{
				return asset;
			}
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			return File.Exists(file) ? new Sprite { name = Path.GetFileName(path) } : null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}
	}

	// The host's side of the player loop: frames, the serializer and a fresh start.
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static int sceneToLoad = -1;
		internal static AsyncOperation sceneLoading;
		static List<Routine> routines = new List<Routine>();
		static int frameCount;

		class Routine
		{
			public IEnumerator body;
			public Func<bool> alive;
			public int frame;
			public float until;
		}

		// One frame of the player: a scene asked for loads, Start runs before an object's first frame, coroutines resume.
		public static void Frame(float deltaTime)
		{
			frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			if (sceneToLoad >= 0)
			{
				foreach (GameObject gameObject in objects.ToArray())
				{
					if (gameObject.transform.parent == null && !gameObject.keep)
					{
						Object.Destroy(gameObject);
					}
				}
				SceneManager.active = sceneToLoad;
				sceneLoading.isDone = true;
				sceneToLoad = -1;
			}
			foreach (MonoBehaviour behaviour in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray())
			{
				if (behaviour.enabled && !behaviour.started)
				{
					behaviour.started = true;
					behaviour.Send("Start");
				}
			}
			foreach (Routine routine in routines.ToArray())
			{
				AsyncOperation operation = routine.body.Current as AsyncOperation;
				if (!routine.alive())
				{
					routines.Remove(routine);
				}
				else if (routine.frame < frameCount && Time.time + 0.0001f >= routine.until && (operation == null || operation.isDone))
				{
					Step(routine);
				}
			}
		}

		internal static void Run(IEnumerator body, Func<bool> alive)
		{
			Routine routine = new Routine { body = body, alive = alive };
			routines.Add(routine);
			Step(routine);
		}

		static void Step(Routine routine)
		{
			routine.frame = frameCount;
			if (!routine.body.MoveNext())
			{
				routines.Remove(routine);
				return;
			}
			WaitForSeconds wait = routine.body.Current as WaitForSeconds;
			routine.until = wait == null ? 0f : Time.time + wait.seconds;
		}

		// What Unity's serializer does: fills a script's [SerializeField] private field from the scene.
		public static void SetField(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		// A new run of the player: no objects, prefs, assets or pending work, the default device.
		public static void Reset()
		{
			foreach (GameObject gameObject in objects.ToArray())
			{
				Object.Destroy(gameObject);
			}
			routines.Clear();
			Resources.assets.Clear();
			PlayerPrefs.DeleteAll();
			frameCount = 0;
			Time.time = 0f;
			sceneToLoad = -1;
			SceneManager.active = 0;
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.internetReachability = NetworkReachability.NotReachable;
		}
	}
}
