namespace LorraTix.Launcher;

using System.IO;
using System.Windows;
using System.Windows.Threading;

/// <summary>پنجرهٔ پیشرفت کپی — همهٔ ظاهرهای قابل انتخاب، یک رابط واحد.</summary>
abstract class CopyProgressWindow : Window
{
	/// <summary>همهٔ ظاهرهای ساده.</summary>
	public static readonly string[] Styles = ["compact", "ring", "windows", "off"];

	// چند کپی می‌توانند هم‌زمان باشند؛ بدون هماهنگی هر پنجره
	// روی پنجره‌های باز دیگر می‌افتد و می‌پوشاندشان.
	private static readonly List<CopyProgressWindow>
		Open = [];
	/// <summary>
	/// Vertical space in device-independent pixels between neighbouring progress windows.
	/// </summary>
	private const double Gap = 2;

	public abstract void Describe(
		bool move, IReadOnlyList<string> sources,
		string destination);
	public abstract void Finish(bool failed);

	/// <summary>
	/// Places the window bottom right, above the taskbar and the copy windows opened before it,
	/// once layout has sized it and again whenever it grows; then runs mirror now and every 200 ms
	/// until the window closes.
	/// </summary>
	protected DispatcherTimer Mirroring(Action mirror)
	{
		Loaded += (_, _) => {
			var work = SystemParameters.WorkArea;
			Left = work.Right - ActualWidth;
			Top = StackedTop(work.Bottom - ActualHeight);
		};
		SizeChanged += (_, _) => { if (IsLoaded) Top = StackedTop(Top); };
		var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
		timer.Tick += (_, _) => mirror();
		Closed += (_, _) => timer.Stop();
		mirror();
		timer.Start();
		return timer;
	}

	/// <summary>
	/// The sources' byte total, counted off the UI thread. Unreadable files are skipped, so the
	/// total can fall short of the real size.
	/// </summary>
	protected static Task<long> CountBytesAsync(IReadOnlyList<string> sources)
	{
		var list = sources.ToList();
		return Task.Run(() => {
			long total = 0;
			foreach (var s in list)
				try {
					if (File.Exists(s))
						total += new FileInfo(s).Length;
					else if (Directory.Exists(s))
						foreach (var f in Directory.EnumerateFiles(s, "*", new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true }))
							try { total += new FileInfo(f).Length; } catch (IOException) { } catch (UnauthorizedAccessException) { }
				}
				catch (Exception) { }
			return total;
		});
	}

	/// <summary>نام نمایشی هر ظاهر به فارسی و انگلیسی.</summary>
	public static (string Fa, string En) StyleName(
		string style) => style switch {
			"ring" => ("حلقهٔ بزرگ", "Large ring"),
			"windows" => ("شبیه ویندوز", "Windows style"),
			"off" => ("بدون پنجره", "No window"),
			_ => ("فشرده", "Compact")
		};

	/// <summary>
	/// Theme ids are checked first, so a theme whose id equals a simple style name would take
	/// precedence. "off" yields null, meaning no window, and any unknown style falls back to the
	/// compact window.
	/// </summary>
	public static CopyProgressWindow? Create(
		string style, MainWindow owner,
		Func<string, string, string> l,
		ICopyProgress? src = null) => style switch {
			var s when CopyThemes.Find(s) is { } theme
				=> new ThemedProgressWindow(theme, owner, l, src),
			"off" => null,
			"ring" => new RingProgressWindow(owner, l, src),
			"windows" => new ClassicProgressWindow(owner, l, src),
			_ => new MiniProgressWindow(owner, l, src)
		};

	/// <summary>هر پنجرهٔ باز بالای پنجره‌های باز قبلی
	/// می‌ایستد؛ با بسته شدن یکی، بقیه دوباره چیده می‌شوند.</summary>
	protected double StackedTop(double top)
	{
		// Registration happens once, on the first call. The Closed handler lets the remaining
		// windows drop down into the freed space.
		if (!Open.Contains(this)) {
			Open.Add(this);
			Closed += (_, _) => { Open.Remove(this); Restack(); };
		}
		var bottom = SystemParameters.WorkArea.Bottom;
		// Open keeps registration order, so earlier windows sit lower. Only visible windows ahead
		// of this one take up height. The clamp to WorkArea.Top keeps a tall stack on screen.
		foreach (var w in Open) {
			if (w == this)
				return Math.Max(
					SystemParameters.WorkArea.Top,
					bottom - ActualHeight);
			if (w.IsVisible)
				bottom -= w.ActualHeight + Gap;
		}
		return top;
	}

	/// <summary>
	/// This is the same bottom-up walk applied to every visible window. Hidden windows are skipped
	/// and take no space.
	/// </summary>
	private static void Restack()
	{
		var bottom = SystemParameters.WorkArea.Bottom;
		foreach (var w in Open) {
			if (!w.IsVisible)
				continue;
			w.Top = Math.Max(
				SystemParameters.WorkArea.Top,
				bottom - w.ActualHeight);
			bottom = w.Top - Gap;
		}
	}
}
