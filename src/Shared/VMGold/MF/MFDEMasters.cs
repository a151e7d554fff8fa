namespace Bralerio.Shared.VMGold.MF
{
    /// <summary>
    /// The systematic plan masters of mutual-fund data entry: SIP (investment), STP (transfer)
    /// and SYP.
    /// </summary>
    public enum MFDEMasters
    {
        SIP = 1,
        STP = 2,
        SYP = 3
    }
}
