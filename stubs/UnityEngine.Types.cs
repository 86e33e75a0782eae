// Stand-in for the rest of the Unity engine the scripts use: math and colour types, Time,
// Application, PlayerPrefs, Debug, Random, the camera, renderers, sound, the animator and resources.
// Nothing is drawn or played; what the game asks of the device is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Stubs;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z = 0)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Bounds
	{
		public Vector3 extents;
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}

		public static implicit operator Color32(Color c)
		{
			return new Color32(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a));
		}

		private static byte Byte(float f)
		{
			return (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255);
		}
	}

	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public override string ToString()
		{
			return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a);
		}
	}

	public enum Space { World, Self }

	public enum RuntimePlatform { Android, IPhonePlayer }

	public enum SystemLanguage { English, French, German, Italian, Spanish, Portuguese, Russian, Hebrew, Chinese, Japanese, Korean, Unknown }

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		// Real time advances by the frame step, whatever the time scale.
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Screen
	{
		// A portrait phone screen, 9:16.
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public static class Application
	{
		public static int targetFrameRate;

		// The game's target.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static SystemLanguage systemLanguage
		{
			get {
				SystemLanguage language;
				// Only the languages in this short enum can be found, and any other reads as
				// Unknown; Unity's SystemLanguage lists many more.
				return Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out language) ? language : SystemLanguage.Unknown;
			}
		}

		public static string persistentDataPath
		{
			get {
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) {
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GameData");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		// Takes effect at the end of the frame.
		public static void LoadLevel(string name)
		{
			Engine.LoadLevel(name);
		}

		public static void OpenURL(string url)
		{
			// The URL is only printed; Unity opens it on the device.
			Engine.Print("OpenURL", url);
		}
	}

	// Kept in a file under persistentDataPath, written by Save and on quit.
	public static class PlayerPrefs
	{
		private static string loadedFrom;
		private static Dictionary<string, string> values;

		private static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, string> Values
		{
			get {
				if (loadedFrom != File) {
					loadedFrom = File;
					values = System.IO.File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(loadedFrom)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		private static string Get(string key, string kind)
		{
			string value;
			return Values.TryGetValue(key, out value) && value.StartsWith(kind) ? value.Substring(kind.Length) : null;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string value = Get(key, "i:");
			return value == null ? defaultValue : int.Parse(value);
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = "i:" + value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, "s:") ?? defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = "s:" + value;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void Save()
		{
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Print("Log", Convert.ToString(message, CultureInfo.InvariantCulture));
		}

		public static void LogError(object message)
		{
			Engine.Print("LogError", Convert.ToString(message, CultureInfo.InvariantCulture));
		}
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		// The top is excluded.
		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			// max is never returned here, while Unity's float Range can return it.
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			// The id is derived only from the machine name, so two machines with the same name
			// share it; Unity takes it from the device.
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
		}

		public static string deviceModel { get { return Environment.MachineName; } }

		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}

	public static class WWW
	{
		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}

	// An orthographic camera.
	public class Camera : Component
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get {
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			// Camera rotation is ignored here, which Unity would apply.
			float aspect = (float)Screen.width / Screen.height;
			Vector3 camera = transform.position;
			return new Vector3(camera.x + (position.x / Screen.width * 2 - 1) * orthographicSize * aspect,
				camera.y + (position.y / Screen.height * 2 - 1) * orthographicSize,
				camera.z + position.z);
		}
	}

	// The sprite's size in world units; its bounds are that size times the scale.
	public class Renderer : Component
	{
		public Vector3 size;

		public Bounds bounds
		{
			get {
				Vector3 scale = transform.localScale;
				// The bounds carry only extents, with no center, and use the local scale alone;
				// Unity's bounds use the world scale and rotation.
				return new Bounds { extents = new Vector3(size.x * scale.x / 2, size.y * scale.y / 2, size.z * scale.z / 2) };
			}
		}
	}

	public class Collider2D : Component
	{
	}

	public class AudioSource : Component
	{
		/// <summary>
		/// Nothing is played; the body is empty.
		/// </summary>
		public void Play()
		{
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	// SetTrigger prints the trigger, then runs the animation event the host maps to it (a method
	// of the object's scripts), as the animation would when it reaches the event.
	public class Animator : Component
	{
		public readonly Dictionary<string, string> events = new Dictionary<string, string>();

		public void SetTrigger(string name)
		{
			Engine.Print("Animator", gameObject.name + " " + name);
			string method;
			if (events.TryGetValue(name, out method)) {
				Engine.SendMessage(gameObject, method, null);
			}
		}
	}

	public class Sprite : Object
	{
	}

	public class Texture2D : Object
	{
	}

	// Loads from the game's shipped Resources folder.
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object, new()
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			// Only the presence of a file with that name is checked, of any extension and whatever
			// T is; the returned object holds just the name, not the asset's contents.
			if (!Directory.Exists(folder) || Directory.GetFiles(folder, Path.GetFileName(path) + ".*").Length == 0) {
				return null;
			}
			return new T { name = Path.GetFileName(path) };
		}
	}
}
