using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Hero training menu controller.
/// </summary>
public class BelviriaHeroTrainingMenu : BelviriaMenu {
    /// <summary>
    /// Only forwards to the base menu with the same animate flag.
    /// </summary>
    public override void Activate( GameObject lastActiveGO , bool animate = true) {
        base.Activate( lastActiveGO , animate);
    }
}
