namespace LorraTix.Launcher;

/// <summary>یک قالب پنجرهٔ پیشرفت: رنگ‌ها و طرح کارت.</summary>
sealed record CopyTheme(
	string Id, string Fa, string En,
	bool Dark,
	string Primary, string Secondary,
	string Bg1, string Bg2,
	CardLayout Layout, CardShape Shape, RingKind Ring,
	CardDeco Deco, bool Glow, string Stop,
	bool StopIsCheck = false, bool PauseOutlined = false);
