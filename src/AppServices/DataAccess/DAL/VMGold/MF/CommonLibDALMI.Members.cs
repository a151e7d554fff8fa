using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Bralerio.Shared;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// Groups, members and agencies; temporary ID tables and new IDs.
    /// </summary>
    public partial class CommonLibDALMI
    {
        #region Groups and members

        /// <summary>
        /// The members of the groups in dvGroups (column GrouID) and the members in dvMembers
        /// (column MembID), each once: MembID, MembName, GrouID, GrouCode, GrouName.
        /// </summary>
        public DataTable GetGroupMembersTable(DataView dvGroups, DataView dvMembers)
        {
            try
            {
                return dataLibrary.FillDataTable(
                    "SELECT m.MembID, m.MembName, m.GrouID, g.GrouCode, g.GrouName FROM MembMast m LEFT JOIN GrouMast g ON g.GrouID = m.GrouID " +
                    "WHERE m.GrouID = ANY(@GrouIDs) OR m.MembID = ANY(@MembIDs) ORDER BY g.GrouName, m.MembName",
                    Parameters(new DBParameter("GrouIDs", IDs(Rows(dvGroups), "GrouID")),
                        new DBParameter("MembIDs", IDs(Rows(dvMembers), "MembID"))));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The head member of the group; 0 when the group or its head is not found.
        /// </summary>
        public int GetHeadMembId(string groupCode)
        {
            object headMembID = null;
            try
            {
                headMembID = dataLibrary.ExecuteScalar("SELECT HeadMembID FROM GrouMast WHERE GrouCode = @GrouCode",
                    Parameters(new DBParameter("GrouCode", groupCode)));
                return headMembID == null ? 0 : Convert.ToInt32(headMembID);
            }
            catch
            {
                throw;
            }
            finally
            {
                headMembID = null;
            }
        }

        /// <summary>
        /// The group's name; "" when the group is not found.
        /// </summary>
        public string GetGroupName(string groupCode)
        {
            object grouName = null;
            try
            {
                grouName = dataLibrary.ExecuteScalar("SELECT GrouName FROM GrouMast WHERE GrouCode = @GrouCode",
                    Parameters(new DBParameter("GrouCode", groupCode)));
                return grouName == null ? "" : grouName.ToString();
            }
            catch
            {
                throw;
            }
            finally
            {
                grouName = null;
            }
        }

        /// <summary>
        /// The CommBillID of the agency's bill code; 0 when there is none.
        /// </summary>
        public int GetCommBillId(string billCode, int agenID)
        {
            object commBillID = null;
            try
            {
                commBillID = dataLibrary.ExecuteScalar("SELECT CommBillID FROM CommBill WHERE BillCode = @BillCode AND AgenID = @AgenID",
                    Parameters(new DBParameter("BillCode", billCode), new DBParameter("AgenID", agenID)));
                return commBillID == null ? 0 : Convert.ToInt32(commBillID);
            }
            catch
            {
                throw;
            }
            finally
            {
                commBillID = null;
            }
        }

        /// <summary>
        /// How to address the member: MembID, Salutation (Mr./Ms. by Gender), MembName, Addr1, Addr2,
        /// City, PinCode, EmaiID, MobiNumb; null when the member is not found.
        /// </summary>
        public DataRow GetCustomerAddressing(int membID)
        {
            DataTable member = null;
            try
            {
                member = dataLibrary.FillDataTable(
                    "SELECT MembID, CASE Gender WHEN 'M' THEN 'Mr.' WHEN 'F' THEN 'Ms.' ELSE '' END AS Salutation, MembName, " +
                    "Addr1, Addr2, City, PinCode, EmaiID, MobiNumb FROM MembMast WHERE MembID = @MembID",
                    Parameters(new DBParameter("MembID", membID)));
                return member.Rows.Count == 0 ? null : member.Rows[0];
            }
            catch
            {
                throw;
            }
            finally
            {
                member = null;
            }
        }

        /// <summary>
        /// All agencies: AgenID, AgenCode, AgenName, InsuID, InsuName.
        /// </summary>
        public DataTable GetAgencyData()
        {
            try
            {
                return dataLibrary.FillDataTable(
                    "SELECT a.AgenID, a.AgenCode, a.AgenName, a.InsuID, i.InsuName FROM AgenMast a LEFT JOIN InsuMast i ON i.InsuID = a.InsuID ORDER BY a.AgenName");
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Temporary tables and new IDs

        /// <summary>
        /// Makes the temporary table tableName (a leading '#' dropped) on the caller's connection,
        /// holding the column columnName of every row of tblID; returns the table's name.
        /// </summary>
        public string CreateTempTable(IDbConnection conn, string tableName, DataTable tblID, string columnName)
        {
            try
            {
                return CreateTempTable(conn, tableName, Rows(tblID), tblID.Columns, new string[] { columnName });
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// As the DataTable overload, with the rows the view shows.
        /// </summary>
        public string CreateTempTable(IDbConnection conn, string tableName, DataView viewID, string columnName)
        {
            try
            {
                return CreateTempTable(conn, tableName, Rows(viewID), viewID.Table.Columns, new string[] { columnName });
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// As the DataTable overload, with the rows the view shows and several columns.
        /// </summary>
        public string CreateTempTable(IDbConnection conn, string tableName, DataView viewID, string[] columnName)
        {
            try
            {
                return CreateTempTable(conn, tableName, Rows(viewID), viewID.Table.Columns, columnName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The next ID of MINewID, taken in the caller's transaction.
        /// </summary>
        public int GetNewID(IDbTransaction transaction)
        {
            try
            {
                return Convert.ToInt32(dataLibrary.ExecuteScalar("UPDATE MINewID SET LastID = LastID + 1 RETURNING LastID", null, transaction));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// One more than the largest value of the table's ID column (1 for an empty table), read in
        /// the caller's transaction.
        /// </summary>
        public int GetMasterNewID(string tableName, string columName, IDbTransaction transaction)
        {
            try
            {
                return Convert.ToInt32(dataLibrary.ExecuteScalar(
                    "SELECT COALESCE(MAX(" + Identifier(columName) + "), 0) + 1 FROM " + Identifier(tableName), null, transaction));
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Drops and makes the temporary table with the named columns (typed from the source
        /// columns), and inserts the values of the rows.
        /// </summary>
        private string CreateTempTable(IDbConnection conn, string tableName, IEnumerable<DataRow> rows, DataColumnCollection columns, string[] columnNames)
        {
            string name = Identifier((tableName ?? "").TrimStart('#'));
            StringBuilder definition = new StringBuilder();
            StringBuilder values = new StringBuilder();
            IDbCommand command = null;
            try
            {
                for (int index = 0; index < columnNames.Length; index++)
                {
                    definition.Append(index == 0 ? "" : ", ").Append(Identifier(columnNames[index])).Append(" ")
                        .Append(SqlType(columns[columnNames[index]].DataType));
                    values.Append(index == 0 ? "" : ", ").Append("@P").Append(index);
                }
                command = conn.CreateCommand();
                command.CommandText = "DROP TABLE IF EXISTS pg_temp." + name + "; CREATE TEMP TABLE " + name + " (" + definition + ")";
                command.ExecuteNonQuery();
                command.CommandText = "INSERT INTO " + name + " VALUES (" + values + ")";
                foreach (DataRow row in rows)
                {
                    if (row.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }
                    command.Parameters.Clear();
                    for (int index = 0; index < columnNames.Length; index++)
                    {
                        IDbDataParameter parameter = command.CreateParameter();
                        parameter.ParameterName = "P" + index;
                        parameter.Value = row[columnNames[index]];
                        command.Parameters.Add(parameter);
                    }
                    command.ExecuteNonQuery();
                }
                return name;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (command != null) command.Dispose();
                command = null;
            }
        }

        /// <summary>
        /// The PostgreSQL type of a DataColumn type.
        /// </summary>
        private static string SqlType(Type type)
        {
            if (type == typeof(short) || type == typeof(int) || type == typeof(byte)) return "int";
            if (type == typeof(long)) return "bigint";
            if (type == typeof(decimal) || type == typeof(double) || type == typeof(float)) return "numeric";
            if (type == typeof(DateTime)) return "timestamp";
            if (type == typeof(bool)) return "boolean";
            return "text";
        }

        #endregion
    }
}
