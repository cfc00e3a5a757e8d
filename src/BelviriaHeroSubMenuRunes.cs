/*
 * Passes the activated unit to every rune list entry so each fills itself; the array length
 * decides how many entries are updated.
 */
using UnityEngine;

public class BelviriaHeroSubMenuRunes : BelviriaSubMenu
{
    public BelviriaHeroInfoRuneList[] runeList;

    public override void Activate(SOUnitData data)
    {
        base.Activate(data);
        int len = runeList.Length;
        for (int i = 0; i < len; i++)
        {
            runeList[i].SetData(data);
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }
}
