// Stand-in for the mobile ads SDK (GoogleMobileAds.Api): no network; a loaded ad is "shown" by
// telling the host, and the host closes it. See README.md.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd
    {
        private bool loaded;

        /// <summary>Host: the ad on screen now, or null.</summary>
        public static InterstitialAd OnScreen { get; private set; }

        /// <summary>Host: raised when an ad comes on screen.</summary>
        public static event Action<InterstitialAd> Shown;

        public string UnitId { get; }

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            UnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnScreen = this;
            Shown?.Invoke(this);
        }

        /// <summary>Host: the player closes the ad.</summary>
        public void Close()
        {
            if (OnScreen != this) return;
            OnScreen = null;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }
}
