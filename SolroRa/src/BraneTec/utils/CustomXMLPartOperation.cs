/*
 * Adds elements or attributes to Office custom XML parts and reports the outcome as an int code: 0
 * when it runs through, even if no node matched, 1 for a missing required argument, and 4 when an
 * Office call throws. The Presentation and Document overloads find the first part that contains
 * xpath and pass it to the CustomXMLPart overload. That overload locates an optional sub-path
 * under the node, building it with AddXMLPartXpath when allowed, and lets AddXMLPartNode add or
 * update the key. No state is kept between calls.
 */
using System;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Interop.PowerPoint;
using Core = Microsoft.Office.Core;

namespace SolroRa.BraneTec.utils
{
    /// <summary>
    /// Holds only static methods, so the caller always supplies the parts and nodes to work on.
    /// </summary>
    public class CustomXMLPartOperation
    {
        /// <summary>
        /// 添加节点到xmlPart中
        /// </summary>
        public static int AddXMLPart(Presentation ps, string xpath, string xpathSub, string key, string value, EnumAddXmlPartNodeType type = EnumAddXmlPartNodeType.Element,
             EnumAddXmlPartNodeWhenXpathNotExist createXpath = EnumAddXmlPartNodeWhenXpathNotExist.Create, EnumAddXmlPartNodeWhenKeyExist updateKey = EnumAddXmlPartNodeWhenKeyExist.Update)
        {
            // This check runs before any Office call and returns 1 without touching the
            // presentation.
            if (ps == null || string.IsNullOrEmpty(xpath) || string.IsNullOrEmpty(key))
            {
                return 1;
            }
            int nRet = 0;

            Core.CustomXMLPart xmlPart = null;
            Core.CustomXMLNode node = null;
            try
            {
                // CustomXMLParts is a COM collection indexed from 1, hence p + 1: for three parts,
                // p runs 0..2 and reads parts 1, 2 and 3.
                int nCount = ps.CustomXMLParts.Count;
                for (int p = 0; p < nCount; p++)
                {
                    xmlPart = ps.CustomXMLParts[p + 1];
                    node = xmlPart.SelectSingleNode(xpath);
                    if(node != null)
                    {
                        // Only the first part whose xpath resolves is changed, and later parts
                        // with the same node are left alone. If no part matches, nRet stays 0
                        // although nothing was written.
                        nRet = AddXMLPart(xmlPart, xpath, xpathSub, key, value, type, createXpath, updateKey);
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // A COM error while scanning becomes 4; a 4 from the delegated call passes through
                // unchanged.
                nRet = 4;
            }
            return nRet;
        }

        /// <summary>
        /// 添加节点到xmlPart中
        /// </summary>
        public static int AddXMLPart(Document docu, string xpath, string xpathSub, string key, string value, EnumAddXmlPartNodeType type = EnumAddXmlPartNodeType.Element,
             EnumAddXmlPartNodeWhenXpathNotExist createXpath = EnumAddXmlPartNodeWhenXpathNotExist.Create, EnumAddXmlPartNodeWhenKeyExist updateKey = EnumAddXmlPartNodeWhenKeyExist.Update)
        {
            if (docu == null || string.IsNullOrEmpty(xpath) || string.IsNullOrEmpty(key))
            {
                return 1;
            }
            int nRet = 0;

            Core.CustomXMLPart xmlPart = null;
            Core.CustomXMLNode node = null;
            try
            {
                // Same scan as the presentation overload, over the Word document's parts.
                int nCount = docu.CustomXMLParts.Count;
                for (int p = 0; p < nCount; p++)
                {
                    xmlPart = docu.CustomXMLParts[p + 1];
                    node = xmlPart.SelectSingleNode(xpath);
                    if(node != null)
                    {
                        nRet = AddXMLPart(xmlPart, xpath, xpathSub, key, value, type, createXpath, updateKey);
                        break;
                    }
                }
            }
            catch (Exception)
            {
                nRet = 4;
            }
            return nRet;
        }

        /// <summary>
        /// 添加节点到xmlPart中
        /// </summary>
        public static int AddXMLPart(Core.CustomXMLPart xmlPart, string xpath, string xpathSub, string key, string value, EnumAddXmlPartNodeType type = EnumAddXmlPartNodeType.Element
            , EnumAddXmlPartNodeWhenXpathNotExist createXpath = EnumAddXmlPartNodeWhenXpathNotExist.Create, EnumAddXmlPartNodeWhenKeyExist updateKey = EnumAddXmlPartNodeWhenKeyExist.Update)
        {
            // xmlPart itself is not checked; a null part makes SelectSingleNode throw, which the
            // catch turns into 4.
            if (string.IsNullOrEmpty(xpath) || string.IsNullOrEmpty(key))
            {
                return 1;
            }
            int nRet = 0;
            Core.CustomXMLNode node = null;
            Core.CustomXMLNode subNode = null;
            
            try
            {
                // If xpath finds nothing, the method returns 0 without adding anything.
                node = xmlPart.SelectSingleNode(xpath);
                if(node != null)
                {
                    // An empty xpathSub writes the key directly under the xpath node; otherwise
                    // the key goes under the relative sub-path.
                    if(!string.IsNullOrEmpty(xpathSub))
                    {
                        subNode = node.SelectSingleNode(xpathSub);
                        if(subNode == null)
                        {
                            // With any createXpath value other than Create, a missing sub-path
                            // leaves the part unchanged and still returns 0.
                            if(createXpath == EnumAddXmlPartNodeWhenXpathNotExist.Create)
                            {
                                Core.CustomXMLNode tmpNode = null;
                                // AddXMLPartXpath builds the whole sub-path as new elements and
                                // returns the deepest one in tmpNode. The key is added only when
                                // that step returned 0.
                                nRet = AddXMLPartXpath(node, xpathSub, ref tmpNode);
                                if(nRet == 0)
                                {
                                    nRet = AddXMLPartNode(tmpNode, key, value, type, updateKey);
                                }
                            }
                        }
                        else
                        {
                            nRet = AddXMLPartNode(subNode, key, value, type, updateKey);
                        }
                    }
                    else
                    {
                        nRet = AddXMLPartNode(node, key, value, type, updateKey);
                    }
                }

            }
            catch (Exception)
            {
                nRet = 4;
            }
            return nRet;
        }

        /// <summary>
        /// 添加节点到xmlPart的Xpath节点中
        /// </summary>
        /// <param name="node">节点Xpath</param>
        /// <param name="key">增加的节点</param>
        /// <param name="value">节点值</param>
        /// <param name="type">节点类型（属性，节点）</param>
        /// <param name="updateKey">如果节点已存在，则为：更新值，报错</param>
        public static int AddXMLPartNode(Core.CustomXMLNode node, string key, string value, 
            EnumAddXmlPartNodeType type = EnumAddXmlPartNodeType.Element, EnumAddXmlPartNodeWhenKeyExist updateKey = EnumAddXmlPartNodeWhenKeyExist.Update)
        {
            //方法 xpath key(是属性还是节点),
            if (node == null || string.IsNullOrEmpty(key))
            {
                return 1;
            }
            int nRet = 0;


            try
            {
                // Any type other than Element or Attribute falls through and returns 0 with no
                // change.
                if (type == EnumAddXmlPartNodeType.Element)
                {
                    // Only direct children are searched, compared by BaseName, and the first match
                    // wins.
                    bool isKeyExist = false;
                    //Element	查找一个名为 key 的节点是否已存在
                     foreach (Core.CustomXMLNode subNode in node.ChildNodes)
                     {
                         if (subNode.BaseName == key)
                         {
                             // With any updateKey other than Update, an existing key keeps its
                             // value and no duplicate is added; either way the result is 0.
                             if(updateKey == EnumAddXmlPartNodeWhenKeyExist.Update)
                             {
                                 subNode.NodeValue = value;
                             }
                             isKeyExist = true;
                             break;
                         }
                     }

                     if(!isKeyExist)
                     {
                         // The new element gets an empty namespace URI and value as its node
                         // value.
                         node.AppendChildNode(key, string.Empty, Core.MsoCustomXMLNodeType.msoCustomXMLNodeElement, value); 
                     }
                }
                else if (type == EnumAddXmlPartNodeType.Attribute)
                {
                    // Follows the same search-then-append rule as elements, but over the node's
                    // attributes; a missing attribute is appended with the attribute node type.
                    bool isKeyExist = false;
                    //Attribute	查找一个名为 key 的属性是否已存在
                    foreach (Core.CustomXMLNode subNode in node.Attributes)
                    {
                        if (subNode.BaseName == key)
                        {
                            if (updateKey == EnumAddXmlPartNodeWhenKeyExist.Update)
                            {
                                subNode.NodeValue = value;
                            }
                            isKeyExist = true;
                            break;
                        }
                    }

                    if (!isKeyExist)
                    {
                        node.AppendChildNode(key, string.Empty, Core.MsoCustomXMLNodeType.msoCustomXMLNodeAttribute, value);
                    }
                }

            }
            catch (Exception)
            {
                nRet = 4;
            }
            return nRet;
        }

        /// <summary>
        /// 符合XPath规范，自动创建不存在的节点。（XPath:/root/ + "" + "/param1/param2" ）
        /// </summary>
        /// <param name="node">表示根节点</param>
        /// <param name="xpath">表示子节点路径</param>
        /// <param name="subnode">返回xpath对应的子节点（subnode）</param>
        public static int AddXMLPartXpath(Core.CustomXMLNode node, string xpath, ref Core.CustomXMLNode subnode)
        {
            if (node == null || string.IsNullOrEmpty(xpath))
            {
                return 1;
            }
            int nRet = 0;
            // tmpNode walks down one level per path segment, starting at the given node.
            Core.CustomXMLNode tmpNode = node;
            try
            {
                string path = xpath;
                // Only one leading slash is removed, and the path is treated as relative to node.
                if(path.StartsWith("/"))
                {
                    path = path.Substring(1);
                }

                string[] arrNodes = path.Split('/');
                // Every segment is appended as a new element even if a child of that name already
                // exists, so a repeated call builds a second copy of the branch. For "/a/b": path
                // "a/b" splits into a and b; a is appended to node, tmpNode moves into it, b is
                // appended under a, and subnode receives b.
                foreach (string subpath in arrNodes)
                {
                    tmpNode.AppendChildNode(subpath, string.Empty, Core.MsoCustomXMLNodeType.msoCustomXMLNodeElement, string.Empty); 
                    // The element just appended is the last child of the current node; move into it.
                    tmpNode = tmpNode.LastChild;
                }
                // subnode is assigned only after every segment succeeded; after an exception it
                // keeps the caller's value and 4 is returned.
                subnode = tmpNode;

            }
            catch (Exception)
            {
                nRet = 4;
            }
            return nRet;
        }
    }
}
