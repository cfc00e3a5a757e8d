using UnityEngine;
using UnityEngine.UI;
using HGC;

/// <summary>
/// One chapter's stretch of the world map: its level buttons, and the two placeholders whose
/// background images BelviriaMapLevelSelectionController loads while they are near the view.
/// </summary>
public class BelviriaMapList : MonoBehaviour
{
    public BelviriaChapterData chapterData;
    public LevelDifficulty levelDifficulty;
    public BelviriaMapLevelList[] levelList;

    /// <summary>
    /// Each placeholder is named after its image under Resources/GameMaps/ChapterMaps.
    /// </summary>
    public Transform backgroundBottom, backgroundUpper;

    /// <summary>
    /// The loaded images and their instances, null while not loaded.
    /// </summary>
    [System.NonSerialized] public Image currentImgA, currentImgB;
    [System.NonSerialized] public GameObject currentImgAGO, currentImgBGO;
}
