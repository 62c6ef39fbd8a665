/*
 * Lets only the first instance to awake in a run stay active; later ones are deactivated.
 */
using UnityEngine;

public class ZenmerexLoaderFake : MonoBehaviour {

	public static bool shown = false;
	
	private void Awake()
	{
		if(shown)
		{
			NGUITools.SetActive(gameObject, false);
		}
		else
		{
			shown = true;
		}
	}
	
}
