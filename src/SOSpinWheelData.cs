/*
 * ScriptableObject asset describing one spin-wheel slot: an id, an icon, the material reward it
 * grants and the scale applied to its image. An inspector button renames the asset after its id.
 */
using UnityEngine;
using HGC;
using EasyEditor;

[CreateAssetMenu(menuName = "Custom Assets/Spin Wheel Asset")]
[System.Serializable]
public class SOSpinWheelData : ScriptableObject
{
	#region Basic Settings
	[Inspector(group = "Basic Settings")]
	public string id;
	[Sprite] public Sprite icon;

	[Space(20)]
	public BelviriaMaterialData itemReward;

    [Image(alignement = ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";

    public Vector3 imageScale = Vector3.one;
    #endregion

    #region For Editor
    [Inspector]
    public void ChangeFileNameBasedOnID()
    {
        string newName = string.Empty;

        if (string.IsNullOrEmpty(id))
        {
            newName = "New Spin Wheel";
        }
        else
        {
            newName = id;
        }

        // An empty or null id gives the placeholder name instead of a blank asset name.
        this.name = newName;
    }

    #endregion
}
