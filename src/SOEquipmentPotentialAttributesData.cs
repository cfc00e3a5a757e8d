/*
 * Defines the potential attribute table for one item subcategory as a list of grades. Each grade
 * pairs a grade tier with an array of attribute bonus entries. Three editor buttons keep the data
 * tidy: one labels each grade with its tier name, one fills zero bonus values with a default, and
 * one renames the asset after its id.
 */
using System;
using UnityEngine;

/// <summary>
/// Equipment potential attributes Scriptable Object data.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/Equipment Potential Attributes Asset")]
public class SOEquipmentPotentialAttributesData : ScriptableObject
{
    [Serializable]
    public class Grade
    {
        /// <summary>
        /// Hidden in the Inspector and written only by UpdateAllGradeElementName.
        /// </summary>
        [HideInInspector]
        public string _name;
        public HGC.GradeTier grade;
        public BelviriaAttributesBonusData[] randAttributeData;
    }

    [EasyEditor.Inspector(group = "Basic Settings")]
    public HGC.ItemSubCategory id;
    [EasyEditor.Sprite]
    public Sprite icon;
    public Grade[] grades;

    [EasyEditor.Image(alignement = EasyEditor.ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";
    public Color color = Color.white;

    /// <summary>
    /// Renames every grade element after its grade.
    /// </summary>
    [EasyEditor.Inspector]
    public void UpdateAllGradeElementName()
    {
        var total = grades.Length;
        for (var i = 0; i < total; i++)
        {
            grades[i]._name = grades[i].grade.ToString();
        }
    }

    [EasyEditor.Inspector]
    public void FillAllGradesAttributeBonusDataValue()
    {
        var total = grades.Length;
        for (var i = 0; i < total; i++)
        {
            var total2 = grades[i].randAttributeData.Length;
            if (total2 > 0)
            {
                for ( var j = 0; j < total2; j++)
                {
                    // Only zero values are replaced, so values set by hand are kept: bonus values
                    // of 0 and 250 become 1000 and 250. Running it again changes nothing.
                    if (grades[i].randAttributeData[j].value == 0)
                    {
                        grades[i].randAttributeData[j].value = 1000;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called when id is changed.
    /// </summary>
    [EasyEditor.Inspector]
    public void ChangeFileNameBasedOnID()
    {
        string fileName = string.Empty;
        if (string.IsNullOrEmpty(id.ToString()))
            fileName = "New Equipment Potential Attributes";
        else
            fileName = id.ToString();

        name = fileName;
    }
}
