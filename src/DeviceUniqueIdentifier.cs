/*
 * Returns a per-install identifier that is cached in a static field after the first call. It reads
 * the first non-empty value among three PlayerPrefs keys, in order, and otherwise generates a new
 * one and saves it under the first key.
 */
using UnityEngine;

public static class DeviceUniqueIdentifier
{
    private static string identifier = null;
    private static readonly string[] Keys = {"DeviceUniqueIdentifier5", "DeviceUniqueIdentifier46", "DeviceUniqueIdentifier45"};

    public static string Get()
    {
        if (!string.IsNullOrEmpty(identifier))
        {
            return identifier;
        }

        foreach (var key in Keys)
        {
            var value = PlayerPrefs.GetString(key, string.Empty);
            if (!string.IsNullOrEmpty(value))
            {
                identifier = value;
                return identifier;
            }
        }

        identifier = GenerateDeviceUniqueIdentifier();
        PlayerPrefs.SetString(Keys[0], identifier);
        PlayerPrefs.Save();
        return identifier;
    }

    private static string GenerateDeviceUniqueIdentifier()
    {
        // Eight uppercase hex digits of the seconds since 1970, then eight lowercase hex digits of
        // a random non-negative int, giving 16 characters.
        return GetPOSIXTime().ToString("X8") + Random.Range(0, int.MaxValue).ToString("x8");
    }

    private static int GetPOSIXTime()
    {
        return (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
    }

}
