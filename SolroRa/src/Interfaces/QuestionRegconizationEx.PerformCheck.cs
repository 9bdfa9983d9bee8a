/*
 * Turns a marked-up Word document into question objects and validates them. It finds every mark
 * matching strFindText and collects into a RegconizeResult the text that follows each mark. It
 * then checks each question and shows either a dialog with counts per question type or a numbered
 * error message. Control runs from a one-time fetch of question type names, through
 * RecognizeMarkRange and CheckQuestionMark, to an optional download of the knowledge structure. A
 * single pass over the mark list then opens, fills and closes Question objects, and CheckQuestion
 * runs as each one closes. Failures travel as numeric errCode values that are turned into messages
 * at the end, and the Word selection moves to the failing question or returns to where the user
 * left it.
 */
using SolroRa.Interface;
using SolroRa.Utillity;
using SolroRa.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Word;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace SolroRa.Interfaces
{
    //翻译word文档类
    public partial class QuestionRegconizationEx
    {
        #region 根据标识转换试题
        /// <summary>
        /// 根据标识转换试题
        /// </summary>
        /// <param name="wordApp">word应用实例</param>
        /// <param name="docu">需要转换的文档</param>
        /// <returns>成功或失败</returns>
        public int PerformCheckEx(Microsoft.Office.Interop.Word.Application wordApp, Microsoft.Office.Interop.Word.Document docu, ref List<WordMarkInfo> lstWMI, ref string errMsg,ref string outputmessage, string strFindText = "【*】", bool showInfo = true, bool writeLog = false, DelegateUtil.DeleWriteLog procWriteLog = null, bool checkContent = false, Microsoft.Office.Interop.Word.Document docCheckContent = null, bool isUploading = false)
        {
            // Returns 1 at once without touching the selection or lstWMI, so callers can tell
            // missing arguments apart from check failures, which return 4.
            if (wordApp == null || docu == null)
            {
                errMsg = "ErrorNullParameters";
                return 1;
            }
            // The basic and complex type names are downloaded only once per add-in session;
            // SuccGetQuestionType is set only after both lists have been copied, so a failed fetch
            // is retried on the next call.
            if (!Globals.ThisAddIn.SuccGetQuestionType)
            {
                // Builds the endpoint URL by adding RibbonMain.protocol only when GlobalIP lacks
                // it, and by choosing the path with or without a leading slash depending on
                // whether GlobalIP already ends in one, so the result never holds a double slash.
                string exam_type_url = string.Format("{0}{1}", ThisAddIn.GlobalIP.StartsWith(RibbonMain.protocol) ? ThisAddIn.GlobalIP : RibbonMain.protocol + ThisAddIn.GlobalIP, ThisAddIn.GlobalIP.EndsWith("/") ? "evredor_yy/ypt/question/getBasicAndComplexType" : "/evredor_yy/ypt/question/getBasicAndComplexType");
                // A 10000 timeout is passed to the web call; an empty or null reply is treated as
                // a failure, logged, shown as ST005, and returns 4.
                string QuestionTypeInfo = GetWebMessage.WebMessage(exam_type_url, ref errMsg, 10000);
                if (string.IsNullOrEmpty(QuestionTypeInfo))
                {
                    InfoLog.write("获取试题题型信息出错", true);
                    MessageBox.Show("错误代码ST005:获取试题题型信息出错", "提示");
                    return 4;
                }
                QuestionTypeInfos questionTypeInfos = GetWebMessage.GetQuestionTypeInfo(QuestionTypeInfo);
                if (questionTypeInfos == null)
                {
                    MessageBox.Show("错误代码ST006:获取试题题型信息出错,请稍后重试！", "提示");
                    return 4;
                }
                // Names are appended, not replaced, so these lists are filled only by this first
                // successful fetch because of the SuccGetQuestionType guard.
                foreach (string str in questionTypeInfos.BasicQuestionTypes)
                {
                    Globals.ThisAddIn.BasicQuestionTypeNames.Add(str);
                }
                foreach (string str in questionTypeInfos.ComplexQuestionTypes)
                {
                    Globals.ThisAddIn.ComplexQuestionTypeNames.Add(str);
                }
                Globals.ThisAddIn.SuccGetQuestionType = true;
            }
            // The -1 values mean "not recorded"; the selection-restoring code at the end checks
            // for -1 before building a Range.
            int funcReturnValue;
            long wordRangeStart, wordRangEnd, selectorStart, selectorEnd;
            wordRangeStart = wordRangEnd = -1L;
            selectorStart = selectorEnd = -1L;
            String strMark = string.Empty;
            String res = string.Empty;
            String questionTypeName = string.Empty;
            string knowledgeDatas = string.Empty;
            Question question = null;
            bool isComplex = false;
            bool isSubQuestion = false;
            bool isObjective = false;
            int prevMultiType = -1;
            int numTitles = 0;
            int optionIndex = 0;
            int complexQuestionCount = 0;
            int errCode = 0;
            int SubQuestionCount = 0;
            try
            {
                // The user's selection is saved before any work so it can be restored when the
                // check passes.
                selectorStart = wordApp.Selection.Start;
                selectorEnd = wordApp.Selection.End;

                if (lstWMI == null)
                {
                    lstWMI = new List<WordMarkInfo>();
                }
                // The list is emptied before RecognizeMarkRange receives it by ref; the loop below
                // walks whatever marks that call leaves in it.
                lstWMI.RemoveRange(0, lstWMI.Count);
                if ((funcReturnValue = RecognizeMarkRange(wordApp, docu, ref lstWMI, ref errMsg, strFindText, writeLog, procWriteLog)) != 0) return funcReturnValue;

                // On success funcReturnValue is left at 0 here, and that 0 is what the method
                // finally returns when errCode also stays 0.
                if ((funcReturnValue = CheckQuestionMark(wordApp, docu, lstWMI, ref errMsg)) != 0)
                {
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        MessageBox.Show(errMsg, "提示");
                    }
                    return funcReturnValue;
                }


                Microsoft.Office.Interop.Word.Range dr = null;
                RegconizeResult fd = new RegconizeResult();

                // In UseForFuZhong mode no knowledge structure is fetched, ks stays null, and
                // every CheckQuestion call below uses the overload without ks.
                if (!Globals.ThisAddIn.UseForFuZhong)
                {
                    // knowledgeDatas first holds the request URL built from GlobalIP and the
                    // current subject id; the fetch below overwrites it with the reply text.
                    knowledgeDatas = string.Format("{0}{1}{2}{3}{4}", ThisAddIn.GlobalIP.StartsWith(RibbonMain.protocol) ? "" : RibbonMain.protocol, ThisAddIn.GlobalIP, ThisAddIn.GlobalIP.EndsWith("/") ? "" : "/", "evredor_yy/ypt/resource/getStructureBySubject?subject_id=", ThisAddIn._currentSubject.SubjectId);
                    InfoLog.write("知识点返回" + knowledgeDatas, true);
                }
                KnowledgeSerialization ks = null;
                // The loop condition can never be true, so the body runs exactly once; a break in
                // the knowledge section leaves this do block, while a break inside the foreach
                // only leaves the mark loop.
                do
                {
                    if (!Globals.ThisAddIn.UseForFuZhong)
                    {
                        #region Verify Knowledge Result

                        try
                        {
                            // Errors 24, 25 and 26 are set before each throw so that, if the
                            // fallback below neither finds the subject nor lets the user go on,
                            // the last code explains why.
                            knowledgeDatas = GetWebMessage.WebMessage(knowledgeDatas, ref errMsg, 10000);
                            if (string.IsNullOrEmpty(knowledgeDatas))
                            {
                                errCode = 24;
                                throw new Exception("知识点返回为空");
                            }

                            ks = new KnowledgeSerialization();
                            if (JsonSerrialization.KnowledgeSerialize(knowledgeDatas, ref ks, ref errMsg) != 0)
                            {
                                errCode = 25;
                                throw new Exception("知识点序列化失败");
                            }
                            if (ks.StructureInfo == null)
                            {
                                errCode = 26;
                                throw new Exception("知识点数据不合法");
                            }
                        }
                        catch (Exception e)
                        {
                            // Fallback when the knowledge structure can't be used: without an app
                            // data folder there is no ignore list to consult, so the check stops
                            // with error code 1.
                            if (string.IsNullOrEmpty(Globals.ThisAddIn.AddinInfo.AppDataPath))
                            {
                                errCode = 1;
                                break;
                            }
                            string path = Globals.ThisAddIn.AddinInfo.AppDataPath;
                            path += path.EndsWith("\\") ? "" : "\\";
                            path += "FenviRelReference.xml";

                            XmlDocument xmlDoc = new XmlDocument();
                            // Setting XmlResolver to null stops XmlDocument from fetching external
                            // DTDs or entities while loading the configuration file.
                            xmlDoc.XmlResolver = null;
                            bool bConfigExist = false, bFind = false, bConfigs = false;

                            try
                            {
                                // Any failure to open or parse the file is swallowed, leaving
                                // xmlDoc empty, so the search below finds nothing and the user is
                                // asked instead.
                                try
                                {
                                    using (StreamReader sr = new StreamReader(path))
                                    {
                                        xmlDoc.Load(sr);
                                    }
                                }
                                catch
                                {
                                }

                                // Looks for a Subject element whose id equals the current subject
                                // under /FenviRel/Configs/KnowledgeIgnore; bConfigs and
                                // bConfigExist record which levels exist so that only missing ones
                                // are created later.
                                XmlNodeList xNodeList = xmlDoc.SelectNodes("/FenviRel/Configs");
                                if (xNodeList != null && xNodeList.Count != 0)
                                {
                                    bConfigs = true;
                                    foreach (XmlNode xBase in xNodeList)
                                    {
                                        foreach (XmlNode xn in xBase.ChildNodes)
                                        {
                                            if (xn.Name == "KnowledgeIgnore")
                                            {
                                                bConfigExist = true;
                                                foreach (XmlNode xnChild in xn.ChildNodes)
                                                {
                                                    // A Subject element without an id attribute makes
                                                    // this throw, and the catch below then ends the
                                                    // check with error code 1.
                                                    if (xnChild.Name == "Subject" && ThisAddIn._currentSubject.SubjectId == xnChild.Attributes["id"].Value)
                                                    {
                                                        bFind = true;
                                                        // A listed subject means knowledge points are
                                                        // skipped for it: CheckWithKnowledgement becomes
                                                        // false and the pending 24 to 26 error is cleared so
                                                        // the mark scan runs.
                                                        CheckWithKnowledgement = !bFind;
                                                        errCode = 0;
                                                        break;
                                                    }
                                                }
                                                if (bFind)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                        if (bFind)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            catch (Exception e1)
                            {
                                errCode = 1;

                                break;
                            }

                            try
                            {
                                // Only reached when the subject is not on the ignore list; the
                                // dialog text names the current semester and subject.
                                if (!bFind)
                                {
                                    string tips = string.Format("{0}{1}{2}{3}", ThisAddIn._currentSemester.SemesterName, ThisAddIn._currentSubject.SubjectName, "\r\n没有知识点体系结构,忽略以后将不能使用", "\r\n知识点筛选，是否忽略并继续上传。");
                                    KnowledgeConfirmForm cd = new KnowledgeConfirmForm(tips);
                                    cd.ShowInTaskbar = false;
                                    cd.ShowDialog();
                                    // Only when the user both ticks the "don't ask again" option
                                    // and chooses to continue is the subject written to the ignore
                                    // file, so the next run skips this dialog.
                                    if (cd.NoConfirmDialog && cd.ResumeOrTerminate)
                                    {
                                        XmlNode xParent = null, xnAdd = null;
                                        // Missing parent elements are created one level at a time,
                                        // so each SelectSingleNode below finds its parent. If the
                                        // file was missing or empty, the FenviRel root is created
                                        // first.
                                        if (!bConfigs)
                                        {
                                            xParent = xmlDoc.SelectSingleNode("/FenviRel") ?? xmlDoc.AppendChild(xmlDoc.CreateElement("FenviRel"));

                                            xnAdd = xmlDoc.CreateNode(XmlNodeType.Element, "Configs", "");
                                            xParent.AppendChild(xnAdd);
                                            xmlDoc.Save(path);
                                        }
                                        // KnowledgeIgnore is created under Configs when missing;
                                        // the file is saved after each level so partial changes
                                        // are not lost.
                                        if (!bConfigExist)
                                        {
                                            xParent = xmlDoc.SelectSingleNode("/FenviRel/Configs");
                                            xnAdd = xmlDoc.CreateNode(XmlNodeType.Element, "KnowledgeIgnore", "");
                                            xParent.AppendChild(xnAdd);
                                            xmlDoc.Save(path);
                                        }
                                        {
                                            // The Subject element is always appended here, which
                                            // is safe because this code runs only when bFind is
                                            // false and the subject is therefore not yet listed.
                                            xParent = xmlDoc.SelectSingleNode("/FenviRel/Configs/KnowledgeIgnore");
                                            xnAdd = xmlDoc.CreateNode(XmlNodeType.Element, "Subject", "");
                                            XmlAttribute xa = xmlDoc.CreateAttribute("id");
                                            xa.Value = ThisAddIn._currentSubject.SubjectId;
                                            xnAdd.Attributes.Append(xa);
                                            xParent.AppendChild(xnAdd);
                                            xmlDoc.Save(path);
                                        }
                                    }

                                    // Continuing turns off knowledge checking and clears the error
                                    // even when nothing was saved to the file; stopping throws so
                                    // the catch below sets error 31.
                                    if (cd.ResumeOrTerminate)
                                    {
                                        CheckWithKnowledgement = false;
                                        errCode = 0;
                                    }
                                    else
                                    {
                                        throw new Exception("知识点接口数据异常，用户选择停止上传！");
                                    }
                                }
                            }
                            catch (Exception e1)
                            {
                                // Error 31 marks a stop chosen by the user; the display code
                                // further down skips showing any message for it.
                                InfoLog.write(e1.Message, true);
                                errCode = 31;
                                break;
                            }
                        }

                        #endregion
                    }

                    // Walks marks in list order, with question holding the item being filled; each
                    // 【题型】-style type mark closes the previous item, and every other mark writes
                    // into the current one.
                    foreach (WordMarkInfo wmi in lstWMI)
                    {
                        strMark = wmi.Mark.Trim();
                        // The start and end are boxed into objects because the interop Range
                        // method takes its arguments by ref as object.
                        object start = wmi.PositionStart;
                        object end = wmi.PositionEnd;
                        //截取离标识间隔的范围
                        dr = docu.Range(ref start, ref end);
                        // When checkContent is set, each mark's range is compared with
                        // docCheckContent, and a mismatch stops the scan with error 28, which has
                        // no message of its own.
                        if (checkContent)
                        {
                            if (CheckContent(dr, docCheckContent) != 0)
                            {
                                errCode = 28;
                                break;
                            }
                        }
                        // A type mark first closes and checks whatever question is open before
                        // starting a new one.
                        if (string.CompareOrdinal(strMark, DsQuestionTypeName.QuestionTypeName) == 0)
                        {
                            // A top-level question is checked as a standalone item with the
                            // objective flag of its own type, and its knowledge ids are collected
                            // for later use.
                            if (question != null)
                            {
                                if (isComplex == false)
                                {
                                    if (!Globals.ThisAddIn.UseForFuZhong)
                                    {
                                        if (CheckQuestion(question, ks, ref errCode, ref errMsg, isObjective, false, false, false) != 0)
                                        {
                                            break;
                                        }
                                        KnowledgeIds.Add(question.QuestionKnowledgeIds);
                                    }
                                    else
                                    {
                                        if (CheckQuestion(question, ref errCode, ref errMsg, isObjective, false, false, false) != 0)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else if (prevMultiType != -1)
                                {
                                    // Inside a complex question the open item is its last
                                    // sub-question; it is checked here with the cloze flag set
                                    // only when the parent is a cloze (prevMultiType 1). The
                                    // parent itself is checked later, at its end mark.
                                    if (prevMultiType == 1)
                                    {
                                        if (!Globals.ThisAddIn.UseForFuZhong)
                                        {
                                            if (CheckQuestion(question, ks, ref errCode, ref errMsg, isSubQuestion, isComplex, true, false) != 0)
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if (CheckQuestion(question, ref errCode, ref errMsg, isSubQuestion, isComplex, true, false) != 0)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (!Globals.ThisAddIn.UseForFuZhong)
                                        {
                                            if (CheckQuestion(question, ks, ref errCode, ref errMsg, isSubQuestion, isComplex, false, false) != 0)
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if (CheckQuestion(question, ref errCode, ref errMsg, isSubQuestion, isComplex, false, false) != 0)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                                // Clearing question makes sure an error here leaves nothing open,
                                // and it lets the type lookup below decide what to open next.
                                question = null;
                            }
                            // Carriage returns, vertical tabs, spaces and tabs are removed so that
                            // a type line such as "单 选 题\r" matches the stored type name.
                            questionTypeName = dr.Text.Replace("\r", "").Replace("\v", "").Replace(" ", "").Replace("\t", "");

                            List<QuestionType> ltq = Globals.ThisAddIn.QuestionTypeMap;
                            // The type must exist in QuestionTypeMap (compared
                            // case-insensitively); otherwise error 4 is raised and the mark's
                            // range is saved so it can be selected for the user.
                            if (!ltq.Any(qt => string.Compare(questionTypeName, qt.Qt_name, true) == 0))
                            {
                                errCode = 4;
                                wordRangeStart = wmi.PositionStart;
                                wordRangEnd = wmi.PositionEnd;
                                break;
                            }

                            // A complex type opens a MultiSubQuestion container; SubQuestionCount
                            // counts these openers so it can be matched later with the number of
                            // end marks.
                            if (Globals.ThisAddIn.ComplexQuestionTypeNames.Contains(questionTypeName))
                            {
                                isComplex = true;
                                question = new MultiSubQuestion();
                                SubQuestionCount++;
                                question.QuestionType = questionTypeName;
                                question.IsComplex = true;
                                question.BaseQuestionType = 2;
                                wordRangeStart = wmi.PositionStart;
                                wordRangEnd = wmi.PositionEnd;
                                numTitles++;
                                // A failed objectivity lookup stops with error 23, which is
                                // reported as a failure to get type information from the server.
                                if (IsObjective(question.QuestionType, Globals.ThisAddIn.QuestionTypeMap, ref isObjective, ref errMsg) != 0)
                                {
                                    errCode = 23;
                                    break;
                                }
                                // prevMultiType records which complex kind is open (0 base, 1
                                // cloze, 2 reading); a complex type matching none of the three
                                // leaves it at -1, so its sub-questions are not checked when the
                                // next type mark arrives.
                                if (string.Compare(questionTypeName, DsQuestionTypeName.ComplexQuestionBase, StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    prevMultiType = 0;
                                }
                                else if (string.Compare(questionTypeName, DsQuestionTypeName.ComplexQuestionCloze, StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    prevMultiType = 1;
                                }
                                else if (string.Compare(questionTypeName, DsQuestionTypeName.ComplexQuestionReading, StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    prevMultiType = 2;
                                }
                            }
                            // A basic type opens a BaseQuestion, and optionIndex is reset so its
                            // options must again start at A.
                            if (Globals.ThisAddIn.BasicQuestionTypeNames.Contains(questionTypeName))
                            {
                                question = new BaseQuestion();
                                optionIndex = 0;
                                question.QuestionType = questionTypeName;
                                question.LstOptions = new List<QuestionOption>();
                                // While a complex question is open, the basic question becomes a
                                // sub-question of the last item in fd.Questions, which is that
                                // container; QuestionIndex is its 1-based position, used in the
                                // error 7 message.
                                if (isComplex)
                                {
                                    isSubQuestion = true;
                                    question.IsComplex = true;
                                    question.BaseQuestionType = 1;

                                    MultiSubQuestion ms;
                                    ms = fd.Questions[fd.Questions.Count - 1] as MultiSubQuestion;
                                    ms.LstQuestions.Add(question as BaseQuestion);
                                    question.QuestionIndex = ms.LstQuestions.Count;
                                }
                                else
                                {
                                    // Only top-level questions raise numTitles, so numTitles
                                    // matches the 1-based number the user sees in error messages.
                                    numTitles++;
                                    isSubQuestion = false;
                                    question.IsComplex = false;
                                    if (IsObjective(question.QuestionType, Globals.ThisAddIn.QuestionTypeMap, ref isObjective, ref errMsg) != 0)
                                    {
                                        errCode = 23;
                                        break;
                                    }
                                }
                            }
                            // Sub-questions are not added to fd.Questions because they already
                            // live in their parent's LstQuestions; containers and standalone
                            // questions are added, and the loop moves to the next mark.
                            if (question != null)
                            {
                                if (isComplex == false)
                                {
                                    wordRangeStart = wmi.PositionStart;
                                    wordRangEnd = wmi.PositionEnd;
                                }
                                if (question.IsComplex && question.BaseQuestionType == 1)
                                {
                                    continue;
                                }
                                fd.Questions.Add(question);
                                continue;
                            }
                        }
                        // A type name that is in QuestionTypeMap but in neither the basic nor the
                        // complex list leaves question null here too, and is reported like a
                        // missing type mark (error 3).
                        if (question == null)
                        {
                            errCode = 3;
                            break;
                        }
                        // A second stem mark on the same question stops with error 19; the
                        // counters keep each single-use mark to one per question.
                        if (string.CompareOrdinal(strMark, DsQuestionTypeName.QuestionTitleName) == 0)//题干
                        {
                            if (question.MainCount == 0)
                            {
                                question.MainCount++;
                            }
                            else
                            {
                                errCode = 19;
                                break;
                            }
                            question.QuestionMain = GetTextFromParagraph(wordApp, docu, dr, false, false, true, "【*】").Replace("\v", "").Replace("\r", "").Replace(" ", "").Replace("\t", "");
                        }

                        //选项A,选项B,选项C,选项D
                        if (string.CompareOrdinal(strMark, 0, DsQuestionTypeName.QuestionOptionName, 0, 2) == 0)
                        {
                            // Option marks are matched on their first two characters, and the
                            // third must be the next letter in order: 65 is 'A', so with
                            // optionIndex 0 the mark must end in A. Starting at B gives error 33,
                            // and a gap such as A then C gives error 34.
                            if (strMark[2] != 65 + optionIndex)
                            {
                                errCode = optionIndex == 0 ? 33 : 34;
                                break;
                            }
                            QuestionOption qo = new QuestionOption();
                            // The option letter is rebuilt from optionIndex rather than copied
                            // from the mark; the check above makes both the same.
                            qo.OptionMark = Convert.ToChar((65 + optionIndex)).ToString();
                            qo.OptionContent = GetTextFromParagraph(wordApp, docu, dr, false, false, true, "【*】").Replace("\v", "").Replace("\r", "").Replace(" ", "").Replace("\t", "");
                            question.LstOptions.Add(qo);
                            optionIndex++;
                        }

                        // A second answer mark on the same question stops with error 20.
                        if (string.CompareOrdinal(strMark, DsQuestionTypeName.QuestionAnswerName) == 0)
                        {
                            if (question.AnswerCount == 0)
                            {
                                question.AnswerCount++;
                            }
                            else
                            {
                                errCode = 20;
                                break;
                            }
                            // For 判断题 only the ends of the answer are trimmed and inner spaces are
                            // kept; other answers have all spaces removed, as with the stem.
                            if (string.Compare(question.QuestionType, "判断题", true) == 0)
                            {
                                question.QuestionAnswer = GetTextFromParagraph(wordApp, docu, dr, false, false, true, "【*】").Replace("\v", "").Replace("\r", "").Replace("\t", "").Trim();
                            }
                            else
                            {
                                question.QuestionAnswer = GetTextFromParagraph(wordApp, docu, dr, false, false, true, "【*】").Replace("\v", "").Replace("\r", "").Replace(" ", "").Replace("\t", "");
                            }
                        }


                        // A second difficulty mark stops with error 21; the text is kept whole
                        // here, and its allowed values are checked by CheckQuestion.
                        if (string.CompareOrdinal(strMark, DsQuestionTypeName.QuestionDifficultyName) == 0)
                        {
                            if (question.DifficultyCount == 0)
                            {
                                question.DifficultyCount++;
                            }
                            else
                            {

                                errCode = 21;
                                break;
                            }
                            question.QuestionDifficulty = GetTextFromParagraph(wordApp, docu, dr, false, false, true, "【*】").Replace("\v", "").Replace("\r", "").Replace(" ", "").Replace("\t", "");

                        }


                        // A second knowledge mark stops with error 22; only the ends are trimmed,
                        // so knowledge names made of several words keep their inner spaces.
                        if (string.CompareOrdinal(strMark, DsQuestionTypeName.QuestionKnowledgeName) == 0)
                        {
                            if (question.KnowledgeCount == 0)
                            {
                                question.KnowledgeCount++;
                            }
                            else
                            {
                                errCode = 22;
                                break;
                            }
                            question.QuestionKnowledge = GetTextFromParagraph(wordApp, docu, dr, false, false, true, "【*】").Replace("\v", "").Replace("\r", "").Replace("\t", "").Trim();
                        }

                        // The analysis mark has no duplicate check here; ResolvationCount is only
                        // increased, and tabs are kept in its text while spaces are removed.
                        if (string.CompareOrdinal(strMark, DsQuestionTypeName.QuestionResolveName) == 0)
                        {

                            question.ResolvationCount++;
                            question.QuestionResolvation = GetTextFromParagraph(wordApp, docu, dr, false, false, true, "【*】").Replace("\v", "").Replace("\r", "").Replace(" ", "");
                        }

                        //选择题
                        if (string.CompareOrdinal(strMark, DsQuestionTypeName.QuestionChoiceName) == 0)
                        {
                            // A choice mark opens a 选择题 sub-question that is always added to the
                            // last item in fd.Questions, which must be a MultiSubQuestion;
                            // isObjective is forced to true for it.
                            question = new BaseQuestion();
                            question.QuestionType = "选择题";
                            question.LstOptions = new List<QuestionOption>();
                            optionIndex = 0;
                            question.IsComplex = true;
                            question.BaseQuestionType = 1;

                            if (question != null)
                            {
                                isSubQuestion = false;
                                isObjective = true;
                                if (question.IsComplex && question.BaseQuestionType == 1)
                                {
                                    MultiSubQuestion ms;
                                    ms = fd.Questions[fd.Questions.Count - 1] as MultiSubQuestion;
                                    ms.LstQuestions.Add(question as BaseQuestion);
                                    continue;
                                }
                                fd.Questions.Add(question);
                                continue;
                            }
                        }

                        #region 复合题才有的标识

                        // An end mark closes the open complex question: complexQuestionCount pairs
                        // it with SubQuestionCount, and the check error 29 relies on both counts
                        // matching.
                        if (string.CompareOrdinal(strMark, DsQuestionTypeName.ComplexQuestionEndName) == 0)
                        {
                            complexQuestionCount++;
                            MultiSubQuestion ms = fd.Questions[fd.Questions.Count - 1] as MultiSubQuestion;
                            if (!Globals.ThisAddIn.UseForFuZhong)
                            {
                                // The last sub-question is checked first, then the container
                                // itself with the final flag true; the container's cloze flag
                                // comes from its type name containing 完形填空.
                                if (CheckQuestion(question, ks, ref errCode, ref errMsg, isObjective, isComplex, prevMultiType == 1, false) != 0)
                                {
                                    break;
                                }
                                if (CheckQuestion(ms, ks, ref errCode, ref errMsg, isObjective, true, ms.QuestionType.IndexOf("完形填空") != -1, true) != 0)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                if (CheckQuestion(question, ref errCode, ref errMsg, isObjective, isComplex, prevMultiType == 1, false) != 0)
                                {
                                    break;
                                }
                                if (CheckQuestion(ms, ref errCode, ref errMsg, isObjective, true, ms.QuestionType.IndexOf("完形填空") != -1, true) != 0)
                                {
                                    break;
                                }
                            }
                            // After both checks pass, the complex state is reset so the next type
                            // mark starts a top-level question, and the container's knowledge ids
                            // are collected.
                            question = null;
                            isComplex = false;
                            prevMultiType = -1;
                            KnowledgeIds.Add(ms.QuestionKnowledgeIds);
                        }

                        #endregion
                    }
                    // The last question has no following type mark to close it, so it is checked
                    // here as a standalone item, but only if the scan ended without an error.
                    if (question != null)
                    {
                        if (errCode == 0)
                        {
                            if (!Globals.ThisAddIn.UseForFuZhong)
                            {
                                if (CheckQuestion(question, ks, ref errCode, ref errMsg, isObjective, false, false, false) != 0)
                                {
                                    break;
                                }
                                KnowledgeIds.Add(question.QuestionKnowledgeIds);
                            }
                            else
                            {
                                if (CheckQuestion(question, ref errCode, ref errMsg, isObjective, false, false, false) != 0)
                                {
                                    break;
                                }
                            }
                        }
                    }

                }
                while (errCode != 0
                    && errCode == 0);


                // Every complex opener needs an end mark; for example two reading passages with a
                // single end mark give 2 and 1, which is error 29.
                if (errCode == 0)
                {
                    if (SubQuestionCount != complexQuestionCount)
                    {
                        errCode = 29;
                    }
                }

                #region 文档中的形状异常
                {
                    // Floating shapes are found even when the question check failed, and the user
                    // is offered to make them inline.
                    int shapeCount = 0;
                    shapeCount = docu.Shapes.Count; //获取文档中的图形个数

                    if (shapeCount > 0)
                    {
                        if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show("试题解析检查异常，文档中图形的文字环绕模式需要转换成嵌入式，是否自动转换?", "提示", System.Windows.Forms.MessageBoxButtons.YesNo))
                        {
                            InfoLog.write("试题文档中有图形的文字环绕模式不对，用户选择进行自动转换为嵌入式！", true);
                            try
                            {
                                // The full pass over docu.Shapes is repeated shapeCount times; any
                                // failure shows a message telling the user to convert by hand and
                                // is logged.
                                for (int q = 0; q < shapeCount; q++)
                                {
                                    foreach (Microsoft.Office.Interop.Word.Shape wordShape in docu.Shapes)
                                    {
                                        wordShape.ConvertToInlineShape();
                                    }
                                }
                                System.Windows.Forms.MessageBox.Show("文档内容可能由于图形的文字环绕模式转换成嵌入式有格局变化，请再次审阅！", "提示", System.Windows.Forms.MessageBoxButtons.OK);
                            }
                            catch (Exception e1234)
                            {
                                System.Windows.Forms.MessageBox.Show("转换图形的文字环绕模式为嵌入式时发生异常，请手动转换！", "提示", System.Windows.Forms.MessageBoxButtons.OK);
                                InfoLog.write("试题文档中的图形，在转换文字环绕模式为嵌入式时发生异常！", true);
                            }

                        }
                        else
                        {
                            InfoLog.write("试题文档中有图形的文字环绕模式不对，用户并未选择进行自动转换为嵌入式！", true);
                        }

                    }
                }
                #endregion

                #region 各类试题计数

                // All ten labels start at zero so the statistics dialog lists every category, even
                // those with no questions.
                Dictionary<string, int> dsTypes = new Dictionary<string, int>();
                foreach (string tiXing in new string[]{
                    "选择题","填空题",
                    "判断题","简答题","解答题","计算题","完形填空",
                    "阅读理解","复合题","其他题"
                })
                {
                    dsTypes.Add(tiXing, 0);
                }
                if (errCode == 0)
                {
                    int selectCount = 0, fillCount = 0, trueFalseCount = 0, simpleCount = 0, resolveCount = 0, maintainCount = 0,
                        complexCount = 0, multiCount = 0, readCount = 0, onlyCount = 0;
                    foreach (Question q in fd.Questions)
                    {
                        // Each top-level question gets a new upper-case GUID appended to
                        // QuestionIds, in the same order as fd.Questions.
                        QuestionIds.Add(System.Guid.NewGuid().ToString().ToUpper());
                        if (q.IsComplex)
                        {
                            #region 复合题
                            // Complex containers are counted by their exact type constant,
                            // ignoring case; a complex type matching none of the three is not
                            // counted at all.
                            if (string.Compare(DsQuestionTypeName.ComplexQuestionBase, q.QuestionType, true) == 0)
                            {
                                ++complexCount;
                                dsTypes["复合题"]++;
                            }
                            else if (string.Compare(DsQuestionTypeName.ComplexQuestionCloze, q.QuestionType, true) == 0)
                            {
                                ++multiCount;
                                dsTypes["完形填空"]++;
                            }
                            else if (string.Compare(DsQuestionTypeName.ComplexQuestionReading, q.QuestionType, true) == 0)
                            {
                                ++readCount;
                                dsTypes["阅读理解"]++;
                            }
                            #endregion
                        }
                        else
                        {
                            // Any basic type whose name contains 选择 counts as a choice question;
                            // the remaining names need an exact, case-sensitive match, and
                            // everything else falls into 其他题.
                            if (q.QuestionType.IndexOf("选择") != -1)
                            {
                                ++selectCount;
                                dsTypes["选择题"]++;
                            }
                            else if (string.Compare(q.QuestionType, "填空题") == 0)
                            {
                                ++fillCount;
                                dsTypes["填空题"]++;
                            }
                            else if (string.Compare(q.QuestionType, "判断题") == 0)
                            {
                                ++trueFalseCount;
                                dsTypes["判断题"]++;
                            }
                            else if (string.Compare(q.QuestionType, "简答题") == 0)
                            {
                                ++simpleCount;
                                dsTypes["简答题"]++;
                            }
                            else if (string.Compare(q.QuestionType, "解答题") == 0)
                            {
                                ++resolveCount;
                                dsTypes["解答题"]++;
                            }
                            else if (string.Compare(q.QuestionType, "计算题") == 0)
                            {
                                ++maintainCount;
                                dsTypes["计算题"]++;
                            }
                            else
                            {
                                ++onlyCount;
                                dsTypes["其他题"]++;
                            }
                        }
                    }
                    int total = fd.Questions.Count;
                    res = "ok";
                }
                else
                {
                    // With no top-level question parsed yet, numTitles is raised to 1 so messages
                    // never say question 0, and isFindFirst records that this happened.
                    bool isFindFirst = false;
                    if (numTitles == 0)
                    {
                        numTitles++;
                        isFindFirst = true;
                    }
                    switch (errCode)
                    {
                        case 1:
                            res = string.Format("第 {0} 题{1}！", numTitles, "检测试题格式时发生异常");
                            break;
                        case 2:
                            res = string.Format("第 {0} 题{1}！", numTitles, "检测试题格式时有空值");
                            break;
                        case 3:
                            // For errors 3 and 4 the failing question's number was never counted,
                            // so numTitles + 1 is shown; for example, after two parsed questions a
                            // bad type on the third says 第 3 题, while a mark before any type says
                            // 第 1 题.
                            res = string.Format("第 {0} 题{1}！", ((isFindFirst == true) ? numTitles : numTitles + 1), "没有【题型】标签");
                            break;
                        case 5:
                            res = string.Format("第 {0} 题{1}！", numTitles, "【题文】内容为空");
                            break;
                        case 6:
                            res = string.Format("第 {0} 题{1},请确认！", numTitles, "【选项】内容不符合要求");
                            break;
                        case 10:
                            res = string.Format("第 {0} 题{1}！", numTitles, "【选项】内容为空");
                            break;
                        case 11:
                            res = string.Format("第 {0} 题{1}！", numTitles, "【知识点】内容为空");
                            break;
                        // numTitles - 1 indexes the current top-level question in fd.Questions;
                        // for a complex one the first sub-question whose option check failed is
                        // named by its QuestionIndex, or the whole question when none is flagged.
                        case 7:
                            if (fd.Questions[numTitles - 1].IsComplex)
                            {
                                int perr = -1;
                                MultiSubQuestion mq = fd.Questions[numTitles - 1] as MultiSubQuestion;
                                for (int i1 = 0; i1 < mq.LstQuestions.Count; i1++)
                                {
                                    if (!mq.LstQuestions[i1].OptionCheckSucced)
                                    {
                                        perr = i1;
                                        break;
                                    }
                                }
                                if (perr == -1)
                                {
                                    res = string.Format("第 {0} 题{1}！", numTitles, "【答案】不符合要求，选择题【答案】内容应该为【选项】标签 { A、B、C、D } 之一");
                                }
                                else
                                {
                                    res = string.Format("第 {0} 题的第 {1} 小题{2}！", numTitles, mq.LstQuestions[perr].QuestionIndex, "【答案】不符合要求，选择题【答案】内容应该为【选项】标签 { A、B、C、D } 之一");
                                }
                            }
                            else
                            {
                                res = string.Format("第 {0} 题{1}！", numTitles, "【答案】不符合要求，选择题【答案】内容应该为【选项】标签 { A、B、C、D } 之一");
                            }
                            break;
                        case 12:
                            res = string.Format("第 {0} 题{1}！", numTitles, "【难度】内容为空，【难度】只能是 { 易、中、难 }三者之一");
                            break;
                        case 13:
                            res = string.Format("第 {0} 题{1}！", numTitles, "没有【难度】标签");
                            break;
                        case 18:
                            res = string.Format("第 {0} 题{1}，请确认！", numTitles, "【难度】内容不符合要求，【难度】只能是 { 易、中、难 }三者之一");
                            break;
                        case 19:
                            res = string.Format("第 {0} 题{1}标签重复，请确认！", numTitles, "【题文】");
                            break;
                        case 20:
                            res = string.Format("第 {0} 题{1}标签重复，请确认！", numTitles, "【答案】");
                            break;
                        case 21:
                            res = string.Format("第 {0} 题{1}标签重复，请确认！", numTitles, "【难度】");
                            break;
                        case 22:
                            res = string.Format("第 {0} 题{1}标签重复，请确认！", numTitles, "【知识点】");
                            break;
                        case 23:
                            res = string.Format("连接服务器没有获取到试题类型信息，详细信息请参考日志！");
                            break;
                        case 4:
                            res = string.Format("您输入的第 {0} 题试题【题型】信息不在当前学科题型支持范围，详细信息请参考日志！", ((isFindFirst == true) ? numTitles : numTitles + 1));
                            break;

                        case 24:
                            res = string.Format("您输入的第 {0} 题试题没有选择【知识点】,请您确认！", numTitles);
                            break;

                        case 25:
                            res = string.Format("您输入的第 {0} 题试题【知识点】转化格式出错,请您确认！", numTitles);
                            break;

                        case 26:
                            res = string.Format("接收服务器知识点信息出错,请稍后重试！", numTitles);
                            break;

                        case 27:
                            res = string.Format("您输入的第 {0} 题试题【知识点】内容不在系统支持范围，详细信息请参考日志！", numTitles);
                            break;

                        case 29:
                            res = string.Format("您输入的试题中包含阅读理解或完形填空，但您未添加【结束】标识，请您确认！");
                            break;

                        case 9:
                            res = string.Format("您输入的第 {0} 题为判断题，【答案】内容为空！", numTitles);
                            break;

                        case 14:
                            res = string.Format("您输入的第 {0} 题没有【答案】标签！", numTitles);
                            break;

                        case 16:
                            res = string.Format("您输入的第 {0} 题没有【解析】标签！", numTitles);
                            break;

                        case 30:
                            res = string.Format("您输入的第 {0} 题没有小题！", numTitles);
                            break;

                        case 15:
                            res = string.Format("您输入的第 {0} 题【答案】标签重复！", numTitles);
                            break;

                        case 17:
                            res = string.Format("您输入的第 {0} 题【解析】标签重复！", numTitles);
                            break;

                        case 8:
                            res = string.Format("第 {0} 题{1}！", numTitles, "没有【答案】标签");
                            break;
                        case 33:
                            res = string.Format("第 {0} 题{1}！", numTitles, "【选项】标签不是从【选项A】开始");
                            break;
                        case 34:
                            res = string.Format("第 {0} 题{1}！", numTitles, "【选项】标签不是连续的，请参照【选项A】【选项B】【选项C】等连续标签！");
                            break;
                        case 36:
                            res = string.Format("第 {0} 题{1}！", numTitles, "答案内容应该为“正确”或“错误”");
                            break;
                        case 37:
                            res = string.Format("第 {0} 题{1}！", numTitles, "【答案】不符合要求，判断题【答案】内容应该为【选项】标签 { A、B } 之一");
                            break;
                        case 0:
                            break;
                    }
                    // Every non-zero errCode returns 4; codes with no case here, such as 28 or 31,
                    // leave res empty.
                    funcReturnValue = 4;
                }

                #endregion

                // With showInfo off nothing is shown and the caller gets res through
                // outputmessage, which is "ok" on success.
                if (showInfo)
                {
                    // Codes 31 and 32 show nothing here; for 31 the reason was already logged when
                    // the user stopped.
                    if (errCode == 31 || errCode == 32)
                    {
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(res))
                        {
                            if (res.Equals("ok"))
                            {
                                DSExamQuesStatistics qsd = new DSExamQuesStatistics(dsTypes);
                                qsd.ShowDialog();
                            }
                            else
                            {
                                MessageBox.Show(res, "试题检查提示");
                            }
                        }
                        else
                        {
                            // Reached when errCode has no message of its own, so the user still
                            // learns that the check failed.
                            MessageBox.Show("错误代码ST008:试题格式未通过检查,请核查！", "试题检查提示");
                        }
                    }
                }
                else
                {
                    outputmessage = res;
                }

                // On success the selection saved at the start is restored; on failure the range of
                // the last recorded question mark is selected, if one was recorded and is not
                // empty, so the user sees where the problem is.
                if (errCode == 0)
                {
                    if (selectorStart != -1 && selectorEnd != -1)
                    {
                        object os = selectorStart;
                        object oe = selectorEnd;
                        docu.Range(ref os, ref oe).Select();
                    }
                }
                else
                {
                    if (wordRangeStart != -1 && wordRangeStart != wordRangEnd)
                    {
                        object os = wordRangeStart;
                        object oe = wordRangEnd;
                        docu.Range(ref os, ref oe).Select();
                    }
                }
            }
            catch (Exception e)
            {
                // Any unexpected exception returns 4, stores the exception message in errMsg,
                // shows ST009 with the current question number, and selects the last recorded
                // question range.
                funcReturnValue = 4;
                errMsg = e.Message;
                MessageBox.Show(string.Format("错误代码ST009:第{0}题试题格式异常，请您核查！", numTitles), "提示");
                if (wordRangeStart != -1 && wordRangEnd != -1)
                {
                    object os = wordRangeStart;
                    object oe = wordRangEnd;
                    docu.Range(ref os, ref oe).Select();
                }
            }
            return funcReturnValue;
        }

        #endregion
    }

}
