/*
 * Walks the mark list of an exam document and turns each marked question into a Question object
 * plus a folder of per-question Word, PDF and PNG files under the temp directory. When no mark
 * list is passed, PerformCheckEx builds one first. Scratch documents are then requested by queuing
 * open work items, and are read back from the shared Documents dictionary into locals. Each 【题型】
 * mark writes out the previous question and starts a basic or complex (cloze, reading) one, and
 * the marks that follow fill its stem, options, answer, difficulty, knowledge and analysis,
 * largely through SnapWord. A 【结束】 mark writes out a complex group, a final step writes out the
 * last question, and the finally block selects the failing question's area and queues close
 * requests for all scratch documents.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Reflection;
using Word = Microsoft.Office.Interop.Word;
using Office = Microsoft.Office.Core;
using Microsoft.Office.Tools.Word;

using SolroRa.Entities;
using SolroRa.Utils;
using SolroRa.Utillity;

namespace SolroRa.Interfaces
{
    /// <summary>
    /// 识别试题
    /// </summary>
    public partial class QuestionRegconizationEx
    {
        /// <summary>
        /// 执行识别试题
        /// </summary>
        /// <param name="wordApp">文件所在的程序窗口</param>
        /// <param name="documentToRecognize">待识别文件</param>
        /// <param name="lstMarkInfos">试题映射表</param>
        /// <param name="regconizeResult">试题对象及识别试题结果</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="mark">【*】</param>
        /// <param name="wordHiddenApp">后台载入识别文件的程序窗口，为了优化操作，识别文件前的检查在前台进行，识别文件在后台的程序窗口进行，除此之外Word的其他操作也均在后台进行</param>
        /// <param name="saveWord">识别完成后是否保存word的副本</param>
        /// <param name="savePath">word副本保存路径</param>
        /// <param name="snapWord">识别完成后是否对Word截图</param>
        /// <param name="procSnapWord">截图代理</param>
        /// <param name="snapPath">截图保存路径</param>
        /// <param name="formatFile">识别完成后是否格式整理</param>
        /// <param name="procFormat">格式整理代理</param>
        /// <param name="formatPath">格式整理保存路径</param>
        /// <param name="writeLog">是否记录日志</param>
        /// <param name="procWriteLog">日志记录代理</param>
        /// <param name="showProgress">是否显示进度条</param>
        /// <param name="procShowProgress">进度条显示代理</param>
        /// <param name="checkContent">执行操作前是否对试题检查，包括检查【题干】、【选项】等标记的成对出现、不可重复出现</param>
        /// <returns>0表示成功，4表示试题识别出错，6表示pdf加载项异常</returns>
        public int RecognizeQuestion(Word.Application wordApp, Word.Document documentToRecognize, ref List<WordMarkInfo> lstMarkInfos, ref RegconizeResult regconizeResult, ref string errMsg,
            string mark = "【*】", Word.Application wordHiddenApp = null, bool saveWord = false, string savePath = "", 
                bool snapWord = false, DelegateUtil.DeleSnapWord procSnapWord = null, string snapPath = "",
                    bool formatFile = false, DelegateUtil.DeleFormat procFormat = null, string formatPath = "",
                        bool writeLog = false, DelegateUtil.DeleWriteLog procWriteLog = null,
                            bool showProgress = false, DelegateUtil.DeleShowProgress procShowProgress = null, bool checkContent = false, Word.Document docCheckContent = null)
        {
            // Return code for the caller: 0 unless the check, a step or an exception sets 4 or 6.
            // Inside the mark loop it is reused to hold SnapWord results, and each nonzero
            // SnapWord value stored here is followed by setting exitFor and breaking out of the
            // loop.
            int       iRetCode            = 0;    // 返回结果
            // A null result object is replaced before anything else. This lets the loop add to
            // regconizeResult.Questions and call SetResult without checks, and the new object
            // reaches the caller through the ref parameter.
            if (regconizeResult == null)
            {
                regconizeResult     = new RegconizeResult();
            }
           
            // Working document that receives each question's formatted copy. It starts as an
            // emptied copy of DocSavePath. It is re-saved under the question's folder as _ALL.doc
            // and then _QUESTION.doc, and it is emptied after every flush of a question.
            Word.Document docuDealQuestion                = null;      // 循环处理文档document
            // Receives the snapshot of a whole question area before CopyDocToDoc and the Generate
            // methods work on docuDealQuestion. It stays null unless the read-back below finds a
            // docGenerateDocx entry in Documents.
            Word.Document docGenerateDocx = null;
            //处理复杂题目类别（完形填空，阅读题）
            Word.Document docComplexQuestion              = null;
            // Target of the SnapWord call that the option branch makes for options inside a
            // complex group, together with complexFlag.
            Word.Document docComplexOnlyQuestion          = null;
            // Collects a complex group's answers. It is saved as the group's _ANSWER.doc when the
            // group starts, rendered to _ANSWER.png and .pdf at 【结束】, then saved and emptied.
            Word.Document docComplexQuestionAnswer        = null;
            // Collects a complex group's analyses. It follows the same life cycle as the answer
            // document, under the _ANALYZE file names.
            Word.Document docComplexQuestionResolve       = null;
            // Document passed to SnapWord when the analysis and answer collectors of a complex
            // group are turned into PNG files.
            Word.Document docSnap = null;//截图用

            // Word instance that owns every scratch document opened here. It is the hidden
            // instance when one is passed, otherwise wordApp.
            Word.Application wordUsedApp = null;      // 程序窗口
            // Area from a question's 【题型】 mark to the end of its last mark. It is handed to
            // SnapWord as a whole when the question is written out.
            Word.Range rangeQuestionId = null;    // 试题区域
            // Range of the current mark's content, widened by one character when an alignment tab
            // was inserted after a trailing equation. Every mark handler reads its text or
            // snapshots it.
            Word.Range rangeQuestion = null;    // 某项识别出的结果
            // Stays non-null only after an alignment tab was inserted. That tells the next loop
            // iteration to delete the tab again.
            Word.Range rangeText = null;    // 试题内公式范围

            // Every output path below is tempDirRoot + QuestionId + "\" + question ID + "\" + file
            // name. For QuestionId P and question ID 7, the full copy lands at
            // <temp>\P\7\7_ALL.doc. tempDir itself only feeds the log line.
            string tempDir           = System.IO.Path.GetTempPath(); // 获取临时目录
            // The trailing backslash is added only when GetTempPath did not already end with one,
            // so the later concatenations neither double nor drop the separator.
            tempDir += tempDir.EndsWith("\\") ? "" : "\\";
            string tempDirRoot     = tempDir;
            tempDir        += QuestionId + "\\";

            //writelog
            if (writeLog)
            {
                // A supplied delegate takes precedence; otherwise the class's own ProcWriteLog
                // records the message.
                if (null != procWriteLog)
                {
                    procWriteLog("使用临时目录:" + tempDir);
                }
                else
                {
                    ProcWriteLog("使用临时目录:" + tempDir);
                }
            }

            string strMarkType      = string.Empty;        // 检测到的标记类型
            // True from a complex 【题型】 mark until its 【结束】 mark. While it is set, the mark
            // handlers write into the last entry of regconizeResult.Questions or into that entry's
            // current sub-question. Type marks inside the group do not trigger a flush.
            bool bComplexStatus     = false;     // 复杂题型的状态
            // Reset to -1 at 【结束】. It is read only by the 【选择】 handler, which tests it for zero
            // versus nonzero.
            int  iComplexType       = 0;        // 复杂类型的题目: 0.基础/1.完形填空/2.阅读题
            string strFileOutPath        = string.Empty;        // 生成的文件路径
            string strFileOutPathChild   = string.Empty;        // 生成的文件路径2用在完形填空和阅读题的子试题

            // Counts top-level questions only; it is incremented where BaseQuestionType is not 1.
            // It numbers the error messages. A failure while the third top-level question is
            // current reports 第 3题, and this includes the flush of that question at the fourth
            // type mark, which runs before the increment.
            int iQuestionCount      = 0;         // 到目前位置为止识别到的试题数
            // Option letter counter. It is reset to 0 at each 【题型】 mark and at each new 【选择】
            // sub-question, and turned into A, B, C and so on by adding it to 65.
            int iPicture            = 0;
            // Bounds of the current question area in documentToRecognize. The start is set when a
            // top-level question begins. The end follows the content end of the latest non-type
            // mark.
            long lPosQuestionStart  = 0;
            long lPosQuestionEnd    = 0;
            // Content range of the latest top-level 【题型】 mark. The finally block selects it on
            // failure. Both start at -1, so when no question has begun the selection is skipped.
            long iSectionArea       = -1;
            long iSectionAreaEnd = -1;
            // Carries the SnapWord result of the whole-area snapshots. After the loop, a nonzero
            // value forces code 4, and a value of 6 is logged as a PDF add-in problem.
            int iRetCode2 = 0;
            string errMsg2 = string.Empty;
            // ID of the current top-level question, taken from QuestionIds. Sub-questions of a
            // complex group reuse their parent's value, so their files land in the parent's
            // folder.
            string strQuestionId = string.Empty;
            // Set by IsObjective only for top-level questions. Sub-questions therefore see their
            // parent's value, which picks the seventh SnapWord argument for answers in a group.
            bool objective = false;
            // Set wherever a step fails. The break that follows leaves the mark loop or the
            // do-while, and the checks after them turn the flag into return code 4 with errMsg2 as
            // the message.
            bool exitFor = false;
            // True when an option mark lies wholly inside the paragraph of the previous option, as
            // with 【选项A】 and 【选项B】 on one line. It is reset for each option mark.
            bool complexFlag = false;
            // Missing.Value stands for omitted optional COM arguments in the interop calls below.
            object oMissing = System.Reflection.Missing.Value;

            //stop watch
            System.Diagnostics.Stopwatch StopWatch   = new System.Diagnostics.Stopwatch();
            try
            {
            // The do-while runs the whole recognition as one pass, and every failure leaves it
            // through break. A pass that reaches the end calls SetResult(true), and the condition
            // repeats the body only while RegconizeSucc reads false.
            do
            {
                #region main
                //find word app used
                if (null != wordHiddenApp)
                {
                    wordUsedApp = wordHiddenApp;
                }
                else
                {
                    wordUsedApp = wordApp;
                }

                //perform check
                if (null == lstMarkInfos)
                {
                    //check content
                    if (checkContent && null == docCheckContent)
                    {
                        //add new doc as parameter
                        object missing = System.Reflection.Missing.Value;
                        // The check document is created in the instance that does the background
                        // work. This happens only when checking is requested and the caller passed
                        // none, and the new document is handed on to PerformCheckEx.
                        docCheckContent = wordUsedApp.Documents.Add(ref missing, ref missing, ref missing, ref missing);
                    }

                    // This block runs only when the caller passed no mark list; PerformCheckEx
                    // then fills lstMarkInfos through its ref parameter. A caller-supplied list
                    // skips the check entirely and is used as given.
                    string strQuestionId2 = string.Empty;

                    //select all
                    wordApp.ActiveDocument.Content.Select();

                    // Word's COM interface uses -1 for True, so this turns on word wrap for the
                    // whole selected content of the active document before the marks are located.
                    wordApp.Selection.ParagraphFormat.WordWrap = -1;

                    //postion all marks in active document
                    iRetCode    = PerformCheckEx(wordApp, documentToRecognize, ref lstMarkInfos,
                        ref errMsg, ref strQuestionId2, mark, false, writeLog, procWriteLog, 
                            checkContent, docCheckContent, false);
                    // A failed check replaces whatever message PerformCheckEx produced with a
                    // fixed one and ends the pass with code 4, before any scratch document exists.
                    if (0 != iRetCode)
                    {
                        errMsg  = "检查试题信息出错";                   // 置错误信息
                        iRetCode    = 4;
                        break;
                    }
                }

                // Documents is emptied before the scratch documents are requested, so entries left
                // from an earlier call cannot be read back below.
                StopWatch.Start();
                Documents.Clear();
                // 生成文档获取试题id
                strFileOutPath = tempDirRoot + QuestionId + @"\" + Guid.NewGuid().ToString() + ".doc";
                // The copy of DocSavePath gets a fresh GUID file name inside the QuestionId
                // folder, so repeated calls do not overwrite each other's copies. CreateFilePath
                // is called with that path before File.Copy.
                FileHelper.CreateFilePath(strFileOutPath);
                System.IO.File.Copy(DocSavePath, strFileOutPath);//文件
                string filePath = strFileOutPath;
                object m_objMissing = Missing.Value;
                object m_nVisible = false;
                object objFilePath = filePath;
                // The twelfth Open argument is Visible, passed as false, so the copy opens without
                // a window in wordUsedApp.
                docuDealQuestion = wordUsedApp.Documents.Open(ref objFilePath, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_nVisible, ref m_objMissing, ref m_objMissing, ref m_objMissing, ref m_objMissing);
                object oUnit = Word.WdUnits.wdWord;
                object oCount = docuDealQuestion.Content.End;
                object oStart = docuDealQuestion.Content.Start;//删除所有的内容
                object oEnd = docuDealQuestion.Content.End;
                // The content is deleted twice: first by word units with a count as large as the
                // document end, then as a plain range delete. The copy is then saved empty, ready
                // to serve as the first per-question working document.
                docuDealQuestion.Range(ref oStart, ref oEnd).Delete(ref oUnit, ref oCount);
                oStart = docuDealQuestion.Content.Start;
                oEnd = docuDealQuestion.Content.End;
                docuDealQuestion.Range(ref oStart, ref oEnd).Delete(ref oMissing, ref oMissing);
                docuDealQuestion.Save();//保存   

                //add documents of each 
                Documents.Add("docGenerateAll", docuDealQuestion);

                //open
                DocumentInfo documentInfo = new DocumentInfo()
                {
                    SrcPath = strFileOutPath,
                    DstPath = tempDirRoot + QuestionId + @"\" + Guid.NewGuid().ToString() + ".doc",//记录入库的文件路径 
                    Document = docuGlobalUse,
                    DocumentDisc = "docuGlobalUse",
                    Operation = EnumDocumentOperation.OperationOpen,
                    App = wordUsedApp

                };
                // Each scratch document is requested by queuing an open work item. The item names
                // its key in DocumentDisc and carries its own GUID destination path. Its Document
                // field holds the variable's current value, which for the locals is still null
                // here.
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, documentInfo);

                documentInfo = new DocumentInfo()
                {
                    SrcPath = strFileOutPath,
                    DstPath = tempDirRoot + QuestionId + @"\" + Guid.NewGuid().ToString() + ".doc",//记录入库的文件路径  
                    Document = docGenerateDocx,
                    DocumentDisc = "docGenerateDocx",
                    Operation = EnumDocumentOperation.OperationOpen,
                    App = wordUsedApp

                };
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, documentInfo);

                documentInfo = new DocumentInfo()
                {
                    SrcPath = strFileOutPath,
                    DstPath = tempDirRoot + QuestionId + @"\" + Guid.NewGuid().ToString() + ".doc",//记录入库的文件路径 
                    Document = docComplexOnlyQuestion,
                    DocumentDisc = "docComplexOnlyQuestion",
                    Operation = EnumDocumentOperation.OperationOpen,
                    App = wordUsedApp

                };
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, documentInfo);

                documentInfo = new DocumentInfo()
                {
                    SrcPath = strFileOutPath,
                    DstPath = tempDirRoot + QuestionId + @"\" + Guid.NewGuid().ToString() + ".doc",//记录入库的文件路径  
                    Document = docComplexQuestionAnswer,
                    DocumentDisc = "docComplexQuestionAnswer",
                    Operation = EnumDocumentOperation.OperationOpen,
                    App = wordUsedApp

                };
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, documentInfo);

                documentInfo = new DocumentInfo()
                {
                    SrcPath = strFileOutPath,
                    DstPath = tempDirRoot + QuestionId + @"\" + Guid.NewGuid().ToString() + ".doc",//记录入库的文件路径   
                    Document = docComplexQuestionResolve,
                    DocumentDisc = "docComplexQuestionResolve",
                    Operation = EnumDocumentOperation.OperationOpen,
                    App = wordUsedApp
                };
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, documentInfo);

                documentInfo = new DocumentInfo()
                {
                    SrcPath = strFileOutPath,
                    DstPath = tempDirRoot + QuestionId + @"\" + Guid.NewGuid().ToString() + ".doc",//记录入库的文件路径  
                    Document = docSnap,
                    DocumentDisc = "docSnap",
                    Operation = EnumDocumentOperation.OperationOpen,
                    App = wordUsedApp
                };
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, documentInfo);

                documentInfo = new DocumentInfo()
                {
                    SrcPath = strFileOutPath,
                    DstPath = tempDirRoot + QuestionId + @"\" + Guid.NewGuid().ToString() + ".doc",//记录入库的文件路径  
                    Document = docComplexQuestion,
                    DocumentDisc = "docComplexQuestion",
                    Operation = EnumDocumentOperation.OperationOpen,
                    App = wordUsedApp
                };
                // Seven open requests go out, one per key the switch below reads back. All of them
                // target wordUsedApp and use the same emptied copy as source.
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, documentInfo);

                //wait idle
                _groupItemsOpDocument.WaitForIdle(5000);//wait for 5000ms
                //save to documents   document
                foreach (string s in Documents.Keys)
                {
                    // After waiting up to 5000 ms for the queue to go idle, each key found in
                    // Documents is copied into its local variable or into docuGlobalUse. A key
                    // that is absent leaves its variable null, and keys other than these seven
                    // names are ignored.
                    switch (s)
                    {
                        case "docComplexQuestion":
                            if (!Documents.TryGetValue("docComplexQuestion", out docComplexQuestion))
                            {
                                throw new Exception("TryGetValue docComplexQuestion failed");
                            }

                            break;

                        case "docSnap":
                            if (!Documents.TryGetValue("docSnap", out docSnap))
                            {
                                throw new Exception("TryGetValue docSnap failed");
                            }

                            break;

                        case "docComplexQuestionResolve":
                            if (!Documents.TryGetValue("docComplexQuestionResolve", out docComplexQuestionResolve))
                            {
                                throw new Exception("TryGetValue docComplexQuestionResolve failed");
                            }

                            break;

                        case "docComplexQuestionAnswer":
                            if (!Documents.TryGetValue("docComplexQuestionAnswer", out docComplexQuestionAnswer))
                            {
                                throw new Exception("TryGetValue docComplexQuestionAnswer failed");
                            }

                            break;

                        case "docComplexOnlyQuestion":
                            if (!Documents.TryGetValue("docComplexOnlyQuestion", out docComplexOnlyQuestion))
                            {
                                throw new Exception("TryGetValue docComplexOnlyQuestion failed");
                            }

                            break;

                        case "docGenerateDocx":
                            if (!Documents.TryGetValue("docGenerateDocx", out docGenerateDocx))
                            {
                                throw new Exception("TryGetValue docGenerateDocx failed");
                            }

                            break;

                        case "docuGlobalUse":
                            if (!Documents.TryGetValue("docuGlobalUse", out docuGlobalUse))
                            {
                                throw new Exception("TryGetValue docuGlobalUse failed");
                            }

                            break;
                    }
                }
                StopWatch.Stop();

                // 循环检查所得到的试题
                Question currQuestion           = null;
                // Remember the paragraph that held the last option and the scan index after it.
                // They are set once here and carry over from question to question, so each
                // paragraph scan resumes after the previous match.
                Word.Paragraph paraStart        = null;
                int firstParaIndex              = 0;

                // Page margins of the document being recognized are converted to pixels with
                // ImageUtil.PixelsPerDot and stored in ImageUtil's static fields, where later
                // image work in this process reads them. The raw values are logged before they are
                // clamped.
                ImageUtil.nMarginBottom = (int)(ImageUtil.PixelsPerDot * documentToRecognize.PageSetup.BottomMargin);
                ImageUtil.nMarginLeft = (int)(ImageUtil.PixelsPerDot * documentToRecognize.PageSetup.LeftMargin);
                ImageUtil.nMarginRight = (int)(ImageUtil.PixelsPerDot * documentToRecognize.PageSetup.RightMargin);
                ImageUtil.nMarginTop = (int)(ImageUtil.PixelsPerDot * documentToRecognize.PageSetup.TopMargin);
                InfoLog.write(String.Format("default: bottom: {0}, left-{1}, right-{2}, top-{3}", ImageUtil.nMarginBottom, ImageUtil.nMarginLeft, ImageUtil.nMarginRight, ImageUtil.nMarginTop), true);
                // Any converted margin above 512 is replaced by 108, and smaller ones are kept.
                // For example, 600 becomes 108 while 96 stays 96. The adjusted values are logged
                // again.
                ImageUtil.nMarginBottom = (ImageUtil.nMarginBottom > 512 ? 108 : ImageUtil.nMarginBottom);
                ImageUtil.nMarginLeft = (ImageUtil.nMarginLeft > 512 ? 108 : ImageUtil.nMarginLeft);
                ImageUtil.nMarginRight = (ImageUtil.nMarginRight > 512 ? 108 : ImageUtil.nMarginRight);
                ImageUtil.nMarginTop = (ImageUtil.nMarginTop > 512 ? 108 : ImageUtil.nMarginTop);
                InfoLog.write(String.Format("adjusted: bottom: {0}, left-{1}, right-{2}, top-{3}", ImageUtil.nMarginBottom, ImageUtil.nMarginLeft, ImageUtil.nMarginRight, ImageUtil.nMarginTop), true);
                // Marks are handled in list order, and the per-question state assumes that each
                // question's marks come after its 【题型】 mark. Handlers are separate if blocks
                // rather than an else chain, and only the type handler ends the iteration early.
                foreach (WordMarkInfo xx in lstMarkInfos)
                {
                    // An alignment tab inserted on the previous iteration is removed first; the
                    // widened range ends one character after the tab, so End-2 to End-1 is the tab
                    // itself. For example, a mark at 100..150 whose last equation ends at 149 gets
                    // a tab at 149 and a range of 100..151. This step then deletes 149..150, which
                    // returns later marks to their stored positions.
                    if (null != rangeText && null != rangeQuestion)
                    {
                        //delete inserted alignment tab
                        oStart = rangeQuestion.End - 2;
                        oEnd = rangeQuestion.End - 1;
                        documentToRecognize.Range(ref oStart, ref oEnd).Delete(ref oMissing, ref oMissing);
                        rangeText = null;
                    }
                    // The stored positions are character offsets into documentToRecognize, the
                    // document shown to the user, not into the working copy.
                    object objPositionStart = xx.PositionStart;
                    object objPositionEnd = xx.PositionEnd;
                    rangeText = documentToRecognize.Range(ref objPositionStart, ref objPositionEnd);
                    // Checks whether the last equation in the mark's content ends one character
                    // before PositionEnd. If so, a tab is inserted there and the range is widened
                    // to include it. In every other case the plain range is used and rangeText is
                    // cleared, so nothing is deleted on the next pass.
                    if (rangeText.OMaths != null && rangeText.OMaths.Count > 0)
                    {
                        Word.OMath omath = rangeText.OMaths[rangeText.OMaths.Count];
                        if (omath.Range.End == xx.PositionEnd - 1)
                        {
                            object start = xx.PositionEnd - 1;
                            object end = xx.PositionEnd - 1;
                            // InsertAlignmentTab(1, 0) inserts a centred alignment tab relative to
                            // the margin. The widened range ends at PositionEnd + 1 because the
                            // insertion pushed the rest of the content one character right.
                            documentToRecognize.Range(ref start, ref end).InsertAlignmentTab(1, 0);
                            object textStart = xx.PositionStart;
                            object textEnd = xx.PositionEnd + 1;
                            rangeQuestion = documentToRecognize.Range(ref textStart, ref textEnd);
                        }
                        else
                        {
                            rangeQuestion = rangeText;
                            rangeText = null;
                        }
                    }
                    else
                    {
                        rangeQuestion = rangeText;
                        rangeText = null;
                    }
                    
                    strMarkType     = xx.Mark;
                    // A 【题型】 mark first writes out a pending top-level basic question, then starts
                    // a new question from the type text. It ends with continue, so none of the
                    // later mark handlers run for it.
                    if (0 == string.CompareOrdinal(strMarkType, DsQuestionTypeName.QuestionTypeName))       // 【题型】
                    {
                        #region //自动化调用外观截图
                        //qtype
                        if (null != currQuestion && false == bComplexStatus)
                        {
                            object startIndex = lPosQuestionStart;
                            object endIndex = lPosQuestionEnd;
                            rangeQuestionId = documentToRecognize.Range(ref startIndex, ref endIndex);
                            strFileOutPath = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + ".docx";
                            // The whole question area, from its 【题型】 mark to the end of its last
                            // mark, goes to SnapWord with docGenerateDocx and -2. A nonzero result
                            // is kept in iRetCode2 and ends the loop with a numbered error
                            // message.
                            iRetCode2 = SnapWord(rangeQuestionId, docGenerateDocx, null, null, -2, false, false, 0, 0, true, null);
                            if (iRetCode2 != 0)
                            {
                                errMsg2 = "第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                                exitFor = true;
                                break;
                            }
                            // The formatted full copy is named _ALL.doc. docuDealQuestion and
                            // docGenerateDocx are passed to CopyDocToDoc, then docuDealQuestion is
                            // formatted by GenerateBasicQuestion. Either step failing ends the
                            // loop.
                            strFileOutPath = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + "_ALL.doc";//保存试题用

                            // 复制文件
                            if (0 != CopyDocToDoc(docuDealQuestion, docGenerateDocx, ""))        // 格式整理的文件
                            {
                                errMsg2 = "第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                                exitFor = true;
                                break;
                            }
                            // 格式化试题文件
                            if (0 != GenerateBasicQuestion(wordUsedApp, ref docuDealQuestion, ref errMsg))
                            {
                                errMsg2 = "第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                                exitFor = true;
                                break;
                            }

                            // Every SaveAs argument except the file name is Missing, so the format
                            // and all other options are left to Word's defaults.
                            object objSaveAsFilePath = strFileOutPath;
                            object objLockComments = Missing.Value;
                            object objPassWord = Missing.Value;
                            object objAddToRecentFiles = Missing.Value;
                            object objWritePassword = Missing.Value;
                            object objReadOnlyRecommended = Missing.Value;
                            object objEmbedTrueTypeFonts = Missing.Value;
                            object objSaveNativePictureFormat = Missing.Value;
                            object objSaveFormsData = Missing.Value;
                            object objSaveAsAOCELetter = Missing.Value;
                            object objEncoding = Missing.Value;
                            object objInsertLineBreaks = Missing.Value;
                            object objAllowSubstitutions = Missing.Value;
                            object objLineEnding = Missing.Value;
                            object objAddBiDiMarks = Missing.Value;
                            object saveFormatAs2 = Missing.Value;

                            docuDealQuestion.SaveAs(ref objSaveAsFilePath, ref saveFormatAs2, ref objLockComments,
                                                ref objPassWord, ref objAddToRecentFiles, ref objWritePassword,
                                                ref objReadOnlyRecommended, ref objEmbedTrueTypeFonts,
                                                ref objSaveNativePictureFormat, ref objSaveFormsData,
                                                ref objSaveAsAOCELetter, ref objEncoding, ref objInsertLineBreaks,
                                                ref objAllowSubstitutions, ref objLineEnding, ref objAddBiDiMarks);

                            #region //保存试题查重用到的md5
                            // The MD5 of the formatted content becomes the question's new unique
                            // check value and is appended to LstQuesNewUniqueMd5s. That list gains
                            // one entry per question written out.
                            DocumentMd5Util util = new DocumentMd5Util();
                            // 保存文件
                            string newUniqueMd5 = util.GetContentMd5(docuDealQuestion, wordUsedApp);
                            currQuestion.ExistCheckMd5NewUnique = newUniqueMd5;
                            LstQuesNewUniqueMd5s.Add(newUniqueMd5);
                            #endregion

                            //save as pdf
                            string strPdfFileOutPath = strFileOutPath.Substring(0, strFileOutPath.LastIndexOf(".")) + ".pdf";
                            object oMissingPdf = Missing.Value;
                            docuDealQuestion.ExportAsFixedFormat(strPdfFileOutPath, Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF, false, Word.WdExportOptimizeFor.wdExportOptimizeForPrint, Word.WdExportRange.wdExportAllDocument, 1, 1, Word.WdExportItem.wdExportDocumentContent, false, true, Word.WdExportCreateBookmarks.wdExportCreateNoBookmarks, true, true, false, ref oMissingPdf);
                            #region 当前处理情况截图--触发
                            if (_groupItemsWorkSnap != null)
                            {
                                _groupItemsWorkSnap.QueueWorkItem(_cbSnapDetail, strPdfFileOutPath);
                            }
                            #endregion
                            // 设置题干文件
                            strFileOutPath  = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + "_QUESTION.doc";
                            if (0 != GenerateQuestion(wordUsedApp, ref docuDealQuestion, ref errMsg))
                            {
                                errMsg2 = "第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                                exitFor = true;
                                break;
                            }

                            objSaveAsFilePath = strFileOutPath;
                            objLockComments = Missing.Value;
                            objPassWord = Missing.Value;
                            objAddToRecentFiles = Missing.Value;
                            objWritePassword = Missing.Value;
                            objReadOnlyRecommended = Missing.Value;
                            objEmbedTrueTypeFonts = Missing.Value;
                            objSaveNativePictureFormat = Missing.Value;
                            objSaveFormsData = Missing.Value;
                            objSaveAsAOCELetter = Missing.Value;
                            objEncoding = Missing.Value;
                            objInsertLineBreaks = Missing.Value;
                            objAllowSubstitutions = Missing.Value;
                            objLineEnding = Missing.Value;
                            objAddBiDiMarks = Missing.Value;

                            docuDealQuestion.SaveAs(ref objSaveAsFilePath, ref saveFormatAs2, ref objLockComments,
                                                ref objPassWord, ref objAddToRecentFiles, ref objWritePassword,
                                                ref objReadOnlyRecommended, ref objEmbedTrueTypeFonts,
                                                ref objSaveNativePictureFormat, ref objSaveFormsData,
                                                ref objSaveAsAOCELetter, ref objEncoding, ref objInsertLineBreaks,
                                                ref objAllowSubstitutions, ref objLineEnding, ref objAddBiDiMarks);
                            //save as pdf
                            strPdfFileOutPath = strFileOutPath.Substring(0, strFileOutPath.LastIndexOf(".")) + ".pdf";
                            oMissingPdf = Missing.Value;
                            docuDealQuestion.ExportAsFixedFormat(strPdfFileOutPath, Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF, false, Word.WdExportOptimizeFor.wdExportOptimizeForPrint, Word.WdExportRange.wdExportAllDocument, 1, 1, Word.WdExportItem.wdExportDocumentContent, false, true, Word.WdExportCreateBookmarks.wdExportCreateNoBookmarks, true, true, false, ref oMissingPdf);
                            if (_groupItemsWorkSnap != null)
                            {
                                _groupItemsWorkSnap.QueueWorkItem(_cbSnapDetail, strPdfFileOutPath);
                            }

                            //清理
                            docGenerateDocx.Save();
                            docuDealQuestion.Save();
                            object start = docGenerateDocx.Content.Start;
                            object end = docGenerateDocx.Content.End;
                            docGenerateDocx.Range(ref start, ref end).Delete(ref oMissing, ref oMissing);
                            object start3 = docuDealQuestion.Content.Start;
                            object end3 = docuDealQuestion.Content.End;
                            docuDealQuestion.Range(ref start3, ref end3).Delete(ref oMissing, ref oMissing);
                            currQuestion = null;

                            // The progress delegate receives three times QuestionIds.Count and 1,
                            // so 10 question IDs give 30.
                            if (showProgress && !bComplexStatus)
                            {
                                procShowProgress(QuestionIds.Count * 3, 1);
                            }
                        }
                        #endregion

                        //判断是否为复杂题型
                        string typeText = rangeQuestion.Text.Replace("\r", "").Replace("\v", "").Replace(" ", "").Replace("\t", "").Trim();
                        // typeText above is the mark content with CR, vertical tab, space and tab
                        // removed, so spacing inside the type name does not affect the list
                        // lookups. This progress call fires for any type mark outside a group,
                        // including one that opens a group, because bComplexStatus is only set
                        // below.
                        if (showProgress && !bComplexStatus)
                        {
                            procShowProgress(QuestionIds.Count * 3, 1);
                        }
                        // A complex type name creates a MultiSubQuestion with BaseQuestionType 2
                        // and opens the group. iComplexType becomes 0, 1 or 2 by a
                        // case-insensitive match against the base, cloze and reading names, and
                        // stays unchanged if none match.
                        if (Globals.ThisAddIn.ComplexQuestionTypeNames.Contains(typeText))
                        {
                            bComplexStatus              = true;     // 改变复杂题型的状态
                            currQuestion                = new MultiSubQuestion();
                            currQuestion.IsComplex      = true;
                            currQuestion.BaseQuestionType = 2;
                            // The length of "【题型】" is 4. A mark whose content starts at 120
                            // therefore gives a question start of 116, where the mark begins when
                            // it directly precedes its content. iSectionArea and iSectionAreaEnd
                            // record the content range for error selection.
                            lPosQuestionStart           = xx.PositionStart - "【题型】".Length;
                            iSectionArea = xx.PositionStart;
                            iSectionAreaEnd = xx.PositionEnd;
                            if (0 == string.Compare(typeText, DsQuestionTypeName.ComplexQuestionBase, StringComparison.OrdinalIgnoreCase))
                            {
                                iComplexType            = 0;
                            }
                            else if (0 == string.Compare(typeText, DsQuestionTypeName.ComplexQuestionCloze, StringComparison.OrdinalIgnoreCase))
                            {
                                iComplexType            = 1;
                            }
                            else if (0 == string.Compare(typeText, DsQuestionTypeName.ComplexQuestionReading, StringComparison.OrdinalIgnoreCase))
                            {
                                iComplexType            = 2;
                            }
                        }

                        //base question
                        if (Globals.ThisAddIn.BasicQuestionTypeNames.Contains(typeText))
                        {
                            //create question obj
                            currQuestion                = new BaseQuestion();
                            //add sub question
                            if (bComplexStatus)
                            {
                                // Inside a group a basic type starts a sub-question with
                                // BaseQuestionType 1. It is appended to the LstQuestions of the
                                // last top-level question, which must be a MultiSubQuestion for
                                // the cast to succeed. Cloze sub-questions start with an empty
                                // stem.
                                MultiSubQuestion currQuestionFather = (MultiSubQuestion)regconizeResult.Questions[regconizeResult.Questions.Count - 1];

                                currQuestionFather.LstQuestions.Add((BaseQuestion)currQuestion);
                                currQuestion.IsComplex      = true;
                                currQuestion.BaseQuestionType = 1;
                                //处理题干
                                if (currQuestionFather.QuestionType.IndexOf("完形填空") != -1)
                                {
                                    currQuestion.QuestionMain = string.Empty;
                                }
                            }
                            else
                            {
                                // Outside a group, the basic type is a standalone question with
                                // BaseQuestionType 0. Like the complex case, it sets the question
                                // start and the error-selection range.
                                currQuestion.IsComplex      = false;
                                lPosQuestionStart           = xx.PositionStart - "【题型】".Length;
                                iSectionArea = xx.PositionStart;
                                iSectionAreaEnd = xx.PositionEnd;
                                currQuestion.BaseQuestionType = 0;
                            }
                        }
                        // Only top-level questions (types 0 and 2) take an ID and join
                        // regconizeResult.Questions. The ID is read before the Add, so the first
                        // question gets QuestionIds[0], the second QuestionIds[1], and so on.
                        if (currQuestion.BaseQuestionType != 1)
                        {
                            strQuestionId       = QuestionIds[regconizeResult.Questions.Count];
                            objective           = false;
                            // objective is reset to false before IsObjective looks up the type
                            // text in QuestionTypeMap.
                            IsObjective(typeText, Globals.ThisAddIn.QuestionTypeMap, ref objective, ref errMsg);
                            regconizeResult.Questions.Add(currQuestion);
                            // The working documents are re-pointed at the new question's folder:
                            // docGenerateDocx becomes <id>.docx and docuDealQuestion becomes
                            // <id>_ALL.doc. Their later Save calls during the flush therefore land
                            // there. CreateFilePath is called with the .docx path first.
                            strFileOutPath      = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + ".docx";
                            FileHelper.CreateFilePath(strFileOutPath);
                            object objFileName = strFileOutPath;
                            docGenerateDocx.SaveAs(ref objFileName, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
                            strFileOutPath      = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + "_ALL.doc";//保存试题用
                            objFileName = strFileOutPath;
                            docuDealQuestion.SaveAs(ref objFileName, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
                            // For a complex parent, the answer and analysis collectors are also
                            // saved as _ANSWER.doc and _ANALYZE.doc in the question folder. The
                            // Save calls at 【结束】 write them to those paths.
                            if (currQuestion.IsComplex && currQuestion.BaseQuestionType != 1)
                            {
                                //解析
                                strFileOutPath  = tempDirRoot + QuestionId + @"\" + strQuestionId + "\\" + strQuestionId + "_ANALYZE.doc"; 
                                objFileName = strFileOutPath;
                                docComplexQuestionResolve.SaveAs(ref objFileName, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
                                //答案
                                strFileOutPath  = tempDirRoot + QuestionId + @"\" + strQuestionId + "\\" + strQuestionId + "_ANSWER.doc"; 
                                objFileName = strFileOutPath;
                                docComplexQuestionAnswer.SaveAs(ref objFileName, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
                            }
                        }

                        // Every question object, top-level or sub-question, gets the type text,
                        // the current ID and the QuestionId folder as its path. iPicture restarts
                        // so its options are lettered from A.
                        currQuestion.QuestionPath                           = "";
                        currQuestion.QuestionTypeMap                        = Globals.ThisAddIn.QuestionTypeMap;
                        iPicture                                            = 0;
                        currQuestion.QuestionType                           = typeText;
                        currQuestion.QuestionId                             = strQuestionId;
                        currQuestion.QuestionPath = tempDirRoot + QuestionId + @"\";
                        if (currQuestion.BaseQuestionType != 1)
                        {
                            // 根据已保存试题的md5, 判断是否已保存
                            iQuestionCount++;
                            // LstQuesMd5s is indexed with the running iQuestionCount, which counts
                            // top-level questions only.
                            currQuestion.ExistCheckMd5 = LstQuesMd5s[iQuestionCount - 1];
                            // ExistInfos is searched for the first entry whose QuestionIdChar
                            // matches the ID, ignoring case. Only an entry with FileExist 1 marks
                            // the question as a duplicate: it copies structure, file and
                            // existing-question data and clears the knowledge IDs. Any matching
                            // entry stops the search.
                            if (null != ExistInfos)
                            {
                                foreach (QuesExistInfo existInfo in ExistInfos.QueList)
                                {
                                    if (0 == string.Compare(existInfo.QuestionIdChar, strQuestionId, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        if (1 == existInfo.FileExist) // 和已经保存的试卷存在重复情况
                                        {
                                            //知识点重新生成
                                            currQuestion.QuestionKnowledgeIds = string.Empty;
                                            currQuestion.FileExist = true;
                                            currQuestion.RepeatStructure = existInfo.RepeatStructure;
                                            currQuestion.IsStrucRepeat = existInfo.IsStrucRepeat;
                                            currQuestion.FileId = existInfo.FileId;
                                            // ExistQuesIdChar is copied only when IsQuesExist is 1
                                            // and is emptied otherwise; IsQuesExist itself is
                                            // copied in both cases.
                                            if (1 == existInfo.IsQuesExist)
                                            {
                                                currQuestion.ExistQuesIdChar = existInfo.ExistQuesIdChar;
                                            }
                                            else
                                            {
                                                currQuestion.ExistQuesIdChar = string.Empty;
                                            }
                                            currQuestion.IsQuesExist = existInfo.IsQuesExist;
                                        }
                                        break;
                                    }
                                }
                            }

                            // This runs after the duplicate branch above. Outside UseForFuZhong
                            // it replaces the empty knowledge IDs set there with KnowledgeIds at
                            // the same top-level position.
                            if (Globals.ThisAddIn.UseForFuZhong)
                            {

                            }
                            else
                            {
                                currQuestion.QuestionKnowledgeIds               = KnowledgeIds[regconizeResult.Questions.Count - 1];
                            }
                        }
                        // The type mark's content is used only as typeText; continue skips the
                        // handlers below.
                        continue;
                    }

                    // Each non-type mark moves the question end to its content end, so a later
                    // flush covers the question through its last mark.
                    lPosQuestionEnd = xx.PositionEnd;
                    // A 【结束】 mark closes the open group. Its start minus 4, the length of "【结束】",
                    // is where the mark begins. The area from the group's 【题型】 start up to there
                    // is written out like a basic question, but formatted by
                    // GenerateComplexQuestion.
                    if (0 == string.CompareOrdinal(strMarkType, DsQuestionTypeName.ComplexQuestionEndName))                // 【结束】
                    {
                        // 交复杂题型改变状态
                        lPosQuestionEnd     = xx.PositionStart - "【结束】".Length;     // 批注结束符中起始标记位置

                        object startIndex = lPosQuestionStart;//试题区域的截图
                        object endIndex = lPosQuestionEnd;//试题区域的截图

                        rangeQuestionId = documentToRecognize.Range(ref startIndex, ref endIndex);
                        strFileOutPath = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + ".docx";

                        // The group area goes to SnapWord with docGenerateDocx and -2, as in the
                        // basic flush; a nonzero result ends the loop.
                        if (SnapWord(rangeQuestionId, docGenerateDocx, null, null, -2, false, false, 0, 0, true, null) != 0)
                        {
                            errMsg2 = "处理第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                            exitFor = true;
                            break;
                        }
                        strFileOutPath = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + "_ALL.doc";//保存试题用

                        #region //保存试题库查重使用的md5信息
                        // 独立处理文件
                        // 保存试题前需要先复制正文文档
                        if (0 != CopyDocToDoc(docuDealQuestion, docGenerateDocx, ""))        // 格式整理的文件
                        {
                            errMsg2 = "第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                            exitFor = true;
                            break;
                        }
                        // 格式化试题文件
                        if (0 != GenerateComplexQuestion(wordUsedApp, ref docuDealQuestion, ref errMsg))
                        {
                            errMsg2 = "第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                            exitFor = true;
                            break;
                        }

                        object objSaveAsFilePath = strFileOutPath;
                        object objLockComments = Missing.Value;
                        object objPassWord = Missing.Value;
                        object objAddToRecentFiles = Missing.Value;
                        object objWritePassword = Missing.Value;
                        object objReadOnlyRecommended = Missing.Value;
                        object objEmbedTrueTypeFonts = Missing.Value;
                        object objSaveNativePictureFormat = Missing.Value;
                        object objSaveFormsData = Missing.Value;
                        object objSaveAsAOCELetter = Missing.Value;
                        object objEncoding = Missing.Value;
                        object objInsertLineBreaks = Missing.Value;
                        object objAllowSubstitutions = Missing.Value;
                        object objLineEnding = Missing.Value;
                        object objAddBiDiMarks = Missing.Value;
                        object saveFormatAs2 = Missing.Value;

                        docuDealQuestion.SaveAs(ref objSaveAsFilePath, ref saveFormatAs2, ref objLockComments,
                                            ref objPassWord, ref objAddToRecentFiles, ref objWritePassword,
                                            ref objReadOnlyRecommended, ref objEmbedTrueTypeFonts,
                                            ref objSaveNativePictureFormat, ref objSaveFormsData,
                                            ref objSaveAsAOCELetter, ref objEncoding, ref objInsertLineBreaks,
                                            ref objAllowSubstitutions, ref objLineEnding, ref objAddBiDiMarks);

                        // The group's MD5 is stored on currQuestion, which at this point is the
                        // last sub-question when the group has any. It is also stored on the
                        // top-level MultiSubQuestion and appended to LstQuesNewUniqueMd5s.
                        DocumentMd5Util util = new DocumentMd5Util();
                        // 保存文件
                        string newUniqueMd5 = util.GetContentMd5(docuDealQuestion, wordUsedApp);
                        currQuestion.ExistCheckMd5NewUnique = newUniqueMd5;
                        MultiSubQuestion mSubQuestion = regconizeResult.Questions[regconizeResult.Questions.Count - 1] as MultiSubQuestion;
                        mSubQuestion.ExistCheckMd5NewUnique = newUniqueMd5;
                        LstQuesNewUniqueMd5s.Add(newUniqueMd5);

                        #endregion 

                        //save as pdf
                        string strPdfFileOutPath = strFileOutPath.Substring(0, strFileOutPath.LastIndexOf(".")) + ".pdf";
                        object oMissingPdf = Missing.Value;
                        docuDealQuestion.ExportAsFixedFormat(strPdfFileOutPath, Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF, false, Word.WdExportOptimizeFor.wdExportOptimizeForPrint, Word.WdExportRange.wdExportAllDocument, 1, 1, Word.WdExportItem.wdExportDocumentContent, false, true, Word.WdExportCreateBookmarks.wdExportCreateNoBookmarks, true, true, false, ref oMissingPdf);
                        #region 当前处理情况截图--触发
                        if (_groupItemsWorkSnap != null)
                        {
                            _groupItemsWorkSnap.QueueWorkItem(_cbSnapDetail, strPdfFileOutPath);
                        }
                        #endregion
                        // The stem-only version comes from GenerateQuestion on the same document
                        // and is saved and exported as _QUESTION.doc and .pdf.
                        strFileOutPath  = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + "_QUESTION.doc";
                        if (0 != GenerateQuestion(wordUsedApp, ref docuDealQuestion, ref errMsg))
                        {
                            errMsg2 = "第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                            exitFor = true;
                            break;
                        }

                        objSaveAsFilePath = strFileOutPath;
                        objLockComments = Missing.Value;
                        objPassWord = Missing.Value;
                        objAddToRecentFiles = Missing.Value;
                        objWritePassword = Missing.Value;
                        objReadOnlyRecommended = Missing.Value;
                        objEmbedTrueTypeFonts = Missing.Value;
                        objSaveNativePictureFormat = Missing.Value;
                        objSaveFormsData = Missing.Value;
                        objSaveAsAOCELetter = Missing.Value;
                        objEncoding = Missing.Value;
                        objInsertLineBreaks = Missing.Value;
                        objAllowSubstitutions = Missing.Value;
                        objLineEnding = Missing.Value;
                        objAddBiDiMarks = Missing.Value;

                        docuDealQuestion.SaveAs(ref objSaveAsFilePath, ref saveFormatAs2, ref objLockComments,
                                            ref objPassWord, ref objAddToRecentFiles, ref objWritePassword,
                                            ref objReadOnlyRecommended, ref objEmbedTrueTypeFonts,
                                            ref objSaveNativePictureFormat, ref objSaveFormsData,
                                            ref objSaveAsAOCELetter, ref objEncoding, ref objInsertLineBreaks,
                                            ref objAllowSubstitutions, ref objLineEnding, ref objAddBiDiMarks);
                        //save as pdf
                        strPdfFileOutPath = strFileOutPath.Substring(0, strFileOutPath.LastIndexOf(".")) + ".pdf";
                        oMissingPdf = Missing.Value;
                        docuDealQuestion.ExportAsFixedFormat(strPdfFileOutPath, Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF, false, Word.WdExportOptimizeFor.wdExportOptimizeForPrint, Word.WdExportRange.wdExportAllDocument, 1, 1, Word.WdExportItem.wdExportDocumentContent, false, true, Word.WdExportCreateBookmarks.wdExportCreateNoBookmarks, true, true, false, ref oMissingPdf);
                        if (_groupItemsWorkSnap != null)
                        {
                            _groupItemsWorkSnap.QueueWorkItem(_cbSnapDetail, strPdfFileOutPath);
                        }
                        // 解析，答案
                        strFileOutPath      = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + "_ANALYZE.png";
                        // The analysis collector goes to SnapWord with docSnap and the
                        // _ANALYZE.png path, then is exported to _ANALYZE.pdf. The answer
                        // collector follows with _ANSWER.png and _ANSWER.pdf. Any SnapWord failure
                        // ends the loop.
                        iRetCode2           = SnapWord(docComplexQuestionResolve, docSnap, strFileOutPath);
                        if (0 != iRetCode2)
                        {
                            errMsg2 = "处理第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                            exitFor = true;
                            break;
                        }
                        //save as pdf
                        strPdfFileOutPath = strFileOutPath.Substring(0, strFileOutPath.LastIndexOf(".")) + ".pdf";
                        oMissingPdf = Missing.Value;
                        docComplexQuestionResolve.ExportAsFixedFormat(strPdfFileOutPath, Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF, false, Word.WdExportOptimizeFor.wdExportOptimizeForPrint, Word.WdExportRange.wdExportAllDocument, 1, 1, Word.WdExportItem.wdExportDocumentContent, false, true, Word.WdExportCreateBookmarks.wdExportCreateNoBookmarks, true, true, false, ref oMissingPdf);
                        if (_groupItemsWorkSnap != null)
                        {
                            _groupItemsWorkSnap.QueueWorkItem(_cbSnapDetail, strPdfFileOutPath);
                        }
                        strFileOutPath      = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + "_ANSWER.png";
                        iRetCode2           = SnapWord(docComplexQuestionAnswer, docSnap, strFileOutPath);
                        if (0 != iRetCode2)
                        {
                            errMsg2 = "处理第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                            exitFor = true;
                            break;
                        }
                        //save as pdf
                        strPdfFileOutPath = strFileOutPath.Substring(0, strFileOutPath.LastIndexOf(".")) + ".pdf";
                        oMissingPdf = Missing.Value;
                        docComplexQuestionAnswer.ExportAsFixedFormat(strPdfFileOutPath, Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF, false, Word.WdExportOptimizeFor.wdExportOptimizeForPrint, Word.WdExportRange.wdExportAllDocument, 1, 1, Word.WdExportItem.wdExportDocumentContent, false, true, Word.WdExportCreateBookmarks.wdExportCreateNoBookmarks, true, true, false, ref oMissingPdf);
                        if (_groupItemsWorkSnap != null)
                        {
                            _groupItemsWorkSnap.QueueWorkItem(_cbSnapDetail, strPdfFileOutPath);
                        }

                        //清理
                        docGenerateDocx.Save();
                        // Save writes each of the four documents to its latest SaveAs path: the
                        // question's .docx, _QUESTION.doc, _ANALYZE.doc and _ANSWER.doc. All four
                        // are then emptied for the next question.
                        docuDealQuestion.Save();
                        docComplexQuestionResolve.Save();
                        docComplexQuestionAnswer.Save();

                        object start = docGenerateDocx.Content.Start;
                        object end = docGenerateDocx.Content.End;
                        docGenerateDocx.Range(ref start, ref end).Delete(ref oMissing, ref oMissing);
                        object start2 = docuDealQuestion.Content.Start;
                        object end2 = docuDealQuestion.Content.End;
                        docuDealQuestion.Range(ref start2, ref end2).Delete(ref oMissing, ref oMissing);
                        object start3 = docComplexQuestionResolve.Content.Start;
                        object end3 = docComplexQuestionResolve.Content.End;
                        docComplexQuestionResolve.Range(ref start3, ref end3).Delete(ref oMissing, ref oMissing);
                        object start4 = docComplexQuestionAnswer.Content.Start;
                        object end4 = docComplexQuestionAnswer.Content.End;
                        docComplexQuestionAnswer.Range(ref start4, ref end4).Delete(ref oMissing, ref oMissing);

                        // With the group state and currQuestion cleared, the next 【题型】 finds
                        // nothing pending, and the final flush is skipped if no mark follows.
                        // bComplexStatus is already false here, so the progress call below fires
                        // whenever progress is on.
                        bComplexStatus      = false;
                        currQuestion        = null;
                        iComplexType        = -1;

                        //update process bar
                        if (showProgress && !bComplexStatus)
                        {
                            procShowProgress(QuestionIds.Count * 3, 1);
                        }
                    }
                    // A 【题干】 mark produces the stem files. A sub-question uses _CHILD_<n>, where n
                    // is its 1-based place in the group because it was appended when created. Any
                    // other question uses _ONLY_QUESTION. Each pair is a .doc and a .png path.
                    if (0 == string.CompareOrdinal(strMarkType, DsQuestionTypeName.QuestionTitleName))        // 【题干】
                    {
                        #region //自动化调用外观截图
                        //qtitle
                        MultiSubQuestion currQuestionFather = null;
                        if (bComplexStatus)
                        {
                            currQuestionFather = (MultiSubQuestion)regconizeResult.Questions[regconizeResult.Questions.Count - 1];
                        }
                        if (currQuestion.IsComplex && currQuestion.BaseQuestionType == 1)
                        {
                            strFileOutPath          = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + "_CHILD_" + currQuestionFather.LstQuestions.Count + ".doc";
                            strFileOutPathChild     = tempDirRoot + QuestionId + "\\" + strQuestionId + "\\" + strQuestionId + "_CHILD_" + currQuestionFather.LstQuestions.Count + ".png";
                        }
                        else
                        {
                            strFileOutPath          = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + "_ONLY_QUESTION.doc";
                            strFileOutPathChild     = tempDirRoot + QuestionId + "\\" + strQuestionId + "\\" + strQuestionId + "_ONLY_QUESTION.png";
                        }

                        //question|question word-strFileOutPathChild
                        if (!currQuestion.IsComplex)
                        {
                            // A standalone question's stem goes to SnapWord with both paths and
                            // -1. Sub-questions get no snapshot in this handler and keep only the
                            // text read below.
                            iRetCode = SnapWord(rangeQuestion, null, strFileOutPath, strFileOutPathChild, -1, false, false, 0, 0, true, null);
                            if (iRetCode != 0)
                            {
                                errMsg2 = "第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                                exitFor = true;
                                break;
                            }
                        }
                        else
                        {
                            //create image
                            if (currQuestion.BaseQuestionType != 1)
                            {
                                // For a complex parent, a cloze type passes true and the current
                                // sub-question count to SnapWord, while other complex types pass
                                // false and 0.
                                if (currQuestionFather.QuestionType.IndexOf("完形填空") != -1)
                                {
                                    //完形填空
                                    iRetCode = SnapWord(rangeQuestion, null, strFileOutPath, strFileOutPathChild, -1, true, false,
                                        0, currQuestionFather.LstQuestions.Count,
                                        true, null);
                                    if (iRetCode != 0)
                                    {
                                        errMsg2 = "第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                                        exitFor = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    //其他复杂题
                                    iRetCode = SnapWord(rangeQuestion, null, strFileOutPath, strFileOutPathChild, -1, false, false,
                                        0, 0,
                                        true, null);
                                    if (iRetCode != 0)
                                    {
                                        errMsg2 = "第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                                        exitFor = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // The stem text is read with GetTextFromParagraph for every question,
                        // sub-questions included, after any snapshot.
                        currQuestion.QuestionMain = GetTextFromParagraph(documentToRecognize, rangeQuestion, true, "【*】");
                        #endregion
                    }
                    // Option marks are matched on their first two characters only, so 【选项A】, 【选项B】
                    // and the like all land here. For a question whose type text lacks 选择, the
                    // option is skipped with no file and no letter.
                    if (0 == string.CompareOrdinal(strMarkType, 0, DsQuestionTypeName.QuestionOptionName, 0, 2))       // 【选项A】,【选项B】....
                    {
                        complexFlag = false;
                        //仅仅选择题才进行截图处理
                        if(currQuestion.QuestionType.IndexOf("选择")==-1)
                        {
                            continue;
                        }
                        // The first option is located by scanning documentToRecognize's paragraphs
                        // for one that holds the whole mark. The scan stops early once a paragraph
                        // starts past the mark's end.
                        if (null == paraStart)
                        {
                            int paraIndex       = 0;
                            foreach (Word.Paragraph para in documentToRecognize.Paragraphs)
                            {
                                // paraIndex++ compares the old index, so a match in zero-based
                                // paragraph k sets firstParaIndex to k + 1, and later scans skip
                                // paragraphs 0 to k. For example, a match in paragraph 5 makes the
                                // next scan begin at paragraph 6.
                                if (paraIndex++ >= firstParaIndex)
                                {
                                    if (xx.PositionStart >= para.Range.Start && xx.PositionEnd <= para.Range.End)
                                    {
                                        firstParaIndex  = paraIndex;
                                        paraStart       = para;
                                        break;
                                    }
                                    else if (para.Range.Start > xx.PositionEnd)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A mark wholly inside the previous option's paragraph sets
                            // complexFlag. Otherwise the scan resumes after that paragraph, and
                            // there only the mark's start has to fall inside a paragraph.
                            if (xx.PositionStart >= paraStart.Range.Start && xx.PositionEnd <= paraStart.Range.End)
                            {
                                complexFlag = true;       // 在同一选项
                            }
                            else
                            {
                                int paraIndex       = 0;
                                foreach (Word.Paragraph para in documentToRecognize.Paragraphs)
                                {
                                    if (paraIndex++ >= firstParaIndex)
                                    {
                                        if (xx.PositionStart >= para.Range.Start && xx.PositionStart <= para.Range.End)
                                        {
                                            firstParaIndex  = paraIndex;
                                            paraStart       = para;
                                            break;
                                        }
                                        else if (para.Range.Start > xx.PositionEnd)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // 处理题目
                        if (bComplexStatus)
                        {
                            // File names carry the sub-question number and the option's 1-based
                            // place. In a group, the second option of sub-question 3 is
                            // _OPTION_3_2; a standalone question uses 1 as the sub-question
                            // number, as in _OPTION_1_2. Each name gets a .doc and a .png path.
                            MultiSubQuestion currQuestionFather = (MultiSubQuestion)regconizeResult.Questions[regconizeResult.Questions.Count - 1];
                            strFileOutPath  = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + "_OPTION_" + currQuestionFather.LstQuestions.Count
                                + "_" + (currQuestionFather.LstQuestions[currQuestionFather.LstQuestions.Count - 1].LstOptions.Count + 1);
                            strFileOutPathChild = strFileOutPath + ".png";
                            strFileOutPath += ".doc";
                        }
                        else
                        {
                            strFileOutPath      = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + "_OPTION_1_" + (currQuestion.LstOptions.Count + 1);
                            strFileOutPathChild = strFileOutPath + ".png";
                            strFileOutPath += ".doc";
                        }

                        //复杂题中的选项，先复制到题目文档
                        if (bComplexStatus)
                        {
                            // Group options also go to SnapWord with docComplexOnlyQuestion,
                            // complexFlag and wordUsedApp before the per-option files are written.
                            // A failure in either call ends the loop.
                            iRetCode    = SnapWord(rangeQuestion, docComplexOnlyQuestion, null, null,
                                -1, false, false, 0, 0, complexFlag, wordUsedApp);
                            if (iRetCode != 0)
                            {
                                errMsg2 = "处理第 " + iQuestionCount + "题 " + "选项信息时出错";
                                exitFor = true;
                                break;
                            }
                        }

                        iRetCode = SnapWord(rangeQuestion, null, strFileOutPath, strFileOutPathChild, -1, false, false, 0, 0, true, null);
                        if (iRetCode != 0)
                        {
                            errMsg2 = "处理第 " + iQuestionCount + "题 " + "选项信息时出错";
                            exitFor = true;
                            break;
                        }
                        //End
                        QuestionOption newOption = new QuestionOption();
                        // The letter is the character 65 + iPicture, so the first option is A and
                        // the third, with iPicture 2, is C. The option content is left empty.
                        newOption.OptionMark = Convert.ToChar(65 + iPicture).ToString();
                        newOption.OptionContent = string.Empty;
                        currQuestion.LstOptions.Add(newOption);
                        iPicture++;
                    }
                    // Answer files are _ANSWER.doc and .png in the question folder. In a group,
                    // the text goes to the current sub-question (type 1) or to the parent, with
                    // CR, vertical tab and tab removed and trimmed again.
                    if (0 == string.CompareOrdinal(strMarkType, DsQuestionTypeName.QuestionAnswerName))        // 【答案】
                    {
                        #region //自动化调用外观截图
                        strFileOutPath = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + "_ANSWER.doc";
                        strFileOutPathChild = tempDirRoot + QuestionId + "\\" + strQuestionId + "\\" + strQuestionId + "_ANSWER.png";
                        if (bComplexStatus)
                        {
                            MultiSubQuestion currQuestionFather = (MultiSubQuestion)regconizeResult.Questions[regconizeResult.Questions.Count - 1];
                            if (currQuestion.BaseQuestionType == 1)
                            {
                                #region 取消换行截图
                                currQuestion.QuestionAnswer = GetTextFromParagraph(documentToRecognize, rangeQuestion, true, "【*】").Trim();
                                currQuestion.QuestionAnswer = currQuestion.QuestionAnswer.Replace("\r", "").Replace("\v", "").Replace("\t", "").Trim();
                                #endregion
                            }
                            else
                            {
                                #region 取消换行截图
                                currQuestionFather.QuestionAnswer = GetTextFromParagraph(documentToRecognize, rangeQuestion, true, "【*】").Trim();
                                currQuestionFather.QuestionAnswer = currQuestionFather.QuestionAnswer.Replace("\r", "").Replace("\v", "").Replace("\t", "").Trim();
                                #endregion
                            }

                            // In a group, the snapshot goes to docComplexQuestionAnswer with the
                            // current sub-question count. The seventh SnapWord argument follows
                            // objective, which was set from the parent's type.
                            if (objective)
                            {
                                iRetCode = SnapWord(rangeQuestion, docComplexQuestionAnswer, strFileOutPath, strFileOutPathChild, -1, false, true,
                                    currQuestionFather.LstQuestions.Count, 0, true, null);
                            }
                            else
                            {
                                iRetCode = SnapWord(rangeQuestion, docComplexQuestionAnswer, strFileOutPath, strFileOutPathChild, -1, false, false,
                                    currQuestionFather.LstQuestions.Count, 0, true, null);
                            }
                            if (iRetCode != 0)
                            {
                                errMsg2 = "处理第 " + iQuestionCount + "题 " + "答案信息时出错";
                                exitFor = true;
                                break;
                            }
                        }
                        else
                        {
                            #region 取消换行截图

                            // Outside a group only CR and tab are removed from the answer text,
                            // and the trim runs before the replacements rather than after.
                            currQuestion.QuestionAnswer = GetTextFromParagraph(documentToRecognize, rangeQuestion, true, "【*】").Trim();
                            currQuestion.QuestionAnswer = currQuestion.QuestionAnswer.Replace("\r", "").Replace("\t", "");

                            #endregion

                            //match strFileOutPathChild
                            if ((currQuestion.QuestionType.IndexOf("选择") != -1 || currQuestion.QuestionType.IndexOf("判断") != -1))
                            {
                                //option matched
                                if (currQuestion.LstOptions.Count != 0)
                                {
                                    iRetCode = SnapWord(rangeQuestion, null, strFileOutPath, strFileOutPathChild, -1, false, true, 0, 0, true, null);
                                }
                                else
                                {
                                    //没有【选项】时，提前进行截图处理
                                    iRetCode = SnapWord(rangeQuestion, null, strFileOutPath, strFileOutPathChild, -1, false, false, 0, 0, true, wordUsedApp);
                                }
                                if (iRetCode != 0)
                                {
                                    errMsg2 = "处理第 " + iQuestionCount + "题 " + "答案信息时出错";
                                    exitFor = true;
                                    break;
                                }
                                //大小写处理
                                currQuestion.QuestionAnswer                  = currQuestion.QuestionAnswer.ToUpper();
                            }
                            else
                            {
                                iRetCode = SnapWord(rangeQuestion, null, strFileOutPath, strFileOutPathChild, -1, false, false, 0, 0, true, wordUsedApp);
                                if (iRetCode != 0)
                                {
                                    errMsg2 = "处理第 " + iQuestionCount + "题 " + "答案信息时出错";
                                    exitFor = true;
                                    break;
                                }
                            }
                        }
                        #endregion
                    }
                    // While a group is open, difficulty text always goes to the parent, never to a
                    // sub-question; CR, vertical tab and tab are removed in both cases.
                    if (0 == string.CompareOrdinal(strMarkType, DsQuestionTypeName.QuestionDifficultyName))        // 【难度】
                    {
                        if (bComplexStatus)
                        {
                            MultiSubQuestion currQuestionFather = (MultiSubQuestion)regconizeResult.Questions[regconizeResult.Questions.Count - 1];

                            #region 取消换行截图
                            currQuestionFather.QuestionDifficulty = GetTextFromParagraph(documentToRecognize, rangeQuestion, true, "【*】").Trim();
                            currQuestionFather.QuestionDifficulty = currQuestionFather.QuestionDifficulty.Replace("\r", "").Replace("\v", "").Replace("\t", "").Trim();
                            #endregion
                        }
                        else
                        {
                            #region 取消换行截图
                            currQuestion.QuestionDifficulty = GetTextFromParagraph(documentToRecognize, rangeQuestion, true, "【*】").Trim();
                            currQuestion.QuestionDifficulty = currQuestion.QuestionDifficulty.Replace("\r", "").Replace("\v", "").Replace("\t", "").Trim();
                            #endregion
                        }
                    }
                    // Knowledge text goes to the current sub-question when there is one, otherwise
                    // to the parent. The parent also takes KnowledgeIds at its top-level index
                    // unless UseForFuZhong is set. A standalone question follows the parent's
                    // rule.
                    if (0 == string.CompareOrdinal(strMarkType, DsQuestionTypeName.QuestionKnowledgeName))  // 【知识点】
                    {
                        if (bComplexStatus)
                        {
                            if (currQuestion.BaseQuestionType == 1)
                            {
                                #region 取消换行截图
                                currQuestion.QuestionKnowledge = GetTextFromParagraph(documentToRecognize, rangeQuestion, true, "【*】").Trim();
                                currQuestion.QuestionKnowledge = currQuestion.QuestionKnowledge.Replace("\r", "").Replace("\v", "").Replace("\t", "").Trim();
                                #endregion
                            }
                            else
                            {
                                MultiSubQuestion currQuestionFather = (MultiSubQuestion)regconizeResult.Questions[regconizeResult.Questions.Count - 1];
                                #region 取消换行截图
                                currQuestionFather.QuestionKnowledge = GetTextFromParagraph(documentToRecognize, rangeQuestion, true, "【*】").Trim();
                                currQuestionFather.QuestionKnowledge = currQuestionFather.QuestionKnowledge.Replace("\r", "").Replace("\v", "").Replace("\t", "").Trim();
                                #endregion

                                if (Globals.ThisAddIn.UseForFuZhong)
                                {
                                    //获取知识点信息显示为待选择
                                }
                                else
                                {
                                    currQuestionFather.QuestionKnowledgeIds = KnowledgeIds[regconizeResult.Questions.Count - 1];
                                }
                            }
                        }
                        else
                        {
                            #region 取消换行截图
                            currQuestion.QuestionKnowledge = GetTextFromParagraph(documentToRecognize, rangeQuestion, true, "【*】").Trim();
                            currQuestion.QuestionKnowledge = currQuestion.QuestionKnowledge.Replace("\r", "").Replace("\u000B", "").Replace("\t", "").Trim();
                            #endregion

                            if (Globals.ThisAddIn.UseForFuZhong)
                            {
                                //获取知识点信息显示为待选择
                            }
                            else
                            {
                                currQuestion.QuestionKnowledgeIds = KnowledgeIds[regconizeResult.Questions.Count - 1];
                            }
                        }
                    }
                    // Analysis files are _ANALYZE.doc and .png. In a group, the text goes to the
                    // sub-question or the parent, and the snapshot goes to
                    // docComplexQuestionResolve with the sub-question count. A standalone question
                    // writes both files directly.
                    if (0 == string.CompareOrdinal(strMarkType, DsQuestionTypeName.QuestionResolveName))      // 【解析】
                    {
                        #region //自动化解析截图
                        strFileOutPath = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + "_ANALYZE.doc";
                        //解析试题输出图片
                        strFileOutPathChild = tempDirRoot + QuestionId + "\\" + strQuestionId + "\\" + strQuestionId + "_ANALYZE.png";

                        if (bComplexStatus)
                        {
                            MultiSubQuestion currQuestionFather = (MultiSubQuestion)regconizeResult.Questions[regconizeResult.Questions.Count - 1];
                            #region 取消换行截图
                            if (currQuestion.BaseQuestionType == 1)
                            {
                                currQuestion.QuestionResolvation      = GetTextFromParagraph(documentToRecognize, rangeQuestion, true, "【*】").Trim();
                                currQuestion.QuestionResolvation      = currQuestion.QuestionResolvation.Replace("\r", "").Replace("\v", "").Replace("\t", "").Trim();
                            }
                            else
                            {
                                currQuestionFather.QuestionResolvation
                                                                    = GetTextFromParagraph(documentToRecognize, rangeQuestion, true, "【*】").Trim();
                                currQuestionFather.QuestionResolvation
                                                                    = currQuestionFather.QuestionResolvation.Replace("\r", "").Replace("\v", "").Replace("\t", "").Trim();
                            }
                            #endregion

                            iRetCode = SnapWord(rangeQuestion, docComplexQuestionResolve, strFileOutPath, strFileOutPathChild, -1, false, false, currQuestionFather.LstQuestions.Count, 0, true, null);

                            if (iRetCode != 0)
                            {
                                errMsg2 = "处理第 " + iQuestionCount + "题 " + "解析信息时出错";
                                exitFor = true;
                                break;
                            }
                        }
                        else
                        {
                            #region 取消换行截图
                            currQuestion.QuestionResolvation      = GetTextFromParagraph(documentToRecognize, rangeQuestion, true, "【*】").Trim();
                            currQuestion.QuestionResolvation      = currQuestion.QuestionResolvation.Replace("\r", "").Replace("\t", "");
                            #endregion

                            iRetCode = SnapWord(rangeQuestion, null, strFileOutPath, strFileOutPathChild, -1, false, false, 0, 0, true, null);
                            if (iRetCode != 0)
                            {
                                errMsg2 = "处理第 " + iQuestionCount + "题 " + "解析信息时出错";
                                exitFor = true;
                                break;
                            }
                        }
                        #endregion
                    }
                    // A 【选择】 mark reads the last top-level question as a MultiSubQuestion. A new
                    // sub-question is created only inside a cloze or reading group, where
                    // iComplexType is 1 or 2.
                    if (0 == string.CompareOrdinal(strMarkType, DsQuestionTypeName.QuestionChoiceName))         // 【选择】
                    {
                        MultiSubQuestion currQuestionFather = (MultiSubQuestion)regconizeResult.Questions[regconizeResult.Questions.Count - 1];
                        // Each 【选择】 in a cloze or reading group makes a new choice sub-question
                        // that shares the parent's ID.
                        if (bComplexStatus && 0 != iComplexType)
                        {
                            //创建新的子试题
                            currQuestion                                = new BaseQuestion();
                            currQuestion.QuestionType                   = "选择题";//选择题
                            currQuestionFather.LstQuestions.Add((BaseQuestion)currQuestion);
                            currQuestion.IsComplex                      = true;
                            currQuestion.BaseQuestionType               = 1;
                            currQuestion.QuestionTypeMap                = Globals.ThisAddIn.QuestionTypeMap;

                            iPicture                                    = 0;
                            currQuestion.QuestionId                     = strQuestionId;
                            currQuestion.QuestionPath                   = tempDirRoot + QuestionId + @"\";

                            // For a cloze group, a new left-aligned paragraph numbered with the
                            // sub-question count is appended to docComplexQuestion, so the third
                            // blank writes "3.".
                            if (currQuestionFather.QuestionType.IndexOf("完形填空") != -1)
                            {
                                currQuestion.QuestionMain               = string.Empty;
                                docComplexQuestion.Paragraphs.Add(ref oMissing);
                                docComplexQuestion.Paragraphs[docComplexQuestion.Paragraphs.Count].Range.InsertAfter(currQuestionFather.LstQuestions.Count + ".");
                                docComplexQuestion.Paragraphs[docComplexQuestion.Paragraphs.Count].Range.ParagraphFormat.Alignment = Word.WdParagraphAlignment.wdAlignParagraphLeft;
                            }
                        }
                    }
                }
                            
                // A failure inside the mark loop becomes code 4 here and leaves the do-while at
                // once, so the final flush is skipped.
                if (exitFor)      // 循环退出，发生异常的情况
                {
                    iRetCode        = 4;        // 置返回代码
                    errMsg          = errMsg2;   // 置错误信息
                    break;
                }

                //保存
                if (null != currQuestion && null != docGenerateDocx && null != docuDealQuestion)
                {
                    //save - question
                    lPosQuestionEnd = documentToRecognize.Content.End;
                    // The last pending question has no following 【题型】 mark, so its area runs to
                    // the end of documentToRecognize. It is written out here with the
                    // basic-question steps.
                    object start = lPosQuestionStart;//试题区域的截图
                    object end = lPosQuestionEnd;//试题区域的截图
                    rangeQuestionId = documentToRecognize.Range(ref start, ref end);

                    iRetCode2 = SnapWord(rangeQuestionId, docGenerateDocx, null, null, -2, false, false, 0, 0, true, null);
                    if (iRetCode2 != 0)
                    {
                        errMsg2 = "处理第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                        exitFor = true;
                        // A break here leaves the do-while, and the check after it reports code 4
                        // with errMsg2.
                        break;
                    }
                    strFileOutPath = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + "_ALL.doc";//保存试题用
                    if (0 != CopyDocToDoc(docuDealQuestion, docGenerateDocx, ""))        // 格式整理的文件
                    {
                        errMsg2 = "第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                        exitFor = true;
                        break;
                    }
                    // 格式化试题文件
                    if (0 != GenerateBasicQuestion(wordUsedApp, ref docuDealQuestion, ref errMsg))
                    {
                        errMsg2 = "第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                        exitFor = true;
                        break;
                    }

                    object objSaveAsFilePath = strFileOutPath;
                    object objLockComments = Missing.Value;
                    object objPassWord = Missing.Value;
                    object objAddToRecentFiles = Missing.Value;
                    object objWritePassword = Missing.Value;
                    object objReadOnlyRecommended = Missing.Value;
                    object objEmbedTrueTypeFonts = Missing.Value;
                    object objSaveNativePictureFormat = Missing.Value;
                    object objSaveFormsData = Missing.Value;
                    object objSaveAsAOCELetter = Missing.Value;
                    object objEncoding = Missing.Value;
                    object objInsertLineBreaks = Missing.Value;
                    object objAllowSubstitutions = Missing.Value;
                    object objLineEnding = Missing.Value;
                    object objAddBiDiMarks = Missing.Value;
                    object saveFormatAs2 = Missing.Value;

                    docuDealQuestion.SaveAs(ref objSaveAsFilePath, ref saveFormatAs2, ref objLockComments,
                                        ref objPassWord, ref objAddToRecentFiles, ref objWritePassword,
                                        ref objReadOnlyRecommended, ref objEmbedTrueTypeFonts,
                                        ref objSaveNativePictureFormat, ref objSaveFormsData,
                                        ref objSaveAsAOCELetter, ref objEncoding, ref objInsertLineBreaks,
                                        ref objAllowSubstitutions, ref objLineEnding, ref objAddBiDiMarks);

                    #region //保存试题查重用到的md5
                    // As in the in-loop flush, this question's MD5 is stored on it and appended to
                    // LstQuesNewUniqueMd5s.
                    DocumentMd5Util util = new DocumentMd5Util();
                    // 保存文件
                    string newUniqueMd5 = util.GetContentMd5(docuDealQuestion, wordUsedApp);
                    currQuestion.ExistCheckMd5NewUnique = newUniqueMd5;
                    LstQuesNewUniqueMd5s.Add(newUniqueMd5);
                    #endregion 

                    //save as pdf
                    string strPdfFileOutPath = strFileOutPath.Substring(0, strFileOutPath.LastIndexOf(".")) + ".pdf";
                    object oMissingPdf = Missing.Value;
                    docuDealQuestion.ExportAsFixedFormat(strPdfFileOutPath, Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF, false, Word.WdExportOptimizeFor.wdExportOptimizeForPrint, Word.WdExportRange.wdExportAllDocument, 1, 1, Word.WdExportItem.wdExportDocumentContent, false, true, Word.WdExportCreateBookmarks.wdExportCreateNoBookmarks, true, true, false, ref oMissingPdf);
                    #region 当前处理情况截图--触发
                    if (_groupItemsWorkSnap != null)
                    {
                        _groupItemsWorkSnap.QueueWorkItem(_cbSnapDetail, strPdfFileOutPath);
                    }
                    #endregion
                    // 设置题干文件
                    strFileOutPath = tempDirRoot + QuestionId + @"\" + strQuestionId + @"\" + strQuestionId + "_QUESTION.doc";
                    if (0 != GenerateQuestion(wordUsedApp, ref docuDealQuestion, ref errMsg))
                    {
                        errMsg2 = "第 " + iQuestionCount + "题 " + "生成试题文件时发生异常";
                        exitFor = true;
                        break;
                    }

                    objSaveAsFilePath = strFileOutPath;
                    objLockComments = Missing.Value;
                    objPassWord = Missing.Value;
                    objAddToRecentFiles = Missing.Value;
                    objWritePassword = Missing.Value;
                    objReadOnlyRecommended = Missing.Value;
                    objEmbedTrueTypeFonts = Missing.Value;
                    objSaveNativePictureFormat = Missing.Value;
                    objSaveFormsData = Missing.Value;
                    objSaveAsAOCELetter = Missing.Value;
                    objEncoding = Missing.Value;
                    objInsertLineBreaks = Missing.Value;
                    objAllowSubstitutions = Missing.Value;
                    objLineEnding = Missing.Value;
                    objAddBiDiMarks = Missing.Value;

                    docuDealQuestion.SaveAs(ref objSaveAsFilePath, ref saveFormatAs2, ref objLockComments,
                                        ref objPassWord, ref objAddToRecentFiles, ref objWritePassword,
                                        ref objReadOnlyRecommended, ref objEmbedTrueTypeFonts,
                                        ref objSaveNativePictureFormat, ref objSaveFormsData,
                                        ref objSaveAsAOCELetter, ref objEncoding, ref objInsertLineBreaks,
                                        ref objAllowSubstitutions, ref objLineEnding, ref objAddBiDiMarks);
                    //save as pdf
                    strPdfFileOutPath = strFileOutPath.Substring(0, strFileOutPath.LastIndexOf(".")) + ".pdf";
                    oMissingPdf = Missing.Value;
                    docuDealQuestion.ExportAsFixedFormat(strPdfFileOutPath, Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF, false, Word.WdExportOptimizeFor.wdExportOptimizeForPrint, Word.WdExportRange.wdExportAllDocument, 1, 1, Word.WdExportItem.wdExportDocumentContent, false, true, Word.WdExportCreateBookmarks.wdExportCreateNoBookmarks, true, true, false, ref oMissingPdf);
                    #region 当前处理情况截图--触发
                    if (_groupItemsWorkSnap != null)
                    {
                        _groupItemsWorkSnap.QueueWorkItem(_cbSnapDetail, strPdfFileOutPath);
                    }
                    #endregion

                    //清理
                    docGenerateDocx.Save();
                    // Unlike the in-loop flushes, both working documents are closed directly and
                    // set to null here. The close requests queued in the finally block therefore
                    // carry null for them.
                    docuDealQuestion.Save();
                    object missing = System.Reflection.Missing.Value;
                    ((Word._Document)docGenerateDocx).Close(ref missing, ref missing, ref missing);
                    object missing2 = System.Reflection.Missing.Value;
                    ((Word._Document)docuDealQuestion).Close(ref missing2, ref missing2, ref missing2);
                    docGenerateDocx = null;
                    docuDealQuestion = null;
                    currQuestion = null;

                    //立即刷新相关变量
                    if (showProgress && !bComplexStatus)
                    {
                        procShowProgress(QuestionIds.Count * 3, 1);
                    }
                }

                // Reaching this point ends the pass with SetResult(true); every break above
                // bypasses this call.
                regconizeResult.SetResult(true);
                #endregion
                            
            }while(!regconizeResult.RegconizeSucc);

            // A nonzero iRetCode2 or a set exitFor becomes code 4 with errMsg2. A 6 in iRetCode2
            // is logged as a PDF add-in problem, any other failure logs its message, and a clean
            // run logs completion.
            if (0 != iRetCode2 || exitFor)
            {
                iRetCode            = 4;
                errMsg              = errMsg2;
                if (iRetCode2       == 6)
                {
                    InfoLog.write("pdf加载项异常", true);
                }
                else
                {
                    InfoLog.write(errMsg2, true);
                }
            }
            else
            {
                InfoLog.write("试题解析完成！", true);
            }
            }
            catch (Exception ex)
            {
                // An exception whose message contains "pdf", in any case, gives code 6, and all
                // others give 4. The message becomes errMsg, and exitFor is set so the finally
                // block selects the failing question.
                if (ex.Message.IndexOf("pdf", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    iRetCode = 6;
                }
                else
                {
                    iRetCode = 4;
                }
                errMsg = ex.Message;
                exitFor = true;
            }
            finally
            {
                //选中出错的试题
                if (exitFor && iSectionAreaEnd != iSectionArea)
                {
                    // On failure, the content range of the last top-level 【题型】 mark is selected in
                    // documentToRecognize. The -1/-1 start values skip this when no question had
                    // begun.
                    object selectStart = iSectionArea;
                    object selectEnd = iSectionAreaEnd;
                    documentToRecognize.Range(ref selectStart, ref selectEnd).Select();
                }
                StopWatch.Restart();

                // Close requests are queued for all eight scratch document variables with whatever
                // value each holds now, null included. Nothing here waits for the queue, so the
                // closes may still be running when the method returns.
                DocumentInfo documentInfoClose = null;

                documentInfoClose = new DocumentInfo()
                {
                    Document = docuDealQuestion,
                    Operation = EnumDocumentOperation.OperationClose
                };
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, documentInfoClose);

                documentInfoClose = new DocumentInfo()
                {
                    Document = docGenerateDocx,
                    Operation = EnumDocumentOperation.OperationClose
                };
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, documentInfoClose);

                documentInfoClose = new DocumentInfo()
                {
                    Document = docComplexQuestion,
                    Operation = EnumDocumentOperation.OperationClose
                };
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, documentInfoClose);

                documentInfoClose = new DocumentInfo()
                {
                    Document = docComplexOnlyQuestion,
                    Operation = EnumDocumentOperation.OperationClose
                };
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, documentInfoClose);

                documentInfoClose = new DocumentInfo()
                {
                    Document = docComplexQuestionAnswer,
                    Operation = EnumDocumentOperation.OperationClose
                };
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, documentInfoClose);

                documentInfoClose = new DocumentInfo()
                {
                    Document = docComplexQuestionResolve,
                    Operation = EnumDocumentOperation.OperationClose
                };
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, documentInfoClose);

                documentInfoClose = new DocumentInfo()
                {
                    Document = docuGlobalUse,
                    Operation = EnumDocumentOperation.OperationClose
                };
                // docuGlobalUse is the shared field filled by the read-back, so it is closed
                // together with the locals.
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, documentInfoClose);

                //free temp objects
                documentInfoClose = new DocumentInfo()
                {
                    Document = docSnap,
                    Operation = EnumDocumentOperation.OperationClose
                };
                _groupItemsOpDocument.QueueWorkItem(_cbSnapOpDocument, documentInfoClose);
                StopWatch.Stop();
            }

            // The end log uses the same rule as the start log: the supplied delegate, or
            // ProcWriteLog when none is passed.
            if (writeLog)
            {
                if (null != procWriteLog)
                {
                    procWriteLog("RecognizeQuestion End");
                }
                else
                {
                    ProcWriteLog("RecognizeQuestion End");
                }
            }

            // Returns 0 on success, 4 for check, step or general failures, and 6 when an exception
            // message mentions pdf. regconizeResult, lstMarkInfos and errMsg come back through
            // their ref parameters.
            return iRetCode;
        }
    }
}
