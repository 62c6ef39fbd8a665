/*
 * Abstract base for a map level button: on Start it renames its object using a subclass-chosen
 * name, gives the inner button its completed and active graphics, and lets the subclass apply
 * level data. Becoming visible or invisible toggles the inner button.
 */
using UnityEngine;

public abstract class LevelButtonLoaderUnityAbstract : MonoBehaviour
{
    public int subLevelIndex;
    public GameObject textureOnCompleted;
    public GameObject textureOnActive;
    public GameObject activateOnCompleted;
    public int designIndex;

    public LevelButtonNew levelButton;
    protected abstract string GenerateDesiredButtonName();
    public void UpdatePrefabName()
    {
        this.transform.name = GenerateDesiredButtonName();
    }
    void Start()
    {
        UpdateLevelButton();
    }
    public abstract void SetLevelToInternalLevelButton();

    public abstract int GetTotalLevelIndex();

    void OnBecameVisible()
    {
        NGUITools.SetActiveSelf(levelButton.gameObject, true);
    }
    void OnBecameInvisible()
    {
        NGUITools.SetActiveSelf(levelButton.gameObject, false);
    }

    public void UpdateLevelButton(bool sortZ = false)
    {
        CampaignMapUnity map;

        map = CampaignMapUnity.GetInstance();
        if (map != null && map.mapVolume == MapVolume._2D)
        {
            // Only on the main map with sortZ does z become y/100, e.g. y=250 gives z=2.5, so
            // higher buttons get larger z.
            if (sortZ)
            {
                this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, this.transform.localPosition.y / 100);
            }
        }
        else
        {
            // This warning also fires when the map exists but shows another volume.
            Debug.LogWarning("CampaignMap not found yet!");
        }
        UpdatePrefabName();
        if (levelButton != null)
        {
            // Only empty slots are filled, so graphics already set on the inner button are kept.
            if(levelButton.textureOnCompleted == null)
                levelButton.textureOnCompleted = textureOnCompleted;
            if(levelButton.textureOnActive == null)
                levelButton.textureOnActive = textureOnActive;

            SetLevelToInternalLevelButton();
        }
    }

}
