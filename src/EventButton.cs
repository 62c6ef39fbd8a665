/*
 * Shows this button only when the active payment service is a KakaoPaymentServiceUnity: Awake
 * hides it otherwise, and a click forwards to OnEventButtonPressed.
 */
using UnityEngine;

public class EventButton : SimpleButton
{
    void Awake()
    {
        KakaoPaymentServiceUnity proxy = The.paymentService as KakaoPaymentServiceUnity;
        if (proxy == null)
        {
            NGUITools.SetActive(gameObject, false);
        }
    }

	void OnClick ()
	{
        KakaoPaymentServiceUnity proxy = The.paymentService as KakaoPaymentServiceUnity;
        if (proxy != null)
        {
            proxy.OnEventButtonPressed();
        }
	}
}
