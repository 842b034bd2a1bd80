// Stand-in for the platform's achievement and leaderboard service behind SocialManager: it records unlocked achievements and submitted scores and prints them.
using System.Collections.Generic;
using UnityEngine;

public static class SocialService
{
	private static readonly List<string> s_achievements = new List<string>();
	private static readonly List<KeyValuePair<string, int>> s_scores = new List<KeyValuePair<string, int>>();

	// Unlocked achievement IDs, first unlock first.
	public static IList<string> Achievements { get { return s_achievements.AsReadOnly(); } }

	// Every submitted score as (leaderboard ID, score), oldest first.
	public static IList<KeyValuePair<string, int>> Scores { get { return s_scores.AsReadOnly(); } }

	// An achievement unlocks once; unlocking it again changes nothing.
	public static void UnlockAchievement(string id)
	{
		if (s_achievements.Contains(id)) {
			Debug.Log("Social: achievement " + id + " already unlocked");
			return;
		}
		s_achievements.Add(id);
		Debug.Log("Social: achievement " + id + " unlocked");
	}

	public static void SubmitScore(string leaderboardId, int score)
	{
		s_scores.Add(new KeyValuePair<string, int>(leaderboardId, score));
		Debug.Log("Social: score " + score + " submitted to leaderboard " + leaderboardId + ", best " + BestScore(leaderboardId));
	}

	// The highest score submitted to the leaderboard, or 0 when none was.
	public static int BestScore(string leaderboardId)
	{
		int best = 0;
		foreach (KeyValuePair<string, int> s in s_scores)
			if (s.Key == leaderboardId && s.Value > best)
				best = s.Value;
		return best;
	}

	public static void OpenDashboard()
	{
		Debug.Log("Social: dashboard opened, " + s_achievements.Count + " achievements unlocked, " + s_scores.Count + " scores submitted");
	}

	// Forgets everything recorded (for tests).
	public static void Reset()
	{
		s_achievements.Clear();
		s_scores.Clear();
	}
}
