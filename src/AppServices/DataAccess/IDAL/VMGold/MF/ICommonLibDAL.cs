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

        #region MF core

        DataTable GetNAVTicker(object userID);
        double GetNAV(int fundID, DateTime transactionDate, double NAV);
        object GetNAVOfSpecificDay(IDbTransaction trans, int fundID, DateTime navDate);
        DateTime GetLastNAVDate();
        void SetAppDBName(string appDBName);
        DataTable GetUserSettings(int userID, int applID);

        DataTable GetXIRR(bool isConsiderRecentTransactions, int amcID, int folioID, int fundID, double marketValue);
        DataTable GetXIRR(bool isConsiderRecentTransactions, int amcID, int folioID, int fundID, double marketValue, int tranTypeID);
        DataTable GetXIRR(bool isConsiderRecentTransactions, int amcID, int folioID, int fundID, double marketValue, DateTime tillDate);
        DataTable GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR);
        DataTable GetXIRR(bool isConsiderRecentTransactions, bool ignoreRedeemedUnits, int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, DateTime tillDate);
        DataTable GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, int fundCateID);
        DataTable GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, bool showAllTransactions);
        DataTable GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, DateTime tillDate);
        DataTable GetXIRR(bool isConsiderRecentTransactions, int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, DateTime tillDate, int fundCateID);
        DataTable GetXIRR(bool isConsiderRecentTransactions, bool ignoreRedeemedUnits, string membersID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, DateTime tillDate);
        DataTable GetXIRR(bool isConsiderRecentTransactions, bool includeRedeemedUnits, int memberID, char fundType, int fundTypeID, Bralerio.Shared.VMGold.MF.XIRRType xirrType, DateTime tillDate);
        DataTable GetXIRR(bool isConsiderRecentTransactions, bool includeRedeemedUnits, int memberID, char fundType, int fundTypeID, Bralerio.Shared.VMGold.MF.XIRRType xirrType, DateTime tillDate, int fundClasID);
        DataTable GetXIRR(int ID, bool isGroupWise, DateTime transactionsUpto, int groupMembID, char type);
        DataTable GetXIRR(int ID, bool isGroupWise, DateTime transactionsUpto, int groupMembID, char type, int fundCateID);
        DataTable GetXIRR(string foliIDs, string fundIDs, int membID, int groupID, int fundCateID, DateTime transactionUpto, bool ignoreRedeemedUnits, int type);
        DataTable GetXIRR(bool isConsiderRecentTransactions, bool includeRedeemedUnits, int foliID, int fundID, int membID, int grouID, DateTime tranDateUpto, DataTable dtTempFolioFund);
        DataTable GetXIRR(bool ignoreRedeemedUnits, int amcID, int folioID, int fundID, int grouID, int membID, DateTime tillDate, DateTime startDate, int fundCateID);

        DataSet GetInwardOutwardData(int foliId, int fundId, DateTime tranDate);
        DataTable GetSIPRecordDatedTransaction(int foliId, int fundId, DateTime tranDate, decimal amount);
        DataTable CalculateFIFO(int folioID, int fundID, DateTime tranDate);
        decimal GetAvailableUnits(int amcID, int fundID, int foliID, DateTime transactionDate, int tranID, decimal availableUnits);

        DataTable GetFundReturnsInformation();
        void UpdateFundReturns(DataTable fundReturns);
        DataTable GetAvgCostTransactions(int folioID, int fundID, DateTime transactionsUpTo, ref decimal AvgCostUnits);

        DataRow CreateInwardTransactionRow(DataTable inwardTable, Bralerio.Shared.DBParameters dbParameters, decimal nav, DateTime tranDate, bool isSTP, bool isCalledFromSIPPosting);
        DataRow CreateInwardTransactionRow(DataTable inwardTable, Bralerio.Shared.DBParameters dbParameters, decimal nav, DateTime tranDate, bool isSTP);
        DataRow CreateOutwardTransactionRow(DataTable outwardTable, Bralerio.Shared.DBParameters dbParameters, decimal nettNAV, decimal nav, bool isSTP, DateTime tranDate, DataTable fifoData);
        Bralerio.Shared.DBParameters CheckUniqueValidation(DataRow transactionRow);
        decimal CalculateNettNAVForSWP(decimal nav, decimal exitLoad);
        decimal CalculateAmount(decimal units, decimal nettNAV);
        decimal CalculateWithdrawlUnits(decimal amount, decimal exitLoad, decimal nav);
        DateTime GetTransactionDate(DateTime nextDate, DateTime planStartDate);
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
