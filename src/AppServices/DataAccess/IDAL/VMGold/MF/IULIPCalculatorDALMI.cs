/*
 * Declares reads of a unit-linked product's charge tables, calculation rule, fund performance and
 * cash-flow ID, each keyed by product or fund ID.
 */
using System;
using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.MF
{
    /// <summary>
    /// Charge tables and rules of unit-linked (ULIP) products.
    /// </summary>
    public interface IULIPCalculatorDALMI
    {
        DataTable GetPolicyAdminCharges(int prodID, DateTime calcDate, string mode, string payMode, double premium, double sumAssu);
        DataTable GetPremAllocCharges(int prodID);
        DataTable GetMortalityCharges(int prodID, string payMode, int term, int ppt);
        string GetMortalityChargePara(int prodID);
        DataTable GetMesceCharges(int prodID, DateTime commDate);
        /// <summary>
        /// This overload returns one double for the funds in dvFunds and the instalment premium.
        /// The next overload returns a table for a single fund.
        /// </summary>
        double GetFundManageCharges(int prodID, DataView dvFunds, double instPremium, DateTime commDate);
        DataTable GetFundManageCharges(int prodID, int fundID, DateTime commDate);
        DataTable GetUlipCalcRule(int prodID);
        /// <summary>
        /// Returns object, so callers cast the result themselves.
        /// </summary>
        object GetFundPerformance(int fundID, int month);
        int GetProdCashFlowID(int prodID);
    }
}
