/*
 * Checkbox bound to GuiBase.ShowShortcuts: Awake binds toggling to write the flag, hides the
 * object unless setup allows shortcuts, and sets the checkbox from the current flag.
 */
using UnityEngine;

public class ToggleShortcutsButton : MonoBehaviour
{

    public UIToggle shortcutsCheckbox;

    void Awake()
    {
        if (shortcutsCheckbox == null)
        {
            shortcutsCheckbox = GetComponent<UIToggle>();
        }
        EventDelegate.Set(shortcutsCheckbox.onChange, ToggleShortcuts);
        NGUITools.SetActiveSelf(gameObject, The.setup.allowShortCuts);
        SyncShowShortcuts();
    }

    public void ToggleShortcuts()
    {
        GuiBase.ShowShortcuts = UIToggle.current.value;
    }

    public void SyncShowShortcuts()
    {
        shortcutsCheckbox.value = GuiBase.ShowShortcuts;
    }
}
