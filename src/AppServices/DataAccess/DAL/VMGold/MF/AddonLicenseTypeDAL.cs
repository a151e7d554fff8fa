using System.Data;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// PostgreSQL data access of the add-on licences the vendor issued (AddonLice).
    /// </summary>
    public class AddonLicenseTypeDAL : IAddonLicenseTypeDAL
    {
        #region Private Variables

        private DataLib dataLibrary = null;

        #endregion

        #region Constructor

        public AddonLicenseTypeDAL(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The issued licence whose ScheDeta is the encrypted lookup value, or null when the
        /// add-on is not licensed.
        /// </summary>
        public DataRow GetAddonLicenseInfo(string encryptedLicenceKey)
        {
            DBParameters dbParameters = new DBParameters();
            DataTable licence = null;
            try
            {
                dbParameters.Add(new DBParameter("ScheDeta", encryptedLicenceKey));
                licence = dataLibrary.FillDataTable("SELECT ScheType, ScheDeta, NAVUpto FROM AddonLice WHERE ScheDeta = @ScheDeta", dbParameters);
                return licence.Rows.Count > 0 ? licence.Rows[0] : null;
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
                licence = null;
            }
        }

        #endregion
    }
}
