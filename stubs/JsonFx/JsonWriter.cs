// Stand-in for the JsonFx library: JsonWriter.Serialize, handed to System.Text.Json.
using System.Text.Json;

namespace JsonFx.Json
{
	/// <summary>
	/// Writes objects as JSON text.
	/// </summary>
	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonSerializer.Serialize(value);
		}
	}
}
