/*
 * Declares the multi-insurer calculation lookups that CommonLibDALFactoryMI.GetCommonCalculatorDAL
 * serves through CalculatorDALMI.
 */
using System;
using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.MF
{
    /// <summary>
    /// Policy calculations of insurance products: age, commission, service tax, cash flows.
    /// </summary>
    public interface ICalculatorDALMI
    {
        int GetAge(int ProdID, bool ALB, DateTime CalcDate, DateTime DOB);
        int GetProductCashFlowRuleID(int prodId);
        DataTable GetCommissionRate(int prodID, int insuID, DateTime commDate);
        double CalcServiceTaxAmt(double taxableAmt, DateTime withEffectDate);
        double GetServiceTaxRate(DateTime withEffectDate, int prodID, int insuID);
        /// <summary>
        /// Term and PPT are bytes, 0 to 255. An int cast down in an unchecked context wraps, so 300
        /// arrives as 44.
        /// </summary>
        DataTable GetProdCashFlowRules(int cashFlowRuleID, byte Term, byte PPT);
        DataTable GetProductDetails(int insurerID, string mode, int productID);
    }
}
