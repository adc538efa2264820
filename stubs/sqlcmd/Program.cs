// Stand-in for SQL Server's sqlcmd: `sqlcmd -i file` runs the T-SQL script's batches (separated by GO lines)
// on the database of App.config's MIROLOR_DATABASE setting, through the framework stand-in's translation.
using System;
using System.Configuration;
using System.IO;
using System.Text.RegularExpressions;
using MirolorFramework.IDatabase;

namespace Sqlcmd
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int i = Array.IndexOf(args, "-i");
            if (i < 0 || i + 1 >= args.Length)
            {
                Console.Error.WriteLine("usage: sqlcmd -i <file.sql>");
                return 1;
            }
            MirolorDatabase db = new MirolorDatabase(ConfigurationManager.AppSettings["MIROLOR_DATABASE"]);
            db.BeginTransaction(); // one session for the whole script, as sqlcmd's: USE holds for the batches after it
            foreach (string batch in Regex.Split(File.ReadAllText(args[i + 1]), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                if (batch.Trim().Length == 0) continue;
                try
                {
                    db.ExecuteNonQuery(batch);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Msg: " + ex.Message + Environment.NewLine + batch.Trim());
                    return 1;
                }
            }
            db.CommitTransaction();
            db.CloseConnection();
            return 0;
        }
    }
}
