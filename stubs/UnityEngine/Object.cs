// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): no rendering, physics or audio. Messages are delivered by name, as
// Unity does, through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>Like Unity, a destroyed object compares equal to null.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return base.Equals(other); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives only the name, unlike Unity, which also appends the object's type in parentheses.
		/// </summary>
		public override string ToString() { return name; }

		public static Object Instantiate(Object original)
		{
			if (original is ScriptableObject)
			{
				Object copy = ScriptableObject.CreateInstance(original.GetType());
				JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(original), copy);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Component component = original as Component;
			GameObject clone = GameObject.Clone(component != null ? component.gameObject : (GameObject)original);
			return component != null ? clone.components[component.gameObject.components.IndexOf(component)] : clone;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		/// <summary>
		/// Destruction takes effect at once in this stub, unlike Unity, which defers Destroy until
		/// after the current frame's Update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
			{
				go.DestroyHierarchy();
			}
			else if (obj is Component component && !component.destroyed)
			{
				component.gameObject.components.Remove(component);
				component.Destroyed();
			}
			else if (obj != null)
			{
				obj.destroyed = true;
			}
		}

		/// <summary>
		/// This stub walks up from a child and keeps its root, unlike Unity, which applies
		/// DontDestroyOnLoad only to root objects and warns for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			while (go.transform.parent != null)
			{
				go = go.transform.parent.gameObject;
			}
			go.kept = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			return Host.Live().Where(go => go.activeInHierarchy).SelectMany(go => go.components).FirstOrDefault(type.IsInstanceOfType);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		internal readonly bool inScene;
		bool active = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			components.Add(new Transform { gameObject = this });
			if (inScene)
			{
				Host.objects.Add(this);
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && inScene && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy)
			{
				foreach (Component c in Hierarchy(false).SelectMany(go => go.components).ToList())
				{
					if (value) c.Activated(); else c.Deactivated();
				}
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			if (activeInHierarchy)
			{
				component.Activated();
			}
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>()
		{
			return Hierarchy(true).Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
		}

		public static GameObject Find(string name)
		{
			return Host.Live().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		/// <summary>
		/// When no component has a matching method, this stub does nothing, unlike Unity, whose
		/// default SendMessage option logs an error when there is no receiver.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToList())
			{
				Host.Send(c, methodName, value == null ? new object[0] : new[] { value });
			}
		}

		/// <summary>This object and its descendants, depth first; optionally only the active ones below.</summary>
		internal IEnumerable<GameObject> Hierarchy(bool all)
		{
			yield return this;
			foreach (Transform child in transform.children.ToList())
			{
				if (all || child.gameObject.activeSelf)
				{
					foreach (GameObject go in child.gameObject.Hierarchy(all)) yield return go;
				}
			}
		}

		internal void DestroyHierarchy()
		{
			if (destroyed) return;
			foreach (GameObject go in Hierarchy(true).Reverse().ToList())
			{
				foreach (Component c in go.components.ToList()) c.Destroyed();
				go.destroyed = true;
				Host.objects.Remove(go);
			}
			if (transform.parent != null) transform.parent.children.Remove(transform);
		}

		/// <summary>Copies a hierarchy as Instantiate does: fields that point inside it point at the copies.</summary>
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<object, object>();
			GameObject root = Copy(original, null, map);
			root.name = original.name + "(Clone)";
			foreach (Component c in map.Values.OfType<Component>())
			{
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value = f.GetValue(c);
						if (value != null && map.TryGetValue(value, out object copy)) f.SetValue(c, copy);
					}
				}
			}
			if (root.activeInHierarchy)
			{
				foreach (Component c in root.Hierarchy(false).SelectMany(go => go.components).ToList()) c.Activated();
			}
			return root;
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(original.name) { active = original.active };
			map[original] = go;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localScale = original.transform.localScale;
			go.transform.rotation = original.transform.rotation;
			go.transform.parent = parent;
			map[original.transform] = go.transform;
			foreach (Component c in original.components.Skip(1))
			{
				Component copy = c.Copy(go);
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in original.transform.children)
			{
				Copy(child.gameObject, go.transform, map);
			}
			return go;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

		internal virtual void Activated() { }
		internal virtual void Deactivated() { }
		internal virtual void Destroyed() { destroyed = true; }

		internal Component Copy(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			copy.Reset();
			return copy;
		}

		internal virtual void Reset() { }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (gameObject.activeInHierarchy) Enabled(value);
			}
		}

		internal virtual void Enabled(bool value) { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal override void Activated()
		{
			if (!awoken)
			{
				awoken = true;
				Host.Send(this, "Awake");
			}
			if (enabled && !destroyed) Host.Send(this, "OnEnable");
		}

		internal override void Deactivated()
		{
			if (enabled) Host.Send(this, "OnDisable");
		}

		internal override void Enabled(bool value)
		{
			Host.Send(this, value ? "OnEnable" : "OnDisable");
		}

		internal override void Destroyed()
		{
			if (destroyed) return;
			if (awoken)
			{
				if (enabled && gameObject.activeInHierarchy) Host.Send(this, "OnDisable");
				Host.Send(this, "OnDestroy");
			}
			destroyed = true;
		}

		internal override void Reset()
		{
			awoken = started = false;
		}

		public void Invoke(string methodName, float time)
		{
			Host.invokes.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>(this, new KeyValuePair<string, float>(methodName, Time.time + time)));
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			coroutine.Advance();
			if (!coroutine.done) Host.coroutines.Add(coroutine);
			return coroutine;
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}
	}
}
