using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using LorraTix.Launcher.DiskUtility;
using System.Windows.Media.Imaging;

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
        // ScreenFractionStep is added to both terms.
        return (Math.Max(la, lb) + ScreenFractionStep) / (Math.Min(la, lb) + ScreenFractionStep);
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
        Color apple = (Color)ColorConverter.ConvertFromString(dark ? "#0A84FF" : "#007AFF");
        Color brass = (Color)ColorConverter.ConvertFromString(dark ? preset.AccentDark : preset.Accent);
        Color controlBg = dark ? Color.FromRgb(0x1C, 0x1C, 0x1E) : white;
        Color pageBg = dark
            ? (preset.TintedPage ? Mix(Colors.Black, brass, 0.10) : Colors.Black)
            : (preset.TintedPage ? Mix(white, brass, 0.08) : white);
        Color labelColor = dark ? Color.FromRgb(0xF2, 0xF2, 0xF7) : Color.FromRgb(0x1C, 0x1C, 0x1E);
        Color dimColor = dark ? Color.FromRgb(0xAE, 0xAE, 0xB2) : Color.FromRgb(0x5B, 0x5B, 0x63);
        // Fill is a translucent blend of this grey over whatever lies below it.
        Color fillBlend = Color.FromRgb(0x78, 0x78, 0x80);
        Color separatorColor = dark ? Color.FromRgb(0x38, 0x38, 0x3A) : Color.FromRgb(0xDC, 0xDD, 0xE3);
        // An accent with at least 3:1 contrast against white is deepened to 4.6:1 and carries
        // white text. Any other accent keeps its colour and carries dark text.
        bool accentOnWhite = ContrastRatio(brass, white) >= 3.0;
        Color accentFill = accentOnWhite ? DeepenFor(brass, white, 4.6) : brass;
        Color onAccentFill = accentOnWhite ? white : Color.FromRgb(0x1C, 0x1C, 0x1E);
        // The accent used as text is lightened against the dark card, or deepened against white to
        // the stricter 5.2:1.
        Color accentText = dark ? LightenFor(brass, controlBg, 4.6) : DeepenFor(brass, white, 5.2);
        // The opacity percentage is clamped to 0.85–1.0, then multiplied by 0.90 when a wallpaper
        // is shown. For example, 100% with a wallpaper gives 0.90, an alpha of 230; 50% with a
        // wallpaper gives 0.765, an alpha of 195.
        double wallpaperOpacity = Math.Clamp(_draft.Opacity / 100.0, 0.85, 1.0) *
                                  (_draft.WallpaperEnabled ? 0.90 : 1.0);
        Resources["PageBg"] = Solid(WithAlpha(pageBg, (byte)Math.Round(255.0 * wallpaperOpacity)));
        Resources["PageSolid"] = Solid(pageBg);
        Resources["CardBg"] = Solid(controlBg);
        Resources["FrameStroke"] = Solid(apple);
        Resources["CardStroke"] = Solid(dark ? WithAlpha(apple, 160) : Mix(apple, white, 0.45));
        Resources["Ink"] = Solid(labelColor);
        Resources["DimInk"] = Solid(dimColor);
        Resources["Fill"] = Solid(WithAlpha(fillBlend, dark ? (byte)61 : (byte)31));
        Resources["FillStrong"] = Solid(WithAlpha(fillBlend, dark ? (byte)92 : (byte)51));
        Resources["Separator"] = Solid(separatorColor);
        Resources["Accent"] = Solid(brass);
        Resources["AccentFill"] = Solid(accentFill);
        Resources["AccentText"] = Solid(accentText);
        Resources["OnAccent"] = Solid(onAccentFill);
        Resources["SegmentOn"] = Solid(dark ? Color.FromRgb(0x63, 0x63, 0x66) : white);
        Resources["AccentSoft"] = Solid(WithAlpha(brass, dark ? (byte)56 : (byte)34));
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
}
