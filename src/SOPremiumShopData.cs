using UnityEngine;
using HGC;
using EasyEditor;

#if UNITY_EDITOR

using UnityEditor;
using EasyEditor;
#endif

[CreateAssetMenu(menuName ="Custom Assets/Premium Shop Asset")]
[System.Serializable]
public class SOPremiumShopData : ScriptableObject
{
    #region Basic Settings
    [Inspector(group = "Basic Settings")]
    public string id;
    [Sprite] public Sprite icon;
    public string name;
    public string description;
    public ItemSubCategory itemSubCategory;
    [Visibility("itemSubCategory", ItemSubCategory.VIP)] public VIPType vipType;
    [Visibility("itemSubCategory", ItemSubCategory.VIP)] public BelviriaMaterialData[] rewards;
    [Visibility("itemSubCategory", ItemSubCategory.VIP)] public BelviriaMaterialData[] dailyRewards;
    [Visibility("itemSubCategory", ItemSubCategory.VIP)] public Sprite customCG;
    [Visibility("itemSubCategory", ItemSubCategory.VIP)] public Sprite customBaloonImg;
    [Visibility("itemSubCategory", ItemSubCategory.VIP)] public Sprite customDecalSpark;
    [Visibility("itemSubCategory", ItemSubCategory.VIP)] public string customText;
    public BelviriaMaterialShopData shopItemData;
    public int bonusQuantity;
    public float usdPrice;
    public bool isSale;
    [Range(0, 100)] [Visibility("isSale")] public float salePercentage;
    public bool IsBestDeal = false;
    public bool IsBestSeller = false;
    public bool IsLimited = false;
    [Image(alignement = ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";
    [Visibility("itemSubCategory", ItemSubCategory.VIP)] public Color customBGColor = Color.white;

    [Inspector]
    public void ChangeFileNameBasedOnPremiumShopID()
    {
        string newName = string.Empty;

        if (string.IsNullOrEmpty(id))
        {
            newName = "New Premium Shop Item";
        }
        else
        {
            newName = id;
        }

        base.name = newName;
    }

    #endregion

}
