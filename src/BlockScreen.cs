/*
 * Overlay that fades its background in over 0.3 s as soon as it is created; StopAnimation fades it
 * out and destroys the object once the fade finishes.
 */
using UnityEngine;

public class BlockScreen : MonoBehaviour
{

    public UIWidget Background;

    // Use this for initialization
    void Awake()
    {
        StartAnimation();
    }

    public void StartAnimation()
    {
        Debug.Log("Start animation of block screen", gameObject);
        // Detached to the scene root and moved far away, to 20000 on each axis, so it stands apart
        // from the other UI.
        transform.parent = null;
        transform.localPosition = new Vector3(20000, 20000, 20000);
        float backgroundDuration = 0.3f;
        TweenAlpha bgFadeTween = TweenAlpha.Begin(Background.gameObject, backgroundDuration, 1f);
        bgFadeTween.from = 0;
    }

    public void StopAnimation()
    {
        float backgroundDuration = 0.3f;
        TweenAlpha tween = TweenAlpha.Begin(Background.gameObject, backgroundDuration, 0f);
        EventDelegate.Set(tween.onFinished, Remove);
    }

    void Remove()
    {
        NGUITools.Destroy(gameObject);
    }
}
