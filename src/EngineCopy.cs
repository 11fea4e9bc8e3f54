using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace LorraTix.Launcher;

/// <summary>
/// One engine run outside the queue (a paste started alongside the current transfer). Its copy
/// window reads the figures of the engine's progress lines here and cancels through stdin.
/// </summary>
internal sealed class EngineCopy(string source) : ICopyProgress
{
    // The line TryApplyStructuredProgress reads; a line failing its checks changes nothing.
    private static readonly Regex ProgressLine = new(@"^progress: percent=(\d{1,3}(?:\.\d+)?) bytes=(\d+)/(\d+) rate_mib_s=(\d+(?:\.\d+)?)$");
    private Process? _process;
    private bool _running, _measured;
    private double _percent, _rate;
    private long _copied, _total;

    /// <summary>Set when the engine acknowledged a cancel ("control:cancelled").</summary>
    public bool Cancelled { get; private set; }

    public bool ProgressCanCancel => _running;
    public bool ProgressIndeterminate => !_measured;
    public double ProgressPercent => _percent;
    // Plain bytes: CopyFormat.Bytes reads a figure without a unit as bytes.
    public string ProgressBytes => _copied.ToString(CultureInfo.InvariantCulture);
    public string ProgressFile => source;
    public string ProgressSpeed => _rate.ToString("0.###", CultureInfo.InvariantCulture) + " MiB/s";
    // Whole seconds, so under a day "c" is exactly hh:mm:ss; no rate yet gives no estimate.
    public string ProgressEta => _rate > 0 ? TimeSpan.FromSeconds(Math.Ceiling((_total - _copied) / (_rate * 1048576))).ToString("c") : "—";
    public bool ProgressPaused => false;
    // Null until the engine prints something other than progress; the copy windows then show their own failure line.
    public string? ProgressMessage { get; private set; }

    public void CancelProgress()
    {
        // The engine may have just exited; its closed stdin is then no error.
        if (_running) try { _process!.StandardInput.WriteLine("cancel"); } catch (IOException) { }
    }

    /// <summary>Runs lorratix.exe beside the launcher; the exit code, or -1 when it could not start.</summary>
    public async Task<int> RunAsync(string[] args)
    {
        var start = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "lorratix.exe"), [.. args, "--control-stdin", "--progress-lines"])
        { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true };
        try
        {
            using var process = _process = new Process { StartInfo = start };
            process.OutputDataReceived += (_, e) => Read(e.Data);
            process.ErrorDataReceived += (_, e) => Read(e.Data);
            process.Start();
            process.StandardInput.AutoFlush = true;
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            _running = true;
            await process.WaitForExitAsync();
            // Cleared on the UI thread before the process is disposed, so CancelProgress never
            // writes to a disposed process.
            _running = false;
            return process.ExitCode;
        }
        catch (Exception exception) { ProgressMessage = exception.Message; return -1; }
    }

    // Called on the reader threads; the window polls the figures on its own timer.
    private void Read(string? line)
    {
        if (line is null) return;
        if (line == "control:cancelled") Cancelled = true;
        var match = ProgressLine.Match(line);
        if (!match.Success) { if (!line.StartsWith("control:", StringComparison.Ordinal)) ProgressMessage = line; return; }
        var invariant = CultureInfo.InvariantCulture;
        if (!double.TryParse(match.Groups[1].Value, NumberStyles.Float, invariant, out var percent)
            || !long.TryParse(match.Groups[2].Value, NumberStyles.None, invariant, out var copied)
            || !long.TryParse(match.Groups[3].Value, NumberStyles.None, invariant, out var total)
            || !double.TryParse(match.Groups[4].Value, NumberStyles.Float, invariant, out var rate)
            || percent > 100 || copied > total || !double.IsFinite(rate)) return;
        (_percent, _copied, _total, _rate, _measured) = (percent, copied, total, rate, true);
    }
}
