/*
 * Compares two-part dotted version strings numerically, and checks one entry of a colon-separated
 * version line against a known version code.
 */
using System;

namespace SolroRa.Utils
{
    public class CompareUtil
    {
        /// <summary>
        /// 连续性检查
        /// </summary>
        /// <param name="curVer"></param> 当前版本
        /// <param name="newVer"></param> 新版本
        /// <returns></returns>
        public static int CompareVersion(string curVer, string newVer)
        {
            curVer = curVer.Trim();
            newVer = newVer.Trim();

            int nRet = 0;

            string[] strCurSplit = curVer.Split('.');
            string[] strNewSplit = newVer.Split('.');

            // Anything other than exactly two dot-separated parts returns -1, the same as "current
            // is newer"; non-numeric parts make Convert.ToInt32 throw, and that exception is not
            // caught here.
            if (strCurSplit.Length != 2 || strNewSplit.Length !=2)
            {
                return -1;
            }
            // The major parts decide first and the minor parts only break a tie; 1 means newVer is
            // newer, so "1.9" against "1.10" gives 1 because 9 < 10.
            if (Convert.ToInt32(strCurSplit[0]) == Convert.ToInt32(strNewSplit[0]))
            {
                if (Convert.ToInt32(strCurSplit[1]) == Convert.ToInt32(strNewSplit[1]))
                {
                    nRet = 0;
                }
                else if (Convert.ToInt32(strCurSplit[1]) < Convert.ToInt32(strNewSplit[1]))
                {
                    nRet = 1;
                }
                else
                {
                    nRet = -1;
                }
            }
            else if (Convert.ToInt32(strCurSplit[0]) < Convert.ToInt32(strNewSplit[0]))
            {
                nRet = 1;
            }
            else
            {
                nRet = -1;
            }
            return nRet;
        }

        public static int CompareVersion(string versionLine, string id, string versionId, string versionCode, ref string errMsg)
        {
            if (string.IsNullOrEmpty(versionLine) || string.IsNullOrEmpty(id) || string.IsNullOrEmpty(versionId) || string.IsNullOrEmpty(versionCode))
            { return -1; }
            int res = 0;
            string[] sp = null;
            // When versionLine contains id:versionId, its third colon-separated field is compared
            // as the newer version. For example, "a:b:1.3" with id a, versionId b and versionCode
            // 1.2 gives 1; every other case gives 0.
            if (versionLine.IndexOf(id + ":" + versionId, StringComparison.Ordinal) != -1)
            {
                sp = versionLine.Split(':');
                if (CompareUtil.CompareVersion(versionCode, sp[2]) > 0)
                {
                    res = 1;
                }
            }
            return res;
        }
        
    }
}
