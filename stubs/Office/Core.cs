// Stand-in for the host core library (namespace Microsoft.Office.Core): custom XML parts on System.Xml, COM add-in list, command bars, enums (not the real library)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue = -1, msoFalse = 0, msoTriStateMixed = -2 }
    public enum MsoCTPDockPosition { msoCTPDockPositionLeft = 0, msoCTPDockPositionTop = 1, msoCTPDockPositionRight = 2, msoCTPDockPositionBottom = 3 }
    public enum MsoCTPDockPositionRestrict { msoCTPDockPositionRestrictNoHorizontal = 2, msoCTPDockPositionRestrictNoVertical = 3 }
    public enum MsoCustomXMLNodeType { msoCustomXMLNodeElement = 1, msoCustomXMLNodeAttribute = 2 }
    public enum MsoEncoding { msoEncodingUTF8 = 65001 }
    public enum MsoTextOrientation { msoTextOrientationHorizontal = 1 }
    public enum MsoAutoShapeType { msoShapeRectangle = 1, msoShapeNotPrimitive = 138 }
    public enum MsoShapeType { msoAutoShape = 1, msoEmbeddedOLEObject = 7, msoOLEControlObject = 12, msoPicture = 13, msoMedia = 16, msoTextBox = 17 }
    public enum RibbonControlSize { RibbonControlSizeRegular = 0, RibbonControlSizeLarge = 1 }

    // The object of an OLE control (a slide's or a text document's): it keeps the properties the add-in sets on its courseware control by name.
    public class OLEControlObject
    {
        public object file_id { get; set; }
        public object resourceID { get; set; }
        public object title { get; set; }
        public object index_file { get; set; }
        public object nFunctionType { get; set; }
    }

    // A node of a custom XML part: an element or an attribute of the part's XmlDocument.
    public class CustomXMLNode
    {
        readonly XmlNode node;
        CustomXMLNode(XmlNode node) { this.node = node; }
        internal static CustomXMLNode Wrap(XmlNode n) { return n == null ? null : new CustomXMLNode(n); }
        internal static IEnumerable Wrap(IEnumerable list) { foreach (XmlNode n in list) yield return new CustomXMLNode(n); }
        public string BaseName { get { return node.LocalName; } }
        public string NodeValue
        {
            get { return node is XmlElement ? node.InnerText : node.Value; }
            set { if (node is XmlElement) node.InnerText = value; else node.Value = value; }
        }
        public CustomXMLNodes Attributes { get { return new CustomXMLNodes(node.Attributes == null ? new XmlNode[0] : (IEnumerable)node.Attributes); } }
        public CustomXMLNodes ChildNodes { get { return new CustomXMLNodes(node.ChildNodes); } }
        public CustomXMLNode LastChild { get { return Wrap(node.LastChild); } }
        public CustomXMLNode SelectSingleNode(string XPath) { return Wrap(node.SelectSingleNode(XPath)); }
        public void AppendChildNode(string Name = "", string NamespaceURI = "", MsoCustomXMLNodeType NodeType = MsoCustomXMLNodeType.msoCustomXMLNodeElement, string NodeValue = "")
        {
            XmlDocument doc = node.OwnerDocument ?? (XmlDocument)node;
            if (NodeType == MsoCustomXMLNodeType.msoCustomXMLNodeAttribute)
            {
                XmlAttribute a = doc.CreateAttribute(Name, NamespaceURI);
                a.Value = NodeValue;
                node.Attributes.Append(a);
                return;
            }
            XmlElement e = doc.CreateElement(Name, NamespaceURI);
            if (!string.IsNullOrEmpty(NodeValue)) e.InnerText = NodeValue;
            node.AppendChild(e);
        }
    }

    public class CustomXMLNodes : IEnumerable
    {
        readonly IEnumerable nodes;
        internal CustomXMLNodes(IEnumerable nodes) { this.nodes = nodes; }
        public IEnumerator GetEnumerator() { return CustomXMLNode.Wrap(nodes).GetEnumerator(); }
    }

    public class CustomXMLPart
    {
        readonly XmlDocument xml = new XmlDocument();
        internal CustomXMLPart(string text) { if (!string.IsNullOrEmpty(text)) xml.LoadXml(text); }
        public string XML { get { return xml.OuterXml; } }
        public CustomXMLNode SelectSingleNode(string XPath) { return CustomXMLNode.Wrap(xml.SelectSingleNode(XPath)); }
    }

    // The custom XML parts of a document or presentation (1-based, like the host's collections).
    public class CustomXMLParts : IEnumerable
    {
        readonly List<CustomXMLPart> parts = new List<CustomXMLPart>();
        public int Count { get { return parts.Count; } }
        public CustomXMLPart this[object Index] { get { return parts[Convert.ToInt32(Index) - 1]; } }
        // Used by the host programs to put a part in a document.
        public CustomXMLPart Add(string XML = "", object SchemaCollection = null)
        {
            CustomXMLPart p = new CustomXMLPart(XML);
            parts.Add(p);
            return p;
        }
        public IEnumerator GetEnumerator() { return parts.GetEnumerator(); }
    }

    // An add-in the host has loaded; Object is what the add-in gave for automation.
    public class COMAddIn
    {
        public string Description { get; set; }
        public bool Connect { get; set; }
        public object Object { get; set; }
    }

    public class COMAddIns
    {
        readonly List<COMAddIn> list = new List<COMAddIn>();
        public int Count { get { return list.Count; } }
        public COMAddIn Item(ref object Index) { return Item(Index); }
        public COMAddIn Item(object Index)
        {
            return list[Convert.ToInt32(Index) - 1];
        }
        // Used by the host to list an add-in it has loaded.
        public COMAddIn Add(string description, object automationObject)
        {
            COMAddIn a = new COMAddIn { Description = description, Connect = true, Object = automationObject };
            list.Add(a);
            return a;
        }
    }

    // Command bars are only declared by the add-in.
    public class CommandBars { }
    public class CommandBar { }
    public class CommandBarControls { }
    public class CommandBarControl { }
    public class CommandBarButton : CommandBarControl { }
}
