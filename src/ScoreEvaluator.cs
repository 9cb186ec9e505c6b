using UnityEngine;

public class ScoreEvaluator : MonoBehaviour
{
    public float finalScore;


    // Start is called before the first frame update
    void Start()
    {
        CharacterModel character = GlobalContainer.INSTANCE.Character;
        GlobalContainer.TotalScores scores = GlobalContainer.INSTANCE.Cart.CalculateTotalScores();
        finalScore = Evaluate(character, scores);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Lower is better: mean squared gap between totals and wishes, scaled by budget and
    /// favourites.
    /// </summary>
    public float Evaluate(CharacterModel character, GlobalContainer.TotalScores scores)
    {
        //Get the differences 
        int charDiffUtility = scores.utility - character.utility;
        int charDiffCoziness = scores.coziness - character.coziness;
        int charDiffLuxury = scores.luxury - character.luxury;
        int charDiffStorageCapacity = scores.storageCapacity - character.storageCapacity;
        int charDiffHiTech = scores.hiTech - character.hiTech;

        // The share of the budget left, as a float: budget 100 and cost 50 give 0.5.
        float budgetAdjustment = (float)(character.budget -scores.totalCost) / character.budget;
        // count number of favorite items 
        int fav = 0;
        foreach(string s in character.bonusItems){
            if(scores.items.Contains(s))
                fav++; 
        }

        // Example: gaps 1,2,0,0,1 give 6/5 = 1.2; with half the budget left (0.5) it becomes 1.08.
        float finalScore = (Mathf.Pow(charDiffUtility, 2) + Mathf.Pow(charDiffCoziness, 2) + Mathf.Pow(charDiffLuxury, 2) + Mathf.Pow(charDiffStorageCapacity, 2) + Mathf.Pow(charDiffHiTech, 2))/5 * (1f - (.2f * budgetAdjustment)) ;
        // Each favourite item found cuts the score by 5%, e.g. two favourites multiply it by
        // 0.9025.
        for(int i = 0; i < fav; i ++)
        {
            finalScore *= .95f;
        }
        return finalScore;
    }
}
