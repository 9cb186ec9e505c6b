using UnityEngine;

/// <summary>
/// An item for sale on a shelf cell. A shopper locks it while inspecting it; once bought it stays on
/// the shelf but is no longer for sale.
/// </summary>
public class Item : Entity
{
    public ItemModel model;
    public bool locked;
    public bool bought;

    public Item() : base(Type.ITEM)
    {

    }

    public override void Step()
    {

    }

    public ItemModel Buy()
    {
        bought = true;
        return model;
    }

    /// <summary>
    /// Fails when another shopper is inspecting the item or it has been bought.
    /// </summary>
    public bool LockItem()
    {
        if (locked || bought)
        {
            return false;
        }
        locked = true;
        return true;
    }

    public void UnlockItem()
    {
        locked = false;
    }
}
