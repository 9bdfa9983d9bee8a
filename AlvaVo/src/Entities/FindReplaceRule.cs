/*
 * Applies a set of find-and-replace pairs to a Word application. Replace gets the pairs from
 * MakeRules and passes each key and value to FindUtil.AutoReplace in the dictionary's enumeration
 * order.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Word;
using AlvaVo.Interfaces;

namespace AlvaVo.Entities
{
    /// <summary>
    /// 查找替换规则
    /// </summary>
    public class FindReplaceRule:AbstractReplaceRule,IFindReplace
    {
        public EnumReplaceRule Rule;
        /// <summary>
        /// Returns true once every pair has been passed to AutoReplace. An exception from MakeRules
        /// or from any replacement stops the loop and yields false, and replacements already made
        /// stay in place.
        /// </summary>
        public bool Replace(Application wApp)
        {
            bool ret = false;

            string elementId = string.Empty;
            try
            {
                Dictionary<string, string> rules = MakeRules();
                foreach (string key in rules.Keys)
                {
                    string value = string.Empty;
                    if(rules.TryGetValue(key,out value))
                    {
                        FindUtil.AutoReplace(wApp, key, value);
                    }
                }
                ret = true;
            }
            catch (Exception exp)
            {
                string errMsg = exp.Message;
            }
            return ret;
        }
    }
}
