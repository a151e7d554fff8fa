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
        bool CheckDuplicateRec(int fundID, int foliID, DateTime tranDate, double amount, int tranTypeID);
        bool CheckDuplicateSTP(int amcID, int foliID, int fundIDFrom, int fundIDTo, DateTime startDate, double amount, int stpID, int validateID);
        int CheckDuplicateNAVEntry(int fundID, DateTime navDate);
        string CheckSWPDuplication(int AMCID, int FoliID, int FundID, DateTime StarDate, decimal WithAmou, int SwpID);
        string CheckSIPDuplication(int AMCID, int FoliID, int FundID, DateTime StarDate, decimal Amount, int Sipday, int SipID);
        Bralerio.Shared.DBParameters CheckTransactionUniqueValidation(DataRow masterRow, Bralerio.Shared.VMGold.MF.MFTransaction mfTransactionMaster, bool isThrowException);
        object GetAutoFolioNumber();
        int GetTransactionsOfFolio(int folioID);
        bool IsFolioShared(IDbTransaction trans, int foliID, int fundID, DateTime tranDate, out int saleChanID);
        bool IsBackDatedTransaction(IDbTransaction trans, int foliID, int fundID, DateTime tranDate);
        bool IsFolioShareTransactionExist(IDbTransaction trans, int foliID, int fundID, DateTime tranDate, decimal amount, decimal units, int tranType, string regiTranNumb, out int tranShareFoliID);
        DataTable GetDividendTypeCount(int amcID, int fundID, DateTime tranDate);
        string GetFormLocked(int menuID);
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
        DataTable GetCustomerTransactionData(DataView dvCustomer);

        #endregion
    }
}
