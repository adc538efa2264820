namespace MirolorFramework.IDatabase
{
    internal static class TSqlTranslator
    {
        public static string Translate(string sql) { return sql; }
    }
}
