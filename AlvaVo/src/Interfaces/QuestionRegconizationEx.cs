/*
 * Splits a Word document marked with bracketed tags into per-question records and files, driven by
 * WordMarkInfo ranges that the caller supplies or PerformCheckEx produces. RecognizeQuestion opens
 * hidden working documents from a temporary copy of DocSavePath through the _groupItemsOpDocument
 * queue. It then walks the marks in order: a type mark starts a question, an end mark closes a
 * compound one, and other marks fill in the parts of the open question. Each finished question is
 * snapped into the working documents, saved under its QuestionIds folder in the temp directory,
 * exported to PDF and queued on _groupItemsWorkSnap. A finally block queues closing of every
 * working document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Microsoft.Office.Interop.Word;
using System.Diagnostics;
using AlvaVo.Entities;
using AlvaVo.Utillity;
using AlvaVo.Utils;

namespace AlvaVo.Interfaces
{
    public partial class QuestionRegconizationEx
    {
          
        /// <summary>
        /// 识别选择出的试题
        /// </summary>
        /// <param name="wordApp">wordApp应用程序句柄</param>
        /// <param name="documentToRecognize">当前待识别文档指针</param>
        /// <param name="lstMarkInfos">标志信息列表，为空时先检查试题</param>
        /// <param name="regconizeResult">试题识别结果</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="mark">待识别标志最前端的文本表示文本</param>
        /// <param name="wordHiddenApp">后台使用的Word应用程序</param>
        /// <param name="writeLog">是否写日志</param>
        /// <param name="showProgress">是否需要进度条</param>
        /// <param name="checkContent">是否检查内容</param>
        /// <returns>0表示识别成功，4程序运行过程中出现异常，6pdf转换插件加载失败</returns>
        public int RecognizeQuestion(
            Microsoft.Office.Interop.Word.Application wordApp,
            Microsoft.Office.Interop.Word.Document documentToRecognize,
            ref List<WordMarkInfo> lstMarkInfos,
            ref RegconizeResult regconizeResult,
            ref string errMsg,
            string mark = "【*】",
            Microsoft.Office.Interop.Word.Application wordHiddenApp = null,
            bool saveWord = false,
            string savePath = "",
            bool snapWord = false,
            DelegateUtil.DeleSnapWord procSnapWord = null,
            string snapPath = "",
            bool formatFile = false,
            DelegateUtil.DeleFormat procFormat = null,
            string formatPath = "",
            bool writeLog = false,
            DelegateUtil.DeleWriteLog procWriteLog = null,
            bool showProgress = false,
            DelegateUtil.DeleShowProgress procShowProgress = null,
            bool checkContent = false,
            Microsoft.Office.Interop.Word.Document docCheckContent = null)
        {
            // Stays 0 unless the check step, a failed snap or generation step, or the catch block
            // overwrites it. The catch block picks 6 only when the exception message contains
            // "pdf" in any letter case; every other failure gives 4.
            int result = 0;

            // A null holder is replaced, so the caller gets a fresh RegconizeResult back through
            // the ref parameter. A non-null holder is appended to, so questions already in it
            // shift the indexes used below for QuestionIds, LstQuesMd5s and KnowledgeIds, which
            // are all read by regconizeResult.Questions.Count.
            if (regconizeResult == null)
                regconizeResult = new RegconizeResult();


            // Receives the snapped range of one whole question. SaveAs binds it to that question's
            // .docx path when the type mark is read, and its content is deleted after the question
            // is written out, so it holds one question at a time.
            Microsoft.Office.Interop.Word.Document wdDocGenerateDocx = null;
            // Starts as an emptied copy of the source. For each question it takes the result of
            // CopyDocToDoc with wdDocGenerateDocx and is reshaped in place, first by
            // GenerateBasicQuestion or GenerateComplexQuestion and then by GenerateQuestion. It is
            // saved and exported to PDF after each stage, then emptied.
            Microsoft.Office.Interop.Word.Document wdDocGenerateAll = null;
            // Created hidden and only on demand, by the choice-mark branch of a cloze compound
            // question. It collects one numbered paragraph per choice sub-question and is only
            // closed, in the finally block.
            Microsoft.Office.Interop.Word.Document wdDocComplexUse = null;
            // Collects the option ranges snapped while inside a compound question, passing
            // simpleChar so options that share a paragraph are treated accordingly.
            Microsoft.Office.Interop.Word.Document wdDocComplexOnlyQuestion = null;
            // Accumulates the answer ranges of a compound question. It is bound to the parent's
            // _ANSWER.doc when the parent starts, and is rendered to png and pdf, saved and
            // emptied at the end mark.
            Microsoft.Office.Interop.Word.Document wdDocComplexQuestionAnswer = null;
            // Same role as the answer document above, but for the analysis ranges, bound to the
            // parent's _ANALYZE.doc.
            Microsoft.Office.Interop.Word.Document wdDocComplexQuestionResolve = null;
            // Only set when the check step runs; it is handed to PerformCheckEx and is not closed
            // by this method.
            Microsoft.Office.Interop.Word.Document wdDocumetGlobalUse = null;
            // Target document passed to SnapWord when the accumulated compound answer and analysis
            // are turned into png files.
            Microsoft.Office.Interop.Word.Document wdDocSnap = null;
            // The Word application that owns every working document: wordHiddenApp when given,
            // otherwise wordApp.
            Microsoft.Office.Interop.Word.Application wdAppGlobalUse = null;
            // Range handled for the current mark. It can be one character longer than the mark
            // when an alignment tab was inserted after a trailing equation.
            Microsoft.Office.Interop.Word.Range rngSnap = null;
            // Non-null between loop passes only when an alignment tab was inserted, which tells
            // the next pass to delete that tab again.
            Microsoft.Office.Interop.Word.Range rngSnapEndMark = null;
            // Spans a whole question, from complexRngStart to complexRngEnd, for the
            // whole-question snap into wdDocGenerateDocx.
            Microsoft.Office.Interop.Word.Range rngSnapRangeEntire = null;
            string tmpPath = System.IO.Path.GetTempPath();
            // Guarantees a trailing backslash so the folder names below can be appended directly.
            tmpPath += tmpPath.EndsWith("\\") ? "" : "\\";
            string tmpPathRoot = tmpPath;
            // Each call gets its own folder under the temp path. For example, temp "C:\Temp\" and
            // QuestionId "Q7" give "C:\Temp\Q7\". Every question then gets a subfolder named after
            // its QuestionIds entry.
            tmpPath = tmpPath + QuestionId + "\\";
            if (writeLog)
            {
                // Uses the caller's delegate when one is given, otherwise the class's own
                // ProcWriteLog. The same choice is repeated for the end-of-method log entry.
                if (procWriteLog != null)
                {
                    procWriteLog("使用临时目录:" + tmpPath);
                }
                else
                {
                    ProcWriteLog("使用临时目录:" + tmpPath);
                }
            }

            // Holds the Mark string of the current WordMarkInfo, not a folder path. It is compared
            // against the DsQuestionTypeName constants to choose which branch handles the mark.
            string dirPath = string.Empty;                //当前标志文本
            // Set by a compound type mark and cleared by the end mark. While true, parts go to the
            // last entry of regconizeResult.Questions as the parent, and the
            // finish-previous-question step at the next type mark is skipped.
            bool complexQuestion = false;                 //是否是主观题群
            // Compound kind: 0, 1 or 2 for the base, cloze and reading names, and -1 after a
            // compound question ends. Only the choice-mark branch reads it.
            int baseQuestionType = 0;
            string docSave = string.Empty;
            string pdfSave = string.Empty;
            // Counts the top-level questions started in this call. It gives the 1-based question
            // number in error messages, and qCount - 1 indexes LstQuesMd5s.
            int qCount = 0;
            // complexRngStart and complexRngEnd bound the whole current question in
            // documentToRecognize. The start lies four characters before its type mark, the length
            // of "【题型】". The end follows the latest non-type mark, or lies before the end mark of
            // a compound question.
            long complexRngStart = 0;
            long complexRngEnd = 0;
            // The positions of the latest top-level type mark. The initial -1/-1 means no question
            // was reached, so the finally block selects nothing.
            long selectRngStart = -1;
            long selectRngEnd = -1;
            // Zero-based option counter for the current question or sub-question. It is turned
            // into the letters A, B, C and reset whenever a new question or choice sub-question
            // starts.
            int docPP = 0;
            string questionDirPath = string.Empty;        //单个试题保存目录
            // Type name text found under a type mark, stripped of paragraph marks, line breaks,
            // spaces and tabs, then matched against the add-in's type name lists.
            string subMarkInfo = string.Empty;
            string stepErrMsg = string.Empty;
            // Set by IsObjective for each top-level question type. Compound answers later use it
            // to choose the useTop form of SnapWord.
            bool isObjectiveType = false;
            // Any failed step sets it. The mark loop then stops, stepErrMsg becomes errMsg, and
            // the finally block selects the failing question's type mark.
            bool dealException = false;
            object missing = System.Type.Missing;
            // Keeps the code of the latest whole-question or png SnapWord. A nonzero value after
            // the loop marks failure, and the value 6 selects the pdf add-in log message.
            int snapResult = 0;
            // Times the document-opening phase, and is restarted in the finally block around the
            // close queueing.
            System.Diagnostics.Stopwatch stopwatch = new Stopwatch();
            try
            {
                // The inner try converts any exception into a result code and errMsg. The outer
                // finally queues closing of the working documents on both the success and the
                // failure path.
                try
                {
                    // The do block lets a break leave from any step with result and errMsg already
                    // set. The loop condition is checked only after
                    // regconizeResult.SetResult(true).
                    do
                    {
                        if (wordHiddenApp != null)
                        {
                            wdAppGlobalUse = wordHiddenApp;
                        }
                        else
                        {
                            wdAppGlobalUse = wordApp;
                        }

                        // Without marks from the caller, PerformCheckEx is run first to produce
                        // them through the ref parameter.
                        if (lstMarkInfos == null)
                        {
                            // A new blank document is added only when a content check is requested
                            // and none was supplied. Otherwise docCheckContent is passed through,
                            // which can be null when checkContent is false.
                            if (checkContent == true && docCheckContent == null)
                            {
                                object objectTemplate = System.Reflection.Missing.Value; ;
                                object objectNewTemplate = System.Reflection.Missing.Value; ;
                                object objectDocumentType = System.Reflection.Missing.Value; ;
                                object objectVisible = System.Reflection.Missing.Value; ;
                                wdDocumetGlobalUse = wdAppGlobalUse.Documents.Add(ref objectTemplate, ref objectNewTemplate, ref objectDocumentType, ref objectVisible);
                            }
                            else
                            {
                                wdDocumetGlobalUse = docCheckContent;
                            }
                            string checkResoveInfo = string.Empty;

                            // Works on the active document of wordApp rather than on the
                            // documentToRecognize parameter. It selects the whole content and sets
                            // WordWrap to -1, the COM value for true, before the check runs.
                            wordApp.ActiveDocument.Content.Select();
                            wordApp.Selection.ParagraphFormat.WordWrap = -1;
                            // A nonzero return sets result 4 and leaves the do block before any
                            // working document is opened, so the close queue in the finally block
                            // only receives documents that are still null or docuGlobalUse.
                            if (PerformCheckEx(wordApp, documentToRecognize, ref lstMarkInfos, ref errMsg, ref checkResoveInfo, mark, false, writeLog, procWriteLog, checkContent, wdDocumetGlobalUse, false) != 0)
                            {
                                errMsg = "检查试题信息出错";
                                result = 4;
                                break;
                            }
                        }

                        stopwatch.Start();
                        // Documents is shared instance state filled by the open callback. Clearing
                        // it keeps entries from an earlier call out of the switch below.
                        Documents.Clear();
                        //待识别文件副本保存路径
                        string docCopyPath = tmpPathRoot + QuestionId + "\\" + Guid.NewGuid().ToString() + ".doc";
                        // File.Copy needs the target folder to exist, so the path is prepared
                        // before copying.
                        FileHelper.CreateFilePath(docCopyPath);
                        System.IO.File.Copy(DocSavePath, docCopyPath);
                        object fileName = docCopyPath;

                        object file_ConfirmConversions = missing;
                        object file_ReadOnly = missing;
                        object file_AddToRecentFiles = missing;
                        object file_PasswordDocument = missing;
                        object file_PasswordTemplate = missing;
                        object file_Revert = missing;
                        object file_WritePasswordDocument = missing;
                        object file_WritePasswordTemplate = missing;
                        object file_Format = missing;
                        object file_Encoding = missing;
                        // The copy is opened invisibly. The remaining optional Open arguments are
                        // passed as Missing so Word applies its defaults.
                        object file_Visible = false;
                        object file_OpenAndRepair = System.Reflection.Missing.Value;
                        object file_DocumentDirection = System.Reflection.Missing.Value;
                        object file_NoEncodingDialog = System.Reflection.Missing.Value;
                        object file_XMLTransform = System.Reflection.Missing.Value;

                        // Unlike the other working documents, this one is opened directly and
                        // synchronously, because it is emptied and saved before the queued opens
                        // start.
                        wdDocGenerateAll = wdAppGlobalUse.Documents.Open(ref fileName, ref file_ConfirmConversions, ref file_ReadOnly, ref file_AddToRecentFiles, ref file_PasswordDocument, ref file_PasswordTemplate, ref file_Revert, ref file_WritePasswordDocument, ref file_WritePasswordTemplate, ref file_Format, ref file_Encoding, ref file_Visible, ref file_OpenAndRepair, ref file_DocumentDirection, ref file_NoEncodingDialog, ref file_XMLTransform);

                        // The first delete works by word units, with a count equal to the content
                        // length. The second, argument-free delete removes whatever remains,
                        // leaving an empty document that starts every question.
                        object rngDeleteUnit = WdUnits.wdWord;
                        object rngDeleteCount = wdDocGenerateAll.Content.End;
                        object rngDeleteStart = wdDocGenerateAll.Content.Start;
                        object rngDeleteEnd = wdDocGenerateAll.Content.End;
                        wdDocGenerateAll.Range(ref rngDeleteStart, ref rngDeleteEnd).Delete(
                            ref rngDeleteUnit,
                            ref rngDeleteCount);

                        object rngDeleteChar = System.Reflection.Missing.Value;
                        object rngDeleteTab = System.Reflection.Missing.Value;
                        rngDeleteStart = wdDocGenerateAll.Content.Start;
                        rngDeleteEnd = wdDocGenerateAll.Content.End;
                        wdDocGenerateAll.Range(ref rngDeleteStart, ref rngDeleteEnd).Delete(
                            ref rngDeleteChar,
                            ref rngDeleteTab);

                        // The emptied copy is saved back over docCopyPath before the queued opens
                        // read that same file. It is registered under "docGenerateAll", a key the
                        // switch below does not read.
                        wdDocGenerateAll.Save();
                        Documents.Add("docGenerateAll", wdDocGenerateAll);

                        // Each DocumentInfo below shares SrcPath and gets its own GUID DstPath and
                        // a DocumentDisc key. After the wait, the opened documents are read back
                        // from Documents under those same key strings. The Document value set here
                        // is whatever the variable holds at this point.
                        DocumentInfo dp;
                        string desFile;

                        //规范文件保存路径
                        desFile = tmpPathRoot + QuestionId + "\\" + Guid.NewGuid().ToString() + ".doc";
                        // The docuGlobalUse entry refers to an instance field, not a local, so the
                        // document opened for it stays reachable outside this method and is closed
                        // in the finally block.
                        dp = new DocumentInfo();
                        dp.SrcPath = docCopyPath;
                        dp.DstPath = desFile;
                        dp.Document = docuGlobalUse;
                        dp.DocumentDisc = "docuGlobalUse";
                        dp.Operation = EnumDocumentOperation.OperationOpen;
                        dp.App = wdAppGlobalUse;
                        _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, dp);

                        //试卷总体生成文件保存路径              
                        desFile = tmpPathRoot + QuestionId + "\\" + Guid.NewGuid().ToString() + ".doc";
                        dp = new DocumentInfo();
                        dp.SrcPath = docCopyPath;
                        dp.DstPath = desFile;
                        dp.Document = wdDocGenerateDocx;
                        dp.DocumentDisc = "docGenerateDocx";
                        dp.Operation = EnumDocumentOperation.OperationOpen;
                        dp.App = wdAppGlobalUse;
                        _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, dp);

                        //子客观题生成文件保存路径
                        desFile = tmpPathRoot + QuestionId + "\\" + Guid.NewGuid().ToString() + ".doc";
                        dp = new DocumentInfo();
                        dp.SrcPath = docCopyPath;
                        dp.DstPath = desFile;
                        dp.Document = wdDocComplexOnlyQuestion;
                        dp.DocumentDisc = "docComplexOnlyQuestion";
                        dp.Operation = EnumDocumentOperation.OperationOpen;
                        dp.App = wdAppGlobalUse;
                        _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, dp);

                        //主观题目信息保存路径
                        desFile = tmpPathRoot + QuestionId + "\\" + Guid.NewGuid().ToString() + ".doc";
                        dp = new DocumentInfo();
                        dp.SrcPath = docCopyPath;
                        dp.DstPath = desFile;
                        dp.Document = wdDocComplexQuestionAnswer;
                        dp.DocumentDisc = "docComplexQuestionAnswer";
                        dp.Operation = EnumDocumentOperation.OperationOpen;
                        dp.App = wdAppGlobalUse;
                        _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, dp);

                        //主观题解析信息保存路径
                        desFile = tmpPathRoot + QuestionId + "\\" + Guid.NewGuid().ToString() + ".doc";
                        dp = new DocumentInfo();
                        dp.SrcPath = docCopyPath;
                        dp.DstPath = desFile;
                        dp.Document = wdDocComplexQuestionResolve;
                        dp.DocumentDisc = "docComplexQuestionResolve";
                        dp.Operation = EnumDocumentOperation.OperationOpen;
                        dp.App = wdAppGlobalUse;
                        _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, dp);

                        //试卷截图信息(用于试题导入精确截图)
                        desFile = tmpPathRoot + QuestionId + "\\" + Guid.NewGuid().ToString() + ".doc";
                        dp = new DocumentInfo();
                        dp.SrcPath = docCopyPath;
                        dp.DstPath = desFile;
                        dp.Document = wdDocSnap;
                        dp.DocumentDisc = "docSnap";
                        dp.Operation = EnumDocumentOperation.OperationOpen;
                        dp.App = wdAppGlobalUse;
                        _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, dp);

                        //等待文件打开，最多5S
                        _groupItemsOpDocument.WaitForIdle(5000);

                        // Each key present in Documents is copied into its local or field. A key
                        // that was never added leaves its variable unchanged. "docGenerateAll"
                        // matches no case and is skipped.
                        foreach (string keyStr in Documents.Keys)
                        {
                            switch (keyStr)
                            {
                                case "docSnap":
                                    {
                                        // TryGetValue on a key that was just enumerated is
                                        // expected to succeed. If it fails, the thrown message
                                        // contains no "pdf", so the catch block reports result 4.
                                        if (Documents.TryGetValue("docSnap", out wdDocSnap) == false)
                                        {
                                            throw new Exception("TryGetValue docSnap failed");
                                        }
                                    }
                                    break;
                                case "docComplexQuestionResolve":
                                    {
                                        if (Documents.TryGetValue("docComplexQuestionResolve", out wdDocComplexQuestionResolve) == false)
                                        {
                                            throw new Exception("TryGetValue docComplexQuestionResolve failed");
                                        }
                                    }
                                    break;
                                case "docComplexQuestionAnswer":
                                    {
                                        if (Documents.TryGetValue("docComplexQuestionAnswer", out wdDocComplexQuestionAnswer) == false)
                                        {
                                            throw new Exception("TryGetValue docComplexQuestionAnswer failed");
                                        }

                                    }
                                    break;
                                case "docComplexOnlyQuestion":
                                    {
                                        if (Documents.TryGetValue("docComplexOnlyQuestion", out wdDocComplexOnlyQuestion) == false)
                                        {
                                            throw new Exception("TryGetValue docComplexOnlyQuestion failed");
                                        }

                                    }
                                    break;
                                case "docGenerateDocx":
                                    {
                                        if (Documents.TryGetValue("docGenerateDocx", out wdDocGenerateDocx) == false)
                                        {
                                            throw new Exception("TryGetValue docGenerateDocx failed");
                                        }

                                    }
                                    break;
                                case "docuGlobalUse":
                                    {
                                        if (Documents.TryGetValue("docuGlobalUse", out docuGlobalUse) == false)
                                        {
                                            throw new Exception("TryGetValue docuGlobalUse failed");
                                        }
                                    }
                                    break;
                            }

                        }
                        stopwatch.Stop();

                        // The question that receives the current parts. It is the standalone
                        // question, the compound parent, or the latest child, and it is null
                        // between questions.
                        Question newQuestion = null;

                        #region 参数初始化

                        // optionParagraph and indexStart persist across all marks and questions.
                        // They cache the paragraph of the latest option and the paragraph index
                        // after it, so each scan moves forward only.
                        Microsoft.Office.Interop.Word.Paragraph optionParagraph = null;
                        int indexStart = 0;
                        // True when an option mark lies in the same paragraph as the previous
                        // option. It is passed to the compound option snap.
                        bool simpleChar = false;

                        //文档页边距处理
                        ImageUtil.nMarginBottom = (int)(ImageUtil.PixelsPerDot * documentToRecognize.PageSetup.BottomMargin);
                        ImageUtil.nMarginLeft = (int)(ImageUtil.PixelsPerDot * documentToRecognize.PageSetup.LeftMargin);
                        ImageUtil.nMarginRight = (int)(ImageUtil.PixelsPerDot * documentToRecognize.PageSetup.RightMargin);
                        ImageUtil.nMarginTop = (int)(ImageUtil.PixelsPerDot * documentToRecognize.PageSetup.TopMargin);
                        AlvaVo.Utillity.InfoLog.write(string.Format("default: bottom: {0}, left-{1}, right-{2}, top-{3}", ImageUtil.nMarginBottom, ImageUtil.nMarginLeft, ImageUtil.nMarginRight, ImageUtil.nMarginTop), true);
                        // Any scaled margin above 512 is replaced by 108. For example, 600 becomes
                        // 108 and 96 stays 96. The values are logged both before and after the
                        // adjustment.
                        ImageUtil.nMarginBottom = ImageUtil.nMarginBottom > (512) ? (108) : ImageUtil.nMarginBottom;
                        ImageUtil.nMarginLeft = ImageUtil.nMarginLeft > (512) ? (108) : ImageUtil.nMarginLeft;
                        ImageUtil.nMarginRight = ImageUtil.nMarginRight > (512) ? (108) : ImageUtil.nMarginRight;
                        ImageUtil.nMarginTop = ImageUtil.nMarginTop > (512) ? (108) : ImageUtil.nMarginTop;
                        AlvaVo.Utillity.InfoLog.write(string.Format("adjusted: bottom: {0}, left-{1}, right-{2}, top-{3}", ImageUtil.nMarginBottom, ImageUtil.nMarginLeft, ImageUtil.nMarginRight, ImageUtil.nMarginTop), true);

                        #endregion

                        foreach (WordMarkInfo wordMarkInfo in lstMarkInfos)
                        {
                            //删除上一标志处插入的对齐制表符
                            if (rngSnapEndMark != null && rngSnap != null)
                            {
                                object tabDeleteUnit = System.Reflection.Missing.Value;
                                object tabDeleteCount = System.Reflection.Missing.Value;
                                object start = rngSnap.End - 2;
                                object end = rngSnap.End - 1;
                                documentToRecognize.Range(ref start, ref end).Delete(ref tabDeleteUnit, ref tabDeleteCount);

                                rngSnapEndMark = null;
                            }

                            // The raw mark range from the mark list. Its positions refer to
                            // documentToRecognize as it stood before any tab was inserted.
                            object rngMarkStart = wordMarkInfo.PositionStart;
                            object rngMarkEnd = wordMarkInfo.PositionEnd;
                            rngSnapEndMark = documentToRecognize.Range(ref rngMarkStart, ref rngMarkEnd);

                            // When the last equation in the mark ends one character before
                            // PositionEnd, an alignment tab is inserted there and rngSnap is
                            // widened by one character to cover it. rngSnapEndMark stays set so
                            // the next pass deletes the tab.
                            if (rngSnapEndMark.OMaths != null && rngSnapEndMark.OMaths.Count > 0)
                            {
                                // OMaths is 1-based, so index Count gives the last equation in the
                                // range.
                                Microsoft.Office.Interop.Word.OMath oMath = rngSnapEndMark.OMaths[rngSnapEndMark.OMaths.Count];
                                if (oMath.Range.End == wordMarkInfo.PositionEnd - 1)
                                {
                                    object start = wordMarkInfo.PositionEnd - 1;
                                    object end = wordMarkInfo.PositionEnd - 1;
                                    documentToRecognize.Range(ref start, ref end).InsertAlignmentTab(1, 0);

                                    object rngSnapEndMarkStart = wordMarkInfo.PositionStart;
                                    object rngSnapEndMarkEnd = wordMarkInfo.PositionEnd + 1;
                                    rngSnap = documentToRecognize.Range(ref rngSnapEndMarkStart, ref rngSnapEndMarkEnd);
                                }
                                else
                                {
                                    // No tab was inserted, so the mark range is used as is.
                                    // Clearing rngSnapEndMark prevents a deletion on the next
                                    // pass.
                                    rngSnap = rngSnapEndMark;
                                    rngSnapEndMark = null;
                                }
                            }
                            else
                            {
                                rngSnap = rngSnapEndMark;
                                rngSnapEndMark = null;
                            }

                            dirPath = wordMarkInfo.Mark;
                            // A type mark starts a new question, so the question still open is
                            // finished before the new one is set up.
                            if (string.CompareOrdinal(dirPath, DsQuestionTypeName.QuestionTypeName) == 0)
                            {
                                //为上一题生成试题文件
                                if (newQuestion != null && !complexQuestion)
                                {
                                    // Only the previous basic question is finished here, because a
                                    // compound one is finished at its end mark. Its range runs
                                    // from four characters before its type mark to the end of its
                                    // last non-type mark.
                                    object priorStoryLenType = complexRngStart;
                                    object countType = complexRngEnd;
                                    rngSnapRangeEntire = documentToRecognize.Range(ref priorStoryLenType, ref countType);

                                    // The docSave value here is not passed to the -2 snap.
                                    // wdDocGenerateDocx was already bound to this .docx path by
                                    // SaveAs when the question started.
                                    docSave = tmpPath + questionDirPath + "\\" + questionDirPath + ".docx";
                                    snapResult = SnapWord(rngSnapRangeEntire, wdDocGenerateDocx, null, null, -2);
                                    if (snapResult != 0)
                                    {
                                        stepErrMsg = string.Format("第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                        dealException = true;
                                        break;
                                    }

                                    // The _ALL.doc path is used by SaveAs after
                                    // GenerateBasicQuestion, and its .pdf twin is derived from it.
                                    docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_ALL" + ".doc";
                                    // Called with wdDocGenerateAll and wdDocGenerateDocx. Any
                                    // nonzero return aborts the run with a message naming question
                                    // qCount.
                                    if (CopyDocToDoc(wdDocGenerateAll, wdDocGenerateDocx, "") != 0)
                                    {
                                        stepErrMsg = string.Format("第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                        dealException = true;
                                        break;
                                    }

                                    // Takes wdDocGenerateAll by ref, so the document reference
                                    // used afterwards is whatever the call leaves in it.
                                    if (GenerateBasicQuestion(wdAppGlobalUse, ref wdDocGenerateAll, ref errMsg) != 0)
                                    {
                                        stepErrMsg = string.Format("第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                        dealException = true;
                                        break;
                                    }
                                    wdDocGenerateAll.SaveAs(docSave);

                                    // The MD5 is taken after basic generation and before
                                    // GenerateQuestion changes the document. It is stored on the
                                    // question and appended to LstQuesNewUniqueMd5s in question
                                    // order.
                                    DocumentMd5Util md5Util = new DocumentMd5Util();
                                    string contentMd5 = md5Util.GetContentMd5(wdDocGenerateAll, wdAppGlobalUse);
                                    newQuestion.ExistCheckMd5NewUnique = contentMd5;
                                    LstQuesNewUniqueMd5s.Add(contentMd5);

                                    //转PDF
                                    pdfSave = docSave.Substring(0, docSave.LastIndexOf(".")) + ".pdf";
                                    wdDocGenerateAll.ExportAsFixedFormat(pdfSave, Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF, optimizeFor: Microsoft.Office.Interop.Word.WdExportOptimizeFor.wdExportOptimizeForPrint);

                                    //加入异步处理方法
                                    if (_groupItemsWorkSnap != null)
                                        _groupItemsWorkSnap.QueueWorkItem(_cbSnapDetail, pdfSave);

                                    // GenerateQuestion reshapes the same document again, so the
                                    // _ALL stage has to be saved and exported before this call.
                                    docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_QUESTION" + ".doc";
                                    if (GenerateQuestion(wdAppGlobalUse, ref wdDocGenerateAll, ref errMsg) != 0)
                                    {
                                        stepErrMsg = string.Format("第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                        dealException = true;
                                        break;
                                    }

                                    // Full SaveAs with every optional argument passed as Missing,
                                    // so Word keeps its defaults. After this, the document's name
                                    // is the _QUESTION.doc path.
                                    object FileName = docSave;
                                    object FileFormat = System.Reflection.Missing.Value;
                                    object LockComments = System.Reflection.Missing.Value;
                                    object PassWord = System.Reflection.Missing.Value;
                                    object AddToRecentFiles = System.Reflection.Missing.Value;
                                    object WritePassWord = System.Reflection.Missing.Value;
                                    object ReadOnlyRecommended = System.Reflection.Missing.Value;
                                    object EmbedTrueTypeFonts = System.Reflection.Missing.Value;
                                    object SaveNativePictureFormat = System.Reflection.Missing.Value;
                                    object SaveFormsData = System.Reflection.Missing.Value;
                                    object SaveAsAOCELetter = System.Reflection.Missing.Value;
                                    object Encoding = System.Reflection.Missing.Value;
                                    object InsertLineBreaks = System.Reflection.Missing.Value;
                                    object AllowSubstitutions = System.Reflection.Missing.Value;
                                    object LineEnding = System.Reflection.Missing.Value;
                                    object AddBiDiMarks = System.Reflection.Missing.Value;
                                    wdDocGenerateAll.SaveAs(ref FileName, ref FileFormat, ref LockComments, ref PassWord,
                                        ref AddToRecentFiles, ref WritePassWord, ref ReadOnlyRecommended,
                                        ref EmbedTrueTypeFonts, ref SaveNativePictureFormat, ref SaveFormsData,
                                        ref SaveAsAOCELetter, ref Encoding, ref InsertLineBreaks, ref AllowSubstitutions,
                                        ref LineEnding, ref AddBiDiMarks);

                                    //转PDF
                                    pdfSave = docSave.Substring(0, docSave.LastIndexOf(".")) + ".pdf";
                                    wdDocGenerateAll.ExportAsFixedFormat(pdfSave, Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF, optimizeFor: Microsoft.Office.Interop.Word.WdExportOptimizeFor.wdExportOptimizeForPrint);
                                    //加入异步处理方法
                                    if (_groupItemsWorkSnap != null)
                                        _groupItemsWorkSnap.QueueWorkItem(_cbSnapDetail, pdfSave);

                                    // Both documents are saved under the names their last SaveAs
                                    // gave them, then emptied so the next question starts from
                                    // blank documents.
                                    wdDocGenerateDocx.Save();
                                    wdDocGenerateAll.Save();

                                    object rngDocDeleteUnit = System.Reflection.Missing.Value;
                                    object rngDocDeleteCount = System.Reflection.Missing.Value;
                                    object rngDocDocStart = wdDocGenerateDocx.Content.Start;
                                    object rngDocDocEnd = wdDocGenerateDocx.Content.End;
                                    wdDocGenerateDocx.Range(ref rngDocDocStart, ref rngDocDocEnd).Delete(ref rngDocDeleteUnit, ref rngDocDeleteCount);

                                    object rngGenerateDeleteUnit = System.Reflection.Missing.Value;
                                    object missingGenerateDoc = System.Reflection.Missing.Value;
                                    object rngGenerateDocStart = wdDocGenerateAll.Content.Start;
                                    object rngGenerateDocEnd = wdDocGenerateAll.Content.End;
                                    wdDocGenerateAll.Range(ref rngGenerateDocStart, ref rngGenerateDocEnd).Delete(ref rngGenerateDeleteUnit, ref missingGenerateDoc);

                                    newQuestion = null;
                                    //进度控制bar
                                    if (showProgress && !complexQuestion)
                                    {
                                        // Reports one progress step out of QuestionIds.Count * 3.
                                        // This call and the one below can both fire at a single
                                        // type mark.
                                        procShowProgress(QuestionIds.Count * 3, 1);
                                    }
                                }

                                // \x000B is Word's manual line break. Removing it together with
                                // paragraph marks, spaces and tabs leaves just the type name for
                                // the list lookups.
                                subMarkInfo = rngSnap.Text.Replace("\r", "").Replace("\x000B", "").Replace(" ", "").Replace("\t", "").Trim();
                                // complexQuestion here still reflects the previous question, so no
                                // step is reported right after a compound question's children.
                                if (showProgress && !complexQuestion)
                                {
                                    procShowProgress(QuestionIds.Count * 3, 1);
                                }
                                // A compound type name creates the parent question. Its range, the
                                // selection to use on failure, and its compound kind are taken
                                // from this type mark.
                                if (Globals.ThisAddIn.ComplexQuestionTypeNames.Contains(subMarkInfo))
                                {
                                    //复合题处理
                                    complexQuestion = true;
                                    newQuestion = new MultiSubQuestion();
                                    newQuestion.IsComplex = true;
                                    newQuestion.BaseQuestionType = 2;
                                    // Example: a type mark starting at 200 gives complexRngStart
                                    // 196, which includes the four characters of "【题型】".
                                    complexRngStart = wordMarkInfo.PositionStart - "【题型】".Length;
                                    selectRngStart = wordMarkInfo.PositionStart;
                                    selectRngEnd = wordMarkInfo.PositionEnd;

                                    // The comparisons ignore letter case. A compound name that
                                    // matches none of the three keeps baseQuestionType from
                                    // before.
                                    if (string.Compare(subMarkInfo, DsQuestionTypeName.ComplexQuestionBase, StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        baseQuestionType = 0;
                                    }
                                    else if (string.Compare(subMarkInfo, DsQuestionTypeName.ComplexQuestionCloze, StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        baseQuestionType = 1;
                                    }
                                    else if (string.Compare(subMarkInfo, DsQuestionTypeName.ComplexQuestionReading, StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        baseQuestionType = 2;
                                    }
                                }
                                // A basic type name inside an open compound question becomes a
                                // child of it. Outside one, it becomes a standalone question with
                                // its own range and selection.
                                if (Globals.ThisAddIn.BasicQuestionTypeNames.Contains(subMarkInfo))
                                {
                                    newQuestion = new BaseQuestion();
                                    if (complexQuestion)
                                    {
                                        //子题
                                        MultiSubQuestion parentQuestion = (MultiSubQuestion)regconizeResult.Questions[regconizeResult.Questions.Count - 1];
                                        // The last entry in regconizeResult.Questions is taken as
                                        // the open compound parent. The child gets
                                        // BaseQuestionType 1 and has no folder of its own.
                                        parentQuestion.LstQuestions.Add((BaseQuestion)newQuestion);
                                        newQuestion.IsComplex = true;
                                        newQuestion.BaseQuestionType = 1;
                                        // Children of a cloze parent start with an empty stem.
                                        if (parentQuestion.QuestionType.IndexOf("完形填空") != -1)
                                        {
                                            newQuestion.QuestionMain = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        newQuestion.IsComplex = false;
                                        complexRngStart = wordMarkInfo.PositionStart - "【题型】".Length;
                                        selectRngStart = wordMarkInfo.PositionStart;
                                        selectRngEnd = wordMarkInfo.PositionEnd;
                                        newQuestion.BaseQuestionType = 0;
                                    }
                                }
                                // Only top-level questions, of type 0 or 2, get a folder, a
                                // QuestionIds entry, an objective flag and freshly bound working
                                // documents. A child shares its parent's folder.
                                if (newQuestion.BaseQuestionType != 1)
                                {
                                    // The index is read before the question is added. For example,
                                    // with two questions already in the result, the new one uses
                                    // QuestionIds[2], and later lookups with Count - 1 reach the
                                    // same slot.
                                    questionDirPath = QuestionIds[regconizeResult.Questions.Count];
                                    isObjectiveType = false;
                                    // IsObjective sets isObjectiveType through ref from the
                                    // add-in's QuestionTypeMap and this type name.
                                    IsObjective(subMarkInfo, Globals.ThisAddIn.QuestionTypeMap, ref isObjectiveType, ref errMsg);
                                    regconizeResult.Questions.Add(newQuestion);
                                    docSave = tmpPath + questionDirPath + "\\" + questionDirPath + ".docx";
                                    // Prepares the question folder, then SaveAs binds
                                    // wdDocGenerateDocx and wdDocGenerateAll to paths in it, so
                                    // later Save calls write there.
                                    FileHelper.CreateFilePath(docSave);
                                    wdDocGenerateDocx.SaveAs(docSave);
                                    docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_ALL" + ".doc";
                                    wdDocGenerateAll.SaveAs(docSave);

                                    // A compound parent also binds its answer and analysis
                                    // collectors to _ANSWER.doc and _ANALYZE.doc in its folder.
                                    if (newQuestion.IsComplex && newQuestion.BaseQuestionType != 1)
                                    {
                                        docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_ANALYZE" + ".doc";
                                        wdDocComplexQuestionResolve.SaveAs(docSave);
                                        docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_ANSWER" + ".doc";
                                        wdDocComplexQuestionAnswer.SaveAs(docSave);
                                    }
                                }
                                // QuestionPath ends up as tmpPath. QuestionId comes from
                                // questionDirPath, so a child carries its parent's folder name.
                                newQuestion.QuestionPath = "";
                                newQuestion.QuestionTypeMap = Globals.ThisAddIn.QuestionTypeMap;

                                // Restarts option lettering at A for the new question.
                                docPP = 0;
                                newQuestion.QuestionType = subMarkInfo;
                                newQuestion.QuestionId = questionDirPath;
                                newQuestion.QuestionPath = tmpPath;

                                if (newQuestion.BaseQuestionType != 1)
                                {
                                    // The first top-level question raises qCount to 1 and reads
                                    // LstQuesMd5s[0]. qCount counts only within this call, while
                                    // QuestionIds is indexed by the result's total count.
                                    qCount++;
                                    newQuestion.ExistCheckMd5 = LstQuesMd5s[qCount - 1];

                                    //增加试题存在关系对比
                                    if (ExistInfos != null)
                                    {
                                        foreach (var r in ExistInfos.QueList)
                                        {
                                            //Id相同比较试题在数据库中是否存在
                                            if (string.Compare(r.QuestionIdChar, questionDirPath, true) == 0)
                                            {
                                                // A matching record whose FileExist is not 1 ends
                                                // the search and leaves the question unchanged.
                                                if (r.FileExist != 1)
                                                    break;

                                                newQuestion.QuestionKnowledgeIds = string.Empty;
                                                newQuestion.FileExist = true;
                                                newQuestion.RepeatStructure = r.RepeatStructure;
                                                newQuestion.IsStrucRepeat = r.IsStrucRepeat;
                                                newQuestion.FileId = r.FileId;
                                                // The existing question id is copied only when
                                                // IsQuesExist is 1. Otherwise it is cleared.
                                                if (r.IsQuesExist == 1)
                                                {
                                                    newQuestion.ExistQuesIdChar = r.ExistQuesIdChar;
                                                }
                                                else
                                                {
                                                    newQuestion.ExistQuesIdChar = string.Empty;
                                                }
                                                newQuestion.IsQuesExist = r.IsQuesExist;
                                                break;
                                            }
                                        }
                                    }
                                    // This runs after the existence match, so when UseForSolroTro
                                    // is false, the knowledge ids read from KnowledgeIds replace
                                    // the empty string set above.
                                    if (!Globals.ThisAddIn.UseForSolroTro)
                                    {
                                        newQuestion.QuestionKnowledgeIds = KnowledgeIds[regconizeResult.Questions.Count - 1];
                                    }
                                }
                            }
                            else
                            {
                                // Every non-type mark extends the open question's range to its own
                                // end.
                                complexRngEnd = wordMarkInfo.PositionEnd;
                                //复合题结束
                                if (string.CompareOrdinal(dirPath, DsQuestionTypeName.ComplexQuestionEndName) == 0)
                                {
                                    // The end mark's own text is excluded. For example, an end
                                    // mark starting at 900 gives complexRngEnd 896, four
                                    // characters for "【结束】".
                                    complexRngEnd = wordMarkInfo.PositionStart - "【结束】".Length;
                                    object priorStoryLenType1 = complexRngStart;
                                    object countType1 = complexRngEnd;
                                    rngSnapRangeEntire = documentToRecognize.Range(ref priorStoryLenType1, ref countType1);

                                    docSave = tmpPath + questionDirPath + "\\" + questionDirPath + ".docx";
                                    // Snaps the whole compound question into wdDocGenerateDocx,
                                    // which is bound to the parent's .docx.
                                    if (SnapWord(rngSnapRangeEntire, wdDocGenerateDocx, null, null, -2) != 0)
                                    {
                                        stepErrMsg = string.Format("处理第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                        dealException = true;
                                        break;
                                    }
                                    docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_ALL" + ".doc";
                                    if (CopyDocToDoc(wdDocGenerateAll, wdDocGenerateDocx, "") != 0)
                                    {
                                        stepErrMsg = string.Format("第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                        dealException = true;
                                        break;
                                    }

                                    // The compound counterpart of GenerateBasicQuestion.
                                    // wdDocGenerateAll is reshaped by ref before the _ALL save.
                                    if (GenerateComplexQuestion(wdAppGlobalUse, ref wdDocGenerateAll, ref errMsg) != 0)
                                    {
                                        stepErrMsg = string.Format("第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                        dealException = true;
                                        break;
                                    }
                                    wdDocGenerateAll.SaveAs(docSave);

                                    // The MD5 is written to both newQuestion, which can be the
                                    // last child, and the parent taken from the end of the result
                                    // list.
                                    DocumentMd5Util md5Util = new DocumentMd5Util();
                                    string contentMd5 = md5Util.GetContentMd5(wdDocGenerateAll, wdAppGlobalUse);
                                    newQuestion.ExistCheckMd5NewUnique = contentMd5;
                                    MultiSubQuestion complexParent = regconizeResult.Questions[regconizeResult.Questions.Count - 1] as MultiSubQuestion;
                                    complexParent.ExistCheckMd5NewUnique = contentMd5;
                                    LstQuesNewUniqueMd5s.Add(contentMd5);

                                    //转PDF
                                    pdfSave = docSave.Substring(0, docSave.LastIndexOf(".")) + ".pdf";
                                    wdDocGenerateAll.ExportAsFixedFormat(pdfSave, Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF, optimizeFor: Microsoft.Office.Interop.Word.WdExportOptimizeFor.wdExportOptimizeForPrint);
                                    //加入异步处理方法
                                    if (_groupItemsWorkSnap != null)
                                        _groupItemsWorkSnap.QueueWorkItem(_cbSnapDetail, pdfSave);

                                    docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_QUESTION" + ".doc";
                                    // Second stage on the same document, as for basic questions.
                                    // It runs after the _ALL save and export.
                                    if (GenerateQuestion(wdAppGlobalUse, ref wdDocGenerateAll, ref errMsg) != 0)
                                    {
                                        stepErrMsg = string.Format("第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                        dealException = true;
                                        break;
                                    }

                                    object FileName = docSave;
                                    object FileFormat = System.Reflection.Missing.Value;
                                    object LockComments = System.Reflection.Missing.Value;
                                    object PassWord = System.Reflection.Missing.Value;
                                    object AddToRecentFiles = System.Reflection.Missing.Value;
                                    object WritePassWord = System.Reflection.Missing.Value;
                                    object ReadOnlyRecommended = System.Reflection.Missing.Value;
                                    object EmbedTrueTypeFonts = System.Reflection.Missing.Value;
                                    object SaveNativePictureFormat = System.Reflection.Missing.Value;
                                    object SaveFormsData = System.Reflection.Missing.Value;
                                    object SaveAsAOCELetter = System.Reflection.Missing.Value;
                                    object Encoding = System.Reflection.Missing.Value;
                                    object InsertLineBreaks = System.Reflection.Missing.Value;
                                    object AllowSubstitutions = System.Reflection.Missing.Value;
                                    object LineEnding = System.Reflection.Missing.Value;
                                    object AddBiDiMarks = System.Reflection.Missing.Value;
                                    wdDocGenerateAll.SaveAs(ref FileName, ref FileFormat, ref LockComments, ref PassWord,
                                        ref AddToRecentFiles, ref WritePassWord, ref ReadOnlyRecommended,
                                        ref EmbedTrueTypeFonts, ref SaveNativePictureFormat, ref SaveFormsData,
                                        ref SaveAsAOCELetter, ref Encoding, ref InsertLineBreaks, ref AllowSubstitutions,
                                        ref LineEnding, ref AddBiDiMarks);

                                    //转PDF
                                    pdfSave = docSave.Substring(0, docSave.LastIndexOf(".")) + ".pdf";
                                    wdDocGenerateAll.ExportAsFixedFormat(pdfSave, Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF, optimizeFor: Microsoft.Office.Interop.Word.WdExportOptimizeFor.wdExportOptimizeForPrint);
                                    //加入异步处理方法
                                    if (_groupItemsWorkSnap != null)
                                        _groupItemsWorkSnap.QueueWorkItem(_cbSnapDetail, pdfSave);

                                    //analyze
                                    docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_ANALYZE.png";
                                    snapResult = SnapWord(wdDocComplexQuestionResolve, wdDocSnap, docSave);
                                    if (snapResult != 0)
                                    {
                                        stepErrMsg = string.Format("处理第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                        dealException = true;
                                        break;
                                    }

                                    pdfSave = docSave.Substring(0, docSave.LastIndexOf(".")) + ".pdf";
                                    wdDocComplexQuestionResolve.ExportAsFixedFormat(pdfSave, Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF, optimizeFor: Microsoft.Office.Interop.Word.WdExportOptimizeFor.wdExportOptimizeForPrint);
                                    //加入异步处理方法
                                    if (_groupItemsWorkSnap != null)
                                        _groupItemsWorkSnap.QueueWorkItem(_cbSnapDetail, pdfSave);

                                    //answer
                                    docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_ANSWER.png";
                                    snapResult = SnapWord(wdDocComplexQuestionAnswer, wdDocSnap, docSave);
                                    if (snapResult != 0)
                                    {
                                        stepErrMsg = string.Format("处理第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                        dealException = true;
                                        break;
                                    }

                                    pdfSave = docSave.Substring(0, docSave.LastIndexOf(".")) + ".pdf";
                                    wdDocComplexQuestionAnswer.ExportAsFixedFormat(pdfSave, Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF, optimizeFor: Microsoft.Office.Interop.Word.WdExportOptimizeFor.wdExportOptimizeForPrint);
                                    //加入异步处理方法
                                    if (_groupItemsWorkSnap != null)
                                        _groupItemsWorkSnap.QueueWorkItem(_cbSnapDetail, pdfSave);

                                    // All four documents are saved under their bound names, then
                                    // emptied for the next question.
                                    wdDocGenerateDocx.Save();
                                    wdDocGenerateAll.Save();
                                    wdDocComplexQuestionResolve.Save();
                                    wdDocComplexQuestionAnswer.Save();

                                    object missing1 = System.Reflection.Missing.Value;
                                    object rngDelUnit = System.Reflection.Missing.Value;
                                    object rngDocDel1Start = wdDocGenerateDocx.Content.Start;
                                    object rngDocDel1End = wdDocGenerateDocx.Content.End;
                                    wdDocGenerateDocx.Range(ref rngDocDel1Start, ref rngDocDel1End).Delete(ref rngDelUnit, ref missing1);

                                    object rngDelUnit1 = System.Reflection.Missing.Value;
                                    object missing11 = System.Reflection.Missing.Value;
                                    object rngDocDel2Start = wdDocGenerateAll.Content.Start;
                                    object rngDocDel2End = wdDocGenerateAll.Content.End;
                                    wdDocGenerateAll.Range(ref rngDocDel2Start, ref rngDocDel2End).Delete(ref rngDelUnit1, ref missing11);

                                    object rngDelUnit2 = System.Reflection.Missing.Value;
                                    object missing2 = System.Reflection.Missing.Value;
                                    object rngDocDel3Start = wdDocComplexQuestionResolve.Content.Start;
                                    object rngDocDel3End = wdDocComplexQuestionResolve.Content.End;
                                    wdDocComplexQuestionResolve.Range(ref rngDocDel3Start, ref rngDocDel3End).Delete(ref rngDelUnit2, ref missing2);

                                    object rngDelUnit3 = System.Reflection.Missing.Value;
                                    object missing3 = System.Reflection.Missing.Value;
                                    object rngDocDel4Start = wdDocComplexQuestionAnswer.Content.Start;
                                    object rngDocDel4End = wdDocComplexQuestionAnswer.Content.End;
                                    wdDocComplexQuestionAnswer.Range(ref rngDocDel4Start, ref rngDocDel4End).Delete(ref rngDelUnit3, ref missing3);

                                    // Clearing complexQuestion before the progress check means a
                                    // step is reported whenever showProgress is set.
                                    complexQuestion = false;
                                    newQuestion = null;
                                    baseQuestionType = -1;

                                    //进度控制bar
                                    if (showProgress && !complexQuestion)
                                    {
                                        procShowProgress(QuestionIds.Count * 3, 1);
                                    }
                                }
                                //题干
                                if (string.CompareOrdinal(dirPath, DsQuestionTypeName.QuestionTitleName) == 0)
                                {
                                    // The stem mark. pQuestion is only set inside a compound
                                    // question, where it is the last entry in the result list.
                                    MultiSubQuestion pQuestion = null;
                                    if (complexQuestion)
                                    {
                                        pQuestion = (MultiSubQuestion)regconizeResult.Questions[
                                            regconizeResult.Questions.Count - 1];
                                    }

                                    //只存储题目信息
                                    if (newQuestion.IsComplex && newQuestion.BaseQuestionType == 1)
                                    {
                                        // A child's stem is numbered by the parent's child count,
                                        // which already includes this child. For example, the
                                        // third child gives abc_CHILD_3.doc and abc_CHILD_3.png.
                                        docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_CHILD_" +
                                                  pQuestion.LstQuestions.Count + ".doc";
                                        pdfSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_CHILD_" +
                                                  pQuestion.LstQuestions.Count + ".png";
                                    }
                                    else
                                    {
                                        docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_ONLY_QUESTION.doc";
                                        pdfSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_ONLY_QUESTION.png";
                                    }

                                    // A standalone stem is snapped to its files, and a compound
                                    // parent's stem also gets a cloze-aware snap. A child's stem
                                    // is not snapped here, but its text is still read below.
                                    if (!newQuestion.IsComplex)
                                    {
                                        if (SnapWord(rngSnap, null, docSave, pdfSave) != 0)
                                        {
                                            stepErrMsg = string.Format("第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                            dealException = true;
                                            break;
                                        }
                                    }
                                    else if (newQuestion.BaseQuestionType != 1)
                                    {
                                        if (pQuestion.QuestionType.IndexOf("完形填空") != -1)
                                        {
                                            if (SnapWord(rngSnap, docSnapPath: docSave, snapPath: pdfSave, snapComplexCloze: true, complexClozeSubQuestionCount: pQuestion.LstQuestions.Count) != 0)
                                            {
                                                stepErrMsg = string.Format("第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                                dealException = true;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if (SnapWord(rngSnap, docSnapPath: docSave, snapPath: pdfSave) != 0)
                                            {
                                                stepErrMsg = string.Format("第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                                dealException = true;
                                                break;
                                            }
                                        }
                                    }

                                    // The stem text is read from the mark's range, with "【*】"
                                    // passed as the mark pattern.
                                    newQuestion.QuestionMain =
                                        GetTextFromParagraph(
                                       documentToRecognize, rngSnap, true, "【*】");
                                }
                                //选项
                                if (string.CompareOrdinal(dirPath, 0, DsQuestionTypeName.QuestionOptionName, 0, 2) == 0)
                                {
                                    // The test above compares only the first two characters of the
                                    // mark with QuestionOptionName, so any mark sharing that
                                    // prefix lands here.
                                    simpleChar = false;
                                    // For a type without "选择", continue moves on to the next mark:
                                    // no option is snapped and none is counted.
                                    if (newQuestion.QuestionType.IndexOf("选择") == -1)
                                    {
                                        continue;
                                    }
                                    // The first option seen in this call scans paragraphs for one
                                    // that fully contains the mark.
                                    if (optionParagraph == null)
                                    {
                                        int d = 0;

                                        foreach (Microsoft.Office.Interop.Word.Paragraph itemp in
                                            documentToRecognize.Paragraphs)
                                        {
                                            // d is compared and then incremented, so a match sets
                                            // indexStart to one past the matched paragraph's
                                            // zero-based position. Example: a match on paragraph 0
                                            // sets indexStart 1, and the next scan starts at
                                            // paragraph 1.
                                            if (d++ < indexStart)
                                                continue;
                                            if (wordMarkInfo.PositionStart >= itemp.Range.Start
                                                && wordMarkInfo.PositionEnd <= itemp.Range.End)
                                            {
                                                indexStart = d;
                                                optionParagraph = itemp;
                                                break;
                                            }
                                            else if (itemp.Range.Start > wordMarkInfo.PositionEnd)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An option inside the cached paragraph is marked as
                                        // sharing it with the previous option.
                                        if (wordMarkInfo.PositionStart >= optionParagraph.Range.Start
                                            && wordMarkInfo.PositionEnd <= optionParagraph.Range.End)
                                        {
                                            simpleChar = true;
                                        }
                                        else
                                        {
                                            // This scan only needs the mark's start to fall inside
                                            // a paragraph, unlike the first scan, which needs the
                                            // whole mark inside.
                                            int d = 0;

                                            foreach (Microsoft.Office.Interop.Word.Paragraph itemp in
                                                documentToRecognize.Paragraphs)
                                            {
                                                if (d++ < indexStart)
                                                    continue;
                                                if (wordMarkInfo.PositionStart >= itemp.Range.Start
                                                    && wordMarkInfo.PositionStart <= itemp.Range.End)
                                                {
                                                    indexStart = d;
                                                    optionParagraph = itemp;
                                                    break;
                                                }
                                                else if (itemp.Range.Start > wordMarkInfo.PositionEnd)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    // File names carry the child number and the option number.
                                    // Standalone questions use child number 1.
                                    if (complexQuestion)
                                    {
                                        MultiSubQuestion parentQuestion = (MultiSubQuestion)regconizeResult.Questions[regconizeResult.Questions.Count - 1];
                                        docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_OPTION_" +
                                                  parentQuestion.LstQuestions.Count +
                                                  "_";
                                        // Example: the second child already holding one option
                                        // gives abc_OPTION_2_2.doc and abc_OPTION_2_2.png.
                                        docSave = docSave + (parentQuestion.LstQuestions[parentQuestion.LstQuestions.Count - 1].LstOptions.Count + 1);
                                        pdfSave = docSave + ".png";
                                        docSave = docSave + ".doc";
                                    }
                                    else
                                    {
                                        docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_OPTION_1_" + (newQuestion.LstOptions.Count + 1);
                                        pdfSave = docSave + ".png";
                                        docSave = docSave + ".doc";

                                    }
                                    // Inside a compound question, the option is also collected
                                    // into wdDocComplexOnlyQuestion before its own files are
                                    // written.
                                    if (complexQuestion)
                                    {
                                        if (SnapWord(rngSnap, wdDocComplexOnlyQuestion, null, null, -1, false, false, 0, 0, simpleChar, wdAppGlobalUse) != 0)
                                        {
                                            stepErrMsg = string.Format("处理第 {0}题 {1}", qCount, "选项信息时出错");
                                            dealException = true;
                                            break;
                                        }
                                    }
                                    if (SnapWord(rngSnap, docSnapPath: docSave, snapPath: pdfSave) != 0)
                                    {
                                        stepErrMsg = string.Format("处理第 {0}题 {1}", qCount, "选项信息时出错");
                                        dealException = true;
                                        break;
                                    }

                                    // 65 is the character code of 'A', so docPP 0 gives "A" and
                                    // docPP 2 gives "C". The option content is left empty.
                                    QuestionOption option = new QuestionOption();

                                    option.OptionMark = Convert.ToChar(65 + docPP).ToString();
                                    option.OptionContent = "";
                                    newQuestion.LstOptions.Add(option);
                                    docPP++;
                                }
                                //答案
                                if (string.CompareOrdinal(dirPath, DsQuestionTypeName.QuestionAnswerName) == 0)
                                {
                                    // The answer files always use the question folder's _ANSWER
                                    // names. For a compound question these are the collector's
                                    // bound name and png.
                                    docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_ANSWER.doc";
                                    pdfSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_ANSWER.png";
                                    if (complexQuestion)
                                    {
                                        MultiSubQuestion parentQuestion =
                                            (MultiSubQuestion)regconizeResult.Questions[
                                                regconizeResult.Questions.Count - 1];
                                        // A child's answer text goes to the child, and any other
                                        // answer in a compound question goes to the parent. Both
                                        // remove paragraph marks, line breaks and tabs.
                                        if (newQuestion.BaseQuestionType == 1)
                                        {
                                            newQuestion.QuestionAnswer = GetTextFromParagraph(
                                            documentToRecognize, rngSnap, true, "【*】").Trim();
                                            newQuestion.QuestionAnswer = newQuestion.QuestionAnswer.Replace("\r", "").Replace("\x000B", "").Replace("\t", "").Trim();
                                        }
                                        else
                                        {
                                            parentQuestion.QuestionAnswer = GetTextFromParagraph(
                                        documentToRecognize, rngSnap, true, "【*】").Trim();
                                            parentQuestion.QuestionAnswer = parentQuestion.QuestionAnswer.Replace("\r", "").Replace("\x000B", "").Replace("\t", "").Trim();
                                        }
                                        // Objective compound types use the useTop snap. Both forms
                                        // add the range to wdDocComplexQuestionAnswer and pass the
                                        // current child count.
                                        if (isObjectiveType)
                                        {
                                            if (SnapWord(rngSnap,
                                                              wdDocComplexQuestionAnswer,
                                                              docSnapPath: docSave,
                                                              snapPath: pdfSave,
                                                              useTop: true,
                                                              qChildCount: parentQuestion.LstQuestions.Count) != 0)
                                            {
                                                stepErrMsg = string.Format("处理第 {0}题 {1}", qCount, "答案信息时出错");
                                                dealException = true;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if (SnapWord(rngSnap,
                                                              wdDocComplexQuestionAnswer,
                                                              docSnapPath: docSave,
                                                              snapPath: pdfSave,
                                                              qChildCount: parentQuestion.LstQuestions.Count) != 0)
                                            {
                                                stepErrMsg = string.Format("处理第 {0}题 {1}", qCount, "答案信息时出错");
                                                dealException = true;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // For standalone questions only paragraph marks and tabs
                                        // are removed from the answer text, not manual line
                                        // breaks.
                                        newQuestion.QuestionAnswer = GetTextFromParagraph(
                                       documentToRecognize, rngSnap, true, "【*】").Trim();
                                        newQuestion.QuestionAnswer = newQuestion.QuestionAnswer.Replace("\r", "").Replace("\t", "");
                                        // Choice and true/false answers are uppercased. The snap
                                        // form depends on whether the question collected options.
                                        if (newQuestion.QuestionType.IndexOf("选择") != -1
                                            || newQuestion.QuestionType.IndexOf("判断") != -1)
                                        {
                                            if (newQuestion.LstOptions.Count != 0)
                                            {
                                                if (SnapWord(rngSnap,
                                               docSnapPath: docSave,
                                               snapPath: pdfSave,
                                               useTop: true) != 0)
                                                {
                                                    stepErrMsg = string.Format("处理第 {0}题 {1}", qCount, "答案信息时出错");
                                                    dealException = true;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                if (SnapWord(rngSnap, null, docSave, pdfSave, -1, false, false, 0, 0, true, wdAppGlobalUse) != 0)
                                                {
                                                    stepErrMsg = string.Format("处理第 {0}题 {1}", qCount, "答案信息时出错");
                                                    dealException = true;
                                                    break;
                                                }
                                            }

                                            // Example: "ab" becomes "AB".
                                            newQuestion.QuestionAnswer = newQuestion.QuestionAnswer.ToUpper();
                                        }
                                        else
                                        {
                                            if (SnapWord(rngSnap, null, docSave, pdfSave, -1, false, false, 0, 0, true, wdAppGlobalUse) != 0)
                                            {
                                                stepErrMsg = string.Format("处理第 {0}题 {1}", qCount, "答案信息时出错");
                                                dealException = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                //难度
                                if (string.CompareOrdinal(dirPath, DsQuestionTypeName.QuestionDifficultyName) == 0)
                                {
                                    // Inside a compound question the difficulty always goes to the
                                    // parent, even while a child is open.
                                    if (complexQuestion)
                                    {
                                        MultiSubQuestion parentQuestion = (MultiSubQuestion)regconizeResult.Questions[regconizeResult.Questions.Count - 1];
                                        parentQuestion.QuestionDifficulty = GetTextFromParagraph(
                                            documentToRecognize, rngSnap, true, "【*】").Trim();
                                        parentQuestion.QuestionDifficulty = parentQuestion.QuestionDifficulty.Replace("\r", "").Replace("\x000B", "").Replace("\t", "").Trim();
                                    }
                                    else
                                    {

                                        newQuestion.QuestionDifficulty = GetTextFromParagraph(
                                            documentToRecognize, rngSnap, true, "【*】").Trim();
                                        newQuestion.QuestionDifficulty = newQuestion.QuestionDifficulty.Replace("\r", "").Replace("\x000B", "").Replace("\t", "").Trim();
                                    }
                                }
                                //知识点
                                if (string.CompareOrdinal(dirPath, DsQuestionTypeName.QuestionKnowledgeName) == 0)
                                {
                                    // A child's knowledge text goes to the child. A parent's
                                    // knowledge text goes to the parent, along with knowledge ids
                                    // from the parent's slot when UseForSolroTro is false.
                                    if (complexQuestion)
                                    {
                                        if (newQuestion.BaseQuestionType == 1)
                                        {
                                            newQuestion.QuestionKnowledge = GetTextFromParagraph(
                                            documentToRecognize, rngSnap, true, "【*】").Trim();
                                            newQuestion.QuestionKnowledge = newQuestion.QuestionKnowledge.Replace("\r", "").Replace("\x000B", "").Replace("\t", "").Trim();
                                        }
                                        else
                                        {
                                            MultiSubQuestion parentQuestion = (MultiSubQuestion)regconizeResult.Questions[regconizeResult.Questions.Count - 1];
                                            parentQuestion.QuestionKnowledge = GetTextFromParagraph(
                                            documentToRecognize, rngSnap, true, "【*】").Trim();
                                            parentQuestion.QuestionKnowledge = parentQuestion.QuestionKnowledge.Replace("\r", "").Replace("\x000B", "").Replace("\t", "").Trim();
                                            if (!Globals.ThisAddIn.UseForSolroTro)
                                            {
                                                parentQuestion.QuestionKnowledgeIds = KnowledgeIds[regconizeResult.Questions.Count - 1];
                                            }
                                        }
                                    }
                                    else
                                    {

                                        newQuestion.QuestionKnowledge = GetTextFromParagraph(
                                            documentToRecognize, rngSnap, true, "【*】").Trim();
                                        newQuestion.QuestionKnowledge = newQuestion.QuestionKnowledge.Replace("\r", "").Replace("\x000B", "").Replace("\t", "").Trim();
                                        if (!Globals.ThisAddIn.UseForSolroTro)
                                        {
                                            newQuestion.QuestionKnowledgeIds = KnowledgeIds[regconizeResult.Questions.Count - 1];
                                        }
                                    }
                                }
                                //解析
                                if (string.CompareOrdinal(dirPath, DsQuestionTypeName.QuestionResolveName) == 0)
                                {
                                    // The analysis follows the answer pattern: child or parent
                                    // text inside a compound question, with the range collected
                                    // into wdDocComplexQuestionResolve.
                                    docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_ANALYZE.doc";
                                    pdfSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_ANALYZE.png";
                                    if (complexQuestion)
                                    {
                                        MultiSubQuestion parentQuestion =
                                            (MultiSubQuestion)regconizeResult.Questions[
                                                regconizeResult.Questions.Count - 1];
                                        if (newQuestion.BaseQuestionType == 1)
                                        {
                                            newQuestion.QuestionResolvation = GetTextFromParagraph(
                                            documentToRecognize, rngSnap, true, "【*】").Trim();
                                            newQuestion.QuestionResolvation = newQuestion.QuestionResolvation.Replace("\r", "").Replace("\x000B", "").Replace("\t", "").Trim();
                                        }
                                        else
                                        {
                                            parentQuestion.QuestionResolvation = GetTextFromParagraph(
                                        documentToRecognize, rngSnap, true, "【*】").Trim();
                                            parentQuestion.QuestionResolvation = parentQuestion.QuestionResolvation.Replace("\r", "").Replace("\x000B", "").Replace("\t", "").Trim();
                                        }

                                        if (SnapWord(rngSnap,
                                                          wdDocComplexQuestionResolve,
                                                          docSnapPath: docSave,
                                                          snapPath: pdfSave,
                                                          qChildCount: parentQuestion.LstQuestions.Count) != 0)
                                        {
                                            stepErrMsg = string.Format("处理第 {0}题 {1}", qCount, "解析信息时出错");
                                            dealException = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // Standalone analysis text drops only paragraph marks and
                                        // tabs before the range is snapped to _ANALYZE.doc and
                                        // _ANALYZE.png.
                                        newQuestion.QuestionResolvation = GetTextFromParagraph(documentToRecognize, rngSnap, true, "【*】").Trim();
                                        newQuestion.QuestionResolvation = newQuestion.QuestionResolvation.Replace("\r", "").Replace("\t", "");
                                        if (SnapWord(rngSnap,
                                               docSnapPath: docSave,
                                               snapPath: pdfSave) != 0)
                                        {
                                            stepErrMsg = string.Format("处理第 {0}题 {1}", qCount, "解析信息时出错");
                                            dealException = true;
                                            break;
                                        }
                                    }
                                }
                                //复合题中的选择题
                                if (string.CompareOrdinal(dirPath, DsQuestionTypeName.QuestionChoiceName) == 0)
                                {
                                    // The parent is the last entry in the result list, which is
                                    // read here before the compound check below.
                                    MultiSubQuestion parentQuestion = (MultiSubQuestion)regconizeResult.Questions[regconizeResult.Questions.Count - 1];
                                    // Choice marks create sub-questions only in complex kinds
                                    // other than 0. Each one restarts option lettering.
                                    if (complexQuestion && baseQuestionType != 0)
                                    {
                                        // The child has fixed type "选择题", shares the parent's
                                        // folder and path, and restarts option lettering.
                                        newQuestion = new BaseQuestion();
                                        newQuestion.QuestionType = "选择题";
                                        parentQuestion.LstQuestions.Add((BaseQuestion)newQuestion);
                                        newQuestion.IsComplex = true;
                                        newQuestion.BaseQuestionType = 1;

                                        newQuestion.QuestionTypeMap = Globals.ThisAddIn.QuestionTypeMap;
                                        docPP = 0;
                                        newQuestion.QuestionId = questionDirPath;
                                        newQuestion.QuestionPath = tmpPath;
                                        if (parentQuestion.QuestionType.IndexOf("完形填空") != -1)
                                        {
                                            newQuestion.QuestionMain = string.Empty;
                                            // The hidden helper document is added on the first
                                            // cloze choice and reused after that.
                                            if (wdDocComplexUse == null)
                                            {
                                                object complexUseVisible = false;
                                                wdDocComplexUse = wdAppGlobalUse.Documents.Add(ref missing, ref missing, ref missing, ref complexUseVisible);
                                            }
                                            object range = System.Reflection.Missing.Value;
                                            wdDocComplexUse.Paragraphs.Add(ref range);
                                            // Appends a new paragraph with the child's number. For
                                            // example, the third child adds "3.", aligned left.
                                            wdDocComplexUse.Paragraphs[wdDocComplexUse.Paragraphs.Count].Range.InsertAfter(parentQuestion.LstQuestions.Count.ToString() + ".");

                                            wdDocComplexUse.Paragraphs[wdDocComplexUse.Paragraphs.Count].Range.ParagraphFormat.Alignment = Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphLeft;
                                        }

                                    }
                                }
                            }
                        }
                        // A step that failed inside the loop is reported here, and the rest of the
                        // do block is skipped.
                        if (dealException)
                        {
                            result = 4;
                            errMsg = stepErrMsg;
                            break;
                        }
                        // The last question has no following type mark, so it is finished here
                        // with a range running to the end of the document, using the basic
                        // generation steps.
                        if (newQuestion != null && wdDocGenerateDocx != null && wdDocGenerateAll != null)
                        {
                            // Content.End of documentToRecognize closes the range, so trailing
                            // text after the last mark is included.
                            complexRngEnd = documentToRecognize.Content.End;
                            object priorStoryLenType3 = complexRngStart;
                            object countType3 = complexRngEnd;
                            rngSnapRangeEntire = documentToRecognize.Range(ref priorStoryLenType3, ref countType3);

                            //生成最后一题的文件
                            snapResult = SnapWord(rngSnapRangeEntire, wdDocGenerateDocx, null, null, -2);
                            if (snapResult != 0)
                            {
                                stepErrMsg = string.Format("处理第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                dealException = true;
                                // Breaks here leave the do block. stepErrMsg is reported
                                // through the check after the loop.
                                break;
                            }

                            docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_ALL" + ".doc";
                            if (CopyDocToDoc(wdDocGenerateAll, wdDocGenerateDocx, "") != 0)
                            {
                                stepErrMsg = string.Format("第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                dealException = true;
                                break;
                            }

                            if (GenerateBasicQuestion(wdAppGlobalUse, ref wdDocGenerateAll, ref errMsg) != 0)
                            {
                                stepErrMsg = string.Format("第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                dealException = true;
                                break;
                            }

                            wdDocGenerateAll.SaveAs(docSave);

                            DocumentMd5Util md5Util = new DocumentMd5Util();
                            string contentMd5 = md5Util.GetContentMd5(wdDocGenerateAll, wdAppGlobalUse);
                            newQuestion.ExistCheckMd5NewUnique = contentMd5;
                            LstQuesNewUniqueMd5s.Add(contentMd5);

                            //转PDF
                            pdfSave = docSave.Substring(0, docSave.LastIndexOf(".")) + ".pdf";
                            wdDocGenerateAll.ExportAsFixedFormat(pdfSave, Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF, optimizeFor: Microsoft.Office.Interop.Word.WdExportOptimizeFor.wdExportOptimizeForPrint);
                            //加入异步处理方法
                            if (_groupItemsWorkSnap != null)
                                _groupItemsWorkSnap.QueueWorkItem(_cbSnapDetail, pdfSave);

                            docSave = tmpPath + questionDirPath + "\\" + questionDirPath + "_QUESTION" + ".doc";

                            if (GenerateQuestion(wdAppGlobalUse, ref wdDocGenerateAll, ref errMsg) != 0)
                            {
                                stepErrMsg = string.Format("第 {0}题 {1}", qCount, "生成试题文件时发生异常");
                                dealException = true;
                                break;
                            }

                            object FileName = docSave;
                            object FileFormat = System.Reflection.Missing.Value;
                            object LockComments = System.Reflection.Missing.Value;
                            object PassWord = System.Reflection.Missing.Value;
                            object AddToRecentFiles = System.Reflection.Missing.Value;
                            object WritePassWord = System.Reflection.Missing.Value;
                            object ReadOnlyRecommended = System.Reflection.Missing.Value;
                            object EmbedTrueTypeFonts = System.Reflection.Missing.Value;
                            object SaveNativePictureFormat = System.Reflection.Missing.Value;
                            object SaveFormsData = System.Reflection.Missing.Value;
                            object SaveAsAOCELetter = System.Reflection.Missing.Value;
                            object Encoding = System.Reflection.Missing.Value;
                            object InsertLineBreaks = System.Reflection.Missing.Value;
                            object AllowSubstitutions = System.Reflection.Missing.Value;
                            object LineEnding = System.Reflection.Missing.Value;
                            object AddBiDiMarks = System.Reflection.Missing.Value;
                            wdDocGenerateAll.SaveAs(ref FileName, ref FileFormat, ref LockComments, ref PassWord,
                                ref AddToRecentFiles, ref WritePassWord, ref ReadOnlyRecommended,
                                ref EmbedTrueTypeFonts, ref SaveNativePictureFormat, ref SaveFormsData,
                                ref SaveAsAOCELetter, ref Encoding, ref InsertLineBreaks, ref AllowSubstitutions,
                                ref LineEnding, ref AddBiDiMarks);

                            //转PDF
                            pdfSave = docSave.Substring(0, docSave.LastIndexOf(".")) + ".pdf";
                            wdDocGenerateAll.ExportAsFixedFormat(pdfSave, Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF, optimizeFor: Microsoft.Office.Interop.Word.WdExportOptimizeFor.wdExportOptimizeForPrint);
                            //加入异步处理方法
                            if (_groupItemsWorkSnap != null)
                                _groupItemsWorkSnap.QueueWorkItem(_cbSnapDetail, pdfSave);


                            wdDocGenerateDocx.Save();
                            wdDocGenerateAll.Save();

                            object missingDel4 = System.Reflection.Missing.Value;
                            // The two generation documents are closed and nulled here, so the
                            // close queue in the finally block receives null for them.
                            wdDocGenerateDocx.Close(ref missingDel4, ref missingDel4, ref missingDel4);

                            object missingDel5 = System.Reflection.Missing.Value;
                            wdDocGenerateAll.Close(ref missingDel5, ref missingDel5, ref missingDel5);
                            wdDocGenerateDocx = null;
                            wdDocGenerateAll = null;

                            newQuestion = null;

                            //进度控制bar
                            if (showProgress && !complexQuestion)
                            {
                                procShowProgress(QuestionIds.Count * 3, 1);
                            }
                        }
                        // Marks the result as successful before the loop condition is evaluated.
                        regconizeResult.SetResult(true);
                    } while (!regconizeResult.RegconizeSucc);

                    // A run that failed on a whole-question snap or step gets result 4 and
                    // stepErrMsg. A snap code of 6 is logged as a pdf add-in problem, and any
                    // other failure logs stepErrMsg.
                    if (snapResult != 0 || dealException)
                    {
                        result = 4;
                        errMsg = stepErrMsg;
                        if (snapResult == 6)
                        {
                            AlvaVo.Utillity.InfoLog.write("pdf加载项异常", true);
                        }
                        else
                        {
                            AlvaVo.Utillity.InfoLog.write(stepErrMsg, true);
                        }
                    }
                    else
                    {
                        AlvaVo.Utillity.InfoLog.write("试题解析完成！", true);
                    }
                }
                catch (Exception err)
                {
                    // Exception messages that mention pdf in any letter case give result 6, and
                    // every other exception gives 4. dealException is set so the finally block
                    // selects the question.
                    if (err.Message.IndexOf("pdf", StringComparison.CurrentCultureIgnoreCase) != -1)
                    {
                        result = 6;
                    }
                    else
                    {
                        result = 4;
                    }
                    errMsg = err.Message;
                    dealException = true;
                }
            }
            finally
            {
                // On failure, selects the latest top-level type mark in documentToRecognize. If no
                // question was reached, both values are still -1 and nothing is selected.
                if (dealException && selectRngEnd != selectRngStart)
                {
                    object selectStart = selectRngStart;
                    object selectEnd = selectRngEnd;
                    documentToRecognize.Range(ref selectStart, ref selectEnd).Select();
                }

                stopwatch.Restart();
                //关闭所有文件
                DocumentInfo imgs;
                // Queues a close for each working document, including those still null and
                // docuGlobalUse. Nothing here waits for the queue to finish before returning.
                imgs = new DocumentInfo();
                imgs.Document = wdDocGenerateAll;
                imgs.Operation = EnumDocumentOperation.OperationClose;
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, imgs);

                imgs = new DocumentInfo();
                imgs.Document = wdDocGenerateDocx;
                imgs.Operation = EnumDocumentOperation.OperationClose;
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, imgs);

                imgs = new DocumentInfo();
                imgs.Document = wdDocComplexUse;
                imgs.Operation = EnumDocumentOperation.OperationClose;
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, imgs);

                imgs = new DocumentInfo();
                imgs.Document = wdDocComplexOnlyQuestion;
                imgs.Operation = EnumDocumentOperation.OperationClose;
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, imgs);

                imgs = new DocumentInfo();
                imgs.Document = wdDocComplexQuestionAnswer;
                imgs.Operation = EnumDocumentOperation.OperationClose;
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, imgs);

                imgs = new DocumentInfo();
                imgs.Document = wdDocComplexQuestionResolve;
                imgs.Operation = EnumDocumentOperation.OperationClose;
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, imgs);

                imgs = new DocumentInfo();
                imgs.Document = docuGlobalUse;
                imgs.Operation = EnumDocumentOperation.OperationClose;
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, imgs);

                imgs = new DocumentInfo();
                imgs.Document = wdDocSnap;
                imgs.Operation = EnumDocumentOperation.OperationClose;
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, imgs);

                stopwatch.Stop();
            }

            // The end entry is written on the success and failure paths alike, after the finally
            // block.
            if (writeLog)
            {
                if (procWriteLog != null)
                {
                    procWriteLog("RecognizeQuestion End");
                }
                else
                {
                    ProcWriteLog("RecognizeQuestion End");
                }
            }
            // Returns 0, 4 or 6 as set above. Details of a failure are in errMsg.
            return result;
        }

        
    }
}
