// Stand-in for the Android native plugin's Google Play saved games: snapshots (name, time, data)
// kept in savedgames.txt in the working directory, beside playerprefs.txt, so that a save outlasts a
// restart; read when the saved games are first used, written when one is created or a conflict is
// resolved. ShowSavedGamesUI opens a dialog listing them and "new": "new" raises the new-save
// request, a snapshot's name raises its load. Creating a snapshot under a name that exists raises a
// conflict between the two; Resolve keeps the chosen one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class GP_SnapshotMeta
{
    public string Title;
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
    const string FileName = "savedgames.txt";
    static GooglePlaySavedGamesManager manager;
    static long clock;
    public static GooglePlaySavedGamesManager instance => manager ?? (manager = Load());
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
    public static event Action ActionNewGameSaveRequest;
    public static event Action<GP_SnapshotConflict> ActionConflict;

    public List<GP_Snapshot> snapshots = new List<GP_Snapshot>();

    static GooglePlaySavedGamesManager Load()
    {
        var saves = new GooglePlaySavedGamesManager();
        if (File.Exists(FileName))
            foreach (var p in File.ReadAllLines(FileName).Select(line => line.Split('\t', 3)).Where(p => p.Length == 3))
            {
                saves.snapshots.Add(new GP_Snapshot { stringData = p[2], meta = { Title = p[0], LastModifiedTimestamp = long.Parse(p[1]) } });
                clock = Math.Max(clock, long.Parse(p[1]));
            }
        return saves;
    }

    void Write() => File.WriteAllLines(FileName, snapshots.Select(s => s.meta.Title + "\t" + s.meta.LastModifiedTimestamp + "\t" + s.stringData));

    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string data, long playedTime)
    {
        var snapshot = new GP_Snapshot { stringData = data, meta = { Title = name, LastModifiedTimestamp = ++clock } };
        var existing = snapshots.FirstOrDefault(s => s.meta.Title == name);
        if (existing == null) { snapshots.Add(snapshot); Write(); }
        else ActionConflict?.Invoke(new GP_SnapshotConflict
        {
            Snapshot = existing, ConflictingSnapshot = snapshot,
            resolve = kept => { snapshots[snapshots.IndexOf(existing)] = kept; Write(); Debug.Log("[GooglePlay] conflict on " + name + " resolved"); }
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
