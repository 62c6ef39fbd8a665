// Stand-in for HTTP.Request (the UniWeb-style HTTP client): only the global WWW-fallback switch the game sets.
namespace HTTP
{
	public class Request
	{
		public static bool wwwGlobalFallback = true;
	}
}
