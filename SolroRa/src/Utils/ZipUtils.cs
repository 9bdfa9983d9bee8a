using System;
using System.Collections.Generic;
using System.IO;
using GZipStream = System.IO.Compression.GZipStream;
using CompressionMode = System.IO.Compression.CompressionMode;
using System.Text;
using Ionic.Zip;

namespace SolroRa.Utils
{
    public class ZipUtils
    {
        // UTF-8 bytes of the string, gzip-compressed.
        public static byte[] GZipCompressString2(string str)
        {
            byte[] data = Encoding.UTF8.GetBytes(str ?? "");
            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress)) gz.Write(data, 0, data.Length);
                return ms.ToArray();
            }
        }

        // Extracts every entry into dir (overwriting); 0 on success, 1 when nothing could be unpacked.
        public static int UnZipFile(string zipPath, string dir, ref string err)
        {
            try
            {
                Directory.CreateDirectory(dir);
                using (ZipFile zip = ZipFile.Read(zipPath))
                {
                    if (zip.Count == 0) throw new InvalidDataException("压缩包中没有可解压的文件: " + zipPath);
                    zip.ExtractAll(dir, ExtractExistingFileAction.OverwriteSilently);
                }
                return 0;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                return 1;
            }
        }

        // Zips the given files and folders into zipPath; a folder's contents go in at the top level
        // unless withFolderName. A non-empty password encrypts the entries.
        public static int CompressMulti(List<string> paths, string zipPath, bool withFolderName, string password)
        {
            try
            {
                using (ZipFile zip = new ZipFile(Encoding.UTF8))
                {
                    if (!string.IsNullOrEmpty(password)) zip.Password = password;
                    foreach (string p in paths)
                    {
                        if (Directory.Exists(p))
                            zip.AddDirectory(p, withFolderName ? new DirectoryInfo(p).Name : "");
                        else if (File.Exists(p))
                            zip.AddFile(p, "");
                    }
                    if (File.Exists(zipPath)) File.Delete(zipPath);
                    zip.Save(zipPath);
                }
                return 0;
            }
            catch (Exception ex)
            {
                Utillity.InfoLog.write("压缩失败 " + zipPath + ": " + ex.Message, true);
                return 1;
            }
        }
    }
}
