/*
 * Holds every user-facing string of the license dialog as paired Farsi and English UiText.Message
 * values, Farsi first and English second. Fixed captions are static readonly fields built once.
 * Wordings that carry a runtime value, such as a browser error, sign-in code or email, are methods
 * that build a new Message on each call. Status turns a LicenseInfo and the current time into one
 * status line, and Error maps a server error code string to a message, showing the raw code when
 * it is not recognised.
 */
using System;
using System.Globalization;

namespace LorraTix.Launcher;

/// <summary>
/// Every piece of copy the license dialog shows, in one place so the English and Farsi
/// wordings live together.
/// </summary>
public static class LicenseText
{
    public static readonly UiText.Message Title =
        new("اشتراک", "Subscription");

    public static readonly UiText.Message Subscribe =
        new("اشتراک بگیرید", "Subscribe");

    public static readonly UiText.Message Manage =
        new("مدیریت اشتراک", "Manage subscription");

    /// <summary>
    /// The price is not written into either wording. Both wordings carry a {0} slot, and the price
    /// is passed as the third constructor argument, so one value serves both languages; Yearly and
    /// Lifetime below follow the same pattern.
    /// </summary>
    public static readonly UiText.Message Monthly =
        new("ماهانه — {0}", "Monthly — {0}", "€2.99");

    /// <summary>
    /// The savings percentage is literal text in both wordings, separate from the price argument,
    /// so changing a price leaves this figure as written.
    /// </summary>
    public static readonly UiText.Message Yearly =
        new("سالانه — {0} (11% ارزان‌تر)", "Yearly — {0} (save 11%)", "€29.99");

    public static readonly UiText.Message Lifetime =
        new("دائمی — {0} (یک بار پرداخت)", "Lifetime — {0} (pay once)", "€42.00");

    public static readonly UiText.Message EnterKey =
        new("وارد کردن کلید لایسنس…", "Enter license key…");

    public static readonly UiText.Message CheckAgain =
        new("بررسی دوباره", "Check again");

    public static readonly UiText.Message Remove =
        new("حذف از این کامپیوتر", "Remove from this computer");

    public static readonly UiText.Message Website =
        new("وب‌سایت LorraTix", "LorraTix website");

    public static readonly UiText.Message KeyTitle =
        new("کلید لایسنس", "License key");

    public static readonly UiText.Message KeyPrompt =
        new("کلیدی را که پس از خرید دریافت کردید وارد کنید:", "Enter the key you received after purchase:");

    public static readonly UiText.Message Activate =
        new("فعال‌سازی", "Activate");

    public static readonly UiText.Message Cancel =
        new("انصراف", "Cancel");

    public static readonly UiText.Message Required =
        new("اشتراک لازم است", "Subscription required");

    /// <summary>
    /// Shown after the payment page is launched; it says activation will follow automatically
    /// rather than that payment already succeeded.
    /// </summary>
    public static readonly UiText.Message CheckoutOpened =
        new("صفحهٔ پرداخت در مرورگر باز شد. پس از پرداخت، اشتراک خودکار فعال می‌شود.",
            "The payment page opened in your browser. The subscription activates automatically after payment.");

    public static readonly UiText.Message Activated =
        new("اشتراک فعال شد. سپاس!", "Subscription activated. Thank you!");

    public static readonly UiText.Message KeyAccepted =
        new("کلید لایسنس پذیرفته شد.", "License key accepted.");

    /// <summary>
    /// This is a method rather than a field because the detail differs for each failure. Each call
    /// builds a new Message with the detail in the {0} slot of both wordings.
    /// </summary>
    public static UiText.Message BrowserFailed(string detail) =>
        new("مرورگر باز نشد: {0}", "Could not open the browser: {0}", detail);

    public static readonly UiText.Message Removed =
        new("این کامپیوتر از اشتراک حذف شد.", "This computer was removed from the subscription.");

    // --- Google sign-in -------------------------------------------------

    public static readonly UiText.Message SignInOpened =
        new("صفحهٔ ورود در مرورگر باز شد. حساب Google خود را انتخاب کنید. این کد باید با کد آن صفحه یکی باشد:",
            "The sign-in page opened in your browser. Choose your Google account. This code must match the one on that page:");

    /// <summary>
    /// Built on each call with the check code in the {0} slot of both wordings. SignInOpened above
    /// is the fixed variant, which ends where the code is meant to be shown separately.
    /// </summary>
    public static UiText.Message SignInCode(string code) =>
        new("ورود با Google در مرورگر باز شد؛ کد تأیید: {0}",
            "Google sign-in opened in the browser; check code: {0}", code);

    /// <summary>
    /// The email argument fills the {0} slot unchanged.
    /// </summary>
    public static UiText.Message SignedIn(string email) =>
        new("با حساب Google وارد شدید: {0}", "Signed in with Google: {0}", email);

    public static readonly UiText.Message SignInTimedOut =
        new("ورود کامل نشد یا زمانش تمام شد. دوباره «ادامه با Google» را بزنید.",
            "Sign-in did not finish in time. Press “Continue with Google” again.");

    public static readonly UiText.Message SignOut =
        new("خروج از حساب Google", "Sign out of Google");

    public static readonly UiText.Message SignedOut =
        new("از حساب Google خارج شدید.", "Signed out of Google.");

    /// <summary>
    /// Worded for the copy and move actions specifically.
    /// </summary>
    public static readonly UiText.Message SignInRequired =
        new("برای کپی و انتقال ابتدا با حساب Google وارد شوید.", "Sign in with your Google account first to copy and move.");

    /// <summary>
    /// The whole subscription story in one line.
    /// </summary>
    public static UiText.Message Status(LicenseInfo info, DateTimeOffset now)
    {
        // This local helper converts the date to the machine's local time and formats it with the
        // invariant culture, so the yyyy-MM-dd digits and separators do not depend on the current
        // UI culture. A null date yields an em dash instead of throwing.
        string Date(DateTimeOffset? d) => d?.ToLocalTime().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? "—";

        // Arms are tried top to bottom, so their order decides the wording. Trial fills {0} with
        // DaysLeft(now). An Active license with CancelAtPeriodEnd set shows the will-not-renew
        // line even for a lifetime or yearly plan. Otherwise only "lifetime" and "yearly" get
        // their own text, and any other plan, including null, reads as monthly. Any other state
        // falls to the unguarded arms: NeverConnected beats NeedsInternet, which beats a non-null
        // Plan. For example, NeedsInternet true with Plan "monthly" shows the connect prompt, not
        // the ended notice; the trial-ended text appears only when all three checks fail.
        return info.State switch
        {
            LicenseState.NotConfigured =>
                new UiText.Message("نسخهٔ مهندسی — بدون محدودیت اشتراک",
                    "Engineering build — no subscription limits"),
            LicenseState.Trial =>
                new UiText.Message("دورهٔ آزمایشی: {0} روز مانده", "Trial: {0} days left", info.DaysLeft(now)),
            LicenseState.Active when info.CancelAtPeriodEnd =>
                new UiText.Message("اشتراک تا {0} فعال است و تمدید نمی‌شود",
                    "Subscription active until {0}; it will not renew", Date(info.Until)),
            LicenseState.Active when info.Plan == "lifetime" =>
                new UiText.Message("لایسنس دائمی فعال است", "Lifetime license active"),
            LicenseState.Active when info.Plan == "yearly" =>
                new UiText.Message("اشتراک سالانه فعال — تمدید {0}",
                    "Yearly subscription active — renews {0}", Date(info.Until)),
            LicenseState.Active =>
                new UiText.Message("اشتراک ماهانه فعال — تمدید {0}",
                    "Monthly subscription active — renews {0}", Date(info.Until)),
            _ when info.NeverConnected =>
                new UiText.Message("برای شروع 14 روز آزمایش رایگان، یک بار به اینترنت وصل شوید.",
                    "Connect to the internet once to start your free 14-day trial."),
            _ when info.NeedsInternet =>
                new UiText.Message("برای تأیید اشتراک به اینترنت وصل شوید.", "Connect to the internet to confirm your subscription."),
            _ when info.Plan != null =>
                new UiText.Message("اشتراک شما تمام شده است. برای ادامهٔ کپی، اشتراک بگیرید.",
                    "Your subscription has ended. Subscribe to keep copying."),
            _ =>
                new UiText.Message("دورهٔ آزمایشی تمام شد. برای ادامهٔ کپی، اشتراک بگیرید.",
                    "Your trial has ended. Subscribe to keep copying.")
        };
    }

    /// <summary>
    /// The Worker's error code, in words.
    /// </summary>
    public static UiText.Message Error(string code) => code switch
    {
        "login_expired" =>
            new UiText.Message("زمان این ورود تمام شد. دوباره امتحان کنید.",
                "This sign-in expired. Please try again."),
        "bad_key" =>
            new UiText.Message("کلید معتبر نیست.", "The key is not valid."),
        "unknown_key" =>
            new UiText.Message("این کلید پیدا نشد.", "This key was not found."),
        "not_active" =>
            new UiText.Message("این اشتراک فعال نیست.", "This subscription is not active."),
        "too_many_machines" =>
            new UiText.Message("این کلید روی 3 کامپیوتر استفاده شده است. ابتدا آن را از یکی از آن‌ها حذف کنید.",
                "This key is already used on 3 computers. Remove it from one of them first."),
        "network" =>
            new UiText.Message("اتصال به سرور اشتراک ممکن نشد. اینترنت را بررسی کنید.",
                "Could not reach the subscription server. Check your internet connection."),
        "already_active" =>
            new UiText.Message("اشتراک روی این کامپیوتر فعال است.", "A subscription is already active on this computer."),
        "not_configured" =>
            new UiText.Message("اشتراک‌ها هنوز در دسترس نیستند.", "Subscriptions are not available yet."),
        "no_subscription" =>
            new UiText.Message(
                "این اشتراک با کلید فعال شده و پرداختی در Stripe ندارد؛ چیزی برای مدیریت وجود ندارد. اعتبار آن تا تاریخ نوشته‌شده باقی است.",
                "This subscription was activated with a key and has no Stripe payment, so there is nothing to manage. It stays valid until the date shown."),
        _ =>
            new UiText.Message("خطای سرور اشتراک: {0}", "Subscription server error: {0}", code)
    };
}
