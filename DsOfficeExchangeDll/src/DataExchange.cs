/*
 * Reads and updates a local SQLite resource catalog, plus an XML product file in which each
 * product's ts attribute holds a stored timestamp. UpdateProTs uses GetProMaxTs to write each
 * product's MAX(ts) from T_RESOURCE_BASE into that file. GetResourceByNode and
 * GetResourceInfoByProductId later compare each row's TS with the stored ts to compute IS_NEW,
 * where "-1" means nothing is flagged. Every public method catches any exception, sets the out
 * message where it has one, and returns null, false or an empty string instead of throwing.
 * Queries run either on a per-call SQLiteConnection built from the cached _dbPath or through the
 * static SqlLiteHelper2, whose connectionString is assigned just before each use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Text;
using System.Xml;
using DsOfficeExchangeDll.com.evredor.Util;

namespace DsOfficeExchangeDll.com.evredor.Action
{
    /// <summary>
    /// 数据交换
    /// </summary>
    public class DataExchange
    {
        /// <summary>
        /// Read once when the class is first used, so the methods that use _dbPath share that
        /// cached value; SetErrorNotshow reads ParaConfig.DbPath itself on every call instead.
        /// </summary>
        static string _dbPath = ParaConfig.DbPath;

        /// <summary>
        /// 获取节点与资源对应关系
        /// </summary>
        /// <returns>数据集</returns>
        public static DataSet GetStructureInfo(out string message)
        {
            message = "";
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            try
            {
                // No Open call is needed here, because SQLiteDataAdapter.Fill opens a closed
                // connection and closes it again afterwards.
                using (SQLiteConnection conn = new SQLiteConnection(_dbPath))
                {
                    SQLiteCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT * FROM T_RESOURCE_STRUCTURE";
                    SQLiteDataAdapter sda = new SQLiteDataAdapter(cmd);
                    sda.Fill(dt);
                }
                // The table is added only after the using block has finished, so any failure
                // before this point returns null rather than an empty DataSet.
                ds.Tables.Add(dt);
            }
            catch (Exception)
            {
                message = "连接或操作数据库失败！";
                return null;
            }
            return ds;
        }

        /// <summary>
        /// 获取资源是否本地对应关系
        /// </summary>
        /// <returns>数据集</returns>
        public static DataTable GetIsLocal(string resourceId, out string message)
        {
            message = "";
            //去掉逗号
            if (resourceId.Substring(resourceId.Length - 1, 1).Equals(","))
            {
                // Only one trailing comma is removed, so "a,b," becomes "a,b" and the rest of the
                // string is left as it is.
                resourceId = resourceId.Substring(0, resourceId.LastIndexOf(",", StringComparison.Ordinal));
            }
            var m = resourceId;
            // Each non-empty segment gets its own parameter named after its index in the split
            // array. For example, "a,,b" binds @id0 and @id2 and builds IN (@id0,@id2), skipping
            // the empty middle segment.
            var ss = m.Split(',');
            var sb = new StringBuilder("SELECT RESOURCE_ID,IS_LOCAL FROM t_resource_base WHERE RESOURCE_ID IN (");
            var cmdParams = new List<SQLiteParameter>();
            var t = ss.Length;
            for (int i = 0; i < t; i++)
            {
                var temp = ss[i];
                if (temp == null || temp.Equals(""))
                {
                    continue;
                }
                string name = "@id" + i;
                // A comma follows every placeholder except the one at the last split index, so for
                // "a,b" the text becomes IN (@id0,@id1).
                string str = (i == t - 1) ? name : name + ",";
                sb.Append(str);
                cmdParams.Add(new SQLiteParameter(name, temp));
            }
            sb.Append(")");
            var dt = new DataTable();
            try
            {
                using (var conn = new SQLiteConnection(_dbPath))
                {
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = sb.ToString();
                    // Binds each collected id value to the placeholder of the same name that the
                    // loop above built into the SQL text.
                    foreach (var p in cmdParams)
                    {
                        cmd.Parameters.Add(p);
                    }
                    // Fill opens and closes the connection itself. The result has one row per
                    // matching RESOURCE_ID with its IS_LOCAL value; an id that is absent from
                    // t_resource_base simply produces no row.
                    var sda = new SQLiteDataAdapter(cmd);
                    sda.Fill(dt);
                }
            }
            catch (Exception)
            {
                message = "连接或操作数据库失败！";
                return null;
            }
            return dt;
        }

        /// <summary>
        /// 设置资源本地化
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool SetResourceIsLocal(string resourceId, out string message)
        {
            message = "";
            //去掉逗号
            if (resourceId.Substring(resourceId.Length - 1, 1).Equals(","))
            {
                resourceId = resourceId.Substring(0, resourceId.LastIndexOf(",", StringComparison.Ordinal));
            }
            var m = resourceId;
            var ss = m.Split(',');
            // Builds the same parameterised IN list as GetIsLocal, but as an UPDATE that sets
            // IS_LOCAL = 1 on every listed resource.
            var sb = new StringBuilder("UPDATE T_RESOURCE_BASE SET IS_LOCAL = 1 WHERE RESOURCE_ID IN (");
            var cmdParams = new List<SQLiteParameter>();
            var t = ss.Length;
            for (int i = 0; i < t; i++)
            {
                var temp = ss[i];
                if (temp == null || temp.Equals(""))
                {
                    continue;
                }
                string name = "@id" + i;
                string str = (i == t - 1) ? name : name + ",";
                sb.Append(str);
                cmdParams.Add(new SQLiteParameter(name, temp));
            }
            sb.Append(")");
            try
            {
                using (var conn = new SQLiteConnection(_dbPath))
                {
                    // ExecuteNonQuery needs an open connection, unlike the adapter-based reads
                    // that open it themselves.
                    conn.Open();
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = sb.ToString();
                    foreach (var p in cmdParams)
                    {
                        cmd.Parameters.Add(p);
                    }
                    // True means only that the statement ran; it is also returned when no
                    // RESOURCE_ID matched and zero rows changed.
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                message = "连接或操作数据库失败！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据节点获取该节点下的资源
        /// </summary>
        /// <param name="structureId">节点ID</param>
        /// <param name="message">返回信息</param>
        /// <returns>资源集合</returns>
        public static DataSet GetResourceByNode(string structureId, out string message)
        {
            message = "";
            DataSet ds = new DataSet();
            try
            {
                // SqlLiteHelper2 keeps its connection string in a static field shared by every
                // caller, so it is set here before each helper call.
                SqlLiteHelper2.connectionString = _dbPath;
                var label = "SELECT DISTINCT PRODUCT_ID FROM T_RESOURCE_BASE WHERE STRUCTURE_ID = ?";
                // Takes the PRODUCT_ID that the scalar query yields for this structure. A null
                // result ends the method with a message before the XML file is read.
                var temp = SqlLiteHelper2.ExecuteScalar(label, structureId);
                if (temp == null)
                {
                    message = "获取产品ID为空！";
                    return null;
                }
                var productId = temp.ToString();
                string ts;
                var document = new XmlDocument();
                try
                {
                    // The file path is rebuilt from ParaConfig.FilePath and ParaConfig.OfficeXml
                    // on each call. A load failure gets its own message instead of the generic
                    // database one.
                    document.Load(ParaConfig.FilePath + "\\" + ParaConfig.OfficeXml);
                }
                catch (Exception)
                {
                    message = "解析" + ParaConfig.OfficeXml + "文件出错！";
                    return null;
                }
                // Selects the product element whose product_id attribute equals the id found
                // above; the stored ts is read from that element.
                var node1 = document.SelectSingleNode("DsProduct/product[@product_id='" + productId + "']");
                ts = "";
                if (node1 == null)
                {
                    message = "解析" + ParaConfig.OfficeXml + "文件出错！";
                    return null;
                }
                else
                {
                    if (node1.Attributes == null)
                    {
                        message = "解析" + ParaConfig.OfficeXml + "文件出错！";
                        return null;
                    }
                    // If the ts attribute is missing, the indexer returns null, so .Value throws
                    // and the outer catch reports a database failure.
                    ts = node1.Attributes["ts"].Value;
                }
                // With ts "-1" every row gets IS_NEW = 0. Otherwise a row is new when its TS
                // exceeds the stored value: stored ts 20 and row TS 25 give IS_NEW 1, while row TS
                // 20 gives 0. Rows are sorted by PINYIN in both cases.
                var sql = ts.Equals("-1")
                    ? "SELECT *,0 AS IS_NEW FROM T_RESOURCE_BASE WHERE STRUCTURE_ID = ? ORDER BY PINYIN ASC"
                    : "SELECT *,CASE WHEN TS > ? THEN 1 ELSE 0 END AS IS_NEW  FROM T_RESOURCE_BASE WHERE STRUCTURE_ID = ? ORDER BY PINYIN ASC";
                // The helper's ? placeholders are positional, so ts must come before structureId
                // to match their order in the second query. The first query has only the
                // STRUCTURE_ID placeholder.
                ds = ts.Equals("-1") ? SqlLiteHelper2.ExecuteDataset(sql, structureId) : SqlLiteHelper2.ExecuteDataset(sql, ts, structureId);
            }
            catch (Exception)
            {
                message = "连接或操作数据库失败！";
                return null;
            }
            return ds;
        }

        /// <summary>
        /// 更新产品的TS值
        /// </summary>
        /// <param name="message">返回信息</param>
        /// <returns>是否成功</returns>
        public static bool UpdateProTs(out string message)
        {
            message = "";
            // The same path is both loaded and saved, so the product file is rewritten in place.
            string path = ParaConfig.FilePath + "\\" + ParaConfig.OfficeXml;
            var document = new XmlDocument();
            XmlNodeList nodeList = null; //要返回的节点列表
            try
            {
                document.Load(path);
                // Only direct children of the root element are visited, and each is expected to be
                // a product element carrying product_id.
                if (document.DocumentElement != null) nodeList = document.DocumentElement.ChildNodes;
                if (nodeList != null)
                    foreach (XmlNode node in nodeList)
                    {
                        // Non-element children such as comments have null Attributes and are
                        // skipped.
                        if (node.Attributes != null)
                        {
                            // If a child lacks product_id, the indexer returns null, .Value
                            // throws, and the whole update ends in the catch without saving.
                            var productId = node.Attributes["product_id"].Value;
                            string temp;
                            var tsStr = GetProMaxTs(productId, out temp);
                            // An empty result means GetProMaxTs failed. That product keeps its old
                            // ts, its message is kept, and the loop still goes on, so the method
                            // can return true with a non-empty message.
                            if (tsStr.Equals(""))
                            {
                                message = temp;
                            }
                            else
                            {
                                var element = (XmlElement)node;
                                // Stores the product's largest TS, which GetResourceByNode and
                                // GetResourceInfoByProductId later use as the threshold for
                                // IS_NEW.
                                element.SetAttribute("ts", tsStr);
                            }
                        }
                    }
                // The save happens once, after all products have been processed, so an exception
                // before this point leaves the file unchanged on disk.
                document.Save(path);
            }
            catch (Exception)
            {
                message = "解析DsProduct_Office.xml文件失败！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 退出系统
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool LogoutUser(out string message)
        {
            message = "";
            try
            {
                using (var conn = new SQLiteConnection(_dbPath))
                {
                    conn.Open();
                    var cmd = conn.CreateCommand();
                    // Clears the stored login name and password only for the t_sys_config row of
                    // the current ParaConfig.ProductType. On failure false is returned and message
                    // stays empty.
                    cmd.CommandText = "update t_sys_config set login_name = '',password = '' where product_name = @product_name";
                    cmd.Parameters.Add(new SQLiteParameter("@product_name", ParaConfig.ProductType));
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取产品TS值
        /// </summary>
        /// <param name="productId">产品ID</param>
        /// <param name="message">返回值</param>
        /// <returns>获取到的产品ts值</returns>
        private static string GetProMaxTs(string productId, out string message)
        {
            message = "";
            var ts = "";
            try
            {
                SqlLiteHelper2.connectionString = _dbPath;
                // MAX over the product's rows gives its newest TS as a single scalar value.
                var label = "SELECT MAX(ts) AS TS FROM  [T_RESOURCE_BASE] WHERE PRODUCT_ID = ?";
                var obj = SqlLiteHelper2.ExecuteScalar(label, productId);
                // A null scalar makes ToString throw, and the catch turns that into an empty
                // string; UpdateProTs reads an empty return as failure.
                ts = obj.ToString();
            }
            catch (Exception)
            {
                message = "连接或操作数据库失败！";
                return "";
            }
            return ts;
        }

        /// <summary>
        /// 设置错误信息不在弹出框
        /// </summary>
        /// <returns>是否成功</returns>
        public static bool SetErrorNotshow()
        {
            try
            {
                using (var conn = new SQLiteConnection(ParaConfig.DbPath))
                {
                    conn.Open();
                    var cmd = conn.CreateCommand();
                    // Sets showerror to 0 for the current product's row. Unlike most methods here
                    // it reports nothing but the boolean result.
                    cmd.CommandText = "update t_sys_config set showerror = 0 where product_name = @product_name";
                    cmd.Parameters.Add(new SQLiteParameter("@product_name", ParaConfig.ProductType));
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据产品ID获取资源
        /// </summary>
        /// <param name="productId">产品ID</param>
        /// <param name="message">返回信息</param>
        /// <returns>数据集</returns>
        public static DataSet GetResourceByProductId(string productId, out string message)
        {
            message = "";
            var ds = new DataSet();
            //根据产品ID获取该产品的TS
            var document = new XmlDocument();
            var ts = "";
            try
            {
                document.Load(ParaConfig.FilePath + "\\" + ParaConfig.OfficeXml);
                // A missing node or ts attribute leaves ts empty, which is reported after the try
                // block as a failure to get the local TS.
                var node1 = document.SelectSingleNode("DsProduct/product[@product_id='" + productId + "']");
                if (node1 != null)
                    if (node1.Attributes != null)
                        ts = node1.Attributes["ts"].Value;
            }
            catch (Exception)
            {
                message = "加载" + ParaConfig.OfficeXml + "文件失败！";
                return null;
            }
            //获取资源包
            if (ts.Equals(""))
            {
                message = "获取产品本地TS值失败！";
                return null;
            }
            try
            {
                SqlLiteHelper2.connectionString = _dbPath;
                // With ts "-1", only rows whose TS equals "-1" are returned. Otherwise only rows
                // newer than the stored ts are returned: ts 100 returns a row with TS 120 but not
                // one with TS 100. Both queries place PRODUCT_ID before TS, matching the argument
                // order below.
                var sql = ts.Equals("-1") ? "SELECT RESOURCE_ID,RESOURCE_TITLE,STRUCTURE_ID FROM T_RESOURCE_BASE WHERE PRODUCT_ID = ? AND TS = ?" : "SELECT RESOURCE_ID,RESOURCE_TITLE,STRUCTURE_ID FROM T_RESOURCE_BASE WHERE PRODUCT_ID = ? AND TS > ?";
                ds = SqlLiteHelper2.ExecuteDataset(sql, productId, ts);
            }
            catch (Exception)
            {
                message = "连接或操作数据库失败！";
                return null;
            }
            return ds;
        }

        /// <summary>
        /// 根据组件资源ID或工具箱ID来查询对应组件
        /// </summary>
        /// <param name="resourceId">资源ID</param>
        /// <param name="message">返回值</param>
        /// <returns> 组建</returns>
        public static DataRow GetToolCase(string resourceId, out string message)
        {
            message = "";
            DataRow dtRt = null;
            try
            {
                var dt = new DataTable();
                using (var conn = new SQLiteConnection(_dbPath))
                {
                    conn.Open();
                    var cmd = conn.CreateCommand();
                    // Rows are ordered by TS descending, so the first row taken below is the one
                    // with the newest TS for this case resource id.
                    var sql = "SELECT * FROM T_RESOURCE_TOOLCASE WHERE CASE_RESOURCE_ID = @CASE_RESOURCE_ID ORDER BY TS DESC";
                    cmd.CommandText = sql;
                    cmd.Parameters.Add(new SQLiteParameter("@CASE_RESOURCE_ID", resourceId));
                    var adapter = new SQLiteDataAdapter(cmd);
                    adapter.Fill(dt);
                }
                var count = dt.Rows.Count;
                if (count == 0)
                {
                    message = "查询结果为空！";
                    return null;
                }
                // On success the message reports how many rows matched, although only one row is
                // returned.
                message = "查询结果返回" + count + "条数据！";
                // The loop stops after its first pass, so dtRt ends up as the first row, which is
                // the one with the newest TS.
                foreach (DataRow row in dt.Rows)
                {
                    dtRt = row != null ? row : null;
                    break;
                }
            }
            catch (Exception)
            {
                message = "连接或操作数据库失败！";
                return null;
            }
            return dtRt;
        }

        /// <summary>
        /// 根据资源ID查询资源信息
        /// </summary>
        /// <param name="resourceId">资源ID</param>
        /// <param name="message">返回信息</param>
        /// <returns>资源</returns>
        public static DataRow GetInfoByResourceId(string resourceId, out string message)
        {
            message = "";
            DataRow dtRt = null;
            try
            {
                var dt = new DataTable();
                using (var conn = new SQLiteConnection(_dbPath))
                {
                    conn.Open();
                    var cmd = conn.CreateCommand();
                    var sql = "SELECT * FROM t_resource_base WHERE RESOURCE_ID = @RESOURCE_ID";
                    cmd.CommandText = sql;
                    cmd.Parameters.Add(new SQLiteParameter("@RESOURCE_ID", resourceId));
                    var adapter = new SQLiteDataAdapter(cmd);
                    adapter.Fill(dt);
                }
                var count = dt.Rows.Count;
                if (count == 0)
                {
                    message = "查询结果为空！";
                    return null;
                }
                // This loop has no break, so when several rows share the RESOURCE_ID the last row
                // filled is the one returned.
                foreach (DataRow row in dt.Rows)
                {
                    dtRt = row != null ? row : null;
                }
            }
            catch (Exception)
            {
                message = "连接或操作数据库失败！";
                return null;
            }
            return dtRt;
        }

        /// <summary>
        /// 根据节点ID获取当前节点最新的资源
        /// </summary>
        /// <param name="structureId">节点ID</param>
        /// <param name="message">返回信息</param>
        /// <returns>资源</returns>
        public static DataRow GetPopResource(string structureId, out string message)
        {
            message = "";
            DataRow dtRt = null;
            try
            {
                var dt = new DataTable();
                using (var conn = new SQLiteConnection(_dbPath))
                {
                    conn.Open();
                    var cmd = conn.CreateCommand();
                    // Sorting by TS descending and keeping only the first row returns the resource
                    // with the newest TS under this STRUCTURE_ID.
                    var sql = "SELECT * FROM t_resource_base WHERE STRUCTURE_ID = @STRUCTURE_ID ORDER BY TS DESC";
                    cmd.CommandText = sql;
                    cmd.Parameters.Add(new SQLiteParameter("@STRUCTURE_ID", structureId));
                    var adapter = new SQLiteDataAdapter(cmd);
                    adapter.Fill(dt);
                }
                var count = dt.Rows.Count;
                if (count == 0)
                {
                    message = "查询结果为空！";
                    return null;
                }
                foreach (DataRow row in dt.Rows)
                {
                    dtRt = row != null ? row : null;
                    break;
                }
            }
            catch (Exception)
            {
                message = "连接或操作数据库失败！";
                return null;
            }
            return dtRt;
        }

        /// <summary>
        /// 获取资源类型
        /// </summary>
        /// <param name="resourceId">资源ID</param>
        /// <param name="message">返回值</param>
        /// <returns>资源类型</returns>
        public static ArrayList GetGenerationType(string resourceId, out string message)
        {
            message = "";
            ArrayList list = new ArrayList();
            try
            {
                using (var conn = new SQLiteConnection(_dbPath))
                {
                    conn.Open();
                    var cmd = conn.CreateCommand();
                    var sql = "SELECT GENERATION_TYPE FROM t_resource_generationtype WHERE RESOURCE_ID = @RESOURCE_ID";
                    cmd.CommandText = sql;
                    cmd.Parameters.Add(new SQLiteParameter("@RESOURCE_ID", resourceId));
                    // CloseConnection closes the connection when the reader is closed. The using
                    // block still disposes the connection on every exit path, including the early
                    // null return below.
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    if (!reader.HasRows)
                    {
                        message = "查询结果为空！";
                        // No rows yields null with a message, not an empty list, so callers need
                        // to check for null.
                        return null;
                    }
                    while (reader.Read())
                    {
                        // Each value is parsed as an int and stored boxed in the ArrayList. A
                        // value that does not parse throws, and the catch returns null with the
                        // database message.
                        var generationType = int.Parse(reader["GENERATION_TYPE"].ToString());
                        list.Add(generationType);
                    }
                }
            }
            catch (Exception)
            {
                message = "连接或操作数据库失败！";
                return null;
            }
            return list;
        }

        /// <summary>
        /// 获取工具箱组件
        /// </summary>
        /// <param name="resourceId">资源ID</param>
        /// <param name="message">返回信息</param>
        /// <returns>组件</returns>
        public static DataRow GetToolInfo(string resourceId, out string message)
        {
            message = "";
            var dt = new DataTable();
            DataRow dtRt = null;
            try
            {
                using (var conn = new SQLiteConnection(_dbPath))
                {
                    conn.Open();
                    var cmd = conn.CreateCommand();
                    // Joins the toolcase link rows to t_resource_base to get the tool's resource
                    // id, file id, title, local flag and extension for the given case resource id.
                    var sql = "SELECT t1.tool_resource_id,t2.file_id,t2.resource_title,t2.is_local,t2.extension FROM t_resource_toolcase t1 INNER JOIN t_resource_base t2 ON t1.tool_resource_id = t2.resource_id where t1.case_resource_id = @case_resource_id";
                    cmd.CommandText = sql;
                    cmd.Parameters.Add(new SQLiteParameter("@case_resource_id", resourceId));
                    var adapter = new SQLiteDataAdapter(cmd);
                    adapter.Fill(dt);
                }
                var count = dt.Rows.Count;
                if (count == 0)
                {
                    message = "查询结果为空！";
                    return null;
                }
                // The query has no ORDER BY, so it does not fix which of several matching tools
                // comes first; only that first row is returned.
                foreach (DataRow row in dt.Rows)
                {
                    dtRt = row != null ? row : null;
                    break;
                }
            }
            catch (Exception)
            {
                message = "连接或操作数据库失败！";
                return null;
            }
            return dtRt;
        }

        /// <summary>
        /// 获取素材包索引值
        /// </summary>
        /// <param name="fileId">文件ID</param>
        /// <param name="message">返回信息</param>
        /// <returns>索引值</returns>
        public static string GetIndexFile(string fileId, out string message)
        {
            message = "";
            var file = "";
            try
            {
                using (var conn = new SQLiteConnection(_dbPath))
                {
                    conn.Open();
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT INDEX_FILE FROM T_RESOURCE_FILES WHERE FILE_ID = @FILE_ID";
                    cmd.Parameters.Add(new SQLiteParameter("@FILE_ID", fileId));
                    // A null scalar, meaning no matching row, or a value equal to the empty string
                    // is reported as an empty result with a message.
                    var obj = cmd.ExecuteScalar();
                    if (obj == null || obj.Equals(""))
                    {
                        message = "查询结果为空！";
                        return "";
                    }
                    // The query runs a second time here to produce the returned value, still on
                    // the same open connection.
                    file = cmd.ExecuteScalar().ToString();
                }
            }
            catch (Exception)
            {
                message = "连接或操作数据库失败！";
                return "";
            }
            return file;
        }

        /// <summary>
        /// 根据产品ID获取资源
        /// </summary>
        /// <param name="productId">产品ID</param>
        /// <param name="message">反馈信息</param>
        /// <returns>资源</returns>
        public static DataSet GetResourceInfoByProductId(string productId, out string message)
        {
            message = "";
            var ds = new DataSet();
            try
            {
                using (var conn = new SQLiteConnection(_dbPath))
                {
                    // The connection is opened before the XML file is read. The early returns
                    // inside the using block still dispose it.
                    conn.Open();
                    var cmd = conn.CreateCommand();
                    var document = new XmlDocument();
                    try
                    {
                        document.Load(ParaConfig.FilePath + "\\" + ParaConfig.OfficeXml);
                    }
                    catch (Exception)
                    {
                        message = "解析" + ParaConfig.OfficeXml + "文件出错！";
                        return null;
                    }
                    var node1 = document.SelectSingleNode("DsProduct/product[@product_id='" + productId + "']");
                    var ts = "";
                    if (node1 == null)
                    {
                        message = "解析" + ParaConfig.OfficeXml + "文件出错！";
                        return null;
                    }
                    else
                    {
                        if (node1.Attributes == null)
                        {
                            message = "解析" + ParaConfig.OfficeXml + "文件出错！";
                            return null;
                        }
                        ts = node1.Attributes["ts"].Value;
                    }
                    // Uses the same IS_NEW rule as GetResourceByNode, but over a whole product
                    // with a fixed column list. For example, stored ts 50 marks a row with TS 60
                    // as new and a row with TS 50 as not new.
                    var sql = ts.Equals("-1")
                        ? "SELECT THUMB_ID,RESOURCE_TITLE,RESOURCE_TYPE,RESOURCE_ID,STRUCTURE_ID,EXTENSION,FILE_ID,MATERIAL_TYPE,IS_LOCAL,0 AS IS_NEW FROM T_RESOURCE_BASE WHERE PRODUCT_ID = @PRODUCT_ID ORDER BY PINYIN ASC"
                        : "SELECT THUMB_ID,RESOURCE_TITLE,RESOURCE_TYPE,RESOURCE_ID,STRUCTURE_ID,EXTENSION,FILE_ID,MATERIAL_TYPE,IS_LOCAL,CASE WHEN TS > @TS THEN 1 ELSE 0 END AS IS_NEW  FROM T_RESOURCE_BASE WHERE PRODUCT_ID = @PRODUCT_ID ORDER BY PINYIN ASC";
                    var dt = new DataTable();
                    cmd.CommandText = sql;
                    // Named parameters are matched by name, so their order here does not matter.
                    // @TS is added for both queries, though only the second one refers to it.
                    cmd.Parameters.Add(new SQLiteParameter("@TS", ts));
                    cmd.Parameters.Add(new SQLiteParameter("@PRODUCT_ID", productId));
                    var adapter = new SQLiteDataAdapter(cmd);
                    adapter.Fill(dt);
                    ds.Tables.Add(dt);
                }
            }
            catch (Exception)
            {
                message = "连接或操作数据库失败！";
                return null;
            }
            return ds;
        }
    }
}
