using System;
using System.Data;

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

        #region Part B1

        DataSet GetMailText(Bralerio.Shared.DBParameters parameters);
        void SaveMailText(Bralerio.Shared.DBParameters parameters);
        DataSet GetIntimationMailText(Bralerio.Shared.DBParameters parameters);
        DataSet GetSerRequMailText(Bralerio.Shared.DBParameters parameters);
        DataTable GetMultipleEmailIDForMail(int UserID);
        DataSet SMSEmailExhaustAlert();
        DataTable GetLoginIFAID(string userEmail);
        DataTable GetLoginIFADBName(int ifaDbID);
        string GetIFADBName(string emaiID);
        string GetDBKey(int IFAID, string IFAEmail);
        bool CreateNewDataBase(string backPath, string restorePath);
        bool IsLockedDWTDataUpdateMode(Bralerio.Shared.DBParameters parameters);
        string GetIFADBNameForMobile(int IFAID);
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
        decimal GetBalanceUnits(int fundID, int folioID, decimal CBUnits, decimal BalanceUnit, DateTime transactionDate);
        decimal GetBalanceUnitsBeforeDividend(int membID, int foliID, int fundID, DateTime diviDate);
        string GetCWPNAV(int fundID, DateTime transactionDate, double NAV);
        double GetAverageCost(int folioID, int fundID, DateTime transactionsUpTo);
        DataSet PairingSwtOutSwtIn(int Membid, DataTable dtFolio, DateTime Date, Boolean IsNotRedeemed, bool isGroupWise, int groupID,
            int FlagCategoryType, bool IncludeRedeemedUnits, int fundCateID, string StartDate);
        bool HealthInsuQuote(DataTable dtHealInsuQuote);
        int InsertHealthInsuQuote(DataTable dtHealInsuQuote);
        DataSet GetHealQuoteMemb(int GrouID);
        DataSet GetInwardOutwardTransForActiveSIP(int foliID, int fundID, DateTime sipEndDate);
        bool UpdateSystematicID(Bralerio.Shared.DBParameters param);
        DataSet GetSIPTransactions(DateTime ceaseDate, int sipID);
        void DeleteSIPTransactions(DateTime ceaseDate, int sipID);
        void UpdateSIPAsCeased(int sipID, string lastDebitDate, bool isSIPCeased);
        void GetUpdateMappSIPTrans(int TranID, int sipID, string Type);
        bool UpdateSIPMapping(int sipID);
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
        DataTable GetCashOutTillDate(long poliKey, bool isVMProPolicy, DateTime tillDate);

        #endregion

        #region Part A

        DataTable GetCurrentDBVersion();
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
        object GetEntryLoad(int fundID, int tranType, decimal amount, DateTime transactionDate);
        DataTable GetExitLoad(int fundID);
        object GetDefaultExitLoad(int fundID);
        decimal GetSTT(int taxID, DateTime transactionDate, decimal stt);
        decimal GetStampDutyRate(DateTime transactionDate);
        decimal GetMinimumSize(int fundID, DateTime transactionDate, int transactionType, decimal minimumSize);
        Bralerio.Shared.DBParameters GetBrokerageRate(DateTime transactionDate, int fundID, int tranTypeID, decimal transactionAmount, int brokageFrom, int brokageFromID);
        Bralerio.Shared.DBParameters GetBrokerageOffered(DateTime transactionDate, int fundID, int tranTypeID, decimal transactionAmount, decimal transactionUnit, int brokageFrom, int brokageFromID, int folioID);
        DataTable GetUpfrontReceivableMasterDetail(int fundID, DateTime effectiveFrom);
        DataTable GetTrailReceivableMasterDetail(int fundID, DateTime effectiveFrom);

        #endregion
    }
}
