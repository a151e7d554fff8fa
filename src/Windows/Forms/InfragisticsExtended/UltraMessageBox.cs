using System.Windows.Forms;

namespace Bralerio.Windows.Forms.InfragisticsExtended
{
    /// <summary>
    /// The application's message box, shown with the plain WinForms MessageBox.
    /// </summary>
    public static class UltraMessageBox
    {
        /// <summary>
        /// Shows a modal message box and returns the button the user pressed.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }
    }
}
