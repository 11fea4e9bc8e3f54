/*
 * Runs the transfer queue by starting the bundled Rust engine as a child process for each queued
 * job that passes its destination checks. While a job runs, it steers that engine by writing
 * pause, resume and cancel lines to the engine's standard input. RunQueueAsync sets _activeJob
 * and, through ExecuteEngineAsync, _engine; the button handlers and EngineOutput read these fields
 * and the _running, _pauseRequested, _pauseAfterCurrent and _cancelAfterCurrent flags to decide
 * what a click may do. Engine output lines are marshalled to the UI thread, logged, and parsed for
 * percent, bytes and speed, which drive the progress bar and a sparkline of up to 30 samples. Log
 * entries keep both languages so the log and the saved report render in the current language.
 */
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace LorraTix.Launcher;

public partial class MainWindow
{
    /// <summary>
    /// The bound queue; each job's status string decides whether the run loop picks it up and
    /// whether it may be removed.
    /// </summary>
    public ObservableCollection<TransferJob> Jobs { get; } = new();
    /// <summary>
    /// Stores entries rather than rendered text, so the whole log can be rendered again in another
    /// language; once past 5000 entries, the oldest 1000 are dropped.
    /// </summary>
    private readonly List<LogEntry> _logEntries = new();
    private string? _logLanguage;
    private QueueJournal _queueJournal;
    private bool _queueJournalBlocked;
    // The engine run that control commands go to, and the queue job it is working on.
    private Process? _engine;
    private TransferJob? _activeJob;
    /// <summary>
    /// _pauseAfterCurrent and _cancelAfterCurrent stop the job loop before the next job;
    /// _pauseRequested is set only after the pause line was written to the engine.
    /// </summary>
    private bool _running, _pauseRequested, _pauseAfterCurrent, _cancelAfterCurrent;
    /// <summary>
    /// Written from the stderr reader thread, not through the dispatcher, and read on the UI thread
    /// after the engine exits.
    /// </summary>
    private volatile bool _cancelAcknowledged;
    /// <summary>
    /// Counters accumulate across runs; RunQueueAsync snapshots them so the outcome sound reflects
    /// only the current run.
    /// </summary>
    private int _success, _fail;
    private double? _lastRealSpeed;
    /// <summary>
    /// _progressTotalBytes comes only from structured progress lines, and LogTransferTime prefers
    /// it over the job's own size; all of these are reset when each job starts.
    /// </summary>
    private long? _lastTransferredBytes, _progressTotalBytes;
    private DateTimeOffset? _transferStarted;
    /// <summary>
    /// Samples are in bytes per second; producers trim the queue to the newest 30 samples.
    /// </summary>
    private readonly Queue<double> _realSpeedHistory = new();
    /// <summary>
    /// Reset to null at each job start and set only by LogTransferTime, so it holds a value only
    /// after a job that exited with code 0.
    /// </summary>
    public double? LastTransferSeconds { get; private set; }
    private CopyProgressWindow? _mini;
    // Set while a paste runs only its own jobs; they count as approved.
    private HashSet<TransferJob>? _runOnly;

    /// <summary>
    /// Sets _pauseAfterCurrent before the control write, so the queue still stops before the next
    /// job even when the engine cannot be reached. Clicks are ignored when nothing runs, when a
    /// pause is already in effect, or when a cancel is pending.
    /// </summary>
    private async void Pause_Click(object sender, RoutedEventArgs e)
    {
        if (!_running || _pauseRequested || _cancelAfterCurrent) return;

        _pauseAfterCurrent = true;
        // Rust کنترل را بین تکه‌های بدون مرز می‌پذیرد؛ فقط پس از acknowledgement واقعی ادامه را غیرفعال می‌کنیم.
        if (await SendEngineControlAsync("pause"))
        {
            _pauseRequested = true;
            PauseButton.IsEnabled = false;
            ResumeButton.IsEnabled = true;
            CurrentState.Text = L("در حال مکث…", "Pausing...");
            AddLog("مکث برای انتقال جاری درخواست شد.", "Pause requested for the active transfer.");
        }
        else
        {
            AddLog("کنترل موتور در دسترس نیست؛ صف پس از این فایل متوقف می‌شود.", "Engine control unavailable; the queue will pause after this file.");
        }
    }

    /// <summary>
    /// If the resume line cannot be written, the method returns with _pauseAfterCurrent still set,
    /// so the queue stops after the current file. Clearing _pauseAfterCurrent also undoes a pause
    /// that only took effect at queue level because the engine was unreachable.
    /// </summary>
    private async void Resume_Click(object sender, RoutedEventArgs e)
    {
        // پس از توقف صف، همان دکمهٔ ادامه صف را از موارد باقی‌مانده دوباره آغاز می‌کند.
        if (!_running) { await RunQueueAsync(); return; }
        // A pending cancel cannot be undone by resuming.
        if (_cancelAfterCurrent) return;
        if (_pauseRequested)
        {
            if (!await SendEngineControlAsync("resume")) return;
            _pauseRequested = false;
            PauseButton.IsEnabled = true;
            ResumeButton.IsEnabled = false;
            CurrentState.Text = L("در حال ادامه…", "Resuming...");
        }
        _pauseAfterCurrent = false;
        AddLog("انتقال و صف ادامه یافت.", "Transfer / queue resumed.");
    }

    /// <summary>
    /// The flags are set before the cancel line is sent, so the loop stops after the current file
    /// either way. All three control buttons stay disabled until RunQueueAsync's finally block
    /// restores them. Clearing _pauseAfterCurrent makes the final state read as stopped rather than
    /// paused.
    /// </summary>
    private async void Cancel_Click(object sender, RoutedEventArgs e)
    {
        if (!_running || _cancelAfterCurrent) return;

        _cancelAfterCurrent = true;
        _pauseAfterCurrent = false;
        PauseButton.IsEnabled = ResumeButton.IsEnabled = CancelButton.IsEnabled = false;
        if (await SendEngineControlAsync("cancel"))
        {
            CurrentState.Text = L("لغو ایمن…", "Cancelling safely...");
            AddLog("فرمان لغو ایمن به موتور Rust ارسال شد.", "Transactional cancel sent to the Rust transfer session.");
        }
        else
        {
            AddLog("کنترل موتور در دسترس نیست؛ بقیهٔ صف پس از این فایل لغو می‌شود.", "Engine control unavailable; the remaining queue is cancelled after this file.");
        }
    }

    /// <summary>
    /// Returns true only when the command line was written and flushed. Returns false when no
    /// engine runs, when the engine was started without redirected input, when it has exited, or
    /// when the write throws. True does not mean the engine accepted the command; acceptance or
    /// rejection arrives later as "control:" lines in EngineOutput.
    /// </summary>
    private async Task<bool> SendEngineControlAsync(string command)
    {
        // Copied to a local so the same process is used throughout, even if ExecuteEngineAsync
        // clears _engine while the write is awaited.
        var process = _engine;
        if (process is null || !process.StartInfo.RedirectStandardInput) return false;
        try
        {
            if (process.HasExited) return false;
            await process.StandardInput.WriteLineAsync(command);
            await process.StandardInput.FlushAsync();
            return true;
        }
        catch (Exception exception) when (exception is IOException or InvalidOperationException)
        {
            AddLog("کانال کنترل انتقال: {0}", "Transfer control channel: {0}", exception.Message);
            return false;
        }
    }

    private void RemoveQueue_Click(object sender, RoutedEventArgs e)
    {
        // The running job is excluded here. Its in-transfer status is also absent from the allowed
        // list below, so it stays queued until the engine finishes.
        if (QueueGrid.SelectedItem is not TransferJob job || job == _activeJob) return;
        // مورد در حال اجرا بازنشانی نمی‌شود؛ باید قبل از حذف طبیعی موتور تمام شود.
        if (job.Status is "در صف" or "خطا" or "تکمیل شد" or "Cancelled" or "نیازمند بررسی")
        {
            // The list is saved again after removal so the stored queue matches the grid.
            Jobs.Remove(job);
            UpdateQueueTotals();
            PersistQueue();
        }
    }

    private void ClearLog_Click(object sender, RoutedEventArgs e)
    {
        // Both the stored entries and the text box are cleared, so a later RenderAllLog cannot
        // bring old lines back.
        _logEntries.Clear();
        EventLog.Clear();
    }

    private void SaveReport_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new SaveFileDialog
        {
            Filter = L("گزارش متنی", "Text report") + " (*.txt)|*.txt",
            FileName = "LorraTix-report.txt",
        };
        // The report is written as UTF-8 in the current language; a write failure is shown in a
        // message box and is not added to the log.
        if (dialog.ShowDialog(this) != true) return;
        try { File.WriteAllText(dialog.FileName, ReportText(), System.Text.Encoding.UTF8); }
        catch (Exception exception) { MessageBox.Show(exception.Message, L("گزارش", "Report"), MessageBoxButton.OK, MessageBoxImage.Error); }
    }

    // روزنامهٔ رویداد با دکمهٔ ذخیره؛ زبان گزارش با برنامه تغییر می‌کند.
    private void AddLog(string fa, string en, params object[] args) =>
        AppendLog(new LogEntry(DateTime.Now, new UiText.Message(fa, en, args), null));

    private void AddLog(UiText.Message message) => AppendLog(new LogEntry(DateTime.Now, message, null));

    /// <summary>
    /// A raw engine line has no managed message and is never translated.
    /// </summary>
    private void AddRawLog(string line) => AppendLog(new LogEntry(DateTime.Now, null, line));

    /// <summary>
    /// Managed messages always render. Raw engine lines render only when the language is "en";
    /// otherwise this returns null and callers skip the line.
    /// </summary>
    private string? RenderLog(LogEntry e) => e.Raw is null || _draft.Language == "en"
        ? UiText.LogLine(_draft.Language, e.Time, e.Raw is null ? UiText.Format(_draft.Language, e.Message!) : null, e.Raw)
        : null;

    /// <summary>
    /// Same text as the saved report.
    /// </summary>
    public string ActivityReport => ReportText();

    // آخرین خط مدیریتی به زبان فعال برای تست‌های append و رندر کامل.
    internal string? LastMessage =>
        _logEntries.LastOrDefault(e => e.Message is { })?.Message is { } message
            ? UiText.Format(_draft.Language, message)
            : null;

    /// <summary>
    /// Unlike RenderLog, this includes raw engine lines in every language, so the report can hold
    /// lines the on-screen log hides.
    /// </summary>
    private string ReportText() => string.Concat(_logEntries.Select(e =>
        UiText.LogLine(_draft.Language, e.Time, e.Raw is null ? UiText.Format(_draft.Language, e.Message!) : null, e.Raw) + Environment.NewLine));

    /// <summary>
    /// Normally appends a single rendered line. When the 5001st entry arrives, the oldest 1000 are
    /// removed, leaving 4001, and the box is rebuilt, because it still holds the text of the
    /// removed entries.
    /// </summary>
    private void AppendLog(LogEntry entry)
    {
        _logEntries.Add(entry);
        if (_logEntries.Count > 5000)
        {
            _logEntries.RemoveRange(0, 1000);
            RenderAllLog();
            return;
        }
        var line = RenderLog(entry);
        if (line is null) return;
        EventLog.AppendText(line + Environment.NewLine);
        EventLog.ScrollToEnd();
    }

    private void RenderAllLog()
    {
        // Records the language the box was rendered in and rebuilds it from every stored entry.
        _logLanguage = _draft.Language;
        EventLog.Text = string.Concat(_logEntries.Select(RenderLog)
            .Where(l => l is not null)
            .Select(l => l + Environment.NewLine));
        EventLog.ScrollToEnd();
    }

    /// <summary>
    /// Applies only when the source is an existing folder. A separator is appended to both paths,
    /// so "C:\Data\x" and "C:\Data" itself match "C:\Data", while "C:\Data2" does not. The
    /// comparison ignores case.
    /// </summary>
    private static bool IsNestedDestination(string src, string dest) =>
        Directory.Exists(src) && (Path.GetFullPath(dest) + Path.DirectorySeparatorChar).StartsWith(Path.GetFullPath(src).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Walks from the full path up to the root and returns true as soon as any level carries the
    /// reparse-point attribute.
    /// </summary>
    private static bool HasReparseAncestor(string path)
    {
        for (DirectoryInfo? directory = new(Path.GetFullPath(path)); directory is not null; directory = directory.Parent)
            if ((directory.Attributes & FileAttributes.ReparsePoint) != 0) return true;
        return false;
    }

    // نام قطعی درایو روی پوشهٔ درایوها؛ گروه تهی نام خود منبع را می‌گیرد (روند قبلی).
    // گروه‌های ناقص یا مسیردار مسیر را بی‌پاسخ می‌گذارند و موتور آن‌ها را رد می‌کند.
    private static string? DestinationFor(string source, string folder, string? group = null)
    {
        if (!Directory.Exists(folder) || HasReparseAncestor(folder)) return null;
        // Trailing separators are trimmed before the last name is taken. For example, "C:\Photos\"
        // into "E:\Backup" gives "E:\Backup\Photos", and with group "G" gives
        // "E:\Backup\G\Photos".
        var name = Path.GetFileName(source.TrimEnd('\\','/'));
        // An empty name, such as from a bare drive root, yields no destination.
        if (string.IsNullOrEmpty(name)) return null;
        if (group is null) return Path.Combine(folder, name);
        if (!QueueJournal.IsValidGroup(group)) return null;
        var groupFolder = Path.Combine(folder, group);
        // The group folder is checked only if it already exists; otherwise RunQueueAsync creates
        // it just before the engine runs.
        if (Directory.Exists(groupFolder) && HasReparseAncestor(groupFolder)) return null;
        return Path.Combine(groupFolder, name);
    }

    // همان root در مسیر یکسان می‌گذارد؛ مسیر طولانی را هم پس از نرمال‌سازی می‌سنجیم.
    private static bool IsSameVolume(string source, string destinationFolder) =>
        string.Equals(Path.GetPathRoot(Path.GetFullPath(source)), Path.GetPathRoot(Path.GetFullPath(destinationFolder)), StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Checks preconditions in order: not already running, licence allows transfers, no sign-in
    /// needed, something queued, destination folder exists, engine present, queue saved. Then it
    /// runs the selected queued jobs one at a time and restores the UI in finally, however the loop
    /// ends.
    /// </summary>
    private async Task RunQueueAsync()
    {
        // Read at the start of the run, so this run's filter and approvals stay fixed for its
        // whole duration.
        var only = _runOnly;
        // Re-entry guard: Resume and other callers may ask for a run while one is already in
        // progress.
        if (_running) return;
        if (!_license!.Current.AllowsTransfers) { _mini?.Close(); ShowFront(); TransferBlockedByLicense(); return; }
        if (_license.Current.NeedsSignIn)
        {
            _mini?.Close();
            ShowFront();
            AddLog(LicenseText.SignInRequired);
            if (_draft.SoundEnabled) NotificationSounds.Failed();
            UpdateLicenseUi();
            return;
        }
        // Checks every job, not only the _runOnly set.
        if (Jobs.All(j => j.Status != "در صف"))  { AddLog("صف انتظار خالی است.", "The queue is empty."); return; }
        var destFolder = DestinationText.Text.Trim();
        if (!Directory.Exists(destFolder)) { AddLog("مقصد باید یک پوشهٔ موجود باشد.", "The destination must be an existing folder."); return; }
        var cli = Path.Combine(AppContext.BaseDirectory, "lorratix.exe");
        if (!File.Exists(cli)) { AddLog("موتور Rust کنار برنامه یافت نشد.", "The Rust engine was not found next to the app."); return; }
        // The queue must be saved before any job changes state; if the save fails, nothing runs.
        if (!PersistQueue())
        {
            AddLog("اجرای صف به‌دلیل خطای ثبت امن پرونده صف مسدود شد.", "Queue blocked: the queue file could not be saved safely.");
            return;
        }

        // Snapshot used by PlayOutcomeSound to compute this run's completed and failed counts.
        int successBefore = _success, failBefore = _fail;
        _running = true; _pauseAfterCurrent = false; _cancelAfterCurrent = false;
        CopyButton.IsEnabled = MoveButton.IsEnabled = StartButton.IsEnabled = false;
        PauseButton.IsEnabled = CancelButton.IsEnabled = true; ResumeButton.IsEnabled = false;
        SidebarTransferState.Text = L("در حال انتقال", "Transferring");
        UpdateSidebarStatusDot();

        try
        {
            // ToArray freezes the selection, so grid edits during the awaits do not break the
            // loop, and jobs added mid-run wait for the next run.
            foreach (var job in Jobs.Where(j => j.Status == "در صف" && (only is null || only.Contains(j))).ToArray())
            {
                // Checked before each job, so a pause or cancel requested during one job takes
                // effect before the next one starts.
                if (_cancelAfterCurrent || _pauseAfterCurrent) break;
                var dest = DestinationFor(job.Source, destFolder, job.Group);
                // Drive-group jobs fail when source and destination share the same path root,
                // compared on full paths and ignoring case.
                if (job.Group is not null && IsSameVolume(job.Source, destFolder))
                {
                    job.Status = "خطا"; _fail++; AddLog("کپی درایو روی همان درایو مجاز نیست: {0}", "A drive cannot be copied onto itself: {0}", job.Name); continue;
                }
                // Rejects a missing destination, a destination inside the source folder, or one
                // equal to the source.
                if (dest is null || IsNestedDestination(job.Source, dest) || Path.GetFullPath(job.Source).Equals(Path.GetFullPath(dest), StringComparison.OrdinalIgnoreCase))
                { job.Status = "خطا"; _fail++; AddLog("مسیر مقصد نامعتبر یا تودرتو است: {0}", "Invalid or nested destination: {0}", job.Name); continue; }
                // Jobs in _runOnly count as approved. A name clash gets a free name, the move
                // prompt is skipped, and a cancelled copy has its partial output removed.
                var suppliedApproval = only is not null && only.Contains(job);
                // Applies only to approved jobs without a group. If FreeName finds nothing, dest
                // still exists and the next check fails the job.
                if ((File.Exists(dest) || Directory.Exists(dest)) && suppliedApproval && job.Group is null && FreeName(dest) is { } freeName)
                {
                    AddLog("نامی مشابه در مقصد بود؛ هر دو نگه داشته شد: {0}", "The name was already taken; both are kept: {0}", Path.GetFileName(freeName));
                    dest = freeName;
                }
                // An existing destination is never overwritten; the job fails.
                if (File.Exists(dest) || Directory.Exists(dest))
                { job.Status = "خطا"; _fail++; AddLog("مقصد قبلاً وجود دارد؛ بازنویسی بدون تأیید ممنوع: {0}", "Destination exists; no silent overwrite: {0}", dest); continue; }
                // An unapproved move needs an explicit Yes. Declining only skips the job: it keeps
                // its queued status and is not counted as a failure.
                if (job.Move && !suppliedApproval && System.Windows.MessageBox.Show(L("منبع پس از انتقال موفق ممکن است حذف شود:\n", "The source may be deleted after a successful move:\n") + job.Source, L("تأیید نهایی جابه‌جایی", "Confirm move"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes) { AddLog("جابه‌جایی تأیید نشد: {0}", "Move not confirmed: {0}", job.Name); continue; }
                if (job.Group is not null)
                {
                    // Only the group folder is created here; the engine itself writes the final
                    // name inside it.
                    try { Directory.CreateDirectory(Path.GetDirectoryName(dest)!); }
                    catch (Exception exception) { job.Status = "خطا"; _fail++; AddLog("ساخت پوشهٔ درایو در مقصد ناموفق بود: {0}", "Could not create the drive folder: {0}", exception.Message); continue; }
                }

                // Progress stays null and the bar indeterminate until the engine reports a value.
                _activeJob = job; job.Destination = dest; job.Status = "در حال انتقال"; job.Progress = null;
                ProgressBar.IsIndeterminate = true; PercentText.Text = "—"; SpeedText.Text = "—"; BytesText.Text = "—"; EtaText.Text = "—";
                // Clears every per-job measurement, so timing, byte counts and the sparkline
                // reflect only this job.
                _lastRealSpeed = null; _lastTransferredBytes = null; _progressTotalBytes = null; _transferStarted = DateTimeOffset.UtcNow; LastTransferSeconds = null; _realSpeedHistory.Clear(); SpeedSparkline.Points.Clear();
                CurrentFile.Text = Ltr(job.Source); CurrentState.Text = L("موتور Rust در حال اجرا", "Rust engine running");
                UpdateQueueTotals();
                // حافظهٔ ناپایدار پس از شروع هر فایل نیز ثبت می‌شود تا کرش خرابی محسوب نشود.
                if (!PersistQueue())
                {
                    // The engine is not started; the loop stops, and the finally block still
                    // restores the UI and tries to save again.
                    job.Status = "نیازمند بررسی";
                    AddLog("قبل از آغاز انتقال، نوشتن ثبت ایمن صف شکست خورد؛ موتور اجرا نشد.", "The queue could not be saved before starting; the engine was not run.");
                    break;
                }

                // A wait of 600 is passed when waiting for reconnection is enabled, otherwise 0.
                // parseProgress adds the control-stdin and progress-line flags to the engine
                // arguments.
                var code = await ExecuteEngineAsync(cli, BuildTransferArguments(job.Move, job.Source, dest, job.Verify, job.Mode, _draft.HashAlgorithm, _draft.SkipErrors, _draft.WaitForReconnect ? 600 : 0, ReportPathFor(dest)), parseProgress: true);
                // The branches are checked in order. Exit 0 with the destination present is a
                // success. Exit 3 with a destination folder is counted as a success but marked for
                // review. A nonzero exit after an acknowledged cancel is a cancel. Anything else
                // is a failure, including a cancel the engine never acknowledged.
                if (code == 0 && (File.Exists(dest) || Directory.Exists(dest)))
                { job.Status = "تکمیل شد"; job.Progress = 100; _success++; ProgressBar.IsIndeterminate = false; ProgressBar.Value = 100; PercentText.Text = "100%"; CurrentState.Text = L("تکمیل شد", "Completed"); AddLog("انتقال موفق: {0}", "Transfer completed: {0}", job.Name); LogTransferTime(job, dest); }
                else if (code == 3 && Directory.Exists(dest))
                { job.Status = "نیازمند بررسی"; job.Progress = 100; _success++; ProgressBar.IsIndeterminate = false; ProgressBar.Value = 100; PercentText.Text = "100%"; CurrentState.Text = L("تکمیل شد؛ بعضی فایل‌ها رد شدند", "Completed; some files were skipped"); AddLog("با فایل‌های ردشده تمام شد: {0}", "Completed with skipped files: {0}", job.Name); }
                else if (_cancelAcknowledged && code != 0)
                { job.Status = "Cancelled"; job.Progress = null; ProgressBar.IsIndeterminate = false; CurrentState.Text = L("با ایمنی لغو شد", "Cancelled safely"); if (only is not null && only.Contains(job)) { RemoveCancelledLeftovers(dest); AddLog("لغو شد و فایل نیمه‌کاره پاک شد: {0}", "Cancelled; the unfinished copy was removed: {0}", job.Name); } else AddLog("لغو شد؛ وضعیت قابل ادامه حفظ شد: {0}", "Cancelled; resumable staging preserved: {0}", job.Name);}
                else { job.Status = "خطا"; _fail++; ProgressBar.IsIndeterminate = false; AddLog("انتقال شکست خورد (کد {0}): {1}", "Transfer failed (exit {0}): {1}", code, job.Name); }
                // Per-job flags are cleared so a cancel acknowledgement or pause cannot carry into
                // the next job.
                _activeJob = null; _pauseRequested = false; _cancelAcknowledged = false; UpdateQueueTotals();
                PersistQueue();
            }
        }
        finally
        {
            // Runs after a break, a normal end or an exception. Resume is left enabled because
            // clicking it while idle starts the queue again.
            _activeJob = null; _pauseRequested = false; _cancelAcknowledged = false; _running = false;
            CopyButton.IsEnabled = MoveButton.IsEnabled = StartButton.IsEnabled = true;
            PauseButton.IsEnabled = CancelButton.IsEnabled = false; ResumeButton.IsEnabled = true;
            // The state text is chosen before the pause and cancel flags are cleared.
            ProgressBar.IsIndeterminate = false; CurrentState.Text = _pauseAfterCurrent ? L("مکث پس از فایل جاری", "Paused after the current file") : _cancelAfterCurrent ? L("صف متوقف شد", "Queue stopped") : L("آماده", "Ready");
            SidebarTransferState.Text = CurrentState.Text;
            UpdateSidebarStatusDot(); _cancelAfterCurrent = _pauseAfterCurrent = false;
            UpdateQueueTotals();
            PersistQueue();
            // For example, if _success goes from 5 to 7 and _fail stays at 1, the call gets
            // completed 2 and failed 0.
            PlayOutcomeSound(_success - successBefore, _fail - failBefore);
            // قفل درایو کارهای منتظر از منوی راست‌کلیک را فقط پس از رسیدن صف کلی به انتها ادامه می‌دهد.
            if (_externalWaiting.Count > 0)
                Dispatcher.BeginInvoke(new System.Action(RunNextExternal), DispatcherPriority.Background);
        }
    }
    /// <summary>
    /// The kind of the last alert played, "failed" or "completed"; stays null until a sound is
    /// chosen.
    /// </summary>
    public string? LastAlertSound { get; private set; }

    // پس از اتمام کل صف؛ تایید به تنهایی صدا نمی‌سازد.
    private void PlayOutcomeSound(int completed, int failed)
    {
        // A run that neither completed nor failed anything, such as one where every move was
        // declined, plays nothing.
        if (!_draft.SoundEnabled || (completed == 0 && failed == 0)) return;
        // Any failure outranks completions, so a mixed run plays the failure sound.
        LastAlertSound = failed > 0 ? "failed" : "completed";
        if (failed > 0)
            NotificationSounds.Failed();
        else
            NotificationSounds.Completed();
    }

    /// <summary>
    /// Returns the engine's exit code, or -1 when starting or waiting throws. ArgumentList passes
    /// each argument separately, so paths with spaces need no quoting. _engine points at the
    /// process only while this call runs.
    /// </summary>
    private async Task<int> ExecuteEngineAsync(string cli, string[] args, bool parseProgress)
    {
        var start = new ProcessStartInfo(cli)
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            RedirectStandardInput = parseProgress,
            CreateNoWindow = true,
        };
        foreach (var item in args) start.ArgumentList.Add(item);
        if (parseProgress)
        {
            start.ArgumentList.Add("--control-stdin");
            start.ArgumentList.Add("--progress-lines");
        }
        // The process is disposed when the method returns, after _engine has already been cleared
        // in finally.
        using var process = new Process { StartInfo = start, EnableRaisingEvents = true };
        try
        {
            _engine = process;
            // Event handlers run on reader threads; each line is queued to the UI thread, where
            // EngineOutput touches the controls.
            process.OutputDataReceived += (_, e) => { if (e.Data is { } line) Dispatcher.BeginInvoke(() => EngineOutput(line, parseProgress)); };
            process.ErrorDataReceived += (_, e) =>
            {
                if (e.Data is { } line)
                {
                    // Set directly on the reader thread, so RunQueueAsync can see it when it
                    // checks the exit code, without waiting for queued UI work.
                    if (parseProgress && line == "control:cancelled") _cancelAcknowledged = true;
                    Dispatcher.BeginInvoke(() => EngineOutput(line, parseProgress));
                }
            };
            process.Start();
            // Each control command reaches the engine without waiting for a buffer to fill.
            if (parseProgress) process.StandardInput.AutoFlush = true;
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            await process.WaitForExitAsync();
            return process.ExitCode;
        }
        catch (Exception exception) { AddLog("خطای موتور: {0}", "Engine error: {0}", exception.Message); return -1; }
        finally { _engine = null; }
    }

    /// <summary>
    /// Logs every line, reacts to "control:" replies, then parses progress only while a job is
    /// active. A structured progress line takes priority; otherwise free-form percent, speed and
    /// byte patterns are tried one after another on the same line.
    /// </summary>
    private void EngineOutput(string line, bool parseProgress)
    {
        AddRawLog(line);
        if (parseProgress && line == "control:paused") CurrentState.Text = L("مکث شد", "Paused");
        else if (parseProgress && line == "control:resumed") CurrentState.Text = L("در حال اجرا", "Running");
        else if (parseProgress && line == "control:cancelled") CurrentState.Text = L("لغو تأیید شد", "Cancellation acknowledged");
        else if (parseProgress && line.StartsWith("control:rejected", StringComparison.Ordinal))
        {
            // A rejected command drops the pause state; Pause is enabled again only if no cancel
            // is pending.
            _pauseRequested = false; PauseButton.IsEnabled = !_cancelAfterCurrent; ResumeButton.IsEnabled = false;
            AddLog("موتور Rust فرمان را نپذیرفت؛ وضعیت عملیات جاری تغییری نکرد.", "Control rejected by the Rust session; current operation state unchanged.");
        }
        if (!parseProgress || _activeJob is null) return;
        if (TryApplyStructuredProgress(line)) return;
        // Matches 1 to 3 digits not preceded by another digit, with optional decimals, before "%".
        // For example, "45.5 %" gives 45.5; values above 100 are ignored.
        var matchPercent = System.Text.RegularExpressions.Regex.Match(line, @"(?<!\d)(\d{1,3}(?:\.\d+)?)\s*%");
        if (matchPercent.Success && double.TryParse(matchPercent.Groups[1].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var pct) && pct is >= 0 and <= 100)
        { _activeJob.Progress = pct; ProgressBar.IsIndeterminate = false; ProgressBar.Value = pct; PercentText.Text = pct.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "%"; }
        var matchSpeed = System.Text.RegularExpressions.Regex.Match(line, @"\b\d+(?:\.\d+)?\s*(?:MiB/s|MB/s|GiB/s)\b"); if (matchSpeed.Success)
        {
            SpeedText.Text = matchSpeed.Value;
            var parts = System.Text.RegularExpressions.Regex.Match(matchSpeed.Value, @"([\d.]+)\s*(MiB/s|MB/s|GiB/s)"); if (double.TryParse(parts.Groups[1].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value))
            {
                // MiB/s and GiB/s are binary, MB/s is decimal. For example, "12.5 MiB/s" gives
                // 13107200 bytes per second, and "12.5 MB/s" gives 12500000.
                _lastRealSpeed = value * (parts.Groups[2].Value == "GiB/s" ? 1024.0*1024*1024 : parts.Groups[2].Value == "MiB/s" ? 1024.0*1024 : 1000.0*1000);
                _realSpeedHistory.Enqueue(_lastRealSpeed.Value);
                while (_realSpeedHistory.Count > 30) _realSpeedHistory.Dequeue();
                DrawMeasuredSpeedChart();
            }
        }
        // Reads a "bytes_copied" or "bytes_moved" field; for example, 5242880 displays as "5 MiB".
        var matchBytes = System.Text.RegularExpressions.Regex.Match(line, @"""bytes_(?:copied|moved)""\s*:\s*(\d+)"); if (matchBytes.Success && long.TryParse(matchBytes.Groups[1].Value, out var bytes)) { _lastTransferredBytes = bytes; BytesText.Text = $"{bytes/1048576.0:0.##} MiB"; }
    }

    /// <summary>
    /// Any line matching the exact format returns true, even when its values fail the range checks,
    /// so a malformed structured line is dropped rather than passed to the free-form patterns. For
    /// example, "progress: percent=50 bytes=524288000/1048576000 rate_mib_s=100" shows 50%, 500 MiB
    /// and 104857600 bytes per second.
    /// </summary>
    private bool TryApplyStructuredProgress(string line)
    {
        var match = System.Text.RegularExpressions.Regex.Match(line, @"^progress: percent=(\d{1,3}(?:\.\d+)?) bytes=(\d+)/(\d+) rate_mib_s=(\d+(?:\.\d+)?)$");
        if (!match.Success) return false;
        if (!double.TryParse(match.Groups[1].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var percent)
            || !long.TryParse(match.Groups[2].Value, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out var copied)
            || !long.TryParse(match.Groups[3].Value, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out var total)
            || !double.TryParse(match.Groups[4].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var rate)
            || !double.IsFinite(percent) || !double.IsFinite(rate) || percent is < 0 or > 100 || rate < 0 || copied < 0 || total < 0 || copied > total || (total == 0 && copied != 0))
            return true;
        // Non-null here because EngineOutput returns before calling this when no job is active.
        _activeJob!.Progress = percent; ProgressBar.IsIndeterminate = false; ProgressBar.Value = percent;
        PercentText.Text = percent.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "%";
        _lastTransferredBytes = copied; _progressTotalBytes = total; BytesText.Text = $"{copied/1048576.0:0.##} MiB";
        _lastRealSpeed = rate * 1024 * 1024;
        SpeedText.Text = rate.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture) + " MiB/s";
        _realSpeedHistory.Enqueue(_lastRealSpeed.Value);
        while (_realSpeedHistory.Count > 30) _realSpeedHistory.Dequeue();
        DrawMeasuredSpeedChart();
        return true;
    }


    /// <summary>
    /// Samples are spread across the canvas width, and a single sample is centred. For example,
    /// with width 100 and 3 samples, x is 0, 50 and 100. Y is scaled against the largest sample,
    /// with a floor of 1, inside 3-pixel margins: with height 40, the maximum sits at 3 and zero at
    /// 37.
    /// </summary>
    private void DrawMeasuredSpeedChart()
    {
        SpeedSparkline.Points.Clear();
        if (_realSpeedHistory.Count == 0) return;
        var max = Math.Max(1, _realSpeedHistory.Max());
        var values = _realSpeedHistory.ToArray(); // =Queue FIFO
        var width = Math.Max(20, SpeedCanvas.ActualWidth);
        var height = Math.Max(15, SpeedCanvas.Height);
        for (var i = 0; i < values.Length; i++)
        {
            var x = values.Length == 1 ? width / 2 : i * width / (values.Length - 1);
            var y = Math.Max(2, height - 3 - ((height - 6) * values[i] / max));
            SpeedSparkline.Points.Add(new Point(x, y));
        }
    }

    private void UpdateQueueTotals()
    {
        // The success and failure counts are cumulative across runs, not per run.
        FileCountText.Text = L("موارد صف: ", "Queue jobs: ") + Jobs.Count;
        SuccessText.Text = L("موفق: ", "Completed: ") + _success;
        FailureText.Text = L("ناموفق: ", "Failed: ") + _fail;
    }
    /// <summary>Elapsed time for the copy windows: "42 s" under a minute, then "m:ss" or "h:mm:ss".</summary>
    public string FormatDuration(double seconds) => seconds < 60
        ? string.Format(CultureInfo.InvariantCulture, L("{0} ثانیه", "{0} s"), Math.Max(0, (int)Math.Round(seconds)))
        : TimeSpan.FromSeconds(seconds).ToString(seconds < 3600 ? @"m\:ss" : @"h\:mm\:ss", CultureInfo.InvariantCulture);

    /// <summary>
    /// The first free "name (2).ext", "name (3).ext"… beside path; a folder keeps its whole name
    /// as the stem. Null when none up to 999 is free.
    /// </summary>
    private static string? FreeName(string path)
    {
        var folder = Path.GetDirectoryName(path) ?? "";
        // An existing folder takes no extension, so a dotted folder name stays whole. For example,
        // "C:\a\report.txt" gives "report (2).txt".
        var extension = Directory.Exists(path) ? "" : Path.GetExtension(path);
        var stem = Path.GetFileName(path)[..^extension.Length];
        // Tries suffixes 2 through 999 and returns the first name that is neither a file nor a
        // folder.
        for (var n = 2; n < 1000; n++)
        {
            var candidate = Path.Combine(folder, $"{stem} ({n}){extension}");
            if (!File.Exists(candidate) && !Directory.Exists(candidate)) return candidate;
        }
        return null;
    }

    private void RemoveCancelledLeftovers(string dest)
    {
        try
        {
            // A folder is deleted with its whole tree; failures are only logged and leave the
            // job's status unchanged.
            if (Directory.Exists(dest)) Directory.Delete(dest, true);
            else if (File.Exists(dest)) File.Delete(dest);
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
            AddLog("حذف نشد: {0}", "Could not remove: {0}", dest);
        }
    }

    // How long the finished job took, with its size and average rate when the engine reported bytes.
    private void LogTransferTime(TransferJob job, string dest)
    {
        // Without a recorded start time, nothing is logged.
        if (_transferStarted is not { } started) return;
        var seconds = (DateTimeOffset.UtcNow - started).TotalSeconds;
        LastTransferSeconds = seconds;
        var name = Path.GetFileName(dest);
        var took = FormatDuration(seconds);
        // Uses the engine-reported total when present, otherwise the job's size; a missing or zero
        // size logs only the name and the duration.
        if ((_progressTotalBytes ?? job.Size) is not ({ } bytes and > 0))
        {
            AddLog(job.Move ? "{0} در {1} منتقل شد" : "{0} در {1} کپی شد", job.Move ? "{0} moved in {1}" : "{0} copied in {1}", name, took);
            return;
        }
        // For example, 2147483648 bytes in 20 s is 2048 MiB, which logs as "2 GB at 102.4 MB/s";
        // below 1024 MiB the size is given in MB.
        var mib = bytes / 1048576.0;
        // The 1 ms floor keeps an instant job from dividing by zero.
        var rate = (mib / Math.Max(seconds, 0.001)).ToString("0.#", CultureInfo.InvariantCulture);
        if (mib >= 1024)
            AddLog(job.Move ? "{0} در {1} منتقل شد — {2} گیگابایت با {3} مگابایت بر ثانیه" : "{0} در {1} کپی شد — {2} گیگابایت با {3} مگابایت بر ثانیه",
                job.Move ? "{0} moved in {1} — {2} GB at {3} MB/s" : "{0} copied in {1} — {2} GB at {3} MB/s", name, took, (mib / 1024).ToString("0.##", CultureInfo.InvariantCulture), rate);
        else
            AddLog(job.Move ? "{0} در {1} منتقل شد — {2} مگابایت با {3} مگابایت بر ثانیه" : "{0} در {1} کپی شد — {2} مگابایت با {3} مگابایت بر ثانیه",
                job.Move ? "{0} moved in {1} — {2} MB at {3} MB/s" : "{0} copied in {1} — {2} MB at {3} MB/s", name, took, mib.ToString("0.#", CultureInfo.InvariantCulture), rate);
    }
}

/// <summary>One log line: a managed message rendered in the current language, or a raw engine line.</summary>
public sealed record LogEntry(DateTime Time, UiText.Message? Message, string? Raw);
