/*
 * A proxy payment service whose only override makes Korean the default language.
 */
using UnityEngine;

public class KakaoPaymentService : ProxyPaymentService
{
    #region ProxyPaymentService

    public override Language GetDefaultLanguage()
    {
        return Language.Korean;
    }
    #endregion	
}
