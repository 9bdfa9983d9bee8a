using System.Data;
using System.Data.SQLite;

namespace DsOfficeExchangeDll.com.evredor.Util
{
    /// <summary>
    /// SQLite帮助类：参数按 ? 的顺序绑定
    /// </summary>
    public class SqlLiteHelper2
    {
        public static string connectionString = "";

        public static object ExecuteScalar(string sql, params object[] p)
        {
            using (var conn = new SQLiteConnection(connectionString))
            {
                conn.Open();
                return CreateCommand(conn, sql, p).ExecuteScalar();
            }
        }

        public static DataSet ExecuteDataset(string sql, params object[] p)
        {
            var ds = new DataSet();
            using (var conn = new SQLiteConnection(connectionString))
            {
                new SQLiteDataAdapter(CreateCommand(conn, sql, p)).Fill(ds);
            }
            return ds;
        }

        private static SQLiteCommand CreateCommand(SQLiteConnection conn, string sql, object[] p)
        {
            var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            foreach (var value in p)
            {
                cmd.Parameters.Add(new SQLiteParameter { Value = value });
            }
            return cmd;
        }
    }
}
