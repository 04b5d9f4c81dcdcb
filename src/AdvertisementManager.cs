using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Persistent singleton for ads over Unity Ads: interstitials, the banner (nothing is drawn: the
/// calls are logged) and rewarded videos, whose reward is given only when watched to the end.
/// </summary>
public class AdvertisementManager : MonoBehaviour {

	public static AdvertisementManager instance { get; private set; }

	private const string INTERSTITIAL_PLACEMENT = "video";
	private const string REWARDED_PLACEMENT = "rewardedVideo";

	/// <summary>
	/// Reward of a video watched from the store (StoreItemManager.onClickShowAd): gold coins, or bux.
	/// The game's code names no amount.
	/// </summary>
	private const int REWARDED_AD_GOLD_COINS = 1;
	private const int REWARDED_AD_SILVER_COINS = 10;

	private bool appOpenReported = false;

	void Awake() {
		instance = this;
		Advertisement.Initialize(AppSettings.kUnityAds, AppSettings.kIsDevBuild);
	}

	/// <summary>Reported once per start, by the first scene that sets up ads.</summary>
	public void reportAppOpen() {
		if (!appOpenReported) {
			appOpenReported = true;
			LoggingUtils.Log("AdvertisementManager::reportAppOpen()");
		}
	}

	public void createBanner() {
		LoggingUtils.Log("AdvertisementManager::createBanner()");
	}

	public void showBanner(bool show) {
		LoggingUtils.Log("AdvertisementManager::showBanner() - " + show);
	}

	/// <summary>Unity Ads loads its ads itself: a request is only logged.</summary>
	public void requestInterstitial() {
		LoggingUtils.Log("AdvertisementManager::requestInterstitial()");
	}

	public void requestPremiumInterstitial() {
		LoggingUtils.Log("AdvertisementManager::requestPremiumInterstitial()");
	}

	public void showInterstitial() {
		if (Advertisement.IsReady(INTERSTITIAL_PLACEMENT)) {
			ShowOptions options = new ShowOptions();
			options.resultCallback = result => LoggingUtils.Log("AdvertisementManager::showInterstitial() - " + result);
			Advertisement.Show(INTERSTITIAL_PLACEMENT, options);
		}
	}

	public bool isAdAvailable() {
		return Advertisement.IsReady(REWARDED_PLACEMENT);
	}

	/// <summary>
	/// Shows a rewarded video; onRewarded runs only when it was watched to the end.
	/// </summary>
	public void showRewardedInterstitial(Action onRewarded) {
		if (!isAdAvailable()) {
			LoggingUtils.Log("AdvertisementManager::showRewardedInterstitial() - " + ShowAdResult.NO_AD_READY);
			return;
		}
		ShowOptions options = new ShowOptions();
		options.resultCallback = result => {
			LoggingUtils.Log("AdvertisementManager::showRewardedInterstitial() - " + result);
			if (result == ShowResult.Finished) {
				onRewarded();
			}
		};
		Advertisement.Show(REWARDED_PLACEMENT, options);
	}

	/// <summary>
	/// A rewarded video that gives the loaded player gold coins (rewardCoins) or bux.
	/// </summary>
	public void showRewardedInterstitial(bool rewardCoins) {
		showRewardedInterstitial(() => {
			Player player = GameStateManager.instance.getGameData().Player;
			if (rewardCoins) {
				player.bumpGoldCoins(REWARDED_AD_GOLD_COINS, Constants.Analytics.ItemType.REWARD, "VIDEO_AD");
			} else {
				player.bumpSilverCoins(REWARDED_AD_SILVER_COINS, Constants.Analytics.ItemType.REWARD, "VIDEO_AD");
			}
		});
	}
}
