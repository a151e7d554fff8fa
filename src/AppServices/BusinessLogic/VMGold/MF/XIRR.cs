namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    using System;
    using System.Data;
    using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
    using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
    using Bralerio.Shared;
    using Bralerio.Shared.DataAccess;
    using Bralerio.Shared.VMGold.MF;

    /// <summary>
    /// Class for calcualting XIRR.
    /// </summary>
    internal class XIRR
    {
        /// <summary>
        /// Application database Name.
        /// </summary>
        private string appDBName = "";

        /// <summary>
        /// DataLibrary object
        /// </summary>
        private DataLib dataLibrary = null;

        /// <summary>
        /// Intializes a new instance of the <see cref="XIRR" /> class.
        /// </summary>
        internal XIRR(string newAppDBName, DataLib datalib)
        {
            appDBName = newAppDBName;
            dataLibrary = datalib;
        }

        #region Methods

        /// <summary>
        /// Gets the XIRR Value
        /// </summary>
        /// <param name="isConsiderRecentTransactions">
        /// Flag indicating whether to return 
        /// recently updated transactions as well.
        /// </param>
        /// <param name="amcID">AMC ID</param>
        /// <param name="folioID">Folio ID</param>
        /// <param name="fundID">Fund ID</param>
        /// <param name="marketValue">Market Value</param>
        /// <param name="lastWithdrawalDate">
        /// Last withdrawal date for the XIRR.
        /// </param>
        /// <returns>XIRR value</returns>
        internal double GetXIRRValue(bool isConsiderRecentTransactions, 
            int amcID, int folioID, int fundID, 
            double marketValue, DateTime lastWithdrawalDate)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                // An empty name keeps the DAL's default database; only a non-empty name overrides
                // it. Every GetXIRR overload below follows this same rule.
                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }
                dataTable = dal.GetXIRR(isConsiderRecentTransactions,
                                         amcID, folioID, fundID, marketValue);

                // marketValue goes both to the DAL query and to CalculateXIRR, where it becomes
                // the closing cash flow on lastWithdrawalDate.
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
        /// <param name="isConsiderRecentTransactions">
        /// Flag indicating whether to return 
        /// recently updated transactions as well.
        /// </param>
        /// <param name="amcID">AMC ID</param>
        /// <param name="folioID">Folio ID</param>
        /// <param name="fundID">Fund ID</param>
        /// <param name="marketValue">Market Value</param>
        /// <param name="lastWithdrawalDate">
        /// Last withdrawal date for the XIRR.
        /// </param>
        /// <returns>XIRR value</returns>
        internal double GetXIRRValue(bool isConsiderRecentTransactions,
            int amcID, int folioID, int fundID,
            double marketValue, DateTime lastWithdrawalDate, int tranTypeID)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }
                dataTable = dal.GetXIRR(isConsiderRecentTransactions,
                                         amcID, folioID, fundID, marketValue, tranTypeID);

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
        /// Same as GetXIRRValue, but only transactions dated from startDate to endDate take part in
        /// the XIRR.
        /// </summary>
        internal double GetXIRRValueForSIP(bool isConsiderRecentTransactions,
           int amcID, int folioID, int fundID,
           double marketValue, DateTime lastWithdrawalDate, int tranTypeID, DateTime startDate, DateTime endDate)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;
            DataTable dtTemp = null;
            DataRow[] rows = null;
            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }
                dataTable = dal.GetXIRR(isConsiderRecentTransactions,
                                         amcID, folioID, fundID, marketValue, tranTypeID);
                // If the DAL returns null or no rows, dtTemp stays null, the calculation is
                // skipped and 0 is returned.
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    // Clone copies the schema without rows, so the imported rows keep the columns
                    // that CalculateXIRR reads.
                    dtTemp = dataTable.Clone();
                    // A weekend endDate is pushed to the following Monday: Saturday plus 2 days,
                    // Sunday plus 1. For example, a Saturday 10th end date becomes Monday 12th.
                    if (endDate.DayOfWeek.ToString() == "Saturday")
                        rows = dataTable.Select("TranDate >='" + startDate.ToString("dd/MMM/yyyy") + "' AND TranDate<= '" + endDate.AddDays(2).ToString("dd/MMM/yyyy") + "'");
                    else if (endDate.DayOfWeek.ToString() == "Sunday")
                        rows = dataTable.Select("TranDate >='" + startDate.ToString("dd/MMM/yyyy") + "' AND TranDate<= '" + endDate.AddDays(1).ToString("dd/MMM/yyyy") + "'");
                    else
                        rows = dataTable.Select("TranDate >='" + startDate.ToString("dd/MMM/yyyy") + "' AND TranDate<= '" + endDate.ToString("dd/MMM/yyyy") + "'");

                    foreach (DataRow row in rows)
                    {
                        dtTemp.ImportRow(row);
                    }
                }
                // Even when no row falls in the window, dtTemp is an empty clone here, and
                // CalculateXIRR returns 0 for it.
                if (dtTemp != null)
                {
                    xirrVal = CalculateXIRR(dtTemp, marketValue, lastWithdrawalDate);
                }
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
        internal double CalculateXIRR(DataTable xIRRData, double marketValue,
            DateTime lastWithdrawalDate)
        {
            double xirrVal = 0;
            double transactionAmt = 0;
            XIRRValues values = null;
            Financial fin = new Financial();

            try
            {
                // An empty table gives 0 without calling XIRR. A null table is not guarded and
                // throws when Rows is read.
                if (xIRRData.Rows.Count != 0)
                {
                    values = new XIRRValues();

                    foreach (DataRow dr in xIRRData.Rows)
                    {
                        // Money going in is entered as negative and money coming out as positive.
                        // For example, an inward row of 1000 adds -1000 and an outward row of 250
                        // adds +250.
                        if (Convert.ToByte(dr["IsInward"]) == 1)
                        {
                            transactionAmt = Convert.ToDouble(dr["Amount"]) * -1; ;
                        }
                        else
                        {
                            transactionAmt = Convert.ToDouble(dr["Amount"]);
                        }

                        // TranDate is converted through ToString, so the conversion depends on the
                        // current culture parsing the text back.
                        values.Add(new XIRRValue(
                            Convert.ToDateTime(dr["TranDate"].ToString()), transactionAmt));

                        // A row with TranTypeID 4 adds a second flow of +Amount on the same date.
                        // An inward row of this type therefore nets to zero, and an outward one
                        // counts twice.
                        if (Convert.ToInt16(dr["TranTypeID"]) == 4)
                        {
                            values.Add(new XIRRValue(
                                            Convert.ToDateTime(dr["TranDate"].ToString()),
                                            Convert.ToDouble(dr["Amount"])));
                        }
                    }
                    // The closing market value is always added as a positive flow. With
                    // marketValue 0 the series contains only the transactions.
                    values.Add(new XIRRValue(lastWithdrawalDate,
                                            marketValue));

                    // Financial.XIRR needs flows of both signs to solve. Its behaviour when they
                    // are all one sign is decided inside Financial.
                    xirrVal = fin.XIRR(values);
                }
            }
            catch
            {
                throw;
            }

            return xirrVal;
        }
                
        /// <summary>
        /// Gets the XIRR Value
        /// </summary>
        /// <param name="isConsiderRecentTransactions">
        /// Flag indicating whether to return 
        /// recently updated transactions as well.
        /// </param>
        /// <param name="amcID">AMC ID</param>
        /// <param name="folioID">Folio ID</param>
        /// <param name="fundID">Fund ID</param>
        /// <param name="marketValue">Market Value</param>
        /// <param name="lastwithdrawlDate">
        /// Last withdrawal date for the XIRR.
        /// </param>
        /// <returns>XIRR Value</returns>
        internal double GetXIRRFund(bool isConsiderRecentTransactions,
            int amcID, int folioID, int fundID,
            double marketValue, DateTime tillDate, DateTime lastwithdrawlDate)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }

                dataTable = dal.GetXIRR(isConsiderRecentTransactions,
                                         amcID, folioID, fundID,
                                         marketValue, tillDate);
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
        /// <param name="isConsiderRecentTransactions">
        /// Flag indicating whether to return 
        /// recently updated transactions as well.
        /// </param>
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
        internal double GetXIRRMember(bool isConsiderRecentTransactions,
            int groupMemberID, double marketValue,
            XIRRType isGroupMemeberXIRR, DateTime tranDate,
            DateTime lastwithdrawlDate)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }

                dataTable = dal.GetXIRR(isConsiderRecentTransactions,
                                         groupMemberID,
                                         marketValue, isGroupMemeberXIRR);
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
        /// Same as the member overload above, but it also sends ignoreRedeemedUnits and tranDate to
        /// the DAL.
        /// </summary>
        internal double GetXIRRMember(bool isConsiderRecentTransactions, bool ignoreRedeemedUnits,
            int groupMemberID, double marketValue,
            XIRRType isGroupMemeberXIRR, DateTime tranDate,
            DateTime lastwithdrawlDate)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }

                dataTable = dal.GetXIRR(isConsiderRecentTransactions,ignoreRedeemedUnits,
                                         groupMemberID,
                                         marketValue, isGroupMemeberXIRR, tranDate);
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
        /// fundCateID narrows the DAL's transaction set; tranDate is not passed on.
        /// </summary>
        internal double GetXIRRMember(bool isConsiderRecentTransactions,
           int groupMemberID, double marketValue,
           XIRRType isGroupMemeberXIRR, DateTime tranDate,
           DateTime lastwithdrawlDate, int fundCateID)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }

                dataTable = dal.GetXIRR(isConsiderRecentTransactions,
                                         groupMemberID,
                                         marketValue, isGroupMemeberXIRR, fundCateID);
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
        /// <param name="isConsiderRecentTransactions">
        /// Flag indicating whether to return 
        /// recently updated transactions as well.
        /// </param>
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
        internal double GetXIRRMember(bool isConsiderRecentTransactions,
            int groupMemberID, double marketValue,
            XIRRType isGroupMemeberXIRR, DateTime tranDate,
            DateTime lastwithdrawlDate, bool showAllTransactions)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }

                dataTable = dal.GetXIRR(isConsiderRecentTransactions,
                                         groupMemberID, marketValue, isGroupMemeberXIRR, showAllTransactions);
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
        /// <param name="isConsiderRecentTransactions">
        /// Flag indicating whether to return 
        /// recently updated transactions as well.
        /// </param>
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
        internal double GetXIRRGroup(bool isConsiderRecentTransactions,
            int groupMemberID, double marketValue,
            XIRRType isGroupMemeberXIRR, DateTime tillDate,
            DateTime lastwithdrawlDate)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }
                dataTable = dal.GetXIRR(isConsiderRecentTransactions,
                                         groupMemberID, marketValue,
                                          isGroupMemeberXIRR, tillDate);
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

        internal double GetXIRRGroup(bool isConsiderRecentTransactions, bool ignoreRedeemedUnits,
            int groupMemberID, double marketValue,
            XIRRType isGroupMemeberXIRR, DateTime tillDate,
            DateTime lastwithdrawlDate)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }
                dataTable = dal.GetXIRR(isConsiderRecentTransactions, ignoreRedeemedUnits,
                                         groupMemberID, marketValue,
                                          isGroupMemeberXIRR, tillDate);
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

        internal double GetXIRRGroup(bool isConsiderRecentTransactions,
            int groupMemberID, double marketValue,
            XIRRType isGroupMemeberXIRR, DateTime tillDate,
            DateTime lastwithdrawlDate, int fundCateID)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }
                dataTable = dal.GetXIRR(isConsiderRecentTransactions,
                                         groupMemberID, marketValue,
                                          isGroupMemeberXIRR, tillDate, fundCateID);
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
        /// <param name="isConsiderRecentTransactions">
        /// Flag indicating whether to return 
        /// recently updated transactions as well.
        /// </param>
        /// <param name="marketValue">Market Value</param>
        /// <param name="isGroupMemeberXIRR">
        /// Enum value indicating whether the XIRR is required for
        /// group or member.
        /// </param>
        /// <param name="lastwithdrawlDate">
        /// Last withdrawl date for the XIRR.
        /// </param>
        /// <returns>XIRR value.</returns>
        internal double GetXIRRMembers(bool isConsiderRecentTransactions, bool ignoreRedeemedUnits, string 
            membersID, double marketValue,
            XIRRType isGroupMemeberXIRR, DateTime tillDate,
            DateTime lastwithdrawlDate)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }
                dataTable = dal.GetXIRR(isConsiderRecentTransactions, ignoreRedeemedUnits,
                                         membersID, marketValue,
                                          isGroupMemeberXIRR, tillDate);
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
        /// <param name="isConsiderRecentTransactions">
        /// Flag indicating whether to return 
        /// recently updated transactions as well.
        /// </param>
        /// <param name="memberID">Member ID</param>
        /// <param name="marketValue">Market Value</param>
        /// <param name="fundType">Fund type, Q - equity and N - non equity</param>
        /// <param name="fundTypeID">Fund Type ID can be all 0 or fund ID or AMC ID.</param>
        /// <param name="xirrType">
        /// Enum value indicating whether the XIRR is required for
        /// group or member.
        /// </param>
        /// <param name="tillDate">Date till which XIRR is calcualted.</param>
        /// <param name="lastwithdrawlDate">
        /// Last withdrawl date for the XIRR.
        /// </param>
        /// <returns>XIRR value.</returns>
        internal double GetXIRRFund(bool isConsiderRecentTransactions, bool includeRedeemedUnits,
            int memberID, double marketValue, char fundType, int fundTypeID,
            XIRRType xirrType, DateTime tillDate, DateTime lastwithdrawlDate)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }
                dataTable = dal.GetXIRR(isConsiderRecentTransactions, includeRedeemedUnits,
                                         memberID, fundType, fundTypeID, xirrType, tillDate);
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
        /// Same as the overload above, with fundClasID passed through as an extra DAL filter.
        /// </summary>
        internal double GetXIRRFund(bool isConsiderRecentTransactions, bool includeRedeemedUnits,
           int memberID, double marketValue, char fundType, int fundTypeID,
           XIRRType xirrType, DateTime tillDate, DateTime lastwithdrawlDate, int fundClasID)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }
                dataTable = dal.GetXIRR(isConsiderRecentTransactions, includeRedeemedUnits,
                                         memberID, fundType, fundTypeID, xirrType, tillDate, fundClasID);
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
        /// Get XIRR 
        /// </summary>
        /// <param name="ID">ID</param>
        /// <param name="isGroupWise">is group wise</param>
        /// <param name="marketValue">market value</param>
        /// <param name="transactionsUpto">transactions upto date</param>
        /// <param name="xirrDate">xirr date</param>
        /// <param name="groupMembID">group member ID</param>
        /// <param name="type">Indicate whether member=1 or group=2 based.</param>
        /// <returns></returns>
        internal double GetXIRR(int ID, bool isGroupWise, 
            double marketValue, DateTime transactionsUpto, 
            DateTime xirrDate, int groupMembID, char type)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }

                dataTable = dal.GetXIRR(ID, isGroupWise, transactionsUpto, groupMembID, type);
                
                xirrVal = CalculateXIRR(dataTable, marketValue, xirrDate);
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
        /// Get XIRR 
        /// </summary>
        /// <param name="ID">ID</param>
        /// <param name="isGroupWise">is group wise</param>
        /// <param name="marketValue">market value</param>
        /// <param name="transactionsUpto">transactions upto date</param>
        /// <param name="xirrDate">xirr date</param>
        /// <param name="groupMembID">group member ID</param>
        /// <param name="type">Indicate whether member=1 or group=2 based.</param>
        /// <returns></returns>
        internal double GetXIRR(int ID, bool isGroupWise,
            double marketValue, DateTime transactionsUpto,
            DateTime xirrDate, int groupMembID, char type, int fundCateID)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }

                dataTable = dal.GetXIRR(ID, isGroupWise, transactionsUpto, groupMembID, type,fundCateID);

                xirrVal = CalculateXIRR(dataTable, marketValue, xirrDate);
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
        /// Gets the xirr value.
        /// </summary>
        /// <param name="foliIDs">
        /// Folio ID's separated by commas OR either 0 of fundID !=0.
        /// </param>
        /// <param name="fundIDs">
        /// Funds ID's seperated by commas or either 0 of folioID!=0.
        /// </param>
        /// <param name="membID"> Member ID</param>
        /// <param name="groupID">Group ID</param>
        /// <param name="transactionUpto">Transaction Upto date.</param>
        /// <param name="xirrDate">
        /// Data till which the transactions to be considered for 
        /// calculating the XIRR.
        /// </param>
        /// <param name="marketValue">Market Value</param>
        /// <param name="ignoreRedeemedUnits">
        /// Flag indicating whether to ignore or consider the redeemed units
        /// for the XIRR calculation.
        /// </param>
        /// <param name="type">
        /// member =1
        /// group =2
        /// </param>
        /// <returns>XIRR Value</returns>
        internal double GetXIRR(string foliIDs, string fundIDs,
            int membID, int groupID, int fundCateID, DateTime transactionUpto,
            DateTime xirrDate, double marketValue, bool ignoreRedeemedUnits, int type)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }

                dataTable = dal.GetXIRR(foliIDs, fundIDs, membID, groupID,fundCateID,
                                        transactionUpto, ignoreRedeemedUnits, type);
                xirrVal = CalculateXIRR(dataTable, marketValue, xirrDate);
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
        /// GetXIrr
        /// </summary>
        /// <param name="foliID">Foli ID</param>
        /// <param name="fundID">Fund ID</param>
        /// <param name="tranDateUpto">Tran Date Upto</param>
        /// <returns>XIRR value</returns>
        internal double GetXIRR(bool isConsiderRecentTransactions, bool includeRedeemedUnits,
            int foliID, int fundID, int membID, int grouID, DateTime tranDateUpto, DataTable dtTempFolioFund)
        {
            double xirrVal = 0;
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }
                dataTable = dal.GetXIRR(isConsiderRecentTransactions, includeRedeemedUnits,
                    foliID, fundID, membID, grouID, tranDateUpto, dtTempFolioFund);
                // Both the market value and the closing date are fixed here, 0 at DateTime.Now.
                // The result is a return on the transactions alone, and it changes with the time
                // of the call.
                xirrVal = CalculateXIRR(dataTable,0, DateTime.Now);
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
        /// Gets the XIRR Data
        /// </summary>
        /// <param name="isConsiderRecentTransactions">
        /// Flag indicating whether to return 
        /// recently updated transactions as well.
        /// </param>
        /// <param name="marketValue">Market Value</param>
        /// <param name="isGroupMemeberXIRR">
        /// Enum value indicating whether the XIRR is required for
        /// group or member.
        /// </param>
        /// <param name="tillDate">Date till which XIRR is calcualted.</param>
        /// <param name="lastwithdrawlDate">
        /// Last withdrawl date for the XIRR.
        /// </param>
        /// <returns>XIRR data</returns>
        internal DataTable GetXIRRDataForGroup(bool isConsiderRecentTransactions,bool ignoreRedeemedUnits,
             int groupMemberID, double marketValue,
             XIRRType isGroupMemeberXIRR, DateTime tillDate, 
             DateTime lastwithdrawlDate)
        {
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }
                dataTable = dal.GetXIRR(isConsiderRecentTransactions, ignoreRedeemedUnits,
                                         groupMemberID, marketValue, 
                                          isGroupMemeberXIRR, tillDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }
            return dataTable;
        }

        /// <summary>
        /// Returns the raw rows filtered by fundCateID; lastwithdrawlDate is not used.
        /// </summary>
        internal DataTable GetXIRRDataForGroup(bool isConsiderRecentTransactions,
            int groupMemberID, double marketValue,
            XIRRType isGroupMemeberXIRR, DateTime tillDate,
            DateTime lastwithdrawlDate, int fundCateID)
        {
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }
                dataTable = dal.GetXIRR(isConsiderRecentTransactions,
                                         groupMemberID, marketValue,
                                          isGroupMemeberXIRR, tillDate,fundCateID);
            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }
            return dataTable;
        }
        
        /// <summary>
        /// Gets the XIRR Data
        /// </summary>
        /// <param name="foliIDs">
        /// Folio ID's separated by commas OR either 0 of fundID !=0.
        /// </param>
        /// <param name="fundIDs">
        /// Funds ID's seperated by commas or either 0 of folioID!=0.
        /// </param>
        /// <param name="membID"> Member ID</param>
        /// <param name="groupID">Group ID</param>
        /// <param name="transactionUpto">Transaction Upto date.</param>
        /// <param name="ignoreRedeemedUnits">
        /// Flag indicating whether to ignore or consider the redeemed units
        /// for the XIRR calculation.
        /// </param>
        /// <param name="type">
        /// member =1
        /// group =2
        /// </param>
        /// <returns>XIRR Data</returns>
        internal DataTable GetXIRRDataForFolioFund(string foliIDs, string fundIDs,
            int membID, int groupID, int fundCateID, DateTime transactionUpto, bool ignoreRedeemedUnits, int type)
        {
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }

                dataTable = dal.GetXIRR(foliIDs, fundIDs, membID, groupID,fundCateID,
                                        transactionUpto, ignoreRedeemedUnits, type);
            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }
            return dataTable;
        }

        /// <summary>
        /// GetXIRRData
        /// </summary>
        /// <param name="foliID">Foli ID</param>
        /// <param name="fundID">Fund ID</param>
        /// <param name="tranDateUpto">Tran Date Upto</param>
        /// <returns>XIRR data</returns>
        internal DataTable GetXIRRDataRealizedForGroup(bool isConsiderRecentTransactions, bool includeRedeemedUnits,
            int foliID, int fundID, int membID, int grouID, DateTime tranDateUpto, DataTable dtTempFolioFund)
        {
            DataTable dtReturn = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }
                dtReturn = dal.GetXIRR(isConsiderRecentTransactions, includeRedeemedUnits,
                                        foliID, fundID, membID, grouID, tranDateUpto, dtTempFolioFund);
            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }

            return dtReturn;
        }

        /// <summary>
        /// Get the xirr data of internal rate of return which used in periodic return service.
        /// </summary>
        /// <param name="ignoreRedeemedUnits">flag to ignore the redeemed units in the calculation</param>
        /// <param name="amcID">amc id to so which amc the values to calculate</param>
        /// <param name="folioID">foliio id indicated the id which number an investor holds for a particular amc</param>
        /// <param name="fundID">the fund id of the fund for the calculation of xirr</param>
        /// <param name="grouID">the group id of the id calculation of xirr</param>
        /// <param name="membID">the member id for the calculation of xirr</param>
        /// <param name="tillDate">end date to the calculation of xirr</param>
        /// <param name="startDate">start date to the calculation of xirr</param>
        /// <returns>a data table contain the xirr data for the given parameters</returns>
        internal DataTable GetXIRRDataPeriodic(bool ignoreRedeemedUnits,
            int amcID, int folioID, int fundID,
            int grouID, int membID, DateTime tillDate, DateTime startDate, int fundCateID)
                            
        {
            DataTable dataTable = null;
            ICommonLibDAL dal = null;

            try
            {
                dal = this.CreateDALInstance();

                if (this.appDBName != "")
                {
                    dal.SetAppDBName(this.appDBName);
                }

                dataTable = dal.GetXIRR(
                                        ignoreRedeemedUnits, amcID, folioID, fundID,
                                        grouID, membID, tillDate, startDate, fundCateID);
            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }
            return dataTable;
        }

        #region Private methods

        /// <summary>
        /// Creates the DAL Instance
        /// </summary>
        /// <returns>ICommonLibDAL</returns>	
        private ICommonLibDAL CreateDALInstance()
        {
            CommonLibDALFactory dalObj = null;

            try
            {
                dalObj = new CommonLibDALFactory(dataLibrary);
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

        #endregion
    }
}
