/*
 * Starts CloudOnce when the scene starts and mirrors its sign-in state into IsSignedIn. A
 * PlayerPrefs flag records the last outcome so the next launch can pass it to Initialize.
 */
using UnityEngine;

public class CloudOnceHandler : MonoBehaviour {

    public static CloudOnceHandler instance;

    public bool IsSignedIn;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The default of 0 makes the first launch pass false.
        bool autoSignIn = (PlayerPrefs.GetInt("auto_sign_in", 0) == 1);

        Trollpants.CloudOnce.Cloud.OnSignedInChanged += Cloud_OnSignedInChanged;
        Trollpants.CloudOnce.Cloud.OnSignInFailed += Cloud_OnSignInFailed;

        // The handlers are attached before Initialize so that no event raised during it is missed.
        Trollpants.CloudOnce.Cloud.Initialize(false, autoSignIn, false);
    }

    void Cloud_OnSignInFailed()
    {
        IsSignedIn = false;

        // A failed sign-in clears the flag, so the next launch starts without auto sign-in.
        PlayerPrefs.SetInt("auto_sign_in", 0);
        PlayerPrefs.Save();
    }

    void Cloud_OnSignedInChanged(bool signed)
    {
        IsSignedIn = signed;

        if (signed)
        {
            PlayerPrefs.SetInt("auto_sign_in", 1);
        }
        else
        {
            PlayerPrefs.SetInt("auto_sign_in", 0);
        }
        PlayerPrefs.Save();
    }

}
