/*
 * Opens a Facebook page by trying the app link first, then the web address if the app was not
 * paused within one second.
 */
using System.Collections;
using UnityEngine;

public class FacebookOpener : MonoBehaviour {
	public static FacebookOpener instance;
	private bool leftApp;
       
	void Awake () {
		instance = this;
	}
	
	public void OpenFacebookPage () {
		StartCoroutine(CoroutineOpenFacebookPage());
	}

	IEnumerator CoroutineOpenFacebookPage () {
		leftApp = false;

		Application.OpenURL("fb://page/000000000000000");
		
		// The pause handler sets leftApp during this wait.
		yield return new WaitForSeconds(1f);
		if (leftApp) {
			leftApp = false;
		}else{
			Application.OpenURL("https://www.facebook.com/examplestudiopage");
		}
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			leftApp = true;
		}
	}
}
