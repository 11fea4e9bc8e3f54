namespace LorraTix.Launcher;

/// <summary>
/// یک تم ثابت: شناسه، نام‌ها، رنگ‌های تأکید و تصویر پس‌زمینه.
/// </summary>
public sealed record ThemePreset(
    string Id,
    string Name,
    string NameEn,
    string Accent,
    string AccentDark,
    bool TintedPage,
    string Wallpaper);
