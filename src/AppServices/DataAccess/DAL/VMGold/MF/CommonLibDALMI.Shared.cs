using System;
using System.Data;
using Bralerio.Shared;
using Bralerio.Shared.VMGold;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// Application and database metadata shared with the mutual-fund library: each is answered by
    /// CommonLibDAL on the same DataLib. Also the trial check, which reads the licence row there.
    /// </summary>
    public partial class CommonLibDALMI
    {
        #region Private Variables

        /// <summary>
        /// How many policies a copy without saved licence data may hold.
        /// </summary>
        private const int DemoPolicyLimit = 25;

        #endregion

        #region Shared metadata

        /// <summary>
        /// The letterhead printed on reports (CommonLibDAL).
        /// </summary>
        public DataTable GetLetterHead()
        {
            try
            {
                return new CommonLibDAL(dataLibrary).GetLetterHead();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The database server's host name (CommonLibDAL).
        /// </summary>
        public DataTable GetServerHostName()
        {
            try
            {
                return new CommonLibDAL(dataLibrary).GetServerHostName();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The checksum of the current database structure (CommonLibDAL).
        /// </summary>
        public string GetCurrentCheckSum()
        {
            try
            {
                return new CommonLibDAL(dataLibrary).GetCurrentCheckSum();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The checksum stored at the last upgrade (CommonLibDAL).
        /// </summary>
        public string GetCheckSumData()
        {
            try
            {
                return new CommonLibDAL(dataLibrary).GetCheckSumData();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The current database version (CommonLibDAL).
        /// </summary>
        public DataTable GetCurrentDBVersion()
        {
            try
            {
                return new CommonLibDAL(dataLibrary).GetCurrentDBVersion();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The lowest database version the application version runs on (CommonLibDAL).
        /// </summary>
        public DataTable GetMinDBVersion(byte applMajorVer, byte applMinorVer, byte applBuildVersion)
        {
            try
            {
                return new CommonLibDAL(dataLibrary).GetMinDBVersion(applMajorVer, applMinorVer, applBuildVersion);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The UI theme settings (CommonLibDAL).
        /// </summary>
        public DataSet GetTheme()
        {
            try
            {
                return new CommonLibDAL(dataLibrary).GetTheme();
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Licence data

        /// <summary>
        /// Stores the licence type's scheme data (CommonLibDAL).
        /// </summary>
        public void SaveSchemeData(string scheInfo, string otheInfo, LicenseType licenseType)
        {
            try
            {
                new CommonLibDAL(dataLibrary).SaveSchemeData(scheInfo, otheInfo, licenseType);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The scheme row of that ID, always a row (CommonLibDAL).
        /// </summary>
        public DataRow GetSchemeData(int schemeId)
        {
            try
            {
                return new CommonLibDAL(dataLibrary).GetSchemeData(schemeId);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The scheme row holding that ScheInfo, or null (CommonLibDAL).
        /// </summary>
        public DataRow GetSchemeData(string scheInfo)
        {
            try
            {
                return new CommonLibDAL(dataLibrary).GetSchemeData(scheInfo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The trial check: true when no licence data is saved (scheme LicenseType.Application has no
        /// ScheInfo) and the policies have reached DemoPolicyLimit.
        /// </summary>
        public bool IsDemoOverFlow()
        {
            DataRow licence = null;
            try
            {
                licence = GetSchemeData((int)LicenseType.Application);
                if (!licence.IsNull("ScheInfo"))
                {
                    return false;
                }
                return Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT COUNT(*) FROM PoliMast")) >= DemoPolicyLimit;
            }
            catch
            {
                throw;
            }
            finally
            {
                licence = null;
            }
        }

        #endregion
    }
}
