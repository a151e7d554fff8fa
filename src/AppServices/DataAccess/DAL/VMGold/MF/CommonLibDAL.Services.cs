using System;
using System.Data;
using Bralerio.Shared;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// Devices and WhatsApp log, SOA requests, CAMS360 security answers,
    /// external storage and import passwords.
    /// </summary>
    public partial class CommonLibDAL
    {
        #region Devices And Messaging

        /// <summary>
        /// Stores the investor app's GCM ID of the group. Reads "GrouID" and "GCMID" from param.
        /// </summary>
        public void UpdateDeviceGCMID(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("GrouID", CallerValue(param, "GrouID")));
                dbParameters.Add(new DBParameter("GCMID", CallerValue(param, "GCMID")));
                dataLibrary.ExecuteNonQuery(
                    "INSERT INTO InveDevi (GrouID, GCMID) VALUES (@GrouID, @GCMID)"
                    + " ON CONFLICT (GrouID) DO UPDATE SET GCMID = EXCLUDED.GCMID, ModiDate = now()", dbParameters);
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
        /// Stores the advisor's device ID. Reads "UserID" and "DeviceID" from param.
        /// </summary>
        public void UpdateAdvisorDeviceID(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("UserID", CallerValue(param, "UserID")));
                dbParameters.Add(new DBParameter("DeviceID", CallerValue(param, "DeviceID")));
                dataLibrary.ExecuteNonQuery(
                    "INSERT INTO AdviDevi (UserID, DeviceID) VALUES (@UserID, @DeviceID)"
                    + " ON CONFLICT (UserID) DO UPDATE SET DeviceID = EXCLUDED.DeviceID, ModiDate = now()", dbParameters);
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
        /// The advisor's device ID: UserID, DeviceID, ModiDate (no row when none is stored).
        /// </summary>
        public DataTable GetDeviceIdOfAdvisor(int UserID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("UserID", UserID));
                return dataLibrary.FillDataTable("SELECT UserID, DeviceID, ModiDate FROM AdviDevi WHERE UserID = @UserID", dbParameters);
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
        /// Logs one WhatsApp message. Reads "GrouID", "MobiNumb" and "Message" from param.
        /// </summary>
        public void SaveWhatsAppLog(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("GrouID", CallerValue(param, "GrouID")));
                dbParameters.Add(new DBParameter("MobiNumb", CallerValue(param, "MobiNumb")));
                dbParameters.Add(new DBParameter("Message", CallerValue(param, "Message")));
                dataLibrary.ExecuteNonQuery("INSERT INTO WhatsAppLog (GrouID, MobiNumb, Message) VALUES (@GrouID, @MobiNumb, @Message)", dbParameters);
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

        #region SOA Requests

        /// <summary>
        /// Raises a statement-of-account request (status P) and returns its SOAReqeID as text.
        /// Reads UserID, MembID, PAN, EmaiID, FromDate, ToDate from param.
        /// </summary>
        public string AddSOARequest(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                foreach (string name in new string[] { "UserID", "MembID", "PAN", "EmaiID", "FromDate", "ToDate" })
                {
                    dbParameters.Add(new DBParameter(name, CallerValue(param, name)));
                }
                return Convert.ToString(dataLibrary.ExecuteScalar(
                    "INSERT INTO SOAReqe (UserID, MembID, PAN, EmaiID, FromDate, ToDate) VALUES (@UserID, @MembID, @PAN, @EmaiID, @FromDate, @ToDate)"
                    + " RETURNING SOAReqeID", dbParameters));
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
        /// The request (or, SOAReqeID 0 or none, each request of the user, newest first): SOAReqeID, UserID,
        /// MembID, MembName, PAN, EmaiID, FromDate, ToDate, ReqeStatus, ReqeDate. Reads "SOAReqeID" and "UserID" from param.
        /// </summary>
        public DataTable GetSOARequestStatus(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("SOAReqeID", Convert.ToInt32(CallerValue(param, "SOAReqeID") ?? 0)));
                dbParameters.Add(new DBParameter("UserID", Convert.ToInt32(CallerValue(param, "UserID") ?? 0)));
                return dataLibrary.FillDataTable(
                    "SELECT s.SOAReqeID, s.UserID, s.MembID, m.MembName, s.PAN, s.EmaiID, s.FromDate, s.ToDate, s.ReqeStatus, s.ReqeDate"
                    + " FROM SOAReqe s LEFT JOIN MembMast m ON m.MembID = s.MembID"
                    + " WHERE (@SOAReqeID <> 0 AND s.SOAReqeID = @SOAReqeID) OR (@SOAReqeID = 0 AND s.UserID = @UserID)"
                    + " ORDER BY s.ReqeDate DESC, s.SOAReqeID DESC", dbParameters);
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
        /// The user's last request (one table, no row when there is none), to fill the next one: SOAReqeID,
        /// MembID, PAN, EmaiID, FromDate, ToDate, ReqeStatus, ReqeDate. Reads "UserID" from param.
        /// </summary>
        public DataSet GetSOARequestLogiDeta(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("UserID", CallerValue(param, "UserID")));
                return dataLibrary.FillDataSet(
                    "SELECT SOAReqeID, MembID, PAN, EmaiID, FromDate, ToDate, ReqeStatus, ReqeDate FROM SOAReqe WHERE UserID = @UserID"
                    + " ORDER BY ReqeDate DESC, SOAReqeID DESC LIMIT 1", dbParameters);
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

        #region CAMS360 Security Answers

        /// <summary>
        /// The CAMS360 security questions and answers: QuesID, Question, Answer.
        /// </summary>
        public DataTable GetCAMS360SecurityAnswers()
        {
            try
            {
                return dataLibrary.FillDataTable("SELECT QuesID, Question, Answer FROM WMPRO_CAMS360_SecurityAnswers ORDER BY QuesID");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Saves each row of cams.Tables[0] (QuesID, Question, Answer), replacing the answer before.
        /// </summary>
        public bool SaveCAMS360SecurityAnswers(DataSet cams)
        {
            DBParameters dbParameters = null;
            IDbTransaction transaction = null;
            try
            {
                transaction = dataLibrary.Connection.BeginTransaction();
                foreach (DataRow answer in cams.Tables[0].Rows)
                {
                    dbParameters = new DBParameters();
                    dbParameters.Add(new DBParameter("QuesID", answer["QuesID"]));
                    dbParameters.Add(new DBParameter("Question", answer["Question"]));
                    dbParameters.Add(new DBParameter("Answer", answer["Answer"]));
                    dataLibrary.ExecuteNonQuery(
                        "INSERT INTO WMPRO_CAMS360_SecurityAnswers (QuesID, Question, Answer) VALUES (@QuesID, @Question, @Answer)"
                        + " ON CONFLICT (QuesID) DO UPDATE SET Question = EXCLUDED.Question, Answer = EXCLUDED.Answer", dbParameters, transaction);
                }
                transaction.Commit();
                return true;
            }
            catch
            {
                if (transaction != null) transaction.Rollback();
                throw;
            }
            finally
            {
                dbParameters = null;
                transaction = null;
            }
        }

        #endregion

        #region External Storage And Import

        /// <summary>
        /// Sets whether the user has Google Drive configured; false when there is no such user.
        /// </summary>
        public bool UpdateGoogleDriveConfigured(bool isGDriveConfigured, int UserID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IsGDriveConfigured", isGDriveConfigured));
                dbParameters.Add(new DBParameter("UserID", UserID));
                return dataLibrary.ExecuteNonQuery(
                    "UPDATE UserMaster SET IsGDriveConfigured = @IsGDriveConfigured WHERE UserID = @UserID", dbParameters) > 0;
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
        /// The IFA's AWS storage settings (one table): IFAID, BucketName, AccessKey, SecretKey, Region.
        /// Reads "IFAID" from dbparameter.
        /// </summary>
        public DataSet GetAWSData(DBParameters dbparameter)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFAID", CallerValue(dbparameter, "IFAID")));
                return dataLibrary.FillDataSet("SELECT IFAID, BucketName, AccessKey, SecretKey, Region FROM AWSConf WHERE IFAID = @IFAID", dbParameters);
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
        /// The passwords of the IFA's imported files: IFAID, FileType, FilePassword.
        /// </summary>
        public DataTable GetImportFilePassword(int IFAID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFAID", IFAID));
                return dataLibrary.FillDataTable(
                    "SELECT IFAID, FileType, FilePassword FROM ImpoFilePass WHERE IFAID = @IFAID ORDER BY FileType", dbParameters);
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
