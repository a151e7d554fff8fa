namespace Bralerio.Shared.VMGold
{
    /// <summary>
    /// State of a row a business class builds for the caller to save.
    /// </summary>
    public enum RowStatus : byte
    {
        InsertSuccessful = 1
    }
}
