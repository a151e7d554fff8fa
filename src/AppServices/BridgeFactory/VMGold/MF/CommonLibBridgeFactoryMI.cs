using Bralerio.AppServices.BusinessLogic.VMGold.MF;
using Bralerio.AppServices.IBridge.VMGold.MF;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.BridgeFactory.VMGold.MF
{
    /// <summary>
    /// Gives the insurance business classes as the bridges other business classes use, each a
    /// new one on the caller's DataLib.
    /// </summary>
    public class CommonLibBridgeFactoryMI
    {
        private DataLib dataLibrary = null;

        public CommonLibBridgeFactoryMI(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        public ICommonLibBridgeMI GetCommonLibBridge()
        {
            return new CommonLibBLMI(dataLibrary);
        }

        public ICalculatorBridgeMI GetCalculatorBridge()
        {
            return new CalculatorBLMI(dataLibrary);
        }
    }
}

// Namespace CommonLibBL.cs imports without using a type from it.
namespace Bralerio.AppServices.BridgeFactory.VMGold.MF.Common { }
