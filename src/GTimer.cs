/*
 * Counts a time limit down each frame while it runs and shows it as minutes, seconds and
 * milliseconds in three child Text labels. Callers set the time with SetTimer and then start it
 * with RunTimer, since it starts paused. The first time the remaining time drops below hurryTime,
 * it asks the SoundManager to switch the music.
 */
using UnityEngine;
using UnityEngine.UI; 

public class GTimer : MonoBehaviour
{
    /// <summary>
    /// The threshold is strict, so the music switches only once the time falls below 60 seconds.
    /// </summary>
    private float hurryTime = 60; 
    
    private float remainingTime; 
    private bool paused = true;  

    private Text tmin, tsec, tmsec; 
    /// <summary>
    /// Nothing clears this flag, so the transition fires at most once, even if SetTimer raises the
    /// time again.
    /// </summary>
    private bool hurry = false; 
    private SoundManager soundManager;
    

    // Start is called before the first frame update
    void Start()
    {
        // Update writes to these labels every frame, so children named "Mins", "Secs" and "Msecs"
        // must exist.
        tmin = gameObject.transform.Find("Mins").GetComponent<Text>();
        tsec = gameObject.transform.Find("Secs").GetComponent<Text>();
        tmsec = gameObject.transform.Find("Msecs").GetComponent<Text>();
        soundManager = GameObject.FindObjectOfType<SoundManager>();
    }

    // Update is called once per frame
    void Update()
    {
        // Once remainingTime reaches zero it stops decreasing; the last frame stops it at zero.
        if (!paused && !Elapsed())
        {
            remainingTime = Mathf.Max(0, remainingTime - Time.deltaTime);

            if (!hurry && remainingTime < hurryTime) {
                hurry = true;
                soundManager.TransitionMusic(SoundManager.Transitions.hurryUp);
            }
        }

        // The labels refresh even while paused. Example: 75.25 shows "01", "15" and "250".
        tmin.text = Mathf.FloorToInt(remainingTime / 60).ToString("00");
        tsec.text = Mathf.FloorToInt(remainingTime % 60).ToString("00");
        tmsec.text = Mathf.FloorToInt((remainingTime - Mathf.FloorToInt(remainingTime)) * 1000).ToString("000");
    }

    public void SetTimer(float seconds)
    {
        remainingTime = seconds; 
    }

    public void RunTimer(){
        paused = false; 
    }

    public void PauseTimer(){
        paused = true; 
    }

    public bool Elapsed(){
        return remainingTime <= 0; 
    }
}
