namespace LorraTix.Launcher;

/// <summary>
/// Localized strings a transfer card reads at build/apply time.
/// </summary>
internal sealed record CardLabels(
	string Pause,
	string Resume,
	string Stop,
	string DoneButton,
	string Close,
	string CloseTip,
	string MinimizeTip,
	string OpenTip,
	string TimeLeftPrefix);
