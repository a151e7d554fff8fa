/*
 * Numeric codes for licensed application kinds, running 1 to 19 without gaps, plus two separate
 * higher codes.
 */
namespace Bralerio.Shared
{
    /// <summary>
    /// No member is 0, so an unassigned field of this type matches no name.
    /// </summary>
    internal enum LicenceApplication
    {
        Life = 1,
        NonLife = 2,
        SmallSavings = 3,
        MutualFunds = 4,
        MutualFunds_Node = 5,
        MutualFunds_Laptop = 6,
        InsureMagic_Std = 7,
        InsureMagic_Std_Node = 8,
        InsureMagic_Pro = 9,
        InsureMagic_Pro_Node = 10,
        InsureMagic_Plus = 11,
        InsureMagic_Plus_Node = 12,
        InsureMagic_Std_Laptop = 13,
        InsureMagic_Pro_Laptop = 14,
        InsureMagic_Plus_Laptop = 15,
        /// <summary>
        /// Hex continues the run: 0x10 is 16.
        /// </summary>
        MutualFunds_Express = 0x10,
        WealthMagic_Std = 0x11,
        WealthMagic_Pro = 0x12,
        WealthMagic_Con = 0x13,
        /// <summary>
        /// 0x37 is 55 and Invalid's 0x63 is 99.
        /// </summary>
        Enterprise = 0x37,
        Invalid = 0x63
    }
}
