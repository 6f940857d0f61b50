namespace SolviTro.Environment
{
    /// <summary>
    /// Snapshot of the running score, filled by Score.getInfo.
    /// </summary>
    public struct ScoreInfo
    {
        public int Score;
        public int Currency;
        public int Multiplier;
        /// <summary>Share of the multiplier timer left, 0 to 1.</summary>
        public float timePercent;
        /// <summary>Health as a share of the base health.</summary>
        public float healthPercent;
    }
}
