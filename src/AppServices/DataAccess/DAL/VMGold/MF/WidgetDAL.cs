/*
 * Reads and writes dashboard widget templates and the widgets each user has on them, through the
 * DataLib given to the constructor. Each method fills its own DBParameters and runs SQL through
 * FillDataTable, ExecuteScalar or ExecuteNonQuery, and any exception reaches the caller.
 * SaveTemplateMaster yields the TempID that the other template methods take. SaveWidgTempMapp is
 * the one method that opens a transaction. It can clear the user's earlier mapping, then inserts
 * one row per widget numbered from 1, and it commits or rolls back as a whole.
 */
using System;
using System.Data;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// PostgreSQL data access of dashboard widget templates (WidgTempMast) and of the widgets
    /// each user has on a template (WidgTempMapp).
    /// </summary>
    public class WidgetDAL : IWidgetDAL
    {
        #region Private Variables

        /// <summary>
        /// Set once by the constructor and used by every method. No null check is made, so a null
        /// DataLib only fails when a method first touches it.
        /// </summary>
        private DataLib dataLibrary = null;

        #endregion

        #region Constructor

        public WidgetDAL(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The widgets of a template in their order: WidgID, WidgName, WidgOrde, UserID.
        /// </summary>
        public DataTable GetWidgetTempDeta(int tempID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("TempID", tempID));
                // The LEFT JOIN keeps mapping rows whose WidgID has no WidgetMaster row, and their
                // WidgName is null. Only TempID is filtered, so the rows of every user mapped to
                // the template come back, which is why UserID is in the result.
                return dataLibrary.FillDataTable(
                    "SELECT m.TempID, m.WidgID, w.WidgName, m.WidgOrde, m.UserID FROM WidgTempMapp m"
                    + " LEFT JOIN WidgetMaster w ON w.WidgID = m.WidgID WHERE m.TempID = @TempID ORDER BY m.WidgOrde", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// The template the user's widgets are mapped to, 0 when there is none.
        /// </summary>
        public int GetWidgetTemplateID(int userID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("UserID", userID));
                // MAX picks one template when the user is mapped to several: rows for TempID 3 and
                // 7 give 7.
                return Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT MAX(TempID) FROM WidgTempMapp WHERE UserID = @UserID", dbParameters));
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        public void DeleteUserWidgetMapp(int TemplateID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("TempID", TemplateID));
                // Removes the template's mappings for every user, since only TempID is matched.
                // The WidgTempMast row stays.
                dataLibrary.ExecuteNonQuery("DELETE FROM WidgTempMapp WHERE TempID = @TempID", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        public void DeleteTemplate(int TemplateID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("TempID", TemplateID));
                // Sends both deletes in one command with @TempID bound once: first the mappings of
                // all users, then the template row itself.
                dataLibrary.ExecuteNonQuery("DELETE FROM WidgTempMapp WHERE TempID = @TempID; DELETE FROM WidgTempMast WHERE TempID = @TempID", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// The application's users: UserID, UserName.
        /// </summary>
        public DataTable GetUserList()
        {
            try
            {
                return dataLibrary.FillDataTable("SELECT UserID, UserName FROM UserMaster ORDER BY UserName");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// All templates: TempID, TempName.
        /// </summary>
        public DataTable GetAllTemplate()
        {
            try
            {
                return dataLibrary.FillDataTable("SELECT TempID, TempName FROM WidgTempMast ORDER BY TempName");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Adds a template and returns its new TempID.
        /// </summary>
        public int SaveTemplateMaster(string templateName)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("TempName", templateName));
                // RETURNING hands back the generated TempID in the same statement, and
                // ExecuteScalar reads it from the first column of the first row.
                return Convert.ToInt32(dataLibrary.ExecuteScalar("INSERT INTO WidgTempMast (TempName) VALUES (@TempName) RETURNING TempID", dbParameters));
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// Maps the widgets of widgetTable (WidgID, in row order) to the template for the user.
        /// Mode 2 (edit) first drops the user's earlier mapping of that template.
        /// </summary>
        public bool SaveWidgTempMapp(DataTable widgetTable, int templateID, int mode, int userID)
        {
            DBParameters dbParameters = null;
            IDbTransaction transaction = null;
            try
            {
                // ADO.NET needs the connection to be open already here. If BeginTransaction
                // throws, transaction stays null and the catch block skips Rollback.
                transaction = dataLibrary.Connection.BeginTransaction();
                // Any mode other than 2 skips the delete, so an earlier mapping of this user and
                // template stays and the new rows are added beside it.
                if (mode == 2)
                {
                    dbParameters = new DBParameters();
                    dbParameters.Add(new DBParameter("TempID", templateID));
                    dbParameters.Add(new DBParameter("UserID", userID));
                    // Limited to this user, so other users' widgets on the same template are kept.
                    // It runs inside the transaction, so a later failed insert brings the deleted
                    // rows back.
                    dataLibrary.ExecuteNonQuery("DELETE FROM WidgTempMapp WHERE TempID = @TempID AND UserID = @UserID", dbParameters, transaction);
                }
                // An empty table inserts nothing. In mode 2 that commits the user's template with
                // no widgets and still returns true.
                for (int index = 0; index < widgetTable.Rows.Count; index++)
                {
                    dbParameters = new DBParameters();
                    dbParameters.Add(new DBParameter("TempID", templateID));
                    // The row must have a WidgID column, or the indexer throws ArgumentException
                    // and the whole save rolls back.
                    dbParameters.Add(new DBParameter("WidgID", widgetTable.Rows[index]["WidgID"]));
                    // Order follows row position: rows 0, 1 and 2 get WidgOrde 1, 2 and 3, the
                    // order GetWidgetTempDeta sorts by.
                    dbParameters.Add(new DBParameter("WidgOrde", index + 1));
                    dbParameters.Add(new DBParameter("UserID", userID));
                    dataLibrary.ExecuteNonQuery("INSERT INTO WidgTempMapp (TempID, WidgID, WidgOrde, UserID) VALUES (@TempID, @WidgID, @WidgOrde, @UserID)", dbParameters, transaction);
                }
                transaction.Commit();
                return true;
            }
            catch
            {
                // If Rollback itself throws, that exception leaves the catch block in place of the
                // original one.
                if (transaction != null) transaction.Rollback();
                throw;
            }
            finally
            {
                dbParameters = null;
                transaction = null;
            }
        }

        #endregion
    }
}
