using System;
using System.Data;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold.MF;


namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    /// <summary>
    /// Insurance-linked counterpart of XIRR. It uses ICommonLibDALMI and its own sign rule in
    /// CalculateXIRR.
    /// </summary>
    internal class XIRRMI
    {
        #region Private Variables
        /// <summary>
        /// Application database Name.
        /// </summary>
        private string appDBName = "";
        /// <summary>
        /// DataLibrary object
        /// </summary>
        private DataLib dataLibrary = null;

        #endregion Private Variables	
        /// <summary>
        /// Provides an instance of XIRRMI
        /// </summary>
        /// <param name="newAppDBName">Specifies application DB name</param>
        internal XIRRMI(string newAppDBName,DataLib datalib)
        {
            appDBName = newAppDBName;
            dataLibrary = datalib;
        }

        #region Internal Methods               


        
        /// <summary>
        /// Gets the XIRR Value
        /// </summary>
        /// <param name="marketValue">Market Value</param>
        /// <param name="lastWithdrawalDate">
        /// Last withdrawal date for the XIRR.
        /// </param>
        /// <returns>XIRR Value</returns>
        internal double GetXIRRValue(int insuID, 
            int poliKey, int fundID,
            double marketValue, DateTime lastWithdrawalDate, bool showVMProData)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDALMI dal = null;

            try
            {
                dal = this.CreateDALInstance();

                // The database name is set on the DAL only when it is non-empty, as in XIRR.
                if (this.appDBName != "")                
                    dal.SetAppDBName(this.appDBName);
                

                dataTable = dal.GetXIRR(insuID, 
                                         poliKey, fundID, marketValue,showVMProData);

                xirrVal = CalculateXIRR(dataTable, marketValue, lastWithdrawalDate);

            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }
            return xirrVal;
        }



        /// <summary>
        /// Gets the XIRR Value
        /// </summary>
        /// <param name="fundID">Fund ID</param>
        /// <param name="marketValue">Market Value</param>
        /// <param name="lastwithdrawlDate">
        /// Last withdrawal date for the XIRR.
        /// </param>
        /// <returns>XIRR Value</returns>
        internal double GetXIRRFund(int insuID, 
            int poliKey, int fundID,
            double marketValue, DateTime tillDate, DateTime lastwithdrawlDate, bool showVMProData)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDALMI dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                    dal.SetAppDBName(this.appDBName);

                dataTable = dal.GetXIRR(insuID,
                                         poliKey, fundID, marketValue, showVMProData, tillDate);
                xirrVal = CalculateXIRR(dataTable, marketValue, lastwithdrawlDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }
            return xirrVal;
        }



        /// <summary>
        /// Gets the XIRR Value
        /// </summary>
        /// <param name="marketValue">Market Value</param>
        /// <param name="isGroupMemeberXIRR">
        /// Enum value indicating whether the XIRR is required for
        /// group or member.
        /// </param>
        /// <param name="tranDate">Transaction Date</param>
        /// <param name="lastwithdrawlDate">
        /// Last withdrawl date for the XIRR.
        /// </param>
        /// <returns>XIRR value.</returns>
        internal double GetXIRRMember(int groupMemberID, 
            double marketValue,
            XIRRType isGroupMemeberXIRR, DateTime tranDate,
            DateTime lastwithdrawlDate, bool showVMProData)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDALMI dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }

                dataTable = dal.GetXIRR(
                                         groupMemberID,
                                         marketValue, isGroupMemeberXIRR,showVMProData);
                xirrVal = CalculateXIRR(dataTable, marketValue, lastwithdrawlDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }
            return xirrVal;

        }
                
        /// <summary>
        /// Gets the XIRR Value
        /// </summary>
        /// <param name="marketValue">Market Value</param>
        /// <param name="isGroupMemeberXIRR">
        /// Enum value indicating whether the XIRR is required for
        /// group or member.
        /// </param>
        /// <param name="tillDate">Date till which XIRR is calcualted.</param>
        /// <param name="lastwithdrawlDate">
        /// Last withdrawl date for the XIRR.
        /// </param>
        /// <returns>XIRR value.</returns>
        internal double GetXIRRGroup(
            int groupMemberID, 
            double marketValue,
            XIRRType isGroupMemeberXIRR, DateTime tillDate,
            DateTime lastwithdrawlDate, bool showVMProData)
        {

            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDALMI dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                    dal.SetAppDBName(this.appDBName);

                dataTable = dal.GetXIRR(groupMemberID, 
                                         marketValue,
                                           isGroupMemeberXIRR, showVMProData, tillDate);
                xirrVal = CalculateXIRR(dataTable, marketValue, lastwithdrawlDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }
            return xirrVal;
        }
        
        /// <summary>
        /// Calculate XIRR
        /// </summary>
        /// <param name="xIRRData">
        /// Data containing the transaction details.
        /// </param>
        /// <param name="marketValue">Market Value</param>
        /// <param name="lastWithdrawalDate">
        /// Last withdrawal date for the XIRR.
        /// </param>
        /// <returns>XIRR Value</returns>
        private double CalculateXIRR(DataTable xIRRData, double marketValue,
            DateTime lastWithdrawalDate)
        {
            double xirrVal = 0;
            double transactionAmt = 0;
            XIRRValues values = null;
            Financial fin = new Financial();

            try
            {
                // An empty table returns 0; a null table throws when Rows is read.
                if (xIRRData.Rows.Count != 0)
                {
                    values = new XIRRValues();

                    foreach (DataRow dr in xIRRData.Rows)
                    {
                        // Only type 3 (Withdrawal in MIUlipTransactionTypeMI) counts as money
                        // returned and is positive. Every other type, including Switching and
                        // Adjustment, is negative. For example, a premium of 5000 adds -5000 and a
                        // withdrawal of 800 adds +800.
                        if ((MIUlipTransactionTypeMI)Convert.ToByte(dr["TranTypeID"]) == MIUlipTransactionTypeMI.Withdrawal)
                        {
                            transactionAmt = Convert.ToDouble(dr["Amount"]);
                        }
                        else
                        {
                            transactionAmt = Convert.ToDouble(dr["Amount"]) * -1; ;                           
                        }

                        values.Add(new XIRRValue(
                            Convert.ToDateTime(dr["TranDate"].ToString()), transactionAmt));                        
                    }
                    // The market value is the closing positive flow on lastWithdrawalDate.
                    values.Add(new XIRRValue(lastWithdrawalDate,
                        marketValue));

                    xirrVal = fin.XIRR(values);
                }
            }
            catch
            {
                throw;
            }

            return xirrVal;
        }

        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// A new factory is built on every call, so each XIRR request gets its own DAL instance.
        /// </summary>
        private ICommonLibDALMI CreateDALInstance()
        {
            CommonLibDALFactoryMI dalObj = null;

            try
            {
                dalObj = new CommonLibDALFactoryMI(dataLibrary);
                return dalObj.GetCommonLibDAL();
            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }
        }

        #endregion
    }
}
