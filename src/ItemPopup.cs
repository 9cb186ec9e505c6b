/*
 * Shows a name-and-price popup for an item; the panel starts hidden and Dismiss hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPopup : MonoBehaviour
{
    public GameObject popupPanel;
    public Text nameText;
    public Text priceText;

    private ItemModel lastItem;

    void Start()
    {
        popupPanel.SetActive(false);
    }

    public void Display(ItemModel item)
    {
        // Redraws only for a different item or after the panel was hidden, so calling this every
        // frame for the same item does no work.
        if(item != lastItem || !popupPanel.activeSelf)
        {
            Display(item.name, item.cost);
            lastItem = item;
        }
    }
    public void Display(string name, int cost)
    {
        nameText.text = name;
        priceText.text = cost + "€";
        popupPanel.SetActive(true);
    }

    public void Dismiss()
    {
        popupPanel.SetActive(false);
    }
}
