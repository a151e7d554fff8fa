using System;
using System.Data;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// The members the MF library shares with the MI one, answered by CommonLibDALMI on the same
    /// data library.
    /// </summary>
    public partial class CommonLibDAL
    {
        #region Customer Selection

        /// <summary>
        /// The members of the groups in dvGroups (column GrouID) and the members in dvMembers
        /// (column MembID), each once: MembID, MembName, GrouID, GrouCode, GrouName.
        /// </summary>
        public DataTable GetGroupMembersTable(DataView dvGroups, DataView dvMembers)
        {
            try
            {
                return new CommonLibDALMI(dataLibrary).GetGroupMembersTable(dvGroups, dvMembers);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Insurance Look-ups

        /// <summary>
        /// An insurance product's category: ProdID, ProdGrouId, ProdGrouName.
        /// </summary>
        public DataTable GetProductCategory(int productId)
        {
            try
            {
                return new CommonLibDALMI(dataLibrary).GetProductCategory(productId);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The money paid out of a policy up to tillDate: CashOutDate, Amount, CashOutType.
        /// </summary>
        public DataTable GetCashOutTillDate(long poliKey, bool isVMProPolicy, DateTime tillDate)
        {
            try
            {
                return new CommonLibDALMI(dataLibrary).GetCashOutTillDate(poliKey, isVMProPolicy, tillDate);
            }
            catch
            {
                throw;
            }
        }

        #endregion
    }
}
