/*
 * Holds one queued transfer job and raises property-change notifications so bound views refresh
 * when status, progress or display language change. Each raw value setter also re-raises the
 * labels derived from it. A static helper validates the job options and turns them into a
 * command-line argument array.
 */
using System.ComponentModel;
using System.IO;

namespace LorraTix.Launcher;

/// <summary>یک کار انتقال در صف که وضعیت و پیشرفتش زنده به‌روز می‌شود.</summary>
public sealed class TransferJob : INotifyPropertyChanged
{
    public string Id { get; init; } = Guid.NewGuid().ToString("N");
    public bool Move { get; set; }
    public string Source { get; init; } = "";
    public string Destination { get; set; } = "";
    public bool Verify { get; set; } = true;
    public string Mode { get; set; } = "fast";
    public long? Size { get; init; }
    public string? Group { get; init; }

    /// <summary>وضعیت خام فارسی کار. مقایسه‌ها همیشه روی این مقدار داخلی انجام می‌شوند.</summary>
    private string _status = "در صف";
    /// <summary>
    /// وضعیت نمایشی DataGrid؛ Status همچنان مقدار داخلی فارسی می‌ماند.
    /// </summary>
    public string DisplayStatus
    {
        // Comparisons use the raw Persian status or "Cancelled". For "fa", only "Cancelled" is
        // translated. Other languages map the status to English and pass it to UiText.FromEnglish,
        // and an unrecognised status is shown unchanged.
        get => _displayLanguage == "fa"
            ? (Status == "Cancelled" ? "لغو شده" : Status)
            : UiText.FromEnglish(_displayLanguage, Status switch
            {
                "در صف" => "Queued",
                "در حال انتقال" => "Transferring",
                "تکمیل شد" => "Completed",
                "خطا" => "Failed",
                "نیازمند بررسی" => "Needs review",
                "Cancelled" => "Cancelled",
                _ => Status
            });
    }

    private string _displayLanguage = "fa";
    public void SetDisplayLanguage(string language)
    {
        // Returning early on an unchanged language avoids raising notifications for nothing.
        if (_displayLanguage == language) return;
        _displayLanguage = language;
        // DisplayStatus and OperationLabel are the two properties that read the display language,
        // so both are re-raised.
        Changed(nameof(DisplayStatus));
        Changed(nameof(OperationLabel));
    }
    public void SetDisplayLanguage(bool english) => SetDisplayLanguage(english ? "en" : "fa");
    public string Status
    {
        get => _status;
        // DisplayStatus is derived from Status, so a binding to it would go stale without this
        // second notification.
        set { _status = value; Changed(nameof(Status)); Changed(nameof(DisplayStatus)); }
    }
    private double? _progress;
    public double? Progress
    {
        get => _progress;
        // ProgressLabel is derived from Progress and is refreshed here for the same reason.
        set { _progress = value; Changed(nameof(Progress)); Changed(nameof(ProgressLabel)); }
    }

    /// <summary>نام نمایشی (همراه با زیرپوشه صف در صورت وجود).</summary>
    public string Name => Group is null
        ? Path.GetFileName(Source.TrimEnd(Path.DirectorySeparatorChar))
        : Path.Combine(Group, Path.GetFileName(Source.TrimEnd(Path.DirectorySeparatorChar)));
    public string OperationLabel => UiText.Text(_displayLanguage, Move ? "انتقال" : "کپی", Move ? "Move" : "Copy");
    /// <summary>
    /// 1572864 bytes / 1048576 gives 1.5, so the label reads "1.5 MiB". A null size shows a dash.
    /// </summary>
    public string SizeLabel => Size is null ? "—" : $"{Size.Value / 1048576.0:0.##} MiB";
    /// <summary>
    /// A progress of 42.37 formats as "42.4%".
    /// </summary>
    public string ProgressLabel => Progress is null ? "—" : $"{Progress.Value:0.#}%";

    private void Changed(string p) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(p));
    public event PropertyChangedEventHandler? PropertyChanged;

    public static string[] BuildTransferArguments(
        bool move, string source, string destination, bool verify, string transferMode,
        string hashAlgorithm = "sha256", bool skipErrors = false, int waitReconnectSeconds = 0, string? reportPath = null)
    {
        if (string.IsNullOrWhiteSpace(source) || string.IsNullOrWhiteSpace(destination))
            throw new ArgumentException("Source and destination are required.");
        if (transferMode is not ("fast" or "turbo" or "verified-turbo"))
            throw new ArgumentOutOfRangeException(nameof(transferMode));

        // For a copy with verify on, the fast mode and default arguments, the result is ["copy",
        // source, destination, "--mode", "fast", "--verify-sha256"].
        var args = new List<string> { move ? "move" : "copy", source, destination, "--mode", transferMode };
        // The hash name is checked even when verify is false, so an unsupported name always
        // throws.
        if (hashAlgorithm is not ("sha256" or "sha512" or "sha3-256" or "blake3" or "xxh3"))
            throw new ArgumentOutOfRangeException(nameof(hashAlgorithm));
        if (verify)
        {
            // Any other hash goes in as a pair, for example "--verify-hash" followed by "blake3".
            if (hashAlgorithm == "sha256") args.Add("--verify-sha256");
            else { args.Add("--verify-hash"); args.Add(hashAlgorithm); }
        }
        if (skipErrors) args.Add("--skip-errors");
        // A wait of zero or less leaves the reconnect flag out.
        if (waitReconnectSeconds > 0) { args.Add("--wait-reconnect-secs"); args.Add(waitReconnectSeconds.ToString()); }
        if (!string.IsNullOrWhiteSpace(reportPath)) { args.Add("--report"); args.Add(reportPath); }
        return [.. args];
    }
}
