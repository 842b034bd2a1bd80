using UnityEngine;

/// <summary>
/// Achievements, leaderboards and the dashboard for both platforms. Other platforms have no social
/// service, so every call does nothing there.
/// </summary>
public class SocialManager : MonoBehaviour
{
	public void UnlockAchievement(string id)
	{
		switch(Application.platform) {
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.Android:
			SocialService.UnlockAchievement(id);
			break;
		}
	}
	
	public void SubmitScore(string leaderboardId, int score)
	{
		switch(Application.platform) {
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.Android:
			SocialService.SubmitScore(leaderboardId, score);
			break;
		}
	}
	
	public void OpenDashboard()
	{
		switch(Application.platform) {
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.Android:
			SocialService.OpenDashboard();
			break;
		}
	}
}
