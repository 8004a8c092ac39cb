/*
 * Logs the screen width and height to the Unity console every ten seconds of frame time.
 */
using UnityEngine;

public class ResolutionDebug : MonoBehaviour {

    float elapsed = 0;
	void Update () {
        elapsed += Time.deltaTime;
        if(elapsed > 10)
        {
            // Resetting to 0 drops the overshoot, so each interval runs slightly past ten seconds.
            elapsed = 0;
            Debug.LogFormat("Width: {0}, Height: {1}", Screen.width, Screen.height);
        }
	}
}
