/*
 * Turns Word paragraphs into the parts of one question and writes the question's files.
 * PerformRegconize is called once per paragraph. A paragraph with a marker in moduleDisc picks a
 * part and sets CurrentRegconizationType, and the following paragraphs without a marker append to
 * that same part, so calls must come in document order. Most calls also export the paragraph to a
 * per-part file under QuestionPath + QuestionId and queue CbSnapDoc on GroupItemsWork. OutputJson
 * later reads the collected fields, the folder's files and the _QUESTION.png to write answer.json
 * and question.json.
 */
using System;
using System.Collections.Generic;
using SolroRa.Utillity;
using Microsoft.Office.Interop.Word;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Office.Core;
using stdole;
using System.IO;
using Word = Microsoft.Office.Interop.Word;
using SolroRa.Entities;

namespace SolroRa.Interfaces
{
    /// <summary>
    /// 题目基础类：子试题和试题的基础类
    /// </summary>
    public class BaseQuestion : Question
    {
        /// <summary>
        /// 本题目的父试题ID：如果为多个子试题，首先有一个父试题（4个子试题，5道题）
        /// </summary>
        public string ParentId;

        /// <summary>
        /// 本次截图的ID标志：截图ID（基本上等同于题目ID）
        /// </summary>
        public string SaveId;

        #region 对题目进行处理 =============================
        public override int PerformRegconize(Application wordApp, Document curDocu, Paragraph paragraph, string moduleDisc, ref string errorMessage, Application regconApp = null)
        {
            // Stays true only for marker paragraphs; continuation paragraphs clear it below, and
            // it is passed to the final export.
            bool isOutLineSet = true;
            // Builds the base of every per-part file name from QuestionPath, a folder named after
            // the id, then the id again. For example, QuestionPath "C:\q\" and id "abc" give
            // "C:\q\abc\abc", and each part then adds its suffix. No separator is added after
            // QuestionPath, so it must already end with one.
            string saveQuestionId = QuestionPath;
            saveQuestionId = saveQuestionId + QuestionId + "\\";
            saveQuestionId = saveQuestionId + QuestionId;

            string regconContent = string.Empty;

            try
            {
                // Text is read through regconApp when one is passed, otherwise through wordApp;
                // the document and paragraph are the same either way.
                if (regconApp == null)
                    regconContent = GetTextFromParagraph(wordApp, curDocu, paragraph, true, true, true, "【*】");
                else
                    regconContent = GetTextFromParagraph(regconApp, curDocu, paragraph, true, true, true, "【*】");

                // Only BaseQuestionType 1 sets the combined document path here; other types keep
                // whatever SaveQuestionInfoPath already held.
                if (this.BaseQuestionType == 1)
                    SaveQuestionInfoPath = QuestionPath + QuestionId + "\\" + QuestionId + "_QUESTION.doc";

                // An empty moduleDisc marks a continuation paragraph, whose part comes from
                // CurrentRegconizationType as left by the last marker. While that is still -1 from
                // the constructor, no case matches and the paragraph only goes through the export
                // block below.
                if (string.IsNullOrEmpty(moduleDisc))
                {
                    isOutLineSet = false;
                    switch (CurrentRegconizationType)
                    {
                        case 0:
                            {
                                // A continuation option is appended to the last entry of
                                // LstOptions, so at least one option must exist. With an empty
                                // list the index is -1 and the lookup throws; the outer catch logs
                                // it and the method returns 0. Example: BaseQuestionType 2,
                                // QuestionIndex 1 and three options give the suffix
                                // _OPTION_2_3.doc.
                                int optionIndex = this.LstOptions.Count - 1;
                                saveQuestionId += "_OPTION_";
                                if (this.BaseQuestionType == 2)
                                    saveQuestionId += (this.QuestionIndex + 1).ToString();
                                else
                                    saveQuestionId += "1";
                                saveQuestionId += "_" + (optionIndex + 1) + ".doc";
                                QuestionOption curOption = this.LstOptions[optionIndex];
                                curOption.OptionContent += regconContent;
                                // Option, question-text and child-question paragraphs are also
                                // sent into the combined document at SaveQuestionInfoPath, besides
                                // the per-part file written at the end. The return value of this
                                // call is not checked.
                                OutputRegconization(wordApp, regconApp, curDocu, SaveQuestionInfoPath, paragraph, moduleDisc,
                                    false, true, "【*】", true, -1);
                                break;
                            }
                        case 1:
                            {
                                OutputRegconization(wordApp, regconApp, curDocu, SaveQuestionInfoPath, paragraph, moduleDisc,
                                    false, true, "【*】", true, -1);
                                saveQuestionId += "_ONLY_QUESTION.doc";
                                this.QuestionMain = this.QuestionMain + regconContent;
                                break;
                            }
                        case 2:
                            {
                                this.QuestionAnswer = this.QuestionAnswer + regconContent;
                                saveQuestionId += "_ANSWER.doc";
                                break;
                            }
                        case 3:
                            {
                                // Knowledge and difficulty add no suffix, so their continuation
                                // paragraphs are exported to the base path without a .doc
                                // extension.
                                QuestionKnowledge += regconContent;
                                break;
                            }
                        case 4:
                            {
                                QuestionDifficulty = QuestionDifficulty + regconContent;
                                break;
                            }
                        case 5:
                            {
                                saveQuestionId += "_ANALYZE.doc";
                                QuestionResolvation = QuestionResolvation + regconContent;
                                break;
                            }
                        case 6:
                            {
                                OutputRegconization(wordApp, regconApp, curDocu, SaveQuestionInfoPath, paragraph,
                                    moduleDisc, false, true, "【*】", true, -1);
                                saveQuestionId = saveQuestionId + "_CHILD_" + (QuestionIndex + 1) + ".doc";
                                QuestionMain = QuestionMain + regconContent;
                                break;
                            }
                    }
                }
                else
                {
                    // Carriage returns are stripped from marker text only; continuation text keeps
                    // them.
                    regconContent = regconContent.Replace("\r", "");
                    // Only the first two characters of the marker pick the part, so 知识 and 知识点
                    // both select knowledge. A marker shorter than two characters makes Substring
                    // throw, and the outer catch logs it.
                    switch (moduleDisc.Substring(0, 2))
                    {
                        case "选项":
                            {
                                CurrentRegconizationType = 0;
                                saveQuestionId += "_OPTION_";
                                if (this.BaseQuestionType == 2)
                                    saveQuestionId += (this.QuestionIndex + 1).ToString();
                                else
                                    saveQuestionId += "1";
                                // The file number is LstOptions.Count + 1, and this branch adds
                                // nothing to the list; with two options already present, the
                                // suffix ends in _3.doc.
                                saveQuestionId += "_" + (this.LstOptions.Count + 1) + ".doc";
                                OutputRegconization(wordApp, regconApp, curDocu, SaveQuestionInfoPath, paragraph, moduleDisc,
                                    false, true, "【*】", true, -1);
                                break;
                            }
                        case "题文":
                            {
                                CurrentRegconizationType = 1;
                                OutputRegconization(wordApp, regconApp, curDocu, SaveQuestionInfoPath, paragraph, moduleDisc,
                                    false, true, "【*】", true, -1);
                                saveQuestionId += "_ONLY_QUESTION.doc";
                                this.QuestionMain = this.QuestionMain + regconContent;
                                break;
                            }
                        case "答案":
                            {
                                CurrentRegconizationType = 2;
                                // For choice and judge types the answer is upper-cased, so an
                                // answer typed as "ab" is stored as "AB".
                                if (this.QuestionType == "Choice" || this.QuestionType == "Radio"
                                    || this.QuestionType == "Multi" || this.QuestionType == "Judge")
                                    this.QuestionAnswer = this.QuestionAnswer + regconContent.ToUpper();
                                else
                                    this.QuestionAnswer = this.QuestionAnswer + regconContent;
                                saveQuestionId += "_ANSWER.doc";
                                break;
                            }
                        case "知识":
                            {
                                CurrentRegconizationType = 3;
                                QuestionKnowledge += regconContent;
                                break;
                            }
                        case "难度":
                            {
                                CurrentRegconizationType = 4;
                                QuestionDifficulty = QuestionDifficulty + regconContent;
                                break;
                            }
                        case "解析":
                            {
                                CurrentRegconizationType = 5;
                                saveQuestionId += "_ANALYZE.doc";
                                QuestionResolvation = QuestionResolvation + regconContent;
                                break;
                            }
                        case "子试": //此部分只是一个标志符，真正识别子试题是有【子试+数字】，相应的context就是该题文内容
                            {
                                CurrentRegconizationType = 6;
                                OutputRegconization(wordApp, regconApp, curDocu, SaveQuestionInfoPath, paragraph,
                                    moduleDisc, false, true, "【*】", true, -1);
                                saveQuestionId = saveQuestionId + "_CHILD_" + (QuestionIndex + 1) + ".doc";
                                // Unlike the continuation case 6, a child-question marker replaces
                                // QuestionMain instead of appending to it.
                                QuestionMain = regconContent;
                                break;
                            }
                        case "题型":
                            {
                                // The type is set only for BaseQuestionType 2, and the text is
                                // read again through wordApp even when regconApp is given.
                                // QuestionType is cleared first, so a name not in the list leaves
                                // it empty.
                                if (this.BaseQuestionType == 2)
                                {
                                    string qType = GetTextFromParagraph(wordApp, curDocu, paragraph, true, true, true, "【*】").Trim();
                                    this.QuestionType = string.Empty;
                                    switch (qType)
                                    {
                                        case "单项选择题":
                                        case "单项选择":
                                        case "选择题":
                                            this.QuestionType = "Radio";
                                            break;
                                        case "多项选择题":
                                        case "多项选择":
                                            this.QuestionType = "Multi";
                                            break;
                                        case "阅读理解":
                                        case "完形填空":
                                            this.QuestionType = "MultiSub";
                                            break;
                                        case "填空题":
                                            this.QuestionType = "Blank";
                                            break;
                                        case "简答题":
                                            this.QuestionType = "Simple";
                                            break;
                                        case "判断题":
                                            this.QuestionType = "Judge";
                                            break;
                                    }
                                }

                                break;
                            }
                    }
                }

                if (string.IsNullOrEmpty(saveQuestionId))
                    return -2; //保存文件不存在
                // The whole moduleDisc is compared, ignoring case: the markers 题型, 难度 and 知识点
                // produce no file, while every other marker and every continuation paragraph
                // reaches the export. For example, "难度" skips it and "" does not.
                if (string.Compare(moduleDisc, "题型", true) != 0 && string.Compare(moduleDisc, "难度", true) != 0
                        && string.Compare(moduleDisc, "知识点", true) != 0)
                {
                    // For BaseQuestionType 2, answer and analysis parts are exported with the flag
                    // set and the 1-based question number. Every other part passes false and -1.
                    if ((this.BaseQuestionType == 2) &&
                        ((this.CurrentRegconizationType == 5)
                        || (this.CurrentRegconizationType == 2)))
                    {
                        // A non-zero export result ends the method with -1 before any snapshot is
                        // queued.
                        if (OutputRegconization(wordApp, regconApp, curDocu, saveQuestionId, paragraph, moduleDisc,
                            isOutLineSet, true, "【*】", true, QuestionIndex + 1) != 0)
                            return -1;
                    }
                    else
                        if (OutputRegconization(wordApp, regconApp, curDocu, saveQuestionId, paragraph, moduleDisc,
                            isOutLineSet, true, "【*】", false, -1) != 0)
                            return -1;

                    // The snapshot runs on the GroupItemsWork pool from Amib.Threading, so
                    // CbSnapDoc may still be running after this method returns. Without a pool,
                    // nothing is queued.
                    if (GroupItemsWork != null)
                        GroupItemsWork.QueueWorkItem(new Amib.Threading.WorkItemCallback(CbSnapDoc), saveQuestionId);
                }
            }
            catch (Exception regconizeEx)
            {
                // Exceptions are logged and swallowed, so a failure still returns 0; only a failed
                // export returns -1.
                InfoLog.write("试题内容识别出错： " + regconizeEx.Message);
            }
            return 0;
        }
        #endregion

        #region 输出题目的json格式=========================
        /// <summary>
        /// Writes answer.json and question.json into the question folder. The values are inserted
        /// into JSON with string.Format; the answer, source and knowledge text are escaped first.
        /// </summary>
        public override int OutputJson(bool useComplexJudge = false, string questionFrom = "")
        {
            string json_path;
            string str_json = string.Empty;

            InfoLog.write("试题准备进行生成Json串");

            QuestionJson = string.Empty;
            string answerJsonPath = QuestionPath + QuestionId + "\\answer.json";
            // Adds the size of every file already in the question folder to QuestionSize, which
            // keeps its earlier value. The folder must exist, or GetFiles throws, and this method
            // catches no exception.
            string[] filenames = System.IO.Directory.GetFiles(QuestionPath + QuestionId);
            foreach (string file in filenames)
            {
                FileInfo fi = new FileInfo(file);
                QuestionSize += fi.Length;
            }


            string answerstr = string.Empty;
            // The answer is written only when QuestionType is 判断题 or contains 选择. Any other value,
            // including codes such as Radio that the 题型 marker stores, leaves the answer empty.
            if (this.QuestionType == "判断题" || this.QuestionType.IndexOf("选择") != -1)
            {
                answerstr = this.QuestionAnswer;
            }
            str_json = string.Format("\"question_id_char\":\"{0}\",\"answer\":\"{1}\",\"t_child_answer\":[]",
                QuestionId, EscapeJson(answerstr));
            str_json = "{" + str_json + "}";
            FileHelper.WriteToFile(answerJsonPath, str_json);


            str_json = string.Empty;

            json_path = QuestionPath + QuestionId + "\\" + "question.json";

            string qtId = string.Empty;
            string qtName = string.Empty;
            string qtType = string.Empty;

            // Types are matched by name, ignoring case; with no match, the three type values stay
            // empty in question.json.
            foreach (QuestionType qt in QuestionTypeMap)
            {
                if (string.Compare(qt.Qt_name, this.QuestionType, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    qtId = qt.Qt_id;
                    qtName = qt.Qt_name;
                    qtType = qt.Qt_type;
                    break;
                }
            }


            string ndId = string.Empty;
            string ndStar = string.Empty;
            // Maps 易 to 1, 中 to 3 and 难 to 5 with as many stars. Anything else, including empty
            // text or text with extra spaces, falls back to 3.
            switch (QuestionDifficulty)
            {
                case "易":
                    ndId = "1";
                    ndStar = "★";
                    break;
                case "中":
                    ndId = "3";
                    ndStar = "★★★";
                    break;
                case "难":
                    ndId = "5";
                    ndStar = "★★★★★";
                    break;
                default:
                    ndId = "3";
                    ndStar = "★★★";
                    break;
            }

            string optionCount = string.Empty;
            if (this.QuestionType.IndexOf("选择") != -1)
            {
                optionCount = LstOptions.Count.ToString();
            }

            // The height comes from the _QUESTION.png snapshot, which must already exist. The
            // bitmap is disposed right away so the image file is released.
            Bitmap tempImag = new Bitmap(Path.GetFullPath(QuestionPath + QuestionId + "\\" + QuestionId + "_QUESTION.png"));
            string height = tempImag.Height.ToString();
            tempImag.Dispose();
            string tId = QuestionId;
            DateTime now = DateTime.Now;
            // Parts are not zero-padded: 9:05:07 is written as 9:5:7, and the month and day are
            // written the same way.
            string createTime = string.Format("{0}-{1}-{2} {3}:{4}:{5}", now.Year, now.Month, now.Day,
                now.Hour, now.Minute, now.Second);
            // Knowledge ids replace the knowledge text only when UseKnowledgeIds is on and
            // UseForFuZhong is off.
            string zsd = (!Globals.ThisAddIn.UseForFuZhong && Globals.ThisAddIn.UseKnowledgeIds) ? QuestionKnowledgeIds : QuestionKnowledge;

            
            
            // Only questionFrom and zsd are escaped; the id, type and difficulty values go in as
            // they are, and file_size is written as a quoted number.
            str_json = string.Format("\"question_id_char\":\"{0}\",\"t_title\":\"{1}\",\"qt_id\":\"{2}\",\"qt_name\":\"{3}\",\"qt_type\":\"{4}\",\"nd_id\":\"{5}\",\"nd_star\":\"{6}\",\"option_count\":\"{7}\",\"height\":\"{8}\",\"use_count\":\"0\",\"t_id\":\"{9}\",\"create_time\":\"{10}\",\"zsd\":\"{11}\",\"file_size\":\"{12}\",\"t_range\":\"1\",\"t_child\":[]",
                    QuestionId,EscapeJson(questionFrom),qtId,qtName,qtType,ndId,ndStar,optionCount,height,tId,createTime,EscapeJson(zsd),QuestionSize );
            str_json = "{" + str_json + "}";
            FileHelper.WriteToFile(json_path, str_json);
            InfoLog.write("试题完成生成Json串");
            return 0;
        }

        internal static string EscapeJson(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '"' || c == '\\')
                    sb.Append('\\').Append(c);
                else if (c < ' ')
                    sb.AppendFormat("\\u{0:x4}", (int)c);
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
        #endregion

        #region 构造函数
        public BaseQuestion():base()
        {
            this.BaseQuestionType = 0;
            QuestionIndex = 0;
            // -1 means no marker paragraph has been seen yet.
            CurrentRegconizationType = -1;
            LstOptions = new List<QuestionOption>();
            QuestionFiles = new List<string>();
            QuestionJson = string.Empty;
            QuestionType = string.Empty;
            QuestionMain = string.Empty;
            QuestionKnowledge = string.Empty;
            QuestionResolvation = string.Empty;
            QuestionAnswer = string.Empty;
            QuestionDifficulty = string.Empty;
            QuestionPath = string.Empty;
            // Each new question gets a fresh GUID, which also names its folder and files.
            this.QuestionId = Guid.NewGuid().ToString();
            this.MainCount = 0;
            this.KnowledgeCount = 0;
            this.DifficultyCount = 0;
            this.ResolvationCount = 0;
            this.AnswerCount = 0;
            this.QuestionSize = 0;
        }
        #endregion

        #region 截取所在截图
        /// <summary>
        /// 截取所在截图
        /// </summary>
        /// <returns></returns>
        public override int SnapWord()
        {
            // Stays -1 unless the snapshot work is queued.
            int result = -1;

            try
            {
                InfoLog.write("试题准备进行截图");
                if (GroupItemsWork != null)
                {
                    // Queues a snapshot of the combined question document. Because the work is
                    // only queued, the completion message below is logged before the snapshot is
                    // made, and it is also logged after a failure.
                    object curdoc = this.SaveQuestionInfoPath;
                    GroupItemsWork.QueueWorkItem(new Amib.Threading.WorkItemCallback(CbSnapDoc), curdoc);
                    result = 0;
                }
            }
            catch (Exception snapWordEx)
            {
                InfoLog.write("进行截图出错: " + snapWordEx.Message);
            }
            InfoLog.write("试题完成截图");
            return result;
        }
        #endregion
    }
}
