// Stand-in for the Google Universal Analytics plugin's Analytics holder: keeps the tracker instance.
public class Analytics
{
	public static GoogleUniversalAnalytics gua;
}
