using System.Data;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// PostgreSQL data access of the commission receivable of policies (CommRece).
    /// </summary>
    public class CommissionCalculatorDALMI : ICommissionCalculatorDALMI
    {
        #region Private Variables

        private DataLib dataLibrary = null;

        #endregion

        #region Constructor

        public CommissionCalculatorDALMI(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds one receivable for each row: PoliKey, DueDate, PremAmou, CommRate, CommAmou.
        /// </summary>
        public void SaveCommissionRecievable(DataTable dtPolicyDetails)
        {
            ExecuteForEachRow(dtPolicyDetails,
                "INSERT INTO CommRece (PoliKey, DueDate, PremAmou, CommRate, CommAmou) VALUES (@PoliKey, @DueDate, @PremAmou, @CommRate, @CommAmou)",
                "PoliKey", "DueDate", "PremAmou", "CommRate", "CommAmou");
        }

        /// <summary>
        /// Sets CommRate and CommAmou of each row's receivable, found by CommReceID.
        /// </summary>
        public void UpdateCommissionRecievable(DataTable dtCommisionRateDetails)
        {
            ExecuteForEachRow(dtCommisionRateDetails,
                "UPDATE CommRece SET CommRate = @CommRate, CommAmou = @CommAmou WHERE CommReceID = @CommReceID",
                "CommReceID", "CommRate", "CommAmou");
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Runs the statement once a row, with the named columns as parameters, in one transaction.
        /// </summary>
        private void ExecuteForEachRow(DataTable table, string sql, params string[] columns)
        {
            IDbTransaction transaction = null;
            DBParameters dbParameters = null;
            try
            {
                transaction = dataLibrary.Connection.BeginTransaction();
                foreach (DataRow row in table.Rows)
                {
                    dbParameters = new DBParameters();
                    foreach (string column in columns)
                    {
                        dbParameters.Add(new DBParameter(column, row[column]));
                    }
                    dataLibrary.ExecuteNonQuery(sql, dbParameters, transaction);
                }
                transaction.Commit();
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
    }
}
