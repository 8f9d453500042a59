/// <summary>
/// The adventure map's state: the chapter (adventure Id) it shows.
/// </summary>
public class MLPMapUIManager : Singleton<MLPMapUIManager>
{
	#region Fields
	public int CurrentChapter = 1;
	#endregion
}
