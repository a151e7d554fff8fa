using System.Data;
using Bralerio.Shared;
using Bralerio.Shared.VMGold.MF;

namespace Bralerio.AppServices.IBridge.VMGold.MF
{
    /// <summary>
    /// Insurance look-ups (LookUpBLMI).
    /// </summary>
    public interface ILookUpBridgeMI
    {
        DataTable LookUpData(MILookUpType lookUpType, DBParameters parameters);
    }
}

// Namespace CommonLibBL.cs imports without using a type from it.
namespace Bralerio.AppServices.IBridge.VMGold.MF.LookUp { }
