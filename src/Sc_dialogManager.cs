/*
 * Sc_dialogue holds a speaker name and sentences. Sc_dialogManager queues these sentences and
 * types each one a letter every 0.03 seconds. It puts grandma's shake script into talking while
 * typing and back to normal afterwards, then sets isReady on Sc_GameManager again. Advancing after
 * the last sentence loads "MainScene".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Sc_dialogue 
{
    public string name; 

    [TextArea(3,14)]
    public string[] sentences; 
}

public class Sc_dialogManager : MonoBehaviour
{
    public Text dialogText; 
    public Text nameText;
    private Queue<string> sentences; 
    public GameObject go_gameManager;

    public GameObject go_grandma; 
    

    // Start is called before the first frame update
    void Start()
    {
        sentences = new Queue<string>();
    }

    public void startDialog(Sc_dialogue dialogue){
        nameText.text = dialogue.name;
        // Clearing drops sentences left over from an earlier dialog.
        sentences.Clear();
        foreach (string sentence in dialogue.sentences){
            sentences.Enqueue(sentence);
        }
        DisplayNextSentence();
    }
    public void DisplayNextSentence(){
        go_grandma.GetComponent<Sc_shakeScript>().currentGameState = Sc_shakeScript.GameState.st_talk;
        
        if (sentences.Count == 0){
            endDialog();
            return;
        }
        string nextSentence = sentences.Dequeue();
        // Stops the previous typing so that two sentences never interleave.
        StopAllCoroutines();
        StartCoroutine(TypeSentence(nextSentence));
    }
    IEnumerator TypeSentence(string sentence){
        dialogText.text = "";
        foreach (char letter in sentence.ToCharArray()){
            dialogText.text += letter;
            yield return new WaitForSeconds(0.03f);
        }

        GetComponent<Sc_GameManager>().isReady = true; 
        go_grandma.GetComponent<Sc_shakeScript>().currentGameState = Sc_shakeScript.GameState.st_normal;
    }

    public void endDialog(){
        SceneManager.LoadSceneAsync("MainScene");
    }
}
