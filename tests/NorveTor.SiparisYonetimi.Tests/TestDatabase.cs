using System;
using System.Configuration;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorveTor.SiparisYonetimi.Tests
{
    /// <summary>Rows a test puts in, and reads back, directly on the PostgreSQL that stands in for SQL Server.</summary>
    public static class TestDatabase
    {
        private static readonly string connectionString = ConfigurationManager.AppSettings["MIROLOR_DATABASE"];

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
                    return value == DBNull.Value ? null : value;
                }
            }
        }
    }
}
