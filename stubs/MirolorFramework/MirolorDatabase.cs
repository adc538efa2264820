// Stand-in for the maker's SQL Server database layer: runs the T-SQL that the code sends on PostgreSQL,
// through TSqlTranslator. One connection, one transaction at a time, as the callers use them.
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using MirolorFramework.CommonClasses;
using Npgsql;
using NpgsqlTypes;

namespace MirolorFramework.IDatabase
{
    public class MirolorDatabase : IMirolorDatabase
    {
        private readonly string connectionString;
        private NpgsqlConnection connection;
        private NpgsqlTransaction transaction;
        private int transactionDepth; // nested BEGIN TRAN: only the outermost COMMIT commits, as @@TRANCOUNT

        public MirolorDatabase(string connectionString)
        {
            this.connectionString = connectionString;
        }

        private NpgsqlConnection Connection
        {
            get
            {
                if (connection == null)
                {
                    connection = new NpgsqlConnection(connectionString);
                    connection.Open();
                }
                return connection;
            }
        }

        private NpgsqlCommand CreateCommand(string sql, CreaParameter[] parameters)
        {
            NpgsqlCommand command = new NpgsqlCommand(TSqlTranslator.Translate(sql), Connection, transaction);
            foreach (CreaParameter parameter in parameters ?? new CreaParameter[0])
            {
                if (parameter == null || parameter.Direction == ParameterDirection.Output) continue;
                string name = parameter.Name.TrimStart('@');
                if (command.Parameters.Contains(name)) continue;
                object value = parameter.Value ?? DBNull.Value;
                NpgsqlParameter p = value is string
                    ? new NpgsqlParameter(name, NpgsqlDbType.Unknown) { Value = value }
                    : value is DateTime
                        ? new NpgsqlParameter(name, NpgsqlDbType.Timestamp) { Value = value }
                        : new NpgsqlParameter(name, value);
                command.Parameters.Add(p);
            }
            return command;
        }

        /// <summary>Runs the command and reads all of its rows, so that the connection is free for the next one.
        /// Output parameters get the first row's column of their name.</summary>
        private DataTable Run(string sql, CreaParameter[] parameters, out int affected)
        {
            using (NpgsqlCommand command = CreateCommand(sql, parameters))
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                DataTable table = new DataTable();
                do
                {
                    if (reader.FieldCount > 0 && table.Columns.Count == 0)
                        Fill(table, reader);
                } while (reader.NextResult());
                affected = reader.RecordsAffected;
                foreach (CreaParameter output in (parameters ?? new CreaParameter[0]).Where(p => p != null && p.Direction == ParameterDirection.Output))
                {
                    string name = output.Name.TrimStart('@');
                    if (table.Rows.Count > 0 && table.Columns.Contains(name)) output.Value = table.Rows[0][name];
                }
                return table;
            }
        }

        private static void Fill(DataTable table, NpgsqlDataReader reader)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                string name = reader.GetName(i);
                while (table.Columns.Contains(name)) name += "1";
                table.Columns.Add(name, reader.GetFieldType(i));
            }
            object[] values = new object[reader.FieldCount];
            while (reader.Read())
            {
                reader.GetValues(values);
                table.Rows.Add(values);
            }
        }

        public DbDataReader GetDataReader(string sql, params CreaParameter[] parameters)
        {
            return Run(sql, parameters, out _).CreateDataReader();
        }

        public int ExecuteNonQuery(string sql, params CreaParameter[] parameters)
        {
            Run(sql, parameters, out int affected);
            return affected;
        }

        public object ExecuteScaler(string sql, params CreaParameter[] parameters)
        {
            DataTable table = Run(sql, parameters, out _);
            return table.Rows.Count > 0 && table.Columns.Count > 0 ? table.Rows[0][0] : null;
        }

        public void BeginTransaction()
        {
            if (transaction == null) transaction = Connection.BeginTransaction();
            transactionDepth++;
        }

        public void CommitTransaction()
        {
            if (transactionDepth > 0 && --transactionDepth > 0) return;
            transaction?.Commit();
            transaction = null;
        }

        public void RollbackTransaction()
        {
            transaction?.Rollback();
            transaction = null;
            transactionDepth = 0;
        }

        public void CloseConnection()
        {
            if (transaction != null) return;
            connection?.Close();
            connection = null;
        }
    }
}
