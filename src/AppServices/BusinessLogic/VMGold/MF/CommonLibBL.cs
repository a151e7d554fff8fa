/*
 * Provides a flat set of business-layer entry points over one DataLib. Most methods get a fresh
 * ICommonLibDAL through CreateDALInstance, forward their arguments unchanged and hand the result
 * back. The rest build a per-call helper (FIFO, XIRR, NAV, Addon, FundReturns, NextExecutionDate,
 * NextExecutionDateData, SystematicTransactionsData, or CustomerInfo, which is built without the
 * DataLib) and return what it gives. The DataLib from the constructor is the state all factories
 * and DataLib-taking helpers share, and appDBName goes to every XIRR helper and to the DAL used by
 * GetLastNAVDate. Only GetAutoFolioNumber, GetAVGCostNew and GetDataForBookProfitStopLossWidget
 * compute anything locally, and the widget method disposes the shared DataLib when it finishes.
 */
namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    #region NameSpaces

    using System;
    using System.Collections.Generic;
    using System.Management;
    using System.Data;
    using Bralerio.Shared.DataAccess;
    using Bralerio.Shared.VMGold;
    using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
    using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
    using Bralerio.AppServices.IBridge.VMGold.MF.LookUp;
    using Bralerio.AppServices.IBridge.VMGold.MF.Common;
    using Bralerio.AppServices.BridgeFactory.VMGold.MF.Common;
    using Bralerio.AppServices.BridgeFactory.VMGold.MF.LookUp;
    using Bralerio.Shared;
    using Bralerio.Shared.VMGold.MF;
    using Bralerio.AppServices.BridgeFactory.VMGold.ConfigurationSettings;
    using Bralerio.AppServices.IBridge.VMGold.ConfigurationSettings;
    using Bralerio.Windows.Forms.InfragisticsExtended;
    using System.Windows.Forms;
    using Microsoft.Win32;

    #endregion NameSpaces

    /// <summary>
    /// CommonLibBL
    /// </summary>
    public class CommonLibBL
    {
        #region Constants

        /// <summary>
        /// The registry path
        /// </summary>
        private const string REGISTRY_PATH = "Software\\Microsoft\\Windows\\CurrentVersion";

        /// <summary>
        /// The registry key name
        /// </summary>
        private const string REGISTRY_KEY_NAME = "MSMQ";

        /// <summary>
        /// The key
        /// </summary>
        private const string KEY = "KEY_PLACEHOLDER";

        #endregion Constants

        #region Private Fields

        /// <summary>
        /// The app database name
        /// </summary>
        private string appDBName = "";

        /// <summary>
        /// The data library
        /// </summary>
        private DataLib dataLibrary = null;

        #endregion Private Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the<see cref="CommonLibBL" /> class.
        /// </summary>
        public CommonLibBL(DataLib datalib)
        {
            // Stores the DataLib that every DAL factory and DataLib-taking helper built by this
            // instance receives. appDBName stays empty, so each XIRR helper and the SetAppDBName
            // call in GetLastNAVDate get an empty name from an instance built this way.
            this.dataLibrary = datalib;
            this.appDBName = "";
        }

        /// <summary>
        /// Initializes a new instance of the<see cref="CommonLibBL" /> class.
        /// </summary>
        /// <param name="appDBName">Name of the application database.</param>
        public CommonLibBL(string appDBName, DataLib datalib)
        {
            // Keeps the caller's database name for the XIRR helpers and for GetLastNAVDate, which
            // are its only readers here. The DataLib is kept as given and shared by every later
            // factory and helper.
            this.appDBName = appDBName;
            this.dataLibrary = datalib;
        }

        #endregion Constructor

        #region Public Methods


        /// <summary>
        /// Returns the DAL's table as is. The finally runs after the return value has been computed
        /// and only clears the local, so it never changes what the caller gets. Most methods below
        /// repeat this get-DAL, call, rethrow, clear shape.
        /// </summary>
        public DataTable GetNextDayNAV(int fundID, DateTime transactionDate)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                // Most catch blocks across this class rethrow with a bare throw, so callers see the
                // data-layer exception with its original stack.
                dalObj = CreateDALInstance();
                return dalObj.GetNextDayNAV(fundID, transactionDate);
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

        /// <summary>
        /// This two-argument overload returns the DAL's DataTable. The four-argument overload
        /// further down returns a single decimal instead, so the two are not interchangeable.
        /// </summary>
        public DataTable GetEntryLoad(int fundID, int tranType)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetEntryLoad(fundID, tranType);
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

        /// <summary>
        /// Builds a FIFO helper over the shared DataLib and calls its five-argument CalculateFIFO
        /// with 0 as the last argument. Calling the next overload with fundCateID 0 therefore takes
        /// the same path.
        /// </summary>
        public DataTable CalculateFIFO(int foliId, int fundId, DateTime tranDate, decimal amount)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.FIFO fifo = null;

            try
            {
                fifo = new FIFO(dataLibrary);
                return fifo.CalculateFIFO(foliId, fundId, tranDate, amount, 0);
            }
            catch
            {
                throw;
            }
            finally
            {
                fifo = null;
            }
        }

        /// <summary>
        /// Same as the four-argument overload, but forwards the caller's fundCateID instead of 0. A
        /// new FIFO helper is made per call, so no helper state carries from one call to the next.
        /// </summary>
        public DataTable CalculateFIFO(int foliId, int fundId, DateTime tranDate, decimal amount, int fundCateID)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.FIFO fifo = null;

            try
            {
                fifo = new FIFO(dataLibrary);
                return fifo.CalculateFIFO(foliId, fundId, tranDate, amount, fundCateID);
            }
            catch
            {
                throw;
            }
            finally
            {
                fifo = null;
            }
        }

        /// <summary>
        /// The DAL result goes through Convert.ToDecimal. A null reference becomes 0, while DBNull
        /// or text that is not numeric throws, and the bare rethrow passes that exception on to the
        /// caller.
        /// </summary>
        public decimal GetEntryLoad(int fundID, int tranType, decimal amount, DateTime transactionDate)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return Convert.ToDecimal(dalObj.GetEntryLoad(fundID, tranType, amount, transactionDate));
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

        /// <summary>
        /// Creates a NextExecutionDate helper and forwards the date, fund, caller-supplied holiday
        /// table and weekend flag in that order. No holidays are loaded here; the table the caller
        /// passes is the one used.
        /// </summary>
        public DateTime CheckDate(DateTime sipNextDate, int fundID, DataTable holidayDateTable, bool isConsiderSaturdaySundayHoliday)
        {
            NextExecutionDate nextExecutionDate = null;

            try
            {
                nextExecutionDate = new NextExecutionDate(dataLibrary);
                return nextExecutionDate.CheckDate(sipNextDate, fundID, holidayDateTable, isConsiderSaturdaySundayHoliday);
            }
            catch
            {
                throw;
            }
            finally
            {
                nextExecutionDate = null;
            }
        }

        /// <summary>
        /// Returns the DAL's table for the fund without filtering or reshaping it.
        /// </summary>
        public DataTable GetExitLoad(int fundID)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetExitLoad(fundID);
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

        /// <summary>
        /// The caller's NAV is passed down next to the fund and date, and the double the DAL
        /// returns comes back untouched. Whatever the DAL does with the incoming NAV is decided
        /// there, not here.
        /// </summary>
        public double GetNAV(int fundID, DateTime transactionDate, double NAV)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetNAV(fundID, transactionDate, NAV);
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

        /// <summary>
        /// Takes no arguments, so the DAL alone decides which rows come back.
        /// </summary>
        public DataTable GetHoliday()
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetHoliday();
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

        /// <summary>
        /// Builds an Addon helper over the shared DataLib and returns its menu string. The bool
        /// overload below takes the same path but forwards isInstalled.
        /// </summary>
        public string GetAddonMenu()
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.Addon addon = null;

            try
            {
                addon = new Addon(dataLibrary);
                return addon.GetAddonMenu();
            }
            catch
            {
                throw;
            }
            finally
            {
                addon = null;
            }
        }

        /// <summary>
        /// Differs from the parameterless overload only in forwarding isInstalled to
        /// Addon.GetAddonMenu.
        /// </summary>
        public  string GetAddonMenu(bool isInstalled)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.Addon addon = null;

            try
            {
                addon = new Addon(dataLibrary);
                return addon.GetAddonMenu(isInstalled);
            }
            catch
            {
                throw;
            }
            finally
            {
                addon = null;
            }
        }

        /// <summary>
        /// Forwards the tax ID, date and the caller's stt value, and returns the DAL's decimal
        /// unchanged; no rounding is applied here.
        /// </summary>
        public decimal GetSTT(int taxID, DateTime transactionDate, decimal stt)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetSTT(taxID, transactionDate, stt);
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

        /// <summary>
        /// Only the transaction date is sent, so the rate the DAL returns depends on the date
        /// alone.
        /// </summary>
        public decimal GetStampDutyRate(DateTime transactionDate)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetStampDutyRate(transactionDate);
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

        /// <summary>
        /// Forwards all four values in order; minimumSize goes in as an argument, and the decimal
        /// that comes back is the DAL's answer, not a combination made here.
        /// </summary>
        public decimal GetMinimumSize(int fundID, DateTime transactionDate, int transactionType, decimal minimumSize)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetMinimumSize(fundID, transactionDate, transactionType, minimumSize);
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

        /// <summary>
        /// Uses a NAV business helper rather than the DAL. userID is typed object and passed
        /// through untouched, so any type conversion happens inside the helper.
        /// </summary>
        public string GetNavTicker(Object userID)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.NAV navBL = null;

            try
            {
                navBL = new NAV(dataLibrary);
                return navBL.GetNavTicker(userID);
            }
            catch
            {
                throw;
            }
            finally
            {
                navBL = null;
            }
        }

        /// <summary>
        /// Returns the DAL's raw ticker table for the same object-typed userID. GetNavTicker above
        /// returns a string produced by the NAV helper instead.
        /// </summary>
        public DataTable GetNAVTickerData(Object userID)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetNAVTickerData(userID);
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

        /// <summary>
        /// Shortcut overload. It fixes isConsiderSaturdaySundayHoliday to false and
        /// isConsiderHoliday to true, then calls the five-argument overload, so every caller of
        /// this form gets that one flag combination.
        /// </summary>
        public DateTime GetSIPNextDate(int fundID, DateTime nextSIPDate, char frequency)
        {
            try
            {
                // The catch here rethrows as is, and this overload has no finally because it holds
                // no local object.
                return GetSIPNextDate(fundID, nextSIPDate, frequency, false, true);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Uses NextExecutionDateData, a different helper from the NextExecutionDate that CheckDate
        /// uses, and forwards all five values in their original order.
        /// </summary>
        public DateTime GetSIPNextDate(int fundID, DateTime nextSIPDate, char frequency, bool isConsiderSaturdaySundayHoliday, bool isConsiderHoliday)
        {
            NextExecutionDateData nextExecutionDateData = null;

            try
            {
                nextExecutionDateData = new NextExecutionDateData(dataLibrary);
                return nextExecutionDateData.GetSIPNextDate(fundID, nextSIPDate, frequency, isConsiderSaturdaySundayHoliday, isConsiderHoliday);
            }
            catch
            {
                throw;
            }
            finally
            {
                nextExecutionDateData = null;
            }
        }

        /// <summary>
        /// Void call. Success is shown only by the absence of an exception from
        /// FundReturns.UpdateFundReturns; there is no return value to check.
        /// </summary>
        public void UpdateFundReturns()
        {
            FundReturns fundReturn = null;

            try
            {
                fundReturn = new FundReturns(dataLibrary);
                fundReturn.UpdateFundReturns();
            }
            catch
            {
                throw;
            }
            finally
            {
                fundReturn = null;
            }
        }

        /// <summary>
        /// Returns the DAL's bool for the fund, folio, date, amount and type combination. Note that
        /// amount is a double here, while most other money values in this class are decimal.
        /// </summary>
        public bool CheckDuplicateRec(int fundID, int foliID, DateTime tranDate, double amount, int tranTypeID)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.CheckDuplicateRec(fundID, foliID, tranDate, amount, tranTypeID);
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

        /// <summary>
        /// Eight values go to the DAL in the order received. Both fund IDs and stpID are passed
        /// through, so any exclusion of the record being edited has to happen in the DAL.
        /// </summary>
        public bool CheckDuplicateSTP(int amcID, int foliID, int fundIDFrom, int fundIDTo, DateTime startDate,
                                      double amount, int stpID, int validateID)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.CheckDuplicateSTP(amcID, foliID, fundIDFrom, fundIDTo, startDate, amount, stpID, validateID);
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

        /// <summary>
        /// Unlike the bool duplicate checks above, this one returns the DAL's int as is, so callers
        /// must read it as a count or code, not as true or false.
        /// </summary>
        public int CheckDuplicateNAVEntry(int fundID, DateTime navDate)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.CheckDuplicateNAVEntry(fundID, navDate);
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

        /// <summary>
        /// Returns a string from the DAL rather than a bool. The parameter names (AMCID, FoliID,
        /// StarDate, WithAmou) are forwarded unchanged.
        /// </summary>
        public string CheckSWPDuplication(int AMCID, int FoliID, int FundID, DateTime StarDate, decimal WithAmou, int SwpID)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.CheckSWPDuplication(AMCID, FoliID, FundID, StarDate, WithAmou, SwpID);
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

        /// <summary>
        /// Same string-returning pattern as CheckSWPDuplication, with Sipday and SipID added. The
        /// multi-line DAL call keeps the argument order of the signature.
        /// </summary>
        public string CheckSIPDuplication(int AMCID, int FoliID, int FundID, DateTime StarDate, decimal Amount,
                                          int Sipday, int SipID)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.CheckSIPDuplication(AMCID, FoliID, FundID, StarDate, Amount, Sipday,
                                                  SipID);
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

        /// <summary>
        /// availableUnits is forwarded as an input, and the decimal that comes back is returned
        /// without being combined with it here.
        /// </summary>
        public decimal GetAvailableUnits(int amcID, int fundID, int foliID, DateTime transactionDate, int tranID, decimal availableUnits)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetAvailableUnits(amcID, fundID, foliID, transactionDate, tranID, availableUnits);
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

        /// <summary>
        /// Table comes straight from the DAL for the fund and folio pair; this layer does not check
        /// whether it holds rows.
        /// </summary>
        public DataTable GetLatestInwardTranDateAndNAV(int fundID, int folioID)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetLatestInwardTranDateAndNAV(fundID, folioID);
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

        /// <summary>
        /// Fund-only form of the lookup above. The DAL decides what counts as latest.
        /// </summary>
        public DataTable GetLatestNAVDateAndNAV(int fundID)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetLatestNAVDateAndNAV(fundID);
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
        /// <summary>
        /// Passes false for isConsiderRecentTransactions and DateTime.Now as the final date, so the
        /// result depends on the moment of the call. The helper is built with appDBName as well as
        /// the DataLib.
        /// </summary>
        public double GetXIRR(int amcID, int folioID, int fundID, double marketValue)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRValue(false, amcID, folioID, fundID, marketValue, DateTime.Now);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }
        /// <summary>
        /// Forwards the caller's xirrDate and tranTypeID to the seven-argument GetXIRRValue, with
        /// isConsiderRecentTransactions fixed at false.
        /// </summary>
        public double GetXIRR(int amcID, int foliID, int fundID, double marketValue, DateTime xirrDate, int tranTypeID)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRValue(false, amcID, foliID, fundID, marketValue, xirrDate, tranTypeID);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }
        /// <summary>
        /// Calls GetXIRRValueForSIP instead of GetXIRRValue, again with the recent-transactions
        /// flag false, and forwards startDate and endDate as given.
        /// </summary>
        public double GetXIRRForSIP(int amcID, int foliID, int fundID, double marketValue, DateTime xirrDate, int tranTypeID, DateTime startDate, DateTime endDate)
        {

            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRValueForSIP(false, amcID, foliID, fundID, marketValue, xirrDate, tranTypeID, startDate, endDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }
        /// <summary>
        /// Reads the last NAV date first, through a separate DAL call that sets appDBName, and
        /// passes it where the shorter overload passes DateTime.Now. The value set at declaration
        /// never reaches GetXIRRValue: either GetLastNAVDate returns a date or its exception
        /// propagates.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, int amcID, int folioID, int fundID, double marketValue)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;
            DateTime lastNavDate = new DateTime(1900, 01, 01);

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                lastNavDate = GetLastNAVDate();
                return xirr.GetXIRRValue(isConsiderRecentTransactions, amcID, folioID, fundID, marketValue, lastNavDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }
        /// <summary>
        /// Places lastWithdrawalDate in the date slot that other overloads fill with DateTime.Now
        /// or the last NAV date, and fixes isConsiderRecentTransactions at false.
        /// </summary>
        public double GetXIRR(int amcID, int folioID, int fundID, double marketValue, DateTime lastWithdrawalDate, bool considerLastwithdrawalDate)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRValue(false, amcID, folioID, fundID, marketValue, lastWithdrawalDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }
        /// <summary>
        /// Same path as the overload above, but with the caller's isConsiderRecentTransactions in
        /// place of false.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, int amcID, int folioID, int fundID, double marketValue, DateTime lastWithdrawalDate, bool considerLastwithdrawalDate)
        {
            XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRValue(isConsiderRecentTransactions, amcID, folioID, fundID, marketValue, lastWithdrawalDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Routes to GetXIRRFund rather than GetXIRRValue. tillDate and DateTime.Now fill its two
        /// date slots, and isConsiderRecentTransactions is false.
        /// </summary>
        public double GetXIRR(int amcID, int folioID, int fundID, double marketValue, DateTime tillDate)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRFund(false, amcID, folioID, fundID, marketValue, tillDate, DateTime.Now);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Like the overload above but with the caller's flag, and with GetLastNAVDate in place of
        /// DateTime.Now as the second date. The database round trip for that date happens before
        /// GetXIRRFund runs, so a failure there stops the calculation.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, int amcID, int folioID, int fundID, double marketValue, DateTime tillDate)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;
            DateTime lastNavDate = new DateTime(1900, 01, 01);

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                lastNavDate = GetLastNAVDate();
                return xirr.GetXIRRFund(isConsiderRecentTransactions, amcID, folioID, fundID, marketValue, tillDate, lastNavDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Sends tillDate and lastwithdrawlDate to GetXIRRFund with the recent-transactions flag
        /// false.
        /// </summary>
        public double GetXIRR(int amcID, int folioID, int fundID, double marketValue, DateTime tillDate, DateTime lastwithdrawlDate, bool considerLastwithdrawalDate)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRFund(false, amcID, folioID, fundID, marketValue, tillDate, lastwithdrawlDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Same as the overload above except that isConsiderRecentTransactions comes from the
        /// caller.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, int amcID, int folioID, int fundID, double marketValue, DateTime tillDate, DateTime lastwithdrawlDate, bool considerLastwithdrawalDate)
        {
            XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRFund(isConsiderRecentTransactions, amcID, folioID, fundID, marketValue, tillDate, lastwithdrawlDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Member-level XIRR. GetXIRRMember receives DateTime.Now for both date slots, read from
        /// the clock twice, so the two values can differ by a few ticks.
        /// </summary>
        public double GetXIRR(int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR)
        {
            XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRMember(false, groupMemberID, marketValue, isGroupMemeberXIRR, DateTime.Now, DateTime.Now);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Uses the caller's flag, DateTime.Now as the transaction date and GetLastNAVDate as the
        /// second date. The declared initial value is always replaced or the method throws first.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;
            DateTime lastNavDate = new DateTime(1900, 01, 01);

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                lastNavDate = GetLastNAVDate();
                return xirr.GetXIRRMember(isConsiderRecentTransactions, groupMemberID, marketValue, isGroupMemeberXIRR, DateTime.Now, lastNavDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// The caller's tranDate takes the first date slot and DateTime.Now the second, with the
        /// recent-transactions flag false.
        /// </summary>
        public double GetXIRR(int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, DateTime tranDate)
        {
            XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRMember(false, groupMemberID, marketValue, isGroupMemeberXIRR, tranDate, DateTime.Now);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }


        /// <summary>
        /// Combines the caller's tranDate and flag with a freshly read last NAV date. That makes
        /// two database visits per call: one for the date and whatever GetXIRRMember does.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, DateTime tranDate)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;
            DateTime lastNavDate = new DateTime(1900, 01, 01);

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                lastNavDate = GetLastNAVDate();
                return xirr.GetXIRRMember(isConsiderRecentTransactions, groupMemberID, marketValue, isGroupMemeberXIRR, tranDate, lastNavDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Every value comes from the caller except the flag, which is fixed at false. No extra
        /// date lookup is made.
        /// </summary>
        public double GetXIRR(int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, DateTime tranDate, DateTime lastWidthdrawalDate)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRMember(false, groupMemberID, marketValue, isGroupMemeberXIRR, tranDate, lastWidthdrawalDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }


        /// <summary>
        /// Full pass-through to the six-argument GetXIRRMember, with no defaults filled in.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, DateTime tranDate, DateTime lastWidthdrawalDate)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRMember(isConsiderRecentTransactions, groupMemberID, marketValue, isGroupMemeberXIRR, tranDate, lastWidthdrawalDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }


        /// <summary>
        /// Adds ignoreRedeemedUnits, which is forwarded as the second argument of the
        /// seven-argument GetXIRRMember.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, bool ignoreRedeemedUnits, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, DateTime tranDate, DateTime lastWidthdrawalDate)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRMember(isConsiderRecentTransactions, ignoreRedeemedUnits, groupMemberID, marketValue, isGroupMemeberXIRR, tranDate, lastWidthdrawalDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Forwards fundCateID as the last argument, reaching a different GetXIRRMember overload
        /// than the calls without it.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, DateTime tranDate, DateTime lastWidthdrawalDate, int fundCateID)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRMember(isConsiderRecentTransactions, groupMemberID, marketValue, isGroupMemeberXIRR, tranDate, lastWidthdrawalDate, fundCateID);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// showAllTransactions selects a GetXIRRMember overload that takes it last. Here the flag
        /// is false, the transaction date is DateTime.Now and the second date comes from
        /// GetLastNAVDate.
        /// </summary>
        public double GetXIRR(int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, bool showAllTransactions)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;
            DateTime lastNavDate = new DateTime(1900, 01, 01);

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                lastNavDate = GetLastNAVDate();
                return xirr.GetXIRRMember(false, groupMemberID, marketValue, isGroupMemeberXIRR, DateTime.Now, lastNavDate, showAllTransactions);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Same as the overload above but keeps the caller's isConsiderRecentTransactions.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, bool showAllTransactions)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;
            DateTime lastNavDate = new DateTime(1900, 01, 01);

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                lastNavDate = GetLastNAVDate();
                return xirr.GetXIRRMember(isConsiderRecentTransactions, groupMemberID, marketValue, isGroupMemeberXIRR, DateTime.Now, lastNavDate, showAllTransactions);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Group-level XIRR via GetXIRRGroup, with false for the flag and the caller's tillDate and
        /// lastwithdrawlDate as the two dates.
        /// </summary>
        public double GetXIRR(int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR,
                                    DateTime tillDate, DateTime lastwithdrawlDate, bool considerLastwithdrawalDate)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRGroup(false, groupMemberID, marketValue, isGroupMemeberXIRR, tillDate, lastwithdrawlDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Caller-controlled flag, otherwise identical to the group overload above.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR,
                                    DateTime tillDate, DateTime lastwithdrawlDate, bool considerLastwithdrawalDate)
        {
            XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRGroup(isConsiderRecentTransactions, groupMemberID, marketValue, isGroupMemeberXIRR, tillDate, lastwithdrawlDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Adds ignoreRedeemedUnits, which goes to GetXIRRGroup right after the recent-transactions
        /// flag.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, bool ignoreRedeemedUnits, int groupMemberID, double marketValue,
                              XIRRType isGroupMemeberXIRR, DateTime tillDate, DateTime lastwithdrawlDate,
                              bool considerLastwithdrawalDate)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRGroup(isConsiderRecentTransactions, ignoreRedeemedUnits, groupMemberID, marketValue, isGroupMemeberXIRR,
                tillDate, lastwithdrawlDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }


        /// <summary>
        /// Forwards fundCateID last, reaching the category-aware GetXIRRGroup.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR,
                                    DateTime tillDate, DateTime lastwithdrawlDate, bool considerLastwithdrawalDate, int fundCateID)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRGroup(isConsiderRecentTransactions, groupMemberID, marketValue, isGroupMemeberXIRR, tillDate, lastwithdrawlDate, fundCateID);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Fills the second date of GetXIRRGroup with DateTime.Now rather than a withdrawal date,
        /// and fixes the flag at false.
        /// </summary>
        public double GetXIRR(int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, DateTime tillDate, bool considerLastwithdrawalDate)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRGroup(false, groupMemberID, marketValue, isGroupMemeberXIRR, tillDate, DateTime.Now);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Same as the overload above with the caller's flag.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, DateTime tillDate, bool considerLastwithdrawalDate)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRGroup(isConsiderRecentTransactions, groupMemberID, marketValue, isGroupMemeberXIRR, tillDate, DateTime.Now);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }
        /// <summary>
        /// Takes the member IDs as one string and calls GetXIRRMembers. The string goes through
        /// untouched, so its format is whatever that helper expects.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, bool ignoreRedeemedUnits, string membersID, double marketValue,
                              XIRRType isGroupMemeberXIRR, DateTime tillDate, DateTime lastwithdrawlDate,
                              bool considerLastwithdrawalDate)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRMembers(isConsiderRecentTransactions, ignoreRedeemedUnits, membersID, marketValue, isGroupMemeberXIRR,
                    tillDate, lastwithdrawlDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Calls the nine-argument GetXIRRFund. fundType (a char) and fundTypeID are passed beside
        /// the XIRRType, in the order of this signature.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, bool includeRedeemedUnits, int memberID, double marketValue,
                              char fundType, int fundTypeID, XIRRType xirrType, DateTime tillDate, DateTime lastWidthdrawalDate)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRFund(isConsiderRecentTransactions, includeRedeemedUnits, memberID, marketValue, fundType, fundTypeID, xirrType,
                    tillDate, lastWidthdrawalDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Adds fundClasID as the final argument to GetXIRRFund; everything else matches the
        /// overload above.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, bool includeRedeemedUnits, int memberID, double marketValue,
                              char fundType, int fundTypeID, XIRRType xirrType, DateTime tillDate, DateTime lastWidthdrawalDate, int fundClasID)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRFund(isConsiderRecentTransactions, includeRedeemedUnits, memberID, marketValue, fundType, fundTypeID, xirrType,
                    tillDate, lastWidthdrawalDate, fundClasID);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Forwards to the helper's own GetXIRR with isGroupWise, the cut-off date, the XIRR date
        /// and the char type in their given order.
        /// </summary>
        public double GetXIRR(int ID, bool isGroupWise, double marketValue, DateTime transactionsUpto,
                              DateTime xirrDate, int groupMembID, char type)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRR(ID, isGroupWise, marketValue, transactionsUpto, xirrDate, groupMembID, type);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Same as the overload above plus fundCateID.
        /// </summary>
        public double GetXIRR(int ID, bool isGroupWise, double marketValue, DateTime transactionsUpto,
                              DateTime xirrDate, int groupMembID, char type, int fundCateID)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRR(ID, isGroupWise, marketValue, transactionsUpto, xirrDate, groupMembID, type, fundCateID);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Takes folio and fund IDs as strings and passes them through unchanged, alongside the
        /// integer member, group and category IDs.
        /// </summary>
        public double GetXIRR(string foliIDs, string fundIDs, int membID,
                             int groupID, int fundCateID, DateTime transactionUpto,
                             DateTime xirrDate, double marketValue, bool ignoreRedeemedUnits, int type)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRR(foliIDs, fundIDs, membID, groupID, fundCateID, transactionUpto, xirrDate, marketValue, ignoreRedeemedUnits, type);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Passes the caller's DataTable by reference to the helper, so any change the helper makes
        /// to dtTempFolioFund is seen by the caller.
        /// </summary>
        public double GetXIRR(bool isConsiderRecentTransactions, bool includeRedeemedUnits, int foliID,
                                    int fundID, int membID, int grouID, DateTime tranDateUpto, DataTable dtTempFolioFund)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRR(isConsiderRecentTransactions, includeRedeemedUnits, foliID, fundID, membID, grouID, tranDateUpto, dtTempFolioFund);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Returns the helper's DataTable for a group rather than a single XIRR number, and
        /// forwards both flags and both dates.
        /// </summary>
        public DataTable GetXIRRDataForGroup(bool isConsiderRecentTransactions, bool ignoreRedeemedUnits, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR,
                                    DateTime tillDate, DateTime lastwithdrawlDate, bool considerLastwithdrawalDate)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRDataForGroup(isConsiderRecentTransactions, ignoreRedeemedUnits, groupMemberID, marketValue, isGroupMemeberXIRR, tillDate, lastwithdrawlDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Category-aware version of the table above. It has no ignoreRedeemedUnits argument and
        /// reaches a different helper overload.
        /// </summary>
        public DataTable GetXIRRDataForGroup(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, DateTime tillDate, DateTime lastwithdrawlDate, bool considerLastwithdrawalDate, int fundCateID)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRDataForGroup(isConsiderRecentTransactions, groupMemberID, marketValue, isGroupMemeberXIRR, tillDate, lastwithdrawlDate, fundCateID);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Table version of the string-ID XIRR overload. No xirrDate or market value is taken, only
        /// the cut-off date.
        /// </summary>
        public DataTable GetXIRRDataForFolioFund(string foliIDs, string fundIDs, int membID,
                             int groupID, int fundCateID, DateTime transactionUpto, bool ignoreRedeemedUnits, int type)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRDataForFolioFund(foliIDs, fundIDs, membID, groupID, fundCateID, transactionUpto, ignoreRedeemedUnits, type);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Uses the same parameter list as the DataTable-taking GetXIRR overload, but returns the
        /// helper's realized-data table instead of a number.
        /// </summary>
        public DataTable GetXIRRDataRealizedForGroup(bool isConsiderRecentTransactions, bool includeRedeemedUnits, int foliID,
                                   int fundID, int membID, int grouID, DateTime tranDateUpto, DataTable dtTempFolioFund)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRDataRealizedForGroup(isConsiderRecentTransactions, includeRedeemedUnits, foliID, fundID, membID, grouID, tranDateUpto, dtTempFolioFund);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Forwards startDate and tillDate, along with the IDs and category, to the helper's
        /// periodic-data method.
        /// </summary>
        public DataTable GetXIRRDataPeriodic(bool ignoreRedeemedUnits, int amcID, int folioID, int fundID, int grouID, int membID, DateTime tillDate, DateTime startDate, int fundCateID)
        {
            Bralerio.AppServices.BusinessLogic.VMGold.MF.XIRR xirr = null;

            try
            {
                xirr = new XIRR(appDBName, dataLibrary);
                return xirr.GetXIRRDataPeriodic(ignoreRedeemedUnits, amcID, folioID, fundID, grouID, membID, tillDate, startDate, fundCateID);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Gets the last NAV date.
        /// </summary>
        /// <returns></returns>
        public DateTime GetLastNAVDate()
        {
            // Each call builds a new DAL, so SetAppDBName must run on this instance before
            // GetLastNAVDate does. This is the only place in the class that gives appDBName to a
            // DAL, and the XIRR overloads that need the last NAV date all come through here.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                dalObj.SetAppDBName(appDBName);
                return dalObj.GetLastNAVDate();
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

        public string GetAutoFolioNumber()
        {
            // folio keeps its 0 default only until the DAL result is converted; on failure the
            // method throws before tmpFolioNumber is used.
            int folio = 0;
            string tmpFolioNumber = "";
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                folio = Convert.ToInt32(dalObj.GetAutoFolioNumber());
                // Example: a DAL value of 4521 becomes TMP00004521. PadLeft never truncates, so
                // 123456789 gives TMP123456789. Convert.ToInt32 turns a null reference into 0
                // (TMP00000000) and throws on DBNull or text that is not an integer.
                tmpFolioNumber = "TMP" + folio.ToString().PadLeft(8, '0');

            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }

            // Reached only when nothing was thrown, because the catch rethrows. The empty initial
            // value therefore never reaches a caller.
            return tmpFolioNumber;
        }

        /// <summary>
        /// Returns the DAL's version table; nothing here compares it with an application version.
        /// </summary>
        public DataTable GetCurrentDBVersion()
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetCurrentDBVersion();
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

        /// <summary>
        /// Each version part is a byte, so values above 255 must be rejected or narrowed by the
        /// caller before this is called.
        /// </summary>
        public DataTable GetMinDBVersion(byte applMajorVer, byte applMinorVer, byte applBuildVersion)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetMinDBVersion(applMajorVer, applMinorVer, applBuildVersion);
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

        /// <summary>
        /// Gets the inward outward data.
        /// </summary>
        /// <param name="foliId">The foli id.</param>
        /// <param name="fundId">The fund id.</param>
        /// <param name="tranDate">The tran date.</param>
        /// <returns></returns>
        public DataSet GetInwardOutwardData(int foliId, int fundId, DateTime tranDate)
        {
            // Returns a DataSet rather than a DataTable, so callers index its tables as the DAL
            // ordered them.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetInwardOutwardData(foliId, fundId, tranDate);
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

        /// <summary>
        /// Gets the dividend type count.
        /// </summary>
        /// <param name="amcID">The amc ID.</param>
        /// <param name="fundID">The fund ID.</param>
        /// <param name="tranDate">The tran date.</param>
        /// <returns></returns>
        public DataTable GetDividendTypeCount(int amcID, int fundID, DateTime tranDate)
        {
            // Forwards the AMC, fund and date; the table is returned whether or not it has rows.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetDividendTypeCount(amcID, fundID, tranDate);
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

        /// <summary>
        /// Gets the server host name.
        /// </summary>
        /// <returns></returns>
        public DataTable GetServerHostName()
        {
            // No arguments; whatever host information the DAL reads is returned in a table.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetServerHostName();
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

        /// <summary>
        /// Gets the form locked.
        /// </summary>
        /// <param name="menuID">The menu ID.</param>
        /// <returns></returns>
        public string GetFormLocked(int menuID)
        {
            // Returns the DAL's string for the menu as is; callers interpret it.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetFormLocked(menuID);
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

        /// <summary>
        /// Locks the unlock form.
        /// </summary>
        /// <param name="menuID">The menu ID.</param>
        /// <param name="machName">Name of the mach.</param>
        /// <param name="lockUnLock">if set to<c>true</c> [lock un lock].</param>
        public void LockUnlockForm(int menuID, string machName, bool lockUnLock)
        {
            // One method both locks and unlocks: lockUnLock picks the direction, and machName is
            // passed through for the DAL to record or match.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                dalObj.LockUnlockForm(menuID, machName, lockUnLock);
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

        /// <summary>
        /// Gets the scheme data.
        /// </summary>
        /// <param name="schemeId">The scheme id.</param>
        /// <returns></returns>
        public DataRow GetSchemeData(int schemeId)
        {
            // Returns a single DataRow. A missing scheme gives whatever the DAL returns, so
            // callers should check for null before reading columns.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetSchemeData(schemeId);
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

        /// <summary>
        /// Gets the scheme data.
        /// </summary>
        /// <param name="scheInfo">The sche info.</param>
        /// <returns></returns>
        public DataRow GetSchemeData(string scheInfo)
        {
            // String overload of GetSchemeData. Overload resolution picks it only when a string is
            // passed, and an int goes to the overload above.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetSchemeData(scheInfo);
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

        /// <summary>
        /// Saves the scheme data.
        /// </summary>
        /// <param name="scheInfo">The sche info.</param>
        /// <param name="otheInfo">The othe info.</param>
        /// <param name="licenseType">Type of the license.</param>
        public void SaveSchemeData(string scheInfo, string otheInfo, LicenseType licenseType)
        {
            // Void save. The two strings and the license type go to the DAL unchanged, and nothing
            // comes back to confirm the write apart from the absence of an exception.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                dalObj.SaveSchemeData(scheInfo, otheInfo, licenseType);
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

        /// <summary>
        /// Gets the lock form details.
        /// </summary>
        /// <param name="menuID">The menu ID.</param>
        /// <returns></returns>
        public DataRow GetLockFormDetails(int menuID)
        {
            // Returns one DataRow for the menu, the row-level companion of GetFormLocked.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetLockFormDetails(menuID);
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

        public decimal GetDefaultExitLoad(int fundID)
        {
            // Convert.ToDecimal is applied to the DAL value. A null reference becomes 0, and
            // DBNull or non-numeric text throws, which is then rethrown.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return Convert.ToDecimal(dalObj.GetDefaultExitLoad(fundID));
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

        /// <summary>
        /// Gets the brokerage rate.
        /// </summary>
        /// <param name="transactionDate">The transaction date.</param>
        /// <param name="fundID">The fund ID.</param>
        /// <param name="tranTypeID">The tran type ID.</param>
        /// <param name="transactionAmount">The transaction amount.</param>
        /// <param name="brokageFrom">The brokage from.</param>
        /// <param name="brokageFromID">The brokage from ID.</param>
        /// <returns></returns>
        public DBParameters GetBrokerageRate(DateTime transactionDate, int fundID, int tranTypeID, decimal transactionAmount,
                                    int brokageFrom, int brokageFromID)
        {
            // Returns a DBParameters collection rather than a number, so the rate and related
            // outputs are read back from the named parameters the DAL fills.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetBrokerageRate(transactionDate, fundID, tranTypeID, transactionAmount, brokageFrom, brokageFromID);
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

        /// <summary>
        /// Gets the brokerage offered.
        /// </summary>
        /// <param name="transactionDate">The transaction date.</param>
        /// <param name="fundID">The fund ID.</param>
        /// <param name="tranTypeID">The tran type ID.</param>
        /// <param name="transactionAmount">The transaction amount.</param>
        /// <param name="transactionUnit">The transaction unit.</param>
        /// <param name="brokageFrom">The brokage from.</param>
        /// <param name="brokageFromID">The brokage from ID.</param>
        /// <param name="folioID">The folio ID.</param>
        /// <returns></returns>
        public DBParameters GetBrokerageOffered(DateTime transactionDate, int fundID, int tranTypeID,
                                           decimal transactionAmount, decimal transactionUnit, int brokageFrom,
                                           int brokageFromID, int folioID)
        {
            // Like GetBrokerageRate but also forwards units and folio; the result is again a
            // DBParameters collection.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetBrokerageOffered(transactionDate, fundID, tranTypeID, transactionAmount, transactionUnit,
                   brokageFrom, brokageFromID, folioID);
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

        public DateTime GetSIPStartDate(DateTime planStartDate, int sipDay, char frequency)
        {
            // Uses NextExecutionDateData, the same helper as GetSIPNextDate, to derive a start
            // date from the plan date, the SIP day and the frequency char.
            Bralerio.AppServices.BusinessLogic.VMGold.MF.NextExecutionDateData nextExecutionDateData = null;

            try
            {
                nextExecutionDateData = new NextExecutionDateData(dataLibrary);
                return nextExecutionDateData.GetSIPStartDate(planStartDate, sipDay, frequency);
            }
            catch
            {
                throw;
            }
            finally
            {
                nextExecutionDateData = null;
            }
        }

        public string GetCurrentCheckSum()
        {
            // Returns the DAL's checksum string. Comparing it with GetCheckSumData is left to the
            // caller.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetCurrentCheckSum();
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

        public string GetCheckSumData()
        {
            // Companion of GetCurrentCheckSum. It returns a separate string from the DAL and
            // compares nothing here.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetCheckSumData();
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

        public DataTable GetLetterHead()
        {
            // No arguments; the letter head table is whatever the DAL loads for the current
            // database.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetLetterHead();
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

        public string[] GetLicenceKeySerialCode()
        {
            // CustomerInfo is built without the DataLib. REGISTRY_KEY_NAME and the mutual funds
            // application value select what it reads, and the string array it returns is passed
            // back unchanged.
            CustomerInfo customerInfo = null;
            try
            {
                customerInfo = new CustomerInfo();
                return customerInfo.GetLicenceKeySerialCode(REGISTRY_KEY_NAME, LicenceApplication.MutualFunds);
            }
            catch
            {
                throw;
            }
            finally
            {
                customerInfo = null;
            }
        }

        public string GetCustomerInfo(string encryptkeyForCustomerInfo, string serialCode, string licenceKey)
        {
            // Forwards the three strings to a new CustomerInfo and returns its string; no DataLib
            // or database name is involved.
            CustomerInfo customerInfo = null;
            try
            {
                customerInfo = new CustomerInfo();
                return customerInfo.GetCustomerInfo(encryptkeyForCustomerInfo, serialCode, licenceKey);
            }
            catch
            {
                throw;
            }
            finally
            {
                customerInfo = null;
            }
        }

        public bool GetCalculateOnFIFOBasisFlag(int userID, int applID)
        {
            // Returns the FIFO helper's flag for the user and application.
            // GetDataForBookProfitStopLossWidget uses it to choose between computed and stored
            // average cost.
            FIFO fifoBL = null;
            try
            {
                fifoBL = new FIFO(dataLibrary);
                return fifoBL.GetCalculateOnFIFOBasisFlag(userID, applID);
            }
            catch
            {
                throw;
            }
            finally
            {
                fifoBL = null;
            }
        }

        public DataTable CalculateFIFO(int foliId, int fundId, DateTime tranDate)
        {
            // Three-argument FIFO form with no amount or category; it reaches a different
            // CalculateFIFO on the helper than the four- and five-argument overloads.
            FIFO fifoBL = null;
            try
            {
                fifoBL = new FIFO(dataLibrary);
                return fifoBL.CalculateFIFO(foliId, fundId, tranDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                fifoBL = null;
            }
        }

        public DataTable GetMFWELicenseRegister()
        {
            // Argument-free DAL read returning a table.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetMFWELicenseRegister();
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

        public DataTable GetUpfrontReceivableMasterDetail(int fundID, DateTime effectiveFrom)
        {
            // Forwards the fund and the effective-from date; the DAL decides which master rows
            // apply to that date.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetUpfrontReceivableMasterDetail(fundID, effectiveFrom);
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

        public DataTable GetTrailReceivableMasterDetail(int fundID, DateTime effectiveFrom)
        {
            // Trail counterpart of the upfront lookup above, with the same arguments and pattern.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetTrailReceivableMasterDetail(fundID, effectiveFrom);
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

        /// <summary>
        /// Gets the transactions of folio.
        /// </summary>
        /// <param name="folioID">The folio ID.</param>
        /// <returns></returns>
        public int GetTransactionsOfFolio(int folioID)
        {
            // Returns the DAL's int for the folio without reading it as a count or a flag here.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetTransactionsOfFolio(folioID);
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

        /// <summary>
        /// Checks the transaction unique validation.
        /// </summary>
        /// <param name="masterRow">The master row.</param>
        /// <param name="mfTransactionMaster">The mf transaction master.</param>
        /// <param name="isThrowException">if set to<c>true</c> [is throw exception].</param>
        /// <returns></returns>
        public DBParameters CheckTransactionUniqueValidation(DataRow masterRow, MFTransaction mfTransactionMaster, bool isThrowException)
        {
            // isThrowException is passed through, so whether a failed check throws or only reports
            // through the returned DBParameters is decided in the DAL.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.CheckTransactionUniqueValidation(masterRow, mfTransactionMaster, isThrowException);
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

        public DataTable SplitOutward(DataRow outwardRow)
        {
            return null;
        }

        /// <summary>
        /// Passes null as the DAL's first argument. saleChanID is whatever the DAL assigns to the
        /// out parameter, and the bool result is returned unchanged.
        /// </summary>
        public bool IsFolioShared(int foliID, int fundID, DateTime tranDate, out int saleChanID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.IsFolioShared(null, foliID, fundID, tranDate, out saleChanID);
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

        /// <summary>
        /// Same null-first-argument pattern as IsFolioShared, with no out value.
        /// </summary>
        public bool IsBackDatedTransaction(int foliID, int fundID, DateTime tranDate)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.IsBackDatedTransaction(null, foliID, fundID, tranDate);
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

        /// <summary>
        /// Forwards amount, units, type and registrar transaction number after the null first
        /// argument; tranShareFoliID is set by the DAL.
        /// </summary>
        public bool IsFolioShareTransactionExist(int foliID, int fundID, DateTime tranDate, decimal amount, decimal units,
                                                 int tranType, string regiTranNumb, out int tranShareFoliID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.IsFolioShareTransactionExist(null, foliID, fundID, tranDate, amount, units, tranType, regiTranNumb, out tranShareFoliID);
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

        public DataSet GetTheme()
        {
            // This method and a few others have no finally; the local simply goes out of scope,
            // with the same effect on the result.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetTheme();
            }
            catch
            {
                throw;
            }
        }

        public bool SaveTheme(DataTable themeTable)
        {
            // Returns the DAL's bool for saving the caller's theme table; no validation of the
            // table happens here.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.SaveTheme(themeTable);
            }
            catch
            {
                throw;
            }
        }

        public bool SaveMobileData(int ifaID)
        {
            // Forwards only the ID, and the bool comes back unchanged.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.SaveMobileData(ifaID);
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

        public DataTable GetMobileData(int ifaID)
        {
            // Read counterpart of SaveMobileData, keyed by the same ID.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetMobileData(ifaID);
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

        public DataTable UpdateDateMo(int requProcID)
        {
            // Despite the update-style name, this returns a DataTable; whatever the DAL writes and
            // returns comes back as is.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.UpdateDateMo(requProcID);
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

        public DataTable GetIFADBName(int ifaID)
        {
            // Int-keyed lookup returning a table. A string-keyed GetIFADBName further down returns
            // a plain string instead.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetIFADBName(ifaID);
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

        public DataTable GetIFAID(string ifaDbName)
        {
            // Reverse lookup from a database name to an ID table; the name is passed unaltered.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetIFAID(ifaDbName);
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

        public DataTable GetLastRequestData(int ifaID)
        {
            // No finally block; the DAL table is returned directly.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetLastRequestData(ifaID);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetLastRequestProcessData(int ifaID)
        {
            // Same shape as GetLastRequestData, calling the process-data method instead.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetLastRequestProcessData(ifaID);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetSIPTranscations(MFDEMasters mfDEMaster, DataTable planMasterData, DateTime fromDate,
            DateTime toDate, ProgressTask progressTask, bool isCalledFromSIPPosting)
        {
            // Builds SystematicTransactionsData over the shared DataLib and forwards the master,
            // plan table, date range, progress task and caller flag. The progress object is handed
            // on so the helper can report through it.
            SystematicTransactionsData systematicTransactionsData = null;

            try
            {
                systematicTransactionsData = new SystematicTransactionsData(dataLibrary);
                return systematicTransactionsData.GetTransactionsData(mfDEMaster, planMasterData, fromDate,
                    toDate, progressTask, isCalledFromSIPPosting);
            }
            catch
            {
                throw;
            }
            finally
            {
                systematicTransactionsData = null;
            }
        }

        public DataSet GetSTPTranscations(MFDEMasters mfDEMaster, DataTable planMasterData, DateTime fromDate,
           DateTime toDate, ProgressTask progressTask, bool isCalledFromSIPPosting)
        {
            // Same inputs as the SIP version but calls GetSTPTransactionsData and returns a
            // DataSet rather than a DataTable.
            SystematicTransactionsData systematicTransactionsData = null;

            try
            {
                systematicTransactionsData = new SystematicTransactionsData(dataLibrary);
                return systematicTransactionsData.GetSTPTransactionsData(mfDEMaster, planMasterData, fromDate,
                    toDate, progressTask, isCalledFromSIPPosting);
            }
            catch
            {
                throw;
            }
            finally
            {
                systematicTransactionsData = null;
            }
        }

        public DataTable GetSIPTranscations(MFDEMasters mfDEMaster, DataTable planMasterData, DateTime fromDate,
            DateTime toDate, ProgressTask progressTask)
        {
            // Five-argument SIP overload that fixes isCalledFromSIPPosting to false before calling
            // the same helper method.
            SystematicTransactionsData systematicTransactionsData = null;

            try
            {
                systematicTransactionsData = new SystematicTransactionsData(dataLibrary);
                return systematicTransactionsData.GetTransactionsData(mfDEMaster, planMasterData, fromDate,
                    toDate, progressTask, false);
            }
            catch
            {
                throw;
            }
            finally
            {
                systematicTransactionsData = null;
            }
        }

        public double GetAVGCost(int folioID, int fundID, DateTime transactionsUpTo)
        {
            // Declared without an initializer. The catch only rethrows, so no unassigned read can
            // happen in the finally.
            FundReturns fundReturns;
            try
            {
                 // A new FundReturns helper is made per call. GetDataForBookProfitStopLossWidget
                 // calls this once per row when FIFO mode is on.
                 fundReturns = new FundReturns(dataLibrary);
                return fundReturns.GetAVGCost(folioID, fundID, transactionsUpTo);
            }
            catch (Exception)
            {

                throw;
            }
            finally
            {
                fundReturns = null;
            }
        }

        /// <summary>
        /// Computes an average cost locally over the closing-balance units. It adds two columns to
        /// the caller's table, so the same table cannot go through here twice without a
        /// DuplicateNameException.
        /// </summary>
        public double GetAVGCostNew(DataTable transactions, decimal cbUnits)
        {
            try
            {
                // Null table, an empty table or a zero closing balance all return 0 before any
                // column is added, so the caller's table stays unchanged in those cases.
                if (transactions == null || transactions.Rows.Count == 0 || cbUnits == 0)
                    return 0;

                // ConsiderUnits starts at 0 on every row, so rows the loop never reaches keep 0
                // and yield an Amount of 0.
                DataColumn colConsiderUnits = new DataColumn("ConsiderUnits", typeof(decimal));
                colConsiderUnits.DefaultValue = 0;
                transactions.Columns.Add(colConsiderUnits);
                // Amount is an expression column equal to NAV times ConsiderUnits, so it updates
                // as soon as ConsiderUnits is set below. The table must already have a NAV column.
                transactions.Columns.Add("Amount", typeof(decimal), "NAV*ConsiderUnits");

                decimal cBUnits = cbUnits;
                decimal units, totalUnits = 0;
                decimal totalAmount = 0;
                double average = 0;

                foreach (DataRow transaction in transactions.Rows)
                {
                    // Rows are used in their current order in the table, so the caller's sort
                    // decides which purchases count toward the balance.
                    units = Convert.ToDecimal(transaction["Units"]);

                    // A row whose units fit in the remaining balance is taken whole. Otherwise
                    // only the remainder is taken, and units is trimmed so the running totals
                    // match.
                    if (units <= cBUnits)
                        transaction["ConsiderUnits"] = units;
                    else
                    {
                        transaction["ConsiderUnits"] = cBUnits;
                        units = cBUnits;
                    }

                    // Units are totalled for every row reached, including those excluded from the
                    // amount below.
                    totalUnits = totalUnits + units;

                    // Rows whose TRANTYPEID reads as "5" add units but no amount. Each other
                    // amount is rounded to a whole number with the default banker's rounding
                    // before it is added.
                    if (Convert.ToString(transaction["TRANTYPEID"]) != "5")
                        totalAmount = totalAmount + Math.Round(Convert.ToDecimal(transaction["Amount"]));

                    // Example with cbUnits 150: a row of 100 units at NAV 10 leaves 50 and adds
                    // 1000; a row of 80 at NAV 12 is trimmed to 50 and adds 600, leaving 0.
                    cBUnits = cBUnits - units;

                    // Stops once the balance is used up, so later rows keep ConsiderUnits 0.
                    if (cBUnits <= 0)
                        break;
                }

                // Continuing the example, 1600 / 150 gives about 10.667. If every row reached has
                // zero units, totalUnits stays 0 and the decimal division throws
                // DivideByZeroException.
                average = Convert.ToDouble(totalAmount / totalUnits);

                return average;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the customer transaction data.
        /// </summary>
        /// <param name="dvCustomer">The view<c>DataView</c> of  selected<c>Customers</c>.</param>
        /// <returns></returns>
        public DataTable GetCustomerTransactionData(DataView dvCustomer)
        {
            // The DataView is passed as is, so the rows the DAL sees are those the view's current
            // filter and sort expose.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetCustomerTransactionData(dvCustomer);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
            }
        }
        #endregion Public Methods
        #region Private Methods

        /// <summary>
        /// Creates the DAL instance.
        /// </summary>
        /// <returns></returns>
        private ICommonLibDAL CreateDALInstance()
        {
            // Every public DAL wrapper calls this. Each call builds a new factory over the shared
            // DataLib and asks it for an ICommonLibDAL, and the result is used for one call only,
            // so setup such as SetAppDBName must be done on the instance just obtained.
            CommonLibDALFactory cmLibFac = null;

            try
            {
                cmLibFac = new CommonLibDALFactory(dataLibrary);
                return cmLibFac.GetCommonLibDAL();
            }
            catch
            {
                throw;
            }
            finally
            {
                cmLibFac = null;
            }
        }

        private IWidgetDAL CreateWidgetDALInstance()
        {
            // Same factory pattern as CreateDALInstance, but asks the factory for an IWidgetDAL.
            CommonLibDALFactory cmLibFac = null;

            try
            {
                cmLibFac = new CommonLibDALFactory(dataLibrary);
                return cmLibFac.GetWidgetDAL();
            }
            catch
            {
                throw;
            }
            finally
            {
                cmLibFac = null;
            }
        }

        public DataSet GetMailText(DBParameters parameters)
        {
            // Takes a prepared DBParameters collection and returns the DAL's DataSet; which names
            // the collection must contain is set by the DAL.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetMailText(parameters);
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

        public void SaveMailText(DBParameters parameters)
        {
            // Void save of the mail text described by the parameters; nothing is returned.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                dalObj.SaveMailText(parameters);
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

        public DataTable GetProductCategory(int productId)
        {
            // Forwards the product ID and returns the table unchanged.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetProductCategory(productId);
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

        public DataTable GetGroupMembersTable(DataView dvGroups, DataView dvMembers)
        {
            // Both DataViews go through as they are, so their current filters decide which groups
            // and members the DAL sees.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetGroupMembersTable(dvGroups, dvMembers);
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

        public DataTable GetCashOutTillDate(long poliKey, bool isVMProPolicy, DateTime tillDate)
        {
            // The policy key is a long, and isVMProPolicy tells the DAL which kind of policy it
            // is; tillDate bounds the result.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetCashOutTillDate(poliKey, isVMProPolicy, tillDate);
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

        public void SaveFOIFAAppReneLog(DBParameters parameters)
        {
            // Void log write driven entirely by the caller's DBParameters.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                dalObj.SaveFOIFAAppReneLog(parameters);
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

        /// <summary>
        /// To check for the database lock for Walk-In Custo., Locked for Import Data, etc.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public bool IsLockedDWTDataUpdateMode(DBParameters parameters)
        {
            // Returns the DAL's bool for the lock check described by the parameters; true or false
            // is passed back without change.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.IsLockedDWTDataUpdateMode(parameters);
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

        /// <summary>
        /// To fetch the list of widgets present in super admin's layout
        /// </summary>
        /// <param name="type">used to determine difference between a developer layout and a subscriber layout</param>
        /// <returns></returns>
        public DataTable GetWidgetList(int type)
        {
            // type is forwarded unchanged; the difference between layouts is decided in the DAL.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetWidgetList(type);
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

        /// <summary>
        /// To fetch the details of subscription details of a particular user
        /// </summary>
        /// <param name="IFAID"></param>
        /// <returns></returns>
        public DataSet GetSubscriptionDetails(int IFAID)
        {
            // Returns a DataSet for the ID, and the table order is whatever the DAL produces.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetSubscriptionDetails(IFAID);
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

        /// <summary>
        /// To mark transactions as not duplicate
        /// </summary>
        /// <param name="transactions"></param>
        public void MarkAsNotDuplicate(DataRow[] transactions)
        {
            // Void call with an array of rows. There is no finally, and the rows are passed by
            // reference, so the DAL can change them in place.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                dalObj.MarkAsNotDuplicate(transactions);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetLoginIFAID(string userEmail)
        {
            // Looks up by the email string exactly as given; no trimming or case change is done
            // here.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetLoginIFAID(userEmail);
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

        public DataTable GetLoginIFADBName(int ifaDbID)
        {
            // Int-keyed lookup returning a table.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetLoginIFADBName(ifaDbID);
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

        public bool CreateNewDatabase(string backPath, string restorePath)
        {
            // Forwards both paths to CreateNewDataBase on the DAL (note the different
            // capitalisation) and returns its bool.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.CreateNewDataBase(backPath, restorePath);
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

        public bool DownloadsSave(DataTable dtdownloadsQuote)
        {
            // This catch rethrows with throw ex rather than a bare throw, as do several methods
            // further down.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.DownloadsSave(dtdownloadsQuote);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }
        
        //#3 WMPRO - AppUsageLog
        public bool AllDetailWMPROMenuLogSave(DataTable dtMenuLog)
        {
            // Saves a menu-log table and returns the DAL's bool; the table is passed through as
            // is.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.AllDetailWMPROMenuLogSave(dtMenuLog);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        //#3 WMPRO - AppUsageLog
        public bool WMPROLogiLogSave(DataTable dtMenuLogiLog)
        {
            // Same shape as the menu-log save, but for a second log table.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.WMPROLogiLogSave(dtMenuLogiLog);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public DataTable GetDownloadsData(int docuId,int GrouID)
        {
            // Both IDs are forwarded in order: document first, then group.
            ICommonLibDAL dalObj = null;
            
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetDownloadsData(docuId,GrouID);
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

        public DataTable GetLoginRecords()
        {
            // Argument-free read of the login records table.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetLoginRecords();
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

        //#1 - WMPRO - AppUsageLog
        public DataTable GetAppUsageCountDetail(string pCategory, int pNoofDays)
        {
            // Forwards the category string and the day count unchanged.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetAppUsageCountDetail(pCategory,pNoofDays);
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

        //#2 - WMPRO - AppUsageLog
        public DataTable GetAppUsageMenuDetail(int pGrouID)
        {
            // Group-keyed usage lookup returning a table.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetAppUsageMenuDetail(pGrouID);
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

        //#4 - WMPRO - AppUsageLog
        public DataTable GetAppUsageLIQuotesUserDetails(int QuotID)
        {
            // Quote-keyed lookup; the int is forwarded unchanged.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetAppUsageLIQuotesUserDetails(QuotID);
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
            
        public string GetIFADBName(string emaiID)
        {
            // String overload of GetIFADBName: it takes an email and returns a string, while the
            // int overload returns a DataTable.
            ICommonLibDAL dalObj = null;
            
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetIFADBName(emaiID);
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

        public decimal GetBalanceUnits(int fundID, int folioID, decimal CBUnits, decimal BalanceUnit, DateTime transactionDate)
        {
            // CBUnits and BalanceUnit are forwarded as inputs, and the DAL's decimal is the
            // result; no arithmetic is done here.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetBalanceUnits(fundID, folioID, CBUnits, BalanceUnit, transactionDate);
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

        public string GetCWPNAV(int fundID, DateTime transactionDate, double NAV)
        {
            // Same arguments as GetNAV, but the DAL returns a string, so callers must parse it
            // themselves.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetCWPNAV(fundID, transactionDate, NAV);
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

        public Boolean IsMembBSERegistrar(int membID)
        {
            // Returns the DAL's Boolean for the member as is.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.IsMembBSERegistrar(membID);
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


        public string GetIFADBNameForMobile(int IFAID)
        {
            // Returns a string for the ID, separate from the int GetIFADBName that returns a
            // table.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetIFADBNameForMobile(IFAID);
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

        public string GetPasswordForMobile(int GroupID, string DBUsed)
        {
            // Forwards the group and the database name to the DAL and returns its string
            // unchanged.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetPasswordForMobile(GroupID, DBUsed);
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

        public DataTable GetMobileInvite(int GroupID, string DBUsed)
        {
            // Each of these mobile lookups takes the database name explicitly instead of using
            // appDBName.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetMobileInvite(GroupID, DBUsed);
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

        public string GetMobilesmsLogo(int ID, string DBUsed)
        {
            // Returns the DAL's string for the ID in the named database.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetMobilesmsLogo(ID, DBUsed);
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

        public string GetMobilesmsLogoName(int ID, string DBUsed)
        {
            // Companion of GetMobilesmsLogo, returning the name string instead.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetMobilesmsLogoName(ID, DBUsed);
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

        public decimal GetBalanceUnitsBeforeDividend(int membID, int foliID, int fundID, DateTime diviDate)
        {
            // Forwards member, folio, fund and date; the decimal comes back unchanged.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetBalanceUnitsBeforeDividend(membID, foliID, fundID, diviDate);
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

        public bool UpdateTransactionData(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            // Starts false and returns the DAL's bool only if no exception occurs; a failure
            // throws, so false is never returned for a failure.
            bool success = false;

            try
            {
                dalObj = CreateDALInstance();
                success = dalObj.UpdateTransactionData(param);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }
            return success;
        }

        public DataSet GetCommonFilterData(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            // Left unassigned at declaration, which compiles because the catch always rethrows
            // before the return can be reached.
            DataSet commonfilterData;
            try
            {
                dalObj = CreateDALInstance();
                commonfilterData = dalObj.GetCommonFilterData(param);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }
            return commonfilterData;
        }

        public DataSet GetInwardOutwardTransForActiveSIP(int foliID, int fundID, DateTime sipEndDate)
        {
            ICommonLibDAL dalObj = null;
            // Same assign-then-return shape as GetCommonFilterData.
            DataSet InwardOutwardTransForActiveSIP;
            try
            {
                dalObj = CreateDALInstance();
                InwardOutwardTransForActiveSIP = dalObj.GetInwardOutwardTransForActiveSIP(foliID, fundID, sipEndDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }
            return InwardOutwardTransForActiveSIP;
        }

        public bool UpdateNewModulesReminderDate(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            // Holds the DAL's bool until after the finally, then returns it.
            bool success = false;

            try
            {
                dalObj = CreateDALInstance();
                success = dalObj.UpdateNewModulesReminderDate(param);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }
            return success;
        }

        public bool UpdateSystematicID(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            // Same shape, for the systematic-ID update.
            bool success = false;

            try
            {
                dalObj = CreateDALInstance();
                success = dalObj.UpdateSystematicID(param);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }
            return success;
        }

        public DataRow GetMasterRow(object quotationID)
        {
            // quotationID is typed object and goes to the DAL untouched.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetMasterRow(quotationID);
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

        public int SaveModelPortFolio(DataRow detailRow, DataSet detailData)
        {
            ICommonLibDAL dalObj = null;
            // Passes both the row and the DataSet to the DAL and returns its int.
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.SaveModelPortFolio(detailRow, detailData);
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

        public DataTable GetModelPortFolio(int ModelId)
        {
            // Model-keyed table lookup.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetModelPortFolio(ModelId);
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


        public bool DeleteModelDetail(Object ModelID)
        {
            // Takes the ID as object and returns the DAL's bool.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.DeleteModelDetail(ModelID);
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

        public bool UpdatePrivacyPolicyStatus(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            // Holds the DAL's bool until after the finally; it is false only if the DAL returned
            // false.
            bool CanViewAcceptance = false;

            try
            {
                dalObj = CreateDALInstance();
                CanViewAcceptance = dalObj.UpdatePrivacyPolicyStatus(param);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }
            return CanViewAcceptance;
        }

        public DataSet GetIntimationMailText(DBParameters parameters)
        {
            // Like GetMailText, but calls the intimation variant.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetIntimationMailText(parameters);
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

        public bool DeleteAUMMisMatchData(DataTable dtTranDeta)
        {
            // Passes the caller's table through and returns the DAL's bool; nothing here checks
            // that the table has rows.
            ICommonLibDAL dalObj = null;

            try
            {               
                dalObj = CreateDALInstance();
                return dalObj.DeleteAUMMisMatchData(dtTranDeta);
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

        public bool UpdateGoogleDriveConfigured(bool isGDriveConfigured, int UserID)
        {
            // Forwards the configured flag and the user ID in order.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();                
                return dalObj.UpdateGoogleDriveConfigured(isGDriveConfigured, UserID); 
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

        public DataSet GetSerRequMailText(DBParameters parameters)
        {
            // Same DBParameters-in, DataSet-out shape as the other mail text lookups.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetSerRequMailText(parameters);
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

        public DataSet GetAumReconciliationSummary(Object DistId)
        {
            // DistId is typed object and passed as is.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetAumReconciliationSummary(DistId);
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

        public bool CheckScheduledLinkStatus(DBParameters param)
        {
            // Returns the DAL's bool for the parameters given.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.CheckScheduledLinkStatus(param);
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

        public bool FreezeFolios(DataTable dtTranDeta)
        {
            // Table-driven DAL write returning a bool.
            ICommonLibDAL dalObj = null;

            try
            {               
                dalObj = CreateDALInstance();
                return dalObj.FreezeFolios(dtTranDeta);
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

        public bool UpdateTransactions(DataTable dtTranDeta)
        {
            // Same table-in, bool-out shape as FreezeFolios.
            ICommonLibDAL dalObj = null;

            try
            {               
                dalObj = CreateDALInstance();
                return dalObj.UpdateTransactions(dtTranDeta);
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

        public DataTable GetUpdatedVersionDetails(DBParameters parameters)
        {
            // Returns the DAL's table for the given parameters.
            ICommonLibDAL dalObj = null;

            try
            {               
                dalObj = CreateDALInstance();
                return dalObj.GetUpdatedVersionDetails(parameters);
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

        public bool UpdateVersionViewStatus(int IFAID)
        {
            // ID-keyed update returning the DAL's bool.
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                return dalObj.UpdateVersionViewStatus(IFAID);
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

        /// <summary>
        /// To Get Data For Widget 
        /// </summary>
        public void GetDataForBookProfitStopLossWidget(int userID, int applID)
        {
            // Reads the holdings data, derives cost, absolute return and XIRR for each row, and
            // saves each row through its own DAL call. The DataLib is disposed in the finally
            // whether or not the loop succeeds.
            ICommonLibDAL dalObj = null;
            DataSet dsBPandSL = null;
            DataTable dtBPandSL = null;
            // These running values are overwritten for each row, so nothing carries from one
            // holding to the next except isCalculatedOnFIFO.
            double amountInvested = 0, amountRealized = 0, divident = 0, marketValue = 0, costAmt = 0, avgCost = 0, absRet = 0, XIRR = 0;
            bool isCalculatedOnFIFO = false;
            DBParameters paramBPandSL = null;

            try
            {
                dalObj = CreateDALInstance();
                dsBPandSL = dalObj.GetDataForBookProfitStopLossWidget();
                // A null DataSet or one with no tables skips the loop; only the first table is
                // read.
                if (dsBPandSL != null && dsBPandSL.Tables.Count > 0)
                {
                    dtBPandSL = dsBPandSL.Tables[0];

                    // Read once before the loop, so one FIFO setting applies to every row of this
                    // run.
                    isCalculatedOnFIFO = GetCalculateOnFIFOBasisFlag(userID, applID);

                    foreach (DataRow dr in dtBPandSL.Rows)
                    {
                        amountInvested = Convert.ToDouble(dr["AmountInvested"]);
                        amountRealized = Convert.ToDouble(dr["AmountRealized"]);
                        divident = Convert.ToDouble(dr["Dividend"]);
                        marketValue = Convert.ToDouble(dr["MarketValue"]);
                        if(isCalculatedOnFIFO)
                        {
                            // In FIFO mode the cost is recomputed from transactions up to now
                            // through a new FundReturns helper for each row; otherwise the stored
                            // AvgCost column is used.
                            avgCost = GetAVGCost(Convert.ToInt32(dr["FoliID"]), Convert.ToInt32(dr["FundID"]), DateTime.Now);
                        }                        
                        else
                        {
                            avgCost = Convert.ToDouble(dr["AvgCost"]); 
                        }                      
                        // Example: an average cost of 12.5 on 80 units gives a cost amount of
                        // 1000, rounded to a whole number with banker's rounding.
                        costAmt = Math.Round(avgCost * Convert.ToDouble(dr["Units"]));
                        // Zero invested amount short-circuits to 100 before any division, so the
                        // ratio below never divides by zero.
                        if (amountInvested == 0)
                        {
                            absRet = 100;
                        }
                        else
                        {
                            // Realized plus dividend plus market value equal to 0 gives 0. The
                            // ratio formula would give -100 there.
                            if ((amountRealized + divident + marketValue) == 0)
                            {
                                absRet = 0;
                            }
                            else
                            {
                                // Example: invested 1000, realized 200, dividend 50, market value
                                // 900 gives (1150 / 1000 - 1) * 100 = 15.00.
                                absRet = Math.Round(((amountRealized + divident + marketValue) / amountInvested - 1) * 100, 2);                                
                            }
                        }
                        // Calls the eight-argument GetXIRR with the recent-transactions flag true,
                        // DateTime.Now as tillDate and the row's NAVDate as the second date, then
                        // rounds to 2 places.
                        XIRR = Math.Round(GetXIRR(true, Convert.ToInt32(dr["AMCID"]), Convert.ToInt32(dr["FoliID"]), Convert.ToInt32(dr["FundID"])
                        ,marketValue, DateTime.Now, Convert.ToDateTime(dr["NAVDate"]), true), 2);

                        // A new parameter set is built per row, so values from one holding never
                        // leak into the next save.
                        paramBPandSL = new DBParameters();
                        paramBPandSL.Add(new DBParameter("MembID", Convert.ToInt32(dr["MembID"])));
                        paramBPandSL.Add(new DBParameter("FoliID", Convert.ToInt32(dr["FoliID"])));
                        paramBPandSL.Add(new DBParameter("FundID", Convert.ToInt32(dr["FundID"])));
                        paramBPandSL.Add(new DBParameter("CostAmount", costAmt));
                        paramBPandSL.Add(new DBParameter("MarketValue", marketValue));
                        paramBPandSL.Add(new DBParameter("BookProfitAt", Convert.ToDouble(dr["BookProfAt"])));
                        paramBPandSL.Add(new DBParameter("StopLossAt", Convert.ToDouble(dr["StopLossAt"])));
                        paramBPandSL.Add(new DBParameter("AbsRet", absRet));
                        paramBPandSL.Add(new DBParameter("XIRR", XIRR));
                        paramBPandSL.Add(new DBParameter("AsOnDate", Convert.ToDateTime(dr["NAVDate"])));

                        // Each row is saved as soon as it is computed. If a later row throws, the
                        // saves already made are not undone by this method.
                        SaveBookProfitStopLossDataForWidget(paramBPandSL);
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows with throw ex, so the stack trace starts here instead of at the point
                // of failure.
                throw ex;
            }
            finally
            {
                dalObj = null;
                // Disposes the DataLib shared by this whole instance, on both success and failure.
                dataLibrary.Dispose();
            }
        }

        /// <summary>
        /// To Save Data For Widget 
        /// </summary>
        public void SaveBookProfitStopLossDataForWidget(DBParameters parameters)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Builds its own DAL for each save, separate from the DAL that read the widget
                // data.
                dalObj = CreateDALInstance();
                dalObj.SaveBookProfitStopLossDataForWidget(parameters);
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public  DataTable GetSensexNiftyData()
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Argument-free read of the index table.
                dalObj = CreateDALInstance();
                return dalObj.GetSensexNiftyData();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }


        public  DataTable GetCAMPSExpiryDetail()
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Argument-free expiry lookup returning a table.
                dalObj = CreateDALInstance();
                return dalObj.GetCAMPSExpiryDetail();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public  DataTable GetBankDetailsForOtherInvestment()
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Returns the bank list table for other investments unchanged.
                dalObj = CreateDALInstance();
                return dalObj.GetBankDetailsForOtherInvestment();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        /// <summary>
        /// To save bank name for other investments
        /// </summary>
        /// <param name="issuedByName"></param>
        public void SaveBankForOtherInvestment(string issuedByName)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Void save of a single name string; nothing confirms the insert apart from the
                // absence of an exception.
                dalObj = CreateDALInstance();
                dalObj.SaveBankForOtherInvestment(issuedByName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        /// <summary>
        /// To delete bank name for other investments
        /// </summary>
        /// <param name="issueByID"></param>
        public void DeleteBankFromOtherInvestment(int issueByID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Deletes by ID with no return value.
                dalObj = CreateDALInstance();
                dalObj.DeleteBankFromOtherInvestment(issueByID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        /// <summary>
        /// To save saving final recommended list of PRISM
        /// </summary>
        /// <param name="dtSaveRecommended"></param>
        public void SaveRecommendedFunds(DataTable dtSaveRecommended)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Forwards the caller's table to the save; no rows are checked here.
                dalObj = CreateDALInstance();
                dalObj.SaveRecommendedFunds(dtSaveRecommended);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        /// <summary>
        /// RecodFundID is object-typed and passed straight through.
        /// </summary>
        public DataSet GetRecoFund(object RecodFundID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetRecoFund(RecodFundID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public void DeleteRecommendedFund(DataTable dtDeleteRecommended)
        {
            // Void delete driven by the rows of the caller's table.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                dalObj.DeleteRecommendedFund(dtDeleteRecommended);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public DataTable GetMultipleEmailIDForMail(int UserID)
        {
            // User-keyed lookup returning a table of addresses.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetMultipleEmailIDForMail(UserID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public DataSet GetAWSData(DBParameters dbparameter)
        {
            // DBParameters-in, DataSet-out pass-through.
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetAWSData(dbparameter);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        #region For Onboard

        /// <summary>
        /// To get SIP Transactions data on the basis of SIP ID
        /// </summary>
        /// <param name="ceaseDate"></param>
        /// <param name="sipID"></param>
        /// <returns></returns>
        public DataSet GetSIPTransactions(DateTime ceaseDate, int sipID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Forwards the cease date and SIP ID; the DataSet comes back unchanged.
                dalObj = CreateDALInstance();
                return dalObj.GetSIPTransactions(ceaseDate, sipID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        /// <summary>
        /// To delete data corresponding to transaction IDs in the dataset
        /// </summary>
        /// <param name="ceaseDate"></param>
        /// <param name="sipID"></param>
        public void DeleteSIPTransactions(DateTime ceaseDate, int sipID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Same two arguments as GetSIPTransactions, but deletes instead of reading.
                dalObj = CreateDALInstance();
                dalObj.DeleteSIPTransactions(ceaseDate, sipID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        #endregion

        #region For Onboard - IFSC and City search

        /// <summary>
        /// To fetch City name & IFSC code in Bank Mandate screen on the basis of search text
        /// </summary>
        /// <param name="Type">"IFSC"/"City"</param>
        /// <param name="SearchText"></param>
        /// <returns></returns>
        public DataSet GetIFSCCityData(string Type, string SearchText)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Type is passed as given; the doc comment lists IFSC and City, and no other value
                // is rejected here.
                dalObj = CreateDALInstance();
                return dalObj.GetIFSCCityData(Type, SearchText);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        #endregion


        public DataTable GetPDFPassword(int GrouID, int MembID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Forwards group then member and returns the table.
                dalObj = CreateDALInstance();
                return dalObj.GetPDFPassword(GrouID, MembID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public int SaveScheduleReportMangData(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Returns the DAL's int after saving the parameters.
                dalObj = CreateDALInstance();
                return dalObj.SaveScheduleReportMangData(param);
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public DataSet GetScheduleReportMangData(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Read counterpart of SaveScheduleReportMangData, taking the same parameter type.
                dalObj = CreateDALInstance();
                return dalObj.GetScheduleReportMangData(param);
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        /// <summary>
        /// Optional arguments default to ispdf true, dtMailingList null and IsEmail false, and all
        /// three are forwarded explicitly, so the DAL always receives a value for each.
        /// </summary>
        public int ValidateTransCountForComprehensivePortfolio(int ifaID, string ifaEmailID, string custEmailID, bool isGroupWise,
            string paraValue, string paraOthers, int creaBy, int reportID, DataView dvCustomers, DateTime transUpto,
            string provRedXMLForm, bool ispdf = true, DataTable dtMailingList = null, bool IsEmail=false)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.ValidateTransCountForComprehensivePortfolio(ifaID, ifaEmailID, custEmailID, isGroupWise,
                    paraValue, paraOthers, creaBy, reportID, dvCustomers, transUpto, provRedXMLForm, ispdf, dtMailingList,IsEmail);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        #region Added parameter for whereclause

        /// <summary>
        /// whereclause is a raw string forwarded unchanged to the DAL alongside the report
        /// parameters.
        /// </summary>
        public int ValidateTransCountForSystranlist(int ifaID, string ifaEmailID, string custEmailID, bool isGroupWise,
           string paraValue, string paraOthers, int creaBy, int reportID, string whereclause, int trantypeid)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.ValidateTransCountForSystranlist(ifaID, ifaEmailID, custEmailID, isGroupWise,
                    paraValue, paraOthers, creaBy, reportID, whereclause, trantypeid);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        #endregion

        public  DataTable GetDataForComprehensivePortfolioChart()
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Argument-free read for the chart data.
                dalObj = CreateDALInstance();
                return dalObj.GetDataForComprehensivePortfolioChart();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public void UpdateReportMailBackStatus(int mailBackID, char status, string reportFileName)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Status is a single char, forwarded with the mail-back ID and the file name.
                dalObj = CreateDALInstance();
                dalObj.UpdateReportMailBackStatus(mailBackID, status, reportFileName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        /// <summary>
        /// To update SIP masters as ceased 
        /// </summary>
        /// <param name="sipID"></param>
        public  void UpdateSIPAsCeased(int sipID, string lastDebitDate, bool isSIPCeased)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // lastDebitDate is passed as a string, so its format must be what the DAL expects;
                // isSIPCeased is forwarded as given.
                dalObj = CreateDALInstance();
                dalObj.UpdateSIPAsCeased(sipID, lastDebitDate, isSIPCeased);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public void GetUpdateMappSIPTrans(int TranID, int sipID, string Type)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Despite the Get prefix this method is void; it forwards the transaction ID, SIP
                // ID and type string.
                dalObj = CreateDALInstance();
                dalObj.GetUpdateMappSIPTrans(TranID, sipID, Type);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public DataTable GetGroupheadDetailsForApp(int GrouID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Group-keyed lookup returning a table.
                dalObj = CreateDALInstance();
                return dalObj.GetGroupheadDetailsForApp(GrouID);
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

        public double GetAverageCost(int folioID, int fundID, DateTime transactionsUpTo)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // DAL-side average cost, separate from both GetAVGCost (FundReturns helper) and
                // GetAVGCostNew (computed locally).
                dalObj = CreateDALInstance();
                return dalObj.GetAverageCost(folioID, fundID, transactionsUpTo);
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

        public string GetDBKey(int IFAID, string IFAEmail)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Forwards the ID and email as given and returns the DAL's string.
                dalObj = CreateDALInstance();
                return dalObj.GetDBKey(IFAID,IFAEmail);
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

        /// <summary>
        /// StartDate defaults to null and is always forwarded, so the DAL must accept a null start.
        /// The folio table is passed by reference.
        /// </summary>
        public DataSet PairingSwtOutSwtIn(int Membid, DataTable dtFolio, DateTime Date, Boolean IsNotRedeemed, bool isGroupWise,
                                            int groupID, int FlagCategoryType, bool IncludeRedeemedUnits, int fundCateID, string StartDate = null)
            {
                ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.PairingSwtOutSwtIn(Membid,dtFolio,Date,IsNotRedeemed,isGroupWise,
                    groupID, FlagCategoryType, IncludeRedeemedUnits, fundCateID, StartDate);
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

        public DataTable GetLetterHead_Subbroker(int UserID, string Type)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                dalObj = CreateDALInstance();
                // Forwards user ID and type to the sub-broker letter head lookup.
                return dalObj.GetLetterHead_Subbroker(UserID,Type);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public DataSet ARNCorrectionGet(DBParameters dbparam)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // DBParameters-in, DataSet-out read.
                dalObj = CreateDALInstance();
                return dalObj.ARNCorrectionGet(dbparam);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public bool ARNCorrectionUpdate(DBParameters dbparam)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Returns the DAL's bool for the update.
                dalObj = CreateDALInstance();
                return dalObj.ARNCorrectionUpdate(dbparam);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public bool ARNCorrectionDelete(DBParameters dbparam)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Returns the DAL's bool for the delete described by the parameters.
                dalObj = CreateDALInstance();
                return dalObj.ARNCorrectionDelete(dbparam);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }


        public DataSet ArnCorrectiontransactiondetails(DBParameters dbparam)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Returns the transaction-detail DataSet for the given parameters.
                dalObj = CreateDALInstance();
                return dalObj.ArnCorrectiontransactiondetails(dbparam);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }


        public bool ARNCorrectionUpdateTrans(DBParameters dbparam)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Transaction-level update returning a bool.
                dalObj = CreateDALInstance();
                return dalObj.ARNCorrectionUpdateTrans(dbparam);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        #region EMailSma/EMailQuota

        public DataSet SMSEmailExhaustAlert()
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Argument-free read returning a DataSet.
                dalObj = CreateDALInstance();
                return dalObj.SMSEmailExhaustAlert();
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


        #region QAServerFileImport
        public DataTable GetImportFilePassword(int IFAID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // ID-keyed lookup returning a table.
                dalObj = CreateDALInstance();
                return dalObj.GetImportFilePassword(IFAID);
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

        #region For OTSA
        /// <summary>
        /// To get city & state details filling pincode
        /// </summary>
        /// <param name="Pincode"></param>
        /// <returns></returns>
        public DataTable GetCityStateDeta(int Pincode)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // The pincode is an int, so leading zeros are not kept.
                dalObj = CreateDALInstance();
                return dalObj.GetCityStateDeta(Pincode);
            }
            catch
            {
                throw;
            }
        }

        public DataSet GetEkycPassword(DBParameters parameter)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // DBParameters-in, DataSet-out lookup.
                dalObj = CreateDALInstance();
                return dalObj.GetEkycPassword(parameter);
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

        public DataSet SaveEkycDetails(DBParameters parameter)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // A save that returns a DataSet, so callers read back whatever the DAL produces
                // after saving.
                dalObj = CreateDALInstance();
                return dalObj.SaveEkycDetails(parameter);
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
        
        public DataSet GetIFAIsRegistered(DBParameters parameter)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Parameter-driven lookup returning a DataSet.
                dalObj = CreateDALInstance();
                return dalObj.GetIFAIsRegistered(parameter);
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

        #region SIP Mapping
        /// <summary>
        /// sipID defaults to 0 and is always forwarded; what 0 selects is up to the DAL.
        /// </summary>
        public bool UpdateSIPMapping(int sipID = 0)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.UpdateSIPMapping(sipID);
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
        #region Home Page Alert

        public DataSet GetHomePageAlertData(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Returns the alert DataSet for the given parameters.
                dalObj = CreateDALInstance();
                return dalObj.GetHomePageAlertData(param);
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

        #region To get fund factsheet list
        public DataTable GetFundFactSheet(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Parameter-driven table lookup.
                dalObj = CreateDALInstance();
                return dalObj.GetFundFactSheet(param);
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
        #region To Delete WatchList Fund

        public bool DeleteWatchListFund(int fundID, int userID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Forwards fund then user and returns the DAL's bool.
                dalObj = CreateDALInstance();
                return dalObj.DeleteWatchListFund(fundID, userID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }
        #endregion
        #region Report Options

        public DataTable GetReportOptions(int MenuID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Menu-keyed options lookup.
                dalObj = CreateDALInstance();
                return dalObj.GetReportOptions(MenuID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }
        #endregion
        #region Save Report Options

        public bool SaveReportOptions(DataTable dtRepoOptions)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Saves the caller's options table and returns the DAL's bool.
                dalObj = CreateDALInstance();
                return dalObj.SaveReportOptions(dtRepoOptions);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }
        #endregion
        #region To get Risk data

        public DataSet RiskProfileDetailsGet(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Parameter-driven DataSet read.
                dalObj = CreateDALInstance();
                return dalObj.RiskProfileDetailsGet(param);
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
        #region To Update Risk data
        public bool RiskProfileDetailsUpdate(DataTable dtRiskProfile)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Table-driven update returning the DAL's bool.
                dalObj = CreateDALInstance();
                return dalObj.RiskProfileDetailsUpdate(dtRiskProfile);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }
        #endregion

        /// <summary>
        /// Update SIP Master Mapping
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="sipID"></param>
        /// <param name="foliID"></param>
        /// <param name="fundID"></param>
        /// <param name="sipMasterUploadFileLogID"></param>
        /// <param name="tranUploadFileLogID"></param>
        public void UpdateSIPMappedData(System.Data.IDbTransaction trans, int sipID, int foliID, int fundID, string sipMasterUploadFileLogID, string tranUploadFileLogID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Forwards the caller's IDbTransaction with the IDs and log IDs, so the DAL work
                // can share a transaction the caller owns; this method neither commits nor rolls
                // it back.
                dalObj = CreateDALInstance();
                dalObj.UpdateSIPMappedData(trans, sipID, foliID, fundID, sipMasterUploadFileLogID, tranUploadFileLogID);
            }
            catch(Exception e)
            {
                throw e;
            }
            finally
            {
                dalObj = null;
            }
        }


        #region EMOD FRM
        public DataSet AddonModulesGet(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Parameter-driven DataSet read.
                dalObj = CreateDALInstance();
                return dalObj.AddonModulesGet(param);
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
        #region EMOD FRM
        public bool AddonTrialModuleSave(DataTable dtAddon)
        {
            ICommonLibDAL dalObj = null;
            // Starts false and is returned only when the DAL call succeeds, since a failure
            // rethrows.
            bool status = false;
            try
            {
                dalObj = CreateDALInstance();
                status = dalObj.AddonTrialModuleSave(dtAddon);
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
            return status;
        }
        #endregion

        #region To Validate Transactions For ProfitandLoss Folioist
        public int ValidateTransCountForProfLossFolioist(int ifaID, string ifaEmailID, string custEmailID, bool isGroupWise,
          string paraValue, string paraOthers, int creaBy, int reportID, string whereclause, int count)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Like ValidateTransCountForSystranlist, but the final int is named count; both it
                // and whereclause are forwarded unchanged.
                dalObj = CreateDALInstance();
                return dalObj.ValidateTransCountForProfLossFolioist(ifaID, ifaEmailID, custEmailID, isGroupWise,
                    paraValue, paraOthers, creaBy, reportID, whereclause, count);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }

        }
        #endregion
        #region To get Details For Financial Well Being
        public DataSet GetInvestorDataforHealthCheck()
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Argument-free read returning a DataSet.
                dalObj = CreateDALInstance();
                return dalObj.GetInvestorDataforHealthCheck();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }

        }
        #endregion

        #region To Save Financial Well Being Details
        public bool SaveHealthCheckData(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Returns the DAL's bool for the save.
                dalObj = CreateDALInstance();
                return dalObj.SaveHealthCheckData(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }

        }
        #endregion
        #region To Exchange Schemes GetData
        public DataTable GetExchangeSchemesDetails(string[] exchScheISINs)
        {
            ICommonLibDAL dalObj = null;

            try
            {
                // The ISIN array goes to the DAL as is; an empty or null array gets no special
                // handling here.
                dalObj = CreateDALInstance();
                return dalObj.GetExchangeSchemesDetails(exchScheISINs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }
        #endregion

        // To get latest modification date for WMPRO
        public string GetWMPROLatestModiDate()
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Argument-free read returning a string, with no finally.
                dalObj = CreateDALInstance();
                return dalObj.GetWMPROLatestModiDate();
            }
            catch
            {
                throw;
            }
        }
        public DataTable GetBannerDeta(int ID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // ID-keyed table lookup with no finally.
                dalObj = CreateDALInstance();
                return dalObj.GetBannerDeta(ID);
            }
            catch
            {
                throw;
            }
        }

        #region Add the text at the bottom for Theme Master

        public DataTable GetThemeMasterData(int ID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // ID-keyed table read, same shape as GetBannerDeta.
                dalObj = CreateDALInstance();
                return dalObj.GetThemeMasterData(ID);
            }
            catch
            {
                throw;
            }
        }

        #endregion


        public DataTable GetPosterDeta(Int32 PosterID)
        {
            ICommonLibDAL dalObj = null;
            // ID-keyed table read.
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.GetPosterDeta(PosterID);
            }
            catch
            {
                throw;
            }
        }
        #region #3 WMPRO - Widget Master
        public bool SaveWidgetMaster(WidgetMaster WidgetMasterInfo)
        {
            ICommonLibDAL dalObj = null;
            // Holds the DAL's bool until after the try, then returns it; an exception skips the
            // return.
            bool success = false;
            try
            {
                dalObj = CreateDALInstance();
                success = dalObj.SaveWidgetMaster(WidgetMasterInfo);
            }
            catch
            {
                throw;
            }
            return success;
        }
        #endregion
        #region #3 WMPRO - Save Layout Master
        public bool SaveLayoutMaster(Layout_AppConfig_Master lay_appconfig_master)
        {
            ICommonLibDAL dalObj = null;
            // Same assign-then-return shape as SaveWidgetMaster.
            bool success = false;
            try
            {
                dalObj = CreateDALInstance();
                success = dalObj.SaveLayoutMaster(lay_appconfig_master);
            }
            catch
            {
                throw;
            }
            return success;
        }
        #endregion               
       

        public void DeletePosterDetail(Int32 PosterID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Void delete by ID.
                dalObj = CreateDALInstance();
                dalObj.DeletePosterDetail(PosterID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public void DeleteBannerDetail(Int32 BannerID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Void delete by ID, same shape as DeletePosterDetail.
                dalObj = CreateDALInstance();
                dalObj.DeleteBannerDetail(BannerID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public bool HealthInsuQuote(DataTable dtHealInsuQuote)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Returns the DAL's bool for the quote table; InsertHealthInsuQuote further down
                // takes the same table type but returns an int.
                dalObj = CreateDALInstance();
                return dalObj.HealthInsuQuote(dtHealInsuQuote);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public DataTable GetLauncherData(int LogoID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // ID-keyed read with no finally.
                dalObj = CreateDALInstance();
                return dalObj.GetLauncherData(LogoID);
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// All ten values, including creator and modifier IDs, are forwarded in signature order.
        /// </summary>
        public bool EditUpdateBannerDeta(Int32 BannerID, string BannerName,string BannerDesc,string BannerType,
            int MenuID, string URL, string BanerImage, Int32 SystemBanner, Int32 CBy, Int32 MBy)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.EditUpdateBannerDeta(BannerID, BannerName, BannerDesc, BannerType, MenuID,
                    URL, BanerImage, SystemBanner, CBy, MBy);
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

        public DataTable GetWMProMenuMast(int ID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // ID-keyed menu read.
                dalObj = CreateDALInstance();
                return dalObj.GetWMProMenuMast(ID);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetWMPROLogo()
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Argument-free read.
                dalObj = CreateDALInstance();
                return dalObj.GetWMPROLogo();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Forwards the menu fields and MenuView in order and returns the DAL's bool.
        /// </summary>
        public bool EditUpdateMenuCustomization(Int32 MenuID, string MenuName, string MenuDesc, string MenuIcon, 
            Int32 CBy, Int32 MBy, int MenuView)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.EditUpdateMenuCustomization(MenuID, MenuName, MenuDesc, MenuIcon, CBy, MBy, MenuView);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Forwards poster fields and the creator and modifier IDs.
        /// </summary>
        public bool EditUpdatePosterMaster(Int32 PosterID, string PosterDesc, string PosterImage, Int32 SystemPoster,
            Int32 CBy, Int32 MBy)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.EditUpdatePosterMaster(PosterID, PosterDesc, PosterImage, SystemPoster, CBy, MBy);
            }
            catch
            {
                throw;
            }
        }

        #region Added preview image

        /// <summary>
        /// WidgetThumb is the last argument both here and in the DAL call.
        /// </summary>
        public bool EditUpdateWidgetSettings(Int32 WidgetID, string WidgetTitle, string WidgetSetting, Int32 CBy, Int32 MBy,
                                                string WidgetThumb)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.EditUpdateWidgetSettings(WidgetID, WidgetTitle, WidgetSetting, CBy, MBy, WidgetThumb);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Logo and launcher fields each carry their own creator and modifier IDs, forwarded in
        /// signature order.
        /// </summary>
        public bool EditUpdateLaucherData(Int32 LogoID, string LogoImage, string LauImage, Int32 LogoCBy, Int32 LogoMBy, Int32 LauCBY, Int32 LauMBy)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                return dalObj.EditUpdateLaucherData(LogoID, LogoImage, LauImage, LogoCBy, LogoMBy, LauCBY, LauMBy);
            }
            catch
            {
                throw;
            }
        }
        public DataTable GetWidget(int WidgetID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Widget-keyed read.
                dalObj = CreateDALInstance();
                return dalObj.GetWidget(WidgetID);
            }
            catch
            {
                throw;
            }
        }
        #region #1 WMPRO - All Layouts Combobox Event
        public DataSet GetLayout()
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Argument-free read returning a DataSet.
                dalObj = CreateDALInstance();
                return dalObj.GetLayout();
            }
            catch
            {
                throw;
            }
        }
        #endregion

        public void UpdateDeviceGCMID(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            try
            {

                // Void update driven by the caller's DBParameters.
                dalObj = CreateDALInstance();
                dalObj.UpdateDeviceGCMID(param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        public DataSet GetHealQuoteMemb(int GrouID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Group-keyed DataSet read.
                dalObj = CreateDALInstance();
                return dalObj.GetHealQuoteMemb(GrouID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        /// <summary>
        /// To Save what's app conversation log
        /// </summary>
        public void SaveWhatsAppLog(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Void log write from the given parameters.
                dalObj = CreateDALInstance();
                dalObj.SaveWhatsAppLog(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        /* To get Group Head Data*/
        public DataTable GetGroupHeadData(int GrouID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Group-keyed table read with no finally.
                dalObj = CreateDALInstance();
                return dalObj.GetGroupHeadData(GrouID);
            }
            catch
            {
                throw;
            }
        }
        #region To Insert Layout Template 

        public void InsertLayoutTemplate(Int32 TempId)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Void insert keyed by the template ID.
                dalObj = CreateDALInstance();
                dalObj.InsertLayoutTemplate(TempId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        #endregion

        #region To get Userwise  Broker Usage History
        public DataTable GetUserwiseUsageHist(int GrouID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Group-keyed usage history read.
                dalObj = CreateDALInstance();
                return dalObj.GetUserwiseUsageHist(GrouID);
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
        #region To get Briefcase Log
        public DataTable GetFeatwiseUsageLog(Int32 MenuId, string MenuType)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Forwards menu ID and menu type in order.
                dalObj = CreateDALInstance();
                return dalObj.GetFeatwiseUsageLog(MenuId, MenuType);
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

        #region To get Menu Master data for WMPRO
        public DataTable GetWMPROMenuList()
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Argument-free menu list read.
                dalObj = CreateDALInstance();
                return dalObj.GetWMPROMenuList();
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

        #region To get most accesed features Data
        public DataTable GetMostAcceFeature()
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Argument-free read.
                dalObj = CreateDALInstance();
                return dalObj.GetMostAcceFeature();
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
        #region To get initiation data for widget
        public DataTable GetAppChatInitCount()
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Argument-free count read.
                dalObj = CreateDALInstance();
                return dalObj.GetAppChatInitCount();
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

        #region To get most accesed features Drill Down 1
        public DataTable GetMostAcceFeatureDrill1(Int32 MenuId, string MenuType)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Same arguments as GetFeatwiseUsageLog, calling the drill-down method instead.
                dalObj = CreateDALInstance();
                return dalObj.GetMostAcceFeatureDrill1(MenuId, MenuType);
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
        #region To get initiation count for Drill1
        public DataTable GetAppChatInitDrill1(int pNoofDays)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // The day count is forwarded as given; the DAL decides the window.
                dalObj = CreateDALInstance();
                return dalObj.GetAppChatInitDrill1(pNoofDays);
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

        #region To get Banner click count for widget
        public DataTable GetBannerClickCount()
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Argument-free read.
                dalObj = CreateDALInstance();
                return dalObj.GetBannerClickCount();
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

        #region To get Banner click Drill1 count for widget
        public DataTable GetBannerClickDrill1Count(int pNoofDays)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Day-count drill-down, same shape as GetAppChatInitDrill1.
                dalObj = CreateDALInstance();
                return dalObj.GetBannerClickDrill1Count(pNoofDays);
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

        /// <summary>
        /// To update IFA Advisor Device ID
        /// </summary>
        public void UpdateAdvisorDeviceID(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Void update from the given parameters.
                dalObj = CreateDALInstance();
                dalObj.UpdateAdvisorDeviceID(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }
        /* To Insert Health Insurance Quote Enquiry*/
        public int InsertHealthInsuQuote(DataTable dtHealInsuQuote)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Returns the DAL's int for the inserted quote table.
                dalObj = CreateDALInstance();
                return dalObj.InsertHealthInsuQuote(dtHealInsuQuote);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }
        #region To get Device ID of Advisor

        public DataTable GetDeviceIdOfAdvisor(int UserID)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // User-keyed read.
                dalObj = CreateDALInstance();
                return dalObj.GetDeviceIdOfAdvisor(UserID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        #endregion

        #region To add SOA request

        public string AddSOARequest(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Returns the DAL's string after adding the request.
                dalObj = CreateDALInstance();
                return dalObj.AddSOARequest(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        #endregion

        #region To get SOA Request status

        public DataTable GetSOARequestStatus(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Parameter-driven status read.
                dalObj = CreateDALInstance();
                return dalObj.GetSOARequestStatus(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        #endregion

        #region Get Data for last request

        public DataSet GetSOARequestLogiDeta(DBParameters param)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Parameter-driven DataSet read.
                dalObj = CreateDALInstance();
                return dalObj.GetSOARequestLogiDeta(param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalObj = null;
            }
        }

        #endregion

        #region To fetch Security_Questions_Answers from WMPRO_CAMS360_SecurityAnswers table.

        public DataTable GetCAMS360SecurityAnswers()
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Argument-free read.
                dalObj = CreateDALInstance();
                return dalObj.GetCAMS360SecurityAnswers();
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

        #region To Save Security_Questions_Answers into WMPRO_CAMS360_SecurityAnswers table.

        public bool SaveCAMS360SecurityAnswers(DataSet cams)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Saves the caller's DataSet and returns the DAL's bool.
                dalObj = CreateDALInstance();
                return dalObj.SaveCAMS360SecurityAnswers(cams);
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

        #region To get AMC List Info from Recommended scheme table.
        public DataTable GetAMCListInfo(string AMCName)
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // The name is forwarded unchanged.
                dalObj = CreateDALInstance();
                return dalObj.GetAMCListInfo(AMCName);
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

        public DataSet GetWMPRODomain()
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Argument-free DataSet read with no finally.
                dalObj = CreateDALInstance();
                return dalObj.GetWMPRODomain();
            }
            catch
            {
                throw;
            }
        }

        #region To get Preset layout Data

        public DataSet GetPresetLayoutData()
        {
            ICommonLibDAL dalObj = null;
            try
            {
                // Argument-free DataSet read.
                dalObj = CreateDALInstance();
                return dalObj.GetPresetLayoutData();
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
        #region To Update Admin Panel Logo

        public bool UpdateAdminPanelLogo(string LogoType, string Path)
        {
            // Stays false unless the DAL returns true; an exception rethrows before the return is
            // reached.
            bool logochange=false;
            ICommonLibDAL dalObj = null;
            try
            {
                dalObj = CreateDALInstance();
                logochange = dalObj.UpdateAdminPanelLogo(LogoType, Path);
            }
            catch
            {
                throw;
            }
            finally
            {
                dalObj = null;
            }
            return logochange;
        }

        #endregion

        #endregion Private Methods
    }
}
