using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shell;
using System.Windows.Threading;

namespace LorraTix.Launcher;

/// <summary>The "windows" copy window, laid out like the system's own copy dialog: what is copied from
/// where to where, the percent complete and a bar, with more or fewer details (speed, name, time and
/// items remaining). It mirrors the copy it is given (the main window by default).</summary>
internal sealed class ClassicProgressWindow : CopyProgressWindow
{
    private readonly MainWindow _owner;
    private readonly ICopyProgress _src;
    private readonly Func<string, string, string> _l;
    private readonly CopyFormat _f;
    private readonly DispatcherTimer _timer;
    private readonly TextBlock _header = new() { TextWrapping = TextWrapping.Wrap }, _heading = new(), _speed = new(),
        _name = new(), _remaining = new(), _items = new(), _toggleText = new(), _toggleGlyph = new();
    private readonly ProgressBar _bar = new() { Height = 16, Maximum = 100, Margin = new Thickness(0, 10, 0, 0) };
    private readonly StackPanel _details = new() { Visibility = Visibility.Collapsed, Margin = new Thickness(0, 12, 0, 0) };
    private readonly Button _cancel = new(), _show = new(), _toggle = new();
    private readonly DateTime _start = DateTime.UtcNow;
    private List<string> _sources = [];
    private bool _started, _finished, _failed;
    private long _total;

    // The system dialog's own colours: green bar, amber while paused, red on an error.
    private static readonly Brush Green = Frozen("#06B025"), Amber = Frozen("#DAA520"), Red = Frozen("#C42B1C");

    public ClassicProgressWindow(MainWindow owner, Func<string, string, string> l, ICopyProgress? src = null)
    {
        _owner = owner;
        // Without an explicit source, the main window's own copy is mirrored.
        _src = src ?? owner;
        _l = l;
        _f = new CopyFormat(l);
        Icon = owner.Icon;
        ResizeMode = ResizeMode.CanMinimize;
        ShowActivated = false;
        Topmost = true;
        Width = 460;
        SizeToContent = SizeToContent.Height;
        Background = SystemColors.WindowBrush;
        FlowDirection = owner.IsRtlUi ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        FontFamily = owner.IsRtlUi ? owner.FontFamily : new FontFamily("Segoe UI");
        FontSize = 12.5;
        TaskbarItemInfo = new TaskbarItemInfo { ProgressState = TaskbarItemProgressState.Indeterminate };

        var body = new StackPanel { Margin = new Thickness(18, 14, 18, 14) };
        _header.Text = _l("کپی فایل", "Copying files");
        body.Children.Add(_header);
        _heading.FontSize = 18;
        _heading.Margin = new Thickness(0, 6, 0, 0);
        _heading.Foreground = SystemColors.HotTrackBrush;
        body.Children.Add(_heading);
        _bar.Foreground = Green;
        body.Children.Add(_bar);
        _details.Children.Add(_speed);
        var grid = new Grid { Margin = new Thickness(0, 8, 0, 0) };
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        grid.ColumnDefinitions.Add(new ColumnDefinition());
        Row(grid, 0, _l("نام:", "Name:"), _name);
        Row(grid, 1, _l("زمان باقی‌مانده:", "Time remaining:"), _remaining);
        Row(grid, 2, _l("موارد باقی‌مانده:", "Items remaining:"), _items);
        _details.Children.Add(grid);
        body.Children.Add(_details);
        body.Children.Add(Footer());
        Content = body;

        _timer = Mirroring(Mirror);
    }

    private static void Row(Grid grid, int row, string label, TextBlock value)
    {
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        var caption = new TextBlock { Text = label, Foreground = SystemColors.GrayTextBrush, Margin = new Thickness(0, 2, 12, 2) };
        value.Margin = new Thickness(0, 2, 0, 2);
        value.TextTrimming = TextTrimming.CharacterEllipsis;
        Grid.SetRow(caption, row);
        Grid.SetRow(value, row);
        Grid.SetColumn(value, 1);
        grid.Children.Add(caption);
        grid.Children.Add(value);
    }

    private UIElement Footer()
    {
        var row = new DockPanel { Margin = new Thickness(0, 14, 0, 0) };
        _toggleGlyph.FontFamily = new FontFamily("Segoe Fluent Icons, Segoe MDL2 Assets");
        _toggleGlyph.FontSize = 10;
        _toggleGlyph.VerticalAlignment = VerticalAlignment.Center;
        _toggleGlyph.Margin = new Thickness(0, 0, 6, 0);
        _toggle.Content = new StackPanel { Orientation = Orientation.Horizontal, Children = { _toggleGlyph, _toggleText } };
        _toggle.Background = Brushes.Transparent;
        _toggle.BorderThickness = new Thickness(0);
        _toggle.Click += (_, _) => ShowDetails(_details.Visibility != Visibility.Visible);
        ShowDetails(false);
        _cancel.Content = _l("لغو", "Cancel");
        // After a finish or a failure this button only closes the window; before that it cancels
        // the copy through the source.
        _cancel.Click += (_, _) => { if (_finished || _failed) Close(); else _src.CancelProgress(); };
        _show.Content = _l("نمایش LorraTix", "Show LorraTix");
        _show.Click += (_, _) => _owner.ShowFromMini();
        foreach (var b in new[] { _cancel, _show })
        {
            b.MinWidth = 84;
            b.Padding = new Thickness(10, 3, 10, 3);
            b.Margin = new Thickness(8, 0, 0, 0);
            DockPanel.SetDock(b, Dock.Right);
            row.Children.Add(b);
        }
        _toggle.HorizontalAlignment = HorizontalAlignment.Left;
        row.Children.Add(_toggle);
        return row;
    }

    private void ShowDetails(bool show)
    {
        _details.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        _toggleText.Text = show ? _l("جزئیات کمتر", "Fewer details") : _l("جزئیات بیشتر", "More details");
        _toggleGlyph.Text = show ? "\uE70E" : "\uE70D";
    }

    /// <summary>Writes "Copying N item(s) from X to Y" and counts the sources' total size on a worker;
    /// the sizes and items remaining use it once known.</summary>
    public override void Describe(bool move, IReadOnlyList<string> sources, string destination)
    {
        _sources = sources.ToList();
        // "From" names the folder the first item sits in, as the system dialog does.
        var first = _sources.FirstOrDefault() ?? "";
        var parent = Path.GetDirectoryName(first.TrimEnd('\\'));
        var count = _f.Digits(_sources.Count.ToString(CultureInfo.InvariantCulture));
        _header.Inlines.Clear();
        _header.Inlines.Add((move ? _l("انتقال {0} مورد از ", "Moving {0} item(s) from ") : _l("کپی {0} مورد از ", "Copying {0} item(s) from ")).Replace("{0}", count));
        _header.Inlines.Add(Place(parent is null ? first : Leaf(parent)));
        _header.Inlines.Add(_l(" به ", " to "));
        _header.Inlines.Add(Place(Leaf(destination)));
        _header.ToolTip = destination;
        CountBytesAsync(sources).ContinueWith(t => Dispatcher.BeginInvoke(() => { _total = t.Result; Mirror(); }), TaskScheduler.Default);
        Mirror();
    }

    // The embedding marks keep a Latin path left to right inside a right-to-left line.
    private static Run Place(string name) => new("\u202A" + name + "\u202C") { Foreground = SystemColors.HotTrackBrush };

    /// <summary>"D:\Backup\" gives "Backup"; a bare root keeps the whole path.</summary>
    private static string Leaf(string path) => Path.GetFileName(path.TrimEnd('\\')) is { Length: > 0 } n ? n : path;

    private void Mirror()
    {
        // _started latches once the copy is seen running; before that the window shows 0%.
        var running = _src.ProgressCanCancel;
        if (running) _started = true;
        var pct = _finished ? 100 : !_started || _src.ProgressIndeterminate ? 0 : Math.Clamp(_src.ProgressPercent, 0, 100);
        _bar.IsIndeterminate = running && _src.ProgressIndeterminate && !_finished;
        _bar.Value = pct;
        Title = _f.Percent(pct) + " " + _l("انجام شده", "complete");
        TaskbarItemInfo.ProgressValue = pct / 100;
        // After a failure the text lines stay as Finish(true) left them.
        if (_failed) return;
        _heading.Text = string.Format(_l("{0} انجام شد", "{0} complete"), _f.Percent(pct));
        var done = _finished && _total > 0 ? _total : CopyFormat.Bytes(_src.ProgressBytes);
        var file = _src.ProgressFile;
        _name.Text = "\u202A" + Leaf(file) + "\u202C";
        _name.ToolTip = file;
        // Items from the one now copying onward are still to do; a source not in the list counts all.
        var index = _sources.FindIndex(s => string.Equals(s.TrimEnd('\\'), file.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase));
        var items = _finished ? 0 : index >= 0 ? _sources.Count - index : _sources.Count;
        _items.Text = _f.Digits(items.ToString(CultureInfo.InvariantCulture)) + (_total > 0 ? " (" + _f.Size(Math.Max(0, _total - done)) + ")" : "");
        var copied = _l("کپی‌شده ", "copied ") + _f.Sizes(done, _total).Progress;
        if (_finished)
        {
            _speed.Text = string.Format(_l("تمام شد در {0}", "Done in {0}"), Took()) + "  ·  " + copied;
            _remaining.Text = "—";
            return;
        }
        _speed.Text = _l("سرعت: ", "Speed: ") + (running ? _f.Rate(CopyFormat.MiB(_src.ProgressSpeed)) : "—") + "  ·  " + copied;
        _remaining.Text = About(TimeSpan.TryParse(_src.ProgressEta, CultureInfo.InvariantCulture, out var left) ? left : null);
        _cancel.IsEnabled = running;
        var paused = _src.ProgressPaused;
        _bar.Foreground = paused ? Amber : Green;
        TaskbarItemInfo.ProgressState = paused ? TaskbarItemProgressState.Paused : TaskbarItemProgressState.Normal;
    }

    /// <summary>Time left in the system dialog's rounded wording: seconds, minutes, then hours and minutes.</summary>
    private string About(TimeSpan? t)
    {
        if (t is not { } left || left <= TimeSpan.Zero) return _l("در حال محاسبه…", "Calculating…");
        string N(double value) => _f.Digits(((int)value).ToString(CultureInfo.InvariantCulture));
        return left.TotalSeconds < 60 ? string.Format(_l("حدود {0} ثانیه", "About {0} seconds"), N(Math.Ceiling(left.TotalSeconds)))
            : left.TotalHours < 1 ? string.Format(_l("حدود {0} دقیقه", "About {0} minutes"), N(Math.Ceiling(left.TotalMinutes)))
            : string.Format(_l("حدود {0} ساعت و {1} دقیقه", "About {0} hours {1} minutes"), N(left.TotalHours), N(left.Minutes));
    }

    private string Took() => _f.Digits(_owner.FormatDuration((DateTime.UtcNow - _start).TotalSeconds));

    public override void Finish(bool failed)
    {
        _timer.Stop();
        if (failed)
        {
            _failed = true;
            Mirror();
            TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Error;
            _bar.Foreground = Red;
            // The message takes the percent line's place and wraps; the window stays open to show it.
            _heading.Text = _src.ProgressMessage ?? _l("انتقال کامل نشد.", "The transfer did not finish.");
            _heading.Foreground = Red;
            _heading.FontSize = 14;
            _heading.TextWrapping = TextWrapping.Wrap;
            _cancel.Content = _l("بستن", "Close");
            _cancel.IsEnabled = true;
            return;
        }
        _finished = true;
        Mirror();
        TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;
        _cancel.Content = _l("بستن", "Close");
        _cancel.IsEnabled = true;
        // Only a successful run closes itself, 2 s later.
        var close = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
        close.Tick += (_, _) => { close.Stop(); Close(); };
        close.Start();
    }

    private static Brush Frozen(string hex)
    {
        var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(hex));
        brush.Freeze();
        return brush;
    }
}
