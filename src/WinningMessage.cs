using UnityEngine;

/// <summary>
/// Hides itself timeShown seconds after it becomes active the first time; Start does not run again
/// on reactivation, so the timer is not reset.
/// </summary>
public class WinningMessage : MonoBehaviour {

    private float timeLeft;
    private float timeShown = 3f;

    // Use this for initialization
    void Start () {
        timeLeft = timeShown;

    }
	
	// Update is called once per frame
	void Update () {
        timeLeft -= Time.deltaTime;
        if(timeLeft <= 0)
        {
            gameObject.SetActive(false);
        }
		
	}
}
