namespace Bralerio.Shared.VMGold.MF
{
    /// <summary>
    /// The transaction master a row is entered in: an inward transaction (a purchase, checked
    /// for uniqueness by its amount) or an outward one (a redemption, checked by its units).
    /// </summary>
    public enum MFTransaction
    {
        Inward = 1,
        Outward = 2
    }
}
