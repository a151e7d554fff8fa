using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.MF
{
    /// <summary>
    /// Commission receivable of insurance policies.
    /// </summary>
    public interface ICommissionCalculatorDALMI
    {
        void SaveCommissionRecievable(DataTable dtPolicyDetails);
        void UpdateCommissionRecievable(DataTable dtCommisionRateDetails);
    }
}
