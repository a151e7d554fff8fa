/*
 * Builds in-memory tables of back-dated transactions for systematic plans, with each row priced at
 * the NAV of its date. GetTransactionsData sends SIP, SYP and STP requests to a path that returns
 * one inward table, and GetSTPTransactionsData returns a dataset holding paired outward and inward
 * tables for STP plans. For each plan row the code first walks due dates forward with
 * NextExecutionDateData until one reaches the requested from-date. It then builds rows for each
 * later due date up to the plan's end, passing every date through CheckDate with the holiday
 * table, pricing it through the common library DAL, and keeping a row only when
 * CheckUniqueValidation reports no duplicate. Plan dates, counters, the NAV fallback and the row
 * index live in instance fields that both generation methods overwrite, so calls on one instance
 * must not overlap.
 */
using System;
using System.Data;
using System.Management;
using System.Linq;

namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    /// <summary>
    /// <para>Summary	: Fetching the SIP and STP Data</para>
    /// <para>class name: Bralerio.AppServices.BusinessLogic.VMGold.MF.SystematicTransactionsData</para>
    /// </summary>

    class SystematicTransactionsData
    {
        /// <summary>
        /// Whether an STP withdrawal is fixed in amount or in units. It is read from the WithBasi
        /// parameter when a plan starts and read again at each due date in
        /// CreateSTPPreviosTransactions.
        /// </summary>
        private SystematicTransactionsData.WithdrawlBasis withdrawlBasis;
        /// <summary>
        /// Frequency codes as stored in the plan row's Frequency column. The generation code
        /// compares against D, W, F and S, while AddFrequencyMonths matches its own character
        /// literals.
        /// </summary>
        private const char FREQUENCYTYPE_DAILY = 'D';
        private const char FREQUENCYTYPE_WEEKLY = 'W';
        private const char FREQUENCYTYPE_YEARLY = 'Y';
        private const char FREQUENCYTYPE_FORTHWEEKLY = 'F';
        private const char FREQUENCYTYPE_MONTHLY = 'M';
        private const char FREQUENCYTYPE_HALFYEARLY = 'H';
        private const char FREQUENCYTYPE_QUARTERLY = 'Q';
        /// <summary>
        /// With S a SIP runs on up to five days of each month, given by SIPDay to SIPDay5. A null
        /// day reads as 0, and a 0 from SIPDay2 onward closes that month's cycle.
        /// </summary>
        private const char FREQUENCYTYPE_SPECIFICDAY = 'S';
        /// <summary>
        /// Folio and AMC of the STP plan being processed. They are set for each plan row and passed
        /// to the FIFO and available-units lookups.
        /// </summary>
        private int folioID;
        private int amcID;
        /// <summary>
        /// Shared data library from the constructor. It is handed to the DAL factory and to
        /// NextExecutionDateData on every run.
        /// </summary>
        Shared.DataAccess.DataLib dataLibrary = null;
        /// <summary>
        /// The date fields start at 1 Jan 1900, which the code treats as "not set"; ceaseDate keeps
        /// that value when the plan row has no CeasDate. startDate and endDate are overwritten for
        /// every plan row, and in the SIP path endDate is cut back to an earlier cease date.
        /// </summary>
        DateTime startDate = new DateTime(1900, 1, 1);
        DateTime endDate = new DateTime(1900, 1, 1);
        /// <summary>
        /// PropDate written on the current row. Daily rows advance it one day for each extra row
        /// after the first.
        /// </summary>
        DateTime proposedDate = new DateTime(1900, 1, 1);
        DateTime endDateCopy = new DateTime(1900, 1, 1);
        DateTime ceaseDate = new DateTime(1900, 1, 1);
        /// <summary>
        /// nextSIPDate is the due-date cursor shared by the SIP catch-up and generation loops.
        /// nextSIPDateForDaily holds the due date of each extra daily row.
        /// </summary>
        DateTime nextSIPDate = new DateTime(1900, 1, 1);
        DateTime nextSIPDateForDaily = new DateTime(1900, 1, 1);
        DateTime nextSTPDate = new DateTime(1900, 1, 1);
        DateTime nextSTPDateForDaily = new DateTime(1900, 1, 1);
        /// <summary>
        /// Table the SIP or STP method fills and returns. Each of those methods replaces it with a
        /// fresh table at its start, so a table already handed back is not touched by a later call.
        /// </summary>
        DataTable inwardTransactionData = null;
        DataRow outwardTransactionRow = null;
        DataTable fifoData = null;
        /// <summary>
        /// STP working values for the current plan and date. withdrawalAmount and withdrawalUnits
        /// start from the plan row, and at each date one of them is recomputed from the NAV
        /// according to withdrawlBasis. availableUnits is reset to 0 after each date.
        /// </summary>
        decimal availableUnits = 0;
        decimal withdrawalAmount = 0;
        decimal exitLoad = 0;
        decimal withdrawalUnits = 0;

        /// <summary>
        /// isHoliday is set when the source fund's CheckDate moves a daily STP date, and it is
        /// cleared when that date is skipped. The duplicate flags hold the last
        /// CheckUniqueValidation answer and are cleared after each date.
        /// </summary>
        bool isHoliday = false;
        bool isDuplicateSTPIn = false;
        bool isDuplicateSTPOut = false;
        /// <summary>
        /// The price for the current due date. It is also passed to GetNAV as the fallback for the
        /// next lookup, so it carries from one date to the next of the same plan.
        /// </summary>
        decimal nav = 0;
        /// <summary>
        /// Row counters of the STP path. noOfTransfers counts the outward passes at the current
        /// date and outwardTranCount copies it, so the inward loop runs as many times as the
        /// outward loop did. All of them are zeroed after each date.
        /// </summary>
        int outwardTranCount = 0;
        int outTranCount = 0;
        int noOfTransfers = 0;
        /// <summary>
        /// dbParameters holds the last set built by SetDBParametersForSIP or SetDBParametersForSTP.
        /// The other two hold the last duplicate-check results for inward and outward rows.
        /// </summary>
        Shared.DBParameters dbParameters = null;
        Shared.DBParameters dbParametersInward = null;
        Shared.DBParameters dbParametersOutward = null;
        /// <summary>
        /// Running value written to the Index column of SIP rows. It rises once for every attempted
        /// row, duplicate or not, and is never reset, so it keeps climbing across plans and across
        /// calls on this instance.
        /// </summary>
        int index = 1;
        int duplicateTransactionID = 0;
        string errorMessage = "";
        int tranID = 0;

        /// <summary>
        /// <para>Summary	: Non parametrised constructor</para>
        /// <para>Function name : SystematicTransactionsData</para>
        /// </summary>
        /// <param name="datalib"></param>
        internal SystematicTransactionsData(Shared.DataAccess.DataLib datalib)
        {
            // Keeps the data library for the factory and the date helper that each generation run
            // creates.
            dataLibrary = datalib;
        }

        /// <summary>
        /// <para>Summary		: To create rows in the datatable</para>
        /// <para>Function name	: GetTransactionsData</para>
        /// </summary>
        /// <param name="mfDEMaster">MFDEMasters enum type retval all the previous transactions</param>
        /// <param name="planMasterData">DataTable containing SIP and STP details</param>
        /// <param name="fromDate">Start date</param>
        /// <param name="toDate">End date</param>
        /// <param name="isCalledFromSIPPosting">flag to identify if called from SIP posting</param>
        /// <returns>DataTable</returns>
        internal DataTable GetTransactionsData(Shared.VMGold.MF.MFDEMasters mfDEMaster, DataTable planMasterData, DateTime fromDate, DateTime toDate, Shared.ProgressTask progressTask, bool isCalledFromSIPPosting)
        {
            // Dispatches on the master type. SYP, SIP and STP all go to
            // CreateSIPPreviosTransactions and yield a single inward table, and any other value
            // leaves the result null. The paired outward table for STP comes only from
            // GetSTPTransactionsData.
            DataTable objPreviousTransactions = null;
            try
            {
                switch (mfDEMaster)
                {
                    case Shared.VMGold.MF.MFDEMasters.SYP:
                        objPreviousTransactions = this.CreateSIPPreviosTransactions(planMasterData, fromDate, toDate, progressTask, isCalledFromSIPPosting);
                        break;
                    case Shared.VMGold.MF.MFDEMasters.SIP:
                        objPreviousTransactions = this.CreateSIPPreviosTransactions(planMasterData, fromDate, toDate, progressTask, isCalledFromSIPPosting);
                        break;
                    case Shared.VMGold.MF.MFDEMasters.STP:
                        objPreviousTransactions = this.CreateSIPPreviosTransactions(planMasterData, fromDate, toDate, progressTask, isCalledFromSIPPosting);
                        break;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
            }
            return objPreviousTransactions;
        }

        /// <summary>
        /// <para>Summary		: To create rows in the datatable</para>
        /// <para>Function name	: GetSTPTransactionsData</para>
        /// </summary>
        /// <param name="mfDEMaster">MFDEMasters enum type retval all the previous transactions</param>
        /// <param name="planMasterData">DataTable containing STP details</param>
        /// <param name="fromDate">Start date</param>
        /// <param name="toDate">End date</param>
        /// <param name="isCalledFromSIPPosting">flag to identify if called from SIP posting</param>
        /// <returns>DataSet</returns>
        internal DataSet GetSTPTransactionsData(Shared.VMGold.MF.MFDEMasters mfDEMaster, DataTable planMasterData, DateTime fromDate, DateTime toDate, Shared.ProgressTask progressTask, bool isCalledFromSIPPosting)
        {
            // Only STP is handled. It returns a DataSet whose first table is the inward table and
            // whose second is the outward table, in the order CreateSTPPreviosTransactions adds
            // them. Any other master type returns null.
            DataSet objPreviousTransactions = null;
            try
            {
                switch (mfDEMaster)
                {
                    case Shared.VMGold.MF.MFDEMasters.STP:
                        objPreviousTransactions = this.CreateSTPPreviosTransactions(planMasterData, fromDate, toDate, progressTask, isCalledFromSIPPosting);
                        break;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
            }
            return objPreviousTransactions;
        }

        /// <summary>
        /// <para>Summary	: Create previous transaction for the SIP and SYP plans</para>
        /// <para>Function name : CreateSIPPreviosTransactions</para>
        /// </summary>
        /// <param name="planMasterData">Plan master data</param>
        /// <param name="fromDate">from date to be considered for retriving data</param>
        /// <param name="toDate">to date to be considered for retriving data</param>
        /// <param name="isCalledFromSIPPosting">flag to identify if called from SIP Posting </param>
        /// <returns>Inward transaction datatable containing previous transactions</returns>
        private DataTable CreateSIPPreviosTransactions(DataTable planMasterData, DateTime fromDate, DateTime toDate, Shared.ProgressTask progressTask, bool isCalledFromSIPPosting)
        {
            // Handles each plan row in two phases. A catch-up loop steps due dates forward from
            // the plan's first SIP date until one reaches fromDate. A generation loop then builds
            // rows for each due date up to the earliest of toDate, the end date and any earlier
            // cease date. All plans write into the same inward table, which is returned, and a
            // plan whose catch-up passes its end date adds nothing.
            AppServices.DataAccess.IDAL.VMGold.MF.ICommonLibDAL objCommonLibDAL = null;
            DataTable holiday = null;
            int sipID = 0;
            int fundID = 0;
            int sipDay = 0;
            int sipDay2 = 0;
            int sipDay3 = 0;
            int sipDay4 = 0;
            int sipDay5 = 0;
            int i = 0, totalRows = 0, count = 0;
            char frequency;
            DateTime sipDateStart = new DateTime(1900, 1, 1);
            DateTime sipDateEnd = new DateTime(1900, 1, 1);
            DateTime shortestDate = new DateTime(1900, 1, 1);
            NextExecutionDateData nextExecutionDateData = null;
            Shared.DBParameters dbParametersCreate = null;
            DataRow inwardTransactionRow = null;
            TimeSpan ts;
            int dateDiff;
            int numberOfDays;
            int numberOfRows = 1;
            Shared.DBParameters dbParametersDup = null;
            bool isDuplicate = false;
            bool success = true;

            try
            {
                // The DAL and the holiday table are fetched once per call and shared by all plans.
                // CheckDate consults the holiday table for every due date.
                objCommonLibDAL = CreateDALInstance();
                holiday = objCommonLibDAL.GetHoliday();

                // Replacing the shared table here makes each call return only the rows of its own
                // plans.
                inwardTransactionData = this.CreateInwardTransactionData();
                nextExecutionDateData = new NextExecutionDateData(this.dataLibrary);

                // totalRows is the base of the percentage reported through progressTask.
                totalRows = planMasterData.Rows.Count;
                // These three are declared outside the plan loop: the catch-up cycle starts again
                // for each plan row, and generation takes its place from it.
                int monthSwitch = 0;
                bool monthNextFlag = false;
                int noOfDays2 = 0;
                foreach (DataRow drPlanMaster in planMasterData.Rows)
                {
                    // A plan starts its own day cycle, with no price to fall back on.
                    monthSwitch = 0;
                    monthNextFlag = false;
                    this.nav = 0;
                    // These columns are converted directly, so a null SIPID, FundID, Frequency,
                    // StarDate or EndDate throws, and the rethrow ends the whole call rather than
                    // just this plan.
                    sipID = Convert.ToInt32(drPlanMaster["SIPID"]);
                    fundID = Convert.ToInt32(drPlanMaster["FundID"]);
                    frequency = Convert.ToChar(drPlanMaster["Frequency"]);
                    startDate = Convert.ToDateTime(drPlanMaster["StarDate"]);
                    endDate = Convert.ToDateTime(drPlanMaster["EndDate"]);
                    // A null CeasDate becomes 1 Jan 1900, which the cease check below treats as no
                    // cease date.
                    ceaseDate = Convert.ToDateTime(Shared.DBLibrary.IsNull(drPlanMaster["CeasDate"], typeof(DateTime), new DateTime(1900, 1, 1)));
                    // Null SIP days read as 0. A 0 SIPDay selects the next-date lookup that takes
                    // no day, and in the S cycle a 0 from SIPDay2 onward closes the month's cycle.
                    sipDay = drPlanMaster["SIPDay"] == DBNull.Value ? 0 : Convert.ToInt32(drPlanMaster["SIPDay"]);
                    sipDay2 = drPlanMaster["SIPDay2"] == DBNull.Value ? 0 : Convert.ToInt32(drPlanMaster["SIPDay2"]);
                    sipDay3 = drPlanMaster["SIPDay3"] == DBNull.Value ? 0 : Convert.ToInt32(drPlanMaster["SIPDay3"]);
                    sipDay4 = drPlanMaster["SIPDay4"] == DBNull.Value ? 0 : Convert.ToInt32(drPlanMaster["SIPDay4"]);
                    sipDay5 = drPlanMaster["SIPDay5"] == DBNull.Value ? 0 : Convert.ToInt32(drPlanMaster["SIPDay5"]);
                    // Defaults before the caps below: the first due date is the start date, and
                    // generation may run up to toDate.
                    sipDateStart = startDate;
                    sipDateEnd = toDate;

                    // When the plan names a SIP day that differs from the start date's day, the
                    // first due date moves. AddFrequencyMonths pushes the start one frequency
                    // period ahead, and GetSIPStartDate works out the first due date from that
                    // date, the SIP day and the frequency. For example, a monthly plan starting 31
                    // Jan is pushed to 28 Feb (29 in a leap year), because AddMonths clamps to the
                    // month's last day.
                    if (drPlanMaster["SIPDay"] != DBNull.Value)
                    { 
                        if (Convert.ToInt32(drPlanMaster["SIPDay"]) != Convert.ToInt32(startDate.Day))
                        {
                            shortestDate = AddFrequencyMonths(startDate, Convert.ToChar(drPlanMaster["Frequency"]));
                            sipDateStart = nextExecutionDateData.GetSIPStartDate(shortestDate, Convert.ToInt32(drPlanMaster["SIPDay"]), Convert.ToChar(drPlanMaster["Frequency"]));
                        }
                    }

                    // nextSIPDate carries the current due date through both loops below.
                    nextSIPDate = sipDateStart;

                    // A real cease date earlier than toDate ends the plan early. It replaces
                    // endDate itself, so the catch-up stop test, the end cap and the daily row
                    // limit all use it.
                    if (ceaseDate != new DateTime(1900, 1, 1) && ceaseDate < toDate)
                    {
                        endDateCopy = endDate = ceaseDate;
                        sipDateEnd = endDateCopy;
                    }

                    // The generation end is therefore the earliest of toDate, the plan end and the
                    // cease date. For example, toDate 30 Jun, EndDate 31 Dec and cease 15 Mar give
                    // 15 Mar.
                    if (sipDateEnd > endDate)
                    {
                        sipDateEnd = endDate;
                    }

                    //fetching SIP / SYP before FromDate

                    dbParametersCreate = this.SetDBParametersForSIP(drPlanMaster);
                    // The parameter set built just above from the plan row feeds every row this
                    // plan creates. The catch-up starts at the first due date, and success stays
                    // true unless the catch-up runs past the end date.
                    shortestDate = nextSIPDate;
                    success = true;

                    // Catch-up loop: advances due dates without creating rows while they lie
                    // before fromDate. Each pass sets sipDateStart and shortestDate to the date
                    // just found, and a date past endDate drops the plan through success=false. In
                    // the S cycle, a pass that only closes the cycle leaves the date unchanged and
                    // moves just the counter, so the next pass looks up again.
                    while (shortestDate < fromDate)
                    {
                        // A finished day cycle asked for the next month. The month is added here,
                        // before the next lookup, unless the last day rolled into that month's 1st.
                        if (monthNextFlag)
                        {
                            if (nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false, sipDay) <= shortestDate)
                                shortestDate = shortestDate.AddMonths(1);
                            monthNextFlag = false;
                        }

                        // Without a SIP day the next date comes from the fund and frequency alone.
                        // With one, the day is passed to the lookup too.
                        if (sipDay == 0)
                        {
                            nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false);
                        }
                        else
                        {
                            if (frequency == FREQUENCYTYPE_SPECIFICDAY)
                            {
                                // monthSwitch names the SIP day to look up next, 0 for SIPDay
                                // through 4 for SIPDay5. Each step looks up that day from the
                                // current date and advances the counter, while a zero day, or
                                // finishing SIPDay5, resets it to 0 and sets monthNextFlag.
                                // Example with days 5 and 20 and the rest zero: SIPDay 5 (switch
                                // 1), then SIPDay2 20 (switch 2), then SIPDay3 is 0, so the cycle
                                // closes and the next pass moves on a month.
                                switch (monthSwitch)
                                {
                                    case 0:
                                        nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false, sipDay);
                                        monthSwitch++;
                                        break;

                                    case 1:
                                        if (sipDay2 != 0)
                                        {
                                            nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false, sipDay2);
                                            monthSwitch++;
                                        }
                                        else
                                        {
                                            monthSwitch = 0;
                                            monthNextFlag = true;
                                        }
                                        break;

                                    case 2:
                                        if (sipDay3 != 0)
                                        {
                                            nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false, sipDay3);
                                            monthSwitch++;
                                        }
                                        else
                                        {
                                            monthSwitch = 0;
                                            monthNextFlag = true;
                                        }
                                        break;

                                    case 3:
                                        if (sipDay4 != 0)
                                        {
                                            nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false, sipDay4);
                                            monthSwitch++;
                                        }
                                        else
                                        {
                                            monthSwitch = 0;
                                            monthNextFlag = true;
                                        }
                                        break;

                                    // SIPDay5 is the last slot, so the cycle closes here whether
                                    // or not it is set.
                                    case 4:
                                        if (sipDay5 != 0)
                                        {
                                            nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false, sipDay5);
                                            monthSwitch = 0;
                                            monthNextFlag = true;
                                        }
                                        else
                                        {
                                            monthSwitch = 0;
                                            monthNextFlag = true;
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false, sipDay);
                            }
                        }
                        // The start marker and the loop date both follow the date just found, so
                        // the next lookup starts from it.
                        sipDateStart = shortestDate = nextSIPDate;
                        if (shortestDate > endDate)
                        {
                            success = false;
                            break;
                        }
                    }
                    if (nextSIPDate >= fromDate && nextSIPDate <= sipDateEnd && sipDateStart >= sipDateEnd)
                    {
                        sipDateEnd = sipDateStart;
                    }

                    // Plans dropped during catch-up skip generation, and they also skip the
                    // progress count below.
                    if (success)
                    {
                        // The day cycle goes on from the day the catch-up reached; 5 stands for a
                        // cycle that ended on its fifth day.
                        noOfDays2 = monthNextFlag ? 5 : monthSwitch;
                        // Generation loop: one pass per due date up to sipDateEnd. shortestDate
                        // keeps the scheduled date, and nextSIPDate becomes the date CheckDate
                        // returns for this fund and holiday table. The gap in days between the two
                        // drives the extra daily rows.
                        while (nextSIPDate <= sipDateEnd)
                        {
                            ts = endDate.Subtract(nextSIPDate);
                            // Days left to the plan end, counting both ends. A due date of 28 Jun
                            // with endDate 30 Jun gives 3, which caps how many daily rows this
                            // date may add.
                            numberOfDays = ts.Days + 1;
                            shortestDate = nextSIPDate;
                            nextSIPDate = nextExecutionDateData.CheckDate(nextSIPDate, fundID, holiday, true);
                            ts = nextSIPDate.Subtract(shortestDate);
                            dateDiff = ts.Days;
                            // A CheckDate result earlier than the due date counts as no gap.
                            if (dateDiff < 0)
                            {
                                dateDiff = 0;
                            }
                            // The NAV source depends on the checked date. Today or later uses the
                            // specific-day lookup, and an earlier date uses GetNAV with the
                            // previous date's NAV as its fallback value.
                            if (nextSIPDate.Date >= System.DateTime.Now.Date)
                                nav = Convert.ToDecimal(objCommonLibDAL.GetNAVOfSpecificDay(null, fundID, nextSIPDate));
                            else
                                nav = Convert.ToDecimal(objCommonLibDAL.GetNAV(fundID, nextSIPDate, Convert.ToDouble(this.nav)));

                            // Daily plans fill in the skipped days as well. If CheckDate moves a
                            // due date from the 6th to the 8th, dateDiff is 2 and three rows are
                            // built, unless fewer days remain to the end. Other frequencies keep
                            // one row per date.
                            if (frequency == FREQUENCYTYPE_DAILY)
                            {
                                numberOfRows = dateDiff + 1;
                                if (numberOfDays < numberOfRows)
                                {
                                    numberOfRows = numberOfDays;
                                }
                            }

                            // The first row is dated at the checked date and priced with its NAV.
                            // SetAdditionalColumns then sets its due date to the scheduled date
                            // and flags a zero NAV as a row error.
                            inwardTransactionRow = objCommonLibDAL.CreateInwardTransactionRow(this.inwardTransactionData, dbParametersCreate, nav, nextSIPDate, false, isCalledFromSIPPosting);
                            this.SetAdditionalColumns(inwardTransactionRow, drPlanMaster, shortestDate, nav);
                            proposedDate = nextSIPDate;

                            // When the date was moved, PropDate records the scheduled date.
                            // Otherwise this code does not write PropDate on the row.
                            if (nextSIPDate != shortestDate)
                            {
                                proposedDate = shortestDate;
                                inwardTransactionRow["PropDate"] = this.proposedDate;
                            }

                            // Adds up to numberOfRows rows for this date. Each candidate goes
                            // through CheckUniqueValidation and is added only when it is not a
                            // duplicate; a duplicate is dropped but still uses up an Index value.
                            for (i = 1; i <= numberOfRows; i++)
                            {
                                dbParametersDup = objCommonLibDAL.CheckUniqueValidation(inwardTransactionRow);
                                isDuplicate = Convert.ToBoolean(dbParametersDup.Item("isDuplicate").Value);

                                if (!isDuplicate)
                                {
                                    inwardTransactionRow["Index"] = index;

                                    // Other frequencies add every non-duplicate row, while S rows
                                    // are added only once the cycle counter is above zero.
                                    if (frequency != FREQUENCYTYPE_SPECIFICDAY)
                                        inwardTransactionData.Rows.Add(inwardTransactionRow);
                                    if (frequency == FREQUENCYTYPE_SPECIFICDAY && noOfDays2 > 0)
                                        inwardTransactionData.Rows.Add(inwardTransactionRow);

                                    inwardTransactionData.AcceptChanges();
                                }

                                // For daily plans each pass prepares the next day's row. PropDate
                                // and DueDate move one day on from the scheduled date, while
                                // TranDate and NAV stay at the checked date. With the 6th moved to
                                // the 8th, the rows carry due dates 6, 7 and 8, all traded on the
                                // 8th, and the row built after the last pass is discarded.
                                if (frequency == FREQUENCYTYPE_DAILY)
                                {
                                    this.proposedDate = this.proposedDate.AddDays(1);
                                    inwardTransactionRow = objCommonLibDAL.CreateInwardTransactionRow(this.inwardTransactionData, dbParametersCreate, nav, nextSIPDate, false);
                                    inwardTransactionRow["PropDate"] = this.proposedDate;
                                    nextSIPDateForDaily = shortestDate;
                                    nextSIPDateForDaily = nextSIPDateForDaily.AddDays(i);
                                    this.SetAdditionalColumns(inwardTransactionRow, drPlanMaster, nextSIPDateForDaily, nav);
                                }

                                index++;
                            }

                            inwardTransactionRow = null;
                            inwardTransactionData.AcceptChanges();
                            // The row count and the gap fall back to one row and no gap for the
                            // next due date.
                            numberOfRows = 1;
                            dateDiff = 0;

                            // Daily plans continue from the checked date, so days already covered
                            // by the extra rows are not produced again. When CheckDate moved the
                            // date backwards, they continue from the scheduled date instead.
                            if (frequency == FREQUENCYTYPE_DAILY)
                            {
                                if (nextSIPDate < shortestDate)
                                {
                                    this.nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false);
                                }
                                else
                                {
                                    this.nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, nextSIPDate, frequency, false, false);
                                }
                            }
                            else
                            {
                                // Other frequencies always step from the scheduled date rather
                                // than the checked one, so a holiday shift does not carry into
                                // later due dates.
                                if (sipDay == 0)
                                {
                                    nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false);
                                }
                                else
                                {
                                    if (frequency == FREQUENCYTYPE_SPECIFICDAY)
                                    {
                                        // This mirrors the catch-up cycle above with its own
                                        // counter. A finished cycle goes on below, at the first SIP
                                        // day after this date.
                                        switch (noOfDays2)
                                        {
                                            // Trace with SIP days 5 and 20 and the rest zero. At
                                            // 1, the 20th is looked up and the counter goes to 2.
                                            // At 2, SIPDay3 is zero, so the counter falls to 0 and
                                            // the block below looks up the 5th after this date, or
                                            // one month on when that lookup does not move past it.
                                            case 0:
                                                nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false, sipDay);
                                                noOfDays2++;
                                                break;

                                            case 1:
                                                if (sipDay2 != 0)
                                                {
                                                    nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false, sipDay2);
                                                    noOfDays2++;
                                                }
                                                else
                                                {
                                                    noOfDays2 = 0;
                                                }
                                                break;

                                            case 2:
                                                if (sipDay3 != 0)
                                                {
                                                    nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false, sipDay3);
                                                    noOfDays2++;
                                                }
                                                else
                                                {
                                                    noOfDays2 = 0;
                                                }
                                                break;

                                            case 3:
                                                if (sipDay4 != 0)
                                                {
                                                    nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false, sipDay4);
                                                    noOfDays2++;
                                                }
                                                else
                                                {
                                                    noOfDays2 = 0;
                                                }
                                                break;

                                            case 4:
                                                if (sipDay5 != 0)
                                                {
                                                    nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false, sipDay5);
                                                    noOfDays2++;
                                                }
                                                else
                                                {
                                                    noOfDays2 = 0;
                                                }
                                                break;

                                            // 5 marks a cycle closed by SIPDay5, including one
                                            // closed during catch-up, and restarts the cycle at
                                            // the first SIP day.
                                            case 5:
                                                noOfDays2 = 0;
                                                break;
                                        }

                                        // A day rolled into the 1st of the next month is followed
                                        // by that month's first SIP day.
                                        if (noOfDays2 == 0)
                                        {
                                            // The counter restarts at 1 because the SIPDay date
                                            // found here is the cycle's first step. If the lookup
                                            // from the current date does not move past it, the
                                            // lookup is repeated one month later.
                                            noOfDays2 = 1;
                                            nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false, sipDay);
                                            if (nextSIPDate <= shortestDate)
                                                nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate.AddMonths(1), frequency, false, false, sipDay);
                                        }
                                    }
                                    else
                                    {
                                        // Fixed-day frequencies pass the single SIP day on every
                                        // lookup.
                                        nextSIPDate = nextExecutionDateData.GetSIPNextDate(fundID, shortestDate, frequency, false, false, sipDay);
                                    }
                                }
                            }

                        }
                        // count and the reported percentage rise only for plans that passed the
                        // catch-up.
                        count++;
                        progressTask.CounterValue = Shared.CommonFunctions.CalculatePercentage(count, totalRows);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
            }
            // Returns the shared table holding the rows of all plans. It is empty when there were
            // no plan rows, every plan was dropped, or every candidate was a duplicate.
            return inwardTransactionData;
        }

        /// <summary>
        /// <para>Summary	: Create previous transaction for the STP Plan</para>
        /// <para>Function name : CreateSTPPreviosTransactions</para>
        /// </summary>
        /// <param name="planMasterData">Plan master data</param>
        /// <param name="fromDate">from date to be considered for retriving data</param>
        /// <param name="toDate">to date to be considered for retriving data</param>
        /// <param name="isCalledFromSIPPosting">flag to identify if called from SIP Posting </param>
        /// <returns>Dataset containing the inward and outward previous transactions</returns>
        private DataSet CreateSTPPreviosTransactions(DataTable planMasterData, DateTime fromDate, DateTime toDate, Shared.ProgressTask progressTask, bool isCalledFromSIPPosting)
        {
            // Builds, for each STP due date, an outward row from the source fund and an inward row
            // into the target fund, both dated on the date CheckDate returns for the target fund.
            // Catch-up and generation run as in the SIP path but without SIP days, and generation
            // stops at the plan end date or today, whichever is earlier. The units or amount of
            // each withdrawal are recomputed per date from the source fund's NAV and exit load,
            // and they are written into the shared parameter set before the rows are built.
            AppServices.DataAccess.IDAL.VMGold.MF.ICommonLibDAL objCommonLibDAL = null;
            DataTable holiday = null;
            int stpID = 0;
            int fundID = 0, fundIDFrom, fundIDTo = 0;
            int totalRows = 0, count = 0;
            char frequency;
            DateTime sTPDate = new DateTime(1900, 1, 1);
            DateTime sTPDateTemp = new DateTime(1900, 1, 1);
            DateTime tempDate = new DateTime(1900, 1, 1);
            DateTime sTPDateEnd = new DateTime(1900, 1, 1);
            DateTime prevDate = new DateTime(1900, 1, 1);
            DateTime checkedDate = new DateTime(1900, 1, 1);

            NextExecutionDateData nextExecutionDateData = null;
            Shared.DBParameters dbParametersCreate = null;
            DataRow inwardTransactionRow = null;
            DataTable outwardTransactionData = null;
            DataSet dataSet = null;
            TimeSpan ts;
            int dateDiff;
            int numberOfDays;
            int numberOfRows = 1;
            decimal toNAV = 0;
            decimal fromNAV = 0;
            decimal recoveryLoad = 0;
            bool success = true;

            try
            {
                // The DAL and the holiday table are fetched once and used for every plan and date.
                objCommonLibDAL = CreateDALInstance();
                holiday = objCommonLibDAL.GetHoliday();

                // Fresh inward and outward tables are made for each call, and both end up in the
                // returned DataSet.
                this.inwardTransactionData = CreateInwardTransactionData();

                outwardTransactionData = this.CreateOutwardTransactionData();

                nextExecutionDateData = new Bralerio.AppServices.BusinessLogic.VMGold.MF.NextExecutionDateData(this.dataLibrary);

                totalRows = planMasterData.Rows.Count;
                foreach (DataRow drPlanMaster in planMasterData.Rows)
                {
                    // As in the SIP path, the direct conversions throw on a null column and end
                    // the whole call. ExitLoad is read through IsNull instead.
                    stpID = Convert.ToInt32(drPlanMaster["STPID"]);
                    fundIDFrom = Convert.ToInt32(drPlanMaster["FundIDFrom"]);
                    fundIDTo = Convert.ToInt32(drPlanMaster["FundIDTo"]);
                    frequency = Convert.ToChar(drPlanMaster["Frequency"]);
                    startDate = Convert.ToDateTime(drPlanMaster["StarDate"]);
                    endDate = Convert.ToDateTime(drPlanMaster["EndDate"]);
                    folioID = Convert.ToInt32(drPlanMaster["FoliID"]);
                    amcID = Convert.ToInt32(drPlanMaster["AMCID"]);
                    exitLoad = Convert.ToDecimal(Shared.DBLibrary.IsNull(drPlanMaster["ExitLoad"], typeof(decimal)));
                    withdrawalAmount = Convert.ToDecimal(drPlanMaster["WithAmou"]);
                    withdrawalUnits = Convert.ToDecimal(drPlanMaster["WithUnit"]);
                    // Catch-up starts at the plan start date.
                    sTPDateTemp = startDate;
                    sTPDateEnd = toDate;
                    sTPDate = sTPDateTemp;

                    // The generation end comes from the plan's EndDate and is then held to today,
                    // so due dates after today are not built.
                    sTPDateEnd = endDate;

                    if (sTPDateEnd > System.DateTime.Today)
                        sTPDateEnd = System.DateTime.Today;

                    //fetching STP before FromDate
                    dbParametersCreate = this.SetDBParametersForSTP(drPlanMaster);
                    // WithBasi is cast to WithdrawlBasis: 1 means a fixed amount and 2 fixed
                    // units. Any other value leaves both the amount and the units as read from the
                    // plan.
                    this.withdrawlBasis = (SystematicTransactionsData.WithdrawlBasis)Convert.ToInt32(dbParametersCreate.Item("WithBasi").Value);
                    tempDate = sTPDate;
                    success = true;

                    // Catch-up as in the SIP path: steps forward without building rows until a
                    // date reaches fromDate, and drops the plan if a date passes endDate.
                    while (tempDate < fromDate)
                    {
                        sTPDate = nextExecutionDateData.GetSIPNextDate(fundID, tempDate, frequency, false, false);
                        sTPDateTemp = tempDate = sTPDate;
                        if (tempDate > endDate)
                        {
                            success = false;
                            break;
                        }
                    }
                    if (sTPDate >= fromDate && sTPDate <= sTPDateEnd && sTPDateTemp >= sTPDateEnd)
                    {
                        sTPDateEnd = sTPDateTemp;
                    }

                    if (success)
                    {
                        // One pass per due date. tempDate keeps the scheduled date, sTPDate and
                        // prevDate take the date CheckDate returns for the target fund, and the
                        // gap between them drives the extra daily rows.
                        while (sTPDate <= sTPDateEnd)
                        {
                            ts = endDate.Subtract(sTPDate);
                            numberOfDays = ts.Days + 1;
                            tempDate = sTPDate;
                            sTPDate = nextExecutionDateData.CheckDate(sTPDate, fundIDTo, holiday, true);
                            prevDate = sTPDate;
                            ts = prevDate.Subtract(tempDate);
                            dateDiff = ts.Days;
                            if (dateDiff < 0)
                            {
                                dateDiff = 0;
                            }
                            // Both funds are priced on the checked date through GetNAV, with the
                            // nav field as the fallback value.
                            toNAV = Convert.ToDecimal(objCommonLibDAL.GetNAV(fundIDTo, sTPDate, Convert.ToDouble(this.nav)));
                            fromNAV = Convert.ToDecimal(objCommonLibDAL.GetNAV(fundIDFrom, sTPDate, Convert.ToDouble(this.nav)));

                            // Daily plans add one row for each day from the scheduled date to the
                            // checked date, capped by the days left to the end. For example, the
                            // 6th checked to the 8th with endDate the 7th gives min(3, 2) = 2
                            // rows.
                            if (frequency == FREQUENCYTYPE_DAILY)
                            {
                                numberOfRows = dateDiff + 1;
                                if (numberOfDays < numberOfRows)
                                {
                                    numberOfRows = numberOfDays;
                                }
                                this.outTranCount = numberOfRows;
                            }

                            // FIFO data for the folio's source fund at the checked date is kept in
                            // a field and passed to every outward row built for this date.
                            this.fifoData = objCommonLibDAL.CalculateFIFO(this.folioID, fundIDFrom, sTPDate);

                            // availableUnits is passed back into GetAvailableUnits as its last
                            // argument. It is 0 at the first call for each date because it is
                            // reset after every date.
                            this.availableUnits = objCommonLibDAL.GetAvailableUnits(amcID, fundIDFrom, folioID, sTPDate, tranID, availableUnits);

                            // recoveryLoad is the value CalculateNettNAVForSWP derives from the
                            // source NAV and the exit load. It prices the amount for a units-based
                            // plan and is passed to each outward row.
                            recoveryLoad = objCommonLibDAL.CalculateNettNAVForSWP(fromNAV, exitLoad);

                            this.withdrawlBasis = (SystematicTransactionsData.WithdrawlBasis)Convert.ToInt32(dbParametersCreate.Item("WithBasi").Value);
                            // The units basis keeps the plan's units and recomputes Amount from
                            // them; the amount basis keeps the amount and recomputes Units from
                            // the amount, exit load and source NAV. The result is written into the
                            // shared parameter set, so the rows built next for this date carry it.
                            if (this.withdrawlBasis == SystematicTransactionsData.WithdrawlBasis.Units)
                            {
                                this.withdrawalAmount = objCommonLibDAL.CalculateAmount(this.withdrawalUnits, recoveryLoad);
                                dbParametersCreate.Item("Amount").Value = this.withdrawalAmount;
                            }
                            else if(this.withdrawlBasis == SystematicTransactionsData.WithdrawlBasis.Amount)
                            {
                                this.withdrawalUnits = objCommonLibDAL.CalculateWithdrawlUnits(this.withdrawalAmount, exitLoad, fromNAV);
                                dbParametersCreate.Item("Units").Value = this.withdrawalUnits;
                            }

                            // Daily plans build rows only for scheduled weekdays that the source
                            // fund's CheckDate leaves in place. A Saturday, a Sunday or a moved
                            // date skips the date and clears isHoliday for the next one.
                            if (frequency == FREQUENCYTYPE_DAILY)
                            {
                                checkedDate = nextExecutionDateData.CheckDate(tempDate, fundIDFrom, holiday, true);
                                if (checkedDate != tempDate)
                                {
                                    // prevDate is pulled back to the scheduled date here, so the
                                    // next daily date is stepped from the scheduled date rather
                                    // than the checked one.
                                    prevDate = tempDate;
                                    isHoliday = true;
                                }

                                if (!(tempDate.DayOfWeek != DayOfWeek.Saturday && tempDate.DayOfWeek != DayOfWeek.Sunday) || isHoliday)
                                {
                                    isHoliday = false;
                                }
                                else
                                {
                                    // Rows are built only when at least one of the two NAVs is
                                    // non-zero.
                                    if (toNAV != 0 || fromNAV != 0)
                                    {
                                        //Creating parameters for assiging to rows
                                        this.outwardTransactionRow = objCommonLibDAL.CreateOutwardTransactionRow(outwardTransactionData, dbParametersCreate, recoveryLoad, fromNAV, true, sTPDate, fifoData);
                                        inwardTransactionRow = objCommonLibDAL.CreateInwardTransactionRow(this.inwardTransactionData, dbParametersCreate, toNAV, sTPDate, true, false);

                                        // PropDate on both sides starts at the scheduled date.
                                        // Each later row of the same date adds one day.
                                        sTPDateTemp = tempDate;
                                        this.proposedDate = sTPDateTemp;
                                        outwardTransactionRow["PropDate"] = this.proposedDate;
                                        inwardTransactionRow["PropDate"] = this.proposedDate;

                                        //Creating Duplicate parameters for assiging to rows

                                        int k = 1;

                                        // Outward loop: each pass refreshes the available units,
                                        // checks the current row for duplicates and adds it if
                                        // new, then builds the next day's row. With numberOfRows 3
                                        // the rows carry PropDate +0, +1 and +2, Index restarts at
                                        // 1 for each date, and the row built on the last pass is
                                        // dropped below.
                                        for (int i = 1; i <= numberOfRows; i++)
                                        {
                                            availableUnits = objCommonLibDAL.GetAvailableUnits(amcID, fundIDFrom, folioID, sTPDate, tranID, availableUnits);
                                            this.dbParametersOutward = objCommonLibDAL.CheckUniqueValidation(this.outwardTransactionRow);
                                            this.isDuplicateSTPOut = Convert.ToBoolean(this.dbParametersOutward.Item("isDuplicate").Value);

                                            if (!this.isDuplicateSTPOut)
                                            {
                                                this.outwardTransactionRow["Index"] = k;
                                                outwardTransactionData.Rows.Add(this.outwardTransactionRow);
                                                outwardTransactionData.AcceptChanges();
                                                // Only added daily rows go through
                                                // SetAdditionalColumnsOutWard, which clears Select
                                                // and flags a zero source NAV as a row error.
                                                this.SetAdditionalColumnsOutWard(this.outwardTransactionRow, drPlanMaster, this.nextSTPDateForDaily, fromNAV);
                                            }

                                            // Each skipped day gets a row of its own.
                                            this.outwardTransactionRow = objCommonLibDAL.CreateOutwardTransactionRow(outwardTransactionData, dbParametersCreate, recoveryLoad, fromNAV, true, sTPDate, fifoData);
                                            this.outwardTransactionRow["PropDate"] = this.proposedDate.AddDays(k);
                                            noOfTransfers++;
                                            // outwardTranCount ends equal to the number of passes,
                                            // and that number sets how many inward rows follow.
                                            outwardTranCount = noOfTransfers;
                                            k++;
                                        }

                                        this.outwardTransactionRow = null;
                                        outwardTransactionData.AcceptChanges();

                                        //Creating Inward Trans with its count For Loop
                                        int j = 1;
                                        // The inward loop mirrors the outward one: the same number
                                        // of passes, Index from 1, and PropDate one day later for
                                        // each row. Each row is added only if
                                        // CheckUniqueValidation reports no duplicate, and an
                                        // outward duplicate does not stop its inward partner from
                                        // being added.
                                        for (int i = 1; i <= outwardTranCount; i++)
                                        {

                                            this.dbParametersInward = objCommonLibDAL.CheckUniqueValidation(inwardTransactionRow);
                                            this.isDuplicateSTPIn = Convert.ToBoolean(this.dbParametersInward.Item("isDuplicate").Value);

                                            if (!this.isDuplicateSTPIn)
                                            {
                                                inwardTransactionRow["Index"] = j;
                                                inwardTransactionData.Rows.Add(inwardTransactionRow);
                                                inwardTransactionData.AcceptChanges();
                                            }

                                            inwardTransactionRow = objCommonLibDAL.CreateInwardTransactionRow(this.inwardTransactionData, dbParametersCreate, toNAV, sTPDate, true, false);
                                            inwardTransactionRow["PropDate"] = this.proposedDate.AddDays(j);
                                            j++;
                                        }
                                    }

                                    inwardTransactionRow = null;
                                    inwardTransactionData.AcceptChanges();
                                }
                            }
                            else
                            {
                                // Other frequencies build one outward row and one inward row for
                                // the date, since numberOfRows stays 1 outside the daily path.
                                if (toNAV != 0 || fromNAV != 0)
                                {
                                    //Creating parameters for assiging to rows
                                    this.outwardTransactionRow = objCommonLibDAL.CreateOutwardTransactionRow(outwardTransactionData, dbParametersCreate, recoveryLoad, fromNAV, true, sTPDate, fifoData);
                                    inwardTransactionRow = objCommonLibDAL.CreateInwardTransactionRow(this.inwardTransactionData, dbParametersCreate, toNAV, sTPDate, true, false);

                                    sTPDateTemp = tempDate;
                                    this.proposedDate = sTPDateTemp;
                                    outwardTransactionRow["PropDate"] = this.proposedDate;
                                    inwardTransactionRow["PropDate"] = this.proposedDate;

                                    //Creating Duplicate parameters for assiging to rows
                                    int j = 1;

                                    // With a single pass the loop adds the outward row once if it
                                    // is new. The counters still reach 1, so one inward row is
                                    // attempted.
                                    for (int i = 1; i <= numberOfRows; i++)
                                    {
                                        availableUnits = objCommonLibDAL.GetAvailableUnits(amcID, fundIDFrom, folioID, sTPDate, tranID, availableUnits);
                                        this.dbParametersOutward = objCommonLibDAL.CheckUniqueValidation(this.outwardTransactionRow);
                                        this.isDuplicateSTPOut = Convert.ToBoolean(this.dbParametersOutward.Item("isDuplicate").Value);

                                        if (!this.isDuplicateSTPOut)
                                        {
                                            this.outwardTransactionRow["Index"] = j;
                                            outwardTransactionData.Rows.Add(this.outwardTransactionRow);
                                            outwardTransactionData.AcceptChanges();
                                        }

                                        noOfTransfers++;
                                        outwardTranCount = noOfTransfers;
                                        j++;
                                    }

                                    //Creating Inward Trans with its count For Loop
                                    int d = 1;
                                    for (int i = 1; i <= outwardTranCount; i++)
                                    {

                                        this.dbParametersInward = objCommonLibDAL.CheckUniqueValidation(inwardTransactionRow);
                                        this.isDuplicateSTPIn = Convert.ToBoolean(this.dbParametersInward.Item("isDuplicate").Value);

                                        if (!this.isDuplicateSTPIn)
                                        {
                                            inwardTransactionRow["Index"] = d;
                                            inwardTransactionData.Rows.Add(inwardTransactionRow);
                                            inwardTransactionData.AcceptChanges();
                                        }
                                        d++;
                                    }
                                }
                            }

                            // The per-date counters and duplicate flags are reset so that the next
                            // due date, of this plan or the next, starts from zero and one row.
                            numberOfRows = 1;
                            outTranCount = 0;
                            outwardTranCount = 0;
                            availableUnits = 0;
                            noOfTransfers = 0;
                            isDuplicateSTPIn = false;
                            isDuplicateSTPOut = false;

                            // Daily plans step from the checked date held in prevDate. They step
                            // from the scheduled date instead when CheckDate moved the date back
                            // or the source-fund check pulled prevDate back. Other frequencies
                            // always step from the scheduled date.
                            if (frequency == FREQUENCYTYPE_DAILY)
                            {
                                if (sTPDate < tempDate)
                                {

                                    sTPDate = nextExecutionDateData.GetSIPNextDate(fundID, tempDate, frequency, false, false);
                                }
                                else
                                {
                                    sTPDate = nextExecutionDateData.GetSIPNextDate(fundIDTo, prevDate, frequency, false, false);
                                }
                            }
                            else
                            {
                                sTPDate = nextExecutionDateData.GetSIPNextDate(fundIDTo, tempDate, frequency, false, false);
                            }

                            // Frequencies other than W, D and F then go through GetTransactionDate
                            // with the plan start date, which can change the stepped date before
                            // the loop test.
                            if (frequency != FREQUENCYTYPE_WEEKLY && frequency != FREQUENCYTYPE_DAILY && frequency != FREQUENCYTYPE_FORTHWEEKLY)
                            {
                                sTPDate = objCommonLibDAL.GetTransactionDate(sTPDate, startDate);
                            }

                        }
                    }
                    // Unlike the SIP path, the count rises for every plan, whether it was dropped
                    // or not.
                    count++;
                    progressTask.CounterValue = Shared.CommonFunctions.CalculatePercentage(count, totalRows);
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
            }
            // The DataSet holds the inward table first and the outward table second. Callers can
            // find them by that order or by the names InwardTransactionData and
            // OutwardTransactionData.
            dataSet = new DataSet();
            dataSet.Tables.Add(this.inwardTransactionData);
            dataSet.Tables.Add(outwardTransactionData);
            return dataSet;
        }

        /// <summary>
        /// <para>Summary		: Fills the DB parameters from the STP plan row</para>
        /// <para>Function name	: SetDBParametersForSTP</para>
        /// </summary>
        /// <returns>DBParameters filled from the STP plan row</returns>
        internal Bralerio.Shared.DBParameters SetDBParametersForSTP(DataRow stpRow)
        {
            try
            {
                // Builds a new parameter set, stores it in the dbParameters field and returns it.
                // Each value is copied from the plan row, so every listed column must exist in the
                // STP plan table or the DataRow indexer throws. TranDate takes the start date,
                // Amount and Units take WithAmou and WithUnit, and Remarks is fixed text.
                // CreateSTPPreviosTransactions later overwrites Amount or Units in this same
                // object.
                this.dbParameters = new Bralerio.Shared.DBParameters();

                //To fill primary data to DBParameters (inflow)
                dbParameters.Add(new Shared.DBParameter("STPID", stpRow["STPID"])); 
                dbParameters.Add(new Shared.DBParameter("AMCID", stpRow["AMCID"]));
                dbParameters.Add(new Shared.DBParameter("FoliID", stpRow["FoliID"]));
                dbParameters.Add(new Shared.DBParameter("FundIDFrom", stpRow["FundIDFrom"]));
                dbParameters.Add(new Shared.DBParameter("FundIDTo", stpRow["FundIDTo"]));
                dbParameters.Add(new Shared.DBParameter("Remarks", "Automatically created back dated transactions."));
                dbParameters.Add(new Shared.DBParameter("TranDate", stpRow["StarDate"]));
                dbParameters.Add(new Shared.DBParameter("EndDate", stpRow["EndDate"]));
                dbParameters.Add(new Shared.DBParameter("TranType", stpRow["TranType"]));
                dbParameters.Add(new Shared.DBParameter("ExitLoad", stpRow["ExitLoad"]));
                dbParameters.Add(new Shared.DBParameter("EntrLoad", stpRow["EntrLoad"]));
                dbParameters.Add(new Shared.DBParameter("Frequency", stpRow["Frequency"]));
                dbParameters.Add(new Shared.DBParameter("Amount", stpRow["WithAmou"]));
                dbParameters.Add(new Shared.DBParameter("NoOfTran", stpRow["NoOfTran"]));
                dbParameters.Add(new Shared.DBParameter("WithBasi", stpRow["WithBasi"]));
                dbParameters.Add(new Shared.DBParameter("Units", stpRow["WithUnit"]));
                dbParameters.Add(new Shared.DBParameter("IsAutoCrea", stpRow["IsAutoCrea"]));
                dbParameters.Add(new Shared.DBParameter("BrokFrom", stpRow["BrokFrom"]));
                dbParameters.Add(new Shared.DBParameter("BrokFromID", stpRow["BrokFromID"]));
                dbParameters.Add(new Shared.DBParameter("SaleChanID", stpRow["SaleChanID"]));
                dbParameters.Add(new Shared.DBParameter("BranID", stpRow["BranID"]));
                dbParameters.Add(new Shared.DBParameter("NextSTPDate", stpRow["NextSTPDate"]));
                dbParameters.Add(new Shared.DBParameter("DistID", stpRow["DistID"]));
                dbParameters.Add(new Shared.DBParameter("ModiBy", stpRow["ModiBy"]));
                dbParameters.Add(new Shared.DBParameter("DiviOpti", stpRow["DiviOpti"]));
                dbParameters.Add(new Shared.DBParameter("DiviRemiBy", stpRow["DiviRemiBy"]));
                dbParameters.Add(new Shared.DBParameter("SweeFundID", stpRow["SweeFundID"]));
                dbParameters.Add(new Shared.DBParameter("BrokRate", stpRow["BrokRate"]));
                dbParameters.Add(new Shared.DBParameter("BrokRateOffe", stpRow["BrokRateOffe"]));
                dbParameters.Add(new Shared.DBParameter("CalcOn", stpRow["CalcOn"]));

                return this.dbParameters;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// <para>Summary	: This function creates rows with additional data used for display in grid</para>
        /// <para>Function name : SetAdditionalColumns</para>
        /// </summary>
        /// <param name="inwardTransactionRow">Row to add as first row to convert it to a datarow</param>
        /// <param name="drPlanMaster">SIP plan master data row</param>
        /// <param name="nextSIPDateCopy">datetime</param>
        /// <param name="nav">current fund NAV</param>
        private void SetAdditionalColumns(DataRow inwardTransactionRow, DataRow drPlanMaster, DateTime nextSIPDateCopy, decimal nav)
        {
            // Copies the grid display columns from the plan row and sets DueDate to the date
            // passed in, which is the scheduled date rather than the traded one. A zero NAV sets
            // RowError, which makes HasErrors true for the row.
            try
            {
                inwardTransactionRow["Select"] = false;
                inwardTransactionRow["DueDate"] = nextSIPDateCopy;
                inwardTransactionRow["GrouCode"] = drPlanMaster["GrouCode"];
                inwardTransactionRow["ShorName"] = drPlanMaster["ShorName"];
                inwardTransactionRow["AMCShorName"] = drPlanMaster["AMCShorName"];
                inwardTransactionRow["AMCName"] = drPlanMaster["AMCName"];
                inwardTransactionRow["FundShorName"] = drPlanMaster["FundShorName"];
                inwardTransactionRow["FundFullName"] = drPlanMaster["FundFullName"];
                inwardTransactionRow["FoliNumb"] = drPlanMaster["FoliNumb"];
                // This column name contains a space and must match both the plan table and
                // CreateInwardTransactionData.
                inwardTransactionRow["SIP Master"] = drPlanMaster["SIP Master"];
                inwardTransactionRow["ARN"] = drPlanMaster["ARN"];
                if (nav == 0)
                {
                    inwardTransactionRow.RowError = "Nav is 0, cannot post.";
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// <para>Summary	: This function creates rows with additional data</para>
        /// <para>Function name : SetAdditionalColumnsOutWard</para>
        /// </summary>
        /// <param name="outwardTransactionRow">Outward transaction row</param>
        /// <param name="drPlanMaster">STP plan master data row</param>
        /// <param name="nextSTPDateCopy">datetime</param>
        /// <param name="nav">current fund NAV</param>
        private void SetAdditionalColumnsOutWard(DataRow outwardTransactionRow, DataRow drPlanMaster, DateTime nextSTPDateCopy, decimal nav)
        {
            // Outward rows get only the Select flag and the zero-NAV row error; none of the plan's
            // display columns are copied.
            try
            {
                outwardTransactionRow["Select"] = false;
                if (nav == 0)
                {
                    outwardTransactionRow.RowError = "Nav is 0, cannot post.";
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// <para>Summary		: Creates the datatable and adds column to it</para>
        /// <para>Function name	: CreateInwardTransactionData</para>
        /// </summary>
        /// <returns>Empty inward transaction datatable</returns>
        internal DataTable CreateInwardTransactionData()
        {
            // Defines the inward schema. The names must include every column this class writes on
            // inward rows, such as Index, Select, PropDate, DueDate and the display columns,
            // because writing a column that is absent throws.
            DataTable dataTable = null;
            try
            {
                dataTable = new DataTable("InwardTransactionData");

                dataTable.Columns.Add("Index", typeof(long));
                dataTable.Columns.Add("Select", typeof(bool));
                dataTable.Columns.Add("GrouCode", typeof(string));
                dataTable.Columns.Add("ShorName", typeof(string));
                dataTable.Columns.Add("AMCShorName", typeof(string));
                dataTable.Columns.Add("AMCName", typeof(string));
                dataTable.Columns.Add("FundShorName", typeof(string));
                dataTable.Columns.Add("FundFullName", typeof(string));
                dataTable.Columns.Add("FoliNumb", typeof(string));
                dataTable.Columns.Add("DueDate", typeof(DateTime));
                dataTable.Columns.Add("TranDate", typeof(DateTime));
                dataTable.Columns.Add("StarDate",typeof(DateTime));
                dataTable.Columns.Add("EndDate", typeof(DateTime));
                dataTable.Columns.Add("TranLoadPerc", typeof(Decimal));
                dataTable.Columns.Add("NAV", typeof(Decimal));
                dataTable.Columns.Add("Amount", typeof(Decimal));
                dataTable.Columns.Add("Units", typeof(Decimal));
                dataTable.Columns.Add("SIP Master", typeof(string));
                dataTable.Columns.Add("FoliID", typeof(int));
                dataTable.Columns.Add("TranTypeID", typeof(int));
                dataTable.Columns.Add("AMCID", typeof(int));
                dataTable.Columns.Add("RegiID", typeof(int));
                dataTable.Columns.Add("FundID", typeof(int));
                dataTable.Columns.Add("NettNAV", typeof(Decimal));
                dataTable.Columns.Add("TranLoadAmou", typeof(Decimal));
                dataTable.Columns.Add("PaymMode", typeof(int));
                dataTable.Columns.Add("BankName", typeof(string));
                dataTable.Columns.Add("BankBran", typeof(string));
                dataTable.Columns.Add("MICRNumb", typeof(string));
                dataTable.Columns.Add("BankAccoNumb", typeof(string));
                dataTable.Columns.Add("SaleChanID", typeof(int));
                dataTable.Columns.Add("BranID", typeof(int));
                dataTable.Columns.Add("BrokerageOfferer", typeof(int));
                dataTable.Columns.Add("BrokFromID", typeof(int));
                dataTable.Columns.Add("DistID", typeof(int));
                dataTable.Columns.Add("DiviOpti", typeof(int));
                dataTable.Columns.Add("DiviRemiBy", typeof(int));
                dataTable.Columns.Add("SweeFundID", typeof(int));
                dataTable.Columns.Add("LockInUnit", typeof(char));
                dataTable.Columns.Add("LockInPeri", typeof(short));
                dataTable.Columns.Add("WithAvaiDate", typeof(DateTime));
                dataTable.Columns.Add("ModiBy", typeof(int));
                dataTable.Columns.Add("Remarks", typeof(string));
                dataTable.Columns.Add("ApplNumb", typeof(string));
                dataTable.Columns.Add("TranID", typeof(long));
                // PropDate holds the scheduled date when the traded date differs from it, plus one
                // day for each extra daily row.
                dataTable.Columns.Add("PropDate", typeof(DateTime));
                dataTable.Columns.Add("EntrMode", typeof(short));
                dataTable.Columns.Add("CheqNumb", typeof(string));
                dataTable.Columns.Add("CheqDate", typeof(DateTime));

                dataTable.Columns.Add("BrokRate", typeof(decimal));
                dataTable.Columns.Add("BrokRateOffe", typeof(decimal));
                dataTable.Columns.Add("BrokReceivable", typeof(decimal));

                dataTable.Columns.Add("CalcOn", typeof(short));
                dataTable.Columns.Add("SystematicID", typeof(int));
                dataTable.Columns.Add("Frequency", typeof(char));
                dataTable.Columns.Add("ARN", typeof(string));
                
            }
            catch
            {
                throw;
            }
            return dataTable;
        }

        /// <summary>
        /// <para>Summary		: Creates the datatable and adds column to it</para>
        /// <para>Function name	: CreateOutwardTransactionData</para>
        /// </summary>
        /// <returns>Empty outward transaction datatable</returns>
        internal DataTable CreateOutwardTransactionData()
        {
            // Defines the outward schema. It has no DueDate or display columns, so
            // SetAdditionalColumns would throw on these rows; the STP loop fills Index and
            // PropDate with per-date values.
            DataTable dataTable = null;
            try
            {
                dataTable = new DataTable("OutwardTransactionData");
                
                dataTable.Columns.Add("Index", typeof(long));
                dataTable.Columns.Add("Select", typeof(bool));
                dataTable.Columns.Add("FoliID", typeof(int));
                dataTable.Columns.Add("TranDate", typeof(DateTime));
                dataTable.Columns.Add("TranTypeID", typeof(int));
                dataTable.Columns.Add("AMCID", typeof(int));
                dataTable.Columns.Add("FundID", typeof(int));
                dataTable.Columns.Add("Amount", typeof(decimal));
                dataTable.Columns.Add("Units", typeof(decimal));
                dataTable.Columns.Add("NAV", typeof(decimal));
                dataTable.Columns.Add("NettNAV", typeof(decimal));
                dataTable.Columns.Add("TranLoadPerc", typeof(decimal));
                dataTable.Columns.Add("TranLoadAmou", typeof(decimal));
                dataTable.Columns.Add("STT", typeof(decimal));
                dataTable.Columns.Add("SaleChanID", typeof(int));
                dataTable.Columns.Add("BranID", typeof(int));
                dataTable.Columns.Add("BrokerageOfferer", typeof(int));
                dataTable.Columns.Add("BrokFromID", typeof(int));
                dataTable.Columns.Add("DistID", typeof(int));
                dataTable.Columns.Add("ModiBy", typeof(int));
                dataTable.Columns.Add("Remarks", typeof(string));
                dataTable.Columns.Add("TranID", typeof(int));
                dataTable.Columns.Add("PropDate", typeof(DateTime));
                dataTable.Columns.Add("EntrMode", typeof(short));
               
                dataTable.Columns.Add("SystematicID", typeof(int));
                dataTable.Columns.Add("Frequency", typeof(char));
                dataTable.Columns.Add("TranSharFoliID", typeof(int));
                dataTable.Columns.Add("PrevUnits", typeof(int));

            }
            catch
            {
                throw;
            }
            return dataTable;
        }

        /// <summary>
        /// <para>Summary		: Fills the DB parameters from the SIP plan row</para>
        /// <para>Function name	: SetDBParametersForSIP</para>
        /// </summary>
        /// <returns>DBParameters filled from the SIP plan row</returns>
        private Shared.DBParameters SetDBParametersForSIP(DataRow sipRow)
        {
            try
            {
                // Builds the parameter set shared by every row of one SIP plan and stores it in
                // the dbParameters field. Each listed column must exist in the plan table, and
                // Remarks is fixed text. Unlike the STP set there is no TranDate, because each
                // row's date is passed separately to CreateInwardTransactionRow.
                this.dbParameters = new Bralerio.Shared.DBParameters();

                //To fill primary data to DBParameters (inflow)
                dbParameters.Add(new Shared.DBParameter("SIPID", sipRow["SIPID"]));
                dbParameters.Add(new Shared.DBParameter("AMCID", sipRow["AMCID"]));
                dbParameters.Add(new Shared.DBParameter("FoliID", sipRow["FoliID"]));
                dbParameters.Add(new Shared.DBParameter("FundID", sipRow["FundID"]));
                dbParameters.Add(new Shared.DBParameter("Remarks", "Automatically created by SIP transaction posting."));
                dbParameters.Add(new Shared.DBParameter("Frequency", sipRow["Frequency"]));
                dbParameters.Add(new Shared.DBParameter("Amount", sipRow["Amount"]));
                dbParameters.Add(new Shared.DBParameter("EntrLoad", sipRow["EntrLoad"]));
                dbParameters.Add(new Shared.DBParameter("PaymMode", sipRow["PaymMode"]));
                dbParameters.Add(new Shared.DBParameter("BankName", sipRow["BankName"]));
                dbParameters.Add(new Shared.DBParameter("BankBran", sipRow["BankBran"]));
                dbParameters.Add(new Shared.DBParameter("BankAccoNumb", sipRow["BankAccoNumb"]));
                dbParameters.Add(new Shared.DBParameter("MICRNumb", sipRow["MICRNumb"]));
                dbParameters.Add(new Shared.DBParameter("BrokFrom", sipRow["BrokFrom"]));
                dbParameters.Add(new Shared.DBParameter("BrokFromID", sipRow["BrokFromID"]));
                dbParameters.Add(new Shared.DBParameter("SaleChanID", sipRow["SaleChanID"]));
                dbParameters.Add(new Shared.DBParameter("BranID", sipRow["BranID"]));
                dbParameters.Add(new Shared.DBParameter("DistID", sipRow["DistID"]));
                dbParameters.Add(new Shared.DBParameter("ModiBy", sipRow["ModiBy"]));
                dbParameters.Add(new Shared.DBParameter("DiviOpti", sipRow["DiviOpti"]));
                dbParameters.Add(new Shared.DBParameter("DiviRemiBy", sipRow["DiviRemiBy"]));
                dbParameters.Add(new Shared.DBParameter("SweeFundID", sipRow["SweeFundID"]));
                dbParameters.Add(new Shared.DBParameter("BrokRateOffe", sipRow["BrokRateOffe"]));
                dbParameters.Add(new Shared.DBParameter("CalcOn", sipRow["CalcOn"]));
                dbParameters.Add(new Shared.DBParameter("StarDate", sipRow["StarDate"]));
                dbParameters.Add(new Shared.DBParameter("EndDate", sipRow["EndDate"]));

                return this.dbParameters;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// <para>Summary	: Adds one frequency period to the plan start date</para>
        /// <para>Function name : AddFrequencyMonths</para>
        /// </summary>		
        /// <param name="planStartDate">Start date of the plan</param>
        /// <param name="frequency">Frequency of the transaction i.e 'M', 'T', 'Q', 'H', 'Y' or 'S'</param>
        /// <returns>Start date moved by one frequency period</returns>
        private DateTime AddFrequencyMonths(DateTime planStartDate, char frequency)
        {
            // 1 Jan 1900 is returned for any frequency not listed, D, W and F included, and S
            // returns the date unchanged. AddMonths clamps the day, so 31 Aug with Q gives 30 Nov.
            // The SIP path calls this only when the plan's SIP day differs from its start day.
            DateTime shortDate = new DateTime(1900, 1, 1);
            try
            {
                switch (frequency)
                {
                    case 'T':
                    case 'M':
                        shortDate = planStartDate.AddMonths(1);
                        break;
                    case 'Q':
                        shortDate = planStartDate.AddMonths(3);
                        break;
                    case 'H':
                        shortDate = planStartDate.AddMonths(6);
                        break;
                    case 'Y':
                        shortDate = planStartDate.AddMonths(12);
                        break;
                    case 'S':
                        shortDate = planStartDate;
                        break;
                }
            }
            catch
            {
                throw;
            }
            return shortDate;
        }
        
        /// <summary>
        /// <para>Summary       : This function should be called wherevar the common library DAL object is to be instatiated. 
        ///                       This function uses the DataLibrary object to instantiate the DAL object .</para>
        /// <para>Function name : CreateDALInstance</para>
        /// </summary>
        /// <returns>ICommonLibDAL</returns>
        private AppServices.DataAccess.IDAL.VMGold.MF.ICommonLibDAL CreateDALInstance()
        {
            // A new factory and DAL object are built on every call. Each generation method calls
            // this once and uses that DAL for all of its plans.
            AppServices.DataAccess.DALFactory.VMGold.MF.CommonLibDALFactory commonLibDALFac = null;
            try
            {
                commonLibDALFac = new AppServices.DataAccess.DALFactory.VMGold.MF.CommonLibDALFactory(this.dataLibrary);
                return commonLibDALFac.GetCommonLibDAL();
            }
            catch
            {
                throw;
            }
            finally
            {
                commonLibDALFac = null;
            }
        }

        /// <summary>
        /// Withdrawal basis stored in the plan's WithBasi column. 1 fixes the amount and lets the
        /// units follow the NAV, and 2 fixes the units and lets the amount follow.
        /// </summary>
        private enum WithdrawlBasis : byte
        {
            Amount = 1,
            Units = 2,
        }
    }
}
