/*
 * Base for buttons that decide their own visibility: subclasses override Sync, SyncInternal lets
 * other code in the assembly call it, and the base Sync only writes a log line.
 */
using UnityEngine;

[RequireComponent(typeof(UIButtonScale))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UIButton))]
public class SimpleButton : MonoBehaviour {

    virtual protected void Sync()
    {
        Debug.Log("Virtual sync of simple button: " + name);
    }

    internal void SyncInternal()
    {
        Sync();
    }

    public void OnApplicationPause(bool paused)
    {
    }

    public void OnApplicationFocus(bool focusStatus)
    {
    }
	
}
