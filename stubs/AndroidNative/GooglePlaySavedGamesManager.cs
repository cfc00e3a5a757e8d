// Stands in for Stan's Assets GooglePlaySavedGamesManager, GP_SpanshotLoadResult, GP_Snapshot and GP_SnapshotMeta
// (Google Play saved games). Plain stand-in: snapshots are kept as files under
// Application.persistentDataPath/SavedGames (<title>.snapshot holds the data, <title>.description the text);
// results are raised at once through the static events. The saved-games picker has no player to pick: it logs
// the kept snapshots (newest first) and loads the newest.
using System;
using System.IO;
using SA.Common.Pattern;
using UnityEngine;

public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult = delegate { };
    public static event Action<GP_SpanshotLoadResult> ActionGameLoadResult = delegate { };

    static GooglePlaySavedGamesManager()
    {
        EngineLoop.OnReset += () => { ActionGameSaveResult = delegate { }; ActionGameLoadResult = delegate { }; };
    }

    static string Folder { get { return Path.Combine(Application.persistentDataPath, "SavedGames"); } }

    static string SnapshotPath(string title, string extension)
    {
        string name = title;
        foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
        return Path.Combine(Folder, name + extension);
    }

    public void CreateNewSnapshot(string title, string description, byte[] data)
    {
        GP_SpanshotLoadResult result;
        try {
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(SnapshotPath(title, ".snapshot"), data);
            File.WriteAllText(SnapshotPath(title, ".description"), description ?? string.Empty);
            result = new GP_SpanshotLoadResult(true, "Snapshot saved", new GP_Snapshot(title, description, data));
        } catch (IOException e) {
            result = new GP_SpanshotLoadResult(false, e.Message, null);
        }
        Debug.Log("[SavedGames] save '" + title + "': " + result.Message);
        ActionGameSaveResult(result);
    }

    public void LoadSnapshot(string title)
    {
        GP_SpanshotLoadResult result;
        string dataPath = SnapshotPath(title, ".snapshot");
        if (File.Exists(dataPath)) {
            string descPath = SnapshotPath(title, ".description");
            string description = File.Exists(descPath) ? File.ReadAllText(descPath) : string.Empty;
            result = new GP_SpanshotLoadResult(true, "Snapshot loaded", new GP_Snapshot(title, description, File.ReadAllBytes(dataPath)));
        } else {
            result = new GP_SpanshotLoadResult(false, "No snapshot named '" + title + "'", null);
        }
        Debug.Log("[SavedGames] load '" + title + "': " + result.Message);
        ActionGameLoadResult(result);
    }

    /// <summary>
    /// This stub ignores allowAddButton and allowDelete, while the Google Play picker uses them to
    /// offer a new-save button and snapshot deletion.
    /// </summary>
    public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete)
    {
        FileInfo[] kept = Directory.Exists(Folder) ? new DirectoryInfo(Folder).GetFiles("*.snapshot") : new FileInfo[0];
        Array.Sort(kept, (a, b) => b.LastWriteTimeUtc.CompareTo(a.LastWriteTimeUtc));
        Debug.Log("[SavedGames] " + title + ": " + kept.Length + " snapshots");
        for (int i = 0; i < kept.Length && i < maxNumberOfSavedGamesToShow; i++)
            Debug.Log("[SavedGames]   " + Path.GetFileNameWithoutExtension(kept[i].Name) + "  " + kept[i].LastWriteTime);
        if (kept.Length > 0) {
            LoadSnapshot(Path.GetFileNameWithoutExtension(kept[0].Name));
        } else {
            GP_SpanshotLoadResult none = new GP_SpanshotLoadResult(false, "No snapshot kept", null);
            Debug.Log("[SavedGames] " + none.Message);
            ActionGameLoadResult(none);
        }
    }
}

public class GP_SpanshotLoadResult
{
    public bool IsSucceeded { get; private set; }
    public string Message { get; private set; }
    public GP_Snapshot Snapshot { get; private set; }

    public GP_SpanshotLoadResult(bool succeeded, string message, GP_Snapshot snapshot)
    {
        IsSucceeded = succeeded;
        Message = message;
        Snapshot = snapshot;
    }
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta = new GP_SnapshotMeta();
    public byte[] bytes;

    public GP_Snapshot(string title, string description, byte[] bytes)
    {
        meta.Title = title;
        meta.Description = description;
        this.bytes = bytes;
    }
}

public class GP_SnapshotMeta
{
    public string Title;
    public string Description;
}
