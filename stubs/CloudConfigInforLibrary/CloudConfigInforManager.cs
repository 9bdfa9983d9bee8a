// Stand-in for the CloudConfigInforLibrary library: reads the product's own settings files and registry key into an InforModel (not the real library). It grants no licence.
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Xml;
using CloudConfigInforLibrary.Model;
using Microsoft.Win32;

namespace CloudConfigInforLibrary
{
    public class InforModel
    {
        public ArrayList ProList { get; set; }
        public string AppDataPath { get; set; }
        public string ResourcePath { get; set; }
        public string OfficePath { get; set; }
        public string ThumbsPath { get; set; }
        public string AddressIp { get; set; }
        public string AddinPath { get; set; }
        public string DebugFlag { get; set; }
        public ArrayList DebugInfoList { get; set; }
        public DataSet XkDs { get; set; }
    }

    public static class CloudConfigInforManager
    {
        public const string ProductFile = "DsProduct_Office.xml";
        public const string ReferenceFile = "DsProductReference.xml";
        public const string StructureFile = "DsStructureForOffice.xml";

        // type is the product family ("office"); returns null and sets err when the settings are missing or unreadable.
        public static InforModel InitialInfor(string type, ref string err)
        {
            var log = new ArrayList();
            try
            {
                RegistryKey key = OpenLocalMachine(@"SOFTWARE\RenbeTo");
                if (key == null) { err = @"registry key HKLM\SOFTWARE\RenbeTo not found"; return null; }
                string appData, material;
                using (key)
                {
                    appData = key.GetValue("AppData") as string;
                    material = key.GetValue("materialpath") as string;
                }
                if (string.IsNullOrEmpty(material)) { err = @"registry value HKLM\SOFTWARE\RenbeTo\materialpath not found"; return null; }
                if (string.IsNullOrEmpty(appData))
                    appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RenbeToProduct1.0");
                string addin = "";
                using (RegistryKey addinKey = OpenLocalMachine(@"SOFTWARE\RenbeTo\AddIn"))
                    if (addinKey != null) addin = addinKey.GetValue("path") as string ?? "";

                string productPath = Path.Combine(appData, ProductFile);
                string referencePath = Path.Combine(appData, ReferenceFile);
                if (!File.Exists(productPath)) { err = productPath + " not found"; return null; }
                if (!File.Exists(referencePath)) { err = referencePath + " not found"; return null; }

                var reference = new XmlDocument { XmlResolver = null };
                reference.Load(referencePath);
                XmlElement refRoot = reference.DocumentElement;

                var products = new XmlDocument { XmlResolver = null };
                products.Load(productPath);
                var list = new ArrayList();
                foreach (XmlElement p in products.DocumentElement.SelectNodes("product"))
                {
                    list.Add(new ProductBean
                    {
                        ProductName = p.GetAttribute("name"),
                        ProductId = p.GetAttribute("product_id"),
                        SchemeId = p.GetAttribute("scheme_id"),
                        XkId = p.GetAttribute("xkid"),
                        XdId = p.GetAttribute("xdid"),
                        Structure_id = p.GetAttribute("structure_id"),
                        Structure_name = p.GetAttribute("structure_name"),
                        CloudVersion = p.GetAttribute("cloud_version")
                    });
                }
                log.Add(productPath + ": " + list.Count + " product(s) for " + type);

                string structurePath = Path.Combine(appData, StructureFile);
                DataSet ds = File.Exists(structurePath) ? ReadStructures(structurePath) : null;
                log.Add(structurePath + (ds == null ? ": not found" : ": " + ds.Tables[0].Rows.Count + " structure row(s)"));

                string address = refRoot.GetAttribute("AddressIp");
                string debug = refRoot.GetAttribute("DebugFlag");
                return new InforModel
                {
                    ProList = list,
                    AppDataPath = appData,
                    ResourcePath = material,
                    OfficePath = Path.Combine(material, "Office"),
                    ThumbsPath = Path.Combine(material, "Thumbs"),
                    AddressIp = address == "" ? null : address,
                    AddinPath = addin,
                    DebugFlag = debug == "" ? "0" : debug,
                    DebugInfoList = log,
                    XkDs = ds
                };
            }
            catch (Exception e)
            {
                err = "reading the settings failed: " + e.Message;
                return null;
            }
        }

        private static RegistryKey OpenLocalMachine(string path)
        {
            return Registry.LocalMachine.OpenSubKey(path) ?? Registry.LocalMachine.OpenSubKey(path.Replace(@"SOFTWARE\", @"SOFTWARE\Wow6432Node\"));
        }

        // Every <root> element of the structure file becomes a row; its attributes become string columns.
        private static DataSet ReadStructures(string path)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.Load(path);
            var table = new DataTable("Structure");
            foreach (XmlElement e in doc.SelectNodes("/StructData/root"))
            {
                DataRow row = table.NewRow();
                foreach (XmlAttribute a in e.Attributes)
                {
                    if (!table.Columns.Contains(a.Name)) table.Columns.Add(a.Name, typeof(string));
                    row[a.Name] = a.Value;
                }
                table.Rows.Add(row);
            }
            var ds = new DataSet("XkDs");
            ds.Tables.Add(table);
            return ds;
        }
    }
}
