/*
 * Tests that QueueJournal saves and loads a queue snapshot in a fresh temporary directory. It
 * covers the round trip, a missing file, keeping the previous journal as a .bak file, and refusing
 * bad journal files with an InvalidDataException.
 */
using System.Text.Json;

namespace LorraTix.Launcher.Tests;

public sealed class QueueJournalTests : IDisposable
{
    private readonly string _directory = Directory.CreateTempSubdirectory("lorratix-queue-").FullName;
    private readonly QueueJournal _journal;

    public QueueJournalTests() => _journal = new QueueJournal(_directory);

    public void Dispose() => Directory.Delete(_directory, true);

    /// <summary>
    /// One job has every field set, including a Persian status and a group. The other has only an
    /// id, a source and an empty destination, so the round trip covers both filled and default
    /// values.
    /// </summary>
    private static QueueSnapshot Snapshot(string destination) => new()
    {
        DestinationFolder = destination,
        Jobs =
        [
            new() { Id = "a1", Source = @"C:\in\photos", Destination = destination, Mode = "turbo", Status = "خطا",
                    Move = true, Verify = true, Size = 1572864, Progress = 42.5, Group = "Trip 2024" },
            new() { Id = "b2", Source = @"C:\in\notes.txt", Destination = "" }
        ]
    };

    [Fact]
    public void SaveThenLoadGivesTheSameQueue()
    {
        var saved = Snapshot(@"D:\out");
        _journal.Save(saved);
        // With strict set to true, the loaded snapshot must match member by member, with no extra
        // members on either side.
        Assert.Equivalent(saved, _journal.Load(), strict: true);
    }

    [Fact]
    public void MissingFileLoadsEmpty() => Assert.Empty(_journal.Load().Jobs);

    [Fact]
    public void SecondSaveKeepsThePreviousJournalAsBak()
    {
        _journal.Save(Snapshot("first"));
        _journal.Save(Snapshot("second"));

        Assert.Equal("second", _journal.Load().DestinationFolder);
        // The .bak file is read straight with JsonSerializer, so it must hold the earlier snapshot
        // as plain JSON.
        var backup = JsonSerializer.Deserialize<QueueSnapshot>(File.ReadAllText(_journal.JournalPath + ".bak"));
        Assert.Equal("first", backup!.DestinationFolder);
        // No temp file is left behind.
        Assert.Equal(2, Directory.GetFiles(_directory).Length);
    }

    // The message part shows which check refused the file.
    [Theory]
    [InlineData("", "size is outside")]
    [InlineData("""{"Schema":2,"Jobs":[]}""", "schema 2")]
    [InlineData("""{"Schema":1,"Jobs":[{"Id":"A1","Source":"s"},{"Id":"a1","Source":"t"}]}""", "duplicate job identifiers")]
    [InlineData("""{"Schema":1,"Jobs":[{"Id":"a","Source":"s","Group":".."}]}""", "invalid entries")]
    public void LoadRefusesABadJournal(string json, string reason)
    {
        // Written directly, without Save, so Load meets these exact bytes. The rows are an empty
        // file, schema 2, ids that differ only by case ("A1" and "a1"), and a group of "..".
        File.WriteAllText(_journal.JournalPath, json);
        Assert.Contains(reason, Assert.Throws<InvalidDataException>(_journal.Load).Message);
    }
}
