// Stand-in for MirolorFramework.IDatabase (the maker's framework can't be had): the database that every
// business-layer class works through. Here it is PostgreSQL, standing in for SQL Server (see MirolorDatabase).
using System.Data.Common;
using MirolorFramework.CommonClasses;

namespace MirolorFramework.IDatabase
{
    public interface IMirolorDatabase
    {
        DbDataReader GetDataReader(string sql, params CreaParameter[] parameters);
        int ExecuteNonQuery(string sql, params CreaParameter[] parameters);
        object ExecuteScaler(string sql, params CreaParameter[] parameters);
        void BeginTransaction();
        void CommitTransaction();
        void RollbackTransaction();
        void CloseConnection();
    }
}
