using System;
using System.IO;
using Bralerio.Shared.DataAccess;
using Microsoft.Win32;
using Npgsql;
using Xunit;

namespace Bralerio.Tests
{
    /// <summary>
    /// The test database: BRALERIO_DB names its connection string. The schema is made anew
    /// from db/schema.sql once before the tests.
    /// </summary>
    public class Database
    {
        public static readonly string ConnectionString =
            Environment.GetEnvironmentVariable("BRALERIO_DB") ?? "Host=localhost;Username=bralerio;Password=bralerio;Database=bralerio";

        public Database()
        {
            string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"));
            Exec("DROP SCHEMA IF EXISTS public CASCADE; CREATE SCHEMA public;" + schema);
        }

        public static DataLib NewDataLib()
        {
            return new DataLib(ConnectionString);
        }

        /// <summary>
        /// Runs SQL written by a test, returning the first value it gives.
        /// </summary>
        public static object Exec(string sql)
        {
            using (var connection = new NpgsqlConnection(ConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    return command.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Sets a value of the registry key the licence code reads (HKLM\Software\Microsoft\Windows\CurrentVersion);
        /// null removes it.
        /// </summary>
        public static void SetRegistryValue(string name, string value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion"))
            {
                if (value == null)
                {
                    key.DeleteValue(name, false);
                }
                else
                {
                    key.SetValue(name, value);
                }
            }
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<Database>
    {
    }
}
