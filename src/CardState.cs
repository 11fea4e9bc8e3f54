namespace LorraTix.Launcher;

/// <summary>
/// Immutable per-frame description of a single transfer card.
/// </summary>
internal sealed record CardState(
	string Title,
	string FileName,
	double Percent,
	string PercentText,
	string SizesShort,
	string SizesLine,
	string Speed,
	string Eta,
	bool Move,
	bool Paused,
	bool CanPause,
	bool CanStop,
	bool Done = false,
	bool Failed = false,
	string? Message = null);
