// Stand-in for the Flurry SDK's iOS side: the debug log switch, kept as state.
namespace Analytics
{
	/// <summary>
	/// Flurry on iOS.
	/// </summary>
	public static class FlurryIOS
	{
		public static bool DebugLogEnabled;

		public static void SetDebugLogEnabled(bool enabled)
		{
			DebugLogEnabled = enabled;
		}
	}
}
