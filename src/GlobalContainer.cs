/*
 * A single holder, reached through INSTANCE, that carries the chosen character and the shopping
 * cart beyond any one scene. The cart keeps a running cost total as items are added and can sum
 * every stat of its items on demand.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalContainer
{
    public static readonly GlobalContainer INSTANCE = new GlobalContainer();

    public ShoppingCart Cart { get; }
    public CharacterModel Character { get; set; }

    private GlobalContainer()
    {
        Cart = new ShoppingCart();
    }

    public class ShoppingCart
    {
        private List<ItemModel> items = new List<ItemModel>();
        /// <summary>
        /// This sum is updated inside AddItems, so GetTotalCost needs no loop.
        /// </summary>
        private int totalCost = 0;

        public void AddItems(ItemModel item)
        {
            items.Add(item);
            totalCost += item.cost;
        }

        public ItemModel[] GetItems()
        {
            return items.ToArray();
        }

        public int GetTotalCost()
        {
            return totalCost;
        }

        public TotalScores CalculateTotalScores()
        {
            TotalScores scores = new TotalScores();
            foreach (ItemModel item in items)
            {
                scores.utility += item.utility;
                scores.coziness += item.coziness;
                scores.luxury += item.luxury;
                scores.storageCapacity += item.storageCapacity;
                scores.hiTech += item.hiTech;
                // Names go into a set, so repeated copies of an item count once here, while their
                // stats and cost still add up each time.
                scores.items.Add(item.name);

                scores.totalCost += item.cost;
            }

            return scores;
        }
    }

    public class TotalScores
    {
        public int utility;
        public int coziness;
        public int luxury;
        public int storageCapacity;
        public int hiTech;
        public int totalCost;

        public HashSet<string> items = new HashSet<string>();
    }
}
