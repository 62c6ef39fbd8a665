using UnityEngine;

#if UNITY_4_3 || UNITY_4_4 || UNITY_4_5
#error Old version Unity. You must use version Unity 4.6
#endif

/// <summary>
/// Localize the widget on enable, refresh the value when the localization changes.
/// </summary>
[RequireComponent(typeof(TextLabel))]
[ExecuteInEditMode]
public class TextLabelLocalize : MonoBehaviour
{
    /// <summary>
    /// Localization key.
    /// </summary>
    public string key;

    /// <summary>
    /// Localize the widget.
    /// </summary>
    public string value
    {
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                TextLabel lbl = GetComponent<TextLabel>();

                if (lbl != null)
                {
                    lbl.SetText(value);
                }
            }
        }
    }

    void OnEnable()
    {
        OnLocalize();
    }

    void Start()
    {
        OnLocalize();
    }

    /// <summary>
    /// Localize the widget on start.
    /// </summary>

    void OnLocalize()
    {
        if (!string.IsNullOrEmpty(key))
        {
            this.value = Localization.Get(key);
        }
    }
}
