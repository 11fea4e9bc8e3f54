namespace LorraTix.Launcher
{
    public enum LicenseState { NotConfigured, Trial, Active, Expired, PastDue, Unlicensed, Unavailable }
    /// <summary>
    /// Numbers are set explicitly, so reordering members leaves each layout's value unchanged.
    /// </summary>
    enum CardLayout { RingLeft = 0, PercentRight = 1, NoFile = 2, TitleTop = 3, }
    enum CardDeco
    {
        /// <summary>
        /// Listed first, so default(CardDeco) and an unset field both mean no decoration.
        /// </summary>
        None,
        /// <summary>Two cloud groups at the bottom corners.</summary>
        Clouds,
        /// <summary>Two leaves, at the top-right and bottom-left corners.</summary>
        Leaves,
        /// <summary>A wave band across the bottom of the card.</summary>
        Waves,
        /// <summary>Small white stars scattered over the card.</summary>
        Stars,
        /// <summary>Outlined bubbles along both sides.</summary>
        Bubbles,
        /// <summary>Five-petal cherry blossoms near the corners.</summary>
        Sakura,
        /// <summary>Slanted stripes at the bottom right, for a racing look.</summary>
        Stripes,
    }
    /// <summary>
    /// Rounded is value zero, the shape an unset field holds.
    /// </summary>
    enum CardShape { Rounded, Cut, Blob, Cloud }
    /// <summary>
    /// Arc is value zero, the ring style an unset field holds.
    /// </summary>
    enum RingKind { Arc, Segments, Ticks }
    /// <summary>
    /// The figures of one running copy that a copy window mirrors, and the command that cancels it.
    /// </summary>
    internal interface ICopyProgress
    {
        bool ProgressCanCancel { get; }
        bool ProgressIndeterminate { get; }
        double ProgressPercent { get; }
        string ProgressBytes { get; }
        string ProgressFile { get; }
        string ProgressSpeed { get; }
        string ProgressEta { get; }
        bool ProgressPaused { get; }
        string? ProgressMessage { get; }
        void CancelProgress();
    }
}
