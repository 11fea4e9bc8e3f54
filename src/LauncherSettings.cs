namespace LorraTix.Launcher;

/// <summary>
/// تنظیمات پایدار لانچر کپی فوق‌سریع.
/// </summary>
public sealed record LauncherSettings
{
    public string Language { get; set; } = "fa";
    public string Design { get; set; } = "01-blue";
    public string Wallpaper { get; set; } = "alpine";
    public string Mode { get; set; } = "light";
    public bool WallpaperEnabled { get; set; }
    public bool GlowEnabled { get; set; } = true;
    public bool Compact { get; set; }

    /// <summary>شفافیت قاب اصلی به درصد.</summary>
    public double Opacity { get; set; } = 100;

    /// <summary>مقیاس هندسی و فونت پنل کناری.</summary>
    public double PanelZoom { get; set; } = 1;

    /// <summary>سهم پهنای پنجره از مانیتور اصلی.</summary>
    public double WindowScreenFraction { get; set; }
    public bool StartWithWindows { get; set; }
    public bool VerifyByDefault { get; set; } = true;
    public bool SoundEnabled { get; set; } = true;
    /// <summary>
    /// The default is one of the modes TransferJob.BuildTransferArguments accepts: fast, turbo or
    /// verified-turbo.
    /// </summary>
    public string TransferMode { get; set; } = "fast";
    /// <summary>
    /// blake3 is among the hash names BuildTransferArguments accepts, and it is passed with
    /// --verify-hash rather than --verify-sha256.
    /// </summary>
    public string HashAlgorithm { get; set; } = "blake3";
    public bool HashChosenByUser { get; set; }

    /// <summary>True only after the user explicitly chooses a transfer mode.</summary>
    public bool ModeChosenByUser { get; set; }

    /// <summary>Last hardware/route signature.</summary>
    public string? HardwareSignature { get; set; }

    /// <summary>
    /// The copy window's look: one of CopyProgressWindow.Styles, or a gallery theme saved as
    /// "t:&lt;id&gt;".
    /// </summary>
    public string CopyWindowStyle { get; set; } = "compact";
    public bool SkipErrors { get; set; }
    public bool WaitForReconnect { get; set; }
    public bool SaveReport { get; set; }

    /// <summary>Width of the collapsible sidebar panel.</summary>
    public double SidebarPanelWidth { get; set; } = 220;

    /// <summary>Main-window grid split proportions (0..1):
    /// TopSplit برای ارتفاع کارت کارها، MiddleSplit برای ارتفاع بخش «صف و
    /// برگزیده‌ها»، BottomSplit برای عرض جدول صف/برگزیده.</summary>
    public double TopSplit { get; set; } = 0.50;
    public double MiddleSplit { get; set; } = 0.75;
    public double BottomSplit { get; set; } = 0.50;

    /// <summary>
    /// The with-expression gives a separate record. Every property is a string, bool or double, so
    /// changing the copy never alters this instance.
    /// </summary>
    public LauncherSettings Snapshot() => this with { };
}
