using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Billing;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, no saved data, and stand-ins that remember nothing.
/// </summary>
public abstract class GameTest : IDisposable
{
	static readonly IBillingBackend unpaid = BillingService.Backend;

	[ModuleInitializer]
	internal static void UseTemporaryData()
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
	}

	protected GameTest()
	{
		Host.Reset();
		foreach (Type type in new[] { typeof(MLPStoreManager), typeof(Host), typeof(GameTest) }.SelectMany(t => t.Assembly.GetTypes()))
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && !field.IsLiteral && !type.ContainsGenericParameters)
				{
					field.SetValue(null, null);
				}
			}
		}
		typeof(GoogleMobileAds.Api.RewardBasedVideoAd).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		PlayerPrefs.DeleteAll();
		FileManager.RemoveData();
		BillingService.Backend = unpaid;
		Kochava.Sent.Clear();
		Facebook.Unity.FB.Sent.Clear();
		Facebook.Unity.FB.Friends.Clear();
		LocalyticsUnity.Localytics.Sent.Clear();
		GoogleMobileAds.Api.InterstitialAd.Created.Clear();
		MLPGameBoostersManager.BoardBoosters.Clear();
		Social.Progress.Clear();
		Social.Scores.Clear();
		Social.Shown.Clear();
		Social.SignInAllowed = true;
		Screen.width = 1080;
		Screen.height = 1920;
		MLPUILegalAdvicePopUp.ShowAgeGate = false;
		Environment.SetEnvironmentVariable("http_proxy", null);
	}

	public void Dispose()
	{
		Host.Reset();
	}

	/// <summary>Starts the config server stand-in on a free port, serving the given folder (its own by default), and points http_proxy at it.</summary>
	protected static void ServeConfig(string folder = null)
	{
		int port = FreePort();
		new Thread(() => Program.Main(folder == null ? new[] { port.ToString() } : new[] { port.ToString(), folder })) { IsBackground = true }.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
		SpinWait.SpinUntil(() => { try { using (new TcpClient("127.0.0.1", port)) return true; } catch (SocketException) { return false; } }, 10000);
	}

	/// <summary>Points http_proxy at a port where nothing answers, as when the config server is down.</summary>
	protected static void NoConfigServer()
	{
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + FreePort());
	}

	static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	/// <summary>The splash scene as Unity builds it: the splash manager with its two splash children.</summary>
	protected static MLPSplashManager SplashScene()
	{
		GameObject scene = new GameObject("SplashManager");
		scene.SetActive(false);
		MLPSplashManager splash = scene.AddComponent<MLPSplashManager>();
		splash.splashPortrait = Child(scene, "SplashPortrait");
		splash.splashLandscape = Child(scene, "SplashLandscape");
		splash.KochabaPrefab = Host.Prefab("KochavaTracker");
		scene.SetActive(true);
		return splash;
	}

	protected static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}
}
