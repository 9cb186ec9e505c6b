using UnityEngine;

/// <summary>
/// Holds the model of a character shown on screen.
/// </summary>
public class Character : MonoBehaviour
{
    public CharacterModel model; 

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
