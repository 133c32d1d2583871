// Stand-in for the game-services sign-in, leaderboards and achievements: always signed in, keeps
// the submitted achievements and the best score of each leaderboard, and prints them when shown.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameCenterObject : MonoBehaviour
{
	public static GameCenterObject instance;
	public static readonly List<string> achievements = new List<string>();
	public static readonly Dictionary<string, int> highscores = new Dictionary<string, int>();

	void Awake() { instance = this; }

	public bool isGCReady() { return true; }

	public void SubmitAchievement(string id)
	{
		if (!achievements.Contains(id)) achievements.Add(id);
		Debug.Log("[GameCenter] achievement " + id);
	}

	public void SubmitHighscore(string leaderboardId, int score)
	{
		highscores.TryGetValue(leaderboardId, out int best);
		highscores[leaderboardId] = System.Math.Max(best, score);
		Debug.Log("[GameCenter] score " + leaderboardId + " " + score);
	}

	public void ShowLeaderBoards() { Debug.Log("[GameCenter] leaderboards: " + string.Join(", ", highscores.Select(h => h.Key + " " + h.Value))); }
	public void ShowAchievements() { Debug.Log("[GameCenter] achievements: " + string.Join(", ", achievements)); }
}
