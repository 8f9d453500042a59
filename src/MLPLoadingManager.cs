using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Switches scenes through the resource loader scene, and tells each scene that finishes loading.
/// </summary>
public class MLPLoadingManager : Singleton<MLPLoadingManager>
{
	#region Events
	/// <summary>
	/// Raised when a scene has loaded: (current scene, previous scene), as build indexes.
	/// </summary>
	public static event Action<int, int> OnLoadingScreenFinished;
	#endregion

	#region Public Methods
	/// <summary>
	/// Loads the resource loader scene, then the scene asked for. Scenes load at once here, so
	/// loadAsync changes nothing.
	/// </summary>
	public void SwitchScene(int scene, bool loadAsync)
	{
		int previousScene = SceneManager.GetActiveScene().buildIndex;
		int loaderScene = (int)Scenes.SCENE_RESOURCE_LOADER;

		SceneManager.LoadScene(loaderScene);
		RaiseOnLoadingScreenFinished(loaderScene, previousScene);

		SceneManager.LoadScene(scene);
		RaiseOnLoadingScreenFinished(scene, loaderScene);
	}

	public MLPSceneEnum GetCurrentScene()
	{
		return (MLPSceneEnum)SceneManager.GetActiveScene().buildIndex;
	}
	#endregion

	#region Protected Methods
	protected void RaiseOnLoadingScreenFinished(int currentScene, int previousScene)
	{
		if (OnLoadingScreenFinished != null)
		{
			OnLoadingScreenFinished(currentScene, previousScene);
		}
	}
	#endregion
}
