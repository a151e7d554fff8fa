/*
 * Matches redemptions against earlier inward rows in first-in, first-out order and returns the
 * rows that still hold units for a folio and fund. Both matching paths read a DataSet from the DAL
 * whose first table holds the inward rows and whose second holds the redemptions. They add a
 * computed BalanceUnits column, consume inward rows oldest first for each redemption, then copy
 * every row with a positive balance into a new table of the same schema. The amount overload
 * stores back-dated SIP rows in the sipData field and then calls the six-argument overload, which
 * merges them in, so sipData is state shared between calls on one instance. A separate method
 * turns one stored setting into a yes/no flag.
 */
using System;

using System.Data;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
using Bralerio.AppServices.Exception;
using Bralerio.AppServices.IBridge.VMGold.MF;
using Bralerio.AppServices.BridgeFactory.VMGold.MF;
using Bralerio.AppServices.BridgeFactory.VMGold;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    internal class FIFO
    {
        /// <summary>
        /// Passed to every DAL and bridge factory created here; set only by the constructor.
        /// </summary>
        private DataLib dataLibrary = null;
        /// <summary>
        /// Filled by the amount overload of CalculateFIFO and read by the six-argument overload
        /// when checkSIPBackDatedTransaction is true. It keeps its value across calls, so a direct
        /// call with that flag true merges whatever an earlier call left here, or nothing while it
        /// is still null.
        /// </summary>
        private DataTable sipData = null;

        internal FIFO(DataLib datalib)
        {
            dataLibrary = datalib;
        }
        
        /// <summary>
        /// Returns the rows that remain open after every redemption in the DAL's second table has
        /// been matched; the inward rows in the DAL's DataSet are changed in place through their
        /// AdjUnits column.
        /// </summary>
        internal DataTable CalculateFIFO(int foliId, int fundId, DateTime tranDate)
        {
            DataSet inOutDataSet = null;
            DataTable transactionsDataTable = null;
            DataTable redempTrxTable = null;
            DataTable rmTable = null;
            DataRow rmRow;
            ICommonLibDAL commonLibDAL = null;
            double redeemableUnits, eachTrxBalanceUnits, reedeemUnits;

            DataRow[] filteredArray;

            try
            {
                commonLibDAL = CreateDALInstance();
                inOutDataSet = commonLibDAL.GetInwardOutwardData(foliId, fundId, tranDate); // based on transfer and swithin there are two tables, so i have taken dataset
                        // Table 0 supplies the inward rows with Units and AdjUnits, and table 1
                        // supplies the redemptions whose Units are consumed; any further tables
                        // are ignored.
                        transactionsDataTable = inOutDataSet.Tables[0];
                        redempTrxTable = inOutDataSet.Tables[1];
                        // BalanceUnits is an expression column, so it recomputes as soon as
                        // AdjUnits is written below; that is what lets each later Select see the
                        // reduced balances without separate bookkeeping.
                        transactionsDataTable.Columns.Add("BalanceUnits", typeof(System.Decimal), "Units - AdjUnits");
                        // Clone copies only the schema, including BalanceUnits, so the result
                        // starts empty with the same columns as the inward rows.
                        rmTable = transactionsDataTable.Clone();
                        // Redemptions are applied in the row order the DAL returns them.
                        foreach (DataRow redemTrxRow in redempTrxTable.Rows)
                        {
                            reedeemUnits = 0; 
                            // A null redemption quantity counts as zero; the first open row then
                            // absorbs zero units and the inner loop stops at once.
                            redeemableUnits = Convert.ToDouble((redemTrxRow["Units"] == DBNull.Value) ? 0 : redemTrxRow["Units"]);
                            // The open rows are re-selected for each redemption so rows emptied by
                            // the previous one drop out; ties on TranDate are broken by TranTypeID
                            // and then TranID, which fixes which row is consumed first.
                            filteredArray = transactionsDataTable.Select("BalanceUnits > 0", "TranDate, TranTypeID, TranID");
                            foreach (DataRow eachTrxRow in filteredArray)
                            {
                                eachTrxBalanceUnits = Convert.ToDouble(eachTrxRow["BalanceUnits"]);
                                // Worked case: open rows of 100 and 50 units and a redemption of
                                // 120 take all 100 from the first row (leaving 20 to redeem) and
                                // 20 from the second, which is left with a balance of 30.
                                if (eachTrxBalanceUnits >= redeemableUnits)
                                {
                                    reedeemUnits = redeemableUnits;
                                    redeemableUnits = 0;
                                }
                                else
                                {
                                    // Rounded to 4 places, as in the other overload, so that no
                                    // double residue runs on onto a later lot.
                                    redeemableUnits = Math.Round(redeemableUnits - eachTrxBalanceUnits, 4);
                                    reedeemUnits = eachTrxBalanceUnits;
                                }
                                // Writing AdjUnits is the only change made to an inward row;
                                // BalanceUnits follows from it.
                                eachTrxRow["AdjUnits"] = Convert.ToDouble(eachTrxRow["AdjUnits"]) + reedeemUnits;
                                // redeemableUnits is reset for each redemption row, so any amount
                                // left after the last open row is not carried into the next
                                // redemption.
                                if (redeemableUnits <= 0)
                                    break;
                            }
                        }
                        // The output is ordered by TranDate only, not by the three-key order used
                        // while consuming.
                        filteredArray = transactionsDataTable.Select("BalanceUnits > 0", "TranDate");
                        foreach (DataRow eachTrxRow in filteredArray)
                        {
                            // Each open row is copied column by column rather than imported, so
                            // the copy can carry its remaining balance as Units with AdjUnits
                            // zeroed, making the copy's own BalanceUnits equal its Units.
                            rmRow = rmTable.NewRow();
                            rmRow["TranId"] = eachTrxRow["TranId"];
                            rmRow["AMCID"] = eachTrxRow["AMCID"];
                            rmRow["TranTypeId"] = eachTrxRow["TranTypeId"];
                            rmRow["TranDate"] = eachTrxRow["TranDate"];
                            rmRow["Units"] = eachTrxRow["BalanceUnits"];
                            rmRow["DistID"] = eachTrxRow["DistID"];
                            rmRow["DistName"] = eachTrxRow["DistName"];
                            rmRow["ARN"] = eachTrxRow["ARN"];
                            rmRow["AdjUnits"] = 0;
                            rmRow["TranAdjUnits"] = eachTrxRow["TranAdjUnits"];
                            rmRow["saleChanId"] = eachTrxRow["saleChanId"];
                            rmRow["BranID"] = eachTrxRow["BranID"];
                            rmRow["BrokFrom"] = eachTrxRow["BrokFrom"];
                            rmRow["BrokFromId"] = eachTrxRow["BrokFromId"];
                            rmRow["FoliID"] = eachTrxRow["FoliID"];
                            rmRow["FundID"] = eachTrxRow["FundID"];
                            rmRow["Amount"] = eachTrxRow["Amount"];
                            rmRow["NAV"] = eachTrxRow["NAV"];
                            rmRow["NettNAV"] = eachTrxRow["NettNAV"];
                            rmRow["TranLoadPerc"] = eachTrxRow["TranLoadPerc"];
                            rmRow["TranLoadAmou"] = eachTrxRow["TranLoadAmou"];
                            rmRow["STT"] = eachTrxRow["STT"];
                            rmRow["PaymMode"] = eachTrxRow["PaymMode"];
                            rmRow["EntrMode"] = eachTrxRow["EntrMode"];
                            rmRow["LockInUnit"] = eachTrxRow["LockInUnit"];
                            rmRow["LockInPeri"] = eachTrxRow["LockInPeri"];
                            rmRow["WithAvaiDate"] = eachTrxRow["WithAvaiDate"];
                            rmRow["Remarks"] = eachTrxRow["Remarks"];
                            rmRow["DiviOpti"] = eachTrxRow["DiviOpti"];
                            rmRow["ApplNumb"] = eachTrxRow["ApplNumb"];
                            rmRow["DiviRemiBy"] = eachTrxRow["DiviRemiBy"];
                            rmRow["PaymBankName"] = eachTrxRow["PaymBankName"];
                            rmRow["PaymBankBran"] = eachTrxRow["PaymBankBran"];
                            rmRow["MICRNumb"] = eachTrxRow["MICRNumb"];
                            rmRow["PaymBankAccoNumb"] = eachTrxRow["PaymBankAccoNumb"];
                            rmRow["CheqNumb"] = eachTrxRow["CheqNumb"];
                            rmRow["CheqDate"] = eachTrxRow["CheqDate"];
                            rmRow["BrokRate"] = eachTrxRow["BrokRate"];
                            rmRow["BrokBillAmou"] = eachTrxRow["BrokBillAmou"];
                            rmRow["SweeFundID"] = eachTrxRow["SweeFundID"];
                            rmTable.Rows.Add(rmRow);
                        }
                    
            }
            catch
            {
                throw;
            }
            finally
            {
                commonLibDAL = null;
            }            
            // If an exception is rethrown, any AdjUnits values already written stay in the DAL's
            // tables.
            return rmTable;
        }



        /// <summary>
        /// Returns true only when the AccountingPolicyLib settings row with SettMastID 15 has a
        /// non-null SettValue that converts to a nonzero number; a missing row, a null value or any
        /// exception while reading yields false.
        /// </summary>
        internal bool GetCalculateOnFIFOBasisFlag(int userID, int applID)
        {
            int showInAP = 0;
            bool returnBool = false;
            DataTable dt = null;
            DataRow[] dr = null;
            ConfigurationSettingsBridgeFactory configurationSettingsBridgeFactory = null;
            Bralerio.AppServices.IBridge.VMGold.IConfigurationSettingsBridge iConfigurationSettingsBridge = null;

            try //Read Configuration from DB
            {
                configurationSettingsBridgeFactory = new ConfigurationSettingsBridgeFactory(dataLibrary);
                iConfigurationSettingsBridge = configurationSettingsBridgeFactory.GetConfigurationSettingsBridge(Bralerio.Shared.VMGold.VMGoldConfigurationSettings.AccountingPolicyLib);  //Get Settings
                userID = Convert.ToInt32(userID);                
                dt = iConfigurationSettingsBridge.GetSettings(userID, applID);               

                // Only the first matching row is read if several share that ID.
                dr = dt.Select("SettMastID = 15");
                if (dr.Length != 0)
                {
                    if (dr[0]["SettValue"] != DBNull.Value && dr[0]["SettValue"] != null)
                    {
                        // Convert.ToInt16 throws for non-numeric text or values outside the Int16
                        // range, and the empty catch below turns that into false as well.
                        showInAP = Convert.ToInt16(dr[0]["SettValue"]);
                    }
                }

                if (showInAP == 0)
                {
                    returnBool = false;
                }
                else
                {
                    returnBool = true;
                }
            }
            catch
            {
                //No Configuration in DB
            }
            finally
            {

                iConfigurationSettingsBridge = null;
                configurationSettingsBridgeFactory = null;
                dr = null;
            }
            return returnBool;
        }

        /// <summary>
        /// Fetches SIP rows for the folio, fund, date and amount into sipData first, then runs the
        /// six-argument overload with the merge enabled and isUsedForMobility false; this is the
        /// call order that overload depends on.
        /// </summary>
        internal DataTable CalculateFIFO(int foliId, int fundId, DateTime tranDate, decimal amount,int fundCateID = 0)
        {
            ICommonLibDAL commonLibDAL = null;
            try
            {
                commonLibDAL = CreateDALInstance();
                sipData = new DataTable();
                sipData = commonLibDAL.GetSIPRecordDatedTransaction(foliId, fundId, tranDate, amount);
                return CalculateFIFO(foliId, fundId, tranDate, true,  false , fundCateID);
            }
            catch
            {
                throw;
            }
            finally
            {
                commonLibDAL = null;
            }
        }

        /// <summary>
        /// Same matching as the three-argument overload, except that when
        /// checkSIPBackDatedTransaction is true the DAL date depends on fundCateID and the rows in
        /// sipData are merged in before any redemption is applied.
        /// </summary>
        internal DataTable CalculateFIFO(int foliId, int fundId, DateTime tranDate, bool checkSIPBackDatedTransaction, bool isUsedForMobility, int fundCateID)
        {
            DataSet inOutDataSet = null;
            DataTable transactionsDataTable = null;
            DataTable redempTrxTable = null;
            DataTable rmTable = null;
            DataRow rmRow;
            ICommonLibDAL commonLibDAL = null;
            double redeemableUnits, eachTrxBalanceUnits, reedeemUnits;

            DataRow[] filteredArray;

            try
            {
                commonLibDAL = CreateDALInstance();

                if (checkSIPBackDatedTransaction)
                {
                    // Category 2 passes tranDate itself; every other category, including the
                    // default 0, passes the date one day earlier.
                    if (fundCateID == 2) // For Liquid Fund c 
                        inOutDataSet = commonLibDAL.GetInwardOutwardData(foliId, fundId, tranDate);
                    else // For All Other c
                        inOutDataSet = commonLibDAL.GetInwardOutwardData(foliId, fundId, tranDate.AddDays(-1));

                    // Inward Outward
                    transactionsDataTable = inOutDataSet.Tables[0];
                    // Merger the SIP Back Dated Transaction
                    if (sipData != null && sipData.Rows.Count > 0)
                    {
                        // Merge happens before BalanceUnits is added, so the SIP rows are then
                        // consumed by redemptions like any other inward row; a null or empty
                        // sipData leaves the table unchanged.
                        transactionsDataTable.Merge(sipData);
                    }
                    redempTrxTable = inOutDataSet.Tables[1];
                }
                else
                {
                    // Used for Displaying Inward Ouward User Control
                    inOutDataSet = commonLibDAL.GetInwardOutwardData(foliId, fundId, tranDate); // based on transfer and swithin there are two tables, so i have taken dataset
                    transactionsDataTable = inOutDataSet.Tables[0];
                    redempTrxTable = inOutDataSet.Tables[1];
                }
                // From here the logic follows the three-argument overload step for step, including
                // the 4-place rounding of the remaining redemption.
                transactionsDataTable.Columns.Add("BalanceUnits", typeof(System.Decimal), "Units - AdjUnits");
                rmTable = transactionsDataTable.Clone();
                foreach (DataRow redemTrxRow in redempTrxTable.Rows)
                {
                    reedeemUnits = 0;
                    redeemableUnits = Convert.ToDouble((redemTrxRow["Units"] == DBNull.Value) ? 0 : redemTrxRow["Units"]);
                    filteredArray = transactionsDataTable.Select("BalanceUnits > 0", "TranDate, TranTypeID, TranID");
                    foreach (DataRow eachTrxRow in filteredArray)
                    {
                        eachTrxBalanceUnits = Convert.ToDouble(eachTrxRow["BalanceUnits"]);
                        if (eachTrxBalanceUnits >= redeemableUnits)
                        {
                            reedeemUnits = redeemableUnits;
                            redeemableUnits = 0;
                        }
                        else
                        {
                            redeemableUnits =  Math.Round(redeemableUnits - eachTrxBalanceUnits, 4);
                            reedeemUnits = eachTrxBalanceUnits;
                        }
                        eachTrxRow["AdjUnits"] = Convert.ToDouble(eachTrxRow["AdjUnits"]) + reedeemUnits;
                        if (redeemableUnits <= 0)
                            break;
                    }
                }
                // The copied columns differ from the three-argument overload only in BrokRateOffe
                // taking the place of BrokRate, so the inward table must contain that column or
                // the assignment throws.
                filteredArray = transactionsDataTable.Select("BalanceUnits > 0", "TranDate");
                foreach (DataRow eachTrxRow in filteredArray)
                {
                    rmRow = rmTable.NewRow();
                    rmRow["TranId"] = eachTrxRow["TranId"];
                    rmRow["AMCID"] = eachTrxRow["AMCID"];
                    rmRow["TranTypeId"] = eachTrxRow["TranTypeId"];
                    rmRow["TranDate"] = eachTrxRow["TranDate"];
                    rmRow["Units"] = eachTrxRow["BalanceUnits"];
                    rmRow["DistID"] = eachTrxRow["DistID"];
                    rmRow["DistName"] = eachTrxRow["DistName"];
                    rmRow["ARN"] = eachTrxRow["ARN"];
                    rmRow["AdjUnits"] = 0;
                    rmRow["TranAdjUnits"] = eachTrxRow["TranAdjUnits"];
                    rmRow["saleChanId"] = eachTrxRow["saleChanId"];
                    rmRow["BranID"] = eachTrxRow["BranID"];
                    rmRow["BrokFrom"] = eachTrxRow["BrokFrom"];
                    rmRow["BrokFromId"] = eachTrxRow["BrokFromId"];
                    rmRow["FoliID"] = eachTrxRow["FoliID"];
                    rmRow["FundID"] = eachTrxRow["FundID"];
                    rmRow["Amount"] = eachTrxRow["Amount"];
                    rmRow["NAV"] = eachTrxRow["NAV"];
                    rmRow["NettNAV"] = eachTrxRow["NettNAV"];
                    rmRow["TranLoadPerc"] = eachTrxRow["TranLoadPerc"];
                    rmRow["TranLoadAmou"] = eachTrxRow["TranLoadAmou"];
                    rmRow["STT"] = eachTrxRow["STT"];
                    rmRow["PaymMode"] = eachTrxRow["PaymMode"];
                    rmRow["EntrMode"] = eachTrxRow["EntrMode"];
                    rmRow["LockInUnit"] = eachTrxRow["LockInUnit"];
                    rmRow["LockInPeri"] = eachTrxRow["LockInPeri"];
                    rmRow["WithAvaiDate"] = eachTrxRow["WithAvaiDate"];
                    rmRow["Remarks"] = eachTrxRow["Remarks"];
                    rmRow["DiviOpti"] = eachTrxRow["DiviOpti"];
                    rmRow["ApplNumb"] = eachTrxRow["ApplNumb"];
                    rmRow["DiviRemiBy"] = eachTrxRow["DiviRemiBy"];
                    rmRow["PaymBankName"] = eachTrxRow["PaymBankName"];
                    rmRow["PaymBankBran"] = eachTrxRow["PaymBankBran"];
                    rmRow["MICRNumb"] = eachTrxRow["MICRNumb"];
                    rmRow["PaymBankAccoNumb"] = eachTrxRow["PaymBankAccoNumb"];
                    rmRow["CheqNumb"] = eachTrxRow["CheqNumb"];
                    rmRow["CheqDate"] = eachTrxRow["CheqDate"];
                    rmRow["BrokRateOffe"] = eachTrxRow["BrokRateOffe"];
                    rmRow["BrokBillAmou"] = eachTrxRow["BrokBillAmou"];
                    rmRow["SweeFundID"] = eachTrxRow["SweeFundID"];
                    rmTable.Rows.Add(rmRow);
                }

            }
            catch
            {
                throw;
            }
            finally
            {
                commonLibDAL = null;
            }
            return rmTable;
        }


        
        /// <summary>
        /// Builds a new factory from dataLibrary on every call, so each CalculateFIFO call works
        /// with its own DAL instance; exceptions propagate unchanged.
        /// </summary>
        private ICommonLibDAL CreateDALInstance()
        {
            CommonLibDALFactory factory = null;
            try
            {
                factory = new CommonLibDALFactory(dataLibrary);
                return factory.GetCommonLibDAL();
            }
            catch
            {
                throw;
            }
            finally
            {
                factory = null;
            }
        }
    }
}
