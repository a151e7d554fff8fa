using System.Data;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// PostgreSQL data access of the add-on licences of the multi-insurer modules, kept in the
    /// same table as those of mutual funds (AddonLice).
    /// </summary>
    public class AddonLicenseTypeDALMI : IAddonLicenseTypeDALMI
    {
        #region Private Variables

        private DataLib dataLibrary = null;

        #endregion

        #region Constructor

        public AddonLicenseTypeDALMI(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The issued licence whose ScheDeta is the encrypted lookup value, or null.
        /// </summary>
        public DataRow GetAddonLicenseInfo(string encryptedLicenceKey)
        {
            return new AddonLicenseTypeDAL(dataLibrary).GetAddonLicenseInfo(encryptedLicenceKey);
        }

        /// <summary>
        /// Stores a licence as issued: its type, its encrypted details and its NAV-upto text.
        /// </summary>
        public bool SaveAddonLicenseInfo(string scheType, string scheDeta, string nAVUpto)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ScheType", scheType));
                dbParameters.Add(new DBParameter("ScheDeta", scheDeta));
                dbParameters.Add(new DBParameter("NAVUpto", nAVUpto));
                return dataLibrary.ExecuteNonQuery("INSERT INTO AddonLice (ScheType, ScheDeta, NAVUpto) VALUES (@ScheType, @ScheDeta, @NAVUpto)", dbParameters) == 1;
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
