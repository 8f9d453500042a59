// Stand-in for the SmartLocalization plugin: the language manager singleton, which the splash only wakes.
namespace SmartLocalization
{
	/// <summary>
	/// The language manager; made on first use.
	/// </summary>
	public class LanguageManager
	{
		private static LanguageManager instance;

		public static LanguageManager Instance
		{
			get
			{
				if(instance == null)
				{
					instance = new LanguageManager();
				}
				return instance;
			}
		}
	}
}
