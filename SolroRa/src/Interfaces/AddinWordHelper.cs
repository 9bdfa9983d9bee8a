/*
 * Maps a question category name and a numeric code string to a bracketed tag, then types that tag
 * into the active Word document at the cursor. AddWordFromKey chooses which mapping helpers run
 * based on the category. Each helper overwrites the shared ref string only when its switch
 * matches. When two helpers both match, the later one wins; when no helper knows the code, the
 * string stays empty and nothing is inserted. AddContent then writes the tag with tag formatting
 * and moves the cursor past it, followed by plain text.
 */
using SolroRa.Utillity;
using SolroRa.Utils;
using SolroRa.Views;
using Microsoft.Office.Interop.Word;
using System;
using System.Linq;

namespace SolroRa.Interfaces
{
    public class AddinWordHelper
    {
        /// <summary>
        /// questionsType is the code matched by the helpers' switches: "1" to "4" for options,
        /// "112" upward for structural tags. A null or empty itemName does nothing at all.
        /// </summary>
        public static void AddWordFromKey(string itemName, string questionsType, string subItemName = "")
        {
            //插入的标记类型是根据题型数据返回来的,选择题返回时要添加不同的选项模式
            if (!(string.IsNullOrEmpty(itemName)))
            {
                InfoLog.write("当前题型为：" + itemName, true);

                string AddText = "";
                // Contains, not Equals, so any name holding 选择 takes this branch, and it is tested
                // before the exact 判断题 and 排序题 names. Option codes and structural codes do not
                // overlap, so at most one of the two helpers sets AddText.
                if (itemName.Contains("选择"))
                {
                    ReturnChoice(questionsType, ref AddText);
                    ReturnString(questionsType, ref AddText,itemName);
                }
                else if (itemName.Equals("判断题"))
                {
                    ReturnString(questionsType, ref AddText,itemName);
                    ReturnPDChoice(questionsType, ref AddText);
                }
                else if (itemName.Equals("排序题"))
                {
                    ReturnString(questionsType, ref AddText, itemName);
                    ReturnPDChoice(questionsType, ref AddText);
                }
                else if (MainUserControl.ZhuGuan.Contains(ThisAddIn.itemName))
                {
                    ReturnString(questionsType, ref AddText,itemName);
                }
                else if (MainUserControl.FuHe.Contains(ThisAddIn.itemName))
                {
                    // For categories in FuHe, ReturnChoice still supplies option tags, while
                    // ReturnSubQuestion replaces ReturnString for the structural codes.
                    ReturnChoice(questionsType, ref AddText); 
                    ReturnSubQuestion(questionsType, ref AddText,itemName,subItemName);
                }
                else
                {
                    ReturnString(questionsType, ref AddText, itemName);
                }

                // AddText is still empty when no switch matched the code, so unknown codes insert
                // nothing.
                if (!string.IsNullOrEmpty(AddText))
                {
                    // Tags containing 小试题 or 题型, such as 【题型】 from code "112", are passed with
                    // flag true, so AddContent colours them red instead of blue.
                    if (AddText.Contains("小试题") || AddText.Contains("题型"))
                    {
                        AddContent(AddText, true);

                    }
                    else
                    {
                        AddContent(AddText);
                    }
                }
            }
        }

        //判断选择题的选项
        public static void ReturnChoice(string number, ref string content)
        {
            // Codes "1" to "4" become option tags A to D. Any other code leaves content as it was.
            switch (number)
            {
                case "1":
                    content = "【选项A】";
                    InfoLog.write("插入标示符为" + content,true);
                    break;
                case "2":
                    content = "【选项B】";
                    InfoLog.write("插入标示符为" + content, true);
                    break;
                case "3":
                    content = "【选项C】";
                    InfoLog.write("插入标示符为" + content, true);
                    break;
                case "4":
                    content = "【选项D】";
                    InfoLog.write("插入标示符为" + content, true);
                    break;
            }
        }

        //判断判断题与排序题的选项
        public static void ReturnPDChoice(string number, ref string content)
        {
            // Only options A and B exist here, so code "3" or "4" for 判断题 or 排序题 matches neither
            // helper and inserts nothing.
            switch (number)
            {
                case "1":
                    content = "【选项A】";
                    InfoLog.write("插入标示符为" + content, true);
                    break;
                case "2":
                    content = "【选项B】";
                    InfoLog.write("插入标示符为" + content, true);
                    break;
            }
        }

        //判断其他题型多出的部分
        public static void ReturnString(string number, ref string content,string itemName = "")
        {
            switch (number)
            {
                case "112":
                    // The category name is appended, e.g. itemName 判断题 with code "112" gives
                    // 【题型】判断题.
                    content = "【题型】"+itemName;
                    InfoLog.write("插入标示符为" + content, true);
                    break;
                case "113":
                    content = "【题文】";
                    InfoLog.write("插入标示符为" + content, true);
                    break;
                case "114":
                    content = "【答案】";
                    InfoLog.write("插入标示符为" + content, true);
                    break;
                case "115":
                    content = "【难度】";
                    InfoLog.write("插入标示符为" + content, true);
                    break;
                case "116":
                    content = "【解析】";
                    InfoLog.write("插入标示符为" + content, true);
                    break;
                case "117":
                    content = "【知识点】";
                    InfoLog.write("插入标示符为" + content, true);
                    break;
                case "118":
                    content = "【难度】";
                    InfoLog.write("插入标示符为" + content, true);
                    break;
            }
        }

        //输入复合题小题时
        public static void ReturnSubQuestion(string number, ref string content,string itemName = "",string subItemName = "")
        {
            // The static shitix_flag selects between two code tables. Codes "112" and "113" give
            // the same tags in both, while the later codes map differently.
            if (ThisAddIn.shitix_flag)
            {
                switch (number)
                {
                    case "112":
                        content = "【题型】" + itemName;
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                    case "113":
                        content = "【题文】";
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                    case "114":
                        content = "【难度】";
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                    case "115":
                        content = "【知识点】";
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                    case "116":
                        content = "【题型】" + subItemName;
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                    case "117":
                        // Numbering looks upward from the cursor's paragraph for the nearest 【小题号】
                        // and inserts that number plus one. It falls back to 1 when there is no
                        // earlier tag, no number after it, or text that does not parse.
                        content = "【小题号】";
                        //获取当前光标行号
                        int line = ParagraphUtil.GetRangeParagraphIndex(Globals.ThisAddIn.WordApplication.ActiveDocument, Globals.ThisAddIn.WordApplication.Selection.Range);
                        // On failure, content keeps the bare 【小题号】 set above and the log line
                        // below is skipped, but the caller still inserts it.
                        if (line == -1)
                        {
                            InfoLog.write("查找当前行失败", true);
                            break;
                        }
                        //获取当前位置到向上面找到的第一个‘小题号’匹配标记的行数的偏移量
                        int lineDetal = ParagraphUtil.GetParagraphIndex(Globals.ThisAddIn.WordApplication.ActiveDocument, "【小题号】", line, true);
                        if (lineDetal == -1)
                        {
                            content = "【小题号】 1";
                        }
                        else
                        {
                            // Word's Paragraphs collection is indexed from 1, hence lineDetal + 1.
                            // Trim removes the paragraph's trailing mark.
                            string text = Globals.ThisAddIn.WordApplication.ActiveDocument.Paragraphs[lineDetal + 1].Range.Text.Trim();
                            text = text.Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace(" ", "");
                            // Keeps only the text after the last 【小题号】 in the paragraph,
                            // whitespace already removed, e.g. "【小题号】 3 【答案】" becomes "3【答案】".
                            text = text.Substring(text.LastIndexOf("【小题号】") + "【小题号】".Length);
                            if (string.IsNullOrEmpty(text))
                            {
                                content = "【小题号】 1";
                            }
                            else
                            {
                                // Cuts at the next tag, so "3【答案】" leaves "3".
                                if (text.IndexOf("【") != -1)
                                {
                                    text = text.Substring(0, text.IndexOf("【"));
                                }
                                // -1 marks a failed parse. Convert.ToInt32 throws on text such as
                                // 三, and the empty catch leaves -1, so numbering restarts at 1.
                                int tiCount = -1;
                                try
                                {
                                    tiCount = Convert.ToInt32(text);
                                }
                                catch (Exception ex)
                                {
                                }
                                if (tiCount == -1)
                                {
                                    content = "【小题号】 " + 1;
                                }
                                else
                                {
                                    // e.g. a previous number of 3 gives 【小题号】 4.
                                    content = "【小题号】 " + (tiCount + 1);
                                }
                            }
                        }
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                    case "118":
                        content = "【答案】";
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                    case "119":
                        content = "【解析】";
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                    case "120":
                        content = "【结束】";
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                }
            }
            else
            {
                // Without the flag, 完形填空 and 阅读理解 shift codes "114" to "117" one tag later than
                // other categories. Code "119" sets 【解析】 only for those two; for any other
                // category it leaves content unchanged, yet still logs it.
                switch (number)
                {
                    case "112":
                        content = "【题型】" + itemName;
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                    case "113":
                        content = "【题文】";
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                    case "114":
                        // e.g. 阅读理解 with "114" gives 【知识点】, while any other category gives 【答案】.
                        if (itemName.Equals("完形填空") || itemName.Equals("阅读理解"))
                        {
                            content = "【知识点】";
                        }
                        else
                        {
                            content = "【答案】";
                        }
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                    case "115":
                        if (itemName.Equals("完形填空") || itemName.Equals("阅读理解"))
                        {
                            // The sub-category name is appended here, e.g. subItemName 单选题 gives
                            // 【题型】单选题.
                            content = "【题型】" + subItemName;
                        }
                        else
                        {
                            content = "【解析】";
                        }
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                    case "116":
                        if (itemName.Equals("完形填空") || itemName.Equals("阅读理解"))
                        {
                            content = "【小题号】";
                        }
                        else
                        {
                            content = "【知识点】";
                        }
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                    case "117":
                        if (itemName.Equals("完形填空") || itemName.Equals("阅读理解"))
                        {
                            content = "【答案】";
                        }
                        else
                        {
                            content = "【小题号】";
                        }
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                    case "118":
                        content = "【难度】";
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                    case "119":
                        if (itemName.Equals("完形填空")||itemName.Equals("阅读理解"))
                        {
                            content = "【解析】";
                        }
                        InfoLog.write("插入标示符为" + content, true);
                        break;
                }
            }
            
        }

        /// <summary>
        /// 向WORD中插入字符
        /// </summary>
        /// <param name="content">要插入的字符</param>
        /// <param name="flag">true为错误标记使用的颜色</param>
        /// <param name="returnMark">true表示换行输入，false表示在原地直接输入</param>
        public static void AddContent(string content, bool flag = false, bool returnMark = false, bool normalAddComment = true)
        {
            // Inserts the tag, styles it as a tag, collapses to its end and then types a plain
            // black space, or a space plus paragraph mark, so text typed next does not inherit the
            // tag style.
            try
            {
                Application application = Globals.ThisAddIn.WordApplication;
                Selection selection = application.Selection;
                Range range = selection.Range;
                WdColor color = range.Font.Color;
                int? bold = range.Font.Bold;
                string name = range.Font.Name;
                float? size = range.Font.Size;

                // Range.InsertBefore extends the range to cover the new text, so the font settings
                // below apply to the tag together with whatever the selection already covered.
                range.InsertBefore(content);

                // normalAddComment true gives bold blue, or bold red when flag is set. False gives
                // plain black. Either way the font is 宋体 at 10.5 points.
                if (normalAddComment)
                {//标注的内容(批注的字体样式,字体颜色,字体大小,等标志)
                    range.Font.Bold = 1;
                    if (flag)
                        range.Font.Color = WdColor.wdColorRed;
                    else range.Font.Color = WdColor.wdColorBlue;

                }
                else
                {
                    range.Font.Bold = 0;
                    range.Font.Color = WdColor.wdColorBlack;
                }
                range.Font.Name = "宋体";
                range.Font.Size = float.Parse("10.5");

                object collapseEnd = WdCollapseDirection.wdCollapseEnd;
                // Collapsing to the end and selecting moves the cursor after the tag, so the
                // following space lands behind it.
                range.Collapse(ref collapseEnd);
                range.Select();

                // A line break is added only when returnMark is set and content is neither a lone
                // paragraph mark nor ends with a null character; otherwise a single space is
                // added. With returnMark true, empty content makes Substring throw, which the
                // catch logs.
                if (returnMark && content != "\r" && content.Substring(content.Length - 1, 1) != "\0")
                {//换行输入\回车符
                    Range selRange = selection.Range;
                    selRange.InsertAfter(" \r");
                    // The added space and paragraph mark are reset to black, non-bold, so typing
                    // continues in plain style.
                    selRange.Font.Color = WdColor.wdColorBlack;
                    selRange.Font.Bold = 0;

                    object end = WdCollapseDirection.wdCollapseEnd;
                    selRange.Collapse(ref end);
                    selRange.Select();
                }
                else
                {//原地直接输入
                    Range selRange = selection.Range;
                    selRange.InsertAfter(" ");
                    selRange.Font.Color = WdColor.wdColorBlack;
                    selRange.Font.Bold = 0;
                    object end = WdCollapseDirection.wdCollapseEnd;
                    selRange.Collapse(ref end);
                    selRange.Select();
                }
            }
            catch (Exception ex)
            {
                // Any failure from Word is logged here and not rethrown, so callers get no signal.
                InfoLog.write("向Word中插入标示符时出错：" + ex.Message, true);
            }
        }
    }
}
