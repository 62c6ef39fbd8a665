/*
 * Unity component, also run in edit mode, holding inspector-assigned lists of popups, dialog face
 * textures, music tracks and large and small versus images.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class PrefabConfig : MonoBehaviour
{
    [Outdated("Now must set PopupManager in GuiSettings")]
    public List<IngamePopup> Popups;
    public List<Texture2D> DialogFaces;
    [Outdated("Now must set MusicManager in GuiSettings")]
    public List<MusicConfig> MusicTracks;
    public List<MonsterTextureAlternative> VersusImages;
    public List<MonsterTextureAlternative> SmallVersusImages;
}
