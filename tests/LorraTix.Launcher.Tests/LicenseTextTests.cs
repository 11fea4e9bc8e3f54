/*
 * Tests the flags that LicenseInfo derives and the messages that LicenseText builds, always
 * against the fixed clock Now, so that day counts do not depend on when the tests run. Status and
 * Error return values that UiText.Format renders in a chosen language. The helper En renders them
 * in English.
 */
using System.Globalization;

namespace LorraTix.Launcher.Tests;

public class LicenseTextTests
{
    private static readonly DateTimeOffset Now = new(2030, 6, 10, 12, 0, 0, TimeSpan.Zero);

    [Theory]
    [InlineData(LicenseState.Active, true)]
    [InlineData(LicenseState.Trial, true)]
    [InlineData(LicenseState.PastDue, true)]
    [InlineData(LicenseState.NotConfigured, false)]
    [InlineData(LicenseState.Expired, false)]
    [InlineData(LicenseState.Unlicensed, false)]
    [InlineData(LicenseState.Unavailable, false)]
    public void AllowsTransfersOnlyForActiveTrialAndPastDue(LicenseState state, bool allowed) =>
        Assert.Equal(allowed, new LicenseInfo(state).AllowsTransfers);

    [Fact]
    public void NeedsSignInWithoutEmailUnlessUnlicensed()
    {
        Assert.True(new LicenseInfo(LicenseState.Active).NeedsSignIn);
        // An email clears NeedsSignIn, and the Unlicensed state never needs a sign-in, even
        // without an email.
        Assert.False(new LicenseInfo(LicenseState.Active, Email: "ada@example.com").NeedsSignIn);
        Assert.False(new LicenseInfo(LicenseState.Unlicensed).NeedsSignIn);
    }

    [Fact]
    public void DaysLeftRoundsUpAndFloorsAtZero()
    {
        // 1.2 days left is rounded up to 2. A date three days in the past gives 0, and so does a
        // missing Until.
        Assert.Equal(2, new LicenseInfo(LicenseState.Trial, Now.AddDays(1.2)).DaysLeft(Now));
        Assert.Equal(0, new LicenseInfo(LicenseState.Trial, Now.AddDays(-3)).DaysLeft(Now));
        Assert.Equal(0, new LicenseInfo(LicenseState.Trial).DaysLeft(Now));
    }

    [Fact]
    public void StatusPicksTheArmInOrder()
    {
        string En(LicenseInfo info) => UiText.Format("en", LicenseText.Status(info, Now));
        var until = Now.AddDays(20);
        // Status shows Until as a local date; computed the same way so the time zone does not matter.
        var date = until.ToLocalTime().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        // The arms are tried in order. Cancel-at-period-end comes before the plan check. Lifetime,
        // yearly and monthly follow, and an Active license with no plan reads as monthly.
        Assert.Equal($"Subscription active until {date}; it will not renew",
            En(new(LicenseState.Active, until, "yearly", CancelAtPeriodEnd: true)));
        Assert.Equal("Lifetime license active", En(new(LicenseState.Active, Plan: "lifetime")));
        Assert.StartsWith("Yearly subscription active", En(new(LicenseState.Active, until, "yearly")));
        Assert.StartsWith("Monthly subscription active", En(new(LicenseState.Active, until)));
        Assert.Equal("Trial: 2 days left", En(new(LicenseState.Trial, Now.AddDays(1.2))));
        // For Expired, NeverConnected together with NeedsInternet is checked before NeedsInternet
        // alone. After that, a plan means the subscription ended, and no plan means the trial
        // ended.
        Assert.StartsWith("Connect to the internet once",
            En(new(LicenseState.Expired, Plan: "monthly", NeedsInternet: true, NeverConnected: true)));
        Assert.StartsWith("Connect to the internet to confirm", En(new(LicenseState.Expired, Plan: "monthly", NeedsInternet: true)));
        Assert.StartsWith("Your subscription has ended", En(new(LicenseState.Expired, Plan: "monthly")));
        Assert.StartsWith("Your trial has ended", En(new(LicenseState.Expired)));
    }

    [Fact]
    public void ErrorNamesKnownCodesAndQuotesUnknownOnes()
    {
        Assert.Equal("The key is not valid.", UiText.Format("en", LicenseText.Error("bad_key")));
        // A code with no known message is quoted as it is after a fixed prefix.
        Assert.Equal("Subscription server error: teapot", UiText.Format("en", LicenseText.Error("teapot")));
    }
}
