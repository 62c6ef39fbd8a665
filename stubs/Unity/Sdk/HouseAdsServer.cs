// Stand-in for the house-ads server (http://houseads.example, reached through WWW): it has no banner to offer, so a load answers "zero" and the click, install and impression pings get an empty reply.
using System;
using System.Text;

internal static class HouseAdsServer
{
	public const string Host = "houseads.example";

	public static byte[] Answer(Uri uri)
	{
		return Encoding.UTF8.GetBytes(uri.Query.StartsWith("?load=") ? "<banner><packed>zero</packed></banner>" : string.Empty);
	}
}
