/*
 * Jitters the object while talking. In st_normal it keeps a box of ±shakeForce around the current
 * position. In st_talk it moves the object each frame to a random point inside that box, with z
 * set to 0. The box is refreshed only in st_normal, so the shaking stays centred on where the
 * object rested when talking began.
 */
using UnityEngine;

public class Sc_shakeScript : MonoBehaviour
{
    public enum GameState { st_normal, st_talk }
    public GameState currentGameState; 
  
    float titleXmin;
    float titleXmax;
    float titleYmin;
    float titleYmax;

    public float shakeForce; 

    // Start is called before the first frame update
    void Start()
    {
        // This overwrites any value set in the inspector.
        shakeForce = 0.1f;
        titleXmin = transform.position.x - shakeForce;
        titleXmax = transform.position.x + shakeForce;
        titleYmin = transform.position.y - shakeForce;
        titleYmax = transform.position.y + shakeForce;

        currentGameState = GameState.st_normal;  
    }

    // Update is called once per frame
    void Update()
    {
        switch (currentGameState){
            case GameState.st_normal: 
                titleXmin = transform.position.x - shakeForce;
                titleXmax = transform.position.x + shakeForce;
                titleYmin = transform.position.y - shakeForce;
                titleYmax = transform.position.y + shakeForce;
                break;
            case GameState.st_talk:

                     float x = Random.Range(titleXmin,titleXmax);
                    float y = Random.Range(titleYmin, titleYmax);

                    transform.position = new Vector3(x, y, 0);
                

                break;
            default: 
                break; 
        }
    }
}
