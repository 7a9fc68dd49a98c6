/*
 * Puts three ad networks behind one scene object. Start initialises AdMob, Unity Ads and Vungle
 * and reads the banner switch from remote config; callers then use ShowBanner, ShowInterstitial
 * and ShowAdsVideo. Rewarded videos from Unity Ads and Vungle both end in OnVideoAdPlayCompleted.
 * It raises the two completion events in order and, after a full view, offers another video
 * through a dialog. The last instance to wake is kept in the static _instance for global access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class MDAdsManager : MonoBehaviour
{
	public static MDAdsManager _instance;

	public delegate void CompleteVideoDelegate(bool success);
	/// <summary>
	/// Raised before OnVideoAdComplete_AfterRewards for every finished, skipped or failed video,
	/// with true only for a complete view.
	/// </summary>
	public event CompleteVideoDelegate OnVideoAdComplete_DoRewards;
	public event CompleteVideoDelegate OnVideoAdComplete_AfterRewards;
	
	//AdMob
	BannerView m_admobBanner;
	InterstitialAd m_admobInterstitial;
	RewardBasedVideoAd rewar;

	string m_admobBannerId = "YOUR_ADMOB_BANNER_ID";
	string m_admobInterstitialId = "YOUR_ADMOB_INTERSTITIAL_ID";

	//Unity Ads
	string unityAdsId = "YOUR_UNITY_ADS_GAME_ID";

	//Vungle
	string vungleId = "YOUR_VUNGLE_APP_ID";

	bool m_canShowBanner;
	float m_showInterstitial;
	/// <summary>
	/// Index 0 is the chance that ShowAdsVideo picks Unity Ads; the rest of the range goes to
	/// Vungle, and only index 0 is read.
	/// </summary>
	float[] m_videoAdsProbabilities = new float[] { 0.5f, 0 };
	bool m_canShowMoreGame;
	float m_showMDInterstitial = -2;
	
	void Awake ()
	{
		_instance = this;
	}
	
	void Start ()
	{
		InitAllSDK();
	}

	void InitAllSDK()
	{
		InitAdMob();
		InitUnityAds();
		InitVungle();
		
		DECPUpdated();
	}

	void DECPUpdated()
	{
		// The banner stays off unless the remote parameter turns it on.
		m_canShowBanner = DCConfigParams.getParameterBoolean("EnableBanner", false);
	}
	
	#region AdMob
	
	void InitAdMob()
	{
		m_admobBanner = CreateNewAdMobBanner();
		// The banner loads now but stays hidden until ShowBanner asks for it.
		m_admobBanner.Hide();

		m_admobInterstitial = new InterstitialAd(m_admobInterstitialId);
		AdRequest request = new AdRequest.Builder().Build();
		m_admobInterstitial.LoadAd(request);
	}

	BannerView CreateNewAdMobBanner()
	{
		BannerView banner = new BannerView(m_admobBannerId, AdSize.SmartBanner, AdPosition.Bottom);
		AdRequest request = new AdRequest.Builder().Build();
		banner.LoadAd(request);
		return banner;
	}
	#endregion AdMob

	#region Unity Ads

	void InitUnityAds()
	{
		Advertisement.Initialize(unityAdsId);
	}

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			print("Video completed.");
			OnVideoAdPlayCompleted(true);
			break;
		case ShowResult.Skipped:
			print("Video was skipped.");
			OnVideoAdPlayCompleted(false);
			break;
		case ShowResult.Failed:
			print("Video failed to show.");
			OnVideoAdPlayCompleted(false);
			break;
		}
	}
	#endregion Unity Ads
	
	#region Vungle

	void InitVungle()
	{
		Vungle.init(string.Empty, vungleId, string.Empty);
		Vungle.onAdFinishedEvent += (arg) =>
		{
			print("onAdFinishedEvent. watched: " + arg.TimeWatched + ", length: " + arg.TotalDuration +
			                               ", isCompletedView: " + arg.IsCompletedView);
			// A partly watched Vungle ad counts as a failure.
			OnVideoAdPlayCompleted(arg.IsCompletedView);
		};
	}
	
	#endregion Vungle

	void OnVideoAdPlayCompleted(bool success)
	{
		if (OnVideoAdComplete_DoRewards != null)
			OnVideoAdComplete_DoRewards(success);
		if (OnVideoAdComplete_AfterRewards != null)
			OnVideoAdComplete_AfterRewards(success);
		// A YES answer starts another video, so each new full view can bring up another dialog.
		if (success) {
			IOSDialog dig = IOSDialog.Create ("Congratulations", "You get 5 gold coins,watch the video again for additional 5 gold coins.");
			dig.OnComplete += (result) => {
				switch (result) {
				case IOSDialogResult.YES:
					ShowAdsVideo ();
					break;
				case IOSDialogResult.NO:

					break;
				}
			};
		}
	}
	
	public void ShowInterstitial()
	{
		if (m_showInterstitial > 0)
		{
			float f = UnityEngine.Random.Range(0, 1.0f);
			// The ad shows only when a draw in [0,1] is at or below m_showInterstitial. After any
			// draw that passes, a fresh interstitial is requested, whether or not the old one was
			// loaded, so the next call has one loading.
			if (f <= m_showInterstitial)
			{
				if (m_admobInterstitial.IsLoaded())
				{
					m_admobInterstitial.Show();
				}
				else
				{
					print("AdmobInterstitial is not loaded!!!");
				}
				
				//reload
				m_admobInterstitial = new InterstitialAd(m_admobInterstitialId);
				AdRequest request = new AdRequest.Builder().Build();
				m_admobInterstitial.LoadAd(request);
			}
		}
	}

	public bool CanShowMoreGame()
	{
		return m_canShowMoreGame;
	}
	
	public void ShowBanner(bool bShow)
	{
		if (bShow && m_canShowBanner)
		{
			if (m_admobBanner == null)
			{
				m_admobBanner = CreateNewAdMobBanner();
			}
			m_admobBanner.Show();
		}
		else
		{
			if (m_admobBanner != null)
			{
				m_admobBanner.Hide();
			}
		}
	}

	public void ShowAdsVideo()
	{
		float f = UnityEngine.Random.Range(0f, 1f);
		// With the default 0.5, a draw of 0.3 picks Unity Ads and 0.7 picks Vungle. If the picked
		// network is not ready, nothing plays on this call.
		if (f < m_videoAdsProbabilities[0]) //percent for RewardedVideoAd
		{
			if (Advertisement.IsReady() && !Advertisement.isShowing)
			{
				ShowOptions options = new ShowOptions();
				options.resultCallback = HandleShowResult;
				Advertisement.Show(string.Empty, options);
			}
		}
		else if (Vungle.isAdvertAvailable())
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			Vungle.playAdWithOptions(d);
		}
	}
}
