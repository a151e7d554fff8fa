using System;
using System.Data;
using Bralerio.Shared;
using Bralerio.Shared.VMGold.MF;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.MF
{
    /// <summary>
    /// The mutual-fund common library's data access.
    /// </summary>
    public interface ICommonLibDAL
    {
        #region Holidays

        DataTable GetHoliday();
        DateTime CheckDate(DateTime sipNextDate, int fundID, DataTable holidayDateTable);
        DateTime CheckDate(DateTime sipNextDate, int fundID, DataTable holidayDateTable, bool isConsiderSaturdaySundayHoliday);

        #endregion

        #region Part B2

        // Fund and market info, watch list
        DataTable GetFundFactSheet(DBParameters param);
        DataTable GetExchangeSchemesDetails(string[] exchScheISINs);
        DataTable GetSensexNiftyData();
        bool DeleteWatchListFund(int fundID, int userID);

        // Other-investment banks
        DataTable GetBankDetailsForOtherInvestment();
        void SaveBankForOtherInvestment(string issuedByName);
        void DeleteBankFromOtherInvestment(int issueByID);

        // Book-profit / stop-loss widget
        DataSet GetDataForBookProfitStopLossWidget();
        void SaveBookProfitStopLossDataForWidget(DBParameters parameters);

        // Scheduled reports
        int SaveScheduleReportMangData(DBParameters param);
        DataSet GetScheduleReportMangData(DBParameters param);
        bool CheckScheduledLinkStatus(DBParameters param);

        // Report mail-back queue
        int ValidateTransCountForComprehensivePortfolio(int ifaID, string ifaEmailID, string custEmailID, bool isGroupWise,
            string paraValue, string paraOthers, int creaBy, int reportID, DataView dvCustomers, DateTime transUpto,
            string provRedXMLForm, bool ispdf, DataTable dtMailingList, bool IsEmail);
        int ValidateTransCountForSystranlist(int ifaID, string ifaEmailID, string custEmailID, bool isGroupWise,
            string paraValue, string paraOthers, int creaBy, int reportID, string whereclause, int trantypeid);
        int ValidateTransCountForProfLossFolioist(int ifaID, string ifaEmailID, string custEmailID, bool isGroupWise,
            string paraValue, string paraOthers, int creaBy, int reportID, string whereclause, int count);
        DataTable GetDataForComprehensivePortfolioChart();
        void UpdateReportMailBackStatus(int mailBackID, char status, string reportFileName);

        // Report options and output
        DataTable GetReportOptions(int MenuID);
        bool SaveReportOptions(DataTable dtRepoOptions);
        DataTable GetLetterHead_Subbroker(int UserID, string Type);
        DataTable GetPDFPassword(int GrouID, int MembID);

        // Onboarding and eKYC
        DataSet GetIFSCCityData(string Type, string SearchText);
        DataTable GetCityStateDeta(int Pincode);
        DataSet GetEkycPassword(DBParameters parameter);
        DataSet SaveEkycDetails(DBParameters parameter);
        DataSet GetIFAIsRegistered(DBParameters parameter);
        bool IsMembBSERegistrar(int membID);

        // Risk profile
        DataSet RiskProfileDetailsGet(DBParameters param);
        bool RiskProfileDetailsUpdate(DataTable dtRiskProfile);

        // Financial health check
        DataSet GetInvestorDataforHealthCheck();
        bool SaveHealthCheckData(DBParameters param);

        // Banners
        DataTable GetBannerDeta(int ID);
        bool EditUpdateBannerDeta(Int32 BannerID, string BannerName, string BannerDesc, string BannerType,
            int MenuID, string URL, string BanerImage, Int32 SystemBanner, Int32 CBy, Int32 MBy);
        void DeleteBannerDetail(Int32 BannerID);

        // Posters
        DataTable GetPosterDeta(Int32 PosterID);
        bool EditUpdatePosterMaster(Int32 PosterID, string PosterDesc, string PosterImage, Int32 SystemPoster, Int32 CBy, Int32 MBy);
        void DeletePosterDetail(Int32 PosterID);

        // Theme master, logos, launcher, domain
        DataTable GetThemeMasterData(int ID);
        DataTable GetLauncherData(int LogoID);
        bool EditUpdateLaucherData(Int32 LogoID, string LogoImage, string LauImage, Int32 LogoCBy, Int32 LogoMBy, Int32 LauCBY, Int32 LauMBy);
        DataTable GetWMPROLogo();
        bool UpdateAdminPanelLogo(string LogoType, string Path);
        DataSet GetWMPRODomain();

        // Menu customisation
        DataTable GetWMProMenuMast(int ID);
        DataTable GetWMPROMenuList();
        bool EditUpdateMenuCustomization(Int32 MenuID, string MenuName, string MenuDesc, string MenuIcon, Int32 CBy, Int32 MBy, int MenuView);

        // Widgets and layouts
        DataTable GetWidgetList(int type);
        DataTable GetWidget(int WidgetID);
        bool SaveWidgetMaster(WidgetMaster WidgetMasterInfo);
        bool EditUpdateWidgetSettings(Int32 WidgetID, string WidgetTitle, string WidgetSetting, Int32 CBy, Int32 MBy, string WidgetThumb);
        DataSet GetLayout();
        bool SaveLayoutMaster(Layout_AppConfig_Master lay_appconfig_master);
        void InsertLayoutTemplate(Int32 TempId);
        DataSet GetPresetLayoutData();

        // Devices and messaging log
        void UpdateDeviceGCMID(DBParameters param);
        void UpdateAdvisorDeviceID(DBParameters param);
        DataTable GetDeviceIdOfAdvisor(int UserID);
        void SaveWhatsAppLog(DBParameters param);

        // SOA requests
        string AddSOARequest(DBParameters param);
        DataTable GetSOARequestStatus(DBParameters param);
        DataSet GetSOARequestLogiDeta(DBParameters param);

        // CAMS360 security answers
        DataTable GetCAMS360SecurityAnswers();
        bool SaveCAMS360SecurityAnswers(DataSet cams);

        // External storage and import passwords
        bool UpdateGoogleDriveConfigured(bool isGDriveConfigured, int UserID);
        DataSet GetAWSData(DBParameters dbparameter);
        DataTable GetImportFilePassword(int IFAID);

        #endregion
    }
}
