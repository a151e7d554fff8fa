namespace Bralerio.Shared.VMGold.MF
{
    /// <summary>
    /// What an insurance look-up returns.
    /// </summary>
    public enum MILookUpType
    {
        /// <summary>Details of a product: ModeAllo, LookUpID, UnitLink, IsTerm.</summary>
        ProductDetails = 1
    }
}
