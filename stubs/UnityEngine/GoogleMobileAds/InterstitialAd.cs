// Stand-in for GoogleMobileAds.Api.InterstitialAd (Google Mobile Ads Unity plug-in, v3 API), for
// running the game without Unity. LoadAd loads at once; Show prints one line and raises
// OnAdOpening then OnAdClosed, after which a new load is needed.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdOpening;

        public event EventHandler<EventArgs> OnAdClosed;

        public bool IsLoaded()
        {
            return loaded;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public void Show()
        {
            if (!loaded)
                return;
            Console.WriteLine("AdMob interstitial " + adUnitId);
            if (OnAdOpening != null)
                OnAdOpening(this, EventArgs.Empty);
            if (OnAdClosed != null)
                OnAdClosed(this, EventArgs.Empty);
            loaded = false;
        }
    }
}
