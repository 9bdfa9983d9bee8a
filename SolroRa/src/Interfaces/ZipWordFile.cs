using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using SolroRa.Utillity;
using SolroRa.Utils;
using System.Security.Cryptography;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

namespace SolroRa.Interfaces
{
    public class ZipWordFile
    {

        public void ZipFile(string strFile, string strZip)
        {
            InfoLog.write("压缩文件夹到" + strZip, true);

            if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
            {
                strFile += Path.DirectorySeparatorChar;
            }
            List<string> fileList = new List<string> { strFile };

            ZipUtils.CompressMulti(fileList, strFile.Substring(0, strFile.Length - 1) + ".zip", false, "<zip-password>");
        }
        
        private void zip(string strFile, ZipOutputStream s, string staticFile)
        {
            InfoLog.write("开始压缩文件夹", true);
            try
            {
                if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
                {
                    strFile += Path.DirectorySeparatorChar;
                }
                string[] filenames = Directory.GetFileSystemEntries(strFile);
                foreach (string file in filenames)//打包目录下所有文件
                {
                    if (Directory.Exists(file))
                    {
                        zip(file, s, staticFile);
                    }
                    else
                    {
                        FileStream fs = File.OpenRead(file);
                        byte[] buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);

                        string tempfile = file.Substring(staticFile.LastIndexOf("\\") + 1);
                        ZipEntry entry = new ZipEntry(tempfile);

                        entry.DateTime = DateTime.Now;
                        entry.Size = fs.Length;
                        fs.Close();
                        s.PutNextEntry(entry);

                        s.Write(buffer, 0, buffer.Length);
                    }
                }

            }
            catch (Exception ex)
            {
                InfoLog.write("压缩文件夹出错："+ex.Message, true);
            }

        }


        public string encrypt(string str)
        {
            InfoLog.write("使用md5加密", true);
            string cl = str;
            string pwd = "";
            MD5 md5 = MD5.Create();


            byte[] s = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(cl));
            for (int i = 0; i < s.Length; i++)
            {
                pwd += s[i].ToString("X"); 
            }
            return pwd;
        }
        public string unZipFile(string TargetFile, string fileDir)
        {
            InfoLog.write("解压文件夹到"+fileDir, true);
            string rootFile = " ";
            try {
                ZipInputStream s = new ZipInputStream(File.OpenRead(TargetFile.Trim()));

                ZipEntry theEntry;
                
                string path = fileDir;
                string rootDir = " ";

                s.Password = "<unzip-password>";

                while ((theEntry = s.GetNextEntry()) != null)
                {
                    if (!IsUnderFolder(fileDir, theEntry.Name))
                    {
                        continue;
                    }

                    rootDir = Path.GetDirectoryName(theEntry.Name);
                    if (rootDir.IndexOf("\\") >= 0)
                    {
                        rootDir = rootDir.Substring(0, rootDir.IndexOf("\\") + 1);
                        
                    }
                    string dir = Path.GetDirectoryName(theEntry.Name);
                    string fileName = Path.GetFileName(theEntry.Name);
                    if (dir != " ")
                    {
                        if (!Directory.Exists(fileDir + "\\" + dir))
                        {
                            path = fileDir + "\\" + dir;
                            Directory.CreateDirectory(path);
                        }
                    }
                    else if (dir == " " && fileName != "")
                    {
                        path = fileDir;
                        rootFile = fileName;

                    }
                    else if (dir != " " && fileName != "" && dir.IndexOf("\\") > 0)
                    {
                        path = fileDir + "\\" + dir;
                    }
                    if (dir == rootDir)//如果等于上一次的目录，则解压到该指定目录
                    {
                        path = fileDir + "\\" + rootDir;
                    }
                    if (fileName != String.Empty)
                    {
                        FileStream streamWriter = File.Create(path + "\\" + fileName);
                        int size = 2048;
                        byte[] data = new byte[2048];
                        while (true)
                        {
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                        streamWriter.Close();
                    }

                }
                s.Close();
                return rootFile;
            }
            catch(Exception ex)
            {
                return "1; "+ex.Message;
            }
        }

        private static bool IsUnderFolder(string folder, string entryName)
        {
            if (string.IsNullOrEmpty(entryName) || Path.IsPathRooted(entryName))
            {
                return false;
            }
            string root = Path.GetFullPath(folder + "\\");
            string target = Path.GetFullPath(folder + "\\" + entryName.Replace('/', '\\'));
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }




    }
}
