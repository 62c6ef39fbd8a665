/*
 * Shop entry on the world map. On Awake it enables or disables itself by comparing the highest
 * unlocked level with levelIndex. Visibility callbacks toggle its children, and a click opens the
 * BuyScreenNew popup unless a popup is already showing.
 */
using UnityEngine;

public class ShopButtonWorldMap : MonoBehaviour
{

    public int levelIndex;
		
		void Awake () {

			CampaignLevelIndex maxUnlocked = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
			Debug.Log(maxUnlocked);
			// With no unlocked level found, the button state is left unchanged.
			if(maxUnlocked != null) {
				// Reaching the index exactly counts as unlocked; for example, a maximum of 10 with
				// levelIndex 10 enables the button.
				if(maxUnlocked.GetTotalIndex() < levelIndex) {
					DisableButton();
				} else {
					EnableButton();
				}
			}
		
		}

    void OnBecameVisible()
    {
        // Only children are toggled; the object itself stays active so that its own visibility
        // callbacks keep arriving.
        NGUITools.SetActiveChildren(this.gameObject, true);
    }
    void OnBecameInvisible()
    {
        NGUITools.SetActiveChildren(this.gameObject, false);
    }

    void OnMouseDown()
    {
        if (IngamePopup.PopupsShown())
        {
            return;
        }
        Debug.Log("Showing shop?");
        GuiBase.ShowPopup(PopupKind.BuyScreenNew);
    }

    void EnableButton()
    {
        UIUtils.SetEnabled(transform, true);
        //We can't activate or deactivate the Game Object because we're testing visibility
        Collider collider = transform.GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = true;
            collider.isTrigger = true;
        }
    }

    void DisableButton()
    {
        UIUtils.SetEnabled(transform, false);
        //We can't activate or deactivate the Game Object because we're testing visibility
        Collider collider = transform.GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = false;
            collider.isTrigger = false;
        }
    }
    
}
