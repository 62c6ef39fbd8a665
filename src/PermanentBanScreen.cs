/*
 * Overlay that, as soon as it is created, detaches to the scene root, survives scene loads, moves
 * off to 20000 on each axis and fades its background in over 0.3 s; nothing here removes it.
 */
using UnityEngine;

public class PermanentBanScreen : MonoBehaviour
{
    public UIWidget Background;

    // Use this for initialization
    void Awake()
    {
        StartAnimation();
    }

    public void StartAnimation()
    {
        transform.parent = null;
        DontDestroyOnLoad(transform.gameObject);
        transform.localPosition = new Vector3(20000, 20000, 20000);
        float backgroundDuration = 0.3f;
        TweenAlpha bgFadeTween = TweenAlpha.Begin(Background.gameObject, backgroundDuration, 1f);
        bgFadeTween.from = 0;
    }

}
