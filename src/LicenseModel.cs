/*
 * Holds a license status as an immutable record that derives transfer permission, sign-in need and
 * days remaining, and raises license failures as an exception carrying a code.
 */
namespace LorraTix.Launcher;

public sealed record LicenseInfo(
    LicenseState State,
    DateTimeOffset? Until = null,
    string? Plan = null,
    string? MaskedKey = null,
    bool CancelAtPeriodEnd = false,
    bool NeedsInternet = false,
    bool NeverConnected = false,
    string? Email = null)
{
    public bool AllowsTransfers => State is LicenseState.Active or LicenseState.Trial or LicenseState.PastDue;

    public bool NeedsSignIn => State != LicenseState.Unlicensed && string.IsNullOrEmpty(Email);

    /// <summary>
    /// Rounds partial days up and clamps at zero: 1.2 days left gives 2, a past date or no date
    /// gives 0.
    /// </summary>
    public int DaysLeft(DateTimeOffset now) => Until is { } until ? Math.Max(0, (int)Math.Ceiling((until - now).TotalDays)) : 0;
}

public sealed class LicenseException : Exception
{
    /// <summary>
    /// The code also serves as the exception message.
    /// </summary>
    public LicenseException(string code) : base(code) => Code = code;
    public string Code { get; }
}
