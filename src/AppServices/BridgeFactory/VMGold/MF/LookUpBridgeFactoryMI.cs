using Bralerio.AppServices.BusinessLogic.VMGold.MF;
using Bralerio.AppServices.IBridge.VMGold.MF;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.BridgeFactory.VMGold.MF
{
    /// <summary>
    /// Gives the insurance look-up bridge on the caller's DataLib.
    /// </summary>
    public class LookUpBridgeFactoryMI
    {
        public ILookUpBridgeMI GetLookUpBridge(DataLib datalib)
        {
            return new LookUpBLMI(datalib);
        }
    }
}

// Namespace CommonLibBL.cs imports without using a type from it.
namespace Bralerio.AppServices.BridgeFactory.VMGold.MF.LookUp { }
