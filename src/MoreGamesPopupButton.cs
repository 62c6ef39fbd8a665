/*
 * Fills one game button: banner texture, white tint, a slot in a three-column grid 300 units
 * apart, and a click that opens the banner link.
 */
using UnityEngine;

public class MoreGamesPopupButton : MonoBehaviour
{
    public static int totalCount;

    public UITexture uiTexture;
    public UIButton button;

    public void Init(HouseAdInfo info, int index)
    {
        Debug.Log("Banner:" + info.blink);
        Debug.Log("UITexture:" +uiTexture, uiTexture);
        uiTexture.mainTexture = info.bannerimg;
        uiTexture.color = Color.white;
        uiTexture.shader = null;
        // Example: index 4 gives x = (7 % 3) * 300 = 300 and y = (-4 / 3) * 300 = -300, so the
        // second row. Index 2 gives x = 600, y = 0.
        transform.localPosition = new Vector3(((index + 3) % 3) * 300, (-index / 3) * 300, 0);

        // Set replaces any earlier click handlers, so the button opens only the link from its
        // latest Init.
        EventDelegate.Set(button.onClick, new EventDelegate.Callback(delegate {
            Application.OpenURL(info.blink);
        }));
    }

}
