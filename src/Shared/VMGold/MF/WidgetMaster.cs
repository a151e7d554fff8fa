namespace Bralerio.Shared.VMGold.MF
{
    /// <summary>
    /// A WMPRO widget as the widget-master screen saves it. WidgetID 0 is a new widget.
    /// </summary>
    public class WidgetMaster
    {
        #region Properties

        public int WidgetID { get; set; }

        public string WidgetName { get; set; }

        public string WidgetTitle { get; set; }

        public string WidgetSetting { get; set; }

        public string WidgetThumb { get; set; }

        public int CBy { get; set; }

        public int MBy { get; set; }

        #endregion
    }
}
