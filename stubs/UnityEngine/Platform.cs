// Stand-in for Unity's platform services: application paths, PlayerPrefs (kept in a file in
// persistentDataPath), screen, time, logging, maths, the WWW download, scenes and the Android bridge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public enum SystemLanguage { English, Spanish, French, German, Italian, Portuguese, Unknown }

	public static class Application
	{
		/// <summary>The UNITY_PERSISTENT_DATA_PATH environment variable points it elsewhere.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Match3Game");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// This stub always gives 1.4.2, unlike Unity, which reports the version set in the player
		/// settings.
		/// </summary>
		public static string version { get { return "1.4.2"; } }
		/// <summary>
		/// This stub always gives English, unlike Unity, which reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static Dictionary<string, string> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (loadedFrom != file)
				{
					loadedFrom = file;
					values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		static void Save()
		{
			File.WriteAllText(loadedFrom ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values));
		}

		/// <summary>
		/// Every change is written to the file at once, unlike Unity, which writes prefs on
		/// PlayerPrefs.Save or on quitting.
		/// </summary>
		static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}
	}

	/// <summary>A phone held upright; the host may turn it by swapping width and height.</summary>
	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static float dpi { get; set; } = 440;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Mathf
	{
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
	}

	/// <summary>Unity 5's download object: a real HTTP GET that goes through http_proxy when it is set.</summary>
	public sealed class WWW
	{
		readonly Task<HttpResponseMessage> request;
		string body, failure;

		public WWW(string url)
		{
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			var handler = new HttpClientHandler { UseProxy = proxy != null, Proxy = proxy != null ? new WebProxy(proxy) : null };
			request = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) }.GetAsync(url);
		}

		/// <summary>Waits for the answer, as a frame that waits on the network would.</summary>
		public bool isDone
		{
			// Blocks until the response arrives and always answers true, unlike Unity, where
			// isDone stays false while the download runs.
			get
			{
				if (body == null && failure == null)
				{
					try
					{
						HttpResponseMessage response = request.Result;
						if (response.IsSuccessStatusCode) body = response.Content.ReadAsStringAsync().Result;
						else failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
					catch (AggregateException e)
					{
						failure = e.InnerException.Message;
					}
				}
				return true;
			}
		}

		public string text { get { return isDone ? body ?? string.Empty : null; } }
		public string error { get { return isDone ? failure : null; } }
	}

	public class Animator : Behaviour
	{
		public string LastTrigger;

		public void SetTrigger(string name) { LastTrigger = name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer { }

	public class Collider2D : Behaviour { }

	/// <summary>No JVM here: calls are logged and answer stand-in objects.</summary>
	public class AndroidJavaObject
	{
		readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return Answer<FieldType>("GetStatic " + fieldName);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return Answer<ReturnType>("Call " + methodName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Answer<object>("CallStatic " + methodName);
		}

		T Answer<T>(string call)
		{
			Debug.Log("[AndroidJava] " + className + " " + call);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + call) : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; internal set; }
	}

	/// <summary>Scenes are not written: loading one records its index and clears the objects it doesn't keep.</summary>
	public static class SceneManager
	{
		internal static int buildIndex;

		public static Scene GetActiveScene()
		{
			return new Scene { buildIndex = buildIndex };
		}

		/// <summary>
		/// The old objects are destroyed at once in this stub, unlike Unity, where LoadScene
		/// completes in the next frame.
		/// </summary>
		public static void LoadScene(int sceneBuildIndex)
		{
			buildIndex = sceneBuildIndex;
			Debug.Log("[SceneManager] scene " + sceneBuildIndex + " loaded");
			foreach (GameObject go in Host.Live())
			{
				if (go.transform.parent == null && !go.kept) go.DestroyHierarchy();
			}
		}
	}
}
