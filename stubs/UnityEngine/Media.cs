// Stand-in for the Unity engine: camera, rendering, sound, animation, gizmos and the console.
// Standard output stands in for the screen and the speakers.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Component
	{
		/// <summary>
		/// The screen is a fixed 800 by 600, whereas Unity follows the window's size.
		/// </summary>
		public const float screenWidth = 800, screenHeight = 600;
		public float orthographicSize = 5;

		// The level's first camera.
		public static Camera main {
			// Unlike Unity, no MainCamera tag is checked.
			get { return Engine.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		// Orthographic, turned by its z rotation, looking along +z; pixel (0, 0) is the bottom left.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float x = (position.x / screenWidth * 2 - 1) * orthographicSize * screenWidth / screenHeight;
			float y = (position.y / screenHeight * 2 - 1) * orthographicSize;
			float turn = transform.rotation.eulerAngles.z * Mathf.PI / 180;
			Vector3 offset = new Vector3(x * Mathf.Cos(turn) - y * Mathf.Sin(turn), x * Mathf.Sin(turn) + y * Mathf.Cos(turn), 0);
			return new Ray(transform.position + offset, new Vector3(0, 0, 1));
		}
	}

	// Art and sound are blank placeholders that carry a name.
	public class Texture : Object
	{
		public Texture(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class Material : Object
	{
		private Texture texture;

		public Texture mainTexture {
			get { return texture; }
			set { texture = value; Console.WriteLine(name + ": texture " + value?.name); }
		}
	}

	public class Renderer : Component
	{
		private Material shown;

		public Material material {
			get { return shown ??= new Material { name = gameObject.name }; }
		}
	}

	public class AudioSource : Component
	{
		public AudioClip clip;

		public void Play() { Console.WriteLine("play: " + clip.name); }
		public void Stop() { Console.WriteLine("stop: " + clip.name); }
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound: " + clip.name); }
	}

	public class Animation : Component
	{
		public void Play() { Console.WriteLine("animation: " + gameObject.name); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color red { get { return new Color(1, 0, 0); } }

		public override string ToString() { return string.Create(CultureInfo.InvariantCulture, $"RGBA({r}, {g}, {b}, {a})"); }
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawLine(Vector3 from, Vector3 to) { Console.WriteLine("gizmo " + color + ": " + from + " to " + to); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("error: " + message); }
	}
}
