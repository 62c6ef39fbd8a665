/*
 * Lets the player choose a race through a popup list, previous and next buttons, or scrolling over
 * any of them, and shows the race's icon, name and monster sprite. Awake only indexes the
 * serialized icons and wires the controls. SetPrefsKey must run before any selection: it builds
 * the allowed list with Race.None first, creates the stored preference and selects the stored
 * index. ChangeList, NextRace, PrevRace and SetAllowedRaces all select through SetRace. SetRace
 * updates the icon, the stored preference, the popup value, the name label and the unit sprite,
 * then raises OnChange.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RaceIcon
{
    public Race race;
    public Sprite icon;
}

public class RaceSelector : MonoBehaviour 
{
    public UIPopupList list;
    public UIButton prevButton;
    public UIButton nextButton;
    public UI2DSprite texture;
    public UI2DSprite unitTexture;
    public UILabel raceName;
    public List<RaceIcon> raceIcons;
    /// <summary>
    /// The integer value of currentRace is also used as a position by NextRace and PrevRace.
    /// </summary>
    Race currentRace;

    private Dictionary<Race, RaceIcon> dictRaceIcons = new Dictionary<Race, RaceIcon>();

    public System.Action<Race> OnChange;

    private List<Race> allowedRaces = new List<Race>();
    /// <summary>
    /// Maps each popup key back to its race; SetAllowedRaces fills it.
    /// </summary>
    Dictionary<string, Race> racesDics = new Dictionary<string, Race>();
    
    void Awake()
    {
        dictRaceIcons.Clear();
        foreach (RaceIcon race in raceIcons)
        {
            // Two icon entries for the same race make Dictionary.Add throw here.
            dictRaceIcons.Add(race.race, race);
        }

        EventDelegate.Set(prevButton.onClick, PrevRace);
        EventDelegate.Set(nextButton.onClick, NextRace);
        EventDelegate.Set(list.onChange, ChangeList);
        UIEventListener.Get(list.gameObject).onScroll = Scroll;
        UIEventListener.Get(prevButton.gameObject).onScroll = Scroll;
        UIEventListener.Get(nextButton.gameObject).onScroll = Scroll;
    }

    private void Scroll(GameObject go, float delta)
    {
        // A positive scroll delta steps back; zero or a negative delta steps forward.
        if(delta>0)
        {
            PrevRace();
        }
        else
        {
            NextRace();
        }
    }

    private void ChangeList()
    {
        string key = UIPopupList.current.value;
        SetRace(racesDics[key]);
    }

    internal Race GetRace()
    {
        return currentRace;
    }
    private void NextRace()
    {
        int raceNo = (int)currentRace;
        // This steps by the race's numeric value, not its list position, so wrapping lines up with
        // allowedRaces only when its races have values 0 to Count-1 in order; with Count 4, value
        // 3 wraps to 0.
        int newRaceNo = raceNo + 1;
        if (newRaceNo >= allowedRaces.Count)
        {
            newRaceNo = 0;
        }
        SetRace((Race)newRaceNo);
    }

    private void PrevRace()
    {
        int raceNo = (int)currentRace;
        int newRaceNo = raceNo - 1;
        if (newRaceNo < 0)
        {
            newRaceNo = allowedRaces.Count-1;
        }
        SetRace((Race)newRaceNo);
    }
    private void SetTextureForRace(Race race)
    {
        if (dictRaceIcons.ContainsKey(race))
        {
            texture.sprite2D = dictRaceIcons[race].icon;
        }
        else
        {
            Debug.Log("Image for race not found");
        }
    }
    

    private void SetRace(Race race)
    {
        SetTextureForRace(race);
        currentRace = race;
        // Stores the race's numeric value, clamped to 0 through Count-1; SetAllowedRaces later
        // reads it back as an index into allowedRaces, so prefsData must exist before SetRace
        // runs.
        prefsData.SetValue(Mathf.Clamp((int)race,0, allowedRaces.Count-1));

        string key = Races.RaceKey(currentRace);
        // If assigning the value raises the popup's onChange, ChangeList calls SetRace with the
        // same race, and this check then ends the cycle.
        if (list.value != key)
        {
            list.value = key;
        }
        raceName.text = Races.RaceString(race);
        SetUnitTexture();
        if (OnChange!=null)
        {
            OnChange(race);
        }
    }

    private void SetUnitTexture()
    {
        if (unitTexture != null)
        {
            SetUnitTexture(unitTexture, GetMonster());
        }
    }

    /// <summary>
    /// Sets the sprite to the small versus image for the monster, then restarts any TweenPosition
    /// on that sprite.
    /// </summary>
    public static void SetUnitTexture(UI2DSprite unitTexture,MonsterKind unitMonsterKind)
    {
        VersusImages.SetTexture(unitTexture, ref unitMonsterKind, VersusImageKind.Small);
        
        TweenPosition tween = unitTexture.GetComponent<TweenPosition>();
        if (tween != null)
        {
            // Resetting tweenFactor to 0 before PlayForward replays the motion from its start on
            // every selection.
            tween.tweenFactor = 0;
            tween.PlayForward();
            tween.enabled = true;
        }

    }
    public MonsterKind GetMonster()
    {
        return Races.RaceMonster(currentRace);
    }


    /// <summary>
    /// Created by SetPrefsKey. It is used as an int, both in comparisons and as an index into
    /// allowedRaces.
    /// </summary>
    PrefsInt prefsData;
    

    internal void SetPrefsKey(string newPrefKey, bool useSessionPlayer = false)
    {
        // This local list shadows the field and is copied into it by SetAllowedRaces; Race.None
        // always sits at position 0.
        List<Race> allowedRaces = new List<Race>() { Race.None };
        allowedRaces.AddRange(The.setup.AllowedRaces);
        // A key with no stored value starts at 0, which selects Race.None.
        prefsData = new PrefsInt(newPrefKey,0);

        SetAllowedRaces(allowedRaces, useSessionPlayer);
    }

    private void SetAllowedRaces(List<Race> races, bool useSessionPlayer = false)
    {
        allowedRaces = races;
        List<string> keys = new List<string>();
        foreach(Race race in allowedRaces)
        {
            string key = Races.RaceKey(race);
            keys.Add(key);
            // racesDics is not cleared here, so a key that is already present makes Dictionary.Add
            // throw.
            racesDics.Add(key, race);
        }
        list.items = keys;
        // If the stored index is outside the list, the current race is left as it is and only a
        // log line is written.
        if (allowedRaces.Count > prefsData)
        {
            currentRace = allowedRaces[prefsData];

            SetRace(currentRace);

        }
        else
        {
            Debug.Log("Current race not found:" + prefsData);
        }
    }


    /// <summary>
    /// Shows the monster for the race stored under a prefs key, without needing a selector
    /// instance.
    /// </summary>
    public static void GetPrefsTexture(UI2DSprite leftUnit, string newPrefKey, bool useSessionPlayer = false, int maxHeight = 0)
    {
        Race current = Races.GetRaceFromPrefs(newPrefKey);

        MonsterKind playerMonster = Races.RaceMonster(current);
        SetUnitTexture(leftUnit, playerMonster);
    }


}
