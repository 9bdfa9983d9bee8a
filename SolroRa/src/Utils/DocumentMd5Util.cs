/*
 * Computes MD5 fingerprints of Word documents and of marked question regions through Office
 * Interop. Equations, pictures and tables become hashes in one of two ways. SelectedToMd5 renders
 * a range's enhanced-metafile picture to BMP, and SelectedToMd5Ex exports the range as Word XML
 * and hashes its last <w:binData> payload. The GetRangeText family combines these hashes,
 * optionally tagged with "[start_end]" character positions, with the range's plain text. The
 * GetContentMd5 overloads hash whole documents, while GetDocumentSpecifiedMd5 and
 * GetDocumentSpecifiedContent walk a caller-supplied list of marks as a small state machine and
 * emit a hash or a raw string per question; the list-based GetDocumentSpecifiedMd5 hashes such raw
 * strings later. Several methods call Select on each object's range, which moves the Word
 * selection as they run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web.Security;
using SolroRa.Interfaces;
using SolroRa.Utillity;
using Microsoft.Office.Interop.Word;

namespace SolroRa.Utils
{
    public class DocumentMd5Util
    {
        /// <summary>
        /// Created unsignalled and never set anywhere in this class, so each WaitOne(100) on it
        /// simply blocks for the full 100 ms timeout.
        /// </summary>
        private System.Threading.ManualResetEvent _EventWaitFor;
        /// <summary>
        /// Kept as boxed objects because the interop Open and Close calls take every argument by
        /// ref object; Type.Missing leaves an optional argument at Word's default.
        /// </summary>
        private object _missing = System.Type.Missing;
        private object _readOnly = true;
        private object _Visible = true;

        public DocumentMd5Util()
        {
            _EventWaitFor = new System.Threading.ManualResetEvent(false);
        }
        #region

        /// <summary>
        /// Hashes the picture Word renders for a range. The range's enhanced-metafile bytes are
        /// loaded as an image, re-encoded as BMP and read back whole. They are then turned into a
        /// string with ASCII decoding and hashed with the FormsAuthentication MD5 helper, which
        /// yields uppercase hex like ConvertToMd5. COM, GDI+ and stream errors are not caught here
        /// and reach the caller.
        /// </summary>
        private string SelectedToMd5(Range selRange)
        {
            byte[] bytes = (byte[])selRange.EnhMetaFileBits;
            MemoryStream ms = new MemoryStream(bytes);
            MemoryStream newMS = new MemoryStream();
            // Because of the BMP re-encoding, the hash depends on the pixels GDI+ decodes, not on
            // the raw metafile bytes.
            System.Drawing.Image image = System.Drawing.Image.FromStream(ms, true);
            image.Save(newMS, ImageFormat.Bmp);
            // Rewinds after Save; without it the Read below would start at the end of the stream
            // and leave newbuf zero-filled.
            newMS.Position = 0;
            byte[] newbuf = new byte[newMS.Length];
            newMS.Read(newbuf, 0, newbuf.Length);
            var s = FormsAuthentication.HashPasswordForStoringInConfigFile(Encoding.ASCII.GetString(newbuf), "MD5");
            ms.Close();
            newMS.Close();
            return s;
        }

        #endregion

        /// <summary>
        /// Opens the file read-only and visible in the given Word instance, then hashes it with
        /// GetContentMd5(Document, bool). fileName is an object because Open takes it by ref. An
        /// Open failure throws to the caller.
        /// </summary>
        public string GetContentMd5(object fileName, Application wordApp)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();
            object Visible = _Visible;
            // In Documents.Open's positional list the third argument is ReadOnly and the twelfth
            // is Visible; all others stay at Word's defaults.
            Document doc = wordApp.Documents.Open(ref fileName, ref _missing, ref _readOnly, ref _missing,
                ref _missing, ref _missing, ref _missing, ref _missing, ref _missing, ref _missing, ref _missing,
                ref Visible, ref _missing, ref _missing, ref _missing, ref _missing);
            // Resolves to GetContentMd5(Document, bool) with closeDoc left true, so the document
            // is closed before this returns.
            string ret = this.GetContentMd5(doc);
            watch.Stop();
            return ret;
        }

        /// <summary>
        /// Hashes content laid out as question text followed by 【答案】 and 【解析】 markers. Each time a
        /// four-character window reads exactly one marker, the text gathered since the previous
        /// marker is appended, trimmed, followed by the marker itself. Segments ending at 【答案】 go
        /// through GetRangeTextEx; segments ending at 【解析】, and the final tail, go through
        /// GetRangeText(Document, Range). All of them ignore positions.
        /// </summary>
        public string GetContentMd5(Document doc, Application wordApp)
        {
            string contentString = string.Empty;
            Range selRange = doc.Content;
            int index = -1;
            int startIndex = 0;
            // One Range object is created per character position, so the number of COM calls grows
            // with document length. Both markers are four characters long, which is why the window
            // spans i..i+4.
            for (var i = 0; i < selRange.End - 4; i++)
            {
                object range1 = i;
                object range2 = i + 4;
                var selRange1 = doc.Range(ref range1, ref range2);
                if (selRange1.Text == "【答案】")
                {
                    index = i;
                    object range3 = startIndex;
                    object range4 = index;
                    contentString += (GetRangeTextEx(doc, doc.Range(ref range3, ref range4), true).Trim() + selRange1.Text);
                    // Example: a 【答案】 found at i = 20 appends the trimmed text of 0..20 plus the
                    // marker and moves startIndex to 24, so the next segment skips the marker.
                    startIndex = index + 4;
                    continue;
                }
                if (selRange1.Text == "【解析】")
                {
                    index = i;
                    object range3 = startIndex;
                    object range4 = index;
                    contentString += (GetRangeText(doc, doc.Range(ref range3, ref range4), true).Trim() + selRange1.Text);

                    startIndex = index + 4;
                }
            }
            // Whatever follows the last marker forms the final segment; with no marker at all, it
            // is the whole content.
            object range11 = startIndex;
            object range22 = selRange.End;
            contentString += GetRangeText(doc, doc.Range(ref range11, ref range22), true).Trim();
            // Spaces, carriage returns, tabs and vertical tabs are all removed before hashing, so
            // changes that touch only those characters keep the same result.
            contentString = ConvertToMd5(contentString.Replace(" ", "").Replace("\r", "").Replace("\t", "").Replace("\v", ""));
            return contentString;
        }

        /// <summary>
        /// Builds one string from three passes, over equations, then inline shapes, then tables.
        /// Each object contributes its SelectedToMd5 hash followed by "[start_end]". The full
        /// document text comes last, and the whole string is hashed with ConvertToMd5. Since
        /// positions are included, moving an unchanged object still changes the result. When
        /// closeDoc is true the document is closed before the final hash, so the caller must not
        /// use it afterwards.
        /// </summary>
        public string GetContentMd5(Document doc, bool closeDoc = true)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();
            string ret = "";
            int index = 0;
            // Word collections are 1-based. index is incremented before the lookup, so the loop
            // visits 1..Count, and Count is re-read on every test; an empty collection skips the
            // loop.
            while (index < doc.OMaths.Count)
            {
                index++;
                OMath oMath = doc.OMaths[index];
                // Selecting moves the visible Word selection to each object; the hash itself is
                // read from the range, not from the selection.
                oMath.Range.Select();
                var omathmd5 = SelectedToMd5(oMath.Range);
                // Example: an equation spanning characters 15 to 16 adds its hash followed by
                // "[15_16]".
                ret += (omathmd5 + "[" + oMath.Range.Start + "_" + oMath.Range.End + "]");
            }
            watch.Stop();
            watch.Restart();
            index = 0;
            while (index < doc.InlineShapes.Count)
            {
                index++;
                InlineShape shape = doc.InlineShapes[index];
                shape.Range.Select();
                var imagemd5 = SelectedToMd5(shape.Range);
                ret += (imagemd5 + "[" + shape.Range.Start + "_" + shape.Range.End + "]");
            }
            watch.Stop();
            watch.Restart();
            index = 0;
            while (index < doc.Tables.Count)
            {
                index++;
                Table table = doc.Tables[index];
                table.Range.Select();
                var tablemd5 = SelectedToMd5(table.Range);
                ret += (tablemd5 + "[" + table.Range.Start + "_" + table.Range.End + "]");
            }
            watch.Stop();
            watch.Restart();
            object rangeStart = 0;
            object rangeEnd = doc.Content.End;
            ret += doc.Range(ref rangeStart, ref rangeEnd).Text;
            if (closeDoc)
            {
                // Missing for SaveChanges, OriginalFormat and RouteDocument leaves each at Word's
                // default for Close.
                object missing1 = System.Reflection.Missing.Value;
                object missing2 = System.Reflection.Missing.Value;
                object missing3 = System.Reflection.Missing.Value;
                doc.Close(ref missing1, ref missing2, ref missing3);
            }
            ret = ConvertToMd5(ret);
            watch.Stop();

            return ret;
        }

        /// <summary>
        /// Rebuilds the range's content with each inline shape replaced by the MD5 of its exported
        /// XML picture data. Shapes are walked in order: the text from the previous cut point to
        /// the shape's start is appended, then the shape hash, and finally the text from the last
        /// shape's end to the range end. Example: a range 100..120 with one shape at 105..106
        /// yields text 100..105, the shape hash (plus "[105_106]" unless ignorePosition), then text
        /// 106..120. A range without shapes returns srcRange.Text unchanged.
        /// </summary>
        public string GetRangeTextEx(Document doc, Range srcRange, bool ignorePosition = false)
        {
            string rangeText = "";

            object param1;
            object param2;

            int index = 0;
            Stopwatch watch = new Stopwatch();

            long start = srcRange.Start;
            long end = 0;

            if (srcRange.InlineShapes.Count > 0)
            {
                while (index < srcRange.InlineShapes.Count)
                {
                    index++;
                    InlineShape shape = srcRange.InlineShapes[index];
                    end = shape.Range.Start;
                    param1 = start;
                    param2 = end;
                    // Text segments always go through GetRangeText with positions ignored,
                    // whatever ignorePosition says.
                    rangeText += GetRangeText(doc.Range(ref param1, ref param2), true);
                    // start moves past the shape, so the shape's own character span is excluded
                    // from the next text segment.
                    start = shape.Range.End;
                    shape.Range.Select();
                    // Only one export attempt is made here, unlike the retry loops in
                    // GetRangeText; a failed export contributes an empty string.
                    string shapeMd5 = SelectedToMd5Ex(shape.Range);
                    if (ignorePosition)
                    {
                        rangeText += shapeMd5;
                    }
                    else
                    {
                        rangeText += (shapeMd5 + "[" + shape.Range.Start + "_" + shape.Range.End + "]");
                    }
                }
                end = srcRange.End;
                param1 = start;
                param2 = end;
                rangeText += GetRangeText(doc.Range(ref param1, ref param2), true);
            }
            else
            {
                rangeText += srcRange.Text;
            }
            watch.Stop();

            watch.Restart();

            return rangeText;
        }

        /// <summary>
        /// Range-level counterpart of GetContentMd5(Document, bool), without the final hash.
        /// Equations, then inline shapes, then tables each contribute a SelectedToMd5 hash, with
        /// "[start_end]" appended unless ignorePosition. The range's plain text comes last. Errors
        /// from SelectedToMd5 are not caught here.
        /// </summary>
        public string GetRangeTextEx1(Range srcRange, bool ignorePosition = false)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();
            string ret = "";

            int index = 0;
            while (index < srcRange.OMaths.Count)
            {
                index++;
                OMath oMath = srcRange.OMaths[index];
                oMath.Range.Select();
                var mathMd5 = SelectedToMd5(oMath.Range);
                if (ignorePosition)
                {

                    ret += mathMd5;
                }
                else
                {
                    ret += (mathMd5 + "[" + oMath.Range.Start + "_" + oMath.Range.End + "]");
                }
            }
            watch.Stop();

            watch.Restart();
            index = 0;
            while (index < srcRange.InlineShapes.Count)
            {
                index++;
                InlineShape shape = srcRange.InlineShapes[index];
                shape.Range.Select();
                var imagemd5 = SelectedToMd5(shape.Range);
                if (ignorePosition)
                {
                    ret += imagemd5;
                }
                else
                {
                    ret += (imagemd5 + "[" + shape.Range.Start + "_" + shape.Range.End + "]");
                }
            }
            watch.Stop();

            watch.Restart();
            index = 0;
            while (index < srcRange.Tables.Count)
            {
                index++;
                Table table = srcRange.Tables[index];
                table.Range.Select();
                var tablemd5 = SelectedToMd5(table.Range);
                if (ignorePosition)
                {

                    ret += tablemd5;
                }
                else
                {
                    ret += (tablemd5 + "[" + table.Range.Start + "_" + table.Range.End + "]");
                }
            }
            watch.Stop();

            ret += srcRange.Text;
            return ret;
        }


        /// <summary>
        /// Hashes embedded picture data. The range is exported as a Word XML fragment to a uniquely
        /// named file in the temp folder, read back as UTF-8, and the content of its last
        /// &lt;w:binData&gt; element is hashed. Returns an empty string when no complete element is
        /// found or when the export or read throws; the retry loops in GetRangeText test for
        /// exactly that.
        /// </summary>
        private string SelectedToMd5Ex(Range selRange)
        {
            string tempFilePath = string.Empty;
            string ret = string.Empty;

            FileStream fs = null;
            StreamReader sr = null;

            int beginIndex = -1;
            int endIndex = -1;
            int tagEndIndex = -1;
            try
            {
                tempFilePath = Path.GetTempPath();
                // A backslash is added only when missing, so the file name is joined to the folder
                // correctly.
                if (!tempFilePath.EndsWith("\\"))
                {
                    tempFilePath += "\\";
                }
                // A fresh GUID per call keeps repeated exports, including retries of the same
                // shape, from reading each other's files.
                tempFilePath += Guid.NewGuid().ToString().ToUpper() + ".xml";
                selRange.ExportFragment(tempFilePath, WdSaveFormat.wdFormatXML);


                fs = new FileStream(tempFilePath, FileMode.Open, FileAccess.Read);
                sr = new StreamReader(fs, Encoding.UTF8);

                string xmlText = sr.ReadToEnd();
                // LastIndexOf picks the final <w:binData when the fragment carries several, so
                // only that one is hashed.
                beginIndex = xmlText.LastIndexOf("<w:binData");
                if (beginIndex != -1)
                {
                    tagEndIndex = xmlText.IndexOf(">", beginIndex);
                    if (tagEndIndex != -1)
                    {
                        beginIndex = tagEndIndex + 1;

                        tagEndIndex = xmlText.IndexOf("</w:binData>", beginIndex);
                        if (tagEndIndex != -1)
                        {
                            endIndex = tagEndIndex - 1;
                            // Example: for <w:binData w:name="p">abcd</w:binData>, beginIndex
                            // lands just after '>' and endIndex on the 'd'. The length endIndex -
                            // beginIndex + 1 then covers exactly "abcd".
                            ret = ConvertToMd5(xmlText.Substring(beginIndex, endIndex - beginIndex + 1));
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
                try
                {
                    File.Decrypt(tempFilePath);
                }
                catch
                {
                }
            }

            return ret;
        }

        /// <summary>
        /// Hashes every inline shape in the range through SelectedToMd5Ex, then appends the range's
        /// full plain text, so shape hashes come first rather than at their positions. If all six
        /// attempts for a shape return empty, its "[start_end]" tag is still added when positions
        /// are kept. An exception inside the retry loop is swallowed and leaves that shape's hash
        /// empty.
        /// </summary>
        public string GetRangeText(Range srcRange, bool ignorePosition = false)
        {
            string ret = "";

            int index = 0;
            Stopwatch watch = new Stopwatch();
            var count = 0;
            while (index < srcRange.InlineShapes.Count)
            {
                index++;
                InlineShape mathji = srcRange.InlineShapes[index];
                mathji.Range.Select();
                var mathMd5 = string.Empty;
                count = 0;

                try
                {
                    // Retries the export while it returns empty, pausing 100 ms after each
                    // attempt. count is reset for each shape, so every shape gets at most six
                    // attempts.
                    while (true)
                    {
                        mathMd5 = SelectedToMd5Ex(mathji.Range);
                        // The wait runs before the success test, so even a first-try success costs
                        // 100 ms. A range with three shapes takes at least 300 ms, and about 1.8 s
                        // if every export fails.
                        _EventWaitFor.WaitOne(100);

                        if (!string.IsNullOrEmpty(mathMd5) || count++ >= 5)
                        {
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }

                if (ignorePosition)
                {
                    ret += mathMd5;
                }
                else
                {
                    ret += (mathMd5 + "[" + mathji.Range.Start + "_" + mathji.Range.End + "]");
                }
            }
            watch.Stop();

            watch.Restart();

            ret += srcRange.Text;
            return ret;
        }

        /// <summary>
        /// Works like GetRangeText(Range) except that retries widen the exported range. Attempt 0
        /// exports the shape's own range; retry n exports from the shape's start to its end plus n
        /// characters, through the SelectedToMd5Ex overload that tags the temp file with n.
        /// Example: a shape at 50..51 is tried as 50..51, then 50..52, and so on up to 50..56. The
        /// recorded position is always the shape's own range, not the widened one.
        /// </summary>
        public string GetRangeText(Document docu, Range srcRange, bool ignorePosition = false)
        {
            string ret = "";

            int index = 0;
            Stopwatch watch = new Stopwatch();
            var count = 0;
            while (index < srcRange.InlineShapes.Count)
            {
                index++;
                InlineShape mathji = srcRange.InlineShapes[index];
                mathji.Range.Select();
                string mathMd5 = string.Empty;
                count = 0;

                try
                {
                    while (true)
                    {
                        if (count != 0)
                        {
                            // len is a character position, not a length: the shape's end advanced
                            // by the attempt number.
                            long len = mathji.Range.End + count;
                            Range newRange = null;
                            object param1 = mathji.Range.Start;
                            object param2 = len;
                            newRange = docu.Range(ref param1, ref param2);
                            mathMd5 = SelectedToMd5Ex(newRange, count);
                        }
                        else
                        {
                            mathMd5 = SelectedToMd5Ex(mathji.Range);
                        }
                        _EventWaitFor.WaitOne(100);

                        // Same stopping rule as the Range-only overload: at most six attempts, the
                        // last with a five-character extension.
                        if (!string.IsNullOrEmpty(mathMd5) || count++ >= 5)
                        {
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }


                if (ignorePosition)
                {
                    ret += mathMd5;
                }
                else
                {
                    ret += (mathMd5 + "[" + mathji.Range.Start + "_" + mathji.Range.End + "]");
                }
            }
            watch.Stop();
            watch.Restart();

            ret += srcRange.Text;

            return ret;
        }

        /// <summary>
        /// Identical to SelectedToMd5Ex(Range) except that the temp file name carries "_" and
        /// nIndex after the GUID, e.g. "&lt;GUID&gt;_3.xml" for the third widened retry.
        /// </summary>
        private string SelectedToMd5Ex(Range selRange, int nIndex)
        {
            string tempFilePath = string.Empty;
            string ret = string.Empty;

            FileStream fs = null;
            StreamReader sr = null;

            int beginIndex = -1;
            int endIndex = -1;
            int tagEndIndex = -1;
            try
            {
                tempFilePath = Path.GetTempPath();
                if (!tempFilePath.EndsWith("\\"))
                {
                    tempFilePath += "\\";
                }
                tempFilePath = tempFilePath + Guid.NewGuid().ToString().ToUpper() + "_" + nIndex + ".xml";
                selRange.ExportFragment(tempFilePath, WdSaveFormat.wdFormatXML);


                fs = new FileStream(tempFilePath, FileMode.Open, FileAccess.Read);
                sr = new StreamReader(fs, Encoding.UTF8);

                string xmlText = sr.ReadToEnd();
                beginIndex = xmlText.LastIndexOf("<w:binData");
                if (beginIndex != -1)
                {
                    tagEndIndex = xmlText.IndexOf(">", beginIndex);
                    if (tagEndIndex != -1)
                    {
                        beginIndex = tagEndIndex + 1;

                        tagEndIndex = xmlText.IndexOf("</w:binData>", beginIndex);
                        if (tagEndIndex != -1)
                        {
                            endIndex = tagEndIndex - 1;
                            ret = ConvertToMd5(xmlText.Substring(beginIndex, endIndex - beginIndex + 1));
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
                try
                {
                    File.Decrypt(tempFilePath);
                }
                catch
                {
                }
            }

            return ret;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the string and formats the 16-byte digest as 32 uppercase hex
        /// digits. The same text always yields the same key, and any changed character, whitespace
        /// included, changes it. A null input throws from GetBytes.
        /// </summary>
        public string ConvertToMd5(string sourceStr)
        {
            // Create a new instance of the MD5CryptoServiceProvider object.
            System.Security.Cryptography.MD5CryptoServiceProvider md5Hasher = new System.Security.Cryptography.MD5CryptoServiceProvider();

            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(sourceStr));

            // BitConverter gives "0A-FF-..." for the digest bytes 0x0A, 0xFF, ...; removing the
            // dashes leaves "0AFF...".
            return BitConverter.ToString(data).Replace("-", "");
        }

        #region 获取文档md5（外面word）

        /// <summary>
        /// 获取一个文档中的指定内容的MD5
        /// </summary>
        /// <param name="doc"> word document</param>
        /// <param name="lstWmi">标记 except 选择题中选项 标记</param>
        /// <param name="complexQuesTypeNames">以下两个类型是复合题型，特殊处理题目编号</param>
        /// <param name="lstMd5">待返回的list</param>
        /// <param name="errMsg">错误提示</param>
        /// <param name="ignorePosition">是否忽略位置信息 true 不获取位置信息 ;flase 获取位置 default false</param>
        /// <returns>0 或 4</returns>
        public int GetDocumentSpecifiedMd5(Document doc, List<WordMarkInfo> lstWmi, List<string> complexQuesTypeNames,
                                           ref List<string> lstMd5, ref string errMsg, bool ignorePosition = false)
        {
            // 获取一个文档中的指定内容的MD5
            var methodReturnValue = 0;
            // Walks the marks in list order as a state machine and emits one MD5 per question.
            // Each WordMarkInfo supplies a tag span (MarkPositionStart/End) and a content span
            // (PositionStart/End). An ordinary question runs from its "题型" mark to the next "题型"
            // mark, an "结束" mark or the end of the list. A compound question starts at a "题型"
            // whose text is in complexQuesTypeNames, stays open until "结束" and gathers every
            // sub-question into one string. lstMd5 must already exist; it is appended to, not
            // cleared.
            var count = lstWmi.Count;
            var i = 0;
            // True between a compound type mark and the next "结束". While set, type marks number
            // sub-questions instead of closing the question.
            var stemPart = false;
            // Set for compound types whose name contains "完形填空"; it adds a line break after each
            // sub-question number.
            var complexQuesType = false;
            // Sub-question counter within a compound question. It stays 0 until the first
            // sub-question type mark, and answers or analyses met while it is 0 are skipped.
            var choiceQuesNo = 0;
            // Option letter counter, reset by every type mark: 0 gives 'A', 1 gives 'B'.
            var quesNo = 0;
            // Text accumulated for the current question; it is hashed and cleared when the
            // question closes.
            var unique = string.Empty;
            var stemMd5 = string.Empty;
            var choiceMd5 = string.Empty;
            try
            {
                while (i < count)
                {
                    var wmi = lstWmi[i];
                    // Drops the first and last character of the mark span, so a mark covering
                    // 10..14 is read from 11..13 and must then equal a tag name such as "题型"
                    // exactly.
                    object range1 = wmi.MarkPositionStart + 1;
                    object range2 = wmi.MarkPositionEnd - 1;
                    var tag = doc.Range(ref range1, ref range2).Text;
                    switch (tag)
                    {
                        case "题型":
                            quesNo = 0;
                            // Flushes the previous ordinary question. Inside a compound question
                            // the type mark continues the same string instead.
                            if (!stemPart && !string.IsNullOrEmpty(unique))
                            {
                                lstMd5.Add(ConvertToMd5(unique));
                                unique = string.Empty;
                            }
                            object typeStart = wmi.PositionStart;
                            object typeEnd = wmi.PositionEnd;
                            var quesType = doc.Range(ref typeStart, ref typeEnd).Text.Replace("\r", "").Trim();
                            // Starting a compound question clears unique, because the flush above
                            // runs only when stemPart is false.
                            if (complexQuesTypeNames.Contains(quesType))
                            {
                                stemPart = true;
                                stemMd5 = string.Empty;
                                choiceMd5 = string.Empty;
                                unique = string.Empty;
                                choiceQuesNo = 0;
                                if (quesType.IndexOf("完形填空", StringComparison.Ordinal) != -1)
                                {
                                    complexQuesType = true;
                                }
                            }
                            else if (stemPart)
                            {
                                // Example: the second sub-question type mark appends "2 ", or "2
                                // \r" in a 完形填空 question.
                                unique += (++choiceQuesNo + " ");
                                // 在完形中空出行来PUB-1453
                                if (complexQuesType)
                                {
                                    unique += "\r";
                                }
                            }
                            break;
                        case "题文":
                            // Stem text keeps its leading spaces inside a compound question but
                            // loses them for an ordinary one.
                            if (stemPart)
                            {
                                object range111 = wmi.PositionStart;
                                object range222 = wmi.PositionEnd;
                                unique += GetRangeText(doc.Range(ref range111, ref range222), ignorePosition);
                            }
                            else
                            {
                                object range111 = wmi.PositionStart;
                                object range222 = wmi.PositionEnd;
                                unique += GetRangeText(doc.Range(ref range111, ref range222), ignorePosition).TrimStart(' ');
                            }
                            break;
                        case "答案":
                            {
                                object range3 = wmi.PositionStart;
                                object range4 = wmi.PositionEnd;
                                // quesAns serves only as an emptiness test on the plain text; the
                                // appended text comes from GetRangeText, so shape hashes are
                                // included. An answer made only of spaces and line breaks counts
                                // as empty and becomes the placeholder "略".
                                var quesAns = doc.Range(ref range3, ref range4).Text.Replace("\v", "").Replace("\r", "").Trim();
                                if (!stemPart)
                                {
                                    if (string.IsNullOrEmpty(quesAns))
                                    {
                                        unique += ("【答案】\r略\r");
                                    }
                                    else
                                    {
                                        object range11 = wmi.PositionStart;
                                        object range22 = wmi.PositionEnd;
                                        // Trim(' ') removes only spaces, so surrounding line
                                        // breaks stay in the string, unlike the Trim() used in the
                                        // other branches.
                                        unique += ("【答案】\r" + GetRangeText(doc.Range(ref range11, ref range22), ignorePosition).Trim(' '));
                                    }
                                }
                                else
                                {
                                    if (choiceQuesNo != 0)
                                    {
                                        if (string.IsNullOrEmpty(stemMd5))
                                        {
                                            if (string.IsNullOrEmpty(quesAns))
                                            {
                                                unique += ("【答案】\r1. 略\r");
                                            }
                                            else
                                            {
                                                object range11 = wmi.PositionStart;
                                                object range22 = wmi.PositionEnd;
                                                unique += ("【答案】\r1. " + GetRangeText(doc.Range(ref range11, ref range22), ignorePosition).Trim());
                                            }
                                        }
                                        else
                                        {
                                            if (string.IsNullOrEmpty(quesAns))
                                            {
                                                unique += (choiceQuesNo + ". 略\r");
                                            }
                                            else
                                            {
                                                object range11 = wmi.PositionStart;
                                                object range22 = wmi.PositionEnd;
                                                unique += (choiceQuesNo + ". " + GetRangeText(doc.Range(ref range11, ref range22), ignorePosition).Trim());
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case "解析":
                            {
                                object range3 = wmi.PositionStart;
                                object range4 = wmi.PositionEnd;
                                // Analysis marks follow the same rules as answers, with the 【解析】
                                // label. Here the non-empty ordinary branch trims all whitespace,
                                // not only spaces.
                                var queAnl = doc.Range(ref range3, ref range4).Text.Replace("\v", "").Replace("\r", "").Trim();
                                if (!stemPart)
                                {
                                    if (string.IsNullOrEmpty(queAnl))
                                    {
                                        unique += ("【解析】\r略\r");
                                    }
                                    else
                                    {
                                        object range11 = wmi.PositionStart;
                                        object range22 = wmi.PositionEnd;
                                        unique += ("【解析】\r" + GetRangeText(doc.Range(ref range11, ref range22), ignorePosition).Trim());
                                    }
                                }
                                else
                                {
                                    if (choiceQuesNo != 0)
                                    {
                                        if (string.IsNullOrEmpty(stemMd5))
                                        {
                                            if (string.IsNullOrEmpty(queAnl))
                                            {
                                                unique += ("【解析】\r1. 略\r");
                                            }
                                            else
                                            {
                                                object range11 = wmi.PositionStart;
                                                object range22 = wmi.PositionEnd;
                                                unique += ("【解析】\r1. " + GetRangeText(doc.Range(ref range11, ref range22), ignorePosition).Trim());
                                            }
                                        }
                                        else
                                        {
                                            if (string.IsNullOrEmpty(queAnl))
                                            {
                                                unique += (choiceQuesNo + ". 略\r");
                                            }
                                            else
                                            {
                                                object range11 = wmi.PositionStart;
                                                object range22 = wmi.PositionEnd;
                                                unique += (choiceQuesNo + ". " + GetRangeText(doc.Range(ref range11, ref range22), ignorePosition).Trim());
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case "结束":
                            // Closes any open question, compound or not, and resets the compound
                            // flags so the next type mark starts fresh.
                            stemPart = false;
                            complexQuesType = false;
                            unique = unique + stemMd5 + choiceMd5;
                            // The hash is added even when unique is empty, so an "结束" with no
                            // preceding content still yields an entry.
                            lstMd5.Add(ConvertToMd5(unique));
                            unique = string.Empty;
                            break;
                        default:
                            // Any other tag containing "选项" is an option; tags that match nothing
                            // are skipped without changing state.
                            if (tag.IndexOf("选项", StringComparison.Ordinal) != -1)
                            {
                                // Example: with quesNo at 2, 65 + 2 = 67 gives 'C', so "C. " is
                                // appended and quesNo becomes 3.
                                unique += (Convert.ToChar(65 + quesNo++) + ". ");
                                object optionStart = wmi.PositionStart;
                                object optionEnd = wmi.PositionEnd;
                                unique += GetRangeText(doc.Range(ref optionStart, ref optionEnd), ignorePosition).Trim();
                            }
                            break;
                    }
                    i++;
                }
                // Flushes the last question when the list ends without an "结束" mark.
                if (!string.IsNullOrEmpty(unique))
                {
                    lstMd5.Add(ConvertToMd5(unique));
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the walk. Hashes already added stay in lstMd5, and the
                // caller gets code 4 with the message.
                errMsg = ex.Message;
                methodReturnValue = 4;
            }

            return methodReturnValue;
        }

        /// <summary>
        /// 获取一个文档中的指定内容
        /// </summary>
        /// <param name="doc"> word document</param>
        /// <param name="lstWmi">标记 except 选择题中选项 标记</param>
        /// <param name="complexQuesTypeNames">以下两个类型是复合题型，特殊处理题目编号</param>
        /// <param name="lstUniqueContents">待返回的list</param>
        /// <param name="errMsg">错误提示</param>
        /// <param name="ignorePosition">是否忽略位置信息 true 不获取位置信息 ;flase 获取位置 default false</param>
        /// <returns>0 或 4</returns>
        public int GetDocumentSpecifiedContent(Document doc, List<WordMarkInfo> lstWmi, List<string> complexQuesTypeNames,
                                               ref List<string> lstUniqueContents, ref string errMsg, bool ignorePosition = false)
        {
            // 获取一个文档中的指定内容
            var methodReturnValue = 0;
            // Runs the same state machine as GetDocumentSpecifiedMd5, but each finished question
            // is added as its raw string, ready for the list-based GetDocumentSpecifiedMd5. Stems
            // and options go through GetRangeTextEx, which places shape hashes where the shapes
            // sit. Ordinary answers and analyses use the widening-retry GetRangeText(Document,
            // Range), while compound ones still use GetRangeText(Range). So these strings, and
            // hashes of them, can differ from the document-based MD5 walk for the same content.
            var count = lstWmi.Count;
            var i = 0;
            var stemPart = false;
            var complexQuesType = false;
            var choiceQuesNo = 0;
            var quesNo = 0;
            var unique = string.Empty;
            var stemMd5 = string.Empty;
            var choiceMd5 = string.Empty;
            try
            {
                while (i < count)
                {
                    var wmi = lstWmi[i];
                    object range1 = wmi.MarkPositionStart + 1;
                    object range2 = wmi.MarkPositionEnd - 1;
                    var tag = doc.Range(ref range1, ref range2).Text;
                    switch (tag)
                    {
                        case "题型":
                            quesNo = 0;
                            if (!stemPart && !string.IsNullOrEmpty(unique))
                            {
                                // Raw text is stored instead of its hash; the flush rules
                                // otherwise match the MD5 walk.
                                lstUniqueContents.Add(unique);
                                unique = string.Empty;
                            }
                            object typeStart = wmi.PositionStart;
                            object typeEnd = wmi.PositionEnd;
                            var quesType = doc.Range(ref typeStart, ref typeEnd).Text.Replace("\r", "").Trim();
                            if (complexQuesTypeNames.Contains(quesType))
                            {
                                stemPart = true;
                                stemMd5 = string.Empty;
                                choiceMd5 = string.Empty;
                                unique = string.Empty;
                                choiceQuesNo = 0;
                                if (quesType.IndexOf("完形填空", StringComparison.Ordinal) != -1)
                                {
                                    complexQuesType = true;
                                }
                            }
                            else if (stemPart)
                            {
                                unique += (++choiceQuesNo + " ");
                                // 在完形中空出行来PUB-1453
                                if (complexQuesType)
                                {
                                    unique += "\r";
                                }
                            }
                            break;
                        case "题文":
                            if (stemPart)
                            {
                                object range111 = wmi.PositionStart;
                                object range222 = wmi.PositionEnd;
                                // GetRangeTextEx splices each shape hash between the surrounding
                                // text segments, with one export attempt per shape.
                                unique += GetRangeTextEx(doc, doc.Range(ref range111, ref range222), ignorePosition);
                            }
                            else
                            {
                                object range111 = wmi.PositionStart;
                                object range222 = wmi.PositionEnd;
                                unique += GetRangeTextEx(doc, doc.Range(ref range111, ref range222), ignorePosition).TrimStart(' ');
                            }
                            break;
                        case "答案":
                            {
                                object range3 = wmi.PositionStart;
                                object range4 = wmi.PositionEnd;
                                var quesAns = doc.Range(ref range3, ref range4).Text.Replace("\v", "").Replace("\r", "").Trim();
                                if (!stemPart)
                                {
                                    if (string.IsNullOrEmpty(quesAns))
                                    {
                                        unique += ("【答案】\r略\r");
                                    }
                                    else
                                    {
                                        object range11 = wmi.PositionStart;
                                        object range22 = wmi.PositionEnd;
                                        unique += ("【答案】\r" + GetRangeText(doc, doc.Range(ref range11, ref range22), ignorePosition).Trim(' '));
                                    }
                                }
                                else
                                {
                                    if (choiceQuesNo != 0)
                                    {
                                        if (string.IsNullOrEmpty(stemMd5))
                                        {
                                            if (string.IsNullOrEmpty(quesAns))
                                            {
                                                unique += ("【答案】\r1. 略\r");
                                            }
                                            else
                                            {
                                                object range11 = wmi.PositionStart;
                                                object range22 = wmi.PositionEnd;
                                                unique += ("【答案】\r1. " + GetRangeText(doc.Range(ref range11, ref range22), ignorePosition).Trim());
                                            }
                                        }
                                        else
                                        {
                                            if (string.IsNullOrEmpty(quesAns))
                                            {
                                                unique += (choiceQuesNo + ". 略\r");
                                            }
                                            else
                                            {
                                                object range11 = wmi.PositionStart;
                                                object range22 = wmi.PositionEnd;
                                                unique += (choiceQuesNo + ". " + GetRangeText(doc.Range(ref range11, ref range22), ignorePosition).Trim());
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case "解析":
                            {
                                object range3 = wmi.PositionStart;
                                object range4 = wmi.PositionEnd;
                                var queAnl = doc.Range(ref range3, ref range4).Text.Replace("\v", "").Replace("\r", "").Trim();
                                if (!stemPart)
                                {
                                    if (string.IsNullOrEmpty(queAnl))
                                    {
                                        unique += ("【解析】\r略\r");
                                    }
                                    else
                                    {
                                        object range11 = wmi.PositionStart;
                                        object range22 = wmi.PositionEnd;
                                        unique += ("【解析】\r" + GetRangeText(doc, doc.Range(ref range11, ref range22), ignorePosition).Trim());
                                    }
                                }
                                else
                                {
                                    if (choiceQuesNo != 0)
                                    {
                                        if (string.IsNullOrEmpty(stemMd5))
                                        {
                                            if (string.IsNullOrEmpty(queAnl))
                                            {
                                                unique += ("【解析】\r1. 略\r");
                                            }
                                            else
                                            {
                                                object range11 = wmi.PositionStart;
                                                object range22 = wmi.PositionEnd;
                                                unique += ("【解析】\r1. " + GetRangeText(doc.Range(ref range11, ref range22), ignorePosition).Trim());
                                            }
                                        }
                                        else
                                        {
                                            if (string.IsNullOrEmpty(queAnl))
                                            {
                                                unique += (choiceQuesNo + ". 略\r");
                                            }
                                            else
                                            {
                                                object range11 = wmi.PositionStart;
                                                object range22 = wmi.PositionEnd;
                                                unique += (choiceQuesNo + ". " + GetRangeText(doc.Range(ref range11, ref range22), ignorePosition).Trim());
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case "结束":
                            stemPart = false;
                            complexQuesType = false;
                            unique = unique + stemMd5 + choiceMd5;
                            // As in the MD5 walk, an "结束" adds an entry even when unique is empty;
                            // here that entry is an empty string.
                            lstUniqueContents.Add(unique);
                            unique = string.Empty;
                            break;
                        default:
                            if (tag.IndexOf("选项", StringComparison.Ordinal) != -1)
                            {
                                unique += (Convert.ToChar(65 + quesNo++) + ". ");
                                object optionStart = wmi.PositionStart;
                                object optionEnd = wmi.PositionEnd;
                                unique += GetRangeTextEx(doc, doc.Range(ref optionStart, ref optionEnd), ignorePosition).Trim();
                            }
                            break;
                    }
                    i++;
                }
                if (!string.IsNullOrEmpty(unique))
                {
                    lstUniqueContents.Add(unique);
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the walk; strings already added stay in lstUniqueContents
                // and the caller gets code 4.
                errMsg = ex.Message;
                methodReturnValue = 4;
            }

            return methodReturnValue;
        }
     
        #endregion

        #region GetDocumentSpecifiedMd5(外面转换成md5值)

        /// <summary>
        /// Hashes prepared question strings, one MD5 per entry, in input order. With
        /// replaceSpaceAndOthers false each string is hashed as is. With it true, a null
        /// replaceChars strips spaces, carriage returns, tabs and vertical tabs, while a supplied
        /// replaceChars removes each listed string in list order instead. Returns 1 for a null
        /// input list, 4 if a conversion throws (logged through InfoLog, errMsg left untouched),
        /// otherwise 0.
        /// </summary>
        public int GetDocumentSpecifiedMd5(List<string> lstUniqueContents, ref List<string> lstMd5, ref string errMsg, bool replaceSpaceAndOthers = false, List<string> replaceChars = null)
        {
            if (lstUniqueContents == null)
            {
                errMsg = "空的试题唯一信息";
                return 1;
            }
            var methodReturnValue = 0;
            try
            {
                if (lstMd5 == null)
                {
                    // A null lstMd5 is replaced with a new list, which reaches the caller through
                    // ref; an existing list is appended to.
                    lstMd5 = new List<string>();
                }
                foreach (var recMsg in lstUniqueContents)
                {
                    if (!replaceSpaceAndOthers)
                    {
                        lstMd5.Add(ConvertToMd5(recMsg));
                    }
                    else if (replaceChars == null)
                    {
                        // Example: "A. x\r" becomes "A.x" before hashing.
                        lstMd5.Add(ConvertToMd5(recMsg.Replace(" ", "").Replace("\r", "").Replace("\t", "").Replace("\v", "")));
                    }
                    else
                    {
                        string info = recMsg;
                        // Removal order matters when entries overlap: ["ab", "b"] turns "aab" into
                        // "a", while ["b", "ab"] turns it into "aa".
                        foreach (var chara in replaceChars)
                        {
                            info = info.Replace(chara, "");
                        }
                        lstMd5.Add(ConvertToMd5(info));
                    }
                }
            }
            catch (Exception e)
            {
                InfoLog.write("GetDocumentSpecifiedMd5(List<string > lstUniqueContents, ref List<string> lstMd5, ref string errMsg): " + e.Message, true);
                methodReturnValue = 4;
            }

            return methodReturnValue;
        }
        
        #endregion
        
    }
}
