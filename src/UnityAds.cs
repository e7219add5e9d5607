using UnityEngine;
using UnityEngine.Advertisements;

// Rewarded ads: a finished ad refills the plays left. The callers reset their own buttons and
// log their own analytics.
public static class UnityAds {

	const string gameId = "PLACEHOLDER_GAME_ID";
	const string rewardedPlacement = "rewardedVideo";

	public static void ShowRewardedAd()
	{
		if (!Advertisement.isInitialized)
			Advertisement.Initialize(gameId);

		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResult;
		Advertisement.Show(rewardedPlacement, options);
	}

	static void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				AdArcadeManager.addPlayed();
				break;
			case ShowResult.Skipped:
				Debug.Log("Rewarded ad skipped: no plays added.");
				break;
			case ShowResult.Failed:
				Debug.Log("Rewarded ad failed to show: no plays added.");
				break;
		}
	}
}
