/*
 * Builds the progress dialog that LorraTix shows for its own copies and moves, along with the text
 * and tones around it. CopyFormat turns the engine's printed figures, such as "1.003 GiB", into
 * bytes or MiB, and turns numbers back into localized percent, size, speed and time-left strings.
 * ThemedProgressWindow polls an ICopyProgress source every 200 ms and runs each reading through
 * CopyFormat into a CardState for its ThemedCard. It also mirrors the percentage into the window
 * title and the taskbar. Describe supplies the direction and the byte total, and Finish ends
 * polling. ToneWave renders short two- or three-note tones as in-memory 16-bit mono WAV data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shell;
using System.Windows.Threading;

namespace LorraTix.Launcher;

/// <summary>
/// Formats the copy card's percentage, sizes, speed and time left, in Persian or English
/// according to the localizer it is given.
/// </summary>
internal sealed class CopyFormat
{
    /// <summary>
    /// Localizer that takes the Persian text first and the English text second.
    /// </summary>
    private readonly Func<string, string, string> _l;

    public CopyFormat(Func<string, string, string> l)
    {
        _l = l;
        // Probes the localizer with two markers: it returns the first argument when the UI is
        // Persian, so Fa is true only then.
        Fa = l("1", "0") == "1";
    }

    public bool Fa { get; }

    public string Digits(string text) => text;

    /// <summary>
    /// U+200E left-to-right marks on both sides keep the percent sign after the number inside a
    /// right-to-left layout.
    /// </summary>
    public string Percent(double pct) =>
        "\u200E" + pct.ToString("0", CultureInfo.InvariantCulture) + "%\u200E";

    /// <summary>
    /// Picks the largest 1024-based unit the value reaches; e.g. 1536 bytes gives "1.50 KB". With
    /// unit false, only the number is returned.
    /// </summary>
    public string Size(long bytes, bool unit = true)
    {
        double value;
        string enUnit, faUnit;
        if (bytes >= 1024L * 1024 * 1024) { value = bytes / (1024.0 * 1024 * 1024); faUnit = "گیگابایت"; enUnit = "GB"; }
        else if (bytes >= 1024L * 1024) { value = bytes / (1024.0 * 1024); faUnit = "مگابایت"; enUnit = "MB"; }
        else if (bytes >= 1024L) { value = bytes / 1024.0; faUnit = "کیلوبایت"; enUnit = "KB"; }
        else { value = bytes; faUnit = "بایت"; enUnit = "B"; }
        // Values of 100 or more drop decimals, so 150 MiB prints "150 MB" while 2.5 GiB prints
        // "2.50 GB".
        string number = Digits(value.ToString(value >= 100 ? "0" : "0.00", CultureInfo.InvariantCulture));
        return unit ? number + " " + (Fa ? faUnit : enUnit) : number;
    }

    public (string Progress, string Title) Sizes(long done, long total)
    {
        // Without a known total (zero until Describe's count arrives), both strings show only the
        // done size.
        if (total <= 0)
        {
            string plain = Size(done);
            return (plain, plain);
        }
        string separator = Fa ? " از " : " / ";
        string doneSize = Size(done), totalSize = Size(total);
        // The progress line names the unit once, after the total, when both figures share it; a
        // done figure in another unit (KB of GB) keeps its own. The title names it on both sides.
        string progress = (doneSize.Split(' ')[^1] == totalSize.Split(' ')[^1] ? Size(done, false) : doneSize) + separator + totalSize;
        return (progress, doneSize + separator + totalSize);
    }

    /// <summary>
    /// Takes MiB per second. Zero or less shows a dash, and 1024 or more switches to GB/s, e.g.
    /// 1536 gives "1.5 GB/s".
    /// </summary>
    public string Rate(double mib)
    {
        if (mib <= 0)
            return "—";
        bool gib = mib >= 1024;
        double value = gib ? mib / 1024 : mib;
        string number = Digits(value.ToString(value >= 100 ? "0" : "0.#", CultureInfo.InvariantCulture));
        return Fa ? number + (gib ? " گیگابایت/ثانیه" : " مگابایت/ثانیه")
            : number + (gib ? " GB/s" : " MB/s");
    }

    public string Eta(TimeSpan? t)
    {
        // A missing, zero or negative estimate shows the calculating text instead of a time.
        if (t is not { } remaining || remaining <= TimeSpan.Zero)
            return _l("در حال محاسبه…", "Calculating…");
        // Under a minute, seconds round up with a floor of one, so 45.2 s shows 46. Under an hour
        // shows whole minutes plus seconds, e.g. 90 s gives 1 and 30. Anything longer shows hours
        // and minutes.
        string text = remaining.TotalSeconds < 60
            ? string.Format(CultureInfo.InvariantCulture, _l("{0} ثانیه باقی\u200Cمانده", "{0} seconds left"), Math.Max(1, (int)Math.Ceiling(remaining.TotalSeconds)))
            : remaining.TotalMinutes < 60
                ? string.Format(CultureInfo.InvariantCulture, _l("{0} دقیقه و {1} ثانیه", "{0} min {1} s left"), (int)remaining.TotalMinutes, remaining.Seconds)
                : string.Format(CultureInfo.InvariantCulture, _l("{0} ساعت و {1} دقیقه باقی\u200Cمانده", "{0} h {1} min left"), (int)remaining.TotalHours, remaining.Minutes);
        return Digits(text);
    }

    /// <summary>Bytes from a figure as the engine prints it in copy mode ("1.003 GiB").</summary>
    public static long Bytes(string text)
    {
        double magnitude = Leading(text);
        string upper = text.ToUpperInvariant();
        // Both binary and decimal spellings scale by powers of 1024, and unmatched text counts as
        // plain bytes; e.g. "1.5 MiB" gives 1572864.
        double factor = upper.Contains("TIB") || upper.Contains("TB") ? 1099511627776L :
            upper.Contains("GIB") || upper.Contains("GB") ? 1073741824L :
            upper.Contains("MIB") || upper.Contains("MB") ? 1048576L :
            upper.Contains("KIB") || upper.Contains("KB") ? 1024L : 1;
        return (long)(magnitude * factor);
    }

    /// <summary>
    /// Converts a speed figure to MiB for Rate: GiB multiplies by 1024, KiB divides by 1024, and
    /// anything else is taken as MiB already.
    /// </summary>
    public static double MiB(string text)
    {
        double magnitude = Leading(text);
        string upper = text.ToUpperInvariant();
        if (upper.Contains("GIB") || upper.Contains("GB")) return magnitude * 1024;
        if (upper.Contains("KIB") || upper.Contains("KB")) return magnitude / 1024;
        return magnitude;
    }

    /// <summary>
    /// Skips everything before the first digit, then reads the run of digits and dots, so "1.003
    /// GiB" yields 1.003. No digits, or a run that fails to parse such as "1.2.3", yields 0.
    /// </summary>
    private static double Leading(string text)
    {
        int begin = 0;
        while (begin < text.Length && !char.IsDigit(text[begin])) begin++;
        int end = begin;
        while (end < text.Length && (char.IsDigit(text[end]) || text[end] == '.')) end++;
        return end > begin && double.TryParse(text[begin..end], NumberStyles.Float, CultureInfo.InvariantCulture, out double value)
            ? value : 0;
    }

    public static CardLabels Labels(Func<string, string, string> l) => new(
        l("توقف", "Stop"), l("توقف", "Stop"), l("پایان", "Stop"), l("پایان", "Done"),
        l("بستن", "Close"),
        l("بستن این پنجره (انتقال ادامه دارد)", "Close this window (the transfer continues)"),
        l("کوچک کردن", "Minimize"), l("نمایش LorraTix", "Show LorraTix"),
        l("زمان باقی\u200Cمانده: ", "Time left: "));
}

/// <summary>
/// The themed dialog shown while a copy that LorraTix itself performs is running. Every
/// number and command comes from the window that drives the transfer, read through
/// <see cref="ICopyProgress"/>.
/// </summary>
internal sealed class ThemedProgressWindow : CopyProgressWindow
{
    /// <summary>
    /// Supplies the icon, layout direction, font, duration formatting and the show command; it is
    /// also the progress source when none is passed.
    /// </summary>
    private readonly MainWindow _owner;
    private readonly ICopyProgress _src;
    private readonly Func<string, string, string> _l;
    private readonly CopyFormat _f;
    private readonly ThemedCard _card;
    private readonly DispatcherTimer _timer;
    /// <summary>
    /// _started latches once the source first reports a cancellable transfer, and until then the
    /// percentage is held at 0. _finished and _failed are set only by Finish.
    /// </summary>
    private bool _move, _started, _finished, _failed;
    /// <summary>
    /// Start time for the elapsed figure that Took formats.
    /// </summary>
    private readonly DateTime _start = DateTime.UtcNow;

    public ThemedProgressWindow(CopyTheme theme, MainWindow owner, Func<string, string, string> l, ICopyProgress? src = null)
    {
        _owner = owner;
        _src = src ?? owner;
        _l = l;
        _f = new CopyFormat(l);
        Title = "LorraTix";
        Icon = owner.Icon;
        WindowStyle = WindowStyle.None;
        AllowsTransparency = true;
        Background = Brushes.Transparent;
        ResizeMode = ResizeMode.NoResize;
        // The card opens without taking focus from the active window and stays above other
        // windows.
        ShowActivated = false;
        // A borderless window without a taskbar button was unreachable mid-transfer.
        ShowInTaskbar = true;
        Topmost = true;
        SizeToContent = SizeToContent.WidthAndHeight;
        // A right-to-left UI keeps the owner's font; otherwise Segoe UI Variable Text is used,
        // with Segoe UI as fallback.
        FlowDirection = owner.IsRtlUi ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        FontFamily = owner.IsRtlUi ? owner.FontFamily : new FontFamily("Segoe UI Variable Text, Segoe UI");
        FontSize = 13;
        // Stays indeterminate until Mirror sets a real progress state.
        TaskbarItemInfo = new TaskbarItemInfo { ProgressState = TaskbarItemProgressState.Indeterminate };

        // Stop closes the window once the transfer has ended; while it runs, Stop asks the source
        // to cancel.
        _card = new ThemedCard(theme, CopyFormat.Labels(l), true)
        {
            CloseClicked = Close,
            MinimizeClicked = () => WindowState = WindowState.Minimized,
            OpenClicked = owner.ShowFromMini,
            PauseClicked = () => _src.CancelProgress(),
            StopClicked = () => { if (_finished || _failed) Close(); else _src.CancelProgress(); }
        };
        // DragMove throws InvalidOperationException when the left button is no longer down, so
        // that case is ignored.
        _card.MouseLeftButtonDown += (_, e) => { if (e.ButtonState == MouseButtonState.Pressed) try { DragMove(); } catch (InvalidOperationException) { } };
        Content = _card;

        // Positioned after layout so ActualWidth and ActualHeight are known: the right edge meets
        // the work area's right, and the bottom-aligned top goes through StackedTop.
        Loaded += (_, _) =>
        {
            var work = SystemParameters.WorkArea;
            Left = work.Right - ActualWidth;
            Top = StackedTop(work.Bottom - ActualHeight);
        };
        // Polls every 200 ms; the timer stops when the window closes or when Finish runs.
        _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
        _timer.Tick += (_, _) => Mirror();
        Closed += (_, _) => _timer.Stop();
        // Fills the card once before the first tick.
        Mirror();
        _timer.Start();
    }

    /// <summary>
    /// Elapsed time since the window was constructed, formatted by the owner.
    /// </summary>
    private string Took() => _f.Digits(_owner.FormatDuration((DateTime.UtcNow - _start).TotalSeconds));

    /// <summary>
    /// Records the direction and destination, and counts the sources' byte total on a worker;
    /// the card's sizes show that total once it is known.
    /// </summary>
    public override void Describe(bool move, IReadOnlyList<string> sources, string destination)
    {
        _move = move;
        ToolTip = _l("مقصد: ", "Destination: ") + destination;
        // ToList makes a separate list for the worker to walk.
        var list = sources.ToList();
        Task.Run(() =>
        {
            long total = 0;
            // Folders are summed recursively, skipping inaccessible entries and unreadable files;
            // a source that throws otherwise adds nothing.
            foreach (string s in list)
                try
                {
                    if (File.Exists(s))
                        total += new FileInfo(s).Length;
                    else if (Directory.Exists(s))
                        foreach (string f in Directory.EnumerateFiles(s, "*", new EnumerationOptions
                        { RecurseSubdirectories = true, IgnoreInaccessible = true }))
                            try { total += new FileInfo(f).Length; } catch (IOException) { } catch (UnauthorizedAccessException) { }
                }
                catch (Exception) { }
            return total;
        }).ContinueWith(t => Dispatcher.BeginInvoke(() => { _total = t.Result; Mirror(); }), TaskScheduler.Default);
        // Redraws at once so the new direction shows before the total is known.
        Mirror();
    }

    /// <summary>
    /// Zero until the background count completes; Sizes then shows done-only figures.
    /// </summary>
    private long _total;

    private void Mirror()
    {
        // The source's cancellable flag serves as the running signal.
        bool running = _src.ProgressCanCancel;
        if (running) _started = true;
        // Finished gives 100, and not yet started or indeterminate gives 0. Otherwise the engine's
        // percent is clamped to 0..100.
        double pct = _finished ? 100 : !_started || _src.ProgressIndeterminate ? 0
            : Math.Clamp(_src.ProgressPercent, 0, 100);
        // A last chunk can land between the progress line and the exit code: after success the
        // total stands for the done-so-far figure rather than letting it run past 100%.
        long done = _finished && _total > 0 ? _total : CopyFormat.Bytes(_src.ProgressBytes);
        var (progress, sizes) = _f.Sizes(done, _total);
        string file = _src.ProgressFile;
        // Trimming the trailing backslash lets a folder path show its last name, and an empty name
        // falls back to the whole path. U+202A/U+202C make it read left to right inside Persian
        // text.
        string name = '\u202A' + (Path.GetFileName(file.TrimEnd('\\')) is { Length: > 0 } n ? n : file) + '\u202C';
        bool paused = _src.ProgressPaused;
        // Text that does not parse as a TimeSpan becomes null, which Eta shows as calculating.
        TimeSpan? eta = TimeSpan.TryParse(_src.ProgressEta, CultureInfo.InvariantCulture, out var t) ? t : null;
        string action = _failed ? _l("خطا در انتقال", "Transfer error") :
            _finished ? (_move ? _l("انتقال تمام شد", "Move finished") : _l("کپی تمام شد", "Copy finished")) :
            _move ? _l("انتقال فایل", "Moving files") : _l("کپی فایل", "Copying files");
        // Speed is a dash when not running. The time line is elapsed plus estimate while running
        // and total duration once finished. A failure without a message gets a default one.
        _card.Update(new CardState(action, name, pct, _f.Percent(pct), progress, sizes,
            running ? _f.Rate(CopyFormat.MiB(_src.ProgressSpeed)) : "—",
            _finished ? string.Format(_l("تمام شد در {0}", "Done in {0}"), Took()) : Took() + "  ·  " + _f.Eta(eta),
            _move, paused, _src.ProgressCanCancel, running, _finished, _failed,
            _failed ? _src.ProgressMessage ?? _l("انتقال کامل نشد.", "The transfer did not finish.") : null));
        Title = _f.Percent(pct) + " · LorraTix";
        TaskbarItemInfo.ProgressValue = pct / 100;
        // Once Finish has run, the taskbar state is left to Finish, which sets Error or None
        // itself.
        if (!_finished && !_failed)
            TaskbarItemInfo.ProgressState = paused ? TaskbarItemProgressState.Paused : TaskbarItemProgressState.Normal;
    }

    public override void Finish(bool failed)
    {
        // A failure leaves the window open with its message until the user closes it with Stop or
        // Close.
        if (failed)
        {
            _failed = true;
            // Mirror runs after the flag is set so the final state is drawn before the timer
            // stops.
            Mirror();
            _timer.Stop();
            TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Error;
        }
        else
        {
            _finished = true;
            Mirror();
            _timer.Stop();
            TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;
            // On success, a one-shot timer that stops itself closes the window after two seconds.
            var close = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
            close.Tick += (_, _) => { close.Stop(); Close(); };
            close.Start();
        }
    }
}

public static class ToneWave
{
    /// <summary>
    /// Used both for sample timing and for the WAV header's rate fields.
    /// </summary>
    public const int SampleRate = 44100;

    /// <summary>
    /// Three rising notes 0.13 s apart over 1.15 s, normalized to 42% of full scale.
    /// </summary>
    public static byte[] Chime() => Render(1.15, 0.42,
        new Note { Start = 0.00, Frequency = 880.00, Amplitude = 1.00, Decay = 4.5, Overtone = 0.18 },
        new Note { Start = 0.13, Frequency = 1108.73, Amplitude = 0.85, Decay = 4.5, Overtone = 0.15 },
        new Note { Start = 0.26, Frequency = 1318.51, Amplitude = 0.80, Decay = 3.8, Overtone = 0.12 });

    /// <summary>
    /// Two falling notes with faster decay and a stronger second harmonic, 0.55 s long at 40% of
    /// full scale.
    /// </summary>
    public static byte[] Error() => Render(0.55, 0.40,
        new Note { Start = 0.00, Frequency = 392.00, Amplitude = 1.00, Decay = 9, Overtone = 0.45 },
        new Note { Start = 0.17, Frequency = 311.13, Amplitude = 1.00, Decay = 8, Overtone = 0.45 });

    private static byte[] Render(double seconds, double peak, params Note[] notes)
    {
        // Example: the chime's 1.15 s gives 1.15 × 44100 = 50715 samples.
        int samples = (int)Math.Round(seconds * SampleRate);
        double[] values = new double[samples];
        // A tiny non-zero floor keeps normalization from dividing by zero when every sample is
        // silent.
        double max = 0.000000001;
        for (int i = 0; i < samples; i++)
        {
            double time = i / (double)SampleRate;
            double value = 0;
            foreach (var note in notes)
            {
                double held = time - note.Start;
                if (held < 0)
                    continue;
                // An 8 ms linear attack times an exponential decay of Decay per second; e.g. Decay
                // 4.5 leaves about 1.1% after one second.
                double envelope = Math.Min(1, held / 0.008) * Math.Exp(-held * note.Decay);
                double phase = 2 * Math.PI * note.Frequency * held;
                // Overtone weights the second harmonic, added at double the phase.
                value += note.Amplitude * envelope * (Math.Sin(phase) + note.Overtone * Math.Sin(2 * phase));
            }
            // Ramps every note linearly to zero over the clip's final 50 ms.
            double fade = Math.Min(1, (seconds - time) / 0.05);
            values[i] = value * fade;
            max = Math.Max(max, Math.Abs(values[i]));
        }

        using var stream = new MemoryStream();
        // leaveOpen true keeps the stream readable for ToArray after the writer is disposed and
        // flushed.
        using (var w = new BinaryWriter(stream, System.Text.Encoding.ASCII, true))
        {
            // Mono 16-bit means two bytes per sample: the chime gives 101430 bytes and a RIFF size
            // field of 36 + 101430 = 101466.
            int dataSize = samples * 2;
            w.Write("RIFF"u8.ToArray()); w.Write(36 + dataSize); w.Write("WAVE"u8.ToArray());
            // Header fields: a 16-byte fmt body, format 1 (PCM), one channel, then sample rate,
            // byte rate 88200, block align 2 and 16 bits.
            w.Write("fmt "u8.ToArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
            w.Write(SampleRate); w.Write(SampleRate * 2); w.Write((short)2); w.Write((short)16);
            w.Write("data"u8.ToArray()); w.Write(dataSize);
            foreach (double sample in values)
                w.Write((short)Math.Round(Math.Clamp(sample / max * peak, -1, 1) * short.MaxValue));
        }
        return stream.ToArray();
    }

    /// <summary>
    /// Positional record struct, filled with object initializers in Chime and Error.
    /// </summary>
    private readonly record struct Note(double Start, double Frequency, double Amplitude, double Decay, double Overtone);
}
