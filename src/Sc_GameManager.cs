/*
 * Runs the intro scene as a small state machine. In st_charEnter it slides go_grandma toward x 5.7
 * and waits for the left mouse button to open the dialog box and start the dialog. In
 * st_charDialog each accepted press shows one more sentence. The isReady flag is cleared on each
 * accepted press and set again by Sc_dialogManager once a sentence has finished typing, so holding
 * the button does not skip text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Sc_GameManager : MonoBehaviour
{
    public enum GameState { st_intro, st_charEnter, st_charDialog, st_ending }
    public GameState currentGameState;

    float currentLerpTime = 0;
    readonly float lerpTime = 2f;
    public bool isReady = true; 

    public GameObject go_grandma; 

    public GameObject go_dialogBox;
    // Start is called before the first frame update
    void Start()
    {
        // st_intro and st_ending have no handling in Update.
        currentGameState = GameState.st_charEnter;
    }

    // Update is called once per frame
    void Update()
    {
        switch (currentGameState){
            case GameState.st_charEnter:
                currentLerpTime += Time.deltaTime;
                if (currentLerpTime > lerpTime)
                {
                    currentLerpTime = lerpTime;
                }

                //Lerp node
                float t = currentLerpTime / lerpTime;
                // Example: after 1 of 2 seconds, t is 0.5. Each frame lerps from the current
                // position, so the motion eases in.
                t = Mathf.SmoothStep(0f, 1f, t);
                if (t < 1f){
                     go_grandma.transform.position = Vector3.Lerp(go_grandma.transform.position, new Vector3(5.7f, go_grandma.transform.position.y, go_grandma.transform.position.z), t);
                }
                
                // GetMouseButton stays true while the button is held, so isReady is what limits it
                // to one action.
                if (Input.GetMouseButton(0)){
                    if (isReady){
                        isReady = !isReady;
                        go_dialogBox.SetActive(true);
                        GetComponent<Sc_dialogTrigger>().TriggerDialog();
                        currentGameState = GameState.st_charDialog;
                    }
                }
                break;
            case GameState.st_charDialog:
                if (Input.GetMouseButton(0)){
                    if (isReady){
                        isReady = !isReady;
                        GetComponent<Sc_dialogManager>().DisplayNextSentence();
                    }
                }
                break;
            default:

                break;
        }

        
    }
    
}
