/*
 * Declares the data-access contract the mutual-fund common library works through;
 * CommonLibDALFactory.GetCommonLibDAL hands out the CommonLibDAL implementation built on the
 * caller's DataLib. Members are grouped by region: holidays and content; NAV, XIRR, FIFO and
 * systematic transactions; mail, advisors, usage and SIPs; then metadata, loads, brokerage and
 * form locks. Results come back as DataTable, DataSet or DataRow, so callers read columns by name
 * and the compiler does not check them. Many members take a DBParameters bag instead of typed
 * arguments. A few take an IDbTransaction so they can run inside a transaction the caller opened
 * and still owns.
 */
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

        /// <summary>
        /// Returns a DataTable of the kind the CheckDate overloads take as holidayDateTable, so a
        /// caller can load it once and pass it to many date checks.
        /// </summary>
        DataTable GetHoliday();
        DateTime CheckDate(DateTime sipNextDate, int fundID, DataTable holidayDateTable);
        /// <summary>
        /// Same as the overload above, with one extra flag on whether Saturday and Sunday count as
        /// holidays. The shorter overload leaves that choice to the implementation.
        /// </summary>
        DateTime CheckDate(DateTime sipNextDate, int fundID, DataTable holidayDateTable, bool isConsiderSaturdaySundayHoliday);

        #endregion

        #region Reports, App Content and Investor Services

        // Fund and market info, watch list
        DataTable GetFundFactSheet(DBParameters param);
        /// <summary>
        /// Takes the ISINs as an array, so one call can cover many schemes.
        /// </summary>
        DataTable GetExchangeSchemesDetails(string[] exchScheISINs);
        DataTable GetSensexNiftyData();
        bool DeleteWatchListFund(int fundID, int userID);

        // Other-investment banks
        DataTable GetBankDetailsForOtherInvestment();
        void SaveBankForOtherInvestment(string issuedByName);
        void DeleteBankFromOtherInvestment(int issueByID);

        // Book-profit / stop-loss widget
        DataSet GetDataForBookProfitStopLossWidget();
        /// <summary>
        /// Takes its values as a DBParameters bag, like many members in this contract. The
        /// parameter names an implementation reads are matched only at run time, so a misspelt name
        /// is not caught by the compiler.
        /// </summary>
        void SaveBookProfitStopLossDataForWidget(DBParameters parameters);

        // Scheduled reports
        int SaveScheduleReportMangData(DBParameters param);
        DataSet GetScheduleReportMangData(DBParameters param);
        bool CheckScheduledLinkStatus(DBParameters param);

        // Report mail-back queue
        int ValidateTransCountForComprehensivePortfolio(int ifaID, string ifaEmailID, string custEmailID, bool isGroupWise,
            string paraValue, string paraOthers, int creaBy, int reportID, DataView dvCustomers, DateTime transUpto,
            string provRedXMLForm, bool ispdf, DataTable dtMailingList, bool IsEmail);
        /// <summary>
        /// Shares its leading parameters with the other ValidateTransCount members. Its last int is
        /// trantypeid, where ValidateTransCountForProfLossFolioist takes count in the same
        /// position.
        /// </summary>
        int ValidateTransCountForSystranlist(int ifaID, string ifaEmailID, string custEmailID, bool isGroupWise,
            string paraValue, string paraOthers, int creaBy, int reportID, string whereclause, int trantypeid);
        int ValidateTransCountForProfLossFolioist(int ifaID, string ifaEmailID, string custEmailID, bool isGroupWise,
            string paraValue, string paraOthers, int creaBy, int reportID, string whereclause, int count);
        DataTable GetDataForComprehensivePortfolioChart();
        /// <summary>
        /// The status travels as a single char, not as a string or an enum.
        /// </summary>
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
        /// <summary>
        /// Int32 and int are the same type, System.Int32. The ten arguments mix adjacent strings
        /// (name, description, type, URL, image), so their order has to match this list exactly.
        /// </summary>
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
        /// <summary>
        /// Four Int32 user IDs sit in a row (LogoCBy, LogoMBy, LauCBY, LauMBy), and any two can be
        /// swapped without a compile error.
        /// </summary>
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
        /// <summary>
        /// Takes a WidgetMaster object, and SaveLayoutMaster takes a Layout_AppConfig_Master, both
        /// from the Bralerio.Shared.VMGold.MF namespace imported above.
        /// </summary>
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
        /// <summary>
        /// Takes a whole DataSet, where GetCAMS360SecurityAnswers returns a single DataTable.
        /// </summary>
        bool SaveCAMS360SecurityAnswers(DataSet cams);

        // External storage and import passwords
        bool UpdateGoogleDriveConfigured(bool isGDriveConfigured, int UserID);
        DataSet GetAWSData(DBParameters dbparameter);
        DataTable GetImportFilePassword(int IFAID);

        #endregion

        #region NAV, XIRR, FIFO, Fund Returns and Systematic Transactions

        /// <summary>
        /// The object parameter accepts any value at compile time. Its type is only checked by the
        /// implementation, and the same holds for GetNAVTickerData, GetMasterRow, GetRecoFund,
        /// DeleteModelDetail and GetAumReconciliationSummary.
        /// </summary>
        DataTable GetNAVTicker(object userID);
        /// <summary>
        /// GetCWPNAV takes the same three parameters but returns a string instead of a double.
        /// </summary>
        double GetNAV(int fundID, DateTime transactionDate, double NAV);
        /// <summary>
        /// Runs inside the caller's open transaction, and the caller keeps the commit or rollback.
        /// The result is an object, so the caller converts it.
        /// </summary>
        object GetNAVOfSpecificDay(IDbTransaction trans, int fundID, DateTime navDate);
        DateTime GetLastNAVDate();
        void SetAppDBName(string appDBName);
        DataTable GetUserSettings(int userID, int applID);

        /// <summary>
        /// This is the first of seventeen GetXIRR overloads, which differ only in their parameter
        /// lists. Many share leading bool and int positions, so compare the whole list to see which
        /// overload a call binds to. For example, (true, 5, 1000.0, type, 3) binds to the
        /// fundCateID overload, and (true, 5, 1000.0, type, false) binds to the showAllTransactions
        /// one.
        /// </summary>
        DataTable GetXIRR(bool isConsiderRecentTransactions, int amcID, int folioID, int fundID, double marketValue);
        DataTable GetXIRR(bool isConsiderRecentTransactions, int amcID, int folioID, int fundID, double marketValue, int tranTypeID);
        DataTable GetXIRR(bool isConsiderRecentTransactions, int amcID, int folioID, int fundID, double marketValue, DateTime tillDate);
        DataTable GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR);
        /// <summary>
        /// The second bool is ignoreRedeemedUnits here and in the membersID overload, but
        /// includeRedeemedUnits in the fundType and foliID overloads. By name, true means the
        /// opposite between them.
        /// </summary>
        DataTable GetXIRR(bool isConsiderRecentTransactions, bool ignoreRedeemedUnits, int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, DateTime tillDate);
        DataTable GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, int fundCateID);
        DataTable GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, bool showAllTransactions);
        DataTable GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, DateTime tillDate);
        DataTable GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, DateTime tillDate, int fundCateID);
        /// <summary>
        /// Identical to the groupMemberID overload above except that members come as one string.
        /// Passing a string instead of an int selects this overload.
        /// </summary>
        DataTable GetXIRR(bool isConsiderRecentTransactions, bool ignoreRedeemedUnits, string membersID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, DateTime tillDate);
        DataTable GetXIRR(bool isConsiderRecentTransactions, bool includeRedeemedUnits, int memberID, char fundType, int fundTypeID, Bralerio.Shared.VMGold.MF.XIRRType xirrType, DateTime tillDate);
        DataTable GetXIRR(bool isConsiderRecentTransactions, bool includeRedeemedUnits, int memberID, char fundType, int fundTypeID, Bralerio.Shared.VMGold.MF.XIRRType xirrType, DateTime tillDate, int fundClasID);
        DataTable GetXIRR(int ID, bool isGroupWise, DateTime transactionsUpto, int groupMembID, char type);
        DataTable GetXIRR(int ID, bool isGroupWise, DateTime transactionsUpto, int groupMembID, char type, int fundCateID);
        /// <summary>
        /// foliIDs and fundIDs are adjacent strings, and so are membID, groupID and fundCateID as
        /// ints. A swap compiles unnoticed.
        /// </summary>
        DataTable GetXIRR(string foliIDs, string fundIDs, int membID, int groupID, int fundCateID, DateTime transactionUpto, bool ignoreRedeemedUnits, int type);
        DataTable GetXIRR(bool isConsiderRecentTransactions, bool includeRedeemedUnits, int foliID, int fundID, int membID, int grouID, DateTime tranDateUpto, DataTable dtTempFolioFund);
        /// <summary>
        /// tillDate comes before startDate, so passing dates in start-then-end order compiles and
        /// reverses the range.
        /// </summary>
        DataTable GetXIRR(bool ignoreRedeemedUnits, int amcID, int folioID, int fundID, int grouID, int membID, DateTime tillDate, DateTime startDate, int fundCateID);

        DataSet GetInwardOutwardData(int foliId, int fundId, DateTime tranDate);
        DataTable GetSIPRecordDatedTransaction(int foliId, int fundId, DateTime tranDate, decimal amount);
        DataTable CalculateFIFO(int folioID, int fundID, DateTime tranDate);
        decimal GetAvailableUnits(int amcID, int fundID, int foliID, DateTime transactionDate, int tranID, decimal availableUnits);

        DataTable GetFundReturnsInformation();
        void UpdateFundReturns(DataTable fundReturns);
        /// <summary>
        /// The ref decimal must be assigned before the call, and the implementation can overwrite
        /// it. That gives the caller a second result beside the returned table.
        /// </summary>
        DataTable GetAvgCostTransactions(int folioID, int fundID, DateTime transactionsUpTo, ref decimal AvgCostUnits);

        /// <summary>
        /// The overload below omits isCalledFromSIPPosting; otherwise the two take the same
        /// parameters.
        /// </summary>
        DataRow CreateInwardTransactionRow(DataTable inwardTable, Bralerio.Shared.DBParameters dbParameters, decimal nav, DateTime tranDate, bool isSTP, bool isCalledFromSIPPosting);
        DataRow CreateInwardTransactionRow(DataTable inwardTable, Bralerio.Shared.DBParameters dbParameters, decimal nav, DateTime tranDate, bool isSTP);
        /// <summary>
        /// nettNAV and nav are adjacent decimals, and swapping them compiles.
        /// </summary>
        DataRow CreateOutwardTransactionRow(DataTable outwardTable, Bralerio.Shared.DBParameters dbParameters, decimal nettNAV, decimal nav, bool isSTP, DateTime tranDate, DataTable fifoData);
        /// <summary>
        /// Returns a DBParameters bag rather than a bool, as CheckTransactionUniqueValidation and
        /// the brokerage members also do.
        /// </summary>
        Bralerio.Shared.DBParameters CheckUniqueValidation(DataRow transactionRow);
        decimal CalculateNettNAVForSWP(decimal nav, decimal exitLoad);
        decimal CalculateAmount(decimal units, decimal nettNAV);
        /// <summary>
        /// Argument order differs between these helpers. CalculateNettNAVForSWP takes nav first and
        /// exitLoad second, while CalculateWithdrawlUnits takes amount, then exitLoad, then nav
        /// last.
        /// </summary>
        decimal CalculateWithdrawlUnits(decimal amount, decimal exitLoad, decimal nav);
        DateTime GetTransactionDate(DateTime nextDate, DateTime planStartDate);
        #endregion

        #region Mail, Advisors, App Usage, Transactions and SIPs

        DataSet GetMailText(Bralerio.Shared.DBParameters parameters);
        void SaveMailText(Bralerio.Shared.DBParameters parameters);
        DataSet GetIntimationMailText(Bralerio.Shared.DBParameters parameters);
        DataSet GetSerRequMailText(Bralerio.Shared.DBParameters parameters);
        DataTable GetMultipleEmailIDForMail(int UserID);
        DataSet SMSEmailExhaustAlert();
        DataTable GetLoginIFAID(string userEmail);
        DataTable GetLoginIFADBName(int ifaDbID);
        /// <summary>
        /// Overloaded further down with GetIFADBName(int), which returns a DataTable. The argument
        /// type chooses both the lookup and the return type.
        /// </summary>
        string GetIFADBName(string emaiID);
        string GetDBKey(int IFAID, string IFAEmail);
        /// <summary>
        /// Both paths are strings, so swapping backPath and restorePath compiles.
        /// </summary>
        bool CreateNewDataBase(string backPath, string restorePath);
        bool IsLockedDWTDataUpdateMode(Bralerio.Shared.DBParameters parameters);
        string GetIFADBNameForMobile(int IFAID);
        /// <summary>
        /// Each of these mobile members takes the database to use as the DBUsed string on every
        /// call.
        /// </summary>
        string GetPasswordForMobile(int GroupID, string DBUsed);
        DataTable GetMobileInvite(int GroupID, string DBUsed);
        string GetMobilesmsLogo(int ID, string DBUsed);
        string GetMobilesmsLogoName(int ID, string DBUsed);
        DataTable GetGroupheadDetailsForApp(int GrouID);
        DataTable GetGroupHeadData(int GrouID);
        bool AllDetailWMPROMenuLogSave(DataTable dtMenuLog);
        bool WMPROLogiLogSave(DataTable dtMenuLogiLog);
        DataTable GetLoginRecords();
        DataTable GetAppUsageCountDetail(string pCategory, int pNoofDays);
        DataTable GetAppUsageMenuDetail(int pGrouID);
        DataTable GetAppUsageLIQuotesUserDetails(int QuotID);
        DataTable GetUserwiseUsageHist(int GrouID);
        DataTable GetFeatwiseUsageLog(Int32 MenuId, string MenuType);
        DataTable GetMostAcceFeature();
        DataTable GetMostAcceFeatureDrill1(Int32 MenuId, string MenuType);
        DataTable GetAppChatInitCount();
        DataTable GetAppChatInitDrill1(int pNoofDays);
        DataTable GetBannerClickCount();
        DataTable GetBannerClickDrill1Count(int pNoofDays);
        bool DownloadsSave(DataTable dtdownloadsQuote);
        DataTable GetDownloadsData(int docuId, int GrouID);
        DataSet GetSubscriptionDetails(int IFAID);
        DataSet AddonModulesGet(Bralerio.Shared.DBParameters param);
        bool AddonTrialModuleSave(DataTable dtAddon);
        bool UpdateNewModulesReminderDate(Bralerio.Shared.DBParameters param);
        void SaveFOIFAAppReneLog(Bralerio.Shared.DBParameters parameters);
        DataTable GetCAMPSExpiryDetail();
        DataSet GetHomePageAlertData(Bralerio.Shared.DBParameters param);
        DataTable GetUpdatedVersionDetails(Bralerio.Shared.DBParameters parameters);
        bool UpdateVersionViewStatus(int IFAID);
        string GetWMPROLatestModiDate();
        bool UpdatePrivacyPolicyStatus(Bralerio.Shared.DBParameters param);
        DataSet GetCommonFilterData(Bralerio.Shared.DBParameters param);
        /// <summary>
        /// Takes an array of rows rather than a DataTable.
        /// </summary>
        void MarkAsNotDuplicate(DataRow[] transactions);
        bool UpdateTransactionData(Bralerio.Shared.DBParameters param);
        DataSet GetAumReconciliationSummary(Object DistId);
        bool DeleteAUMMisMatchData(DataTable dtTranDeta);
        bool FreezeFolios(DataTable dtTranDeta);
        bool UpdateTransactions(DataTable dtTranDeta);
        DataSet ARNCorrectionGet(Bralerio.Shared.DBParameters dbparam);
        bool ARNCorrectionUpdate(Bralerio.Shared.DBParameters dbparam);
        bool ARNCorrectionDelete(Bralerio.Shared.DBParameters dbparam);
        DataSet ArnCorrectiontransactiondetails(Bralerio.Shared.DBParameters dbparam);
        bool ARNCorrectionUpdateTrans(Bralerio.Shared.DBParameters dbparam);
        /// <summary>
        /// Fund ID comes before folio ID here and in CheckDuplicateRec. CalculateFIFO,
        /// GetAverageCost and GetAvgCostTransactions put the folio first. Both are ints, so a swap
        /// compiles silently.
        /// </summary>
        decimal GetBalanceUnits(int fundID, int folioID, decimal CBUnits, decimal BalanceUnit, DateTime transactionDate);
        decimal GetBalanceUnitsBeforeDividend(int membID, int foliID, int fundID, DateTime diviDate);
        string GetCWPNAV(int fundID, DateTime transactionDate, double NAV);
        /// <summary>
        /// Returns a double, while GetAvgCostTransactions hands back its average through a decimal.
        /// </summary>
        double GetAverageCost(int folioID, int fundID, DateTime transactionsUpTo);
        /// <summary>
        /// Date is a DateTime but StartDate at the end is a string, so the caller formats it.
        /// Boolean and bool are the same type.
        /// </summary>
        DataSet PairingSwtOutSwtIn(int Membid, DataTable dtFolio, DateTime Date, Boolean IsNotRedeemed, bool isGroupWise, int groupID,
            int FlagCategoryType, bool IncludeRedeemedUnits, int fundCateID, string StartDate);
        bool HealthInsuQuote(DataTable dtHealInsuQuote);
        /// <summary>
        /// Takes the same DataTable type as HealthInsuQuote but returns an int where that one
        /// returns a bool.
        /// </summary>
        int InsertHealthInsuQuote(DataTable dtHealInsuQuote);
        DataSet GetHealQuoteMemb(int GrouID);
        DataSet GetInwardOutwardTransForActiveSIP(int foliID, int fundID, DateTime sipEndDate);
        bool UpdateSystematicID(Bralerio.Shared.DBParameters param);
        /// <summary>
        /// Takes the same (ceaseDate, sipID) pair as DeleteSIPTransactions.
        /// </summary>
        DataSet GetSIPTransactions(DateTime ceaseDate, int sipID);
        void DeleteSIPTransactions(DateTime ceaseDate, int sipID);
        /// <summary>
        /// lastDebitDate is a string, although the neighbouring SIP members pass dates as DateTime.
        /// </summary>
        void UpdateSIPAsCeased(int sipID, string lastDebitDate, bool isSIPCeased);
        void GetUpdateMappSIPTrans(int TranID, int sipID, string Type);
        bool UpdateSIPMapping(int sipID);
        /// <summary>
        /// Runs inside the caller's transaction. The two upload log IDs are strings, while the
        /// other IDs are ints.
        /// </summary>
        void UpdateSIPMappedData(IDbTransaction trans, int sipID, int foliID, int fundID, string sipMasterUploadFileLogID, string tranUploadFileLogID);
        DataRow GetMasterRow(object quotationID);
        int SaveModelPortFolio(DataRow detailRow, DataSet detailData);
        DataTable GetModelPortFolio(int ModelId);
        bool DeleteModelDetail(Object ModelID);
        void SaveRecommendedFunds(DataTable dtSaveRecommended);
        DataSet GetRecoFund(object RecodFundID);
        void DeleteRecommendedFund(DataTable dtDeleteRecommended);
        DataTable GetAMCListInfo(string AMCName);
        DataTable GetGroupMembersTable(DataView dvGroups, DataView dvMembers);
        DataTable GetProductCategory(int productId);
        /// <summary>
        /// poliKey is a long, the one 64-bit key in this contract.
        /// </summary>
        DataTable GetCashOutTillDate(long poliKey, bool isVMProPolicy, DateTime tillDate);

        #endregion

        #region Metadata, Loads, Brokerage, Entry Checks and Form Locks

        DataTable GetCurrentDBVersion();
        /// <summary>
        /// Version parts are bytes, 0 to 255. Casting a larger int in an unchecked context wraps,
        /// so 256 arrives as 0.
        /// </summary>
        DataTable GetMinDBVersion(byte applMajorVer, byte applMinorVer, byte applBuildVersion);
        string GetCurrentCheckSum();
        string GetCheckSumData();
        DataTable GetServerHostName();
        DataRow GetSchemeData(int schemeId);
        DataRow GetSchemeData(string scheInfo);
        void SaveSchemeData(string scheInfo, string otheInfo, Bralerio.Shared.VMGold.LicenseType licenseType);
        DataSet GetTheme();
        bool SaveTheme(DataTable themeTable);
        DataTable GetLetterHead();
        DataTable GetNextDayNAV(int fundID, DateTime transactionDate);
        DataTable GetLatestInwardTranDateAndNAV(int fundID, int folioID);
        DataTable GetLatestNAVDateAndNAV(int fundID);
        DataTable GetNAVTickerData(object userID);
        DataTable GetEntryLoad(int fundID, int tranType);
        /// <summary>
        /// This overload returns a single object for one amount and date, where the overload above
        /// returns the fund's whole table. GetExitLoad and GetDefaultExitLoad split the same way.
        /// </summary>
        object GetEntryLoad(int fundID, int tranType, decimal amount, DateTime transactionDate);
        DataTable GetExitLoad(int fundID);
        object GetDefaultExitLoad(int fundID);
        decimal GetSTT(int taxID, DateTime transactionDate, decimal stt);
        decimal GetStampDutyRate(DateTime transactionDate);
        decimal GetMinimumSize(int fundID, DateTime transactionDate, int transactionType, decimal minimumSize);
        Bralerio.Shared.DBParameters GetBrokerageRate(DateTime transactionDate, int fundID, int tranTypeID, decimal transactionAmount, int brokageFrom, int brokageFromID);
        /// <summary>
        /// Adds transactionUnit and folioID to GetBrokerageRate's parameters. transactionAmount and
        /// transactionUnit are adjacent decimals.
        /// </summary>
        Bralerio.Shared.DBParameters GetBrokerageOffered(DateTime transactionDate, int fundID, int tranTypeID, decimal transactionAmount, decimal transactionUnit, int brokageFrom, int brokageFromID, int folioID);
        DataTable GetUpfrontReceivableMasterDetail(int fundID, DateTime effectiveFrom);
        DataTable GetTrailReceivableMasterDetail(int fundID, DateTime effectiveFrom);
        bool CheckDuplicateRec(int fundID, int foliID, DateTime tranDate, double amount, int tranTypeID);
        /// <summary>
        /// Amounts are double here and in CheckDuplicateRec, but decimal in CheckSWPDuplication and
        /// CheckSIPDuplication, so callers convert between the two.
        /// </summary>
        bool CheckDuplicateSTP(int amcID, int foliID, int fundIDFrom, int fundIDTo, DateTime startDate, double amount, int stpID, int validateID);
        int CheckDuplicateNAVEntry(int fundID, DateTime navDate);
        string CheckSWPDuplication(int AMCID, int FoliID, int FundID, DateTime StarDate, decimal WithAmou, int SwpID);
        string CheckSIPDuplication(int AMCID, int FoliID, int FundID, DateTime StarDate, decimal Amount, int Sipday, int SipID);
        Bralerio.Shared.DBParameters CheckTransactionUniqueValidation(DataRow masterRow, Bralerio.Shared.VMGold.MF.MFTransaction mfTransactionMaster, bool isThrowException);
        object GetAutoFolioNumber();
        int GetTransactionsOfFolio(int folioID);
        /// <summary>
        /// Runs inside the caller's transaction. The implementation must assign saleChanID before
        /// returning, and the caller's variable need not be initialised.
        /// IsFolioShareTransactionExist returns tranShareFoliID the same way.
        /// </summary>
        bool IsFolioShared(IDbTransaction trans, int foliID, int fundID, DateTime tranDate, out int saleChanID);
        bool IsBackDatedTransaction(IDbTransaction trans, int foliID, int fundID, DateTime tranDate);
        bool IsFolioShareTransactionExist(IDbTransaction trans, int foliID, int fundID, DateTime tranDate, decimal amount, decimal units, int tranType, string regiTranNumb, out int tranShareFoliID);
        DataTable GetDividendTypeCount(int amcID, int fundID, DateTime tranDate);
        string GetFormLocked(int menuID);
        /// <summary>
        /// The lock state is passed as one bool together with the machine name. GetFormLocked and
        /// GetLockFormDetails read the lock back by the same menuID.
        /// </summary>
        void LockUnlockForm(int menuID, string machName, bool lockUnLock);
        DataRow GetLockFormDetails(int menuID);
        DataTable GetAddonMenu();
        DataTable GetMFWELicenseRegister();
        bool SaveMobileData(int ifaID);
        DataTable GetMobileData(int ifaID);
        DataTable UpdateDateMo(int requProcID);
        DataTable GetIFADBName(int ifaID);
        DataTable GetIFAID(string ifaDbName);
        DataTable GetLastRequestData(int ifaID);
        DataTable GetLastRequestProcessData(int ifaID);
        /// <summary>
        /// Takes a DataView, so the caller's current filter and sort on the customer table decide
        /// which rows are passed.
        /// </summary>
        DataTable GetCustomerTransactionData(DataView dvCustomer);

        #endregion
    }
}
