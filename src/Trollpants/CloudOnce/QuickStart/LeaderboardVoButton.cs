using UnityEngine;
using Trollpants.CloudOnce;

namespace Trollpants.CloudOnce.QuickStart
{
	[AddComponentMenu("CloudOnce/Show Leaderboard Vo Button", 30)]
	public class LeaderboardVoButton : MonoBehaviour
	{
		// Callback function that will be called when the player has signed in to Game Center / Google Play Game Services.
		private static void OnSignedInChanged(bool isSignedIn)
		{
			// Un-subscribe from the event
			Cloud.OnSignedInChanged -= OnSignedInChanged;
			if (isSignedIn)
			{
				// Show the leaderboard overlay
				Cloud.Leaderboards.ShowOverlay(string.Empty);
			}
		}
		
		// Subscribes to the OnSignedInChanged event
		private static void SubscribeEvent()
		{
			// Make sure that we don't subscribe multiple times (because we can't know if we already subscribed or not)
			Cloud.OnSignedInChanged -= OnSignedInChanged;
			Cloud.OnSignedInChanged += OnSignedInChanged;
		}
		
		/// <summary>
		/// The handler is static, so it has to be detached here or it stays attached after the
		/// button is gone.
		/// </summary>
		void OnDestroy()
		{
			// Un-subscribe from the event
			Cloud.OnSignedInChanged -= OnSignedInChanged;
		}
		
		void ButtonUp()
		{
			if (Cloud.IsSignedIn)
			{
				Debug.Log("show the leaderboard");
				// Show the leaderboard overlay
				Cloud.Leaderboards.ShowOverlay(string.Empty);
			}
			else
			{
				// Not signed in, so sign in and wait for callback
				SubscribeEvent();
				// The overlay opens from OnSignedInChanged only once sign-in succeeds.
				Cloud.SignIn(true, null);
			}
		}
	}
}
