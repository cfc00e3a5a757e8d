using UnityEngine;

/// <summary>
/// News list opened from the village. Every news entry of the database is listed, and choosing
/// one opens its link.
/// </summary>
public class BelviriaMenuNews : BelviriaMenu {
    public BelviriaNewsScrollView newsScrollView;

    public void Activate( GameObject lastActiveGO ) {
        base.Activate( lastActiveGO , true );
        newsScrollView.LoadData();
        newsScrollView.NormalizePosition();
    }

    public override void Deactivate() {
        base.Deactivate();
        newsScrollView.RemoveAllData();
    }

    /// <summary>
    /// An entry without a url only plays the sound.
    /// </summary>
    public void OnItemClick(BelviriaNewsCellViewData cellData) {
        if ( BelviriaResource.core != null ) {
            BelviriaResource.core.PlaySelectSFX();
        }

        if ( !string.IsNullOrEmpty(cellData.data.url) ) {
            Application.OpenURL(cellData.data.url);
        }
    }
}
