/// <summary>
/// Joins resource paths with the forward slash that Resources.Load expects.
/// </summary>
public static class PathUtils
{
	public static string Combine(string a, string b)
	{
		return a.TrimEnd('/') + "/" + b.TrimStart('/');
	}
}
