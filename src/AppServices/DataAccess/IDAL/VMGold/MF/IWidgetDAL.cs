/*
 * Declares the reads, saves and deletes of widget templates and of their mapping to users.
 */
using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.MF
{
    /// <summary>
    /// Dashboard widget templates and their mapping to users.
    /// </summary>
    public interface IWidgetDAL
    {
        DataTable GetWidgetTempDeta(int tempID);
        int GetWidgetTemplateID(int userID);
        void DeleteUserWidgetMapp(int TemplateID);
        void DeleteTemplate(int TemplateID);
        DataTable GetUserList();
        DataTable GetAllTemplate();
        int SaveTemplateMaster(string templateName);
        /// <summary>
        /// Reports success as a bool; the mode is a bare int.
        /// </summary>
        bool SaveWidgTempMapp(DataTable widgetTable, int templateID, int mode, int userID);
    }
}
