/*
 * Shows this button only while SpecialSaleManager has an active offer, and runs its countdown to
 * the offer's end. Raising the static onChangedState delegate re-syncs every live instance. Each
 * instance subscribes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class SpecialSalesButton : MonoBehaviour {

    public delegate void OnChangeSpecialSalesButtonState();

    public static OnChangeSpecialSalesButtonState onChangedState;

    [Required]
    public CountDown remainingTimer;

    void Awake()
    {
        Sync();

        onChangedState += Sync;
    }

    void OnDestroy()
    {
        onChangedState -= Sync;
    }

   
    public void ShowOfferPopup()
    {
        SpecialSaleManager.ShowOfferPopup();
        Sync();
    }

    private void Sync()
    {
        // The timer is restarted before the object is activated or hidden.
        bool isActive = IsOfferActive();
        
        if(isActive)
        {
            ReSyncTimer();
        }
        NGUITools.SetActiveSelf(gameObject, isActive);
        
    }

    private bool IsOfferActive()
    {
        return SpecialSaleManager.ActiveOffer() != null;
    }

    private void ReSyncTimer()
    {
        float duration = SpecialSaleManager.SyncSpecialOfferDuration();
        if (remainingTimer != null)
        {
            // A positive duration restarts the countdown; its sync action re-reads the duration,
            // and on expiry Sync runs again and hides the button once no offer is active. A
            // non-positive duration while an offer is still active calls Sync directly.
            if(duration > 0)
            {
                remainingTimer.SetTimer(duration, 0, false, null);
                remainingTimer.SetSyncAction(() =>
                {
                    ReSyncTimer();
                });
                remainingTimer.action = ()=>
                {
                    Sync();
                };
            }
            else if(IsOfferActive())
            {
                Sync();
            }
        }
    }
}
