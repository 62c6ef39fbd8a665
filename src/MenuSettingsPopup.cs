/*
 * Opens the menu settings popup. It falls back to the base settings popup, then to the language
 * picker, and passes onClose along in each case.
 */
using UnityEngine;
using LitJson;
public class MenuSettingsPopup : SettingsPopup
{
    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(MenuSettingsPopup));
    }
	
	public static void ShowPopup(System.Action onClose = null)
	{
		if(PopupExists())
		{
			SettingsPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(MenuSettingsPopup)) as MenuSettingsPopup;
            popup.Init();
			
			popup.onClose = onClose;
			popup.StartAnimation();
		}
		else if(SettingsPopup.PopupExists())
		{
			SettingsPopup.ShowPopup(onClose);
		}
		else
		{
			Debug.Log ("Popup not exists! MenuSettingsPopup");
			LanguagePickerPopup.ShowPopup(onClose);
		}

	}

}
