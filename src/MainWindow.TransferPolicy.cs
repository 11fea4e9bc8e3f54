using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

// Left panel transfer policy: the options write straight into the launcher
// settings, and the checksum operations are started from here.
namespace LorraTix.Launcher;

public partial class MainWindow
{
    // Forwards to the job's own argument builder.
    public static string[] BuildTransferArguments(bool move, string source, string destination, bool verify, string transferMode, string hashAlgorithm = "sha256", bool skipErrors = false, int waitReconnectSeconds = 0, string? reportPath = null)
        => TransferJob.BuildTransferArguments(move, source, destination, verify, transferMode, hashAlgorithm, skipErrors, waitReconnectSeconds, reportPath);

    /// <summary>
    /// Copies the saved options into the controls. Setting IsChecked raises Hash_Checked and the
    /// option handlers, which return while _loading is set, so syncing never writes the settings
    /// back.
    /// </summary>
    private void SyncTransferOptions()
    {
        // Restore the earlier value instead of clearing it, so a caller that is already loading
        // keeps its flag.
        var wasLoading = _loading;
        _loading = true;
        try
        {
            foreach (var button in new[] { HashSha256, HashSha512, HashSha3, HashBlake3, HashXxh3 })
                button.IsChecked = (string)button.Tag == _draft.HashAlgorithm;
            SkipErrorsCheck.IsChecked = _draft.SkipErrors;
            ReconnectCheck.IsChecked = _draft.WaitForReconnect;
            HtmlReportCheck.IsChecked = _draft.SaveReport;
        }
        finally { _loading = wasLoading; }
    }

    private void Hash_Checked(object sender, RoutedEventArgs e)
    {
        // Ignores events raised during sync and senders with no string Tag.
        if (_loading || sender is not RadioButton { Tag: string algorithm }) return;
        _draft.HashAlgorithm = algorithm;
        _draft.HashChosenByUser = true;
        SaveSettings();
        BuildSystemCard();
    }

    private void TransferOption_Click(object? sender, RoutedEventArgs? e)
    {
        if (_loading) return;
        _draft.SkipErrors = SkipErrorsCheck.IsChecked == true;
        _draft.WaitForReconnect = ReconnectCheck.IsChecked == true;
        _draft.SaveReport = HtmlReportCheck.IsChecked == true;
        SaveSettings();
    }

    // Checksum operations refuse to start while a transfer runs and hold the
    // running flag themselves until the engine exits.
    private async void CreateChecksum_Click(object sender, RoutedEventArgs e) => await CreateChecksumAsync();
    private async void VerifyChecksum_Click(object sender, RoutedEventArgs e) => await VerifyChecksumAsync();

    private async Task CreateChecksumAsync()
    {
        if (_running)
        {
            AddLog("صف در حال اجراست؛ بعد از پایان دوباره تلاش کنید.", "A transfer is running; try again when it ends.");
            return;
        }
        var picker = new OpenFolderDialog { Title = L("پوشه‌ای که چک‌سام آن ساخته شود", "Choose a folder to checksum") };
        if (picker.ShowDialog(this) != true) return;
        // A trailing separator is trimmed, so "D:\Data\" becomes "D:\Data"; a drive root keeps its
        // own, since a bare "D:" would name the drive's current folder.
        var folder = Path.TrimEndingDirectorySeparator(picker.FolderName);
        var exitCode = await RunChecksumCommandAsync(["checksum", folder, "--algorithm", _draft.HashAlgorithm]);
        if (exitCode == 0) AddLog("فایل چک‌سام کنار پوشه ساخته شد: {0}", "Checksum file created next to the folder: {0}", folder);
        else AddLog("ساخت چک‌سام ناموفق بود (کد {0})", "Checksum operation failed (exit {0})", exitCode);
    }

    private async Task VerifyChecksumAsync()
    {
        if (_running)
        {
            AddLog("صف در حال اجراست؛ بعد از پایان دوباره تلاش کنید.", "A transfer is running; try again when it ends.");
            return;
        }
        var picker = new OpenFileDialog { Title = L("انتخاب فایل چک‌سام", "Choose checksum file"), Filter = "*.*|*.*" };
        if (picker.ShowDialog(this) != true) return;
        var dir = Path.GetDirectoryName(picker.FileName) ?? "";
        // The base folder dialog starts in the folder named after the checksum
        // file when one exists, otherwise next to the checksum file.
        var derivedBase = Path.Combine(dir, Path.GetFileNameWithoutExtension(picker.FileName));
        var baseFolder = new OpenFolderDialog
        {
            Title = L("پوشه‌ای که فایل‌ها در آن هستند", "Folder that holds the files"),
            InitialDirectory = Directory.Exists(derivedBase) ? derivedBase : dir,
        };
        if (baseFolder.ShowDialog(this) != true) return;
        // Exit code 0 means a match and 4 means differences; any other code is reported as a
        // failure.
        var exitCode = await RunChecksumCommandAsync(["verify-checksum", picker.FileName, "--base", baseFolder.FolderName]);
        if (exitCode == 0) AddLog("تأیید موفق: همهٔ فایل‌ها یکسان‌اند", "Verification passed: all files match");
        else if (exitCode == 4) AddLog("تأیید تفاوت پیدا کرد؛ گزارش را در لاگ ببینید", "Verification found differences; see the log");
        else AddLog("تأیید ناموفق بود (کد {0})", "Checksum operation failed (exit {0})", exitCode);
    }

    private async Task<int> RunChecksumCommandAsync(string[] args)
    {
        // Holding _running blocks queue runs and other checksum operations. The finally block
        // clears it even when the engine call throws.
        _running = true;
        ProgressBar.IsIndeterminate = true;
        try
        {
            return await ExecuteEngineAsync(Path.Combine(AppContext.BaseDirectory, "lorratix.exe"), args, false);
        }
        finally
        {
            ProgressBar.IsIndeterminate = false;
            _running = false;
        }
    }

    // Where the HTML report of a transfer goes when the option is on.
    private string? ReportPathFor(string destination)
        => _draft.SaveReport ? destination.TrimEnd('\\', '/') + ".lorratix-report.html" : null;
}
