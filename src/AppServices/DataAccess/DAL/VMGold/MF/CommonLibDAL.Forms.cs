using System;
using System.Collections.Generic;
using System.Data;
using Bralerio.Shared;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// Form locking, add-on menus and the licence register, mobile sync and IFA
    /// requests, the customer transaction extract.
    /// </summary>
    public partial class CommonLibDAL
    {
        #region Form Locking

        /// <summary>
        /// The machine that holds the form (menu) locked; "" when it is not locked.
        /// </summary>
        public string GetFormLocked(int menuID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("MenuID", menuID));
                return Convert.ToString(dataLibrary.ExecuteScalar("SELECT MachName FROM FormLock WHERE MenuID = @MenuID", dbParameters));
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
        /// lockUnLock true locks the form for the machine (taking over any lock); false removes
        /// the machine's own lock of it.
        /// </summary>
        public void LockUnlockForm(int menuID, string machName, bool lockUnLock)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("MenuID", menuID));
                dbParameters.Add(new DBParameter("MachName", machName));
                if (lockUnLock)
                {
                    dataLibrary.ExecuteNonQuery(
                        "INSERT INTO FormLock (MenuID, MachName, LockDate) VALUES (@MenuID, @MachName, now())"
                        + " ON CONFLICT (MenuID) DO UPDATE SET MachName = EXCLUDED.MachName, LockDate = EXCLUDED.LockDate", dbParameters);
                }
                else
                {
                    dataLibrary.ExecuteNonQuery("DELETE FROM FormLock WHERE MenuID = @MenuID AND MachName = @MachName", dbParameters);
                }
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
        /// The lock of the form (MenuID, MachName, LockDate); null when it is not locked.
        /// </summary>
        public DataRow GetLockFormDetails(int menuID)
        {
            DBParameters dbParameters = new DBParameters();
            DataTable lockTable = null;
            try
            {
                dbParameters.Add(new DBParameter("MenuID", menuID));
                lockTable = dataLibrary.FillDataTable("SELECT MenuID, MachName, LockDate FROM FormLock WHERE MenuID = @MenuID", dbParameters);
                return lockTable.Rows.Count > 0 ? lockTable.Rows[0] : null;
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
                lockTable = null;
            }
        }

        #endregion

        #region Add-on Menus and Licence Register

        /// <summary>
        /// The add-on menus: AddoMenuID, AddoMenuName.
        /// </summary>
        public DataTable GetAddonMenu()
        {
            try
            {
                return dataLibrary.FillDataTable("SELECT AddoMenuID, AddoMenuName FROM AddoMenu ORDER BY AddoMenuID");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The MFWE licence register: RegiID, IFAID, SeriCode, LiceKey, NoOfUser, RegiDate, ExpiDate.
        /// </summary>
        public DataTable GetMFWELicenseRegister()
        {
            try
            {
                return dataLibrary.FillDataTable(
                    "SELECT RegiID, IFAID, SeriCode, LiceKey, NoOfUser, RegiDate, ExpiDate FROM MFWELiceRegi ORDER BY RegiID");
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Mobile Sync and IFA Requests

        /// <summary>
        /// Records a mobile-data request of the IFA (MobiRequ) with its process row
        /// (MobiRequProc, DateMo not yet set). True when saved.
        /// </summary>
        public bool SaveMobileData(int ifaID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFAID", ifaID));
                return dataLibrary.ExecuteNonQuery(
                    "WITH r AS (INSERT INTO MobiRequ (IFAID) VALUES (@IFAID) RETURNING RequID)"
                    + " INSERT INTO MobiRequProc (RequID) SELECT RequID FROM r", dbParameters) == 1;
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
        /// The IFA's mobile-data requests with their processing, newest first: RequID, IFAID,
        /// RequDate, RequProcID, ProcDate, DateMo.
        /// </summary>
        public DataTable GetMobileData(int ifaID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFAID", ifaID));
                return dataLibrary.FillDataTable(
                    "SELECT r.RequID, r.IFAID, r.RequDate, p.RequProcID, p.ProcDate, p.DateMo FROM MobiRequ r"
                    + " LEFT JOIN MobiRequProc p ON p.RequID = r.RequID WHERE r.IFAID = @IFAID"
                    + " ORDER BY r.RequID DESC, p.RequProcID DESC", dbParameters);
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
        /// Stamps DateMo (now) on the request-process row and returns it: RequProcID, RequID,
        /// ProcDate, DateMo (no row when there is none of that ID).
        /// </summary>
        public DataTable UpdateDateMo(int requProcID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("RequProcID", requProcID));
                return dataLibrary.FillDataTable(
                    "UPDATE MobiRequProc SET DateMo = now() WHERE RequProcID = @RequProcID RETURNING RequProcID, RequID, ProcDate, DateMo",
                    dbParameters);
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
        /// The IFA's database: IFAID, DBName (IFALogiMast, IFADBList); DBName "" is the default
        /// schema. No row for an unknown IFA.
        /// </summary>
        public DataTable GetIFADBName(int ifaID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFAID", ifaID));
                return dataLibrary.FillDataTable(
                    "SELECT i.IFAID, COALESCE(d.DBName, '') AS DBName FROM IFALogiMast i LEFT JOIN IFADBList d ON d.IFADBID = i.IFADBID"
                    + " WHERE i.IFAID = @IFAID", dbParameters);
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
        /// The IFAs whose database is ifaDbName: IFAID, IFAName, EmaiID.
        /// </summary>
        public DataTable GetIFAID(string ifaDbName)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("DBName", ifaDbName));
                return dataLibrary.FillDataTable(
                    "SELECT i.IFAID, i.IFAName, i.EmaiID FROM IFALogiMast i JOIN IFADBList d ON d.IFADBID = i.IFADBID"
                    + " WHERE d.DBName = @DBName ORDER BY i.IFAID", dbParameters);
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
        /// The IFA's last mobile-data request: RequID, IFAID, RequDate (no row when none).
        /// </summary>
        public DataTable GetLastRequestData(int ifaID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFAID", ifaID));
                return dataLibrary.FillDataTable(
                    "SELECT RequID, IFAID, RequDate FROM MobiRequ WHERE IFAID = @IFAID ORDER BY RequID DESC LIMIT 1", dbParameters);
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
        /// The process rows of the IFA's last mobile-data request: RequProcID, RequID, ProcDate,
        /// DateMo (no row when none).
        /// </summary>
        public DataTable GetLastRequestProcessData(int ifaID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFAID", ifaID));
                return dataLibrary.FillDataTable(
                    "SELECT p.RequProcID, p.RequID, p.ProcDate, p.DateMo FROM MobiRequProc p"
                    + " WHERE p.RequID = (SELECT MAX(RequID) FROM MobiRequ WHERE IFAID = @IFAID) ORDER BY p.RequProcID", dbParameters);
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

        #region Customer Transaction Extract

        /// <summary>
        /// The MF transactions of the customers (MembID) in the view: MembID, MembName, GrouID,
        /// FoliID, FoliNumb, AMCID, AMCName, FundID, FundFullName, TranID, TranDate, TranTypeID,
        /// Units, Amount, NAV; by customer, folio, fund and date.
        /// </summary>
        public DataTable GetCustomerTransactionData(DataView dvCustomer)
        {
            DBParameters dbParameters = new DBParameters();
            List<int> membIDs = new List<int>();
            try
            {
                foreach (DataRowView customer in dvCustomer)
                {
                    if (customer["MembID"] != DBNull.Value)
                    {
                        membIDs.Add(Convert.ToInt32(customer["MembID"]));
                    }
                }
                dbParameters.Add(new DBParameter("MembIDs", membIDs.ToArray()));
                return dataLibrary.FillDataTable(
                    "SELECT m.MembID, m.MembName, m.GrouID, f.FoliID, f.FoliNumb, t.AMCID, a.AMCName, t.FundID, u.FundFullName,"
                    + " t.TranID, t.TranDate, t.TranTypeID, t.Units, t.Amount, t.NAV FROM MFTran t"
                    + " JOIN FoliMast f ON f.FoliID = t.FoliID JOIN MembMast m ON m.MembID = f.MembID"
                    + " LEFT JOIN AMCMast a ON a.AMCID = t.AMCID LEFT JOIN FundMast u ON u.FundID = t.FundID"
                    + " WHERE m.MembID = ANY(@MembIDs) ORDER BY m.MembName, m.MembID, f.FoliNumb, u.FundFullName, t.TranDate, t.TranID",
                    dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
                membIDs = null;
            }
        }

        #endregion
    }
}
