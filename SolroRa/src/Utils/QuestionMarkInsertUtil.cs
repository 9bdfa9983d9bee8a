/*
 * Finds where a question's answer block belongs in a Word document, writes a run of bracketed
 * labels there and restyles them. FindParaAfterOptionX scans a paragraph range for the first
 * paragraph after a run of 【选项 paragraphs; its result fits InsertMark's paraInsertIndex.
 * InsertMark writes the marks string before that paragraph, or adds a new last paragraph when the
 * index is past the end, and recurses when a label is already present. ChangeMarkColor then walks
 * the marked paragraphs and calls ChangeRangeColor on each label. Indices follow Word's 1-based
 * Paragraphs collection, and -1 means not found.
 */
using SolroRa.Utillity;
using Microsoft.Office.Interop.Word;
using System;

namespace SolroRa.Utils
{
    public class QuestionMarkInsertUtil
    {
        /// <summary>
        /// 查找选项X之后的第一个段落范围
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="paraStartIndex"></param>
        /// <param name="paraEndIndex"></param>
        /// <returns></returns>
        public static int FindParaAfterOptionX(Document doc, int paraStartIndex, int paraEndIndex)
        {
            if (doc == null || paraStartIndex == -1 || paraEndIndex == -1) return -1;
            var ret = -1;
            var paraCount = -1;
            var isFind = false;
            try
            {
                paraCount = doc.Paragraphs.Count;
                // Bounds are inclusive, so paraEndIndex may equal the paragraph count, but any
                // bound past it returns -1 before a paragraph is read.
                if (paraCount == 0 || paraEndIndex > paraCount || paraStartIndex > paraCount)
                    return ret;
                // isFind turns on at the first option paragraph, and the first non-option
                // paragraph after it is the result. For example, range 3..8 with options in 4..6
                // returns 7; paragraphs before the first option are skipped.
                for (int i = paraStartIndex; i < paraEndIndex +1; i++)
                {
                    Paragraph para = doc.Paragraphs[i];
                    if (para.Range.Text.IndexOf("【选项") != -1)
                    {
                        if (!isFind) isFind = true;
                    }
                    else
                    {
                        if (isFind)
                        {
                            ret = i;
                            break;
                        }
                    }
                }
                // If the options run to paraEndIndex, the index just past the range is returned.
                // This may exceed the paragraph count and so takes InsertMark's append branch.
                if (isFind && ret == -1)
                    ret = paraEndIndex + 1;
            }
            catch (Exception ex)
            {
            }
            return ret;
        }

        /// <summary>
        /// 给文档的第paraInsertIndex个段落插入段落标记 只有paraInsertIndex不为第0段，并且大于0
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static bool InsertMark(Document doc, int paraInsertIndex, string mark = Define.ANSWER_CONTROL_TYPE_TEXT, string marks = Define.InsertMarks)
        {
            if (doc == null || paraInsertIndex == -1)
                return false;
            var ret = false;
            var paraCount = doc.Paragraphs.Count;
            try
            {
                // An index past the last paragraph appends a new paragraph, puts the marks into it
                // and styles from the old count plus one, which is that new paragraph's index.
                if (paraInsertIndex > paraCount)
                {
                    //答案chunk肯定是最后一个解析结束的chunk,也就是目前的最后一个chunk
                    object unimportant = System.Reflection.Missing.Value;
                    doc.Paragraphs.Add(ref unimportant);
                    doc.Paragraphs[doc.Paragraphs.Count].Range.InsertBefore(marks);
                    ret = true;
                    ret = ChangeMarkColor(doc, paraCount + 1);
                    return ret;
                }
                var curPara = doc.Paragraphs[paraInsertIndex];
                // A paragraph opening with the question-type label gets a carriage return at its
                // start. This leaves an empty paragraph at the same index, so the recursive call
                // lands on it and the marks go before the type label.
                if (curPara.Range.Text.Trim().StartsWith(Define.TYPE_CONTROL_TYPE_TEXT))
                {
                    object start = curPara.Range.Start;//题型前面并没有加回车
                    doc.Range(ref start, ref start).InsertBefore("\r");
                    ret = InsertMark(doc, paraInsertIndex, mark, marks);
                }
                else if (curPara.Range.Text.Trim().StartsWith(mark))//相等表示那个段落有解析的问题
                {
                    var nextMark = string.Empty;
                    var step1Marks = string.Empty;
                    // marks is read as \r-separated lines that each start with a label ending in
                    // 】. With the marks string from this line's comment and mark 【答案】, step1Marks
                    // becomes 【难度】易\r【解析】略\r【知识点】\r, nextMark becomes 【难度】, and the call recurses
                    // on the next paragraph.
                    var step1SplitIndex = marks.IndexOf(mark);//【答案】\r【难度】易\r【解析】略\r【知识点】\r
                    if (step1SplitIndex != -1)
                    {
                        step1Marks = marks.Substring(mark.Length);
                        step1SplitIndex = step1Marks.IndexOf("\r");
                        if (step1SplitIndex != -1)
                        {
                            step1Marks = step1Marks.Substring(step1SplitIndex + 1);
                            step1SplitIndex = step1Marks.IndexOf("】");
                            if (step1SplitIndex == -1)
                            {
                                // An empty remainder means every label was already present, so the
                                // call succeeds; leftover text without 】 leaves ret false.
                                if (string.IsNullOrEmpty(step1Marks))
                                {
                                    ret = true;
                                }
                            }
                            else
                            {
                                nextMark = step1Marks.Substring(0, step1SplitIndex + 1);
                                ret = InsertMark(doc, paraInsertIndex + 1, nextMark, step1Marks);
                            }
                        }
                    }
                }
                else
                {
                    // Otherwise the remaining marks string is placed before this paragraph. How
                    // many paragraphs get styled depends on the mark: the answer mark uses the
                    // default MarkCount, while difficulty, solution and keypoint cover 3, 2 and 1,
                    // matching the labels left after each in the example order.
                    curPara.Range.InsertBefore(marks);
                    ret = true;
                    switch (mark)
                    {
                        case Define.ANSWER_CONTROL_TYPE_TEXT:
                            ret = ChangeMarkColor(doc, paraInsertIndex);
                            break;
                        case Define.DIFF_CONTROL_TYPE_TEXT:
                            ret = ChangeMarkColor(doc, paraInsertIndex, 3);
                            break;
                        case Define.SOLUTION_CONTROL_TYPE_TEXT:
                            ret = ChangeMarkColor(doc, paraInsertIndex, 2);
                            break;
                        case Define.KEYPOINT_CONTROL_TYPE_TEXT:
                            ret = ChangeMarkColor(doc, paraInsertIndex, 1);
                            break;
                        // Any other mark inserts the text without styling and returns true.
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return ret;
        }

        /// <summary>
        /// 改变特定段落的颜色
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="paraInsertIndex"></param>
        /// <param name="paraCoverCount"></param>
        /// <returns></returns>
        public static bool ChangeMarkColor(Document doc, int paraInsertIndex, int paraCoverCount = Define.MarkCount)
        {
            if (doc == null || paraInsertIndex == -1 || paraCoverCount < 0)
                return false;
            var ret = false;
            var markSplitIndexLeft = -1;
            var markSplitIndexRight = -1;
            try
            {
                // Styling runs only when every paragraph from paraInsertIndex to
                // paraInsertIndex+paraCoverCount-1 exists. A paraCoverCount of 0 passes and
                // returns true with no change.
                if (paraInsertIndex + paraCoverCount -1 <= doc.Paragraphs.Count)
                {
                    for (int i = 0; i < paraCoverCount; i++)
                    {
                        var para = doc.Paragraphs[paraInsertIndex + i];
                        //Mark段落的格式
                        markSplitIndexLeft = para.Range.Text.IndexOf(Define.MarkLeft);
                        markSplitIndexRight = para.Range.Text.IndexOf(Define.MarkRight);
                        // A paragraph missing either delimiter stays unstyled but still counts
                        // toward paraCoverCount.
                        if (markSplitIndexLeft != -1 && markSplitIndexRight != -1)
                        {
                            // Offsets found in Range.Text are added to Range.Start to give
                            // document positions. The span from MarkLeft through MarkRight becomes
                            // blue and bold, and the rest up to the paragraph end becomes black
                            // and not bold.
                            ChangeRangeColor(doc, para.Range.Start + markSplitIndexLeft, para.Range.Start + markSplitIndexRight + 1, WdColor.wdColorBlue, 1);
                            ChangeRangeColor(doc, para.Range.Start + markSplitIndexRight + 1, para.Range.End, WdColor.wdColorBlack, 0);
                        }
                    }
                    ret = true;
                }
            }
            catch (Exception ex)
            {
            }
            return ret;
        }

        /// <summary>
        /// 改变文档指定范围的颜色
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="rangeStart"></param>
        /// <param name="rangeEnd"></param>
        /// <param name="color"></param>
        /// <param name="bold"></param>
        /// <returns></returns>
        public static bool ChangeRangeColor(Document doc, int rangeStart, int rangeEnd, WdColor color = WdColor.wdColorBlue, int bold = 1)
        {
            if (doc == null || rangeStart == -1 || rangeEnd == -1) return false;
            var ret = false;
            try
            {
                // Each call also sets the font to 宋体 at 10.5 points, so styled text gets a uniform
                // font whatever it had before.
                Range range = doc.Range(rangeStart, rangeEnd);
                range.Font.Color = color;
                range.Font.Bold = bold;
                range.Font.Name = "宋体";
                range.Font.Size = float.Parse("10.5");
                ret = true;
            }
            catch (Exception ex)
            {
            }
            return ret;
        }
    }
}
