/*
 * Trims trailing blank content from the end of a Word document through the Office interop API. One
 * overload deletes the last paragraph for as long as the text ends with a given ending. The other
 * repeats trimming passes and also strips caller-given endings, using an MD5 of the text to tell
 * when a pass changed nothing. Both return 0 on success, 1 for a null document and 4 when an
 * exception is thrown.
 */
#region

using System;
using System.Collections.Generic;
using System.Reflection;
using AlvaVo.Utillity;
using Microsoft.Office.Interop.Word;

#endregion
namespace AlvaVo.Utils
{
    internal class DocUtils
    {
        /**
         * 功能描述：去除文档末尾空白段落
         * return : 0 成功，1文档为空，4发生异常
        **/
        public static int ClearBlankParagraph(Document document, string format = "\r\r")
        {
            if (document == null) return 1;
            int ret = 0;
            try
            {
                // Content.Text is read again after each deletion, so the loop ends as soon as the
                // text no longer ends with the ending.
                while (document.Content.Text.EndsWith(format))
                {
                    // Passing Missing.Value for Delete's optional unit and count deletes the whole
                    // range.
                    object missing = Missing.Value;
                    object missing1 = Missing.Value;
                    // Only the first overload logs the exception message before returning 4.
                    document.Paragraphs[document.Paragraphs.Count].Range.Delete(ref missing, ref missing1);
                }
            }
            catch (Exception e)
            {
                InfoLog.write(e.Message, true);
                ret = 4;
            }
            return ret;
        }

        /**
         * 功能描述：去除文档末尾空白段落
         * 函数参数 subFormats: 特殊格式列表，一般用户包含的表格末尾为回车的文字
         * return : 0 成功，1文档为空，4发生异常
        **/
        public static int ClearBlankParagraph(Document document, List<string> subFormats, string format = "\r", string uperformat = "\r\r", string specialFormat = "\t \r")
        {
            // A null subFormats list throws inside the try block and yields 4.
            if (document == null) return 1;
            int ret = 0;
            string subFormat = string.Empty;
            int k = 0;
            string md5 = string.Empty;
            // Starting from "1" makes md5 differ from currMd5, so the first pass always runs.
            string currMd5 = "1";
            DocumentMd5Util util = new DocumentMd5Util();
            try
            {
                while (md5 != currMd5)
                {
                    md5 = currMd5;
                    // currMd5 holds the hash of the text before this pass, and the check below
                    // compares it with the text after the pass.
                    currMd5 = util.ConvertToMd5(document.Content.Text);
                    while (document.Content.Text.EndsWith(uperformat))
                    {
                        object missing = Missing.Value;
                        object missing1 = Missing.Value;
                        document.Paragraphs[document.Paragraphs.Count].Range.Delete(ref missing, ref missing1);
                    }
                    while (document.Content.Text.EndsWith(specialFormat))
                    {
                        object missing;
                        object missing1;
                        object a = document.Content.End - specialFormat.Length;
                        // The range stops one short of the end so the final paragraph mark stays.
                        // For example, with "\t \r" and End 50, the range 47 to 49 deletes only
                        // the tab and the space.
                        object b = document.Content.End - 1;
                        missing = Missing.Value;
                        missing1 = Missing.Value;
                        document.Range(ref a, ref b).Delete(ref missing, ref missing1);
                    }
                    k = 0;
                    foreach (string tabFormat in subFormats)
                    {
                        // For example, "x" becomes "x\r", and the deletion below removes "x" but
                        // keeps the final mark.
                        subFormat = tabFormat + format;
                        if (document.Content.Text.EndsWith(subFormat))
                        {
                            object missing;
                            object missing1;
                            object a = document.Content.End - subFormat.Length;
                            object b = document.Content.End - 1;
                            missing = Missing.Value;
                            missing1 = Missing.Value;
                            document.Range(ref a, ref b).Delete(ref missing, ref missing1);
                        }
                        else
                        {
                            // k counts the endings that did not match on this pass.
                            ++k;
                        }
                    }
                    // Stops when no caller-given ending matched on this pass and the pass left the
                    // text unchanged.
                    if (k == subFormats.Count && util.ConvertToMd5(document.Content.Text) == currMd5) break;
                }
            }
            catch (Exception)
            {
                ret = 4;
            }
            return ret;
        }
    }
}
