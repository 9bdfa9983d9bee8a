/*
 * Static file-system helpers covering several tasks: an MD5 check of a file against an expected
 * hex string, creating folder chains, copying a file into a folder, taking a file's name without
 * extension, and appending text. Paths are split on backslashes, so Windows separators are
 * assumed. AppendToFile and WriteToFile call CreateFilePath to build parent folders before opening
 * the file, and CopyFile calls CreateDirPath for its destination folder. Except for
 * GetFileNameByPath, every method catches exceptions and reports failure with a false return
 * instead of throwing.
 */
using System;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace SolroRa.Interfaces
{
    class FileHelper
    {
        /// <summary>
        /// 文件是否有效
        /// </summary>
        /// <param name="filepath">文件路径</param>
        /// <param name="code"></param>
        /// <returns>bool</returns>
        public static bool IsValidFile(string filepath, string code)
        {
            bool flag = false;
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            try
            {

                // FileShare.ReadWrite lets the hash be computed while another process has the file
                // open for writing.
                FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                byte[] m_p_s = md5.ComputeHash(fs);
                fs.Close();
                // BitConverter gives uppercase hex pairs joined by dashes. After the dashes are
                // removed, 16 bytes become 32 uppercase hex characters. The comparison is
                // case-sensitive, so code must be uppercase to match.
                string sip = System.BitConverter.ToString(m_p_s);
                sip = sip.Replace("-", "");
                string m_md5 = sip;
                if (m_md5 == code)
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {

            }
            return flag;
        }

        /// <summary>
        /// 创建文件路径 并如果文件不存在创建
        /// </summary>
        /// <param name="filepath">文件路径</param>
        /// <returns>bool</returns>
        public static bool CreateFilePath(string filepath)
        {
            bool flag = false;
            try
            {
                // Takes everything before the last backslash, e.g. C:\a\b\f.txt gives C:\a\b. With
                // no backslash, Substring throws and the method returns false.
                string filedirpath = filepath.Substring(0, filepath.LastIndexOf('\\'));
                if (File.Exists(filedirpath))
                {
                    flag = true;
                }
                else
                {
                    // Rebuilds the path one segment at a time, e.g. C:\, then C:\a\, then C:\a\b\,
                    // creating each level that is missing.
                    string[] dirpart = filedirpath.Split('\\');
                    filedirpath = "";//初始化
                    foreach (string dir in dirpart)
                    {
                        filedirpath = filedirpath + dir + "\\";
                        if (!Directory.Exists(filedirpath))
                        {
                            Directory.CreateDirectory(filedirpath);
                        }
                    }
                    flag = true;
                }
            }
            catch (Exception ex)
            {

            }
            return flag;
        }
        /// <summary>
        /// 创建文件夹路径
        /// </summary>
        /// <param name="dirpath">文件路径</param>
        /// <returns>bool</returns>
        public static bool CreateDirPath(string dirpath)
        {
            bool flag = false;
            try
            {
                if (File.Exists(dirpath))
                {
                    flag = true;
                }
                else
                {
                    // The same segment walk as CreateFilePath, but over the whole dirpath, so the
                    // last segment also becomes a folder.
                    string[] dirpart = dirpath.Split('\\');
                    string filedirpath = "";//初始化
                    foreach (string dir in dirpart)
                    {
                        filedirpath = filedirpath + dir + "\\";
                        if (!Directory.Exists(filedirpath))
                        {
                            Directory.CreateDirectory(filedirpath);
                        }
                    }
                    flag = true;
                }
            }
            catch (Exception ex)
            {

            }
            return flag;
        }
        /// <summary>
        /// 拷贝文件
        /// </summary>
        /// <param name="strSourceFilePath"></param>
        /// <param name="strDestinationFilePath"></param>
        /// <returns></returns>
        public static bool CopyFile(string strSourceFilePath, string strDestinationFilePath)
        {
            try
            {
                if (!File.Exists(strSourceFilePath)) 
                {
                    return false;
                }
                // strDestinationFilePath is a folder, which is created here when it does not
                // exist.
                if (!CreateDirPath(strDestinationFilePath)) 
                {
                    return false;
                }
                // The target is the folder plus the source's file name, e.g. source D:\x\a.doc and
                // destination E:\out give E:\out\a.doc. A backslash is added only when missing.
                string des = strDestinationFilePath + (strDestinationFilePath.EndsWith("\\") ? "" : "\\") + strSourceFilePath.Substring(strSourceFilePath.LastIndexOf("\\", StringComparison.Ordinal) + 1);
                
                // Overwrite is true, so an existing file with the same name is replaced.
                File.Copy(strSourceFilePath, des, true);
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 得到文件名
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <returns></returns>
        public static string GetFileNameByPath(string strFilePath) 
        {
            // Returns null for a missing file. Otherwise it strips the folder and only the last
            // extension, e.g. C:\d\a.b.doc gives a.b.
            if (!File.Exists(strFilePath)) 
            {
                return null;
            }
            string fileName = strFilePath.Substring(strFilePath.LastIndexOf('\\') + 1);
            if (fileName.LastIndexOf('.') >= 0)
            {
                fileName = fileName.Substring(0, fileName.LastIndexOf('.'));
            }
            return fileName;
        }

        /// <summary>
        /// 追加版本信息到文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="version">版本</param>
        /// <param name="name">文件名</param>
        /// <param name="md5"></param>
        /// <param name="ts"></param>
        /// <returns></returns>
        public static bool AppendToFile(string filePath, string version, string name, string md5, string ts)
        {
            bool flag = true;
            FileStream fs = null;
            System.IO.StreamWriter sw = null; ;
            try
            {
                // For a missing file only the parent folders are built, and FileMode.Append then
                // creates the file itself.
                if (!File.Exists(filePath))
                {
                    if (!CreateFilePath(filePath)) 
                    {
                        return false;
                    }
                }
                fs = new FileStream(filePath, FileMode.Append);
                sw = new System.IO.StreamWriter(fs);
                // Each call appends one colon-separated record, version:name:md5:ts, ending in
                // CRLF.
                string str = version + ":" + name + ":" + md5 + ":" + ts + "\r\n";
                sw.Write(str);
            }
            catch
            {
                flag = false;
            }
            finally
            {
                // The finally closes the writer and stream on both success and failure. The early
                // return above also passes through it while both are still null.
                if (sw != null)
                {
                    sw.Flush();
                    sw.Close();
                }
                if (fs != null)
                {
                    fs.Close(); 
                }
            }
            return flag;
        }

        /// <summary>
        /// 写入文件（文件已存在时追加）
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="content">写入内容</param>
        /// <returns></returns>
        public static bool WriteToFile(string filePath, string content)
        {
            // A null or empty path or content returns false without touching the disk.
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(content)) 
            {
                return false;
            }
            bool flag = true;
            FileStream fs = null;
            StreamWriter sw = null;

            try
            {
                if (File.Exists(filePath))
                {
                    fs = new FileStream(filePath, FileMode.Append);
                }
                else
                {
                    CreateFilePath(filePath);
                    fs = new FileStream(filePath, FileMode.Create);
                }
                // Text is written as UTF-8, while AppendToFile uses the writer's default encoding.
                sw = new System.IO.StreamWriter(fs, System.Text.Encoding.UTF8);
                sw.Write(content);
            }
            catch (Exception ex)
            {
                flag = false;
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return flag;
        }
    } 
}
