/*
 * Wraps SqlClient calls that each open their own connection from a connection string and run one
 * command built by the shared CreateCommand helper. Both the connection and the command are
 * disposed when the call ends. GetDataSet reads every result set asynchronously and GetDataTable
 * fills one table through an adapter. ExecuteNonQuery returns the affected-row count and
 * ExecuteScalar the first value. ToDataTable builds a DataTable from a list, for passing as a
 * table-valued parameter.
 */
using System.Data;
using System.Reflection;
using Microsoft.Data.SqlClient;

namespace Quadanix.Library.Helpers
{
    /// <summary>
    /// Runs stored procedures over ADO.NET. Output and return-value parameters are filled when a
    /// call returns, so callers read them right after.
    /// </summary>
    public static class DbHelper
    {
        public static async Task<DataSet> GetDataSet(string spName, CommandType commandType, SqlParameter[]? parameters, string connectionString)
        {
            await using var connection = new SqlConnection(connectionString);
            await using var command = CreateCommand(connection, spName, commandType, parameters);
            await connection.OpenAsync();
            var dataSet = new DataSet();
            await using var reader = await command.ExecuteReaderAsync();
            // DataTable.Load moves the reader to the next result set and closes it after the last
            // one, so each pass adds one table; a procedure with three SELECTs gives three tables.
            while (!reader.IsClosed)
            {
                var table = new DataTable();
                table.Load(reader);
                dataSet.Tables.Add(table);
            }
            return dataSet;
        }

        public static DataTable GetDataTable(string spName, CommandType commandType, SqlParameter[]? parameters, string connectionString)
        {
            using var connection = new SqlConnection(connectionString);
            using var command = CreateCommand(connection, spName, commandType, parameters);
            using var adapter = new SqlDataAdapter(command);
            var table = new DataTable();
            // Fill opens and closes the connection itself, so no Open call is needed here.
            adapter.Fill(table);
            return table;
        }

        public static int ExecuteNonQuery(string spName, CommandType commandType, SqlParameter[]? parameters, string connectionString)
        {
            using var connection = new SqlConnection(connectionString);
            using var command = CreateCommand(connection, spName, commandType, parameters);
            connection.Open();
            return command.ExecuteNonQuery();
        }

        public static object? ExecuteScalar(string spName, CommandType commandType, SqlParameter[]? parameters, string connectionString)
        {
            using var connection = new SqlConnection(connectionString);
            using var command = CreateCommand(connection, spName, commandType, parameters);
            connection.Open();
            return command.ExecuteScalar();
        }

        /// <summary>
        /// One column per public property, in declaration order, for a table-valued parameter.
        /// </summary>
        public static DataTable ToDataTable<T>(List<T> items)
        {
            var table = new DataTable(typeof(T).Name);
            var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var property in properties)
                table.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
            foreach (var item in items)
                table.Rows.Add(properties.Select(p => p.GetValue(item) ?? DBNull.Value).ToArray());
            return table;
        }

        private static SqlCommand CreateCommand(SqlConnection connection, string spName, CommandType commandType, SqlParameter[]? parameters)
        {
            var command = new SqlCommand(spName, connection) { CommandType = commandType };
            if (parameters != null)
                command.Parameters.AddRange(parameters);
            return command;
        }
    }
}
