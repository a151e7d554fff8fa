namespace Bralerio.Shared
{
    /// <summary>
    /// Small helpers shared by the business logic.
    /// </summary>
    public static class CommonFunctions
    {
        /// <summary>
        /// count as a whole per cent of total; 0 when total is 0.
        /// </summary>
        public static int CalculatePercentage(int count, int total)
        {
            return total == 0 ? 0 : (int)((long)count * 100 / total);
        }
    }
}
