using System;
using System.Configuration;
using System.Reflection;
using Npgsql;
using NorveTor.SiparisYonetimi.Host;
using Xunit;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: NorveTor.SiparisYonetimi.Tests.ServerCulture]

namespace NorveTor.SiparisYonetimi.Tests
{
    /// <summary>Each test runs the jobs in the culture the host runs them in.</summary>
    public class ServerCultureAttribute : BeforeAfterTestAttribute
    {
        /// <summary>
        /// Applied assembly-wide, so this runs before every test in every class, not only those
        /// that ask for it.
        /// </summary>
        public override void Before(MethodInfo methodUnderTest) => Program.UseServerCulture();
    }

    /// <summary>Rows a test puts in, and reads back, directly on the PostgreSQL that stands in for SQL Server.</summary>
    public static class TestDatabase
    {
        /// <summary>
        /// Read once, on first use of the class; every test talks to the same database through this
        /// key.
        /// </summary>
        private static readonly string connectionString = ConfigurationManager.AppSettings["MIROLOR_DATABASE"];

        /// <summary>
        /// Each call opens its own connection with no transaction, so the statement is committed at
        /// once and the business layer sees the rows.
        /// </summary>
        public static void Execute(string sql)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
            {
                connection.Open();
                using (NpgsqlCommand command = new NpgsqlCommand(sql, connection)) command.ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
            {
                connection.Open();
                using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
                {
                    object value = command.ExecuteScalar();
                    // SQL NULL comes back as null, so Assert.Null and Assert.NotNull can check it
                    // directly.
                    return value == DBNull.Value ? null : value;
                }
            }
        }
    }
}
