using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ItemList : MonoBehaviour
{
    public string path;
    public List<ItemModel> items = new List<ItemModel>();
    public GameObject itemTemplate;

    /// <summary>
    /// The first line is treated as a header and skipped. An item is appended for each remaining
    /// line, so calling this twice duplicates them.
    /// </summary>
    public void LoadItems()
    {
        int lineNumber = 0;
        string[] lines = File.ReadAllLines(path);
        foreach (String line in lines)
        {
            if (lineNumber > 0)
            {
                items.Add(ItemModel.FromCSVLine(line));
            }
            lineNumber++;
        }
    }

    public Item InstantiateItem(ItemModel target, Vector3 position)
    {
        GameObject g = Instantiate(itemTemplate, position, Quaternion.identity, transform);
        g.name = target.name;
        g.GetComponent<SpriteRenderer>().sprite = target.sprite;
        Item item = g.GetComponent<Item>();
        item.model = target;
        return item;
    }
}
