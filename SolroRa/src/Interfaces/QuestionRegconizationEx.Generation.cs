/*
 * Part of the question-recognition class that turns marked Word questions into outputs. It has
 * worker procedures that render a question's PDF to a trimmed, transparent PNG, open or close Word
 * copies, and upload files to OSS with retries. It also has three routines that rewrite a Word
 * document by its 【...】 marks: each collects the marks with RecognizeMarkRange and edits mostly
 * from the last mark to the first. The workers take one untyped argument, log their errors and
 * return null. Upload workers share ErrorOccursWhileUsingOssUpload, so once one upload gives up,
 * later upload calls are skipped.
 */
namespace SolroRa.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.IO;
    using Microsoft.Office.Interop.Word;
    using SolroRa.Entities;
    using PdfToImage;
    using System.Drawing;
    using SolroRa.Utillity;
    using SolroRa.Utils;

    public partial class QuestionRegconizationEx
    {
        #region 多线程处理

        /// <summary>
        /// 处理Pdf转Png
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public object WorkerThreadSnapDetailProc(object obj)
        {
            //传入的参数为某一道题Pdf临时文件的路径
            string pdfPath = obj as string;
            // Colors handed to the blank-area trim below: opaque white and fully transparent
            // black.
            Color[] miss = new Color[] { Color.FromArgb(255, 255, 255, 255), 
		    Color.FromArgb(0, 0, 0, 0) };
            try
            {
                if (pdfPath == null)
                {
                    throw new Exception("pdfPath is null！");
                }
                // Both checks throw, so the general catch logs the failure and reports it through
                // deleSnapWordFail.
                if (!File.Exists(pdfPath))
                {
                    throw new Exception("pdf not exists: " + pdfPath);
                }

                string tempImagePath = string.Empty;

                //这里是在pdf文档路径后加一层目录路径，这只是为了分割图片便于后续组装大图
                tempImagePath = pdfPath.Substring(0, pdfPath.LastIndexOf(@"\"));
                // Goes up two folders from the PDF and appends a new GUID folder, so each run
                // writes into its own image folder. For example, C:\w\q\1.pdf gives C:\w\<guid>\.
                // A path with fewer than two backslashes makes Substring throw.
                tempImagePath = tempImagePath.Substring(0, tempImagePath.LastIndexOf(@"\"));
                tempImagePath = tempImagePath + @"\" + Guid.NewGuid().ToString() + @"\";
                FileHelper.CreateDirPath(tempImagePath);
                //将pdf转成jpg
                if (ConvertSingleImage(pdfPath, tempImagePath) != 0)
                {
                    // ConvertSingleImage returns 0 only on success; any other code ends this
                    // question as a failure.
                    InfoLog.write("截图失败: " + pdfPath);
                    throw new Exception("Pdf2Image Failed: " + pdfPath);
                }

                #region 合并图片并清除空白

                // Every file found in the GUID folder is treated as a strip of this question,
                // since the folder name is a new GUID for this run.
                string[] dir = Directory.GetFiles(tempImagePath);
                if (dir.Length == 0)
                {
                    throw new Exception("截图失败！");
                }
                List<string> tempFiles = new List<string>();
                foreach (string t in dir)
                {
                    tempFiles.Add(t);
                }
                // Strips are stacked top to bottom in the sorted order of their file paths.
                tempFiles.Sort();

                ImageSnapInfo imageSnapInfo;
                int imageSnapTempCount = tempFiles.Count;
                Bitmap bmpSnap = null;
                // A single strip is only resized within the 720 and 1024 bounds. Blank-row
                // detection and combining run only for two or more strips.
                if (imageSnapTempCount == 1)  // 只有一栏的时候，不用分割合并处理
                {
                    bmpSnap = ImageUtil.KiResizeImages(new Bitmap(Path.GetFullPath(tempFiles[0])), 720, 1024);
                }
                else
                {
                    #region 多张图片组装一张图

                    string errMsg = string.Empty;
                    // 将多张小段图片合并成题目的剪切图
                    List<ImageSnapInfo> imageSnapInfoList = new List<ImageSnapInfo>();
                    Bitmap bmpResult = null;

                    for (int i = 0; i < imageSnapTempCount; i++)
                    {
                        imageSnapInfo = new ImageSnapInfo();
                        imageSnapInfo.ImagePath = tempFiles[i];
                        // Each strip is resized with the same 720 and 1024 bounds before its
                        // height, width and blank rows are measured, so combining works on the
                        // resized sizes.
                        imageSnapInfo.Bmp = ImageUtil.KiResizeImages(new Bitmap(Path.GetFullPath(tempFiles[i])), 720, 1024);

                        imageSnapInfo.ImageHeight = imageSnapInfo.Bmp.Height;
                        imageSnapInfo.ImageWidth = imageSnapInfo.Bmp.Width;
                        imageSnapInfo.ImageBlankBottomHeight = 0;
                        imageSnapInfo.ImageBlankTopHeight = 0;
                        // 取得图片上下的空白像素信息
                        if (ImageSnapUtil.GetImageBlankInfo(ref imageSnapInfo, ref errMsg, i, imageSnapTempCount) != (int)EnumErrorCode.ErrorSucc)
                        {
                            // The first strip whose blank info fails ends the loop. Only the
                            // strips before it are combined, and the rest are dropped.
                            break;
                        }
                        imageSnapInfoList.Add(imageSnapInfo);
                    }

                    // 根据空白取图片的上下空白大概2行像素范围进行组装
                    if (ImageSnapUtil.CombineImageSnapInfo(imageSnapInfoList, ref bmpResult, ref errMsg, 18) != (int)EnumErrorCode.ErrorSucc)
                    {
                        // Reached when CombineImageSnapInfo, which joins the strips around their
                        // top and bottom blank rows, reports anything but ErrorSucc. Its errMsg
                        // becomes the reported failure.
                        throw new Exception(errMsg);
                    }

                    #endregion
                    // From here both branches share one bitmap, which is trimmed and made
                    // transparent below.
                    bmpSnap = bmpResult;
                }

                // 背景白色边缘清除
                Bitmap bmp = ImageUtil.ClearBlankAreaExWithLock(bmpSnap, miss);
                // The edge trim runs before white is made transparent, so the white borders are
                // still white while being cut. Any white left inside the picture also becomes
                // transparent.
                bmp.MakeTransparent(Color.White);
                // The PNG is written beside the PDF with the same base name, e.g. q.pdf becomes
                // q.png. The dot used is the last one in the whole path.
                bmp.Save(Path.GetFullPath(pdfPath.Substring(0, pdfPath.LastIndexOf(".")) + ".png"));

                // Progress advances by one only for question PDFs, meaning paths containing
                // _QUESTION but not _ONLY_QUESTION, and only when a progress delegate is set.
                if (pdfPath.IndexOf("_QUESTION") != -1 && pdfPath.IndexOf("_ONLY_QUESTION") == -1 && deleUpdateSnapProcess != null)
                {
                    EnumUpdateSnapProcessType type = EnumUpdateSnapProcessType.UpdateSnapIndex;
                    deleUpdateSnapProcess(1, type);
                }
                #endregion
            }
            catch (ThreadAbortException tae)
            {
                // An aborted worker is only logged and is not reported as a failed snapshot.
                InfoLog.write("由pdf转png: " + tae.Message);
            }
            catch (Exception error)
            {
                InfoLog.write(error.Message);
                // Any other failure is logged and then reported with its reason through
                // deleSnapWordFail.
                deleSnapWordFail("由pdf转png失败: " + error.Message);
            }

            // Always returns null; the results are the PNG on disk and the delegate calls.
            return null;
        }

        /// <summary>
        /// 处理Docuemnt的打开与关闭
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public object WorkerThreadOpDocument(object obj)
        {
            try
            {
                // One object carries both the requested operation and the document state. A close
                // relies on the Document stored by an earlier open on the same object.
                DocumentInfo documentInfo = obj as DocumentInfo;
                if (documentInfo == null)
                {
                    throw new Exception("DocumentInfo is null！");
                }
                switch (documentInfo.Operation)
                {
                    case EnumDocumentOperation.OperationOpen:
                        FileHelper.CreateFilePath(documentInfo.DstPath);
                        // A copy is opened instead of the source, so edits never touch the
                        // original file. File.Copy throws if the destination already exists, and
                        // that error is only logged.
                        File.Copy(documentInfo.SrcPath, documentInfo.DstPath);
                        documentInfo.Document = documentInfo.App.Documents.Open(documentInfo.DstPath, Visible: false);
                        // The opened copy is registered in the shared Documents collection under
                        // DocumentDisc.
                        Documents.Add(documentInfo.DocumentDisc, documentInfo.Document);
                        break;
                    case EnumDocumentOperation.OperationClose:
                        if (documentInfo.Document != null)
                        {
                            // Closes without saving changes and clears the reference, so a second
                            // close on the same object does nothing.
                            object saveChange = false;
                            object missObj = System.Reflection.Missing.Value;
                            documentInfo.Document.Close(ref saveChange, ref missObj, ref missObj);
                            documentInfo.Document = null;
                        }
                        break;
                }
            }
            catch (ThreadAbortException tae)
            {
                InfoLog.write("OpDocument: " + tae.Message);
            }
            catch (Exception error)
            {
                // Failures are only logged; the caller gets null either way and has to check
                // Document itself.
                InfoLog.write(error.Message);
            }
            return null;
        }

        /// <summary>
        /// 批量通过OSS接口上传题库
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public object WorkerThreadOssUpload(object obj)
        {
            UploadInfo uploadInfo = obj as UploadInfo;
            string errMsg = string.Empty;
            // Number of attempts per file, read from the add-in settings; the pause between
            // attempts is ReuploadInterval.
            int reuploadLimit = Globals.ThisAddIn.ReuploadLimit; //重传次数限制
            try
            {
                if (uploadInfo == null)
                {
                    throw new Exception("使用多线程Oss上传信息为空！");
                }
                int i = 0;
                // i counts attempts. With a limit of 3, a success on the second try leaves i at 2,
                // while three failures end with i at 4 after the final check, which the test below
                // treats as failure. A limit of 0 makes no attempt and fails at once.
                while (i++ < reuploadLimit)
                {
                    // Once any worker has set ErrorOccursWhileUsingOssUpload, the upload call is
                    // skipped, so the remaining attempts only wait and the file fails.
                    if (!ErrorOccursWhileUsingOssUpload && uploadInfo.OssClient.uploadFile(uploadInfo.SourceObject, uploadInfo.TargetObject, null, ref errMsg, uploadInfo.Signature, uploadInfo.SignatureTime))
                    {
                        break;
                    }
                    // Waits up to ReuploadInterval after each failed attempt, the last one
                    // included. Signalling WaitWhenOssUploadFailed cuts the wait short.
                    WaitWhenOssUploadFailed.WaitOne(Globals.ThisAddIn.ReuploadInterval);
                }
                if (i > reuploadLimit)
                {
                    throw new Exception("上传文件到阿里云出错, sourceObject: " + uploadInfo.SourceObject + "_targetObject: " + uploadInfo.TargetObject + "_errMsg: " + errMsg);
                }

                #region 更新界面进度
                UploadUiAsyncInfo pbInfo = uploadInfo.UiAsyncInfo;
                // The progress update runs only after a successful upload.
                pbInfo.UpdateProgress(pbInfo.Pb, pbInfo.Value, pbInfo.Type);
                #endregion
            }
            catch (Exception error)
            {
                InfoLog.write(error.Message);
                // Any failure here sets the shared flag, which makes every later attempt in every
                // worker skip its upload call.
                ErrorOccursWhileUsingOssUpload = true; //重传失败后，停止传送
            }
            return null;
        }

        #endregion

        #region 生成基本题Word文件

        /// <summary>
        /// 生成基本题Word文件
        /// </summary>
        /// <param name="wordApp"></param>
        /// <param name="dstDoc"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int GenerateBasicQuestion(Microsoft.Office.Interop.Word.Application wordApp, ref Microsoft.Office.Interop.Word.Document dstDoc, ref string errMsg)
        {
            int errCode = 0;

            // 得到标记内容
            List<WordMarkInfo> wordMarkInfo = new List<WordMarkInfo>();
            // Collects every 【...】 mark with its mark and content positions. A failure here
            // returns 4, with errMsg filled by RecognizeMarkRange.
            if (RecognizeMarkRange(wordApp, dstDoc, ref wordMarkInfo, ref errMsg, @"【*】", false, null) != 0)
            {
                return 4;
            }
            int count = wordMarkInfo.Count;
            int m = count;
            try
            {
                // Walks the marks from last to first. When the list is in document order, an edit
                // then only shifts text after the marks still to be handled, so their stored
                // positions stay valid.
                for (; m > 0; m--)
                {
                    object missObj;
                    string str;
                    switch (wordMarkInfo[m - 1].Mark)
                    {
                        // Answer marks and their text are left unchanged.
                        case "答案":
                            break;
                        case "题文":
                            object start = wordMarkInfo[m - 1].MarkPositionStart;
                            object end = wordMarkInfo[m - 1].MarkPositionEnd;
                            object _booleanMissing = System.Reflection.Missing.Value;
                            object _objBenginAt = System.Reflection.Missing.Value;
                            //删除“【题文】”
                            dstDoc.Range(ref start, ref end).Delete(ref _booleanMissing, ref _objBenginAt);

                            // After the 题文 mark is deleted, the empty range at its old start is
                            // used to left-align the paragraph where the question text now begins.
                            start = wordMarkInfo[m-1].MarkPositionStart;
                            end = wordMarkInfo[m-1].MarkPositionStart;
                            dstDoc.Range(ref start, ref end).ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                            break;
                        // Knowledge point, difficulty and question type are removed together with
                        // their content, from the start of the mark to the end of the content.
                        case "知识点":
                        case "难度":
                        case "题型":
                            object pos_start = wordMarkInfo[m-1].MarkPositionStart;
                            object pos_end = wordMarkInfo[m-1].PositionEnd;
                            missObj = System.Reflection.Missing.Value;
                            dstDoc.Range(ref pos_start, ref pos_end).Delete(ref missObj, ref missObj);
                            break;
                        case "解析":
                            object sta = wordMarkInfo[m-1].PositionStart;
                            object eend = wordMarkInfo[m-1].PositionEnd;
                            // Analysis text is tested after tabs and paragraph marks are dropped,
                            // so an analysis holding only blank lines counts as empty.
                            string varText = dstDoc.Range(ref sta, ref eend).Text.Trim().Replace("\t", "").Replace("\r", "");
                            //解析为空，就插入“略”
                            if (string.IsNullOrEmpty(varText))
                            {
                                // An empty analysis gets the placeholder 略 at the start of its
                                // content, and that single inserted character is set to not bold.
                                start = wordMarkInfo[m-1].PositionStart;
                                end = wordMarkInfo[m-1].PositionStart;
                                dstDoc.Range(ref start, ref end).InsertAfter("略");
                                object range_start = wordMarkInfo[m-1].PositionStart;
                                object range_end = wordMarkInfo[m-1].PositionStart + 1;
                                dstDoc.Range(ref range_start, ref range_end).Font.Bold = 0;
                            }
                            break;
                        default:
                            // Any other mark whose name contains 选项 is an option label. It is
                            // unbolded, then the whole mark text is replaced, e.g. 【选项A】 becomes
                            // A.
                            if (wordMarkInfo[m - 1].Mark.IndexOf("选项") != -1)
                            {
                                object point1 = wordMarkInfo[m - 1].MarkPositionStart;
                                object point2 = wordMarkInfo[m - 1].MarkPositionEnd;
                                dstDoc.Range(ref point1, ref point2).Font.Bold = 0;
                                //去除括号，如【选项A】将标记段落替换成：A.
                                str = wordMarkInfo[m - 1].Mark.Replace("选项", "") + ".";
                                object point_start = wordMarkInfo[m - 1].MarkPositionStart;
                                object point_end = wordMarkInfo[m - 1].MarkPositionEnd;
                                dstDoc.Range(ref point_start, ref point_end).Text = str;
                            }
                            break;
                    }
                }
                // All text is turned black once every mark has been handled.
                dstDoc.Content.Font.Color = WdColor.wdColorBlack;
            }
            catch (Exception)
            {
                // Any Word error returns 4 and leaves errMsg unchanged; edits made before the
                // error stay in the document.
                errCode = 4;
            }
            return errCode;
        }
        #endregion

        #region 生成复合题Word文件

        /// <summary>
        /// 生成复合题Word文件
        /// </summary>
        /// <param name="wordApp"></param>
        /// <param name="dstDoc"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int GenerateComplexQuestion(Microsoft.Office.Interop.Word.Application wordApp, ref Microsoft.Office.Interop.Word.Document dstDoc, ref string errMsg)
        {
            int errCode = 0;

            // 得到标记内容
            List<WordMarkInfo> wordMarkInfo = new List<WordMarkInfo>();
            if (RecognizeMarkRange(wordApp, dstDoc, ref wordMarkInfo, ref errMsg, @"【*】", false, null) != 0)
            {
                return 4;
            }
            // Marks are read in four passes. The first detects a cloze question in the first
            // section, the second appends sub-question answers at the end, the third appends their
            // analyses, and the fourth rewrites the marks backwards. Appending happens after the
            // marked text, so it does not move the stored mark positions.
            int count = wordMarkInfo.Count;
            int n = 0;
            int questionIndex = 0; //小题号索引
            int rowIndex = 0; // 最终生成的文本内容的行号
            bool insertedAnswerTag = false;
            bool isCombinationOfAddingQuestion = false; //是否是完形填空
            object missObj = Type.Missing;
            Range Range = null;
            try
            {
                // First pass: only marks before the second 题型 mark are read. If any of their
                // content contains 完形填空, the question counts as cloze, which later puts a line
                // break after each sub-question number.
                for (; n < count; n++)
                {
                    if (wordMarkInfo[n].Mark == "题型")
                    {
                        questionIndex++;
                    }
                    if (questionIndex >= 2)
                    {
                        break;
                    }
                    #region 解析题型文本判断

                    // Searches the content positions, not the mark itself, after stripping
                    // paragraph and line-break characters.
                    object subQuestionStart = wordMarkInfo[n].PositionStart;
                    object subQuestionEnd = wordMarkInfo[n].PositionEnd;
                    string questionContent = dstDoc.Range(ref subQuestionStart, ref subQuestionEnd).Text;
                    questionContent = questionContent.Replace("\r", "").Replace("\v", "").Trim();
                    if (questionContent.IndexOf("完形填空") != -1)
                    {
                        isCombinationOfAddingQuestion = true;
                    }
                    #endregion
                }

                // 处理文档中的【答案】内容
                n = 0;
                // Second pass: the second 题型 mark starts sub-question 1, the third starts
                // sub-question 2, and so on. The number written is questionIndex minus 1.
                questionIndex = 0; //据说为子题数
                insertedAnswerTag = false; //是否已插入“答案”标题
                for (; n < count; n++)
                {
                    if (wordMarkInfo[n].Mark == "题型")
                    {
                        questionIndex++;
                    }
                    else if (questionIndex >= 2 && wordMarkInfo[n].Mark.IndexOf("答案") != -1)
                    {
                        // Only marks containing 答案 that come after the second 题型 are copied. The
                        // 【答案】 heading is added once, before the first of them.
                        if (!insertedAnswerTag)
                        {
                            // 输出答案标题
                            dstDoc.Content.InsertAfter("\r【答案】\r");
                            insertedAnswerTag = true;
                        }
                        // rowIndex records where this entry starts, just before the final
                        // paragraph mark, so the English font can be applied from there to the
                        // end.
                        rowIndex = dstDoc.Content.End - 1;
                        // For example, the answer under the third 题型 mark is written as 2.
                        // followed by its content.
                        dstDoc.Content.InsertAfter((questionIndex - 1).ToString() + ". ");
                        object markPositionStart = wordMarkInfo[n].PositionStart;
                        object markPositionEnd = wordMarkInfo[n].PositionEnd;
                        // The content goes through the clipboard and is pasted over the empty
                        // range before the final paragraph mark. This replaces whatever the
                        // clipboard held.
                        dstDoc.Range(ref markPositionStart, ref markPositionEnd).Copy();

                        object positionStart = dstDoc.Content.End - 1;
                        object end = dstDoc.Content.End;
                        dstDoc.Range(ref positionStart, ref end).Paste();
                        // With the ClearBlankParagraph setting on, blank paragraphs are cleared
                        // and a new paragraph is added, so the next entry starts on its own line.
                        if (Globals.ThisAddIn.ClearBlankParagraph)
                        {
                            if (DocUtils.ClearBlankParagraph(dstDoc, subFormats, @"\r", "\r\r", "\t \r") != 0)
                            {
                                InfoLog.write("去除Word文档空白异常");
                            }
                            missObj = Type.Missing;
                            dstDoc.Paragraphs.Add(ref missObj);
                        }
                        // 将Word文件中的内容设置为英文格式: Times New Roman
                        if (!string.IsNullOrEmpty(ThisAddIn._currentSubject.SubjectName) && ThisAddIn._currentSubject.SubjectName.IndexOf("英语") != -1)
                        {
                            // For subjects whose name contains 英语, the appended entry is set to
                            // Times New Roman at 10.5 pt, not bold.
                            object rangeStart = rowIndex;
                            object rangeEnd = dstDoc.Content.End;
                            Range = dstDoc.Range(ref rangeStart, ref rangeEnd);
                            Range.Font.Name = "Times New Roman";
                            Range.Font.Size = 10.5F;
                            Range.Font.Bold = 0;
                        }
                    }
                }

                // After all answers are in place, the two ClearBlankParagraph overloads run once
                // more over the whole document.
                if (Globals.ThisAddIn.ClearBlankParagraph)
                {
                    if (DocUtils.ClearBlankParagraph(dstDoc, subFormats, @"\r", "\r\r\r", "\t \r")!=0)
                    {
                        InfoLog.write("去除Word文档空白异常");
                    }
                    if (DocUtils.ClearBlankParagraph(dstDoc, @"\r\r")!=0)
                    {
                        InfoLog.write("去除Word文档空白异常");
                    }
                }

                // 处理文档中的【解析】内容
                n = 0;
                // Third pass: repeats the answer pass for marks containing 解析 under a 【解析】
                // heading. The flag is reset so this heading is written even when the answer
                // heading was.
                questionIndex = 0;
                insertedAnswerTag = false;
                for (; n < count; n++)
                {
                    if (wordMarkInfo[n].Mark == "题型")
                    {
                        questionIndex++;
                    }
                    else if (questionIndex >= 2)
                    {
                        if (wordMarkInfo[n].Mark.IndexOf("解析") != -1)
                        {
                            if (!insertedAnswerTag)
                            {
                                //输出解析标题
                                dstDoc.Content.InsertAfter("\r【解析】\r");
                                insertedAnswerTag = true;
                            }
                            // Entries are numbered the same way as the answers, from questionIndex
                            // minus 1.
                            rowIndex = dstDoc.Content.End - 1;
                            dstDoc.Content.InsertAfter((questionIndex - 1).ToString() + ". ");
                            object range_start = null;
                            object range_end = null;
                            range_start = wordMarkInfo[n].PositionStart;
                            range_end = wordMarkInfo[n].PositionEnd;
                            // Copied and pasted through the clipboard, like the answers.
                            dstDoc.Range(ref range_start, ref range_end).Copy();

                            object rowIndexObj = dstDoc.Content.End - 1;
                            object docEndObj = dstDoc.Content.End;
                            dstDoc.Range(ref rowIndexObj, ref docEndObj).Paste();
                            if (Globals.ThisAddIn.ClearBlankParagraph)
                            {
                                if (DocUtils.ClearBlankParagraph(dstDoc, subFormats, @"\r", "\r\r", "\t \r")!=0)
                                {
                                    InfoLog.write("去除Word文档空白异常");
                                }
                                object paragraphMissing = Type.Missing;
                                dstDoc.Paragraphs.Add(ref paragraphMissing);
                            }
                            // 将Word文件中的内容设置为英文格式: Times New Roman
                            if (!string.IsNullOrEmpty(ThisAddIn._currentSubject.SubjectName) && ThisAddIn._currentSubject.SubjectName.IndexOf("英语") != -1)
                            {
                                object analysisRangeStart = rowIndex;
                                object analysisRangeEnd = dstDoc.Content.End;
                                Range = dstDoc.Range(ref analysisRangeStart, ref analysisRangeEnd);
                                Range.Font.Name = "Times New Roman";
                                Range.Font.Size = 10.5F;
                                Range.Font.Bold = 0;
                            }
                        }
                    }
                }

                if (Globals.ThisAddIn.ClearBlankParagraph)
                {
                    if (DocUtils.ClearBlankParagraph(dstDoc, subFormats, @"\r", "\r\r\r", "\t \r")!=0)
                    {
                        InfoLog.write("去除Word文档空白异常");
                    }

                    if (DocUtils.ClearBlankParagraph(dstDoc, @"\r\r")!=0)
                    {
                        InfoLog.write("去除Word文档空白异常");
                    }
                }

                // Final pass, backwards. questionIndex still holds the total number of 题型 marks
                // from the previous pass, so the numbering counts down from the last sub-question.
                n = count;
                int numberedCount = 0;
                for (; n > 0; n--)
                {
                    object typeStart;
                    object typeEnd;
                    switch (wordMarkInfo[n - 1].Mark)
                    {
                        case "题型":
                            // A 题型 mark that is the first mark in the list is deleted along with
                            // its content. Every other 题型 mark is unbolded and replaced, together
                            // with its content, by its sub-question number.
                            if (n == 1)
                            {
                                typeStart = wordMarkInfo[n - 1].MarkPositionStart;
                                typeEnd = wordMarkInfo[n - 1].PositionEnd;
                                dstDoc.Range(ref typeStart, ref typeEnd).Delete(ref missObj, ref missObj);
                            }
                            else
                            {
                                object boldStart = wordMarkInfo[n - 1].MarkPositionStart;
                                object boldEnd = wordMarkInfo[n - 1].PositionEnd;
                                dstDoc.Range(ref boldStart, ref boldEnd).Font.Bold=0;
                                if (!isCombinationOfAddingQuestion)
                                {
                                    object textStart = wordMarkInfo[n - 1].MarkPositionStart;
                                    object textEnd = wordMarkInfo[n - 1].PositionEnd;
                                    // With 4 题型 marks, the last becomes 3., the one before it 2.,
                                    // then 1.; numberedCount grows by one each time.
                                    dstDoc.Range(ref textStart, ref textEnd).Text = (questionIndex - 1 - numberedCount++).ToString() + ". ";
                                }
                                else
                                {
                                    object textWithBreakStart = wordMarkInfo[n - 1].MarkPositionStart;
                                    object textWithBreakEnd = wordMarkInfo[n - 1].PositionEnd;
                                    // Cloze questions get a paragraph break after the number, so
                                    // their text starts on the next line.
                                    dstDoc.Range(ref textWithBreakStart, ref textWithBreakEnd).Text = (questionIndex - 1 - numberedCount++).ToString() + ". \r";
                                }
                            }
                            // The number's paragraph is left-aligned through an empty range at the
                            // mark start.
                            object alignStart = wordMarkInfo[n - 1].MarkPositionStart;
                            object alignEnd = wordMarkInfo[n - 1].MarkPositionStart;
                            dstDoc.Range(ref alignStart, ref alignEnd).ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphLeft;
                            break;
                        // End and question-text marks lose only the bracketed mark; their content
                        // stays.
                        case "结束":
                        case "题文":
                            {
                                object markStart = wordMarkInfo[n - 1].MarkPositionStart;
                                object markEnd = wordMarkInfo[n - 1].MarkPositionEnd;
                                dstDoc.Range(ref markStart, ref markEnd).Delete(ref missObj, ref missObj);
                            }
                            break;
                        // Sub-question number, answer, knowledge point, analysis and difficulty
                        // marks are deleted with their content. The sub-question answers and
                        // analyses were already copied to the end in the earlier passes.
                        case "小题号":
                        case "答案":
                        case "知识点":
                        case "解析":
                        case "难度":
                            #region 清除无用的段落
                            {
                                object markPositionStart = wordMarkInfo[n - 1].MarkPositionStart;
                                object positionEnd = wordMarkInfo[n - 1].PositionEnd;
                                dstDoc.Range(ref markPositionStart, ref positionEnd).Delete(ref missObj, ref missObj);
                            }
                            #endregion
                            break;
                        default:
                            {
                                // Option marks become plain labels such as A., as in
                                // GenerateBasicQuestion.
                                if (wordMarkInfo[n - 1].Mark.IndexOf("选项") != -1)
                                {
                                    object optionMarkStart = wordMarkInfo[n - 1].MarkPositionStart;
                                    object optionMarkEnd = wordMarkInfo[n - 1].MarkPositionEnd;
                                    dstDoc.Range(ref optionMarkStart, ref optionMarkEnd).Font.Bold=0;
                                    string str = wordMarkInfo[n - 1].Mark.Replace("选项", "") + ".";
                                    object optionTextStart = wordMarkInfo[n - 1].MarkPositionStart;
                                    object optionTextEnd = wordMarkInfo[n - 1].MarkPositionEnd;
                                    dstDoc.Range(ref optionTextStart, ref optionTextEnd).Text = str;
                                }
                                break;
                            }
                    }
                }
                dstDoc.Content.Font.Color = WdColor.wdColorBlack;
            }
            catch (Exception exception)
            {
                // The exception message is passed back in errMsg along with code 4.
                errMsg = exception.Message;
                errCode = 4;
            }
            return errCode;
        }

        #endregion

        #region 生成题库

        /// <summary>
        /// 生成题库
        /// </summary>
        /// <param name="wordApp"></param>
        /// <param name="dstDoc"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int GenerateQuestion(Microsoft.Office.Interop.Word.Application wordApp, ref Document dstDoc, ref string errMsg)
        {
            int returnValue = 0;

            // 得到标记内容
            List<WordMarkInfo> wordMarkInfo = new List<WordMarkInfo>();
            // Gets the marks the same way as the other generators, returning 4 if that fails.
            if (RecognizeMarkRange(wordApp, dstDoc, ref wordMarkInfo, ref errMsg, @"【*】", false, null) != 0)
            {
                return 4;
            }
            int count = wordMarkInfo.Count;
            int n = count;
            try
            {
                // Walks backwards and removes each answer and analysis mark together with its
                // content, leaving question text, options and all other marks untouched.
                for (; n > 0; n--)
                {
                    object missObj;
                    switch (wordMarkInfo[n-1].Mark)
                    {
                        case "答案":
                        case "解析":
                            missObj = Type.Missing;
                            object markPositionStart = wordMarkInfo[n-1].MarkPositionStart;
                            object positionEnd = wordMarkInfo[n-1].PositionEnd;
                            dstDoc.Range(ref markPositionStart, ref positionEnd).Delete(ref missObj, ref missObj);
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // Any Word error returns 4; deletions already done remain in the document.
                returnValue = 4;
            }
            return returnValue;
        }

        #endregion

        #region 图片转换

        /// <summary>
        /// Converts one PDF into an output folder with the shared converter. It returns 1 for an
        /// empty argument, 2 when the file is missing, 0 on success, and 4 for a failed conversion
        /// or any exception.
        /// </summary>
        private int ConvertSingleImage(string filename, string outPutPath)
        {
            if (string.IsNullOrEmpty(filename) || string.IsNullOrEmpty(outPutPath))
            {
                return 1;
            }
            if (!File.Exists(filename))
            {
                return 2;
            }
            int returnValue = 4;
            try
            {
                FileHelper.CreateDirPath(outPutPath);
                FileInfo fi = new FileInfo(filename);
                // The output name is the PDF file name plus .png, e.g. q.pdf becomes q.pdf.png
                // inside outPutPath.
                string pngPath = string.Format(@"{0}\{1}{2}", outPutPath, fi.Name, ".png");
                // While that name exists, the current tick count is put before .png. Replace acts
                // on every .png in the whole path, including any in folder names.
                while (File.Exists(pngPath))
                {
                    pngPath = pngPath.Replace(".png", string.Format("{1}{0}", ".png", DateTime.Now.Ticks));
                }
                string parametersUsed = string.Empty;
                // WorkerThreadSnapDetailProc afterwards treats every file in outPutPath as a strip
                // of this question.
                bool convertSuccess = converter.Convert(fi.FullName, pngPath, out parametersUsed);
                InfoLog.write("转换使用Command: " + converter.ParametersUsed);
                if (convertSuccess)
                {
                    returnValue = 0;
                }
            }
            catch (Exception error)
            {
                InfoLog.write(error.Message);
            }
            return returnValue;
        }
        #endregion
    }
}
