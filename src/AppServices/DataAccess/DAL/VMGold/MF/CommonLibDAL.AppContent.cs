/*
 * Reads and writes the app-content tables through the class's dataLibrary, each method building
 * its own DBParameters set and running parameterised SQL. Reads filter with "@X = 0 OR key = @X",
 * so an ID of 0 returns every row. Saves branch on a zero ID: an INSERT that leaves the key to the
 * table, or an UPDATE by key whose affected-row count becomes the bool result. Layout saves and
 * template copies run in a transaction begun on the library's connection and commit only after the
 * master row and all widget links are written. GetLayout and GetPresetLayoutData share one private
 * two-query read.
 */
using System;
using System.Data;
using Bralerio.Shared;
using Bralerio.Shared.VMGold.MF;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// WMPRO app content (banners, posters, theme, launcher, logos, domain,
    /// menus) and its widgets and layouts. An ID of 0 reads all rows; saving with ID 0 adds a row.
    /// </summary>
    public partial class CommonLibDAL
    {
        #region Banners

        /// <summary>
        /// The banner (ID 0: all): BannerID, BannerName, BannerDesc, BannerType, MenuID, MenuName, URL,
        /// BannerImage, SystemBanner, CBy, CDate, MBy, MDate.
        /// </summary>
        public DataTable GetBannerDeta(int ID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("BannerID", ID));
                // The LEFT JOIN keeps a banner whose MenuID matches no menu, with a null MenuName.
                // With ID 0 the test @BannerID = 0 is true for every row, so all banners come back
                // ordered by BannerID; with ID 5 only banner 5 comes back, or no row.
                return dataLibrary.FillDataTable(
                    "SELECT b.BannerID, b.BannerName, b.BannerDesc, b.BannerType, b.MenuID, m.MenuName, b.URL, b.BannerImage, b.SystemBanner,"
                    + " b.CBy, b.CDate, b.MBy, b.MDate FROM BannMast b LEFT JOIN WMPROMenuMast m ON m.MenuID = b.MenuID"
                    + " WHERE @BannerID = 0 OR b.BannerID = @BannerID ORDER BY b.BannerID", dbParameters);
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
        /// Adds (BannerID 0, made by CBy) or edits (modified by MBy) a banner; false when there is no such banner.
        /// </summary>
        public bool EditUpdateBannerDeta(Int32 BannerID, string BannerName, string BannerDesc, string BannerType,
            int MenuID, string URL, string BanerImage, Int32 SystemBanner, Int32 CBy, Int32 MBy)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                // One parameter set serves both statements: the insert reads neither @BannerID nor
                // @MBy, and the update does not read @CBy.
                dbParameters.Add(new DBParameter("BannerID", BannerID));
                dbParameters.Add(new DBParameter("BannerName", BannerName));
                dbParameters.Add(new DBParameter("BannerDesc", BannerDesc));
                dbParameters.Add(new DBParameter("BannerType", BannerType));
                dbParameters.Add(new DBParameter("MenuID", MenuID));
                dbParameters.Add(new DBParameter("URL", URL));
                // Bound under the name BannerImage that both statements use, whatever the
                // argument's spelling.
                dbParameters.Add(new DBParameter("BannerImage", BanerImage));
                dbParameters.Add(new DBParameter("SystemBanner", SystemBanner));
                dbParameters.Add(new DBParameter("CBy", CBy));
                dbParameters.Add(new DBParameter("MBy", MBy));
                // Only an ID of exactly 0 inserts; the insert leaves BannerID to the table and
                // stamps CDate with the database's now().
                if (BannerID == 0)
                {
                    return dataLibrary.ExecuteNonQuery(
                        "INSERT INTO BannMast (BannerName, BannerDesc, BannerType, MenuID, URL, BannerImage, SystemBanner, CBy, CDate)"
                        + " VALUES (@BannerName, @BannerDesc, @BannerType, @MenuID, @URL, @BannerImage, @SystemBanner, @CBy, now())", dbParameters) > 0;
                }
                // Any other ID, negative ones included, updates; for an ID with no row nothing
                // changes, and the count of 0 makes the result false.
                return dataLibrary.ExecuteNonQuery(
                    "UPDATE BannMast SET BannerName = @BannerName, BannerDesc = @BannerDesc, BannerType = @BannerType, MenuID = @MenuID, URL = @URL,"
                    + " BannerImage = @BannerImage, SystemBanner = @SystemBanner, MBy = @MBy, MDate = now() WHERE BannerID = @BannerID", dbParameters) > 0;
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
        /// Deletes the banner; the affected-row count is dropped, so an unknown ID passes without
        /// notice.
        /// </summary>
        public void DeleteBannerDetail(Int32 BannerID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("BannerID", BannerID));
                dataLibrary.ExecuteNonQuery("DELETE FROM BannMast WHERE BannerID = @BannerID", dbParameters);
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

        #endregion

        #region Posters

        /// <summary>
        /// The poster (PosterID 0: all): PosterID, PosterDesc, PosterImage, SystemPoster, CBy, CDate, MBy, MDate.
        /// </summary>
        public DataTable GetPosterDeta(Int32 PosterID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("PosterID", PosterID));
                // Same zero-means-all filter as the banners, without a join.
                return dataLibrary.FillDataTable(
                    "SELECT PosterID, PosterDesc, PosterImage, SystemPoster, CBy, CDate, MBy, MDate FROM PostMast"
                    + " WHERE @PosterID = 0 OR PosterID = @PosterID ORDER BY PosterID", dbParameters);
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
        /// Adds (PosterID 0, made by CBy) or edits (modified by MBy) a poster; false when there is no such poster.
        /// </summary>
        public bool EditUpdatePosterMaster(Int32 PosterID, string PosterDesc, string PosterImage, Int32 SystemPoster, Int32 CBy, Int32 MBy)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("PosterID", PosterID));
                dbParameters.Add(new DBParameter("PosterDesc", PosterDesc));
                dbParameters.Add(new DBParameter("PosterImage", PosterImage));
                dbParameters.Add(new DBParameter("SystemPoster", SystemPoster));
                dbParameters.Add(new DBParameter("CBy", CBy));
                dbParameters.Add(new DBParameter("MBy", MBy));
                // As with banners, 0 inserts with CBy and now() as CDate, any other ID updates
                // with MBy and MDate, and the result is whether a row was affected.
                if (PosterID == 0)
                {
                    return dataLibrary.ExecuteNonQuery(
                        "INSERT INTO PostMast (PosterDesc, PosterImage, SystemPoster, CBy, CDate) VALUES (@PosterDesc, @PosterImage, @SystemPoster, @CBy, now())",
                        dbParameters) > 0;
                }
                return dataLibrary.ExecuteNonQuery(
                    "UPDATE PostMast SET PosterDesc = @PosterDesc, PosterImage = @PosterImage, SystemPoster = @SystemPoster, MBy = @MBy, MDate = now()"
                    + " WHERE PosterID = @PosterID", dbParameters) > 0;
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
        /// The row count is dropped here too, so deleting an absent poster is not reported.
        /// </summary>
        public void DeletePosterDetail(Int32 PosterID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("PosterID", PosterID));
                dataLibrary.ExecuteNonQuery("DELETE FROM PostMast WHERE PosterID = @PosterID", dbParameters);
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

        #endregion

        #region Theme Logos Launcher Domain

        /// <summary>
        /// The theme (ID 0: all) with the text at its bottom: ThemeID, ThemeName, BottText.
        /// </summary>
        public DataTable GetThemeMasterData(int ID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ThemeID", ID));
                return dataLibrary.FillDataTable(
                    "SELECT ThemeID, ThemeName, BottText FROM ThemeMast WHERE @ThemeID = 0 OR ThemeID = @ThemeID ORDER BY ThemeID", dbParameters);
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
        /// The logo and launcher images (LogoID 0: all): LogoID, LogoImage, LauImage, LogoCBy, LogoMBy, LauCBy, LauMBy, ModiDate.
        /// </summary>
        public DataTable GetLauncherData(int LogoID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("LogoID", LogoID));
                // LaunMast holds the logo and launcher images in one row, so a 0 LogoID returns
                // every pair.
                return dataLibrary.FillDataTable(
                    "SELECT LogoID, LogoImage, LauImage, LogoCBy, LogoMBy, LauCBy, LauMBy, ModiDate FROM LaunMast"
                    + " WHERE @LogoID = 0 OR LogoID = @LogoID ORDER BY LogoID", dbParameters);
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
        /// Adds (LogoID 0, made by LogoCBy / LauCBY) or edits (modified by LogoMBy / LauMBy) the logo and
        /// launcher images; false when there is no such row.
        /// </summary>
        public bool EditUpdateLaucherData(Int32 LogoID, string LogoImage, string LauImage, Int32 LogoCBy, Int32 LogoMBy, Int32 LauCBY, Int32 LauMBy)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                // The argument LauCBY is bound as LauCBy, the name the insert reads; all seven
                // values go into one set for whichever statement runs.
                dbParameters.Add(new DBParameter("LogoID", LogoID));
                dbParameters.Add(new DBParameter("LogoImage", LogoImage));
                dbParameters.Add(new DBParameter("LauImage", LauImage));
                dbParameters.Add(new DBParameter("LogoCBy", LogoCBy));
                dbParameters.Add(new DBParameter("LogoMBy", LogoMBy));
                dbParameters.Add(new DBParameter("LauCBy", LauCBY));
                dbParameters.Add(new DBParameter("LauMBy", LauMBy));
                if (LogoID == 0)
                {
                    // A new row gets only the creator IDs. LogoMBy and LauMBy stay unset until the
                    // first edit, and ModiDate is stamped on both paths.
                    return dataLibrary.ExecuteNonQuery(
                        "INSERT INTO LaunMast (LogoImage, LauImage, LogoCBy, LauCBy, ModiDate) VALUES (@LogoImage, @LauImage, @LogoCBy, @LauCBy, now())",
                        dbParameters) > 0;
                }
                // Both images are replaced together on update, so a caller changing one must pass
                // the other's current value.
                return dataLibrary.ExecuteNonQuery(
                    "UPDATE LaunMast SET LogoImage = @LogoImage, LauImage = @LauImage, LogoMBy = @LogoMBy, LauMBy = @LauMBy, ModiDate = now()"
                    + " WHERE LogoID = @LogoID", dbParameters) > 0;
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
        /// The WMPRO logos: LogoType, LogoPath.
        /// </summary>
        public DataTable GetWMPROLogo()
        {
            try
            {
                return dataLibrary.FillDataTable("SELECT LogoType, LogoPath FROM WMPROLogo ORDER BY LogoType");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the path of the logo of that type, adding the type when it is new.
        /// </summary>
        public bool UpdateAdminPanelLogo(string LogoType, string Path)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("LogoType", LogoType));
                dbParameters.Add(new DBParameter("LogoPath", Path));
                // Upsert: a new type is inserted, and an existing one has its path replaced by the
                // value offered (EXCLUDED). PostgreSQL accepts ON CONFLICT (LogoType) only when
                // LogoType carries a unique index or constraint. Either branch affects one row, so
                // a successful call returns true.
                return dataLibrary.ExecuteNonQuery(
                    "INSERT INTO WMPROLogo (LogoType, LogoPath) VALUES (@LogoType, @LogoPath)"
                    + " ON CONFLICT (LogoType) DO UPDATE SET LogoPath = EXCLUDED.LogoPath", dbParameters) > 0;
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
        /// The WMPRO domains (one table): DomainID, DomainName, DomainURL.
        /// </summary>
        public DataSet GetWMPRODomain()
        {
            try
            {
                // FillDataSet rather than FillDataTable, so callers read the rows from the set's
                // first table.
                return dataLibrary.FillDataSet("SELECT DomainID, DomainName, DomainURL FROM WMPRODomain ORDER BY DomainID");
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Menu Customization

        /// <summary>
        /// The menu (ID 0: all): MenuID, MenuName, MenuDesc, MenuIcon, MenuType, MenuView, MenuOrde, CBy, MBy, MDate.
        /// </summary>
        public DataTable GetWMProMenuMast(int ID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("MenuID", ID));
                // Ordered by MenuOrde and then MenuID; in PostgreSQL, ascending order puts menus
                // with a null MenuOrde last.
                return dataLibrary.FillDataTable(
                    "SELECT MenuID, MenuName, MenuDesc, MenuIcon, MenuType, MenuView, MenuOrde, CBy, MBy, MDate FROM WMPROMenuMast"
                    + " WHERE @MenuID = 0 OR MenuID = @MenuID ORDER BY MenuOrde, MenuID", dbParameters);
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
        /// The WMPRO menus in menu order: MenuID, MenuName, MenuType, MenuView.
        /// </summary>
        public DataTable GetWMPROMenuList()
        {
            try
            {
                // Unlike GetWMProMenuMast, ties in MenuOrde are broken by name here.
                return dataLibrary.FillDataTable("SELECT MenuID, MenuName, MenuType, MenuView FROM WMPROMenuMast ORDER BY MenuOrde, MenuName");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Adds (MenuID 0, made by CBy) or edits (modified by MBy) a menu's name, description, icon and
        /// view; false when there is no such menu.
        /// </summary>
        public bool EditUpdateMenuCustomization(Int32 MenuID, string MenuName, string MenuDesc, string MenuIcon, Int32 CBy, Int32 MBy, int MenuView)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("MenuID", MenuID));
                dbParameters.Add(new DBParameter("MenuName", MenuName));
                dbParameters.Add(new DBParameter("MenuDesc", MenuDesc));
                dbParameters.Add(new DBParameter("MenuIcon", MenuIcon));
                dbParameters.Add(new DBParameter("CBy", CBy));
                dbParameters.Add(new DBParameter("MBy", MBy));
                // Neither statement writes MenuType or MenuOrde. An update keeps their stored
                // values, an insert takes whatever the table supplies, and the insert stamps no
                // date.
                dbParameters.Add(new DBParameter("MenuView", MenuView));
                if (MenuID == 0)
                {
                    // A new menu gets a name, description, icon, view and creator but no MenuID,
                    // which is left to the table.
                    return dataLibrary.ExecuteNonQuery(
                        "INSERT INTO WMPROMenuMast (MenuName, MenuDesc, MenuIcon, MenuView, CBy) VALUES (@MenuName, @MenuDesc, @MenuIcon, @MenuView, @CBy)",
                        dbParameters) > 0;
                }
                return dataLibrary.ExecuteNonQuery(
                    "UPDATE WMPROMenuMast SET MenuName = @MenuName, MenuDesc = @MenuDesc, MenuIcon = @MenuIcon, MenuView = @MenuView,"
                    + " MBy = @MBy, MDate = now() WHERE MenuID = @MenuID", dbParameters) > 0;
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

        #endregion

        #region Widgets And Layouts

        /// <summary>
        /// The widgets on the layouts of that type (1 developer, 2 subscriber), each once in its first
        /// place: WidgID, WidgName, WidgTitle, WidgThumb, WidgOrde.
        /// </summary>
        public DataTable GetWidgetList(int type)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("LayoType", type));
                // Inner joins take each layout of the type to its widget links and then to the
                // widget, dropping links to a missing widget. GROUP BY folds a widget used in
                // several layouts, or several times, into one row with its lowest WidgOrde, and
                // ORDER BY 5 sorts on that column. Example: widget 3 at place 2 in one layout and
                // place 1 in another gives one row for widget 3 with WidgOrde 1.
                return dataLibrary.FillDataTable(
                    "SELECT w.WidgID, w.WidgName, w.WidgTitle, w.WidgThumb, MIN(lw.WidgOrde) AS WidgOrde FROM LayoMast l"
                    + " JOIN LayoWidg lw ON lw.LayoID = l.LayoID JOIN WidgetMaster w ON w.WidgID = lw.WidgID WHERE l.LayoType = @LayoType"
                    + " GROUP BY w.WidgID, w.WidgName, w.WidgTitle, w.WidgThumb ORDER BY 5, w.WidgID", dbParameters);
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
        /// The widget (WidgetID 0: all): WidgID, WidgName, WidgTitle, WidgSett, WidgThumb, CBy, MBy, MDate.
        /// </summary>
        public DataTable GetWidget(int WidgetID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("WidgID", WidgetID));
                // WidgSett is returned here but not by GetWidgetList.
                return dataLibrary.FillDataTable(
                    "SELECT WidgID, WidgName, WidgTitle, WidgSett, WidgThumb, CBy, MBy, MDate FROM WidgetMaster"
                    + " WHERE @WidgID = 0 OR WidgID = @WidgID ORDER BY WidgID", dbParameters);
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
        /// Adds (WidgetID 0, made by CBy) or edits (modified by MBy) a widget; false when there is no such widget.
        /// A new widget without a name takes its title as name; an edit without a name keeps the name.
        /// </summary>
        public bool SaveWidgetMaster(WidgetMaster WidgetMasterInfo)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("WidgID", WidgetMasterInfo.WidgetID));
                // Name rule: only a new widget with a null name falls back to its title. For an
                // edit, a null name reaches the update, whose COALESCE keeps the stored name; an
                // empty string is not null and is written as it is.
                dbParameters.Add(new DBParameter("WidgName", WidgetMasterInfo.WidgetID == 0 && WidgetMasterInfo.WidgetName == null
                    ? WidgetMasterInfo.WidgetTitle : WidgetMasterInfo.WidgetName));
                dbParameters.Add(new DBParameter("WidgTitle", WidgetMasterInfo.WidgetTitle));
                dbParameters.Add(new DBParameter("WidgSett", WidgetMasterInfo.WidgetSetting));
                dbParameters.Add(new DBParameter("WidgThumb", WidgetMasterInfo.WidgetThumb));
                dbParameters.Add(new DBParameter("CBy", WidgetMasterInfo.CBy));
                dbParameters.Add(new DBParameter("MBy", WidgetMasterInfo.MBy));
                if (WidgetMasterInfo.WidgetID == 0)
                {
                    return dataLibrary.ExecuteNonQuery(
                        "INSERT INTO WidgetMaster (WidgName, WidgTitle, WidgSett, WidgThumb, CBy) VALUES (@WidgName, @WidgTitle, @WidgSett, @WidgThumb, @CBy)",
                        dbParameters) > 0;
                }
                // Title, settings and thumbnail are overwritten on every edit, even with null,
                // unlike the name.
                return dataLibrary.ExecuteNonQuery(
                    "UPDATE WidgetMaster SET WidgName = COALESCE(@WidgName, WidgName), WidgTitle = @WidgTitle, WidgSett = @WidgSett,"
                    + " WidgThumb = @WidgThumb, MBy = @MBy, MDate = now() WHERE WidgID = @WidgID", dbParameters) > 0;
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
        /// Adds (WidgetID 0, named by its title, made by CBy) or edits (modified by MBy) a widget's title,
        /// settings and preview image; false when there is no such widget.
        /// </summary>
        public bool EditUpdateWidgetSettings(Int32 WidgetID, string WidgetTitle, string WidgetSetting, Int32 CBy, Int32 MBy, string WidgetThumb)
        {
            // WidgetName is left as the type gives it, so SaveWidgetMaster's null-name rule
            // decides the name of a new widget and whether an edit keeps the old one.
            WidgetMaster widget = new WidgetMaster();
            try
            {
                widget.WidgetID = WidgetID;
                widget.WidgetTitle = WidgetTitle;
                widget.WidgetSetting = WidgetSetting;
                widget.WidgetThumb = WidgetThumb;
                widget.CBy = CBy;
                widget.MBy = MBy;
                return SaveWidgetMaster(widget);
            }
            catch
            {
                throw;
            }
            finally
            {
                widget = null;
            }
        }

        /// <summary>
        /// All layouts: Tables[0] LayoID, LayoName, LayoType, IsPreset, CBy, MBy, MDate; Tables[1] their
        /// widgets LayoID, WidgID, WidgName, WidgTitle, WidgOrde.
        /// </summary>
        public DataSet GetLayout()
        {
            try
            {
                // Shares the query pair of GetLayouts; false means no preset filter.
                return GetLayouts(false);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Adds (LayoutID 0, made by CBy) or edits (modified by MBy) a layout and sets its widgets to
        /// WidgetIDs in that order; false when there is no such layout.
        /// </summary>
        public bool SaveLayoutMaster(Layout_AppConfig_Master lay_appconfig_master)
        {
            DBParameters dbParameters = new DBParameters();
            IDbTransaction transaction = null;
            try
            {
                // Kept in a local because an insert replaces it with the generated key, which the
                // widget links below need.
                int layoID = lay_appconfig_master.LayoutID;
                dbParameters.Add(new DBParameter("LayoID", layoID));
                dbParameters.Add(new DBParameter("LayoName", lay_appconfig_master.LayoutName));
                dbParameters.Add(new DBParameter("LayoType", lay_appconfig_master.LayoutType));
                dbParameters.Add(new DBParameter("IsPreset", lay_appconfig_master.IsPreset));
                dbParameters.Add(new DBParameter("CBy", lay_appconfig_master.CBy));
                dbParameters.Add(new DBParameter("MBy", lay_appconfig_master.MBy));
                // Every statement that follows passes this transaction, so the master row and its
                // links are written together or not at all.
                transaction = dataLibrary.Connection.BeginTransaction();
                if (layoID == 0)
                {
                    // RETURNING LayoID makes the insert yield the new key, read through
                    // ExecuteScalar and converted to int.
                    layoID = Convert.ToInt32(dataLibrary.ExecuteScalar(
                        "INSERT INTO LayoMast (LayoName, LayoType, IsPreset, CBy) VALUES (@LayoName, @LayoType, @IsPreset, @CBy) RETURNING LayoID",
                        dbParameters, transaction));
                }
                else if (dataLibrary.ExecuteNonQuery(
                    "UPDATE LayoMast SET LayoName = @LayoName, LayoType = @LayoType, IsPreset = @IsPreset, MBy = @MBy, MDate = now()"
                    + " WHERE LayoID = @LayoID", dbParameters, transaction) == 0)
                {
                    // The update matched no layout, so the transaction is rolled back before any
                    // link is touched and false is returned.
                    transaction.Rollback();
                    transaction = null;
                    return false;
                }
                // A fresh parameter set holds only the key. The old links are all deleted and the
                // new list is written, so the layout's links are replaced, not merged.
                dbParameters = new DBParameters();
                dbParameters.Add(new DBParameter("LayoID", layoID));
                dataLibrary.ExecuteNonQuery("DELETE FROM LayoWidg WHERE LayoID = @LayoID", dbParameters, transaction);
                // A null list is read as empty, which leaves the layout with no widgets.
                int[] widgIDs = lay_appconfig_master.WidgetIDs ?? new int[0];
                for (int index = 0; index < widgIDs.Length; index++)
                {
                    dbParameters = new DBParameters();
                    dbParameters.Add(new DBParameter("LayoID", layoID));
                    dbParameters.Add(new DBParameter("WidgID", widgIDs[index]));
                    // Places are 1-based array positions. Example: WidgetIDs {9, 4, 9} writes (9,
                    // 1), (4, 2) and (9, 3), so a repeated ID gets a row for each occurrence.
                    dbParameters.Add(new DBParameter("WidgOrde", index + 1));
                    dataLibrary.ExecuteNonQuery("INSERT INTO LayoWidg (LayoID, WidgID, WidgOrde) VALUES (@LayoID, @WidgID, @WidgOrde)", dbParameters, transaction);
                }
                // Commits only after the master row and every link are written; an exception
                // anywhere before this goes to the catch and is rolled back.
                transaction.Commit();
                return true;
            }
            catch
            {
                // The transaction is null when the failure came before BeginTransaction returned,
                // and then there is nothing to roll back.
                if (transaction != null) transaction.Rollback();
                throw;
            }
            finally
            {
                dbParameters = null;
                transaction = null;
            }
        }

        /// <summary>
        /// Makes a preset layout of the widget template (WidgTempMast, WidgTempMapp): named as the
        /// template, with its widgets in their first order.
        /// </summary>
        public void InsertLayoutTemplate(Int32 TempId)
        {
            DBParameters dbParameters = new DBParameters();
            IDbTransaction transaction = null;
            try
            {
                dbParameters.Add(new DBParameter("TempID", TempId));
                transaction = dataLibrary.Connection.BeginTransaction();
                // The insert copies the template's name and marks the layout preset, leaving
                // LayoType unset. When no template has the ID, the SELECT yields no row and
                // nothing is inserted, and a null result skips the widget copy.
                object layoID = dataLibrary.ExecuteScalar(
                    "INSERT INTO LayoMast (LayoName, IsPreset) SELECT TempName, true FROM WidgTempMast WHERE TempID = @TempID RETURNING LayoID",
                    dbParameters, transaction);
                if (layoID != null)
                {
                    // LayoID joins TempID in the same parameter set, since the copy needs both.
                    dbParameters.Add(new DBParameter("LayoID", layoID));
                    // GROUP BY WidgID keeps each widget once, and ROW_NUMBER renumbers them from 1
                    // by their lowest template order, ties broken by WidgID. Example: mappings W5
                    // at 3, W2 at 1 and W5 at 2 give W2 place 1 and W5 place 2.
                    dataLibrary.ExecuteNonQuery(
                        "INSERT INTO LayoWidg (LayoID, WidgID, WidgOrde) SELECT @LayoID, WidgID, ROW_NUMBER() OVER (ORDER BY MIN(WidgOrde), WidgID)"
                        + " FROM WidgTempMapp WHERE TempID = @TempID GROUP BY WidgID", dbParameters, transaction);
                }
                // Commits also when the template was missing, in which case nothing was written.
                transaction.Commit();
            }
            catch
            {
                // Same guard: the rollback runs only once a transaction has been begun.
                if (transaction != null) transaction.Rollback();
                throw;
            }
            finally
            {
                dbParameters = null;
                transaction = null;
            }
        }

        /// <summary>
        /// The preset layouts, as GetLayout gives them.
        /// </summary>
        public DataSet GetPresetLayoutData()
        {
            try
            {
                // True limits both tables to preset layouts.
                return GetLayouts(true);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Layouts (only preset ones when presetOnly) and their widgets, as two tables.
        /// </summary>
        private DataSet GetLayouts(bool presetOnly)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("PresetOnly", presetOnly));
                // Two statements separated by a semicolon fill the set's two tables in order. The
                // test IsPreset OR NOT @PresetOnly is true for every row when presetOnly is false,
                // and reduces to IsPreset when it is true; a null IsPreset then counts as not
                // preset. The second query filters on the joined layout in the same way, so the
                // link table covers the same layouts, and its inner join to WidgetMaster drops
                // links to missing widgets.
                return dataLibrary.FillDataSet(
                    "SELECT LayoID, LayoName, LayoType, IsPreset, CBy, MBy, MDate FROM LayoMast WHERE IsPreset OR NOT @PresetOnly ORDER BY LayoID;"
                    + " SELECT lw.LayoID, lw.WidgID, w.WidgName, w.WidgTitle, lw.WidgOrde FROM LayoWidg lw JOIN LayoMast l ON l.LayoID = lw.LayoID"
                    + " JOIN WidgetMaster w ON w.WidgID = lw.WidgID WHERE l.IsPreset OR NOT @PresetOnly ORDER BY lw.LayoID, lw.WidgOrde", dbParameters);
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

        #endregion
    }
}
