using System.Data;

namespace Bralerio.AppServices.IBridge.VMGold.MF
{
    /// <summary>
    /// What the calculators read from the insurance common library (CommonLibBLMI).
    /// </summary>
    public interface ICommonLibBridgeMI
    {
        DataTable GetProductCategory(int productId);
    }
}

// Namespace CommonLibBL.cs imports without using a type from it.
namespace Bralerio.AppServices.IBridge.VMGold.MF.Common { }
