/*
 * Tests how UiText formats text: direction marks are added only for right-to-left languages, a
 * missing phrase falls back to English and is reported once, and log lines are laid out with a
 * time stamp.
 */
namespace LorraTix.Launcher.Tests;

public class UiTextTests
{
    /// <summary>
    /// In Persian and Arabic, a left-to-right mark (U+200E) goes before the argument so the euro
    /// amount keeps its order. English and German get no mark.
    /// </summary>
    [Theory]
    [InlineData("fa", "ماهانه — \u200E€2.99")]
    [InlineData("ar", "شهري — \u200E€2.99")]
    [InlineData("en", "Monthly — €2.99")]
    [InlineData("de", "Monatlich — €2.99")]
    public void FormatMarksArgumentsOnlyInRightToLeft(string language, string expected) =>
        Assert.Equal(expected, UiText.Format(language, LicenseText.Monthly));

    // Missing is process-wide, so each phrase here is unique to this run.
    [Fact]
    public void FromEnglishTranslatesTableKeysAndReportsAMissingPhraseOnce()
    {
        Assert.Equal("Abgebrochen", UiText.FromEnglish("de", "Cancelled"));

        var phrase = "Unlisted phrase " + Guid.NewGuid().ToString("N");
        Assert.Equal(phrase, UiText.FromEnglish("it", phrase));
        Assert.Equal(phrase, UiText.FromEnglish("fr", phrase));
        // Two languages miss the same phrase, but it is recorded once, keyed by the English text
        // with the "en: " prefix.
        Assert.Single(UiText.MissingTranslations, "en: " + phrase);

        // English is the source text, never a missing translation.
        var english = "English phrase " + Guid.NewGuid().ToString("N");
        UiText.FromEnglish("en", english);
        Assert.DoesNotContain("en: " + english, UiText.MissingTranslations);
    }

    [Fact]
    public void LogLineMarksDirectionOnlyInRightToLeft()
    {
        var time = new DateTime(2024, 3, 1, 14, 5, 9);
        // LogLine formats the stamp with the current culture; so does this.
        var stamp = $"[{time:HH:mm:ss}]";

        Assert.Equal(stamp + " message", UiText.LogLine("en", time, "message", null));
        // When raw output is given, it replaces the message.
        Assert.Equal(stamp + " raw output", UiText.LogLine("en", time, "message", "raw output"));
        // In Persian, the stamp is wrapped in left-to-right marks and the message starts with a
        // right-to-left mark (U+200F). Raw output is embedded between U+202A and U+202C so it
        // keeps its left-to-right order.
        Assert.Equal("\u200E" + stamp + "\u200E \u200Fپیام", UiText.LogLine("fa", time, "پیام", null));
        Assert.Equal("\u200E" + stamp + "\u200E \u202Araw output\u202C", UiText.LogLine("fa", time, "پیام", "raw output"));
    }
}
