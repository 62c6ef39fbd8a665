/*
 * Base for minimap components, which receive the level config to show through SetLevelConfig.
 */
using UnityEngine;

public abstract class MinimapAbstract : MonoBehaviour
{
	internal abstract void SetLevelConfig(LevelConfigAbstract newlevelConfig);
}
