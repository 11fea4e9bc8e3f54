/*
 * Builds a borderless, always-on-top window with a segmented ring that shows the progress of one
 * copy or move and closes itself a couple of seconds after success. The constructor assembles the
 * layout and starts a 200 ms timer whose ticks call Mirror, which reads the ICopyProgress source
 * (the owner unless another is passed) and updates the ring, percent, size line, status text and
 * taskbar button. Describe supplies the sources and destination and starts a background sum of the
 * source sizes; when the sum arrives it is stored in _totalBytes and Mirror runs again. Finish
 * switches the window into either its error state or its done state. Colours come from the Windows
 * theme and accent settings, read once in the constructor.
 */
using System.IO;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using Path = System.Windows.Shapes.Path;

namespace LorraTix.Launcher;

/// <summary>A floating ring that fills clockwise as the copy progresses, resting in a corner above the
/// taskbar. It mirrors the figures of the copy it is given (the main window by default) on a short timer.</summary>
internal sealed class RingProgressWindow : CopyProgressWindow
{
    /// <summary>
    /// The ring is 230 px square and every cell is stroked 14 px wide; these two figures also set
    /// the body and footer margins, the arc radius and the inner disc size.
    /// </summary>
    private const double RingSize = 230, RingStroke = 14;
    private const int Segments = 16;        // distinct cells that build up around the ring
    private const double GapDegrees = 7;    // breathing room at the joins between cells

    private readonly MainWindow _owner;
    private readonly ICopyProgress _src;
    private readonly Func<string, string, string> _l;
    private readonly bool _dark, _fa;
    private readonly System.Windows.Media.Color _accent;
    /// <summary>
    /// Ticks only call Mirror, so this interval is how often the window refreshes its figures; the
    /// timer is stopped when the window closes or a copy fails.
    /// </summary>
    private readonly DispatcherTimer _timer = new() { Interval = TimeSpan.FromMilliseconds(200) };
    private readonly TextBlock _title = new(), _file = new(), _fileSub = new(), _ringIcon = new(),
        _percent = new(), _sizes = new(), _status = new(), _stats = new(), _fileGlyph = new();
    private readonly Canvas _track = new() { Width = RingSize, Height = RingSize };
    private readonly Canvas _fill = new() { Width = RingSize, Height = RingSize };
    private readonly Path[] _fillSegs = new Path[Segments];
    private readonly StackPanel _dots = new() { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
    private readonly Button _pause = new(), _cancel = new();
    private readonly TextBlock _pauseText = new(), _pauseGlyph = new(), _cancelText = new(), _cancelGlyph = new();
    /// <summary>
    /// _started latches once the source first reports a running copy, _finished is set only by a
    /// successful Finish, _failed by a failed one, and _move records the kind of transfer Describe
    /// was given.
    /// </summary>
    private bool _finished, _started, _failed, _move;
    private readonly DateTime _start = DateTime.UtcNow;
    /// <summary>
    /// Stays 0 until the background size sum in Describe completes; while it is 0 the size line
    /// shows only the bytes done.
    /// </summary>
    private long _totalBytes;

    /// <summary>
    /// Each of these getters builds and freezes a new brush on every access, choosing the dark or
    /// light variant from _dark.
    /// </summary>
    private Brush Card => Solid(_dark ? "#262626" : "#FFFFFF");
    private Brush Ink => Solid(_dark ? "#FFFFFF" : "#1B1B1B");
    private Brush Dim => Solid(_dark ? "#BDBDBD" : "#5C5C5C");
    private Brush Line => Solid(_dark ? "#33FFFFFF" : "#1A000000");
    private Brush Panel => Solid(_dark ? "#0FFFFFFF" : "#08000000");
    private Brush Accent => Frozen(new SolidColorBrush(_accent));
    /// <summary>
    /// Darkens the accent by scaling each channel to 78%, so a channel of 200 becomes 156; it is
    /// the far end of every accent gradient.
    /// </summary>
    private System.Windows.Media.Color AccentDeep => System.Windows.Media.Color.FromRgb((byte)(_accent.R * 0.78), (byte)(_accent.G * 0.78), (byte)(_accent.B * 0.78));

    public RingProgressWindow(MainWindow owner, Func<string, string, string> l, ICopyProgress? src = null)
    {
        _owner = owner;
        // With no explicit source the window mirrors its owner, so the owner itself must provide
        // the progress figures.
        _src = src ?? owner;
        _l = l;
        _dark = WindowsUsesDarkMode();
        // _l returns its first argument for one language and its second for the other, so asking
        // for "1" or "0" tells which one is active without a separate flag.
        _fa = l("1", "0") == "1";
        _accent = WindowsAccent(_dark);
        Title = "LorraTix";
        Icon = owner.Icon;
        // No system chrome and a transparent background let the rounded card below, with its drop
        // shadow, be the whole visible window.
        WindowStyle = WindowStyle.None;
        AllowsTransparency = true;
        Background = Brushes.Transparent;
        ResizeMode = ResizeMode.NoResize;
        // The window appears without taking focus from what the user is doing, yet stays on top
        // and on the taskbar.
        ShowActivated = false;
        ShowInTaskbar = true;
        Topmost = true;
        Width = 470;
        SizeToContent = SizeToContent.Height;
        FlowDirection = owner.IsRtlUi ? System.Windows.FlowDirection.RightToLeft : System.Windows.FlowDirection.LeftToRight;
        FontFamily = owner.IsRtlUi ? owner.FontFamily : new FontFamily("Segoe UI Variable Text, Segoe UI");
        FontSize = 13;
        // Starts indeterminate; the first Mirror switches the taskbar button to Normal or Paused
        // and sets its value.
        TaskbarItemInfo = new System.Windows.Shell.TaskbarItemInfo { ProgressState = System.Windows.Shell.TaskbarItemProgressState.Indeterminate };

        var stack = new StackPanel();
        stack.Children.Add(TitleBar());
        stack.Children.Add(new Border { Height = 1, Background = Line });
        var body = new StackPanel { Margin = new Thickness(RingStroke + 6, 16, RingStroke + 6, RingStroke) };
        body.Children.Add(FileCard());
        body.Children.Add(RingArea());
        body.Children.Add(StatusLine());
        stack.Children.Add(body);
        stack.Children.Add(new Border { Height = 1, Background = Line });
        stack.Children.Add(Footer());

        var card = new Border
        {
            Background = Card,
            CornerRadius = new CornerRadius(16),
            Margin = new Thickness(18),
            BorderBrush = Tint(89),
            BorderThickness = new Thickness(1),
            Effect = new System.Windows.Media.Effects.DropShadowEffect
            { BlurRadius = 28, ShadowDepth = 3, Direction = 270, Opacity = _dark ? 0.55 : 0.20 },
            Child = stack,
        };
        // DragMove throws InvalidOperationException if the left button is no longer down, so that
        // case is swallowed rather than crashing the window.
        card.MouseLeftButtonDown += (_, e) => { if (e.ButtonState == MouseButtonState.Pressed) { try { DragMove(); } catch (InvalidOperationException) { } } };
        Content = card;
        // Placement waits for Loaded because ActualWidth and ActualHeight are only known after
        // layout, which SizeToContent settles from the content's height.
        Loaded += (_, _) =>
        {
            var area = SystemParameters.WorkArea;
            Left = area.Right - ActualWidth;      // bottom-right corner, above the taskbar
            Top = StackedTop(area.Bottom - ActualHeight);
        };
        _timer.Tick += (_, _) => Mirror();
        Closed += (_, _) => _timer.Stop();
        // One Mirror before the timer starts means the first frame already shows the source's
        // figures instead of empty text.
        Mirror();
        _timer.Start();
    }

    private UIElement TitleBar()
    {
        var bar = new DockPanel { Margin = new Thickness(16, 12, 12, 12), LastChildFill = true };
        var close = ChromeButton("\uE8BB", _l("بستن این پنجره (انتقال ادامه دارد)", "Close this window (the transfer continues)"));
        close.Click += (_, _) => Close();                 // the copy itself keeps running in the main window
        var minimize = ChromeButton("\uE921", _l("کوچک کردن", "Minimize"));
        minimize.Click += (_, _) => WindowState = WindowState.Minimized;
        var show = ChromeButton("\uE8A7", _l("نمایش LorraTix", "Show LorraTix"));
        show.Click += (_, _) => _owner.ShowFromMini();
        // Docking each button to the right in turn lays them out from the right edge inward, so
        // the first one added sits furthest right.
        foreach (var b in new[] { close, minimize, show }) { DockPanel.SetDock(b, Dock.Right); bar.Children.Add(b); }
        var orb = new Border { Width = 30, Height = 30, CornerRadius = new CornerRadius(8), Background = new LinearGradientBrush(_accent, AccentDeep, 90),
            Child = Glyph("\uE8C8", 14, Solid("#FFFFFF")) };
        DockPanel.SetDock(orb, Dock.Left);
        bar.Children.Add(orb);
        _title.FontSize = 16; _title.FontWeight = FontWeights.Bold; _title.Foreground = Ink;
        _title.Margin = new Thickness(10, 0, 0, 0); _title.VerticalAlignment = VerticalAlignment.Center;
        _title.Text = "LorraTix";
        // Added last, the title fills the space left between the orb and the buttons because
        // LastChildFill is on.
        bar.Children.Add(_title);
        return bar;
    }

    private UIElement FileCard()
    {
        var row = new DockPanel();
        _fileGlyph.Text = "\uE8A5";
        var badge = new Border { Width = 46, Height = 46, CornerRadius = new CornerRadius(10), Background = new LinearGradientBrush(_accent, AccentDeep, 90),
            Margin = new Thickness(0, 0, 12, 0), Child = StyleGlyph(_fileGlyph, 20, Solid("#FFFFFF")) };
        DockPanel.SetDock(badge, Dock.Left);
        row.Children.Add(badge);
        var text = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
        _file.FontSize = 15; _file.FontWeight = FontWeights.SemiBold; _file.Foreground = Ink;
        // Both text lines trim with an ellipsis, so a long file name or destination never widens
        // the fixed 470 px window.
        _file.TextTrimming = TextTrimming.CharacterEllipsis;
        _fileSub.Foreground = Dim; _fileSub.Margin = new Thickness(0, 3, 0, 0);
        _fileSub.TextTrimming = TextTrimming.CharacterEllipsis;
        text.Children.Add(_file);
        text.Children.Add(_fileSub);
        row.Children.Add(text);
        return new Border { Background = Panel, BorderBrush = Line, BorderThickness = new Thickness(1), CornerRadius = new CornerRadius(12),
            Padding = new Thickness(12, 10, 12, 10), Child = row };
    }

    private UIElement RingArea()
    {
        var grid = new Grid
        {
            Width = RingSize,
            Height = RingSize,
            Margin = new Thickness(0, 22, 0, 12),
            HorizontalAlignment = HorizontalAlignment.Center,
        };
        // Each index gets two identical arcs: a faint tinted one in the track that is always
        // shown, and an accent one in the fill that Mirror makes visible; both canvases sit in the
        // same grid cell so the fill lies exactly over the track.
        for (var i = 0; i < Segments; i++)
        {
            _track.Children.Add(Segment(i, Tint(_dark ? 64 : 46)));
            _fillSegs[i] = Segment(i, new LinearGradientBrush(_accent, AccentDeep, 45));
            _fillSegs[i].Visibility = Visibility.Collapsed;
            _fill.Children.Add(_fillSegs[i]);
        }
        _fill.Effect = new System.Windows.Media.Effects.DropShadowEffect
        { Color = _accent, BlurRadius = 16, ShadowDepth = 0, Opacity = _dark ? 0.90 : 0.55 };
        grid.Children.Add(_track);
        grid.Children.Add(_fill);
        // 230 - 2 × 14 - 28 gives a 174 px disc that sits inside the ring's inner edge.
        const double core = RingSize - RingStroke * 2 - 28;
        grid.Children.Add(new Ellipse { Width = core, Height = core,
            Fill = new RadialGradientBrush(System.Windows.Media.Color.FromArgb((byte)(_dark ? 56 : 26), _accent.R, _accent.G, _accent.B), System.Windows.Media.Colors.Transparent),
            Stroke = Tint(102), StrokeThickness = 1.2 });
        var center = new StackPanel { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };
        StyleGlyph(_ringIcon, 26, Accent);
        _ringIcon.Text = "\uE8C8";
        center.Children.Add(_ringIcon);
        _percent.FontSize = 44; _percent.FontWeight = FontWeights.Bold; _percent.Foreground = Ink;
        _percent.HorizontalAlignment = HorizontalAlignment.Center;
        _percent.Margin = new Thickness(0, 2, 0, 2);
        center.Children.Add(_percent);
        center.Children.Add(new Border { Height = 1, Width = 120, Background = Line, Margin = new Thickness(0, 2, 0, 6) });
        _sizes.FontSize = 12.5; _sizes.Foreground = Dim; _sizes.HorizontalAlignment = HorizontalAlignment.Center;
        center.Children.Add(_sizes);
        grid.Children.Add(center);
        return grid;
    }

    private UIElement StatusLine()
    {
        var box = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center };
        var statusRow = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
        // The three dots share one 450 ms fade that reverses forever; start offsets of 0, 150 and
        // 300 ms make the pulse travel from left to right.
        for (var i = 0; i < 3; i++)
        {
            var dot = new Ellipse { Width = 7, Height = 7, Margin = new Thickness(2, 0, 2, 0), Fill = Accent, Opacity = 0.3 };
            dot.BeginAnimation(OpacityProperty, new DoubleAnimation(0.3, 1, TimeSpan.FromMilliseconds(450))
            { AutoReverse = true, RepeatBehavior = RepeatBehavior.Forever, BeginTime = TimeSpan.FromMilliseconds(i * 150) });
            _dots.Children.Add(dot);
        }
        statusRow.Children.Add(_dots);
        _status.Foreground = Ink;
        _status.Margin = new Thickness(10, 0, 0, 0);
        statusRow.Children.Add(_status);
        box.Children.Add(statusRow);
        _stats.Foreground = Dim;
        _stats.FontSize = 12;
        _stats.HorizontalAlignment = HorizontalAlignment.Center;
        _stats.Margin = new Thickness(0, 6, 0, 0);
        box.Children.Add(_stats);
        return box;
    }

    private UIElement Footer()
    {
        var grid = new Grid { Margin = new Thickness(RingStroke + 6, RingStroke, RingStroke + 6, 16) };
        grid.ColumnDefinitions.Add(new ColumnDefinition());
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
        grid.ColumnDefinitions.Add(new ColumnDefinition());
        Pill(_pause, _pauseText, _pauseGlyph, _l("توقف", "Stop"), "\uE769", new LinearGradientBrush(_accent, AccentDeep, 90), Solid("#FFFFFF"), null);
        _pause.Click += (_, _) => _src.CancelProgress();
        Pill(_cancel, _cancelText, _cancelGlyph, _l("لغو", "Cancel"), "\uE711", Panel, Ink, Line);
        // One button serves both roles: while the copy runs it asks the source to cancel, and
        // after Finish it only closes this window.
        _cancel.Click += (_, _) => { if (_finished || _failed) Close(); else _src.CancelProgress(); };
        // The pause button is still built, wired to cancel, and enabled by Mirror, but stays
        // hidden; spanning the cancel button over all three columns lets it take the freed space.
        _pause.Visibility = Visibility.Hidden;      // no pause in this surface: the cancel button
        Grid.SetColumn(_cancel, 0);                 // takes the whole row
        Grid.SetColumnSpan(_cancel, 3);
        grid.Children.Add(_pause);
        grid.Children.Add(_cancel);
        return grid;
    }

    private static Path Segment(int index, Brush brush)
    {
        // The arc runs along the middle of the stroke, so a radius of 115 - 7 = 108 around the
        // centre (115, 115) keeps the 14 px stroke inside the 230 px canvas.
        const double Radius = RingSize / 2 - RingStroke / 2, Center = RingSize / 2;
        var step = 360.0 / Segments;
        // Angles are measured clockwise from 12 o'clock (x uses sine, y subtracts cosine); with 16
        // cells of 22.5° and a 7° gap, cell 0 runs from 3.5° to 19°, and cell 15 ends at 356.5°.
        var start = (index * step + GapDegrees / 2) * Math.PI / 180;
        var end = ((index + 1) * step - GapDegrees / 2) * Math.PI / 180;
        var figure = new PathFigure { StartPoint = new Point(Center + Radius * Math.Sin(start), Center - Radius * Math.Cos(start)) };
        figure.Segments.Add(new ArcSegment(
            new Point(Center + Radius * Math.Sin(end), Center - Radius * Math.Cos(end)),
            new Size(Radius, Radius), 0, false, SweepDirection.Clockwise, true));
        return new Path
        {
            Data = new PathGeometry(new[] { figure }),
            Stroke = brush,
            StrokeThickness = RingStroke,
            StrokeStartLineCap = PenLineCap.Round,
            StrokeEndLineCap = PenLineCap.Round,
        };
    }

    private void Pill(Button button, TextBlock text, TextBlock glyph, string label, string icon, Brush background, Brush foreground, Brush? border)
    {
        text.Text = label;
        text.FontSize = 14;
        text.FontWeight = FontWeights.SemiBold;
        text.Foreground = foreground;
        text.VerticalAlignment = VerticalAlignment.Center;
        StyleGlyph(glyph, 13, foreground);
        glyph.Text = icon;
        glyph.Margin = new Thickness(0, 0, 10, 0);
        button.Content = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Children = { glyph, text },
        };
        button.Height = 44;
        button.Background = background;
        button.BorderBrush = border ?? Brushes.Transparent;
        button.Cursor = Cursors.Hand;
        // The custom template replaces the default button look so the background and border
        // brushes set here are drawn with rounded corners.
        button.Template = ButtonTemplate(12);
    }

    private Button ChromeButton(string glyph, string tip)
    {
        var b = new Button
        {
            Content = Glyph(glyph, 11, Ink),
            Width = 32, Height = 30,
            Margin = new Thickness(2, 0, 0, 0),
            Background = Brushes.Transparent,
            BorderBrush = Brushes.Transparent,
            Cursor = Cursors.Hand,
            ToolTip = tip,
            Template = ButtonTemplate(6),
        };
        b.VerticalAlignment = VerticalAlignment.Center;
        return b;
    }

    /// <summary>
    /// Builds a centred icon text block in the icon font; StyleGlyph forces left-to-right flow so
    /// icons are not mirrored when the window runs right to left.
    /// </summary>
    private static TextBlock Glyph(string glyph, double size, Brush brush)
        => StyleGlyph(new TextBlock { Text = glyph }, size, brush);

    private static TextBlock StyleGlyph(TextBlock block, double size, Brush brush)
    {
        block.FontFamily = new FontFamily("Segoe Fluent Icons, Segoe MDL2 Assets");
        block.FontSize = size;
        block.Foreground = brush;
        block.VerticalAlignment = VerticalAlignment.Center;
        block.HorizontalAlignment = HorizontalAlignment.Center;
        block.FlowDirection = FlowDirection.LeftToRight;
        return block;
    }

    /// <summary>
    /// Returns a new template per call: the Border behind takes the button's own Background and
    /// BorderBrush through template bindings, and a transparent Border named overlay above it is
    /// what the hover and pressed triggers tint by name, so the base colour set by each caller
    /// still shows through.
    /// </summary>
    private ControlTemplate ButtonTemplate(double radius)
    {
        var template = new ControlTemplate(typeof(Button));
        var grid = new FrameworkElementFactory(typeof(Grid));
        var background = new FrameworkElementFactory(typeof(Border));
        background.SetValue(Border.CornerRadiusProperty, new CornerRadius(radius));
        background.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(Button.BackgroundProperty));
        background.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(Button.BorderBrushProperty));
        background.SetValue(Border.BorderThicknessProperty, new Thickness(1));
        grid.AppendChild(background);
        var overlay = new FrameworkElementFactory(typeof(Border), "overlay");
        overlay.SetValue(Border.CornerRadiusProperty, new CornerRadius(radius));
        overlay.SetValue(Border.BackgroundProperty, Brushes.Transparent);
        grid.AppendChild(overlay);
        var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
        presenter.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
        presenter.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
        grid.AppendChild(presenter);
        template.VisualTree = grid;
        var hover = new Trigger { Property = UIElement.IsMouseOverProperty, Value = true };
        hover.Setters.Add(new Setter(Border.BackgroundProperty, Solid(_dark ? "#1FFFFFFF" : "#12000000"), "overlay"));
        template.Triggers.Add(hover);
        var pressed = new Trigger { Property = Button.IsPressedProperty, Value = true };
        pressed.Setters.Add(new Setter(Border.BackgroundProperty, Solid(_dark ? "#33FFFFFF" : "#22000000"), "overlay"));
        template.Triggers.Add(pressed);
        var disabled = new Trigger { Property = UIElement.IsEnabledProperty, Value = false };
        // A disabled button is dimmed to 45% opacity as a whole rather than recoloured.
        disabled.Setters.Add(new Setter(UIElement.OpacityProperty, 0.45));
        template.Triggers.Add(disabled);
        return template;
    }

    public override void Describe(bool move, IReadOnlyList<string> sources, string destination)
    {
        _move = move;
        _ringIcon.Text = move ? "\uE8DE" : "\uE8C8";
        // Trailing backslashes are trimmed so a folder path such as D:\Backup\ yields Backup; when
        // nothing usable is left, the full destination is shown instead.
        var name = System.IO.Path.GetFileName(destination.TrimEnd('\\'));
        if (string.IsNullOrEmpty(name)) name = destination;
        var count = Digits(sources.Count.ToString(CultureInfo.InvariantCulture));
        _fileSub.Text = (move ? _l("انتقال {0} مورد به ", "Moving {0} item(s) to ") : _l("کپی {0} مورد به ", "Copying {0} item(s) to ")).Replace("{0}", count) + Ltr(name);
        _fileSub.ToolTip = destination;
        // Total size, so the card shows "5.5 MB / 393 MB" - the engine reports bytes done but never the
        // total, so the window reads it once, off the UI thread, then redraws.
        var sourcesCopy = sources.ToList();
        _ = Task.Run(() =>
        {
            long total = 0;
            foreach (var path in sourcesCopy)
            {
                // Every source is summed inside its own try, so one unreadable path adds nothing
                // and the others still count; inaccessible folders are skipped by the enumeration
                // options and unreadable files by the inner catches.
                try
                {
                    if (File.Exists(path)) total += new FileInfo(path).Length;
                    else if (Directory.Exists(path))
                        foreach (var f in Directory.EnumerateFiles(path, "*", new EnumerationOptions
                        { RecurseSubdirectories = true, IgnoreInaccessible = true }))
                        { try { total += new FileInfo(f).Length; } catch (IOException) { } catch (UnauthorizedAccessException) { } }
                }
                catch (Exception) { }
            }
            return total;
        }).ContinueWith(t => Dispatcher.BeginInvoke(() => { _totalBytes = t.Result; Mirror(); }), TaskScheduler.Default);
        Mirror();
    }

    /// <summary>Pull the live figures from the copy source, so the ring and the in-window progress never
    /// disagree. The fill is driven by PERCENT alone - the speed and time-left lines beneath it still move
    /// on every tick while the copy is running.</summary>
    private void Mirror()
    {
        // ProgressCanCancel is read as the sign that a copy is in flight; once seen, _started
        // stays true for the rest of the window's life.
        var hasFigures = _src.ProgressCanCancel;        // a copy is running
        if (hasFigures) _started = true;
        // Before the first running report, or while the source is indeterminate, the ring shows 0;
        // after a successful Finish it is pinned at 100; otherwise the source's percent is clamped
        // to 0–100.
        var percent = _finished ? 100 : !_started || _src.ProgressIndeterminate ? 0 : Math.Clamp(_src.ProgressPercent, 0, 100);
        // The left-to-right marks keep the percent sign after the number when the window flows
        // right to left.
        var label = "\u200E" + percent.ToString("0", CultureInfo.InvariantCulture) + "%\u200E";
        Title = label + " · LorraTix";                  // visible on the taskbar button too
        TaskbarItemInfo.ProgressValue = percent / 100;    // the taskbar fills with the same progress
        // Worked values: 0% gives ceil(-0.001) = 0 cells, 50% gives ceil(7.999) = 8, 100% gives
        // 16, and 12% gives ceil(1.919) = 2, so any progress past a cell boundary lights the next
        // cell.
        var filled = (int)Math.Ceiling(percent / 100.0 * Segments - 0.001);   // 12% lights up cell 1, not 0.
        for (var i = 0; i < Segments; i++)
            _fillSegs[i].Visibility = i < filled ? Visibility.Visible : Visibility.Collapsed;
        // Everything above still runs after a failure (the ring was recoloured red by Finish);
        // everything below would overwrite the error text, so it is skipped.
        if (_failed) return;        // the failure figures are shown instead - never a stale copy in flight
        _percent.Text = label;

        var file = _src.ProgressFile;
        _file.Text = Ltr(System.IO.Path.GetFileName(file.TrimEnd('\\')) is { Length: > 0 } name ? name : file);
        var done = Bytes(_src.ProgressBytes);
        // On a successful finish the size line shows the summed total as the bytes done, so it
        // reads as a complete copy.
        if (_finished && _totalBytes > 0) done = _totalBytes;       // count the engine's total on a copy that ran to the end
        var doneText = Size(Math.Max(0, done));
        if (_totalBytes > 0)
        {
            var totalText = Size(_totalBytes);
            // The done side loses its unit only when both sides end in the same unit: 5,767,168 of
            // 412,090,368 bytes gives 5.5 / 393 MB, while 900 KB of 1.5 GB keeps both units.
            var unit = doneText[(doneText.LastIndexOf(' ') + 1)..];    // drop the done side's unit: "5.5 / 393 MB"
            if (totalText.EndsWith(" " + unit, StringComparison.Ordinal)) doneText = doneText[..doneText.LastIndexOf(' ')];
            _sizes.Text = doneText + (_fa ? " از " : " / ") + totalText;
        }
        else _sizes.Text = doneText;
        // After a successful Finish, the status, statistics and buttons set by Finish are left
        // alone; only the ring and size line above are refreshed.
        if (_finished) return;
        var paused = _src.ProgressPaused;
        _status.Text = paused ? _l("متوقف شد", "Paused") : (_move ? _l("در حال انتقال فایل…", "Moving files…") : _l("در حال کپی فایل…", "Copying files…"));
        _dots.Visibility = paused ? Visibility.Hidden : Visibility.Visible;     // a static bar while stopped
        // Speed is only read while a copy is running; a zero speed hides both the rate and the
        // time left, leaving just the elapsed time.
        var mib = hasFigures ? MiB(_src.ProgressSpeed) : 0.0;
        const string dash = "—";
        // The source's ETA must parse as an invariant TimeSpan and be above zero, otherwise the
        // dash is shown, so an unparseable or zero estimate never reads as 00:00:00.
        var remaining = TimeSpan.TryParse(_src.ProgressEta, CultureInfo.InvariantCulture, out var left) && left > TimeSpan.Zero
            ? Digits(left.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture))
            : dash;
        _stats.Text = Took() + (mib > 0 ? "   ·   " + Rate(mib) + "   ·   " + _l("زمان باقی\u200cمانده ", "Time left ") + remaining : "");
        _pauseText.Text = _l("توقف", "Stop");
        _pause.IsEnabled = _src.ProgressCanCancel;
        // Cancel is disabled until the source reports a running copy, so it cannot be pressed
        // before there is anything to cancel.
        _cancel.IsEnabled = hasFigures;
        TaskbarItemInfo.ProgressState = paused ? System.Windows.Shell.TaskbarItemProgressState.Paused
            : System.Windows.Shell.TaskbarItemProgressState.Normal;
    }

    private string Took() => Digits(_owner.FormatDuration((DateTime.UtcNow - _start).TotalSeconds));
    /// <summary>
    /// Switches to GB/s at 1024 MiB/s, so 1536 shows 1.5 GB/s; values of 100 or more drop decimals
    /// (150 MB/s) and smaller ones keep at most one (12.34 shows 12.3).
    /// </summary>
    private string Rate(double mib) { var gib = mib >= 1024; var amount = gib ? mib / 1024 : mib; var value = Digits(amount.ToString(amount >= 100 ? "0" : "0.#", CultureInfo.InvariantCulture)); return _fa ? value + (gib ? " گیگابایت بر ثانیه" : " مگابایت بر ثانیه") : value + (gib ? " GB/s" : " MB/s"); }

    /// <summary>A byte count with a sensible unit.</summary>
    private string Size(long bytes)
    {
        double value; string unit, faUnit;
        // Units step in powers of 1024; 5,767,168 bytes is 5.5 MB, and values of 100 or more print
        // without decimals, while smaller ones always show at least one (5 MB prints as 5.0).
        if (bytes >= 1 << 30) { value = bytes / (double)(1 << 30); unit = "GB"; faUnit = "گیگابایت"; }
        else if (bytes >= 1 << 20) { value = bytes / (double)(1 << 20); unit = "MB"; faUnit = "مگابایت"; }
        else if (bytes >= 1 << 10) { value = bytes / (double)(1 << 10); unit = "KB"; faUnit = "کیلوبایت"; }
        else { value = bytes; unit = "B"; faUnit = "بایت"; }
        return Digits(value.ToString(value >= 100 ? "0" : "0.0#", CultureInfo.InvariantCulture)) + " " + (_fa ? faUnit : unit);
    }

    /// <summary>"1.5 GB" → 1610612736. Best effort: an unparseable figure reads as 0, and the caller just
    /// shows 0% instead of a crash.</summary>
    private static long Bytes(string text)
    {
        // The number and the unit are read independently: the first run of digits and dots is the
        // amount, and the unit is found anywhere in the upper-cased text.
        var number = LeadingNumber(text);
        var unit = text.ToUpperInvariant();
        // Larger units are tested first; with no recognised unit the figure counts as plain bytes,
        // so "512 KB" becomes 524,288 and "700" stays 700.
        var scale = unit.Contains("TIB") || unit.Contains("TB") ? 1024.0 * 1024 * 1024 * 1024
            : unit.Contains("GIB") || unit.Contains("GB") ? 1024.0 * 1024 * 1024
            : unit.Contains("MIB") || unit.Contains("MB") ? 1024.0 * 1024
            : unit.Contains("KIB") || unit.Contains("KB") ? 1024.0 : 1;
        return (long)(number * scale);
    }

    /// <summary>The engine's speed, normalised to MiB/s for the one Rate() call site.</summary>
    private static double MiB(string text)
    {
        var number = LeadingNumber(text);
        var unit = text.ToUpperInvariant();
        // Only GB and KB are rescaled (2.5 GB/s becomes 2560, 512 KB/s becomes 0.5); anything
        // else, MB/s included, passes through as already in MiB.
        if (unit.Contains("GIB") || unit.Contains("GB")) return number * 1024;
        if (unit.Contains("KIB") || unit.Contains("KB")) return number / 1024;
        return number;
    }

    private static double LeadingNumber(string text)
    {
        var start = 0;
        while (start < text.Length && !char.IsDigit(text[start])) start++;
        var end = start;
        while (end < text.Length && (char.IsDigit(text[end]) || text[end] == '.')) end++;
        return end > start && double.TryParse(text[start..end], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 0;
    }

    private string Digits(string text) => text;

    /// <summary>
    /// In a right-to-left window the value is wrapped in a left-to-right embedding, so file names
    /// and paths keep their own order inside the surrounding text.
    /// </summary>
    private string Ltr(string value) => FlowDirection == System.Windows.FlowDirection.RightToLeft ? "\u202A" + value + "\u202C" : value;

    public override void Finish(bool failed)
    {
        // The pulsing dots are hidden for both outcomes, so the window no longer looks busy.
        _dots.Visibility = Visibility.Hidden;
        if (failed)
        {
            // Setting _failed and stopping the timer together ensure no later Mirror replaces the
            // error text with figures from the stopped copy.
            _failed = true;
            _timer.Stop();               // a dead copy has no motion to mirror - the figures must stop
            var red = Solid(_dark ? "#FF99A4" : "#C42B1C");
            TaskbarItemInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.Error;    // the same red on the taskbar button
            // The cells keep their current visibility, so the red part of the ring shows how far
            // the copy got before it failed.
            foreach (var seg in _fillSegs) seg.Stroke = red;
            ((System.Windows.Media.Effects.DropShadowEffect)_fill.Effect).Color = System.Windows.Media.Color.FromRgb(196, 43, 28);
            _ringIcon.Text = "\uE783";
            _ringIcon.Foreground = red;
            _percent.Text = _l("خطا", "Error");
            _percent.Foreground = red;
            // The source's own message is shown when it has one; wrapping and a width cap keep a
            // long message from widening the window.
            _status.Text = _src.ProgressMessage ?? _l("انتقال کامل نشد.", "The transfer did not finish.");
            _status.TextWrapping = TextWrapping.Wrap;
            _status.MaxWidth = RingSize + 150;
            _stats.Text = "";
            _pause.Visibility = Visibility.Hidden;
            // Re-applies the full-width cancel layout so the single button, now labelled Close,
            // spans the footer.
            Grid.SetColumn(_cancel, 0);
            Grid.SetColumnSpan(_cancel, 3);
            _cancelText.Text = _l("بستن", "Close");
            _cancel.IsEnabled = true;
            return;
        }
        // _finished must be set before Mirror so it pins the ring at 100% and shows the summed
        // total as done.
        _finished = true;
        Mirror();                                  // the fill, meter and size line go to their final state
        TaskbarItemInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.None;
        _ringIcon.Text = "\uE73E";
        _status.Text = _move ? _l("انتقال تمام شد", "Move finished")
            : _l("کپی تمام شد", "Copy finished");
        _stats.Text = string.Format(_l("تمام شد در {0}", "Done in {0}"), Took());
        _pause.IsEnabled = false;
        _cancelText.Text = _l("پایان", "Done");
        _cancelGlyph.Text = "\uE73E";
        _cancel.IsEnabled = true;
        // A one-shot timer closes the window after two seconds; it stops itself on its first tick
        // so Close runs only once.
        var close = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
        close.Tick += (_, _) => { close.Stop(); Close(); };
        close.Start();
    }

    /// <summary>
    /// The alpha is the only input, so Tint(89) is the accent at 89/255 opacity, used for the card
    /// border and, at other alphas, the ring track.
    /// </summary>
    private Brush Tint(int alpha) => Frozen(new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)alpha, _accent.R, _accent.G, _accent.B)));
    private static Brush Solid(string hex) => Frozen(new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(hex)));
    private static Brush Frozen(SolidColorBrush brush) { brush.Freeze(); return brush; }
    /// <summary>
    /// Dark mode means the theme value AppsUseLightTheme is the integer 0; a missing key, another
    /// value or any registry error falls back to light.
    /// </summary>
    private static bool WindowsUsesDarkMode() { try { using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize"); return key?.GetValue("AppsUseLightTheme") is int v && v == 0; } catch (Exception) { return false; } }
    private static System.Windows.Media.Color WindowsAccent(bool dark)
    {
        try
        {
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\DWM");
            if (key?.GetValue("AccentColor") is int value)
            {
                // The registry value holds red in its lowest byte, then green, then blue, so the
                // channels are unpacked from the bottom up.
                var color = System.Windows.Media.Color.FromRgb((byte)(value & 0xFF), (byte)((value >> 8) & 0xFF), (byte)((value >> 16) & 0xFF));
                // In dark mode each channel moves a quarter of the way to white, so a channel of 0
                // becomes 63 and one of 200 becomes 213.
                return dark ? System.Windows.Media.Color.FromRgb((byte)(color.R + (255 - color.R) * 0.25), (byte)(color.G + (255 - color.G) * 0.25), (byte)(color.B + (255 - color.B) * 0.25)) : color;
            }
        }
        catch (Exception) { }
        // Used when the accent value is missing or unreadable, with one fixed colour for each
        // theme.
        return dark ? System.Windows.Media.Color.FromRgb(0x4C, 0xC2, 0xFF) : System.Windows.Media.Color.FromRgb(0x00, 0x5F, 0xB8);
    }
}
