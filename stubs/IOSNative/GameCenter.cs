// Stand-in for the iOS native plugin's Game Center: it signs in, holds no scores (rank 0) and
// prints a challenge.
using System;
using UnityEngine;

public enum GK_TimeSpan { ALL_TIME }
public enum GK_CollectionType { GLOBAL }

public class GK_Score
{
    public int Rank;
    public string LeaderboardId;
}

public class GK_Leaderboard
{
    public string Id;
    public GK_Score GetCurrentPlayerScore(GK_TimeSpan span, GK_CollectionType collection) => new GK_Score { LeaderboardId = Id };
}

public class GK_LeaderboardResult : ISN_Result
{
    public GK_Leaderboard Leaderboard;
}

public class GK_AchievementProgressResult : ISN_Result { }

public static class GameCenterManager
{
    public static event Action<ISN_Result> OnAchievementsLoaded;
    public static event Action<GK_AchievementProgressResult> OnAchievementsProgress;
    public static event Action<ISN_Result> OnAchievementsReset;
    public static event Action<GK_LeaderboardResult> OnLeadrboardInfoLoaded;
    public static event Action<GK_LeaderboardResult> OnScoreSubmitted;
    public static event Action<ISN_Result> OnAuthFinished;

    /// <summary>
    /// Sign-in succeeds inside Init itself; the plugin answers later, once Game Center replies.
    /// </summary>
    public static void Init() => OnAuthFinished?.Invoke(new ISN_Result { IsSucceeded = true });

    /// <summary>
    /// Also raised before this returns, unlike the plugin's asynchronous load.
    /// </summary>
    public static void LoadLeaderboardInfo(string id) =>
        OnLeadrboardInfoLoaded?.Invoke(new GK_LeaderboardResult { IsSucceeded = true, Leaderboard = new GK_Leaderboard { Id = id } });

    public static void IssueLeaderboardChallenge(string id, string message) => Debug.Log("[GameCenter] challenge on " + id + ": " + message);
}
