// Stand-in for the Facebook SDK for Unity: the delegate, result and HTTP method types its calls answer with.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	/// <summary>
	/// What a Facebook call answers.
	/// </summary>
	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult { }

	public interface IGraphResult : IResult { }

	public enum HttpMethod
	{
		GET
	}

	/// <summary>
	/// The one result type the stand-in answers with.
	/// </summary>
	internal class FBResult : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
	}
}
