namespace LorraTix.Launcher.Tests;

public class CopyThemesTests
{
    [Fact]
    public void AllHoldsSixCollectionsOfSixWithUniqueIds()
    {
        Assert.Equal(36, CopyThemes.All.Count);
        Assert.Equal(36, CopyThemes.All.Select(t => t.Id).Distinct().Count());
    }

    [Fact]
    public void FindResolvesSavedAndBareIds()
    {
        var theme = CopyThemes.All[7];
        Assert.Same(theme, CopyThemes.Find("t:" + theme.Id));
        Assert.Same(theme, CopyThemes.Find(theme.Id));
    }

    // CopyProgressWindow.Styles lives on a Window, which cannot load here, so the names are written out.
    // A theme must not shadow a simple style: Create checks themes first.
    [Theory]
    [InlineData("compact")]
    [InlineData("ring")]
    [InlineData("windows")]
    [InlineData("off")]
    public void FindReturnsNullForSimpleStyles(string style) => Assert.Null(CopyThemes.Find(style));
}
