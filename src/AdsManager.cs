/*
 * Sends every ad request through one Android ad handler created in Awake, and skips all requests
 * when disableAds is set. Startup ads run in a coroutine that waits startupAdsTimeout seconds
 * before showing. Pause ads show only on every pauseGameAdFrequency-th pause call.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class AdsManager : MonoBehaviour
{
	public Scripts.Ads.AdSetupInfo adInfo;

	public bool disableAds;

	private Scripts.Ads.IAdHandler adHandler;
	private int pauseAdCounter;

	public float startupAdsTimeout = 3;
	public int pauseGameAdFrequency = 3;

	private void Awake()
	{
		adHandler = new Scripts.Ads.AdHandlerAndroid();

		adHandler.Initialize(this.adInfo);
	}

	public void ShowStartupAds()
	{
		if (this.disableAds)
		{
			return;
		}

		StartCoroutine(ShowStartupAdsLater());
	}

	public IEnumerator ShowStartupAdsLater()
	{
		yield return new WaitForSeconds(this.startupAdsTimeout);

		if (adHandler != null)
		{
			this.adHandler.ShowStartupAds();
		}
	}

	public void ShowMissionStartAds()
	{
		if (this.disableAds)
		{
			return;
		}

		if (adHandler != null)
		{
			this.adHandler.ShowMissionStartAds();
		}
	}

	public void ShowMissionEndAds()
	{
		if (this.disableAds)
		{
			return;
		}

		if (adHandler != null)
		{
			this.adHandler.ShowMissionEndAds();
		}
	}

	public void ShowPauseGameAds()
	{
		if (this.disableAds)
		{
			return;
		}

		this.pauseAdCounter++;
		// The counter rises before the null check, so with the default frequency of 3 the 3rd, 6th
		// and 9th calls show an ad and the rest do nothing.
		if (this.pauseAdCounter % this.pauseGameAdFrequency == 0 && adHandler != null)
		{
			this.adHandler.ShowPauseGameAds();
		}
	}
}
