/*
 * Keeps a stack of cart row widgets and a wallet label in step with the global cart model on every
 * fixed update. Each new model item becomes a row placed below the last one, and the stack then
 * slides upward by moveStep per step toward cartOffset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShoppingCart : MonoBehaviour
{
    public ShoppingCartItem itemTemplate;
    public Text walletText;
    public Vector2 cartOffset = new Vector2(-10, 10);
    public float spacing = 5f;
    public float moveStep = 1f;

    private List<ShoppingCartItem> itemsInCart = new List<ShoppingCartItem>();

    // Start is called before the first frame update
    void Start()
    {

    }

    void FixedUpdate()
    {
        CharacterModel charModel = GlobalContainer.INSTANCE.Character;
        GlobalContainer.ShoppingCart cartModel = GlobalContainer.INSTANCE.Cart;

        if(charModel != null)
        {
            // Shows the remaining budget when a character is set, for example budget 500 and cart
            // total 320 gives 180€, otherwise the running total.
            walletText.text = (charModel.budget - cartModel.GetTotalCost()) + "€";
        }
        else
        {
            walletText.text = cartModel.GetTotalCost() + "€";
        }

        // Add extra items from the model to the cart
        ItemModel[] shoppingCartItems = cartModel.GetItems();
        // Rows match model items by index and are only ever appended, so at most one new row
        // appears per fixed step.
        if(shoppingCartItems.Length > itemsInCart.Count)
        {
            ShoppingCartItem newItem = InstantiateItem(shoppingCartItems[itemsInCart.Count]);
            AddItem(newItem);
        }

        UpdateItemPositions();
    }



    private ShoppingCartItem InstantiateItem(ItemModel model)
    {
        ShoppingCartItem newItem = Instantiate(itemTemplate, this.transform);
        newItem.gameObject.name = model.name;
        newItem.SetItem(model);

        return newItem;
    }

    private void UpdateItemPositions()
    {
        float topMost = cartOffset.y;
        foreach (ShoppingCartItem item in itemsInCart)
        {
            topMost = Mathf.Min(item.GetComponent<RectTransform>().anchoredPosition.y);
        }
        // The loop above leaves topMost at the last row's y, since Mathf.Min with one value
        // returns it; while that row is below cartOffset.y every row rises by moveStep, so from y
        // 7 with offset 10 and step 1 it takes three steps.
        if(topMost < cartOffset.y)
        {
            foreach (ShoppingCartItem item in itemsInCart)
            {
                item.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, moveStep);
            }
        }
    }

    private void AddItem(ShoppingCartItem newItem)
    {

        RectTransform rectTransform = newItem.gameObject.GetComponent<RectTransform>();
        float height = rectTransform.rect.height;
        float topMost = cartOffset.y;

        foreach (ShoppingCartItem item in itemsInCart)
        {
            topMost = Mathf.Min(item.GetComponent<RectTransform>().anchoredPosition.y);
        }

        // The new row sits spacing plus its own height below the last row: last y 10, spacing 5
        // and height 40 give y -35.
        rectTransform.anchoredPosition = new Vector2(cartOffset.x, topMost - (spacing + height));

        itemsInCart.Add(newItem);
    }
}
