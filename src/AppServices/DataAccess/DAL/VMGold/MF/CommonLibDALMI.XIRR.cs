using System;
using System.Data;
using Bralerio.Shared;
using Bralerio.Shared.VMGold.MF;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// The policy transactions an XIRR is taken over.
    /// </summary>
    public partial class CommonLibDALMI
    {
        #region XIRR

        /// <summary>
        /// The advisor's database (a schema) the XIRR queries read; "" is the default schema.
        /// </summary>
        public void SetAppDBName(string appDBName)
        {
            this.appDBName = appDBName == null || appDBName.Trim() == "" ? "" : Identifier(appDBName.Trim());
        }

        /// <summary>
        /// The transactions of the insurer's policies (insuID 0: every insurer), of one policy
        /// (poliKey 0: every policy) and fund (fundID 0: every fund): TranTypeID, Amount, TranDate.
        /// Policies kept for the mutual-fund application (IsVMPro) count only with showVMProData.
        /// The market value is the caller's closing flow and does not filter the rows.
        /// </summary>
        public DataTable GetXIRR(int insuID, int poliKey, int fundID, double marketValue, bool showVMProData)
        {
            try
            {
                return GetPolicyXIRRData(insuID, poliKey, fundID, showVMProData, null);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// As the other policy overload, with the transactions up to tillDate.
        /// </summary>
        public DataTable GetXIRR(int insuID, int poliKey, int fundID, double marketValue, bool showVMProData, DateTime tillDate)
        {
            try
            {
                return GetPolicyXIRRData(insuID, poliKey, fundID, showVMProData, tillDate);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The transactions of the policies held by the member (XIRRType.Member) or by the members of
        /// the group (XIRRType.Group): TranTypeID, Amount, TranDate. IsVMPro policies count only with
        /// showVMProData.
        /// </summary>
        public DataTable GetXIRR(int groupMemberID, double marketValue, XIRRType xirrType, bool showVMProData)
        {
            try
            {
                return GetMemberXIRRData(groupMemberID, xirrType, showVMProData, null);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// As the other member/group overload, with the transactions up to tillDate.
        /// </summary>
        public DataTable GetXIRR(int groupMemberID, double marketValue, XIRRType xirrType, bool showVMProData, DateTime tillDate)
        {
            try
            {
                return GetMemberXIRRData(groupMemberID, xirrType, showVMProData, tillDate);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Private Functions

        private DataTable GetPolicyXIRRData(int insuID, int poliKey, int fundID, bool showVMProData, DateTime? tillDate)
        {
            return dataLibrary.FillDataTable(
                "SELECT t.TranTypeID, t.Amount, t.TranDate FROM " + Table("PoliTran") + " t JOIN " + Table("PoliMast") + " p ON p.PoliKey = t.PoliKey " +
                "WHERE (@InsuID = 0 OR p.InsuID = @InsuID) AND (@PoliKey = 0 OR t.PoliKey = @PoliKey) AND (@FundID = 0 OR t.FundID = @FundID) " +
                "AND (@ShowVMPro OR NOT p.IsVMPro) AND t.TranDate <= @TillDate ORDER BY t.TranDate",
                Parameters(new DBParameter("InsuID", insuID), new DBParameter("PoliKey", poliKey), new DBParameter("FundID", fundID),
                    new DBParameter("ShowVMPro", showVMProData), new DBParameter("TillDate", (tillDate ?? DateTime.MaxValue).Date)));
        }

        private DataTable GetMemberXIRRData(int groupMemberID, XIRRType xirrType, bool showVMProData, DateTime? tillDate)
        {
            string holderFilter = xirrType == XIRRType.Group
                ? "p.MembID IN (SELECT MembID FROM " + Table("MembMast") + " WHERE GrouID = @ID) "
                : "p.MembID = @ID ";
            return dataLibrary.FillDataTable(
                "SELECT t.TranTypeID, t.Amount, t.TranDate FROM " + Table("PoliTran") + " t JOIN " + Table("PoliMast") + " p ON p.PoliKey = t.PoliKey " +
                "WHERE " + holderFilter + "AND (@ShowVMPro OR NOT p.IsVMPro) AND t.TranDate <= @TillDate ORDER BY t.TranDate",
                Parameters(new DBParameter("ID", groupMemberID), new DBParameter("ShowVMPro", showVMProData),
                    new DBParameter("TillDate", (tillDate ?? DateTime.MaxValue).Date)));
        }

        /// <summary>
        /// The table in the advisor's schema, or in the default schema.
        /// </summary>
        private string Table(string tableName)
        {
            return appDBName == "" ? tableName : "\"" + appDBName + "\"." + tableName;
        }

        #endregion
    }
}
