/*
 * Fills and shows a results panel that sets the current character's five wanted scores beside the
 * cart's totals and a count of bonus items bought; Start hides the panel until Show is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultPanelPopup : MonoBehaviour
{
    public GameObject panel;
    public Text charNameText;
    public Text requiredValues;
    public Text actualValues;

    void Start()
    {
        Dismiss();
    }

    void Update()
    {
        
    }

    public void Show()
    {
        CharacterModel model = GlobalContainer.INSTANCE.Character;
        charNameText.text = model.name;

        GlobalContainer.TotalScores scores = GlobalContainer.INSTANCE.Cart.CalculateTotalScores();
        string required = "I wanted\n"+model.utility+"\n"+model.coziness+"\n"+model.luxury+"\n"+model.storageCapacity+"\n"+model.hiTech;
        int bonusItems = 0;
        // Counts each bonus name that appears in the cart's item list, so the actual column has
        // one more row than the required one.
        foreach(string item in model.bonusItems)
        {
            if (scores.items.Contains(item)) bonusItems++;
        }
        string actual = "You got met\n"+scores.utility+"\n"+scores.coziness+"\n"+scores.luxury+"\n"+scores.storageCapacity+"\n"+scores.hiTech+"\n"+bonusItems;

        requiredValues.text = required;
        actualValues.text = actual;

        panel.SetActive(true);

    }

    public void Dismiss()
    {
        panel.SetActive(false);
    }
}
