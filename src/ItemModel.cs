/*
 * Holds one item's stats and sprite, built from one comma-separated line. FromCSVLine splits the
 * line, parses twelve fields in a fixed order, and maps the category and rarity text to enum
 * values before calling the constructor. The constructor loads the sprite from Resources through
 * the given path. IsValid then reports whether that load worked, so callers can drop items that
 * have no image. An unknown category or rarity, a non-numeric number field or too few fields
 * throws instead of returning an item.
 */
using UnityEngine;

[System.Serializable]
public class ItemModel
{
    public string name;
    public ItemCategory category;
    public int utility;
    public int coziness;
    public int luxury;
    public int storageCapacity;
    public int hiTech;
    public string resourcePath;
    public Sprite sprite;
    public int cost;
    public int size;
    public Rarity rarity;
    public int complexity;

    public static ItemModel FromCSVLine(string line)
    {
        // The split is plain, with no quoting, so no field may contain a comma: one extra comma
        // shifts every later field by one.
        string[] splits = line.Split(',');
        //itemName,category,utility,coziness,luxury,storageCapacity,hiTech,resourcePath,cost,size,rarity,complexity
        string name = splits[0];
        ItemCategory category = DetermineCategory(splits[1]);
        int utility = int.Parse(splits[2]);
        int coziness = int.Parse(splits[3]);
        int luxury = int.Parse(splits[4]);
        int storageCapacity = int.Parse(splits[5]);
        int hiTech = int.Parse(splits[6]);
        string resourcePath = splits[7];
        int cost = int.Parse(splits[8]);
        int size = int.Parse(splits[9]);
        Rarity rarity = DetermineRarity(splits[10]);
        int complexity = int.Parse(splits[11]);
        return new ItemModel(
            name,
            category,
            utility,
            coziness,
            luxury,
            storageCapacity,
            hiTech,
            resourcePath,
            cost,
            size,
            rarity,
            complexity
        );
    }

    private static Rarity DetermineRarity(string rarity)
    {
        // Matching is exact and case-sensitive, so "common" throws.
        switch (rarity)
        {
            case "Common": return Rarity.Common;
            case "Uncommon": return Rarity.Uncommon;
            case "Rare": return Rarity.Rare;
            case "Unique": return Rarity.Unique;
        }
        throw new System.Exception("Unknown Rarity: " + rarity);
    }

    private static ItemCategory DetermineCategory(string category)
    {
        switch (category)
        {
            case "Art": return ItemCategory.Art;
            case "Bedding": return ItemCategory.Bedding;
            case "HiFi": return ItemCategory.HiFi;
            case "HomeAppliances": return ItemCategory.HomeAppliances;
            case "Lighting": return ItemCategory.Lighting;
            case "Medieval": return ItemCategory.Medieval;
            case "Misc": return ItemCategory.Misc;
            case "Plants": return ItemCategory.Plants;
            case "Seating": return ItemCategory.Seating;
            case "Sports": return ItemCategory.Sports;
            case "Storage": return ItemCategory.Storage;
            case "Tables": return ItemCategory.Tables;
            case "TVs": return ItemCategory.TVs;
            case "Deco": return ItemCategory.Deco;
        }
        throw new System.Exception("Unknown Category: " + category);
    }

    public ItemModel(string name, ItemCategory category, int utility, int coziness, int luxury, int storageCapacity, int hiTech, string resourcePath, int cost, int size, Rarity rarity, int complexity)
    {
        this.name = name;
        this.category = category;
        this.utility = utility;
        this.coziness = coziness;
        this.luxury = luxury;
        this.storageCapacity = storageCapacity;
        this.hiTech = hiTech;
        // The sprite is loaded here during construction, so every ItemModel tries to load its
        // image as soon as it is created.
        DefinePath(resourcePath);
        this.cost = cost;
        this.size = size;
        this.rarity = rarity;
        this.complexity = complexity;
    }

    private void DefinePath(string path)
    {
        resourcePath = path;
        // Resources.Load takes a path relative to a Resources folder without a file extension, and
        // returns null when nothing matches. The item is still built in that case, and IsValid
        // returns false.
        sprite = Resources.Load<Sprite>(resourcePath);
        if (sprite == null)
        {
            Debug.LogWarning("Could not load sprite " + resourcePath);
        }
    }

    public bool IsValid()
    {
        return sprite != null;
    }
}
