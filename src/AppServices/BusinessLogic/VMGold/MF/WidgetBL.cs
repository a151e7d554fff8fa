/*
 * Exposes widget and template operations (reading a template's widgets, a user's template ID, user
 * and template lists, saving templates and mappings, deleting them) by forwarding each call to an
 * IWidgetDAL. Every public method gets a fresh DAL from CreateDALInstance, which builds a
 * CommonLibDALFactory around the stored DataLib, so that DataLib reference is the only state the
 * calls share. No method validates or reshapes anything: arguments reach the DAL as given, and
 * results or exceptions come back unchanged.
 */
using System.Collections.Generic;
using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.Shared.VMGold.MF;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;


namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    public class WidgetBL
    {
        private string appDBName = "";
        /// <summary>
        /// Handed to a new factory on every call; neither constructor checks it, so whatever was
        /// passed in, null included, reaches CommonLibDALFactory on the first operation.
        /// </summary>
        private DataLib dataLibrary = null;

        /// <summary>
        /// Leaves the database name empty; only the DataLib matters to the operations below.
        /// </summary>
        public WidgetBL(DataLib datalib)
        {
            dataLibrary = datalib;
            appDBName = "";
        }
        public WidgetBL(string appDBName, DataLib datalib)
        {
            this.appDBName = appDBName;
            dataLibrary = datalib;
        }

        #region Methods

        ///Get the List of widget over a template.
        public DataTable GetWidgetTempDeta(int tempID)
        {
            // Same shape as every method here: the bare rethrow passes the exception on with its
            // original stack, and finally only drops the local reference.
            IWidgetDAL dal = null;
            try
            {
                dal = CreateDALInstance();
                return dal.GetWidgetTempDeta(tempID);
            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }
        }

        /// <summary>
        /// Builds a new factory per call, so no DAL object is cached or shared between operations;
        /// a failure while creating it surfaces from whichever public method asked.
        /// </summary>
        private IWidgetDAL CreateDALInstance()
        {
            CommonLibDALFactory dalFactory = null;

            try
            {
                dalFactory = new CommonLibDALFactory(dataLibrary);
                return dalFactory.GetWidgetDAL();
            }
            catch
            {
                throw;
            }
            finally
            {
                dalFactory = null;
            }
        }

        ///Get the Template ID From Widget.
        public int GetWidgetTemplateID(int userID)
        {
            IWidgetDAL dal = null;
            try
            {
                dal = CreateDALInstance();
                // The DAL's value is returned as is; this layer adds no default when a user has no
                // template.
                return dal.GetWidgetTemplateID(userID);
            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }
        }
        //Delete User Widget Mapping
        public void DeleteUserWidgetMapp(int TemplateID)
        {
            IWidgetDAL dal = null;
            try
            {
                // Only the user-widget mappings for this template ID are removed here; the
                // template row itself is removed only by DeleteTemplate.
                dal = CreateDALInstance();

                //Delete User Widget Mapping if any
                dal.DeleteUserWidgetMapp(TemplateID);
            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }

        }

        //Delete Template
        public void DeleteTemplate(int TemplateID)
        {
            IWidgetDAL dal = null;
            try
            {
                dal = CreateDALInstance();

                //Delete Template
                dal.DeleteTemplate(TemplateID);
            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }

        }

        //Get User List
        public DataTable GetUserList()
        {
            IWidgetDAL dal = null;
            try
            {
                dal = CreateDALInstance();

                return dal.GetUserList();
            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }
        }

        //Get All Template
        public DataTable GetAllTemplate()
        {
            IWidgetDAL dal = null;
            try
            {
                dal = CreateDALInstance();

                return dal.GetAllTemplate();
            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }
        }

        ///Save Template name in Template master.
        public int SaveTemplateMaster(string templateName)
        {
            IWidgetDAL dal = null;
            try
            {
                dal = CreateDALInstance();
                // The integer comes straight from the DAL; its meaning is set there, not here.
                return dal.SaveTemplateMaster(templateName);
            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }
        }

        ///Save the datas in Widget Template.
        public bool SaveWidgTempMapp(DataTable widgetTable, int templateID, int mode
                            , int userID)
        {
            IWidgetDAL dal = null;
            try
            {
                dal = CreateDALInstance();
                // The table, mode and user ID go through unchecked; how mode changes the save, and
                // what the returned flag means, is decided by the DAL.
                return dal.SaveWidgTempMapp(widgetTable, templateID, mode, userID);
            }
            catch
            {
                throw;
            }
            finally
            {
                dal = null;
            }
        }

        #endregion

    }
}
