/*
 * Fills one cart row's icon, name and euro price from an item model and renames its GameObject
 * with a prefix.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShoppingCartItem : MonoBehaviour
{
    public Image icon;
    public Text nameText;
    public Text priceText;

    public void SetItem(ItemModel item)
    {
        this.gameObject.name = "CartItem: "+item.name;
        icon.sprite = item.sprite;
        nameText.text = item.name;
        priceText.text = item.cost + "€";
    }
}
