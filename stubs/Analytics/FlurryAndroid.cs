// Stand-in for the Flurry SDK's Android side: the log switch, kept as state.
namespace Analytics
{
	/// <summary>
	/// Flurry on Android.
	/// </summary>
	public static class FlurryAndroid
	{
		public static bool LogEnabled;

		public static void SetLogEnabled(bool enabled)
		{
			LogEnabled = enabled;
		}
	}
}
