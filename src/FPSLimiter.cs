using UnityEngine;

public class FPSLimiter : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
	{
		// Set once at start; Unity then aims for 30 frames per second.
		Application.targetFrameRate = 30;
	}
}
