/*
 * Keeps one persistent controller that loads an interstitial ad at start and shows it on each game
 * pause if it has finished loading; once it is closed, the ad is disposed and a fresh one is
 * loaded.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobController : MonoBehaviour
{
    private static AdmobController instance = null;

    public static AdmobController Instance {
        get {
            return instance;
        }
    }

    private const string TEST_INTERSTITIAL = "ca-app-pub-3940256099942544/1033173712";
    private const string PAUSE_INTERSTITIAL = "ca-app-pub-0000000000000000/0000000000";
    private InterstitialAd interstitial;

    private void Awake() {
        DontDestroyOnLoad(this);

        // The newest controller wins: any earlier one's game object is destroyed.
        if (instance != null) {
            Destroy(instance.gameObject);
        }

        instance = this;

        EventManager.GamePaused += ShowInterstitial;

        interstitial = new InterstitialAd(PAUSE_INTERSTITIAL);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    void OnDestroy() {
        EventManager.GamePaused -= ShowInterstitial;
        interstitial.Destroy();
    }

    void OnInterstitialClosed(object sender, System.EventArgs args) {
        // Unsubscribed first because a new ad object replaces this one.
        interstitial.OnAdClosed -= OnInterstitialClosed;

        interstitial.Destroy();

        interstitial = new InterstitialAd(PAUSE_INTERSTITIAL);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    public void ShowInterstitial() {
        if (interstitial.IsLoaded()) {
            interstitial.Show();
            // Attached only after a show; if not loaded, the pause passes with no ad and no
            // reload.
            interstitial.OnAdClosed += OnInterstitialClosed;
        }
    }
}
