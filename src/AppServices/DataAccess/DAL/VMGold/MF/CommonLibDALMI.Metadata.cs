using System;
using System.Data;
using Bralerio.Shared;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// Application settings and metadata: company, SMS server, flash files, import structures,
    /// report schedules and flags.
    /// </summary>
    public partial class CommonLibDALMI
    {
        #region Application and database metadata

        /// <summary>
        /// Whether the mutual-fund application is installed beside this one (setting VmproInstalled).
        /// </summary>
        public bool IsVmproInstalled()
        {
            try
            {
                return GetSetting("VmproInstalled") == "1";
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Whether data-entry forms are cleared after a save (setting ClearDEForm).
        /// </summary>
        public bool ClearDEForm()
        {
            try
            {
                return GetSetting("ClearDEForm") == "1";
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The licensed company's name; "" when none is stored.
        /// </summary>
        public string GetCompanyName()
        {
            object compName = null;
            try
            {
                compName = dataLibrary.ExecuteScalar("SELECT CompName FROM CompMast ORDER BY CompID LIMIT 1");
                return compName == null ? "" : compName.ToString();
            }
            catch
            {
                throw;
            }
            finally
            {
                compName = null;
            }
        }

        /// <summary>
        /// The advisor's SMS server key and sender ID: IFAID, ServerKey, SenderID.
        /// </summary>
        public DataTable GetServerKeynSenderID(int IFAID)
        {
            try
            {
                return dataLibrary.FillDataTable("SELECT IFAID, ServerKey, SenderID FROM SMSServ WHERE IFAID = @IFAID",
                    Parameters(new DBParameter("IFAID", IFAID)));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The flash files of the application type: FileName, in the order they were stored.
        /// </summary>
        public DataTable GetFlashFilesTable(int miApplTypeID)
        {
            try
            {
                return dataLibrary.FillDataTable("SELECT FileName FROM FlasFile WHERE MIApplTypeID = @MIApplTypeID ORDER BY FlasFileID",
                    Parameters(new DBParameter("MIApplTypeID", miApplTypeID)));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Stores when the import structure last ran; true when the structure exists.
        /// </summary>
        public bool UpdateLastImportDate(int structureID, DateTime lastImportDate)
        {
            try
            {
                return dataLibrary.ExecuteNonQuery("UPDATE ImpoStru SET LastImpoDate = @LastImpoDate WHERE StruID = @StruID",
                    Parameters(new DBParameter("LastImpoDate", lastImportDate), new DBParameter("StruID", structureID))) > 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Stores the schedule's temporary configuration; true when the schedule exists.
        /// </summary>
        public bool SaveTempScheduleConfig(string tempScheduleConfig, int scheduleId)
        {
            try
            {
                return dataLibrary.ExecuteNonQuery("UPDATE ScheConf SET TempScheConf = @TempScheConf WHERE ScheConfID = @ScheConfID",
                    Parameters(new DBParameter("TempScheConf", tempScheduleConfig), new DBParameter("ScheConfID", scheduleId))) > 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Whether the report schedule only sends an intimation (ScheConf.IsRepoInti); false when it
        /// is not found.
        /// </summary>
        public bool IsReportScheduleIntimation(int scheduleConfID)
        {
            object isRepoInti = null;
            try
            {
                isRepoInti = dataLibrary.ExecuteScalar("SELECT IsRepoInti FROM ScheConf WHERE ScheConfID = @ScheConfID",
                    Parameters(new DBParameter("ScheConfID", scheduleConfID)));
                return isRepoInti != null && Convert.ToBoolean(isRepoInti);
            }
            catch
            {
                throw;
            }
            finally
            {
                isRepoInti = null;
            }
        }

        #endregion
    }
}
