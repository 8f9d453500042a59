// The start: the host part of the splash scene. It builds the scene as Unity would from it, steps
// frames until the game switches scene or waits on a popup, and prints what happened.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	static int Main(string[] args)
	{
		// Only the exact pair "--age N" sets the age, so "--age 12" gives 12; any other arguments
		// leave -1, meaning no answer.
		int age = args.Length == 2 && args[0] == "--age" ? int.Parse(args[1]) : -1;

		GameObject scene = new GameObject("SplashManager");
		// The object stays inactive while the fields are set, so the component's Awake, which
		// Unity defers until activation, sees them filled.
		scene.SetActive(false);
		MLPSplashManager splash = scene.AddComponent<MLPSplashManager>();
		splash.splashPortrait = Child(scene, "SplashPortrait");
		splash.splashLandscape = Child(scene, "SplashLandscape");
		splash.KochabaPrefab = Host.Prefab("KochavaTracker");
		scene.SetActive(true);
		Report("splash shown: " + (splash.splashPortrait.activeSelf ? "portrait" : "landscape"));

		// Steps frames until the game leaves build index 0 or a legal-advice popup exists, with
		// 3000 passed as the limit.
		Host.RunUntil(() => SceneManager.GetActiveScene().buildIndex != 0 || LegalAdvice() != null, 3000);
		MLPUILegalAdvicePopUp popUp = LegalAdvice();
		if (popUp != null)
		{
			Report("legal-advice popup open: " + popUp.PopUpType);
			if (age < 0)
			{
				Report("the splash waits for the player's answer (run with --age N to give one)");
				return Finish();
			}
			Report("the player agrees and gives the age " + age);
			// SendMessage calls the popup's Agree method with the age, then frames run again until
			// the scene changes.
			popUp.SendMessage("Agree", age);
			Host.RunUntil(() => SceneManager.GetActiveScene().buildIndex != 0, 3000);
		}
		Report("config loaded: " + (Singleton<MLPConfigManager>.Instance.AppConfig != null));
		Report("legal advice agreed: " + Singleton<MLPPlayerManager>.Instance.PlayerData.LegalAdviceAgreed + ", age gate shown: " + Singleton<MLPAgeGateManager>.Instance.IsShowed);
		Report("Kochava events: " + string.Join(", ", Kochava.Sent));
		Report("reward video requests: " + GoogleMobileAds.Api.RewardBasedVideoAd.Instance.Requests.Count);
		Report("current level: " + MLPLevelManager.Instance.CurrentLevel);
		Report("scene loaded: " + SceneManager.GetActiveScene().buildIndex + " (1 adventure map, 2 level select)");
		return Finish();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static MLPUILegalAdvicePopUp LegalAdvice()
	{
		// Answers null when no active popup exists, which the wait above relies on.
		return (MLPUILegalAdvicePopUp)UnityEngine.Object.FindObjectOfType(typeof(MLPUILegalAdvicePopUp));
	}

	static int Finish()
	{
		Report("data kept in " + Application.persistentDataPath + "; errors: " + Host.Exceptions.Count);
		// Any recorded exception makes the exit code 1.
		return Host.Exceptions.Count == 0 ? 0 : 1;
	}

	static void Report(string line)
	{
		Console.WriteLine("[example] " + line);
	}
}
