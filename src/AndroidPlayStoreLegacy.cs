/*
 * Authenticates by device: Init goes straight to Auth with a device request built from
 * DeviceUniqueIdentifier, while the client id is read from GlobalSetup.deviceID.
 */
using UnityEngine;

public class AndroidPlayStoreLegacy : UnibillPurchaseService
{
    public override void Init(string userid)
    {
        Auth(userid);
    }

    public override AuthRequest GetAuthRequest()
    {
        return new DeviceAuthRequest(DeviceUniqueIdentifier.Get(), "ANDROID", string.Empty);
    }

    public override string GetClientId()
    {
        return GlobalSetup.deviceID;
    }
}
