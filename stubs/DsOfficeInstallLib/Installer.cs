// Stand-in for the DsOfficeInstallLib library: reads the structures installed locally for a scheme from the add-in's DsStructureForOffice.xml (not the real library).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DsOfficeInstallLib.Config;
using DsOfficeInstallLib.Entities;
using Microsoft.Win32;

namespace DsOfficeInstallLib.Config
{
    public enum EnumSynchronizeType { DIRECT, Replace }

    public class SynchronizeConfig
    {
        public EnumSynchronizeType SynchronizeType { get; set; }
    }

    public class InstallConfig
    {
        public string SchemeId { get; set; }
        public SynchronizeConfig SyncConfig { get; set; }
    }
}

namespace DsOfficeInstallLib.Entities
{
    public class StructureInfo
    {
        public string StructureName { get; set; }
        public string StructureCode { get; set; }
        public int StructureId { get; set; }
        public string StructureIdChar { get; set; }
        public int ParentId { get; set; }
        public int ShowType { get; set; }
    }

    public class StructureInfos
    {
        public List<StructureInfo> Structures { get; set; }
    }
}

namespace DsOfficeInstallLib
{
    public class Installer
    {
        private readonly InstallConfig _config;

        public Installer(InstallConfig config) { _config = config ?? new InstallConfig(); }

        // Only reads what is installed; SyncConfig matters for installing, which the add-in does not ask for here.
        // Returns the LEVEL 3 structures of the configured scheme, or null when the file is missing or unreadable.
        public StructureInfos QueryLocal()
        {
            try
            {
                string path = Path.Combine(AppDataPath(), "DsStructureForOffice.xml");
                if (!File.Exists(path)) return null;
                var doc = new XmlDocument { XmlResolver = null };
                doc.Load(path);
                var list = new List<StructureInfo>();
                foreach (XmlElement e in doc.SelectNodes("/StructData/root[@LEVEL='3']"))
                {
                    if (!string.IsNullOrEmpty(_config.SchemeId) && e.GetAttribute("SCHEME_ID_CHAR") != _config.SchemeId) continue;
                    list.Add(new StructureInfo
                    {
                        StructureName = e.GetAttribute("STRUCTURE_NAME"),
                        StructureCode = e.GetAttribute("STRUCTURE_CODE"),
                        StructureId = Int(e.GetAttribute("STRUCTURE_ID")),
                        StructureIdChar = e.GetAttribute("STRUCTURE_ID_CHAR"),
                        ParentId = Int(e.GetAttribute("PARENT_ID")),
                        ShowType = Int(e.GetAttribute("SHOW_TYPE"))
                    });
                }
                return new StructureInfos { Structures = list };
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static int Int(string s) { int v; return int.TryParse(s, out v) ? v : 0; }

        // The add-in's app-data folder: HKLM\SOFTWARE\RenbeTo value AppData, else %APPDATA%\RenbeToProduct1.0.
        private static string AppDataPath()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RenbeTo") ?? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\RenbeTo"))
            {
                string value = key == null ? null : key.GetValue("AppData") as string;
                return string.IsNullOrEmpty(value)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RenbeToProduct1.0")
                    : value;
            }
        }
    }
}
