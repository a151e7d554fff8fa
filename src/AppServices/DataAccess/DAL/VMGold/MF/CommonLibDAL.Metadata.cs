using System;
using System.Data;
using Bralerio.Shared;
using Bralerio.Shared.VMGold;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// Application metadata shared by MF and MI (database version and integrity, scheme
    /// data, theme and letterhead).
    /// </summary>
    public partial class CommonLibDAL
    {
        #region Database Version and Integrity

        /// <summary>
        /// The current database version: the newest DBVersion row (MajoVer, MinoVer, BuilVer,
        /// UpdaDate); no row when none is recorded.
        /// </summary>
        public DataTable GetCurrentDBVersion()
        {
            try
            {
                return dataLibrary.FillDataTable("SELECT MajoVer, MinoVer, BuilVer, UpdaDate FROM DBVersion ORDER BY VersID DESC LIMIT 1");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The lowest database version (MajoVer, MinoVer, BuilVer) the given application version
        /// can run on: the row of the highest application version not above it; no row when none.
        /// </summary>
        public DataTable GetMinDBVersion(byte applMajorVer, byte applMinorVer, byte applBuildVersion)
        {
            DBParameters parameters = null;
            try
            {
                parameters = new DBParameters();
                parameters.Add(new DBParameter("ApplMajoVer", (short)applMajorVer));
                parameters.Add(new DBParameter("ApplMinoVer", (short)applMinorVer));
                parameters.Add(new DBParameter("ApplBuilVer", (short)applBuildVersion));
                return dataLibrary.FillDataTable(
                    "SELECT ApplMajoVer, ApplMinoVer, ApplBuilVer, MajoVer, MinoVer, BuilVer FROM MinDBVersion " +
                    "WHERE (ApplMajoVer, ApplMinoVer, ApplBuilVer) <= (@ApplMajoVer, @ApplMinoVer, @ApplBuilVer) " +
                    "ORDER BY ApplMajoVer DESC, ApplMinoVer DESC, ApplBuilVer DESC LIMIT 1", parameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                parameters = null;
            }
        }

        /// <summary>
        /// The checksum of the database structure as it is now: the MD5 of every table, column
        /// and data type of the current schema, in order (the schema's CurrentCheckSum()).
        /// </summary>
        public string GetCurrentCheckSum()
        {
            try
            {
                return Convert.ToString(dataLibrary.ExecuteScalar("SELECT CurrentCheckSum()"));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The checksum stored for the database structure (CheckSumData); "" when none is stored.
        /// </summary>
        public string GetCheckSumData()
        {
            try
            {
                return Convert.ToString(dataLibrary.ExecuteScalar("SELECT CheckSum FROM CheckSumData LIMIT 1"));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// One row: HostName, the address of the database server (localhost over a local socket).
        /// </summary>
        public DataTable GetServerHostName()
        {
            try
            {
                return dataLibrary.FillDataTable("SELECT COALESCE(host(inet_server_addr()), 'localhost') AS HostName");
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Scheme Data

        /// <summary>
        /// The scheme row of that ID (ScheID, ScheInfo, OtheInfo, LiceType). Always a row: when
        /// none is stored, ScheInfo, OtheInfo and LiceType are NULL.
        /// </summary>
        public DataRow GetSchemeData(int schemeId)
        {
            DBParameters parameters = null;
            try
            {
                parameters = new DBParameters();
                parameters.Add(new DBParameter("ScheID", schemeId));
                return dataLibrary.FillDataTable(
                    "SELECT p.ScheID, s.ScheInfo, s.OtheInfo, s.LiceType FROM (SELECT @ScheID::int AS ScheID) p " +
                    "LEFT JOIN SchemeData s ON s.ScheID = p.ScheID", parameters).Rows[0];
            }
            catch
            {
                throw;
            }
            finally
            {
                parameters = null;
            }
        }

        /// <summary>
        /// The scheme row holding that ScheInfo; null when there is none.
        /// </summary>
        public DataRow GetSchemeData(string scheInfo)
        {
            DBParameters parameters = null;
            DataTable schemeTable = null;
            try
            {
                parameters = new DBParameters();
                parameters.Add(new DBParameter("ScheInfo", scheInfo));
                schemeTable = dataLibrary.FillDataTable(
                    "SELECT ScheID, ScheInfo, OtheInfo, LiceType FROM SchemeData WHERE ScheInfo = @ScheInfo ORDER BY ScheID LIMIT 1", parameters);
                return schemeTable.Rows.Count > 0 ? schemeTable.Rows[0] : null;
            }
            catch
            {
                throw;
            }
            finally
            {
                parameters = null;
                schemeTable = null;
            }
        }

        /// <summary>
        /// Saves the scheme row of the licence type (ScheID = the LicenseType value, LiceType the
        /// same): inserted, or its ScheInfo and OtheInfo replaced.
        /// </summary>
        public void SaveSchemeData(string scheInfo, string otheInfo, LicenseType licenseType)
        {
            DBParameters parameters = null;
            try
            {
                parameters = new DBParameters();
                parameters.Add(new DBParameter("ScheID", (int)licenseType));
                parameters.Add(new DBParameter("ScheInfo", scheInfo));
                parameters.Add(new DBParameter("OtheInfo", otheInfo));
                parameters.Add(new DBParameter("LiceType", (short)licenseType));
                dataLibrary.ExecuteNonQuery(
                    "INSERT INTO SchemeData (ScheID, ScheInfo, OtheInfo, LiceType) VALUES (@ScheID, @ScheInfo, @OtheInfo, @LiceType) " +
                    "ON CONFLICT (ScheID) DO UPDATE SET ScheInfo = EXCLUDED.ScheInfo, OtheInfo = EXCLUDED.OtheInfo, LiceType = EXCLUDED.LiceType",
                    parameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                parameters = null;
            }
        }

        #endregion

        #region Theme and Letterhead

        /// <summary>
        /// The UI theme: one table of settings (ThemName, ThemValue).
        /// </summary>
        public DataSet GetTheme()
        {
            try
            {
                return dataLibrary.FillDataSet("SELECT ThemName, ThemValue FROM Theme ORDER BY ThemName");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Saves the theme table (ThemName, ThemValue) in one transaction: each deleted row is
        /// removed, every other row is inserted or updated by ThemName. True when saved.
        /// </summary>
        public bool SaveTheme(DataTable themeTable)
        {
            IDbTransaction transaction = null;
            DBParameters parameters = null;
            try
            {
                transaction = dataLibrary.Connection.BeginTransaction();
                foreach (DataRow themeRow in themeTable.Rows)
                {
                    parameters = new DBParameters();
                    if (themeRow.RowState == DataRowState.Deleted)
                    {
                        parameters.Add(new DBParameter("ThemName", themeRow["ThemName", DataRowVersion.Original]));
                        dataLibrary.ExecuteNonQuery("DELETE FROM Theme WHERE ThemName = @ThemName", parameters, transaction);
                    }
                    else
                    {
                        parameters.Add(new DBParameter("ThemName", themeRow["ThemName"]));
                        parameters.Add(new DBParameter("ThemValue", themeRow["ThemValue"]));
                        dataLibrary.ExecuteNonQuery(
                            "INSERT INTO Theme (ThemName, ThemValue) VALUES (@ThemName, @ThemValue) " +
                            "ON CONFLICT (ThemName) DO UPDATE SET ThemValue = EXCLUDED.ThemValue", parameters, transaction);
                    }
                }
                transaction.Commit();
                return true;
            }
            catch
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                throw;
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Dispose();
                }
                transaction = null;
                parameters = null;
            }
        }

        /// <summary>
        /// The letterhead printed on reports (CompName, Addr1, Addr2, City, PinCode, PhonNumb,
        /// FaxNumb, EmaiID, WebSite, Logo).
        /// </summary>
        public DataTable GetLetterHead()
        {
            try
            {
                return dataLibrary.FillDataTable(
                    "SELECT LettHeadID, CompName, Addr1, Addr2, City, PinCode, PhonNumb, FaxNumb, EmaiID, WebSite, Logo " +
                    "FROM LettHead ORDER BY LettHeadID");
            }
            catch
            {
                throw;
            }
        }

        #endregion
    }
}
