/*
 * Serializable component holding the SDK keys, endpoint and flags, set in the scene or filled by
 * Bralalio.Init.
 */
using UnityEngine;

[System.Serializable]
public class BralalioSettings : MonoBehaviour {
  public string apiKey;
  public string secretKey;
  public string endpoint;
  public bool isDebug;
  public bool preserveAcrossScenes = true;

  /// <summary>
  /// The secret key shows as asterisks whenever it has content.
  /// </summary>
  public override string ToString() {
    return "BralalioSettings[apiKey:" + apiKey + ", secretKey:" + (string.IsNullOrEmpty(secretKey) ? secretKey : "***") + ", endpoint: " + endpoint +  ", preserveAcrossScenes: " + preserveAcrossScenes + ", isDebug:" + isDebug + "]";
  }
}
