/*
 * Holds the fixed table of copy-window themes and finds one from the style string that settings
 * keep. All is built once when the class is first used and is a read-only list, so it is never
 * added to or reordered at run time. Each entry carries an id, a Persian and an English name, a
 * flag, four hex colours, a layout, a card shape, a ring kind and a decoration, a second flag, one
 * more hex colour, and, on some themes only, the named switch PauseOutlined or StopIsCheck. Find
 * is the only reader of All: it turns a saved string into an id and returns the matching entry, or
 * null.
 */
namespace LorraTix.Launcher;

/// <summary>همهٔ قالب‌های پنجرهٔ کپی: شش مجموعه، هر کدام شش قالب.</summary>
internal static class CopyThemes
{
	/// <summary>
	/// The gallery shows these in order, six per collection, so the order is the collection
	/// layout. Ids are what settings keep ("t:&lt;id&gt;"); they never equal a simple style name,
	/// which Create would otherwise take for a theme.
	/// </summary>
	public static readonly IReadOnlyList<CopyTheme> All = [
		// مجموعهٔ ۱ — آسمان
		new("sky-morning", "صبح آفتابی", "Sunny morning", false, "#0EA5E9", "#38BDF8", "#E0F2FE", "#FFFFFF",
			CardLayout.RingLeft, CardShape.Cloud, RingKind.Arc, CardDeco.Clouds, false, "#EF4444"),
		new("sky-sunset", "غروب", "Sunset", false, "#F97316", "#FB7185", "#FFF7ED", "#FFE4E6",
			CardLayout.PercentRight, CardShape.Rounded, RingKind.Segments, CardDeco.Clouds, false, "#DC2626"),
		new("sky-storm", "طوفان", "Storm", true, "#60A5FA", "#A78BFA", "#1E293B", "#0F172A",
			CardLayout.TitleTop, CardShape.Cut, RingKind.Ticks, CardDeco.Stripes, true, "#F43F5E"),
		new("sky-cotton", "ابر پنبه‌ای", "Cotton cloud", false, "#8B5CF6", "#F472B6", "#F5F3FF", "#FDF2F8",
			CardLayout.NoFile, CardShape.Cloud, RingKind.Arc, CardDeco.Clouds, false, "#E11D48", PauseOutlined: true),
		new("sky-twilight", "گرگ‌ومیش", "Twilight", true, "#F59E0B", "#EC4899", "#312E81", "#1E1B4B",
			CardLayout.RingLeft, CardShape.Blob, RingKind.Segments, CardDeco.Stars, true, "#EF4444"),
		new("sky-breeze", "نسیم", "Breeze", false, "#14B8A6", "#22D3EE", "#ECFEFF", "#F0FDFA",
			CardLayout.PercentRight, CardShape.Rounded, RingKind.Ticks, CardDeco.Leaves, false, "#EF4444", StopIsCheck: true),

		// مجموعهٔ ۲ — جنگل
		new("forest-moss", "خزه", "Moss", false, "#16A34A", "#84CC16", "#F0FDF4", "#ECFCCB",
			CardLayout.RingLeft, CardShape.Rounded, RingKind.Arc, CardDeco.Leaves, false, "#DC2626"),
		new("forest-autumn", "پاییز", "Autumn", false, "#EA580C", "#CA8A04", "#FFF7ED", "#FEF3C7",
			CardLayout.TitleTop, CardShape.Blob, RingKind.Segments, CardDeco.Leaves, false, "#B91C1C"),
		new("forest-pine", "کاج", "Pine", true, "#4ADE80", "#2DD4BF", "#052E16", "#064E3B",
			CardLayout.PercentRight, CardShape.Cut, RingKind.Ticks, CardDeco.Leaves, true, "#F87171"),
		new("forest-fern", "سرخس", "Fern", false, "#65A30D", "#10B981", "#F7FEE7", "#ECFDF5",
			CardLayout.NoFile, CardShape.Rounded, RingKind.Segments, CardDeco.None, false, "#E11D48", PauseOutlined: true),
		new("forest-night", "جنگل در شب", "Forest night", true, "#A3E635", "#FACC15", "#14213D", "#0B1320",
			CardLayout.RingLeft, CardShape.Cloud, RingKind.Arc, CardDeco.Stars, true, "#FB7185"),
		new("forest-olive", "زیتون", "Olive", false, "#6B8E23", "#A3A847", "#FAFAF0", "#F1F5E0",
			CardLayout.TitleTop, CardShape.Rounded, RingKind.Ticks, CardDeco.Leaves, false, "#C2410C", StopIsCheck: true),

		// مجموعهٔ ۳ — دریا
		new("sea-lagoon", "تالاب", "Lagoon", false, "#06B6D4", "#3B82F6", "#ECFEFF", "#EFF6FF",
			CardLayout.RingLeft, CardShape.Blob, RingKind.Arc, CardDeco.Waves, false, "#EF4444"),
		new("sea-deep", "اعماق دریا", "Deep sea", true, "#22D3EE", "#6366F1", "#0C1E3A", "#020617",
			CardLayout.TitleTop, CardShape.Rounded, RingKind.Segments, CardDeco.Bubbles, true, "#F43F5E"),
		new("sea-coral", "مرجان", "Coral", false, "#F43F5E", "#FB923C", "#FFF1F2", "#FFF7ED",
			CardLayout.PercentRight, CardShape.Blob, RingKind.Ticks, CardDeco.Bubbles, false, "#BE123C", PauseOutlined: true),
		new("sea-tide", "جزر و مد", "Tide", false, "#0284C7", "#0D9488", "#F0F9FF", "#F0FDFA",
			CardLayout.NoFile, CardShape.Cut, RingKind.Arc, CardDeco.Waves, false, "#DC2626"),
		new("sea-pearl", "مروارید", "Pearl", false, "#64748B", "#94A3B8", "#F8FAFC", "#F1F5F9",
			CardLayout.RingLeft, CardShape.Cloud, RingKind.Segments, CardDeco.Bubbles, false, "#E11D48", StopIsCheck: true),
		new("sea-stormy", "دریای طوفانی", "Stormy sea", true, "#38BDF8", "#818CF8", "#0F172A", "#1E3A5F",
			CardLayout.PercentRight, CardShape.Cut, RingKind.Ticks, CardDeco.Waves, true, "#FB7185"),

		// مجموعهٔ ۴ — شب
		new("night-starry", "شب پرستاره", "Starry night", true, "#FACC15", "#A78BFA", "#1E1B4B", "#0F0A2E",
			CardLayout.RingLeft, CardShape.Rounded, RingKind.Arc, CardDeco.Stars, true, "#F43F5E"),
		new("night-moon", "مهتاب", "Moonlight", true, "#E2E8F0", "#93C5FD", "#1E293B", "#0F172A",
			CardLayout.TitleTop, CardShape.Cloud, RingKind.Ticks, CardDeco.Clouds, false, "#F87171", PauseOutlined: true),
		new("night-aurora", "شفق قطبی", "Aurora", true, "#34D399", "#A855F7", "#042F2E", "#1E1B4B",
			CardLayout.PercentRight, CardShape.Blob, RingKind.Segments, CardDeco.Waves, true, "#FB7185"),
		new("night-galaxy", "کهکشان", "Galaxy", true, "#C084FC", "#F472B6", "#2E1065", "#0F0720",
			CardLayout.NoFile, CardShape.Rounded, RingKind.Arc, CardDeco.Stars, true, "#F43F5E"),
		new("night-midnight", "نیمه‌شب", "Midnight", true, "#60A5FA", "#38BDF8", "#0B1120", "#111827",
			CardLayout.RingLeft, CardShape.Cut, RingKind.Ticks, CardDeco.None, false, "#EF4444", StopIsCheck: true),
		new("night-comet", "ستارهٔ دنباله‌دار", "Comet", true, "#FB923C", "#FDE047", "#1C1917", "#0C0A09",
			CardLayout.TitleTop, CardShape.Blob, RingKind.Segments, CardDeco.Stars, true, "#DC2626"),

		// مجموعهٔ ۵ — شکوفه
		new("bloom-sakura", "شکوفهٔ گیلاس", "Cherry blossom", false, "#EC4899", "#F9A8D4", "#FDF2F8", "#FFF1F2",
			CardLayout.RingLeft, CardShape.Cloud, RingKind.Arc, CardDeco.Sakura, false, "#BE185D"),
		new("bloom-lavender", "اسطوخودوس", "Lavender", false, "#8B5CF6", "#C4B5FD", "#F5F3FF", "#FAF5FF",
			CardLayout.PercentRight, CardShape.Rounded, RingKind.Segments, CardDeco.Sakura, false, "#DB2777", PauseOutlined: true),
		new("bloom-peach", "هلو", "Peach", false, "#FB7185", "#FDBA74", "#FFF1F2", "#FFF7ED",
			CardLayout.TitleTop, CardShape.Blob, RingKind.Ticks, CardDeco.Bubbles, false, "#E11D48"),
		new("bloom-spring", "بهار", "Spring", false, "#22C55E", "#F472B6", "#F0FDF4", "#FDF2F8",
			CardLayout.NoFile, CardShape.Cloud, RingKind.Segments, CardDeco.Sakura, false, "#DC2626", StopIsCheck: true),
		new("bloom-rose", "گل سرخ", "Rose", true, "#FB7185", "#F9A8D4", "#3F0D1D", "#1F0A12",
			CardLayout.RingLeft, CardShape.Blob, RingKind.Arc, CardDeco.Sakura, true, "#F43F5E"),
		new("bloom-sunflower", "آفتابگردان", "Sunflower", false, "#EAB308", "#F97316", "#FEFCE8", "#FFF7ED",
			CardLayout.PercentRight, CardShape.Rounded, RingKind.Ticks, CardDeco.Leaves, false, "#B91C1C"),

		// مجموعهٔ ۶ — نئون
		new("neon-racer", "مسابقه", "Racer", true, "#EF4444", "#F59E0B", "#18181B", "#09090B",
			CardLayout.PercentRight, CardShape.Cut, RingKind.Segments, CardDeco.Stripes, true, "#F43F5E"),
		new("neon-cyber", "سایبر", "Cyber", true, "#22D3EE", "#E879F9", "#0F0F23", "#1A0B2E",
			CardLayout.RingLeft, CardShape.Cut, RingKind.Ticks, CardDeco.Stripes, true, "#F43F5E"),
		new("neon-lime", "لیموی نئونی", "Neon lime", true, "#A3E635", "#22D3EE", "#111827", "#030712",
			CardLayout.TitleTop, CardShape.Cut, RingKind.Arc, CardDeco.Stripes, true, "#FB7185", PauseOutlined: true),
		new("neon-arcade", "آرکید", "Arcade", true, "#F472B6", "#818CF8", "#1E1B4B", "#2E1065",
			CardLayout.NoFile, CardShape.Blob, RingKind.Segments, CardDeco.Stars, true, "#EF4444"),
		new("neon-carbon", "کربن", "Carbon", true, "#94A3B8", "#E2E8F0", "#1F2937", "#111827",
			CardLayout.RingLeft, CardShape.Rounded, RingKind.Ticks, CardDeco.Stripes, false, "#EF4444", StopIsCheck: true),
		new("neon-volt", "ولتاژ", "Volt", false, "#7C3AED", "#06B6D4", "#FAF5FF", "#ECFEFF",
			CardLayout.PercentRight, CardShape.Cut, RingKind.Arc, CardDeco.Stripes, false, "#E11D48"),
	];

	/// <summary>
	/// The gallery saves a theme as "t:&lt;id&gt;"; a bare id is read the same way. Anything else,
	/// such as "compact", is not a theme and gives null.
	/// </summary>
	public static CopyTheme? Find(string style)
	{
		// The "t:" prefix is tested with an ordinal comparison, so the current culture cannot
		// change the result, and it is stripped only once. For example, "t:sea-coral" and
		// "sea-coral" both give the id "sea-coral". "T:sea-coral" keeps its capital prefix, and
		// "t:t:sea-coral" keeps one "t:", so neither matches an id in the table. A null style
		// throws here, because StartsWith is called on it.
		var id = style.StartsWith("t:", StringComparison.Ordinal) ? style[2..] : style;
		// This scans the 36 entries in order, and string == is ordinal and case-sensitive, so
		// "Sky-Storm" finds nothing. Every id in the table is distinct, so the first match is the
		// only one. With no match, FirstOrDefault gives null, which callers read as a style that
		// is not a theme.
		return All.FirstOrDefault(t => t.Id == id);
	}
}
