// Stand-in for the Google Mobile Ads (AdMob) Unity plug-in, GoogleMobileAds.Api: banners and
// interstitials that never fill. A request is accepted and no ad comes back, so an interstitial
// is never loaded, and showing a banner or interstitial shows nothing.
namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
        AdSize() { }
    }

    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) { }
        public void Show() { }
        public void Hide() { }
    }

    public class InterstitialAd
    {
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { }
        public bool IsLoaded() => false;
        public void Show() { }
    }

    /// <summary>The rewarded-video singleton; only declared by the game.</summary>
    public sealed class RewardBasedVideoAd
    {
        RewardBasedVideoAd() { }
    }
}
