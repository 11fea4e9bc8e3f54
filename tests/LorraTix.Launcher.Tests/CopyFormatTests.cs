/*
 * Checks how CopyFormat turns byte counts, MiB-per-second rates and time spans into text, and how
 * it reads the engine's size and speed strings back into numbers. Format builds an instance whose
 * localizer picks the Persian or the English argument. Bytes and MiB are static and need no
 * localizer.
 */
namespace LorraTix.Launcher.Tests;

public class CopyFormatTests
{
    // The windows pass a localizer that returns the Persian or the English argument.
    private static CopyFormat Format(string language) => new((fa, en) => language == "fa" ? fa : en);

    /// <summary>
    /// Units step by 1024. 1536 is 1.5 × 1024, so it shows as "1.50 KB". 157286400 is 150 ×
    /// 1048576, so it shows as "150 MB", with no decimals. 1610612736 is 1.5 × 1024³, so it shows
    /// as "1.50 GB".
    /// </summary>
    [Theory]
    [InlineData(512L, "en", "512 B")]
    [InlineData(1536L, "en", "1.50 KB")]
    [InlineData(157286400L, "en", "150 MB")]
    [InlineData(1610612736L, "en", "1.50 GB")]
    [InlineData(1536L, "fa", "1.50 کیلوبایت")]
    public void SizeUsesBinaryUnits(long bytes, string language, string expected) =>
        Assert.Equal(expected, Format(language).Size(bytes));

    [Fact]
    public void SizesNamesTheUnitOnceInProgressAndTwiceInTitle()
    {
        // In the progress text, the unit follows only the total. In the title, the unit follows
        // both figures. Persian puts "از" where English puts "/".
        Assert.Equal(("1.50 / 3.00 KB", "1.50 KB / 3.00 KB"), Format("en").Sizes(1536, 3072));
        Assert.Equal(("1.50 از 3.00 کیلوبایت", "1.50 کیلوبایت از 3.00 کیلوبایت"), Format("fa").Sizes(1536, 3072));
        // Before the total is counted only the done figure shows.
        Assert.Equal(("1.50 KB", "1.50 KB"), Format("en").Sizes(1536, 0));
    }

    /// <summary>
    /// Zero gives a dash, and other rates keep one decimal: 12.34 shows as 12.3. At 1536 MiB/s,
    /// which is 1.5 × 1024, the unit becomes GB/s.
    /// </summary>
    [Theory]
    [InlineData(0, "en", "—")]
    [InlineData(12.34, "en", "12.3 MB/s")]
    [InlineData(1536, "en", "1.5 GB/s")]
    [InlineData(250, "fa", "250 مگابایت/ثانیه")]
    public void RateSwitchesToGigabytesAt1024(double mib, string language, string expected) =>
        Assert.Equal(expected, Format(language).Rate(mib));

    /// <summary>
    /// A null span means the remaining time is unknown. 125 s is 2 × 60 + 5, so it shows as minutes
    /// and seconds. 3725 s is 3600 + 2 × 60 + 5, so it shows as hours and minutes and the seconds
    /// are dropped.
    /// </summary>
    [Theory]
    [InlineData(null, "en", "Calculating…")]
    [InlineData(null, "fa", "در حال محاسبه…")]
    [InlineData(1.5, "en", "2 seconds left")]
    [InlineData(125.0, "en", "2 min 5 s left")]
    [InlineData(3725.0, "en", "1 h 2 min left")]
    [InlineData(125.0, "fa", "2 دقیقه و 5 ثانیه")]
    public void EtaPicksSecondsMinutesOrHours(double? seconds, string language, string expected) =>
        Assert.Equal(expected, Format(language).Eta(seconds is { } s ? TimeSpan.FromSeconds(s) : null));

    /// <summary>
    /// 1.003 × 1073741824 is 1076963049.472, and the expected value keeps only the whole bytes. A
    /// bare number is read as bytes, and text that cannot be read gives 0.
    /// </summary>
    [Theory]
    [InlineData("1.003 GiB", 1076963049L)]
    [InlineData("12 MiB", 12582912L)]
    [InlineData("2 KiB", 2048L)]
    [InlineData("4096", 4096L)]
    [InlineData("n/a", 0L)]
    public void BytesReadsTheEnginesFigures(string text, long expected) =>
        Assert.Equal(expected, CopyFormat.Bytes(text));

    /// <summary>
    /// Speeds are scaled to MiB: 512 KiB/s is 512 / 1024 = 0.5, and 2 GiB/s is 2 × 1024 = 2048.
    /// </summary>
    [Theory]
    [InlineData("512 KiB/s", 0.5)]
    [InlineData("2 GiB/s", 2048)]
    [InlineData("80.5 MiB/s", 80.5)]
    [InlineData("—", 0)]
    public void MiBReadsTheEnginesSpeeds(string text, double expected) =>
        Assert.Equal(expected, CopyFormat.MiB(text));
}
