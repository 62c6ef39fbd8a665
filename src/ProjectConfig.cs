/*
 * Inspector-set identifiers and content server address for the game, held on a component.
 */
using UnityEngine;

public class ProjectConfig : MonoBehaviour
{
	public string gameId = "match3";
	public string bundleID = "com.example.match3";
	public string iOSAppID = string.Empty;
	public string contentUrl = "http://127.0.0.1:8085/content/";
}
