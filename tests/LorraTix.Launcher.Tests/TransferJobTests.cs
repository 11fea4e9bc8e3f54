/*
 * Tests TransferJob's static builder for the engine's argument list, and the language-dependent
 * display properties together with the change notifications they raise.
 */
namespace LorraTix.Launcher.Tests;

public class TransferJobTests
{
    [Fact]
    public void BuildTransferArgumentsListsOptionsInFixedOrder()
    {
        // The order is fixed: the verb, then source and destination, then --mode and its value,
        // then the hash flag, then --skip-errors, the wait in seconds and the report path. sha256
        // gets its own flag, while other hash names go after --verify-hash.
        Assert.Equal(
            ["copy", @"C:\src", @"D:\dst", "--mode", "turbo", "--verify-sha256", "--skip-errors",
             "--wait-reconnect-secs", "30", "--report", @"D:\report.json"],
            TransferJob.BuildTransferArguments(false, @"C:\src", @"D:\dst", true, "turbo", "sha256", true, 30, @"D:\report.json"));
        // Options that are left out, such as skipping errors, the wait and the report, add no
        // arguments at all.
        Assert.Equal(
            ["move", "s", "d", "--mode", "fast", "--verify-hash", "blake3"],
            TransferJob.BuildTransferArguments(true, "s", "d", true, "fast", "blake3"));
        // Without verification no hash flag is sent, and a negative wait means none.
        Assert.Equal(
            ["copy", "s", "d", "--mode", "verified-turbo"],
            TransferJob.BuildTransferArguments(false, "s", "d", false, "verified-turbo", "xxh3", false, -5, " "));
    }

    // Verification is off in every row: the hash name must be refused anyway.
    [Theory]
    [InlineData("", "d", "fast", "sha256", typeof(ArgumentException))]
    [InlineData("s", " ", "fast", "sha256", typeof(ArgumentException))]
    [InlineData("s", "d", "slow", "sha256", typeof(ArgumentOutOfRangeException))]
    [InlineData("s", "d", "fast", "md5", typeof(ArgumentOutOfRangeException))]
    public void BuildTransferArgumentsRefusesBadInput(string source, string destination, string mode, string hash, Type expected) =>
        Assert.Throws(expected, () => TransferJob.BuildTransferArguments(false, source, destination, false, mode, hash));

    [Fact]
    public void DisplayStatusAndOperationLabelFollowDisplayLanguage()
    {
        var job = new TransferJob { Move = true, Status = "خطا" };
        var raised = new List<string?>();
        job.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        Assert.Equal("خطا", job.DisplayStatus);
        Assert.Equal("انتقال", job.OperationLabel);

        // The first change of language raises DisplayStatus and then OperationLabel, in that
        // order. Setting the same language again raises nothing.
        job.SetDisplayLanguage("de");
        Assert.Equal("Fehlgeschlagen", job.DisplayStatus);
        Assert.Equal("Verschieben", job.OperationLabel);
        Assert.Equal([nameof(TransferJob.DisplayStatus), nameof(TransferJob.OperationLabel)], raised);

        raised.Clear();
        job.SetDisplayLanguage("de");
        Assert.Empty(raised);

        // Cancelled is stored in English, so Persian needs its own mapping.
        job.SetDisplayLanguage(false);
        // The bool overload switches the display back to Persian here.
        job.Status = "Cancelled";
        Assert.Equal("لغو شده", job.DisplayStatus);
    }

    [Fact]
    public void StatusChangeRaisesDisplayStatus()
    {
        var job = new TransferJob();
        var raised = new List<string?>();
        job.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        // Setting Status alone must also notify DisplayStatus, which is derived from it.
        job.Status = "تکمیل شد";

        Assert.Contains(nameof(TransferJob.DisplayStatus), raised);
    }
}
