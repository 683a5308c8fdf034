// Stand-in for UnityEngine's objects, components, messages, coroutines and frame loop: not Unity,
// only what the project's scripts call, plus Engine, which the host uses to run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o)
		{
			return o is not null && !o.destroyed;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			if(original is GameObject go)
			{
				GameObject copy = go.Copy(null);
				copy.Wake();
				return copy as T;
			}
			return (T)original.Clone();
		}

		internal Object Clone()
		{
			Object clone = (Object)MemberwiseClone();
			clone.destroyed = false;
			return clone;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T clone = Instantiate(original);
			(clone as GameObject).transform.position = position;
			(clone as GameObject).transform.rotation = rotation;
			return clone;
		}

		/// <summary>
		/// Takes effect at once: OnDisable and OnDestroy run, and the object reads as false.
		/// </summary>
		public static void Destroy(Object o)
		{
			if(o is GameObject go)
			{
				foreach(Transform child in go.transform)
					Destroy(child.gameObject);
				foreach(Component c in go.components.ToArray())
					Destroy(c);
				go.transform.parent = null;
				Engine.objects.Remove(go);
			}
			else if(o is Component c)
			{
				c.gameObject.components.Remove(c);
				if(c is Behaviour b)
				{
					if(b.live)
						b.Send("OnDisable");
					if(b.awoken)
						b.Send("OnDestroy");
				}
			}
			o.destroyed = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool inScene;
		public Transform transform;
		public int layer;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			transform = new Transform();
			Attach(transform);
			if(inScene)
				Engine.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
			Wake();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type));
			(c as Behaviour)?.Sync();
			return c;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			if(activeInHierarchy)
			{
				found.AddRange(components.Where(type.IsInstanceOfType));
				foreach(Transform child in transform)
					found.AddRange(child.gameObject.GetComponentsInChildren(type));
			}
			return found.ToArray();
		}

		/// <summary>
		/// Calls the method of that name, of any visibility, on each script of this object.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options)
		{
			foreach(Behaviour b in components.OfType<Behaviour>().ToArray())
				b.Send(methodName);
		}

		Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if(inScene && c is Behaviour b)
				Engine.behaviours.Add(b);
			return c;
		}

		internal GameObject Copy(Transform parent)
		{
			GameObject go = new GameObject(name) { layer = layer, activeSelf = activeSelf };
			go.transform.parent = parent;
			go.transform.position = transform.position;
			go.transform.rotation = transform.rotation;
			go.transform.localScale = transform.localScale;
			foreach(Component c in components.Where(c => !(c is Transform)))
			{
				Component copy = (Component)c.Clone();
				if(copy is Behaviour b)
					b.awoken = b.live = b.started = false;
				go.Attach(copy);
			}
			foreach(Transform child in transform)
				child.gameObject.Copy(go.transform);
			return go;
		}

		/// <summary>
		/// Runs Awake once an object is active in the scene, then OnEnable or OnDisable as each
		/// script's state changes, down the hierarchy.
		/// </summary>
		internal void Wake()
		{
			foreach(Behaviour b in components.OfType<Behaviour>().ToArray())
				b.Sync();
			foreach(Transform child in transform)
				child.gameObject.Wake();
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

		internal void Send(string message)
		{
			for(Type t = GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if(m != null)
				{
					m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
					return;
				}
			}
		}
	}

	public sealed class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		List<Transform> children = new List<Transform>();
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Positions are kept in world space, so a new parent leaves the object where it is.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				gameObject.Wake();
			}
		}

		public Vector3 lossyScale
		{
			get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awoken, live, started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				isEnabled = value;
				Sync();
			}
		}

		internal void Sync()
		{
			bool active = !destroyed && gameObject.inScene && gameObject.activeInHierarchy;
			if(active && !awoken)
			{
				awoken = true;
				Send("Awake");
			}
			bool on = active && isEnabled && !destroyed;
			if(on != live)
			{
				live = on;
				Send(on ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}
	}

	public class ScriptableObject : Object
	{
	}

	public enum SendMessageOptions
	{
		DontRequireReceiver,
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		int frame;
		float resumeTime;

		/// <summary>
		/// Runs to the next yield: null waits for the next frame, WaitForSeconds for Time.time.
		/// </summary>
		internal void Step()
		{
			frame = Engine.frameCount;
			if(!routine.MoveNext())
				Engine.coroutines.Remove(this);
			else
				resumeTime = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
		}

		internal void Resume()
		{
			if(!owner || !owner.gameObject.activeInHierarchy)
				Engine.coroutines.Remove(this);
			else if(frame < Engine.frameCount && Time.time >= resumeTime)
				Step();
		}
	}

	/// <summary>
	/// The host's side of the engine: steps frames and unloads the scene.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Behaviour> behaviours = new List<Behaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frameCount;

		/// <summary>
		/// One frame with the input that the host set: Start, Update, coroutines, LateUpdate.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			++frameCount;
			Time.time += deltaTime;
			Time.unscaledTime += deltaTime;
			Input.BeginFrame();
			behaviours.RemoveAll(b => b.destroyed);
			foreach(Behaviour b in behaviours.ToArray())
			{
				if(b.live && !b.started)
				{
					b.started = true;
					b.Send("Start");
				}
			}
			Call("Update");
			foreach(Coroutine c in coroutines.ToArray())
				c.Resume();
			Call("LateUpdate");
			Input.EndFrame();
		}

		static void Call(string message)
		{
			foreach(Behaviour b in behaviours.ToArray())
			{
				if(b.live && b.started)
					b.Send(message);
			}
		}

		/// <summary>
		/// Destroys every object and clears the input, as between tests.
		/// </summary>
		public static void Unload()
		{
			foreach(GameObject go in objects.Where(g => g.transform.parent == null).ToArray())
				Object.Destroy(go);
			behaviours.Clear();
			coroutines.Clear();
			Input.Clear();
		}
	}

	public static class Resources
	{
		/// <summary>
		/// A prefab is Resources/path.prefab next to the binaries, one component type a line. It
		/// stays out of the scene until it is instantiated.
		/// </summary>
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
			if(!File.Exists(file))
				return null;
			GameObject prefab = new GameObject(Path.GetFileName(path), false);
			foreach(string line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0))
			{
				prefab.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(line.Trim())).First(t => t != null));
			}
			return prefab;
		}
	}
}
