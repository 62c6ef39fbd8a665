/*
 * Forwards the current campaign level to whichever listener most recently ran Awake, which is held
 * in a static field. The public overload turns the level index into its total index and calls the
 * protected virtual int overload on that instance, which subclasses can override.
 */
using UnityEngine;

public class CampaignMapLevelListener : MonoBehaviour
{
	private static CampaignMapLevelListener instance;

	#region Class implementation

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		// The check stops a later-destroyed listener from clearing the static reference while
		// another listener is still registered.
		if (instance == this)
		{
			instance = null;
		}
	}

	#endregion

	#region Public

	public void SetCurrentLevelIndex(CampaignLevelIndex campaignLevelIndex)
	{
		Debug.Log("Current level index for listener:" + campaignLevelIndex.GetTotalIndex());
		// If no listener is alive, nothing is forwarded apart from the log line above.
		if (instance != null)
		{
			instance.SetCurrentLevelIndex(campaignLevelIndex.GetTotalIndex());
		}
	}

	#endregion

	protected virtual void SetCurrentLevelIndex(int level)
	{
		Debug.Log("Current level index for listener:" + level);
	}
}
