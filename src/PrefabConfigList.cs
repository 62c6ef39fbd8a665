/*
 * Unity component holding an inspector-assigned list of PrefabConfig components.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabConfigList : MonoBehaviour
{
    public List<PrefabConfig> PrefabConfigs;
}
