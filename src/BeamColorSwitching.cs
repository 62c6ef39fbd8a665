/*
 * Switches a beam's sprite and its child "anim" Animator's integer parameter "color" to the same
 * index.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeamColorSwitching : MonoBehaviour
{
    public List<Sprite> sprites;
    private SpriteRenderer rend;

    void Awake()
    {
        rend = GetComponent<SpriteRenderer>();
    }

    public void SwitchSprite(int index)
    {
        // The index must be valid for sprites; it is passed unchanged to the Animator.
        rend.sprite = sprites[index];
        transform.FindChild("anim").GetComponent<Animator>().SetInteger("color", index);
    }
}
