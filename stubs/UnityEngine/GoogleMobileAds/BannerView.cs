// Stand-in for GoogleMobileAds.Api.BannerView (Google Mobile Ads Unity plug-in), for running the
// game without Unity. Only a type: the game never makes one.
namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private BannerView()
        {
        }
    }
}
