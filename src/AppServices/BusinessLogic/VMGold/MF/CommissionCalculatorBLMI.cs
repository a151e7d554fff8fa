/*
 * Forwards commission-receivable save and update requests to a DAL object from
 * CommonLibDALFactoryMI. Each public method first calls CreateDALInstance, which creates the DAL
 * on first use and keeps it in a field for later calls on the same instance.
 */
using Bralerio.Shared.VMGold.MF;
using Bralerio.AppServices.Exception;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using System.Data;

namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    /// <summary>
    /// This class is handle PaymentPosting of Commission Receivable
    /// </summary>
    public class CommissionCalculatorBLMI
    {
        #region Private Variables
        /// <summary>
        /// Stays null until the first save or update, after which the same DAL object serves every
        /// call on this instance.
        /// </summary>
        private ICommissionCalculatorDALMI iCommissionCalculatorDAL = null;
        private DataLib dataLibrary = null;
        #endregion

        #region Constructor
        public CommissionCalculatorBLMI(DataLib datalib)
        {
            this.dataLibrary = datalib;
        }
        #endregion

        #region Save Method.
        /// <summary>
        /// This method will save CommissionRecievable
        /// </summary>
        /// <param name="dtPolicyDetails"></param>
        public void SaveCommissionRecievable(DataTable dtPolicyDetails)
        {
            // Must run before the forwarded call, because the field is null until
            // CreateDALInstance fills it. The same order holds in the update method.
            this.CreateDALInstance();
            this.iCommissionCalculatorDAL.SaveCommissionRecievable(dtPolicyDetails);
        }
        #endregion

        #region Update Method
        /// <summary>
        /// This method will update Commission Recievable.
        /// </summary>
        /// <param name="dtCommisionRateDetails"></param>
        public void UpdateCommissionRecievable(DataTable dtCommisionRateDetails)
        {
            this.CreateDALInstance();
            this.iCommissionCalculatorDAL.UpdateCommissionRecievable(dtCommisionRateDetails);
        }
        #endregion

        #region PrivateMethods

        /// Method to create the DAL instance.
        private void CreateDALInstance()
        {
            try
            {
                // A factory is built on every call, but it is asked for a DAL only while the field
                // is still null, so the first DAL object is kept.
                CommonLibDALFactoryMI myDALFactory = new CommonLibDALFactoryMI(this.dataLibrary);
                if (this.iCommissionCalculatorDAL == null)
                    this.iCommissionCalculatorDAL = myDALFactory.GetCommissionCalculatorDAL();
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
