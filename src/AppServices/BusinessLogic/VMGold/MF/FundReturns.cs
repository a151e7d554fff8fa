/*
 * Computes point-to-point and annualized returns over seven look-back periods for every fund row
 * the DAL supplies, and separately computes an average unit cost for a folio and fund.
 * UpdateFundReturns loads one table holding each fund's current NAV and date plus a packed
 * "NAV|date" string per period. It passes each row to seven period helpers, which write their
 * results into that same row, then hands the whole table back to the DAL in one update call. The
 * helpers share one method and differ only in the columns they use and the cap on the annualized
 * figure.
 */
using System;

using System.Data;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    internal class FundReturns
    {
        /// <summary>
        /// Given to each CommonLibDALFactory created here; set only in the constructor.
        /// </summary>
        private DataLib dataLibrary = null;
        internal FundReturns(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        /// <summary>
        /// Nothing is written back until every row has been processed, so an exception in any
        /// helper aborts the loop and skips the DAL update for all rows.
        /// </summary>
        internal void UpdateFundReturns()
        {
            DataTable fundReturnsDataTable = null;
            double fundCurrentNAV = 0;
            DateTime fundCurrentNAVDate = new DateTime(1900, 1, 1);
            ICommonLibDAL commonLibDAL = null;
            

            try
            {
                commonLibDAL = CreateDALInstance();
                fundReturnsDataTable = commonLibDAL.GetFundReturnsInformation();
                foreach (DataRow eachRow in fundReturnsDataTable.Rows)
                {
                    // CurrNAV and CurrNAVDate must be non-null on every row, since Convert throws
                    // on DBNull and the whole run stops.
                    fundCurrentNAV = Convert.ToDouble(eachRow["CurrNAV"]);
                    fundCurrentNAVDate = Convert.ToDateTime(eachRow["CurrNAVDate"]);
                    
                    // Each helper writes only its own pair of Abs and Anu columns, so the order of
                    // these seven calls does not affect the result.
                    CalculateWeek1Returns(eachRow, fundCurrentNAV, fundCurrentNAVDate);
                    CalculateMonth1Returns(eachRow, fundCurrentNAV, fundCurrentNAVDate);

                    CalculateMonth3Returns(eachRow, fundCurrentNAV, fundCurrentNAVDate);
                    CalculateMonth6Returns(eachRow, fundCurrentNAV, fundCurrentNAVDate);


                    CalculateYear1Returns(eachRow, fundCurrentNAV, fundCurrentNAVDate);
                    CalculateYear3Returns(eachRow, fundCurrentNAV, fundCurrentNAVDate);
                    CalculateYear5Returns(eachRow, fundCurrentNAV, fundCurrentNAVDate);
                }

                // The table goes back with every change made in memory; which rows are saved is up
                // to the DAL.
                commonLibDAL.UpdateFundReturns(fundReturnsDataTable);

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
        /// Returns the weighted average cost of the first AvgCostUnits units, walking the
        /// transaction rows in the order the DAL returns them; the DAL sets AvgCostUnits through
        /// the ref argument.
        /// </summary>
        internal Double GetAVGCost(int folioID, int fundID, DateTime transactionsUpTo)
        {
            ICommonLibDAL commonLibDAL = null;
            DataTable dtAvgCost = null;
            DataColumn dcolConsiderUnits;
            Decimal UnitsToConsider, UnitsCalculated;
            UnitsToConsider = 0;
            UnitsCalculated = 0;
            Decimal Amount;
            Amount = 0;
            Decimal UnitsBalance = 0;
            double AvgCost = 0;
            Decimal AvgCostUnits;
            AvgCostUnits = 0;

            try
            {
                commonLibDAL = CreateDALInstance();
                dtAvgCost = commonLibDAL.GetAvgCostTransactions(folioID, fundID, transactionsUpTo,ref AvgCostUnits);
                // A null table, no rows or zero units to cost all return 0 without touching the
                // table.
                if (!(dtAvgCost != null && dtAvgCost.Rows.Count != 0) || AvgCostUnits == 0)
                {
                    return 0;
                }
                // DefaultValue 0 fills ConsiderUnits for every row, including rows the loop never
                // reaches after it breaks.
                dcolConsiderUnits = new DataColumn("ConsiderUnits", typeof(System.Decimal));
                dcolConsiderUnits.DefaultValue = 0;
                dtAvgCost.Columns.Add(dcolConsiderUnits);

                // Amount has no default, so rows left after the break keep DBNull in it.
                dtAvgCost.Columns.Add("Amount", typeof(System.Decimal));
                UnitsCalculated = AvgCostUnits;
                foreach (DataRow row in dtAvgCost.Rows)
                {
                    UnitsToConsider = Convert.ToDecimal(row["Units"]); // Default assumption -- read all the units.
                    // A row that fits in the remaining units is taken whole at its ConsiderAmount;
                    // a row that would overshoot is cut to the remainder and priced at NAV times
                    // those units.
                    if (UnitsToConsider <= UnitsCalculated) // not a complete reduction.
                    {
                        row["ConsiderUnits"] = UnitsToConsider;
                        // Rows with TRANTYPEID 5 add units but no cost, which lowers the average.
                        if (Convert.ToString(row["TRANTYPEID"])!="5")
                            row["Amount"] = Convert.ToDecimal(row["ConsiderAmount"]);
                        else
                            row["Amount"] = 0;
                    }
                    else
                    {
                        // Worked case: with AvgCostUnits 150, a first row of 100 units with
                        // ConsiderAmount 1000 is taken whole (50 left), and a second row of 80
                        // units at NAV 12 is cut to 50 units costing 600, giving 1600 / 150, about
                        // 10.6667.
                        row["ConsiderUnits"] = UnitsCalculated;
                        UnitsToConsider = UnitsCalculated;
                        if (Convert.ToString(row["TRANTYPEID"]) != "5")
                            row["Amount"] = Convert.ToDecimal(row["NAV"]) * UnitsToConsider;
                        else
                            row["Amount"] = 0;
                    }
                    Amount = Amount + Convert.ToDecimal(row["Amount"]); 
                    UnitsBalance = UnitsBalance + UnitsToConsider; // Else that units will need to be reduced.

                    // The loop stops once the remainder reaches zero or below; if the rows hold
                    // fewer units than AvgCostUnits, every row is taken and the average covers
                    // only those units.
                    UnitsCalculated = UnitsCalculated - UnitsToConsider;
                    if (UnitsCalculated <= 0)
                    {
                        break; //Exit the loop.
                    }

                }

                 // The division is done in decimal before the conversion to double.
                 AvgCost = Convert.ToDouble(Amount / UnitsBalance);
                return AvgCost;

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
        /// Reads Week1NAV as "NAV|date" and writes the absolute return to Abs1Week and the
        /// annualized return to Anu1Week, both in percent rounded to 2 places; a DBNull Week1NAV
        /// leaves both columns as they were.
        /// </summary>
        private void CalculateWeek1Returns(DataRow eachRow, double currentNAV, DateTime currentNAVDate)
        {
           
            string[] navDateSplitter;
            double startNAV = 0;
            DateTime startNAVDate = new DateTime(1900, 1, 1);
            TimeSpan timeSpan;
            double timeInYears = 0;
            double returnPercent = 0;

            try
            {

                navDateSplitter = new string[1];


                if (eachRow["Week1NAV"] != DBNull.Value)
                {
                    // A value without a '|' has no second element, so reading the date throws and
                    // the exception stops UpdateFundReturns.
                    navDateSplitter = Convert.ToString(eachRow["Week1NAV"]).Split(new Char[] { '|' });
                    startNAV = Convert.ToDouble(navDateSplitter[0]);
                    startNAVDate = Convert.ToDateTime(navDateSplitter[1]);

                    // A zero starting NAV would divide by zero, so both results are set to 0
                    // instead.
                    if (startNAV == 0)
                    {
                        eachRow["Abs1Week"] = 0;
                        eachRow["Anu1Week"] = 0;
                    }
                    else
                    {
                        // Absolute return: a start of 100 and a current value of 101 give (101 -
                        // 100) / 100 * 100 = 1.00.
                        returnPercent = Math.Round(((currentNAV - startNAV) / startNAV) * 100, 2);
                        if (returnPercent > 9999999.99)
                            returnPercent = 0;
                        eachRow["Abs1Week"] = returnPercent;

                        timeSpan = currentNAVDate - startNAVDate;
                        // Days are divided by 365 with no leap-year adjustment; 7 days give about
                        // 0.0192 years.
                        timeInYears = Convert.ToDouble(timeSpan.TotalDays / 365);

                        // Compounds the period ratio to one year: 1.01 over 7 days becomes 1.01
                        // raised to about 52.14, roughly 68.0 percent. For a zero-day span 1 /
                        // timeInYears is infinite, so a gain annualizes to infinity, which the cap
                        // below stores as 0.
                        returnPercent = Math.Round((Math.Pow((currentNAV / startNAV), (1 / timeInYears)) - 1) * 100, 2);

                        // The annualized cap here is 99999.99, lower than the 9999999.99 cap on
                        // the absolute figure.
                        if (returnPercent > 99999.99)
                            returnPercent = 0.00;
                        eachRow["Anu1Week"] = returnPercent;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same steps as CalculateWeek1Returns, reading Month1NAV and writing Abs1Month and
        /// Anu1Month, except that the annualized figure is capped at 9999999.99.
        /// </summary>
        private void CalculateMonth1Returns(DataRow eachRow, double currentNAV, DateTime currentNAVDate)
        {

                 string[] navDateSplitter;
                double startNAV = 0;
                DateTime startNAVDate = new DateTime(1900, 1, 1);
                TimeSpan timeSpan;
                double timeInYears = 0;
                double returnPercent = 0;

                try
                {

                    navDateSplitter = new string[1];


                    if (eachRow["Month1NAV"] != DBNull.Value)
                    {
                        navDateSplitter = Convert.ToString(eachRow["Month1NAV"]).Split(new Char[] { '|' });
                        startNAV = Convert.ToDouble(navDateSplitter[0]);
                        startNAVDate = Convert.ToDateTime(navDateSplitter[1]);

                        if (startNAV == 0)
                        {
                            eachRow["Abs1Month"] = 0;
                            eachRow["Anu1Month"] = 0;
                        }
                        else
                        {
                            returnPercent = Math.Round(((currentNAV - startNAV) / startNAV) * 100, 2);
                            if (returnPercent > 9999999.99)
                                returnPercent = 0;
                            eachRow["Abs1Month"] = returnPercent;

                            timeSpan = currentNAVDate - startNAVDate;
                            timeInYears = Convert.ToDouble(timeSpan.TotalDays / 365);

                            // Example: a start of 10 and a current value of 10.5 over 30 days give
                            // about 0.0822 years, and 1.05 raised to about 12.17 is roughly 81.06
                            // percent.
                            returnPercent = Math.Round((Math.Pow((currentNAV / startNAV), (1 / timeInYears)) - 1) * 100, 2);

                            if (returnPercent > 9999999.99)
                                returnPercent = 0.00;
                            eachRow["Anu1Month"] = returnPercent;
                        }
                    }
                }
                catch
                {
                    throw;
                }
        }

        /// <summary>
        /// Same steps as CalculateWeek1Returns, reading Month3NAV and writing Abs3Month and
        /// Anu3Month, with the 99999.99 annualized cap.
        /// </summary>
        private void CalculateMonth3Returns(DataRow eachRow, double currentNAV, DateTime currentNAVDate)
        {

            string[] navDateSplitter;
            double startNAV = 0;
            DateTime startNAVDate = new DateTime(1900, 1, 1);
            TimeSpan timeSpan;
            double timeInYears = 0;
            double returnPercent = 0;

            try
            {

                navDateSplitter = new string[1];


                if (eachRow["Month3NAV"] != DBNull.Value)
                {
                    navDateSplitter = Convert.ToString(eachRow["Month3NAV"]).Split(new Char[] { '|' });
                    startNAV = Convert.ToDouble(navDateSplitter[0]);
                    startNAVDate = Convert.ToDateTime(navDateSplitter[1]);

                    if (startNAV == 0)
                    {
                        eachRow["Abs3Month"] = 0;
                        eachRow["Anu3Month"] = 0;
                    }
                    else
                    {
                        returnPercent = Math.Round(((currentNAV - startNAV) / startNAV) * 100, 2);
                        if (returnPercent > 9999999.99)
                            returnPercent = 0;
                        eachRow["Abs3Month"] = returnPercent;

                        timeSpan = currentNAVDate - startNAVDate;
                        timeInYears = Convert.ToDouble(timeSpan.TotalDays / 365);

                        returnPercent = Math.Round((Math.Pow((currentNAV / startNAV), (1 / timeInYears)) - 1) * 100, 2);

                        if (returnPercent > 99999.99)
                            returnPercent = 0.00;
                        eachRow["Anu3Month"] = returnPercent;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same steps as CalculateWeek1Returns, reading Month6NAV and writing Abs6Month and
        /// Anu6Month, with the 99999.99 annualized cap.
        /// </summary>
        private void CalculateMonth6Returns(DataRow eachRow, double currentNAV, DateTime currentNAVDate)
        {

            string[] navDateSplitter;
            double startNAV = 0;
            DateTime startNAVDate = new DateTime(1900, 1, 1);
            TimeSpan timeSpan;
            double timeInYears = 0;
            double returnPercent = 0;

            try
            {

                navDateSplitter = new string[1];


                if (eachRow["Month6NAV"] != DBNull.Value)
                {
                    navDateSplitter = Convert.ToString(eachRow["Month6NAV"]).Split(new Char[] { '|' });
                    startNAV = Convert.ToDouble(navDateSplitter[0]);
                    startNAVDate = Convert.ToDateTime(navDateSplitter[1]);

                    if (startNAV == 0)
                    {
                        eachRow["Abs6Month"] = 0;
                        eachRow["Anu6Month"] = 0;
                    }
                    else
                    {
                        returnPercent = Math.Round(((currentNAV - startNAV) / startNAV) * 100, 2);
                        if (returnPercent > 9999999.99)
                            returnPercent = 0;
                        eachRow["Abs6Month"] = returnPercent;

                        timeSpan = currentNAVDate - startNAVDate;
                        timeInYears = Convert.ToDouble(timeSpan.TotalDays / 365);

                        returnPercent = Math.Round((Math.Pow((currentNAV / startNAV), (1 / timeInYears)) - 1) * 100, 2);

                        if (returnPercent > 99999.99)
                            returnPercent = 0.00;
                        eachRow["Anu6Month"] = returnPercent;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same steps as CalculateWeek1Returns, reading Year1NAV and writing Abs1Year and Anu1Year
        /// with the 99999.99 annualized cap; over exactly 365 days the exponent is 1, so Anu1Year
        /// equals Abs1Year unless that lower cap applies.
        /// </summary>
        private void CalculateYear1Returns(DataRow eachRow, double currentNAV, DateTime currentNAVDate)
        {

            string[] navDateSplitter;
            double startNAV = 0;
            DateTime startNAVDate = new DateTime(1900, 1, 1);
            TimeSpan timeSpan;
            double timeInYears = 0;
            double returnPercent = 0;

            try
            {

                navDateSplitter = new string[1];


                if (eachRow["Year1NAV"] != DBNull.Value)
                {
                    navDateSplitter = Convert.ToString(eachRow["Year1NAV"]).Split(new Char[] { '|' });
                    startNAV = Convert.ToDouble(navDateSplitter[0]);
                    startNAVDate = Convert.ToDateTime(navDateSplitter[1]);

                    if (startNAV == 0)
                    {
                        eachRow["Abs1Year"] = 0;
                        eachRow["Anu1Year"] = 0;
                    }
                    else
                    {
                        returnPercent = Math.Round(((currentNAV - startNAV) / startNAV) * 100, 2);
                        if(returnPercent > 9999999.99)
                            returnPercent=0;
                        eachRow["Abs1Year"] = returnPercent;

                        timeSpan = currentNAVDate - startNAVDate;
                        timeInYears = Convert.ToDouble(timeSpan.TotalDays / 365);

                        returnPercent = Math.Round((Math.Pow((currentNAV / startNAV), (1 / timeInYears)) - 1) * 100, 2);

                        if (returnPercent > 99999.99)
                            returnPercent = 0.00;
                        eachRow["Anu1Year"] = returnPercent;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same steps as CalculateWeek1Returns, reading Year3NAV and writing Abs3Year and Anu3Year,
        /// with the 99999.99 annualized cap.
        /// </summary>
        private void CalculateYear3Returns(DataRow eachRow, double currentNAV, DateTime currentNAVDate)
        {

            string[] navDateSplitter;
            double startNAV = 0;
            DateTime startNAVDate = new DateTime(1900, 1, 1);
            TimeSpan timeSpan;
            double timeInYears = 0;
            double returnPercent = 0;

            try
            {

                navDateSplitter = new string[1];


                if (eachRow["Year3NAV"] != DBNull.Value)
                {
                    navDateSplitter = Convert.ToString(eachRow["Year3NAV"]).Split(new Char[] { '|' });
                    startNAV = Convert.ToDouble(navDateSplitter[0]);
                    startNAVDate = Convert.ToDateTime(navDateSplitter[1]);

                    if (startNAV == 0)
                    {
                        eachRow["Abs3Year"] = 0;
                        eachRow["Anu3Year"] = 0;
                    }
                    else
                    {
                        returnPercent = Math.Round(((currentNAV - startNAV) / startNAV) * 100, 2);
                        if (returnPercent > 9999999.99)
                            returnPercent = 0;
                        eachRow["Abs3Year"] = returnPercent;

                        timeSpan = currentNAVDate - startNAVDate;
                        timeInYears = Convert.ToDouble(timeSpan.TotalDays / 365);

                        // Example: a start of 10 and a current value of 13.31 over 1095 days give
                        // 3 years, and 1.331 raised to 1/3 is 1.1, so Anu3Year is 10 while
                        // Abs3Year is 33.1.
                        returnPercent = Math.Round((Math.Pow((currentNAV / startNAV), (1 / timeInYears)) - 1) * 100, 2);

                        if (returnPercent > 99999.99)
                            returnPercent = 0.00;
                        eachRow["Anu3Year"] = returnPercent;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same steps as CalculateWeek1Returns, reading Year5NAV and writing Abs5Year and Anu5Year,
        /// with the annualized figure capped at 9999999.99; startNAVDate needs no initial value
        /// because it is assigned before it is read.
        /// </summary>
        private void CalculateYear5Returns(DataRow eachRow, double currentNAV, DateTime currentNAVDate)
        {

            string[] navDateSplitter;
            double startNAV = 0;
            DateTime startNAVDate;
            TimeSpan timeSpan;
            double timeInYears = 0;
            double returnPercent = 0;

            try
            {

                navDateSplitter = new string[1];


                if (eachRow["Year5NAV"] != DBNull.Value)
                {
                    navDateSplitter = Convert.ToString(eachRow["Year5NAV"]).Split(new Char[] { '|' });
                    startNAV = Convert.ToDouble(navDateSplitter[0]);
                    startNAVDate = Convert.ToDateTime(navDateSplitter[1]);

                    if (startNAV == 0)
                    {
                        eachRow["Abs5Year"] = 0;
                        eachRow["Anu5Year"] = 0;
                    }
                    else
                    {
                        returnPercent = Math.Round(((currentNAV - startNAV) / startNAV) * 100, 2);
                        if (returnPercent > 9999999.99)
                            returnPercent = 0;
                        eachRow["Abs5Year"] = returnPercent;

                        timeSpan = currentNAVDate - startNAVDate;
                        timeInYears = Convert.ToDouble(timeSpan.TotalDays / 365);

                        returnPercent = Math.Round((Math.Pow((currentNAV / startNAV), (1 / timeInYears)) - 1) * 100, 2);

                        if (returnPercent > 9999999.99)
                            returnPercent = 0.00;
                        eachRow["Anu5Year"] = returnPercent;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Creates a fresh factory and DAL on each call, so UpdateFundReturns and GetAVGCost each
        /// work with their own instance.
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
