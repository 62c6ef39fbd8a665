/*
 * Picks and attaches the payment service component for the configured partner, reusing one already
 * on the object unless told to replace it.
 */
using UnityEngine;

public class PaymentSystemFactory
{
	public static AbstractPaymentService CreatePaymentService(GameObject gameObject, string uid, bool replace = false)
	{
		AbstractPaymentService abstractPaymentService = gameObject.GetComponent<AbstractPaymentService>();
		// With replace set, the old component is left attached and a new one is added beside it.
		if (abstractPaymentService != null && !replace)
		{
			Debug.Log("Already has payment service: " + abstractPaymentService.GetType());
			return abstractPaymentService;
		}
		Debug.Log("Current partner: " + The.partnerSetup.partner);
		switch (The.partnerSetup.partner)
		{
		case PartnerKind.Cheats:
			abstractPaymentService = gameObject.AddComponent<CheatsPaymentService>();
			break;
		case PartnerKind.Nopay:
			abstractPaymentService = gameObject.AddComponent<NopayPaymentService>();
			break;
		case PartnerKind.PlaystoreAndroid:
			abstractPaymentService = gameObject.AddComponent<AndroidPlayStore>();
			break;
		case PartnerKind.Xiaomi:
			abstractPaymentService = gameObject.AddComponent<XiaomiPaymentService>();
			break;
		case PartnerKind.KakaoUnauthorized:
			abstractPaymentService = gameObject.AddComponent<KakaoAndroidPlayStoreUnauthorized>();
			break;
		case PartnerKind.Kakao:
			abstractPaymentService = gameObject.AddComponent<KakaoPaymentServiceUnity>();
			break;
		case PartnerKind.Amazon:
			abstractPaymentService = gameObject.AddComponent<AmazonPaymentService>();
			break;
		// An unknown partner adds nothing: the result is null, or the existing service when
		// replace was set.
		default:
			Debug.LogError("Cannot use " + The.partnerSetup.partner + " in unknown target");
			break;
		}
		(abstractPaymentService as ProxyPaymentService)?.SetPaymentService(gameObject.AddComponent<AndroidPlayStoreLegacy>());
		return abstractPaymentService;
	}
}
