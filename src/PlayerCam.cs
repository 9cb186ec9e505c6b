using UnityEngine;

public class PlayerCam : MonoBehaviour
{
    public GameObject player;
    public float offset = -10;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (player != null)
        {
            // Moves 5% of the remaining distance each frame, so the follow speed depends on frame
            // rate.
            transform.position = Vector3.Lerp(transform.position, new Vector3(player.transform.position.x, player.transform.position.y, offset), 0.05f);
        }
        else
        {
            // Keeps searching every frame until an object tagged Player exists.
            player = GameObject.FindGameObjectWithTag("Player");
        }
    }
}
