/*
 * Shows the time left on a UILabel as h:mm:ss, or m:ss when under an hour. It calls TimePanel.Sync
 * once per change of the seconds value.
 */
using UnityEngine;

public class PassedTimeCountDown : MonoBehaviour {
    UILabel myLabel;
    public TimePanel timePanel;
[SerializeField]
	public float myTimer = 20;
	/// <summary>
	/// Starts out of range so that the first frame resynchronises it. For example, with seconds 20,
	/// -5 + 1 &lt; 20 sets it to 20, it matches, Sync runs, and it becomes 19.
	/// </summary>
	int lastSecond = -5;

    void Start () {
        if (transform.GetComponent<UILabel>() != null)
        {
            myLabel = transform.GetComponent<UILabel>();
		}
        else 
        {
		    Debug.LogWarning("CountDown trebujet UILabel dlja raboti");
        }
    }

    void Update () {
	    // For example, 3725.4 s left gives hours 1, minutes floor(62.09 - 60) = 2 and seconds
	    // floor(3725.4 - 120 - 3600) = 5. At or below zero all three stay 0.
	    myTimer = The.gameLogic.TimeLimit - The.gameLogic.passedTime;
        int hours = 0;
        int minutes = 0;
        int seconds = 0;
        if (myTimer > 0)
        {
            hours = Mathf.FloorToInt(myTimer / 3600); 
            minutes = Mathf.FloorToInt((myTimer / 60) - (hours * 60));
            seconds = Mathf.FloorToInt(myTimer - (minutes * 60) - (hours * 3600));
        }
	    // A jump of more than one second in either direction moves lastSecond onto the current
	    // value, so the sync below fires again.
	    if (lastSecond + 1 < seconds) {
	        lastSecond = seconds;
	    }
        if (lastSecond - 1 > seconds)
        {
            lastSecond = seconds;
        }
        if (seconds == 0) {
	        // At zero, the next expected value becomes 59, so the next minute's first second
	        // triggers a sync.
	        lastSecond = 59;
	    }
	    if ((timePanel != null) && (lastSecond == seconds))
        {
	        timePanel.Sync();
	        lastSecond--;
	    }
	    if (hours > 0) {
            myLabel.text = string.Format("{0:0}:{1}:{2}", hours, minutes.Format00(), seconds.Format00());
	    } else
	    {
            myLabel.text = string.Format("{0:0}:{1}", minutes, seconds.Format00());
	    }
    }
}
