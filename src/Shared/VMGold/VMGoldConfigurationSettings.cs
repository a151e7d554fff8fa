namespace Bralerio.Shared.VMGold
{
    /// <summary>
    /// The groups of configuration settings a settings bridge is asked for.
    /// </summary>
    public enum VMGoldConfigurationSettings
    {
        AccountingPolicyLib = 1
    }
}
