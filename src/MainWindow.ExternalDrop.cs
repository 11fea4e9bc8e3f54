using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace LorraTix.Launcher;

public partial class MainWindow
{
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
}
