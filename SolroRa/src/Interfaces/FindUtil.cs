/*
 * Wraps Word's Find object for the add-in's text edits. Both ExecuteFind overloads and
 * ExecuteFindReplace feed the fifteen-argument Find.Execute call, falling back to find.Text when
 * no search string is given. AutoReplace calls ExecuteFindReplace in a loop from the document
 * start to replace and restyle each wildcard match. ExecuteReplace uses ExecuteFind to locate
 * bracketed 【...】 tags and writes content either between the 【知识点】 tag and the next excluded tag,
 * or at the end of that tag's paragraph. Both loops depend on the application's Selection moving
 * to each match.
 */
using System;
using System.Collections.Generic;
using SolroRa.Entities;
using SolroRa.Utillity;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Application = Microsoft.Office.Interop.Word.Application;

namespace SolroRa.Interfaces
{
    public class FindUtil
    {
        /// <summary>
        /// 按字符串搜索
        /// </summary>
        /// <param name="find"></param>
        /// <returns></returns>
        public static bool ExecuteFind(Microsoft.Office.Interop.Word.Find find)
        {
            // Passes find.Text as the search string and leaves wrap and direction unspecified, so
            // the caller must set find.Text first.
            return ExecuteFind(find, find.Text, System.Type.Missing, System.Type.Missing);
        }

        /// <summary>
        /// 按字符串搜索 带向前、向后
        /// </summary>
        /// <param name="find"></param>
        /// <param name="strFindText"></param>
        /// <param name="wrapFind"></param>
        /// <param name="forwardFind"></param>
        /// <returns></returns>
        public static bool ExecuteFind(Microsoft.Office.Interop.Word.Find find, string strFindText, object wrapFind, object forwardFind)
        {
            object findText;
            // Every option other than the text, direction and wrap is passed as Type.Missing,
            // which COM treats as an omitted optional argument.
            object matchCase = Type.Missing;
            object matchWholeWord = Type.Missing;
            object matchWildcards = Type.Missing;
            object matchSoundsLike = Type.Missing;
            object matchAllWordForms = Type.Missing;
            object forward = forwardFind;
            object wrap = wrapFind;
            object format = Type.Missing;
            object replaceWith = Type.Missing;
            object replace = Type.Missing;
            object matchKashida = Type.Missing;
            object matchDiacritics = Type.Missing;
            object matchAlefHamza = Type.Missing;
            object matchControl = Type.Missing;

            // An empty search string reuses whatever find.Text already holds. A null string does
            // not match this test and is passed to Execute as null.
            if (strFindText == "" || strFindText == String.Empty)
            {
                findText = find.Text;
            }
            else
            {
                findText = strFindText;
            }
            // ClearFormatting drops any format criteria left on this shared Find object by earlier
            // searches, so only the text is matched.
            find.ClearFormatting();
            return find.Execute(ref findText, ref matchCase, ref matchWholeWord,
                      ref matchWildcards, ref matchSoundsLike, ref matchAllWordForms, ref forward,
                      ref wrap, ref format, ref replaceWith, ref replace, ref matchKashida,
                      ref matchDiacritics, ref matchAlefHamza, ref matchControl);
        }

        //Execute FindReplace
        public static bool ExecuteFindReplace(Microsoft.Office.Interop.Word.Find find, string strFindText, object wrapFind, object forwardFind, object replace, object replaceWith)
        {
            object findText;
            // Unlike ExecuteFind, matching here is case-sensitive, and the caller's replace mode
            // and replacement text are passed straight through.
            object matchCase = true;
            object matchWholeWord = Type.Missing;
            object matchWildcards = Type.Missing;
            object matchSoundsLike = Type.Missing;
            object matchAllWordForms = Type.Missing;
            object forward = forwardFind;
            object wrap = wrapFind;
            object format = Type.Missing;
            object matchKashida = Type.Missing;
            object matchDiacritics = Type.Missing;
            object matchAlefHamza = Type.Missing;
            object matchControl = Type.Missing;

            if (strFindText == "" || strFindText == String.Empty)
            {
                findText = find.Text;
            }
            else
            {
                findText = strFindText;
            }
            find.ClearFormatting();
            return find.Execute(ref findText, ref matchCase, ref matchWholeWord,
                          ref matchWildcards, ref matchSoundsLike, ref matchAllWordForms, ref forward,
                          ref wrap, ref format, ref replaceWith, ref replace, ref matchKashida,
                          ref matchDiacritics, ref matchAlefHamza, ref matchControl);
        }


        /// <summary>
        /// 给定申明的替换--来自旧的Office自动化模块
        /// </summary>
        /// <param name="wordApp"></param>
        /// <param name="srcformat"></param>
        /// <param name="dstformat"></param>
        /// <returns></returns>
        public static int AutoReplace(Application wordApp, string srcformat = "A.", string dstformat = "【选项A】")
        {
            InfoLog.write("自动替换-->开始");
            // Returns 0 on success, -1 when wordApp is null, and -2 when Word throws inside the
            // replace loop.
            if (wordApp == null)
            {
                InfoLog.write("自动替换-->参数为空");
                return -1;
            }

            object missing = Type.Missing;
            int ErrorInfo = 0;

            Microsoft.Office.Interop.Word.Find find = wordApp.Selection.Find;
            // wdReplaceOne makes each Execute replace only the current match, so the loop can
            // style that replacement before searching on.
            object value2 = WdReplace.wdReplaceOne;
            find.Text = srcformat;
            find.Replacement.Text = dstformat;
            find.Forward = true;
            find.Wrap = WdFindWrap.wdFindStop;
            find.Format = false;
            find.MatchCase = true;
            find.MatchWholeWord = false;
            find.MatchByte = false;
            find.MatchAllWordForms = false;
            find.MatchSoundsLike = false;
            // With wildcards on, srcformat is read as a Word wildcard pattern rather than as
            // literal text.
            find.MatchWildcards = true;

            bool findNext = true;

            //将选区起始移到文档首，因为那里有添加的【选项A】
            object unit = WdUnits.wdStory;
            // The search runs forward without wrapping, so starting at the story start keeps
            // matches that lie before the current cursor from being missed.
            wordApp.Selection.StartOf(ref unit, ref missing);

            try
            {
                while (findNext)
                {
                    find.ClearFormatting();
                    // Collapsing to the end of the last replacement starts the next search after
                    // the inserted text, so dstformat is not searched again even if it contains
                    // srcformat.
                    object collapseS = WdCollapseDirection.wdCollapseEnd;
                    wordApp.Selection.Collapse(ref collapseS);
                    if (ExecuteFindReplace(find, srcformat, WdFindWrap.wdFindStop, true, value2, dstformat))
                    {
                        wordApp.Selection.Range.Font.Color = WdColor.wdColorBlue;
                        wordApp.Selection.Range.Font.Bold = 1;
                        wordApp.Selection.Range.Font.Name = "宋体";
                        wordApp.Selection.Range.Font.Size = float.Parse("10.5");
                    }
                    else
                    {
                        findNext = false;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("自动替换-->异常: " + ex.Message);
                InfoLog.write(ex.Message);
                ErrorInfo = -2;
            }
            InfoLog.write("自动替换-->结束");
            return ErrorInfo;
        }

        /// <summary>
        /// Searching starts from the current selection. Returns 0 on success, -1 when the first tag
        /// found is not 【知识点】, -3 when no bracketed tag is found, and -2 in the replaceLeft path
        /// when either bound is zero.
        /// </summary>
        public static int ExecuteReplace(Application wordApp, List<string> excludeMarks, string contentToReplace, bool replaceLeft = false)
        {
            Microsoft.Office.Interop.Word.Find find = wordApp.Selection.Find;
            // With wildcards on, 【*】 matches any text between a 【 and a 】, i.e. one bracketed tag.
            find.Text = "【*】";
            find.Replacement.Text = "";

            find.Forward = true;
            find.Wrap = WdFindWrap.wdFindStop;
            find.Format = false;
            find.MatchCase = false;
            find.MatchWholeWord = false;
            find.MatchByte = false;
            find.MatchAllWordForms = false;
            find.MatchSoundsLike = false;
            find.MatchWildcards = true;
            // wrapFind is reused: it is false here and passed as the wrap argument, and later set
            // to true and passed as the forward argument.
            object wrapFind = false;

            int ErrorInfo = 0;
            int leftStart = 0, rightStart = 0;
            int selectionStart = -1, selectionEnd = -1;

            if (ExecuteFind(find, "【*】", wrapFind, System.Type.Missing))
            {
                if (selectionStart == wordApp.Selection.Start || selectionEnd == wordApp.Selection.End)
                {
                    ErrorInfo = -3;
                }
                else
                {
                    if (selectionStart == -1)
                    {
                        selectionStart = wordApp.Selection.Start;
                        selectionEnd = wordApp.Selection.End;
                    }

                    if (string.Compare(wordApp.Selection.Text, "【知识点】", true) != 0)
                    {
                        ErrorInfo = -1;
                    }
                    else
                    {
                        // leftStart is the position just after the 【知识点】 tag, and every later
                        // write starts from here.
                        leftStart = wordApp.Selection.End;
                    }
                }
            }
            else
            {
                ErrorInfo = -3;
            }

            if (ErrorInfo == 0)
            {
                if (replaceLeft)
                {
                    wrapFind = true;
                    // Each successful find moves the selection to the next tag, so this loop walks
                    // forward tag by tag. It stops at the first tag whose text is in excludeMarks
                    // and records that tag's start.
                    while (ExecuteFind(find, "【*】", System.Type.Missing, wrapFind))
                    {
                        if (excludeMarks.Contains(wordApp.Selection.Text))
                        {
                            rightStart = wordApp.Selection.Start;
                            break;
                        }
                    }

                    // If no excluded tag follows the 【知识点】 tag, the replaced span runs to the end
                    // of the document content.
                    if (rightStart == 0)
                    {
                        rightStart = wordApp.ActiveDocument.Content.End;
                    }

                    if (rightStart != 0 && leftStart != 0)
                    {
                        object start = leftStart;
                        object end = rightStart;
                        Microsoft.Office.Interop.Word.Range range = wordApp.ActiveDocument.Range(ref start, ref end);
                        // Setting Text replaces everything between the two positions but keeps the
                        // excluded tag itself. Example: 【知识点】old【X】 with 【X】 in excludeMarks
                        // becomes 【知识点】new【X】. The selection is then collapsed at leftStart.
                        range.Text = contentToReplace;
                        wordApp.Selection.SetRange(leftStart, leftStart);
                    }
                    else
                    {
                        ErrorInfo = -2;
                    }
                }
                else
                {
                    rightStart = wordApp.ActiveDocument.Content.End;
                    long index = 0;
                    // Scans one character at a time from leftStart for the first paragraph mark.
                    // index ends at that mark, or at the content end if none is found.
                    for (index = leftStart; index < rightStart; ++index)
                    {
                        object locationStart = index, locationEnd = index + 1;
                        Microsoft.Office.Interop.Word.Range range1 = wordApp.ActiveDocument.Range(ref locationStart, ref locationEnd);
                        if (range1.Text == "\r")
                        {
                            break;
                        }
                    }

                    // If non-blank text lies between the tag and the paragraph end, content is
                    // appended after it with a ';' separator, unless the text already ends in ';'.
                    // A blank span gets content inserted at index as is. Example: 【知识点】a;b becomes
                    // a;b;new, and 【知识点】a; becomes a;new.
                    if (leftStart != index)
                    {
                        object locationStart = leftStart, locationEnd = index;
                        if (!string.IsNullOrEmpty(wordApp.ActiveDocument.Range(ref locationStart, ref locationEnd).Text.Trim()))
                        {
                            object position = index - 1;
                            object positionStart = index;
                            if (wordApp.ActiveDocument.Range(ref position, ref positionStart).Text == ";")
                            {
                                object loccalEnd = index, optionEnd = index;
                                wordApp.ActiveDocument.Range(ref loccalEnd, ref optionEnd).InsertAfter(contentToReplace);
                            }
                            else
                            {
                                object positionStart1 = index, positionEnd1 = index;
                                wordApp.ActiveDocument.Range(ref positionStart1, ref positionEnd1).InsertAfter(";" + contentToReplace);
                            }
                        }
                        else
                        {
                            object emptyStart = index, emptyEnd = index;
                            wordApp.ActiveDocument.Range(ref emptyStart, ref emptyEnd).InsertAfter(contentToReplace);
                        }
                    }
                    else
                    {
                        object startIndex = index, endIndex = index;
                        wordApp.ActiveDocument.Range(ref startIndex, ref endIndex).InsertAfter(contentToReplace);
                    }
                }
            }

            return ErrorInfo;
        }
    }
}
