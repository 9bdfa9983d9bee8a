using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Amib.Threading;
using Microsoft.Office.Interop.Word;
using PdfToImage;
using SolroRa.Entities;
using SolroRa.Utillity;

namespace SolroRa.Interfaces
{
    public partial class QuestionRegconizationEx
    {
        public string DocSavePath;                       // saved copy of the document being uploaded
        public List<string> LstQuesMd5s = new List<string>();
        public List<string> LstQuesNewUniqueMd5s = new List<string>();
        public Dictionary<string, Document> Documents = new Dictionary<string, Document>();
        // Trailing strings that count as blank when the generated documents are cleaned.
        public List<string> subFormats = new List<string> { " ", "\t", "\v", "　" };
        public PDFConvert converter = new PDFConvert();
        // Never set: WaitOne(interval) is the pause before an OSS upload is tried again.
        public ManualResetEvent WaitWhenOssUploadFailed = new ManualResetEvent(false);
        public bool CheckWithKnowledgement = true;
        public bool SnapWordSucceded = true;

        private static readonly string[] Difficulties = { "易", "中", "难" };

        public QuestionRegconizationEx()
        {
            QuestionIds = new List<string>();
            KnowledgeIds = new List<string>();
            _smartThreadPool = new SmartThreadPool(new STPStartInfo { MinWorkerThreads = 0, MaxWorkerThreads = 8 });
            _smartThreadPool.Start();
            _groupItemsWork = _smartThreadPool.CreateWorkItemsGroup(1, new WIGStartInfo());
            _groupItemsOpDocument = _smartThreadPool.CreateWorkItemsGroup(1, new WIGStartInfo());   // Word calls one at a time
            _groupItemsWorkSnap = _smartThreadPool.CreateWorkItemsGroup(4, new WIGStartInfo());
            _groupItemsOutputJson = _smartThreadPool.CreateWorkItemsGroup(4, new WIGStartInfo());
            _groupItemsOssUpload = _smartThreadPool.CreateWorkItemsGroup(4, new WIGStartInfo());
            _cbSnapDetail = WorkerThreadSnapDetailProc;
            _cbSnapOpDocument = WorkerThreadOpDocument;
            _cbSnapOssUpload = WorkerThreadOssUpload;
            _cbOutputJson = WorkerThreadOutputJson;
            _cbSnapDoc = WorkerThreadOutputJson;
            deleSnapWordFail = SnapWordFail;
            ProcWriteLog = m => { InfoLog.write(m, true); return 0; };   // the log used when the caller gives none
            ExistInfos.QueList = new List<QuesExistInfo>();                 // nothing is known to exist before isQuesExist answers
        }

        private object WorkerThreadOutputJson(object obj)
        {
            Question q = obj as Question;
            if (q != null && q.OutputJson(false, QuestionFrom) != 0) SnapWordFail("生成试题Json失败: " + q.QuestionId);
            return null;
        }

        // A snapshot or JSON step failed: the upload stops with the message logged.
        public int SnapWordFail(string errMsg)
        {
            SnapWordSucceded = false;
            InfoLog.write(errMsg, true);
            _groupItemsWorkSnap.Cancel();
            _groupItemsOutputJson.Cancel();
            return 0;
        }

        // Folder of the upload package (under the temp folder of this upload) for info.json; unless
        // filesOnServer the questions' own folders are copied in too.
        public string Format(bool filesOnServer, bool jsonOnly)
        {
            string root = Path.GetTempPath();
            root += (root.EndsWith("\\") ? "" : "\\") + QuestionId + "\\";
            string package = root + Guid.NewGuid().ToString("N") + "\\";
            FileHelper.CreateDirPath(package);
            if (!filesOnServer && !jsonOnly)
                foreach (string id in QuestionIds)
                    if (Directory.Exists(root + id)) Utils.FileHelper.CopyDir(root + id, package + id);
            return package;
        }

        public void Dispose()
        {
            foreach (IWorkItemsGroup g in new[] { _groupItemsWork, _groupItemsOpDocument, _groupItemsWorkSnap, _groupItemsOutputJson, _groupItemsOssUpload })
                if (g != null) g.Cancel(true);
            foreach (Document d in Documents.Values)
            {
                try { object no = false, miss = Type.Missing; d.Close(ref no, ref miss, ref miss); } catch { }
            }
            Documents.Clear();
        }

        // Finds every mark matching the Word wildcard pattern (e.g. "【*】"). Mark is the text
        // between the brackets; a mark's content runs to the next mark or the end of the document.
        public int RecognizeMarkRange(Application wordApp, Document docu, ref List<WordMarkInfo> lstWMI, ref string errMsg,
            string strFindText = "【*】", bool writeLog = false, DelegateUtil.DeleWriteLog procWriteLog = null)
        {
            if (docu == null) { errMsg = "ErrorNullParameters"; return 1; }
            if (lstWMI == null) lstWMI = new List<WordMarkInfo>();
            try
            {
                Range content = docu.Content;
                string text = content.Text;
                string pattern = Regex.Escape(strFindText).Replace("\\*", "[^\r】]*?").Replace("\\?", ".");
                MatchCollection matches = Regex.Matches(text, pattern);
                for (int i = 0; i < matches.Count; i++)
                {
                    Match m = matches[i];
                    int start = content.Start + m.Index, end = start + m.Length;
                    lstWMI.Add(new WordMarkInfo
                    {
                        Mark = m.Value.Substring(1, m.Value.Length - 2),
                        MarkPositionStart = start,
                        MarkPositionEnd = end,
                        PositionStart = end,
                        PositionEnd = i + 1 < matches.Count ? content.Start + matches[i + 1].Index : content.End
                    });
                }
                if (writeLog && procWriteLog != null) procWriteLog("找到标签 " + lstWMI.Count + " 个");
                return 0;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return 4;
            }
        }

        // Every mark must be a known one (the order of the options is checked in the scan: errors 33 and 34)
        public int CheckQuestionMark(Application wordApp, Document docu, List<WordMarkInfo> lstWMI, ref string errMsg)
        {
            foreach (WordMarkInfo w in lstWMI)
            {
                string mark = w.Mark.Trim();
                if (mark.StartsWith("选项") && mark.Length == 3) continue;
                if (!DsQuestionTypeName.LQuestionMarkNames.Contains(mark) && mark != DsQuestionTypeName.ComplexQuestionEndName && !mark.StartsWith(DsQuestionTypeName.QuestionTypeName))
                {
                    errMsg = "【" + mark + "】不是有效的试题标签，请确认！";
                    return 5;
                }
            }
            return 0;
        }

        // The marked range must come over unchanged when copied into docCheckContent.
        public int CheckContent(Range range, Document docCheckContent)
        {
            if (range == null || docCheckContent == null) return 1;
            range.Copy();
            Range target = docCheckContent.Content;
            target.Paste();
            return docCheckContent.Content.Text.TrimEnd('\r') == range.Text.TrimEnd('\r') ? 0 : 2;
        }

        // objective: the type is a choice or true/false question. 0 when the type is in the map.
        public int IsObjective(string questionType, List<QuestionType> typeMap, ref bool objective, ref string errMsg)
        {
            if (typeMap == null || !typeMap.Any(t => string.Compare(t.Qt_name, questionType, true) == 0))
            {
                errMsg = "题型不在当前学科题型中: " + questionType;
                return 1;
            }
            objective = questionType.Contains("选择") || questionType.Contains("判断");
            return 0;
        }

        public int CheckQuestion(Question q, ref int errCode, ref string errMsg, bool isObjective, bool isComplex, bool isCloze, bool isParent)
        {
            return CheckQuestion(q, null, ref errCode, ref errMsg, isObjective, isComplex, isCloze, isParent);
        }

        // Checks one question (errCode as PerformCheckEx reports it); with ks the knowledge names
        // are turned into QuestionKnowledgeIds. Sub-questions of a complex question carry no
        // difficulty or knowledge of their own; cloze sub-questions need no 【题文】.
        public int CheckQuestion(Question q, KnowledgeSerialization ks, ref int errCode, ref string errMsg, bool isObjective, bool isComplex, bool isCloze, bool isParent)
        {
            if (q == null) { errCode = 2; return errCode; }
            if (q is MultiSubQuestion && !isParent) return 0;   // a complex question is checked at its 【结束】
            bool isSub = (isComplex || q.BaseQuestionType == 1) && !isParent;   // a sub-question knows itself even when the caller passes false
            if (isParent)
            {
                MultiSubQuestion ms = q as MultiSubQuestion;
                if (ms == null || ms.LstQuestions == null || ms.LstQuestions.Count == 0) { errCode = 30; return errCode; }
            }
            else
            {
                if (!(isSub && isCloze) && string.IsNullOrEmpty(q.QuestionMain)) { errCode = 5; return errCode; }
                bool isJudge = q.QuestionType.Contains("判断");
                bool isChoice = q.QuestionType.Contains("选择");
                if (q.AnswerCount == 0) { errCode = 8; return errCode; }
                if (isChoice)
                {
                    if (q.LstOptions == null || q.LstOptions.Count < 2) { errCode = 6; return errCode; }
                    if (q.LstOptions.Any(o => string.IsNullOrEmpty(o.OptionContent))) { errCode = 10; return errCode; }
                    string letters = new string(q.QuestionAnswer.ToUpper().Where(char.IsLetter).ToArray());
                    q.OptionCheckSucced = letters.Length > 0 && letters.All(c => q.LstOptions.Any(o => o.OptionMark == c.ToString()));
                    if (!q.OptionCheckSucced) { errCode = 7; return errCode; }
                }
                else if (isJudge)
                {
                    if (string.IsNullOrEmpty(q.QuestionAnswer)) { errCode = 9; return errCode; }
                    if (q.LstOptions != null && q.LstOptions.Count > 0)
                    {
                        if (q.QuestionAnswer != "A" && q.QuestionAnswer != "B") { errCode = 37; return errCode; }
                    }
                    else if (q.QuestionAnswer != "正确" && q.QuestionAnswer != "错误") { errCode = 36; return errCode; }
                }
                if (isSub) return 0;
            }
            if (q.DifficultyCount == 0) { errCode = 13; return errCode; }
            if (string.IsNullOrEmpty(q.QuestionDifficulty)) { errCode = 12; return errCode; }
            if (!Difficulties.Contains(q.QuestionDifficulty)) { errCode = 18; return errCode; }
            q.QuestionKnowledgeIds = string.Empty;
            if (ks != null && CheckWithKnowledgement)
            {
                if (q.KnowledgeCount == 0 || string.IsNullOrEmpty(q.QuestionKnowledge)) { errCode = 24; return errCode; }
                List<string> ids = new List<string>();
                foreach (string name in q.QuestionKnowledge.Split(new[] { ',', '，', ';', '；', '、' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    StructureInfoEx s = ks.StructureInfo.FirstOrDefault(x => x.StructureName == name.Trim());
                    if (s == null) { errCode = 27; errMsg = "知识点不在系统中: " + name; return errCode; }
                    ids.Add(s.StructureId);
                }
                q.QuestionKnowledgeIds = string.Join(",", ids);
            }
            return 0;
        }

        // Appends the whole content of src (after prefix) to the end of dst.
        public int CopyDocToDoc(Document src, Document dst, string prefix)
        {
            try
            {
                object end = dst.Content.End - 1;
                Range target = dst.Range(ref end, ref end);
                if (!string.IsNullOrEmpty(prefix)) { target.InsertAfter(prefix); end = target.End; target = dst.Range(ref end, ref end); }
                src.Content.Copy();
                target.Paste();
                return 0;
            }
            catch (Exception ex)
            {
                InfoLog.write("CopyDocToDoc: " + ex.Message, true);
                return 4;
            }
        }

        public string GetTextFromParagraph(Document docu, Range range, bool removeMark = true, string mark = "【*】")
        {
            return GetTextFromParagraph(null, docu, range, false, true, removeMark, mark);
        }

        // Text of the range; inline pictures (object characters) and a leading mark can be dropped.
        public string GetTextFromParagraph(Application app, Document docu, Range range, bool removeEquation, bool removeInlineShapes, bool removeMark = true, string mark = "【*】")
        {
            if (range == null) return string.Empty;
            string text = range.Text ?? string.Empty;
            if (removeInlineShapes) text = text.Replace("\u0001", "").Replace("/\u0001", "");
            if (removeMark) text = Regex.Replace(text, "^\\s*【[^】]*】", "");
            return text;
        }

        // Copies the range to the end of dstDoc; with no dstDoc it is saved as docPath, and a PDF of
        // it is written beside pngPath (same name, .pdf) for the snapshot workers.
        public int SnapWord(Range range, Document dstDoc, string docPath, string pngPath, int mode, bool isCloze, bool keepMarks,
            int firstIndex, int subCount, bool withFormat, Application app)
        {
            try
            {
                if (dstDoc != null)
                {
                    object end = dstDoc.Content.End - 1;
                    range.Copy();
                    dstDoc.Range(ref end, ref end).Paste();
                    return 0;
                }
                FileHelper.CreateDirPath(Path.GetDirectoryName(docPath) + "\\");
                range.ExportFragment(docPath, WdSaveFormat.wdFormatDocument);
                if (string.IsNullOrEmpty(pngPath)) return 0;
                Application word = app ?? Globals.ThisAddIn.WordApplication;
                object file = docPath, no = false, miss = Type.Missing;
                Document d = word.Documents.Open(ref file, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss, ref miss,
                    ref miss, ref miss, ref miss, ref no, ref miss, ref miss, ref miss, ref miss);
                int ret = SnapWord(d, null, pngPath);
                d.Close(ref no, ref miss, ref miss);
                return ret;
            }
            catch (Exception ex)
            {
                InfoLog.write("SnapWord: " + ex.Message, true);
                return 4;
            }
        }

        // Writes the document as a PDF beside pngPath (same name, .pdf).
        public int SnapWord(Document docu, Document docSnap, string pngPath)
        {
            try
            {
                string pdf = pngPath.Substring(0, pngPath.LastIndexOf(".")) + ".pdf";
                docu.ExportAsFixedFormat(pdf, WdExportFormat.wdExportFormatPDF, WdExportOptimizeFor.wdExportOptimizeForPrint);
                return 0;
            }
            catch (Exception ex)
            {
                InfoLog.write("SnapWord: " + ex.Message, true);
                return 4;
            }
        }
    }
}
