/*
 * Loads character definitions from a CSV file into a list. It also builds scene objects from them:
 * each is a copy of a template whose Character model and sprite come from the chosen definition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CharacterList : MonoBehaviour
{
    public string path;
    public List<CharacterModel> characters = new List<CharacterModel>();
    public GameObject characterTemplate;

    public void LoadCharacters()
    {
        int lineNumber = 0;
        string[] lines = File.ReadAllLines(path);
        foreach (String line in lines)
        {
            // The first line is treated as a header and skipped.
            if (lineNumber > 0)
            {
                characters.Add(CharacterModel.fromCSVLine(line));
            }
            lineNumber++;
        }
    }

    public void InstantiateCharacter(CharacterModel target, Vector3 position, Transform parent)
    {
        GameObject g = Instantiate(characterTemplate, position, Quaternion.identity, parent);
        g.name = target.name;
        g.GetComponent<Character>().model = target;
        g.GetComponent<SpriteRenderer>().sprite = target.sprite;
    }

    public void InstantiateCharacter(String name, Vector3 position, Transform parent)
    {
        // Matches by exact name and uses the first match. With no match, the target passed on is
        // null.
        CharacterModel target = characters.Find(character => character.name == name);
        InstantiateCharacter(target, position, parent);
    }

    public bool IsEmpty()
    {
        return characters.Count == 0;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
