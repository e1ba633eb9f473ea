using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobControl : MonoBehaviour {

	private string InadsID ;
	private string BannersID ;
	private InterstitialAd interstitial ;
	private BannerView bannerAds ;

	// Use this for initialization
	void Awake () {
		BannersID = "YOUR_BANNER_AD_UNIT_ID";
		InadsID   = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	}

	public void RequestBanner()
	{
		 string adUnitId = BannersID ;
		
		// Create a standard banner at the bottom of the screen.
		bannerAds = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
		
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the banner with the request.
		
		bannerAds.LoadAd(request);
		
		// The banner starts hidden and appears only once ShowBanner is called.
		HideBanner();
	}
	public void ShowBanner()
	{
		bannerAds.Show();
	}
	public void HideBanner()
	{
		bannerAds.Hide();
	}
	public void RequestInterstitial()
	{
		string adUnitId = InadsID ;
		
		// Create the interstitial.
		interstitial = new InterstitialAd(adUnitId);
		
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the interstitial with the request.
		interstitial.LoadAd(request);
	}
	public void ShowInads()
	{
		// The banner is hidden before the full-screen ad. RequestBanner must have run first, or
		// bannerAds is null here.
		HideBanner();
		// If the ad hasn't finished loading, nothing is shown and no new load starts.
		if (interstitial != null && interstitial.IsLoaded()) {
			interstitial.Show();
		}
	}
	public void InadsClean()
	{
		if (interstitial != null) {
			interstitial.Destroy() ;		
		}		
	}
}
