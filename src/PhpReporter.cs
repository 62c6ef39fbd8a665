using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PhpReporter : AbstractStatisticReporter
{	
    public PhpReporter()
        : base()
    {
    }

	public override void Write(GameUpdate gameUpdate)
	{
		string serializedData = gameUpdate.Serialize();
#if UNITY_ANDROID || UNITY_IPHONE || UNITY_BLACKBERRY
        string requestUrl = string.Format("{0}/log.php?s={1}&clientid={2}&partner={3}&game={4}&version={5}",
													The.config.logsUrl,
													WWW.EscapeURL(serializedData),
													WWW.EscapeURL(Auth.GetClientUid()), 
													WWW.EscapeURL(The.partnerSetup.partner.ToString()), 
													WWW.EscapeURL(The.config.bundleID),
                                                    WWW.EscapeURL(The.config.Version));
		
		Integration.StartCoroutine(SendRequest(requestUrl));
#endif
	}

	static IEnumerator SendRequest(string request)
	{
		WWW www = new WWW(request);
		yield return www;
	}
	
	public override void Init()
	{
		// nothing.
	}
	
	public override void Shutdown()
	{
		// nothing.
	}	

    public override void SetUserId(string userId)
    {
        // nothing.
    }
}
