/*
 * Builds a gallery window of every copy-window look: the basic styles first, then six collections
 * of themed cards, each shown as a live preview tile. Every tile is registered in _tiles under an
 * id, which is the style name for basic looks and "t:" plus the theme id for themes. A click
 * stores that id in _current, passes it to the choose callback, re-runs Highlight, and then
 * Confirm covers the window with a notice and closes it 1.3 seconds later. _closing blocks any
 * further clicks during that delay.
 */
namespace LorraTix.Launcher;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

/// <summary>گالری ظاهر پنجرهٔ کپی — ظاهرهای ساده و همهٔ قالب‌ها.</summary>
sealed class CopyThemeGallery : Window
{
	/// <summary>
	/// Called with a Persian text and an English text, and returns the label to show.
	/// </summary>
	private readonly Func<string, string, string> _l;
	private readonly Action<string> _choose;
	/// <summary>
	/// Maps each tile id to its Border, so Highlight can restyle every tile; a repeated id would
	/// replace the earlier tile here.
	/// </summary>
	private readonly
		Dictionary<string, Border> _tiles = [];
	private string _current;
	/// <summary>
	/// Set once by Confirm and never cleared, since the window closes soon after.
	/// </summary>
	private bool _closing;

	public CopyThemeGallery(
		MainWindow owner, Func<string, string, string> l,
		string current, Action<string> choose)
	{
		_l = l;
		_choose = choose;
		_current = current;
		Owner = owner;
		Title = l("قالب پنجرهٔ کپی", "Copy window theme");
		Icon = owner.Icon;
		// Merges the owner's resources so the later lookups such as "PageSolid", "Ink", "DimInk",
		// "CardBg" and "Accent" resolve from them.
		Resources.MergedDictionaries.Add(
			owner.Resources);
		SetResourceReference(
			BackgroundProperty, "PageSolid");
		FlowDirection = owner.IsRtlUi
			? FlowDirection.RightToLeft
			: FlowDirection.LeftToRight;
		FontFamily = owner.FontFamily;
		var work = SystemParameters.WorkArea;
		// Caps the size at 1180×900 or 90% of the work area, whichever is smaller; a 1280-wide
		// work area gives 1152.
		Width = Math.Min(1180, work.Width * 0.90);
		Height = Math.Min(900, work.Height * 0.90);
		WindowStartupLocation = WindowStartupLocation.CenterOwner;

		var root = new DockPanel();
		var header = new StackPanel {
			Margin = new(24, 18, 24, 8)
		};
		var heading = new TextBlock {
			Text = Title, FontSize = 22,
			FontWeight = FontWeights.Bold
		};
		heading.SetResourceReference(
			TextBlock.ForegroundProperty, "Ink");
		var hint = new TextBlock {
			Text = l(
				"روی یک قالب بزن تا برای کپی‌های بعدی از اکسپلورر استفاده شود.",
				"Click a theme to use it for the next copies from Explorer."),
			Margin = new(0, 4, 0, 0)
		};
		hint.SetResourceReference(
			TextBlock.ForegroundProperty, "DimInk");
		header.Children.Add(heading);
		header.Children.Add(hint);
		DockPanel.SetDock(header, Dock.Top);
		root.Children.Add(header);

		var content = new StackPanel {
			Margin = new(16, 0, 16, 20)
		};
		content.Children.Add(Section(l("ساده", "Basic")));
		var basic = new WrapPanel();
		// Basic tiles use the bare style name as their id, matching the style strings
		// CopyProgressWindow.Create accepts.
		foreach (var style in CopyProgressWindow.Styles) {
			var (fa, en) = CopyProgressWindow.StyleName(style);
			var glyph = style switch {
				"ring" => "\uEA3A",
				"windows" => "\uE7F4",
				"off" => "\uE711",
				_ => "\uE8C8"
			};
			basic.Children.Add(
				Tile(style, l(fa, en), BasicPreview(glyph)));
		}
		content.Children.Add(basic);
		var labels = CopyFormat.Labels(l);
		var format = new CopyFormat(l);
		// شش مجموعه، هر کدام با شش قالب.
		for (var set = 0; set < 6; set++) {
			content.Children.Add(Section(string.Format(
				l("مجموعهٔ {0}", "Collection {0}"),
				format.Digits($"{set + 1}"))));
			var wrap = new WrapPanel();
			for (var i = 0; i < 6; i++) {
				// Runs from 0 to 35, so CopyThemes.All must hold at least 36 themes.
				var index = set * 6 + i;
				CopyTheme theme = CopyThemes.All[index];
				// The card takes no mouse input, so clicks fall through to the tile Border that
				// handles them.
				var card = new ThemedCard(
					theme, labels, chrome: true) {
					IsHitTestVisible = false
				};
				card.Update(Sample(format, theme, index));
				// Scales each card to the same 330 width as the basic previews.
				var box = new Viewbox {
					Width = 330,
					Child = card,
					Stretch = Stretch.Uniform
				};
				// The "t:" prefix keeps theme ids from colliding with basic style names.
				wrap.Children.Add(
					Tile($"t:{theme.Id}",
						l(theme.Fa, theme.En), box));
			}
			content.Children.Add(wrap);
		}
		root.Children.Add(new ScrollViewer {
			Content = content,
			VerticalScrollBarVisibility =
				ScrollBarVisibility.Auto
		});
		Content = root;
		Highlight();
	}

	/// <summary>یک حالت نمونهٔ کپی برای پیش‌نمایش کارت.</summary>
	private CardState Sample(
		CopyFormat f, CopyTheme theme, int index)
	{
		// % binds before +, so the percent runs from 18 up to below 96; for index 3, 111 % 78 =
		// 33, giving 51%. The total is 2 to 6 GiB (1L << 30 is one GiB); index 3 gives 5 GiB, of
		// which 51% is done.
		var percent = 18.0 + index * 37.0 % 78;
		var total = (2.0 + index % 5) * (1L << 30);
		var done = (long)(total * percent / 100.0);
		var (copied, size) = f.Sizes(done, (long)total);
		string[] sample = [
			"Game_Setup.exe", "Movie_1080p.mkv",
			"Archive.zip", "Photos_Backup.rar",
			"Windows.iso", "Project_Files.zip"
		];
		// The LRE/PDF marks keep the Latin file name left-to-right inside a right-to-left layout.
		// Rate and ETA vary the same way; for index 3 they are 8 + 11.1 = 19.1 and 40 + 69 = 109
		// seconds.
		return new(
			_l("کپی فایل", "Copying files"),
			"\u202A" + sample[index % sample.Length] + "\u202C",
			percent, f.Percent(percent),
			copied, size,
			f.Rate(8 + index * 3.7 % 30),
			f.Eta(TimeSpan.FromSeconds(40 + index * 23 % 300)),
			false, false, true, true, false, false, null);
	}

	private static UIElement BasicPreview(string glyph)
	{
		var icon = new TextBlock {
			Text = glyph, FontSize = 40,
			FontFamily = new("Segoe Fluent Icons, Segoe MDL2 Assets"),
			HorizontalAlignment = HorizontalAlignment.Center,
			VerticalAlignment = VerticalAlignment.Center
		};
		icon.SetResourceReference(
			TextBlock.ForegroundProperty, "Accent");
		return new Grid {
			Width = 330, Height = 150,
			Children = { icon }
		};
	}

	private TextBlock Section(string text)
	{
		var block = new TextBlock {
			Text = text, FontSize = 16,
			FontWeight = FontWeights.SemiBold,
			Margin = new(8, 18, 8, 6)
		};
		block.SetResourceReference(
			TextBlock.ForegroundProperty, "Ink");
		return block;
	}

	private Border Tile(
		string id, string name, UIElement preview)
	{
		var title = new TextBlock {
			Text = name, Margin = new(0, 6, 0, 2),
			HorizontalAlignment = HorizontalAlignment.Center,
			FontWeight = FontWeights.SemiBold
		};
		title.SetResourceReference(
			TextBlock.ForegroundProperty, "Ink");
		var tile = new Border {
			Margin = new(8), Padding = new(8),
			CornerRadius = new(14),
			BorderThickness = new(2),
			Cursor = Cursors.Hand,
			Child = new StackPanel {
				Children = { preview, title }
			},
			ToolTip = name
		};
		tile.SetResourceReference(
			Border.BackgroundProperty, "CardBg");
		// _current is set before Highlight so that the clicked tile gets the accent border.
		tile.MouseLeftButtonUp += (_, _) => {
			// بعد از انتخاب، کلیک‌های بعدی نادیده گرفته می‌شوند.
			if (_closing)
				return;
			_current = id;
			_choose(id);
			Highlight();
			Confirm(name);
		};
		_tiles[id] = tile;
		return tile;
	}

	/// <summary>بعد از انتخاب: چند لحظه نشانهٔ تأیید روی همین
	/// پنجره می‌آید، بعد پنجره خودکار می‌بندد.</summary>
	private void Confirm(string name)
	{
		_closing = true;
		var check = new TextBlock {
			Text = "\uE73E",
			FontFamily = new("Segoe Fluent Icons, Segoe MDL2 Assets"),
			FontSize = 34,
			HorizontalAlignment = HorizontalAlignment.Center,
			Foreground = Brushes.White
		};
		var say = new TextBlock {
			Text = string.Format(_l(
				"قالب «{0}» انتخاب شد", "Theme “{0}” selected"), name),
			FontSize = 20, FontWeight = FontWeights.Bold,
			Foreground = Brushes.White,
			Margin = new(0, 10, 0, 4),
			HorizontalAlignment = HorizontalAlignment.Center
		};
		var next = new TextBlock {
			Text = _l(
				"از کپی بعدی اعمال می‌شود.",
				"It is used from the next copy."),
			Foreground = Brushes.White, Opacity = 0.9,
			HorizontalAlignment = HorizontalAlignment.Center
		};
		var card = new Border {
			CornerRadius = new(18),
			Padding = new(36, 24, 36, 24),
			HorizontalAlignment = HorizontalAlignment.Center,
			VerticalAlignment = VerticalAlignment.Center,
			Child = new StackPanel {
				Children = { check, say, next }
			},
			Effect = new System.Windows.Media.Effects.DropShadowEffect {
				BlurRadius = 24, ShadowDepth = 4,
				Opacity = 0.35
			}
		};
		card.SetResourceReference(
			Border.BackgroundProperty, "Accent");
		// یک لایهٔ نیمه‌تیره روی همهٔ محتوای گالری.
		var overlay = new Grid {
			Background = new SolidColorBrush(
				Color.FromArgb(102, 0, 0, 0)),
			Children = { card }
		};
		// The DockPanel is detached from the window first, because an element cannot be added to
		// the new Grid while it is still the window's content.
		if (Content is DockPanel old) {
			Content = null;
			Content = new Grid {
				Children = { old, overlay }
			};
		}
		// The window closes once, 1.3 seconds after the choice is made.
		var timer = new System.Windows.Threading.DispatcherTimer {
			Interval = TimeSpan.FromSeconds(1.3)
		};
		timer.Tick += (_, _) => { timer.Stop(); Close(); };
		timer.Start();
	}

	/// <summary>
	/// The selected tile follows the "Accent" resource. The other tiles keep their 2-pixel border
	/// but transparent, so the layout does not shift when the selection moves.
	/// </summary>
	private void Highlight()
	{
		foreach (var (id, tile) in _tiles)
			if (id == _current)
				tile.SetResourceReference(
					Border.BorderBrushProperty, "Accent");
			else
				tile.BorderBrush = Brushes.Transparent;
	}
}
