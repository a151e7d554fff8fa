/*
 * Declares the data-access calls of the insurance common library, grouped by region, with no
 * implementation. Results come back as ADO.NET DataTable, DataRow or DataSet, or as scalar values.
 * A few members take an IDbConnection or IDbTransaction, so they run on the caller's connection or
 * inside the caller's transaction. Nothing in the interface fixes an order of calls.
 */
using System;
using System.Data;
using Bralerio.Shared.VMGold;
using Bralerio.Shared.VMGold.MF;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.MF
{
    /// <summary>
    /// The multi-insurer common library's data access.
    /// </summary>
    public interface ICommonLibDALMI
    {
        #region NAV

        DateTime GetLastNAVDate();
        DateTime GetLastUpdatedNAVDate();
        /// <summary>
        /// Takes a NAV value as a parameter as well as returning a double.
        /// </summary>
        double GetNAV(int fundID, DateTime transactionDate, double NAV);
        DataTable GetNAVTicker(object userID);
        DataTable GetNAVTickerData(object userID);

        #endregion

        #region Backup

        string GetBackupPath();
        byte GetBackupNoOfDays();
        int TakeDataBackup();

        #endregion

        #region Policy checks

        bool IsJointLifeAvailable(int productID);
        int GetPolicyKey(int insurerID, string policyNo);
        /// <summary>
        /// One overload checks by insurer ID alone; the next also takes a policy number.
        /// </summary>
        bool IsPoliExistForInsu(int InsuID);
        bool IsPoliExistForInsu(string policyNo, int insuID);
        bool IsPremDepoOrRecordUpdated(int PoliKey);
        /// <summary>
        /// Returns object, not DateTime, so callers cast the result themselves.
        /// </summary>
        object GetPolicyLastPremDepoDueDate(int PoliKey);
        /// <summary>
        /// Returns an int, not a bool.
        /// </summary>
        int IsPremDepoEntryExist(DataRow masterRow);
        bool IsCommissionRateExist(DataRow masterRow);
        /// <summary>
        /// Takes the policy key as a long, where the other policy calls take an int.
        /// </summary>
        DataTable GetCashOutTillDate(long poliKey, bool isVMProPolicy, DateTime tillDate);
        DataTable GetProductCategory(int productId);

        #endregion

        #region LIC benefit reports

        /// <summary>
        /// Takes the same date range, agency, status code and member table as
        /// GetLICMaturityBeneficiaryMembers, plus one more member table.
        /// </summary>
        DataTable GetLICSurvivalBenefits(DateTime startDate, DateTime endDate, string strVMProAgency, string poliStatCode, DataTable dtMembers, DataTable dtMatuBeneMemb);
        DataTable GetLICMaturityBeneficiaryMembers(DateTime startDate, DateTime endDate, string strVMProAgency, string poliStatCode, DataTable dtMembers);
        DataTable GetMembLICPolicies(DataTable dtMembers);

        #endregion

        #region Groups and members

        /// <summary>
        /// Takes DataViews, so the caller can pass filtered or sorted subsets of the group and
        /// member tables.
        /// </summary>
        DataTable GetGroupMembersTable(DataView dvGroups, DataView dvMembers);
        int GetHeadMembId(string groupCode);
        string GetGroupName(string groupCode);
        int GetCommBillId(string billCode, int agenID);
        DataRow GetCustomerAddressing(int membID);
        DataTable GetAgencyData();

        #endregion

        #region Temporary tables and new IDs

        /// <summary>
        /// The three overloads read IDs from a DataTable, from a DataView by one column, or from a
        /// DataView by several columns. Each uses the caller's IDbConnection rather than a
        /// transaction and returns a string.
        /// </summary>
        string CreateTempTable(IDbConnection conn, string tableName, DataTable tblID, string columnName);
        string CreateTempTable(IDbConnection conn, string tableName, DataView viewID, string columnName);
        string CreateTempTable(IDbConnection conn, string tableName, DataView viewID, string[] columnName);
        /// <summary>
        /// Both ID calls take the caller's IDbTransaction, so the ID is read within that
        /// transaction.
        /// </summary>
        int GetNewID(IDbTransaction transaction);
        int GetMasterNewID(string tableName, string columName, IDbTransaction transaction);

        #endregion

        #region Application and database metadata

        DataTable GetLetterHead();
        DataTable GetServerHostName();
        string GetCurrentCheckSum();
        string GetCheckSumData();
        DataTable GetCurrentDBVersion();
        /// <summary>
        /// Takes the application's major, minor and build version numbers, each as a byte.
        /// </summary>
        DataTable GetMinDBVersion(byte applMajorVer, byte applMinorVer, byte applBuildVersion);
        DataSet GetTheme();
        bool IsVmproInstalled();
        bool IsDemoOverFlow();
        string GetCompanyName();
        DataTable GetServerKeynSenderID(int IFAID);
        DataTable GetFlashFilesTable(int miApplTypeID);
        bool UpdateLastImportDate(int structureID, DateTime lastImportDate);
        bool SaveTempScheduleConfig(string tempScheduleConfig, int scheduleId);
        bool IsReportScheduleIntimation(int scheduleConfID);
        bool ClearDEForm();

        #endregion

        #region Menu switches

        /// <summary>
        /// The first two menu switches return a bool; the last two return nothing.
        /// </summary>
        bool HideSMSAndPortfolioMenu(bool hide);
        bool HideSMSMenu(bool hide);
        void HidePortFolioMenu(bool hide);
        void ShowHideCustomerLoginMenu(bool showCustomerLogin);

        #endregion

        #region Licence data

        /// <summary>
        /// LicenseType's value is the row's ScheID: 1 for Application and 2 for Addon.
        /// </summary>
        void SaveSchemeData(string scheInfo, string otheInfo, LicenseType licenseType);
        DataRow GetSchemeData(int schemeId);
        DataRow GetSchemeData(string scheInfo);

        #endregion

        #region XIRR

        /// <summary>
        /// Returns nothing, so its only effect is on the implementer's state or the database.
        /// </summary>
        void SetAppDBName(string appDBName);
        /// <summary>
        /// There are four overloads. Two work by insurer, policy key and fund, and two by group
        /// member with XIRRType (Member or Group). Each of these has a variant that adds tillDate.
        /// </summary>
        DataTable GetXIRR(int insuID, int poliKey, int fundID, double marketValue, bool showVMProData);
        DataTable GetXIRR(int insuID, int poliKey, int fundID, double marketValue, bool showVMProData, DateTime tillDate);
        DataTable GetXIRR(int groupMemberID, double marketValue, XIRRType xirrType, bool showVMProData);
        DataTable GetXIRR(int groupMemberID, double marketValue, XIRRType xirrType, bool showVMProData, DateTime tillDate);

        #endregion
    }
}
