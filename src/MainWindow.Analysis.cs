/*
 * Exposes the main window's transfer state to the copy windows through ICopyProgress and refreshes
 * measured stats: elapsed time, ETA, app memory and free space on the destination drive. It also
 * runs two read-only checks on the paths in the source and destination boxes. Analysis passes both
 * paths to the engine executable in the app folder, with the write benchmark skipped. Comparison
 * walks the source on a worker thread and matches file names and sizes under the destination. Both
 * checks report through AddLog with Persian and English text.
 */
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace LorraTix.Launcher;

public partial class MainWindow : ICopyProgress
{
    // The default copy window mirrors the queue's active transfer through these.
    public bool ProgressCanCancel => _running && _activeJob is not null && !_cancelAfterCurrent;
    public bool ProgressIndeterminate => ProgressBar.IsIndeterminate;
    public double ProgressPercent => ProgressBar.Value;
    public string ProgressBytes => BytesText.Text;
    public string ProgressFile => _activeJob?.Source ?? "";
    public string ProgressSpeed => SpeedText.Text;
    public string ProgressEta => EtaText.Text;
    public bool ProgressPaused => _pauseRequested;
    // Null before anything is logged; the copy windows then show their own failure line.
    public string? ProgressMessage => LastMessage;
    /// <summary>
    /// Routes through the same handler as the window's Cancel button, so cancelling from a copy
    /// window behaves the same way.
    /// </summary>
    public void CancelProgress() => Cancel_Click(this, new RoutedEventArgs());

    private void RefreshMeasuredStats()
    {
        // While running but before a start time is recorded, neither branch applies and the
        // previous elapsed text stays.
        if (_transferStarted is { } started && _running)
            ElapsedText.Text = (DateTimeOffset.UtcNow - started).ToString(@"hh\:mm\:ss");
        else if (!_running)
            ElapsedText.Text = "—";
        // The reported total size takes precedence over the active job's own size.
        var size = _progressTotalBytes ?? _activeJob?.Size;
        // ETA is remaining bytes divided by the last real speed: total 10,000,000, transferred
        // 4,000,000 and speed 2,000,000 B/s give 3 s, shown as 00:00:03. Math.Max keeps the result
        // at zero or above if transferred exceeds total.
        if (_activeJob is not null && size is { } total &&
            _lastTransferredBytes is { } transferred &&
            _lastRealSpeed is > 0)
            EtaText.Text = TimeSpan.FromSeconds(
                Math.Max(0, (total - transferred) / _lastRealSpeed.Value)
            ).ToString(@"hh\:mm\:ss");
        else EtaText.Text = "—";
        // Working-set bytes are divided by 1,048,576 and rounded to whole MiB.
        var memory = Math.Round(
            Process.GetCurrentProcess().WorkingSet64 / 1_048_576d);
        MemoryText.Text = L(
            "حافظه برنامه: ",
            "App memory: ") + Ltr($"{memory} MiB");
        // Stays a dash when the destination does not exist or the drive lookup throws, because the
        // catch below ignores all errors.
        var destinationFree = "—";
        try
        {
            var destination = DestinationText.Text.Trim();
            if (Directory.Exists(destination))
            {
                // Resolving the full path first lets a relative destination still yield a drive
                // root such as D:\.
                var root = Path.GetPathRoot(Path.GetFullPath(destination));
                if (root is not null)
                {
                    var free = new DriveInfo(root).AvailableFreeSpace;
                    // Divides by 1,073,741,824 and shows at most one decimal, so 53,687,091,200
                    // bytes shows as 50 GiB.
                    destinationFree = Ltr($"{free / 1_073_741_824d:0.#} GiB");
                }
            }
        }
        catch { }
        SpaceText.Text = L(
            "فضای مقصد: ",
            "Destination space: ") + destinationFree;
    }

    private async void Analyze_Click(object sender, RoutedEventArgs e)
    {
        var src = SourceText.Text.Trim();
        var dst = DestinationText.Text.Trim();
        // The checks run in this order: source, destination, engine, then a running operation, and
        // each failure logs a message and stops.
        if (!File.Exists(src) && !Directory.Exists(src))
        {
            AddLog("مبدأ انتخاب نشده است.", "No source selected.");
            return;
        }
        if (!Directory.Exists(dst))
        {
            AddLog("مقصد انتخاب نشده است.", "No destination selected.");
            return;
        }
        var engine = Path.Combine(AppContext.BaseDirectory, "lorratix.exe");
        if (!File.Exists(engine))
        {
            AddLog("موتور Rust موجود نیست.", "The Rust engine is missing.");
            return;
        }
        // Refuses while another operation runs so that two engine processes are not started
        // together.
        if (_running)
        {
            AddLog("تا پایان عملیات جاری صبر کنید.", "Wait for the current operation to finish.");
            return;
        }
        AddLog(
            "تحلیل مسیر بدون آزمون نوشتن آغاز شد.",
            "Path analysis started (no write benchmark).");
        var exit = await ExecuteEngineAsync(
            engine,
            [
                "analyze",
                src,
                dst,
                "--skip-benchmark"
            ],
            false);
        AddLog("تحلیل مسیر پایان یافت. کد={0}", "Path analysis finished. Exit={0}", exit);
    }

    private async void Compare_Click(object sender, RoutedEventArgs e)
    {
        var src = SourceText.Text.Trim();
        var dst = DestinationText.Text.Trim();
        if (!File.Exists(src) && !Directory.Exists(src))
        {
            AddLog("مبدأ معتبر نیست.", "Invalid source.");
            return;
        }
        if (!Directory.Exists(dst))
        {
            AddLog("مسیر مقصد باید یک پوشه باشد.", "The destination must be a folder.");
            return;
        }
        AddLog(
            "مقایسهٔ نام و اندازهٔ فایل‌ها آغاز شد (بدون تغییر هیچ فایل).",
            "Comparing names and sizes (read-only).");
        try
        {
            // Task.Run keeps the directory walk off the UI thread, and any exception it throws
            // reaches the catch below and is logged.
            var result = await Task.Run(() => CompareMetadata(src, dst));
            AddLog(result);
        }
        catch (Exception error)
        {
            AddLog("مقایسه ناموفق: {0}", "Compare failed: {0}", error.Message);
        }
    }

    /// <summary>
    /// A source that is a file is compared against a file of the same name directly inside the
    /// target folder. Otherwise the source is treated as a folder.
    /// </summary>
    private static UiText.Message CompareMetadata(
        string src,
        string target) =>
        File.Exists(src)
            ? CompareFile(src, target)
            : CompareFolder(src, target);

    private static UiText.Message CompareFile(string src, string target)
    {
        var destination = Path.Combine(target, Path.GetFileName(src));
        // A missing file and a size mismatch give the same message.
        if (!File.Exists(destination) ||
            new FileInfo(src).Length != new FileInfo(destination).Length)
            return new UiText.Message(
                "فایل هم‌اندازه در مقصد موجود نیست.",
                "No file of the same size in the destination.");
        return new UiText.Message(
            "اندازه فایل یکسان است؛ محتوا هش نشده است.",
            "File size is identical; content was not hashed.");
    }

    private static UiText.Message CompareFolder(string src, string target)
    {
        // Trimming trailing separators makes C:\data\ yield the name data instead of an empty
        // name.
        var root = Path.Combine(target, Path.GetFileName(
            src.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)));
        if (!Directory.Exists(root))
            return new UiText.Message(
                "پوشهٔ هم‌نام در مقصد وجود ندارد.",
                "No folder of the same name in the destination.");
        var missing = 0;
        var changed = 0;
        var sourceFiles = 0;
        var links = 0;
        // An explicit stack walks the tree depth-first without recursion.
        var pending = new Stack<string>();
        pending.Push(src);
        while (pending.Count > 0)
        {
            foreach (var path in Directory.EnumerateFileSystemEntries(pending.Pop()))
            {
                var attributes = File.GetAttributes(path);
                // Reparse points are tested before directories, so linked folders are counted as
                // links and never entered.
                if ((attributes & FileAttributes.ReparsePoint) != 0)
                {
                    links++;
                    continue;
                }
                if ((attributes & FileAttributes.Directory) != 0)
                {
                    pending.Push(path);
                    continue;
                }
                sourceFiles++;
                // Maps each source file to the same relative place under the destination copy,
                // e.g. src\a\b.txt to root\a\b.txt.
                var relative = Path.GetRelativePath(src, path);
                var destination = Path.Combine(root, relative);
                // Only existence and length are compared, so a file with the same size but
                // different content counts as a match.
                if (!File.Exists(destination)) missing++;
                else if (new FileInfo(path).Length != new FileInfo(destination).Length) changed++;
            }
        }
        return new UiText.Message(
            "مقایسهٔ متادیتا: {0} فایل، {1} فایل مفقود، {2} تفاوت اندازه، {3} پیوند ردشده؛ SHA-256 محاسبه نشده است.",
            "Metadata compare: {0} files, {1} missing, {2} size differences, {3} links skipped; SHA-256 not computed.",
            sourceFiles,
            missing,
            changed,
            links);
    }

}
