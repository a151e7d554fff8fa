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
