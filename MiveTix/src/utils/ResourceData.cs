/*
 * Turns GetWebMessage lookups into client objects: a version list becomes a list of Scheme
 * objects, and a scheme's tree response becomes CalteDex nodes. A SchemeId produced by GetSchemes
 * is the input to GetStructures. A node ID from one GetStructures call can be passed back as its
 * id argument, and the nodes that call returns record that id as their ParentID. The static XKMsg
 * map, shared by all instances, translates subject IDs for the string overload of GetSchemes. Null
 * entries in the server lists are skipped.
 */
using System.Collections.Generic;
using MiveTix.ButtonPanel;
using MiveTix.entities;

using System.Xml.Serialization;

using Ionic.Zip;
using MiveTix.WebUtil;
using MiveTix.WebUtil.Online;
using MiveTix.WebUtil.Upload;
using System.Net.NetworkInformation;
using System.Net.Sockets;
namespace MiveTix.utils
{
    /// <summary>
    /// 统一操作资源管理器对象，对web访问，解析结果进行处理。
    /// </summary>
    public class ResourceData
    {
        private static readonly string DefaultUserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

        /// <summary>
        /// Because this map is static, every instance reads the same mapping, and the string
        /// GetSchemes overload looks its subject ID up here before calling KM.
        /// </summary>
        public static Dictionary<string, string> XKMsg = new Dictionary<string, string>();

        private string _name { get; set; }
        private string _password { get; set; }

        private long fileLength;
        private long downLength;
        public bool stopDown;
        public bool proFlag = true;
        private XDKM_list xd_list;
        /// <summary>
        /// The constructor only stores the credentials, and the parameterless constructor leaves
        /// both of them unset.
        /// </summary>
        public ResourceData(string name, string password)
        {
            _name = name;
            _password = password;
        }
        public ResourceData()
        {
        }

        /// <summary>
        /// 根据科目ID获取版本列表
        /// </summary>
        /// <param name="subject"></param>
        /// <returns></returns>
        public List<Scheme> GetSchemes(Subject subject, string type_id, string zj_zs = "1")
        {
            List<Scheme> retSchemeList = new List<Scheme>();
            Scheme scheme = null;
            //获取版本相关信息
            BB_List bb = GetWebMessage.KM(subject.SubjectId, type_id, zj_zs);//根据专辑专栏的
            // A null response leaves the list empty, so this overload returns an empty list where
            // the string overload returns null.
            if (bb != null)
            {
                foreach (BB version in bb.version_list)
                {
                    if (version != null)
                    {
                        scheme = new Scheme();
                        scheme.SchemeId = version.version_id;
                        scheme.SchemeName = version.version_name;
                        retSchemeList.Add(scheme);
                    }
                }
            }
            return retSchemeList;
        }

        /// <summary>
        /// 根据科目ID获取版本列表
        /// </summary>
        /// <param name="subject"></param>
        /// <returns></returns>
        public List<Scheme> GetSchemes(string subjectId, string type_id, string zj_zs = "1")
        {
            // The looked-up value overwrites subjectId, and if the key is missing, TryGetValue
            // sets subjectId to null, which is the value KM then receives.
            XKMsg.TryGetValue(subjectId, out subjectId);
            List<Scheme> retSchemeList = new List<Scheme>();
            Scheme scheme;
            //获取版本相关信息
            BB_List bb = GetWebMessage.KM(subjectId, type_id, zj_zs);//根据专辑专栏的

            // Callers of this overload must check for null, because a failed lookup returns null
            // here rather than an empty list.
            if (bb == null)
            {
                return null;
            }
            foreach (BB version in bb.version_list)
            {
                if (version != null)
                {
                    scheme = new Scheme();
                    scheme.SchemeId = version.version_id;
                    scheme.SchemeName = version.version_name;
                    retSchemeList.Add(scheme);
                }
            }
            return retSchemeList;
        }

        /// <summary>
        /// 获取章节列表，因为找章节需要传入rootId，章节作为起点递归获取章节结构，最后进一步获取知识点。
        /// 所以能获取到章节列表的话一定能获取完整的结构树。如果用simpleWebTree的isLoaded就能人为的做出区别章节还是知识点。
        /// </summary>
        /// <param name="scheme"></param>
        /// <returns></returns>
        public List<CalteDex> GetStructures(Scheme scheme, string id = null)
        {
            List<CalteDex> retNodes = new List<CalteDex>();
            //获取章节树
            Tree_List tree = GetWebMessage.TreeMsg(scheme.SchemeId, id);
            // A null tree_list returns null, while a list whose entries are all null returns an
            // empty list.
            if (tree.tree_list != null)
            {
                CalteDex node;
                foreach (Tree item in tree.tree_list)
                {
                    if (item != null)
                    {
                        node = new CalteDex();
                        node.TreeNode_Scheme_id = scheme.SchemeId;
                        // ParentID is the id argument, so calling with "7" tags every returned
                        // node with ParentID "7", and the default null id leaves ParentID null.
                        node.ParentID = id;
                        node.ID = item.id;
                        node.IsParent = item.isParent;
                        node.Name = item.Name;
                        node.Structure_code = item.structure_code;
                        retNodes.Add(node);
                    }
                }
                return retNodes;
            }
            else
            {
                return null;
            }
        }
    }
}
