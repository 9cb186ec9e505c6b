/*
 * Passes its inspector-set dialogue to the first Sc_dialogManager found in the scene.
 */
using UnityEngine;


public class Sc_dialogTrigger : MonoBehaviour
{
    public Sc_dialogue dialogue; 

    public void TriggerDialog(){
        FindObjectOfType<Sc_dialogManager>().startDialog(dialogue);
    }
}
