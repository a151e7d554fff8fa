/*
 * Answers insurance look-ups for other business classes by creating a calculator data-access
 * object on first use, keeping it on the instance, and dispatching on the look-up type. The
 * ProductDetails case reads InsurerID, mode and productID from the parameter bag and passes them,
 * converted, to the product query. Application exceptions pass through as they are, and any other
 * SystemException is wrapped with the method's name.
 */
using System;
using System.Data;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.AppServices.IBridge.VMGold.MF;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold.MF;

namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    /// <summary>
    /// Insurance look-ups for other business classes.
    /// </summary>
    public class LookUpBLMI : ILookUpBridgeMI
    {
        private ICalculatorDALMI iCommonCalc = null;
        private DataLib dataLibrary = null;

        public LookUpBLMI(DataLib datalib)
        {
            this.dataLibrary = datalib;
        }

        /// <summary>
        /// ProductDetails: the products (ModeAllo, LookUpID, UnitLink, IsTerm …) of the parameters
        /// InsurerID, mode and productID (0 or "" meaning all).
        /// </summary>
        public DataTable LookUpData(MILookUpType lookUpType, DBParameters parameters)
        {
            try
            {
                // Built once for each instance on the same DataLib, so later calls reuse it.
                if (this.iCommonCalc == null)
                {
                    this.iCommonCalc = new CommonLibDALFactoryMI(this.dataLibrary).GetCommonCalculatorDAL();
                }
                switch (lookUpType)
                {
                    case MILookUpType.ProductDetails:
                        // Convert.ToString turns a null mode value into an empty string, which the
                        // query reads as every mode.
                        return this.iCommonCalc.GetProductDetails(Convert.ToInt32(parameters.Item("InsurerID").Value),
                            Convert.ToString(parameters.Item("mode").Value), Convert.ToInt32(parameters.Item("productID").Value));
                    default:
                        // ArgumentException is a SystemException, so this reaches the caller
                        // wrapped by the second catch.
                        throw new ArgumentException("Unknown look-up type " + lookUpType.ToString());
                }
            }
            catch (Bralerio.AppServices.Exception.Exception agex)
            {
                throw agex;
            }
            catch (SystemException sysex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.LookUpBL.LookUpData()" + sysex.Message, sysex);
            }
        }
    }
}
