using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Xml;
using DsOfficeExchangeDll.com.evredor.Action;
using DsOfficeExchangeDll.com.evredor.Util;
using Xunit;

namespace EduOffice.Tests.Exchange
{
    /// <summary>The local resource cache on a small SQLite file made here.</summary>
    public class DataExchangeTests
    {
        private static readonly string Dir = TestDir.New();
        private static readonly string Db = "Data Source=" + Path.Combine(Dir, "cache.db");

        static DataExchangeTests()
        {
            ParaConfig.DbPath = Db;   // read once by DataExchange
        }

        public DataExchangeTests()
        {
            ParaConfig.FilePath = Dir;
            File.WriteAllText(Path.Combine(Dir, "DsProduct_Office.xml"),
                "<DsProduct><product id='K1' product_id='P1' ts='-1'/><product id='K2' product_id='P2' ts='5'/></DsProduct>");
            File.Delete(Path.Combine(Dir, "cache.db"));
            using (var conn = new SQLiteConnection(Db))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                cmd.CommandText =
                    "CREATE TABLE T_RESOURCE_STRUCTURE (STRUCTURE_ID TEXT, NAME TEXT);" +
                    "INSERT INTO T_RESOURCE_STRUCTURE VALUES ('S1','第一章');" +
                    "CREATE TABLE T_RESOURCE_BASE (RESOURCE_ID TEXT, IS_LOCAL INTEGER, STRUCTURE_ID TEXT, PRODUCT_ID TEXT, TS INTEGER, PINYIN TEXT," +
                    " THUMB_ID TEXT, RESOURCE_TITLE TEXT, RESOURCE_TYPE TEXT, EXTENSION TEXT, FILE_ID TEXT, MATERIAL_TYPE TEXT);" +
                    "INSERT INTO T_RESOURCE_BASE VALUES ('R1',0,'S1','P1',3,'b','T1','乙','1','.png','F1','1');" +
                    "INSERT INTO T_RESOURCE_BASE VALUES ('R2',0,'S1','P1',7,'a','T2','甲','2','.swf','F2','1');" +
                    "INSERT INTO T_RESOURCE_BASE VALUES ('R3',0,'S2','P2',4,'c','T3','丙','1','.png','F3','1');" +
                    "INSERT INTO T_RESOURCE_BASE VALUES ('R4',0,'S2','P2',9,'d','T4','丁','1','.png','F4','1');" +
                    "CREATE TABLE T_RESOURCE_TOOLCASE (CASE_RESOURCE_ID TEXT, TOOL_RESOURCE_ID TEXT, TS INTEGER);" +
                    "INSERT INTO T_RESOURCE_TOOLCASE VALUES ('C1','R1',1);INSERT INTO T_RESOURCE_TOOLCASE VALUES ('C1','R2',2);" +
                    "CREATE TABLE T_RESOURCE_FILES (FILE_ID TEXT, INDEX_FILE TEXT);INSERT INTO T_RESOURCE_FILES VALUES ('F2','main.swf');" +
                    "CREATE TABLE t_resource_generationtype (RESOURCE_ID TEXT, GENERATION_TYPE TEXT);" +
                    "INSERT INTO t_resource_generationtype VALUES ('R1','2');INSERT INTO t_resource_generationtype VALUES ('R1','5');" +
                    "CREATE TABLE t_sys_config (product_name TEXT, login_name TEXT, password TEXT, showerror INTEGER);" +
                    "INSERT INTO t_sys_config VALUES ('office','t1','p',1);INSERT INTO t_sys_config VALUES ('other','t2','q',1);";
                cmd.ExecuteNonQuery();
            }
        }

        private static object Scalar(string sql)
        {
            using (var conn = new SQLiteConnection(Db))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                return cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void StructureAndIsLocal()
        {
            string msg;
            Assert.Equal("S1", DataExchange.GetStructureInfo(out msg).Tables[0].Rows[0]["STRUCTURE_ID"]);
            Assert.True(DataExchange.SetResourceIsLocal("R1,R3,", out msg));
            var rows = DataExchange.GetIsLocal("R1,R2,R3,", out msg).Rows.Cast<System.Data.DataRow>()
                .ToDictionary(r => (string)r["RESOURCE_ID"], r => r["IS_LOCAL"].ToString());
            Assert.Equal("1", rows["R1"]);
            Assert.Equal("0", rows["R2"]);
            Assert.Equal("1", rows["R3"]);
        }

        [Fact]
        public void ResourcesByNodeAndProduct_UseTsBaseline()
        {
            string msg;
            var byNode = DataExchange.GetResourceByNode("S1", out msg).Tables[0];
            Assert.Equal(new[] { "R2", "R1" }, byNode.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["RESOURCE_ID"]));
            Assert.All(byNode.Rows.Cast<System.Data.DataRow>(), r => Assert.Equal("0", r["IS_NEW"].ToString()));

            var newer = DataExchange.GetResourceInfoByProductId("P2", out msg).Tables[0];
            Assert.Equal(new[] { "0", "1" }, newer.Rows.Cast<System.Data.DataRow>().Select(r => r["IS_NEW"].ToString()));
            Assert.Equal("R4", DataExchange.GetResourceByProductId("P2", out msg).Tables[0].Rows.Cast<System.Data.DataRow>().Single()["RESOURCE_ID"]);

            Assert.Null(DataExchange.GetResourceByNode("nowhere", out msg));
            Assert.Equal("获取产品ID为空！", msg);
        }

        [Fact]
        public void UpdateProTs_WritesMaxTsPerProduct()
        {
            string msg;
            Assert.True(DataExchange.UpdateProTs(out msg));
            var doc = new XmlDocument();
            doc.Load(Path.Combine(Dir, "DsProduct_Office.xml"));
            Assert.Equal("7", doc.SelectSingleNode("DsProduct/product[@id='K1']/@ts").Value);
            Assert.Equal("9", doc.SelectSingleNode("DsProduct/product[@id='K2']/@ts").Value);
        }

        [Fact]
        public void ToolCaseLookups()
        {
            string msg;
            Assert.Equal("R2", DataExchange.GetToolCase("C1", out msg)["TOOL_RESOURCE_ID"]);
            Assert.Equal("查询结果返回2条数据！", msg);
            Assert.Equal("F1", DataExchange.GetToolInfo("C1", out msg)["file_id"]);
            Assert.Equal("乙", DataExchange.GetInfoByResourceId("R1", out msg)["RESOURCE_TITLE"]);
            Assert.Equal("R4", DataExchange.GetPopResource("S2", out msg)["RESOURCE_ID"]);
            Assert.Equal(new object[] { 2, 5 }, DataExchange.GetGenerationType("R1", out msg).ToArray());
            Assert.Equal("main.swf", DataExchange.GetIndexFile("F2", out msg));
            Assert.Null(DataExchange.GetGenerationType("R9", out msg));
            Assert.Equal("", DataExchange.GetIndexFile("F9", out msg));
            Assert.Equal("查询结果为空！", msg);
        }

        [Fact]
        public void LogoutAndErrorNotShow_TouchOnlyThisProduct()
        {
            string msg;
            Assert.True(DataExchange.LogoutUser(out msg));
            Assert.True(DataExchange.SetErrorNotshow());
            Assert.Equal("", Scalar("select login_name||password from t_sys_config where product_name='office'"));
            Assert.Equal(0L, Scalar("select showerror from t_sys_config where product_name='office'"));
            Assert.Equal("t2", Scalar("select login_name from t_sys_config where product_name='other'"));
        }
    }
}
