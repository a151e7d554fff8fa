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

        #endregion
    }
}
