using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using LorraTix.Launcher.DiskUtility;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.IO;
using System.Text.Json;

namespace LorraTix.Launcher;

public partial class MainWindow : Window, ICopyProgress
{
    public static double Luminance(Color c)
    {
        static double Channel(byte v)
        {
            double s = v / 255.0;
            // Each channel is converted from sRGB to linear light, with a straight segment up to
            // 0.03928.
            return s <= 0.03928 ? s / 12.92 : Math.Pow((s + 0.055) / 1.055, 2.4);
        }

        // This weighted sum gives the relative luminance: white gives 1.0 and black gives 0.
        return 0.2126 * Channel(c.R) + 0.7152 * Channel(c.G) + 0.0722 * Channel(c.B);
    }

    public static double ContrastRatio(Color a, Color b)
    {
        double la = Luminance(a), lb = Luminance(b);
        // The larger luminance always goes on top, so the order of the arguments does not matter.
        // ContrastFlare is added to both terms.
        return (Math.Max(la, lb) + ContrastFlare) / (Math.Min(la, lb) + ContrastFlare);
    }

    // Shifts `colour` toward black in small steps until its contrast with `text` reaches
    // `target`.
    public static Color DeepenFor(Color colour, Color text, double target)
    {
        Color c = colour;
        // The loop stops after at most 60 steps of 3%, whether or not the target is met. That
        // leaves about 0.97^60 ≈ 16% of each channel. Because of rounding, a channel of 16 or less
        // no longer moves (16 × 0.97 = 15.52, which rounds back to 16).
        for (int i = 0; i < 60 && ContrastRatio(c, text) < target; i++)
        {
            c = Mix(c, Colors.Black, 0.03);
        }

        return c;
    }

    public static Color LightenFor(Color colour, Color background, double target)
    {
        Color c = colour;
        // As with DeepenFor, the loop takes at most 60 steps. A channel of 239 or more stops
        // moving, because 3% of the gap left to 255 rounds to zero.
        for (int i = 0; i < 60 && ContrastRatio(c, background) < target; i++)
        {
            c = Mix(c, Colors.White, 0.03);
        }

        return c;
    }

    static SolidColorBrush Solid(Color c)
    {
        return new SolidColorBrush(c);
    }

    static ImageSource Asset(string name)
    {
        return new BitmapImage(new Uri("pack://application:,,,/LorraTix.Launcher;component/Assets/" + name,
            UriKind.Absolute));
    }

    static Color Mix(Color a, Color b, double r)
    {
        static byte Ch(byte x, byte y, double r)
        {
            // A ratio of 0 gives a, and 1 gives b; each channel is rounded and clamped into a
            // byte.
            return (byte)Math.Clamp(Math.Round(x * (1 - r) + y * r), 0, 255);
        }

        return Color.FromRgb(Ch(a.R, b.R, r), Ch(a.G, b.G, r), Ch(a.B, b.B, r));
    }

    static Color WithAlpha(Color c, byte a)
    {
        return Color.FromArgb(a, c.R, c.G, c.B);
    }

    void ApplyTheme()
    {
        // When nothing is selected, an index of -1 is clamped to the first preset.
        ThemePreset preset = Presets[Math.Clamp(ThemeCombo.SelectedIndex, 0, Presets.Length - 1)];
        bool dark = _draft.Mode == "dark";
        Color white = Colors.White;
        Color systemBlue = (Color)ColorConverter.ConvertFromString(dark ? "#0A84FF" : "#007AFF");
        Color accent = (Color)ColorConverter.ConvertFromString(dark ? preset.AccentDark : preset.Accent);
        Color controlBg = dark ? Color.FromRgb(0x1C, 0x1C, 0x1E) : white;
        Color pageBg = dark
            ? (preset.TintedPage ? Mix(Colors.Black, accent, 0.10) : Colors.Black)
            : (preset.TintedPage ? Mix(white, accent, 0.08) : white);
        Color labelColor = dark ? Color.FromRgb(0xF2, 0xF2, 0xF7) : Color.FromRgb(0x1C, 0x1C, 0x1E);
        Color dimColor = dark ? Color.FromRgb(0xAE, 0xAE, 0xB2) : Color.FromRgb(0x5B, 0x5B, 0x63);
        // Fill is a translucent blend of this grey over whatever lies below it.
        Color fillBlend = Color.FromRgb(0x78, 0x78, 0x80);
        Color separatorColor = dark ? Color.FromRgb(0x38, 0x38, 0x3A) : Color.FromRgb(0xDC, 0xDD, 0xE3);
        // An accent with at least 3:1 contrast against white is deepened to 4.6:1 and carries
        // white text. Any other accent keeps its colour and carries dark text.
        bool accentOnWhite = ContrastRatio(accent, white) >= 3.0;
        Color accentFill = accentOnWhite ? DeepenFor(accent, white, 4.6) : accent;
        Color onAccentFill = accentOnWhite ? white : Color.FromRgb(0x1C, 0x1C, 0x1E);
        // The accent used as text is lightened against the dark card, or deepened against white to
        // the stricter 5.2:1.
        Color accentText = dark ? LightenFor(accent, controlBg, 4.6) : DeepenFor(accent, white, 5.2);
        // The opacity percentage is clamped to 0.85–1.0, then multiplied by 0.90 when a wallpaper
        // is shown. For example, 100% with a wallpaper gives 0.90, an alpha of 230; 50% with a
        // wallpaper gives 0.765, an alpha of 195.
        double pageOpacity = Math.Clamp(_draft.Opacity / 100.0, 0.85, 1.0) *
                             (_draft.WallpaperEnabled ? 0.90 : 1.0);
        Resources["PageBg"] = Solid(WithAlpha(pageBg, (byte)Math.Round(255.0 * pageOpacity)));
        Resources["PageSolid"] = Solid(pageBg);
        Resources["CardBg"] = Solid(controlBg);
        Resources["FrameStroke"] = Solid(systemBlue);
        Resources["CardStroke"] = Solid(dark ? WithAlpha(systemBlue, 160) : Mix(systemBlue, white, 0.45));
        Resources["Ink"] = Solid(labelColor);
        Resources["DimInk"] = Solid(dimColor);
        Resources["Fill"] = Solid(WithAlpha(fillBlend, dark ? (byte)61 : (byte)31));
        Resources["FillStrong"] = Solid(WithAlpha(fillBlend, dark ? (byte)92 : (byte)51));
        Resources["Separator"] = Solid(separatorColor);
        Resources["Accent"] = Solid(accent);
        Resources["AccentFill"] = Solid(accentFill);
        Resources["AccentText"] = Solid(accentText);
        Resources["OnAccent"] = Solid(onAccentFill);
        Resources["SegmentOn"] = Solid(dark ? Color.FromRgb(0x63, 0x63, 0x66) : white);
        Resources["AccentSoft"] = Solid(WithAlpha(accent, dark ? (byte)56 : (byte)34));
        Resources["SwitchOn"] = ColorBrush(dark ? "#30D158" : "#34C759");
        Resources["Success"] = ColorBrush(dark ? "#30D158" : "#1E7F3B");
        Resources["SuccessFill"] = ColorBrush(dark ? "#30D158" : "#34C759");
        Resources["OnSuccess"] = Solid(Color.FromRgb(0x1C, 0x1C, 0x1E));
        Resources["Danger"] = ColorBrush(dark ? "#D70015" : "#C8102E");
        BackgroundImage.Source = _draft.WallpaperEnabled ? Asset(preset.Wallpaper + ".jpg") : null;
        BackgroundImage.Opacity = dark ? 0.22 : 0.30;
        Opacity = 1.0; // transparency is the wallpaper's room now, not the whole window's
        foreach (Border glowing in new[]
                 {
                     Hero, Sidebar, SourcePanel, DestinationPanel, ActionPanel, ProgressPanel, StatsPanel,
                     QueuePanel, ReportsPanel
                 })
        {
            // The drop shadow is used only in light mode, and only with glow on.
            glowing.Effect = _draft.GlowEnabled && !dark
                ? new System.Windows.Media.Effects.DropShadowEffect
                {
                    Color = Colors.Black, BlurRadius = 18, ShadowDepth = 2, Opacity = 0.08, Direction = 270
                }
                : null;
        }

        // Compact mode pins the minimum, maximum and width to 72, and disables the splitter, so
        // the sidebar cannot be dragged.
        SidebarWidth.MinWidth = _draft.Compact ? 72 : SidebarMinWidth;
        SidebarWidth.MaxWidth = _draft.Compact ? 72 : SidebarMaxWidth;
        SidebarWidth.Width = new GridLength(_draft.Compact ? 72 : ClampSidebarWidth(_draft.SidebarPanelWidth));
        SidebarSplitter.IsEnabled = !_draft.Compact;
        foreach (DependencyObject node in LogicalDescendants(Sidebar))
        {
            if (node is FrameworkElement f && f.Tag is "SidebarLabel" or "SidebarChevron")
            {
                f.Visibility = _draft.Compact ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        SidebarStatusDot.Visibility = _draft.Compact ? Visibility.Visible : Visibility.Collapsed;
        SidebarExpandButton.Visibility = _draft.Compact ? Visibility.Visible : Visibility.Collapsed;
        UpdateSidebarStatusDot();

        for (int i = 0; i < ThemeDock.Children.Count; i++)
        {
            // Every ThemeDock child must be a Button whose Tag is an int index into Presets, and
            // child i must match preset i.
            MarkSwatch((Button)ThemeDock.Children[i], i == ThemeCombo.SelectedIndex, labelColor);
        }

        OpacityValueText.Text = $"{Math.Round(OpacitySlider.Value):0}%";
        UpdateResponsiveViewport();
    }

    void UpdateSidebarStatusDot()
    {
        string tip = SidebarTransferState.Text + " — " + DriveSummary.Text;
        SidebarStatusDot.ToolTip = new ToolTip { Content = tip };
        AutomationProperties.SetName(SidebarStatusDot, tip);
    }

    void MarkSwatch(Button swatch, bool selected, Color ink)
    {
        ThemePreset preset = Presets[(int)swatch.Tag];
        swatch.BorderBrush = selected ? Solid(ink) : Brushes.Transparent;
        swatch.Content = selected ? "\uE73E" : null; // ✓ only on the chosen swatch
        // The check mark is white on tinted swatches and blue on the others.
        swatch.Foreground = preset.TintedPage ? Brushes.White : ColorBrush("#007AFF");
        string name = L(preset.Name, preset.NameEn);
        swatch.ToolTip = name;
        AutomationProperties.SetName(swatch, L("قالب ", "Theme ") + name);
    }

    void ExpandSidebar_Click(object sender, RoutedEventArgs e)
    {
        CompactCheck.IsChecked = false;
    }

    void LanguageButton_Click(object sender, RoutedEventArgs e)
    {
        // A context menu lives in its own popup, outside the window's resource chain, so it
        // gets copies of the theme brushes
        var menu = new ContextMenu
        {
            Style = (Style)FindResource("IosMenu"), PlacementTarget = LanguageButton,
            Placement = PlacementMode.Bottom, VerticalOffset = 6
        };
        // Only these five brushes are copied, so any key the menu styles use must be listed here.
        // An open menu keeps the old brushes, because ApplyTheme replaces the window's entries
        // with new brushes.
        foreach (string key in new[] { "CardBg", "CardStroke", "Ink", "AccentText", "AccentSoft" })
        {
            menu.Resources[key] = Resources[key];
        }

        for (int i = 0; i < UiText.Languages.Length; i++)
        {
            UiText.Language language = UiText.Languages[i];
            var item = new MenuItem
            {
                Header = UiText.LanguageName(_draft.Language, language), Tag = i,
                IsChecked = language.Code == _draft.Language, Style = (Style)FindResource("IosMenuItem"),
                FlowDirection = language.RightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight
            };
            // The Tag holds the index into UiText.Languages, and the choice is applied through
            // LanguageCombo.
            item.Click += (_, _) => LanguageCombo.SelectedIndex = (int)item.Tag;
            menu.Items.Add(item);
        }

        menu.IsOpen = true;
    }
    // 0.05 is the flare term of the contrast ratio; the sidebar's width stays between these.
    const double ContrastFlare = 0.05;
    const double SidebarMinWidth = 180, SidebarMaxWidth = 360;

    static readonly ThemePreset[] Presets =
    [
        new("01-blue", "آبی", "Blue", "#007AFF", "#0A84FF", true, "alpine"),
        new("02-green", "سبز", "Green", "#34C759", "#30D158", true, "forest"),
        new("03-orange", "نارنجی", "Orange", "#FF9500", "#FF9F0A", true, "desert"),
        new("04-pink", "صورتی", "Pink", "#FF2D55", "#FF375F", true, "blossom"),
        new("05-purple", "بنفش", "Purple", "#AF52DE", "#BF5AF2", true, "dusk"),
        new("06-white", "سفید", "White", "#8E8E93", "#98989D", false, "snow"),
    ];

    LauncherSettings _draft = new();
    readonly string _settingsFile = Path.Combine(Environment.GetEnvironmentVariable("APPDATA")
        ?? Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LorraTix", "settings.json");
    // Set until the constructor has synced the controls, so their change events write nothing back.
    bool _loading = true;

    public MainWindow()
    {
        InitializeComponent();
        _queueJournal = new QueueJournal(Path.GetDirectoryName(_settingsFile));
        string? unreadable = null;
        try
        {
            if (File.Exists(_settingsFile)) _draft = JsonSerializer.Deserialize<LauncherSettings>(File.ReadAllText(_settingsFile)) ?? new();
        }
        catch (Exception error) when (error is IOException or UnauthorizedAccessException or JsonException)
        {
            // The file stays as it is until the user changes a setting.
            unreadable = error.Message;
        }

        foreach (UiText.Language language in UiText.Languages) LanguageCombo.Items.Add(new ComboBoxItem());
        foreach (ThemePreset preset in Presets)
        {
            ThemeCombo.Items.Add(new ComboBoxItem());
            var swatch = new Button
            {
                Tag = ThemeDock.Children.Count, Width = 26, Height = 26, Margin = new Thickness(2), BorderThickness = new Thickness(2),
                Background = ColorBrush(preset.Accent), FontFamily = (FontFamily)FindResource("Icons"), FontSize = 12
            };
            swatch.Click += (_, _) => ThemeCombo.SelectedIndex = (int)swatch.Tag;
            ThemeDock.Children.Add(swatch);
        }
        foreach (string style in CopyProgressWindow.Styles) CopyWindowCombo.Items.Add(new ComboBoxItem());
        LanguageCombo.SelectedIndex = Array.FindIndex(UiText.Languages, l => l.Code == _draft.Language);
        ThemeCombo.SelectedIndex = Math.Max(0, Array.FindIndex(Presets, p => p.Id == _draft.Design));
        CopyWindowCombo.SelectedIndex = Array.IndexOf(CopyProgressWindow.Styles, _draft.CopyWindowStyle);
        ModeCombo.SelectedIndex = _draft.TransferMode switch { "turbo" => 1, "verified-turbo" => 2, _ => 0 };
        VerifyCheck.IsChecked = _draft.VerifyByDefault;
        NightCheck.IsChecked = _draft.Mode == "dark";
        WallpaperCheck.IsChecked = _draft.WallpaperEnabled;
        GlowCheck.IsChecked = _draft.GlowEnabled;
        CompactCheck.IsChecked = _draft.Compact;
        SoundCheck.IsChecked = _draft.SoundEnabled;
        OpacitySlider.Value = _draft.Opacity;
        _loading = false;

        // The brushes exist before the language pass reaches UpdateLicenseUi.
        ApplyTheme();
        ApplyLanguage();
        SyncTransferOptions();
        BuildSystemCard();
        // The dot's tooltip reads both texts, which ApplyTheme ran before.
        UpdateSidebarStatusDot();
        InitLicense();
        UpdateLicenseUi();
        // Jobs start in Persian; each one that enters the queue shows in the interface language.
        Jobs.CollectionChanged += (_, e) => { if (e.NewItems is not null) foreach (TransferJob job in e.NewItems) job.SetDisplayLanguage(_draft.Language); };
        RestoreQueue();
        var stats = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        stats.Tick += (_, _) => RefreshMeasuredStats();
        stats.Start();
        RefreshMeasuredStats();
        if (unreadable is not null)
            AddLog("تنظیمات قبلی خوانده نشد و دست‌نخورده ماند: {0}", "Previous settings cannot be read and are left unchanged: {0}", unreadable);
        AddLog("LorraTix آماده است. نسخهٔ مهندسی بدون امضا.", "LorraTix is ready. Unsigned engineering build.");
        // An unreadable settings file is not overwritten with the defaults; each change saves at once.
        Closing += (_, _) => { PersistQueue(); if (unreadable is null) SaveSettings(); };
    }

    string L(string fa, string en) => UiText.Text(_draft.Language, fa, en);

    // Keeps a path or number left to right inside a right-to-left line.
    string Ltr(string text) => IsRtlUi ? "\u202A" + text + "\u202C" : text;

    public bool IsRtlUi => UiText.IsRightToLeft(_draft.Language);

    static SolidColorBrush ColorBrush(string hex) => new((Color)ColorConverter.ConvertFromString(hex));

    static double ClampSidebarWidth(double width) => Math.Clamp(width, SidebarMinWidth, SidebarMaxWidth);

    static IEnumerable<DependencyObject> LogicalDescendants(DependencyObject root)
    {
        foreach (DependencyObject child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>())
        {
            yield return child;
            foreach (DependencyObject descendant in LogicalDescendants(child)) yield return descendant;
        }
    }

    void UpdateResponsiveViewport()
    {
        Sidebar.LayoutTransform = new ScaleTransform(_draft.PanelZoom, _draft.PanelZoom);
        if (_draft.WindowScreenFraction > 0) Width = SystemParameters.PrimaryScreenWidth * _draft.WindowScreenFraction;
    }

    void ShowFront()
    {
        if (WindowState == WindowState.Minimized) WindowState = WindowState.Normal;
        Show();
        Activate();
    }

    public void ShowFromMini() => ShowFront();

    void SaveSettings()
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_settingsFile)!);
            File.WriteAllText(_settingsFile, JsonSerializer.Serialize(_draft, new JsonSerializerOptions { WriteIndented = true }));
            SettingsState.Text = L("✓ تنظیمات ذخیره شد.", "✓ Settings saved.");
        }
        catch (Exception error) when (error is IOException or UnauthorizedAccessException)
        {
            SettingsState.Text = string.Format(L("ذخیرهٔ تنظیمات ناموفق بود: {0}", "Saving settings failed: {0}"), error.Message);
        }
    }

    // Theme combo, swatches, night mode, wallpaper, shadows, compact sidebar, sounds and opacity.
    void Appearance_Changed(object sender, RoutedEventArgs e)
    {
        if (_loading) return;
        _draft.Design = Presets[Math.Clamp(ThemeCombo.SelectedIndex, 0, Presets.Length - 1)].Id;
        _draft.Mode = NightCheck.IsChecked == true ? "dark" : "light";
        _draft.WallpaperEnabled = WallpaperCheck.IsChecked == true;
        _draft.GlowEnabled = GlowCheck.IsChecked == true;
        _draft.Compact = CompactCheck.IsChecked == true;
        _draft.SoundEnabled = SoundCheck.IsChecked == true;
        _draft.Opacity = Math.Round(OpacitySlider.Value);
        ApplyTheme();
        SaveSettings();
    }

    void LanguageCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_loading || LanguageCombo.SelectedIndex < 0) return;
        _draft.Language = UiText.Languages[LanguageCombo.SelectedIndex].Code;
        ApplyLanguage();
        ApplyTheme();
        SaveSettings();
    }

    void ModeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_loading) return;
        _draft.TransferMode = ModeCombo.SelectedIndex switch { 1 => "turbo", 2 => "verified-turbo", _ => "fast" };
        _draft.ModeChosenByUser = true;
        SaveSettings();
        BuildSystemCard();
    }

    void VerifyCheck_Click(object sender, RoutedEventArgs e)
    {
        _draft.VerifyByDefault = VerifyCheck.IsChecked == true;
        SaveSettings();
    }

    void SidebarSplitter_DragCompleted(object sender, DragCompletedEventArgs e)
    {
        _draft.SidebarPanelWidth = ClampSidebarWidth(SidebarWidth.ActualWidth);
        SaveSettings();
    }

    void CopyWindowCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_loading || CopyWindowCombo.SelectedIndex < 0) return;
        _draft.CopyWindowStyle = CopyProgressWindow.Styles[CopyWindowCombo.SelectedIndex];
        SaveSettings();
    }

    void Gallery_Click(object sender, RoutedEventArgs e)
    {
        new CopyThemeGallery(this, L, _draft.CopyWindowStyle, style =>
        {
            _draft.CopyWindowStyle = style;
            _loading = true;
            // A theme is none of the simple styles, so the combo then shows no choice.
            CopyWindowCombo.SelectedIndex = Array.IndexOf(CopyProgressWindow.Styles, style);
            _loading = false;
            SaveSettings();
            var (fa, en) = CopyThemes.Find(style) is { } theme ? (theme.Fa, theme.En) : CopyProgressWindow.StyleName(style);
            AddLog("قالب پنجرهٔ کپی انتخاب شد: {0}", "Copy window theme selected: {0}", L(fa, en));
        }).Show();
    }

    // Every label of the window, in the interface language.
    void ApplyLanguage()
    {
        FlowDirection = IsRtlUi ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        foreach ((object target, string fa, string en) in new (object, string, string)[]
        {
            (HeroSubtitle, "انتقال سریع و تأییدشدهٔ فایل", "Fast, verified file transfer"),
            (AppearanceHeader, "ظاهر", "Appearance"), (LanguageLabel, "زبان", "Language"),
            (ThemeLabel, "رنگ قالب", "Theme colour"), (NightCheck, "حالت شب", "Night mode"),
            (WallpaperCheck, "تصویر پس‌زمینه", "Background image"), (GlowCheck, "سایهٔ کارت‌ها", "Card shadows"),
            (CompactCheck, "نوار کناری فشرده", "Compact sidebar"), (SoundCheck, "صداهای هشدار", "Alert sounds"),
            (OpacityLabel, "شفافیت پنجره", "Window opacity"), (CopyWindowLabel, "پنجرهٔ کپی", "Copy window"),
            (GalleryButton, "گالری ۳۶ قالب…", "Gallery of 36 themes…"),
            (HeaderLicenseButton, "وارد کردن لایسنس", "Enter licence"),
            (SourceHeader, "مبدأ — فایل‌ها و پوشه‌ها", "Source — files and folders"), (AddDriveButton, "افزودن درایو", "Add drive"),
            (DestinationHeader, "مقصد — محل ذخیره", "Destination — save location"),
            (CopyButton, "کپی سریع", "Fast copy"), (MoveButton, "انتقال سریع", "Fast move"), (StartButton, "شروع صف", "Start queue"),
            (PauseButton, "مکث پس از فایل", "Pause after file"), (ResumeButton, "ادامه", "Resume"),
            (CancelButton, "لغو پس از فایل", "Cancel after file"), (AnalyzeButton, "تحلیل مسیر", "Analyze path"),
            (CompareButton, "مقایسه", "Compare"), (ModeLabel, "حالت انتقال", "Transfer mode"),
            (VerifyCheck, "بررسی فایل‌ها پس از انتقال", "Check files after transfer"), (HashLabel, "تأیید با", "Verify with"),
            (SkipErrorsCheck, "رد کردن فایل‌های دارای خطا", "Skip files with errors"),
            (ReconnectCheck, "انتظار برای اتصال دوباره (۱۰ دقیقه)", "Wait for reconnect (10 min)"),
            (HtmlReportCheck, "ذخیرهٔ گزارش انتقال (HTML)", "Save transfer report (HTML)"),
            (CreateChecksumButton, "ساخت فایل چک‌سام…", "Create checksum file…"),
            (VerifyChecksumButton, "تأیید با فایل چک‌سام…", "Verify with checksum file…"),
            (ProgressHeader, "پیشرفت انتقال", "Transfer progress"), (SpeedLabel, "سرعت", "Speed"),
            (BytesLabel, "منتقل‌شده", "Transferred"), (ElapsedLabel, "زمان سپری‌شده", "Elapsed"),
            (EtaLabel, "زمان باقی‌مانده", "Time remaining"), (StatsHeader, "آمار و فضای ذخیره", "Statistics & storage"),
            (QueueHeader, "صف انتقال", "Transfer queue"), (RetryButton, "بازگرداندن انتخاب‌شده به صف", "Requeue selected"),
            (RemoveButton, "حذف انتخاب‌شده", "Remove selected"), (LogHeader, "گزارش رویدادها", "Activity log"),
            (SaveReportButton, "ذخیرهٔ گزارش", "Save report"), (ClearLogButton, "پاک کردن نمایش", "Clear display"),
            (SignInTitle, "ورود به LorraTix", "Sign in to LorraTix"),
            (SignInPrompt, "برای استفاده از LorraTix با حساب Google خود وارد شوید.", "Sign in with your Google account to use LorraTix."),
            (SignInGoogleButton, "ادامه با Google", "Continue with Google"),
            (ModeCombo.Items[0], "سریع", "Fast"), (ModeCombo.Items[1], "توربو", "Turbo"), (ModeCombo.Items[2], "توربوی تأییدشده", "Verified turbo"),
            (QueueGrid.Columns[0], "مبدأ", "Source"), (QueueGrid.Columns[1], "عملیات", "Operation"), (QueueGrid.Columns[2], "وضعیت", "Status"),
            (QueueGrid.Columns[3], "اندازه", "Size"), (QueueGrid.Columns[4], "پیشرفت", "Progress"),
        })
        {
            string text = L(fa, en);
            if (target is TextBlock block) block.Text = text;
            else if (target is ContentControl control) control.Content = text;
            else if (target is DataGridColumn column) column.Header = text;
        }
        SidebarExpandButton.ToolTip = L("نمایش کامل نوار کناری", "Show the full sidebar");
        LanguageButton.ToolTip = L("زبان", "Language");
        for (int i = 0; i < UiText.Languages.Length; i++) ((ComboBoxItem)LanguageCombo.Items[i]).Content = UiText.LanguageName(_draft.Language, UiText.Languages[i]);
        for (int i = 0; i < Presets.Length; i++) ((ComboBoxItem)ThemeCombo.Items[i]).Content = L(Presets[i].Name, Presets[i].NameEn);
        for (int i = 0; i < CopyProgressWindow.Styles.Length; i++)
        {
            var (fa, en) = CopyProgressWindow.StyleName(CopyProgressWindow.Styles[i]);
            ((ComboBoxItem)CopyWindowCombo.Items[i]).Content = L(fa, en);
        }
        if (!_running) CurrentState.Text = SidebarTransferState.Text = L("آماده", "Ready");
        foreach (TransferJob job in Jobs) job.SetDisplayLanguage(_draft.Language);
        UpdateQueueTotals();
        RefreshMeasuredStats();
        BuildSystemCard();
        if (_logLanguage != _draft.Language) RenderAllLog();
        UpdateLicenseUi();
    }

    // The hardware and the transfer settings in use, each marked when chosen automatically.
    void BuildSystemCard()
    {
        string auto = " " + L("(خودکار)", "(auto)");
        bool hardwareSha = System.Runtime.Intrinsics.Arm.Sha256.IsSupported
            || (System.Runtime.Intrinsics.X86.X86Base.IsSupported && (System.Runtime.Intrinsics.X86.X86Base.CpuId(7, 0).Ebx & (1 << 29)) != 0);
        string mode = _draft.TransferMode switch
        {
            "turbo" => L("توربو", "Turbo"), "verified-turbo" => L("توربوی تأییدشده", "Verified turbo"), _ => L("سریع", "Fast")
        };
        string disk = SystemDisk.Describe();
        DriveSummary.Text = L("دیسک سیستم", "System disk") + ": " + Ltr(disk);
        SystemCard.Children.Clear();
        SystemCard.Children.Add(new TextBlock { Text = L("این کامپیوتر", "This computer"), FontWeight = FontWeights.SemiBold });
        foreach ((string label, string value) in new[]
        {
            (L("پردازنده", "Processor") + " — " + L("رشته‌ها", "Threads"), Environment.ProcessorCount.ToString()),
            (L("SHA-256 سخت‌افزاری", "Hardware SHA-256"), hardwareSha ? L("بله", "Yes") : L("خیر", "No")),
            (L("حافظه", "Memory"), Ltr($"{GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / 1_073_741_824d:0.#} GiB")),
            (L("دیسک سیستم", "System disk"), Ltr(disk)),
            (L("حالت انتقال", "Transfer mode"), mode + (_draft.ModeChosenByUser ? "" : auto)),
            (L("تأیید", "Verification"), _draft.HashAlgorithm.ToUpperInvariant() + (_draft.HashChosenByUser ? "" : auto)),
        })
        {
            SystemCard.Children.Add(new TextBlock { Text = label + ": " + value, TextWrapping = TextWrapping.Wrap });
        }
    }
}
