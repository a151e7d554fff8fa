/*
 * Does the same for the multi-insurer side. It keeps the caller's DataLib, and each of its five
 * Get methods returns a new instance built on it, so the objects from one factory share that
 * DataLib. Method names and class names do not always line up: GetCommonCalculatorDAL, for
 * instance, returns a CalculatorDALMI.
 */
using Bralerio.AppServices.DataAccess.DAL.VMGold.MF;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF
{
    /// <summary>
    /// Makes the multi-insurer DAL objects, each a new one on the caller's DataLib.
    /// </summary>
    public class CommonLibDALFactoryMI
    {
        private DataLib dataLibrary = null;

        public CommonLibDALFactoryMI(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        public ICommonLibDALMI GetCommonLibDAL()
        {
            return new CommonLibDALMI(dataLibrary);
        }

        public ICommissionCalculatorDALMI GetCommissionCalculatorDAL()
        {
            return new CommissionCalculatorDALMI(dataLibrary);
        }

        public IAddonLicenseTypeDALMI GetAddonLicenseDAL()
        {
            return new AddonLicenseTypeDALMI(dataLibrary);
        }

        public ICalculatorDALMI GetCommonCalculatorDAL()
        {
            return new CalculatorDALMI(dataLibrary);
        }

        public IULIPCalculatorDALMI GetULIPCalculatorDAL()
        {
            return new ULIPCalculatorDALMI(dataLibrary);
        }
    }
}
