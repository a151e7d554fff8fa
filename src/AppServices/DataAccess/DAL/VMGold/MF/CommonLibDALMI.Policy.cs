using System;
using System.Data;
using Bralerio.Shared;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// Policy checks and the LIC benefit reports.
    /// </summary>
    public partial class CommonLibDALMI
    {
        #region Policy checks

        /// <summary>
        /// Whether the product can be taken on joint lives (ProdMast.IsJointLife).
        /// </summary>
        public bool IsJointLifeAvailable(int productID)
        {
            object isJointLife = null;
            try
            {
                isJointLife = dataLibrary.ExecuteScalar("SELECT IsJointLife FROM ProdMast WHERE ProdID = @ProdID",
                    Parameters(new DBParameter("ProdID", productID)));
                return isJointLife != null && Convert.ToBoolean(isJointLife);
            }
            catch
            {
                throw;
            }
            finally
            {
                isJointLife = null;
            }
        }

        /// <summary>
        /// The PoliKey of the insurer's policy number; 0 when there is none.
        /// </summary>
        public int GetPolicyKey(int insurerID, string policyNo)
        {
            object poliKey = null;
            try
            {
                poliKey = dataLibrary.ExecuteScalar("SELECT PoliKey FROM PoliMast WHERE InsuID = @InsuID AND PoliNumb = @PoliNumb",
                    Parameters(new DBParameter("InsuID", insurerID), new DBParameter("PoliNumb", policyNo)));
                return poliKey == null ? 0 : Convert.ToInt32(poliKey);
            }
            catch
            {
                throw;
            }
            finally
            {
                poliKey = null;
            }
        }

        /// <summary>
        /// Whether the insurer has any policy.
        /// </summary>
        public bool IsPoliExistForInsu(int InsuID)
        {
            try
            {
                return Convert.ToBoolean(dataLibrary.ExecuteScalar("SELECT EXISTS (SELECT 1 FROM PoliMast WHERE InsuID = @InsuID)",
                    Parameters(new DBParameter("InsuID", InsuID))));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Whether the insurer has a policy of this number.
        /// </summary>
        public bool IsPoliExistForInsu(string policyNo, int insuID)
        {
            try
            {
                return GetPolicyKey(insuID, policyNo) != 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Whether the policy already has premium deposits or fund transactions entered against it.
        /// </summary>
        public bool IsPremDepoOrRecordUpdated(int PoliKey)
        {
            try
            {
                return Convert.ToBoolean(dataLibrary.ExecuteScalar(
                    "SELECT EXISTS (SELECT 1 FROM PremDepo WHERE PoliKey = @PoliKey) OR EXISTS (SELECT 1 FROM PoliTran WHERE PoliKey = @PoliKey)",
                    Parameters(new DBParameter("PoliKey", PoliKey))));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The latest DueDate of the policy's premium deposits; null when it has none.
        /// </summary>
        public object GetPolicyLastPremDepoDueDate(int PoliKey)
        {
            try
            {
                return dataLibrary.ExecuteScalar("SELECT MAX(DueDate) FROM PremDepo WHERE PoliKey = @PoliKey",
                    Parameters(new DBParameter("PoliKey", PoliKey)));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// How many other premium deposits the row's policy has for the row's due date. Reads PoliKey,
        /// DueDate and, when the row has it, PremDepoID (the row's own entry, left out).
        /// </summary>
        public int IsPremDepoEntryExist(DataRow masterRow)
        {
            try
            {
                return Convert.ToInt32(dataLibrary.ExecuteScalar(
                    "SELECT COUNT(*) FROM PremDepo WHERE PoliKey = @PoliKey AND DueDate = @DueDate AND PremDepoID <> @PremDepoID",
                    Parameters(new DBParameter("PoliKey", Convert.ToInt32(masterRow["PoliKey"])),
                        new DBParameter("DueDate", Convert.ToDateTime(masterRow["DueDate"]).Date),
                        new DBParameter("PremDepoID", OwnID(masterRow, "PremDepoID")))));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Whether another commission rate exists for the row's product and insurer from the same
        /// date with the same slab. Reads ProdID, InsuID, WEFDate, the slab columns (PoliYearFrom/To,
        /// TermFrom/To, PPTFrom/To, SumFrom/To, AnnuPremFrom/To, AgeFrom/To, PaymMode; a column the
        /// row lacks is NULL, and NULL matches NULL) and, when the row has it, CommID (the row's own
        /// rate, left out).
        /// </summary>
        public bool IsCommissionRateExist(DataRow masterRow)
        {
            DBParameters dbParameters = null;
            string slab = "";
            try
            {
                dbParameters = Parameters(new DBParameter("ProdID", Convert.ToInt32(masterRow["ProdID"])),
                    new DBParameter("InsuID", Convert.ToInt32(masterRow["InsuID"])),
                    new DBParameter("WEFDate", Convert.ToDateTime(masterRow["WEFDate"]).Date),
                    new DBParameter("CommID", OwnID(masterRow, "CommID")));
                foreach (string column in new[] { "PoliYearFrom", "PoliYearTo", "TermFrom", "TermTo", "PPTFrom", "PPTTo", "SumFrom", "SumTo",
                    "AnnuPremFrom", "AnnuPremTo", "AgeFrom", "AgeTo", "PaymMode" })
                {
                    slab += " AND " + column + " IS NOT DISTINCT FROM @" + column;
                    dbParameters.Add(new DBParameter(column, CommonLibDAL.RowValue(masterRow, column)));
                }
                return Convert.ToBoolean(dataLibrary.ExecuteScalar(
                    "SELECT EXISTS (SELECT 1 FROM CommRateMast WHERE ProdID = @ProdID AND InsuID = @InsuID AND WEFDate = @WEFDate AND CommID <> @CommID" + slab + ")",
                    dbParameters));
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

        /// <summary>
        /// The money paid out of the policy up to tillDate, when the policy's IsVMPro flag is
        /// isVMProPolicy: survival benefits (CashOutType 'S') and withdrawals (TranTypeID 3, 'W').
        /// Columns CashOutDate, Amount, CashOutType, in date order.
        /// </summary>
        public DataTable GetCashOutTillDate(long poliKey, bool isVMProPolicy, DateTime tillDate)
        {
            try
            {
                return dataLibrary.FillDataTable(
                    "SELECT s.DueDate AS CashOutDate, s.Amount, 'S' AS CashOutType FROM PoliSurvBene s JOIN PoliMast p ON p.PoliKey = s.PoliKey " +
                    "WHERE s.PoliKey = @PoliKey AND p.IsVMPro = @IsVMPro AND s.DueDate <= @TillDate " +
                    "UNION ALL " +
                    "SELECT t.TranDate, t.Amount, 'W' FROM PoliTran t JOIN PoliMast p ON p.PoliKey = t.PoliKey " +
                    "WHERE t.PoliKey = @PoliKey AND p.IsVMPro = @IsVMPro AND t.TranTypeID = 3 AND t.TranDate <= @TillDate " +
                    "ORDER BY CashOutDate",
                    Parameters(new DBParameter("PoliKey", poliKey), new DBParameter("IsVMPro", isVMProPolicy),
                        new DBParameter("TillDate", tillDate.Date)));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The product's category: ProdID, ProdGrouId, ProdGrouName (no row when it has none).
        /// </summary>
        public DataTable GetProductCategory(int productId)
        {
            try
            {
                return dataLibrary.FillDataTable(
                    "SELECT p.ProdID, p.ProdGrouId, g.ProdGrouName FROM ProdMast p JOIN ProdGrou g ON g.ProdGrouId = p.ProdGrouId WHERE p.ProdID = @ProdID",
                    Parameters(new DBParameter("ProdID", productId)));
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region LIC benefit reports

        /// <summary>
        /// Survival benefits due from startDate to endDate on LIC policies held by a member of
        /// dtMembers, or whose maturity goes to a member of dtMatuBeneMemb (column MembID of each).
        /// strVMProAgency: comma-separated agency codes ("" for all); poliStatCode: "" for all.
        /// Columns PoliKey, PoliNumb, MembID, MembName, BeneMembID, BeneMembName, ProdName, AgenCode,
        /// PoliStatCode, DueDate, Amount.
        /// </summary>
        public DataTable GetLICSurvivalBenefits(DateTime startDate, DateTime endDate, string strVMProAgency, string poliStatCode, DataTable dtMembers, DataTable dtMatuBeneMemb)
        {
            DBParameters dbParameters = null;
            try
            {
                dbParameters = LICFilterParameters(startDate, endDate, strVMProAgency, poliStatCode, dtMembers);
                dbParameters.Add(new DBParameter("BeneMembIDs", IDs(Rows(dtMatuBeneMemb), "MembID")));
                return dataLibrary.FillDataTable(
                    "SELECT p.PoliKey, p.PoliNumb, p.MembID, m.MembName, b.MembID AS BeneMembID, b.MembName AS BeneMembName, pr.ProdName, " +
                    "a.AgenCode, p.PoliStatCode, s.DueDate, s.Amount " + LICFrom +
                    "JOIN PoliSurvBene s ON s.PoliKey = p.PoliKey " +
                    "WHERE " + LICFilter + "AND s.DueDate BETWEEN @StarDate AND @EndDate " +
                    "AND (p.MembID = ANY(@MembIDs) OR b.MembID = ANY(@BeneMembIDs)) ORDER BY s.DueDate, p.PoliNumb",
                    dbParameters);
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

        /// <summary>
        /// The members who receive the maturity (BeneMembID, else the holder) of LIC policies of the
        /// members of dtMembers (column MembID) maturing from startDate to endDate. strVMProAgency:
        /// comma-separated agency codes ("" for all); poliStatCode: "" for all. Columns MembID,
        /// MembName, GrouID.
        /// </summary>
        public DataTable GetLICMaturityBeneficiaryMembers(DateTime startDate, DateTime endDate, string strVMProAgency, string poliStatCode, DataTable dtMembers)
        {
            try
            {
                return dataLibrary.FillDataTable(
                    "SELECT DISTINCT b.MembID, b.MembName, b.GrouID " + LICFrom +
                    "WHERE " + LICFilter + "AND p.MembID = ANY(@MembIDs) " +
                    "AND (p.CommDate + p.Term * interval '1 year')::date BETWEEN @StarDate AND @EndDate ORDER BY b.MembName",
                    LICFilterParameters(startDate, endDate, strVMProAgency, poliStatCode, dtMembers));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The LIC policies of the members of dtMembers (column MembID): PoliKey, PoliNumb, MembID,
        /// MembName, InsuName, ProdID, ProdName, CommDate, Term, PremTerm, SumAssu, PaymMode, BasiPrem,
        /// PoliStatCode, MatuDate.
        /// </summary>
        public DataTable GetMembLICPolicies(DataTable dtMembers)
        {
            try
            {
                return dataLibrary.FillDataTable(
                    "SELECT p.PoliKey, p.PoliNumb, p.MembID, m.MembName, i.InsuName, p.ProdID, pr.ProdName, p.CommDate, p.Term, p.PremTerm, " +
                    "p.SumAssu, p.PaymMode, p.BasiPrem, p.PoliStatCode, (p.CommDate + p.Term * interval '1 year')::date AS MatuDate " +
                    "FROM PoliMast p JOIN InsuMast i ON i.InsuID = p.InsuID JOIN MembMast m ON m.MembID = p.MembID " +
                    "JOIN ProdMast pr ON pr.ProdID = p.ProdID WHERE i.IsLIC AND p.MembID = ANY(@MembIDs) ORDER BY m.MembName, p.CommDate",
                    Parameters(new DBParameter("MembIDs", IDs(Rows(dtMembers), "MembID"))));
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// LIC policies with holder m, maturity receiver b, product pr and agency a.
        /// </summary>
        private const string LICFrom =
            "FROM PoliMast p JOIN InsuMast i ON i.InsuID = p.InsuID JOIN MembMast m ON m.MembID = p.MembID " +
            "JOIN MembMast b ON b.MembID = COALESCE(p.BeneMembID, p.MembID) JOIN ProdMast pr ON pr.ProdID = p.ProdID " +
            "LEFT JOIN AgenMast a ON a.AgenID = p.AgenID ";

        private const string LICFilter =
            "i.IsLIC AND (cardinality(@AgenCodes) = 0 OR a.AgenCode = ANY(@AgenCodes)) " +
            "AND (@PoliStatCode = '' OR p.PoliStatCode = @PoliStatCode) ";

        private static DBParameters LICFilterParameters(DateTime startDate, DateTime endDate, string strVMProAgency, string poliStatCode, DataTable dtMembers)
        {
            return Parameters(new DBParameter("StarDate", startDate.Date), new DBParameter("EndDate", endDate.Date),
                new DBParameter("AgenCodes", Array.ConvertAll((strVMProAgency ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), code => code.Trim())),
                new DBParameter("PoliStatCode", (poliStatCode ?? "").Trim()),
                new DBParameter("MembIDs", IDs(Rows(dtMembers), "MembID")));
        }

        /// <summary>
        /// The row's own ID in the named column; 0 when the row has no such column or value.
        /// </summary>
        private static int OwnID(DataRow row, string columnName)
        {
            return row.Table.Columns.Contains(columnName) && row[columnName] != DBNull.Value ? Convert.ToInt32(row[columnName]) : 0;
        }

        #endregion
    }
}
