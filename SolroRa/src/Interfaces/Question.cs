/*
 * Copies parts of exam questions out of a source Word document into separate Word files and reads
 * their plain text, using Word automation through the Office interop API. The abstract Question
 * class holds a question's parsed fields and leaves recognition, JSON output and snapshotting to
 * subclasses, while its shared helpers copy a paragraph, or the option pieces inside it, into
 * target documents. OutputRegconization calls FindOptionsInfo to locate wildcard-matched 【...】
 * markers inside a paragraph, then moves the text between them through the system clipboard,
 * appending each option to LstOptions and queueing saved option files for CbSnapDoc when a work
 * group is set. Writes to a target path are coordinated through mutexes and shared state on
 * Globals.ThisAddIn, and every copy is immediately followed by its paste, so the clipboard holds
 * the right content at each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using Amib.Threading;
using Microsoft.Office.Interop.Word;
using System.Drawing.Imaging;
using System.Web.Script.Serialization;
using System.Diagnostics;
using Office = Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;

namespace SolroRa.Interfaces
{
    /// <summary>
    /// Base for a single question or a multi-part question: public fields carry what recognition
    /// found (stem, answer, knowledge points, analysis, difficulty, options), and the concrete
    /// helpers below do the Word copying that the abstract methods can build on.
    /// </summary>
    public abstract class Question
    {
        /// <summary>
        /// Optional work group; when it is non-null, OutputRegconization queues each per-option
        /// file it saves so CbSnapDoc runs on it, otherwise no follow-up work is queued.
        /// </summary>
        public Amib.Threading.IWorkItemsGroup GroupItemsWork;
        /// <summary>
        /// Callback queued on GroupItemsWork; it receives the saved option file path, boxed as an
        /// object, as its state argument.
        /// </summary>
        public Amib.Threading.WorkItemCallback CbSnapDoc;
        /// <summary>
        /// 题目ID
        /// </summary>
        public string QuestionId;

        /// <summary>
        /// 题目文件夹路径
        /// </summary>
        public string QuestionPath;

        /// <summary>
        /// 保存导出json的文件夹
        /// </summary>
        public string SaveQuestionInfoPath;

        /// <summary>
        /// 题目类型
        /// </summary>
        public string QuestionType;

        /// <summary>
        /// 文件路径
        /// </summary>
        public List<string> QuestionFiles;

        public string QuestionJson;

        /// <summary>
        /// 题干
        /// </summary>
        public string QuestionMain;

        /// <summary>
        /// 答案
        /// </summary>
        public string QuestionAnswer;

        /// <summary>
        /// 知识点
        /// </summary>
        public string QuestionKnowledge;

        /// <summary>
        /// 解析
        /// </summary>
        public string QuestionResolvation;

        /// <summary>
        /// 难度
        /// </summary>
        public string QuestionDifficulty;

        /// <summary>
        /// 题型对应表
        /// </summary>
        public List<QuestionType> QuestionTypeMap;

        /// <summary>
        /// 按照序号和内容保存选项信息
        /// </summary>
        public List<QuestionOption> LstOptions;

        /// <summary>
        /// 识别类型: 1题干; 2答案; 3知识点; 4解析; 5难度
        /// </summary>
        public int CurrentRegconizationType;

        /// <summary>
        /// 题序
        /// </summary>
        public int QuestionIndex;

        /// <summary>
        /// 题目基础类型，是否是单题还是多题。单题为1，多题不为1
        /// </summary>
        public int BaseQuestionType;

        /// <summary>
        /// 如果BaseQuestionType不为1的情况下，该题目类型是否为复杂试题
        /// </summary>
        public bool IsComplex;

        /// <summary>
        /// 题干题目数量
        /// </summary>
        public int MainCount;

        /// <summary>
        /// 答案题目数量
        /// </summary>
        public int AnswerCount;

        /// <summary>
        /// 知识点题目数量
        /// </summary>
        public int KnowledgeCount;

        /// <summary>
        /// 解析题目数量
        /// </summary>
        public int ResolvationCount;

        /// <summary>
        /// 难度题目数量
        /// </summary>
        public int DifficultyCount;

        public string QuestionKnowledgeIds;

        public long QuestionSize;

        public string QuestionFrom;

        /// <summary>
        /// 文件是否存在
        /// </summary>
        public bool FileExist;

        /// <summary>
        /// 是否为同结构重复题目
        /// </summary>
        public int IsStrucRepeat;

        /// <summary>
        /// 重复题目结构
        /// </summary>
        public string RepeatStructure;

        /// <summary>
        /// 文件识别ID
        /// </summary>
        public string FileId;

        /// <summary>
        /// 文章的ID字符串，用于换行
        /// </summary>
        public string ExistQuesIdChar;

        public string ExistCheckMd5;

        public string ExistCheckMd5NewUnique;

        public int IsQuesExist;

        public bool OptionCheckSucced;



        /// <summary>
        /// 识别题目信息
        /// </summary>
        public abstract int PerformRegconize(Microsoft.Office.Interop.Word.Application wordApp, Microsoft.Office.Interop.Word.Document curDocu, Microsoft.Office.Interop.Word.Paragraph paragraph, string moduleDisc, ref string errorMessage, Microsoft.Office.Interop.Word.Application regconApp = null);

        /// <summary>
        /// 输出所有json
        /// </summary>
        public abstract int OutputJson(bool useComplexJudge = false, string questionFrom = "");

        /// <summary>
        /// 截取题目内容
        /// </summary>
        public abstract int SnapWord();

        /// <summary>
        /// 截取单个P中的内容到Word
        /// </summary>
        /// <param name="paragraph">文档段落</param>
        /// <param name="wordPath">目标Word路径</param>
        /// <returns>截取是否成功</returns>
        public int OutputRegconization(Microsoft.Office.Interop.Word.Application wordApp, Microsoft.Office.Interop.Word.Application regconApp, Microsoft.Office.Interop.Word.Document curDocu, string wordPath, Microsoft.Office.Interop.Word.Paragraph paragraph, string moduleDisc, bool createNewWord = false, bool removeMark = true, string mark = "【*】", bool checkExist = false, int nIndex = -1)
        {
            // Times the whole call, adds the elapsed milliseconds to
            // Globals.ThisAddIn.GnOutputWordTime, and returns 0 on success, -1 for bad arguments
            // or any exception, -2 when the target folder cannot be created and -3 when no target
            // document could be obtained. The paragraph's content goes to wordPath in one of three
            // shapes depending on moduleDisc: text after the leading marker, option pieces split
            // at each marker, or the whole paragraph.
            System.Diagnostics.Stopwatch swotocW = new System.Diagnostics.Stopwatch();
            swotocW.Start();

            int runCode = 0;
            // These early returns happen before GGeneratingWordPath is set and before timing is
            // recorded, so there is nothing to undo.
            if (string.IsNullOrEmpty(wordPath) || paragraph == null || wordApp == null)
            {
                return -1;
            }

            // doNew is only set in checkExist mode and means the target file is absent, so a blank
            // document is created instead of opening one.
            bool doNew = false;
            // With checkExist the file is reused when present; without it, createNewWord alone
            // decides between creating and opening, so createNewWord false with a missing file
            // leads to a failed Open and -1.
            if (checkExist)
            {
                if (!File.Exists(wordPath))
                {
                    doNew = true;
                    if (!FileHelper.CreateFilePath(wordPath))
                    {
                        return -2;
                    }
                }
            }
            else
            {
                // Only the folder path is prepared here; the document itself is created later
                // through Documents.Add and written by SaveAs.
                if (createNewWord)
                {
                    if (!FileHelper.CreateFilePath(wordPath))
                    {
                        return -2;
                    }
                }
            }

            Document wordDocuTarget = null;
            object missing = System.Reflection.Missing.Value;
            // Stays true unless the multi-option split runs; that split saves its own files, and
            // false here stops the final SaveAs to wordPath.
            bool checkResult = true;
            // Becomes true once this call has claimed wordPath; the loop below repeats until then.
            bool checkFirstWaiting = false;
            try
            {
                // Polls every 100 ms until wordPath is not in GLstSnapingWord, so a file that
                // another worker is still snapshotting is never rewritten at the same time. The
                // sleep also runs once after the claim succeeds.
                while (!checkFirstWaiting)
                {
                    try
                    {
                        // GLockSnapingWord guards the shared GLstSnapingWord list; it is released
                        // in finally on every pass so other threads can update the list while this
                        // one sleeps.
                        Globals.ThisAddIn.GLockSnapingWord.WaitOne();
                        if (!Globals.ThisAddIn.GLstSnapingWord.Contains(wordPath))
                        {
                            try
                            {
                                Globals.ThisAddIn.GLockGeneratingWord.WaitOne();
                                // Publishes the path being written under its own mutex; it is
                                // reset to empty after the document work ends, on both the success
                                // and the exception paths.
                                Globals.ThisAddIn.GGeneratingWordPath = wordPath;
                            }
                            finally
                            {
                                Globals.ThisAddIn.GLockGeneratingWord.ReleaseMutex();
                            }
                            checkFirstWaiting = true;
                        }
                    }
                    finally
                    {
                        Globals.ThisAddIn.GLockSnapingWord.ReleaseMutex();
                    }
                    Thread.Sleep(100);
                }

                // Four near-identical branches pick the Word instance (regconApp when supplied,
                // else wordApp) and either add a blank document or open wordPath with UTF-8 as the
                // encoding argument.
                if (!checkExist)
                {
                    if (regconApp == null)
                    {
                        if (createNewWord)
                        {
                            wordDocuTarget = wordApp.Documents.Add(ref missing, ref missing, ref missing, ref missing);
                        }
                        else
                        {
                            object fileName = wordPath;
                            // Only file name and encoding are given; every other Open argument is
                            // Missing so Word applies its defaults.
                            object originalFormat = Office.MsoEncoding.msoEncodingUTF8;
                            object readOnly = missing;
                            object isVisible = missing;
                            object openandrepair = missing;
                            object openInBrowser = missing;
                            object oDocumentDirection = missing;
                            wordDocuTarget = wordApp.Documents.Open(ref fileName, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref originalFormat, ref readOnly, ref openandrepair, ref isVisible, ref openInBrowser, ref oDocumentDirection);
                        }
                    }
                    else
                    {
                        if (createNewWord)
                        {
                            wordDocuTarget = regconApp.Documents.Add(ref missing, ref missing, ref missing, ref missing);
                        }
                        else
                        {
                            object fileName = wordPath;
                            object originalFormat = Office.MsoEncoding.msoEncodingUTF8;
                            object readOnly = missing;
                            object isVisible = missing;
                            object openandrepair = missing;
                            object openInBrowser = missing;
                            object oDocumentDirection = missing;
                            wordDocuTarget = regconApp.Documents.Open(ref fileName, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref originalFormat, ref readOnly, ref openandrepair, ref isVisible, ref openInBrowser, ref oDocumentDirection);
                        }
                    }
                }
                else//检查文件是否存在，存在的话不新建，就在原文件中取值
                {
                    // checkExist branch: doNew from the File.Exists check above decides between a
                    // fresh document and reopening the file already on disk.
                    if (regconApp == null)
                    {
                        if (doNew)
                        {
                            wordDocuTarget = wordApp.Documents.Add(ref missing, ref missing, ref missing, ref missing);
                        }
                        else
                        {
                            object fileName = wordPath;
                            object originalFormat = Office.MsoEncoding.msoEncodingUTF8;
                            object readOnly = missing;
                            object isVisible = missing;
                            object openandrepair = missing;
                            object openInBrowser = missing;
                            object oDocumentDirection = missing;
                            wordDocuTarget = wordApp.Documents.Open(ref fileName, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref originalFormat, ref readOnly, ref openandrepair, ref isVisible, ref openInBrowser, ref oDocumentDirection);
                        }

                    }
                    else
                    {
                        if (doNew)
                        {
                            wordDocuTarget = regconApp.Documents.Add(ref missing, ref missing, ref missing, ref missing);
                        }
                        else
                        {
                            object fileName = wordPath;
                            object originalFormat = Office.MsoEncoding.msoEncodingUTF8;
                            object readOnly = missing;
                            object isVisible = missing;
                            object openandrepair = missing;
                            object openInBrowser = missing;
                            object oDocumentDirection = missing;
                            wordDocuTarget = regconApp.Documents.Open(ref fileName, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref originalFormat, ref readOnly, ref openandrepair, ref isVisible, ref openInBrowser, ref oDocumentDirection);

                        }
                    }
                }

                // A null target here means Add or Open returned nothing without throwing; that is
                // reported as -3.
                if (wordDocuTarget != null)
                {
                    // An empty moduleDisc skips both marker-aware branches and copies the whole
                    // paragraph as-is.
                    if (!string.IsNullOrEmpty(moduleDisc))
                    {
                        // Any moduleDisc that does not contain the options label is treated as a
                        // single-block module, such as stem or answer, whose content follows one
                        // leading marker.
                        if (moduleDisc.IndexOf("选项") == -1)
                        {
                            // Skips past the first closing bracket of the marker. Example:
                            // paragraph text "【答案】B" gives IndexOf 3, so index 4 and the copied
                            // range starts at "B". With no bracket, IndexOf is -1 and index 0, so
                            // the whole paragraph is used.
                            int index = paragraph.Range.Text.IndexOf("】") + 1;
                            object rangeStartProcess = paragraph.Range.Start + index;
                            object rangeEndProcess = paragraph.Range.End;
                            string txtFlag = curDocu.Range(ref rangeStartProcess, ref rangeEndProcess).Text;
                            txtFlag = txtFlag.Replace("\r", "");
                            txtFlag = txtFlag.Trim();
                            // After carriage returns and surrounding whitespace are removed,
                            // nothing left means the marker had no content.
                            if (string.IsNullOrEmpty(txtFlag))
                            {
                                // Empty content is recorded as the placeholder "略" placed before
                                // whatever text the target already holds, so the target never ends
                                // up without text for this module.
                                wordDocuTarget.Content.Text = "略" + wordDocuTarget.Content.Text;
                            }
                            else
                            {
                                object rangeStart = paragraph.Range.Start + index;
                                object rangeEnd = paragraph.Range.End;
                                // The clipboard now holds the content after the marker; it is
                                // pasted only when the condition below holds.
                                curDocu.Range(ref rangeStart, ref rangeEnd).Copy();
                                // Equivalent to createNewWord or checkExist; when an existing file
                                // is opened without checkExist the content is copied but not
                                // pasted, and the file is saved back as it was.
                                if ((!checkExist && createNewWord != false) || checkExist)
                                {
                                    object rangeTarget = missing;
                                    Paragraph paraTarget = wordDocuTarget.Paragraphs.Add(ref rangeTarget);
                                    // These labels are the choice-question names, including those
                                    // GetQuestionTypeString returns for CHOICE, RADIO and MULTI;
                                    // only these types get the uppercase pass.
                                    if (this.QuestionType == "选择题" ||
                                        this.QuestionType == "多项选择" ||
                                        this.QuestionType == "单项选择" ||
                                        this.QuestionType == "单项选择题" ||
                                        this.QuestionType == "多项选择题")
                                    {
                                        // nIndex -1 means no numbering: the clipboard is pasted
                                        // over the document's last character range. Otherwise the
                                        // new paragraph is first given a number prefix.
                                        if (nIndex == -1)
                                        {
                                            object destStartPos = wordDocuTarget.Content.End - 1;
                                            object destEndPos = wordDocuTarget.Content.End;
                                            wordDocuTarget.Range(ref destStartPos, ref destEndPos).Paste();
                                        }
                                        else
                                        {
                                            // Example: nIndex 3 writes "3. " and the paste lands
                                            // just before the paragraph mark, giving "3. "
                                            // followed by the copied content.
                                            paraTarget.Range.Text = nIndex.ToString() + ". ";
                                            object destStartPosSmall = paraTarget.Range.End - 1;
                                            object destEndPosSmall = paraTarget.Range.End;
                                            wordDocuTarget.Range(ref destStartPosSmall, ref destEndPosSmall).Paste();
                                        }
                                        // Replaces the whole target text with its uppercase form,
                                        // so answer letters such as "b" become "B" for choice
                                        // questions.
                                        wordDocuTarget.Content.Text = wordDocuTarget.Content.Text.ToUpper();
                                    }
                                    else
                                    {
                                        // Same paste logic as the choice branch but without the
                                        // uppercase pass.
                                        if (nIndex == -1)
                                        {
                                            object destStartPos = wordDocuTarget.Content.End - 1;
                                            object destEndPos = wordDocuTarget.Content.End;
                                            wordDocuTarget.Range(ref destStartPos, ref destEndPos).Paste();
                                        }
                                        else
                                        {
                                            paraTarget.Range.Text = nIndex.ToString() + ". ";
                                            object destStartPosSmall = paraTarget.Range.End - 1;
                                            object destEndPosSmall = paraTarget.Range.End;
                                            wordDocuTarget.Range(ref destStartPosSmall, ref destEndPosSmall).Paste();
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The source document is activated first because FindOptionsInfo
                            // searches through the application's Selection, which follows the
                            // active document.
                            curDocu.Activate();
                            // Positions come back in document order, one per marker inside this
                            // paragraph. A null result, from an exception during the search, makes
                            // the Count read below throw and the call returns -1.
                            List<WordFindPosition> lstOptionPositions = this.FindOptionsInfo(wordApp, curDocu, paragraph, "【*】");
                            // Zero options matches neither count branch, so only the target opened
                            // above is saved back.
                            int nOptionCount = lstOptionPositions.Count;
                            string strOptionMark = string.Empty;

                            // checkExist mode appends options as "X. content" lines into the one
                            // target document rather than splitting them into separate files.
                            if (checkExist)
                            {
                                // The option mark is the single character taken from offset 3 to 4
                                // after the marker start; the content runs from the marker end to
                                // the paragraph end.
                                if (nOptionCount == 1)
                                {
                                    object rangeStart = lstOptionPositions[0].PositionStart + 3;
                                    object rangeEnd = lstOptionPositions[0].PositionStart + 4;
                                    strOptionMark = curDocu.Range(ref rangeStart, ref rangeEnd).Text;
                                    object rangeStart2 = lstOptionPositions[0].PositionEnd;
                                    object rangeEnd2 = paragraph.Range.End;
                                    curDocu.Range(ref rangeStart2, ref rangeEnd2).Copy();
                                    object rangeTarget = Missing.Value;
                                    Paragraph paraTarget = wordDocuTarget.Paragraphs.Add(ref rangeTarget);
                                    // Writes the mark prefix before pasting so the pasted content
                                    // follows it inside the same paragraph.
                                    paraTarget.Range.Text = strOptionMark + ". ";
                                    object destStartPos = lstOptionPositions[0].PositionEnd;
                                    object destEndPos = paragraph.Range.End;
                                    curDocu.Range(ref destStartPos, ref destEndPos).Copy();
                                    // Start and end are equal, so the paste inserts just before
                                    // the new paragraph's mark instead of replacing anything.
                                    object destPasteRangeStartPos = paraTarget.Range.End - 1;
                                    object destPasteRangeEndPos = paraTarget.Range.End - 1;
                                    wordDocuTarget.Range(ref destPasteRangeStartPos, ref destPasteRangeEndPos).Paste();
                                }
                                else if (nOptionCount > 1)
                                {
                                    // All options but the last are bounded by the next marker's
                                    // start; the last one is handled after the loop because it
                                    // runs to the paragraph end.
                                    for (int i = 0; i < nOptionCount - 1; i++)
                                    {
                                        object rangeStart = lstOptionPositions[i].PositionStart + 3;
                                        object rangeEnd = lstOptionPositions[i].PositionStart + 4;
                                        strOptionMark = curDocu.Range(ref rangeStart, ref rangeEnd).Text;
                                        // A new paragraph is added only when the target does not
                                        // already end with two paragraph marks, so each option
                                        // starts on its own line without stacking blank lines.
                                        if (wordDocuTarget.Content.Text.Substring(wordDocuTarget.Content.Text.Length - 2) != "\r\r")
                                        {
                                            object paraAttr = Missing.Value;
                                            wordDocuTarget.Paragraphs.Add(ref paraAttr);
                                        }
                                        object rangeTargetStart = wordDocuTarget.Content.End - 1;
                                        object rangeTargetEnd = wordDocuTarget.Content.End - 1;
                                        // Inserts the mark prefix just before the document's final
                                        // paragraph mark, where the pasted content will follow.
                                        wordDocuTarget.Range(ref rangeTargetStart, ref rangeTargetEnd).InsertAfter(strOptionMark + ". ");

                                        object destStartPos = lstOptionPositions[i].PositionEnd;
                                        // The content of option i ends where marker i+1 begins, so
                                        // the next marker's text is not copied.
                                        object destEndPos = lstOptionPositions[i + 1].PositionStart;
                                        curDocu.Range(ref destStartPos, ref destEndPos).Copy();
                                        // The paste range covers the last two characters of the
                                        // document, the end of the just-inserted prefix area up to
                                        // the final mark.
                                        object destPasteRangeStartPos = wordDocuTarget.Content.End - 2;
                                        object destPasteRangeEndPos = wordDocuTarget.Content.End;
                                        wordDocuTarget.Range(ref destPasteRangeStartPos, ref destPasteRangeEndPos).Paste();
                                    }

                                    // The final option repeats the loop body with the paragraph
                                    // end as its bound.
                                    object rangeStartShadow = lstOptionPositions[nOptionCount - 1].PositionStart + 3;
                                    object rangeEndShadow = lstOptionPositions[nOptionCount - 1].PositionStart + 4;
                                    strOptionMark = curDocu.Range(ref rangeStartShadow, ref rangeEndShadow).Text;
                                    object rangeTargetStartShadow = wordDocuTarget.Content.End - 1;
                                    object rangeTargetEndShadow = wordDocuTarget.Content.End - 1;
                                    wordDocuTarget.Range(ref rangeTargetStartShadow, ref rangeTargetEndShadow).InsertAfter(strOptionMark + ". ");
                                    object destStartPosShadow = lstOptionPositions[nOptionCount - 1].PositionEnd;
                                    // Stops one character before the paragraph end so the source
                                    // paragraph mark is not copied.
                                    object destEndPosShadow = paragraph.Range.End - 1;
                                    curDocu.Range(ref destStartPosShadow, ref destEndPosShadow).Copy();
                                    object destPasteRangeStartPosShadow = wordDocuTarget.Content.End - 2;
                                    object destPasteRangeEndPosShadow = wordDocuTarget.Content.End;
                                    wordDocuTarget.Range(ref destPasteRangeStartPosShadow, ref destPasteRangeEndPosShadow).Paste();
                                }
                            }
                            else
                            {
                                // Without checkExist, options are both recorded in LstOptions and
                                // written out; LstOptions must already be a list or Add throws and
                                // the call returns -1.
                                if (nOptionCount == 1)
                                {
                                    // OptionContent holds the raw range text, including the source
                                    // paragraph mark; OptionMark is the one character at offset 3
                                    // from the marker start.
                                    QuestionOption optionTmp = new QuestionOption();
                                    optionTmp.OptionContent = curDocu.Range(lstOptionPositions[0].PositionEnd, paragraph.Range.End).Text;
                                    optionTmp.OptionMark = curDocu.Range(lstOptionPositions[0].PositionStart + 3, lstOptionPositions[0].PositionStart + 4).Text;
                                    this.LstOptions.Add(optionTmp);
                                    curDocu.Range(lstOptionPositions[0].PositionEnd, paragraph.Range.End).Copy();
                                    object paraAttr = Missing.Value;
                                    Paragraph paraTarget = wordDocuTarget.Paragraphs.Add(ref paraAttr);
                                    // The single option goes into a new paragraph of the target
                                    // opened earlier, which the finally block then saves to
                                    // wordPath.
                                    paraTarget.Range.Paste();
                                }
                                else if (nOptionCount > 1)
                                {
                                    // The split saves every piece itself, so the final SaveAs to
                                    // wordPath is turned off here.
                                    checkResult = false;
                                    string filePath = string.Empty;
                                    Paragraph paraTarget = null;

                                    // Each pass writes one option to its own file, saves and
                                    // closes it, then clears wordDocuTarget so the next pass
                                    // creates a fresh document.
                                    for (int i = 0; i < nOptionCount - 1; i++)
                                    {
                                        filePath = wordPath;
                                        // On the first pass the target opened above is still open,
                                        // so filePath stays wordPath and the first option is saved
                                        // there; later passes build per-option names.
                                        if (wordDocuTarget == null)
                                        {
                                            if (this.BaseQuestionType == 1)
                                            {
                                                // The number in the name is LstOptions.Count + 1
                                                // taken before this option is added. Example:
                                                // QuestionPath "C:\q\", QuestionId "Q7", one option
                                                // already recorded gives
                                                // "C:\q\Q7\Q7_OPTION_1_2.doc". QuestionPath is
                                                // concatenated directly, so it must end with a
                                                // separator.
                                                filePath = QuestionPath + this.QuestionId + @"\" + this.QuestionId + "_OPTION_1_" + (this.LstOptions.Count + 1) + ".doc";
                                            }
                                            else
                                            {
                                                filePath = QuestionPath + this.QuestionId + @"\" + this.QuestionId + "_OPTION_" + (this.QuestionIndex + 1) + "_" + (this.LstOptions.Count + 1) + ".doc";
                                            }

                                            if (regconApp == null)
                                            {
                                                wordDocuTarget = wordApp.Documents.Add(ref missing, ref missing, ref missing, ref missing);
                                            }
                                            else
                                            {
                                                wordDocuTarget = regconApp.Documents.Add(ref missing, ref missing, ref missing, ref missing);
                                            }
                                        }

                                        // Copy and paste come before the option is recorded, so
                                        // the name built above uses the count from before this
                                        // option.
                                        QuestionOption optionTmp = new QuestionOption();
                                        object destStartPos = lstOptionPositions[i].PositionEnd;
                                        // Stops one character before the next marker so its first
                                        // character is not copied.
                                        object destEndPos = lstOptionPositions[i + 1].PositionStart - 1;
                                        curDocu.Range(ref destStartPos, ref destEndPos).Copy();
                                        object paraAttr = Missing.Value;
                                        paraTarget = wordDocuTarget.Paragraphs.Add(ref paraAttr);
                                        object destPasteRangeStartPos = paraTarget.Range.End - 1;
                                        object destPasteRangeEndPos = paraTarget.Range.End - 1;
                                        wordDocuTarget.Range(ref destPasteRangeStartPos, ref destPasteRangeEndPos).Paste();

                                        optionTmp.OptionContent = curDocu.Range(lstOptionPositions[i].PositionEnd, lstOptionPositions[i + 1].PositionStart - 1).Text;
                                        optionTmp.OptionMark = curDocu.Range(lstOptionPositions[i].PositionStart + 3, lstOptionPositions[i].PositionStart + 4).Text;
                                        this.LstOptions.Add(optionTmp);

                                        object filePathTAtt = filePath;
                                        object missingTAtt = System.Reflection.Missing.Value;

                                        // Every piece is saved and closed here; the finally block
                                        // sees wordDocuTarget null after the split and does
                                        // nothing more.
                                        wordDocuTarget.SaveAs(ref filePathTAtt, ref missingTAtt, ref missingTAtt, ref missingTAtt, ref missingTAtt, ref missingTAtt, ref missingTAtt, ref missingTAtt, ref missingTAtt, ref missingTAtt, ref missingTAtt, ref missingTAtt, ref missingTAtt, ref missingTAtt, ref missingTAtt, ref missingTAtt);
                                        object doNotSaveChangeTAtt = Missing.Value;
                                        object originalTAtt = Missing.Value;
                                        object routeDocumentTAtt = Missing.Value;
                                        wordDocuTarget.Close(ref doNotSaveChangeTAtt, ref originalTAtt, ref routeDocumentTAtt);

                                        // Cleared so the next pass and the finally block treat the
                                        // document as closed.
                                        wordDocuTarget = null;
                                        // The saved path is handed to the snapshot callback on the
                                        // work group, which runs separately from this method.
                                        if (GroupItemsWork != null)
                                        {
                                            object fileWork = filePath;
                                            GroupItemsWork.QueueWorkItem(this.CbSnapDoc, fileWork);
                                        }
                                    }

                                    // The last option's number again comes from LstOptions.Count +
                                    // 1, one past the options added in the loop.
                                    if (this.BaseQuestionType == 1)
                                    {
                                        filePath = QuestionPath + this.QuestionId + @"\" + this.QuestionId + "_OPTION_1_" + (this.LstOptions.Count + 1) + ".doc";
                                    }
                                    else
                                    {
                                        // For multi-question items the last option uses
                                        // QuestionIndex + 1, as the loop above does, so the last
                                        // file carries the same question number as its siblings.
                                        filePath = QuestionPath + this.QuestionId + @"\" + this.QuestionId + "_OPTION_" + (QuestionIndex + 1) + "_" + (this.LstOptions.Count + 1) + ".doc";
                                    }

                                    // The last option always gets a fresh document because the
                                    // loop closed every one before it.
                                    if (regconApp == null)
                                    {
                                        wordDocuTarget = wordApp.Documents.Add(ref missing, ref missing, ref missing, ref missing);
                                    }
                                    else
                                    {
                                        wordDocuTarget = regconApp.Documents.Add(ref missing, ref missing, ref missing, ref missing);
                                    }
                                    QuestionOption optionLast = new QuestionOption();
                                    object destStartPosLast = lstOptionPositions[nOptionCount - 1].PositionEnd;
                                    // The last option runs to the paragraph end, so its content
                                    // includes the source paragraph mark.
                                    object destEndPosLast = paragraph.Range.End;
                                    curDocu.Range(ref destStartPosLast, ref destEndPosLast).Copy();
                                    object paraAttrLast = Missing.Value;
                                    paraTarget = wordDocuTarget.Paragraphs.Add(ref paraAttrLast);
                                    object destPasteRangeStartPosLast = paraTarget.Range.End - 1;
                                    object destPasteRangeEndPosLast = paraTarget.Range.End - 1;
                                    wordDocuTarget.Range(ref destPasteRangeStartPosLast, ref destPasteRangeEndPosLast).Paste();

                                    optionLast.OptionContent = curDocu.Range(lstOptionPositions[nOptionCount - 1].PositionEnd, paragraph.Range.End).Text;
                                    optionLast.OptionMark = curDocu.Range(lstOptionPositions[nOptionCount - 1].PositionStart + 3, lstOptionPositions[nOptionCount - 1].PositionStart + 4).Text;
                                    this.LstOptions.Add(optionLast);

                                    object filePathEnd = filePath;
                                    object missingEnd = System.Reflection.Missing.Value;

                                    // Saved to the per-option name, never to wordPath, since at
                                    // least one pass of the loop already used wordPath.
                                    wordDocuTarget.SaveAs(ref filePathEnd, ref missingEnd, ref missingEnd, ref missingEnd, ref missingEnd, ref missingEnd, ref missingEnd, ref missingEnd, ref missingEnd, ref missingEnd, ref missingEnd, ref missingEnd, ref missingEnd, ref missingEnd, ref missingEnd, ref missingEnd);
                                    object doNotSaveChangeEnd = Missing.Value;
                                    object originalEnd = Missing.Value;
                                    object routeDocumentEnd = Missing.Value;
                                    wordDocuTarget.Close(ref doNotSaveChangeEnd, ref originalEnd, ref routeDocumentEnd);

                                    wordDocuTarget = null;
                                    if (GroupItemsWork != null)
                                    {
                                        object fileWork = filePath;
                                        GroupItemsWork.QueueWorkItem(this.CbSnapDoc, fileWork);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Whole-paragraph copy, marker included; nothing is stripped in this
                        // branch.
                        paragraph.Range.Copy();
                        // Pasting into an existing file moves the caret to the end first; a new
                        // document just receives a new paragraph.
                        if (createNewWord == false)
                        {
                            //定位题
                            int nLen = 0;
                            int nindex = 0;
                            // Moves the target window's selection one character at a time, once
                            // per character of every paragraph, so the paste lands after all
                            // existing content. Larger documents take proportionally more calls.
                            Microsoft.Office.Interop.Word.Selection s = wordDocuTarget.ActiveWindow.Selection;
                            foreach (Paragraph p in wordDocuTarget.ActiveWindow.Document.Paragraphs)
                            {

                                nLen = p.Range.Text.Length;
                                for (nindex = 0; nindex < nLen; nindex++)
                                {
                                    object u = Word.WdUnits.wdCharacter;
                                    object step = 1;
                                    object missingValue = Type.Missing;
                                    s.MoveRight(ref u, ref step, ref missingValue);
                                }
                            }
                            // Pastes at the selection's final position, after the existing text.
                            s.Paste();
                        }
                        else
                        {
                            // New document: the paste goes into an added paragraph.
                            object rangeTarget = missing;
                            Paragraph paraTarget = wordDocuTarget.Paragraphs.Add(ref rangeTarget);
                            paraTarget.Range.Paste();
                        }
                    }
                }
                else
                {
                    // No target document means nothing is saved; the finally block also skips
                    // because wordDocuTarget is null.
                    runCode = -3;
                }
            }
            catch (System.Exception eee)
            {
                // Any Word or clipboard error lands here; the finally block still closes the
                // target without saving it.
                runCode = -1;
            }
            finally
            {
                // Still non-null only when the document was not closed by the option split.
                if (wordDocuTarget != null)
                {
                    bool checkError = false;
                    // Saves to wordPath only on success and when the split did not already save
                    // its own files.
                    if (runCode == 0)
                    {
                        if (checkResult)
                        {
                            try
                            {
                                object targetPath = wordPath;
                                object originalFormatInsert = Type.Missing;
                                object embedFonts = Type.Missing;
                                wordDocuTarget.SaveAs(ref targetPath, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref originalFormatInsert, ref embedFonts, ref missing, ref missing, ref missing);

                            }
                            catch (System.Exception e)
                            {
                                checkError = true;
                                // A failed save turns a success into -1, and the document is then
                                // closed with SaveChanges false so Word does not prompt.
                                runCode = -1;
                            }
                        }
                    }
                    if (checkError)
                    {
                        object routeDocument = false;
                        wordDocuTarget.Close(ref routeDocument, ref missing, ref missing);
                    }
                    else
                    {
                        // Default Close arguments; on success the content is already saved, on
                        // failure nothing was saved.
                        wordDocuTarget.Close(ref missing, ref missing, ref missing);
                    }
                }
            }

            // Timing covers everything from entry, including the wait for wordPath to be free.
            swotocW.Stop();
            Globals.ThisAddIn.GnOutputWordTime += swotocW.ElapsedMilliseconds;

            // Clears the published path so other workers no longer see this file as being written.
            try
            {
                Globals.ThisAddIn.GLockGeneratingWord.WaitOne();
                Globals.ThisAddIn.GGeneratingWordPath = string.Empty;
            }
            finally
            {
                Globals.ThisAddIn.GLockGeneratingWord.ReleaseMutex();
            }

            return runCode;
        }

        /// <summary>
        /// 复制某段当新文档
        /// </summary>
        /// <param name="wordApp">活动文档所在对象</param>
        /// <param name="paragraph">要复制的对象</param>
        /// <param name="baseDir">BASE目录</param>
        /// <param name="questionId">questionId</param>
        /// <returns>复制状态</returns>
        public int CopyParaToNewDocument(Microsoft.Office.Interop.Word.Application wordApp, Microsoft.Office.Interop.Word.Application regconApp, Microsoft.Office.Interop.Word.Paragraph paragraph, string baseDir, string questionId)
        {
            // Either Word instance is enough; regconApp is preferred when given. Return codes: -1
            // no instance, -2 no paragraph, -3 no questionId, -4 exception, 0 saved.
            if (wordApp == null && regconApp == null)
            {
                return -1;
            }
            if (paragraph == null)
            {
                return -2;
            }
            if (string.IsNullOrEmpty(questionId))
            {
                return -3;
            }
            string filePath = string.Empty;
            filePath = System.IO.Path.GetTempPath();
            // Adds a trailing backslash only when missing. Example: temp "C:\T\", baseDir "b",
            // questionId "42" gives "C:\T\b\42\42.docx".
            filePath = filePath + (filePath.EndsWith(@"\") ? "" : @"\");

            if (!string.IsNullOrEmpty(baseDir))
            {
                filePath = filePath + baseDir;
                filePath = filePath + (filePath.EndsWith(@"\") ? "" : @"\");
            }
            filePath = filePath + questionId;
            filePath = filePath + (filePath.EndsWith(@"\") ? "" : @"\");
            // The target file is always named after questionId inside a folder of the same name,
            // so repeated calls for one question write to the same file.
            filePath = filePath + questionId + ".docx";

            // A missing file means a new document; an existing one is opened and the paragraph is
            // added to it.
            bool createNewWord = false;
            if (!File.Exists(filePath))
            {
                // The folder is prepared but the result of CreateFilePath is not checked; a
                // failure shows up later as an exception and -4.
                createNewWord = !createNewWord;
                FileHelper.CreateFilePath(filePath);
            }

            bool hasExcept = false;
            Microsoft.Office.Interop.Word.Document wordDocuNewPara = null;
            object missing = Missing.Value;
            try
            {

                // Opening uses UTF-8 as the encoding argument and Missing for everything else, as
                // in OutputRegconization.
                if (!createNewWord)
                {
                    if (regconApp != null)
                    {
                        object fileName = filePath;
                        object originalFormat = Office.MsoEncoding.msoEncodingUTF8;
                        object readOnly = Missing.Value;
                        object isVisible = Missing.Value;
                        object openandrepair = Missing.Value;
                        object openInBrowser = Missing.Value;
                        object oDocumentDirection = Missing.Value;
                        wordDocuNewPara = regconApp.Documents.Open(ref fileName, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref originalFormat, ref readOnly, ref openandrepair, ref isVisible, ref openInBrowser, ref oDocumentDirection);
                    }
                    else
                    {
                        object fileName = filePath;
                        object originalFormat = Office.MsoEncoding.msoEncodingUTF8;
                        object readOnly = Missing.Value;
                        object isVisible = Missing.Value;
                        object openandrepair = Missing.Value;
                        object openInBrowser = Missing.Value;
                        object oDocumentDirection = Missing.Value;
                        wordDocuNewPara = wordApp.Documents.Open(ref fileName, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref originalFormat, ref readOnly, ref openandrepair, ref isVisible, ref openInBrowser, ref oDocumentDirection);
                    }
                }
                else
                {
                    // Word instance choice matches the open branch: regconApp when present, else
                    // wordApp.
                    wordDocuNewPara = (regconApp == null) ? wordApp.Documents.Add(ref missing, ref missing, ref missing, ref missing) : regconApp.Documents.Add(ref missing, ref missing, ref missing, ref missing);
                }

                object attriParaAdd = Missing.Value;
                // An empty paragraph is added and the clipboard is pasted at its end, so each call
                // appends the paragraph after existing content.
                Paragraph paraEmpty = wordDocuNewPara.Paragraphs.Add(ref attriParaAdd);
                paragraph.Range.Copy();
                object startPasteRange = paraEmpty.Range.End;
                object endPasteRange = paraEmpty.Range.End;
                wordDocuNewPara.Range(ref startPasteRange, ref endPasteRange).Paste();


            }
            catch (System.Exception e)
            {
                hasExcept = true;
            }
            finally
            {
                // On success the document is saved to filePath and closed; on an exception it is
                // closed without saving, if it was ever opened.
                if (!hasExcept)
                {
                    object wordFilePath = filePath;
                    object missingFormat = Missing.Value;
                    object missingLineBreak = Missing.Value;
                    object missingText = Missing.Value;
                    object missingCS = Missing.Value;
                    object noEncodingDialog = Missing.Value;

                    wordDocuNewPara.SaveAs(ref wordFilePath, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missingFormat, ref missingLineBreak, ref missingText, ref missingCS, ref noEncodingDialog);

                    object DoNotSaveChanges = Missing.Value;
                    object OriginalFormat = Missing.Value;
                    object RouteDocument = Missing.Value;
                    wordDocuNewPara.Close(ref DoNotSaveChanges, ref OriginalFormat, ref RouteDocument);
                }
                else if (wordDocuNewPara != null)
                {
                    // SaveChanges false avoids a save prompt when closing after a failure.
                    object routeDocument = false;
                    wordDocuNewPara.Close(ref routeDocument, ref missing, ref missing);
                }
            }

            // Save or close errors in finally are not caught here and leave the method as
            // exceptions.
            if (hasExcept)
            {
                return -4;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 按照索引查找ABCD
        /// </summary>
        /// <param name="wordApp">活动文档所在对象</param>
        /// <param name="curDocu">ActiveDocument</param>
        /// <param name="paragraph">需要查找的Range</param>
        /// <param name="format">查找格式</param>
        public List<WordFindPosition> FindOptionsInfo(Microsoft.Office.Interop.Word.Application wordApp, Microsoft.Office.Interop.Word.Document curDocu, Microsoft.Office.Interop.Word.Paragraph paragraph, string format)
        {
            // Stays null if the search throws before it is created; the result is null only when
            // an exception occurred, otherwise a possibly empty list.
            List<WordFindPosition> lstPositions = null;
            int runCode = 0;

            object missing = System.Reflection.Missing.Value;

            // Uses the application's Selection.Find, so searching moves the user's visible
            // selection in the active document.
            Microsoft.Office.Interop.Word.Find objFind = wordApp.Selection.Find;
            objFind.Text = format;
            objFind.Replacement.Text = "";
            objFind.Forward = true;
            // wdFindStop stops at the document end instead of wrapping, so the loop cannot revisit
            // earlier markers.
            objFind.Wrap = WdFindWrap.wdFindStop;
            objFind.Format = false;
            objFind.MatchCase = false;
            objFind.MatchWholeWord = false;
            objFind.MatchByte = false;
            objFind.MatchAllWordForms = false;
            objFind.MatchSoundsLike = false;
            // Wildcard matching makes "*" in the format act as a pattern, so "【*】" matches a
            // bracketed marker with any text inside.
            objFind.MatchWildcards = true;

            bool findFlag = true;


            object colStory = WdUnits.wdStory;
            // Jumps to the start of the story, then places an empty selection at the paragraph
            // start, so the first search begins at this paragraph.
            wordApp.Selection.StartOf(ref colStory, ref missing);
            wordApp.Selection.SetRange(paragraph.Range.Start, paragraph.Range.Start);
            try
            {
                lstPositions = new List<WordFindPosition>();
                // Each hit inside the paragraph is recorded; the first hit outside it, or no hit,
                // ends the loop.
                while (findFlag)
                {
                    // Reactivated on every pass in case another document became active between
                    // searches.
                    curDocu.Activate();
                    objFind.ClearFormatting();
                    object collapseEnd = Microsoft.Office.Interop.Word.WdCollapseDirection.wdCollapseEnd;
                    // Collapsing to the end of the last hit makes the next search begin after it,
                    // so each marker is found once and positions grow in document order.
                    wordApp.Selection.Collapse(ref collapseEnd);
                    if (FindUtil.ExecuteFind(objFind))
                    {
                        // Only matches fully within the paragraph's Start and End count; a match
                        // starting in the next paragraph ends the search.
                        if (wordApp.Selection.Start >= paragraph.Range.Start && wordApp.Selection.End <= paragraph.Range.End)
                        {
                            WordFindPosition fp = new WordFindPosition() { PositionStart = wordApp.Selection.Start, PositionEnd = wordApp.Selection.End };
                            lstPositions.Add(fp);
                        }
                        else
                        {
                            // Found text lies outside the paragraph, so the markers of this
                            // paragraph are exhausted.
                            findFlag = false;
                            break;
                        }

                    }
                    else
                    {
                        // No further match in the document.
                        findFlag = false;
                    }
                }
            }
            catch (Exception eee)
            {
                runCode = -2;
            }
            // Any exception gives null instead of a partial list.
            if (runCode != 0)
            {
                return null;
            }
            else
            {
                return lstPositions;
            }
        }

        /// <summary>
        /// 从段落中获取文本信息
        /// </summary>
        public string GetTextFromParagraph(Microsoft.Office.Interop.Word.Application app, Document docuSrc, Paragraph paragraph, bool removeEquation = true, bool removeInlineShapes = true, bool removeMark = true, string mark = "【*】")
        {
            // Returns the paragraph's text with equations, inline shapes and the leading marker
            // removed as requested; a null app or paragraph returns empty text.
            if (app == null || paragraph == null)
            {
                return string.Empty;
            }
            object nullobject = Missing.Value;
            // Default result when no scratch document is needed: the raw text, paragraph mark
            // included.
            string text = paragraph.Range.Text;

            Document wordDocuTxtHandle = null;
            // Equations are removed by copying only the pieces between them into a scratch
            // document, never the equations themselves.
            if (removeEquation)
            {
                if (paragraph.Range.OMaths.Count > 0)
                {
                    // The scratch document is built with Paste and is closed without saving at the
                    // end.
                    wordDocuTxtHandle = app.Documents.Add(ref nullobject, ref nullobject, ref nullobject, ref nullobject);

                    // point tracks where the next non-equation piece starts; it begins at the
                    // paragraph start and moves past each equation's end.
                    int point = paragraph.Range.Start;
                    OMath omLast = null;
                    foreach (OMath om in paragraph.Range.OMaths)
                    {
                        omLast = null;
                        // Copies from point to the start of the current equation, so text before
                        // the first equation is kept and each equation is skipped.
                        object rangeStartEquipment = point;
                        object rangeEndEquipment = om.Range.Start;
                        docuSrc.Range(ref rangeStartEquipment, ref rangeEndEquipment).Copy();
                        object rangeStartNormal = wordDocuTxtHandle.Content.End - 1;
                        object rangeEndNormal = wordDocuTxtHandle.Content.End - 1;
                        wordDocuTxtHandle.Range(ref rangeStartNormal, ref rangeEndNormal).Paste();
                        // The next piece starts right after this equation.
                        point = om.Range.End;
                        omLast = om;
                    }
                    // The text after the last equation, up to the paragraph end, is appended after
                    // the loop.
                    if (omLast != null)
                    {
                        object rangeStartLastEquipment = omLast.Range.End;
                        object rangeEndLastEquipment = paragraph.Range.End;
                        docuSrc.Range(ref rangeStartLastEquipment, ref rangeEndLastEquipment).Copy();

                        object rangeStartLastNormal = wordDocuTxtHandle.Content.End - 1;
                        object rangeEndLastNormal = wordDocuTxtHandle.Content.End - 1;
                        wordDocuTxtHandle.Range(ref rangeStartLastNormal, ref rangeEndLastNormal).Paste();
                    }
                }
            }

            // Inline shapes are removed from the scratch document when one exists; otherwise the
            // whole paragraph is first copied into a new one.
            if (removeInlineShapes)
            {
                if (paragraph.Range.InlineShapes.Count > 0)
                {
                    // Reuses the equation-free scratch document so both removals apply.
                    if (wordDocuTxtHandle != null)
                    {
                        int nSizetmp = wordDocuTxtHandle.Content.InlineShapes.Count;
                        // Deletes from the last index down to 1 because the collection is 1-based
                        // and shrinks with each delete, which would shift later indexes forward.
                        for (int i = nSizetmp; i > 0; i--)
                        {
                            wordDocuTxtHandle.Content.InlineShapes[i].Delete();
                        }
                        text = wordDocuTxtHandle.Content.Text;
                    }
                    else
                    {
                        // No scratch document yet, so the full paragraph, equations included, is
                        // pasted into a new one before shapes are deleted.
                        text = string.Empty;
                        wordDocuTxtHandle = app.Documents.Add(ref nullobject, ref nullobject, ref nullobject, ref nullobject);
                        object rangeStart = paragraph.Range.Start;
                        object rangeEnd = paragraph.Range.End;
                        docuSrc.Range(ref rangeStart, ref rangeEnd).Copy();
                        wordDocuTxtHandle.Content.Paste();
                        int nSizetmp = wordDocuTxtHandle.Content.InlineShapes.Count;
                        for (int i = nSizetmp; i > 0; i--)
                        {
                            wordDocuTxtHandle.Content.InlineShapes[i].Delete();
                        }
                        text = wordDocuTxtHandle.Content.Text;
                    }
                }
                else
                {
                    // No shapes to remove, but if equations were removed the scratch text replaces
                    // the raw text.
                    if (wordDocuTxtHandle != null)
                    {
                        text = wordDocuTxtHandle.Content.Text;
                    }
                }
            }
            else
            {
                // Same as above when shape removal is off: equation-free text wins when a scratch
                // document exists.
                if (wordDocuTxtHandle != null)
                {
                    text = wordDocuTxtHandle.Content.Text;
                }
            }

            //判断是否需要去除【*】
            if (removeMark)
            {
                // Finds the first bracketed run of word characters anywhere in the text.
                Regex re = new Regex("【\\w*】");
                Match m = re.Match(text);
                if (m.Success)
                {
                    // Strips as many leading characters as the match is long, which removes the
                    // marker itself when it starts the text. Example: "【答案】B\r" matches a length
                    // of 4 and leaves "B\r".
                    text = text.Substring(m.Value.Length);
                }
            }

            // The scratch document is closed without saving; an error while closing is ignored and
            // the text is still returned.
            try
            {
                if (wordDocuTxtHandle != null)
                {
                    // SaveChanges false discards the scratch content so Word does not prompt.
                    object doNotSaveChangeInsert = false;
                    wordDocuTxtHandle.Close(ref doNotSaveChangeInsert, ref nullobject, ref nullobject);
                }
            }
            catch (System.Exception e)
            {
            }

            return text;
        }

        /// <summary>
        /// Maps an English type code, compared in uppercase, to its Chinese label; null, empty or
        /// unknown codes give an empty string.
        /// </summary>
        public string GetQuestionTypeString(string questionType)
        {
            string qstr = string.Empty;
            if (string.IsNullOrEmpty(questionType))
            {
                return qstr;
            }
            // ToUpper makes the match case-insensitive, so "choice" and "Choice" both map like
            // "CHOICE".
            switch (questionType.ToUpper())
            {
                case "CHOICE":
                    qstr = "选择题";
                    break;
                case "RADIO":
                    qstr = "单项选择";
                    break;
                case "MULTI":
                    qstr = "多项选择";
                    break;
                case "BLANK":
                    qstr = "填空题";
                    break;
                case "JUDGE":
                    qstr = "判断题";
                    break;
                case "READINGCOMPRE":
                    qstr = "阅读理解";
                    break;
                case "SIMPLE":
                    qstr = "简答题";
                    break;
                case "ANSWER":
                    qstr = "解答题";
                    break;
                case "CLOZE":
                    qstr = "完形填空";
                    break;
                case "COMPUTE":
                    qstr = "计算题";
                    break;
            }
            // qstr stays empty when no case matched.
            return qstr;
        }
    }
}
