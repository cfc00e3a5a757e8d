/*
 * Plays a pooled particle burst when the crafting-finished dialog opens and the select sound when
 * it closes.
 */
using UnityEngine;
using PathologicalGames;
using TMPro;
using UnityEngine.UI;

public class BelviriaCraftingFinishDialog : BelviriaCustomDialog {
    public Transform craftingParticleParent;
    public Transform craftingParticle;
    public Image craftBG;
    public Image craftItemImg;
    public TextMeshProUGUI craftItemNameText;
    public TextMeshProUGUI craftItemQuantity;

    private SpawnPool uiPool;

    public override void Activate() {
        base.Activate();
        if (uiPool == null)
            uiPool = PoolManager.Pools["UI"];

        Transform t = uiPool.Spawn(craftingParticle);
        // Parenting without keeping world position places the particle at the anchor; detaching
        // while keeping world position leaves it there when the dialog moves.
        t.SetParent(craftingParticleParent, false);
        t.SetParent(null, true);
    }

    public override void Deactivate() {
        base.Deactivate();
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }
}
