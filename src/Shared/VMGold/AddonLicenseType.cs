namespace Bralerio.Shared.VMGold
{
    /// <summary>
    /// An add-on module, by its add-on menu ID (AddonMenu.AddoMenuID). Its text form goes into
    /// the add-on licence lookup value.
    /// </summary>
    public enum AddonLicenseType : byte
    {
    }
}
