/*
 * Stores the transfer queue as indented JSON under the application-data folder and reads it back
 * with strict checks. Load returns an empty snapshot when no file exists. It throws
 * InvalidDataException for a file of the wrong size, a wrong schema, more than 10,000 jobs,
 * malformed entries or duplicate ids. Save writes to a uniquely named temporary file and then
 * swaps it in, keeping the previous journal as a .bak copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace LorraTix.Launcher;

public sealed class QueueJournal
{
    public const int CurrentSchema = 1;
    /// <summary>
    /// The 10 MiB (10,485,760-byte) cap applies both to the file that Load reads and to the bytes
    /// that Save serializes.
    /// </summary>
    private const long MaxDocumentBytes = 10L * 1024 * 1024;
    private static readonly JsonSerializerOptions Options = new() { WriteIndented = true };

    public string JournalPath { get; }

    public QueueJournal(string? directory = null)
    {
        // APPDATA takes precedence; the special-folder lookup is used only when that variable is
        // unset.
        directory ??= Path.Combine(Environment.GetEnvironmentVariable("APPDATA")
            ?? Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LorraTix");
        JournalPath = Path.Combine(directory, "compactgallery56-queue.json");
    }

    public static bool IsValidGroup(string group)
    {
        // A group must be 1 to 120 characters long, have no leading or trailing whitespace, not be
        // "." or "..", and contain no characters that are invalid in file names; for example, " a"
        // fails the Trim comparison.
        return group.Length > 0 && group.Length <= 120 && group.Trim() == group
            && group != "." && group != ".." && group.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
    }

    public QueueSnapshot Load()
    {
        if (!File.Exists(JournalPath)) return new QueueSnapshot();
        var size = new FileInfo(JournalPath).Length;
        if (size <= 0 || size > MaxDocumentBytes) throw new InvalidDataException("Queue journal size is outside accepted limits");
        var snapshot = JsonSerializer.Deserialize<QueueSnapshot>(File.ReadAllText(JournalPath, System.Text.Encoding.UTF8))
            ?? throw new InvalidDataException("Queue journal is empty");
        if (snapshot.Schema != CurrentSchema) throw new InvalidDataException($"Unsupported queue journal schema {snapshot.Schema}");
        if (snapshot.Jobs == null || snapshot.Jobs.Count > 10000) throw new InvalidDataException("Queue journal has invalid job list");
        if (snapshot.Jobs.Any(j => j == null || string.IsNullOrWhiteSpace(j.Id) || string.IsNullOrWhiteSpace(j.Source) || j.Destination == null || j.Status == null
                                   || j.Mode is not ("fast" or "turbo" or "verified-turbo") || j.Source.Length > 32767 || j.Destination.Length > 32767
                                   || (j.Group != null && !IsValidGroup(j.Group))))
            throw new InvalidDataException("Queue journal has invalid entries");
        // Ids are compared case-insensitively, so "A1" and "a1" count as duplicates.
        if (snapshot.Jobs.Select(j => j.Id).Distinct(StringComparer.OrdinalIgnoreCase).Count() != snapshot.Jobs.Count)
            throw new InvalidDataException("Queue journal has duplicate job identifiers");
        return snapshot;
    }

    public void Save(QueueSnapshot snapshot)
    {
        if (snapshot.Schema != CurrentSchema || snapshot.Jobs == null || snapshot.Jobs.Count > 10000)
            throw new InvalidDataException("Invalid queue snapshot");
        var document = JsonSerializer.SerializeToUtf8Bytes(snapshot, Options);
        if (document.Length > MaxDocumentBytes) throw new InvalidDataException("Queue journal would exceed maximum size");
        var directory = Path.GetDirectoryName(JournalPath);
        Directory.CreateDirectory(directory!);
        // The random suffix avoids a name clash with a leftover temp file, which
        // FileMode.CreateNew would reject.
        var temp = JournalPath + "." + Guid.NewGuid().ToString("N") + ".tmp";
        try
        {
            using (var stream = new FileStream(temp, FileMode.CreateNew, FileAccess.Write, FileShare.None, 8192, FileOptions.WriteThrough))
            {
                stream.Write(document);
                // Flush(true) pushes the data to disk before the file is swapped in.
                stream.Flush(true);
            }
            if (File.Exists(JournalPath)) File.Replace(temp, JournalPath, JournalPath + ".bak", true);
            else File.Move(temp, JournalPath);
        }
        finally
        {
            // This removes the temp file when writing or the swap failed; after a successful
            // replace or move, the temp file no longer exists.
            if (File.Exists(temp)) File.Delete(temp);
        }
    }
}

public sealed class QueueSnapshot
{
    /// <summary>
    /// The default is the current schema, so a newly built snapshot passes the check in Save.
    /// </summary>
    public int Schema { get; set; } = QueueJournal.CurrentSchema;
    public string DestinationFolder { get; set; } = "";
    public List<SavedTransferJob> Jobs { get; set; } = new();
}

public sealed class SavedTransferJob
{
    public string Id { get; set; } = "";
    public string Source { get; set; } = "";
    public string Destination { get; set; } = "";
    public string Mode { get; set; } = "fast";
    public string Status { get; set; } = "در صف";
    public bool Move { get; set; }
    public bool Verify { get; set; }
    public long? Size { get; set; }
    public double? Progress { get; set; }
    public string? Group { get; set; }
}
