/*
 * Builds a themed WPF progress card whose look (outline shape, decorations, ring style, layout,
 * glow and colors) comes from a CopyTheme read once in the constructor. The constructor stacks
 * three layers: a background path, a decoration canvas and the content. TitleBar, Body, Ring and
 * Details build the content and keep each text block, the ring and the bar in fields. Callers push
 * progress through Update, which rewrites those texts, stores a clamped percent in _percentValue,
 * and calls DrawRing and UpdateBar, which both read it. Each size change redraws the background
 * and decorations from the actual size, and button clicks go out through the public Action fields.
 */
#nullable enable

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace LorraTix.Launcher;

/// <summary>
/// A copy card drawn in its theme's look. Its own close, minimize and open buttons sit on the
/// card in place of the window's built-in ones.
/// </summary>
internal sealed class ThemedCard : Grid
{
    /// <summary>
    /// Fixed card width; the height comes from the content, so DrawShape and DrawDeco work from
    /// ActualHeight.
    /// </summary>
    private const double CardWidth = 540;

    /// <summary>
    /// Kept for layout and style choices made after construction, including redraws in DrawShape,
    /// DrawDeco and DrawRing.
    /// </summary>
    private readonly CopyTheme _theme;
    private readonly CardLabels _labels;
    /// <summary>
    /// Parsed once from the theme's color strings and reused for strokes, gradients, glows and
    /// tinted fills.
    /// </summary>
    private readonly Color _primary, _secondary, _stop;
    private readonly Brush _ink;
    private readonly Brush _dim;

    /// <summary>
    /// Background outline whose Data is rebuilt by DrawShape on every size change.
    /// </summary>
    private readonly Path _bg = new();
    /// <summary>
    /// Not hit-testable, so decorations drawn over the background never take clicks meant for the
    /// buttons.
    /// </summary>
    private readonly Canvas _deco = new() { IsHitTestVisible = false };
    private readonly Grid _ring = new();
    private readonly Path _arc = new();
    private readonly Canvas _segments = new();
    private readonly TextBlock _title = new();
    private readonly TextBlock _file = new();
    private readonly TextBlock _percent = new();
    private readonly TextBlock _ringSub = new();
    private readonly TextBlock _sizes = new();
    private readonly TextBlock _speed = new();
    private readonly TextBlock _eta = new();
    private readonly TextBlock _ringIcon = new();
    private readonly TextBlock _bigPercent = new();
    private readonly Border _barFill = new();
    private readonly Grid _bar = new() { Height = 12 };
    private readonly Button _pause = new();
    private readonly Button _stopButton = new();
    private readonly TextBlock _pauseText = new();
    private readonly TextBlock _pauseGlyph = new();
    private readonly TextBlock _stopText = new();
    private readonly TextBlock _stopGlyph = new();
    /// <summary>
    /// Diameter of the ring, set in Body before Ring runs and read again by DrawRing.
    /// </summary>
    private double _ringSize;
    /// <summary>
    /// Progress in the range 0 to 100, written only by Update and shared by DrawRing and UpdateBar.
    /// </summary>
    private double _percentValue;

    /// <summary>
    /// Invoked with ?., so an unassigned handler makes the matching click do nothing.
    /// </summary>
    public Action? PauseClicked;
    public Action? StopClicked;
    public Action? CloseClicked;
    public Action? MinimizeClicked;
    public Action? OpenClicked;

    /// <summary>
    /// When chrome is false the title bar gets no close, minimize or open buttons.
    /// </summary>
    public ThemedCard(CopyTheme theme, CardLabels labels, bool chrome = true)
    {
        _theme = theme;
        _labels = labels;
        _primary = C(theme.Primary);
        _secondary = C(theme.Secondary);
        _stop = C(theme.Stop);
        // Text brushes switch on Dark: main text is white on dark themes and a dark grey on light
        // ones, dimmed text uses a lighter or mid grey.
        _ink = Frozen(theme.Dark ? Colors.White : C("#1F2937"));
        _dim = Frozen(theme.Dark ? C("#CBD5E1") : C("#4B5563"));

        Width = CardWidth;
        Margin = new Thickness(22);

        _bg.Fill = new LinearGradientBrush(C(theme.Bg1), C(theme.Bg2), 45);
        // The outline takes the primary color with alpha 230 on glowing themes and 102 otherwise,
        // and a thicker stroke when glowing.
        _bg.Stroke = Frozen(Color.FromArgb((byte)(theme.Glow ? 230 : 102), _primary.R, _primary.G, _primary.B));
        _bg.StrokeThickness = theme.Glow ? 2 : 1.2;
        // Glowing themes get an undirected colored halo (depth 0); the others get a black drop
        // shadow below the card, stronger on dark themes (0.5) than light ones (0.18).
        _bg.Effect = new DropShadowEffect
        {
            Color = theme.Glow ? _primary : Colors.Black,
            BlurRadius = theme.Glow ? 26 : 22,
            ShadowDepth = theme.Glow ? 0 : 3,
            Direction = 270,
            Opacity = theme.Glow ? 0.75 : theme.Dark ? 0.5 : 0.18,
        };
        // The path sits inside a Canvas, which asks for no layout size, so the background never
        // drives the card's size; the content decides it and the path is fitted afterwards.
        Children.Add(new Canvas { Children = { _bg } });
        // Added after the background and before the content, so decorations draw above the card
        // fill but below text and buttons.
        Children.Add(_deco);
        // _bg must fit the card exactly, so it is redrawn whenever the size settles.
        SizeChanged += (_, _) => { DrawShape(); DrawDeco(); };

        // The content is added last, so it is on top in the Grid's z-order.
        var content = new StackPanel { Margin = new Thickness(24, 14, 22, 20) };
        content.Children.Add(TitleBar(chrome));
        content.Children.Add(Body());
        Children.Add(content);
    }

    private UIElement TitleBar(bool chrome)
    {
        // LastChildFill lets the title, or the centered stack in TitleTop, fill whatever the
        // buttons leave.
        var dock = new DockPanel { LastChildFill = true, Margin = new Thickness(0, 0, 0, 8) };
        // Each chrome button is docked right in the order close, minimize, open; in a DockPanel
        // the first right-docked child sits outermost, so close ends at the far right.
        if (chrome)
        {
            var close = Chrome("\uE8BB", _labels.CloseTip, () => CloseClicked?.Invoke());
            var minimize = Chrome("\uE921", _labels.MinimizeTip, () => MinimizeClicked?.Invoke());
            var open = Chrome("\uE8A7", _labels.OpenTip, () => OpenClicked?.Invoke());
            // Each button is added before the icon and title so they take their space first and
            // the title fills the remainder.
            foreach (var b in new[] { close, minimize, open })
            {
                DockPanel.SetDock(b, Dock.Right);
                dock.Children.Add(b);
            }
        }

        var icon = Glyph("\uE896", 17, Frozen(_primary));
        _title.FontSize = 16;
        _title.FontWeight = FontWeights.Bold;
        _title.Foreground = _ink;
        _title.Margin = new Thickness(8, 0, 0, 0);
        _title.VerticalAlignment = VerticalAlignment.Center;
        // TitleTop stacks a larger icon above a centered title; every other layout puts the small
        // icon left of the title. In TitleTop the 17-point icon built above is not added.
        if (_theme.Layout == CardLayout.TitleTop)
        {
            var stack = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center };
            var topIcon = Glyph("\uE896", 26, Frozen(_primary));
            stack.Children.Add(topIcon);
            _title.Margin = new Thickness(0, 2, 0, 0);
            _title.HorizontalAlignment = HorizontalAlignment.Center;
            stack.Children.Add(_title);
            dock.Children.Add(stack);
        }
        else
        {
            DockPanel.SetDock(icon, Dock.Left);
            dock.Children.Add(icon);
            dock.Children.Add(_title);
        }

        return dock;
    }

    /// <summary>
    /// Places the ring in an auto-width column and the details in a star column, so the details
    /// take all width the ring leaves.
    /// </summary>
    private UIElement Body()
    {
        // _ringSize must be set before Ring is called, since Ring sizes everything from it.
        var row = new Grid();
        row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

        // The ring is a little smaller in TitleTop.
        _ringSize = _theme.Layout == CardLayout.TitleTop ? 104 : 150;
        row.Children.Add(Ring());
        var details = Details();
        Grid.SetColumn(details, 1);
        row.Children.Add(details);
        return row;
    }

    /// <summary>
    /// Builds either a continuous arc over a track circle or a ring of separate segments, then the
    /// inner disc and the center text.
    /// </summary>
    private UIElement Ring()
    {
        var size = _ringSize;
        // In TitleTop the stroke is 10 on a 104 ring; otherwise 13 on a 150 ring.
        double stroke = _theme.Layout == CardLayout.TitleTop ? 10 : 13;
        _ring.Width = _ring.Height = size;
        _ring.Margin = new Thickness(0, 0, 20, 0);
        _ring.VerticalAlignment = VerticalAlignment.Center;

        // The track uses the primary color at alpha 51 on dark themes and 38 on light ones;
        // DrawRing uses the same value for segments not yet reached.
        var track = Frozen(Color.FromArgb((byte)(_theme.Dark ? 51 : 38), _primary.R, _primary.G, _primary.B));
        var gradient = new LinearGradientBrush(_primary, _secondary, 45);
        if (_theme.Ring == RingKind.Arc)
        {
            // The margin of half a stroke makes the track's stroke centerline a circle of radius
            // (size - stroke) / 2, the same radius DrawRing gives the arc; for 150 and 13 that is
            // 68.5.
            _ring.Children.Add(new Ellipse
            {
                Stroke = track,
                StrokeThickness = stroke,
                Margin = new Thickness(stroke / 2),
            });
            _arc.Stroke = gradient;
            _arc.StrokeThickness = stroke;
            _arc.StrokeStartLineCap = _arc.StrokeEndLineCap = PenLineCap.Round;
            if (_theme.Glow)
                _arc.Effect = new DropShadowEffect { Color = _primary, BlurRadius = 14, ShadowDepth = 0, Opacity = 0.9 };
            _ring.Children.Add(_arc);
        }
        else
        {
            _segments.Width = _segments.Height = size;
            // Ticks give 40 pieces and other non-arc kinds 18. DrawRing later lights pieces by
            // counting these children, so nothing else may be added to _segments.
            var count = _theme.Ring == RingKind.Ticks ? 40 : 18;
            // The radius keeps the whole stroke inside the ring's box: 150 and 13 give 68.5, and
            // 68.5 plus half the stroke reaches 75, the edge.
            var radius = (size - stroke) / 2;
            var center = size / 2;
            for (var i = 0; i < count; i++)
            {
                var sweep = _theme.Ring == RingKind.Ticks ? 4.5 : 8.0;
                var step = 360.0 / count;
                // Angles run clockwise from 12 o'clock (x uses sin, y uses minus cos). Each piece
                // spans step minus sweep degrees, with a gap of sweep between pieces: ticks span 9
                // - 4.5 = 4.5 degrees, segments 20 - 8 = 12 degrees.
                var a = (i * step + sweep / 2) * Math.PI / 180;
                var b = ((i + 1) * step - sweep / 2) * Math.PI / 180;
                var figure = new PathFigure
                {
                    StartPoint = new Point(center + radius * Math.Sin(a), center - radius * Math.Cos(a)),
                };
                // The large-arc flag is false, which holds because a single piece spans well under
                // 180 degrees.
                figure.Segments.Add(new ArcSegment(
                    new Point(center + radius * Math.Sin(b), center - radius * Math.Cos(b)),
                    new Size(radius, radius), 0, false, SweepDirection.Clockwise, true));
                _segments.Children.Add(new Path
                {
                    Data = new PathGeometry([figure]),
                    Stroke = track,
                    StrokeThickness = stroke,
                    // Ticks have flat ends, segments round ones.
                    StrokeStartLineCap = _theme.Ring == RingKind.Ticks ? PenLineCap.Flat : PenLineCap.Round,
                    StrokeEndLineCap = _theme.Ring == RingKind.Ticks ? PenLineCap.Flat : PenLineCap.Round,
                });
            }
            if (_theme.Glow)
                _segments.Effect = new DropShadowEffect { Color = _primary, BlurRadius = 12, ShadowDepth = 0, Opacity = 0.85 };
            _ring.Children.Add(_segments);
        }

        // The inner disc sits inside the stroke with 7 px to spare on each side: 150 - 26 - 14 =
        // 110 wide, or 104 - 20 - 14 = 70 in TitleTop.
        var inner = size - stroke * 2 - 14;
        // The inside of the ring: slightly darkened on dark themes, half-transparent white on
        // light ones.
        _ring.Children.Add(new Ellipse
        {
            Width = inner,
            Height = inner,
            Fill = Frozen(_theme.Dark ? Color.FromArgb(0x26, 0, 0, 0) : Color.FromArgb(0xB3, 0xFF, 0xFF, 0xFF)),
        });

        var text = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center,
        };
        // A size of 0 leaves the font size as it is; TitleTop never adds the icon, and
        // PercentRight overrides it to 30 below.
        StyleGlyph(_ringIcon, _theme.Layout == CardLayout.TitleTop ? 0 : 20, Frozen(_primary));
        _ringIcon.Text = "\uE896";
        _percent.FontWeight = FontWeights.Bold;
        _percent.Foreground = _ink;
        _percent.HorizontalAlignment = HorizontalAlignment.Center;
        _ringSub.Foreground = _dim;
        _ringSub.FontSize = 11;
        _ringSub.HorizontalAlignment = HorizontalAlignment.Center;
        _ringSub.TextAlignment = TextAlignment.Center;
        _ringSub.TextWrapping = TextWrapping.Wrap;
        // Keeps the wrapped sizes text within two thirds of the ring so it stays inside the inner
        // disc.
        _ringSub.MaxWidth = size * 0.66;

        // Each layout shows only some of the icon, percent and sizes lines in the ring; the rest
        // still get text in Update but are never added to the tree.
        switch (_theme.Layout)
        {
            case CardLayout.PercentRight:
                _ringIcon.FontSize = 30;
                text.Children.Add(_ringIcon);
                _ringSub.FontSize = 14;
                _ringSub.FontWeight = FontWeights.SemiBold;
                _ringSub.Foreground = _ink;
                _ringSub.Margin = new Thickness(0, 6, 0, 0);
                text.Children.Add(_ringSub);
                break;
            case CardLayout.NoFile:
                _percent.FontSize = 32;
                text.Children.Add(_percent);
                break;
            case CardLayout.TitleTop:
                _percent.FontSize = 24;
                text.Children.Add(_percent);
                break;
            default:
                text.Children.Add(_ringIcon);
                _percent.FontSize = 30;
                text.Children.Add(_percent);
                text.Children.Add(_ringSub);
                break;
        }
        _ring.Children.Add(text);
        return _ring;
    }

    /// <summary>
    /// Builds the right column: optional file line, a big percent or the sizes line, the progress
    /// bar, speed and ETA, and the buttons.
    /// </summary>
    private UIElement Details()
    {
        var stack = new StackPanel { VerticalAlignment = VerticalAlignment.Center };

        // NoFile skips the file line, and _file is then never shown.
        if (_theme.Layout != CardLayout.NoFile)
        {
            var fileRow = new DockPanel();
            var fileIcon = Glyph("\uE8A5", 16, Frozen(_primary));
            fileIcon.Margin = new Thickness(0, 0, 8, 0);
            DockPanel.SetDock(fileIcon, Dock.Left);
            fileRow.Children.Add(fileIcon);
            _file.FontSize = 15;
            _file.FontWeight = FontWeights.SemiBold;
            _file.Foreground = _ink;
            _file.TextTrimming = TextTrimming.CharacterEllipsis;
            _file.VerticalAlignment = VerticalAlignment.Center;
            fileRow.Children.Add(_file);
            stack.Children.Add(fileRow);
        }

        if (_theme.Layout == CardLayout.PercentRight)
        {
            _bigPercent.FontSize = 30;
            _bigPercent.FontWeight = FontWeights.Bold;
            _bigPercent.Foreground = new LinearGradientBrush(_primary, _secondary, 0);
            _bigPercent.HorizontalAlignment = HorizontalAlignment.Right;
            _bigPercent.Margin = new Thickness(0, 2, 0, 0);
            stack.Children.Add(_bigPercent);
        }
        else
        {
            // Lined up under the file name (icon 16 + gap 8); NoFile has no file line, so the
            // value starts at the left.
            _sizes.Foreground = _dim;
            _sizes.Margin = new Thickness(_theme.Layout == CardLayout.NoFile ? 0 : 24, 4, 0, 0);
            if (_theme.Layout == CardLayout.NoFile)
            {
                _sizes.FontSize = 15;
                _sizes.FontWeight = FontWeights.SemiBold;
                _sizes.Foreground = _ink;
            }
            stack.Children.Add(_sizes);
        }

        // The bar is a track Border under a left-aligned fill Border whose width UpdateBar sets.
        _bar.Margin = new Thickness(0, 10, 0, 10);
        _bar.Children.Add(new Border
        {
            CornerRadius = new CornerRadius(6),
            Background = Frozen(Color.FromArgb((byte)(_theme.Dark ? 51 : 38), _primary.R, _primary.G, _primary.B)),
        });
        // A corner radius of 6 on a 12 px bar makes both ends fully round.
        _barFill.CornerRadius = new CornerRadius(6);
        _barFill.HorizontalAlignment = HorizontalAlignment.Left;
        _barFill.Background = new LinearGradientBrush(_primary, _secondary, 0);
        if (_theme.Glow)
            _barFill.Effect = new DropShadowEffect { Color = _primary, BlurRadius = 10, ShadowDepth = 0, Opacity = 0.8 };
        _bar.Children.Add(_barFill);
        // ActualWidth is 0 until layout runs, so the fill is recomputed once the bar has a real
        // width.
        _bar.SizeChanged += (_, _) => UpdateBar();
        stack.Children.Add(_bar);

        // Speed fills the star column on the left and ETA takes an auto-width column on the right.
        var meta = new Grid { Margin = new Thickness(0, 0, 0, 12) };
        meta.ColumnDefinitions.Add(new ColumnDefinition());
        meta.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        meta.Children.Add(Stat("\uEC4A", _speed, 0));
        meta.Children.Add(Stat("\uE917", _eta, 1));
        stack.Children.Add(meta);

        var actions = new Grid();
        actions.ColumnDefinitions.Add(new ColumnDefinition());
        actions.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
        actions.ColumnDefinitions.Add(new ColumnDefinition());
        // An outlined pause button gets a translucent fill with a primary-tinted border; otherwise
        // it is a solid gradient from primary to a 20% darker shade.
        var pauseBackground = _theme.PauseOutlined
            ? Frozen(_theme.Dark ? Color.FromArgb(0x26, 0xFF, 0xFF, 0xFF) : Color.FromArgb(0xE6, 0xFF, 0xFF, 0xFF))
            : new LinearGradientBrush(_primary, Darker(_primary), 90);
        var pauseForeground = _theme.PauseOutlined ? _ink : Frozen(Colors.White);
        // The pause button's border brush is only set when it is outlined; stop never has one.
        Pill(_pause, _pauseText, _pauseGlyph, _labels.Pause, "\uE769",
            pauseBackground, pauseForeground,
            _theme.PauseOutlined ? Frozen(Color.FromArgb(0x80, _primary.R, _primary.G, _primary.B)) : null);
        _pause.Click += (_, _) => PauseClicked?.Invoke();
        Pill(_stopButton, _stopText, _stopGlyph, _labels.Stop, "\uE71A",
            new LinearGradientBrush(_stop, Darker(_stop), 90), Frozen(Colors.White), null);
        _stopButton.Click += (_, _) => StopClicked?.Invoke();
        // Pause starts collapsed, and stop spans all three columns so it fills the row on its own.
        _pause.Visibility = Visibility.Collapsed;
        actions.Children.Add(_pause);
        Grid.SetColumnSpan(_stopButton, 3);
        actions.Children.Add(_stopButton);
        stack.Children.Add(actions);

        return stack;
    }

    /// <summary>
    /// Builds an icon plus value pair and assigns it to the given column of the meta grid.
    /// </summary>
    private UIElement Stat(string glyph, TextBlock value, int column)
    {
        var stack = new StackPanel { Orientation = Orientation.Horizontal };
        var icon = Glyph(glyph, 15, _ink);
        icon.Margin = new Thickness(0, 0, 7, 0);
        stack.Children.Add(icon);
        value.FontSize = 13.5;
        value.FontWeight = FontWeights.SemiBold;
        value.Foreground = _ink;
        value.VerticalAlignment = VerticalAlignment.Center;
        stack.Children.Add(value);
        Grid.SetColumn(stack, column);
        return stack;
    }

    /// <summary>
    /// Styles an existing button and its two text blocks in place, keeping them as fields lets
    /// Update change the label and icon later.
    /// </summary>
    private void Pill(Button button, TextBlock text, TextBlock glyph, string label, string icon,
        Brush background, Brush foreground, Brush? border)
    {
        text.Text = label;
        text.FontSize = 14;
        text.FontWeight = FontWeights.SemiBold;
        text.Foreground = foreground;
        text.VerticalAlignment = VerticalAlignment.Center;
        StyleGlyph(glyph, 13, foreground);
        glyph.Text = icon;
        glyph.Margin = new Thickness(0, 0, 9, 0);

        button.Content = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Children = { glyph, text },
        };
        button.Height = 40;
        button.Background = background;
        // A null border becomes transparent, so the template's 1.2 px border still takes up space
        // but draws nothing.
        button.BorderBrush = border ?? Brushes.Transparent;
        button.Cursor = Cursors.Hand;
        button.Template = ButtonTemplate(20);
        // The shadow is skipped only when the theme uses an outlined pause and this call passed a
        // border, which is the outlined pause button itself.
        if (!_theme.PauseOutlined || border is null)
            button.Effect = new DropShadowEffect { Color = Colors.Black, BlurRadius = 8, ShadowDepth = 2, Direction = 270, Opacity = 0.25 };
    }

    /// <summary>
    /// Makes a small transparent title-bar button that runs the given action on click and shows its
    /// tooltip.
    /// </summary>
    private Button Chrome(string glyph, string tip, Action click)
    {
        var b = new Button
        {
            Content = Glyph(glyph, 11, _ink),
            Width = 30,
            Height = 28,
            Margin = new Thickness(2, 0, 0, 0),
            Background = Brushes.Transparent,
            BorderBrush = Brushes.Transparent,
            Cursor = Cursors.Hand,
            ToolTip = tip,
            Template = ButtonTemplate(6),
            VerticalAlignment = VerticalAlignment.Center,
        };
        b.Click += (_, _) => click();
        return b;
    }

    /// <summary>
    /// Shortcut that creates a new text block and styles it as an icon.
    /// </summary>
    private static TextBlock Glyph(string glyph, double size, Brush brush) =>
        StyleGlyph(new TextBlock { Text = glyph }, size, brush);

    /// <summary>
    /// Applies the icon font and centering to any text block, new or existing, and returns it for
    /// chaining.
    /// </summary>
    private static TextBlock StyleGlyph(TextBlock block, double size, Brush brush)
    {
        // A comma-separated FontFamily is a fallback list, so the second icon font is used when
        // the first is not installed.
        block.FontFamily = new FontFamily("Segoe Fluent Icons, Segoe MDL2 Assets");
        if (size > 0) block.FontSize = size;
        block.Foreground = brush;
        block.VerticalAlignment = VerticalAlignment.Center;
        block.HorizontalAlignment = HorizontalAlignment.Center;
        // Forced left to right so icons are not mirrored under a right-to-left flow direction.
        block.FlowDirection = FlowDirection.LeftToRight;
        return block;
    }

    /// <summary>
    /// Each call builds a fresh template with the given corner radius: 20 for pill buttons, 6 for
    /// chrome buttons.
    /// </summary>
    private ControlTemplate ButtonTemplate(double radius)
    {
        var template = new ControlTemplate(typeof(Button));
        var grid = new FrameworkElementFactory(typeof(Grid));
        var border = new FrameworkElementFactory(typeof(Border));
        border.SetValue(Border.CornerRadiusProperty, new CornerRadius(radius));
        // Background and border are template-bound, so each button's own Background and
        // BorderBrush show through.
        border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(Button.BackgroundProperty));
        border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(Button.BorderBrushProperty));
        border.SetValue(Border.BorderThicknessProperty, new Thickness(1.2));
        grid.AppendChild(border);
        // A transparent layer named "overlay" above the background; the triggers tint only this
        // layer, so the button's own background is left as it is.
        var overlay = new FrameworkElementFactory(typeof(Border), "overlay");
        overlay.SetValue(Border.CornerRadiusProperty, new CornerRadius(radius));
        overlay.SetValue(Border.BackgroundProperty, Brushes.Transparent);
        grid.AppendChild(overlay);
        var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
        presenter.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
        presenter.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
        grid.AppendChild(presenter);
        template.VisualTree = grid;

        // Hover lays a light white tint over the button.
        var hover = new Trigger { Property = IsMouseOverProperty, Value = true };
        hover.Setters.Add(new Setter(Border.BackgroundProperty, Frozen(Color.FromArgb(0x26, 0xFF, 0xFF, 0xFF)), "overlay"));
        template.Triggers.Add(hover);
        // Added after the hover trigger; with both active, the later trigger's setter wins, so a
        // press shows the dark tint.
        var press = new Trigger { Property = ButtonBase.IsPressedProperty, Value = true };
        press.Setters.Add(new Setter(Border.BackgroundProperty, Frozen(Color.FromArgb(0x26, 0, 0, 0)), "overlay"));
        template.Triggers.Add(press);
        // Disabled buttons fade to 45% opacity as a whole.
        var disabled = new Trigger { Property = IsEnabledProperty, Value = false };
        disabled.Setters.Add(new Setter(OpacityProperty, 0.45));
        template.Triggers.Add(disabled);
        return template;
    }

    /// <summary>
    /// Rebuilds _bg.Data from the card's current size; before the first layout the size is 0 and
    /// nothing is drawn.
    /// </summary>
    private void DrawShape()
    {
        var w = ActualWidth;
        var h = ActualHeight;
        if (w <= 0 || h <= 0)
            return;
        switch (_theme.Shape)
        {
            case CardShape.Cut:
            {
                // Cut trims 22 px off the top-left and bottom-right corners and adds a 10 px step
                // near the top-right and bottom-left edges.
                const double c = 22;
                var figure = new PathFigure { StartPoint = new Point(c, 0), IsClosed = true };
                // Points are listed clockwise from the top edge; IsClosed closes the last point
                // back to (22, 0).
                foreach (var pt in new[]
                         {
                             new Point(w - 70, 0), new Point(w - 58, 10), new Point(w, 10),
                             new Point(w, h - c), new Point(w - c, h), new Point(70, h),
                             new Point(58, h - 10), new Point(0, h - 10), new Point(0, c),
                         })
                    figure.Segments.Add(new LineSegment(pt, true));
                _bg.Data = new PathGeometry([figure]);
                break;
            }
            // Blob is a rectangle with large 34 px rounded corners; the default uses 18.
            case CardShape.Blob:
                _bg.Data = new RectangleGeometry(new Rect(0, 0, w, h), 34, 34);
                break;
            case CardShape.Cloud:
            {
                // Cloud starts 14 px below the top, leaving room for the bumps that rise above the
                // body.
                Geometry geometry = new RectangleGeometry(new Rect(0, 14, w, h - 14), 30, 30);
                // Four ellipses centered 26 px down at 16%, 34%, 58% and 82% of the width are
                // merged in one by one; each is 1.6 times wider than tall, so r = 30 gives a 96 by
                // 60 bump.
                foreach (var (rx, r) in new[] { (0.16, 30.0), (0.34, 24.0), (0.58, 28.0), (0.82, 22.0) })
                    geometry = new CombinedGeometry(GeometryCombineMode.Union, geometry,
                        new EllipseGeometry(new Point(w * rx, 26), r * 1.6, r));
                _bg.Data = geometry;
                break;
            }
            default:
                _bg.Data = new RectangleGeometry(new Rect(0, 0, w, h), 18, 18);
                break;
        }
    }

    /// <summary>
    /// Rebuilds every decoration from the current size, so it runs again on each size change.
    /// </summary>
    private void DrawDeco()
    {
        // Cleared first, because each size change would otherwise stack a new set on top of the
        // old one.
        _deco.Children.Clear();
        var w = ActualWidth;
        var h = ActualHeight;
        if (w <= 0 || h <= 0)
            return;
        // Seeding from the theme Id gives the same random sequence on every redraw, so stars and
        // bubbles keep their relative places instead of jumping on each resize.
        var random = new Random(_theme.Id.GetHashCode());
        switch (_theme.Deco)
        {
            case CardDeco.Clouds:
                // Two clusters of three white circles: one past the left edge near the bottom, and
                // one near the bottom right at 80% scale.
                foreach (var (bx, by, scale) in new[] { (-14.0, h - 34, 1.0), (w - 70, h - 26, 0.8) })
                    foreach (var (dx, dy, r) in new[] { (0.0, 10.0, 22.0), (24.0, 0.0, 28.0), (52.0, 12.0, 20.0) })
                        Add(new Ellipse
                        {
                            Width = r * 2 * scale,
                            Height = r * 2 * scale,
                            Fill = Frozen(Color.FromArgb(0xEE, 0xFF, 0xFF, 0xFF)),
                        }, bx + dx * scale, by + dy * scale);
                break;
            // Two leaves, one near the top-right corner and one near the bottom-left, each rotated
            // about the center of its d by d box.
            case CardDeco.Leaves:
                // Keeps the leaf's aspect ratio.
                foreach (var (lx, ly, angle, d) in new[] { (w - 44, -8.0, 30.0, 46.0), (-12, h - 46, 200, 40) })
                    Add(new Path
                    {
                        Data = Geometry.Parse("M0,20 C10,0 34,0 44,20 C34,40 10,40 0,20 Z M2,20 L42,20"),
                        Fill = new LinearGradientBrush(C("#4ADE80"), C("#15803D"), 90),
                        Stroke = Frozen(C("#166534")),
                        StrokeThickness = 0.8,
                        Width = d,
                        Height = d * 0.9,
                        Stretch = Stretch.Uniform,
                        RenderTransform = new RotateTransform(angle, d / 2, d / 2),
                    }, lx, ly);
                break;
            case CardDeco.Waves:
                // The wave path is built from the live width and height; Invariant formatting
                // keeps a dot as the decimal mark, which Geometry.Parse needs in cultures that use
                // commas.
                Add(new Path
                {
                    Data = Geometry.Parse(FormattableString.Invariant($"M0,{h} L0,{h - 26} C{w * 0.15},{h - 46} {w * 0.3},{h - 6} {w * 0.45},{h - 24} C{w * 0.6},{h - 42} {w * 0.75},{h - 8} {w},{h - 22} L{w},{h} Z")),
                    Fill = Frozen(Color.FromArgb(0x30, _primary.R, _primary.G, _primary.B)),
                }, 0, 0);
                break;
            case CardDeco.Stars:
                // 26 white dots from 0.8 to 2.8 px wide, with alpha from 128 to 254 (Next excludes
                // the upper bound), placed anywhere on the card.
                for (var i = 0; i < 26; i++)
                {
                    var size = random.NextDouble() * 2 + 0.8;
                    Add(new Ellipse
                    {
                        Width = size,
                        Height = size,
                        Fill = Frozen(Color.FromArgb((byte)random.Next(128, 255), 0xFF, 0xFF, 0xFF)),
                    }, random.NextDouble() * w, random.NextDouble() * h);
                }
                break;
            case CardDeco.Bubbles:
                for (var i = 0; i < 6; i++)
                {
                    // Diameters are 8 to 21; even indexes land in a strip from -12 to 48 on the
                    // left, odd ones from w - 68 to w - 8 on the right.
                    var r = random.Next(8, 22);
                    Add(new Ellipse
                    {
                        Width = r,
                        Height = r,
                        Stroke = Frozen(Color.FromArgb(0x99, 0xFF, 0xFF, 0xFF)),
                        StrokeThickness = 1,
                        Fill = Frozen(Color.FromArgb(0x26, _secondary.R, _secondary.G, _secondary.B)),
                    }, i % 2 == 0 ? random.NextDouble() * 60 - 12 : w - random.NextDouble() * 60 - 8,
                        random.NextDouble() * h);
                }
                break;
            case CardDeco.Sakura:
                // Four flowers of five petals, three down the right edge and one at the
                // bottom-left.
                foreach (var (cx, cy) in new[] { (w - 30, 40.0), (w - 14, 70.0), (w - 38, 96.0), (-6, h - 30) })
                    for (var i = 0; i < 5; i++)
                        Add(new Ellipse
                        {
                            Width = 9,
                            Height = 14,
                            Fill = Frozen(C("#F9A8D4")),
                            Stroke = Frozen(C("#EC4899")),
                            StrokeThickness = 0.6,
                            RenderTransform = new RotateTransform(i * 72, 4.5, 14),
                        }, cx - 4.5, cy - 14);
                break;
            case CardDeco.Stripes:
                for (var i = 0; i < 3; i++)
                {
                    // Three slanted bars 12 px apart, the first starting 60 px from the right
                    // edge, 22 px above the bottom.
                    var offset = w - 60 + i * 12;
                    // A parallelogram 10 px tall leaning right; each bar gets its own
                    // PointCollection.
                    var points = new PointCollection { new(0, 10), new(8, 0), new(14, 0), new(6, 10) };
                    Add(new Polygon
                    {
                        Points = points,
                        Fill = Frozen(Color.FromArgb(0xCC, _primary.R, _primary.G, _primary.B)),
                    }, offset, h - 22);
                }
                break;
        }
    }

    /// <summary>
    /// Places an element on the decoration canvas at the given left and top offsets.
    /// </summary>
    private void Add(UIElement element, double x, double y)
    {
        Canvas.SetLeft(element, x);
        Canvas.SetTop(element, y);
        _deco.Children.Add(element);
    }

    /// <summary>
    /// Pushes one state snapshot into the card; every text is rewritten on each call, so the latest
    /// state always wins.
    /// </summary>
    public void Update(CardState s)
    {
        _title.Text = s.Title;
        _file.Text = s.FileName;
        _percent.Text = s.PercentText;
        _bigPercent.Text = s.PercentText;
        _ringSub.Text = s.SizesShort;
        _sizes.Text = s.SizesLine;
        _speed.Text = s.Speed;
        _eta.Text = s.Eta;
        // Icon precedence is Failed, then Done, then Move, then the default.
        _ringIcon.Text = s.Failed ? "\uE783" : s.Done ? "\uE73E" : s.Move ? "\uE8DE" : "\uE896";

        // Clamping keeps the ring and bar inside their bounds: 120 becomes 100 and -5 becomes 0.
        _percentValue = Math.Clamp(s.Percent, 0, 100);
        DrawRing();
        UpdateBar();

        _pauseText.Text = s.Paused ? _labels.Resume : _labels.Pause;
        _pauseGlyph.Text = s.Paused ? "\uE768" : "\uE769";
        // Pause is only clickable while the state allows it and the operation is still running.
        _pause.IsEnabled = s.CanPause && !s.Done && !s.Failed;
        // Once finished or failed, the stop button becomes a Close (failed) or Done button and is
        // always enabled, so the card can be dismissed.
        if (s.Done || s.Failed)
        {
            _stopText.Text = s.Failed ? _labels.Close : _labels.DoneButton;
            _stopGlyph.Text = s.Failed ? "\uE711" : "\uE73E";
            _stopButton.IsEnabled = true;
        }
        else
        {
            _stopText.Text = _labels.Stop;
            _stopGlyph.Text = "\uE71A";
            _stopButton.IsEnabled = s.CanStop;
        }
        // On failure with a message, the file line shows the error, wrapped at a smaller size
        // instead of trimmed.
        if (s.Failed && s.Message is { } error)
        {
            _file.Text = error;
            _file.TextWrapping = TextWrapping.Wrap;
            _file.TextTrimming = TextTrimming.None;
            _file.FontSize = 13;
        }
    }

    /// <summary>
    /// Redraws the ring from _percentValue: an arc for Arc rings, lit pieces for the other kinds.
    /// </summary>
    private void DrawRing()
    {
        var p = _percentValue;
        if (_theme.Ring == RingKind.Arc)
        {
            var stroke = _arc.StrokeThickness;
            var radius = (_ringSize - stroke) / 2;
            var center = _ringSize / 2;
            // An arc whose end meets its start draws nothing, so near 100 the full circle is drawn
            // as an ellipse.
            if (p >= 99.95)
            {
                _arc.Data = new EllipseGeometry(new Point(center, center), radius, radius);
                return;
            }
            // Near 0 the arc is removed entirely rather than drawn as a dot with round caps.
            if (p <= 0.05)
            {
                _arc.Data = Geometry.Empty;
                return;
            }
            // Example with a 150 ring and stroke 13: p = 25 gives a quarter turn, so the arc runs
            // from (75, 6.5) at the top to (143.5, 75) on the right.
            var angle = p / 100 * 2 * Math.PI;
            var figure = new PathFigure { StartPoint = new Point(center, center - radius) };
            // The large-arc flag is set past 50%, so the arc goes the long way round once it
            // covers more than half the circle.
            figure.Segments.Add(new ArcSegment(
                new Point(center + radius * Math.Sin(angle), center - radius * Math.Cos(angle)),
                new Size(radius, radius), 0, p > 50, SweepDirection.Clockwise, true));
            _arc.Data = new PathGeometry([figure]);
            return;
        }

        var count = _segments.Children.Count;
        // Rounds up, so any progress lights at least one piece: with 18 pieces, 1% gives
        // ceil(0.179) = 1 and 50% gives ceil(8.999) = 9. The 0.001 keeps a product that lands just
        // above a whole number from lighting one extra piece.
        var done = (int)Math.Ceiling(p / 100 * count - 0.001);
        var active = new LinearGradientBrush(_primary, _secondary, 45);
        // Pieces not yet reached return to the same track color Ring gave them.
        var idle = Frozen(Color.FromArgb((byte)(_theme.Dark ? 51 : 38), _primary.R, _primary.G, _primary.B));
        for (var i = 0; i < count; i++)
            ((Shape)_segments.Children[i]).Stroke = i < done ? active : idle;
    }

    /// <summary>
    /// Sizes the bar fill to the percent share of the bar's current width.
    /// </summary>
    private void UpdateBar()
    {
        // Any progress above 0 shows at least 12 px, a full rounded end; a 300 px bar at 2% would
        // be 6 px and becomes 12, while at 50% it is 150.
        _barFill.Width = Math.Max(_percentValue > 0 ? 12 : 0, _bar.ActualWidth * _percentValue / 100);
    }

    /// <summary>
    /// Parses strings such as "#1F2937"; an unparseable string throws.
    /// </summary>
    private static Color C(string hex) => (Color)ColorConverter.ConvertFromString(hex)!;

    /// <summary>
    /// Scales each channel by 0.8, truncating, so 200 becomes 160; the result is always fully
    /// opaque.
    /// </summary>
    private static Color Darker(Color c) => Color.FromRgb((byte)(c.R * 0.8), (byte)(c.G * 0.8), (byte)(c.B * 0.8));

    /// <summary>
    /// A frozen brush cannot be changed afterwards, so WPF need not track it for changes and it can
    /// be shared freely.
    /// </summary>
    private static Brush Frozen(Color c)
    {
        var brush = new SolidColorBrush(c);
        brush.Freeze();
        return brush;
    }
}
