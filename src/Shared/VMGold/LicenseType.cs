namespace Bralerio.Shared.VMGold
{
    /// <summary>
    /// Which licence a scheme-data row holds; its value is the row's ScheID.
    /// </summary>
    public enum LicenseType
    {
        Application = 1,
        Addon = 2
    }
}
