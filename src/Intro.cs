using UnityEngine;

public class Intro : MonoBehaviour
{
    public Transform titlePic;
    public Transform charPic;

    private bool changed;

    // Start is called before the first frame update
    void Start()
    {
        changed = false;
    }

    // Update is called once per frame
    void Update()
    {
        // The flag makes the title-to-character switch and the music transition happen once, on
        // the first click only.
        if (!changed && Input.GetMouseButtonDown(0))
        {
            changed = true;
            titlePic.gameObject.SetActive(false);
            charPic.gameObject.SetActive(true);

            FindObjectOfType<SoundManager>().TransitionMusic(SoundManager.Transitions.startGame);
        }
    }
}
