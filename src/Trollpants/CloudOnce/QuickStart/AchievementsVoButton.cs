using UnityEngine;

namespace Trollpants.CloudOnce.QuickStart
{
	/// <summary>
	/// Vo version of AchievementsButton.
	/// </summary>
	[AddComponentMenu("CloudOnce/Show Achievements Vo Button", 30)]
	public class AchievementsVoButton : MonoBehaviour
	{
		// Called when the user is authenticated.
		private static void OnSignedInChanged( bool isSignedIn )
		{
			// Unsubscribes itself so a single sign-in shows the overlay only once; later sign-in
			// changes don't reopen it.
			Cloud.OnSignedInChanged -= OnSignedInChanged;

			if( isSignedIn )
				Cloud.Achievements.ShowOverlay();
		}

		// Called on buttonclick.
		private static void SubscribeEvent()
		{
			// Unsubscribe first or we risk subscribing twice.
			Cloud.OnSignedInChanged -= OnSignedInChanged;
        	Cloud.OnSignedInChanged += OnSignedInChanged;
		}

		/// <summary>
		/// Already signed in means no sign-in event will come, so the overlay is shown directly.
		/// </summary>
		private static void OnButtonClicked()
		{
			// If we're already logged in we should skip straight
			// to the next action, otherwise we won't get an event 
			// as the user is already signed in.
			// Failure to do so will result in the quest believing
			// the user isn't signed in and the user will 
			// be asked if she wants to login, which isn't what we intended to do.
			if( Cloud.IsSignedIn )
			{
				Cloud.Achievements.ShowOverlay();

				Debug.Log("show achievement overlay");
			}
			else
			{
				// If we don't have access to the user, force the user to login.
				// After she has logged in, show achievements.
				SubscribeEvent();
				// The handler is subscribed before SignIn so the resulting sign-in change isn't
				// missed.
				Cloud.SignIn();
			}
		}

		// doesn't work with parameters
		private void ButtonUp()
		{
			OnButtonClicked();
		}
	}
}
