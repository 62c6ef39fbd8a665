/*
 * Changes a widget's look by state. For a UITexture, UI2DSprite or UISprite on the same object it
 * sets the image and tint, and it restyles the labels in its hierarchy by copying a sample label's
 * style. UpdateDics turns the inspector lists into per-state lookups and moves duplicate states to
 * unused ones. For a UISprite it derives per-state sprite names from a base name, using the
 * suffixed sprites only when the atlas has them. SetState applies the first table that has the
 * state, in the order texture, 2D sprite, sprite name, then records the state and styles the
 * labels. Awake builds the tables and forces the serialized state, and because of
 * ExecuteInEditMode this also happens in the editor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Possible states in which a button can be at the moment
[Serializable]
public class TextureColorState
{
    public Texture2D texture = null;
    public Color color = Color.white;
    public WidgetState state;
}

[Serializable]
public class Sprite2DColorState
{
    public Sprite sprite = null;
    public Color color = Color.white;
    public WidgetState state;
}

[Serializable]
public class SpriteNameColorState
{
    public string spriteName = null;
    public Color color = Color.white;
    /// <summary>
    /// UpdateDics builds these in code; unlike the other two types it has no state field, because
    /// the dictionary key holds the state.
    /// </summary>
    public SpriteNameColorState(string spriteName, Color color)
    {
        this.spriteName = spriteName;
        this.color = color;
    }
}

// Script for managing textures on all widget background (textures, sprites, sprites2D)
[ExecuteInEditMode]
public class TextureStates : MonoBehaviour
{

    // Pics
    public List<TextureColorState> statesList;
    public List<Sprite2DColorState> spriteStatesList;
    /// <summary>
    /// These three lookups are rebuilt by UpdateDics; SetState checks them in this order and uses
    /// only the first one that has the requested state.
    /// </summary>
    private Dictionary<WidgetState, TextureColorState> statesTextureDics = new Dictionary<WidgetState, TextureColorState>();
    private Dictionary<WidgetState, Sprite2DColorState> statesSprite2DDics = new Dictionary<WidgetState, Sprite2DColorState>();
    private Dictionary<WidgetState, SpriteNameColorState> statesSpriteDics = new Dictionary<WidgetState, SpriteNameColorState>();
    /// <summary>
    /// Current state; SetState skips a repeat request unless checkState is false.
    /// </summary>
    public WidgetState state = WidgetState.Normal;
    private UITexture texture = null;
    private UI2DSprite sprite2D = null;
    private UISprite sprite = null;
    
    /// <summary>
    /// Base sprite name; when not empty, the other three names replace the derived __hover,
    /// __pressed and __disabled names.
    /// </summary>
    public string spriteName;
    public string spriteNameHover;
    public string spriteNamePressed;
    public string spriteNameDisabled;

    public Color NormalColor = Color.white;
    public Color HoverColor = Color.white;
    public Color PressedColor = Color.white;
    public Color DisabledColor = Color.white;

    /// <summary>
    /// For each state, the matching sample's style is copied onto every collected label; a missing
    /// sample leaves the labels as they are.
    /// </summary>
    public UILabel NormalLabelSample;
    public UILabel HoverLabelSample;
    public UILabel PressedLabelSample;
    public UILabel DisabledLabelSample;
    /// <summary>
    /// All UILabels on this object and its children, collected only while the array is empty or
    /// missing.
    /// </summary>
    private UILabel[] labelList;


    // Use this for initialization
    void Awake()
    {
        UpdateDics();
        // Passing false applies the serialized state even though it already equals the state
        // field.
        SetState(state, false);
    }
    private void UpdateDics()
    {
        if (texture == null)
        {
            texture = GetComponent<UITexture>();
        }
        if (sprite2D == null)
        {
            sprite2D = GetComponent<UI2DSprite>();
        }
        if (sprite == null)
        {
            sprite = GetComponent<UISprite>();
        }
        if (labelList == null || labelList.Length == 0)
        {
            labelList = GetComponentsInChildren<UILabel>();
        }


        // Clearing first lets each rebuild start from empty tables, so Add does not meet keys from
        // an earlier run.
        statesTextureDics.Clear();
        statesSprite2DDics.Clear();
        statesSpriteDics.Clear();

        // TextureStates
        int index = 0;
        if (statesList != null)
        {
            foreach (TextureColorState column in statesList)
            {
                WidgetState state = column.state;

                // When a state repeats, the entry is moved to the first WidgetState that no
                // texture entry uses, and the new state is written back into the serialized list.
                // For example, a second Normal entry becomes the first enum value that is missing
                // from the list.
                if (statesTextureDics.ContainsKey(state))
                {

                    statesList[index].state = GetNewState(state);
                    state = statesList[index].state;
                }
                // If GetNewState found no free value, the duplicate entry is left out of the table
                // and a warning is logged.
                if (!statesTextureDics.ContainsKey(state))
                {
                    statesTextureDics.Add(state, column);
                }
                else
                {
                    Debug.LogWarning("No other states found :(");
                }
                index++;
            }
        }

        // Sprite2DStates
        index = 0;
        if (spriteStatesList != null)
        {
            foreach (Sprite2DColorState state in spriteStatesList)
            {
                WidgetState key = state.state;

                // Duplicate 2D sprite entries are handled the same way as texture entries above.
                if (statesSprite2DDics.ContainsKey(key))
                {

                    spriteStatesList[index].state = GetNewState(key);
                    key = spriteStatesList[index].state;
                }
                if (!statesSprite2DDics.ContainsKey(key))
                {
                    statesSprite2DDics.Add(key, state);
                }
                else
                {
                    Debug.LogWarning("No other states found :(");
                }
                index++;
            }
        }

        // SpriteStates
        if (spriteStatesList != null && sprite != null && sprite.atlas != null)
        {

            string norm = spriteName;
            // With spriteName "btn", the defaults are "btn__hover", "btn__pressed" and
            // "btn__disabled".
            string hover = spriteName + "__hover";
            string press = spriteName + "__pressed";
            string disabled = spriteName + "__disabled";

            if (!string.IsNullOrEmpty(spriteNameHover)) 
            {
                hover = spriteNameHover;
            }
            if (!string.IsNullOrEmpty(spriteNamePressed))
            {
                press = spriteNamePressed;
            }
            if (!string.IsNullOrEmpty(spriteNameDisabled))
            {
                disabled = spriteNameDisabled;
            }

            statesSpriteDics.Add(WidgetState.Normal, new SpriteNameColorState(norm, NormalColor));
            // Active shares Hover's sprite and Passive shares Pressed's. A state whose sprite is
            // missing from the atlas falls back to the base name but keeps its own color.
            if (sprite.atlas.GetSprite(hover) != null)
            {
                statesSpriteDics.Add(WidgetState.Hover, new SpriteNameColorState(hover, HoverColor));
                statesSpriteDics.Add(WidgetState.Active, new SpriteNameColorState(hover, HoverColor));
            }
            else
            {
                statesSpriteDics.Add(WidgetState.Hover, new SpriteNameColorState(norm, HoverColor));
                statesSpriteDics.Add(WidgetState.Active, new SpriteNameColorState(norm, HoverColor));
            }

            if (sprite.atlas.GetSprite(press) != null)
            {
                statesSpriteDics.Add(WidgetState.Pressed, new SpriteNameColorState(press, PressedColor));
                statesSpriteDics.Add(WidgetState.Passive, new SpriteNameColorState(press, PressedColor));
            }
            else
            {
                statesSpriteDics.Add(WidgetState.Pressed, new SpriteNameColorState(norm, PressedColor));
                statesSpriteDics.Add(WidgetState.Passive, new SpriteNameColorState(norm, PressedColor));
            }

            
            if (sprite.atlas.GetSprite(disabled) != null)
            {
                statesSpriteDics.Add(WidgetState.Disabled, new SpriteNameColorState(disabled, DisabledColor));
            }
            else
            {
                statesSpriteDics.Add(WidgetState.Disabled, new SpriteNameColorState(norm, DisabledColor));
            }
        }
    }

    private WidgetState GetNewState( WidgetState currentState)
    {
        // Returns the first WidgetState in enum order that no texture entry currently uses. If
        // every value is taken, the input comes back unchanged and the caller logs a warning.
        foreach (WidgetState state in Enum.GetValues(typeof(WidgetState)))
        {
            bool found = false;
            foreach (TextureColorState column in statesList)
            {
                if (column.state == state)
                {
                    found = true;
                }
            }
            if (!found)
            {
                return state;
            }
        }
        return currentState;
    }

    internal Texture2D GetStateTexture(WidgetState newState)
    {
        if (statesTextureDics.ContainsKey(newState))
        {
            return statesTextureDics[newState].texture;
        }
        return null;
    }

    internal Sprite GetStateSprite2D(WidgetState newState)
    {
        if (statesSprite2DDics.ContainsKey(newState))
        {
            return statesSprite2DDics[newState].sprite;
        }
        return null;
    }

    public string GetStateSpriteName(WidgetState newState)
    {
        if (statesSpriteDics.ContainsKey(newState))
        {
            return statesSpriteDics[newState].spriteName;
        }
        return null;
    }

    internal bool SetState(WidgetState newState, bool checkState = true)
    {

        if (!checkState || state != newState)
        {
            // Only one widget changes per call: a texture entry takes precedence over a 2D sprite
            // entry, which takes precedence over a sprite name.
            if (statesTextureDics.ContainsKey(newState))
            {
                texture.mainTexture = GetStateTexture(newState);
                texture.color = statesTextureDics[newState].color;
                // MakePixelPerfect resizes the widget to the native size of its new image.
                texture.MakePixelPerfect();
            }
            else if (statesSprite2DDics.ContainsKey(newState))
            {
                sprite2D.sprite2D = GetStateSprite2D(newState);
                sprite2D.color = statesSprite2DDics[newState].color;
                sprite2D.MakePixelPerfect();
            }
            else if (statesSpriteDics.ContainsKey(newState))
            {
                sprite.spriteName = GetStateSpriteName(newState);
                sprite.color = statesSpriteDics[newState].color;
                sprite.MakePixelPerfect();
            }
            else
            {
                // A state with no entry still becomes the current state, and the labels are still
                // styled.
                Debug.LogWarning("Trtying to set not existing state for " + name + ": " + newState);
            }

            state = newState;
            // Returns whether any label was restyled; an unchanged state with checkState true
            // returns true without doing anything.
            return SetLabelStyle(newState);
        }
        return true;
    }

    private bool SetLabelStyle(WidgetState newState)
    {
        bool appliedStyle = false;
        if (labelList != null && labelList.Length > 0)
        {
            UILabel styleLabel = null;
            // Active and Hover share the hover sample, and Passive and Pressed share the pressed
            // sample, matching the sprite-name table.
            switch(newState)
            {
                case WidgetState.Normal:
                    styleLabel = NormalLabelSample;
                    break;
                case WidgetState.Hover:
                case WidgetState.Active:
                    styleLabel = HoverLabelSample;
                    break;
                case WidgetState.Pressed:
                case WidgetState.Passive:
                    styleLabel = PressedLabelSample;
                    break;
                case WidgetState.Disabled:
                    styleLabel = DisabledLabelSample;
                    break;
            }

            if (styleLabel != null)
            {
                foreach (UILabel itemToStyle in labelList)
                {
                    if (itemToStyle != null)
                    {
                        LabelFontStyle.CopyStyle(itemToStyle, styleLabel);
                        appliedStyle = true;
                    }
                }
            }
        }
        // True only when at least one non-null label received a style.
        return appliedStyle;
    }
    }
