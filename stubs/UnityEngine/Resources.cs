// Stand-in for Unity's assets: Resources loads from the Resources folder beside the game assembly
// (P.json for a ScriptableObject or TextAsset, a blank P.prefab for a prefab), and JsonUtility
// hands on to System.Text.Json with Unity's rules (public fields, enums as numbers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public static class Resources
	{
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		/// <summary>Like Unity, a loaded asset is the same object on every load.</summary>
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.FullName;
			if (!loaded.ContainsKey(key))
			{
				loaded[key] = Read(path, systemTypeInstance);
			}
			return loaded[key];
		}

		static Object Read(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(Root, path);
			string name = Path.GetFileName(path);
			if (File.Exists(file + ".prefab") && systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
			{
				return new GameObject(name, false);
			}
			if (!File.Exists(file + ".json"))
			{
				return null;
			}
			string json = File.ReadAllText(file + ".json");
			if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
			{
				ScriptableObject asset = ScriptableObject.CreateInstance(systemTypeInstance);
				JsonUtility.FromJsonOverwrite(json, asset);
				asset.name = name;
				return asset;
			}
			return systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset { name = name, text = json } : null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static ResourceRequest LoadAsync(string path)
		{
			return new ResourceRequest { asset = Load(path, typeof(Object)) };
		}
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = JsonNumberHandling.AllowReadingFromString,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
		};

		/// <summary>Unity serializes fields, not properties, and references engine objects rather than holding them.</summary>
		static void FieldsOnly(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object) return;
			foreach (JsonPropertyInfo p in info.Properties.ToList())
			{
				FieldInfo field = p.AttributeProvider as FieldInfo;
				if (field == null || typeof(Object).IsAssignableFrom(field.FieldType)) info.Properties.Remove(p);
			}
		}

		public static string ToJson(object obj)
		{
			return obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), options);
		}

		public static T FromJson<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, options);
		}

		/// <summary>Sets the fields the JSON names and leaves the others as they are.</summary>
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			Type type = objectToOverwrite.GetType();
			object read = JsonSerializer.Deserialize(json, type, options);
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				foreach (JsonPropertyInfo p in options.GetTypeInfo(type).Properties)
				{
					if (doc.RootElement.TryGetProperty(p.Name, out _))
					{
						FieldInfo field = (FieldInfo)p.AttributeProvider;
						field.SetValue(objectToOverwrite, field.GetValue(read));
					}
				}
			}
		}
	}
}
