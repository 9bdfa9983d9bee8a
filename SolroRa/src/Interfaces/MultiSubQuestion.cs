/*
 * Builds a composite question whose parts are sub-questions, fed one Word paragraph at a time and
 * then written out as JSON and queued for snapshots. PerformRegconize receives each paragraph with
 * its section label. Before the first 子试题 label, paragraphs go into the main question's two .doc
 * files and its text; from that label on, every paragraph is passed to the newest sub-question.
 * OutputJson then reads the question folder, QuestionPath followed by QuestionId, to write
 * answer.json and question.json, and SnapWord hands the two main .doc files to the work group.
 * QuestionPath has to be set first, since the constructor leaves it empty and every path is built
 * from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

using SolroRa.Utillity;

using Microsoft.Office.Interop.Word;

namespace SolroRa.Interfaces
{
    public class MultiSubQuestion : Question
    {
        public bool GetQuestionMain;
        public List<BaseQuestion> LstQuestions;
        public BaseQuestion SubQuestion;

        /// <summary>
        /// Returns 0 unless a sub-question is open, in which case that sub-question's result is
        /// passed back. An exception is logged and swallowed, so the caller then gets 0.
        /// </summary>
        public override int PerformRegconize(Microsoft.Office.Interop.Word.Application wordApp, Microsoft.Office.Interop.Word.Document wordDoc, Microsoft.Office.Interop.Word.Paragraph paragraph, string moduleDisc, ref string errorMessage, Microsoft.Office.Interop.Word.Application regconApp)
        {
            int nRet = 0;
            InfoLog.write("试题进行识别一个段落", true);
            try
            {
                // Only the first 题文 paragraph is taken here, guarded by GetQuestionMain. A later
                // 题文 paragraph is skipped unless a sub-question is open, because the last branch
                // excludes 题文 as well.
                if (!(this.GetQuestionMain) && (string.Compare(moduleDisc, "题文", StringComparison.OrdinalIgnoreCase) == 0))
                {
                    // QuestionPath is joined to QuestionId with no separator, so it must end in
                    // one: with D:\q\ and id abc the file is D:\q\abc\abc_QUESTION.doc. Later main
                    // paragraphs are written to the same file, and each sub-question is given this
                    // path.
                    this.SaveQuestionInfoPath = (this.QuestionPath + this.QuestionId) + @"\" + this.QuestionId + "_QUESTION.doc";
                    base.OutputRegconization(wordApp, regconApp, wordDoc, this.SaveQuestionInfoPath, paragraph, moduleDisc, true, true, "【*】", true, -1);
                    string outputPath = (this.QuestionPath + this.QuestionId) + @"\" + this.QuestionId + "_ONLY_QUESTION.doc";
                    base.OutputRegconization(wordApp, regconApp, wordDoc, outputPath, paragraph, moduleDisc, true, true, "【*】", true, -1);
                    this.QuestionMain = this.GetTextFromParagraph(wordApp, wordDoc, paragraph, true, true, true, "【*】");
                    this.GetQuestionMain = true;
                }
                // Only the first two characters are compared, so any label starting with 难度
                // matches. The checks that follow are separate ifs, so an open sub-question also
                // receives this paragraph.
                if (string.Compare(moduleDisc, 0, "难度", 0, 2, true) == 0)
                {
                    this.QuestionDifficulty = this.GetTextFromParagraph(wordApp, wordDoc, paragraph, true, true, true, "【*】").Replace("\r", "");
                }
                // A label starting with 子试题 opens a new sub-question that shares this question's
                // folder, id, output file, work group and snapshot callback. QuestionIndex is the
                // list size before the add, so indexes start at 0.
                if (string.Compare(moduleDisc, 0, "子试题", 0, 2, true) == 0)
                {
                    this.CurrentRegconizationType = 6;
                    this.SubQuestion = new BaseQuestion
                    {
                        QuestionPath = this.QuestionPath,
                        BaseQuestionType = 2,
                        QuestionIndex = this.LstQuestions.Count,
                        GroupItemsWork = this.GroupItemsWork,
                        CbSnapDoc = this.CbSnapDoc,
                        SaveQuestionInfoPath = this.SaveQuestionInfoPath,
                        QuestionId = this.QuestionId
                    };
                    this.LstQuestions.Add(this.SubQuestion);
                }
                // Once any sub-question exists, every later paragraph, the 子试题 one included, goes
                // to the newest one; nothing switches back to the main question.
                if (this.SubQuestion != null)
                {
                    nRet = this.SubQuestion.PerformRegconize(wordApp, wordDoc, paragraph, moduleDisc, ref errorMessage, regconApp);
                }
                else if (((string.Compare(moduleDisc, "题型", true) != 0) && (string.Compare(moduleDisc, "难度", true) != 0)) && (string.Compare(moduleDisc, "题文", true) != 0))
                {
                    base.OutputRegconization(wordApp, regconApp, wordDoc, this.SaveQuestionInfoPath, paragraph, moduleDisc, true, true, "【*】", true, -1);
                    string str2 = (this.QuestionPath + this.QuestionId) + @"\" + this.QuestionId + "_ONLY_QUESTION.doc";
                    base.OutputRegconization(wordApp, regconApp, wordDoc, str2, paragraph, moduleDisc, true, true, "【*】", true, -1);
                    // Appends the raw range text, whereas the first 题文 paragraph went through
                    // GetTextFromParagraph.
                    this.QuestionMain = this.QuestionMain + paragraph.Range.Text;
                }
            }
            catch (Exception exception)
            {
                InfoLog.write("试题识别出错: " + exception.Message, true);
            }
            return nRet;
        }
        /// <summary>
        /// Both files are built by string formatting. Free text is passed through
        /// BaseQuestion.EscapeJson; ids and type names are inserted as they are.
        /// </summary>
        public override int OutputJson(bool useComplexJudge = false, string questionFrom = "")
        {
            string answerJsonPath;
            string questionJsonString = string.Empty;
            InfoLog.write("试题准备生成json串", true);
            QuestionJson = string.Empty;

            string answerJsonString = string.Empty;
            answerJsonPath = (this.QuestionPath + this.QuestionId) + @"\answer.json";
            // Adds the size of every file now in the folder to QuestionSize, which the constructor
            // sets to 0, so a second call adds the sizes again. The folder must exist, or GetFiles
            // throws and nothing is written.
            string[] files = Directory.GetFiles(this.QuestionPath + this.QuestionId);
            foreach (string str in files)
            {
                FileInfo info = new FileInfo(str);
                QuestionSize += info.Length;
            }
            {
                string subAnswerString = string.Empty;
                foreach (BaseQuestion vQuestion in LstQuestions)
                {
                    // Each call gives every sub-question a new SaveId, and question.json below
                    // reuses these ids as t_child_id, so both files must come from the same call
                    // to match.
                    vQuestion.SaveId = Guid.NewGuid().ToString();
                    subAnswerString = subAnswerString + "{";
                    // Only sub-questions whose type contains 选择 or 判断 carry an answer; the others
                    // get an empty string.
                    subAnswerString = subAnswerString + string.Format("\"t_child_id\":\"{0}\",\"answer\":\"{1}\"", vQuestion.SaveId, BaseQuestion.EscapeJson(vQuestion.QuestionType.IndexOf("选择") != -1 || vQuestion.QuestionType.IndexOf("判断") != -1 ? vQuestion.QuestionAnswer : ""));
                    subAnswerString = subAnswerString + "},";
                }
                // Drops the trailing comma. With no sub-questions the string is empty and
                // Substring(0, -1) throws, which this method does not catch. For one choice
                // sub-question the file reads
                // {"question_id_char":"abc","answer":"","t_child_answer":[{"t_child_id":"<guid>","answer":"A"}]}.
                subAnswerString = subAnswerString.Substring(0, subAnswerString.Length - 1);
                answerJsonString = string.Format("\"question_id_char\":\"{0}\",\"answer\":\"\",\"t_child_answer\":[{1}]", this.QuestionId, subAnswerString);
                answerJsonString = "{" + answerJsonString + "}";

                FileHelper.WriteToFile(answerJsonPath, answerJsonString);
            }
            #region 拼接question.json文件
            answerJsonString = string.Empty;

            // From here on, questionJsonString holds the file path and answerJsonString is reused
            // for the question.json body.
            questionJsonString = QuestionPath + QuestionId + @"\question.json";
            string questionType = string.Empty;
            string questionTypeId = string.Empty;
            string questionTypeSimpleString = string.Empty;
            GetQuestionTypeString(this.QuestionType);
            string ndID = string.Empty;
            string ndStar = string.Empty;
            // 易, 中 and 难 map to nd_id 1, 3 and 5 with one, three and five stars. Any other text,
            // empty included, leaves both fields empty.
            switch ((QuestionDifficulty.Replace("\r", "")))
            {
                case "易":
                    ndID = "1";
                    ndStar = "★";
                    break;
                case "中":
                    ndID = "3";
                    ndStar = "★★★";
                    break;
                case "难":
                    ndID = "5";
                    ndStar = "★★★★★";
                    break;
            }
            
            // The parent question never fills its own option_count; only its sub-questions get
            // one.
            string optionCount = string.Empty;
            Bitmap questionBitmap = null;
            string height = string.Empty;
            try
            {
                // The height comes from the rendered _QUESTION.png. If the image is missing or
                // unreadable, the error is logged and height stays empty.
                questionBitmap = new Bitmap(Path.GetFullPath(QuestionPath + QuestionId + @"\" + QuestionId + "_QUESTION.png"));
                height = questionBitmap.Height.ToString();
                questionBitmap.Dispose();
            }
            catch (Exception ex2)
            {
                InfoLog.write(ex2.Message, true);
            }
            string tid = QuestionId;
            DateTime now = DateTime.Now;
            // The parts are not zero-padded, so seven minutes and five seconds past nine is
            // written as 9:7:5.
            string createTime = string.Format("{0}-{1}-{2} {3}:{4}:{5}", new object[] { now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second });
            string childCurriculum = string.Empty;
            int childIndex = 0;
            foreach (BaseQuestion vQuestion in LstQuestions)
            {
                childIndex++;
                // Looks the type up by case-insensitive name. When no entry matches, the id, name
                // and kind keep the values from the previous sub-question, or stay empty for the
                // first one.
                foreach (Interfaces.QuestionType vTempType in this.QuestionTypeMap)
                {
                    if (string.Compare(vTempType.Qt_name, vQuestion.QuestionType, true) == 0)
                    {
                        questionTypeId = vTempType.Qt_id;
                        questionTypeSimpleString = vTempType.Qt_name;
                        questionType = vTempType.Qt_type;
                        break;
                    }
                }
                childCurriculum += "{";
                // t_child_num counts from 1, because childIndex is raised before use. option_count
                // is filled only for 选择 or 判断 types.
                childCurriculum += string.Format("\"t_child_num\":\"{0}\",\"t_child_id\":\"{1}\",\"qt_id\":\"{2}\",\"qt_name\":\"{3}\",\"option_count\":\"{4}\"", new object[] { childIndex, vQuestion.SaveId, questionTypeId, questionTypeSimpleString, (vQuestion.QuestionType.IndexOf("选择") != -1 || vQuestion.QuestionType.IndexOf("判断") != -1) ? vQuestion.LstOptions.Count.ToString() : "" });
                childCurriculum += "},";
            }
            childCurriculum = childCurriculum.Substring(0, childCurriculum.Length - 1);

            //填充子试题需要的内容主体
            questionTypeId = string.Empty;
            questionTypeSimpleString = string.Empty;
            questionType = string.Empty;
            // The three type fields were just cleared and are now looked up again for the parent's
            // own QuestionType.
            foreach (Interfaces.QuestionType vQuestionType in this.QuestionTypeMap)
            {
                if (string.Compare(vQuestionType.Qt_name, this.QuestionType, true) == 0)
                {
                    questionTypeId = vQuestionType.Qt_id;
                    questionTypeSimpleString = vQuestionType.Qt_name;
                    questionType = vQuestionType.Qt_type;
                    break;
                }
            }

            // zsd holds the knowledge ids only when UseKnowledgeIds is on and UseForFuZhong is
            // off; otherwise it holds the knowledge text.
            answerJsonString = string.Format("\"question_id_char\":\"{0}\",\"t_title\":\"{1}\",\"qt_id\":\"{2}\",\"qt_name\":\"{3}\",\"qt_type\":\"{4}\",\"nd_id\":\"{5}\",\"nd_star\":\"{6}\",\"option_count\":\"{7}\",\"height\":\"{8}\",\"use_count\":\"0\",\"t_id\":\"{9}\",\"create_time\":\"{10}\"," +
                                              "\"zsd\":\"{11}\",\"file_size\":\"{12}\"," +
                                              "\"t_range\":\"1\",\"t_child\":[{13}]"
                                                , QuestionId, BaseQuestion.EscapeJson(questionFrom), questionTypeId, questionTypeSimpleString, questionType, ndID, ndStar, optionCount, height, tid, createTime, BaseQuestion.EscapeJson((!Globals.ThisAddIn.UseForFuZhong && Globals.ThisAddIn.UseKnowledgeIds)? QuestionKnowledgeIds: QuestionKnowledge), QuestionSize, childCurriculum);

            answerJsonString = "{" + answerJsonString + "}";
            FileHelper.WriteToFile(questionJsonString, answerJsonString);
            
            #endregion
            InfoLog.write("试题结束生成json串", true);
            // Returns 0 on every path that completes. Errors other than the image read propagate
            // to the caller.
            return 0;
        }
        /// <summary>
        /// Queues the full and the question-only .doc files to the work group with CbSnapDoc. It
        /// returns 0 once both are queued, or -1 when there is no work group or queuing throws; the
        /// completion line is logged in every case.
        /// </summary>
        public override int SnapWord()
        {
            int nRet = -1;
            try
            {
                InfoLog.write("试题准备进行截图", true);
                if (this.GroupItemsWork != null)
                {
                    object obj = SaveQuestionInfoPath;
                    this.GroupItemsWork.QueueWorkItem(this.CbSnapDoc, obj);

                    string outputPath = (QuestionPath + QuestionId) + @"\" + this.QuestionId + "_ONLY_QUESTION.doc";
                    object obj2 = outputPath;
                    this.GroupItemsWork.QueueWorkItem(this.CbSnapDoc, obj2);

                    nRet = 0;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("进行截图出错: " + ex.Message, true);
            }
            InfoLog.write("试题完成截图", true);
            return nRet;
        }
        /// <summary>
        /// Each instance gets a fresh GUID as QuestionId and therefore its own folder name. Text
        /// fields start empty rather than null, so Replace and concatenation on them do not throw.
        /// </summary>
        public MultiSubQuestion()
        {
            QuestionFiles = new List<String>();
            QuestionJson = string.Empty;
            QuestionType = string.Empty;
            QuestionMain = string.Empty;
            QuestionKnowledge = string.Empty;
            QuestionResolvation = string.Empty;
            QuestionAnswer = string.Empty;
            QuestionDifficulty = string.Empty;
            LstQuestions = new List<BaseQuestion>();
            this.GetQuestionMain = false;
            this.SubQuestion = null;
            QuestionPath = string.Empty;
            this.QuestionId = System.Guid.NewGuid().ToString();
            this.MainCount = 0;
            this.KnowledgeCount = 0;
            this.DifficultyCount = 0;
            this.ResolvationCount = 0;
            this.AnswerCount = 0;
            this.QuestionSize = 0;
        }
    }

}
