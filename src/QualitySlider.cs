/*
 * Lets the player pick a graphics quality level on a stepped slider and switch automatic quality
 * detection on or off. Awake builds three maps from QualityDetection's allowed levels: quality
 * value to localized name, slider step to quality value, and quality value to slider step. It then
 * sets the slider's step count and wires the slider and the checkbox. Moving the slider only
 * records the choice and updates the label. The choice is handed to QualityDetection when the
 * component is disabled or destroyed, and only if it differs from the current level.
 */
using UnityEngine;
using System.Collections.Generic;

public class QualitySlider : MonoBehaviour 
{
    public UIProgressBar slider;
    public UIToggle AutoDetectCheckbox;
    public UILabel QualityLabel;
    /// <summary>
    /// Holds a quality value as an int, not a slider step index; Awake seeds it with the current
    /// level.
    /// </summary>
    private int selectedQualityLevel = 0;
    private Dictionary<int, string> qualityNames = new Dictionary<int, string>();
    /// <summary>
    /// These two maps translate between slider step indexes and quality values; steps follow the
    /// order in which GetAllowedQualityLevels returns the levels.
    /// </summary>
    private Dictionary<int, int> qualityNamesNumbToQualityMap = new Dictionary<int, int>();
    private Dictionary<Quality, int> qualityNamesQualityToNumbMap = new Dictionary<Quality, int>();

    void Awake()
    {
        if (slider == null)
        {
            slider = GetComponent<UIProgressBar>();
        }

        if (slider == null)
        {
            Debug.LogError("No slider found!");
            return;
        }
        
        
        selectedQualityLevel = QualityDetection.GetLevel();
        // counter is the slider step index for the level being added.
        int counter = 0;
        foreach(Quality qualityLevel in QualityDetection.GetAllowedQualityLevels()) {
            qualityNames.Add((int)qualityLevel, QualityDetection.Localize(qualityLevel));
            qualityNamesNumbToQualityMap.Add(counter, (int)qualityLevel);
            qualityNamesQualityToNumbMap.Add(qualityLevel, counter);
            counter++;
        }
        slider.numberOfSteps = qualityNames.Count;
        QualityLabel.text = string.Format(Localization.Get("QualityName"), qualityNames[QualityDetection.GetLevel()]);
        EventDelegate.Set(slider.onChange, OnQualityChange);
        EventDelegate.Set(AutoDetectCheckbox.onChange, ToggleAutoDetect);
        
        SetAutoddetectQualityValue();
        SetQualityValue();
    }

    void OnDisable()
    {
        Debug.Log("On destroy");
        ApplyQualityLevel();
    }
    void OnDestroy()
    {
        Debug.Log("On destroy");
        ApplyQualityLevel();
    }
    
    private void SetQualityValue() 
    {
        slider.value = ConvertQualityIntoToSliderValue(QualityDetection.GetQualityLevel());
    }
    private void SetAutoddetectQualityValue()
    {
        AutoDetectCheckbox.value = QualityDetection.IsAutotuneQuality();
    }

    public void ToggleAutoDetect() 
    {
        QualityDetection.SetAutotuneQuality(UIToggle.current.value);
    }
    public void OnQualityChange() 
    {
        selectedQualityLevel = ConvertSliderValueToQualityInt(UIProgressBar.current.value);
        UpdateQualityLevelName();
    }
    
    int ConvertSliderValueToQualityInt(float value)
    {
        int numberOfSteps = qualityNames.Count  - 1;
        // With four allowed levels numberOfSteps is 3, so a slider value of 0.4 gives
        // RoundToInt(1.2) = 1, the second allowed level.
        int stepNumber = Mathf.RoundToInt(numberOfSteps * value);
        return qualityNamesNumbToQualityMap[stepNumber];
    }
    float ConvertQualityIntoToSliderValue(Quality value)
    {
        int numberOfSteps = qualityNames.Count - 1;
        int stepNumber = qualityNamesQualityToNumbMap[value];
        // This is the inverse mapping: with four allowed levels, step 2 gives 2 / 3, about 0.67.
        return stepNumber*1.0f / numberOfSteps;
    }
    void UpdateQualityLevelName() 
    {
        QualityLabel.text = qualityNames[selectedQualityLevel];
    }

    void ApplyQualityLevel() 
    {
        int oldQuality = QualityDetection.GetLevel();
        // Only a changed level is passed to SetQuality; OnDisable and OnDestroy both call this, so
        // a single teardown can reach it twice.
        if (oldQuality != selectedQualityLevel) 
        {
            QualityDetection.SetQuality(selectedQualityLevel, false, true);
        }
    }
}
