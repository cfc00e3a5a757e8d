/*
 * Runs a help dialog with two views: a category list and a paged content viewer. Picking a
 * category collects every help entry in the game database whose category matches, spawns one page
 * indicator per entry from the "UI" pool, and shows the first page. The next and previous buttons
 * step through the pages. Going back despawns the indicators, clears the collected entries and
 * returns to the category list. The uiPool reference is fetched in Activate, so category clicks
 * rely on Activate having run first.
 */
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaHelpMenu : BelviriaCustomDialog {
    public static BelviriaHelpMenu core;

    public Transform categoryViewTF;
    public Transform categoryContentTF;

    public BelviriaHelpCategoryScrollView scrollView;

    [Header("Category Content")]
    public Transform indNumRoot;
    public Transform indContainer;
    public SOHelpCategoryData selectedHelpCategoryData;
    public TMPro.TextMeshProUGUI contentName;
    /// <summary>
    /// Holds one page indicator per entry in helpContentData, in the same order, and indicator i is
    /// lit when curContentIndex equals i.
    /// </summary>
    private List<BelviriaIndItem> inds = new List<BelviriaIndItem>();
    public UnityEngine.UI.Image contentImg;
    public TMPro.TextMeshProUGUI numLabel;
    public TMPro.TextMeshProUGUI contentDesc;
    public Button prevButton;
    public Button nextButton;
    /// <summary>
    /// curContentIndex ranges from 0 to maxContentIndex - 1, because maxContentIndex holds the
    /// entry count rather than the last index.
    /// </summary>
    private int curContentIndex;
    private int maxContentIndex;
    public GameObject noImgCont;
    public Button backToCategoryButton;
    private List<SOHelpData> helpContentData = new List<SOHelpData>();

    private SpawnPool uiPool;

    public override void Activate() {
        base.Activate();
        uiPool = PoolManager.Pools["UI"];

        categoryViewTF.gameObject.SetActive(true);
        categoryContentTF.gameObject.SetActive(false);
        noImgCont.gameObject.SetActive(false);
        scrollView.LoadData();
        core = this;
    }

    public override void Deactivate() {
        core = null;
        base.Deactivate();
        BelviriaResource.core.PlayCancelSFX();
    }

    public void OnCategoryItemClicked(BelviriaHelpCategoryCellViewData catData) {
        selectedHelpCategoryData = catData.data;
        // The previous category's indicators and entries are cleared first, so the list holds only
        // this category's entries even when the same category is picked twice.
        RemoveAllInds();
        RemoveAllContent();
        int a = SOGameDatabase.core.allHelpData.Length;
        for (int i = 0; i < a; i++) {
            // Entries are matched by reference to the selected category asset.
            if ( SOGameDatabase.core.allHelpData[i].category == selectedHelpCategoryData ) {
                helpContentData.Add(SOGameDatabase.core.allHelpData[i]);
            }
        }
        curContentIndex = 0;
        maxContentIndex = helpContentData.Count;
        if ( maxContentIndex == 0 ) {
            return;
        }
        for ( int i = 0; i < maxContentIndex;i++) {
            BelviriaIndItem ind = uiPool.Spawn(indNumRoot).GetComponent<BelviriaIndItem>();
            // Passing false keeps the pooled item's local layout instead of preserving its world
            // position under the new parent.
            ind.transform.SetParent(indContainer,false);
            ind.transform.localScale = Vector3.one;
            inds.Add(ind);
        }

        categoryViewTF.gameObject.SetActive(false);
        categoryContentTF.gameObject.SetActive(true);

        // A category with no entries returns above and stays on the category view, so the first
        // page lookup always has an entry.
        UpdateContentView();
        BelviriaResource.core.PlaySelectSFX();
    }

    private void UpdateContentView() {
        SOHelpData helpData= helpContentData[curContentIndex];
        if ( helpData.icon != null ) {
            contentImg.sprite = helpData.icon;
            contentImg.gameObject.SetActive(true);
            noImgCont.gameObject.SetActive(false);
        }
        else {
            contentImg.gameObject.SetActive(false);
            noImgCont.gameObject.SetActive(true);
        }
        contentName.text = helpData.helpName;
        // The page count is 1-based, so index 0 of 3 entries reads "(1/3)".
        numLabel.text = "(" + (curContentIndex + 1).ToString() + "/" + maxContentIndex.ToString() + ")";
        contentDesc.text = helpData.description;
        // With a single entry both buttons are disabled, since index 0 is also the last index.
        prevButton.interactable = curContentIndex == 0 ? false : true;
        nextButton.interactable = curContentIndex == maxContentIndex - 1 ? false : true;
        UpdateIndView();
    }

    private void UpdateIndView() {
        int a = inds.Count;
        for ( int i = 0; i < a; i++) {
            inds[i].SetON(curContentIndex == i);
        }
    }

    public void OnBackToCategoryTriggered() {

        RemoveAllInds();
        RemoveAllContent();

        categoryViewTF.gameObject.SetActive(true);
        categoryContentTF.gameObject.SetActive(false);
        if ( BelviriaResource.core != null ) {
            BelviriaResource.core.PlayCancelSFX();
        }
    }

    public void OnNextContent() {
        // The index is clamped at the last page, but the view still refreshes and the sound still
        // plays at the boundary.
        if ( curContentIndex < maxContentIndex - 1 ) {
            curContentIndex++;
        }
        UpdateContentView();
        if ( BelviriaResource.core != null ) {
            BelviriaResource.core.PlayItemSelectSFX();
        }
    }

    public void OnPreviousContent() {
        if( curContentIndex > 0 ) {
            curContentIndex--;
        }
        UpdateContentView();
        if ( BelviriaResource.core != null ) {
            BelviriaResource.core.PlayItemSelectSFX();
        }
    }

    private void RemoveAllInds() {
        while(inds.Count > 0 ) {
            // Only indicators the pool still tracks are despawned. Each one is still detached and
            // removed from the list, so the loop always ends.
            if(uiPool.IsSpawned( inds[0].transform)) {
                uiPool.Despawn( inds[0].transform );
            }
            inds[0].transform.SetParent(null);
            inds.RemoveAt(0);
        }
        inds.Clear();
    }

    private void RemoveAllContent() {
        helpContentData.Clear();
        // Restores the image-visible default so the next view starts from a known state before
        // UpdateContentView picks the icon or the placeholder.
        contentImg.gameObject.SetActive(true);
        noImgCont.gameObject.SetActive(false);
    }
}
