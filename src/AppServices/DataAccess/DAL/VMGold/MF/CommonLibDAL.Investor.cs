using System;
using System.Data;
using Bralerio.Shared;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// Investor onboarding and eKYC, risk profile, financial health check.
    /// </summary>
    public partial class CommonLibDAL
    {
        #region Onboarding And eKYC

        /// <summary>
        /// Bank Mandate search (one table). Type "City": the cities starting with SearchText (City, State);
        /// any other Type ("IFSC"): the branches whose IFSC starts with it (IFSC, BankName, BranName,
        /// MICRNumb, City, State).
        /// </summary>
        public DataSet GetIFSCCityData(string Type, string SearchText)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("SearchText", SearchText ?? ""));
                if (string.Equals(Type, "City", StringComparison.OrdinalIgnoreCase))
                {
                    return dataLibrary.FillDataSet(
                        "SELECT DISTINCT City, State FROM BankIFSC WHERE STARTS_WITH(UPPER(City), UPPER(@SearchText)) ORDER BY City, State", dbParameters);
                }
                return dataLibrary.FillDataSet(
                    "SELECT IFSC, BankName, BranName, MICRNumb, City, State FROM BankIFSC"
                    + " WHERE STARTS_WITH(UPPER(IFSC), UPPER(@SearchText)) ORDER BY IFSC", dbParameters);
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
        /// City and state of the pincode: PinCode, City, State (no row when it is unknown).
        /// </summary>
        public DataTable GetCityStateDeta(int Pincode)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("PinCode", Pincode));
                return dataLibrary.FillDataTable("SELECT PinCode, City, State FROM PinCodeMast WHERE PinCode = @PinCode", dbParameters);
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
        /// The IFA's eKYC login (one table): IFAID, EkycUserName, EkycPassword. Reads "IFAID" from parameter.
        /// </summary>
        public DataSet GetEkycPassword(DBParameters parameter)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFAID", CallerValue(parameter, "IFAID")));
                return dataLibrary.FillDataSet("SELECT IFAID, EkycUserName, EkycPassword FROM EkycLogi WHERE IFAID = @IFAID", dbParameters);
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
        /// Saves an investor's eKYC details and returns the saved row (one table): EkycID, IFAID, MembID,
        /// PAN, EkycStatus, EkycRefeNumb, ModiDate. Reads IFAID, MembID, PAN, EkycStatus, EkycRefeNumb from parameter.
        /// </summary>
        public DataSet SaveEkycDetails(DBParameters parameter)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                foreach (string name in new string[] { "IFAID", "MembID", "PAN", "EkycStatus", "EkycRefeNumb" })
                {
                    dbParameters.Add(new DBParameter(name, CallerValue(parameter, name)));
                }
                return dataLibrary.FillDataSet(
                    "INSERT INTO EkycDeta (IFAID, MembID, PAN, EkycStatus, EkycRefeNumb) VALUES (@IFAID, @MembID, @PAN, @EkycStatus, @EkycRefeNumb)"
                    + " RETURNING EkycID, IFAID, MembID, PAN, EkycStatus, EkycRefeNumb, ModiDate", dbParameters);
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
        /// Whether the IFA is registered for eKYC (one table, one row): IFAID, IsRegistered (false when
        /// the IFA has no eKYC login). Reads "IFAID" from parameter.
        /// </summary>
        public DataSet GetIFAIsRegistered(DBParameters parameter)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFAID", Convert.ToInt32(CallerValue(parameter, "IFAID") ?? 0)));
                return dataLibrary.FillDataSet(
                    "SELECT @IFAID AS IFAID, COALESCE((SELECT IsRegistered FROM EkycLogi WHERE IFAID = @IFAID), false) AS IsRegistered", dbParameters);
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
        /// True when the member has a BSE client code.
        /// </summary>
        public bool IsMembBSERegistrar(int membID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("MembID", membID));
                return Convert.ToBoolean(dataLibrary.ExecuteScalar("SELECT EXISTS (SELECT 1 FROM MembBSERegi WHERE MembID = @MembID)", dbParameters));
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

        #endregion

        #region Risk Profile

        /// <summary>
        /// Risk profiles (one table) of the member, or (MembID 0 or none) of each member of the group:
        /// MembID, GrouID, MembName, RiskScore, RiskProfName, RiskProfDate (NULL when not profiled).
        /// Reads "MembID" and "GrouID" from param.
        /// </summary>
        public DataSet RiskProfileDetailsGet(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("MembID", Convert.ToInt32(CallerValue(param, "MembID") ?? 0)));
                dbParameters.Add(new DBParameter("GrouID", Convert.ToInt32(CallerValue(param, "GrouID") ?? 0)));
                return dataLibrary.FillDataSet(
                    "SELECT m.MembID, m.GrouID, m.MembName, r.RiskScore, r.RiskProfName, r.RiskProfDate FROM MembMast m"
                    + " LEFT JOIN RiskProf r ON r.MembID = m.MembID"
                    + " WHERE (@MembID <> 0 AND m.MembID = @MembID) OR (@MembID = 0 AND m.GrouID = @GrouID) ORDER BY m.MembID", dbParameters);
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
        /// Saves each row's risk profile (columns MembID, RiskScore, RiskProfName, and RiskProfDate when
        /// the table has it, else today), replacing the one before.
        /// </summary>
        public bool RiskProfileDetailsUpdate(DataTable dtRiskProfile)
        {
            DBParameters dbParameters = null;
            IDbTransaction transaction = null;
            try
            {
                transaction = dataLibrary.Connection.BeginTransaction();
                foreach (DataRow profile in dtRiskProfile.Rows)
                {
                    dbParameters = new DBParameters();
                    dbParameters.Add(new DBParameter("MembID", profile["MembID"]));
                    dbParameters.Add(new DBParameter("RiskScore", profile["RiskScore"]));
                    dbParameters.Add(new DBParameter("RiskProfName", profile["RiskProfName"]));
                    dbParameters.Add(new DBParameter("RiskProfDate", dtRiskProfile.Columns.Contains("RiskProfDate")
                        && profile["RiskProfDate"] != DBNull.Value ? Convert.ToDateTime(profile["RiskProfDate"]).Date : DateTime.Today));
                    dataLibrary.ExecuteNonQuery(
                        "INSERT INTO RiskProf (MembID, RiskScore, RiskProfName, RiskProfDate) VALUES (@MembID, @RiskScore, @RiskProfName, @RiskProfDate)"
                        + " ON CONFLICT (MembID) DO UPDATE SET RiskScore = EXCLUDED.RiskScore, RiskProfName = EXCLUDED.RiskProfName,"
                        + " RiskProfDate = EXCLUDED.RiskProfDate", dbParameters, transaction);
                }
                transaction.Commit();
                return true;
            }
            catch
            {
                if (transaction != null) transaction.Rollback();
                throw;
            }
            finally
            {
                dbParameters = null;
                transaction = null;
            }
        }

        #endregion

        #region Financial Well Being

        /// <summary>
        /// Each investor for the health check (one table): MembID, GrouID, MembName, MembBirtDate, Age (whole
        /// years), MarketValue (MF units held at the latest NAV), LastChecDate, LastHealScore (NULL when never checked).
        /// </summary>
        public DataSet GetInvestorDataforHealthCheck()
        {
            try
            {
                return dataLibrary.FillDataSet(
                    "SELECT m.MembID, m.GrouID, m.MembName, m.MembBirtDate, DATE_PART('year', AGE(CURRENT_DATE, m.MembBirtDate))::int AS Age,"
                    + " COALESCE((SELECT ROUND(SUM(h.Units * n.NAV), 2) FROM FoliMast f"
                    + " JOIN LATERAL (SELECT t.FundID, SUM(CASE WHEN t.IsInward = 1 THEN t.Units ELSE -t.Units END) AS Units FROM MFTran t"
                    + " WHERE t.FoliID = f.FoliID GROUP BY t.FundID) h ON true"
                    + " JOIN LATERAL (SELECT v.NAV FROM NAVHist v WHERE v.FundID = h.FundID ORDER BY v.NAVDate DESC LIMIT 1) n ON true"
                    + " WHERE f.MembID = m.MembID), 0) AS MarketValue,"
                    + " c.ChecDate AS LastChecDate, c.HealScore AS LastHealScore FROM MembMast m"
                    + " LEFT JOIN LATERAL (SELECT x.ChecDate, x.HealScore FROM HealChec x WHERE x.MembID = m.MembID"
                    + " ORDER BY x.ChecDate DESC, x.HealChecID DESC LIMIT 1) c ON true ORDER BY m.GrouID, m.MembID");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Saves a member's health check. Reads MembID, ChecDate (none = today), HealScore, HealResult from param.
        /// </summary>
        public bool SaveHealthCheckData(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                object checDate = CallerValue(param, "ChecDate");
                dbParameters.Add(new DBParameter("MembID", CallerValue(param, "MembID")));
                dbParameters.Add(new DBParameter("ChecDate", checDate == null ? DateTime.Today : Convert.ToDateTime(checDate).Date));
                dbParameters.Add(new DBParameter("HealScore", CallerValue(param, "HealScore")));
                dbParameters.Add(new DBParameter("HealResult", CallerValue(param, "HealResult")));
                return dataLibrary.ExecuteNonQuery(
                    "INSERT INTO HealChec (MembID, ChecDate, HealScore, HealResult) VALUES (@MembID, @ChecDate, @HealScore, @HealResult)", dbParameters) > 0;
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

        #endregion
    }
}
