using UnityEngine;

// The in-level options button; its second level holds the extra buttons shown while it is open.
public class ConfigPanel : MonoBehaviour
{
	public static ConfigPanel instance;
	public GameObject secondLevel;
	internal bool optionPanelShown;

	void Awake()
	{
		instance = this;
	}

	void OnClick()
	{
		HideSecondLevel(optionPanelShown);
	}

	public bool IsOneLevel()
	{
		return secondLevel == null;
	}

	public void HideSecondLevel(bool hide)
	{
		optionPanelShown = !hide;
		if (secondLevel != null)
		{
			NGUITools.SetActive(secondLevel, optionPanelShown);
		}
	}

	public static void Sync()
	{
		if (instance != null)
		{
			instance.HideSecondLevel(!instance.optionPanelShown);
		}
	}
}
