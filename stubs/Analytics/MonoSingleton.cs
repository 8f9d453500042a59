// Stand-in for the Flurry plugin's MonoSingleton base: one live component of T, made on first use.
using UnityEngine;

namespace Analytics
{
	/// <summary>
	/// Instance finds the live T or makes a GameObject with one, kept across scenes.
	/// </summary>
	public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if(instance == null)
				{
					instance = (T)Object.FindObjectOfType(typeof(T));
					if(instance == null)
					{
						GameObject go = new GameObject(typeof(T).Name);
						Object.DontDestroyOnLoad(go);
						instance = go.AddComponent<T>();
					}
				}
				return instance;
			}
		}
	}
}
