// Stand-in for the Unity engine: objects, components, behaviours and the frame loop the host drives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// The host's side: it registers a builder for each level name and asks for frames.
	public static class Engine
	{
		public const float frameTime = 0.02f;
		public static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		public static string level;
		public static bool quit;
		internal static string pending;
		internal static int frame;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(MonoBehaviour behaviour, string method, int at)> invokes = new List<(MonoBehaviour, string, int)>();

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
				Frame();
			// The editor's scene view draws the gizmos.
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
				Send("OnDrawGizmos");
		}

		private static void Frame()
		{
			if (pending != null) {
				// Level names match case-insensitively.
				level = levels.Keys.First(name => string.Equals(name, pending, StringComparison.OrdinalIgnoreCase));
				pending = null;
				objects.Clear();
				invokes.Clear();
				Physics.touching.Clear();
				Console.WriteLine("level: " + level);
				levels[level]();
			}
			foreach (MonoBehaviour behaviour in All<MonoBehaviour>().Where(b => !b.started)) {
				behaviour.started = true;
				behaviour.Send("Start");
			}
			// FixedUpdate, the physics step and Update each run once per frame, whereas Unity can
			// run several fixed steps, or none, between Updates.
			Send("FixedUpdate");
			Physics.Step(frameTime);
			Send("Update");
			frame++;
			foreach (var due in invokes.Where(i => i.at <= frame).ToArray()) {
				invokes.Remove(due);
				due.behaviour.Send(due.method);
			}
			Input.Clear();
		}

		// Every component of type T in the level, in the order the objects were made.
		internal static T[] All<T>()
		{
			return objects.SelectMany(o => o.components.OfType<T>()).ToArray();
		}

		private static void Send(string message)
		{
			foreach (MonoBehaviour behaviour in All<MonoBehaviour>())
				behaviour.Send(message);
		}
	}

	public class Object
	{
		public string name;

		/// <summary>
		/// Removal is immediate, whereas Unity destroys objects at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is Component component)
				component.gameObject.components.Remove(component);
			else
				Engine.objects.Remove(obj as GameObject);
		}
	}

	public class GameObject : Object
	{
		public int layer;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			this.transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.name == name);
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			(component as MonoBehaviour)?.Send("Awake");
			return component;
		}

		internal void Send(string message, params object[] args)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
				behaviour.Send(message, args);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add((this, methodName, Engine.frame + (int)Math.Round(time / Engine.frameTime)));
		}

		// Message methods may be private, as the engine finds them by name.
		internal void Send(string message, params object[] args)
		{
			MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	// A child keeps its offset to its parent and moves with it.
	public class Transform : Component
	{
		private Vector3 localPosition;
		private Transform parentTransform;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position {
			// Only the parent's position is added; Unity also applies the parent's rotation and
			// scale.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent {
			get { return parentTransform; }
			set { Vector3 keep = position; parentTransform = value; position = keep; }
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class RequireComponentAttribute : Attribute
	{
		/// <summary>
		/// The type is ignored: unlike Unity, adding a component adds none of the components it
		/// requires.
		/// </summary>
		public RequireComponentAttribute(Type type) { }
	}
}
