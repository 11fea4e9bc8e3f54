/*
 * Supplies the launcher's interface strings in seven languages and handles text direction around
 * them. Callers pass a language code with a Persian and an English string. Persian uses its own
 * string as given, and English and unknown codes get the English string. Arabic, Italian, German,
 * French and Spanish look the English string up in a five-column table; untranslated phrases that
 * contain letters are recorded in a lock-guarded set that can be read back. Find resolves a code
 * against the language list and falls back to its first entry, and the right-to-left flag it
 * returns steers LogLine, LanguageName and Format. Those methods insert Unicode direction marks so
 * that timestamps, paths and numbers keep their order inside Arabic-script text, and Message
 * bundles both source strings with arguments so Format can translate first and substitute
 * afterwards.
 */
#nullable enable
using System.Collections.Generic;
using System.Linq;

namespace LorraTix.Launcher;

/// <summary>
/// The class holds no state apart from the Missing set. Every public member takes the language code
/// as a nullable string and resolves it again on each call, so one call may use a different
/// language from the next. Codes are compared exactly and case-sensitively everywhere, both in Find
/// and in the switch expressions of FromEnglish and LanguageName, so "EN" or "fa-IR" match no entry
/// and are handled like any other unknown code.
/// </summary>
public static class UiText
{
    /// <summary>
    /// RightToLeft is the only flag the rest of the class reads when it decides on direction marks
    /// and on which name to show for a language. NativeName is the language's name spelled in its
    /// own script. As a record, two instances with the same three values compare equal, but Find
    /// matches on Code alone and ignores the other two values.
    /// </summary>
    public sealed record Language(string Code, string NativeName, bool RightToLeft);

    /// <summary>
    /// The order matters in two ways. Find returns the first element whose Code matches, and it
    /// returns element 0, Persian, when nothing matches, so putting another entry first changes the
    /// fallback language and with it the default text direction. Only fa and ar are flagged
    /// right-to-left. This order differs from Table's column order, because FromEnglish maps codes
    /// to columns through its own switch, so a new language needs an entry here, a new switch arm
    /// there and a sixth column in every Table row.
    /// </summary>
    public static readonly Language[] Languages = new[]
    {
        new Language("fa", "فارسی", true), new Language("en", "English", false),
        new Language("ar", "العربية", true), new Language("it", "Italiano", false),
        new Language("de", "Deutsch", false), new Language("fr", "Français", false),
        new Language("es", "Español", false)
    };

    /// <summary>
    /// Array.Find returns null when no element has the requested code, and the ?? then substitutes
    /// Languages[0]. For example, Find("de") returns the Deutsch entry, while Find(null), Find("")
    /// and Find("EN") all return the Persian entry, because the comparison is ordinal and
    /// case-sensitive. The result is therefore never null, which lets IsRightToLeft and
    /// LanguageName read its properties without a check.
    /// </summary>
    public static Language Find(string? code) =>
        System.Array.Find(Languages, l => l.Code == code) ?? Languages[0];

    /// <summary>
    /// This inherits Find's fallback, so any code absent from Languages, null included, reports
    /// true because the Persian entry is right-to-left. IsRightToLeft("fa") and IsRightToLeft("ar")
    /// are true, while "en", "it", "de", "fr" and "es" give false.
    /// </summary>
    public static bool IsRightToLeft(string? code) => Find(code).RightToLeft;

    /// <summary>
    /// Persian is the one language whose text the caller supplies directly: the persian argument is
    /// returned untouched and never checked against Table. Every other code, including null and
    /// unknown codes, goes through FromEnglish with the English argument, so Text(null, p, e)
    /// returns e, not p. For example, Text("it", p, "Close") returns "Chiudi", and Text("fa", p,
    /// "Close") returns p exactly as passed.
    /// </summary>
    public static string Text(string? code, string persian, string english) =>
        code == "fa" ? persian : FromEnglish(code, english);

    // Other languages look the English text up in the table; phrases without a
    // translation stay in English and are recorded as missing.
    private static readonly HashSet<string> SameInEveryLanguage = new(System.StringComparer.Ordinal)
    {
        "LorraTix", "SHA-256", "Rust", "MiB", "GiB", "WPF + Rust", "Avalonia + Rust",
        "Windows", "Linux"
    };

    /// <summary>
    /// Holds the keys of phrases that were requested in a translated language but have no entry in
    /// Table. A HashSet drops repeats, so asking a thousand times for the same missing phrase
    /// leaves a single entry. The ordinal comparer keeps "Close" and "close" apart. Every read and
    /// write of the set in this class happens while holding a lock on the set itself, so
    /// FromEnglish may run on several threads at once. Nothing in this class removes entries, so
    /// the set only grows.
    /// </summary>
    private static readonly HashSet<string> Missing = new(System.StringComparer.Ordinal);

    /// <summary>
    /// This is the translation path for every code except Persian when reached through Text, and it
    /// can also be called directly. It returns the English text at once for "en" and "fa". It maps
    /// the other supported codes to a Table column, looks up the exact English string and returns
    /// that column's element; anything else falls through to the English text. For example,
    /// FromEnglish("fr", "Cancel") picks index 3 and returns "Annuler", while "Cancel " with a
    /// trailing space has no entry and comes back unchanged after being reported.
    /// </summary>
    public static string FromEnglish(string? code, string english)
    {
        // This matches against constants, so a null code matches neither and moves on to the
        // switch. English needs no lookup because the table keys are the English strings
        // themselves. Persian is also answered in English here, because Persian text only comes
        // from the persian argument of Text or the Fa field of a Message, never from this method.
        if (code is "en" or "fa") return english;
        // The column numbers follow Table's row layout (Arabic, Italian, German, French, Spanish),
        // not the order of Languages. Any other code, null included, gives -1. That value skips
        // both the lookup and the missing-phrase report below, so an unsupported code produces
        // English without any record in Missing.
        var index = code switch { "ar" => 0, "it" => 1, "de" => 2, "fr" => 3, "es" => 4, _ => -1 };
        // The lookup uses the dictionary's default string comparer, which is ordinal and
        // case-sensitive. The English text must therefore match a key character for character,
        // including trailing spaces, a "…" character versus three dots, and an embedded "\n".
        // Indexing assumes every row has five elements; a shorter row would throw
        // IndexOutOfRangeException for its missing columns. For example, "de" with "Speed: " gives
        // index 2 and returns "Geschwindigkeit: " with the trailing space kept, so callers can
        // append a value directly after it.
        if (index >= 0 && Table.TryGetValue(english, out var translated)) return translated[index];
        // Reached only when no translation exists. Text with no letters at all, such as "60%", "—"
        // or "{0}", is returned without a report, as is a whole string listed in
        // SameInEveryLanguage. That check compares the entire string, so "LorraTix " with a
        // trailing space would still be reported.
        if (index >= 0 && english.Any(char.IsLetter) && !SameInEveryLanguage.Contains(english))
            ReportMissing("en: " + english);
        // This is the shared fallback for unsupported codes and for phrases with no table entry,
        // whether or not they were reported. A null english is returned as null for "en", "fa" and
        // unknown codes. For the five supported codes it reaches TryGetValue, which throws
        // ArgumentNullException for a null key.
        return english;
    }

    /// <summary>
    /// Returns a new array copied under the same lock that ReportMissing takes, so a caller can
    /// enumerate or keep it while other threads go on adding. The copy is a snapshot, so phrases
    /// reported later are not in it. HashSet enumeration order is not defined, so sort the array if
    /// a stable listing is needed. Entries added by FromEnglish start with "en: ", for example "en:
    /// Cancel " for the trailing-space case.
    /// </summary>
    public static string[] MissingTranslations { get { lock (Missing) return Missing.ToArray(); } }

    /// <summary>
    /// This is public, so other code can record its own gaps. The key is stored exactly as given,
    /// without the "en: " prefix that FromEnglish adds, so a caller that wants its entries to line
    /// up with those must build the same prefix. Adding a key that is already present changes
    /// nothing. The lock is taken on the set itself, as in MissingTranslations, so a snapshot never
    /// sees the set in the middle of an update.
    /// </summary>
    public static void ReportMissing(string key) { lock (Missing) Missing.Add(key); }

    /// <summary>
    /// Tests each UTF-16 code unit against four ranges: the Arabic block U+0600–U+06FF, Arabic
    /// Supplement U+0750–U+077F, Arabic Presentation Forms-A U+FB50–U+FDFF, and U+FE70–U+FEFC
    /// within Presentation Forms-B. One matching character is enough, and Any stops scanning at the
    /// first one. Persian letters lie in the Arabic block, so Persian text counts, as do
    /// Arabic-Indic digits such as U+0661. For example, null and "" give false, "Report 2" gives
    /// false, and a file name with a single Persian letter gives true. Only the text is examined,
    /// never a language code.
    /// </summary>
    public static bool HasArabicScript(string? text) =>
        text is not null && text.Any(c => c is (>= '\u0600' and <= '\u06FF')
            or (>= '\u0750' and <= '\u077F') or (>= '\uFB50' and <= '\uFDFF') or (>= '\uFE70' and <= '\uFEFC'));

    /// <summary>
    /// Chooses the label for one entry of Languages as it should read inside an interface in the
    /// uiCode language. The result depends on just two flags: whether the interface is
    /// right-to-left, and whether the listed language is. Because IsRightToLeft falls back to
    /// Persian, a null or unknown uiCode counts as a right-to-left interface, so every language is
    /// then shown by its native name. The language argument is dereferenced without a check and
    /// must not be null.
    /// </summary>
    public static string LanguageName(string? uiCode, Language language)
    {
        // Either of two independent conditions leads to the native name, so the test is an OR. In
        // an Arabic or Persian interface every language keeps its own spelling, left-to-right ones
        // included. In any interface, a left-to-right language also keeps its own spelling.
        // Dropping the second operand would send left-to-right languages into the switches below,
        // where every one of them would come out as "Persian" or "Arabic" in some form.
        if (IsRightToLeft(uiCode) || !language.RightToLeft) return language.NativeName;
        // This is reached only for a right-to-left language shown in a left-to-right interface.
        // The outer test treats Persian specially and every other right-to-left language as
        // Arabic, which among the listed entries means exactly "ar". The inner switch picks the
        // word in the interface language, and its default arm supplies the English word, which
        // also covers "en". For example, uiCode "it" with the Arabic entry gives "Arabo", "es"
        // with the Persian entry gives "Persa", and "en" with the Persian entry gives "Persian".
        return language.Code == "fa"
            ? uiCode switch { "it" => "Persiano", "de" => "Persisch", "fr" => "Persan", "es" => "Persa", _ => "Persian" }
            : uiCode switch { "it" => "Arabo", "de" => "Arabisch", "fr" => "Arabe", "es" => "Árabe", _ => "Arabic" };
    }

    // In a right-to-left interface the timestamp is wrapped in left-to-right marks;
    // raw text is embedded left-to-right, other messages get a right-to-left mark.
    public static string LogLine(string? code, System.DateTime time, string? message, string? raw)
    {
        // The timestamp uses a custom pattern under the current culture. "HH" is a two-digit
        // 24-hour clock, so 9:05:03 p.m. prints as "[21:05:03]". Each ':' in a custom DateTime
        // format stands for the current culture's time separator rather than a literal colon. Only
        // hours, minutes and seconds are written; the date and any fraction of a second are
        // dropped.
        var stamp = $"[{time:HH:mm:ss}]";
        // Left-to-right interfaces get no direction marks. In both branches raw takes precedence
        // over message: when raw is non-null, message is ignored even if it is also set. With both
        // null, the interpolation renders the null as empty, giving "[21:05:03] " with a trailing
        // space. For example, code "de" with message "Ready" and raw null yields "[21:05:03]
        // Ready". The message is not translated here, so callers pass text that is already
        // localized.
        if (!IsRightToLeft(code)) return $"{stamp} {raw ?? message}";
        // The line is concatenated in this order: U+200E, the stamp, U+200E again, a space, then
        // the body. A message body gets a leading U+200F. A raw body is placed between U+202A
        // (left-to-right embedding) and U+202C (pop directional formatting), which closes the
        // embedding so it does not carry into text that follows the line. For example, code "ar"
        // with raw "C:\a\b.txt" gives U+200E "[21:05:03]" U+200E " " U+202A "C:\a\b.txt" U+202C. A
        // null message concatenates as empty, leaving only U+200F after the space.
        return "\u200E" + stamp + "\u200E " + (raw is null
            ? "\u200F" + message
            : "\u202A" + raw + "\u202C");
    }

    /// <summary>
    /// Maps each exact English phrase to five translations in the column order Arabic, Italian,
    /// German, French, Spanish, which matches FromEnglish's switch. Entries use indexer assignment,
    /// so a key written twice does not throw; the later row replaces the earlier one, and for "Time
    /// remaining" German yields "Verbleibende Zeit", not "Restzeit". Placeholders such as {0} and
    /// {1} must appear with the same numbers in every column. Format applies one argument array to
    /// whichever column is chosen, and string.Format throws FormatException for an index with no
    /// argument. Nothing in this class writes to the dictionary after initialization.
    /// </summary>
    private static readonly Dictionary<string, string[]> Table = new()
    {
        ["Fast, verified file transfer"] = new[] { "نقل ملفات سريع وموثوق", "Trasferimento file rapido e verificato", "Schnelle, geprüfte Dateiübertragung", "Transfert de fichiers rapide et vérifié", "Transferencia de archivos rápida y verificada" },
        ["File transfer"] = new[] { "نقل الملفات", "Trasferimento file", "Dateiübertragung", "Transfert de fichiers", "Transferencia de archivos" },
        ["Smaller window, down to 20% of the screen (Ctrl+-)"] = new[] { "تصغير النافذة حتى 20% من الشاشة (Ctrl+-)", "Finestra più piccola, fino al 20% dello schermo (Ctrl+-)", "Kleineres Fenster, bis 20 % des Bildschirms (Strg+-)", "Fenêtre plus petite, jusqu'à 20 % de l'écran (Ctrl+-)", "Ventana más pequeña, hasta el 20 % de la pantalla (Ctrl+-)" },
        ["Window size as a share of the screen width; back to 60% (Ctrl+0)"] = new[] { "حجم النافذة كنسبة من عرض الشاشة؛ العودة إلى 60% (Ctrl+0)", "Dimensione della finestra rispetto alla larghezza dello schermo; torna al 60% (Ctrl+0)", "Fenstergröße als Anteil der Bildschirmbreite; zurück auf 60 % (Strg+0)", "Taille de la fenêtre en part de la largeur de l'écran ; retour à 60 % (Ctrl+0)", "Tamaño de la ventana respecto al ancho de la pantalla; volver al 60 % (Ctrl+0)" },
        ["Larger window, up to 60% of the screen (Ctrl++)"] = new[] { "تكبير النافذة حتى 60% من الشاشة (Ctrl++)", "Finestra più grande, fino al 60% dello schermo (Ctrl++)", "Größeres Fenster, bis 60 % des Bildschirms (Strg++)", "Fenêtre plus grande, jusqu'à 60 % de l'écran (Ctrl++)", "Ventana más grande, hasta el 60 % de la pantalla (Ctrl++)" },
        ["Largest size (60% of the screen)"] = new[] { "أكبر حجم (60% من الشاشة)", "Dimensione massima (60% dello schermo)", "Größte Größe (60 % des Bildschirms)", "Taille maximale (60 % de l'écran)", "Tamaño máximo (60 % de la pantalla)" },
        ["Subscription"] = new[] { "الاشتراك", "Abbonamento", "Abonnement", "Abonnement", "Suscripción" },
        ["Subscribe"] = new[] { "اشترك", "Abbonati", "Abonnieren", "S'abonner", "Suscribirse" },
        ["Manage subscription"] = new[] { "إدارة الاشتراك", "Gestisci abbonamento", "Abonnement verwalten", "Gérer l'abonnement", "Gestionar suscripción" },
        ["Monthly — {0}"] = new[] { "شهري — {0}", "Mensile — {0}", "Monatlich — {0}", "Mensuel — {0}", "Mensual — {0}" },
        ["Yearly — {0} (save 11%)"] = new[] { "سنوي — {0} (وفّر 11%)", "Annuale — {0} (risparmi l'11%)", "Jährlich — {0} (11 % sparen)", "Annuel — {0} (11 % d'économie)", "Anual — {0} (ahorra un 11 %)" },
        ["Enter license key…"] = new[] { "إدخال مفتاح الترخيص…", "Inserisci chiave di licenza…", "Lizenzschlüssel eingeben…", "Saisir la clé de licence…", "Introducir clave de licencia…" },
        ["Check again"] = new[] { "تحقق مجددًا", "Verifica di nuovo", "Erneut prüfen", "Vérifier à nouveau", "Comprobar de nuevo" },
        ["Remove from this computer"] = new[] { "إزالة من هذا الحاسوب", "Rimuovi da questo computer", "Von diesem Computer entfernen", "Retirer de cet ordinateur", "Quitar de este ordenador" },
        ["LorraTix website"] = new[] { "موقع LorraTix", "Sito di LorraTix", "LorraTix-Website", "Site de LorraTix", "Sitio web de LorraTix" },
        ["License key"] = new[] { "مفتاح الترخيص", "Chiave di licenza", "Lizenzschlüssel", "Clé de licence", "Clave de licencia" },
        ["Enter the key you received after purchase:"] = new[] { "أدخل المفتاح الذي استلمته بعد الشراء:", "Inserisci la chiave ricevuta dopo l'acquisto:", "Geben Sie den Schlüssel ein, den Sie nach dem Kauf erhalten haben:", "Saisissez la clé reçue après l'achat :", "Introduce la clave que recibiste tras la compra:" },
        ["Activate"] = new[] { "تفعيل", "Attiva", "Aktivieren", "Activer", "Activar" },
        ["Subscription required"] = new[] { "الاشتراك مطلوب", "Abbonamento necessario", "Abonnement erforderlich", "Abonnement requis", "Suscripción necesaria" },
        ["The payment page opened in your browser. The subscription activates automatically after payment."] = new[] { "فُتحت صفحة الدفع في المتصفح. يُفعَّل الاشتراك تلقائيًا بعد الدفع.", "La pagina di pagamento si è aperta nel browser. L'abbonamento si attiva automaticamente dopo il pagamento.", "Die Zahlungsseite wurde im Browser geöffnet. Das Abo wird nach der Zahlung automatisch aktiviert.", "La page de paiement s'est ouverte dans le navigateur. L'abonnement s'active automatiquement après le paiement.", "La página de pago se abrió en el navegador. La suscripción se activa automáticamente tras el pago." },
        ["Subscription activated. Thank you!"] = new[] { "تم تفعيل الاشتراك. شكرًا لك!", "Abbonamento attivato. Grazie!", "Abo aktiviert. Vielen Dank!", "Abonnement activé. Merci !", "Suscripción activada. ¡Gracias!" },
        ["License key accepted."] = new[] { "تم قبول مفتاح الترخيص.", "Chiave di licenza accettata.", "Lizenzschlüssel akzeptiert.", "Clé de licence acceptée.", "Clave de licencia aceptada." },
        ["This computer was removed from the subscription."] = new[] { "تمت إزالة هذا الحاسوب من الاشتراك.", "Questo computer è stato rimosso dall'abbonamento.", "Dieser Computer wurde aus dem Abo entfernt.", "Cet ordinateur a été retiré de l'abonnement.", "Este ordenador se ha quitado de la suscripción." },
        ["Could not open the browser: {0}"] = new[] { "تعذّر فتح المتصفح: {0}", "Impossibile aprire il browser: {0}", "Browser konnte nicht geöffnet werden: {0}", "Impossible d'ouvrir le navigateur : {0}", "No se pudo abrir el navegador: {0}" },
        ["Engineering build — no subscription limits"] = new[] { "نسخة هندسية — دون قيود اشتراك", "Build di sviluppo — nessun limite di abbonamento", "Entwicklungsversion — keine Abo-Beschränkungen", "Version de développement — sans limite d'abonnement", "Versión de desarrollo — sin límites de suscripción" },
        ["Connect to the internet once to start your free 14-day trial."] = new[] { "اتصل بالإنترنت مرة واحدة لبدء التجربة المجانية لمدة 14 يومًا.", "Connettiti a Internet una volta per iniziare la prova gratuita di 14 giorni.", "Verbinden Sie sich einmal mit dem Internet, um die kostenlose 14-Tage-Testphase zu starten.", "Connectez-vous une fois à Internet pour commencer l'essai gratuit de 14 jours.", "Conéctate a Internet una vez para empezar la prueba gratuita de 14 días." },
        ["Trial: {0} days left"] = new[] { "الفترة التجريبية: متبقٍ {0} يوم", "Prova: {0} giorni rimasti", "Testphase: noch {0} Tage", "Essai : {0} jours restants", "Prueba: quedan {0} días" },
        ["Subscription active until {0}; it will not renew"] = new[] { "الاشتراك فعّال حتى {0} ولن يتجدد", "Abbonamento attivo fino al {0}; non verrà rinnovato", "Abo aktiv bis {0}; es wird nicht verlängert", "Abonnement actif jusqu'au {0} ; il ne sera pas renouvelé", "Suscripción activa hasta el {0}; no se renovará" },
        ["Yearly subscription active — renews {0}"] = new[] { "الاشتراك السنوي فعّال — يتجدد في {0}", "Abbonamento annuale attivo — rinnovo il {0}", "Jahresabo aktiv — Verlängerung am {0}", "Abonnement annuel actif — renouvellement le {0}", "Suscripción anual activa — se renueva el {0}" },
        ["Monthly subscription active — renews {0}"] = new[] { "الاشتراك الشهري فعّال — يتجدد في {0}", "Abbonamento mensile attivo — rinnovo il {0}", "Monatsabo aktiv — Verlängerung am {0}", "Abonnement mensuel actif — renouvellement le {0}", "Suscripción mensual activa — se renueva el {0}" },
        ["Connect to the internet to confirm your subscription."] = new[] { "اتصل بالإنترنت لتأكيد اشتراكك.", "Connettiti a Internet per confermare l'abbonamento.", "Verbinden Sie sich mit dem Internet, um Ihr Abo zu bestätigen.", "Connectez-vous à Internet pour confirmer votre abonnement.", "Conéctate a Internet para confirmar tu suscripción." },
        ["Your subscription has ended. Subscribe to keep copying."] = new[] { "انتهى اشتراكك. اشترك لمواصلة النسخ.", "Il tuo abbonamento è terminato. Abbonati per continuare a copiare.", "Ihr Abonnement ist beendet. Abonnieren Sie, um weiter zu kopieren.", "Votre abonnement est terminé. Abonnez-vous pour continuer à copier.", "Tu suscripción ha terminado. Suscríbete para seguir copiando." },
        ["Your trial has ended. Subscribe to keep copying."] = new[] { "انتهت الفترة التجريبية. اشترك لمواصلة النسخ.", "La prova è terminata. Abbonati per continuare a copiare.", "Die Testphase ist beendet. Abonnieren Sie, um weiter zu kopieren.", "Votre essai est terminé. Abonnez-vous pour continuer à copier.", "Tu prueba ha terminado. Suscríbete para seguir copiando." },
        ["The key is not valid."] = new[] { "المفتاح غير صالح.", "La chiave non è valida.", "Der Schlüssel ist ungültig.", "La clé n'est pas valide.", "La clave no es válida." },
        ["This key was not found."] = new[] { "لم يُعثر على هذا المفتاح.", "Chiave non trovata.", "Dieser Schlüssel wurde nicht gefunden.", "Cette clé est introuvable.", "No se encontró esta clave." },
        ["This subscription is not active."] = new[] { "هذا الاشتراك غير فعّال.", "Questo abbonamento non è attivo.", "Dieses Abo ist nicht aktiv.", "Cet abonnement n'est pas actif.", "Esta suscripción no está activa." },
        ["This key is already used on 3 computers. Remove it from one of them first."] = new[] { "هذا المفتاح مستخدم على 3 حواسيب. أزله من أحدها أولًا.", "Questa chiave è già usata su 3 computer. Rimuovila prima da uno di essi.", "Dieser Schlüssel wird bereits auf 3 Computern verwendet. Entfernen Sie ihn zuerst von einem davon.", "Cette clé est déjà utilisée sur 3 ordinateurs. Retirez-la d'abord de l'un d'eux.", "Esta clave ya se usa en 3 ordenadores. Quítala primero de uno de ellos." },
        ["Could not reach the subscription server. Check your internet connection."] = new[] { "تعذّر الوصول إلى خادم الاشتراك. تحقق من اتصالك بالإنترنت.", "Impossibile raggiungere il server degli abbonamenti. Controlla la connessione a Internet.", "Der Abo-Server ist nicht erreichbar. Prüfen Sie Ihre Internetverbindung.", "Impossible de joindre le serveur d'abonnement. Vérifiez votre connexion Internet.", "No se pudo contactar con el servidor de suscripciones. Comprueba tu conexión a Internet." },
        ["A subscription is already active on this computer."] = new[] { "يوجد اشتراك فعّال على هذا الحاسوب بالفعل.", "Su questo computer è già attivo un abbonamento.", "Auf diesem Computer ist bereits ein Abo aktiv.", "Un abonnement est déjà actif sur cet ordinateur.", "Ya hay una suscripción activa en este ordenador." },
        ["Subscriptions are not available yet."] = new[] { "الاشتراكات غير متاحة بعد.", "Gli abbonamenti non sono ancora disponibili.", "Abos sind noch nicht verfügbar.", "Les abonnements ne sont pas encore disponibles.", "Las suscripciones aún no están disponibles." },
        ["Subscription server error: {0}"] = new[] { "خطأ في خادم الاشتراك: {0}", "Errore del server degli abbonamenti: {0}", "Fehler des Abo-Servers: {0}", "Erreur du serveur d'abonnement : {0}", "Error del servidor de suscripciones: {0}" },
        ["Text report"] = new[] { "تقرير نصي", "Rapporto di testo", "Textbericht", "Rapport texte", "Informe de texto" },
        ["Minimize"] = new[] { "تصغير", "Riduci a icona", "Minimieren", "Réduire", "Minimizar" },
        ["Close"] = new[] { "إغلاق", "Chiudi", "Schließen", "Fermer", "Cerrar" },
        ["Language"] = new[] { "اللغة", "Lingua", "Sprache", "Langue", "Idioma" },
        ["Status"] = new[] { "الحالة", "Stato", "Status", "État", "Estado" },
        ["Shortcuts"] = new[] { "اختصارات", "Scorciatoie", "Verknüpfungen", "Raccourcis", "Accesos directos" },
        ["Source"] = new[] { "المصدر", "Origine", "Quelle", "Source", "Origen" },
        ["Destination"] = new[] { "الوجهة", "Destinazione", "Ziel", "Destination", "Destino" },
        ["Transfer queue"] = new[] { "قائمة النقل", "Coda di trasferimento", "Übertragungswarteschlange", "File de transfert", "Cola de transferencia" },
        ["Activity log"] = new[] { "سجل الأحداث", "Registro attività", "Aktivitätsprotokoll", "Journal d'activité", "Registro de actividad" },
        ["Source — files and folders"] = new[] { "المصدر — الملفات والمجلدات", "Origine — file e cartelle", "Quelle — Dateien und Ordner", "Source — fichiers et dossiers", "Origen — archivos y carpetas" },
        ["Choose source folder"] = new[] { "اختيار مجلد المصدر", "Scegli la cartella di origine", "Quellordner wählen", "Choisir le dossier source", "Elegir la carpeta de origen" },
        ["Add files"] = new[] { "إضافة ملفات", "Aggiungi file", "Dateien hinzufügen", "Ajouter des fichiers", "Añadir archivos" },
        ["Add folder"] = new[] { "إضافة مجلد", "Aggiungi cartella", "Ordner hinzufügen", "Ajouter un dossier", "Añadir carpeta" },
        ["Add drive"] = new[] { "إضافة قرص", "Aggiungi unità", "Laufwerk hinzufügen", "Ajouter un lecteur", "Añadir unidad" },
        ["Copy the whole content of a drive into one folder"] = new[] { "نسخ محتوى القرص بالكامل إلى مجلد واحد", "Copia l'intero contenuto di un'unità in una cartella", "Den gesamten Inhalt eines Laufwerks in einen Ordner kopieren", "Copier tout le contenu d'un lecteur dans un dossier", "Copiar todo el contenido de una unidad en una carpeta" },
        ["Clear source"] = new[] { "مسح المصدر", "Cancella origine", "Quelle leeren", "Effacer la source", "Borrar origen" },
        ["Destination — save location"] = new[] { "الوجهة — مكان الحفظ", "Destinazione — posizione di salvataggio", "Ziel — Speicherort", "Destination — emplacement d'enregistrement", "Destino — ubicación de guardado" },
        ["Choose destination folder"] = new[] { "اختيار مجلد الوجهة", "Scegli la cartella di destinazione", "Zielordner wählen", "Choisir le dossier de destination", "Elegir la carpeta de destino" },
        ["Choose folder"] = new[] { "اختيار مجلد", "Scegli cartella", "Ordner wählen", "Choisir un dossier", "Elegir carpeta" },
        ["Open destination"] = new[] { "فتح الوجهة", "Apri destinazione", "Ziel öffnen", "Ouvrir la destination", "Abrir destino" },
        ["Analyze path"] = new[] { "تحليل المسار", "Analizza percorso", "Pfad analysieren", "Analyser le chemin", "Analizar ruta" },
        ["Fast copy"] = new[] { "نسخ سريع", "Copia rapida", "Schnell kopieren", "Copie rapide", "Copia rápida" },
        ["Fast move"] = new[] { "نقل سريع", "Spostamento rapido", "Schnell verschieben", "Déplacement rapide", "Mover rápido" },
        ["Start queue"] = new[] { "تشغيل القائمة", "Avvia coda", "Warteschlange starten", "Lancer la file", "Iniciar cola" },
        ["Pause after file"] = new[] { "إيقاف مؤقت بعد الملف", "Pausa dopo il file", "Nach Datei pausieren", "Pause après le fichier", "Pausar tras el archivo" },
        ["Resume"] = new[] { "استئناف", "Riprendi", "Fortsetzen", "Reprendre", "Reanudar" },
        ["Cancel after file"] = new[] { "إلغاء بعد الملف", "Annulla dopo il file", "Nach Datei abbrechen", "Annuler après le fichier", "Cancelar tras el archivo" },
        ["Transfer progress"] = new[] { "تقدم النقل", "Avanzamento", "Fortschritt", "Progression", "Progreso" },
        ["Speed"] = new[] { "السرعة", "Velocità", "Geschwindigkeit", "Vitesse", "Velocidad" },
        ["Transferred"] = new[] { "المنقول", "Trasferiti", "Übertragen", "Transféré", "Transferido" },
        ["Elapsed"] = new[] { "الوقت المنقضي", "Trascorso", "Vergangen", "Écoulé", "Transcurrido" },
        ["Time remaining"] = new[] { "الوقت المتبقي", "Tempo rimanente", "Restzeit", "Temps restant", "Tiempo restante" },
        ["Statistics & storage"] = new[] { "الإحصاءات والتخزين", "Statistiche e spazio", "Statistik & Speicher", "Statistiques et stockage", "Estadísticas y almacenamiento" },
        ["Compare"] = new[] { "مقارنة", "Confronta", "Vergleichen", "Comparer", "Comparar" },
        ["Requeue selected"] = new[] { "إعادة المحدد إلى القائمة", "Rimetti in coda", "Erneut einreihen", "Remettre en file", "Volver a poner en cola" },
        ["Remove selected"] = new[] { "حذف المحدد", "Rimuovi selezionato", "Auswahl entfernen", "Supprimer la sélection", "Quitar seleccionado" },
        ["Save report"] = new[] { "حفظ التقرير", "Salva rapporto", "Bericht speichern", "Enregistrer le rapport", "Guardar informe" },
        ["Clear display"] = new[] { "مسح العرض", "Pulisci", "Anzeige leeren", "Effacer l'affichage", "Limpiar" },
        ["Operation"] = new[] { "العملية", "Operazione", "Vorgang", "Opération", "Operación" },
        ["Size"] = new[] { "الحجم", "Dimensione", "Größe", "Taille", "Tamaño" },
        ["Progress"] = new[] { "التقدم", "Avanzamento", "Fortschritt", "Progression", "Progreso" },
        ["Appearance"] = new[] { "المظهر", "Aspetto", "Darstellung", "Apparence", "Apariencia" },
        ["Light"] = new[] { "فاتح", "Chiaro", "Hell", "Clair", "Claro" },
        ["Night"] = new[] { "ليلي", "Notte", "Nacht", "Nuit", "Noche" },
        ["Background image"] = new[] { "صورة الخلفية", "Immagine di sfondo", "Hintergrundbild", "Image d'arrière-plan", "Imagen de fondo" },
        ["Card shadows"] = new[] { "ظلال البطاقات", "Ombre schede", "Kartenschatten", "Ombres des cartes", "Sombras de tarjetas" },
        ["Compact sidebar"] = new[] { "شريط جانبي مضغوط", "Barra laterale compatta", "Kompakte Seitenleiste", "Barre latérale compacte", "Barra lateral compacta" },
        ["Alert sounds"] = new[] { "أصوات التنبيه", "Suoni di avviso", "Hinweistöne", "Sons d'alerte", "Sonidos de aviso" },
        ["Window opacity"] = new[] { "شفافية النافذة", "Opacità finestra", "Fensterdeckkraft", "Opacité de la fenêtre", "Opacidad de la ventana" },
        ["Theme colour"] = new[] { "لون السمة", "Colore del tema", "Themenfarbe", "Couleur du thème", "Color del tema" },
        ["Night mode"] = new[] { "الوضع الليلي", "Modalità notte", "Nachtmodus", "Mode nuit", "Modo noche" },
        ["Light mode"] = new[] { "الوضع الفاتح", "Modalità chiara", "Heller Modus", "Mode clair", "Modo claro" },
        ["Show the full sidebar"] = new[] { "عرض الشريط الجانبي كاملاً", "Mostra la barra laterale completa", "Ganze Seitenleiste anzeigen", "Afficher toute la barre latérale", "Mostrar la barra lateral completa" },
        ["Verify SHA-256 after transfer"] = new[] { "التحقق بـ SHA-256 بعد النقل", "Verifica SHA-256 dopo il trasferimento", "SHA-256 nach der Übertragung prüfen", "Vérifier SHA-256 après le transfert", "Verificar SHA-256 tras la transferencia" },
        ["Engine mode and SHA-256 verification apply to items added to the queue from now on."] = new[] { "يُطبَّق وضع المحرك والتحقق بـ SHA-256 على العناصر التي تُضاف إلى القائمة من الآن.", "Modalità motore e verifica SHA-256 valgono per gli elementi aggiunti alla coda da ora in poi.", "Modus und SHA-256-Prüfung gelten für Einträge, die ab jetzt hinzugefügt werden.", "Le mode et la vérification SHA-256 s'appliquent aux éléments ajoutés à partir de maintenant.", "El modo y la verificación SHA-256 se aplican a los elementos añadidos a partir de ahora." },
        ["Autostart"] = new[] { "تشغيل تلقائي", "Avvio automatico", "Autostart", "Démarrage auto", "Inicio automático" },
        ["Start with Windows"] = new[] { "التشغيل مع Windows", "Avvia con Windows", "Mit Windows starten", "Démarrer avec Windows", "Iniciar con Windows" },
        ["Start at login"] = new[] { "التشغيل عند تسجيل الدخول", "Avvia all'accesso", "Beim Anmelden starten", "Démarrer à la connexion", "Iniciar al iniciar sesión" },
        ["About"] = new[] { "حول", "Informazioni", "Info", "À propos", "Acerca de" },
        ["Version"] = new[] { "الإصدار", "Versione", "Version", "Version", "Versión" },
        ["Digital signature"] = new[] { "التوقيع الرقمي", "Firma digitale", "Digitale Signatur", "Signature numérique", "Firma digital" },
        ["Unsigned"] = new[] { "غير موقّع", "Non firmato", "Unsigniert", "Non signé", "Sin firma" },
        ["Transfer engine"] = new[] { "محرك النقل", "Motore di trasferimento", "Übertragungsmodul", "Moteur de transfert", "Motor de transferencia" },
        ["Add a file or folder to the queue to begin."] = new[] { "أضف ملفاً أو مجلداً إلى القائمة للبدء.", "Aggiungi un file o una cartella alla coda per iniziare.", "Fügen Sie eine Datei oder einen Ordner hinzu, um zu beginnen.", "Ajoutez un fichier ou un dossier à la file pour commencer.", "Añada un archivo o una carpeta a la cola para empezar." },
        ["Ready"] = new[] { "جاهز", "Pronto", "Bereit", "Prêt", "Listo" },
        ["Ready for verified transfer"] = new[] { "جاهز للنقل الآمن", "Pronto per il trasferimento verificato", "Bereit für geprüfte Übertragung", "Prêt pour un transfert vérifié", "Listo para una transferencia verificada" },
        ["Destination space: "] = new[] { "مساحة الوجهة: ", "Spazio destinazione: ", "Freier Zielspeicher: ", "Espace de destination : ", "Espacio en destino: " },
        ["App memory: "] = new[] { "ذاكرة البرنامج: ", "Memoria app: ", "App-Speicher: ", "Mémoire de l'app : ", "Memoria de la app: " },
        ["Queue jobs: "] = new[] { "عناصر القائمة: ", "Elementi in coda: ", "Einträge: ", "Éléments en file : ", "Elementos en cola: " },
        ["Completed: "] = new[] { "مكتمل: ", "Completati: ", "Abgeschlossen: ", "Terminés : ", "Completados: " },
        ["Failed: "] = new[] { "فشل: ", "Non riusciti: ", "Fehlgeschlagen: ", "Échecs : ", "Fallidos: " },
        ["Changes are saved automatically."] = new[] { "تُحفظ التغييرات تلقائياً.", "Le modifiche vengono salvate automaticamente.", "Änderungen werden automatisch gespeichert.", "Les modifications sont enregistrées automatiquement.", "Los cambios se guardan automáticamente." },
        ["✓ Settings saved."] = new[] { "✓ تم حفظ الإعدادات.", "✓ Impostazioni salvate.", "✓ Einstellungen gespeichert.", "✓ Réglages enregistrés.", "✓ Ajustes guardados." },
        ["Settings could not be saved."] = new[] { "تعذّر حفظ الإعدادات.", "Impossibile salvare le impostazioni.", "Einstellungen konnten nicht gespeichert werden.", "Impossible d'enregistrer les réglages.", "No se pudieron guardar los ajustes." },
        ["Verify with"] = new[] { "التحقق باستخدام", "Verifica con", "Prüfen mit", "Vérifier avec", "Verificar con" },
        ["This subscription was activated with a key and has no Stripe payment, so there is nothing to manage. It stays valid until the date shown."] = new[] { "تم تفعيل هذا الاشتراك بمفتاح ولا يوجد له دفع عبر Stripe، لذلك لا يوجد ما يمكن إدارته. يبقى صالحًا حتى التاريخ المعروض.", "Questo abbonamento è stato attivato con una chiave e non ha pagamenti Stripe, quindi non c'è nulla da gestire. Resta valido fino alla data indicata.", "Dieses Abonnement wurde mit einem Schlüssel aktiviert und hat keine Stripe-Zahlung, daher gibt es nichts zu verwalten. Es bleibt bis zum angezeigten Datum gültig.", "Cet abonnement a été activé avec une clé et n'a pas de paiement Stripe : il n'y a rien à gérer. Il reste valable jusqu'à la date indiquée.", "Esta suscripción se activó con una clave y no tiene pago en Stripe, así que no hay nada que gestionar. Sigue siendo válida hasta la fecha indicada." },
        ["Sign in to LorraTix"] = new[] { "تسجيل الدخول إلى LorraTix", "Accedi a LorraTix", "Bei LorraTix anmelden", "Se connecter à LorraTix", "Iniciar sesión en LorraTix" },
        ["Sign in with your Google account to use LorraTix."] = new[] { "سجّل الدخول بحساب Google لاستخدام LorraTix.", "Accedi con il tuo account Google per usare LorraTix.", "Melden Sie sich mit Ihrem Google-Konto an, um LorraTix zu nutzen.", "Connectez-vous avec votre compte Google pour utiliser LorraTix.", "Inicia sesión con tu cuenta de Google para usar LorraTix." },
        ["Continue with Google"] = new[] { "المتابعة باستخدام Google", "Continua con Google", "Weiter mit Google", "Continuer avec Google", "Continuar con Google" },
        ["Sign in with Google"] = new[] { "تسجيل الدخول باستخدام Google", "Accedi con Google", "Mit Google anmelden", "Se connecter avec Google", "Iniciar sesión con Google" },
        ["The sign-in page opened in your browser. Choose your Google account. This code must match the one on that page:"] = new[] { "فُتحت صفحة تسجيل الدخول في المتصفح. اختر حساب Google. يجب أن يطابق هذا الرمز الرمز الموجود في تلك الصفحة:", "La pagina di accesso si è aperta nel browser. Scegli il tuo account Google. Questo codice deve coincidere con quello della pagina:", "Die Anmeldeseite wurde im Browser geöffnet. Wählen Sie Ihr Google-Konto. Dieser Code muss mit dem auf der Seite übereinstimmen:", "La page de connexion s'est ouverte dans le navigateur. Choisissez votre compte Google. Ce code doit être identique à celui de la page :", "La página de inicio de sesión se abrió en el navegador. Elige tu cuenta de Google. Este código debe coincidir con el de esa página:" },
        ["Sign-in did not finish in time. Press “Continue with Google” again."] = new[] { "لم يكتمل تسجيل الدخول في الوقت المحدد. اضغط «المتابعة باستخدام Google» مرة أخرى.", "L'accesso non è stato completato in tempo. Premi di nuovo «Continua con Google».", "Die Anmeldung wurde nicht rechtzeitig abgeschlossen. Klicken Sie erneut auf „Weiter mit Google“.", "La connexion n'a pas abouti à temps. Appuyez de nouveau sur « Continuer avec Google ».", "El inicio de sesión no terminó a tiempo. Pulsa de nuevo «Continuar con Google»." },
        ["Sign out of Google"] = new[] { "تسجيل الخروج من Google", "Esci da Google", "Von Google abmelden", "Se déconnecter de Google", "Cerrar sesión de Google" },
        ["Signed out of Google."] = new[] { "تم تسجيل الخروج من Google.", "Disconnesso da Google.", "Von Google abgemeldet.", "Déconnecté de Google.", "Sesión de Google cerrada." },
        ["Sign in with your Google account first to copy and move."] = new[] { "سجّل الدخول بحساب Google أولًا للنسخ والنقل.", "Accedi prima con il tuo account Google per copiare e spostare.", "Melden Sie sich zuerst mit Ihrem Google-Konto an, um zu kopieren und zu verschieben.", "Connectez-vous d'abord avec votre compte Google pour copier et déplacer.", "Inicia sesión primero con tu cuenta de Google para copiar y mover." },
        ["Google sign-in opened in the browser; check code: {0}"] = new[] { "فُتح تسجيل الدخول عبر Google في المتصفح؛ رمز التحقق: {0}", "Accesso con Google aperto nel browser; codice di verifica: {0}", "Google-Anmeldung im Browser geöffnet; Prüfcode: {0}", "Connexion Google ouverte dans le navigateur ; code de vérification : {0}", "Inicio de sesión de Google abierto en el navegador; código de verificación: {0}" },
        ["Signed in with Google: {0}"] = new[] { "تم تسجيل الدخول باستخدام Google: {0}", "Accesso con Google: {0}", "Mit Google angemeldet: {0}", "Connecté avec Google : {0}", "Sesión iniciada con Google: {0}" },
        ["This sign-in expired. Please try again."] = new[] { "انتهت صلاحية تسجيل الدخول هذا. حاول مرة أخرى.", "Questo accesso è scaduto. Riprova.", "Diese Anmeldung ist abgelaufen. Bitte erneut versuchen.", "Cette connexion a expiré. Réessayez.", "Este inicio de sesión ha caducado. Inténtalo de nuevo." },
        ["Enter licence"] = new[] { "إدخال الترخيص", "Inserisci licenza", "Lizenz eingeben", "Saisir la licence", "Introducir licencia" },
        ["Check files after transfer"] = new[] { "التحقق من الملفات بعد النقل", "Verifica i file dopo il trasferimento", "Dateien nach der Übertragung prüfen", "Vérifier les fichiers après le transfert", "Comprobar los archivos tras la transferencia" },
        ["Skip files with errors"] = new[] { "تخطي الملفات التي بها أخطاء", "Salta i file con errori", "Dateien mit Fehlern überspringen", "Ignorer les fichiers en erreur", "Omitir archivos con errores" },
        ["Wait for reconnect (10 min)"] = new[] { "الانتظار حتى إعادة الاتصال (10 دقائق)", "Attendi la riconnessione (10 min)", "Auf Wiederverbindung warten (10 Min.)", "Attendre la reconnexion (10 min)", "Esperar la reconexión (10 min)" },
        ["Save transfer report (HTML)"] = new[] { "حفظ تقرير النقل (HTML)", "Salva report di trasferimento (HTML)", "Übertragungsbericht speichern (HTML)", "Enregistrer le rapport de transfert (HTML)", "Guardar informe de transferencia (HTML)" },
        ["Completed; some files were skipped"] = new[] { "اكتمل؛ تم تخطي بعض الملفات", "Completato; alcuni file sono stati saltati", "Abgeschlossen; einige Dateien wurden übersprungen", "Terminé ; certains fichiers ont été ignorés", "Completado; se omitieron algunos archivos" },
        ["Completed with skipped files: {0}"] = new[] { "اكتمل مع ملفات متخطاة: {0}", "Completato con file saltati: {0}", "Abgeschlossen, Dateien übersprungen: {0}", "Terminé avec des fichiers ignorés : {0}", "Completado con archivos omitidos: {0}" },
        ["This processor has hardware SHA-256; files are verified with SHA-256 (fastest on this computer)."] = new[] { "يدعم هذا المعالج SHA-256 في العتاد؛ يتم التحقق من الملفات باستخدام SHA-256 (الأسرع على هذا الحاسوب).", "Questo processore ha SHA-256 hardware; i file vengono verificati con SHA-256 (il più veloce su questo computer).", "Dieser Prozessor hat Hardware-SHA-256; Dateien werden mit SHA-256 geprüft (am schnellsten auf diesem Computer).", "Ce processeur prend en charge SHA-256 matériel ; les fichiers sont vérifiés avec SHA-256 (le plus rapide sur cet ordinateur).", "Este procesador tiene SHA-256 por hardware; los archivos se verifican con SHA-256 (lo más rápido en este equipo)." },
        ["This processor has no hardware SHA-256; files are verified with BLAKE3 (fastest on this computer)."] = new[] { "لا يدعم هذا المعالج SHA-256 في العتاد؛ يتم التحقق من الملفات باستخدام BLAKE3 (الأسرع على هذا الحاسوب).", "Questo processore non ha SHA-256 hardware; i file vengono verificati con BLAKE3 (il più veloce su questo computer).", "Dieser Prozessor hat kein Hardware-SHA-256; Dateien werden mit BLAKE3 geprüft (am schnellsten auf diesem Computer).", "Ce processeur ne prend pas en charge SHA-256 matériel ; les fichiers sont vérifiés avec BLAKE3 (le plus rapide sur cet ordinateur).", "Este procesador no tiene SHA-256 por hardware; los archivos se verifican con BLAKE3 (lo más rápido en este equipo)." },
        ["The name was already taken; both are kept: {0}"] = new[] { "الاسم موجود مسبقًا؛ تم الاحتفاظ بالاثنين: {0}", "Il nome era già usato; sono stati mantenuti entrambi: {0}", "Der Name war bereits vergeben; beide wurden behalten: {0}", "Le nom existait déjà ; les deux sont conservés : {0}", "El nombre ya existía; se conservan ambos: {0}" },
        ["{0} item(s) are waiting; they start by themselves after the current transfer."] = new[] { "{0} عنصر في الانتظار؛ يبدأ تلقائيًا بعد النقل الحالي.", "{0} elementi in attesa; partono da soli dopo il trasferimento attuale.", "{0} Element(e) warten; sie starten nach der aktuellen Übertragung von selbst.", "{0} élément(s) en attente ; ils démarrent seuls après le transfert en cours.", "{0} elemento(s) en espera; empiezan solos después de la transferencia actual." },
        ["Close this window (the transfer continues)"] = new[] { "إغلاق هذه النافذة (يستمر النقل)", "Chiudi questa finestra (il trasferimento continua)", "Dieses Fenster schließen (die Übertragung läuft weiter)", "Fermer cette fenêtre (le transfert continue)", "Cerrar esta ventana (la transferencia continúa)" },
        ["Pause"] = new[] { "إيقاف مؤقت", "Pausa", "Anhalten", "Pause", "Pausa" },
        ["Resume"] = new[] { "متابعة", "Riprendi", "Fortsetzen", "Reprendre", "Reanudar" },
        ["Fewer details"] = new[] { "تفاصيل أقل", "Meno dettagli", "Weniger Details", "Moins de détails", "Menos detalles" },
        ["More details"] = new[] { "تفاصيل أكثر", "Più dettagli", "Mehr Details", "Plus de détails", "Más detalles" },
        ["Moving {0} item(s) from "] = new[] { "جارٍ نقل {0} عنصر من ", "Spostamento di {0} elementi da ", "{0} Element(e) werden verschoben von ", "Déplacement de {0} élément(s) de ", "Moviendo {0} elemento(s) de " },
        ["Copying {0} item(s) from "] = new[] { "جارٍ نسخ {0} عنصر من ", "Copia di {0} elementi da ", "{0} Element(e) werden kopiert von ", "Copie de {0} élément(s) de ", "Copiando {0} elemento(s) de " },
        [" to "] = new[] { " إلى ", " a ", " nach ", " vers ", " a " },
        ["{0} complete"] = new[] { "اكتمل {0}", "{0} completato", "{0} abgeschlossen", "{0} terminé", "{0} completado" },
        ["complete"] = new[] { "مكتمل", "completato", "abgeschlossen", "terminé", "completado" },
        ["Speed: "] = new[] { "السرعة: ", "Velocità: ", "Geschwindigkeit: ", "Vitesse : ", "Velocidad: " },
        ["Name:"] = new[] { "الاسم:", "Nome:", "Name:", "Nom :", "Nombre:" },
        ["Time remaining:"] = new[] { "الوقت المتبقي:", "Tempo rimanente:", "Verbleibende Zeit:", "Temps restant :", "Tiempo restante:" },
        ["Items remaining:"] = new[] { "العناصر المتبقية:", "Elementi rimanenti:", "Verbleibende Elemente:", "Éléments restants :", "Elementos restantes:" },
        ["copied "] = new[] { "تم نسخ ", "copiati ", "kopiert ", "copié ", "copiado " },
        ["Done"] = new[] { "تم", "Fatto", "Fertig", "Terminé", "Hecho" },
        ["Calculating…"] = new[] { "جارٍ الحساب…", "Calcolo in corso…", "Wird berechnet…", "Calcul en cours…", "Calculando…" },
        ["About {0} seconds"] = new[] { "حوالي {0} ثانية", "Circa {0} secondi", "Etwa {0} Sekunden", "Environ {0} secondes", "Unos {0} segundos" },
        ["About {0} minutes"] = new[] { "حوالي {0} دقيقة", "Circa {0} minuti", "Etwa {0} Minuten", "Environ {0} minutes", "Unos {0} minutos" },
        ["About {0} hours {1} minutes"] = new[] { "حوالي {0} ساعة و{1} دقيقة", "Circa {0} ore e {1} minuti", "Etwa {0} Std. {1} Min.", "Environ {0} h {1} min", "Unas {0} h {1} min" },
        ["Transfer error"] = new[] { "خطأ في النقل", "Errore di trasferimento", "Übertragungsfehler", "Erreur de transfert", "Error de transferencia" },
        ["Copying files"] = new[] { "نسخ الملفات", "Copia dei file", "Dateien werden kopiert", "Copie des fichiers", "Copiando archivos" },
        ["Moving files"] = new[] { "نقل الملفات", "Spostamento dei file", "Dateien werden verschoben", "Déplacement des fichiers", "Moviendo archivos" },
        ["Copy finished"] = new[] { "اكتمل النسخ", "Copia completata", "Kopieren abgeschlossen", "Copie terminée", "Copia terminada" },
        ["Minimize"] = new[] { "تصغير", "Riduci a icona", "Minimieren", "Réduire", "Minimizar" },
        ["Error"] = new[] { "خطأ", "Errore", "Fehler", "Erreur", "Error" },
        ["Close"] = new[] { "إغلاق", "Chiudi", "Schließen", "Fermer", "Cerrar" },
        ["The transfer did not finish."] = new[] { "لم يكتمل النقل.", "Il trasferimento non è terminato.", "Die Übertragung wurde nicht beendet.", "Le transfert n'a pas abouti.", "La transferencia no terminó." },
        ["Destination: "] = new[] { "الوجهة: ", "Destinazione: ", "Ziel: ", "Destination : ", "Destino: " },
        ["Speed"] = new[] { "السرعة", "Velocità", "Geschwindigkeit", "Vitesse", "Velocidad" },
        ["Time remaining"] = new[] { "الوقت المتبقي", "Tempo rimanente", "Verbleibende Zeit", "Temps restant", "Tiempo restante" },
        ["Moving {0} item(s) to "] = new[] { "نقل {0} عنصر إلى ", "Spostamento di {0} elementi in ", "{0} Element(e) werden verschoben nach ", "Déplacement de {0} élément(s) vers ", "Moviendo {0} elemento(s) a " },
        ["Copying {0} item(s) to "] = new[] { "نسخ {0} عنصر إلى ", "Copia di {0} elementi in ", "{0} Element(e) werden kopiert nach ", "Copie de {0} élément(s) vers ", "Copiando {0} elemento(s) a " },
        ["Paused"] = new[] { "متوقف مؤقتًا", "In pausa", "Angehalten", "En pause", "En pausa" },
        ["Moving files…"] = new[] { "جارٍ نقل الملفات…", "Spostamento dei file…", "Dateien werden verschoben…", "Déplacement des fichiers…", "Moviendo archivos…" },
        ["Copying files…"] = new[] { "جارٍ نسخ الملفات…", "Copia dei file…", "Dateien werden kopiert…", "Copie des fichiers…", "Copiando archivos…" },
        ["Time left "] = new[] { "الوقت المتبقي ", "Tempo rimanente ", "Restzeit ", "Temps restant ", "Tiempo restante " },
        ["Move finished"] = new[] { "اكتمل النقل", "Spostamento completato", "Verschieben abgeschlossen", "Déplacement terminé", "Movimiento terminado" },
        ["Copy window"] = new[] { "نافذة النسخ", "Finestra di copia", "Kopierfenster", "Fenêtre de copie", "Ventana de copia" },
        ["Compact"] = new[] { "مضغوطة", "Compatta", "Kompakt", "Compacte", "Compacta" },
        ["Large ring"] = new[] { "حلقة كبيرة", "Anello grande", "Großer Ring", "Grand anneau", "Anillo grande" },
        ["Windows style"] = new[] { "بنمط Windows", "Stile Windows", "Windows-Stil", "Style Windows", "Estilo Windows" },
        ["No window"] = new[] { "بدون نافذة", "Nessuna finestra", "Kein Fenster", "Aucune fenêtre", "Sin ventana" },
        ["Gallery of 36 themes…"] = new[] { "معرض 36 قالبًا…", "Galleria di 36 temi…", "Galerie mit 36 Designs…", "Galerie de 36 thèmes…", "Galería de 36 temas…" },
        ["Theme: "] = new[] { "القالب: ", "Tema: ", "Design: ", "Thème : ", "Tema: " },
        ["change…"] = new[] { "تغيير…", "cambia…", "ändern…", "modifier…", "cambiar…" },
        ["Copy window theme"] = new[] { "قالب نافذة النسخ", "Tema della finestra di copia", "Design des Kopierfensters", "Thème de la fenêtre de copie", "Tema de la ventana de copia" },
        ["Click a theme to use it for the next copies from Explorer."] = new[] { "انقر على قالب لاستخدامه في عمليات النسخ التالية من المستكشف.", "Fai clic su un tema per usarlo nelle prossime copie da Esplora file.", "Klicken Sie auf ein Design, um es für die nächsten Kopien aus dem Explorer zu verwenden.", "Cliquez sur un thème pour l'utiliser lors des prochaines copies depuis l'Explorateur.", "Haz clic en un tema para usarlo en las próximas copias desde el Explorador." },
        ["Basic"] = new[] { "أساسي", "Base", "Einfach", "De base", "Básico" },
        ["Collection {0}"] = new[] { "المجموعة {0}", "Raccolta {0}", "Sammlung {0}", "Collection {0}", "Colección {0}" },
        ["{0} min {1} s left"] = new[] { "متبقٍ {0} دقيقة و{1} ثانية", "{0} min {1} s rimanenti", "Noch {0} Min. {1} s", "{0} min {1} s restantes", "Quedan {0} min {1} s" },
        ["Time left: "] = new[] { "الوقت المتبقي: ", "Tempo rimanente: ", "Restzeit: ", "Temps restant : ", "Tiempo restante: " },
        ["Theme “{0}” selected"] = new[] { "تم اختيار القالب «{0}»", "Tema «{0}» selezionato", "Design „{0}“ ausgewählt", "Thème « {0} » sélectionné", "Tema «{0}» seleccionado" },
        ["It is used from the next copy."] = new[] { "سيُستخدم بدءًا من النسخ التالي.", "Verrà usato dalla prossima copia.", "Es gilt ab der nächsten Kopie.", "Il sera utilisé dès la prochaine copie.", "Se usará desde la próxima copia." },
        ["Copy window theme selected: {0}"] = new[] { "تم اختيار قالب نافذة النسخ: {0}", "Tema della finestra di copia selezionato: {0}", "Design des Kopierfensters ausgewählt: {0}", "Thème de la fenêtre de copie choisi : {0}", "Tema de la ventana de copia elegido: {0}" },
        ["Cancelled; the unfinished copy was removed: {0}"] = new[] { "أُلغي؛ وحُذفت النسخة غير المكتملة: {0}", "Annullato; la copia incompleta è stata rimossa: {0}", "Abgebrochen; die unvollständige Kopie wurde entfernt: {0}", "Annulé ; la copie inachevée a été supprimée : {0}", "Cancelado; se eliminó la copia incompleta: {0}" },
        ["Could not remove: {0}"] = new[] { "تعذّر الحذف: {0}", "Impossibile rimuovere: {0}", "Konnte nicht entfernt werden: {0}", "Suppression impossible : {0}", "No se pudo eliminar: {0}" },
        ["This computer"] = new[] { "هذا الحاسوب", "Questo computer", "Dieser Computer", "Cet ordinateur", "Este equipo" },
        ["Processor"] = new[] { "المعالج", "Processore", "Prozessor", "Processeur", "Procesador" },
        ["Hardware SHA-256"] = new[] { "SHA-256 في العتاد", "SHA-256 hardware", "Hardware-SHA-256", "SHA-256 matériel", "SHA-256 por hardware" },
        ["Yes"] = new[] { "نعم", "Sì", "Ja", "Oui", "Sí" },
        ["No"] = new[] { "لا", "No", "Nein", "Non", "No" },
        ["Verification"] = new[] { "التحقق", "Verifica", "Prüfung", "Vérification", "Verificación" },
        ["(auto)"] = new[] { "(تلقائي)", "(automatico)", "(automatisch)", "(auto)", "(automático)" },
        ["Explorer copy"] = new[] { "نسخ المستكشف", "Copia da Esplora file", "Explorer-Kopie", "Copie de l'Explorateur", "Copia del Explorador" },
        ["Your hardware was detected"] = new[] { "تم التعرف على عتادك", "Hardware rilevato", "Ihre Hardware wurde erkannt", "Votre matériel a été détecté", "Se detectó tu hardware" },
        ["LorraTix chose the transfer settings for this computer."] = new[] { "اختار LorraTix إعدادات النقل لهذا الحاسوب.", "LorraTix ha scelto le impostazioni di trasferimento per questo computer.", "LorraTix hat die Übertragungseinstellungen für diesen Computer gewählt.", "LorraTix a choisi les réglages de transfert pour cet ordinateur.", "LorraTix eligió los ajustes de transferencia para este equipo." },
        ["Threads"] = new[] { "الخيوط", "Thread", "Threads", "Threads", "Hilos" },
        ["Memory"] = new[] { "الذاكرة", "Memoria", "Arbeitsspeicher", "Mémoire", "Memoria" },
        ["System disk"] = new[] { "قرص النظام", "Disco di sistema", "Systemlaufwerk", "Disque système", "Disco del sistema" },
        ["Transfer mode"] = new[] { "وضع النقل", "Modalità di trasferimento", "Übertragungsmodus", "Mode de transfert", "Modo de transferencia" },
        ["Your hardware transfers best with:"] = new[] { "عتادك ينقل بأفضل شكل باستخدام:", "Il tuo hardware trasferisce meglio con:", "Ihre Hardware überträgt am besten mit:", "Votre matériel transfère au mieux avec :", "Tu hardware transfiere mejor con:" },
        ["{0}  +  {1} verification"] = new[] { "{0}  +  تحقق {1}", "{0}  +  verifica {1}", "{0}  +  {1}-Prüfung", "{0}  +  vérification {1}", "{0}  +  verificación {1}" },
        ["Your processor has {0} threads and computes SHA-256 in hardware, so parallel turbo transfers with full file checks run at almost no speed cost."] = new[] { "معالجك يملك {0} خيطًا ويحسب SHA-256 في العتاد، لذلك يعمل النقل المتوازي التوربيني مع التحقق الكامل تقريبًا دون خسارة في السرعة.", "Il tuo processore ha {0} thread e calcola SHA-256 in hardware: il trasferimento turbo parallelo con verifica completa non perde quasi velocità.", "Ihr Prozessor hat {0} Threads und berechnet SHA-256 in Hardware; parallele Turbo-Übertragungen mit voller Prüfung kosten kaum Geschwindigkeit.", "Votre processeur a {0} threads et calcule SHA-256 en matériel : le transfert turbo parallèle avec vérification complète ne coûte presque rien.", "Tu procesador tiene {0} hilos y calcula SHA-256 por hardware: la transferencia turbo paralela con verificación completa casi no pierde velocidad." },
        ["Your processor has {0} threads and AVX2; parallel turbo transfers with fast BLAKE3 checks give the best speed and safety."] = new[] { "معالجك يملك {0} خيطًا وAVX2؛ النقل التوربيني المتوازي مع تحقق BLAKE3 السريع يعطي أفضل سرعة وأمان.", "Il tuo processore ha {0} thread e AVX2: il turbo parallelo con verifica BLAKE3 offre la migliore velocità e sicurezza.", "Ihr Prozessor hat {0} Threads und AVX2; Turbo mit schneller BLAKE3-Prüfung bietet die beste Geschwindigkeit und Sicherheit.", "Votre processeur a {0} threads et AVX2 : le turbo parallèle avec la vérification BLAKE3 offre le meilleur compromis.", "Tu procesador tiene {0} hilos y AVX2: el turbo paralelo con verificación BLAKE3 da la mejor velocidad y seguridad." },
        ["A many-core processor and an SSD suit parallel turbo transfers."] = new[] { "معالج متعدد الأنوية وقرص SSD يناسبان النقل التوربيني المتوازي.", "Un processore multicore e un SSD sono adatti al turbo parallelo.", "Ein Mehrkernprozessor und eine SSD eignen sich für parallele Turbo-Übertragungen.", "Un processeur multicœur et un SSD conviennent au turbo parallèle.", "Un procesador de muchos núcleos y un SSD son ideales para el turbo paralelo." },
        ["On this computer the fast mode gives the steadiest speed (few cores or a spinning disk)."] = new[] { "على هذا الحاسوب يعطي الوضع السريع أثبت سرعة (أنوية قليلة أو قرص دوّار).", "Su questo computer la modalità veloce dà la velocità più stabile (pochi core o disco meccanico).", "Auf diesem Computer liefert der schnelle Modus die gleichmäßigste Geschwindigkeit (wenige Kerne oder Festplatte).", "Sur cet ordinateur, le mode rapide donne la vitesse la plus stable (peu de cœurs ou disque dur).", "En este equipo el modo rápido da la velocidad más estable (pocos núcleos o disco mecánico)." },
        ["This was applied automatically. You can change it by hand at any time."] = new[] { "تم تطبيق ذلك تلقائيًا. يمكنك تغييره يدويًا في أي وقت.", "Applicato automaticamente. Puoi cambiarlo a mano in qualsiasi momento.", "Automatisch angewendet. Sie können es jederzeit von Hand ändern.", "Appliqué automatiquement. Vous pouvez le modifier à tout moment.", "Se aplicó automáticamente. Puedes cambiarlo a mano cuando quieras." },
        ["You chose your settings by hand; your choice is kept."] = new[] { "اخترت الإعدادات يدويًا؛ تم الاحتفاظ باختيارك.", "Hai scelto le impostazioni a mano; la tua scelta resta.", "Sie haben die Einstellungen selbst gewählt; Ihre Wahl bleibt.", "Vous avez choisi vos réglages ; votre choix est conservé.", "Elegiste los ajustes a mano; se mantiene tu elección." },
        ["OK"] = new[] { "موافق", "OK", "OK", "OK", "Aceptar" },
        ["Turbo"] = new[] { "توربو", "Turbo", "Turbo", "Turbo", "Turbo" },
        ["Verified turbo"] = new[] { "توربو موثوق", "Turbo verificato", "Geprüfter Turbo", "Turbo vérifié", "Turbo verificado" },
        ["Fast"] = new[] { "سريع", "Veloce", "Schnell", "Rapide", "Rápido" },
        ["Advice for my hardware"] = new[] { "توصية لعتادي", "Consiglio per il mio hardware", "Empfehlung für meine Hardware", "Conseil pour mon matériel", "Consejo para mi hardware" },
        ["{0} copied in {1} — {2} GB at {3} MB/s"] = new[] { "نُسخ {0} خلال {1} — {2} غيغابايت بسرعة {3} ميغابايت/ث", "{0} copiato in {1} — {2} GB a {3} MB/s", "{0} in {1} kopiert — {2} GB mit {3} MB/s", "{0} copié en {1} — {2} Go à {3} Mo/s", "{0} copiado en {1} — {2} GB a {3} MB/s" },
        ["{0} moved in {1} — {2} GB at {3} MB/s"] = new[] { "نُقل {0} خلال {1} — {2} غيغابايت بسرعة {3} ميغابايت/ث", "{0} spostato in {1} — {2} GB a {3} MB/s", "{0} in {1} verschoben — {2} GB mit {3} MB/s", "{0} déplacé en {1} — {2} Go à {3} Mo/s", "{0} movido en {1} — {2} GB a {3} MB/s" },
        ["{0} copied in {1} — {2} MB at {3} MB/s"] = new[] { "نُسخ {0} خلال {1} — {2} ميغابايت بسرعة {3} ميغابايت/ث", "{0} copiato in {1} — {2} MB a {3} MB/s", "{0} in {1} kopiert — {2} MB mit {3} MB/s", "{0} copié en {1} — {2} Mo à {3} Mo/s", "{0} copiado en {1} — {2} MB a {3} MB/s" },
        ["{0} moved in {1} — {2} MB at {3} MB/s"] = new[] { "نُقل {0} خلال {1} — {2} ميغابايت بسرعة {3} ميغابايت/ث", "{0} spostato in {1} — {2} MB a {3} MB/s", "{0} in {1} verschoben — {2} MB mit {3} MB/s", "{0} déplacé en {1} — {2} Mo à {3} Mo/s", "{0} movido en {1} — {2} MB a {3} MB/s" },
        ["Done in {0}"] = new[] { "انتهى خلال {0}", "Fatto in {0}", "Fertig in {0}", "Terminé en {0}", "Hecho en {0}" },
        ["elapsed "] = new[] { "المنقضي ", "trascorso ", "vergangen ", "écoulé ", "transcurrido " },
        ["{0} s"] = new[] { "{0} ث", "{0} s", "{0} s", "{0} s", "{0} s" },
        ["{0} copied in {1}"] = new[] { "نُسخ {0} خلال {1}", "{0} copiato in {1}", "{0} in {1} kopiert", "{0} copié en {1}", "{0} copiado en {1}" },
        ["{0} moved in {1}"] = new[] { "نُقل {0} خلال {1}", "{0} spostato in {1}", "{0} in {1} verschoben", "{0} déplacé en {1}", "{0} movido en {1}" },
        ["Lifetime — {0} (pay once)"] = new[] { "مدى الحياة — {0} (دفعة واحدة)", "A vita — {0} (paghi una volta)", "Lebenslang — {0} (einmal zahlen)", "À vie — {0} (paiement unique)", "De por vida — {0} (pagas una vez)" },
        ["Lifetime license active"] = new[] { "ترخيص مدى الحياة مفعّل", "Licenza a vita attiva", "Lebenslange Lizenz aktiv", "Licence à vie active", "Licencia de por vida activa" },
        ["{0} item(s) started alongside the current transfer."] = new[] { "بدأ {0} عنصر بالتزامن مع النقل الحالي.", "{0} elementi avviati insieme al trasferimento in corso.", "{0} Element(e) parallel zur laufenden Übertragung gestartet.", "{0} élément(s) démarré(s) en même temps que le transfert en cours.", "{0} elemento(s) iniciado(s) junto con la transferencia actual." },
        ["Off"] = new[] { "متوقف", "Spento", "Aus", "Désactivé", "Desactivado" },
        ["On"] = new[] { "مفعّل", "Attivo", "Ein", "Activé", "Activado" },
        ["Stop"] = new[] { "إيقاف", "Ferma", "Stoppen", "Arrêter", "Detener" },
        ["{0} seconds left"] = new[] { "متبقٍ {0} ثانية", "{0} secondi rimanenti", "Noch {0} Sekunden", "{0} secondes restantes", "Quedan {0} segundos" },
        ["{0} minutes left"] = new[] { "متبقٍ {0} دقيقة", "{0} minuti rimanenti", "Noch {0} Minuten", "{0} minutes restantes", "Quedan {0} minutos" },
        ["{0} h {1} min left"] = new[] { "متبقٍ {0} ساعة و{1} دقيقة", "{0} h {1} min rimanenti", "Noch {0} Std. {1} Min.", "{0} h {1} min restantes", "Quedan {0} h {1} min" },
        ["Reason:"] = new[] { "السبب:", "Motivo:", "Grund:", "Raison :", "Motivo:" },
        ["More options"] = new[] { "خيارات إضافية", "Altre opzioni", "Weitere Optionen", "Plus d'options", "Más opciones" },
        ["Create checksum file…"] = new[] { "إنشاء ملف المجموع الاختباري…", "Crea file di checksum…", "Prüfsummendatei erstellen…", "Créer un fichier de somme de contrôle…", "Crear archivo de suma de comprobación…" },
        ["Verify with checksum file…"] = new[] { "التحقق بملف المجموع الاختباري…", "Verifica con file di checksum…", "Mit Prüfsummendatei prüfen…", "Vérifier avec un fichier de somme de contrôle…", "Verificar con archivo de suma de comprobación…" },
        ["Choose a folder to checksum"] = new[] { "اختر مجلدًا لإنشاء مجموعه الاختباري", "Scegli una cartella per il checksum", "Ordner für die Prüfsumme wählen", "Choisir un dossier pour la somme de contrôle", "Elegir una carpeta para la suma de comprobación" },
        ["Choose checksum file"] = new[] { "اختر ملف المجموع الاختباري", "Scegli il file di checksum", "Prüfsummendatei wählen", "Choisir le fichier de somme de contrôle", "Elegir el archivo de suma de comprobación" },
        ["Folder that holds the files"] = new[] { "المجلد الذي يحتوي على الملفات", "Cartella che contiene i file", "Ordner mit den Dateien", "Dossier contenant les fichiers", "Carpeta que contiene los archivos" },
        ["Checksum file created next to the folder: {0}"] = new[] { "تم إنشاء ملف المجموع الاختباري بجوار المجلد: {0}", "File di checksum creato accanto alla cartella: {0}", "Prüfsummendatei neben dem Ordner erstellt: {0}", "Fichier de somme de contrôle créé à côté du dossier : {0}", "Archivo de suma de comprobación creado junto a la carpeta: {0}" },
        ["Verification passed: all files match"] = new[] { "نجح التحقق: كل الملفات متطابقة", "Verifica superata: tutti i file corrispondono", "Prüfung bestanden: alle Dateien stimmen überein", "Vérification réussie : tous les fichiers correspondent", "Verificación correcta: todos los archivos coinciden" },
        ["Verification found differences; see the log"] = new[] { "وجد التحقق اختلافات؛ راجع السجل", "La verifica ha trovato differenze; vedi il log", "Die Prüfung fand Abweichungen; siehe Protokoll", "La vérification a trouvé des différences ; voir le journal", "La verificación encontró diferencias; consulta el registro" },
        ["Checksum operation failed (exit {0})"] = new[] { "فشلت عملية المجموع الاختباري (الرمز {0})", "Operazione di checksum non riuscita (codice {0})", "Prüfsummenvorgang fehlgeschlagen (Code {0})", "Échec de l'opération de somme de contrôle (code {0})", "Falló la operación de suma de comprobación (código {0})" },
        ["Queued"] = new[] { "في القائمة", "In coda", "Wartend", "En file", "En cola" },
        ["Transferring"] = new[] { "جارٍ النقل", "In trasferimento", "Wird übertragen", "Transfert en cours", "Transfiriendo" },
        ["Completed"] = new[] { "اكتمل", "Completato", "Abgeschlossen", "Terminé", "Completado" },
        ["Failed"] = new[] { "فشل", "Non riuscito", "Fehlgeschlagen", "Échec", "Fallido" },
        ["Needs review"] = new[] { "يحتاج مراجعة", "Da verificare", "Prüfung nötig", "À vérifier", "Requiere revisión" },
        ["Cancelled"] = new[] { "أُلغي", "Annullato", "Abgebrochen", "Annulé", "Cancelado" },
        ["Rust engine running"] = new[] { "محرك Rust قيد التشغيل", "Motore Rust in esecuzione", "Rust-Modul läuft", "Moteur Rust en cours", "Motor Rust en ejecución" },
        ["Paused after the current file"] = new[] { "متوقف بعد الملف الحالي", "In pausa dopo il file corrente", "Nach der aktuellen Datei pausiert", "En pause après le fichier en cours", "En pausa tras el archivo actual" },
        ["Queue stopped"] = new[] { "توقفت القائمة", "Coda interrotta", "Warteschlange gestoppt", "File arrêtée", "Cola detenida" },
        ["Pausing..."] = new[] { "جارٍ الإيقاف المؤقت…", "Messa in pausa…", "Wird pausiert…", "Mise en pause…", "Pausando…" },
        ["Resuming..."] = new[] { "جارٍ الاستئناف…", "Ripresa…", "Wird fortgesetzt…", "Reprise…", "Reanudando…" },
        ["Cancelling safely..."] = new[] { "جارٍ الإلغاء الآمن…", "Annullamento sicuro…", "Sicherer Abbruch…", "Annulation sécurisée…", "Cancelando con seguridad…" },
        ["Paused"] = new[] { "متوقف مؤقتاً", "In pausa", "Pausiert", "En pause", "En pausa" },
        ["Running"] = new[] { "قيد التشغيل", "In esecuzione", "Läuft", "En cours", "En curso" },
        ["Cancellation acknowledged"] = new[] { "تم تأكيد الإلغاء", "Annullamento confermato", "Abbruch bestätigt", "Annulation confirmée", "Cancelación confirmada" },
        ["Cancelled safely"] = new[] { "أُلغي بأمان", "Annullato in sicurezza", "Sicher abgebrochen", "Annulé en sécurité", "Cancelado con seguridad" },
        ["Confirm Fast Cut"] = new[] { "تأكيد النقل السريع", "Conferma spostamento", "Verschieben bestätigen", "Confirmer le déplacement", "Confirmar mover" },
        ["A successful move may delete the source. Continue?"] = new[] { "قد يحذف النقل الناجح المصدر. هل تتابع؟", "Uno spostamento riuscito può eliminare l'origine. Continuare?", "Ein erfolgreiches Verschieben kann die Quelle löschen. Fortfahren?", "Un déplacement réussi peut supprimer la source. Continuer ?", "Un movimiento correcto puede borrar el origen. ¿Continuar?" },
        ["Confirm move"] = new[] { "تأكيد النقل", "Conferma spostamento", "Verschieben bestätigen", "Confirmer le déplacement", "Confirmar mover" },
        ["The source may be deleted after a successful move:\n"] = new[] { "قد يُحذف المصدر بعد النقل الناجح:\n", "L'origine può essere eliminata dopo uno spostamento riuscito:\n", "Die Quelle kann nach erfolgreichem Verschieben gelöscht werden:\n", "La source peut être supprimée après un déplacement réussi :\n", "El origen puede borrarse tras un movimiento correcto:\n" },
        ["Continue"] = new[] { "متابعة", "Continua", "Fortfahren", "Continuer", "Continuar" },
        ["Cancel"] = new[] { "إلغاء", "Annulla", "Abbrechen", "Annuler", "Cancelar" },
        ["OK"] = new[] { "حسناً", "OK", "OK", "OK", "Aceptar" },
        ["LorraTix is ready. Unsigned engineering build."] = new[] { "LorraTix جاهز. إصدار تجريبي غير موقّع.", "LorraTix è pronto. Build di sviluppo non firmata.", "LorraTix ist bereit. Unsignierter Entwicklungs-Build.", "LorraTix est prêt. Version de développement non signée.", "LorraTix está listo. Compilación de desarrollo sin firmar." },
        ["Theme "] = new[] { "السمة ", "Tema ", "Design ", "Thème ", "Tema " },
        ["Blue"] = new[] { "أزرق", "Blu", "Blau", "Bleu", "Azul" },
        ["Green"] = new[] { "أخضر", "Verde", "Grün", "Vert", "Verde" },
        ["Orange"] = new[] { "برتقالي", "Arancione", "Orange", "Orange", "Naranja" },
        ["Pink"] = new[] { "وردي", "Rosa", "Pink", "Rose", "Rosa" },
        ["Purple"] = new[] { "بنفسجي", "Viola", "Lila", "Violet", "Morado" },
        ["White"] = new[] { "أبيض", "Bianco", "Weiß", "Blanc", "Blanco" },
        ["Queued: "] = new[] { "أُضيف إلى القائمة: ", "Aggiunto alla coda: ", "Eingereiht: ", "Ajouté à la file : ", "Añadido a la cola: " },
        ["Transfer completed: "] = new[] { "اكتمل النقل: ", "Trasferimento completato: ", "Übertragung abgeschlossen: ", "Transfert terminé : ", "Transferencia completada: " },
        ["The queue is empty."] = new[] { "القائمة فارغة.", "La coda è vuota.", "Die Warteschlange ist leer.", "La file est vide.", "La cola está vacía." },
        ["The destination must be an existing folder."] = new[] { "يجب أن تكون الوجهة مجلداً موجوداً.", "La destinazione deve essere una cartella esistente.", "Das Ziel muss ein vorhandener Ordner sein.", "La destination doit être un dossier existant.", "El destino debe ser una carpeta existente." },
        ["No ready drive found."] = new[] { "لم يُعثر على قرص جاهز.", "Nessuna unità pronta trovata.", "Kein bereites Laufwerk gefunden.", "Aucun lecteur prêt trouvé.", "No se encontró ninguna unidad lista." },
        ["No label"] = new[] { "بلا اسم", "Senza nome", "Ohne Namen", "Sans nom", "Sin nombre" },
        ["Fast"] = new[] { "سريع", "Veloce", "Schnell", "Rapide", "Rápido" },
        ["Turbo"] = new[] { "توربو", "Turbo", "Turbo", "Turbo", "Turbo" },
        ["Verified Turbo"] = new[] { "توربو موثّق", "Turbo verificato", "Turbo geprüft", "Turbo vérifié", "Turbo verificado" },
        ["Copy"] = new[] { "نسخ", "Copia", "Kopieren", "Copie", "Copia" },
        ["Move"] = new[] { "نقل", "Sposta", "Verschieben", "Déplacement", "Mover" },
        ["Engineering Preview • Unsigned"] = new[] { "معاينة هندسية • غير موقّعة", "Anteprima tecnica • Non firmata", "Technische Vorschau • Unsigniert", "Aperçu technique • Non signé", "Vista previa técnica • Sin firma" },
        ["Report"] = new[] { "التقرير", "Rapporto", "Bericht", "Rapport", "Informe" },
        ["A transfer is running. Pause or safely cancel the active transfer first."] = new[] { "عملية نقل جارية. أوقفها مؤقتاً أو ألغها بأمان أولاً.", "È in corso un trasferimento. Mettilo in pausa o annullalo in sicurezza prima.", "Eine Übertragung läuft. Bitte zuerst pausieren oder sicher abbrechen.", "Un transfert est en cours. Mettez-le en pause ou annulez-le d'abord.", "Hay una transferencia en curso. Páusela o cancélela con seguridad primero." },
        ["Select files for queue"] = new[] { "اختيار ملفات للقائمة", "Seleziona i file per la coda", "Dateien für die Warteschlange wählen", "Choisir des fichiers pour la file", "Elegir archivos para la cola" },
        ["Add folder to queue"] = new[] { "إضافة مجلد إلى القائمة", "Aggiungi cartella alla coda", "Ordner zur Warteschlange hinzufügen", "Ajouter un dossier à la file", "Añadir carpeta a la cola" },
        ["Previous settings cannot be read and are left unchanged: {0}"] = new[] { "تعذّرت قراءة الإعدادات السابقة ولن تُغيَّر: {0}", "Le impostazioni precedenti non sono leggibili e restano invariate: {0}", "Frühere Einstellungen sind nicht lesbar und bleiben unverändert: {0}", "Les réglages précédents sont illisibles et restent inchangés : {0}", "Los ajustes anteriores no se pueden leer y no se modifican: {0}" },
        ["Saving settings failed: {0}"] = new[] { "فشل حفظ الإعدادات: {0}", "Salvataggio delle impostazioni non riuscito: {0}", "Speichern der Einstellungen fehlgeschlagen: {0}", "Échec de l'enregistrement des réglages : {0}", "Error al guardar los ajustes: {0}" },
        ["The destination folder does not exist yet."] = new[] { "مجلد الوجهة غير موجود بعد.", "La cartella di destinazione non esiste ancora.", "Der Zielordner existiert noch nicht.", "Le dossier de destination n'existe pas encore.", "La carpeta de destino aún no existe." },
        ["Saved queue restored: {0} items. Nothing starts automatically."] = new[] { "استُعيدت القائمة المحفوظة: {0} عنصر. لن يبدأ شيء تلقائياً.", "Coda salvata ripristinata: {0} elementi. Nulla parte automaticamente.", "Gespeicherte Warteschlange wiederhergestellt: {0} Einträge. Nichts startet automatisch.", "File enregistrée restaurée : {0} éléments. Rien ne démarre automatiquement.", "Cola guardada restaurada: {0} elementos. Nada se inicia automáticamente." },
        ["{0} uncertain items need manual review. No interrupted operation resumes automatically."] = new[] { "{0} عنصر غير مؤكد يحتاج إلى مراجعة يدوية. لا تُستأنف أي عملية متوقفة تلقائياً.", "{0} elementi incerti richiedono una verifica manuale. Nessuna operazione interrotta riprende da sola.", "{0} unsichere Einträge müssen manuell geprüft werden. Unterbrochene Vorgänge werden nicht automatisch fortgesetzt.", "{0} éléments incertains doivent être vérifiés. Aucune opération interrompue ne reprend automatiquement.", "{0} elementos inciertos requieren revisión manual. Ninguna operación interrumpida se reanuda sola." },
        ["The queue file cannot be read and is kept as is."] = new[] { "تعذّرت قراءة ملف القائمة ويُحتفظ به كما هو.", "Il file della coda non è leggibile e viene conservato così com'è.", "Die Warteschlangendatei ist nicht lesbar und bleibt erhalten.", "Le fichier de file est illisible et conservé tel quel.", "El archivo de la cola no se puede leer y se conserva tal cual." },
        ["Reading the queue failed: {0}. Saving over the previous file is blocked."] = new[] { "فشلت قراءة القائمة: {0}. مُنع الحفظ فوق الملف السابق.", "Lettura della coda non riuscita: {0}. Il salvataggio sul file precedente è bloccato.", "Lesen der Warteschlange fehlgeschlagen: {0}. Überschreiben der alten Datei ist gesperrt.", "Lecture de la file impossible : {0}. L'écrasement du fichier précédent est bloqué.", "Error al leer la cola: {0}. Se bloquea guardar sobre el archivo anterior." },
        ["Queue saving stopped; manual review needed."] = new[] { "توقف حفظ القائمة؛ يلزم مراجعة يدوية.", "Salvataggio della coda interrotto; serve una verifica manuale.", "Speichern der Warteschlange gestoppt; manuelle Prüfung nötig.", "Enregistrement de la file arrêté ; vérification manuelle nécessaire.", "Se detuvo el guardado de la cola; requiere revisión manual." },
        ["Queue save error: {0}. The previous file is left untouched."] = new[] { "خطأ في حفظ القائمة: {0}. لم يُمسّ الملف السابق.", "Errore nel salvataggio della coda: {0}. Il file precedente resta intatto.", "Fehler beim Speichern der Warteschlange: {0}. Die alte Datei bleibt unverändert.", "Erreur d'enregistrement de la file : {0}. Le fichier précédent reste intact.", "Error al guardar la cola: {0}. El archivo anterior no se modifica." },
        ["Requeue is allowed only after the current file."] = new[] { "إعادة الإدراج مسموحة فقط بعد الملف الحالي.", "Rimettere in coda è possibile solo dopo il file corrente.", "Erneutes Einreihen ist erst nach der aktuellen Datei möglich.", "La remise en file n'est possible qu'après le fichier en cours.", "Volver a poner en cola solo es posible tras el archivo actual." },
        ["Source not found; check it manually."] = new[] { "لم يُعثر على المصدر؛ تحقّق منه يدوياً.", "Origine non trovata; verificala manualmente.", "Quelle nicht gefunden; bitte manuell prüfen.", "Source introuvable ; vérifiez-la manuellement.", "No se encontró el origen; revíselo manualmente." },
        ["The destination is invalid or exists; requeue blocked to prevent overwriting."] = new[] { "الوجهة غير صالحة أو موجودة؛ مُنعت إعادة الإدراج لتجنّب الكتابة فوقها.", "La destinazione non è valida o esiste già; rimessa in coda bloccata per evitare sovrascritture.", "Das Ziel ist ungültig oder existiert; erneutes Einreihen gesperrt, um Überschreiben zu vermeiden.", "La destination est invalide ou existe ; remise en file bloquée pour éviter l'écrasement.", "El destino no es válido o ya existe; se bloquea para evitar sobrescribir." },
        ["The selected item is queued again. Use Start queue to run it."] = new[] { "أُعيد العنصر المحدد إلى القائمة. استخدم «تشغيل القائمة» لبدئه.", "L'elemento selezionato è di nuovo in coda. Usa «Avvia coda» per eseguirlo.", "Der gewählte Eintrag ist wieder eingereiht. Mit „Warteschlange starten“ ausführen.", "L'élément sélectionné est de nouveau en file. Utilisez « Lancer la file ».", "El elemento seleccionado vuelve a la cola. Use «Iniciar cola» para ejecutarlo." },
        ["Invalid source: {0}"] = new[] { "مصدر غير صالح: {0}", "Origine non valida: {0}", "Ungültige Quelle: {0}", "Source invalide : {0}", "Origen no válido: {0}" },
        ["Already queued: {0}"] = new[] { "موجود في القائمة مسبقاً: {0}", "Già in coda: {0}", "Bereits eingereiht: {0}", "Déjà en file : {0}", "Ya está en la cola: {0}" },
        ["Queued: {0}"] = new[] { "أُضيف إلى القائمة: {0}", "Aggiunto alla coda: {0}", "Eingereiht: {0}", "Ajouté à la file : {0}", "Añadido a la cola: {0}" },
        ["Drive is not ready: {0}"] = new[] { "القرص غير جاهز: {0}", "Unità non pronta: {0}", "Laufwerk nicht bereit: {0}", "Lecteur non prêt : {0}", "La unidad no está lista: {0}" },
        ["Drive cannot be used: {0}"] = new[] { "لا يمكن استخدام القرص: {0}", "Unità non utilizzabile: {0}", "Laufwerk nicht verwendbar: {0}", "Lecteur inutilisable : {0}", "No se puede usar la unidad: {0}" },
        ["This drive is already queued: {0}"] = new[] { "هذا القرص موجود في القائمة مسبقاً: {0}", "Questa unità è già in coda: {0}", "Dieses Laufwerk ist bereits eingereiht: {0}", "Ce lecteur est déjà en file : {0}", "Esta unidad ya está en la cola: {0}" },
        ["Reading the drive root failed: {0}"] = new[] { "فشلت قراءة جذر القرص: {0}", "Lettura della radice dell'unità non riuscita: {0}", "Lesen des Laufwerksstamms fehlgeschlagen: {0}", "Lecture de la racine du lecteur impossible : {0}", "Error al leer la raíz de la unidad: {0}" },
        ["Drive {0} queued: {1} items, about {2} → {3}"] = new[] { "أُضيف القرص {0} إلى القائمة: {1} عنصر، نحو {2} ← {3}", "Unità {0} in coda: {1} elementi, circa {2} → {3}", "Laufwerk {0} eingereiht: {1} Einträge, etwa {2} → {3}", "Lecteur {0} en file : {1} éléments, environ {2} → {3}", "Unidad {0} en cola: {1} elementos, unos {2} → {3}" },
        ["System items skipped: {0}"] = new[] { "تم تخطي عناصر النظام: {0}", "Elementi di sistema saltati: {0}", "Systemeinträge übersprungen: {0}", "Éléments système ignorés : {0}", "Elementos del sistema omitidos: {0}" },
        ["Warning: this is the Windows drive; files Windows has in use may not copy."] = new[] { "تحذير: هذا قرص Windows؛ قد لا تُنسخ الملفات التي يستخدمها Windows.", "Attenzione: è l'unità di Windows; i file in uso da Windows potrebbero non essere copiati.", "Achtung: Dies ist das Windows-Laufwerk; von Windows genutzte Dateien werden ggf. nicht kopiert.", "Attention : c'est le lecteur Windows ; les fichiers utilisés par Windows peuvent ne pas être copiés.", "Aviso: es la unidad de Windows; los archivos en uso por Windows pueden no copiarse." },
        ["Warning: this is the system volume; files without read permission will not copy."] = new[] { "تحذير: هذا قرص النظام؛ لن تُنسخ الملفات التي لا يُسمح بقراءتها.", "Attenzione: è il volume di sistema; i file senza permesso di lettura non verranno copiati.", "Achtung: Dies ist das Systemlaufwerk; Dateien ohne Leserecht werden nicht kopiert.", "Attention : c'est le volume système ; les fichiers sans droit de lecture ne seront pas copiés.", "Aviso: es el volumen del sistema; los archivos sin permiso de lectura no se copiarán." },
        ["Warning: the destination has less free space than this drive uses."] = new[] { "تحذير: المساحة الحرة في الوجهة أقل من حجم بيانات هذا القرص.", "Attenzione: la destinazione ha meno spazio libero di quanto occupa questa unità.", "Achtung: Das Ziel hat weniger freien Speicher, als dieses Laufwerk belegt.", "Attention : la destination a moins d'espace libre que ce lecteur n'en occupe.", "Aviso: el destino tiene menos espacio libre del que ocupa esta unidad." },
        ["Pause requested for the active transfer."] = new[] { "طُلب إيقاف مؤقت للنقل الجاري.", "Pausa richiesta per il trasferimento in corso.", "Pause für die laufende Übertragung angefordert.", "Pause demandée pour le transfert en cours.", "Pausa solicitada para la transferencia en curso." },
        ["Engine control unavailable; the queue will pause after this file."] = new[] { "التحكم بالمحرك غير متاح؛ ستتوقف القائمة بعد هذا الملف.", "Controllo del motore non disponibile; la coda si fermerà dopo questo file.", "Modulsteuerung nicht verfügbar; die Warteschlange pausiert nach dieser Datei.", "Contrôle du moteur indisponible ; la file s'arrêtera après ce fichier.", "Control del motor no disponible; la cola se pausará tras este archivo." },
        ["Transfer / queue resumed."] = new[] { "استُؤنف النقل / القائمة.", "Trasferimento / coda ripresi.", "Übertragung / Warteschlange fortgesetzt.", "Transfert / file repris.", "Transferencia / cola reanudada." },
        ["Transactional cancel sent to the Rust transfer session."] = new[] { "أُرسل أمر الإلغاء الآمن إلى محرك Rust.", "Annullamento sicuro inviato al motore Rust.", "Sicherer Abbruch an das Rust-Modul gesendet.", "Annulation sécurisée envoyée au moteur Rust.", "Cancelación segura enviada al motor Rust." },
        ["Engine control unavailable; the remaining queue is cancelled after this file."] = new[] { "التحكم بالمحرك غير متاح؛ ستُلغى بقية القائمة بعد هذا الملف.", "Controllo del motore non disponibile; il resto della coda viene annullato dopo questo file.", "Modulsteuerung nicht verfügbar; die restliche Warteschlange wird nach dieser Datei abgebrochen.", "Contrôle du moteur indisponible ; le reste de la file est annulé après ce fichier.", "Control del motor no disponible; el resto de la cola se cancela tras este archivo." },
        ["Transfer control channel: {0}"] = new[] { "قناة التحكم بالنقل: {0}", "Canale di controllo: {0}", "Steuerkanal: {0}", "Canal de contrôle : {0}", "Canal de control: {0}" },
        ["The Rust engine was not found next to the app."] = new[] { "لم يُعثر على محرك Rust بجانب البرنامج.", "Il motore Rust non è stato trovato accanto all'app.", "Das Rust-Modul wurde neben der App nicht gefunden.", "Le moteur Rust est introuvable à côté de l'application.", "No se encontró el motor Rust junto a la aplicación." },
        ["Rust engine not found next to the app: {0}"] = new[] { "لم يُعثر على محرك Rust بجانب البرنامج: {0}", "Motore Rust non trovato accanto all'app: {0}", "Rust-Modul neben der App nicht gefunden: {0}", "Moteur Rust introuvable à côté de l'application : {0}", "No se encontró el motor Rust junto a la aplicación: {0}" },
        ["Queue blocked: the queue file could not be saved safely."] = new[] { "القائمة متوقفة: تعذّر حفظ ملف القائمة بأمان.", "Coda bloccata: impossibile salvare il file della coda in sicurezza.", "Warteschlange gesperrt: Die Datei konnte nicht sicher gespeichert werden.", "File bloquée : impossible d'enregistrer le fichier de file en sécurité.", "Cola bloqueada: no se pudo guardar el archivo de cola con seguridad." },
        ["A drive cannot be copied onto itself: {0}"] = new[] { "لا يمكن نسخ القرص إلى نفسه: {0}", "Un'unità non può essere copiata su sé stessa: {0}", "Ein Laufwerk kann nicht auf sich selbst kopiert werden: {0}", "Un lecteur ne peut pas être copié sur lui-même : {0}", "No se puede copiar una unidad sobre sí misma: {0}" },
        ["Invalid or nested destination: {0}"] = new[] { "وجهة غير صالحة أو متداخلة: {0}", "Destinazione non valida o annidata: {0}", "Ungültiges oder verschachteltes Ziel: {0}", "Destination invalide ou imbriquée : {0}", "Destino no válido o anidado: {0}" },
        ["Destination exists; no silent overwrite: {0}"] = new[] { "الوجهة موجودة؛ لا كتابة فوقها دون تأكيد: {0}", "La destinazione esiste; nessuna sovrascrittura silenziosa: {0}", "Ziel existiert; kein stilles Überschreiben: {0}", "La destination existe ; aucun écrasement silencieux : {0}", "El destino ya existe; no se sobrescribe sin aviso: {0}" },
        ["The source may be deleted after a successful move:\n"] = new[] { "قد يُحذف المصدر بعد النقل الناجح:\n", "L'origine può essere eliminata dopo uno spostamento riuscito:\n", "Die Quelle kann nach erfolgreichem Verschieben gelöscht werden:\n", "La source peut être supprimée après un déplacement réussi :\n", "El origen puede borrarse tras un movimiento correcto:\n" },
        ["Move not confirmed: {0}"] = new[] { "لم يُؤكَّد النقل: {0}", "Spostamento non confermato: {0}", "Verschieben nicht bestätigt: {0}", "Déplacement non confirmé : {0}", "Movimiento no confirmado: {0}" },
        ["Could not create the drive folder: {0}"] = new[] { "تعذّر إنشاء مجلد القرص: {0}", "Impossibile creare la cartella dell'unità: {0}", "Laufwerksordner konnte nicht erstellt werden: {0}", "Impossible de créer le dossier du lecteur : {0}", "No se pudo crear la carpeta de la unidad: {0}" },
        ["The queue could not be saved before starting; the engine was not run."] = new[] { "تعذّر حفظ القائمة قبل البدء؛ لم يُشغَّل المحرك.", "Impossibile salvare la coda prima di iniziare; il motore non è stato avviato.", "Die Warteschlange konnte vor dem Start nicht gespeichert werden; das Modul wurde nicht gestartet.", "Impossible d'enregistrer la file avant le démarrage ; le moteur n'a pas été lancé.", "No se pudo guardar la cola antes de empezar; el motor no se ejecutó." },
        ["Transfer completed: {0}"] = new[] { "اكتمل النقل: {0}", "Trasferimento completato: {0}", "Übertragung abgeschlossen: {0}", "Transfert terminé : {0}", "Transferencia completada: {0}" },
        ["Cancelled; resumable staging preserved: {0}"] = new[] { "أُلغي؛ حُفظت الحالة القابلة للاستئناف: {0}", "Annullato; stato ripristinabile conservato: {0}", "Abgebrochen; fortsetzbarer Zustand erhalten: {0}", "Annulé ; état reprenable conservé : {0}", "Cancelado; estado reanudable conservado: {0}" },
        ["Transfer failed (exit {0}): {1}"] = new[] { "فشل النقل (رمز {0}): {1}", "Trasferimento non riuscito (codice {0}): {1}", "Übertragung fehlgeschlagen (Code {0}): {1}", "Échec du transfert (code {0}) : {1}", "La transferencia falló (código {0}): {1}" },
        ["Engine error: {0}"] = new[] { "خطأ في المحرك: {0}", "Errore del motore: {0}", "Modulfehler: {0}", "Erreur du moteur : {0}", "Error del motor: {0}" },
        ["Control rejected by the Rust session; current operation state unchanged."] = new[] { "رفض محرك Rust الأمر؛ لم تتغير حالة العملية الجارية.", "Comando rifiutato dal motore Rust; stato dell'operazione invariato.", "Befehl vom Rust-Modul abgelehnt; Vorgangsstatus unverändert.", "Commande refusée par le moteur Rust ; état de l'opération inchangé.", "El motor Rust rechazó la orden; el estado de la operación no cambió." },
        ["No source selected."] = new[] { "لم يُحدَّد مصدر.", "Nessuna origine selezionata.", "Keine Quelle gewählt.", "Aucune source sélectionnée.", "No hay origen seleccionado." },
        ["No destination selected."] = new[] { "لم تُحدَّد وجهة.", "Nessuna destinazione selezionata.", "Kein Ziel gewählt.", "Aucune destination sélectionnée.", "No hay destino seleccionado." },
        ["The Rust engine is missing."] = new[] { "محرك Rust غير موجود.", "Il motore Rust manca.", "Das Rust-Modul fehlt.", "Le moteur Rust est absent.", "Falta el motor Rust." },
        ["Wait for the current operation to finish."] = new[] { "انتظر حتى تنتهي العملية الجارية.", "Attendi la fine dell'operazione in corso.", "Warten Sie, bis der aktuelle Vorgang beendet ist.", "Attendez la fin de l'opération en cours.", "Espere a que termine la operación actual." },
        ["Path analysis started (no write benchmark)."] = new[] { "بدأ تحليل المسار (دون اختبار كتابة).", "Analisi del percorso avviata (senza test di scrittura).", "Pfadanalyse gestartet (ohne Schreibtest).", "Analyse du chemin lancée (sans test d'écriture).", "Análisis de ruta iniciado (sin prueba de escritura)." },
        ["Path analysis finished. Exit={0}"] = new[] { "انتهى تحليل المسار. الرمز={0}", "Analisi del percorso terminata. Codice={0}", "Pfadanalyse beendet. Code={0}", "Analyse du chemin terminée. Code={0}", "Análisis de ruta terminado. Código={0}" },
        ["Invalid source."] = new[] { "مصدر غير صالح.", "Origine non valida.", "Ungültige Quelle.", "Source invalide.", "Origen no válido." },
        ["The destination must be a folder."] = new[] { "يجب أن تكون الوجهة مجلداً.", "La destinazione deve essere una cartella.", "Das Ziel muss ein Ordner sein.", "La destination doit être un dossier.", "El destino debe ser una carpeta." },
        ["Comparing names and sizes (read-only)."] = new[] { "مقارنة الأسماء والأحجام (قراءة فقط).", "Confronto di nomi e dimensioni (sola lettura).", "Namen und Größen werden verglichen (nur lesen).", "Comparaison des noms et tailles (lecture seule).", "Comparando nombres y tamaños (solo lectura)." },
        ["Compare failed: {0}"] = new[] { "فشلت المقارنة: {0}", "Confronto non riuscito: {0}", "Vergleich fehlgeschlagen: {0}", "Échec de la comparaison : {0}", "Error en la comparación: {0}" },
        ["File size is identical; content was not hashed."] = new[] { "حجم الملف مطابق؛ لم يُحسب بصمة المحتوى.", "Dimensione identica; il contenuto non è stato verificato con hash.", "Dateigröße identisch; Inhalt wurde nicht gehasht.", "Taille identique ; le contenu n'a pas été haché.", "El tamaño es idéntico; el contenido no se comprobó con hash." },
        ["No file of the same size in the destination."] = new[] { "لا يوجد ملف بالحجم نفسه في الوجهة.", "Nessun file della stessa dimensione nella destinazione.", "Keine gleich große Datei im Ziel.", "Aucun fichier de même taille dans la destination.", "No hay un archivo del mismo tamaño en el destino." },
        ["No folder of the same name in the destination."] = new[] { "لا يوجد مجلد بالاسم نفسه في الوجهة.", "Nessuna cartella con lo stesso nome nella destinazione.", "Kein gleichnamiger Ordner im Ziel.", "Aucun dossier du même nom dans la destination.", "No hay una carpeta con el mismo nombre en el destino." },
        ["Metadata compare: {0} files, {1} missing, {2} size differences, {3} links skipped; SHA-256 not computed."] = new[] { "مقارنة البيانات الوصفية: {0} ملف، {1} مفقود، {2} اختلاف في الحجم، {3} رابط متخطى؛ لم يُحسب SHA-256.", "Confronto metadati: {0} file, {1} mancanti, {2} differenze di dimensione, {3} collegamenti saltati; SHA-256 non calcolato.", "Metadatenvergleich: {0} Dateien, {1} fehlen, {2} Größenunterschiede, {3} Verknüpfungen übersprungen; SHA-256 nicht berechnet.", "Comparaison des métadonnées : {0} fichiers, {1} manquants, {2} différences de taille, {3} liens ignorés ; SHA-256 non calculé.", "Comparación de metadatos: {0} archivos, {1} faltan, {2} diferencias de tamaño, {3} enlaces omitidos; SHA-256 no calculado." },
        ["Could not open the folder: {0}"] = new[] { "تعذّر فتح المجلد: {0}", "Impossibile aprire la cartella: {0}", "Ordner konnte nicht geöffnet werden: {0}", "Impossible d'ouvrir le dossier : {0}", "No se pudo abrir la carpeta: {0}" }
    };
    /// <summary>
    /// Carries the Persian and English text of one message plus the values for its placeholders.
    /// Every other language is derived from En through Table, so En must be the exact table key.
    /// Because Args is a params parameter, new Message(fa, en) gets an empty array and new
    /// Message(fa, en, count, path) collects both values. Format reads Args.Length without a null
    /// check, so an explicit null must not be passed for the array itself. Record equality compares
    /// the array by reference, so two messages with equal arguments held in different arrays are
    /// not equal.
    /// </summary>
    public sealed record Message(string Fa, string En, params object[] Args);

    /// <summary>
    /// Translates a Message and fills in its placeholders in one call. The text is chosen first and
    /// the arguments are substituted afterwards, so the placeholders of the chosen translation, not
    /// those of the English string, decide where each value lands; a translation may list {1}
    /// before {0}. Formatting uses the invariant culture in both branches, so numbers in arguments
    /// ignore the user's regional settings. For example, 1234.5 is written "1234.5" whatever
    /// language is chosen.
    /// </summary>
    public static string Format(string? code, Message message)
    {
        // Text picks the Fa field for "fa", a Table lookup of the En field for the five other
        // translated languages, and the En field otherwise. A missing translation is recorded in
        // Missing by FromEnglish on this path too, before any argument is applied.
        var text = Text(code, message.Fa, message.En);
        // Returning before string.Format when there are no arguments leaves braces literal. For
        // example, a message with En "{0} complete" and no arguments shows the braces as written
        // instead of throwing FormatException for an index with no argument. This path also skips
        // building the converted argument array.
        if (message.Args.Length == 0) return text;
        // In a right-to-left interface, each argument becomes an invariant-culture string prefixed
        // with U+200E, so a path, number or Latin name placed inside Arabic-script text starts
        // with a strong left-to-right character. Left-to-right interfaces pass the original
        // objects through. Because the right-to-left branch produces strings, a specifier such as
        // {0:N1} has no effect there but does elsewhere. A null argument becomes just the mark,
        // since Convert.ToString returns an empty string for null. Null or unknown codes count as
        // right-to-left through Find's fallback, so their English text also gets marks.
        var args = message.Args.Select(a =>
            IsRightToLeft(code) ? "\u200E" + System.Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture) : a).ToArray();
        // For example, code "ar" with En "Queued: {0}" and argument "D:\x" finds the Arabic row
        // and yields its text with {0} replaced by U+200E followed by "D:\x". Code "de" with the
        // same message yields "Eingereiht: D:\x" with no mark. A placeholder index with no
        // matching argument throws FormatException here. Extra arguments beyond the highest
        // placeholder are ignored without error.
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, text, args);
    }
}
