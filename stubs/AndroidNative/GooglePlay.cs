// Stand-in for the Android native plugin's Google Play services (sign-in, leaderboards, achievements,
// advertising id, Google+ account), which cannot be had here. Connect signs in a local player (an id
// from the device) and reports success. While signed in, SubmitScoreById keeps the player's best
// (lowest) score per board; LoadLeaderBoards reports the boards; GetLeaderBoard is null for a board
// with no score; a score's Rank is the player's place on the board. Signed out, loading fails.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }
public enum GP_ConnectionResultCode { SUCCESS }
public enum GPBoardTimeSpan { ALL_TIME }
public enum GPCollectionType { GLOBAL }

public class GooglePlayResult
{
    public bool IsSucceeded;
    public string Message = "";
}

public class GP_LeaderboardResult : GooglePlayResult { }

public class GooglePlayConnectionResult
{
    public bool IsSuccess;
    public GP_ConnectionResultCode code;
}

public class GooglePlayerTemplate
{
    public string playerId;
}

public class GPScore
{
    public int Rank;
}

public class GPLeaderBoard
{
    internal Dictionary<string, long> best;

    public GPScore GetScoreByPlayerId(string playerId, GPBoardTimeSpan span, GPCollectionType collection)
    {
        if (!best.TryGetValue(playerId, out var mine)) return new GPScore();
        return new GPScore { Rank = 1 + best.Values.Count(s => s < mine) };
    }
}

public class GooglePlayConnection
{
    static GooglePlayConnection instance;
    public static GooglePlayConnection Instance => instance ?? (instance = new GooglePlayConnection());
    public static GPConnectionState State { get; private set; } = GPConnectionState.STATE_DISCONNECTED;
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    public void Connect()
    {
        // Signs in at once with no account prompt and never fails, unlike the real service.
        State = GPConnectionState.STATE_CONNECTED;
        GooglePlayManager.instance.player = new GooglePlayerTemplate { playerId = SystemInfo.deviceUniqueIdentifier };
        Debug.Log("[GooglePlay] signed in as " + GooglePlayManager.instance.player.playerId);
        ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = true, code = GP_ConnectionResultCode.SUCCESS });
    }

    public void Disconnect()
    {
        State = GPConnectionState.STATE_DISCONNECTED;
        Debug.Log("[GooglePlay] signed out");
    }
}

public class GooglePlayManager
{
    static GooglePlayManager manager;
    public static GooglePlayManager instance => manager ?? (manager = new GooglePlayManager());
    public static GooglePlayManager Instance => instance;
    public static event Action<GP_LeaderboardResult> ActionScoreSubmited;
    public static event Action<GooglePlayResult> ActionScoresListLoaded;
    public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;

    public GooglePlayerTemplate player;
    /// <summary>Board id to each player's best score.</summary>
    public Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
    public List<string> achievements = new List<string>();

    static bool SignedIn => GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED;
    static GooglePlayResult Result(bool ok) => new GooglePlayResult { IsSucceeded = ok, Message = ok ? "" : "not signed in" };

    public void LoadLeaderBoards() => ActionLeaderboardsLoaded?.Invoke(Result(SignedIn));

    public GPLeaderBoard GetLeaderBoard(string id) =>
        boards.TryGetValue(id, out var best) && best.Count > 0 ? new GPLeaderBoard { best = best } : null;

    public void SubmitScoreById(string id, long score)
    {
        if (SignedIn)
        {
            if (!boards.TryGetValue(id, out var best)) boards[id] = best = new Dictionary<string, long>();
            if (!best.TryGetValue(player.playerId, out var old) || score < old) best[player.playerId] = score;
            Debug.Log("[GooglePlay] score " + score + " on " + id + ", best " + best[player.playerId]);
        }
        ActionScoreSubmited?.Invoke(new GP_LeaderboardResult { IsSucceeded = SignedIn, Message = SignedIn ? "" : "not signed in" });
    }

    public void loadPlayerCenteredScores(string id, GPBoardTimeSpan span, GPCollectionType collection, int maxResults) =>
        ActionScoresListLoaded?.Invoke(Result(SignedIn));

    public void UnlockAchievementById(string id)
    {
        if (!SignedIn) { Debug.Log("[GooglePlay] achievement " + id + " not sent: not signed in"); return; }
        if (!achievements.Contains(id)) achievements.Add(id);
        Debug.Log("[GooglePlay] achievement " + id);
    }

    /// <summary>
    /// Only logs the boards; the real call opens Google Play's leaderboard screen.
    /// </summary>
    public void ShowLeaderBoardsUI() =>
        Debug.Log("[GooglePlay] leaderboards: " + string.Join(", ", boards.Select(b => b.Key + " " + string.Join(" ", b.Value.Values))));
    public void ShowLeaderBoardById(string id) =>
        Debug.Log("[GooglePlay] leaderboard " + id + ": " + (boards.TryGetValue(id, out var b) ? string.Join(" ", b.Values) : "no scores"));
    /// <summary>
    /// Only logs; the real call opens the achievements screen.
    /// </summary>
    public void ShowAchievementsUI() => Debug.Log("[GooglePlay] achievements: " + string.Join(", ", achievements));
}

public class GooglePlusAPI
{
    static GooglePlusAPI api;
    public static GooglePlusAPI instance => api ?? (api = new GooglePlusAPI());
    public void ClearDefaultAccount() => Debug.Log("[GooglePlay] default account cleared");
}

public class GP_AdvertisingIdLoadResult
{
    public bool IsSucceeded;
    public string id;
}

/// <summary>The device has no advertising id: the request fails.</summary>
public class GooglePlayUtils
{
    static GooglePlayUtils utils;
    public static GooglePlayUtils instance => utils ?? (utils = new GooglePlayUtils());
    public static event Action<GP_AdvertisingIdLoadResult> ActionAdvertisingIdLoaded;
    /// <summary>
    /// Always fails with no id; on a device with Play services the real call can return the
    /// advertising id.
    /// </summary>
    public void GetAdvertisingId() => ActionAdvertisingIdLoaded?.Invoke(new GP_AdvertisingIdLoadResult { IsSucceeded = false });
}
