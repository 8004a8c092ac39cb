/*
 * Picks and shows interstitial ads from AdMob or Unity Ads for non-premium players, and keeps
 * per-network show counts in PlayerPrefs. A single persistent instance loads the AdMob
 * interstitial at Start and then, from Update, retries loading it every 30 seconds while it is not
 * loaded. ShowDefaultAd skips the first request ever made and any request inside the cool-down.
 * Otherwise it ranks the networks with CalculatePriorityList and shows the first one that is
 * ready. The AdMob open and close events keep showingAdMob current, and IsShowing reads that flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using Ice;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdHandler : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake; a second copy destroys its own GameObject so only the first survives
    /// scene loads.
    /// </summary>
    public static AdHandler instance;

    public static readonly string AdCountNoAd = "adCountNoAd";
    public static readonly string AdCountUnity = "adCountUnity";
    public static readonly string AdCountAdmob = "adCountAdmob";
    public static readonly string AdCountAmazon = "adCountAmazon";

    private enum AdType
    {
        AdMob,
        Amazon,
        UnityADS,
        NoADS
    }

    private InterstitialAd admobInterstitial;
    private BannerView admobBanner;

    private AdRequest admobRequest;
    private AdRequest admobRequestBanner;
    /// <summary>
    /// Starts negative so the first Update reaches zero at once and triggers an immediate load
    /// attempt.
    /// </summary>
    private float admobElapsed = -1.0f;
    private float amazonElapsed = -1.0f;

    private bool showingAdMob;
    private bool showingAmazonInterstitial;
    private float checkElapsed;
    private float lastAdShowTime;
    private bool wasAdShown;

    private void Awake()
    {
        if (instance != null)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
    }

    private void Start()
    {
        admobInterstitial = new InterstitialAd("ca-app-pub-0000000000000000/0000000000");
        admobInterstitial.OnAdOpening += admobInterstitial_AdOpened;
        admobInterstitial.OnAdClosed += admobInterstitial_AdClosed;
    }

    private void admobInterstitial_AdClosed(object sender, EventArgs e)
    {
        showingAdMob = false;
    }

    private void admobInterstitial_AdOpened(object sender, EventArgs e)
    {
        showingAdMob = true;
    }

    private void Update()
    {
        if (IceCore.IsPremium)
        {
            return;
        }

        UpdateAdmob();
        UpdateAmazon();
    }

    private void UpdateAmazon()
    {
       
    }

    void UpdateAdmob()
    {
        // Counts down by frame time; at or below zero it resets to 30 seconds, so load attempts
        // happen at most twice a minute.
        admobElapsed -= Time.deltaTime;
        if (admobElapsed <= 0.0f)
        {
            admobElapsed = 30f;
            if (!admobInterstitial.IsLoaded())
            {
                admobRequest = new AdRequest.Builder().Build();
                admobInterstitial.LoadAd(admobRequest);
            }
        }
    }

    public bool IsShowing()
    {
        if (Advertisement.isShowing || showingAmazonInterstitial || showingAdMob)
        {
            return true;
        }

        return false;
    }

    public static void ResetAdCounts()
    {
        PlayerPrefs.SetInt(AdCountAmazon, 0);
        PlayerPrefs.SetInt(AdCountAdmob, 0);
        PlayerPrefs.SetInt(AdCountUnity, 0);
        PlayerPrefs.SetInt(AdCountNoAd, 0);
    }

    public void ShowDefaultAd()
    {
        Debug.Log("ShowDefaultAd()");
        if (IceCore.IsPremium)
        {
            return;
        }

        // The key defaults to 1, so the very first call on a device only clears the flag and shows
        // nothing.
        if (PlayerPrefs.GetInt("first_ad", 1) == 1)
        {
            PlayerPrefs.SetInt("first_ad", 0);
            PlayerPrefs.Save();
            return;
        }


        // lastAdShowTime is stored 100 seconds ahead (see below), so after an ad this check blocks
        // new ads for about 145 seconds, not 45.
        if (Time.realtimeSinceStartup - lastAdShowTime < 45 && wasAdShown)
        {
            return;
        }

        List<AdType> priorityList = CalculatePriorityList();
        bool wasShown = false;

        // Networks are tried best-first; a network that is not ready is passed over and the next
        // is tried.
        foreach (AdType adType in priorityList)
        {
            wasShown = ShowAd(adType);
            if (wasShown)
            {
                lastAdShowTime = Time.realtimeSinceStartup+100;
                wasAdShown = true;
                break;
            }
        }
        // Requests that end with nothing shown are tallied under their own counter.
        if (!wasShown)
        {
            IncreaseAdCount(AdCountNoAd);
        }
    }

    private void IncreaseAdCount(string property)
    {
        int count = PlayerPrefs.GetInt(property, 0);
        PlayerPrefs.SetInt(property, count + 1);
        PlayerPrefs.Save();
    }

    private bool ShowAd(AdType type)
    {

        Debug.LogFormat("Showing AD: {0}", type);

        switch (type)
        {
            case AdType.AdMob:
                if (admobInterstitial.IsLoaded())
                {
                    IncreaseAdCount(AdCountAdmob);
         
                    admobInterstitial.Show();
                    return true;
                }

                break;
            case AdType.UnityADS:
                if (Advertisement.IsReady())
                {
                    IncreaseAdCount(AdCountUnity);
      
                    Advertisement.Show();
                    return true;
                }

                break;
            default:

                break;
        }
        return false;
    }

    private AdType GetRandomBasedOnPercentage(Dictionary<AdType, float> list)
    {
        float totalWeight = 0;

        foreach (var kvp in list)
        {
            totalWeight += kvp.Value;
        }

        // With all weights zero, the keys are shuffled by random sort values and the first one is
        // returned.
        if (totalWeight == 0)
        {
            return list.Select(el=>el.Key).OrderBy(el=>UnityEngine.Random.Range(0f, 100f)).First();
        }

        float listValue = 0;

        foreach (var kvp in list)
        {
            listValue += kvp.Value;

            if (UnityEngine.Random.Range(0, totalWeight) <= listValue)
            {
                return kvp.Key;
            }
        }

        return list.Select(el => el.Key).OrderBy(el => UnityEngine.Random.Range(0f, 100f)).First();
    }

    /// <summary>
    /// Scores each network as its server-side share minus its percentage of past shows, so a
    /// network shown more than its share drops in rank. Example: AdMob 60, Unity 40, with 3 AdMob
    /// and 1 Unity shows, gives 60-75=-15 and 40-25=15, so Unity comes first.
    /// </summary>
    List<AdType> CalculatePriorityList()
    {
        var admob = GameMasterServer.instance.AdMob;
        var unity = GameMasterServer.instance.Unity;

        var admobCount = PlayerPrefs.GetInt(AdCountAdmob, 0);
        var unityCount = PlayerPrefs.GetInt(AdCountUnity, 0);

        var totalAdCount = admobCount + unityCount;
        // Avoids dividing by zero before any ad has been shown; every count is then 0 and the
        // scores equal the raw shares.
        if (totalAdCount == 0) totalAdCount = 1;
        var total = (float)totalAdCount;

        Dictionary<AdType, float> adPriorityDic = new Dictionary<AdType, float>
        {
            {
                AdType.AdMob, admob - ((admobCount / total) * 100)
            },
            {
                AdType.UnityADS, unity - ((unityCount / total) * 100)
            }
        };

        return adPriorityDic.OrderByDescending(el => el.Value).Select(el => el.Key).ToList();
    }
}
