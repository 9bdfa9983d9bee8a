using System.Data;
using System.Data.SQLite;
using System.IO;

namespace SolroRa.SqlLiteUtil
{
    public class DSSqlLiteHelper
    {
        public static DataTable generDataTable, infoDataTable, schemeDataTable, structureDataTable;

        public static string DbPath
        {
            get { return Path.Combine(RibbonMain.appDataPath ?? "", "DsOfficeCache.db"); }
        }

        public static void inDSSqlLiteHelper()
        {
            generDataTable = Query("SELECT * FROM T_Resource_Gener");
            infoDataTable = Query("SELECT * FROM T_Resource_Info");
            schemeDataTable = Query("SELECT * FROM T_Scheme_Info");
            structureDataTable = Query("SELECT * FROM T_Structure_Info");
        }

        public static DataTable Query(string sql, params SQLiteParameter[] parameters)
        {
            using (SQLiteConnection conn = Open())
            using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                DataTable table = new DataTable();
                using (SQLiteDataReader reader = cmd.ExecuteReader()) table.Load(reader);
                return table;
            }
        }

        private static SQLiteConnection Open()
        {
            bool create = !File.Exists(DbPath);
            if (create) SQLiteConnection.CreateFile(DbPath);
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + DbPath);
            conn.Open();
            if (create)
            {
                string script = Path.Combine(Path.GetDirectoryName(typeof(DSSqlLiteHelper).Assembly.Location), "OfflineCache.sql");
                using (SQLiteCommand cmd = new SQLiteCommand(File.ReadAllText(script), conn)) cmd.ExecuteNonQuery();
            }
            return conn;
        }
    }
}
