using System;
using System.Xml;

namespace SolroRa.Utils
{
    public class XmlUtil
    {
        // Copies the nodes that xpath selects in srcPath into dstPath, under the parent of the first
        // match in dst (else under the root); replaceExisting first removes dst's own matches.
        // 0 on success.
        public int CombineXml(string dstPath, string srcPath, ref string err, bool replaceExisting, string xpath)
        {
            try
            {
                XmlDocument dst = new XmlDocument { XmlResolver = null };
                XmlDocument src = new XmlDocument { XmlResolver = null };
                dst.Load(dstPath);
                src.Load(srcPath);
                XmlNodeList old = dst.SelectNodes(xpath);
                XmlNode parent = old.Count > 0 ? old[0].ParentNode : dst.DocumentElement;
                if (replaceExisting)
                    foreach (XmlNode n in old) n.ParentNode.RemoveChild(n);
                foreach (XmlNode n in src.SelectNodes(xpath)) parent.AppendChild(dst.ImportNode(n, true));
                dst.Save(dstPath);
                return 0;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return 1;
            }
        }
    }
}
