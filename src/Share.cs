/// <summary>
/// Static entry points for sharing through The.paymentService. CanShare and AutoShare log an error
/// and return false when no payment service exists, and ShareBonus logs and returns without
/// publishing in that case. Post contents come from GlobalLogic and ShareFunctions, and the share
/// icon comes from the current partner config.
/// </summary>
public static class Share
{
	public static bool CanShare ()
	{
		if (The.paymentService == null) {
			UnityEngine.Debug.LogError("No paymentService exists!!");
			return false;
		}
		return The.paymentService.CanShare ();
	}
	
	public static bool AutoShare ()
	{
		if (The.paymentService == null) {
			UnityEngine.Debug.LogError("No paymentService exists!!");
			return false;
		}
		return The.paymentService.AutoShare ();
	}

	public static void ShareWin (int starsCount, DifficultyLevel difficultyLevel, bool automatic)
	{
		The.paymentService.CallStreamPublish (GlobalLogic.GetShareObjectWin (starsCount, difficultyLevel), automatic);
	}

	public static void ShareBonus (BonusResponse bonusResponse, bool automatic)
	{               
        if (The.paymentService == null)
        {
            UnityEngine.Debug.LogError("No paymentService exists!!");
            return;
        }

		The.paymentService.CallStreamPublish (ShareFunctions.GetShareObjectBonus (bonusResponse), automatic);
	}


    public static string GetPartnerShareIcon()
    {
        return The.partnerSetup.currentPartnerConfig.partnerShareIcon;
    }

}
