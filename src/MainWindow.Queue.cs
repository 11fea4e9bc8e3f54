/*
 * Keeps the launcher's transfer queue of TransferJob items, restores it from a saved journal and
 * writes it back. RestoreQueue rebuilds the jobs at startup and turns any in-flight or
 * unrecognised status into a manual-review item; PersistQueue saves the whole list after each
 * change, unless an earlier read or write failure set _queueJournalBlocked, which makes it return
 * false without writing. Enqueue checks a single path and hands a drive root to EnqueueDrive,
 * which queues each top-level entry under one group and saves only once at the end. The buttons
 * stage items, requeue a reviewed item, or enqueue and then call RunQueueAsync.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

// The launcher's transfer queue and its saved journal.
namespace LorraTix.Launcher;

public partial class MainWindow
{
    /// <summary>
    /// Adds saved jobs to Jobs without clearing it first. Progress is kept only for jobs that are
    /// not sent to review, so a review item never shows a stale partial percentage.
    /// </summary>
    private void RestoreQueue()
    {
        try
        {
            var snapshot = _queueJournal.Load();
            if (!string.IsNullOrWhiteSpace(snapshot.DestinationFolder)) DestinationText.Text = snapshot.DestinationFolder;
            var uncertain = 0;
            foreach (var saved in snapshot.Jobs)
            {
                // Only queued, completed and failed statuses survive as saved, and a queued job
                // survives only while its source still exists. Any other status becomes review and
                // is counted in uncertain.
                var status = saved.Status;
                // An operation in flight or an unknown state cannot be resumed
                // without evidence; such items wait for a manual decision.
                if (status is "در حال انتقال" or "نیازمند بررسی" || status == "در صف" && !File.Exists(saved.Source) && !Directory.Exists(saved.Source))
                {
                    status = "نیازمند بررسی";
                    uncertain++;
                }
                else if (status is not ("در صف" or "تکمیل شد" or "خطا"))
                {
                    status = "نیازمند بررسی";
                    uncertain++;
                }
                Jobs.Add(new TransferJob
                {
                    Id = saved.Id, Source = saved.Source, Destination = saved.Destination, Move = saved.Move, Verify = saved.Verify,
                    Mode = saved.Mode, Size = saved.Size, Group = saved.Group,
                    Status = status, Progress = status != "نیازمند بررسی" ? saved.Progress : null,
                });
            }
            // The success and failure counters are recomputed from the restored list, so a
            // restored failed job counts toward _fail from the start.
            _success = Jobs.Count(j => j.Status == "تکمیل شد");
            _fail = Jobs.Count(j => j.Status == "خطا");
            UpdateQueueTotals();
            if (snapshot.Jobs.Count > 0) AddLog("صف ذخیره‌شده بازیابی شد: {0} مورد. اجرای خودکار انجام نمی‌شود.", "Saved queue restored: {0} items. Nothing starts automatically.", snapshot.Jobs.Count);
            if (uncertain > 0) AddLog("{0} مورد نامطمئن نیازمند بررسی دستی است. هیچ عملیات نیمه‌تمام خودکار ادامه نمی‌یابد.", "{0} uncertain items need manual review. No interrupted operation resumes automatically.", uncertain);
        }
        catch (Exception ex)
        {
            // Blocking saves keeps the unreadable file intact, because the next PersistQueue would
            // otherwise write the current, possibly empty, list over it.
            _queueJournalBlocked = true;
            SettingsState.Text = L("فایل صف قابل خواندن نیست و محفوظ می‌ماند.", "The queue file cannot be read and is kept as is.");
            SettingsState.Visibility = Visibility.Visible;
            AddLog("خواندن صف ناموفق بود: {0}. ذخیره روی فایل قبلی مسدود شد.", "Reading the queue failed: {0}. Saving over the previous file is blocked.", ex.Message);
        }
    }

    /// <summary>
    /// Writes a full snapshot of every job and the trimmed destination field each time. It returns
    /// false when saving is blocked or the save throws.
    /// </summary>
    private bool PersistQueue()
    {
        if (_queueJournalBlocked) return false;
        try
        {
            var snapshot = new QueueSnapshot
            {
                DestinationFolder = DestinationText.Text.Trim(),
                Jobs = Jobs.Select(j => new SavedTransferJob
                {
                    Id = j.Id, Source = j.Source, Destination = j.Destination, Move = j.Move, Verify = j.Verify,
                    Mode = j.Mode, Size = j.Size, Status = j.Status, Progress = j.Progress, Group = j.Group,
                }).ToList(),
            };
            _queueJournal.Save(snapshot);
            return true;
        }
        catch (Exception ex)
        {
            // After a failed save, every later PersistQueue call returns false at once, so nothing
            // overwrites the previous file.
            _queueJournalBlocked = true;
            SettingsState.Text = L("ذخیره صف متوقف شد؛ بررسی دستی لازم است.", "Queue saving stopped; manual review needed.");
            SettingsState.Visibility = Visibility.Visible;
            AddLog("خطای ذخیره صف: {0}. فایل قبلی دست‌نخورده باقی می‌ماند.", "Queue save error: {0}. The previous file is left untouched.", ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Only review, failed or cancelled items can be queued again, and only while nothing is
    /// running. The item is marked queued and saved but not started.
    /// </summary>
    private void RetrySelected_Click(object sender, RoutedEventArgs e)
    {
        if (_running)
        {
            AddLog("بازگردانی به صف فقط پس از پایان فایل جاری مجاز است.", "Requeue is allowed only after the current file.");
            return;
        }
        if (QueueGrid.SelectedItem is not TransferJob selected || selected.Status is not ("نیازمند بررسی" or "خطا" or "Cancelled")) return;
        if (!File.Exists(selected.Source) && !Directory.Exists(selected.Source))
        {
            AddLog("منبع یافت نشد؛ وضعیت را دستی بررسی کنید.", "Source not found; check it manually.");
            return;
        }
        // The destination is planned again from the current destination field and the job's group.
        // A null plan, or a target that already exists, blocks the requeue so nothing is
        // overwritten.
        var replanned = DestinationFor(selected.Source, DestinationText.Text.Trim(), selected.Group);
        if (replanned == null || File.Exists(replanned) || Directory.Exists(replanned))
        {
            AddLog("مقصد نامعتبر یا موجود است. بازگردانی برای جلوگیری از بازنویسی مسدود شد.", "The destination is invalid or exists; requeue blocked to prevent overwriting.");
            return;
        }
        selected.Status = "در صف";
        selected.Progress = null;
        PersistQueue();
        AddLog("مورد انتخاب‌شده به صف برگشت. آغاز عملیات فقط با دکمه اجرای صف است.", "The selected item is queued again. Use Start queue to run it.");
    }

    /// <summary>
    /// Returns true only when at least one job was added. The duplicate check compares the source
    /// case-insensitively against still-queued jobs only, so a completed or failed source can be
    /// queued again. Size is set only for files, and Verify and Mode are read from the controls at
    /// this moment.
    /// </summary>
    private bool Enqueue(string source, bool move, string? group = null, bool persist = true)
    {
        if (!File.Exists(source) && !Directory.Exists(source))
        {
            AddLog("مبدأ معتبر نیست: {0}", "Invalid source: {0}", source);
            return false;
        }
        // A drive root counts as added when EnqueueDrive queued at least one entry.
        if (IsDriveRoot(source)) return EnqueueDrive(source) > 0;
        if (Jobs.Any(j => j.Source.Equals(source, StringComparison.OrdinalIgnoreCase) && j.Status == "در صف"))
        {
            AddLog("این مورد قبلاً در صف قرار گرفته است: {0}", "Already queued: {0}", source);
            return false;
        }
        var job = new TransferJob
        {
            Source = source, Move = move, Size = File.Exists(source) ? new FileInfo(source).Length : null, Group = group,
            Verify = VerifyCheck.IsChecked == true,
            Mode = ModeCombo.SelectedIndex switch { 1 => "turbo", 2 => "verified-turbo", _ => "fast" },
        };
        Jobs.Add(job);
        UpdateQueueTotals();
        if (persist) PersistQueue();
        AddLog("به صف اضافه شد: {0}", "Queued: {0}", job.Name);
        return true;
    }

    /// <summary>
    /// For "D:\Data", the full path trims to 7 characters and the root "D:\" trims to 2, so it is
    /// not a root. A path that GetFullPath rejects also returns false.
    /// </summary>
    public static bool IsDriveRoot(string path)
    {
        try
        {
            var full = Path.GetFullPath(path);
            var root = Path.GetPathRoot(full);
            // Compared without trailing separators, so "D:" and "D:\" agree.
            return root != null && full.TrimEnd('\\', '/').Length == root.TrimEnd('\\', '/').Length;
        }
        catch (Exception) { return false; }
    }

    /// <summary>
    /// For root "E:\" with label "Backup (old)", the letter becomes "E", and parentheses and
    /// invalid file-name characters are dropped from the label, giving "Drive-E (Backup old)". An
    /// empty label gives "Drive-E", and a label is cut to 60 characters.
    /// </summary>
    public static string DriveGroupName(string root, string? label)
    {
        var letter = (Path.GetPathRoot(Path.GetFullPath(root)) ?? root).TrimEnd('\\', '/', ':');
        letter = new string([.. letter.Where(char.IsLetterOrDigit)]);
        if (letter.Length == 0) letter = "Volume";
        var safe = new string([.. (label ?? "").Where(c => !Path.GetInvalidFileNameChars().Contains(c) && c is not '(' and not ')')]).Trim();
        if (safe.Length > 60) safe = safe[..60].Trim();
        return safe.Length == 0 ? $"Drive-{letter}" : $"Drive-{letter} ({safe})";
    }

    // Reparse points and the system entries Windows keeps on a drive root
    // are left out of a whole-drive copy.
    public static bool IsSkippedDriveEntry(FileSystemInfo entry)
        => (entry.Attributes & FileAttributes.ReparsePoint) != 0
        || ((entry.Attributes & FileAttributes.Hidden) != 0 && (entry.Attributes & FileAttributes.System) != 0)
        || entry.Name.Equals("System Volume Information", StringComparison.OrdinalIgnoreCase)
        || entry.Name.Equals("$RECYCLE.BIN", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Returns the number of jobs added. An unready drive, or a group that already has queued jobs,
    /// yields 0. Every top-level entry becomes a copy job, never a move, queued in case-insensitive
    /// name order.
    /// </summary>
    private int EnqueueDrive(string root)
    {
        System.IO.DriveInfo drive;
        try
        {
            drive = new System.IO.DriveInfo(Path.GetPathRoot(Path.GetFullPath(root))!);
            if (!drive.IsReady)
            {
                AddLog("درایو آماده نیست: {0}", "Drive is not ready: {0}", root);
                return 0;
            }
        }
        catch (Exception ex)
        {
            AddLog("درایو قابل استفاده نیست: {0}", "Drive cannot be used: {0}", ex.Message);
            return 0;
        }
        var group = DriveGroupName(drive.RootDirectory.FullName, drive.VolumeLabel);
        if (Jobs.Any(j => j.Group == group && j.Status == "در صف"))
        {
            AddLog("این درایو قبلاً در صف است: {0}", "This drive is already queued: {0}", group);
            return 0;
        }
        var skipped = new List<string>();
        var added = 0;
        try
        {
            // If enumeration fails partway, the entries already added stay queued and are still
            // saved below.
            foreach (var entry in drive.RootDirectory.EnumerateFileSystemInfos().OrderBy(e => e.Name, StringComparer.OrdinalIgnoreCase))
            {
                if (IsSkippedDriveEntry(entry)) { skipped.Add(entry.Name); continue; }
                // Saving is deferred with persist false, so the journal is written once after the
                // loop instead of once per entry.
                if (Enqueue(entry.FullName, false, group, persist: false)) added++;
            }
        }
        catch (Exception ex)
        {
            AddLog("خواندن ریشهٔ درایو ناموفق بود: {0}", "Reading the drive root failed: {0}", ex.Message);
        }
        UpdateQueueTotals();
        PersistQueue();
        // Used bytes are total size minus free space. Dividing by 1.073741824e9 (2^30) gives GiB,
        // so 536870912000 bytes prints as "500 GiB".
        var used = drive.TotalSize - drive.TotalFreeSpace;
        AddLog("درایو {0} به صف اضافه شد: {1} مورد، حدود {2} → {3}", "Drive {0} queued: {1} items, about {2} → {3}", drive.Name, added, $"{used / 1.073741824e9:0.#} GiB", group);
        if (skipped.Count > 0) AddLog("موارد سیستمی کنار گذاشته شدند: {0}", "System items skipped: {0}", string.Join(", ", skipped));
        if (drive.RootDirectory.FullName.Equals(Path.GetPathRoot(Environment.SystemDirectory), StringComparison.OrdinalIgnoreCase))
            AddLog("هشدار: این درایو ویندوز است؛ فایل‌های در حال استفادهٔ ویندوز ممکن است کپی نشوند.", "Warning: this is the Windows drive; files Windows has in use may not copy.");
        var destinationNow = DestinationText.Text.Trim();
        try
        {
            // The free-space check runs only when the destination field names an existing folder.
            // Any error is ignored, because the check only adds a warning.
            if (Directory.Exists(destinationNow))
            {
                var destDrive = new System.IO.DriveInfo(Path.GetPathRoot(Path.GetFullPath(destinationNow))!);
                if (destDrive.IsReady && destDrive.AvailableFreeSpace < used) AddLog("هشدار: فضای خالی مقصد کمتر از حجم پرشدهٔ این درایو است.", "Warning: the destination has less free space than this drive uses.");
            }
        }
        catch (Exception) { }
        return added;
    }

    /// <summary>
    /// Lists ready drives other than CD-ROM and no-root drives. Choosing one puts its root in the
    /// source field only when EnqueueDrive added something.
    /// </summary>
    private void AddDrive_Click(object sender, RoutedEventArgs e)
    {
        var menu = new ContextMenu { PlacementTarget = (UIElement)sender, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
        foreach (var drive in System.IO.DriveInfo.GetDrives())
        {
            if (!drive.IsReady || drive.DriveType is System.IO.DriveType.NoRootDirectory or System.IO.DriveType.CDRom) continue;
            var label = string.IsNullOrWhiteSpace(drive.VolumeLabel) ? L("بدون نام", "No label") : drive.VolumeLabel;
            var used = (drive.TotalSize - drive.TotalFreeSpace) / 1.073741824e9;
            var item = new MenuItem
            {
                Header = $"{drive.Name.TrimEnd('\\')}  {label}  —  {used:0.#} / {drive.TotalSize / 1.073741824e9:0} GiB",
                Tag = drive.RootDirectory.FullName,
                FlowDirection = System.Windows.FlowDirection.LeftToRight,
            };
            item.Click += (_, _) =>
            {
                var root = (string)item.Tag;
                if (EnqueueDrive(root) > 0) SourceText.Text = root;
            };
            menu.Items.Add(item);
        }
        // With no usable drive, a log line replaces an empty menu.
        if (menu.Items.Count == 0) { AddLog("درایو آماده‌ای پیدا نشد.", "No ready drive found."); return; }
        menu.IsOpen = true;
    }

    private void QueueCopy_Click(object sender, RoutedEventArgs e) => QueueAndStart(false);
    private void QueueMove_Click(object sender, RoutedEventArgs e) => QueueAndStart(true);

    /// <summary>
    /// Ignored while a transfer runs, and a move needs confirmation first. An empty source field,
    /// or a path that Enqueue refuses, still runs the jobs already queued.
    /// </summary>
    private async void QueueAndStart(bool move)
    {
        if (_running) return;
        if (move && MessageBox.Show(L("جابه‌جایی موفق می‌تواند منبع را حذف کند. ادامه می‌دهید؟", "A successful move may delete the source. Continue?"), L("تأیید Fast Cut", "Confirm Fast Cut"), MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes) return;
        if (!string.IsNullOrWhiteSpace(SourceText.Text)) Enqueue(SourceText.Text.Trim(), move);
        // Saves before the run, so the journal already holds any newly added job.
        PersistQueue();
        await RunQueueAsync();
    }

    /// <summary>
    /// Runs the existing queue without adding anything from the source field.
    /// </summary>
    private async void Start_Click(object sender, RoutedEventArgs e) => await RunQueueAsync();
}
