/*
 * Static helpers for local copies of downloaded files under the system temp directory.
 * CheckDownLoad decides whether an existing local file can be reused, and if the file is older
 * than the server time it deletes the file together with its folder. The two CreateFolder
 * overloads prepare a fresh directory for a file id and return its path, or an empty string if
 * creation fails. CheckDownLoad logs its errors through InfoLog, while the CreateFolder overloads
 * turn failures into return values.
 */
using System;
using System.IO;
using SolroRa.Utillity;

namespace SolroRa.Interfaces
{
    public class FolderAndFile
    {
        /// <summary>
        /// 文件名和服务器端获取的更新时间
        /// </summary>
        /// <param name="path"></param>
        /// <param name="create_time"></param>
        /// <returns></returns>
        public static bool CheckDownLoad(string path, string create_time)
        {
            bool bl = false;
            try
            {
                if (File.Exists(path))
                {
                    FileInfo info = new FileInfo(path);
                    // The file is reusable only when its last write time is not earlier than
                    // create_time: written at 10:05 against a server time of 10:00 passes, while
                    // 09:55 goes to the delete branch. An unparsable create_time throws and ends
                    // as false via the catch.
                    if (info.LastWriteTime.CompareTo(Convert.ToDateTime(create_time)) != -1)
                    {
                        info = null;
                        GC.Collect();
                        // A sibling file named path + ".cfg" makes the result false, even when the
                        // file itself is up to date.
                        if (!File.Exists(path + ".cfg"))
                        {
                            bl = true;
                        }
                        else
                        {
                            bl = false;
                        }
                    }
                    else
                    {
                        File.Delete(path);
                        // The folder is found by dropping the last backslash-separated segment:
                        // C:\Temp\42\a.doc gives C:\Temp\42\, which is then deleted recursively
                        // along with everything in it.
                        string[] arr = path.Split('\\');
                        path = path.Replace(arr[arr.Length - 1], "");
                        Directory.Delete(path, true);
                        bl = false;
                    }
                }
                else
                {
                    bl = false;
                }
            }
            catch (Exception e)
            {
                // Any failure while checking or deleting is logged and reported as false, so a
                // false result can mean either absent, stale or unreadable.
                InfoLog.write("本地文件和服务器文件比对信息异常 : " + e.Message, true);
                bl = false;
            }
            return bl;
        }

        /// <summary>
        /// 创建目录路径，格式：系统临时目录名和GUID+文件ID
        /// 为了防止目录被删除失败造成引发的问题
        /// </summary>
        /// <param name="fiel_id"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string CreateFolder(string fiel_id, string name)
        {
            string strFolderPath = string.Empty;
            string tempfilepath = Path.GetTempPath();
            // The new GUID segment makes each call's path unique under WelneZoTemp.
            // Path.GetTempPath ends with a separator, so plain concatenation forms a valid path.
            string path = tempfilepath + "WelneZoTemp\\"+Guid.NewGuid().ToString()+"\\" + fiel_id;
            if (Directory.Exists(path))
            {
                try
                {
                    Directory.Delete(path, true);
                    
                    InfoLog.write("删除目录: " + path, true);
                }
                catch (Exception E)
                {
                    // If an existing folder cannot be deleted, its path is returned as is and
                    // nothing is created.
                    strFolderPath = path;
                    return strFolderPath;
                }
            }
            try
            {
                Directory.CreateDirectory(path);
                strFolderPath = path;
            }
            catch (Exception e)
            {
            }
            // Empty when CreateDirectory failed, so callers must check for string.Empty before
            // using the result.
            return strFolderPath;
        }

        /// <summary>
        /// 创建目录路径，格式：系统临时目录名+文件ID
        /// 如果删除失败，返回老的路径，供本地文件打开
        /// </summary>
        /// <param name="fiel_id"></param>
        /// <param name="name"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static string CreateFolder(string fiel_id, string name,ref bool flag)
        {
            string strFolderPath = string.Empty;
            string tempfilepath = Path.GetTempPath();
            // There is no GUID here, so the same fiel_id always maps to the same folder directly
            // under the temp path, and any earlier contents are deleted first.
            string path = tempfilepath + fiel_id;
            if (Directory.Exists(path))
            {
                try
                {
                    Directory.Delete(path, true);
                    
                    InfoLog.write("删除目录: " + path, true);
                }
                catch (Exception E)
                {
                    strFolderPath = path;
                    // flag is only ever set to true, and only on this delete failure, so the
                    // caller has to initialise it; true means the returned folder still holds the
                    // old files.
                    flag = true;
                    return strFolderPath;
                }
            }
            try
            {
                Directory.CreateDirectory(path);
                strFolderPath = path;
            }
            catch (Exception e)
            {
            }
            return strFolderPath;
        }
    }
}
