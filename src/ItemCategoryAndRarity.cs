/*
 * Item categories and rarity tiers; each member's integer value follows its declaration order.
 */
using UnityEngine;

public enum ItemCategory
{
    Lighting,
    Seating,
    Tables,
    HiFi,
    TVs,
    Storage,
    HomeAppliances,
    Bedding,
    Sports,
    Medieval,
    Art,
    Plants,
    Misc,
    Deco
}

public enum Rarity
{
    Common,
    Uncommon,
    Rare,
    Unique
}
