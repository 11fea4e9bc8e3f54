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
        /// <summary>구름 — 옆 방향으로 떠다니는 실루엣 여러 개.</summary>
        Clouds,
        /// <summary>나뭇잎 — 잎자루가 달린 잎이 흩날림.</summary>
        Leaves,
        /// <summary>물결 — 출렁이는 파도 줄 여러 개(카드를 가로지름).</summary>
        Waves,
        /// <summary>별 — 반짝이는 십자 별.</summary>
        Stars,
        /// <summary>물방울 — 위로 오르는 방울.</summary>
        Bubbles,
        /// <summary>벚꽃잎 — 흩날리는 꽃잎.</summary>
        Sakura,
        /// <summary>기울어진 줄무늬가 옆으로 흐름(레이싱 느낌).</summary>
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
    /// 파일 복사 진행 상태를 UI에 제공하는 읽기 전용 계약.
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
