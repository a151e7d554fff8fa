namespace Bralerio.Shared.VMGold.MF
{
    /// <summary>
    /// Whose transactions an XIRR is taken over: one member's, or all the members' of a group.
    /// </summary>
    public enum XIRRType
    {
        Member = 1,
        Group = 2
    }
}
