/*
 * Applies a set of find-and-replace pairs to a Word application. MakeRules, inherited from the
 * base rule class, supplies the pairs, and each pair is handed to FindUtil.AutoReplace in turn.
 */
using SolroRa.Interfaces;
using SolroRa.Utillity;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;

namespace SolroRa.Entities
{
    /// <summary>
    /// 查找替换规则,一般用来替换Word中一些特殊的内容
    /// </summary>
    public class FindReplaceRule : AbstractReplaceRule, IFindReplace
    {
        public EnumReplaceRule Rule;

        public bool Replace(Application wApp)
        {
            bool isSuccess = false;
            string errMsg = string.Empty;
            try
            {
                //获得替换规则
                Dictionary<string, string> findReplaceContentDic = MakeRules();

                foreach (string key in findReplaceContentDic.Keys)
                {
                    string value = string.Empty;
                    if (findReplaceContentDic.TryGetValue(key, out value))
                    {
                        FindUtil.AutoReplace(wApp, key, value);
                    }
                }
                // The result is true only when every pair went through without an exception. The
                // first exception stops the loop, keeps the replacements made so far, and yields
                // false.
                isSuccess = true;
            }
            catch (Exception error)
            {
                errMsg = error.Message;
            }
            return isSuccess;
        }
    }
}
