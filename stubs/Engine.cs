// Stand-in for the rest of the Unity engine that the game uses: Application, Resources, Time, Debug,
// Input, Camera, Screen, Physics2D with box colliders, GUI labels, Social, and plain components that
// keep only their state (AudioSource, Rigidbody2D, SpriteRenderer, ParticleSystem, Canvas).
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate;

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PipeGame");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(string name) => Engine.nextScene = name;
		/// <summary>
		/// Only logs the address; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("open URL " + url);
	}

	public static class Resources
	{
		public static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>
		/// Any file that is not .txt or .wav comes back as a Sprite here, and a .wav comes back as
		/// an empty AudioClip; Unity returns the imported asset.
		/// </summary>
		public static Object Load(string path)
		{
			if (assets.TryGetValue(path, out Object asset))
				return asset;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			string name = Path.GetFileName(path);
			if (file == null)
				return null;
			if (file.EndsWith(".txt"))
				return new TextAsset { name = name, text = File.ReadAllText(file) };
			if (file.EndsWith(".wav"))
				return new AudioClip { name = name };
			return new Sprite { name = name };
		}

		public static T Load<T>(string path) where T : Object
		{
			Object o = Load(path);
			return o as T ?? (o as GameObject)?.GetComponent(typeof(T)) as T;
		}
	}

	public static class Time
	{
		public static float deltaTime = 1 / 30f;
		public static float time;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine("log: " + message);
	}

	public static class Social
	{
		public static void ShowLeaderboardUI() => Debug.Log("show the leaderboard");
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Touch[] touches = new Touch[0];
	}

	public static class Screen
	{
		public static int width = 1080, height = 1920;
	}

	public class Camera : Behaviour
	{
		static Camera mMain;
		public float orthographicSize = 5;

		/// <summary>
		/// Builds an asset camera on first use; Unity instead returns the first enabled camera
		/// tagged MainCamera, or null.
		/// </summary>
		public static Camera main => mMain ?? (mMain = Engine.Prefab(new GameObject("Main Camera", typeof(Camera))).GetComponent<Camera>());

		float UnitsPerPixel => orthographicSize * 2 / Screen.height;

		public Vector3 ScreenToWorldPoint(Vector3 p) =>
			transform.position + new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel, (p.y - Screen.height / 2f) * UnitsPerPixel);

		public Vector3 WorldToScreenPoint(Vector3 p) =>
			new Vector3((p.x - transform.position.x) / UnitsPerPixel + Screen.width / 2f, (p.y - transform.position.y) / UnitsPerPixel + Screen.height / 2f);
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public struct RaycastHit
	{
	}

	public static class Physics2D
	{
		/// <summary>Finds the active box collider whose box, in its object's own space, holds the point.</summary>
		public static RaycastHit2D Raycast(Vector2 point, Vector2 direction)
		{
			// The direction is ignored and only whether the point lies inside a box is tested,
			// unlike Unity, which casts along the ray.
			foreach (GameObject go in Engine.objects.ToArray())
				if (go && !go.asset && go.activeInHierarchy && go.GetComponent<BoxCollider2D>() is BoxCollider2D box)
				{
					Vector3 p = go.transform.InverseTransformPoint(point);
					if (Math.Abs(p.x) <= box.size.x / 2 && Math.Abs(p.y) <= box.size.y / 2)
						return new RaycastHit2D { collider = box };
				}
			return new RaycastHit2D();
		}
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public Vector2 force;
		public float torque;
		public void AddForce(Vector2 f) => force = new Vector2(force.x + f.x, force.y + f.y);
		public void AddTorque(float t) => torque += t;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true, loop, isPlaying;
		public float pitch = 1;
		/// <summary>
		/// Only sets the flag; no sound plays, unlike Unity.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Sprite : Object
	{
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public string sortingLayerName = "Default";
	}

	public class ParticleSystem : Component
	{
	}

	public class Canvas : Behaviour
	{
	}

	public enum TextAnchor { UpperLeft }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) => Engine.labels.Add(text);
	}
}
