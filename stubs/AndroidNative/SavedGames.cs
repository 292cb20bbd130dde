// Stand-in for the Android native plugin's Google Play saved games: snapshots (name, description,
// data) kept in memory. ShowSavedGamesUI opens a dialog listing them and "new": "new" raises the
// new-save request, a snapshot's name raises its load. Creating a snapshot under a name that exists
// raises a conflict between the two; Resolve keeps the chosen one.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GP_SnapshotMeta
{
    public string Title;
    public string Description;
    public long LastModifiedTimestamp;
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta = new GP_SnapshotMeta();
    public string stringData;
}

public class GP_SpanshotLoadResult
{
    public bool isSuccess;
    public GP_Snapshot Snapshot;
}

public class GP_SnapshotConflict
{
    public GP_Snapshot Snapshot;
    public GP_Snapshot ConflictingSnapshot;
    internal Action<GP_Snapshot> resolve;
    public void Resolve(GP_Snapshot snapshot) => resolve(snapshot);
}

public class GooglePlaySavedGamesManager
{
    static GooglePlaySavedGamesManager manager;
    static long clock;
    public static GooglePlaySavedGamesManager instance => manager ?? (manager = new GooglePlaySavedGamesManager());
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
    public static event Action ActionNewGameSaveRequest;
    public static event Action<GP_SnapshotConflict> ActionConflict;

    public List<GP_Snapshot> snapshots = new List<GP_Snapshot>();

    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string data, long playedTime)
    {
        var snapshot = new GP_Snapshot { stringData = data, meta = { Title = name, Description = description, LastModifiedTimestamp = ++clock } };
        var existing = snapshots.FirstOrDefault(s => s.meta.Title == name);
        if (existing == null) snapshots.Add(snapshot);
        else ActionConflict?.Invoke(new GP_SnapshotConflict
        {
            Snapshot = existing, ConflictingSnapshot = snapshot,
            resolve = kept => { snapshots[snapshots.IndexOf(existing)] = kept; Debug.Log("[GooglePlay] conflict on " + name + " resolved"); }
        });
        Debug.Log("[GooglePlay] snapshot saved: " + name);
        ActionGameSaveResult?.Invoke(new GP_SpanshotLoadResult { isSuccess = true, Snapshot = snapshot });
    }

    public void ShowSavedGamesUI(string title, int maxNumberToDisplay, bool allowAddButton, bool allowDelete) =>
        NativeDialog.Open(title, new[] { "new" }.Concat(snapshots.Take(maxNumberToDisplay).Select(s => s.meta.Title)).ToArray(), choice =>
        {
            if (choice == "new") ActionNewGameSaveRequest?.Invoke();
            else ActionGameSaveLoaded?.Invoke(new GP_SpanshotLoadResult { isSuccess = true, Snapshot = snapshots.First(s => s.meta.Title == choice) });
        });
}
