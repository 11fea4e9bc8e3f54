using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shell;
using System.Windows.Threading;

namespace LorraTix.Launcher;

/// <summary>The compact copy window, the default style: a small strip above the taskbar with the
/// title, the current file, a bar and the figures of the copy it mirrors (the main window by default).</summary>
internal sealed class MiniProgressWindow : CopyProgressWindow
{
    private readonly MainWindow _owner;
    private readonly ICopyProgress _src;
    private readonly Func<string, string, string> _l;
    private readonly CopyFormat _f;
    private readonly DispatcherTimer _timer;
    private readonly TextBlock _title = new(), _file = new(), _percent = new(), _sizes = new(), _stats = new();
    private readonly ProgressBar _bar = new() { Height = 6, Maximum = 100, Margin = new Thickness(0, 8, 0, 6) };
    private readonly Button _cancel = new() { MinWidth = 84, Padding = new Thickness(12, 3, 12, 3) };
    private readonly DateTime _start = DateTime.UtcNow;
    private bool _move, _described, _started, _finished, _failed;
    private int _count;
    private string _destination = "";
    private long _total;

    public MiniProgressWindow(MainWindow owner, Func<string, string, string> l, ICopyProgress? src = null)
    {
        _owner = owner;
        // Without an explicit source, the main window's own copy is mirrored.
        _src = src ?? owner;
        _l = l;
        _f = new CopyFormat(l);
        Title = "LorraTix";
        Icon = owner.Icon;
        WindowStyle = WindowStyle.None;
        ResizeMode = ResizeMode.NoResize;
        // Shown without taking focus from whatever the user is working in.
        ShowActivated = false;
        ShowInTaskbar = true;
        Topmost = true;
        Width = 380;
        SizeToContent = SizeToContent.Height;
        FlowDirection = owner.IsRtlUi ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        FontFamily = owner.IsRtlUi ? owner.FontFamily : new FontFamily("Segoe UI Variable Text, Segoe UI");
        FontSize = 12.5;
        TaskbarItemInfo = new TaskbarItemInfo { ProgressState = TaskbarItemProgressState.Indeterminate };
        // The owner's resources hold the app theme's brushes, so the strip follows its colours and
        // light or night mode, as the gallery does.
        Resources.MergedDictionaries.Add(owner.Resources);
        SetResourceReference(BackgroundProperty, "PageSolid");
        SetResourceReference(BorderBrushProperty, "CardStroke");
        BorderThickness = new Thickness(1);

        var body = new StackPanel { Margin = new Thickness(14, 8, 14, 12) };
        body.Children.Add(TitleRow());
        Paint(_file, "DimInk");
        _file.TextTrimming = TextTrimming.CharacterEllipsis;
        _file.Margin = new Thickness(0, 2, 0, 0);
        body.Children.Add(_file);
        _bar.SetResourceReference(ForegroundProperty, "Accent");
        body.Children.Add(_bar);
        var figures = new DockPanel();
        Paint(_percent, "Ink");
        _percent.FontWeight = FontWeights.SemiBold;
        figures.Children.Add(_percent);
        Paint(_sizes, "DimInk");
        _sizes.HorizontalAlignment = HorizontalAlignment.Right;
        figures.Children.Add(_sizes);
        body.Children.Add(figures);
        var bottom = new DockPanel { Margin = new Thickness(0, 8, 0, 0) };
        _cancel.SetResourceReference(StyleProperty, "IosGrayButton");
        _cancel.Content = _l("لغو", "Cancel");
        // After a finish or a failure this button only closes the window; before that it cancels
        // the copy through the source.
        _cancel.Click += (_, _) => { if (_finished || _failed) Close(); else _src.CancelProgress(); };
        DockPanel.SetDock(_cancel, Dock.Right);
        bottom.Children.Add(_cancel);
        Paint(_stats, "DimInk");
        _stats.VerticalAlignment = VerticalAlignment.Center;
        _stats.TextTrimming = TextTrimming.CharacterEllipsis;
        bottom.Children.Add(_stats);
        body.Children.Add(bottom);
        // DragMove throws when the button is already up by the time it runs; that case is ignored.
        body.MouseLeftButtonDown += (_, e) => { if (e.ButtonState == MouseButtonState.Pressed) try { DragMove(); } catch (InvalidOperationException) { } };
        Content = body;

        _timer = Mirroring(Mirror);
    }

    private UIElement TitleRow()
    {
        var row = new DockPanel();
        var close = Chrome("\uE8BB", _l("بستن این پنجره (انتقال ادامه دارد)", "Close this window (the transfer continues)"));
        close.Click += (_, _) => Close();       // the copy itself keeps running
        var show = Chrome("\uE8A7", _l("نمایش LorraTix", "Show LorraTix"));
        show.Click += (_, _) => _owner.ShowFromMini();
        foreach (var b in new[] { close, show }) { DockPanel.SetDock(b, Dock.Right); row.Children.Add(b); }
        Paint(_title, "Ink");
        _title.FontWeight = FontWeights.Bold;
        _title.VerticalAlignment = VerticalAlignment.Center;
        _title.TextTrimming = TextTrimming.CharacterEllipsis;
        row.Children.Add(_title);
        return row;
    }

    private static Button Chrome(string glyph, string tip)
    {
        var text = new TextBlock { Text = glyph, FontFamily = new FontFamily("Segoe Fluent Icons, Segoe MDL2 Assets"), FontSize = 10 };
        text.SetResourceReference(TextBlock.ForegroundProperty, "DimInk");
        return new Button { Content = text, ToolTip = tip, Width = 28, Height = 24, Background = Brushes.Transparent, BorderThickness = new Thickness(0), Cursor = Cursors.Hand };
    }

    private static void Paint(TextBlock block, string brush) => block.SetResourceReference(TextBlock.ForegroundProperty, brush);

    /// <summary>Keeps the direction and the destination for the title, and counts the sources' total
    /// size on a worker; the sizes show it once known.</summary>
    public override void Describe(bool move, IReadOnlyList<string> sources, string destination)
    {
        _move = move;
        _described = true;
        _count = sources.Count;
        // "D:\Backup\" gives "Backup"; a bare root keeps the whole destination.
        var name = Path.GetFileName(destination.TrimEnd('\\'));
        _destination = string.IsNullOrEmpty(name) ? destination : name;
        ToolTip = _l("مقصد: ", "Destination: ") + destination;
        CountBytesAsync(sources).ContinueWith(t => Dispatcher.BeginInvoke(() => { _total = t.Result; Mirror(); }), TaskScheduler.Default);
        Mirror();
    }

    private void Mirror()
    {
        // _started latches once the copy is seen running; before that the strip shows 0%.
        var running = _src.ProgressCanCancel;
        if (running) _started = true;
        var pct = _finished ? 100 : !_started || _src.ProgressIndeterminate ? 0 : Math.Clamp(_src.ProgressPercent, 0, 100);
        _bar.IsIndeterminate = running && _src.ProgressIndeterminate && !_finished;
        _bar.Value = pct;
        _percent.Text = _f.Percent(pct);
        Title = _f.Percent(pct) + " · LorraTix";
        TaskbarItemInfo.ProgressValue = pct / 100;
        // After a failure the text lines stay as Finish(true) left them.
        if (_failed) return;
        // A finished copy shows the whole total even if the last reported figure fell short.
        var done = _finished && _total > 0 ? _total : CopyFormat.Bytes(_src.ProgressBytes);
        _sizes.Text = _f.Sizes(done, _total).Progress;
        var file = _src.ProgressFile;
        _file.Text = '\u202A' + (Path.GetFileName(file.TrimEnd('\\')) is { Length: > 0 } n ? n : file) + '\u202C';
        var paused = _src.ProgressPaused;
        _title.Text = _finished ? (_move ? _l("انتقال تمام شد", "Move finished") : _l("کپی تمام شد", "Copy finished"))
            : paused ? _l("متوقف شد", "Paused")
            : !_described ? (_move ? _l("انتقال فایل", "Moving files") : _l("کپی فایل", "Copying files"))
            : (_move ? _l("انتقال {0} مورد به ", "Moving {0} item(s) to ") : _l("کپی {0} مورد به ", "Copying {0} item(s) to "))
                .Replace("{0}", _f.Digits(_count.ToString(CultureInfo.InvariantCulture))) + "\u202A" + _destination + "\u202C";
        if (_finished)
        {
            _stats.Text = string.Format(_l("تمام شد در {0}", "Done in {0}"), Took());
            return;
        }
        // An estimate that does not parse becomes null, which reads "Calculating…".
        TimeSpan? eta = TimeSpan.TryParse(_src.ProgressEta, CultureInfo.InvariantCulture, out var left) ? left : null;
        _stats.Text = running ? _f.Rate(CopyFormat.MiB(_src.ProgressSpeed)) + "  ·  " + _f.Eta(eta) : Took();
        _cancel.IsEnabled = running;
        TaskbarItemInfo.ProgressState = paused ? TaskbarItemProgressState.Paused : TaskbarItemProgressState.Normal;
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
            _title.Text = _l("خطا در انتقال", "Transfer error");
            Paint(_title, "Danger");
            // The failure message replaces the file line and wraps instead of being cut off; the
            // window stays open to show it.
            _file.Text = _src.ProgressMessage ?? _l("انتقال کامل نشد.", "The transfer did not finish.");
            _file.TextTrimming = TextTrimming.None;
            _file.TextWrapping = TextWrapping.Wrap;
            _stats.Text = "";
            _cancel.Content = _l("بستن", "Close");
            _cancel.IsEnabled = true;
            return;
        }
        _finished = true;
        Mirror();
        TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;
        _cancel.Content = _l("پایان", "Done");
        _cancel.IsEnabled = true;
        // Only a successful run closes itself, 2 s later.
        var close = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
        close.Tick += (_, _) => { close.Stop(); Close(); };
        close.Start();
    }
}
