using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using SolroRa.Utillity;
using SolroRa.MutThreadDownLoadFile;
using SolroRa.Views;
using SolroRa.Model;
using System.Threading;
using SolroRa.Properties;
namespace SolroRa.Interface
{
    /// <summary>
    /// 数据访问
    /// </summary>
    public class ResourceData
    {
        /// <summary>
        /// Failure value returned by _lopen. httpDownFile1 compares the probe handle against it to
        /// detect a partly downloaded file that cannot be opened yet, and then waits and retries.
        /// </summary>
        public readonly IntPtr HFILE_ERROR = new IntPtr(-1);
        /// <summary>
        /// Win32 _lopen flags: read-write access, combined with OF_SHARE_DENY_NONE so the probe
        /// does not lock other openers out. The probe only tests whether the file can be opened;
        /// the exclusive lock comes later from FileStream.
        /// </summary>
        public const int OF_READWRITE = 2;
        public const int OF_SHARE_DENY_NONE = 0x40;
        /// <summary>
        /// Starts unsignalled, so WaitOne(100) in httpDownFile1 serves as a pause of up to 100 ms
        /// between open retries unless some other code sets the event.
        /// </summary>
        public static ManualResetEvent EventWaitFor = new ManualResetEvent(false);
        /// <summary>
        /// User-Agent header sent on the thumbnail GET in GetResourceUrl and on the resource GET in
        /// httpDownFile1.
        /// </summary>
        private static readonly string DefaultUserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
        /// <summary>
        /// Win32 open call used in httpDownFile1 to test whether an existing partial file can be
        /// opened before it is reopened through FileStream.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern IntPtr _lopen(string lpPathName, int iReadWrite);
        /// <summary>
        /// Releases the probe handle right away so the exclusive FileStream that follows can take
        /// the file.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);
        /// <summary>
        /// fileLength is the expected total size of the current download, from getDownLength or
        /// FileDownloader.getFileSize. downLength is the bytes already on disk plus bytes received.
        /// SendMsgHander and the progress math divide by fileLength, so it has to be set before any
        /// progress is reported.
        /// </summary>
        private long fileLength;private long downLength;
        /// <summary>
        /// Polled between 1 KB reads in GetResourceUrl and httpDownFile1. Setting it to true from
        /// another thread ends the read loop at the next chunk, and in httpDownFile1 the partial
        /// file is then deleted.
        /// </summary>
        public bool stopDown = false; //线程停止标志
        private XDKM_list xd_list;
        /// <summary>
        /// 多线程下载器
        /// </summary>
        public FileDownloader loader;
        /// <summary>
        /// 更改进度条
        /// </summary>
        public ChangePro changePro;
        public bool proFlag = true;
        /// <summary>
        /// 用户名
        /// </summary>
        private string _name { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        private string _password { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="password">密码</param>
        public ResourceData(string name, string password)
        {
             _name = name;
            _password = password;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ResourceData()
        {

        }
        /// <summary>
        /// Static map from a caller-side subject id to the id sent to the server; it is read by
        /// GetSchemes(string, ...). It is shared by all instances, and a key that is not in it
        /// turns into a null subject id.
        /// </summary>
        public static Dictionary<string,string> XKMsg = new Dictionary<string, string>();
        /// <summary>
        /// 获取云库版本、教材列表
        /// </summary>
        /// <param name="subject">学科</param>
        /// <param name="type_id">1：语文体系  2：英语体系  3：文理体系  4：理科体系  5：文科体系 </param>
        /// <param name="zj_zs">0:教材  1：字典</param>
        /// <returns></returns>
        public List<Scheme> GetSchemes(Subject subject, string type_id,string zj_zs="1")
        {
            // A null response or a null version_list gives an empty list, never null, and null
            // entries are skipped, so callers only need to check Count.
            List<Scheme> schme = new List<Scheme>();
            Scheme scheme = null;
            // type_id selects the subject system and zj_zs chooses textbook or dictionary
            // listings, as the parameter notes describe; both are passed to GetWebMessage.KM
            // unchanged.
            BB_List bb_list = GetWebMessage.KM(subject.SubjectId, type_id,zj_zs);
            if (bb_list!=null && bb_list.version_list!=null)
            {
                foreach (BB bb in bb_list.version_list)
                {
                    if (bb != null)
                    {
                        // Each BB maps to one Scheme: version_id becomes SchemeId and version_name
                        // becomes SchemeName, in server order.
                        scheme = new Scheme();
                        scheme.SchemeId = bb.version_id;
                        scheme.SchemeName = bb.version_name;
                        schme.Add(scheme);
                    }
                }
            }
            return schme;
        }
        /// <summary>
        /// 获取云库版本、教材列表
        /// </summary>
        /// <param name="subject">学科</param>
        /// <param name="type_id">1：语文体系  2：英语体系  3：文理体系  4：理科体系  5：文科体系 </param>
        /// <param name="zj_zs">0:教材  1：字典</param>
        /// <returns></returns>
        public List<Scheme> GetSchemesTang(Subject subject, string type_id,string zj_zs="1")
        {
            List<Scheme> schme = new List<Scheme>();
            Scheme scheme = null;
            // Same mapping and empty-list rule as GetSchemes(Subject, ...), but the data comes
            // from GetWebMessage.KMTang.
            BB_List bb_list = GetWebMessage.KMTang(subject.SubjectId, type_id,zj_zs);
            if (bb_list!=null && bb_list.version_list!=null)
            {
                foreach (BB bb in bb_list.version_list)
                {
                    if (bb != null)
                    {
                        scheme = new Scheme();
                        scheme.SchemeId = bb.version_id;
                        scheme.SchemeName = bb.version_name;
                        schme.Add(scheme);
                    }
                }
            }
            return schme;
        }
        /// <summary>
        /// 获取云库版本、教材列表(协同教研)
        /// </summary>
        /// <param name="subject">学科</param>
        /// <param name="type_id">1：语文体系  2：英语体系  3：文理体系  4：理科体系  5：文科体系 </param>
        /// <param name="zj_zs">0:教材  1：字典</param>
        /// <returns></returns>
        public List<Scheme> GetSchemes(string subjectId, string type_id,string zj_zs="1")
        {
            string id;
            // TryGetValue sets id to null when the key is absent, and that null then replaces
            // subjectId in the request.
            XKMsg.TryGetValue(subjectId,out id);
            subjectId = id;
            List<Scheme> schme = new List<Scheme>();
            Scheme scheme;
            BB_List bb_list = GetWebMessage.KM(subjectId, type_id,zj_zs);
            // This overload returns null, not an empty list, when the response is null, so its
            // callers have to handle both null and empty results.
            if (bb_list == null) return null;
            foreach (BB bb in bb_list.version_list)
            {
                if (bb != null)
                {
                    // Mapping is the same as in the other overloads: version_id to SchemeId and
                    // version_name to SchemeName.
                    scheme = new Scheme();
                    scheme.SchemeId = bb.version_id;
                    scheme.SchemeName = bb.version_name;
                    schme.Add(scheme);
                }
            }
            return schme;
        }
        /// <summary>
        /// 获取云库树
        /// </summary>
        /// <param name="scheme">云库</param>
        /// <param name="id">父id</param>
        /// <returns>树节点集合</returns>
        public List<CalteDex> GetStructures(Scheme scheme, string id = null)
        {
            // Children of node id within the scheme. With the default id of null, the request
            // sends a null parent and every node gets a null ParentID.
            List<CalteDex> tree1 = new List<CalteDex>();
            Tree_List tree_list = GetWebMessage.TreeMsg(scheme.SchemeId, id);
            CalteDex ztree;
            // A missing tree_list gives null, while a present but empty one gives an empty list,
            // so callers must treat both as "no children".
            if (tree_list.tree_list != null)
            {
                foreach (Tree tree in tree_list.tree_list)
                {
                    if (tree != null)
                    {
                        ztree = new CalteDex();
                        // Each node keeps the scheme id and the parent id that was requested. A
                        // later expand can then pass ID back as id together with the same scheme.
                        ztree.TreeNode_Scheme_id = scheme.SchemeId;
                        ztree.ParentID = id;
                        ztree.ID = tree.id;
                        ztree.IsParent = tree.isParent;
                        ztree.Name = tree.Name;
                        ztree.Structure_code = tree.structure_code;
                        tree1.Add(ztree);
                    }
                }
                return tree1;
            }
            else
                return null;
        }
        /// <summary>
        /// 获取Office知识树
        /// </summary>
        /// <param name="scheme"></param>
        /// <returns></returns>
        public StructureInfos GetOfficeStructureByScheme(string scheme)
        {
            // Pass-through: the StructureInfos is returned exactly as the server call produced it,
            // null included.
            StructureInfos sis = GetWebMessage.getOfficeStructureBySchemeServer(scheme);
            return sis;
        }


        /// <summary>
        /// 获取工具知识树
        /// </summary>
        /// <param name="id">父id</param>
        /// <returns>树节点集合</returns>
        public List<CalteDex> GetToolStructures(string id)
        {
            List<CalteDex> tree1 = new List<CalteDex>();
            // The tool tree is fetched by parent id alone, without a scheme, so these nodes leave
            // TreeNode_Scheme_id unset.
            Tree_List tree_list = GetWebMessage.Tool_TreeMsg(id);
            CalteDex ztree;
            try
            {
                // Any exception, including a null response object, is logged and becomes null, the
                // same result as a response with no node list.
                if (tree_list.tree_list != null)
                {
                    foreach (Tree tree in tree_list.tree_list)
                    {
                        if (tree != null)
                        {
                            ztree = new CalteDex();
                            ztree.ParentID = id;
                            ztree.ID = tree.id;
                            ztree.IsParent = tree.isParent;
                            ztree.Name = tree.Name;
                            ztree.Structure_code = tree.structure_code;
                            tree1.Add(ztree);
                        }
                    }
                    return tree1;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
                return null;
            }
            return null;
        }
        /// <summary>
        /// 获取范围
        /// </summary>
        /// <returns>范围集合</returns>
        public List<GetQueryRange> GetGroups()
        {
            GetQueryRange group;
            List<GetQueryRange> range = new List<GetQueryRange>();
            Group_list group_list = GetWebMessage.Group();

            // Each non-null WebGroup becomes a GetQueryRange built from its name and id, kept in
            // server order.
            foreach (WebGroup g in group_list.Group_List)
            {
                if (g != null)
                {
                    group = new GetQueryRange(g.Group_name, g.Group_id);
                    range.Add(group);
                }
            }
            return range;
        }
        /// <summary>
        /// 获取资源类型
        /// </summary>
        /// <returns></returns>
        public List<ResourceType> GetResourceTypes()
        {
            List<ResourceType> rslist = new List<ResourceType>();
            ResourceType rs;
            // A null response gives an empty list. Each MTLX supplies TypeName from media_type and
            // ID from id.
            MTLX_List mtlxList = GetWebMessage.MTLX();
            if (mtlxList != null)
            {
                foreach (MTLX mtlx in mtlxList.mt_list)
                {
                    if (mtlx != null)
                    {
                        rs = new ResourceType();
                        rs.TypeName = mtlx.media_type;
                        rs.ID = mtlx.id;
                        rslist.Add(rs);
                    }
                }
            }
            return rslist;
        }
        /// <summary>
        /// 分页获取试题
        /// </summary>
        /// <param name="nd_id">年段ID 小学初中高中 （默认值为空）</param>
        /// <param name="cnode">当前执行的分类id或范围树id 特值为-1 指全部（为-1时 nid保持不变）</param>
        /// <param name="nid">范围树 id 如果按范围查询此为必需字段</param>
        /// <param name="group">范围树名</param>
        /// <param name="qusetionType">试题类型，如果请求的此字段与cnode相同 force 为1 说明本次加载为分类查询</param>
        /// <param name="keyword">查询关键字</param>
        /// <param name="is_root">树节点类型 1 根节点 0 非根节点</param>
        /// <param name="pagenumber">页码</param>
        /// <returns></returns>
        public Qstn_List GetQuestions(ref int totalPage, string scheme_id, string nd_id, string nid, string pagenumber, string cnode = "1",
            GetQueryRange group = null, QusetionType qusetionType =null, string keyword = "", string is_root = "0")
        {
          
            // Starts as an empty list, so the general catch returns a non-null empty result. Only
            // a WebException makes the method return null.
            Qstn_List qstn_list = new Qstn_List();
            try
            {
                 // Keyword encoding: the UTF-8 bytes are Base64 encoded, then every '+' is escaped
                 // as %2B so it is not read as a space once it sits in a request; '/' and '=' pass
                 // unchanged. Example: 试 (UTF-8 E8 AF 95) encodes to 6K+V and is sent as 6K%2BV.
                 // Empty or null keywords are sent as given.
                 if (keyword != "" && keyword != null)
                            {
                                byte[] encbuff = System.Text.Encoding.UTF8.GetBytes(keyword);
                                keyword = Convert.ToBase64String(encbuff);
                                if (keyword.IndexOf("+") != -1)
                                {
                                    keyword = keyword.Replace("+", "%2B");
                                }
                           }
                // group and qusetionType are dereferenced even though they default to null. A null
                // argument throws inside the try, is logged, and the method returns the empty
                // list. The page size is fixed at "20".
                qstn_list = GetWebMessage.Qstnlist(group.GroupId,qusetionType.Qt_id, keyword, nd_id, nid,is_root, cnode, "20", pagenumber, scheme_id);
                // totalPage comes from parsing the server's TotalPage string. A null or
                // non-numeric value throws into the general catch and leaves the caller's
                // totalPage as it was.
                totalPage = int.Parse(qstn_list.TotalPage);
                if (qstn_list != null)
                { return qstn_list; }
            }
            catch (WebException)
            { qstn_list = null; }
            catch(Exception ex)
            {
                InfoLog.write(ex.Message, true);
                return qstn_list;
            }
            return qstn_list;
        }

        /// <summary>
        /// 分页获取试题
        /// </summary>
        /// <param name="nd_id">年段ID 小学初中高中 （默认值为空）</param>
        /// <param name="cnode">当前执行的分类id或范围树id 特值为-1 指全部（为-1时 nid保持不变）</param>
        /// <param name="nid">范围树 id 如果按范围查询此为必需字段</param>
        /// <param name="qusetionType">试题类型，如果请求的此字段与cnode相同 force 为1 说明本次加载为分类查询</param>
        /// <param name="keyword">查询关键字</param>
        /// <param name="is_root">树节点类型 1 根节点 0 非根节点</param>
        /// <param name="pagenumber">页码</param>
        /// <returns></returns>
        public MyQstn_List GetQuestions2(ref int totalPage, string scheme_id, string nd_id, string nid, string pagenumber, string cnode = "1",
            ResourceTypes resourceGroup = null, QusetionType qusetionType = null, string keyword = "", string is_root = "0")
        {

            // Same flow as GetQuestions, for the MyQstn_List variant. The type filter is
            // resourceGroup.type_id, and in this server call the keyword comes after the paging
            // arguments.
            MyQstn_List qstn_list = new MyQstn_List();
            try
            {
                // Same Base64 and %2B keyword encoding as GetQuestions.
                if (keyword != "" && keyword != null)
                {
                    byte[] encbuff = System.Text.Encoding.UTF8.GetBytes(keyword);
                    keyword = Convert.ToBase64String(encbuff);
                    if (keyword.IndexOf("+") != -1)
                    {
                        keyword = keyword.Replace("+", "%2B");
                    }
                }
                qstn_list = GetWebMessage.MyQstnlist(resourceGroup.type_id, qusetionType.Qt_id, nd_id, nid, is_root, cnode, "20", pagenumber, keyword, scheme_id);
                // Read from the lowercase totalPage field. A parse failure is logged and returns
                // the empty list with the caller's totalPage unchanged.
                totalPage = int.Parse(qstn_list.totalPage);
                if (qstn_list != null)
                { return qstn_list; }
            }
            catch (WebException)
            { qstn_list = null; }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
                return qstn_list;
            }
            return qstn_list;
        }

        /// <summary>
        /// 分页获取资源
        /// </summary>
        /// <param name="nid">资源:cnode=1范围树ID/cnode==2类型树ID/cnode=3重复类型（重复统计时不传，按范围进行查询 传nid）</param>
        /// <param name="app_type_id">应用类型: 学科ID</param>
        /// <param name="is_root">便签:0是树非根节点 1根节点</param>
        /// <param name="includeSubNode">1查包括子节点 2:仅本范围树节点资源(仅资源查询使用)</param>
        /// <param name="group">范围</param>
        /// <param name="resourceType">资源类型</param>
        /// <param name="sort_type">数据排列方式(1:时间[仅时间排序使用sort_number=1]，2:热度[仅热度排序使用sort_number=2],3:下载量[仅下载量排序使用sort_number=3])</param>
        /// <param name="sort_number">排序方式(1:按月，2:按年)</param>
        /// <param name="pagenumber">页码</param>
        /// <returns></returns>
        public ZY_List GetResources(ref int totalPage, string scheme_id, string nid, string pagenumber, string app_type_id,string includeSubNode = "1",
            GetQueryRange group=null, ResourceType resourceType = null, string keyword = "", string sort_type = "1", string sort_number = "2", string is_root = "0")
        {
            // The server list is returned whether it has items or not. null comes back only after
            // an exception, which is logged.
            ZY_List zy_list = new ZY_List();
                try
                {
                    // Times only the server call; the elapsed milliseconds are written to the log.
                    Stopwatch watch = new Stopwatch();
                    watch.Start();
                    string s = "";
                    // The encoded keyword goes into s, which stays "" when no keyword is given, so
                    // the request always carries a string in that position.
                    if (keyword != "" && keyword != null)
                    {
                        byte[] encbuff = System.Text.Encoding.UTF8.GetBytes(keyword);
                        s = Convert.ToBase64String(encbuff);
                        if (s.IndexOf("+") != -1)
                        {
                            s = s.Replace("+", "%2B");
                        }
                    }
                    // group and resourceType must be non-null: GroupId becomes the range filter
                    // and ID the type filter. A null argument ends in the catch with a null
                    // result.
                    zy_list = GetWebMessage.ZYlist("1", group.GroupId, resourceType.ID, s, nid, is_root,
                        includeSubNode, sort_type, sort_number, "20", pagenumber, scheme_id, app_type_id);
                    InfoLog.write("结束时间：" + watch.ElapsedMilliseconds.ToString(), true);
                    // totalPage is written before the Count check. If the list itself is null,
                    // totalPage has already been updated when the exception makes the method
                    // return null.
                    totalPage = int.Parse(zy_list.totalPage);
                    if (zy_list.list.Count != 0)
                    {
                        return zy_list;
                    }
                }
                catch(Exception ex)
                {
                    InfoLog.write(ex.Message, true);
                    zy_list = null;              
                }
                return zy_list;
        }
        /// <summary>
        /// 分页获取资源
        /// </summary>
        /// <param name="nid">资源:cnode=1范围树ID/cnode==2类型树ID/cnode=3重复类型（重复统计时不传，按范围进行查询 传nid）</param>
        /// <param name="app_type_id">应用类型: 学科ID</param>
        /// <param name="is_root">便签:0是树非根节点 1根节点</param>
        /// <param name="includeSubNode">1查包括子节点 2:仅本范围树节点资源(仅资源查询使用)</param>
        /// <param name="group">范围</param>
        /// <param name="resourceType">资源类型</param>
        /// <param name="sort_type">数据排列方式(1:时间[仅时间排序使用sort_number=1]，2:热度[仅热度排序使用sort_number=2],3:下载量[仅下载量排序使用sort_number=3])</param>
        /// <param name="sort_number">排序方式(1:按月，2:按年)</param>
        /// <param name="pagenumber">页码</param>
        /// <returns></returns>
        public MyZY_List GetResources2(ref int totalPage, string scheme_id, string nid, string pagenumber, string app_type_id, string includeSubNode = "1", 
            ResourceType group = null, ResourceTypes resourceType = null, string keyword = "", string sort_type = "1", string sort_number = "2", string is_root = "0")
        {
            // Variant returning MyZY_List. Here group is a ResourceType whose ID is the third
            // argument, while resourceType supplies type_id.
            MyZY_List zy_list = new MyZY_List();
            try
            {
                Stopwatch watch = new Stopwatch();
                watch.Start();

                // The two branches make the same call and differ only in sending the encoded
                // keyword or "".
                if (keyword != "" && keyword != null)
                {
                    byte[] encbuff = System.Text.Encoding.UTF8.GetBytes(keyword);
                    string s = Convert.ToBase64String(encbuff);
                    if (s.IndexOf("+") != -1)
                    {
                        s = s.Replace("+", "%2B");
                    }
                    zy_list = GetWebMessage.MyZYlist("1", resourceType.type_id, group.ID, s, nid, is_root,
                                    includeSubNode, sort_type, sort_number, "20", pagenumber, scheme_id, app_type_id);
                }
                else
                {
                    zy_list = GetWebMessage.MyZYlist("1", resourceType.type_id, group.ID, "", nid, is_root,
                                    includeSubNode, sort_type, sort_number, "20", pagenumber, scheme_id, app_type_id);
                }

                InfoLog.write("结束时间：" + watch.ElapsedMilliseconds.ToString(), true);
                // Same ending as GetResources: totalPage is parsed from the string, the list is
                // returned whether it is empty or not, and null follows any exception.
                totalPage = int.Parse(zy_list.totalPage);
                if (zy_list.list.Count != 0)
                {
                    return zy_list;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
                zy_list = null;
            }
            return zy_list;
        }
        /// <summary>
        /// 获取文件长度
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private static long getDownLength(string url)
        {
            try
            {
                // Size probe: sends a GET and closes the response after its headers arrive,
                // without reading the body.
                HttpWebRequest createreq1 = (HttpWebRequest)WebRequest.Create(url);
                // For an https protocol this installs RibbonMain.CheckValidationResult as the
                // process-wide certificate callback on ServicePointManager and forces HTTP/1.0 for
                // this request. The callback setting applies to every later request in the
                // process.
                if (RibbonMain.protocol .ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    createreq1.ProtocolVersion = HttpVersion.Version10;
                }
                // Without the login cookie, protected files would not report their real size.
                if (GetWebMessage.Cookiemsg!=null){
                    createreq1.Headers.Add("Cookie", GetWebMessage.Cookiemsg);   //增加用户权限，保持登录状态，否则获取不了资源
                }
                System.Net.WebResponse resp = createreq1.GetResponse();
                resp.Close();
                // ContentLength is -1 when the server omits the header. httpDownFile1 only
                // downloads when the length is greater than zero, so -1 and 0 both stop it.
                return resp.ContentLength;
            }
            catch (Exception e)
            {
                // Any failure, including HTTP error statuses raised as WebException, is logged
                // with the URL and reported as 0, which makes httpDownFile1 return false.
                InfoLog.write("获取文件长度异常："+e.Message + " URL : " + url, true);
                return 0;
            }
        }
        /// <summary>
        /// 根据缩略图Id获取绝对路径
        /// </summary>
        /// <param name="thumb_id"></param>
        /// <returns></returns>
        public string GetResourceUrl(string thumb_id)
        {
            // Result: the local cached path, "no" after a non-network exception, "" when the temp
            // file is already complete, or "" for an empty id.
            string path = "";

            if (!string.IsNullOrEmpty(thumb_id))
            {
                string Temppath = "";//临时文件夹，将网络地址送去下载后，在本地创建文件
                // Cache layout is SaveFilePath\Thumbs\<first two chars>\<id>.thumb, so id "ab12cd"
                // is stored as Thumbs\ab\ab12cd.thumb. thumb_id needs at least two characters;
                // otherwise Substring throws here, outside any try.
                string ElementPath = ThisAddIn.SaveFilePath + "\\" + "Thumbs";//一级文件夹，根据得到的资源下载路径生成

                //二级文件夹，根据试题缩略图id的前两位来建文件夹,方便文件修改名称
                string Subfolder = ElementPath + "\\" + thumb_id.Substring(0, 2);
                //最终保存路径
                path = Subfolder + "\\" + thumb_id + ".thumb";
                //临时文件夹地址加上当前文件名
                Temppath = System.IO.Path.GetTempPath().ToString() + Guid.NewGuid().ToString() + ".thumb";

                //判断文件是否存在
                if (File.Exists(path))
                {
                    return path;
                }

                 string downpath;
                // The remote path mirrors the cache layout: down/Thumbs/<two chars>/<id>.thumb
                // when OSS is used, and evredor_yy/html/down/Thumbs/... otherwise. If
                // GlobalDownLoadIP already contains "http" it is the whole prefix; otherwise
                // protocol + host + "/" is put in front. Example: OSS off and id "ab12cd" give
                // protocol + host + "/evredor_yy/html/down/Thumbs/ab/ab12cd.thumb".
                if (Globals.ThisAddIn.UseAliyunOss)
                {
                    if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                        downpath = ThisAddIn.GlobalDownLoadIP + "down/Thumbs/" + thumb_id.Substring(0, 2) + "/" + thumb_id + ".thumb";
                    else
                        downpath = RibbonMain.protocol +  ThisAddIn.GlobalDownLoadIP + "/" + "down/Thumbs/" + thumb_id.Substring(0, 2) + "/" + thumb_id + ".thumb";
                }
                else
                {
                    if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                        downpath = ThisAddIn.GlobalDownLoadIP + "evredor_yy/html/down/Thumbs/" + thumb_id.Substring(0, 2) + "/" + thumb_id + ".thumb";
                    else
                        downpath = RibbonMain.protocol + ThisAddIn.GlobalDownLoadIP + "/" + "evredor_yy/html/down/Thumbs/" + thumb_id.Substring(0, 2) + "/" + thumb_id + ".thumb";
                }
                // Both folder levels are created on demand. If either cannot be created nothing is
                // downloaded, and the computed path is still returned.
                if (CheckDirectory(ElementPath) && CheckDirectory(Subfolder))
                {
                    string url = downpath;
                    long startLength = 0;
                    Stream stream = null;
                    Stream resStream = null;
                    HttpWebRequest req = null;
                    try
                    {
                        //元数据
                        req = (HttpWebRequest)WebRequest.Create(url);
                        // Same process-wide certificate callback and HTTP/1.0 setting as
                        // getDownLength.
                        if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                        {
                            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                            req.ProtocolVersion = HttpVersion.Version10;
                        }

                        //判断代理是否启动
                        if (ThisAddIn._is_proxy.ToLower().Equals("true"))
                        {
                                bool nRelust = true;
                                //验证IP地址及端口
                                if (!System.Text.RegularExpressions.Regex.IsMatch(ThisAddIn._proxy_ip, @"^((0|(?:[1-9]\d{0,1})|(?:1\d{2})|(?:2[0-4]\d)|(?:25[0-5]))\.){3}((?:[1-9]\d{0,1})|(?:1\d{2})|(?:2[0-4]\d)|(?:25[0-5]))$"))//验证是否为ip
                                {
                                    nRelust = false;
                                }
                                else if (!System.Text.RegularExpressions.Regex.IsMatch(ThisAddIn._proxy_port,@"^[1-9]\d*$"))//验证端口是否为数字
                                {
                                    nRelust = false;
                                }
                                else if (Convert.ToInt32(ThisAddIn._proxy_port) > 65535)//端口不能超过65535
                                {
                                    nRelust = false;
                                }

                                if (nRelust)
                                {
                                    req.Proxy = new WebProxy(ThisAddIn._proxy_ip, Convert.ToInt32(ThisAddIn._proxy_port));  //安装代理
                                }
                                else
                                {
                                    req.Proxy = null; //关闭代理
                                }                              
                        }
                        else
                        {
                            req.Proxy = null; //关闭代理
                        }
                        // 若req.Proxy 没有关闭，在中间代理的情况下， 那么可能因为这里访问的网站的response色啊很大，超过代理所允许的response大小，返回status = 502（This status code indicates that the server, while acting as a gateway or proxy, received an invalid response from the upstream server it accessedin attempting to fulfill the request）的异常
                        if (GetWebMessage.Cookiemsg != null)
                        {
                            req.Headers.Add("Cookie", GetWebMessage.Cookiemsg);   //增加用户权限，保持登录状态，否则获取不了资源
                        }
                        //文件流
                        if (File.Exists(Temppath))
                        {
                            stream = File.OpenWrite(Temppath);
                            startLength = downLength = stream.Length;
                            if (downLength == fileLength)
                            {
                                stream.Close(); stream.Dispose();
                                return "";

                           }

                            // The stream opens at position 0, so seeking startLength from Current
                            // lands at the end of the existing bytes.
                            stream.Seek(startLength, SeekOrigin.Current);
                        }
                        else
                        {
                            // Fresh download: the temp file is created empty and the request
                            // covers the whole file, because startLength stays 0.
                            stream = new FileStream(Temppath, FileMode.Create);
                            startLength = 0;
                        }

                        // 设置开始点参数，请求发出之后设置的话非请求不起效
                        if (startLength > 0)
                        {
                            // 设置请求的范围
                            req.AddRange((int)startLength);
                        }
                        // Method, agent and timeouts are set before GetResponse, which sends the
                        // request. Timeout (10 s) limits the wait for a response, and
                        // ReadWriteTimeout (5 s) limits each Read, so a stalled transfer throws
                        // WebException instead of hanging.
                        req.Method = "GET";
                        req.UserAgent = DefaultUserAgent;
                        req.Timeout = 10000;
                        req.ReadWriteTimeout = 5000;               //防止下载时卡数据

                        //创建源流对象
                        resStream = req.GetResponse().GetResponseStream();
                        // Copies in 1 KB chunks, adding each chunk to downLength. A stopDown break
                        // keeps the bytes read so far, and they are still copied to path below.
                        byte[] buffer = new byte[1024];

                        int readLength = 0;

                        //将数据写到流里
                        readLength = resStream.Read(buffer, 0, 1024);
                        while (readLength > 0)
                        {
                            if (stopDown) //检查线程是否停止,是否暂停下载，暂停不要关闭链接
                            {
                                break;
                            }
                            downLength += readLength;
                            stream.Write(buffer, 0, readLength);
                            readLength = resStream.Read(buffer, 0, 1024);
                        }
                        InfoLog.write("下载缩略图地址：" +req.RequestUri.ToString() ,true);
                        // The streams are closed before the copy because File.Copy has to read the
                        // temp file. The finally block closes them again, which a disposed Stream
                        // ignores.
                        stream.Close(); stream.Dispose();
                        resStream.Close(); resStream.Dispose();

                        if (req != null)
                        {
                            req.Abort();
                        }

                        //文件移动到新的文件夹
                        try
                        {
                            // Overwrites any existing file at path. If the copy fails the temp
                            // file is removed and the method still returns path.
                            File.Copy(Temppath, path, true);
                        }
                        catch
                        {
                            if (File.Exists(Temppath))
                            {
                                File.Delete(Temppath);
                            }
                        }

                    }
                    catch (WebException)
                    {
                        // Network failures close the streams, abort the request and delete both
                        // the temp file and any file at path. Control then leaves the try, and the
                        // method returns path.
                        if (stream != null)
                        {
                            stream.Close(); stream.Dispose();
                        }
                        if (resStream != null)
                        {
                            resStream.Close(); resStream.Dispose();
                        }
                        if (req != null)
                        {
                            req.Abort();
                        }
                        if (File.Exists(Temppath))
                        {
                            File.Delete(Temppath);
                        }
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }

                    }
                    catch (Exception)
                    {
                        // Other exceptions get the same cleanup but return "no", the failure
                        // marker callers test for.
                        if (stream != null)
                        {
                            stream.Close(); stream.Dispose();
                        }
                        if (resStream != null)
                        {
                            resStream.Close(); resStream.Dispose();
                        }
                        if (req != null)
                        {
                            req.Abort();
                        }
                        if (File.Exists(Temppath))
                        {
                            File.Delete(Temppath);
                        }
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }
                        return "no";
                    }
                    finally
                    {
                        // Runs on every exit, including the early "" and the "no" returns. It
                        // always removes the temp file, because on success the copy to path has
                        // already been made.
                        if (stream != null)
                        {
                            stream.Close(); stream.Dispose();
                        }
                        if (resStream != null)
                        {
                            resStream.Close(); resStream.Dispose();
                        }
                        if (req != null)
                        {
                            req.Abort();
                        }
                     
                       if (File.Exists(Temppath))
                        {
                            File.Delete(Temppath);
                        }
                    }
                }
            }

            return path;
        }
        /// <summary>
        /// 获取试题缩略图
        /// </summary>
        /// <param name="T_Id"></param>
        /// <returns></returns>
        public Image GetQuestionUrl(string T_Id)
        {
            // Downloads the question PNG, stores it as Thumbs\<two chars>\<id>.png and returns an
            // in-memory image. On any failure it returns Resources.empty, and for an empty id
            // null. There is no cache check, so every call downloads again.
            string filePath = string.Empty;
            Image img = null;

            if (!string.IsNullOrEmpty(T_Id))
            {
               //试题显示缩略图
                string downPath;
                // The URL is built as in GetResourceUrl but under down/PaperPng, with the file
                // name <id>_QUESTION.png. For id "ab12cd" the remote file is ab12cd_QUESTION.png
                // while the local file is ab12cd.png. T_Id needs at least two characters or
                // Substring throws before the try.
                if (Globals.ThisAddIn.UseAliyunOss)
                {
                    if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                        downPath = ThisAddIn.GlobalDownLoadIP + "down/PaperPng/" + T_Id.Substring(0, 2) + "/" + T_Id + "_QUESTION.png";
                    else
                        downPath =RibbonMain.protocol+ ThisAddIn.GlobalDownLoadIP + "/" + "down/PaperPng/" + T_Id.Substring(0, 2) + "/" + T_Id + "_QUESTION.png";

                }
                else
                {
                    if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                        downPath = ThisAddIn.GlobalDownLoadIP + "evredor_yy/html/down/PaperPng/" + T_Id.Substring(0, 2) + "/" + T_Id + "_QUESTION.png";
                    else
                        downPath = RibbonMain.protocol +  ThisAddIn.GlobalDownLoadIP + "/" + "evredor_yy/html/down/PaperPng/" + T_Id.Substring(0, 2) + "/" + T_Id + "_QUESTION.png";
                }

                HttpWebRequest HttpWReq = null;
                System.IO.Stream _stream = null;
                FileStream imgfile = null;

                try
                {
                    //生成下载地址
                    string ElementPath = ThisAddIn.SaveFilePath + "\\" + "Thumbs";//一级文件夹，根据得到的资源下载路径生成
                    //创建存放图片的文件夹
                    string fileFolder = ElementPath + "\\" + T_Id.Substring(0, 2); ;
                    //文件存放地址
                    filePath = fileFolder + "\\" + T_Id + ".png";

                         //请求图片
                        HttpWReq = (HttpWebRequest)WebRequest.Create(downPath);
                        // Same https handling as the other requests: a process-wide certificate
                        // callback and HTTP/1.0 for this request.
                        if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                        {
                            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                            HttpWReq.ProtocolVersion = HttpVersion.Version10;
                        }
                        //判断代理是否启动
                        if (ThisAddIn._is_proxy.ToLower().Equals("true"))
                        {

                            //获取端口及IP地址
                            bool nRelust=true;
                            //验证IP地址及端口
                            if (!System.Text.RegularExpressions.Regex.IsMatch(ThisAddIn._proxy_ip, @"^((0|(?:[1-9]\d{0,1})|(?:1\d{2})|(?:2[0-4]\d)|(?:25[0-5]))\.){3}((?:[1-9]\d{0,1})|(?:1\d{2})|(?:2[0-4]\d)|(?:25[0-5]))$"))//验证是否为ip
                            {
                                nRelust=false;
                            }
                            else if (!System.Text.RegularExpressions.Regex.IsMatch(ThisAddIn._proxy_port,@"^[1-9]\d*$"))//验证端口是否为数字
                            {
                                nRelust = false;
                            }
                            else if( Convert.ToInt32(ThisAddIn._proxy_port)>65535)//端口不能超过65535
                            {
                                nRelust = false;
                            }

                            if (nRelust)
                            {
                                HttpWReq.Proxy = new WebProxy(ThisAddIn._proxy_ip, Convert.ToInt32(ThisAddIn._proxy_port));  //安装代理
                            }
                            else
                            {
                                HttpWReq.Proxy = null; //关闭代理
                            }                              
                        }
                        else
                        {
                            HttpWReq.Proxy = null; //关闭代理
                        }

                        // Session cookie, as for every other download in this class.
                        if (GetWebMessage.Cookiemsg != null)
                        {
                            HttpWReq.Headers.Add("Cookie", GetWebMessage.Cookiemsg);   //增加用户权限，保持登录状态，否则获取不了资源
                        }
                        // 5 s for the response and 2 s per read, shorter than for full resources,
                        // so a slow picture fails fast and the blank image is shown.
                        HttpWReq.Timeout = 5000;
                        HttpWReq.ReadWriteTimeout = 2000;                           //防止下载卡数据，提高下载效率

                        // The response is requested before the folders are checked. The folders
                        // are created afterwards, and if that fails img stays null.
                        _stream = HttpWReq.GetResponse().GetResponseStream();       //获取请求到的图片流
                        //判断文件夹是否存存在
                        if (ResourceData.CheckDirectory(ElementPath) && ResourceData.CheckDirectory(fileFolder))
                        {
                            // OpenOrCreate followed by sequential writes fills the file from its
                            // start. The stream is then rewound so GDI+ decodes the bytes that
                            // were just written.
                            imgfile = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);  //加载文件
                            byte[] temp = new byte[512];
                            int chunkSize = 0;
                            while ((chunkSize = _stream.Read(temp, 0, temp.Length)) > 0)
                            {
                                imgfile.Write(temp, 0, chunkSize);
                            }
                            imgfile.Seek(0, SeekOrigin.Begin);
                            // Image.FromStream needs its stream open for the image's lifetime.
                            // Copying into a new Bitmap lets the finally block close imgfile while
                            // the returned image stays usable.
                            using (Image tempImg = System.Drawing.Image.FromStream(imgfile))//加载图片
                            {
                                img = new Bitmap(tempImg);
                            }
                        }
                        //如果图片为空再次加载，欲重新加载图片
                        if (img == null)
                        {
                            img = Image.FromFile(filePath);
                        }
                }
                catch (Exception ex)
                {

                    // Failure path: closes the streams and deletes the partly written file, so a
                    // corrupt PNG is not left in the cache folder, then returns the bundled blank
                    // image.
                    InfoLog.write(ex.Message, true); //将请求图片的地址写到日志文档中

                    //如果请求到的图片有误，则加载一张空白图片
                    if (imgfile != null)
                    {
                        imgfile.Close(); imgfile.Dispose();
                    }
                    if (_stream != null)
                    {
                        _stream.Close(); _stream.Dispose();
                    }
                    if (File.Exists(filePath))
                    {
                       File.Delete(filePath);
                    }
                    //通过资源管理器中的图片加入资源中并设置为公有属性则可以在代码中调用
                    return Resources.empty;
                }
                finally
                {
                    // Runs after the catch's return as well; closing twice is ignored by Stream,
                    // and Abort releases the connection.
                    if (imgfile != null)
                    {
                        imgfile.Close(); imgfile.Dispose();
                    }
                    if (_stream != null)
                    {
                        _stream.Close(); _stream.Dispose();
                    }
                    if (HttpWReq != null)
                        HttpWReq.Abort();
                }

                // Written only on the success path, because the catch returns before reaching it.
                InfoLog.write("获取试题缩略图方法结束",true); //方便日志里识别试题缩略图和试卷缩略图
            }
            return img;
        }

        /// <summary>
        /// 获取试题缩略图
        /// </summary>
        /// <param name="T_Id"></param>
        /// <returns></returns>
        public string GetQuestionUrlReturnString(string T_Id)
        {
            // Same download as GetQuestionUrl, but the result is the local .png path. It returns
            // "no" on failure and "" for an empty id, and the decoded image serves only as a
            // check.
            string filePath = string.Empty;
            System.Drawing.Image img = null;

            if (!string.IsNullOrEmpty(T_Id))
            {
                //试题显示缩略图
                string downPath;
                // URL rules match GetQuestionUrl: PaperPng folder, <id>_QUESTION.png name, and
                // either an OSS or a non-OSS prefix.
                if (Globals.ThisAddIn.UseAliyunOss)
                {
                    if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                        downPath = ThisAddIn.GlobalDownLoadIP + "down/PaperPng/" + T_Id.Substring(0, 2) + "/" + T_Id + "_QUESTION.png";
                    else
                        downPath = RibbonMain.protocol +  ThisAddIn.GlobalDownLoadIP + "/" + "down/PaperPng/" + T_Id.Substring(0, 2) + "/" + T_Id + "_QUESTION.png";

                }
                else
                {
                    if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                        downPath = ThisAddIn.GlobalDownLoadIP + "evredor_yy/html/down/PaperPng/" + T_Id.Substring(0, 2) + "/" + T_Id + "_QUESTION.png";
                    else
                        downPath = RibbonMain.protocol + ThisAddIn.GlobalDownLoadIP + "/" + "evredor_yy/html/down/PaperPng/" + T_Id.Substring(0, 2) + "/" + T_Id + "_QUESTION.png";
                }

                HttpWebRequest HttpWReq = null;
                Stream _stream = null;
                FileStream imgfile = null;

                // Everything from building the local path to decoding runs inside this try, so any
                // failure becomes "no".
                try
                {
                    //生成下载地址
                    string ElementPath = ThisAddIn.SaveFilePath + "\\" + "Thumbs";//一级文件夹，根据得到的资源下载路径生成
                    //创建存放图片的文件夹
                    string fileFolder = ElementPath + "\\" + T_Id.Substring(0, 2); ;
                    //文件存放地址
                    filePath = fileFolder + "\\" + T_Id + ".png";

                    //请求图片
                    HttpWReq = (HttpWebRequest)WebRequest.Create(downPath);
                    if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                    {
                        ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                        HttpWReq.ProtocolVersion = HttpVersion.Version10;
                    }
                    //判断代理是否启动
                    if (ThisAddIn._is_proxy.ToLower().Equals("true"))
                    {
                        //获取端口及IP地址
                        bool nRelust = true;
                        //验证IP地址及端口
                        if (!System.Text.RegularExpressions.Regex.IsMatch(ThisAddIn._proxy_ip, @"^((0|(?:[1-9]\d{0,1})|(?:1\d{2})|(?:2[0-4]\d)|(?:25[0-5]))\.){3}((?:[1-9]\d{0,1})|(?:1\d{2})|(?:2[0-4]\d)|(?:25[0-5]))$"))//验证是否为ip
                        {
                            nRelust = false;
                        }
                        else if (!System.Text.RegularExpressions.Regex.IsMatch(ThisAddIn._proxy_port, @"^[1-9]\d*$"))//验证端口是否为数字
                        {
                            nRelust = false;
                        }
                        else if (Convert.ToInt32(ThisAddIn._proxy_port) > 65535)//端口不能超过65535
                        {
                            nRelust = false;
                        }

                        if (nRelust)
                        {
                            HttpWReq.Proxy = new WebProxy(ThisAddIn._proxy_ip, Convert.ToInt32(ThisAddIn._proxy_port));  //安装代理
                        }
                        else
                        {
                            HttpWReq.Proxy = null; //关闭代理
                        }
                    }
                    else
                    {
                        HttpWReq.Proxy = null; //关闭代理
                    }
                    if (GetWebMessage.Cookiemsg != null)
                    {
                        HttpWReq.Headers.Add("Cookie", GetWebMessage.Cookiemsg);   //增加用户权限，保持登录状态，否则获取不了资源
                    }
                    // 5 s to respond and 2 s per read, the same limits as GetQuestionUrl.
                    HttpWReq.Timeout = 5000;
                    HttpWReq.ReadWriteTimeout = 2000;                           //防止下载卡数据，提高下载效率

                    _stream = HttpWReq.GetResponse().GetResponseStream();       //获取请求到的图片流
                    //判断文件夹是否存存在
                    if (ResourceData.CheckDirectory(ElementPath) && ResourceData.CheckDirectory(fileFolder))
                    {
                        // The bytes are written from the start of the file, then the stream is
                        // rewound for decoding.
                        imgfile = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);  //加载文件
                        byte[] temp = new byte[512];
                        int chunkSize = 0;
                        while ((chunkSize = _stream.Read(temp, 0, temp.Length)) > 0)
                        {
                            imgfile.Write(temp, 0, chunkSize);
                        }
                        imgfile.Seek(0, SeekOrigin.Begin);
                        // Decoding proves the bytes form a readable image. A file that is not a
                        // valid image throws, and the catch deletes it and returns "no".
                        img = System.Drawing.Image.FromStream(imgfile);//加载图片                   
                    }
                    //如果图片为空再次加载，欲重新加载图片
                    if (img == null)
                    {
                        // Reached only when folder creation failed. There is then no file, so
                        // FromFile throws and the method returns "no".
                        img = Image.FromFile(filePath);
                    }
                }
                catch (Exception ex)
                {

                    InfoLog.write(ex.Message, true); //将请求图片的地址写到日志文档中

                    //如果请求到的图片有误，则返回失败标记
                    if (imgfile != null)
                    {
                        imgfile.Close(); imgfile.Dispose();
                    }
                    if (_stream != null)
                    {
                        _stream.Close(); _stream.Dispose();
                    }
                    // Removing the broken file means a later call cannot find and reuse it.
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                    return "no";
                }
                finally
                {
                    if (imgfile != null)
                    {
                        imgfile.Close(); imgfile.Dispose();
                    }
                    if (_stream != null)
                    {
                        _stream.Close(); _stream.Dispose();
                    }
                    if (HttpWReq != null)
                        HttpWReq.Abort();
                }

                InfoLog.write("获取试题缩略图方法结束", true); //方便日志里识别试题缩略图和试卷缩略图
            }
            // Reaching this line with a non-empty id means the file was written and decoded
            // successfully.
            return filePath;
        }

        /// <summary>
        /// 获取教师备课中的图片
        /// </summary>
        /// <param name="downpath"></param>
        /// <returns></returns>
        public  string GetTeacherPic(string downpath)
        {
            // Downloads a picture from a full URL into the Thumbs cache and returns its local
            // path, "no" on failure, or "" for an empty URL.
            string filePath = string.Empty;
            Image img = null;
            if (!string.IsNullOrEmpty(downpath))
            {
                //获取文件后缀ID,用来创建文件夹 ，在截取文件名以便于创建文件时命名
                string sub_id = downpath.Substring(downpath.IndexOf("Material/") + 9, 2);
                string sub_name = downpath.Substring(downpath.IndexOf("/" + sub_id + "/") + 4, 36);

                HttpWebRequest HttpWReq = null;
                Stream _stream = null;
                FileStream imgfile = null;

                try
                {
                    //生成下载地址
                    string ElementPath = ThisAddIn.SaveFilePath + "\\" + "Thumbs" + "\\";

                    #region 创建本地保存的文件夹
                    //在缓存文件夹下，创建存储在线教学课件的文件夹
                    string subfolder = ElementPath + sub_id;
                    //文件存放地址
                    filePath = subfolder + "\\" + sub_name + ".thumb";
                    //请求图片
                    HttpWReq = (HttpWebRequest)WebRequest.Create(downpath);
                    // Same https handling as the other requests.
                    if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                    {
                        ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                        HttpWReq.ProtocolVersion = HttpVersion.Version10;
                    }
                    //判断代理是否启动
                    if (ThisAddIn._is_proxy.ToLower().Equals("true"))
                    {
                        //获取端口及IP地址
                        bool nRelust = true;
                        //验证IP地址及端口
                        if (!System.Text.RegularExpressions.Regex.IsMatch(ThisAddIn._proxy_ip, @"^((0|(?:[1-9]\d{0,1})|(?:1\d{2})|(?:2[0-4]\d)|(?:25[0-5]))\.){3}((?:[1-9]\d{0,1})|(?:1\d{2})|(?:2[0-4]\d)|(?:25[0-5]))$"))//验证是否为ip
                        {
                            nRelust = false;
                        }
                        else if (!System.Text.RegularExpressions.Regex.IsMatch(ThisAddIn._proxy_port, @"^[1-9]\d*$"))//验证端口是否为数字
                        {
                            nRelust = false;
                        }
                        else if (Convert.ToInt32(ThisAddIn._proxy_port) > 65535)//端口不能超过65535
                        {
                            nRelust = false;
                        }

                        if (nRelust)
                        {
                            HttpWReq.Proxy = new WebProxy(ThisAddIn._proxy_ip, Convert.ToInt32(ThisAddIn._proxy_port));  //安装代理
                        }
                        else
                        {
                            HttpWReq.Proxy = null; //关闭代理
                        }
                    }
                    else
                    {
                        HttpWReq.Proxy = null; //关闭代理
                    }
                    if (GetWebMessage.Cookiemsg != null)
                    {
                        HttpWReq.Headers.Add("Cookie", GetWebMessage.Cookiemsg);   //增加用户权限，保持登录状态，否则获取不了资源
                    }
                    // Same 5 s response and 2 s read limits as the question thumbnails.
                    HttpWReq.Timeout = 5000;
                    HttpWReq.ReadWriteTimeout = 2000;                           //防止下载卡数据，提高下载效率
                    _stream = HttpWReq.GetResponse().GetResponseStream();       //获取请求到的图片流
                    //判断文件夹是否存存在
                    if (ResourceData.CheckDirectory(ElementPath) && ResourceData.CheckDirectory(subfolder))
                    {
                        imgfile = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);  //加载文件
                        byte[] temp = new byte[512];
                        int chunkSize = 0;
                        while ((chunkSize = _stream.Read(temp, 0, temp.Length)) > 0)
                        {
                            imgfile.Write(temp, 0, chunkSize);
                        }
                        imgfile.Seek(0, SeekOrigin.Begin);
                        // Decoding only validates the download; the value returned is the path,
                        // not the image.
                        img = System.Drawing.Image.FromStream(imgfile);//加载图片
                    }
                    #endregion
                    //如果图片为空再次加载，欲重新加载图片
                    if (img == null)
                    {
                        img = Image.FromFile(filePath);
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write(ex.Message, true); //将请求图片的地址写到日志文档中

                    //如果请求到的图片有误，则返回失败标记
                    if (imgfile != null)
                    {
                        imgfile.Close(); imgfile.Dispose();
                    }
                    if (_stream != null)
                    {
                        _stream.Close(); _stream.Dispose();
                    }
                    // A failed download leaves no file behind at filePath.
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                    return "no";
                }
                finally
                {
                    if (imgfile != null)
                    {
                        imgfile.Close(); imgfile.Dispose();
                    }
                    if (_stream != null)
                    {
                        _stream.Close(); _stream.Dispose();
                    }
                    if (HttpWReq != null)
                        HttpWReq.Abort();
                }

                // Same log text as the question methods, so this entry cannot be told apart from
                // theirs in the log.
                InfoLog.write("获取试题缩略图方法结束", true); //方便日志里识别试题缩略图和试卷缩略图
            }
            return filePath;
        }

        /// <summary>
        /// 检查文件夹是否存在
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool CheckDirectory(string path)
        {
            // Returns true when the folder exists or was created; Directory.CreateDirectory also
            // creates missing parent folders. Returns false when creation throws, for example on
            // an invalid path or denied access.
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (Exception)
                {
                    return false;
                }
                return true;

            }
            return true;
        }

        /// <summary>
        /// 不使用多线程下载
        /// </summary>
        /// <param name="url">下载地址</param>
        /// <param name="fileLocalPath">文件存储地址</param>
        /// <param name="_path">文件获取到存储地址</param>
        /// <param name="prog">进度条</param>
        /// <param name="control">当前所处的控件</param>
        /// <param name="strType">当前所处的控件类型</param>
        /// <returns></returns>
        public bool httpDownFile1(string url, string fileLocalPath,string _path, ToolStripProgressBar prog,UserControl control,ManagerVarible strType)
        {
            // fp is only compared with isStock, so isStock == fp means the same as isStock.
            const bool fp = true;
            PageUserControl pageUserControl = null;
            PrepareUserControl prepareUserControl = null;
            QuestionUserControl questionUserControl = null;
            CloudPaperUserControl cloudPaperUserControl = null;
            SubjectToolUserControl subjectUserControl = null;
            // Only the control matching strType is cast; the others stay null. The progress
            // switches below use the same strType, so they always call changePro on that one
            // control. A control of another type gives null from the cast, and the changePro call
            // then throws.
            switch (strType)
            {
                case ManagerVarible.ziyunaku: pageUserControl = control as PageUserControl; break;
                case ManagerVarible.beikeku: prepareUserControl = control as PrepareUserControl; break;
                case ManagerVarible.shitiku: questionUserControl = control as QuestionUserControl; break;
                case ManagerVarible.shijuanku: cloudPaperUserControl = control as CloudPaperUserControl; break;
                case ManagerVarible.gongju: subjectUserControl = control as SubjectToolUserControl; break;
            }
            bool flag = false;
            long startLength = 0;
            System.IO.Stream stream = null;
            Stream resStream = null;
            //获取文件总长度
            bool readyToDown = true;//准备工作是否就绪，准备完毕将为true，否则循环继续重试，最多50次
            bool isStock = false;//本地是否已存有该文件
            bool haveException = false;
            int openRetries = 0;//被占用时的重试次数，最多50次（约5秒）
            // The size probe comes first. A result of 0 or -1 skips all file work, and the method
            // returns false with nothing touched.
            fileLength = getDownLength(url);
            if (fileLength > 0)
            {
                //如果之前已经存在该文件则需要续传
                if (File.Exists(fileLocalPath))
                {
                    isStock = true;
                }
                #region 打开或建立文件
                // Each pass probes with _lopen and, if the handle is valid, closes it and opens an
                // exclusive FileStream. For a fresh download the body runs once, opens nothing,
                // and the isStock condition ends the loop.
                do
                {
                    try
                    {
                        if (isStock == fp) //续传文件
                        {
                            IntPtr vHandle; //文件句柄                          
                            vHandle = _lopen(fileLocalPath, OF_READWRITE | OF_SHARE_DENY_NONE); //打开一个已经存在的文件,获取句柄
                            // Busy file: wait up to 100 ms and retry. continue in a do-while jumps
                            // to the condition, so this attempt counts toward the 50, about 5
                            // seconds in total.
                            if (vHandle == HFILE_ERROR) //可能被其他线程占用
                            {
                                haveException = true;//表示发生过异常
                                ResourceData.EventWaitFor.WaitOne(100);
                                continue;
                            }
                            else
                            {
                                 CloseHandle(vHandle);//关闭它，是为让文件由外部程序可以打开,亦可外部程序让出该文件。
                                stream = new FileStream(fileLocalPath, FileMode.Open, FileAccess.ReadWrite,
                                    FileShare.None); //打开此文件,并定义本文件独占
                            }
                        }
                        // For a resume, a successfully opened stream ends the loop before the
                        // retry count is raised.
                        if (stream != null)
                        {
                            break;
                        }
                    }
                    catch (Exception ex1)
                    {
                        // The test compares the exception text with the localized Windows message
                        // for a file used by another process. Only that message leads to a retry;
                        // any other error stops the loop with readyToDown false.
                        if (ex1.Message.IndexOf("正由另一进程使用，因此该进程无法访问此文件") == -1)
                        {//“正由另一进程使用”异常时，循环重试。其它一律认定是违法操作
                            readyToDown = false;
                            break;
                        }
                        haveException = true;//表示发生过异常
                        ResourceData.EventWaitFor.WaitOne(100);
                        continue;
                    }
                } while (isStock && ++openRetries < 50);
                #endregion
                // openRetries reaches 50 only after 50 attempts that all failed; a successful open
                // breaks out with a smaller count.
                if (openRetries == 50) //文件一直被占用，放弃下载
                {
                    return false;
                }
                // Open failed on the first attempt with a non-retryable error, so nothing is
                // downloaded and false is returned.
                if (!readyToDown && !haveException) //准备工作失败＋没有bug闲置过
                {
                    flag = false;
                }
                else
                {
                    // needDown stays true only when a stream is ready and bytes remain to be
                    // fetched.
                    bool needDown = true; //是否需要继续下载
                    if (isStock) //续传判断
                    {
                        try
                        { //文件长度大于0，则注明以前已经下载了部分，开始准备续传                            
                            // The existing length is the next offset to request. Example: 300 KB
                            // on disk of a 1,000 KB file gives startLength 307200 and a request
                            // from byte 307200, with progress starting at 30%.
                            startLength = downLength = stream.Length;
                            //如果文件长度与总长度相同，则代表已经下载相应的文件了(注:需要考虑多线程的情况下)
                            if (downLength == fileLength)
                            { //已下载完成，直接返回成功
                                switch (strType)
                                {
                                    case ManagerVarible.ziyunaku:
                                        // File already complete: changePro(100, 0) returns the bar
                                        // to empty, the same state as after a finished transfer,
                                        // and no request is sent.
                                        pageUserControl.changePro(100, 0, prog);
                                        break;
                                    case ManagerVarible.beikeku:
                                        prepareUserControl.changePro(100, 0, prog);
                                        break;
                                    case ManagerVarible.shitiku:
                                        questionUserControl.changePro(100, 0, prog);
                                        break;
                                    case ManagerVarible.shijuanku:
                                        cloudPaperUserControl.changePro(100, 0, prog);
                                        break;
                                    case ManagerVarible.gongju:
                                        subjectUserControl.changePro(100, 0, prog);
                                        break;
                                }
                                flag = true;
                                needDown = false;
                            }
                            else
                            {
                                // The stream sits at position 0, so seeking startLength from
                                // Current moves to the end and new bytes are appended.
                                stream.Seek(startLength, SeekOrigin.Current);
                            }
                        }
                        catch (Exception ex2){InfoLog.write("下载出现错误：" + ex2.Message, true);
                            if (File.Exists(fileLocalPath))
                            {
                                File.Delete(fileLocalPath);
                            }
                            return false;
                        }
                    }
                    else if (CheckDirectory(_path)) //判断文件夹是否存在与是否创建成功
                    { try
                        {
                             stream = new FileStream(fileLocalPath, FileMode.Create, FileAccess.ReadWrite, 
                                 FileShare.None);//定义本文件独占
                        }catch (Exception)
                        {
                            // If the target cannot be created, any leftover file is deleted and no
                            // request is made.
                            if (File.Exists(fileLocalPath))
                            {
                                File.Delete(fileLocalPath);
                            }
                            flag = false;
                            needDown = false;
                        }
                        startLength = 0;
                    }
                    else
                    {
                        flag = false;
                        needDown = false;
                    }
                    if (needDown)
                    {
                        //创建源流对象
                        HttpWebRequest createreq = null;
                        try
                        {//获取当调用该方法时响应续传的地址
                            createreq = (HttpWebRequest)WebRequest.Create(url);

                            // Same process-wide certificate callback and HTTP/1.0 setting as the
                            // size probe.
                            if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                            {
                                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                                createreq.ProtocolVersion = HttpVersion.Version10;            
                            }

                            //判断代理是否启动
                            if (ThisAddIn._is_proxy.ToLower().Equals("true"))
                            {
                                //获取端口及IP地址
                                bool nRelust = true;
                                //验证IP地址及端口
                                if (!System.Text.RegularExpressions.Regex.IsMatch(ThisAddIn._proxy_ip, @"^((0|(?:[1-9]\d{0,1})|(?:1\d{2})|(?:2[0-4]\d)|(?:25[0-5]))\.){3}((?:[1-9]\d{0,1})|(?:1\d{2})|(?:2[0-4]\d)|(?:25[0-5]))$"))//验证是否为ip
                                {
                                    nRelust = false;
                                }
                                else if (!System.Text.RegularExpressions.Regex.IsMatch(ThisAddIn._proxy_port, @"^[1-9]\d*$"))//验证端口是否为数字
                                {
                                    nRelust = false;
                                }
                                else if (Convert.ToInt32(ThisAddIn._proxy_port) > 65535)//端口不能超过65535
                                {
                                    nRelust = false;
                                }

                                if (nRelust)
                                {
                                    createreq.Proxy = new WebProxy(ThisAddIn._proxy_ip, Convert.ToInt32(ThisAddIn._proxy_port));  //安装代理
                                }
                                else
                                {
                                    createreq.Proxy = null; //关闭代理
                                }
                            }
                            else
                            {
                                createreq.Proxy = null; //关闭代理
                            }
                            // The cookie keeps the range request in the same session as the size
                            // probe.
                            if (GetWebMessage.Cookiemsg != null)
                            {
                                 createreq.Headers.Add("Cookie", GetWebMessage.Cookiemsg);   //增加用户权限，保持登录状态，否则获取不了资源
                            }

                             // 设置开始点参数，请求发出之后设置的话非请求不起效
                            if (startLength > 0)
                            {
                                // 设置请求的范围
                                 createreq.AddRange((int)startLength);
                            }

                            // These settings take effect only because they come before
                            // GetResponse. Timeout is 30 s to get a response, and ReadWriteTimeout
                            // is 15 s for each read.
                            createreq.Method = "GET";
                            createreq.UserAgent = DefaultUserAgent;
                            createreq.Timeout = 30000;  //防止下载半天连接不上的情况。
                            createreq.ReadWriteTimeout = 15000;                  //防止下载时卡数据
                            HttpWebResponse resp = createreq.GetResponse() as HttpWebResponse;

                            // With a Range header the body holds only the remaining bytes, which
                            // are appended at the stream position set above.
                            resStream = resp.GetResponseStream();//获取响应流对象
                            byte[] buffer = new byte[1024];
                            //将数据写到流里
                            int readLength = 0;
                            readLength = resStream.Read(buffer, 0, 1024);
                            int proLength = 0;
                            // Reads 1 KB at a time, appends it to the local file, and reports
                            // downLength*100/fileLength after each chunk. Example: 512,000 of
                            // 2,048,000 bytes gives 25.
                            while (readLength > 0)
                            {
                                // Cancel: the streams are closed, the request aborted and the
                                // local file deleted, so the next call starts fresh instead of
                                // resuming.
                                if (stopDown) //检查线程是否停止,是否暂停下载，暂停不要关闭链接
                                {
                                    stream.Close(); stream.Dispose();
                                    resStream.Close(); resStream.Dispose();
                                    if (createreq != null)
                                    {
                                        createreq.Abort();
                                    }
                                    if (File.Exists(fileLocalPath))
                                    {
                                        File.Delete(fileLocalPath);
                                    }
                                    flag = false;
                                    break;
                                }
                                downLength += readLength;
                                stream.Write(buffer, 0, readLength);
                                readLength = resStream.Read(buffer, 0, 1024);
                                // downLength includes the bytes present before the resume, so the
                                // percentage covers the whole file and not only this session.
                                proLength = (int)((downLength * 100) / fileLength);
                                // A result of exactly 100 is reported as 0, so the bar empties
                                // once the last chunk arrives.
                                if (proLength == 100)
                                {
                                    proLength = 0;
                                }
                                switch (strType)
                                {
                                    case ManagerVarible.ziyunaku:
                                        pageUserControl.changePro(100, proLength, prog);
                                        break;
                                    case ManagerVarible.beikeku:
                                        prepareUserControl.changePro(100, proLength, prog);
                                        break;
                                    case ManagerVarible.shitiku:
                                        questionUserControl.changePro(100, proLength, prog);
                                        break;
                                    case ManagerVarible.shijuanku:
                                        cloudPaperUserControl.changePro(100, proLength, prog);
                                        break;
                                    case ManagerVarible.gongju:
                                        subjectUserControl.changePro(100, proLength, prog);
                                        break;
                                }
                            }
                            // Pumps pending UI messages once after the loop so the last bar update
                            // is painted.
                            Application.DoEvents();
                            flag = true;
                            //释放WebRequest
                            if (createreq != null)
                            {
                                createreq.Abort();
                            }
                        }
                        catch (Exception)
                        {                       
                            switch (strType)
                            {
                                case ManagerVarible.ziyunaku:
                                    pageUserControl.changePro(100, 0, prog);
                                    break;
                                case ManagerVarible.beikeku:
                                    prepareUserControl.changePro(100, 0, prog);
                                    break;
                                case ManagerVarible.shitiku:
                                    questionUserControl.changePro(100, 0, prog);
                                    break;
                                case ManagerVarible.shijuanku:
                                    cloudPaperUserControl.changePro(100, 0, prog);
                                    break;
                                case ManagerVarible.gongju:
                                    subjectUserControl.changePro(100, 0, prog);
                                    break;
                            }
                            if (File.Exists(fileLocalPath))
                            {
                                try
                                {
                                    File.Delete(fileLocalPath);
                                }
                                catch { }
                            }
                            flag = false;
                        }
                    }
                }
                #region 关闭各种打开的流对象
                // Closes the streams on every path that got past the size probe; errors while
                // closing already-closed streams are ignored.
                try
                {
                    if (stream != null)
                    {
                        stream.Close(); stream.Dispose();
                    }
                    if (resStream != null)
                    {
                        resStream.Close(); resStream.Dispose();
                    }
                }
                catch { }
                #endregion
            }
            else {
                // When the size probe fails, neither stream was ever opened, so this block finds
                // both null.
                try
                {
                    if (stream != null)
                    {
                        stream.Close(); stream.Dispose();
                    }
                    if (resStream != null)
                    {
                        resStream.Close(); resStream.Dispose();
                    }
                }
                catch { }
            }
            // true when the file was already complete or the read loop ended; false after a failed
            // probe, open or transfer.
            return flag;
        }
        /// <summary>
        /// 更改进度条的进度
        /// </summary>
        /// <param name="maxValue"></param>
        /// <param name="currentValue"></param>
        /// <param name="prog"></param>
        public delegate void ChangePro(int maxValue, int currentValue, ToolStripProgressBar prog);
        /// <summary>
        ///  更改当前进度条
        /// </summary>
        /// <param name="maxValue">进度条的最大进度</param>
        /// <param name="currentValue">进度条的当前进度</param>
        /// <param name="prog">此进度条对象</param>
         public void ChangeCurrentProgressBar(int maxValue, int currentValue, ToolStripProgressBar prog)
         {
             // When the maximum changes, the bar is first reset to 0. After that Maximum equals
             // maxValue, so the second test passes and the value is set.
             try
             {

                 if (prog.Maximum != maxValue)
                 {
                     prog.Maximum = maxValue;
                     prog.Value = 0;
                 }
                 if (prog.Maximum >= maxValue)
                 {
                             // A currentValue outside 0..Maximum makes ToolStripProgressBar throw
                             // ArgumentOutOfRangeException, which is logged below instead of
                             // reaching the download loop.
                             prog.Value = currentValue;
                 }
                 // Pumps UI messages so the bar repaints while the calling download loop blocks
                 // the UI thread.
                 Application.DoEvents();
             }
             catch (Exception ex)
             {
                 InfoLog.write("资源下载更改进度条出错：" + ex.Message, true);
             }
         }
        /// <summary>
        /// 下载资源
        /// </summary>
        /// <param name="url">下载路径</param>
        /// <param name="fileLocalPath">将文件存储到本地的地址</param>
        /// <param name="_path">包含存储文件的地址</param>
        /// <param name="prog">进度条</param>
        /// <param name="control">控件对象</param>
        /// <param name="strType">控件类型</param>
        /// <returns></returns>
        public bool httpDownFile(string url, string fileLocalPath, string _path, ToolStripProgressBar prog, UserControl control, ManagerVarible strType)
        {
            //初始化更改进度条
            changePro = new ChangePro(ChangeCurrentProgressBar);
            //查找父视图窗体
            PageUserControl pageUserControl = null;
            // Same per-type control selection as httpDownFile1; only the control matching strType
            // is non-null.
            PrepareUserControl prepareUserControl = null;
            QuestionUserControl questionUserControl = null;
            CloudPaperUserControl cloudPaperUserControl = null;
            SubjectToolUserControl subjectUserControl = null;
            switch (strType)
            {
                case ManagerVarible.ziyunaku: pageUserControl = control as PageUserControl; break;
                case ManagerVarible.beikeku: prepareUserControl = control as PrepareUserControl; break;
                case ManagerVarible.shitiku: questionUserControl = control as QuestionUserControl; break;
                case ManagerVarible.shijuanku: cloudPaperUserControl = control as CloudPaperUserControl; break;
                case ManagerVarible.gongju: subjectUserControl = control as SubjectToolUserControl; break;
            }

            // Stays false unless download1 reports that the whole file arrived.
            bool isAllDown = false;
            try
            {
                //分段下载="断点续传算法"(类型断点),提高续传速度
                loader = new FileDownloader(url, fileLocalPath, 4);//启动4个线程下载
                loader.data.Clear();//清除下载信息
                // The size is stored both in prog.Tag and in fileLength, which SendMsgHander
                // divides by. A size of 0 makes the percent division below throw
                // DivideByZeroException, handled by the catch at the end.
                prog.Tag = loader.getFileSize();//下载大小
                fileLength = loader.getFileSize();
                //消息监听器
                DownloadProgressListener listener = new DownloadProgressListener();
                // Progress messages from the download threads arrive through this listener in
                // SendMsgHander.
                listener.doSendMsg += new DownloadProgressListener.dlgSendMsg(SendMsgHander);
                //更改进度条
                switch (strType)
                {
                    case ManagerVarible.ziyunaku:
                        // The starting percent counts bytes already present according to
                        // loader.downloadSize. Example: 1,000,000 of 4,000,000 shows 25.
                        pageUserControl.changePro(100, (int)(loader.downloadSize*100/fileLength), prog);
                        break;
                    case ManagerVarible.beikeku:
                        prepareUserControl.changePro(100, (int)(loader.downloadSize*100/fileLength), prog);
                        break;
                    case ManagerVarible.shitiku:
                        questionUserControl.changePro(100, (int)(loader.downloadSize*100/fileLength), prog);
                        break;
                    case ManagerVarible.shijuanku:
                        cloudPaperUserControl.changePro(100, (int)(loader.downloadSize*100/fileLength), prog);
                        break;
                    case ManagerVarible.gongju:
                        subjectUserControl.changePro(100, (int)(loader.downloadSize*100/fileLength), prog);
                        break;
                }
                // The return value of download1 alone decides success; the listener only drives
                // the bar.
                isAllDown = loader.download1(listener,prog,strType,control );
                if (isAllDown)  //如果文件完全下载
                {
                    // Success: the bar is reset to 0, as in httpDownFile1.
                    switch (strType)
                    {
                        case ManagerVarible.ziyunaku:
                            pageUserControl.changePro(100, 0, prog);
                            break;
                        case ManagerVarible.beikeku:
                            prepareUserControl.changePro(100, 0, prog);
                            break;
                        case ManagerVarible.shitiku:
                            questionUserControl.changePro(100, 0, prog);
                            break;
                        case ManagerVarible.shijuanku:
                            cloudPaperUserControl.changePro(100, 0, prog);
                            break;
                        case ManagerVarible.gongju:
                            subjectUserControl.changePro(100, 0, prog);
                            break;
                    }
                    // 删除缓存文件
                    try
                    {
                        // Deletes the main config file and one file per thread, cfgFile1 to
                        // cfgFileN, where N is getThreadSize; with 4 threads that is cfgFile1 to
                        // cfgFile4. Failures are logged only, and the method still returns true.
                        System.IO.File.Delete(loader.cfgFile);
                        for (int i = 1; i <= loader.getThreadSize(); i++)
                        {
                            System.IO.File.Delete(loader.cfgFile + i);
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write(ex.Message, true);
                    }
                }
                else
                {
                    // Failure: log it and reset the bar. The config files are left in place.
                    InfoLog.write("下载失败！", true);
                    switch (strType)
                    {
                        case ManagerVarible.ziyunaku: pageUserControl.changePro(100, 0, prog); break;
                        case ManagerVarible.beikeku: prepareUserControl.changePro(100, 0, prog); break;
                        case ManagerVarible.shitiku: questionUserControl.changePro(100, 0, prog); break;
                        case ManagerVarible.shijuanku: cloudPaperUserControl.changePro(100, 0, prog); break;
                        case ManagerVarible.gongju: subjectUserControl.changePro(100, 0, prog); break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and also sent as a tag -1 message to SendMsgHander, which
                // takes no action for that tag. The method returns false.
                InfoLog.write("下载异常：" + ex.Message, true);
                DownMsg downMsg = new DownMsg();
                downMsg.tag = -1;
                SendMsgHander(downMsg);
            }
            return isAllDown;
        }

        /// <summary>
        /// 接收资源下载进度
        /// </summary>
        /// <param name="msg"></param>
        private void SendMsgHander(DownMsg msg)
        {
            // Only tag 1 updates the bar. Tags 0 and -1 are accepted and nothing is done.
            switch (msg.tag)
            {
                case 1: //正在下载
                    try
                    {
                        PageUserControl pageUserControl = null;
                        PrepareUserControl prepareUserControl = null;
                        QuestionUserControl questionUserControl = null;
                        CloudPaperUserControl cloudPaperUserControl = null;
                        SubjectToolUserControl subjectUserControl = null;
                        // The percent is msg.size*100/fileLength; for example 3,000,000 of
                        // 4,000,000 gives 75. It goes to the control named by msg.strType, using
                        // the bar in msg.load1.
                        if (msg.size <= fileLength)
                        {
                            int proLength = (int)(msg.size * 100 / fileLength);
                            switch (msg.strType)
                            {
                                case ManagerVarible.ziyunaku: pageUserControl = msg.Control as PageUserControl; break;
                                case ManagerVarible.beikeku: prepareUserControl = msg.Control as PrepareUserControl; break;
                                case ManagerVarible.shitiku: questionUserControl = msg.Control as QuestionUserControl; break;
                                case ManagerVarible.shijuanku: cloudPaperUserControl = msg.Control as CloudPaperUserControl; break;
                                case ManagerVarible.gongju: subjectUserControl = msg.Control as SubjectToolUserControl; break;
                            }
                            switch (msg.strType)
                            {
                                case ManagerVarible.ziyunaku:
                                    pageUserControl.changePro(100, proLength, msg.load1);
                                    break;
                                case ManagerVarible.beikeku:
                                    prepareUserControl.changePro(100, proLength, msg.load1);
                                    break;
                                case ManagerVarible.shitiku:
                                    questionUserControl.changePro(100, proLength, msg.load1);
                                    break;
                                case ManagerVarible.shijuanku:
                                    cloudPaperUserControl.changePro(100, proLength, msg.load1);
                                    break;
                                case ManagerVarible.gongju:
                                    subjectUserControl.changePro(100, proLength, msg.load1);
                                    break;
                            }

                        }
                        else
                        {
                            switch (msg.strType)
                            {
                                case ManagerVarible.ziyunaku: pageUserControl.changePro(100, 100, msg.load1); break;
                                case ManagerVarible.beikeku: prepareUserControl.changePro(100, 100, msg.load1); break;
                                case ManagerVarible.shitiku: questionUserControl.changePro(100, 100, msg.load1); break;
                                case ManagerVarible.shijuanku: cloudPaperUserControl.changePro(100, 100, msg.load1); break;
                                case ManagerVarible.gongju: subjectUserControl.changePro(100, 100, msg.load1); break;
                            }
                        }
                        // Pumps UI messages for the repaint. Any exception in this block is
                        // swallowed, so a failed update does not reach the download threads.
                        Application.DoEvents();
                    }
                    catch { }
                    break;
                case 0: //下载文件长度
                    break;
                case -1:  //下载出现异常
                    break;
            }
        }
    }
}
