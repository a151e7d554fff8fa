namespace Bralerio.Shared.VMGold.MF
{
    /// <summary>
    /// Product groups (ProdGrouID of the product-group rows) the calculators tell apart.
    /// </summary>
    public enum ProductCategory : byte
    {
        /// <summary>Regular-premium traditional group, type 3.</summary>
        RTD3 = 3,
        /// <summary>Regular-premium traditional group, type 4.</summary>
        RTD4 = 4
    }
}
