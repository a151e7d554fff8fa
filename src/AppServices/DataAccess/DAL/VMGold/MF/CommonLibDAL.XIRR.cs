using System;
using System.Collections.Generic;
using System.Data;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.Shared;
using Bralerio.Shared.VMGold.MF;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// The cash-flow rows behind an XIRR, read from the application schema (SetAppDBName).
    /// Each row is one transaction: TranID, FoliID, FundID, AMCID, MembID, GrouID, TranTypeID,
    /// IsInward (1 = money paid in), TranDate (a date), Amount, Units; oldest first.
    /// Rules shared by the overloads: an ID of 0 (or an empty/"0" list) is no filter;
    /// isConsiderRecentTransactions false leaves out transactions dated after the fund's last
    /// NAV date; ignoreRedeemedUnits (includeRedeemedUnits false) leaves out the folio-funds whose
    /// units are all redeemed by the till date; XIRRType Member takes the member's folios,
    /// Group those of every member of the group.
    /// </summary>
    public partial class CommonLibDAL : ICommonLibDAL
    {
        #region XIRR

        /// <summary>
        /// Transactions of the AMC, folio and fund.
        /// </summary>
        public DataTable GetXIRR(bool isConsiderRecentTransactions, int amcID, int folioID, int fundID, double marketValue)
        {
            return GetXIRRData(new XIRRFilter { ConsiderRecent = isConsiderRecentTransactions, AMCID = amcID, FoliID = folioID, FundID = fundID });
        }

        /// <summary>
        /// Transactions of the AMC, folio and fund of type tranTypeID.
        /// </summary>
        public DataTable GetXIRR(bool isConsiderRecentTransactions, int amcID, int folioID, int fundID, double marketValue, int tranTypeID)
        {
            return GetXIRRData(new XIRRFilter { ConsiderRecent = isConsiderRecentTransactions, AMCID = amcID, FoliID = folioID, FundID = fundID, TranTypeID = tranTypeID });
        }

        /// <summary>
        /// Transactions of the AMC, folio and fund up to tillDate.
        /// </summary>
        public DataTable GetXIRR(bool isConsiderRecentTransactions, int amcID, int folioID, int fundID, double marketValue, DateTime tillDate)
        {
            return GetXIRRData(new XIRRFilter { ConsiderRecent = isConsiderRecentTransactions, AMCID = amcID, FoliID = folioID, FundID = fundID, TillDate = tillDate });
        }

        /// <summary>
        /// Transactions of the member or group.
        /// </summary>
        public DataTable GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR)
        {
            return GetXIRRData(OwnerFilter(isConsiderRecentTransactions, groupMemberID, isGroupMemeberXIRR));
        }

        /// <summary>
        /// Transactions of the member or group up to tillDate.
        /// </summary>
        public DataTable GetXIRR(bool isConsiderRecentTransactions, bool ignoreRedeemedUnits, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, DateTime tillDate)
        {
            XIRRFilter filter = OwnerFilter(isConsiderRecentTransactions, groupMemberID, isGroupMemeberXIRR);
            filter.IgnoreRedeemed = ignoreRedeemedUnits;
            filter.TillDate = tillDate;
            return GetXIRRData(filter);
        }

        /// <summary>
        /// Transactions of the member or group in funds of category fundCateID.
        /// </summary>
        public DataTable GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, int fundCateID)
        {
            XIRRFilter filter = OwnerFilter(isConsiderRecentTransactions, groupMemberID, isGroupMemeberXIRR);
            filter.FundCateID = fundCateID;
            return GetXIRRData(filter);
        }

        /// <summary>
        /// Transactions of the member or group; without showAllTransactions, only of the
        /// folio-funds still holding units.
        /// </summary>
        public DataTable GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, bool showAllTransactions)
        {
            XIRRFilter filter = OwnerFilter(isConsiderRecentTransactions, groupMemberID, isGroupMemeberXIRR);
            filter.IgnoreRedeemed = !showAllTransactions;
            return GetXIRRData(filter);
        }

        /// <summary>
        /// Transactions of the member or group up to tillDate.
        /// </summary>
        public DataTable GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, DateTime tillDate)
        {
            XIRRFilter filter = OwnerFilter(isConsiderRecentTransactions, groupMemberID, isGroupMemeberXIRR);
            filter.TillDate = tillDate;
            return GetXIRRData(filter);
        }

        /// <summary>
        /// Transactions of the member or group up to tillDate in funds of category fundCateID.
        /// </summary>
        public DataTable GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, XIRRType isGroupMemeberXIRR, DateTime tillDate, int fundCateID)
        {
            XIRRFilter filter = OwnerFilter(isConsiderRecentTransactions, groupMemberID, isGroupMemeberXIRR);
            filter.TillDate = tillDate;
            filter.FundCateID = fundCateID;
            return GetXIRRData(filter);
        }

        /// <summary>
        /// Transactions up to tillDate of the comma-separated members (groups when XIRRType is
        /// Group) in membersID.
        /// </summary>
        public DataTable GetXIRR(bool isConsiderRecentTransactions, bool ignoreRedeemedUnits, string membersID, double marketValue, XIRRType isGroupMemeberXIRR, DateTime tillDate)
        {
            XIRRFilter filter = new XIRRFilter { ConsiderRecent = isConsiderRecentTransactions, IgnoreRedeemed = ignoreRedeemedUnits, TillDate = tillDate };
            if (isGroupMemeberXIRR == XIRRType.Group)
            {
                filter.GrouIDs = ParseIDs(membersID);
            }
            else
            {
                filter.MembIDs = ParseIDs(membersID);
            }
            return GetXIRRData(filter);
        }

        /// <summary>
        /// Transactions up to tillDate of the member (group when XIRRType is Group) in funds whose
        /// fund type is equity (fundType 'Q') or non-equity ('N'; any other value takes both) and,
        /// when fundTypeID is not 0, of that fund type.
        /// </summary>
        public DataTable GetXIRR(bool isConsiderRecentTransactions, bool includeRedeemedUnits, int memberID, char fundType, int fundTypeID, XIRRType xirrType, DateTime tillDate)
        {
            XIRRFilter filter = OwnerFilter(isConsiderRecentTransactions, memberID, xirrType);
            filter.IgnoreRedeemed = !includeRedeemedUnits;
            filter.FundType = fundType;
            filter.FundTypeID = fundTypeID;
            filter.TillDate = tillDate;
            return GetXIRRData(filter);
        }

        /// <summary>
        /// As the form above, in funds of class fundClasID.
        /// </summary>
        public DataTable GetXIRR(bool isConsiderRecentTransactions, bool includeRedeemedUnits, int memberID, char fundType, int fundTypeID, XIRRType xirrType, DateTime tillDate, int fundClasID)
        {
            XIRRFilter filter = OwnerFilter(isConsiderRecentTransactions, memberID, xirrType);
            filter.IgnoreRedeemed = !includeRedeemedUnits;
            filter.FundType = fundType;
            filter.FundTypeID = fundTypeID;
            filter.FundClasID = fundClasID;
            filter.TillDate = tillDate;
            return GetXIRRData(filter);
        }

        /// <summary>
        /// Transactions up to transactionsUpto of group ID (isGroupWise) or member ID, narrowed,
        /// when groupMembID is not 0, to that member (type '1' or 'M') or group (type '2' or 'G').
        /// </summary>
        public DataTable GetXIRR(int ID, bool isGroupWise, DateTime transactionsUpto, int groupMembID, char type)
        {
            return GetXIRR(ID, isGroupWise, transactionsUpto, groupMembID, type, 0);
        }

        /// <summary>
        /// As the form above, in funds of category fundCateID.
        /// </summary>
        public DataTable GetXIRR(int ID, bool isGroupWise, DateTime transactionsUpto, int groupMembID, char type, int fundCateID)
        {
            XIRRFilter filter = OwnerFilter(true, ID, isGroupWise ? XIRRType.Group : XIRRType.Member);
            bool isGroup = type == '2' || char.ToUpper(type) == 'G';
            if (groupMembID != 0)
            {
                if (isGroup)
                {
                    filter.GrouIDs = new int[] { groupMembID };
                }
                else
                {
                    filter.MembIDs = new int[] { groupMembID };
                }
            }
            filter.TillDate = transactionsUpto;
            filter.FundCateID = fundCateID;
            return GetXIRRData(filter);
        }

        /// <summary>
        /// Transactions up to transactionUpto of the comma-separated folios and funds ("0" or empty
        /// = all), of member membID (type 1) or group groupID (type 2), in funds of category
        /// fundCateID.
        /// </summary>
        public DataTable GetXIRR(string foliIDs, string fundIDs, int membID, int groupID, int fundCateID, DateTime transactionUpto, bool ignoreRedeemedUnits, int type)
        {
            XIRRFilter filter = new XIRRFilter { FoliIDs = ParseIDs(foliIDs), FundIDs = ParseIDs(fundIDs), FundCateID = fundCateID,
                TillDate = transactionUpto, IgnoreRedeemed = ignoreRedeemedUnits };
            if (type == 2)
            {
                filter.GrouID = groupID;
            }
            else
            {
                filter.MembID = membID;
            }
            return GetXIRRData(filter);
        }

        /// <summary>
        /// Transactions up to tranDateUpto of the folio, fund, member and group and, when
        /// dtTempFolioFund has rows, of its folio-funds (FoliID, FundID) only.
        /// </summary>
        public DataTable GetXIRR(bool isConsiderRecentTransactions, bool includeRedeemedUnits, int foliID, int fundID, int membID, int grouID, DateTime tranDateUpto, DataTable dtTempFolioFund)
        {
            List<int> foliIDs = new List<int>(), fundIDs = new List<int>();
            XIRRFilter filter = new XIRRFilter { ConsiderRecent = isConsiderRecentTransactions, IgnoreRedeemed = !includeRedeemedUnits,
                FoliID = foliID, FundID = fundID, MembID = membID, GrouID = grouID, TillDate = tranDateUpto };
            if (dtTempFolioFund != null && dtTempFolioFund.Rows.Count > 0)
            {
                foreach (DataRow folioFund in dtTempFolioFund.Rows)
                {
                    foliIDs.Add(Convert.ToInt32(folioFund["FoliID"]));
                    fundIDs.Add(Convert.ToInt32(folioFund["FundID"]));
                }
                filter.PairFoliIDs = foliIDs.ToArray();
                filter.PairFundIDs = fundIDs.ToArray();
            }
            return GetXIRRData(filter);
        }

        /// <summary>
        /// Transactions from startDate to tillDate of the AMC, folio, fund, group and member in
        /// funds of category fundCateID.
        /// </summary>
        public DataTable GetXIRR(bool ignoreRedeemedUnits, int amcID, int folioID, int fundID, int grouID, int membID, DateTime tillDate, DateTime startDate, int fundCateID)
        {
            return GetXIRRData(new XIRRFilter { IgnoreRedeemed = ignoreRedeemedUnits, AMCID = amcID, FoliID = folioID, FundID = fundID,
                GrouID = grouID, MembID = membID, TillDate = tillDate, StartDate = startDate, FundCateID = fundCateID });
        }

        #endregion

        #region XIRR private helpers

        /// <summary>
        /// What the XIRR rows are taken over; 0, null and ' ' mean no filter.
        /// </summary>
        private class XIRRFilter
        {
            public bool ConsiderRecent = true;
            public bool IgnoreRedeemed = false;
            public int AMCID, FoliID, FundID, MembID, GrouID, FundCateID, FundClasID, FundTypeID, TranTypeID;
            public char FundType = ' ';
            public int[] MembIDs, GrouIDs, FoliIDs, FundIDs, PairFoliIDs, PairFundIDs;
            public DateTime? TillDate, StartDate;
        }

        private static XIRRFilter OwnerFilter(bool considerRecent, int groupMemberID, XIRRType xirrType)
        {
            XIRRFilter filter = new XIRRFilter { ConsiderRecent = considerRecent };
            if (xirrType == XIRRType.Group)
            {
                filter.GrouID = groupMemberID;
            }
            else
            {
                filter.MembID = groupMemberID;
            }
            return filter;
        }

        /// <summary>
        /// The IDs of a comma-separated list; null for an empty list or "0".
        /// </summary>
        private static int[] ParseIDs(string ids)
        {
            List<int> idList = new List<int>();
            foreach (string id in (ids ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (id.Trim() != "")
                {
                    idList.Add(Convert.ToInt32(id.Trim()));
                }
            }
            idList.RemoveAll(id => id == 0);
            return idList.Count == 0 ? null : idList.ToArray();
        }

        /// <summary>
        /// The XIRR rows of the filter, oldest first.
        /// </summary>
        private DataTable GetXIRRData(XIRRFilter filter)
        {
            DBParameters dbParameters = new DBParameters();
            string sql;
            string redeemedDate = "";
            try
            {
                sql = "SELECT t.TranID, t.FoliID, t.FundID, t.AMCID, f.MembID, m.GrouID, t.TranTypeID, t.IsInward, t.TranDate, t.Amount, t.Units " +
                      "FROM " + AppTable("MFTran") + " t JOIN " + AppTable("FoliMast") + " f ON f.FoliID = t.FoliID " +
                      "JOIN " + AppTable("MembMast") + " m ON m.MembID = f.MembID JOIN " + AppTable("FundMast") + " fm ON fm.FundID = t.FundID " +
                      "LEFT JOIN " + AppTable("FundType") + " ft ON ft.FundTypeID = fm.FundTypeID WHERE true";
                sql += IDCondition(dbParameters, "t.AMCID", "AMCID", filter.AMCID);
                sql += IDCondition(dbParameters, "t.FoliID", "FoliID", filter.FoliID);
                sql += IDCondition(dbParameters, "t.FundID", "FundID", filter.FundID);
                sql += IDCondition(dbParameters, "f.MembID", "MembID", filter.MembID);
                sql += IDCondition(dbParameters, "m.GrouID", "GrouID", filter.GrouID);
                sql += IDCondition(dbParameters, "fm.FundCateID", "FundCateID", filter.FundCateID);
                sql += IDCondition(dbParameters, "fm.FundClasID", "FundClasID", filter.FundClasID);
                sql += IDCondition(dbParameters, "fm.FundTypeID", "FundTypeID", filter.FundTypeID);
                sql += IDCondition(dbParameters, "t.TranTypeID", "TranTypeID", filter.TranTypeID);
                sql += IDListCondition(dbParameters, "f.MembID", "MembIDs", filter.MembIDs);
                sql += IDListCondition(dbParameters, "m.GrouID", "GrouIDs", filter.GrouIDs);
                sql += IDListCondition(dbParameters, "t.FoliID", "FoliIDs", filter.FoliIDs);
                sql += IDListCondition(dbParameters, "t.FundID", "FundIDs", filter.FundIDs);
                if (char.ToUpper(filter.FundType) == 'Q' || char.ToUpper(filter.FundType) == 'N')
                {
                    sql += " AND ft.EquiType = @FundType";
                    dbParameters.Add(new DBParameter("FundType", char.ToUpper(filter.FundType).ToString()));
                }
                if (filter.PairFoliIDs != null)
                {
                    sql += " AND (t.FoliID, t.FundID) IN (SELECT * FROM unnest(@PairFoliIDs, @PairFundIDs))";
                    dbParameters.Add(new DBParameter("PairFoliIDs", filter.PairFoliIDs));
                    dbParameters.Add(new DBParameter("PairFundIDs", filter.PairFundIDs));
                }
                if (filter.StartDate.HasValue)
                {
                    sql += " AND t.TranDate >= @StartDate";
                    dbParameters.Add(new DBParameter("StartDate", filter.StartDate.Value.Date));
                }
                if (filter.TillDate.HasValue)
                {
                    sql += " AND t.TranDate <= @TillDate";
                    redeemedDate = " WHERE r.TranDate <= @TillDate";
                    dbParameters.Add(new DBParameter("TillDate", filter.TillDate.Value.Date));
                }
                if (!filter.ConsiderRecent)
                {
                    sql += " AND t.TranDate <= COALESCE((SELECT MAX(n.NAVDate) FROM " + AppTable("NAVHist") + " n WHERE n.FundID = t.FundID), t.TranDate)";
                }
                if (filter.IgnoreRedeemed)
                {
                    sql += " AND (t.FoliID, t.FundID) IN (SELECT r.FoliID, r.FundID FROM " + AppTable("MFTran") + " r" + redeemedDate +
                           " GROUP BY r.FoliID, r.FundID HAVING SUM(CASE WHEN r.IsInward = 1 THEN r.Units ELSE -r.Units END) > 0)";
                }
                sql += " ORDER BY t.TranDate, t.TranID";
                return dataLibrary.FillDataTable(sql, dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        private static string IDCondition(DBParameters dbParameters, string column, string name, int id)
        {
            if (id == 0)
            {
                return "";
            }
            dbParameters.Add(new DBParameter(name, id));
            return " AND " + column + " = @" + name;
        }

        private static string IDListCondition(DBParameters dbParameters, string column, string name, int[] ids)
        {
            if (ids == null)
            {
                return "";
            }
            dbParameters.Add(new DBParameter(name, ids));
            return " AND " + column + " = ANY(@" + name + ")";
        }

        #endregion
    }
}
