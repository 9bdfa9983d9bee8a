/*
 * Trims trailing blank content from a Word document through the Office interop object model. Both
 * ClearBlankParagraph overloads return 1 for a null document, 0 on success and 4 when a call
 * throws; only the first logs the message. The first overload deletes the last paragraph for as
 * long as the text ends with a given ending. The second repeats several trimming steps until a
 * pass leaves the MD5 of the text unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Word;
using System.Reflection;
using SolroRa.Utillity;

namespace SolroRa.Utils
{
    class DocUtils
    {
        /// <summary>
        /// 清除文档冗余空段落
        /// </summary>
        /// <param name="document"></param>
        public static int ClearBlankParagraph(Document document, string format = "\r\r")
        {
            if (null == document)
            {
                return 1;
            }
            int nRet = 0;
            try
            {
                // Word's text ends with the final paragraph mark, so with the default "\r\r" this
                // checks for an empty last paragraph. Each iteration deletes the last paragraph's
                // range and tests the ending again.
                while (document.Content.Text.EndsWith(format))
                {
                    document.Paragraphs[document.Paragraphs.Count].Range.Delete(Missing.Value, Missing.Value);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
                nRet = 4;
            }
            return nRet;
        }
        /// <summary>
        /// 清除文档冗余空段落
        /// </summary>
        /// <param name="document"></param>
        public static int ClearBlankParagraph(Document document, List<string> subFormats, string format = "\r",string uperformat = "\r\r", string specialFormat = "\t \r")
        {
            if (null == document)
            {
                return 1;
            }
            int nRet = 0;
            string endStr = string.Empty;
            int num = 0;
            string oldContent = string.Empty;
            // The starting values differ so the loop runs at least once; each pass records the MD5
            // of the text as it was at the start of that pass.
            string originContent = "1";
            DocumentMd5Util md5Util = new DocumentMd5Util();
            try
            {
                while(oldContent != originContent)
                {
                    oldContent = originContent;
                    originContent = md5Util.ConvertToMd5(document.Content.Text);
                    // Same last-paragraph deletion as the other overload, driven by uperformat.
                    while (document.Content.Text.EndsWith(uperformat))
                    {
                        document.Paragraphs[document.Paragraphs.Count].Range.Delete(Missing.Value, Missing.Value);
                    }
                    while (document.Content.Text.EndsWith(specialFormat))
                    {
                        // The range stops one character short of the end so the final paragraph
                        // mark stays. With the default "\t \r" it runs from End-3 to End-1,
                        // deleting the tab and the space.
                        document.Range(document.Content.End - specialFormat.Length, document.Content.End -1).Delete(Missing.Value, Missing.Value);
                    }

                    //清楚空白段落
                    num = 0;
                    // Each ending made of a sub-format plus the paragraph mark is removed once per
                    // pass; if none match and the pass changed nothing, the outer loop stops.
                    foreach (string strFormat in subFormats)
                    {
                        endStr = strFormat + format;
                        if (document.Content.Text.EndsWith(endStr))
                        {
                            // Likewise removes only strFormat and keeps the final mark, for
                            // example the "x" from an "x\r" ending.
                            document.Range(document.Content.End - endStr.Length, document.Content.End - 1).Delete(Missing.Value, Missing.Value);
                        }
                        else
                        {
                            num++;
                            continue;
                        }
                    }
                    // num counts the sub-formats that did not match. An empty list passes this
                    // count check at once, leaving only the hash comparison to decide.
                    if (num == subFormats.Count && md5Util.ConvertToMd5(document.Content.Text) == originContent)
                    {
                        break;
                    }
                }
                
            }
            catch (Exception ex)
            {
                // The exception is dropped without logging; a null subFormats list also ends here,
                // returning 4.
                nRet = 4;
            }
            return nRet;
        }
    }
}
