using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace LorraTix.Launcher;

public partial class MainWindow
{
    private readonly List<(bool Move, string Source)> _externalBuffer = [];
    private string? _externalDestination;
    private bool _externalAutoStart, _externalSkipMoveConfirm;
    private DispatcherTimer? _externalTimer;
    // Pastes refused by StartParallel; RunQueueAsync hands them to RunNextExternal when the queue ends.
    private readonly Queue<(List<(bool Move, string Source)>, string, bool)> _externalWaiting = new();

    // Explorer paste/drop arrivals are gathered and handled here as one batch.
    // A paste arriving while a transfer is running either starts alongside it
    // or waits for it and then starts by itself.
    private async void ExternalTimer_Tick(object? sender, EventArgs e)
    {
        // Stop the timer first so this batch is handled once; arrivals after this point fill the
        // cleared buffer and form the next batch.
        _externalTimer?.Stop();
        var batch = _externalBuffer.ToList();
        _externalBuffer.Clear();
        var destination = _externalDestination;
        var autoStart = _externalAutoStart;
        var skipMoveConfirm = _externalSkipMoveConfirm;
        // Reset the per-batch flags so the next batch does not inherit this paste's destination,
        // auto-start or move confirmation.
        _externalDestination = null;
        _externalAutoStart = false;
        _externalSkipMoveConfirm = false;
        if (batch.Count == 0) return;
        // When the parallel start is refused, an auto-start paste with a destination falls through
        // and waits in the queue below.
        if (_running && autoStart && destination != null && StartParallel(batch, destination))
            return;
        if (_running && autoStart && destination != null)
        {
            _externalWaiting.Enqueue((batch, destination, skipMoveConfirm));
            AddLog("{0} مورد در نوبت قرار گرفت؛ بعد از انتقال فعلی خودکار شروع می‌شود.", "{0} item(s) are waiting; they start by themselves after the current transfer.", batch.Count);
            return;
        }
        // The launcher stays in the background only for an auto-start paste when no sign-in is
        // needed; in every other case it comes to the front.
        var showBack = autoStart && !(_license?.Current.NeedsSignIn ?? false);
        if (!showBack) ShowFront();
        if (_running)
        {
            AddLog("صف در حال اجراست؛ بعد از پایان دوباره اضافه کنید.", "A transfer is running; add the items again when it ends.");
            return;
        }
        if (!skipMoveConfirm && batch.Any(i => i.Move) && MessageBox.Show(
            L("جابه‌جایی موفق می‌تواند منبع را حذف کند. ادامه می‌دهید؟", "A successful move may delete the source. Continue?"),
            L("تأیید Fast Cut", "Confirm Fast Cut"),
            MessageBoxButton.YesNo,
            MessageBoxImage.Warning) != MessageBoxResult.Yes) return;
        // A paste uses the destination it arrived with; otherwise the
        // launcher's own field, or a folder the user picks when that is empty.
        var previousDestination = DestinationText.Text;
        // A paste destination replaces the field only for this run. The finally block below puts
        // back the earlier text, but only on the auto-start path and only if it was not blank.
        if (destination != null) { DestinationText.Text = destination; RefreshMeasuredStats(); }
        else if (string.IsNullOrWhiteSpace(DestinationText.Text))
        {
            var picker = new Microsoft.Win32.OpenFolderDialog { Title = L("انتخاب مسیر مقصد", "Choose destination folder") };
            if (picker.ShowDialog(this) != true) return;
            DestinationText.Text = picker.FolderName;
            RefreshMeasuredStats();
        }
        // Only the jobs this batch added run now; items the user queued
        // earlier stay where they are.
        var jobsBefore = Jobs.ToHashSet();
        var added = 0;
        foreach (var (move, sourcePath) in batch)
        {
            if (Enqueue(sourcePath, move)) added++;
        }
        if (added > 0 && autoStart)
        {
            var pasted = Jobs.Where(j => !jobsBefore.Contains(j)).ToHashSet();
            SourceText.Text = batch[^1].Source;
            AddLog("{0} مورد از کلیپ‌بورد اکسپلورر به صف اضافه شد؛ انتقال شروع شد.", "{0} item(s) pasted from Explorer; the transfer is starting.", added);
            _runOnly = pasted;
            // The paste gets its own copy window while the launcher minimizes.
            if (showBack)
            {
                if (WindowState != WindowState.Minimized) WindowState = WindowState.Minimized;
                _mini?.Close();
                _mini = CopyProgressWindow.Create(_draft.CopyWindowStyle, this, L, null);
                if (_mini is { } window)
                {
                    // Clear the field only if it still holds this window, so closing an old window
                    // does not drop a newer one.
                    window.Closed += (_, _) => { if (ReferenceEquals(_mini, window)) _mini = null; };
                    window.Describe(batch.Any(i => i.Move), [.. batch.Select(i => i.Source)], destination ?? DestinationText.Text);
                    window.Show();
                }
            }
            // Snapshot the fail counter so that only failures from this run mark the copy window
            // as failed.
            var failBefore = _fail;
            try { await RunQueueAsync(); }
            finally
            {
                // On cancel, this paste's cancelled and still-queued jobs leave the queue, and the
                // queue is saved again without them.
                if (pasted.Any(j => j.Status == "Cancelled"))
                {
                    _mini?.Close();
                    foreach (var remove in pasted.Where(j => j.Status is "Cancelled" or "در صف").ToList()) Jobs.Remove(remove);
                    UpdateQueueTotals();
                    PersistQueue();
                }
                else _mini?.Finish(_fail > failBefore || pasted.Any(i => i.Status == "خطا"));
                _runOnly = null;
                if (!string.IsNullOrWhiteSpace(previousDestination)) DestinationText.Text = previousDestination;
            }
        }
        else if (added > 0)
        {
            // Staged from Explorer without starting.
            SourceText.Text = batch[^1].Source;
            AddLog("{0} مورد از اکسپلورر به صف اضافه شد. برای شروع «شروع» را بزنید.", "{0} item(s) added from Explorer. Press Start to begin.", added);
        }
    }

    // Dropped files are staged in the queue, not started; Shift or a move-only drag makes a move.
    private void Window_Drop(object sender, DragEventArgs e)
    {
        if (e.Data.GetData(DataFormats.FileDrop) is not string[] files) return;
        var move = e.KeyStates.HasFlag(DragDropKeyStates.ShiftKey) || e.Effects == DragDropEffects.Move;
        AddArrivals(files.Select(f => (move, f)), null, false, false);
        e.Handled = true;
    }

    /// <summary>
    /// Command-line arguments of this start or of a later one (from the pipe's thread). "--paste
    /// folder" turns the clipboard's files into an auto-start batch for that folder; anything else
    /// just brings the launcher forward.
    /// </summary>
    internal void Arrive(string[] args) => Dispatcher.BeginInvoke(() =>
    {
        if (args is not ["--paste", var folder, ..]) { ShowFront(); return; }
        // "%V" of a drive root arrives as D:" because its backslash escaped the closing quote;
        // a real path never holds a quote.
        folder = folder.Replace('"', '\\');
        // Explorer marks a cut with DROPEFFECT_MOVE (2) in the DWORD "Preferred DropEffect".
        var cut = Clipboard.GetData("Preferred DropEffect") is MemoryStream effect && (effect.ReadByte() & 2) != 0;
        AddArrivals(Clipboard.GetFileDropList().Cast<string>().Select(f => (cut, f)), folder, true, cut);
    });

    private void AddArrivals(IEnumerable<(bool Move, string Source)> items, string? destination, bool autoStart, bool skipMoveConfirm)
    {
        // A batch has one destination: a waiting burst for another one is handled first.
        if (_externalBuffer.Count > 0 && destination != _externalDestination) ExternalTimer_Tick(this, EventArgs.Empty);
        _externalBuffer.AddRange(items);
        _externalDestination = destination;
        _externalAutoStart = autoStart;
        _externalSkipMoveConfirm |= skipMoveConfirm;
        // Restarted on every arrival, so a burst of starts from Explorer becomes one batch.
        _externalTimer ??= new DispatcherTimer(TimeSpan.FromMilliseconds(400), DispatcherPriority.Normal, ExternalTimer_Tick, Dispatcher);
        _externalTimer.Stop();
        _externalTimer.Start();
    }

    /// <summary>
    /// Runs a pasted batch at once beside the queue, one engine and one copy window per item.
    /// False leaves the batch to wait: the licence does not allow it yet, or it would share a
    /// volume with the active job and slow both down.
    /// </summary>
    private bool StartParallel(List<(bool Move, string Source)> batch, string destination)
    {
        if (!_license.Current.AllowsTransfers || _license.Current.NeedsSignIn) return false;
        if (_activeJob is { } active && batch.Select(i => i.Source).Append(destination)
            .Any(p => IsSameVolume(p, active.Source) || IsSameVolume(p, active.Destination))) return false;
        var started = 0;
        foreach (var (move, source) in batch)
        {
            // The same checks and renaming a pasted job gets in RunQueueAsync.
            var dest = DestinationFor(source, destination);
            if (dest is null || IsNestedDestination(source, dest) || Path.GetFullPath(source).Equals(Path.GetFullPath(dest), StringComparison.OrdinalIgnoreCase))
            { AddLog("مسیر مقصد نامعتبر یا تودرتو است: {0}", "Invalid or nested destination: {0}", source); continue; }
            if ((File.Exists(dest) || Directory.Exists(dest)) && FreeName(dest) is { } freeName)
            {
                AddLog("نامی مشابه در مقصد بود؛ هر دو نگه داشته شد: {0}", "The name was already taken; both are kept: {0}", Path.GetFileName(freeName));
                dest = freeName;
            }
            if (File.Exists(dest) || Directory.Exists(dest))
            { AddLog("مقصد قبلاً وجود دارد؛ بازنویسی بدون تأیید ممنوع: {0}", "Destination exists; no silent overwrite: {0}", dest); continue; }
            var mode = ModeCombo.SelectedIndex switch { 1 => "turbo", 2 => "verified-turbo", _ => "fast" };
            Run(new EngineCopy(source), BuildTransferArguments(move, source, dest, VerifyCheck.IsChecked == true, mode, _draft.HashAlgorithm, _draft.SkipErrors, _draft.WaitForReconnect ? 600 : 0, ReportPathFor(dest)), move, source, dest);
            started++;
        }
        AddLog("{0} مورد هم‌زمان با انتقال جاری شروع شد.", "{0} item(s) started alongside the current transfer.", started);
        return true;

        async void Run(EngineCopy copy, string[] args, bool move, string source, string dest)
        {
            var window = CopyProgressWindow.Create(_draft.CopyWindowStyle, this, L, copy);
            window?.Describe(move, [source], destination);
            window?.Show();
            var code = await copy.RunAsync(args);
            var name = Path.GetFileName(dest);
            var done = code == 0 && (File.Exists(dest) || Directory.Exists(dest)) || code == 3 && Directory.Exists(dest);
            if (done && code == 0) AddLog("انتقال موفق: {0}", "Transfer completed: {0}", name);
            else if (done) AddLog("با فایل‌های ردشده تمام شد: {0}", "Completed with skipped files: {0}", name);
            else if (copy.Cancelled)
            {
                // As with a pasted job in the queue, a cancel leaves nothing half-written behind.
                RemoveCancelledLeftovers(dest);
                AddLog("لغو شد و فایل نیمه‌کاره پاک شد: {0}", "Cancelled; the unfinished copy was removed: {0}", name);
                window?.Close();
                return;
            }
            else AddLog("انتقال شکست خورد (کد {0}): {1}", "Transfer failed (exit {0}): {1}", code, name);
            window?.Finish(!done);
        }
    }

    // The next batch that waited for the queue comes back as a fresh auto-start paste; if a
    // transfer is running again by then, ExternalTimer_Tick starts it alongside or lets it wait.
    private void RunNextExternal()
    {
        if (_externalWaiting.TryDequeue(out var next)) AddArrivals(next.Item1, next.Item2, true, next.Item3);
    }
}
