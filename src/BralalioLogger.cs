/*
 * Writes to the Unity console only when the caller's flag is true. The first overload prefixes the
 * method name.
 */
using UnityEngine;

public static class BralalioLogger {
  public static void Log(string method, string message, bool isDebug) {
    if (isDebug) {
      Debug.Log("BralalioPlugin: Method: " + method + ": " + message);
    }
  }

  public static void Log(string message, bool isDebug) {
    if (isDebug) {
      Debug.Log(message);
    }
  }
}
