/*
 * Hero sub menu with no behaviour beyond its BelviriaSubMenu base.
 */
using UnityEngine;

public class BelviriaHeroSubMenuEquipment : BelviriaSubMenu
{
    public BelviriaHeroSubMenuEquipment() {}
}
