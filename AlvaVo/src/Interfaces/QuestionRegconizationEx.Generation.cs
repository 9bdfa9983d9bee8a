/*
 * Turns a question PDF into one PNG and edits generated Word question documents by their
 * recognized marks. The PDF worker renders page images into a new GUID folder, trims and stitches
 * them, makes white transparent and reports through the snap delegates. Two further workers take
 * an untyped argument and return null: one opens a copy of a Word document or closes one without
 * saving, and one uploads to OSS with retries. All upload workers share the
 * ErrorOccursWhileUsingOssUpload flag and the WaitWhenOssUploadFailed handle. The three Generate
 * methods take mark positions from RecognizeMarkRange, rewrite the document from the last mark
 * back, and return 0 or 4.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using Aspose.Words;
using System.Drawing;
using System.Threading;
using PdfToImage;
using Newtonsoft.Json;
using Microsoft.Office.Interop.Word;
using AlvaVo.Utillity;
using AlvaVo.Entities;
using AlvaVo.Utils;
namespace AlvaVo.Interfaces
{
    public partial class QuestionRegconizationEx
    {
        /// <summary>
        /// 从word切图使用
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public object WorkerThreadSnapDetailProc(object obj)
        {
            // The argument must be the PDF path string; any other type becomes null here and is
            // rejected by the first check.
            string pdfPath = obj as string;
            // These two colours, opaque white and fully transparent black, are passed as the
            // excluded colours when blank areas are cleared further down.
            Color[] ColorsExcludes = new Color[] { Color.FromArgb(255, 255, 255, 255), Color.FromArgb(0, 0, 0, 0) };
            try
            {
                if (pdfPath == null)
                {
                    throw new Exception("pdfPath is null！");
                }
                if (!File.Exists(pdfPath))
                {
                    throw new Exception("pdf not exists: " + pdfPath);
                }
                string outputDir = string.Empty;
                // 去掉"_QUESTION.pdf" 截取之前的生成根目录, 在根目录下再生成文件夹
                outputDir = pdfPath.Substring(0, pdfPath.LastIndexOf("\\"));
                // The first cut removes the file name and this one removes its folder, so
                // C:\work\q\a_QUESTION.pdf gives C:\work. A path with fewer than two backslashes
                // makes Substring throw, and the general catch reports that as a failure.
                outputDir = outputDir.Substring(0, outputDir.LastIndexOf("\\"));
                // A new GUID folder per call keeps each conversion's images apart, because every
                // file found in it below is treated as a page of this PDF.
                outputDir = outputDir + "\\" + Guid.NewGuid().ToString() + "\\";
                FileHelper.CreateDirPath(outputDir);
                // ConvertSingleImage returns 0 only when the converter reports success; its codes
                // 1, 2 and 4 all end here as an exception.
                if (ConvertSingleImage(pdfPath, outputDir) != 0)
                {
                    AlvaVo.Utillity.InfoLog.write("截图失败: " + pdfPath, true);
                    throw new Exception("Pdf2Image Failed: " + pdfPath);
                }
                // Every file in the folder is taken as a rendered page of this PDF.
                string[] imgPaths = Directory.GetFiles(outputDir);
                if (imgPaths.Length == 0)
                {
                    throw new Exception("截图失败！");
                }
                List<string> imgFiles = new List<string>();
                foreach (string imgPath in imgPaths)
                {
                    imgFiles.Add(imgPath);
                }
                // Pages are stitched in sorted file-name order.
                imgFiles.Sort();
                int numOfImgs = imgFiles.Count;
                System.Drawing.Bitmap cutBitMap = null;
                System.Drawing.Bitmap resultMap = null;
                // With several pages, each page is scaled and its blank top and bottom measured,
                // and the pages are then combined into one bitmap. A single page is only scaled.
                if (numOfImgs != 1)
                {
                    ImageSnapInfo srcImageSnapInfo;
                    List<ImageSnapInfo> listImageSnapInfo = new List<ImageSnapInfo>();
                    string errMsg = string.Empty;
                    int counts = 0;
                    foreach (string imgPath in imgFiles)
                    {
                        srcImageSnapInfo = new ImageSnapInfo();
                        srcImageSnapInfo.ImagePath = imgPath;
                        srcImageSnapInfo.Bmp = ImageUtil.KiResizeImages(new Bitmap(imgPath), 720, 1024);
                        srcImageSnapInfo.ImageHeight = srcImageSnapInfo.Bmp.Height;
                        srcImageSnapInfo.ImageWidth = srcImageSnapInfo.Bmp.Width;
                        // Both blank heights start at zero and are filled in by GetImageBlankInfo.
                        srcImageSnapInfo.ImageBlankBottomHeight = 0;
                        srcImageSnapInfo.ImageBlankTopHeight = 0;
                        // counts++ passes the zero-based page index with the total. A non-zero
                        // result stops the loop, but the pages gathered so far are still combined.
                        if (ImageSnapUtil.GetImageBlankInfo(ref srcImageSnapInfo, ref errMsg, counts++, numOfImgs) != 0)
                        {
                            break;
                        }
                        else
                        {
                            listImageSnapInfo.Add(srcImageSnapInfo);
                        }
                    }
                    // Combining fails the whole job with the message returned in errMsg.
                    if (ImageSnapUtil.CombineImageSnapInfo(listImageSnapInfo, ref cutBitMap, ref errMsg, 18) != 0)
                    {
                        throw new Exception(errMsg);
                    }
                }
                else
                {
                    cutBitMap = ImageUtil.KiResizeImages(new Bitmap(imgFiles[0]), 720, 1024);
                }
                
                // 不做裁剪， 仅去除空白
                resultMap = ImageUtil.ClearBlankAreaExWithLock(cutBitMap, ColorsExcludes);
                
                // The PNG goes next to the PDF with the extension swapped, so a_QUESTION.pdf is
                // saved as a_QUESTION.png.
                resultMap.MakeTransparent(Color.White);
                resultMap.Save(pdfPath.Substring(0, pdfPath.LastIndexOf(".")) + ".png");
                // 更新截图附件进度条
                if (pdfPath.IndexOf("_QUESTION") != -1 && pdfPath.IndexOf("_ONLY_QUESTION") == -1 && deleUpdateSnapProcess != null)
                {
                    deleUpdateSnapProcess(1, EnumUpdateSnapProcessType.UpdateSnapIndex);
                }
            }
            catch (System.Threading.ThreadAbortException ex)
            {
                // An abort is only logged and the failure delegate is not called. The runtime
                // raises ThreadAbortException again when this catch block ends.
                AlvaVo.Utillity.InfoLog.write("由pdf转png: " + ex.Message, true);
            }
            catch (Exception ex)
            {
                AlvaVo.Utillity.InfoLog.write(ex.Message, true);
                // Every other error is logged and also passed to the snap-failure delegate with a
                // prefixed message.
                deleSnapWordFail("由pdf转png失败: " + ex.Message);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Runs one open or close operation described by a DocumentInfo. Errors are only logged, so
        /// callers must check docInfo.Document to see whether an open succeeded.
        /// </summary>
        public object WorkerThreadOpDocument(object obj)
        {
            try
            {
                DocumentInfo docInfo = obj as DocumentInfo;
                if (docInfo == null)
                {
                    throw new Exception("DocumentInfo is null！");
                }
                switch (docInfo.Operation)
                {
                    case EnumDocumentOperation.OperationOpen:
                        // Word works on a copy at DstPath. File.Copy does not overwrite, so an
                        // existing DstPath throws and the document stays unopened.
                        FileHelper.CreateFilePath(docInfo.DstPath);
                        File.Copy(docInfo.SrcPath, docInfo.DstPath);
                        object dstPath = docInfo.DstPath;
                        // The twelfth argument, false, is Documents.Open's Visible parameter, so
                        // the copy opens without a window.
                        docInfo.Document = docInfo.App.Documents.Open(
                            ref dstPath, ref _missing, ref _missing, ref _missing, ref _missing, ref _missing,
                            ref _missing, ref _missing, ref _missing, ref _missing, ref _missing, false, ref _missing,
                            ref _missing, ref _missing, ref _missing);
                        // The opened document is registered under docInfo.DocumentDisc so that
                        // other code in the class can find it.
                        Documents.Add(docInfo.DocumentDisc, docInfo.Document);
                        break;
                    case EnumDocumentOperation.OperationClose:
                        if (docInfo.Document != null)
                        {
                            // Closing with saveChanges false throws away edits. Setting Document
                            // to null afterwards turns a second close of the same DocumentInfo
                            // into a no-op.
                            object saveChanges = false;
                            object originalFormat = System.Reflection.Missing.Value;
                            object routeDocument = System.Reflection.Missing.Value;
                            ((_Document)docInfo.Document).Close(
                                ref saveChanges, ref originalFormat, ref routeDocument);
                            docInfo.Document = null;
                        }
                       
                        break;
                    default:
                        break;
                }
            }
            catch (System.Threading.ThreadAbortException ex)
            {
                AlvaVo.Utillity.InfoLog.write("OpDocument: " + ex.Message, true);
            }
            catch (Exception ex)
            {
                AlvaVo.Utillity.InfoLog.write(ex.Message, true);
            }
            return null;
        }

        public object WorkerThreadOssUpload(object obj)
        {
            UploadInfo uploadInfo = obj as UploadInfo;
            String errMsg = string.Empty;
            // The retry limit and the wait interval come from the add-in settings when each upload
            // starts.
            int reUploadLimit = Globals.ThisAddIn.ReuploadLimit;    // 获取最大重试次数设定
            try
            {
                if (uploadInfo == null)
                {
                    throw new Exception("使用多线程Oss上传信息为空！");
                }
                int count = 0;
                // count is incremented on every test, so with a limit of 3 the tries run at counts
                // 1 to 3. If all of them fail, the final test leaves count at 4. With a limit of 0
                // nothing is tried, count becomes 1 and the upload is reported as failed.
                while (count ++ < reUploadLimit)
                {
                    // Once any upload has set the shared error flag, && skips uploadFile, so the
                    // loop only waits until the limit is reached and then fails.
                    if (!ErrorOccursWhileUsingOssUpload && uploadInfo.OssClient.uploadFile(uploadInfo.SourceObject, uploadInfo.TargetObject, null, ref errMsg, uploadInfo.Signature, uploadInfo.SignatureTime))
                    {
                        break;
                    }
                    // Waits up to the configured interval, or less if the shared wait handle is
                    // signalled, before the next try.
                    WaitWhenOssUploadFailed.WaitOne(Globals.ThisAddIn.ReuploadInterval);
                }
                // A count above the limit means every try failed, which is reported as a failure.
                if (count > reUploadLimit)
                {
                    throw new Exception("上传文件到阿里云出错, sourceObject: " + uploadInfo.SourceObject
                            + "_targetObject: " + uploadInfo.TargetObject
                            + "_errMsg: " + errMsg);
                }
                UploadUiAsyncInfo uiAsyncInfo = uploadInfo.UiAsyncInfo;
                // The progress bar update runs only after a successful upload, using the values
                // stored with the upload.
                uiAsyncInfo.UpdateProgress(uiAsyncInfo.Pb, uiAsyncInfo.Value, uiAsyncInfo.Type);
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
                // Setting the shared flag makes every other upload worker stop calling uploadFile,
                // as described above.
                ErrorOccursWhileUsingOssUpload = true;
            }

            return null;
        }
        
        /// <summary>
        /// 生成基础题
        /// </summary>
        /// <param name="wordApp"></param>
        /// <param name="dstDoc"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int GenerateBasicQuestion(Microsoft.Office.Interop.Word.Application wordApp, ref Microsoft.Office.Interop.Word.Document dstDoc, ref string errMsg)
        {
            // Returns 0 on success and 4 if mark recognition or any document edit fails. errMsg is
            // set only by RecognizeMarkRange.
            int ret = 0;
            // 识别标识出现的范围
            List<WordMarkInfo> wordMarkInfos = new List<WordMarkInfo>();
            // Fills wordMarkInfos with each mark's name and two character ranges:
            // MarkPositionStart..MarkPositionEnd for the mark itself and
            // PositionStart..PositionEnd for its content.
            if (RecognizeMarkRange(wordApp, dstDoc, ref wordMarkInfos, ref errMsg) != 0)
            {
                return 4;
            }
            int length = wordMarkInfos.Count;
            int i = length;
            try
            {
                // Works from the last mark back to the first, so deleting or rewriting text never
                // shifts the stored positions of marks not yet handled.
                for (; i > 0; i--)
                {
                    switch (wordMarkInfos[i - 1].Mark)
                    {
                        // The answer mark and its content are kept as they are.
                        case "答案":
                            break;
                        case "题文":
                            // For the stem only the mark text is deleted. The paragraph that now
                            // starts at that point is then set to left alignment.
                            dstDoc.Range(wordMarkInfos[i - 1].MarkPositionStart, wordMarkInfos[i - 1].MarkPositionEnd).Delete(ref _missing, ref _missing);
                            dstDoc.Range(wordMarkInfos[i - 1].MarkPositionStart, wordMarkInfos[i - 1].MarkPositionStart).ParagraphFormat.Alignment = Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphLeft;
                            break;
                        case "知识点":
                        case "难度":
                        case "题型":
                            // Knowledge point, difficulty and question type are deleted from the
                            // start of the mark to the end of their content.
                            dstDoc.Range(wordMarkInfos[i - 1].MarkPositionStart, wordMarkInfos[i - 1].PositionEnd).Delete(ref _missing, ref _missing);
                            break;
                        case "解析":
                            {
                                // 解析为空的置为"略"
                                if (string.IsNullOrEmpty(dstDoc.Range(wordMarkInfos[i - 1].PositionStart,
                                    wordMarkInfos[i - 1].PositionEnd).Text.Trim().Replace("\t", "").Replace("\r", "")))
                                {
                                    dstDoc.Range(wordMarkInfos[i - 1].PositionStart,
                                        wordMarkInfos[i - 1].PositionStart).InsertAfter("略");
                                    dstDoc.Range(wordMarkInfos[i - 1].PositionStart,
                                        wordMarkInfos[i - 1].PositionStart + 1).Font.Bold = 0;
                                }
                                break;
                            }
                        default:
                            break;
                    }
                    // Checked after the switch, for any mark containing 选项. For example, the mark
                    // "A选项" is replaced by "A." in non-bold text.
                    if (wordMarkInfos[i - 1].Mark.IndexOf("选项") != -1)
                    {
                        dstDoc.Range(wordMarkInfos[i - 1].MarkPositionStart, wordMarkInfos[i - 1].MarkPositionEnd).Font.Bold = 0;
                        string mark = "";
                        mark = wordMarkInfos[i - 1].Mark.Replace("选项", "") + ".";
                        dstDoc.Range(wordMarkInfos[i - 1].MarkPositionStart, wordMarkInfos[i - 1].MarkPositionEnd).Text = mark;
                    }
                }
                // The last step colours the whole document black.
                dstDoc.Content.Font.Color = WdColor.wdColorBlack;
            }
            catch (Exception ex)
            {
                ret = 4;
            }
            return ret;
        }

        /// <summary>
        /// 生成复合题
        /// </summary>
        /// <param name="wordApp"></param>
        /// <param name="dstDoc"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int GenerateComplexQuestion(Microsoft.Office.Interop.Word.Application wordApp, ref Microsoft.Office.Interop.Word.Document dstDoc, ref string errMsg)
        {
            int ret = 0;
            // 识别标识出现的范围
            List<WordMarkInfo> wordMarkInfos = new List<WordMarkInfo>();
            if (RecognizeMarkRange(wordApp, dstDoc, ref wordMarkInfos, ref errMsg) != 0)
            {
                return 4;
            }
            // Runs three passes over the marks. The first appends each sub-question's answer under
            // one 【答案】 heading, the second appends each analysis under 【解析】, and the third deletes
            // marks and numbers the sub-questions. Returns 4 with errMsg set on failure.
            int length = wordMarkInfos.Count;
            int index = 0;
            // Counts 题型 marks. The first one belongs to the composite stem, so the sub-question
            // started by the n-th 题型 is numbered n-1.
            int questionCount = 0;
            int start = 0;
            bool insertAnswerDone = false;
            bool completeCloze = false;
            Microsoft.Office.Interop.Word.Range currRange = null;
            try
            {
                string fullText = string.Empty;
                while (index < length)
                {
                    switch (wordMarkInfos[index].Mark)
                    {
                        case "题型":
                            {
                                questionCount ++;
                                break;
                            }
                        default:
                            break;
                    }
                    // Before the second 题型, every mark's content is checked for 完形填空. A match
                    // switches the numbering in the last pass to put a paragraph break after each
                    // number.
                    if (questionCount < 2)
                    {
                        fullText = dstDoc.Range(
                            wordMarkInfos[index].PositionStart, wordMarkInfos[index].PositionEnd).Text;
                        fullText = fullText.Replace("\r", "").Replace("\v", "").Trim();
                        if (fullText.IndexOf("完形填空") != -1)
                        {
                            completeCloze = true;
                        }
                    }
                    else if (wordMarkInfos[index].Mark.IndexOf("答案") != -1)
                    {
                        if (!insertAnswerDone)
                        {
                            // The heading is added only once, before the first appended answer.
                            dstDoc.Content.InsertAfter("\r【答案】\r");
                            insertAnswerDone = true;
                        }
                        // Records where this appended entry starts so that the English formatting
                        // below covers only the new entry.
                        start = dstDoc.Content.End - 1;
                        // With the third 题型 seen, for example, questionCount is 3 and the entry is
                        // numbered "2. ".
                        dstDoc.Content.InsertAfter((questionCount - 1) + ". ");
                        dstDoc.Range(
                            wordMarkInfos[index].PositionStart, wordMarkInfos[index].PositionEnd).Copy();
                        dstDoc.Range(dstDoc.Content.End - 1, dstDoc.Content.End).Paste();
                        if (Globals.ThisAddIn.ClearBlankParagraph)
                        {
                            // 去除空止
                            if (DocUtils.ClearBlankParagraph(dstDoc, subFormats, "\r", "\r\r", "\t \r") != 0)
                            {
                                InfoLog.write("去除Word文档空白异常", true);
                            }
                            // After blank paragraphs are removed, one empty paragraph is added to
                            // separate this entry from the next.
                            dstDoc.Paragraphs.Add(ref _missing);
                        }
                        // For subjects whose name contains 英语, the new entry is set to Times New
                        // Roman, 10.5 pt, not bold.
                        if (!string.IsNullOrEmpty(ThisAddIn._currentSubject.SubjectName)
                            && ThisAddIn._currentSubject.SubjectName.IndexOf("英语") != -1)
                        {
                            currRange = dstDoc.Range(start, dstDoc.Content.End);
                            currRange.Font.Name = "Times New Roman";
                            currRange.Font.Size = 10.5f;
                            currRange.Font.Bold = 0;
                        }
                    }
                    ++index;
                }
                // 统一去除空止
                if (Globals.ThisAddIn.ClearBlankParagraph)
                {
                    if (DocUtils.ClearBlankParagraph(dstDoc, subFormats, "\r", "\r\r\r", "\t \r") != 0)
                    {
                        InfoLog.write("去除Word文档空白异常", true);
                    }
                    // 题目"总"去除空行
                    if (DocUtils.ClearBlankParagraph(dstDoc, "\r\r") != 0)
                    {
                        InfoLog.write("去除Word文档空白异常", true);
                    }
                }

                // The counters are reset for the analysis pass. insertAnswerDone is reused here to
                // make sure the 【解析】 heading is added only once.
                index = 0;
                questionCount = 0;
                insertAnswerDone = false;
                while (index < length)
                {
                    switch (wordMarkInfos[index].Mark)
                    {
                        case "题型":
                            {
                                questionCount ++;
                                break;
                            }
                        default:
                            break;
                    }
                    if (questionCount >= 2 && wordMarkInfos[index].Mark.IndexOf("解析") != -1)
                    {
                        if (!insertAnswerDone)
                        {
                            dstDoc.Content.InsertAfter("\r【解析】\r");
                            insertAnswerDone = true;
                        }
                        start = dstDoc.Content.End - 1;
                        // Numbering follows the answer pass, so each analysis matches its answer's
                        // number.
                        dstDoc.Content.InsertAfter((questionCount - 1) + ". ");
                        dstDoc.Range(
                            wordMarkInfos[index].PositionStart, wordMarkInfos[index].PositionEnd).Copy();
                        dstDoc.Range(dstDoc.Content.End - 1, dstDoc.Content.End).Paste();
                        if (Globals.ThisAddIn.ClearBlankParagraph)
                        {
                            // 去除空止
                            if (DocUtils.ClearBlankParagraph(dstDoc, subFormats, "\r", "\r\r", "\t \r") != 0)
                            {
                                InfoLog.write("去除Word文档空白异常", true);
                            }
                            dstDoc.Paragraphs.Add(ref _missing);
                        }

                        if (!string.IsNullOrEmpty(ThisAddIn._currentSubject.SubjectName)
                            && ThisAddIn._currentSubject.SubjectName.IndexOf("英语") != -1)
                        {
                            currRange = dstDoc.Range(start, dstDoc.Content.End);
                            currRange.Font.Name = "Times New Roman";
                            currRange.Font.Size = 10.5f;
                            currRange.Font.Bold = 0;
                        }
                    }
                    ++index;
                }
                // 统一去除空止
                if (Globals.ThisAddIn.ClearBlankParagraph)
                {
                    if (DocUtils.ClearBlankParagraph(dstDoc, subFormats, "\r", "\r\r\r", "\t \r") != 0)
                    {
                        InfoLog.write("去除Word文档空白异常", true);
                    }
                    // 题目"总"去除空行
                    if (DocUtils.ClearBlankParagraph(dstDoc, "\r\r") != 0)
                    {
                        InfoLog.write("去除Word文档空白异常", true);
                    }
                }

                // The backward walk again keeps the stored positions of earlier marks valid. k
                // counts the 题型 marks already numbered.
                int i = length;
                int k = 0;
                for (; i > 0; i--)
                {
                    switch (wordMarkInfos[i - 1].Mark)
                    {
                        case "结束":
                        case "题文":
                            {
                                // For 结束 and 题文 only the mark text is removed and the content
                                // stays.
                                dstDoc.Range(wordMarkInfos[i - 1].MarkPositionStart, wordMarkInfos[i - 1].MarkPositionEnd).Delete(ref _missing, ref _missing);
                                break;
                            }
                        case "解析":
                        case "答案":
                        case "小题号":
                        case "知识点":
                        case "难度":
                            {
                                // These marks are removed together with their content. The copies
                                // added to the end by the earlier passes stay.
                                dstDoc.Range(wordMarkInfos[i - 1].MarkPositionStart, wordMarkInfos[i - 1].PositionEnd).Delete(ref _missing, ref _missing);
                                break;
                            }
                        case "题型":
                            {
                                // 去掉首个【题型】标记
                                if (i == 1)
                                {
                                    dstDoc.Range(wordMarkInfos[i - 1].MarkPositionStart, wordMarkInfos[i - 1].PositionEnd).Delete(ref _missing, ref _missing);
                                }
                                else
                                {
                                    dstDoc.Range(wordMarkInfos[i - 1].MarkPositionStart, wordMarkInfos[i - 1].PositionEnd).Font.Bold = 0;
                                    if (!completeCloze)
                                    {
                                        // questionCount now holds the total number of 题型 marks.
                                        // With 4 (a stem and three sub-questions), the walk back
                                        // writes "3. ", "2. " and then "1. ".
                                        dstDoc.Range(wordMarkInfos[i - 1].MarkPositionStart, wordMarkInfos[i - 1].PositionEnd).Text = (questionCount - 1 - (k++)) + ". ";
                                    }
                                    else
                                    {
                                        dstDoc.Range(wordMarkInfos[i - 1].MarkPositionStart, wordMarkInfos[i - 1].PositionEnd).Text = (questionCount - 1 - (k++)) + ". \r";
                                    }
                                }
                                // The paragraph at the mark start is set to left alignment for
                                // every 题型, whether it was deleted or renumbered.
                                dstDoc.Range(wordMarkInfos[i - 1].MarkPositionStart, wordMarkInfos[i - 1].MarkPositionStart).ParagraphFormat.Alignment = Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphLeft;
                                break;
                            }
                        default:
                            break;
                    }
                    // Option marks are relabelled as in GenerateBasicQuestion, so "B选项" becomes
                    // "B.".
                    if (wordMarkInfos[i - 1].Mark.IndexOf("选项") != -1)
                    {
                        dstDoc.Range(wordMarkInfos[i - 1].MarkPositionStart, wordMarkInfos[i - 1].MarkPositionEnd).Font.Bold = 0;
                        string mark = wordMarkInfos[i - 1].Mark.Replace("选项", "") + ".";
                        dstDoc.Range(wordMarkInfos[i - 1].MarkPositionStart, wordMarkInfos[i - 1].MarkPositionEnd).Text = mark;
                    }
                }
                dstDoc.Content.Font.Color = WdColor.wdColorBlack;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                ret = 4;
            }
            return ret;
        }

        /// <summary>
        /// Deletes every 答案 and 解析 mark together with its content, working from the last mark back
        /// so stored positions stay valid. Returns 0 on success or 4 on failure, and sets errMsg
        /// only through RecognizeMarkRange.
        /// </summary>
        public int GenerateQuestion(Microsoft.Office.Interop.Word.Application wordApp, ref Microsoft.Office.Interop.Word.Document dstDoc, ref string errMsg)
        {
            int ret = 0;
            // 识别标识出现的范围
            List<WordMarkInfo> wordMarkInfos = new List<WordMarkInfo>();
            if (RecognizeMarkRange(wordApp, dstDoc, ref wordMarkInfos, ref errMsg) != 0)
            {
                return 4;
            }
            int length = wordMarkInfos.Count;
            int i = length;
            try
            {
                for (; i > 0; i--)
                {
                    switch (wordMarkInfos[i - 1].Mark)
                    {
                        case "答案":
                        case "解析":
                            {
                                dstDoc.Range(wordMarkInfos[i - 1].MarkPositionStart, wordMarkInfos[i - 1].PositionEnd).Delete(ref _missing, ref _missing);
                                break;
                            }
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ret = 4;
            }
            return ret;
        }

        /// <summary>
        /// Renders a PDF to PNG through the shared converter. Returns 1 for an empty argument, 2
        /// for a missing file, 0 on success, and 4 when conversion fails or throws.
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
            int ret = 4;
            try
            {
                FileHelper.CreateDirPath(outPutPath);
                FileInfo fileInfo = new FileInfo(filename);
                // The output name is the PDF's full file name with .png appended, so a.pdf becomes
                // a.pdf.png in the output folder.
                string outputFile = string.Format("{0}\\{1}{2}", outPutPath, fileInfo.Name, ".png");
                while (File.Exists(outputFile))
                {
                    // While that name is taken, the current tick count is put before every ".png"
                    // in the path, so a.pdf.png becomes a.pdf<ticks>.png. The loop repeats until
                    // an unused name is found.
                    outputFile = outputFile.Replace(".png", string.Format("{1}{0}", ".png", DateTime.Now.Ticks));
                }
                string convertErr = string.Empty;
                bool converted = converter.Convert(fileInfo.FullName, outputFile, ref convertErr);
                // The converter's parameters are logged whether or not the conversion succeeded.
                AlvaVo.Utillity.InfoLog.write("转换使用Command: " + converter.ParametersUsed, true);
                if (converted)
                {
                    ret = 0;
                }
            }
            catch (Exception ex)
            {
                AlvaVo.Utillity.InfoLog.write(ex.Message, true);
            }
            return ret;
        }
    }
}
