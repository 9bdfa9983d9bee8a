/*
 * Checks the tagged question markup in a Word document before it is loaded into a question bank,
 * and returns 0 or a negative error code. A first pass runs Word's wildcard Find from the top of
 * the document and stores the span of each match whose text, with spaces removed, is in
 * Globals.ThisAddIn.lstEffectiveMarks. A second pass walks neighbouring pairs of stored spans,
 * checks the text between a tag and the next one according to the tag's kind, and counts tags
 * until the first error. The last tag is then checked against the end of the document, and the
 * counts are compared. The result is shown in a message box, or on success returned as a summary,
 * and one GUID per question is added to QuestionIds.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using System.Collections.Generic;
using AlvaVo;

namespace AlvaVo.Interfaces
{
    public partial class QuestionRegconizationEx
    {
        /// <summary>
        /// strFindText is used as a Word wildcard pattern. lstWfp is always left holding only this
        /// call's tag spans, and the Word selection is moved as a side effect. outputmessage is
        /// written only on success with showInfo false.
        /// </summary>
        public int PerformCheck(Microsoft.Office.Interop.Word.Application wordApp, 
            Microsoft.Office.Interop.Word.Document docu, string strFindText, 
            ref List<WordFindPosition> lstWfp, ref string outputmessage, bool showInfo = true)
        {
            //返回值：0表示合格；-1表示不完整；-2表示空；-3表示选择题选项个数不足；-4、-5表示当前学科没有题型；-6无对应学科题型；-7表示选项内容为空；
            //-8表示答案内容为空；-10表示判断题选项个数不正确；-12表示选择题答案内容无效；-13表示判断题答案内容无效；
            //-14表示难度不是有效值；-15表示题型不是有效值；-16表示答案格式不正确；
            object Unit = System.Reflection.Missing.Value;
            // The Find object belongs to the Selection, so each successful search moves the
            // selection onto the match. The collection loop below reads the match through
            // wordApp.Selection for this reason.
            Microsoft.Office.Interop.Word.Find f = wordApp.Selection.Find;
            f.Text = strFindText;
            f.Replacement.Text = "";
            f.Forward = true;
            // Stopping at the end of the document instead of wrapping lets a search eventually
            // fail, and that failure is what ends the collection loop.
            f.Wrap = WdFindWrap.wdFindStop;
            f.Format = false;
            f.MatchCase = false;
            f.MatchWholeWord = false;
            f.MatchByte = false;
            f.MatchAllWordForms = false;
            f.MatchSoundsLike = false;
            // With wildcards on, strFindText is read as a pattern, so one search can match any of
            // several tag shapes.
            f.MatchWildcards = true;//模糊匹配

            //第一步先找标签
            bool findFlag = true;
            object WdCellStart = Microsoft.Office.Interop.Word.WdUnits.wdStory;
            // The scan starts from the beginning of the main story so that tags before the current
            // cursor are also collected.
            wordApp.Selection.StartOf(ref WdCellStart, ref Unit);//最文首 
            string nowFindText = "";
            // questionType, questionStem, answer and explanation must end equal for a valid
            // document. filled records what kind of question is open: 1 for choice, 2 for
            // true/false, 0 for other.
            int questionType = 0, questionStem = 0, answer = 0, explanation = 0, endflag = 0, filled = 0;//选择填空解析标签数量
            int isEmpty = 0, choiceType = 0, judgeType = 0;
            // These per-type counters only feed the success summary. None of them affects the
            // result code.
            int chioceError1 = 0, chioceError2 = 0, chioceError7 = 0, chioceError8 = 0, chioceError9 = 0, chioceError11 = 0, chioceError12 = 0;
            // isOptionNumber counts option tags since the last question-type tag. It sets the
            // highest allowed answer letter and is checked when the next question-type tag
            // arrives.
            int isOptionNumber = 0;
            // isType holds the result code. It stays 0 until a check fails, and the first failure
            // also clears findFlag so that no later tag is examined.
            int isType = 0;
            // While this is set, the tags inside a reading or cloze block are checked but not
            // counted, until the matching 【结束】 tag.
            bool isInBookFlag = false;//是否阅读理解或完形填空题
            int nowpos;
            string strQuestionType = string.Empty;
            string qType = string.Empty;
            string matchStr = string.Empty;
            int indexCr = 0;

            // The list is created when null and then emptied, so positions left over from an
            // earlier call cannot mix with this scan.
            if (lstWfp == null)
            {
                lstWfp = new List<WordFindPosition>();
            }
            lstWfp.RemoveRange(0, lstWfp.Count);
            while (findFlag)
            {
                // Conditions are cleared on every pass so that each search uses only the text
                // pattern.
                f.ClearFormatting();//只有加上这个ClearFormatting()，才能清除搜索的限制条件
                nowpos = wordApp.Selection.Start;
                object WdCellEnd = Microsoft.Office.Interop.Word.WdCollapseDirection.wdCollapseEnd;
                // Collapsing to the end of the previous match makes the next search begin after
                // it; otherwise the same tag would be found again.
                wordApp.Selection.Collapse(ref WdCellEnd);//选中父节点标签的最后面这个位置
                // The loop ends when FindUtil.ExecuteFind reports no further match.
                if (FindUtil.ExecuteFind(f))
                {
                    // A match is kept only if its space-free text is a recognised mark.
                    // Unrecognised matches still move the selection forward.
                    nowFindText = wordApp.Selection.Text.Replace(" ", "");
                    if (Globals.ThisAddIn.lstEffectiveMarks.Contains(nowFindText))
                    {
                        var newWfp = new WordFindPosition();
                        // Start and End are character offsets in the document. The content of a
                        // tag is later taken as the range from its End to the next tag's Start.
                        newWfp.PositionStart = wordApp.Selection.Start;
                        newWfp.PositionEnd = wordApp.Selection.End;
                        lstWfp.Add(newWfp);
                    }
                }
                else
                {
                    findFlag = false;
                }
            }

            int nLen = lstWfp.Count;
            int nIndex = 0;
            findFlag = true;
            // A document with no recognised tags goes to the else branch and gets -1.
            if (nLen != 0)
            {
                // The loop stops one short of the last tag because each tag's content ends where
                // the next tag begins. The last tag is handled after the loop against the document
                // end.
                for (nIndex = 0; nIndex < nLen - 1 && findFlag != false; nIndex++)
                {
                    object wdStart = lstWfp[nIndex].PositionStart;
                    object wdEnd = lstWfp[nIndex].PositionEnd;
                    // The tag's own text is read again from its stored span and used to choose the
                    // check.
                    nowFindText = docu.Range(ref wdStart, ref wdEnd).Text;
                    object positonStart = lstWfp[nIndex].PositionEnd;
                    object positonEnd = lstWfp[nIndex + 1].PositionStart;
                    // This is kept as an int so the answer check can detect a tag that is directly
                    // followed by the next tag, with nothing in between.
                    var positonNextTag = (int)positonEnd; // 下一个标签开始位置

                    #region 第二步解析标签对应的内容中是否有数据
                    // Inside this switch, break leaves only the switch, so findFlag is what ends
                    // the outer loop after an error. continue skips straight to the next tag
                    // without counting.
                    switch (nowFindText)
                    {
                        case "【题型】":
                            {
                                // These checks apply to the previous question, so they run only
                                // when a new question-type tag arrives. A choice question needs at
                                // least 3 options, so 2 options gives -3.
                                if (filled == 1 && isOptionNumber < 3)
                                {
                                    findFlag = false;
                                    isType = -3;
                                    break;
                                }
                                // A true/false question must have exactly two option tags.
                                if (filled == 2 && isOptionNumber != 2)
                                {
                                    findFlag = false;
                                    isType = -10;
                                    break;
                                }
                                // The option state is reset here so the new question is measured
                                // on its own.
                                filled = 0;
                                isOptionNumber = 0;
                                //内容中含有公式则报错
                                if (docu.Range(ref positonStart, ref positonEnd).OMaths.Count != 0)
                                {
                                    findFlag = false;
                                    isType = -15;
                                    break;
                                }
                                //--当前标签结束位置, 当前标签开始位置
                                qType = docu.Range(ref positonStart, ref positonEnd).Text.Replace(" ", "");
                                // The type name is the text up to the first paragraph mark. For
                                // example, " 单选题\r..." becomes "单选题". If the span has no paragraph
                                // mark, the whole space-free span is used.
                                indexCr = qType.IndexOf("\r");
                                if (indexCr != -1)
                                {
                                    qType = qType.Substring(0, indexCr).Trim();
                                    if (qType.Length == 0 || string.IsNullOrEmpty(qType))
                                    {
                                        findFlag = false;
                                        isType = -1;
                                        break;
                                    }
                                }
                                // A null type map gives -4 and an empty one gives -5. Both lead to
                                // the same message.
                                if (Globals.ThisAddIn.QuestionTypeMap == null)
                                {
                                    findFlag = false;
                                    isType = -4;
                                    break;
                                }
                                else if (Globals.ThisAddIn.QuestionTypeMap.Count == 0)
                                {
                                    findFlag = false;
                                    isType = -5;
                                    break;
                                }
                                else
                                {
                                    // The name is matched against Qt_name without regard to case.
                                    // strQuestionType takes the matched Qt_type, and that value
                                    // later decides whether the answer content is validated. An
                                    // unmatched name gives -6.
                                    var flag = false;
                                    strQuestionType = string.Empty;
                                    foreach (QuestionType qtype in Globals.ThisAddIn.QuestionTypeMap)
                                    {
                                        if (string.Compare(qType, qtype.Qt_name, true) == 0)//匹配上了
                                        {
                                            flag = true;
                                            strQuestionType = qtype.Qt_type;
                                            break;
                                        }
                                    }
                                    if (!flag)
                                    {
                                        isType = -6;
                                        findFlag = false;
                                        break;
                                    }
                                }
                                //阅读理解或完形填空题题型，不按正常的规则来校验，按大篇幅的来校验
                                if (string.Compare("阅读理解", qType, true) == 0 || string.Compare("完形填空", qType, true) == 0)
                                {
                                    // Reading-comprehension and cloze questions open a block whose
                                    // inner tags are not counted, until 【结束】 closes it.
                                    isInBookFlag = true;
                                }
                                // isEmpty counts every accepted question-type tag, including
                                // reading and cloze. It drives the total in the summary and the
                                // number of GUIDs issued.
                                isEmpty = isEmpty + 1;//题型标签+1

                                // The exact type text chooses the summary bucket. Choice names set
                                // filled to 1 and true/false names set it to 2; all others leave
                                // it at 0, the value set by the reset above.
                                switch (qType)
                                {
                                    case "单选题":
                                        filled = 1;
                                        choiceType = choiceType + 1;
                                        chioceError1 = chioceError1 + 1;
                                        break;
                                    case "多选题":
                                        filled = 1;
                                        choiceType = choiceType + 1;
                                        chioceError2 = chioceError2 + 1;
                                        break;
                                    case "单项选择题":
                                        filled = 1;
                                        choiceType = choiceType + 1;
                                        chioceError1 = chioceError1 + 1;
                                        break;
                                    case "多项选择题":
                                        filled = 1;
                                        choiceType = choiceType + 1;
                                        chioceError2 = chioceError2 + 1;
                                        break;
                                    case "单项选择":
                                        filled = 1;
                                        choiceType = choiceType + 1;
                                        chioceError1 = chioceError1 + 1;
                                        break;
                                    case "多项选择":
                                        filled = 1;
                                        choiceType = choiceType + 1;
                                        chioceError2 = chioceError2 + 1;
                                        break;
                                    // The generic choice name counts toward choiceType only, not
                                    // toward the single or multiple counters.
                                    case "选择题":
                                        filled = 1;
                                        choiceType = choiceType + 1;
                                        break;
                                    case "填空题":
                                    case "填空":
                                        chioceError7 = chioceError7 + 1;
                                        break;
                                    case "简答题":
                                    case "简答":
                                        chioceError8 = chioceError8 + 1;
                                        break;
                                    case "论述题":
                                    case "论述":
                                    case "解答题":
                                        chioceError9 = chioceError9 + 1;
                                        break;
                                    case "判断题":
                                    case "判断":
                                        filled = 2;
                                        judgeType = judgeType + 1;
                                        break;
                                    case "计算题":
                                        chioceError11 = chioceError11 + 1;
                                        break;
                                    // Any name found in the type map but not listed here,
                                    // including the reading and cloze names, is counted as another
                                    // type.
                                    default:
                                        chioceError12 = chioceError12 + 1;
                                        break;
                                }
                                // For reading and cloze, continue skips both the completeness
                                // check and the question count.
                                if (isInBookFlag) continue;//解析是否阅读理解题
                                // Before a new question is counted, every earlier one must have
                                // had a stem and an explanation. For example, if the second
                                // question lacked a stem, then at the third type tag questionType
                                // is 2 and questionStem is 1, giving -1. Answers are compared only
                                // at the end.
                                if (questionType != questionStem || questionType != explanation)
                                {
                                    isType = -1;
                                    findFlag = false;
                                    break;
                                }
                                questionType = questionType + 1;
                                break;
                            }
                        case "【题文】":
                            {
                                //不含公式时检查内容是否为空
                                if (docu.Range(ref positonStart, ref positonEnd).OMaths.Count == 0)
                                {
                                    //--题干结束位置，题干开始位置
                                    matchStr = docu.Range(ref positonStart, ref positonEnd).Text.Replace(" ", "").Replace("\r", "");
                                    matchStr = matchStr.Replace("\u000B", "");//回车换行

                                    // An empty stem gives -1. A stem containing an equation skips
                                    // this text check because of the OMaths test above.
                                    if (matchStr.Length == 0 || string.IsNullOrEmpty(matchStr))
                                    {
                                        findFlag = false;
                                        isType = -1;
                                        break;
                                    }
                                }
                                // Stems inside a reading or cloze block are not counted.
                                if (isInBookFlag) continue;//解析是否阅读理解题
                                questionStem = questionStem + 1;
                                break;
                            }
                        case "【答案】":
                            // Answer content is validated only when the matched type's Qt_type is
                            // "1". Answers of every other type are only counted.
                            switch (strQuestionType)
                            {
                                case "1":
                                    //内容中含有公式则报错
                                    if (docu.Range(ref positonStart, ref positonEnd).OMaths.Count != 0)
                                    {
                                        findFlag = false;
                                        isType = -16;
                                        break;
                                    }
                                    // 答案尾与下一个标签之间没有内容
                                    if ((int)positonStart == positonNextTag)
                                    {
                                        findFlag = false;
                                        isType = -8;
                                        break;
                                    }
                                    //--答案尾巴位置，答案开始位置
                                    matchStr = docu.Range(ref positonStart, ref positonEnd).Text.Replace(" ", "").Replace("\u000B", "\r");
                                    indexCr = matchStr.IndexOf("\r");
                                    // If the span holds no paragraph or line break, the answer
                                    // text skips the checks below.
                                    if (indexCr != -1)
                                    {
                                        matchStr = matchStr.Substring(0, indexCr).Trim();
                                        if (matchStr.Length == 0 || string.IsNullOrEmpty(matchStr))
                                        {
                                            findFlag = false;
                                            isType = -8;
                                            break;
                                        }
                                        // This list collects each answer letter in lower case. It
                                        // is used to detect repeats and to count letters for
                                        // single choice.
                                        List<string> answerError = new List<string>();
                                        if (qType == "选择题" || qType == "多项选择" || qType == "单项选择" || qType == "单项选择题" || qType == "多项选择题") //选择题
                                        {
                                            #region 答案错误判断判断
                                            char[] charValue = matchStr.ToCharArray();
                                            // The allowed range follows the option count. With 4
                                            // options, 65+3 gives 'D' and 97+3 gives 'd', so "AC"
                                            // passes, "AE" gives -12, and "Aa" gives -12 as a
                                            // repeat.
                                            char maxChar = Convert.ToChar(65 + isOptionNumber - 1);
                                            char minChar = Convert.ToChar(97 + isOptionNumber - 1);
                                            for (int i = 0; i < charValue.Length; i++)
                                            {
                                                if (charValue[i] >= 'A' && charValue[i] <= maxChar)
                                                {
                                                }
                                                else if (charValue[i] >= 'a' && charValue[i] <= minChar)
                                                {
                                                }
                                                else
                                                {
                                                    findFlag = false;
                                                    isType = -12;
                                                    // This break leaves only the character loop. isType
                                                    // is already set, and findFlag stops the tag loop
                                                    // after this tag.
                                                    break;
                                                }

                                                if (answerError.Contains(charValue[i].ToString().ToLower()))//查有没有重复的选项答案  AB AA
                                                {
                                                    findFlag = false;
                                                    isType = -12;
                                                    break;
                                                }
                                                answerError.Add(charValue[i].ToString().ToLower());
                                            }

                                            #endregion
                                        }
                                        // Single-choice names need exactly one distinct letter.
                                        // "AB" or an empty letter set gives -12.
                                        if (qType == "单项选择" || qType == "单项选择题")//如果为单选题，在对选项答案做个判断；不能是两个，也不能是空值
                                        {
                                            if (answerError.Count != 1)
                                            {
                                                findFlag = false;
                                                isType = -12;
                                                break;
                                            }
                                        }
                                        // A true/false answer must be exactly one character from
                                        // A, B, a or b. Anything else gives -13.
                                        if (qType == "判断题")//判断题，答案开始ABab其他的不算。
                                        {
                                            char[] charValue = matchStr.ToCharArray();
                                            if (charValue.Length != 1)
                                            {
                                                findFlag = false;
                                                isType = -13;
                                                break;
                                            }
                                            for (int i = 0; i < charValue.Length; i++)
                                            {
                                                if (charValue[i] >= 'A' && charValue[i] <= 'B')
                                                {
                                                }
                                                else if (charValue[i] >= 'a' && charValue[i] <= 'b')
                                                {
                                                }
                                                else
                                                {
                                                    findFlag = false;
                                                    isType = -13;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    break;
                            }
                            // Answers inside a reading or cloze block are not counted.
                            if (isInBookFlag) continue;//解析是否阅读理解题
                            answer = answer + 1;
                            break;
                        // Only the count of explanations is kept. Their content is not examined.
                        case "【解析】":
                            if (isInBookFlag) continue;//解析是否阅读理解题
                            explanation = explanation + 1;
                            break;
                        // A difficulty containing an equation gives -14. Otherwise its first line,
                        // trimmed, must be empty or be found in lstDifficulties.
                        case "【难度】":
                            {
                                //内容中含有公式则报错
                                if (docu.Range(ref positonStart, ref positonEnd).OMaths.Count != 0)
                                {
                                    findFlag = false;
                                    isType = -14;
                                    break;
                                }

                                //--难度结束位置，难度开始位置
                                string sTemp = docu.Range(ref positonStart, ref positonEnd).Text.Replace(" ", "");
                                int correction = sTemp.IndexOf("\r");

                                // If no paragraph mark follows the tag's content, the difficulty
                                // is accepted unchecked.
                                if (correction == -1) break;
                                sTemp = sTemp.Substring(0, correction).Trim().Replace("\u000B", "");
                                // An empty first line is allowed, as is any value listed in
                                // lstDifficulties.
                                if (sTemp.Length == 0 || lstDifficulties.Contains(sTemp)) break;
                                findFlag = false;
                                isType = -14;
                                break;
                            }
                        case "【结束】":
                            // Inside a block, 【结束】 closes it and is not counted. Outside a block
                            // it only increments endflag, which no check uses.
                            if (isInBookFlag)
                            {
                                isInBookFlag = !isInBookFlag;
                                continue;
                            }
                            endflag = endflag + 1;
                            break;
                        default://文字或[选项
                            // Any tag containing 【选项 counts as an option. An option whose text,
                            // without spaces and line breaks, is empty gives -7. Options
                            // containing equations skip that emptiness test.
                            if (nowFindText.IndexOf("【选项") != -1)
                            {
                                //不含公式时检查选项内容是否为空
                                if (docu.Range(ref positonStart, ref positonEnd).OMaths.Count == 0)
                                {
                                    //--选项尾巴位置，选项开始位置
                                    string isEmptyText = docu.Range(ref positonStart, ref positonEnd).Text.Replace(" ", "");
                                    isEmptyText = isEmptyText.Trim().Replace("\r", "").Replace("\u000B", "");
                                    if (isEmptyText.Length == 0 || string.IsNullOrEmpty(isEmptyText))
                                    {
                                        findFlag = false;
                                        isType = -7;
                                        break;
                                    }
                                }
                                isOptionNumber = isOptionNumber + 1;
                                break;
                            }
                            break;
                    }
                    #endregion
                }
                // The last tag has no following tag, so its content runs to the end of the
                // document. Only knowledge-point, explanation and difficulty tags are handled
                // here, and other tags in last position are ignored.
                object tempStart = lstWfp[nLen - 1].PositionStart;
                object tempEnd = lstWfp[nLen - 1].PositionEnd;
                nowFindText = docu.Range(ref tempStart, ref tempEnd).Text;
                switch (nowFindText)
                {
                    case "【知识点】":
                        break;
                    case "【解析】":
                        if (isInBookFlag) break;//解析是否阅读理解题
                        explanation = explanation + 1;
                        break;
                    case "【难度】":
                        {
                            //内容中含有公式则报错
                            Object dEnd = docu.Content.End;
                            // The range runs from the end of the tag to the end of the document,
                            // mirroring the in-loop difficulty check.
                            if (docu.Range(ref tempEnd, ref dEnd).OMaths.Count != 0)
                            {
                                isType = -14;
                                break;
                            }
                            //--难度结束位置，文档结束位置
                            string sTemp = docu.Range(ref tempEnd, ref dEnd).Text.Replace(" ", "");
                            indexCr = sTemp.IndexOf("\r");
                            if (indexCr != -1)
                            {
                                sTemp = sTemp.Substring(0, indexCr).Trim().Replace("\u000B", "");
                                if (sTemp.Length != 0 && !lstDifficulties.Contains(sTemp))
                                {
                                    isType = -14;
                                    break;
                                }
                            }
                            break;
                        }
                }
            }
            else { isType = -1; };
            #region  统计规则，各标签个数须一致
            // With no earlier error, the four main counters must be equal. For example, three
            // questions with only two answers gives -1.
            if (isType == 0)
            {
                if (questionType != questionStem || questionType != answer || questionType != explanation)
                {
                    isType = -1;
                }
            }
            #endregion
            // A document with no counted question gives -2. This includes one that holds only
            // reading or cloze blocks, since those are not counted.
            if (questionType == 0 && isType == 0)
            {
                isType = -2;
            }
            string messageValue = string.Empty;
            if (isType != 0)
            {
                switch (isType)
                {
                    // questionType counts questions already completed, so when a new type tag
                    // raises -3, the number shown is that of the question whose options fell
                    // short.
                    case -3:
                        messageValue = "第" + questionType + "题选项个数不正确, 请查看！";
                        break;
                    case -1:
                    case -2:        //题目不完整
                        // GetMin's result over the four counters is compared with each counter in
                        // order, and the first equal counter chooses the message. The message
                        // names the question one past that counter: with questionType 3 and
                        // questionStem 2, the stem of question 3 is reported.
                        if (questionType != 0)
                        {
                            var nMin = GetMin(questionType, questionStem, answer);
                            nMin = GetMin(questionType, explanation, nMin);
                            if (nMin == questionType)
                            {
                                messageValue = "第" + (questionType + 1) + "题题型格式不正确, 请查看！";
                            }
                            else if (nMin == questionStem)
                            {
                                messageValue = "第" + (questionStem + 1) + "题题文格式不正确, 请查看！";
                            }
                            else if (nMin == answer)
                            {
                                messageValue = "第" + (answer + 1) + "题答案格式不正确, 请查看！";
                            }
                            else if (nMin == explanation)
                            {
                                messageValue = "第" + (explanation + 1) + "题没有解析标签, 无法录入试题库, 请查看！";
                            }
                        }
                        else
                        {
                            // This is the message when no question was counted at all.
                            messageValue = "目前没有录入任何题型！";
                        }
                        break;
                    case -5:
                    case -4:
                        messageValue = "当前学科没有题型！";
                        break;
                    case -6:
                        // The failing type tag has not been counted yet, so adding 1 names the
                        // question being read.
                        messageValue = "当前学科不支持第<" + (questionType + 1) + ">道题题型, 请您确认！";
                        break;
                    case -7:
                        messageValue = "第" + questionType + "题选项内容为空, 无法录入试题库, 请查看！";
                        break;
                    case -8:
                        messageValue = "第" + questionType + "题答案内容为空, 无法录入试题库, 请查看！";
                        break;
                    case -9:
                        messageValue = "第" + questionType + "题为选择题, 选项个数不是有效的, 请查看！";
                        break;
                    case -12:
                        messageValue = "第" + questionType + "题为选择题, 答案内容不是有效的, 请查看！";
                        break;
                    case -13:
                        messageValue = "第" + questionType + "题为判断题, 答案内容不是有效的, 请查看！";
                        break;
                    case -14:
                        messageValue = "第" + questionType + "题为难度只能是 { 易、中、难 }三者之一, 请查看！";
                        break;
                    case -15:
                        // As with -6, the question whose type failed is one past the count.
                        messageValue = "第" + (questionType + 1) + "题题型内容不是有效的, 请查看！";
                        break;
                    case -16:
                        messageValue = "第" + (questionType) + "题答案格式不正确, 请查看！";
                        break;
                }
                // Every nonzero result shows a message box here before the code is returned.
                MessageBox.Show("错误代码ST003:" + messageValue, "提示");
            }

            if (0 == isType)
            {
                // One new GUID is appended to QuestionIds for each question-type tag, including
                // reading and cloze. The list is not cleared here, so repeated successful checks
                // keep adding to it.
                for (int i = 0; i < isEmpty; ++i)
                {
                    QuestionIds.Add(Guid.NewGuid().ToString());
                }
                if (showInfo)
                {
                    // isEmpty is the total, followed by the per-type counts in the order the
                    // placeholders reference them.
                    messageValue = string.Format("您输入的试题格式正确, 共计：{0}道题, 详细信息如下：\r" +
                        "\t选择题：{1} 道题\r\t" +
                        "填空题：{4} 道题\r\t" +
                        "判断题：{5} 道题\r\t" +
                        "简答题：{6} 道题\r\t" +
                        "解答题：{7} 道题\r\t" +
                        "计算题：{8} 道题\r\t" +
                        "其他题型：{9} 道题", isEmpty, choiceType,
                        chioceError1, chioceError2, chioceError7, judgeType, chioceError8, chioceError9, chioceError11, chioceError12);
                    MessageBox.Show("错误代码ST004:" + messageValue, "提示");
                }
                else
                {
                    // With showInfo false, the same summary is returned through outputmessage
                    // instead of being shown in a box.
                    outputmessage = string.Format("您共计上传试题：{0}道题, 详细信息如下：\r" +
                        "\t选择题：{1} 道题\r\t" +
                        "填空题：{4} 道题\r\t" +
                        "判断题：{5} 道题\r\t" +
                        "简答题：{6} 道题\r\t" +
                        "解答题：{7} 道题\r\t" +
                        "计算题：{8} 道题\r\t" +
                        "其他题型：{9} 道题", isEmpty, choiceType,
                        chioceError1, chioceError2, chioceError7, judgeType, chioceError8, chioceError9, chioceError11, chioceError12);
                }

            }
            // The return value is 0 for a valid document or the first error code found.
            return isType;
        }
    }
}
