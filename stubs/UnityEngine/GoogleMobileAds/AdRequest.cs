// Stand-in for GoogleMobileAds.Api.AdRequest (Google Mobile Ads Unity plug-in), for running the
// game without Unity. Carries nothing.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public Builder()
            {
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
