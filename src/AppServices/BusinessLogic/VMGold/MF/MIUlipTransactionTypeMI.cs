using System;

namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    /// <summary>
    /// Enum declaration for possible transaction types of Unit linked policies.
    /// </summary>
    public enum MIUlipTransactionTypeMI : byte
    {
        /// <summary>
        /// These values line up with the TranTypeID codes that XIRRMI.CalculateXIRR tests, so
        /// renumbering them changes how signs are assigned.
        /// </summary>
        PremiumDeposit = 1,
        TopUp = 2,
        Withdrawal = 3,
        Switching = 4,
        Adjustment = 5
    };
}
