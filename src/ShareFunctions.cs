/*
 * Builds ShareObject instances for level-ups, bonuses and purchases. Each one gets a dictionary of
 * text variables and an image URL under the content domain. GetImageFolder picks the folder from
 * the current partner's image size and the current language. GetDomain supplies the base URL from
 * project config and falls back to a fixed default with an error log. The variables added here
 * fill the $name$ placeholders in the texts that ShareObject picks.
 */
using System.Collections.Generic;

public static class ShareFunctions
{
    public static string GetImageFolder()
    {
        ShareImageSize imageSize = The.partnerSetup.currentPartnerConfig.shareImageSize;

        Language language = The.languageSetup.CurrentLanguage;

        // Used for every size except 100x100. At that size English or Russian get their own
        // folder, such as wallImages/Russian/, and any other language uses wallImages/English/.
        string folder = "wallImages50x50/";

        if (imageSize == ShareImageSize.Size100x100)
        {
            switch (language)
            {
                case Language.English:
                case Language.Russian:
                    folder = "wallImages/" + language + "/";
                    break;

                default:
                    folder = "wallImages/" + Language.English + "/";
                    break;
            }
        }

        // No separator is inserted, so the domain's own trailing slash, if present, is what
        // divides it from "public/".
        return GetDomain() + "public/images/" + folder;
    }

    public static ShareObject GetShareObjectLevelUp(int level)
    {
        Dictionary<string, string> textVariables = new Dictionary<string, string>();
        textVariables.Add("level", level.ToString());

        // The image depends on the highest unlocked campaign, not on the level; the level number
        // only goes into the "level" text variable.
        string imageUrl = GetImageFolder() + "LevelUp/LevelUp" + ProgressLogic.GetMaxUnlockedCampaign() + ".png";

        return new ShareObject(ShareActionTypes.LevelUp, imageUrl, textVariables)
        {
            currentHeroLevel = level
        };
    }

    public static ShareObject GetShareObjectBonus(BonusResponse bonusResponse)
    {
        Dictionary<string, string> textVariables = new Dictionary<string, string>();

        // Default image is named after the reward type; item rewards replace it below.
        string imageUrl = GetImageFolder() + "Bonus/" + bonusResponse.rewardType + ".png"; 
		
		// Shown one-based: a stored day of 0 appears as "1".
		textVariables.Add("day", (bonusResponse.day + 1).ToString());
						
        textVariables.Add("bonusAmount", RewardHelper.GetRewardName(bonusResponse,false));	
				
		// Item rewards show the artifact image instead of the reward-type image.
		if (bonusResponse.rewardType == RewardType.ITEM)
		{
            imageUrl = GetImageFolder() + "Artifact/" + bonusResponse.GetArtifactKind() + ".png";             
		}
				
        // Each bonus type maps to its own share action; a bonus type not listed here returns null.
        switch (bonusResponse.bonusType)
        {
            case BonusType.PER_DAY_CHAINED:                
                ShareObject sh = new ShareObject(ShareActionTypes.BonusDaily, imageUrl, textVariables);
                UnityEngine.Debug.Log(sh);
                return sh;                
            case BonusType.REFERRAL:
                return new ShareObject(ShareActionTypes.BonusReferral, imageUrl, textVariables);                
            case BonusType.PER_DAY:
                return new ShareObject(ShareActionTypes.BonusPerDay, imageUrl, textVariables);
            case BonusType.ONE_TIME:
                return new ShareObject(ShareActionTypes.BonusOneTime, imageUrl, textVariables);   
            case BonusType.VIP:
                return new ShareObject(ShareActionTypes.BonusVip, imageUrl, textVariables);
            default:
                return null;
        }
    }

    public static ShareObject GetShareObjectBuyItem(PurchaseKind itemType)
    {		
		Dictionary<string, string> textVariables = new Dictionary<string, string>();

        // Looked up before branching but used only in the rubies branch.
        ItemPrice itemPrice = The.partnerSetup.currentPartnerConfig.prices[itemType];
					
		// Any kind other than premium and no-ads is shared as a rubies purchase with image
		// Items/purchase_rubies.png and a "rubies" variable of base plus bonus, e.g. 100 + 20
		// gives "120".
		string kind = PurchaseKind.purchase_rubies.ToString();
		ShareActionTypes action = ShareActionTypes.BuyItem;	
		
		if (itemType == PurchaseKind.premium_account) 
		{
            kind = PurchaseKind.premium_account.ToString();
            action = ShareActionTypes.BuyVip;
        } 
		else if (itemType == PurchaseKind.no_ads) 
		{
            kind = PurchaseKind.no_ads.ToString();            
            action = ShareActionTypes.BuyNoAds;
        } 
		else 
		{
            textVariables.Add("rubies", (itemPrice.baseRubies + itemPrice.bonusRubies).ToString()); 
        }		
		
		string imageUrl = GetImageFolder() + "Items/" + kind + ".png";                                      
		
		return new ShareObject (action, imageUrl, textVariables) {
			itemType = itemType
		};
    }

    /// <summary>
    /// Не гарантирует конца строки домен будет разным
    /// </summary>    
    public static string GetDomain()
    {
        // Returns contentUrl unchanged when it is set; null or empty logs an error and returns the
        // fixed default instead.
        if (string.IsNullOrEmpty(GlobalSetup.projectConfig.contentUrl))
        {
            UnityEngine.Debug.LogError("Please add contentUrl to BuildSetup - showing default");

            return "http://content.example/default/";
        }

        return GlobalSetup.projectConfig.contentUrl;
     
    }
}
