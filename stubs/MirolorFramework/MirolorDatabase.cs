// Stand-in for the maker's SQL Server database layer: runs the T-SQL that the code sends on PostgreSQL,
// through TSqlTranslator. One connection, one transaction at a time, as the callers use them. A batch of plain
// statements runs as one command; one with T-SQL variables or IF runs statement by statement (Batch).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using MirolorFramework.CommonClasses;
using Npgsql;
using NpgsqlTypes;

namespace MirolorFramework.IDatabase
{
    public class MirolorDatabase : IMirolorDatabase
    {
        private const string Savepoint = "mirolor_statement";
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

        /// <summary>A command with the caller's parameters and the batch's T-SQL variables, which take precedence. Strings go
        /// untyped, so that PostgreSQL converts them to the column's type as SQL Server would, or as text if asked.</summary>
        private NpgsqlCommand CreateCommand(string sql, CreaParameter[] parameters, IEnumerable<NpgsqlParameter> variables, bool textStrings)
        {
            NpgsqlCommand command = new NpgsqlCommand(sql, Connection, transaction);
            foreach (NpgsqlParameter variable in variables ?? new NpgsqlParameter[0])
                command.Parameters.Add(new NpgsqlParameter(variable.ParameterName, variable.NpgsqlDbType) { Value = variable.Value });
            foreach (CreaParameter parameter in parameters ?? new CreaParameter[0])
            {
                if (parameter == null || parameter.Direction == ParameterDirection.Output) continue;
                string name = parameter.Name.TrimStart('@');
                if (command.Parameters.Contains(name)) continue;
                command.Parameters.Add(Parameter(name, parameter.Value, textStrings && parameter.Value is string ? NpgsqlDbType.Text : (NpgsqlDbType?)null));
            }
            return command;
        }

        private static NpgsqlParameter Parameter(string name, object value, NpgsqlDbType? type = null)
        {
            value = value ?? DBNull.Value;
            if (type != null) return new NpgsqlParameter(name, type.Value) { Value = value };
            return value is string
                ? new NpgsqlParameter(name, NpgsqlDbType.Unknown) { Value = value }
                : value is DateTime
                    ? new NpgsqlParameter(name, NpgsqlDbType.Timestamp) { Value = value }
                    : new NpgsqlParameter(name, value);
        }

        /// <summary>Runs one command and hands its reader to read. Where PostgreSQL can't type an untyped string parameter
        /// (one first met in IS NULL, or used both as text and as a column's value), it runs again with strings typed as text.
        /// In a transaction a failed command is undone to a savepoint, so that the transaction goes on as in SQL Server.</summary>
        private void Execute(string sql, CreaParameter[] parameters, IEnumerable<NpgsqlParameter> variables, Action<NpgsqlDataReader> read)
        {
            NpgsqlTransaction savepoint = transaction;
            savepoint?.Save(Savepoint);
            try
            {
                try
                {
                    Read(false);
                }
                catch (PostgresException e) when (e.SqlState == PostgresErrorCodes.IndeterminateDatatype || e.SqlState == PostgresErrorCodes.AmbiguousParameter)
                {
                    savepoint?.Rollback(Savepoint);
                    Read(true);
                }
            }
            catch (PostgresException) when (savepoint != null)
            {
                savepoint.Rollback(Savepoint);
                savepoint.Release(Savepoint);
                throw;
            }
            savepoint?.Release(Savepoint);

            void Read(bool textStrings)
            {
                using (NpgsqlCommand command = CreateCommand(sql, parameters, variables, textStrings))
                using (NpgsqlDataReader reader = command.ExecuteReader())
                    read(reader);
            }
        }

        /// <summary>Runs the batch and reads all of its rows, so that the connection is free for the next one. The result is
        /// its first result set with columns. Output parameters get the first row's column of their name, or the batch's
        /// variable of their name.</summary>
        private DataTable Run(string sql, CreaParameter[] parameters, out int affected)
        {
            // outside a transaction the connection goes back to the pool after each command, so no instance holds one
            try { return RunBatch(sql, parameters, out affected); }
            finally { if (transaction == null) CloseConnection(); }
        }

        private DataTable RunBatch(string sql, CreaParameter[] parameters, out int affected)
        {
            TSqlScript script = TSqlTranslator.Compile(sql);
            if (script.Steps.Count == 0 && !string.IsNullOrWhiteSpace(sql))
            {
                // only comments or session options without a counterpart here (SET NOCOUNT ON): nothing to run
                affected = -1;
                return new DataTable();
            }
            if (!script.IsPlain)
            {
                Batch batch = new Batch(this, parameters);
                int depth = transactionDepth;
                try { batch.Run(script.Steps); }
                catch when (transactionDepth > depth)
                {
                    // an error inside the batch's BEGIN TRAN rolls the transaction back, as SET XACT_ABORT ON does
                    RollbackTransaction();
                    throw;
                }
                affected = batch.Affected;
                foreach (CreaParameter output in Outputs(parameters))
                    if (batch.Variables.TryGetValue(output.Name.TrimStart('@'), out NpgsqlParameter variable)) output.Value = variable.Value;
                return batch.Result ?? new DataTable();
            }
            DataTable table = new DataTable();
            int count = -1;
            Execute(script.Render(), parameters, null, reader =>
            {
                table = new DataTable();
                do
                {
                    if (reader.FieldCount > 0 && table.Columns.Count == 0)
                        Fill(table, reader);
                } while (reader.NextResult());
                count = reader.RecordsAffected;
            });
            affected = count;
            foreach (CreaParameter output in Outputs(parameters))
            {
                string name = output.Name.TrimStart('@');
                if (table.Rows.Count > 0 && table.Columns.Contains(name)) output.Value = table.Rows[0][name];
            }
            return table;
        }

        private static IEnumerable<CreaParameter> Outputs(CreaParameter[] parameters) =>
            (parameters ?? new CreaParameter[0]).Where(p => p != null && p.Direction == ParameterDirection.Output);

        private static void Fill(DataTable table, NpgsqlDataReader reader)
        {
            table.Locale = CultureInfo.InvariantCulture; // PostgreSQL's lower-case names found by the code's upper-case ones in any culture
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

        /// <summary>A batch with variables or IF, run statement by statement: T-SQL variables are kept here and passed
        /// to each statement as parameters; SET @v = SCOPE_IDENTITY() takes the ID that the INSERT before it returned.</summary>
        private sealed class Batch
        {
            private readonly MirolorDatabase db;
            private readonly CreaParameter[] parameters;
            private object identity;
            public readonly Dictionary<string, NpgsqlParameter> Variables = new Dictionary<string, NpgsqlParameter>(StringComparer.OrdinalIgnoreCase);
            public DataTable Result;
            public int Affected = -1;

            public Batch(MirolorDatabase db, CreaParameter[] parameters)
            {
                this.db = db;
                this.parameters = parameters;
            }

            public void Run(List<TSqlStep> steps)
            {
                foreach (TSqlStep step in steps)
                {
                    if (step is SqlStep statement) Execute(statement);
                    else if (step is TransactionStep tran) { if (tran.Begin) db.BeginTransaction(); else db.CommitTransaction(); }
                    else if (step is IfStep branch) Run(Convert.ToInt32(Scalar(branch.Condition)) == 1 ? branch.Then : branch.Else);
                    else if (step is VariableStep variable)
                    {
                        object value = variable.ScopeIdentity ? identity : variable.Value == null ? null : Scalar(variable.Value);
                        if (value is DBNull) value = null;
                        NpgsqlDbType? type = TypeOf(variable.Type);
                        if (variable.ScopeIdentity && value != null && type != null) value = ToType(value, type.Value);
                        Variables[variable.Name] = Parameter(variable.Name, value, value == null ? type ?? NpgsqlDbType.Unknown : type);
                    }
                }
            }

            private object Scalar(string sql)
            {
                object value = null;
                db.Execute(sql, parameters, Variables.Values, reader => value = reader.Read() ? reader.GetValue(0) : null);
                return value;
            }

            private void Execute(SqlStep statement)
            {
                db.Execute(statement.ReturnsIdentity ? statement.Sql + " RETURNING ID" : statement.Sql, parameters, Variables.Values, reader =>
                {
                    DataTable result = null;
                    do
                    {
                        if (statement.ReturnsIdentity)
                            while (reader.Read()) identity = reader.GetValue(0);
                        else if (reader.FieldCount > 0 && Result == null && result == null)
                            Fill(result = new DataTable(), reader);
                        else
                            while (reader.Read()) { }
                    } while (reader.NextResult());
                    Result = Result ?? result;
                    if (reader.RecordsAffected >= 0) Affected = Math.Max(Affected, 0) + reader.RecordsAffected;
                });
            }

            private static NpgsqlDbType? TypeOf(TSqlType type)
            {
                switch (type?.Name)
                {
                    case null: return null;
                    case "INT": return NpgsqlDbType.Integer;
                    case "FLOAT": return NpgsqlDbType.Double;
                    case "DATETIME": return NpgsqlDbType.Timestamp;
                }
                return NpgsqlDbType.Unknown;
            }

            private static object ToType(object value, NpgsqlDbType type)
            {
                switch (type)
                {
                    case NpgsqlDbType.Integer: return Convert.ToInt32(value);
                    case NpgsqlDbType.Double: return Convert.ToDouble(value);
                }
                return value;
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
