namespace Selnetix.Business
{
    /// <summary>
    /// Gold bought with gems: one gem per GOLD_PER_GEM gold, any part of a gem rounded up.
    /// </summary>
    public static class GemToGoldExchange
    {
        const int GOLD_PER_GEM = 100;

        /// <summary>
        /// Gems needed for the gold, e.g. 250 gold costs 3 gems. Written without adding first, so
        /// int.MaxValue gold does not overflow.
        /// </summary>
        public static int CalculateGem(int gold)
        {
            return gold / GOLD_PER_GEM + (gold % GOLD_PER_GEM > 0 ? 1 : 0);
        }
    }
}
