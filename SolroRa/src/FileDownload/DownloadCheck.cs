/*
 * Works out a local file's download state against an expected MD5 value and writes text files,
 * reporting results as integer codes instead of throwing. CheckFileExists compares the expected
 * hash with the first line of a side text file, then checks the file's actual content through
 * Md5Check. WriteToFile replaces a file's whole content with a string.
 */
using System;
using System.IO;
using SolroRa.Utils;
namespace SolroRa.FileDownload
{
    class DownloadCheck
    {
        /// <summary>
        /// 检查自增文件是否下载
        /// 0  错误
        /// 1  不存在，未下载
        /// 2  未下载完成
        /// 3  下载完成但不是最新
        /// 4  下载完成且是最新
        /// </summary>
        /// <param name="storagePath"></param>
        /// <param name="md5Txt"></param>
        /// <param name="md5"></param>
        /// <returns></returns>
        public static int CheckFileExists(string storagePath, string md5Txt, string md5)
        {
            // Stays 0 only when an exception escapes the outer try, for example from File.Exists
            // or Md5Check.
            int nRet = 0;
            FileStream fs = null;
            StreamReader sr = null;
            try
            {
                if (File.Exists(storagePath))
                {
                    // With a side file present, a matching recorded hash but a failing content
                    // check gives 2 (incomplete), and a different recorded hash gives 3
                    // (outdated).
                    if (File.Exists(md5Txt))
                    {
                        try
                        {
                            fs = new FileStream(md5Txt, FileMode.Open);
                            sr = new StreamReader(fs);
                            string curMd5 = sr.ReadLine();
                            // Only the first line is compared, case-insensitively, so "ABC"
                            // matches "abc"; an empty side file yields null, which differs from a
                            // non-null md5 and gives 3.
                            if (string.Compare(curMd5, md5, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                Md5Check md5check = new Md5Check();
                                if (md5check.IsValidFile(storagePath, md5))
                                {
                                    nRet = 4;
                                }
                                else
                                {
                                    nRet = 2;
                                }
                            }
                            else
                            {
                                nRet = 3;
                            }
                        }
                        catch (Exception)
                        {
                            // An unreadable side file counts as an outdated download rather than
                            // an error.
                            nRet = 3;
                        }
                    }
                    else
                    {
                        // Without a side file the content hash alone decides, and a mismatch is
                        // reported as outdated (3), never as incomplete (2).
                        Md5Check md5check = new Md5Check();
                        if (md5check.IsValidFile(storagePath, md5))
                        {
                            nRet = 4;
                        }
                        else
                        {
                            nRet = 3;
                        }
                    }
                }
                else
                {
                    nRet = 1;
                }
            }
            catch (Exception)
            {
                nRet = 0;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
                if (sr != null)
                {
                    sr.Close();
                }
            }
            return nRet;
        }
        /// <summary>
        /// 将内容写入文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static int WriteToFile(string filePath, string content)
        {
            // Empty input returns -1 before the disk is touched, so empty content never creates or
            // truncates the file.
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(content))
            {
                return -1;
            }
            int nRet = 0;
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                // FileMode.Create makes a new file or truncates an existing one, so the previous
                // content is replaced; a failure here or in Write returns -1.
                fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                sw = new StreamWriter(fs);
                sw.Write(content);
            }
            catch(Exception )
            {
                  nRet = -1;
            }
            finally
            {
                // The writer is flushed and closed so buffered text reaches the file.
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
            return nRet;
        }
    }
}
