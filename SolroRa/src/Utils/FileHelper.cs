/*
 * Static file-system helpers. They check a file's MD5 against a hex code, build missing directory
 * chains, copy single files, flat folders or whole trees, and read a file's full text or its last
 * non-empty line. Paths are split and joined on backslashes, so they assume Windows-style
 * separators. Most helpers catch exceptions and report failure through a bool, an error code or an
 * empty result, while CopyFiles and CopyDir let exceptions reach the caller.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using SolroRa.Utillity;

namespace SolroRa.Utils
{
    class FileHelper
    {
        /// <summary>
        /// 校验本地文件合法性
        /// </summary>
        /// <param name="filepath">待校验的文件路径</param>
        /// <param name="code">已经存在的文件的CODE</param>
        /// <returns></returns>
        public static bool IsValidFile(string filepath, string code)
        {
            bool flag = false;
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            try
            {
                // FileShare.ReadWrite lets the hash be computed while another process still has
                // the file open for writing.
                FileStream inputStream = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                byte[] buffer = provider.ComputeHash(inputStream);
                inputStream.Close();
                // BitConverter gives uppercase "AB-CD-..." text, and removing the dashes leaves 32
                // uppercase hex digits. The comparison is exact, so code must be uppercase to
                // match, and any exception leaves the result false.
                string data = BitConverter.ToString(buffer);
                data = data.Replace("-", "");
                if (data == code)
                {
                    flag = true;
                }
            }
            catch (Exception)
            {
            }
            return flag;
        }



        /// <summary>
        /// 创建文件的路径
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static bool CreateFilePath(string filepath)
        {
            bool bCreatePath = false;
            try
            {
                // Everything before the last backslash is taken as the folder. Example:
                // C:\a\b\f.png gives C:\a\b, and then each prefix C:\, C:\a\ and C:\a\b\ is
                // checked and created if missing. A path with no backslash makes Substring throw,
                // which is caught and returns false.
                string strPath = filepath.Substring(0, filepath.LastIndexOf('\\'));
                if (File.Exists(strPath))
                {
                    bCreatePath = true;
                }
                else
                {
                    string[] strPaths = strPath.Split(@"\".ToCharArray());
                    strPath = "";
                    foreach (string str in strPaths)
                    {
                        strPath += str + @"\";
                        if (!Directory.Exists(strPath))
                        {
                            Directory.CreateDirectory(strPath);
                        }
                    }
                    bCreatePath = true;
                }
            }
            catch (Exception)
            {
            }
            return bCreatePath;
        }

        /// <summary>
        /// 创建文件夹路径
        /// </summary>
        /// <param name="dirpath"></param>
        /// <returns></returns>
        public static bool CreateDirPath(string dirpath)
        {
            bool bCreatePath = false;
            try
            {
                if (File.Exists(dirpath))
                {
                    bCreatePath = true;
                }
                else
                {
                    // Same prefix walk as CreateFilePath, but over the whole dirpath, so its last
                    // segment is also created as a folder.
                    string[] strPaths = dirpath.Split(@"\".ToCharArray());
                    string strPath = "";
                    foreach (string str in strPaths)
                    {
                        strPath += str + @"\";
                        if (!Directory.Exists(strPath))
                        {
                            Directory.CreateDirectory(strPath);
                        }
                    }
                    bCreatePath = true;
                }
            }
            catch (Exception)
            {
            }
            return bCreatePath;
        }

        /// <summary>
        /// 复制文件，并创建不存在的文件夹路径。
        /// </summary>
        /// <param name="strSourceFilePath"></param>
        /// <param name="strDestinationFilePath"></param>
        /// <returns></returns>
        public static bool CopyFile(string strSourceFilePath, string strDestinationFilePath)
        {
            try
            {
                if (!File.Exists(strSourceFilePath)) { return false; }

                // strDestinationFilePath is treated as a destination folder, and the source's file
                // name is appended to it. Example: C:\s\x.doc copied to D:\out gives D:\out\x.doc,
                // overwriting any existing file.
                if (!CreateDirPath(strDestinationFilePath))
                {
                    return false;
                }

                string strFile = strDestinationFilePath +
                    (strDestinationFilePath.EndsWith(@"\") ? "" : @"\") +
                    strSourceFilePath.Substring(strSourceFilePath.LastIndexOf(@"\") + 1);
                File.Copy(strSourceFilePath, strFile, true);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 公用函数
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="lastLine"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static int ReadLastLine(string filePath, ref string lastLine, ref string errorMessage)
        {

            if (!File.Exists(filePath))
            {
                // A missing file is reported with ErrorNullParameters, the same code
                // SerializeUtils uses for empty input.
                errorMessage = "ErrorNullParameters";
                return (int)ReturnErrorInfo.ErrorNullParameters;
            }
            int ret = (int)ReturnErrorInfo.Success;
            FileStream fileStream = null; StreamReader streamReader = null;
            string tmpstr = string.Empty;
            try
            {
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                streamReader = new StreamReader(fileStream, Encoding.UTF8);

                // Every line is read and the last non-empty one is kept, so trailing blank lines
                // are skipped. lastLine is left unchanged if the file has no non-empty line.
                while ((tmpstr = streamReader.ReadLine()) != null)
                    if (tmpstr != string.Empty)
                        lastLine = tmpstr;
            }
            catch (Exception exs)
            {
                ret = (int)ReturnErrorInfo.Exception;
                // errorMessage is appended to rather than replaced, so any text the caller passed
                // in is kept.
                errorMessage += "\r" + exs.Message;
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Dispose();
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            return ret;
        }

        //复制所有文件
        public static bool CopyFiles(string SourceDir, string DestDir)
        {
            // Copies only top-level files, overwriting existing ones. Example: SourceDir C:\s\ and
            // DestDir D:\d copy C:\s\a.txt to D:\d\a.txt. Any copy failure throws to the caller;
            // otherwise the method returns true.
            string[] files = Directory.GetFiles(SourceDir);
            for (int i = 0; i < files.Length; i++)
                File.Copy(files[i], DestDir + (DestDir.EndsWith("\\") ? "" : "\\") + files[i].Substring(SourceDir.Length), true);
            return true;
        }

        /// <summary>
        /// 将一个指定目录SourceDir下的所有目录及文件拷贝到指定的DestDir目录下
        /// </summary>
        /// <param name="SourceDir"></param>
        /// <param name="DestDir"></param>
        /// <returns></returns>
        public static bool CopyDir(string SourceDir, string DestDir)
        {
            DirectoryInfo dir = new DirectoryInfo(SourceDir);
            DirectoryInfo dirDes = new DirectoryInfo(DestDir);
            // A missing source folder returns false without touching the destination.
            if (dir.Exists)
            {
                if (!dirDes.Exists)
                    dirDes.Create();
                if (CopyFiles(SourceDir, DestDir))
                {
                    string[] dirs = Directory.GetDirectories(SourceDir);
                    bool IsAllSuccess = true;
                    for (int i = 0; i < dirs.Length; i++)
                    {
                        // Recursion passes backslash-terminated paths, so each child's
                        // Substring(SourceDir.Length) strips exactly the parent prefix. A failing
                        // subfolder clears the flag, but the remaining subfolders are still
                        // copied.
                        if (!CopyDir(dirs[i] + "\\", DestDir + (DestDir.EndsWith("\\") ? "" : "\\") + dirs[i].Substring(SourceDir.Length) + "\\"))
                            IsAllSuccess = false;
                    }
                    return IsAllSuccess;
                }
            }
            return false;
        }

        /// <summary>
        /// 读取文件内容
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static string ReadFileToEnd(string strFileName)
        {
            FileStream fs = null;
            string strContent = "";
            StringBuilder sb = new StringBuilder();
            byte[] bTcont = new byte[8196];
            int sl = 0;
            Decoder decoder = Encoding.UTF8.GetDecoder();
            // The Decoder keeps state between reads, so a UTF-8 character split across two reads
            // is still decoded whole. chars is sized for the worst case of a full buffer.
            char[] chars = new char[Encoding.UTF8.GetMaxCharCount(bTcont.Length)];
            try
            {
                // Any failure, such as a missing file, returns an empty string rather than
                // throwing, even if some bytes were already read.
                fs = new FileStream(strFileName, FileMode.Open);
                while ((sl = fs.Read(bTcont, 0, 8195)) > 0)
                {
                    int charCount = decoder.GetChars(bTcont, 0, sl, chars, 0);
                    sb.Append(chars, 0, charCount);
                }
                strContent = sb.ToString();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (fs != null) fs.Close();
            }

            return strContent;
        }
    }
}
