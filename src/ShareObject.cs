/*
 * Holds one share post's texts, image and links, all filled once in the constructor from an action
 * type and a dictionary of text variables. Each text is drawn at random from localized candidates
 * for that action, and its $key$ tokens are replaced from the dictionary. The dictionary is also
 * stored as JSON. GetOgUrl and GetOgJson build a link on the content domain whose query carries
 * the object type, price for purchases, image, title and message. ToString dumps every field for
 * logging.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class ShareObject
{
    /// <summary>
    /// Filled from the image-title candidates; imageText is drawn by a second call with the same
    /// arguments.
    /// </summary>
    public string title;
	public string name;
	public string message;
	public string imageHref;
	public string imageUrl;
	public string imageText;
	public string actionHref;
	public string actionText;	
	/// <summary>
	/// Variables serialized at construction time; ToString and GetArrData read the dictionary
	/// itself instead.
	/// </summary>
	public string json;
	
	/// <summary>
	/// Highest unlocked campaign when the object was built; it chooses the Win text key and the
	/// extra LevelUp texts.
	/// </summary>
	internal Campaign currentCampaign;	
	/// <summary>
	/// CurrentLevelIndex and CurrentLevelTotalIndex are not set by the constructor and stay 0
	/// unless other code assigns them.
	/// </summary>
	internal int CurrentLevelIndex;
	internal int CurrentLevelTotalIndex;
	/// <summary>
	/// Set only by GetShareObjectLevelUp among the builders shown.
	/// </summary>
	internal int currentHeroLevel;
	
	public ShareActionTypes type;
	
	/// <summary>
	/// Read by GetOgJson for the price and item query parameters of purchase actions.
	/// </summary>
	public PurchaseKind itemType;

    /// <summary>
    /// The caller's dictionary is kept by reference, not copied.
    /// </summary>
    private Dictionary<string, string> textVariables;
	
	/// <summary>
	/// Every text is computed once here; each text method makes its own random pick.
	/// </summary>
	public ShareObject (ShareActionTypes action, string imageUrl, Dictionary<string, string> textVariables)
	{						
		// Read first because the message, title and button text all depend on it.
		this.currentCampaign = ProgressLogic.GetMaxUnlockedCampaign ();
		
        this.textVariables = textVariables;

		this.json = new JsonObject(textVariables).ToString ();		

        title = GetShareImageTitle(action, this.currentCampaign, textVariables);

        name = GetShareName(action, textVariables);

        message = GetShareText(action, this.currentCampaign, textVariables);

		this.imageUrl = imageUrl;

        imageText = GetShareImageTitle(action, this.currentCampaign, textVariables);

        actionText = GetShareButtonText(action, this.currentCampaign, textVariables);	

		// Both links use the partner URL from the payment service, so a payment service must exist
		// when a ShareObject is built.
		this.imageHref = this.actionHref = The.paymentService.GetPartnerUrl ();
		
		this.type = action;
	}
	
    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for a key that was never added, e.g.
    /// "rubies" on a BuyVip share.
    /// </summary>
    public string GetArrData(string key)
    {
        return textVariables[key];        
    }		
	
	/// <summary>
	/// Builds " key:value" pairs for every field, then each variable followed by a comma, and ends
	/// with the full share URL. Because of that URL, calling ToString also writes the URL debug log
	/// and, for purchases, looks up the item price.
	/// </summary>
	public override string ToString ()
	{
		string message = string.Empty;
		
		message += " title:" + title;
		message += " name:" + name;
		// "this." is required because the local string named message hides the field.
		message += " message:" + this.message;		
		message += " imageHref:" + imageHref;
		message += " imageUrl:" + imageUrl;		
		message += " imageText:" + imageText;
		message += " actionHref:" + actionHref;
		message += " actionText:" + actionText;
        message += " json:" + json;
		
		message += " currentCampaign:" + currentCampaign;		
		message += " CurrentLevelIndex:" + CurrentLevelIndex;
		message += " CurrentLevelTotalIndex:" + CurrentLevelTotalIndex;		
		message += " currentHeroLevel:" + currentHeroLevel;
		
		message += " type:" + type;
		
		message += " itemType:" + itemType;

		
		message += " arr:";
		foreach (KeyValuePair<string, string> entry in textVariables)
		{
            message += " " + entry.Key + " " + entry.Value + ",";
		}

        message += " url:" + GetOgUrl();

		return message;
	}	       

    /// <summary>
    /// Collects localized candidates for the action. Some actions have several, such as four for
    /// CollectArtifact and six for UnlockMonster, so repeated shares vary. An action not listed
    /// leaves the list empty and produces an empty string with a warning.
    /// </summary>
    private static string GetShareText(ShareActionTypes action, Campaign campaign, Dictionary<string, string> jsonVar)
    {
        List<string> texts = new List<string>();

        switch (action)
        {
            case ShareActionTypes.BuyVip:
            texts.Add(Localization.Get("share_premium_account"));
                break;
            case ShareActionTypes.BuyNoAds:
                texts.Add(Localization.Get("share_no_ads"));                
                break;
            case ShareActionTypes.BuyItem:               
                    texts.Add(Localization.Get("share_purchase_rubies"));                
                break;

            //Бонус
            case ShareActionTypes.BonusDaily:
                texts.Add(Localization.Get("shareBonusTypePER_DAY_CHAINED"));                
                break;
            case ShareActionTypes.BonusReferral:
                texts.Add(Localization.Get("shareBonusTypeREFERRAL"));
                break;
            case ShareActionTypes.BonusPerDay:
                texts.Add(Localization.Get("shareBonusTypePER_DAY"));
                break;
            case ShareActionTypes.BonusOneTime:
                texts.Add(Localization.Get("shareBonusTypeONE_TIME"));
                break;
            case ShareActionTypes.BonusVip:
                texts.Add(Localization.Get("shareBonusTypeVIP"));
                break;            

            case ShareActionTypes.CollectArtifact:
                texts.Add(Localization.Get("shareCollectArtifact01"));
                texts.Add(Localization.Get("shareCollectArtifact02"));
                texts.Add(Localization.Get("shareCollectArtifact03"));
                texts.Add(Localization.Get("shareCollectArtifact04"));
            break;
            case ShareActionTypes.UnlockSpell:
                texts.Add(Localization.Get("shareUnlockSpell01"));
                texts.Add(Localization.Get("shareUnlockSpell02"));
                texts.Add(Localization.Get("shareUnlockSpell03"));
                texts.Add(Localization.Get("shareUnlockSpell04"));
            break;
            case ShareActionTypes.UnlockMonster:
                texts.Add(Localization.Get("shareUnlockMonster01"));
                texts.Add(Localization.Get("shareUnlockMonster02"));
                texts.Add(Localization.Get("shareUnlockMonster03"));
                texts.Add(Localization.Get("shareUnlockMonster04"));
                texts.Add(Localization.Get("shareUnlockMonster05"));
		        texts.Add(Localization.Get("shareUnlockMonsterNature01"));
            break;
            case ShareActionTypes.UnlockBuilding:
                texts.Add(Localization.Get("shareUnlockBuilding01"));
                texts.Add(Localization.Get("shareUnlockBuilding02"));
                texts.Add(Localization.Get("shareUnlockBuilding03"));
                texts.Add(Localization.Get("shareUnlockBuilding04"));
            break;

            case ShareActionTypes.UpgradeMonster:
                texts.Add(Localization.Get("shareUpgradeMonster01"));                
            break;
            case ShareActionTypes.UpgradeSpell:
                texts.Add(Localization.Get("shareUpgradeSpell01"));                
                break;
            case ShareActionTypes.UpgradeBuilding:
                texts.Add(Localization.Get("shareUpgradeBuilding01"));        
                break;             
            case ShareActionTypes.LevelUp:
                texts.Add(Localization.Get("shareLevelUp01"));
                texts.Add(Localization.Get("shareLevelUp02"));
                texts.Add(Localization.Get("shareLevelUp03"));
                // The first campaign adds two candidates, giving five LevelUp texts instead of
                // three.
                if (campaign == Campaign.FirstCampaign)
                {
                    texts.Add(Localization.Get("shareLevelUpHuman01"));
                    texts.Add(Localization.Get("shareLevelUpHuman02"));
                }

                break;
            case ShareActionTypes.Win:                
                // The key uses the campaign's integer value, e.g. a campaign whose value is 2
                // gives "shareButtonWinCampaign2".
                texts.Add(Localization.Get("shareButtonWinCampaign" + (int)campaign + string.Empty));                
                break;
        }

        return GetRandomText(texts, jsonVar);
    }

    /// <summary>
    /// One localized title per listed action. Win returns empty at once without the warning.
    /// Purchase actions are not listed, so they end with an empty result and a "Share text not
    /// found" warning.
    /// </summary>
    private static string GetShareImageTitle(ShareActionTypes action, Campaign campaign, Dictionary<string, string> jsonVar)
    {
		List<string> texts = new List<string>();
		
        switch (action)
        {
		case ShareActionTypes.BonusDaily:           
		case ShareActionTypes.BonusReferral:
		case ShareActionTypes.BonusPerDay:          
                case ShareActionTypes.BonusOneTime:
                case ShareActionTypes.BonusVip:	
			texts.Add(Localization.Get("shareTitleBonus"));
			break;		
		case ShareActionTypes.CollectArtifact:
			texts.Add(Localization.Get("shareTitleCollectArtifact01"));
			break;
		case ShareActionTypes.UnlockMonster:
			texts.Add(Localization.Get ("shareTitleUnlockMonster01"));    
			break;            
		case ShareActionTypes.UnlockSpell:
			texts.Add(Localization.Get("shareTitleUnlockSpell01"));
			break;
		case ShareActionTypes.UnlockBuilding:
			texts.Add(Localization.Get ("shareTitleUnlockBuilding01"));			
			break;
			
		case ShareActionTypes.UpgradeMonster:
			texts.Add(Localization.Get("shareTitleUpgradeMonster01"));			
            break;
		case ShareActionTypes.UpgradeSpell:
			texts.Add(Localization.Get("shareTitleUpgradeSpell01"));			
            break;
		case ShareActionTypes.UpgradeBuilding:
			texts.Add(Localization.Get ("shareTitleUpgradeBuilding01"));											
            break;             
		case ShareActionTypes.LevelUp:
			texts.Add(Localization.Get("shareTitleLevelUp01"));						
            break;
		case ShareActionTypes.Win:
			return string.Empty;
		}
		
		return GetRandomText(texts, jsonVar);
    }
	
    /// <summary>
    /// Same one-candidate pattern as the image title. Win gets the join-the-game text, and purchase
    /// actions again give an empty string with a warning.
    /// </summary>
    private static string GetShareButtonText(ShareActionTypes action, Campaign campaign, Dictionary<string, string> jsonVar)
    {
		List<string> texts = new List<string>();
		
        switch (action)
        {
		case ShareActionTypes.BonusDaily:           
		case ShareActionTypes.BonusReferral:
		case ShareActionTypes.BonusPerDay:
        case ShareActionTypes.BonusOneTime:
        case ShareActionTypes.BonusVip:	
			texts.Add(Localization.Get("shareButtonBonus"));            
			break;		
		case ShareActionTypes.CollectArtifact:
			texts.Add(Localization.Get("shareButtonCollectArtifact01"));						
			break;
		case ShareActionTypes.UnlockMonster:
			texts.Add(Localization.Get ("shareButtonUnlockMonster01")); 			
			break;            
		case ShareActionTypes.UnlockSpell:
			texts.Add(Localization.Get("shareButtonUnlockSpell01"));			
			break;
		case ShareActionTypes.UnlockBuilding:
			texts.Add(Localization.Get ("shareButtonUnlockBuilding01"));			
			break;			
		case ShareActionTypes.UpgradeMonster:
			texts.Add(Localization.Get("shareButtonUpgradeMonster01"));			
            break;
		case ShareActionTypes.UpgradeSpell:
			texts.Add(Localization.Get("shareButtonUpgradeSpell01"));			
            break;
		case ShareActionTypes.UpgradeBuilding:
			texts.Add(Localization.Get ("shareButtonUpgradeBuilding01"));											
            break;             
		case ShareActionTypes.LevelUp:
			texts.Add(Localization.Get("shareButtonLevelUp01"));			
            break;
            case ShareActionTypes.Win:
                texts.Add(Localization.Get("shareButtonJoinTheGame"));
			break;
		}
		
		return GetRandomText(texts, jsonVar);
    }
	
    /// <summary>
    /// UnityEngine.Random.Range(int, int) excludes its upper bound, so three texts give index 0, 1
    /// or 2 with equal chance. Each variable then replaces its $key$ token: "Reached level $level$"
    /// with level=5 becomes "Reached level 5". Tokens with no matching variable stay as written.
    /// </summary>
    private static string GetRandomText(List<string> texts, Dictionary<string, string> jsonVar)
    {
        string result = string.Empty;

        if (texts.Count > 0)
        {
            result = texts[UnityEngine.Random.Range(0, texts.Count)];
            foreach (KeyValuePair<string, string> entry in jsonVar)
            {
                result = result.Replace("$" + entry.Key + "$" , entry.Value);                
            }
        }
        else
        {
            // An empty candidate list gives an empty string plus a warning, and no exception.
            Debug.LogWarning("Share text not found");
        }

        return result;
    }

	/// <summary>
	/// Builds a URL query string beginning with "?". For purchase actions it adds price and a fixed
	/// USD currency before the image, and the item after the message.
	/// </summary>
	public string GetOgJson ()
	{		
		System.Text.StringBuilder sb = new System.Text.StringBuilder (512);		
		// The object type is appended without escaping; an action with no mapping gives null,
		// which concatenates as nothing, leaving "steamdefense:" alone.
		sb.Append ("?type=steamdefense:" + GetOgObject ());
		
		if (type == ShareActionTypes.BuyVip || type == ShareActionTypes.BuyNoAds || type == ShareActionTypes.BuyItem) {
			
			float priceNumber = Payments.GetItemPriceFloat (itemType);
			
			sb.Append ("&price=" + priceNumber);
			sb.Append ("&currency=USD");

			
		}		
		
		// Image, title and message are URL-escaped, so spaces and line breaks survive inside the
		// query.
		sb.Append ("&image=" + WWW.EscapeURL (imageUrl));
        // The title parameter carries the share name, not the title field; each "\n" becomes "
        // \r\n" before escaping.
        sb.Append ("&title=" + WWW.EscapeURL (name.Replace ("\n", " \r\n")));
        sb.Append ("&message=" + WWW.EscapeURL (message.Replace ("\n", " \r\n")));
		
		if (type == ShareActionTypes.BuyVip || type == ShareActionTypes.BuyNoAds || type == ShareActionTypes.BuyItem) {
			sb.Append ("&item=" + itemType);			
		}		
		
		return sb.ToString();		
	}

    /// <summary>
    /// For non-purchase actions the only candidate is a placeholder token, so the name becomes that
    /// variable's value: "$level$" with level=7 gives "7". If the variable is missing, the token
    /// text itself is the name.
    /// </summary>
    private static string GetShareName(ShareActionTypes action, Dictionary<string, string> jsonVar)
    {
        List<string> texts = new List<string>();

        switch (action)
        {
            case ShareActionTypes.BuyVip:
                texts.Add(Localization.Get("share_premium_account"));
                break;
            case ShareActionTypes.BuyNoAds:
                texts.Add(Localization.Get("share_no_ads"));
                break;
            case ShareActionTypes.BuyItem:
                    texts.Add(Localization.Get("share_purchase_rubies"));
                    break;

            case ShareActionTypes.BonusDaily:
                texts.Add("$bonusAmount$");
                break;
            case ShareActionTypes.BonusReferral:
                texts.Add("$bonusAmount$");
                break;
            case ShareActionTypes.BonusPerDay:
                texts.Add("$bonusAmount$");
                break;
            case ShareActionTypes.BonusOneTime:
                texts.Add("$bonusAmount$");                
                break;
            case ShareActionTypes.BonusVip:
                texts.Add("$bonusAmount$");
                break;

            case ShareActionTypes.LevelUp:
                texts.Add("$level$");                
                break;
            case ShareActionTypes.Win:
                texts.Add("$levelNumber$");                
                break;

            case ShareActionTypes.CollectArtifact:
                texts.Add("$artifactName$");
                break;
            case ShareActionTypes.UnlockSpell:
                texts.Add("$spellName$");
                break;
            case ShareActionTypes.UnlockMonster:
                texts.Add("$unitName$");
                break;
            case ShareActionTypes.UnlockBuilding:
                texts.Add("$buildingName$");
                break;
            
            case ShareActionTypes.UpgradeMonster:
                texts.Add("$unitName$");
                break;
            case ShareActionTypes.UpgradeSpell:
                texts.Add("$spellName$");
                break;
            case ShareActionTypes.UpgradeBuilding:
                texts.Add("$buildingName$");
                break;             
        }

        return GetRandomText(texts, jsonVar);
    }
	
	/// <summary>
	/// Joins the content domain, "fb/" and the query string, and writes the URL to the debug log on
	/// every call.
	/// </summary>
	public string GetOgUrl ()
	{
        string url = ShareFunctions.GetDomain()
            + "fb/" + GetOgJson();

        Debug.Log("Url:" + url);

        return url;
	}

    /// <summary>
    /// Gives the object type that follows "steamdefense:". All bonus kinds share "bonus", and
    /// unlocking or upgrading the same kind of thing shares one type.
    /// </summary>
    public string GetOgObject()
    {
		switch (type) {
		case ShareActionTypes.BonusDaily:
			return "bonus";           
		case ShareActionTypes.BonusReferral:
			return "bonus";
		case ShareActionTypes.BonusPerDay:
			return "bonus";
        case ShareActionTypes.BonusOneTime:
            return "bonus";
        case ShareActionTypes.BonusVip:
            return "bonus";

		case ShareActionTypes.CollectArtifact:
			return "artifact";
		case ShareActionTypes.UnlockMonster:
			return "troop";
		case ShareActionTypes.UnlockSpell:
			return "weapon";
		case ShareActionTypes.UnlockBuilding:
			return "building";
			
		case ShareActionTypes.UpgradeMonster:
			return "troop";
		case ShareActionTypes.UpgradeSpell:
			return "weapon";
		case ShareActionTypes.UpgradeBuilding:
			return "building";
		
		case ShareActionTypes.BuyItem:
			return "rubies";
		case ShareActionTypes.BuyVip:
			return "premium_account";
		case ShareActionTypes.BuyNoAds:
			return "no_ads";

            case ShareActionTypes.LevelUp:
                return "level_up";
            case ShareActionTypes.Win:
                return "level";
		
		// Unmapped actions return null.
		default:
			return null;
		}
    }
}
