using System;
using System.Collections.Generic;
using System.Data;
using Bralerio.Shared;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// Mail texts, advisor (IFA) databases and the investor mobile app; also the row, id, schema
    /// and transaction-update helpers the other partial files use.
    /// </summary>
    public partial class CommonLibDAL
    {
        #region Helpers

        /// <summary>
        /// The row's value of that column, or DBNull when the table has no such column.
        /// </summary>
        internal static object RowValue(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) && row[column] != null ? row[column] : DBNull.Value;
        }

        /// <summary>
        /// An id handed over as object, or 0 when none is given.
        /// </summary>
        private static int ObjectID(object id)
        {
            return id == null || id == DBNull.Value || id.ToString().Trim() == "" ? 0 : Convert.ToInt32(id);
        }

        /// <summary>
        /// The quoted schema name with its dot for an advisor database (DBUsed), or "" for the
        /// default schema.
        /// </summary>
        private static string SchemaPrefix(string dbUsed)
        {
            return string.IsNullOrEmpty(dbUsed) ? "" : "\"" + dbUsed.Replace("\"", "\"\"") + "\".";
        }

        /// <summary>
        /// Updates a transaction's columns from name/value pairs: only names that are MFTran
        /// columns (other than TranID) are written. Returns the rows updated.
        /// </summary>
        private int UpdateTran(object tranID, IEnumerable<KeyValuePair<string, object>> values, IDbTransaction trans)
        {
            DBParameters dbParameters = new DBParameters();
            DataTable columns = null;
            string setList = "";
            try
            {
                columns = dataLibrary.FillDataTable("SELECT column_name FROM information_schema.columns "
                    + "WHERE table_name = 'mftran' AND table_schema = current_schema()", null, trans);
                foreach (KeyValuePair<string, object> value in values)
                {
                    string column = value.Key.TrimStart('@').ToLowerInvariant();
                    if (column == "tranid" || column == "modidate" || columns.Select("column_name = '" + column.Replace("'", "''") + "'").Length == 0)
                    {
                        continue;
                    }
                    setList += column + " = @" + column + ", ";
                    dbParameters.Add(new DBParameter(column, value.Value ?? DBNull.Value));
                }
                if (setList == "")
                {
                    return 0;
                }
                dbParameters.Add(new DBParameter("TranID", tranID));
                return dataLibrary.ExecuteNonQuery("UPDATE MFTran SET " + setList + "ModiDate = now() WHERE TranID = @TranID::int", dbParameters, trans);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
                columns = null;
            }
        }

        #endregion

        #region Mail Templates

        /// <summary>
        /// Mail texts of a category for a user, the user's own text of a type before the default
        /// text (UserID 0): MailType, Subject, MailBody, UserID.
        /// </summary>
        private DataSet GetMailTextByCategory(DBParameters parameters, string mailCate)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("UserID", ParamValue(parameters, "UserID")));
                dbParameters.Add(new DBParameter("MailType", ParamValue(parameters, "MailType")));
                dbParameters.Add(new DBParameter("MailCate", mailCate));
                return dataLibrary.FillDataSet("SELECT DISTINCT ON (MailType) MailType, Subject, MailBody, UserID FROM MailText "
                    + "WHERE MailCate = @MailCate AND UserID IN (0, COALESCE(@UserID::int, 0)) "
                    + "AND (@MailType::varchar IS NULL OR MailType = @MailType::varchar) ORDER BY MailType, UserID DESC", dbParameters);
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
        /// General mail texts. Parameters: UserID, MailType (none = every type).
        /// </summary>
        public DataSet GetMailText(DBParameters parameters)
        {
            return GetMailTextByCategory(parameters, "G");
        }

        /// <summary>
        /// Saves a user's mail text. Parameters: UserID, MailCate (G general, I intimation,
        /// S service request; none = G), MailType, Subject, MailBody.
        /// </summary>
        public void SaveMailText(DBParameters parameters)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                foreach (string name in new string[] { "UserID", "MailType", "Subject", "MailBody" })
                {
                    dbParameters.Add(new DBParameter(name, ParamValue(parameters, name)));
                }
                object mailCate = ParamValue(parameters, "MailCate");
                dbParameters.Add(new DBParameter("MailCate", mailCate == DBNull.Value ? "G" : mailCate.ToString()));
                dataLibrary.ExecuteNonQuery("INSERT INTO MailText (UserID, MailCate, MailType, Subject, MailBody) "
                    + "VALUES (COALESCE(@UserID::int, 0), @MailCate, @MailType, @Subject, @MailBody) "
                    + "ON CONFLICT (UserID, MailCate, MailType) DO UPDATE SET Subject = EXCLUDED.Subject, "
                    + "MailBody = EXCLUDED.MailBody, ModiDate = now()", dbParameters);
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
        /// Intimation mail texts. Parameters: UserID, MailType (none = every type).
        /// </summary>
        public DataSet GetIntimationMailText(DBParameters parameters)
        {
            return GetMailTextByCategory(parameters, "I");
        }

        /// <summary>
        /// Service-request mail texts. Parameters: UserID, MailType (none = every type).
        /// </summary>
        public DataSet GetSerRequMailText(DBParameters parameters)
        {
            return GetMailTextByCategory(parameters, "S");
        }

        /// <summary>
        /// A user's further mail IDs: UserMailID, EmaiID.
        /// </summary>
        public DataTable GetMultipleEmailIDForMail(int UserID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("UserID", UserID));
                return dataLibrary.FillDataTable("SELECT UserMailID, EmaiID FROM UserMailID WHERE UserID = @UserID ORDER BY UserMailID", dbParameters);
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
        /// Users whose quota is used up: Tables[0] e-mail, Tables[1] SMS; each UserID, UserName,
        /// QuotTotal, QuotUsed.
        /// </summary>
        public DataSet SMSEmailExhaustAlert()
        {
            string sql = "SELECT q.UserID, u.UserName, q.QuotTotal, q.QuotUsed FROM MailSMSQuota q "
                + "LEFT JOIN UserMaster u ON u.UserID = q.UserID WHERE q.QuotType = '{0}' AND q.QuotUsed >= q.QuotTotal ORDER BY q.UserID";
            try
            {
                return dataLibrary.FillDataSet(string.Format(sql, "E") + "; " + string.Format(sql, "S"));
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Advisor Databases

        /// <summary>
        /// The advisor of a login e-mail: IFAID, IFAName, IFADBID.
        /// </summary>
        public DataTable GetLoginIFAID(string userEmail)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("EmaiID", userEmail));
                return dataLibrary.FillDataTable("SELECT IFAID, IFAName, IFADBID FROM IFALogiMast WHERE lower(EmaiID) = lower(@EmaiID)", dbParameters);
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
        /// An advisor database: IFADBID, DBName.
        /// </summary>
        public DataTable GetLoginIFADBName(int ifaDbID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFADBID", ifaDbID));
                return dataLibrary.FillDataTable("SELECT IFADBID, DBName FROM IFADBList WHERE IFADBID = @IFADBID", dbParameters);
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
        /// The database name of the advisor with that login e-mail; "" when there is none.
        /// </summary>
        public string GetIFADBName(string emaiID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("EmaiID", emaiID));
                object dbName = dataLibrary.ExecuteScalar("SELECT d.DBName FROM IFALogiMast i JOIN IFADBList d ON d.IFADBID = i.IFADBID "
                    + "WHERE lower(i.EmaiID) = lower(@EmaiID)", dbParameters);
                return dbName == null ? "" : dbName.ToString();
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
        /// The database key of the advisor with that id and e-mail; null when there is none.
        /// </summary>
        public string GetDBKey(int IFAID, string IFAEmail)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFAID", IFAID));
                dbParameters.Add(new DBParameter("EmaiID", IFAEmail));
                object dbKey = dataLibrary.ExecuteScalar("SELECT DBKey FROM IFALogiMast WHERE IFAID = @IFAID AND lower(EmaiID) = lower(@EmaiID)", dbParameters);
                return dbKey == null ? null : dbKey.ToString();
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
        /// Makes a new advisor database: the schema restorePath, holding every table of the
        /// schema backPath (the default schema when backPath names no schema, e.g. "") with its
        /// columns, keys, defaults and indexes, empty, each serial column on a sequence of its
        /// own. False when a schema of that name is there already.
        /// </summary>
        public bool CreateNewDataBase(string backPath, string restorePath)
        {
            DBParameters dbParameters = new DBParameters();
            IDbTransaction trans = null;
            DataTable statements = null;
            try
            {
                dbParameters.Add(new DBParameter("NewSchema", restorePath));
                dbParameters.Add(new DBParameter("SrcSchema", backPath ?? ""));
                if (Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT count(*) FROM pg_namespace WHERE nspname = @NewSchema", dbParameters)) > 0)
                {
                    return false;
                }
                trans = dataLibrary.Connection.BeginTransaction();
                statements = dataLibrary.FillDataTable("SELECT format('CREATE SCHEMA %I', @NewSchema::text) AS Stmt UNION ALL "
                    + "SELECT * FROM (SELECT format('CREATE TABLE %I.%I (LIKE %I.%I INCLUDING ALL)', @NewSchema::text, table_name, "
                    + "COALESCE((SELECT nspname::text FROM pg_namespace WHERE nspname = @SrcSchema::text), current_schema()), table_name) FROM information_schema.tables "
                    + "WHERE table_schema = COALESCE((SELECT nspname::text FROM pg_namespace WHERE nspname = @SrcSchema::text), current_schema()) AND table_type = 'BASE TABLE' "
                    + "ORDER BY table_name) t", dbParameters, trans);
                foreach (DataRow statement in statements.Rows)
                {
                    dataLibrary.ExecuteNonQuery(statement[0].ToString(), null, trans);
                }
                statements = dataLibrary.FillDataTable("SELECT format('CREATE SEQUENCE %1$I.%2$I OWNED BY %1$I.%3$I.%4$I; "
                    + "ALTER TABLE %1$I.%3$I ALTER COLUMN %4$I SET DEFAULT nextval(%5$L)', @NewSchema::text, "
                    + "table_name || '_' || column_name || '_seq', table_name, column_name, "
                    + "quote_ident(@NewSchema::text) || '.' || quote_ident(table_name || '_' || column_name || '_seq')) "
                    + "FROM information_schema.columns WHERE table_schema = @NewSchema::text AND column_default LIKE 'nextval(%'",
                    dbParameters, trans);
                foreach (DataRow statement in statements.Rows)
                {
                    dataLibrary.ExecuteNonQuery(statement[0].ToString(), null, trans);
                }
                trans.Commit();
                return true;
            }
            catch
            {
                if (trans != null && trans.Connection != null)
                {
                    trans.Rollback();
                }
                throw;
            }
            finally
            {
                dbParameters = null;
                statements = null;
                trans = null;
            }
        }

        /// <summary>
        /// Whether the database is locked. Parameters: LockType (e.g. WalkInCusto, ImportData;
        /// none = any lock).
        /// </summary>
        public bool IsLockedDWTDataUpdateMode(DBParameters parameters)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("LockType", ParamValue(parameters, "LockType")));
                return Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT count(*) FROM DBLockMode WHERE IsLocked "
                    + "AND (@LockType::varchar IS NULL OR LockType = @LockType::varchar)", dbParameters)) > 0;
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

        #region Investor Mobile App

        /// <summary>
        /// The database name of an advisor; "" when there is none.
        /// </summary>
        public string GetIFADBNameForMobile(int IFAID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFAID", IFAID));
                object dbName = dataLibrary.ExecuteScalar("SELECT d.DBName FROM IFALogiMast i JOIN IFADBList d ON d.IFADBID = i.IFADBID "
                    + "WHERE i.IFAID = @IFAID", dbParameters);
                return dbName == null ? "" : dbName.ToString();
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
        /// The group's mobile-app password in the database DBUsed; null when there is none.
        /// </summary>
        public string GetPasswordForMobile(int GroupID, string DBUsed)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("GrouID", GroupID));
                object password = dataLibrary.ExecuteScalar("SELECT Password FROM " + SchemaPrefix(DBUsed) + "MobiAppUser WHERE GrouID = @GrouID", dbParameters);
                return password == null ? null : password.ToString();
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
        /// What the app invite of a group needs, from the database DBUsed: GrouID, GrouName,
        /// MembID, MembName (the group head), MobiNumb, EmaiID, Password, IsInvited, InviDate.
        /// </summary>
        public DataTable GetMobileInvite(int GroupID, string DBUsed)
        {
            DBParameters dbParameters = new DBParameters();
            string schema = SchemaPrefix(DBUsed);
            try
            {
                dbParameters.Add(new DBParameter("GrouID", GroupID));
                return dataLibrary.FillDataTable("SELECT g.GrouID, g.GrouName, m.MembID, m.MembName, m.MobiNumb, m.EmaiID, "
                    + "a.Password, COALESCE(a.IsInvited, false) AS IsInvited, a.InviDate FROM " + schema + "GrouMast g "
                    + "LEFT JOIN " + schema + "MembMast m ON m.MembID = g.HeadMembID "
                    + "LEFT JOIN " + schema + "MobiAppUser a ON a.GrouID = g.GrouID WHERE g.GrouID = @GrouID", dbParameters);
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
        /// The image path of an SMS logo in the database DBUsed; null when there is none.
        /// </summary>
        public string GetMobilesmsLogo(int ID, string DBUsed)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("LogoID", ID));
                object imagePath = dataLibrary.ExecuteScalar("SELECT LogoPath FROM " + SchemaPrefix(DBUsed) + "MobiSMSLogo WHERE LogoID = @LogoID", dbParameters);
                return imagePath == null ? null : imagePath.ToString();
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
        /// The image name of an SMS logo in the database DBUsed; null when there is none.
        /// </summary>
        public string GetMobilesmsLogoName(int ID, string DBUsed)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("LogoID", ID));
                object imageName = dataLibrary.ExecuteScalar("SELECT LogoName FROM " + SchemaPrefix(DBUsed) + "MobiSMSLogo WHERE LogoID = @LogoID", dbParameters);
                return imageName == null ? null : imageName.ToString();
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
        /// The group head for the app: GrouID, GrouName, MembID, MembName, EmaiID, MobiNumb, PAN,
        /// MembBirtDate, IsInvited.
        /// </summary>
        public DataTable GetGroupheadDetailsForApp(int GrouID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("GrouID", GrouID));
                return dataLibrary.FillDataTable("SELECT g.GrouID, g.GrouName, m.MembID, m.MembName, m.EmaiID, m.MobiNumb, m.PAN, "
                    + "m.MembBirtDate, COALESCE(a.IsInvited, false) AS IsInvited FROM GrouMast g "
                    + "JOIN MembMast m ON m.MembID = g.HeadMembID LEFT JOIN MobiAppUser a ON a.GrouID = g.GrouID "
                    + "WHERE g.GrouID = @GrouID", dbParameters);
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
        /// The group head's data: GrouID, GrouCode, GrouName, MembID, MembName, ShorName, Addr1,
        /// Addr2, City, PinCode, EmaiID, MobiNumb.
        /// </summary>
        public DataTable GetGroupHeadData(int GrouID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("GrouID", GrouID));
                return dataLibrary.FillDataTable("SELECT g.GrouID, g.GrouCode, g.GrouName, m.MembID, m.MembName, m.ShorName, m.Addr1, "
                    + "m.Addr2, m.City, m.PinCode, m.EmaiID, m.MobiNumb FROM GrouMast g JOIN MembMast m ON m.MembID = g.HeadMembID "
                    + "WHERE g.GrouID = @GrouID", dbParameters);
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
