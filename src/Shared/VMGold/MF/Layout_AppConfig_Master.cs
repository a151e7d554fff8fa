namespace Bralerio.Shared.VMGold.MF
{
    /// <summary>
    /// A WMPRO app layout as the layout screen saves it: its widgets in their order. LayoutID 0 is
    /// a new layout; LayoutType 1 is a developer layout, 2 a subscriber layout.
    /// </summary>
    public class Layout_AppConfig_Master
    {
        #region Properties

        public int LayoutID { get; set; }

        public string LayoutName { get; set; }

        public int LayoutType { get; set; }

        public bool IsPreset { get; set; }

        public int[] WidgetIDs { get; set; }

        public int CBy { get; set; }

        public int MBy { get; set; }

        #endregion
    }
}
