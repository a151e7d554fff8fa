using System;

namespace Bralerio.AppServices.IBridge.VMGold.MF
{
    /// <summary>
    /// What the premium schedule reads from the policy calculator (CalculatorBLMI).
    /// </summary>
    public interface ICalculatorBridgeMI
    {
        double GetServiceTaxRate(DateTime withEffectDate, int prodID, int insuID);
    }
}
