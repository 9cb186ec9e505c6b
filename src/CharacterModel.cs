/*
 * Holds one character's stats, bonus items, budget and sprite, built from a comma-separated line.
 * The sprite is loaded from Resources using the path given in that line.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterModel
{
    public string name;
    public int utility;
    public int coziness;
    public int luxury;
    public int storageCapacity;
    public int hiTech;
    public string[] bonusItems;
    public int budget;

    public string resourcePath;
    public Sprite sprite;

    public static CharacterModel fromCSVLine(string line)
    {   
        string[] fields = line.Split(',');

        string name = fields[0];
        // Columns 1 to 4 are never read. Counting from 0, stats come from columns 5 to 9, bonus
        // items from 10, budget from 11 and the sprite path from 12. Because the line is split on
        // every comma, no field may contain a comma itself.
        int utility = Int32.Parse(fields[5]);
        int coziness = Int32.Parse(fields[6]);
        int luxury = Int32.Parse(fields[7]); 
        int storageCapacity = Int32.Parse(fields[8]);
        int hiTech = Int32.Parse(fields[9]);
        // Several bonus items share one column, separated by semicolons.
        string[] bonusItems = fields[10].Split(';');
        int budget = Int32.Parse(fields[11]);
        string resourcePath = fields[12];

        return new CharacterModel(name, utility, coziness, luxury, storageCapacity, hiTech, bonusItems, budget, resourcePath);
    }

    public CharacterModel(string name, int utility, int coziness, int luxury, int storageCapacity, int hiTech, string[] bonusItems, 
        int budget, string resourcePath)
    {
        this.name = name;
        this.utility = utility;
        this.coziness = coziness;
        this.luxury = luxury;
        this.storageCapacity = storageCapacity;
        this.hiTech = hiTech;
        this.bonusItems = bonusItems;
        this.budget = budget;

        DefinePath(resourcePath);
    }

    private void DefinePath(string path)
    {
        resourcePath = path;
        sprite = Resources.Load<Sprite>(path);
    }
}
