using System;
using System.Data;
using Npgsql;

namespace Bralerio.Shared.DataAccess
{
    /// <summary>
    /// The caller's connection context over the caller's connection string: it runs the data
    /// layer's parameterized SQL on the caller's transaction when one is given, on its own
    /// connection once that is open (callers begin transactions on it), and otherwise on a
    /// pooled connection for the one call.
    /// </summary>
    public class DataLib : IDisposable
    {
        #region Private Variables

        private readonly string connectionString;
        private NpgsqlConnection connection = null;

        #endregion

        #region Constructor

        public DataLib(string connectionString)
        {
            this.connectionString = connectionString;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The open connection; callers begin their transactions on it.
        /// </summary>
        public IDbConnection Connection
        {
            get
            {
                if (connection == null)
                {
                    connection = new NpgsqlConnection(connectionString);
                }
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }
                return connection;
            }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Rows of the query as one DataTable.
        /// </summary>
        public DataTable FillDataTable(string sql, DBParameters parameters = null, IDbTransaction transaction = null)
        {
            return FillDataSet(sql, parameters, transaction).Tables[0];
        }

        /// <summary>
        /// One DataTable for each statement of the query, in order.
        /// </summary>
        public DataSet FillDataSet(string sql, DBParameters parameters = null, IDbTransaction transaction = null)
        {
            DataSet dataSet = new DataSet();
            Execute(sql, parameters, transaction, command =>
            {
                using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
                {
                    return adapter.Fill(dataSet);
                }
            });
            return dataSet;
        }

        /// <summary>
        /// First column of the first row; null when there is no row or the value is NULL.
        /// </summary>
        public object ExecuteScalar(string sql, DBParameters parameters = null, IDbTransaction transaction = null)
        {
            object value = Execute(sql, parameters, transaction, command => command.ExecuteScalar());
            return value == DBNull.Value ? null : value;
        }

        /// <summary>
        /// Runs the statement and returns the number of rows it touched.
        /// </summary>
        public int ExecuteNonQuery(string sql, DBParameters parameters = null, IDbTransaction transaction = null)
        {
            return (int)Execute(sql, parameters, transaction, command => command.ExecuteNonQuery());
        }

        public void Dispose()
        {
            if (connection != null)
            {
                connection.Dispose();
                connection = null;
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Runs the command on the transaction's connection, on the caller's connection once it is
        /// open, or else on a pooled connection opened for this call alone.
        /// </summary>
        private object Execute(string sql, DBParameters parameters, IDbTransaction transaction, Func<NpgsqlCommand, object> run)
        {
            if (transaction != null || (connection != null && connection.State == ConnectionState.Open))
            {
                using (NpgsqlCommand command = CreateCommand(sql, parameters, transaction, (NpgsqlConnection)(transaction != null ? transaction.Connection : connection)))
                {
                    return run(command);
                }
            }
            using (NpgsqlConnection callConnection = new NpgsqlConnection(connectionString))
            {
                callConnection.Open();
                using (NpgsqlCommand command = CreateCommand(sql, parameters, null, callConnection))
                {
                    return run(command);
                }
            }
        }

        /// <summary>
        /// Binds each DBParameter as @Name; null and char values go as NULL and text.
        /// </summary>
        private NpgsqlCommand CreateCommand(string sql, DBParameters parameters, IDbTransaction transaction, NpgsqlConnection commandConnection)
        {
            NpgsqlCommand command = new NpgsqlCommand(sql, commandConnection, (NpgsqlTransaction)transaction);
            if (parameters != null)
            {
                foreach (DBParameter parameter in parameters)
                {
                    object value = parameter.Value ?? DBNull.Value;
                    if (value is char)
                    {
                        value = value.ToString();
                    }
                    command.Parameters.AddWithValue(parameter.Name.TrimStart('@'), value);
                }
            }
            return command;
        }

        #endregion
    }
}
