using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// PostgreSQL data access of the multi-insurer common library. Its members are split into
    /// partial files by group.
    /// </summary>
    public partial class CommonLibDALMI : ICommonLibDALMI
    {
        #region Private Variables

        private DataLib dataLibrary = null;

        /// <summary>
        /// Schema of the advisor's database ("" is the default schema); see SetAppDBName.
        /// </summary>
        private string appDBName = "";

        #endregion

        #region Constructor

        public CommonLibDALMI(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        #endregion

        #region NAV

        /// <summary>
        /// The latest NAVDate of any insurance fund; DateTime.MinValue when there is no NAV.
        /// </summary>
        public DateTime GetLastNAVDate()
        {
            object navDate = null;
            try
            {
                navDate = dataLibrary.ExecuteScalar("SELECT MAX(NAVDate) FROM MIFundNAV");
                return navDate == null ? DateTime.MinValue : Convert.ToDateTime(navDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                navDate = null;
            }
        }

        /// <summary>
        /// When NAVs were last stored (the latest ModiDate); DateTime.MinValue when there is no NAV.
        /// </summary>
        public DateTime GetLastUpdatedNAVDate()
        {
            object modiDate = null;
            try
            {
                modiDate = dataLibrary.ExecuteScalar("SELECT MAX(ModiDate) FROM MIFundNAV");
                return modiDate == null ? DateTime.MinValue : Convert.ToDateTime(modiDate);
            }
            catch
            {
                throw;
            }
            finally
            {
                modiDate = null;
            }
        }

        /// <summary>
        /// The fund's NAV on the transaction date, or on the last NAV date before it; the given NAV
        /// when the fund has none by then.
        /// </summary>
        public double GetNAV(int fundID, DateTime transactionDate, double NAV)
        {
            object fundNAV = null;
            try
            {
                fundNAV = dataLibrary.ExecuteScalar(
                    "SELECT NAV FROM MIFundNAV WHERE FundID = @FundID AND NAVDate <= @TranDate ORDER BY NAVDate DESC LIMIT 1",
                    Parameters(new DBParameter("FundID", fundID), new DBParameter("TranDate", transactionDate.Date)));
                return fundNAV == null ? NAV : Convert.ToDouble(fundNAV);
            }
            catch
            {
                throw;
            }
            finally
            {
                fundNAV = null;
            }
        }

        /// <summary>
        /// The latest NAV of each fund in the user's ticker: FundName, NAV.
        /// </summary>
        public DataTable GetNAVTicker(object userID)
        {
            try
            {
                return dataLibrary.FillDataTable(
                    "SELECT f.FundName, n.NAV FROM MINAVTick t JOIN MIFundMast f ON f.FundID = t.FundID " +
                    "JOIN LATERAL (SELECT NAV FROM MIFundNAV WHERE FundID = f.FundID ORDER BY NAVDate DESC LIMIT 1) n ON true " +
                    "WHERE t.UserID = @UserID ORDER BY f.FundName",
                    Parameters(new DBParameter("UserID", Convert.ToInt32(userID))));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The user's ticker funds with their latest NAV and the one before it: FundID, FundName,
        /// NAVDate, NAV, PrevNAVDate, PrevNAV, NAVChange (NULL when there is no earlier NAV).
        /// </summary>
        public DataTable GetNAVTickerData(object userID)
        {
            try
            {
                return dataLibrary.FillDataTable(
                    "SELECT f.FundID, f.FundName, n.NAVDate, n.NAV, p.NAVDate AS PrevNAVDate, p.NAV AS PrevNAV, n.NAV - p.NAV AS NAVChange " +
                    "FROM MINAVTick t JOIN MIFundMast f ON f.FundID = t.FundID " +
                    "JOIN LATERAL (SELECT NAVDate, NAV FROM MIFundNAV WHERE FundID = f.FundID ORDER BY NAVDate DESC LIMIT 1) n ON true " +
                    "LEFT JOIN LATERAL (SELECT NAVDate, NAV FROM MIFundNAV WHERE FundID = f.FundID AND NAVDate < n.NAVDate ORDER BY NAVDate DESC LIMIT 1) p ON true " +
                    "WHERE t.UserID = @UserID ORDER BY f.FundName",
                    Parameters(new DBParameter("UserID", Convert.ToInt32(userID))));
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Backup

        /// <summary>
        /// The folder backups go to (setting BackPath); "" when not set.
        /// </summary>
        public string GetBackupPath()
        {
            try
            {
                return GetSetting("BackPath") ?? "";
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Days between backups (setting BackNoOfDays); 0 when not set.
        /// </summary>
        public byte GetBackupNoOfDays()
        {
            string noOfDays = null;
            try
            {
                noOfDays = GetSetting("BackNoOfDays");
                return string.IsNullOrEmpty(noOfDays) ? (byte)0 : Convert.ToByte(noOfDays);
            }
            catch
            {
                throw;
            }
            finally
            {
                noOfDays = null;
            }
        }

        /// <summary>
        /// Whether to take a backup now: the setting BackMode (0 never, 1 yes, 2 ask the user), but 0
        /// while the last backup (setting LastBackDate) is less than BackNoOfDays days old.
        /// </summary>
        public int TakeDataBackup()
        {
            string backMode = null;
            string lastBackDate = null;
            int mode = 0;
            try
            {
                backMode = GetSetting("BackMode");
                mode = string.IsNullOrEmpty(backMode) ? 0 : Convert.ToInt32(backMode);
                lastBackDate = GetSetting("LastBackDate");
                if (mode != 0 && !string.IsNullOrEmpty(lastBackDate)
                    && DateTime.Parse(lastBackDate, System.Globalization.CultureInfo.InvariantCulture).Date.AddDays(GetBackupNoOfDays()) > DateTime.Today)
                {
                    mode = 0;
                }
                return mode;
            }
            catch
            {
                throw;
            }
            finally
            {
                backMode = null;
                lastBackDate = null;
            }
        }

        #endregion

        #region Menu switches

        /// <summary>
        /// Stores whether the SMS and portfolio menus are hidden (settings HideSMSMenu, HidePortMenu);
        /// true when both are stored.
        /// </summary>
        public bool HideSMSAndPortfolioMenu(bool hide)
        {
            try
            {
                return SaveSetting("HideSMSMenu", hide ? "1" : "0") + SaveSetting("HidePortMenu", hide ? "1" : "0") == 2;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Stores whether the SMS menu is hidden (setting HideSMSMenu); true when stored.
        /// </summary>
        public bool HideSMSMenu(bool hide)
        {
            try
            {
                return SaveSetting("HideSMSMenu", hide ? "1" : "0") == 1;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Stores whether the portfolio menu is hidden (setting HidePortMenu).
        /// </summary>
        public void HidePortFolioMenu(bool hide)
        {
            try
            {
                SaveSetting("HidePortMenu", hide ? "1" : "0");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Stores whether the customer login menu is shown (setting ShowCustLogiMenu).
        /// </summary>
        public void ShowHideCustomerLoginMenu(bool showCustomerLogin)
        {
            try
            {
                SaveSetting("ShowCustLogiMenu", showCustomerLogin ? "1" : "0");
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// DBParameters holding the given parameters.
        /// </summary>
        private static DBParameters Parameters(params DBParameter[] items)
        {
            DBParameters dbParameters = new DBParameters();
            foreach (DBParameter item in items)
            {
                dbParameters.Add(item);
            }
            return dbParameters;
        }

        /// <summary>
        /// The value of a setting of MISett; null when it is not set.
        /// </summary>
        private string GetSetting(string settName)
        {
            object settValue = dataLibrary.ExecuteScalar("SELECT SettValue FROM MISett WHERE SettName = @SettName",
                Parameters(new DBParameter("SettName", settName)));
            return settValue == null ? null : settValue.ToString();
        }

        /// <summary>
        /// Stores a setting of MISett; the number of rows written.
        /// </summary>
        private int SaveSetting(string settName, string settValue)
        {
            return dataLibrary.ExecuteNonQuery(
                "INSERT INTO MISett (SettName, SettValue) VALUES (@SettName, @SettValue) " +
                "ON CONFLICT (SettName) DO UPDATE SET SettValue = EXCLUDED.SettValue",
                Parameters(new DBParameter("SettName", settName), new DBParameter("SettValue", settValue)));
        }

        /// <summary>
        /// The values of a column of the rows (NULLs left out), for an "= ANY(@...)" parameter.
        /// </summary>
        private static int[] IDs(IEnumerable<DataRow> rows, string columnName)
        {
            List<int> ids = new List<int>();
            if (rows != null)
            {
                foreach (DataRow row in rows)
                {
                    if (row.RowState != DataRowState.Deleted && row[columnName] != DBNull.Value)
                    {
                        ids.Add(Convert.ToInt32(row[columnName]));
                    }
                }
            }
            return ids.ToArray();
        }

        private static IEnumerable<DataRow> Rows(DataTable table)
        {
            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    yield return row;
                }
            }
        }

        private static IEnumerable<DataRow> Rows(DataView view)
        {
            if (view != null)
            {
                foreach (DataRowView rowView in view)
                {
                    yield return rowView.Row;
                }
            }
        }

        /// <summary>
        /// The name when it is a plain SQL identifier (letters, digits, underscores); throws otherwise.
        /// </summary>
        private static string Identifier(string name)
        {
            if (name == null || !Regex.IsMatch(name, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                throw new ArgumentException("Not a valid table or column name: " + name);
            }
            return name;
        }

        #endregion
    }
}
