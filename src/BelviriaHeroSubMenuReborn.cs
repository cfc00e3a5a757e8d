/*
 * Hero sub menu that, on activation, runs the base activation and looks up the selected player's
 * saved character for the unit.
 */
using UnityEngine;

public class BelviriaHeroSubMenuReborn : BelviriaSubMenu
{
    public BelviriaHeroSubMenuReborn() {}

    public override void Activate(SOUnitData data)
    {
        base.Activate(data);

        BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
        BelviriaSaveCharacter charData = playerData.GetCharacterData(data.id);
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }
}
