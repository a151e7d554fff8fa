/*
 * Forwards data-access requests to a data-access object that is created on first use, and computes
 * a few results itself from what that object returns. Most public methods call CreateDALInstance
 * first. It builds the data-access object through a factory from the DataLib given to the
 * constructor and caches it in iCommonLib for the life of the instance. The earlier wrappers
 * rethrow the application's own exception type untouched and wrap any other exception with a
 * "SYSTEM EXCEPTION" prefix; many later ones let exceptions pass unchanged. The GetXIRR overloads
 * skip the cached object and build a fresh XIRRMI per call from appDBName and dataLibrary, while
 * customer and licence information comes from a new CustomerInfo each time. TakeDataBackup can
 * show a Yes/No dialog to the user.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Bralerio.Shared.DataAccess;
using System.Configuration;
using System.Management;

namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
	/// <summary>
	/// Implements ICommonLibBridgeMI. An instance holds one DataLib and, after its first DAL-backed
	/// call, one cached data-access object, so every later call on the same instance shares that
	/// object.
	/// </summary>
	public class CommonLibBLMI : Bralerio.AppServices.IBridge.VMGold.MF.ICommonLibBridgeMI
	{
		private const string REGISTRY_PATH = "Software\\Microsoft\\Windows\\CurrentVersion";
		/// <summary>
		/// Name handed to CustomerInfo.GetLicenceKeySerialCode along with the requested application
		/// type; it is the only constant the licence lookup reads from this class.
		/// </summary>
		private const string REGISTRY_KEY_NAME = "MSMP";
		/// <summary>
		/// Key given to Security.Decrypt256 in GetApplicationType to decrypt the FundsNAVAsOn
		/// setting; settings written with a different key will not decrypt to a recognised token.
		/// </summary>
		private const string KEY = "ENCRYPTION_KEY_PLACEHOLDER";

		/// <summary>
		/// Database name passed to every XIRRMI created by the GetXIRR overloads; only the
		/// two-argument constructor sets it, and the other leaves the initializer value.
		/// </summary>
		private string appDBName = "";

        /// <summary>
        /// Cached data-access object. It stays null until CreateDALInstance runs, so DAL-backed
        /// methods call that first and must not read this field before it.
        /// </summary>
        Bralerio.AppServices.DataAccess.IDAL.VMGold.MF.ICommonLibDALMI iCommonLib = null;
        /// <summary>
        /// DataLib supplied by the caller; both the DAL factory and each XIRRMI receive it, so both
        /// paths work through the same DataLib.
        /// </summary>
        DataLib dataLibrary = null;

        /// <summary>
        /// Sets only the DataLib, which is enough for every DAL-backed method; the GetXIRR
        /// overloads then receive appDBName at its initializer value.
        /// </summary>
        public CommonLibBLMI(DataLib datalib)
        {
            this.dataLibrary = datalib;
        }
        /// <summary>
        /// Sets both the database name used by the GetXIRR overloads and the DataLib used by the
        /// DAL factory.
        /// </summary>
        public CommonLibBLMI(string appDBName,DataLib datalib)
        {
            this.appDBName = appDBName;
            this.dataLibrary = datalib;
        }
				
        /// <summary>
        /// This is the wrapper pattern used by the methods that follow: make sure the DAL exists,
        /// forward the call and return its result unchanged. The application's own Exception type
        /// is caught first, so an error already wrapped by the DAL or by CreateDALInstance reaches
        /// the caller as is. Any other exception is wrapped once, with the original message
        /// appended and the original kept as the inner exception. The specific catch must stay
        /// first, because C# rejects a catch clause that follows one for its base type.
        /// </summary>
        public DateTime GetLastNAVDate()
        {
            try
            {
                // On the first call this builds and caches the DAL; later calls find it already
                // set and reuse it.
                CreateDALInstance();
                return iCommonLib.GetLastNAVDate();
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetLastNAVDate " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns the path string exactly as the DAL stores it; nothing here checks that the
        /// location exists.
        /// </summary>
        public string GetBackupPath()
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetBackupPath();
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetBackupPath " + ex.Message, ex);
            }
        }

        /// <summary>
        /// The byte return type limits the number of days to 0 through 255.
        /// </summary>
        public byte GetBackupNoOfDays()
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetBackupNoOfDays();
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetBackupNoOfDays " + ex.Message, ex);
            }
        }

        /// <summary>
        /// The product id is passed through unchanged, and the answer comes entirely from the DAL.
        /// </summary>
        public bool IsJointLifeAvailable(int productID)
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.IsJointLifeAvailable(productID);
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.IsJointLifeAvailable " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Both the insurer id and the policy number go to the DAL without validation; the key it
        /// returns is passed back as is.
        /// </summary>
        public int GetPolicyKey(int insurerID,string policyNo)
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetPolicyKey(insurerID,policyNo);
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetPolicyKey " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Kept separate from GetLastNAVDate; each forwards to its own DAL method, so the two dates
        /// can differ.
        /// </summary>
        public DateTime GetLastUpdatedNAVDate()
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetLastUpdatedNAVDate();
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetLastUpdatedNAVDate " + ex.Message, ex);
            }
        }

        /// <summary>
        /// The letterhead DataTable comes back from the DAL as is, with no rows added or filtered
        /// here.
        /// </summary>
        public DataTable GetLetterHead()
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetLetterHead();
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetLetterHead()" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Host name data is returned as a DataTable, not a single string, so callers read the
        /// columns they need.
        /// </summary>
        public DataTable GetServerHostName()
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetServerHostName();
            }
            catch (Exception.Exception ex)
            {
                throw ex; ;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetServerHostName()" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns the current checksum string from the DAL; GetCheckSumData below forwards to a
        /// separate DAL method.
        /// </summary>
        public string GetCurrentCheckSum()
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetCurrentCheckSum();
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetCurrentCheckSum()" + ex.Message, ex);
            }
        }

        public string GetCheckSumData()
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetCheckSumData();
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetCheckSumData()" + ex.Message, ex);
            }
        }

        /// <summary>
        /// First of three CreateTempTable overloads. They differ only in the ID source: a
        /// DataTable, a DataView, or a DataView with several column names. The caller's connection
        /// and the table name are passed through, and the returned string comes from the DAL.
        /// </summary>
        public string CreateTempTable(IDbConnection conn, string tableName, DataTable tblID, string columnName)
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.CreateTempTable(conn, tableName, tblID, columnName);
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetCheckSumData()" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Same as the DataTable overload, but the IDs are supplied through a DataView and one
        /// column name.
        /// </summary>
        public string CreateTempTable(IDbConnection conn, string tableName, DataView viewID, string columnName)
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.CreateTempTable(conn, tableName, viewID, columnName);
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetCheckSumData()" + ex.Message, ex);
            }
        }
        /// <summary>
        /// This method is written here as the same logic will be executed in 
        /// InsureMagic and VMPro both the application.
        /// </summary>
        /// <param name="encryptkeyForCustomerInfo">Key used to encrypt the customer info.</param>
        /// <returns>Customer Info as per the Format.</returns>
        public string GetCustomerInfo(string encryptkeyForCustomerInfo, string serialCode, string licenceKey)
        {
            // Uses no DAL: a new CustomerInfo builds the result from the key, serial code and
            // licence key. The bare catch rethrows its exceptions without wrapping, and clearing
            // the local in finally does not change the returned string.
            Bralerio.Shared.VMGold.CustomerInfo customer = null;
            try
            {
                customer = new Bralerio.Shared.VMGold.CustomerInfo();
                return customer.GetCustomerInfo(encryptkeyForCustomerInfo, serialCode, licenceKey);
            }
            catch
            {
                throw;
            }
            finally
            {
                customer = null;
            }
        }
        /// <summary>
        /// The fund id, transaction date and supplied NAV go to the DAL together, and its double is
        /// returned unchanged.
        /// </summary>
        public double GetNAV(int fundID, DateTime transactionDate, double NAV)
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetNAV(fundID, transactionDate, NAV);
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetCheckSumData()" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Builds a one-line ticker by joining "FundName : NAV" pairs from the DAL's rows with ",
        /// ".
        /// </summary>
        public string GetNavTicker(object userID)
        {
            DataTable navTable = null;
            string navString = "";
            try
            {
                CreateDALInstance();
                // If the DAL returned null, the loop would throw NullReferenceException, and the
                // second catch would wrap it.
                navTable = iCommonLib.GetNAVTicker(userID);
                foreach (DataRow dr in navTable.Rows)
                {
                    // The separator is added only once something has been written, so there is no
                    // leading comma. For example, rows (Alpha, 12.5) and (Beta, 20) give "Alpha :
                    // 12.5, Beta : 20", and a table with no rows gives an empty string.
                    if (navString.Trim() != "")
                    {
                        navString = navString + ", ";
                    }
                    // Field values are joined through their ToString, so a DBNull value adds
                    // nothing. A missing FundName or NAV column makes the indexer throw
                    // ArgumentException, which the second catch wraps.
                    navString = navString + dr["FundName"] + " : " + dr["NAV"];
                }
                return navString;
            }
            catch (Exception.Exception ex)
            {                
                throw ex;
            }
            catch (System.Exception ex)
            {                
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetNavTicker()" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns the same ticker data unformatted, as the DAL's DataTable, for callers that build
        /// their own display.
        /// </summary>
        public DataTable GetNAVTickerData(object userID)
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetNAVTickerData(userID);
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetNavTickerData" + ex.Message, ex);
            }
        }



        /// <summary>
        /// Returns the database version rows from the DAL as a DataTable; comparing them with the
        /// application version is left to the caller.
        /// </summary>
        public DataTable GetCurrentDBVersion()
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetCurrentDBVersion();
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetCheckSumData()" + ex.Message, ex);
            }
        }


        /// <summary>
        /// The application's major, minor and build numbers are passed as bytes, so each part is
        /// limited to 0 through 255; the DAL's table is returned as is.
        /// </summary>
        public DataTable GetMinDBVersion(byte applMajorVer, byte applMinorVer, byte applBuildVersion)
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetMinDBVersion(applMajorVer, applMinorVer, applBuildVersion);
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetCheckSumData()" + ex.Message, ex);
            }
        }

        /// <summary>
        /// The caller's transaction is forwarded with the request, and the int the DAL produces is
        /// returned.
        /// </summary>
        public int GetNewID(System.Data.IDbTransaction transaction)
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetNewID(transaction);
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetNewID()" + ex.Message, ex);
            }
        }

        /// <summary>
        /// The table and column names go to the DAL as plain strings together with the caller's
        /// transaction.
        /// </summary>
        public int GetMasterNewID(string tableName, string columName, IDbTransaction transaction)
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetMasterNewID(tableName, columName, transaction);
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MF.CommonLibBL.GetMasterNewID()" + ex.Message, ex);
            }
        }

        /// <summary>
        /// The installation check is made by the DAL; this method only makes sure the DAL exists
        /// and wraps errors.
        /// </summary>
        public bool IsVmproInstalled()
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.IsVmproInstalled();
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.ValidVmproUser()" + ex.Message, ex);
            }
        }
        /// <summary>
        /// The whole DataRow is handed over, so the DAL reads whichever columns it needs from it.
        /// </summary>
        public bool IsCommissionRateExist(DataRow masterRow)
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.IsCommissionRateExist(masterRow);
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.IsCommissionRateExist " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Both info strings and the licence type go to the DAL in one call. Nothing is returned,
        /// so a failure shows up only as an exception.
        /// </summary>
        public void SaveSchemeData(string scheInfo,string otheInfo,Shared.VMGold.LicenseType licenseType)
        {
            try
            {
                CreateDALInstance();
                iCommonLib.SaveSchemeData(scheInfo, otheInfo, licenseType);
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MF.CommonLibBL.SaveSchemeData()" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Looks up scheme data by numeric id; the overload below takes the info string instead.
        /// Both return a single DataRow from the DAL.
        /// </summary>
        public DataRow GetSchemeData(int schemeId)
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetSchemeData(schemeId);
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetSchemeData()" + ex.Message, ex);
            }
        }

        public DataRow GetSchemeData(string scheInfo)
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetSchemeData(scheInfo);
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetSchemeData()" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Company name string from the DAL, wrapped like the other forwarding methods.
        /// </summary>
        public string GetCompanyName()
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetCompanyName();
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MF.CommonLibBL.GetCompanyName()" + ex.Message, ex);
            }
        }
        /// <summary>
        /// Decides whether a backup should be taken, based on the number the DAL returns, and asks
        /// the user only when that number allows a choice.
        /// </summary>
        public bool TakeDataBackup()
        {
            // The AppName setting is read before anything else, even when no dialog appears. If
            // the setting is missing, ToString on null throws NullReferenceException before the
            // DAL is touched. This method has no try/catch, so that error and any DAL error reach
            // the caller unwrapped, except failures inside CreateDALInstance.
            string cap = System.Configuration.ConfigurationManager.AppSettings["AppName"].ToString();
            this.CreateDALInstance();
            int result = 0;
            bool takeBackup = false;
            result = this.iCommonLib.TakeDataBackup();

            // 0 means no backup, 1 means take one, 2 means ask the user, and any other value is
            // treated as no. For example, a result of 2 followed by the user choosing No returns
            // false.
            switch (result)
            {
                case 0:
                    takeBackup = false;
                    break;

                case 1:
                    takeBackup = true;
                    break;

                case 2:
                    // The AppName value is the dialog caption, and the default button is the
                    // second one (No), so accepting the default declines the backup. This is the
                    // only place in the class that interacts with the user.
                    if (Bralerio.Windows.Forms.InfragisticsExtended.UltraMessageBox.Show("Do you want to take backup ?", cap, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                    {
                        takeBackup = true;
                    }
                    else
                    {
                        takeBackup = false;
                    }
                    break;

                default:
                    takeBackup = false;
                    break;
            }

            return takeBackup;
        }

        /// <summary>
        /// From here through ShowHideCustomerLoginMenu, the methods other than
        /// GetLicenceKeySerialCode have no try/catch. A DAL exception reaches the caller unchanged,
        /// while a failure to build the DAL is still wrapped by CreateDALInstance.
        /// </summary>
        public bool IsPoliExistForInsu(int InsuID)
        {
            this.CreateDALInstance();
            return this.iCommonLib.IsPoliExistForInsu(InsuID);
        }

        /// <summary>
        /// This overload narrows the existence check to one policy number at the given insurer.
        /// </summary>
        public bool IsPoliExistForInsu(string policyNo, int insuID)
        {
            this.CreateDALInstance();
            return this.iCommonLib.IsPoliExistForInsu(policyNo, insuID);
        }

        /// <summary>
        /// All six arguments go to the DAL unchanged, including both member tables, and the DAL
        /// builds the result table.
        /// </summary>
        public DataTable GetLICSurvivalBenefits(DateTime startDate, DateTime endDate, string strVMProAgency, string poliStatCode, DataTable dtMembers, DataTable dtMatuBeneMemb)
        {
            this.CreateDALInstance();
            return this.iCommonLib.GetLICSurvivalBenefits(startDate, endDate, strVMProAgency, poliStatCode, dtMembers, dtMatuBeneMemb);
        }

        /// <summary>
        /// Takes the same date range, agency and status filters as GetLICSurvivalBenefits, without
        /// the second member table.
        /// </summary>
        public DataTable GetLICMaturityBeneficiaryMembers(DateTime startDate, DateTime endDate, string strVMProAgency, string poliStatCode, DataTable dtMembers)
        {
            this.CreateDALInstance();
            return this.iCommonLib.GetLICMaturityBeneficiaryMembers(startDate, endDate, strVMProAgency, poliStatCode, dtMembers);
        }

        public DataTable GetMembLICPolicies(DataTable dtMembers)
        {
            this.CreateDALInstance();
            return this.iCommonLib.GetMembLICPolicies(dtMembers);
        }

        /// <summary>
        /// Both views are forwarded, and the combined group-member table comes from the DAL.
        /// </summary>
        public DataTable GetGroupMembersTable(DataView dvGroups, DataView dvMembers)
        {
            this.CreateDALInstance();
            return this.iCommonLib.GetGroupMembersTable(dvGroups, dvMembers);
        }

        /// <summary>
        /// Third CreateTempTable overload, taking several column names; unlike the other two, it
        /// does not wrap DAL errors.
        /// </summary>
        public string CreateTempTable(IDbConnection conn, string tableName, DataView viewID, string[] columnName)
        {
            this.CreateDALInstance();
            return this.iCommonLib.CreateTempTable(conn, tableName, viewID, columnName);
        }

        /// <summary>
        /// Resolves a group code to the id the DAL returns for it.
        /// </summary>
        public int GetHeadMembId(string groupCode)	{
            this.CreateDALInstance();
            return this.iCommonLib.GetHeadMembId(groupCode);
        }

        public int GetCommBillId(string billCode, int agenID)
        {
            this.CreateDALInstance();
            return this.iCommonLib.GetCommBillId(billCode, agenID);
        }

        public string GetGroupName(string groupCode)
        {
            this.CreateDALInstance();
            return this.iCommonLib.GetGroupName(groupCode);
        }

        /// <summary>
        /// Returns the DAL's bool, while HidePortFolioMenu below returns nothing; all three menu
        /// methods only pass the flag through.
        /// </summary>
        public bool HideSMSAndPortfolioMenu(bool hide)
        {
            this.CreateDALInstance();
            return this.iCommonLib.HideSMSAndPortfolioMenu(hide);
        }

        public bool HideSMSMenu(bool hide)
        {
            this.CreateDALInstance();
            return this.iCommonLib.HideSMSMenu(hide);
        }

        public void HidePortFolioMenu(bool hide)
        {
            this.CreateDALInstance();
            this.iCommonLib.HidePortFolioMenu(hide);
        }

        public bool IsPremDepoOrRecordUpdated(int PoliKey)
        {
            this.CreateDALInstance();
            return this.iCommonLib.IsPremDepoOrRecordUpdated(PoliKey);
        }

        /// <summary>
        /// The DAL's value is typed as object, so callers must check its runtime type before
        /// casting.
        /// </summary>
        public object GetPolicyLastPremDepoDueDate(int PoliKey)
        {
            this.CreateDALInstance();
            return this.iCommonLib.GetPolicyLastPremDepoDueDate(PoliKey);
        }
		
		/// <summary>
		/// The demo-limit check is made entirely by the DAL.
		/// </summary>
		public bool IsDemoOverFlow()
		{
			this.CreateDALInstance();
			return this.iCommonLib.IsDemoOverFlow();
		}

        public DataTable GetProductCategory(int productId)
        {
            this.CreateDALInstance();
            return this.iCommonLib.GetProductCategory(productId);
        }
        public bool IsReportScheduleIntimation(int scheduleConfID)
        {
            this.CreateDALInstance();
            return this.iCommonLib.IsReportScheduleIntimation(scheduleConfID);
        }

        /// <summary>
        /// The policy key is a long here, unlike the int keys elsewhere in this class; the flag and
        /// till date are forwarded with it.
        /// </summary>
        public DataTable GetCashOutTillDate(long poliKey, bool isVMProPolicy, DateTime tillDate)
        {
            this.CreateDALInstance();
            return this.iCommonLib.GetCashOutTillDate(poliKey, isVMProPolicy, tillDate);
        }

        /// <summary>
        /// The untyped argument is cast to LicenceApplication, so an argument of an unrelated type
        /// makes the cast throw InvalidCastException. The bare catch rethrows that unchanged. The
        /// method returns whatever array CustomerInfo builds for REGISTRY_KEY_NAME.
        /// </summary>
        public string[] GetLicenceKeySerialCode(object licenceApplication)
        {
            Bralerio.Shared.VMGold.CustomerInfo customer = null;
            try
            {
                customer = new Bralerio.Shared.VMGold.CustomerInfo();
                return customer.GetLicenceKeySerialCode(REGISTRY_KEY_NAME, (Bralerio.Shared.LicenceApplication)licenceApplication);
            }
            catch
            {
                throw;
            }
            finally
            {
                customer = null;
            }
        }

        /// <summary>
        /// The show/hide flag is forwarded with no return value; errors are not wrapped here.
        /// </summary>
        public void ShowHideCustomerLoginMenu(bool showCustomerLogin)
        {
            this.CreateDALInstance();
            iCommonLib.ShowHideCustomerLoginMenu(showCustomerLogin);
        }

        /// <summary>
        /// Maps the encrypted FundsNAVAsOn setting to a LicenceApplication value, starting from
        /// Invalid and returning it early when the setting is missing or does not decrypt.
        /// </summary>
        private Bralerio.Shared.LicenceApplication GetApplicationType()
        {
            Bralerio.Shared.Security objSecurity = null;
            char[] c = { '~' };
            string[] strResult;
            Bralerio.Shared.LicenceApplication appType = Bralerio.Shared.LicenceApplication.Invalid;

            try
            {
                string s = null;
                objSecurity = new Bralerio.Shared.Security();
                s = ConfigurationManager.AppSettings["FundsNAVAsOn"];
                if (s == null)
                {
                    return appType;
                }

                // The setting is decrypted with KEY, and a null result is handled the same way as
                // a missing setting.
                s = objSecurity.Decrypt256(KEY, s);
                if (s == null)
                {
                    return appType;
                }

                // Only the text before the first '~' is used. For example, a decrypted value of
                // "Std_Laptop~rest" yields the token "Std_Laptop" and so InsureMagic_Std_Laptop.
                strResult = s.Split(c);
                if (strResult.Length == 0)
                {
                    return appType;
                }

                s = strResult[0];
                // Matching is exact and case-sensitive, so a token such as "pro_server" falls to
                // Invalid. Nine tokens are recognised: Pro, Std and Plus, each with Server, Node
                // or Laptop. Server maps to the value without a suffix.
                switch (s)
                {
                    case "Pro_Server":
                        appType = Bralerio.Shared.LicenceApplication.InsureMagic_Pro;
                        break;
                    case "Pro_Node":
                        appType = Bralerio.Shared.LicenceApplication.InsureMagic_Pro_Node;
                        break;
                    case "Std_Server":
                        appType = Bralerio.Shared.LicenceApplication.InsureMagic_Std;
                        break;
                    case "Std_Node":
                        appType = Bralerio.Shared.LicenceApplication.InsureMagic_Std_Node;
                        break;
                    case "Plus_Server":
                        appType = Bralerio.Shared.LicenceApplication.InsureMagic_Plus;
                        break;
                    case "Plus_Node":
                        appType = Bralerio.Shared.LicenceApplication.InsureMagic_Plus_Node;
                        break;
                    case "Pro_Laptop":
                        appType = Bralerio.Shared.LicenceApplication.InsureMagic_Pro_Laptop;
                        break;
                    case "Std_Laptop":
                        appType = Bralerio.Shared.LicenceApplication.InsureMagic_Std_Laptop;
                        break;
                    case "Plus_Laptop":
                        appType = Bralerio.Shared.LicenceApplication.InsureMagic_Plus_Laptop;
                        break;
                    default:
                        appType = Bralerio.Shared.LicenceApplication.Invalid;
                        break;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                objSecurity = null;
            }
            return appType;
        }
		
		/// <summary>
		/// Builds the DAL through CommonLibDALFactoryMI from dataLibrary only while iCommonLib is
		/// null, so later calls keep the cached object. If the factory returns null, the next call
		/// tries again. Any failure is wrapped in the application's exception type, which the
		/// wrappers' first catch then passes through unchanged.
		/// </summary>
		private void CreateDALInstance()
		{
		    try
		    {
		        if(iCommonLib == null)
		        {
		            Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF.CommonLibDALFactoryMI objCommonDALFactory = new Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF.CommonLibDALFactoryMI(this.dataLibrary);
		            iCommonLib = objCommonDALFactory.GetCommonLibDAL();
		        }
		    }
		    catch (System.Exception ex)
		    {
		        throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION Occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.CreateDALInstance()" + ex.Message,ex);
		    }
		}
		
		/// <summary>
		/// Returns the DAL's bool for the request, with the usual two-level error handling.
		/// </summary>
		public bool ClearDEForm()
		{
		    try
		    {
                CreateDALInstance();
		        return iCommonLib.ClearDEForm();
		    }
		    catch(Exception.Exception ex)
		    {
		        throw ex;
		    }
		    catch(System.Exception ex)
		    {
		        throw new Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.ClearDEForm " + ex.Message, ex);
            }
		}
		
		/// <summary>
		/// The DAL's int is passed through unchanged, so callers interpret its values themselves.
		/// </summary>
		public int IsPremDepoEntryExist(DataRow masterRow)
		{
		    try
		    {
                CreateDALInstance();
		        return iCommonLib.IsPremDepoEntryExist(masterRow);
		    }
		    catch(Exception.Exception ex)
		    {
		        throw ex;
		    }
		    catch(System.Exception ex)
		    {
		        throw new Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.IsPremDepoEntryExist " + ex.Message, ex);
		    }
		}
		
		/// <summary>
		/// The agency table is returned as the DAL builds it.
		/// </summary>
		public DataTable GetAgencyData()
		{
		    try
		    {
                CreateDALInstance();
		        return iCommonLib.GetAgencyData();
		    }
		    catch(Exception.Exception ex)
		    {
		        throw ex;
		    }
		    catch(System.Exception ex)
		    {
		        throw new Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.GetAgencyData" + ex.Message, ex);
		    }
        }

        /// <summary>
        /// Each GetXIRR overload creates a fresh XIRRMI from appDBName and dataLibrary rather than
        /// using the cached DAL, returns its double, and rethrows errors unchanged. This one calls
        /// GetXIRRValue with the current time as its date argument.
        /// </summary>
        public double GetXIRR(int insuID, int poliKey, int fundID, double marketValue, bool showVMProData)
        {
            XIRRMI xirr = null;
            try
            {
                xirr = new XIRRMI(appDBName, dataLibrary);
                return xirr.GetXIRRValue(insuID, poliKey, fundID, marketValue, DateTime.Now, showVMProData);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Same as the overload above, except that lastWithdrawalDate fills the date slot that
        /// overload fills with DateTime.Now.
        /// </summary>
        public double GetXIRR(int insuID, int poliKey, int fundID, double marketValue, bool showVMProData, DateTime lastWithdrawalDate, bool considerLastwithdrawalDate)
        {
            XIRRMI xirr = null;
            try
            {
                xirr = new XIRRMI(appDBName, dataLibrary);
                return xirr.GetXIRRValue(insuID, poliKey, fundID, marketValue, lastWithdrawalDate, showVMProData);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Fund-level result through GetXIRRFund, with the caller's till date followed by the
        /// current time.
        /// </summary>
        public double GetXIRR(int insuID, int poliKey, int fundID, double marketValue, bool showVMProData, DateTime tillDate)
        {
            XIRRMI xirr = null;
            try
            {
                xirr = new XIRRMI(appDBName, dataLibrary);
                return xirr.GetXIRRFund(insuID, poliKey, fundID, marketValue, tillDate, DateTime.Now, showVMProData);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Like the overload above, but the caller's lastwithdrawlDate replaces the current time
        /// after the till date.
        /// </summary>
        public double GetXIRR(int insuID, int poliKey, int fundID, double marketValue, bool showVMProData, DateTime tillDate, DateTime lastwithdrawlDate, bool considerLastwithdrawalDate)
        {
            XIRRMI xirr = null;
            try
            {
                xirr = new XIRRMI(appDBName, dataLibrary);
                return xirr.GetXIRRFund(insuID, poliKey, fundID, marketValue, tillDate, lastwithdrawlDate, showVMProData);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Member-level result through GetXIRRMember. The XIRRType argument is passed along, and
        /// both date arguments are the current time.
        /// </summary>
        public double GetXIRR(int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, bool showVMProData)
        {
            XIRRMI xirr = null;
            try
            {
                xirr = new XIRRMI(appDBName, dataLibrary);
                return xirr.GetXIRRMember(groupMemberID, marketValue, isGroupMemeberXIRR, DateTime.Now, System.DateTime.Now, showVMProData);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// The caller's transaction date replaces the first current-time argument; the second date
        /// is still the current time.
        /// </summary>
        public double GetXIRR(int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, bool showVMProData, DateTime tranDate)
        {
            XIRRMI xirr = null;
            try
            {
                xirr = new XIRRMI(appDBName, dataLibrary);
                return xirr.GetXIRRMember(groupMemberID, marketValue, isGroupMemeberXIRR, tranDate, System.DateTime.Now, showVMProData);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Both date arguments come from the caller: the transaction date and the last withdrawal
        /// date.
        /// </summary>
        public double GetXIRR(int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, bool showVMProData, DateTime tranDate, DateTime lastWidthdrawalDate)
        {
            XIRRMI xirr = null;
            try
            {
                xirr = new XIRRMI(appDBName, dataLibrary);
                return xirr.GetXIRRMember(groupMemberID, marketValue, isGroupMemeberXIRR, tranDate, lastWidthdrawalDate, showVMProData);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Group-level result through GetXIRRGroup, with the caller's till date and last withdrawal
        /// date.
        /// </summary>
        public double GetXIRR(int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, bool showVMProData, DateTime tillDate, DateTime lastwithdrawlDate, bool considerLastwithdrawalDate)
        {
            XIRRMI xirr = null;
            try
            {
                xirr = new XIRRMI(appDBName, dataLibrary);
                return xirr.GetXIRRGroup(groupMemberID, marketValue, isGroupMemeberXIRR, tillDate, lastwithdrawlDate, showVMProData);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        /// <summary>
        /// Same group call, with the current time in place of the last withdrawal date.
        /// </summary>
        public double GetXIRR(int groupMemberID, double marketValue, Bralerio.Shared.VMGold.MF.XIRRType isGroupMemeberXIRR, bool showVMProData, DateTime tillDate, bool considerLastwithdrawalDate)
        {
            XIRRMI xirr = null;
            try
            {
                xirr = new XIRRMI(appDBName, dataLibrary);
                return xirr.GetXIRRGroup(groupMemberID, marketValue, isGroupMemeberXIRR, tillDate, System.DateTime.Now, showVMProData);
            }
            catch
            {
                throw;
            }
            finally
            {
                xirr = null;
            }
        }

        #region "Configuration Settings"

        /// <summary>
        /// In this region, only this method wraps non-application exceptions; the methods after it
        /// rethrow everything unchanged with a bare catch.
        /// </summary>
        public bool SaveTempScheduleConfig(string tempScheduleConfig, int scheduleId)
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.SaveTempScheduleConfig(tempScheduleConfig, scheduleId);
            }
            catch (Exception.Exception ex)
            {
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL.SaveTempScheduleConfig " + ex.Message, ex);
            }
        }

        /// <summary>
        /// The theme DataSet comes straight from the DAL; any error, including a wrapped
        /// CreateDALInstance failure, passes through as is.
        /// </summary>
        public DataSet GetTheme()
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetTheme();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the single addressing row the DAL finds for the member id.
        /// </summary>
        public DataRow GetCustomerAddressing(int membID)
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetCustomerAddressing(membID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The id is forwarded, and the DAL's table is returned as is.
        /// </summary>
        public DataTable GetServerKeynSenderID(int IFAID)
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.GetServerKeynSenderID(IFAID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Joins the FileName values from the DAL's table into one '~'-separated string.
        /// </summary>
        public string GetFlashFilesString(int miApplTypeID)
        {
            DataTable flashFilesData = null;
            System.Text.StringBuilder sb = null;
            try
            {
                sb = new StringBuilder();
                CreateDALInstance();
                flashFilesData = iCommonLib.GetFlashFilesTable(miApplTypeID);
                foreach (DataRow row in flashFilesData.Rows)
                {
                    // Null and whitespace-only names are skipped, so they leave no empty segments.
                    if (row["FileName"] == DBNull.Value || row["FileName"].ToString().Trim() == "")
                    {
                        continue;
                    }
                    else
                    {
                        // Every case-sensitive occurrence of "Flash" is removed, then the result
                        // is trimmed. For example, "FlashNews", "  " and "Flash Rates" give
                        // "News~Rates", since "Flash Rates" becomes " Rates" and then "Rates". A
                        // name that is exactly "Flash" passes the blank check above and adds an
                        // empty segment.
                        sb.Append(row["FileName"].ToString().Replace("Flash", "").Trim());
                        sb.Append("~");
                    }
                }
                // Removes the "~" left after the last name; with no usable rows the builder stays
                // empty and an empty string is returned.
                if (sb.Length > 0)
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                return sb.ToString();
            }
            catch
            {
                throw;
            }
            finally
            {
                flashFilesData = null;
                sb = null;
            }
        }

        /// <summary>
        /// The structure id and date are forwarded, and the DAL's bool is returned unchanged.
        /// </summary>
        public bool UpdateLastImportDate(int structureID, DateTime lastImportDate)
        {
            try
            {
                CreateDALInstance();
                return iCommonLib.UpdateLastImportDate(structureID, lastImportDate);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
