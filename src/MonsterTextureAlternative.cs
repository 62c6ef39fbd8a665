/*
 * Holds a monster's main sprite and an optional alternative; the main one is returned when asked
 * for or when no alternative is set.
 */
using UnityEngine;

[System.Serializable]
public class MonsterTextureAlternative{

    public MonsterKind monsterKind;
    public Sprite main;
    internal Sprite alternative;

    internal Sprite GetCharTexture(bool takeOriginal)
    {
        if (takeOriginal || alternative == null)
        {
            return main;
        }
        return alternative;
    }
}
