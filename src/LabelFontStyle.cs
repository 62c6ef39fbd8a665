/*
 * Copies the look of a sample label onto the UILabel on the same object. On Awake, or when
 * SetSample is called, ApplyStyle checks that the object has exactly one of these components and a
 * UILabel. It then copies widget and label settings from the sample and clears the sample so the
 * copy is not repeated. The static CopyStyle overloads also work on their own for any two labels.
 */
using UnityEngine;
/// <summary>
/// 字体的附加样式，这个用来修饰字号，在NGUI中并不支持，该脚本用来重写字体样式
/// </summary>
[ExecuteInEditMode]
public class LabelFontStyle : MonoBehaviour
{
    void Awake()
    {
        label = GetComponent<UILabel>();
        ApplyStyle();
    }

    private UILabel label;
    public UILabel sample;

    private void ApplyStyle()
    {
        #region 判断非法的情况
        // In Unity a component that has already been destroyed compares equal to null, so nothing
        // further runs.
        if (this == null)
        {
            return;
        }
        //只有一个脚本
        var styles = GetComponents<LabelFontStyle>();
        // A second copy of this component on the same object destroys itself at once.
        if (styles != null && styles.Length > 1)
        {
            //消除附加的脚本实体
            DestroyImmediate(this);
            return;
        }

        //判断当前是否有UILabel
        var labels = gameObject.GetComponents<UILabel>();
        // Without a UILabel there is nothing to style, so the component removes itself.
        if (labels.Length == 0)
        {
            DestroyImmediate(this);
            return;
        }
        #endregion

        //应用样式
        CopyStyle(label, sample);
        // Once the sample is cleared, a later Awake copies nothing, because the UILabel overload
        // skips a null sample.
        sample = null;
    }

    /// <summary>
    /// 复制样式
    /// </summary>
    public static void CopyStyle(GameObject label, GameObject sample)
    {
        // Copies the widget fields first, then the label fields, which set color again, and
        // finally local position and scale.
        var widget = sample.GetComponent<UIWidget>();
        var labelWidget = label.GetComponent<UIWidget>();
        CopyStyle(labelWidget, widget);
        var sampleLabel = sample.GetComponent<UILabel>();
        var targetLabel = label.GetComponent<UILabel>();
        CopyStyle(targetLabel, sampleLabel);
        //位置的克隆
        label.transform.localPosition = sample.transform.localPosition;
        label.transform.localScale = sample.transform.localScale;
    }

    /// <summary>
    /// 复制样式
    /// </summary>
    public static void CopyStyle(UIWidget label, UIWidget sample)
    {
        if (label != null && sample != null)
        {
            label.color = sample.color;
            label.width = sample.width;
            label.height = sample.height;
            label.depth = sample.depth;
            label.pivot = sample.pivot;
        }

    }

    /// <summary>
    /// 复制样式
    /// </summary>
    public static void CopyStyle(UILabel label, UILabel sample)
    {
        if (label != null && sample != null)
        {
            label.color = sample.color;
            //间距
            label.spacingX = sample.spacingX;
            label.spacingY = sample.spacingY;
            //支持渐变
            label.applyGradient = sample.applyGradient;
            label.diagonalGradient = sample.diagonalGradient;
            label.gradientBottom = sample.gradientBottom;
            label.gradientTop = sample.gradientTop;
            //字体样式
            label.deformationStyle = sample.deformationStyle;
            label.deformationStyleValue = sample.deformationStyleValue;
            label.ambigiousFont = sample.ambigiousFont;
            label.symbolStyle = sample.symbolStyle;
            label.effectStyle = sample.effectStyle;
            // The effect style was just copied from the sample, so the effect distance and colors
            // are copied only when the sample has an effect.
            if (label.effectStyle != UILabel.Effect.None)
            {
                label.effectDistance = sample.effectDistance;
                label.effectColor = sample.effectColor;
                label.effectColorBottom = sample.effectColorBottom;
            }
        }
    }

    public void SetSample(UILabel newSample)
    {
        sample = newSample;
        ApplyStyle();
        ApplyStyle();
    }
}
