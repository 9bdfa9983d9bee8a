// Stand-in for the text-document host object model (namespace Microsoft.Office.Interop.Word): in-memory documents of text, ranges by character position, find/replace (not the real library)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;

namespace Microsoft.Office.Interop.Word
{
    public enum WdColor { wdColorBlack = 0, wdColorBlue = 16711680, wdColorRed = 255 }
    public enum WdUnits { wdCharacter = 1, wdWord = 2, wdStory = 6 }
    public enum WdFindWrap { wdFindStop = 0, wdFindContinue = 1 }
    public enum WdReplace { wdReplaceNone = 0, wdReplaceOne = 1, wdReplaceAll = 2 }
    public enum WdCollapseDirection { wdCollapseEnd = 0, wdCollapseStart = 1 }
    public enum WdParagraphAlignment { wdAlignParagraphLeft = 0 }
    public enum WdSaveFormat { wdFormatDocument = 0, wdFormatXML = 11, wdFormatDocumentDefault = 16 }
    public enum WdExportFormat { wdExportFormatPDF = 17 }
    public enum WdExportOptimizeFor { wdExportOptimizeForPrint = 0 }
    public enum WdExportRange { wdExportAllDocument = 0 }
    public enum WdExportItem { wdExportDocumentContent = 0 }
    public enum WdExportCreateBookmarks { wdExportCreateNoBookmarks = 0 }
    public enum WdWrapType { wdWrapInline = 7 }

    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);

    public class Application
    {
        internal Document active;
        internal string clipboard = "";
        bool visible;
        public Application() { Documents = new Documents(this); COMAddIns = new COMAddIns(); HostRuntime.LoadRegistered(this, "Word"); }
        public Documents Documents { get; private set; }
        public COMAddIns COMAddIns { get; private set; }
        public string Version { get { return "16.0"; } }
        public Document ActiveDocument { get { if (active == null) throw new InvalidOperationException("No document is open."); return active; } }
        public Window ActiveWindow { get { return active == null ? null : active.ActiveWindow; } }
        public Selection Selection { get { return ActiveDocument.selection; } }
        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        // Showing the application opens the plain host window.
        public bool Visible
        {
            get { return visible; }
            set { visible = value; HostWindow.ShowFor(this, value); }
        }
        public void Activate() { HostWindow.ShowFor(this, visible); }
        public void Quit() { foreach (Document d in Documents.List.ToArray()) d.Close(); HostWindow.ShowFor(this, false); }

        internal bool RaiseBeforeClose(Document d) { bool cancel = false; if (DocumentBeforeClose != null) DocumentBeforeClose(d, ref cancel); return cancel; }
    }

    public class Documents
    {
        readonly Application app;
        internal readonly List<Document> List = new List<Document>();
        internal Documents(Application app) { this.app = app; }
        public int Count { get { return List.Count; } }

        public Document Add(object Template = null, object NewTemplate = null, object DocumentType = null, object Visible = null)
        {
            Document d = new Document(app);
            List.Add(d); app.active = d;
            return d;
        }
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible) { return Add(); }

        // Reads a .docx (text, pictures, custom XML parts); other files are read as plain text.
        public Document Open(object FileName, object ConfirmConversions = null, object ReadOnly = null, object AddToRecentFiles = null, object PasswordDocument = null,
            object PasswordTemplate = null, object Revert = null, object WritePasswordDocument = null, object WritePasswordTemplate = null, object Format = null,
            object Encoding = null, object Visible = null, object OpenAndRepair = null, object DocumentDirection = null, object NoEncodingDialog = null, object XMLTransform = null)
        {
            string path = System.IO.Path.GetFullPath(Convert.ToString(FileName));
            Document d = new Document(app);
            OpenXmlIO.ReadDocx(path, d);
            d.fullName = path;
            List.Add(d); app.active = d;
            return d;
        }
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles, ref object PasswordDocument,
            ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Format,
            ref object Encoding, ref object Visible, ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        { return Open(FileName); }
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles, ref object PasswordDocument,
            ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Format,
            ref object Encoding, object Visible, ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        { return Open(FileName); }

        internal void Remove(Document d)
        {
            List.Remove(d);
            if (app.active == d) app.active = List.Count > 0 ? List[List.Count - 1] : null;
        }
    }

    public class Window
    {
        internal Window(Document d) { Document = d; }
        public Document Document { get; private set; }
        public Selection Selection { get { return Document.selection; } }
    }

    public class PageSetup
    {
        public float PageWidth { get; set; } = 595f;
        public float PageHeight { get; set; } = 842f;
        public float TopMargin { get; set; } = 72f;
        public float BottomMargin { get; set; } = 72f;
        public float LeftMargin { get; set; } = 90f;
        public float RightMargin { get; set; } = 90f;
    }

    // The document: its whole text with "\r" closing every paragraph, plus pictures, shapes and custom XML parts.
    public class _Document
    {
        internal StringBuilder text = new StringBuilder("\r");
        internal readonly List<InlineShape> inlines = new List<InlineShape>();
        internal readonly Application app;
        internal readonly Selection selection;
        internal string fullName;
        static int counter;

        internal _Document(Application app)
        {
            this.app = app;
            selection = new Selection((Document)this);
            ActiveWindow = new Window((Document)this);
            fullName = "Document" + (++counter);
            CustomXMLParts = new CustomXMLParts();
            PageSetup = new PageSetup();
            Shapes = new Shapes((Document)this);
        }
        public CustomXMLParts CustomXMLParts { get; private set; }
        public PageSetup PageSetup { get; private set; }
        public Shapes Shapes { get; private set; }
        public Window ActiveWindow { get; private set; }
        public string Name { get { return System.IO.Path.GetFileName(fullName); } }
        public string Path { get { return System.IO.Path.IsPathRooted(fullName) ? System.IO.Path.GetDirectoryName(fullName) : ""; } }
        public bool FormsDesign { get; private set; }
        public void ToggleFormsDesign() { FormsDesign = !FormsDesign; }

        // A closed document is gone from the host: using it throws, like a disconnected COM object.
        internal bool closed;
        public Range Content { get { if (closed) throw new System.Runtime.InteropServices.COMException("The object invoked has disconnected from its clients.", unchecked((int)0x80010108)); return new Range((Document)this, 0, text.Length); } }
        public Range Range(object Start = null, object End = null) { return new Range((Document)this, Pos(Start, 0), Pos(End, text.Length)); }
        public Range Range(ref object Start, ref object End) { return Range(Start, End); }
        public Paragraphs Paragraphs { get { return new Paragraphs((Document)this, 0, text.Length); } }
        public InlineShapes InlineShapes { get { return Content.InlineShapes; } }
        public Tables Tables { get { return new Tables(); } }
        public OMaths OMaths { get { return new OMaths(); } }

        public void Activate() { app.active = (Document)this; }
        public void Save() { SaveAs(fullName); }
        // Writes a .docx whatever the format asked for.
        public void SaveAs(object FileName = null, object FileFormat = null, object LockComments = null, object Password = null, object AddToRecentFiles = null,
            object WritePassword = null, object ReadOnlyRecommended = null, object EmbedTrueTypeFonts = null, object SaveNativePictureFormat = null, object SaveFormsData = null,
            object SaveAsAOCELetter = null, object Encoding = null, object InsertLineBreaks = null, object AllowSubstitutions = null, object LineEnding = null, object AddBiDiMarks = null)
        {
            string path = System.IO.Path.GetFullPath(Given(FileName) ? Convert.ToString(FileName) : fullName);
            OpenXmlIO.WriteDocx(path, (Document)this);
            fullName = path;
        }
        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
            ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData,
            ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        { SaveAs(FileName); }

        // Writes a plain PDF of the text lines.
        public void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, WdExportOptimizeFor optimizeFor)
        {
            SimplePdf.Write(OutputFileName, text.ToString().TrimEnd('\r').Split('\r', '\v'));
        }
        public void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport, WdExportOptimizeFor OptimizeFor, WdExportRange Range,
            int From, int To, WdExportItem Item, bool IncludeDocProps, bool KeepIRM, WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags,
            bool BitmapMissingFonts, bool UseISO19005_1, ref object FixedFormatExtClassPtr)
        {
            ExportAsFixedFormat(OutputFileName, ExportFormat, OptimizeFor);
        }

        public void Close(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null)
        {
            if (app.RaiseBeforeClose((Document)this)) return;
            if (SaveChanges is bool && (bool)SaveChanges || SaveChanges is int && (int)SaveChanges == -1) Save();
            app.Documents.Remove((Document)this);
            closed = true;
        }
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { Close(SaveChanges, OriginalFormat, RouteDocument); }

        internal static bool Given(object o) { return o != null && !(o is Missing); }
        int Pos(object o, int dflt) { return Given(o) ? Convert.ToInt32(o) : dflt; }
        internal int Clamp(int p) { return Math.Max(0, Math.Min(p, text.Length)); }

        // Text edits keep the selection and the pictures in place.
        internal void Replace(int start, int end, string s)
        {
            start = Clamp(start); end = Math.Max(start, Clamp(end));
            text.Remove(start, end - start).Insert(start, s);
            if (text.Length == 0 || text[text.Length - 1] != '\r') text.Append('\r');
            int delta = s.Length - (end - start);
            inlines.RemoveAll(i => i.pos >= start && i.pos < end);
            foreach (InlineShape i in inlines) if (i.pos >= end) i.pos += delta;
            if (selection.start >= end) selection.start += delta; else if (selection.start > start) selection.start = start;
            if (selection.end >= end) selection.end += delta; else if (selection.end > start) selection.end = start + s.Length;
        }
    }

    public class Document : _Document
    {
        internal Document(Application app) : base(app) { }
    }

    public class Font
    {
        public string Name { get; set; }
        public float Size { get; set; }
        public int Bold { get; set; }
        public WdColor Color { get; set; }
    }

    public class ParagraphFormat
    {
        public WdParagraphAlignment Alignment { get; set; }
        public int WordWrap { get; set; }
    }

    // Character formatting is kept on the range object only; the text model has none.
    public class Range
    {
        internal readonly Document doc;
        internal int start, end;
        internal Range(Document doc, int start, int end) { this.doc = doc; SetRange(start, end); }
        public int Start { get { return start; } set { start = doc.Clamp(value); if (end < start) end = start; } }
        public int End { get { return end; } set { end = doc.Clamp(value); if (start > end) start = end; } }
        public string Text
        {
            get { return doc.text.ToString(start, end - start); }
            set { doc.Replace(start, end, value ?? ""); end = start + (value ?? "").Length; }
        }
        public Font Font { get; } = new Font();
        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();
        public InlineShapes InlineShapes { get { return new InlineShapes(doc, start, end); } }
        public OMaths OMaths { get { return new OMaths(); } }
        public Hyperlinks Hyperlinks { get { return new Hyperlinks(); } }
        public Tables Tables { get { return new Tables(); } }
        public object EnhMetaFileBits { get { return Encoding.UTF8.GetBytes(Text); } }

        // Saves the text of the range as a document of its own.
        public void ExportFragment(string FileName, WdSaveFormat Format)
        {
            Document tmp = new Document(doc.app);
            tmp.text = new StringBuilder(Text.EndsWith("\r") ? Text : Text + "\r");
            OpenXmlIO.WriteDocx(System.IO.Path.GetFullPath(FileName), tmp);
        }
        public void InsertAfter(string Text) { doc.Replace(end, end, Text); end += Text.Length; }
        public void InsertBefore(string Text) { doc.Replace(start, start, Text); end += Text.Length; }
        public void InsertAlignmentTab(int Alignment, int RelativeTo = 0) { InsertAfter("\t"); }
        public int Delete(object Unit = null, object Count = null)
        {
            int s = start, e = start == end ? doc.Clamp(end + 1) : end;
            doc.Replace(s, e, "");
            end = start;
            return e - s;
        }
        public int Delete(ref object Unit, ref object Count) { return Delete(Unit, Count); }
        public void Select() { doc.selection.SetRange(start, end); }
        public void Copy() { doc.app.clipboard = Text; }
        public void Paste() { Text = doc.app.clipboard; }
        public void Collapse(ref object Direction) { if (_Document.Given(Direction) && Convert.ToInt32(Direction) == (int)WdCollapseDirection.wdCollapseEnd) start = end; else end = start; }
        internal void SetRange(int s, int e) { start = doc.Clamp(s); end = Math.Max(start, doc.Clamp(e)); }
    }

    public class Selection
    {
        internal readonly Document doc;
        internal int start, end;
        Find find;
        internal Selection(Document doc) { this.doc = doc; }
        public int Start { get { return start; } set { start = doc.Clamp(value); if (end < start) end = start; } }
        public int End { get { return end; } set { end = doc.Clamp(value); if (start > end) start = end; } }
        public Range Range { get { return new Range(doc, start, end); } }
        public string Text { get { return Range.Text; } set { Range r = Range; r.Text = value; SetRange(r.start, r.end); } }
        public Find Find { get { return find ?? (find = new Find(this)); } }
        public InlineShapes InlineShapes { get { return Range.InlineShapes; } }
        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();
        public void SetRange(int Start, int End) { start = doc.Clamp(Start); end = Math.Max(start, doc.Clamp(End)); }
        public void Collapse(ref object Direction) { Range r = Range; r.Collapse(ref Direction); SetRange(r.start, r.end); }
        public int StartOf(ref object Unit, ref object Extend) { SetRange(0, 0); return 0; }
        public int Delete(ref object Unit, ref object Count) { Range r = Range; int n = r.Delete(); SetRange(r.start, r.start); return n; }
        public int MoveRight(ref object Unit, ref object Count, ref object Extend)
        {
            int n = _Document.Given(Count) ? Convert.ToInt32(Count) : 1;
            int p = doc.Clamp(end + n);
            SetRange(_Document.Given(Extend) && Convert.ToInt32(Extend) != 0 ? start : p, p);
            return n;
        }
        public void Paste() { Text = doc.app.clipboard; SetRange(end, end); }
        // Puts the text of a document file in place of the selection.
        public void InsertFile(string FileName, ref object Range, ref object ConfirmConversions, ref object Link, ref object Attachment)
        {
            Document tmp = new Document(doc.app);
            OpenXmlIO.ReadDocx(System.IO.Path.GetFullPath(FileName), tmp);
            Text = tmp.text.ToString();
            SetRange(end, end);
        }
    }

    // Find on the selection: plain text, or the host's wildcards when MatchWildcards is set. A found match becomes the selection.
    public class Find
    {
        readonly Selection sel;
        internal Find(Selection sel) { this.sel = sel; Replacement = new Replacement(); Forward = true; }
        public string Text { get; set; } = "";
        public Replacement Replacement { get; private set; }
        public bool Forward { get; set; }
        public WdFindWrap Wrap { get; set; }
        public bool Format { get; set; }
        public bool MatchCase { get; set; }
        public bool MatchWholeWord { get; set; }
        public bool MatchWildcards { get; set; }
        public bool MatchByte { get; set; }
        public bool MatchAllWordForms { get; set; }
        public bool MatchSoundsLike { get; set; }
        public void ClearFormatting() { }

        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards, ref object MatchSoundsLike,
            ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format, ref object ReplaceWith, ref object Replace,
            ref object MatchKashida, ref object MatchDiacritics, ref object MatchAlefHamza, ref object MatchControl)
        {
            if (_Document.Given(FindText)) Text = Convert.ToString(FindText);
            if (_Document.Given(MatchCase)) this.MatchCase = Convert.ToBoolean(MatchCase);
            if (_Document.Given(MatchWholeWord)) this.MatchWholeWord = Convert.ToBoolean(MatchWholeWord);
            if (_Document.Given(MatchWildcards)) this.MatchWildcards = Convert.ToBoolean(MatchWildcards);
            if (_Document.Given(Forward)) this.Forward = Convert.ToBoolean(Forward);
            if (_Document.Given(Wrap)) this.Wrap = (WdFindWrap)Convert.ToInt32(Wrap);
            string with = _Document.Given(ReplaceWith) ? Convert.ToString(ReplaceWith) : Replacement.Text;
            WdReplace mode = _Document.Given(Replace) ? (WdReplace)Convert.ToInt32(Replace) : WdReplace.wdReplaceNone;
            if (string.IsNullOrEmpty(Text)) return false;

            Document doc = sel.doc;
            int s = sel.start, e = sel.end;
            bool inside = s != e; // a non-empty selection is searched within itself
            string all = doc.text.ToString();
            Regex rx = MakeRegex();
            if (mode == WdReplace.wdReplaceAll)
            {
                int from = inside ? s : 0, to = inside ? e : all.Length;
                string part = all.Substring(from, to - from);
                if (!rx.IsMatch(part)) return false;
                string repl = rx.Replace(part, ReplacementPattern(with));
                doc.Replace(from, to, repl);
                sel.SetRange(from, from + repl.Length);
                return true;
            }
            Match m = FindOne(rx, all, s, e, inside);
            if (m == null && this.Wrap == WdFindWrap.wdFindContinue && !inside)
                m = FindOne(rx, all, this.Forward ? 0 : all.Length, this.Forward ? 0 : all.Length, false);
            if (m == null) return false;
            if (mode == WdReplace.wdReplaceOne)
            {
                string r = m.Result(ReplacementPattern(with));
                doc.Replace(m.Index, m.Index + m.Length, r);
                sel.SetRange(m.Index, m.Index + r.Length);
            }
            else sel.SetRange(m.Index, m.Index + m.Length);
            return true;
        }

        Match FindOne(Regex rx, string all, int s, int e, bool inside)
        {
            if (this.Forward)
            {
                Match m = rx.Match(all, inside ? s : e);
                return m.Success && (!inside || m.Index + m.Length <= e) ? m : null;
            }
            Match last = null;
            foreach (Match m in rx.Matches(all.Substring(0, inside ? e : s)))
                if (!inside || m.Index >= s) last = m;
            return last;
        }

        Regex MakeRegex()
        {
            string p = MatchWildcards ? FromWildcards(Text) : Regex.Escape(Text).Replace("\\^p", "\r").Replace("^p", "\r").Replace("\\^t", "\t").Replace("^t", "\t");
            if (MatchWholeWord) p = "\\b" + p + "\\b";
            return new Regex(p, MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
        }

        // Wildcards: ? one char, * any run, @ one or more, <> word ends, [!x] not, {n;m} counts, \x literal.
        static string FromWildcards(string w)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < w.Length; i++)
            {
                char c = w[i];
                if (c == '\\' && i + 1 < w.Length) sb.Append(Regex.Escape(w[++i].ToString()));
                else if (c == '?') sb.Append('.');
                else if (c == '*') sb.Append(".*?");
                else if (c == '@') sb.Append('+');
                else if (c == '<' || c == '>') sb.Append("\\b");
                else if (c == '[' && i + 1 < w.Length && w[i + 1] == '!') { sb.Append("[^"); i++; }
                else if (c == '{' && w.IndexOf('}', i) > i) { int j = w.IndexOf('}', i); sb.Append(w.Substring(i, j - i + 1).Replace(';', ',')); i = j; }
                else if (c == '^' && i + 1 < w.Length && w[i + 1] == 'p') { sb.Append("\\r"); i++; }
                else if ("[]()-".IndexOf(c) >= 0) sb.Append(c);
                else sb.Append(Regex.Escape(c.ToString()));
            }
            return sb.ToString();
        }

        string ReplacementPattern(string with)
        {
            with = (with ?? "").Replace("$", "$$").Replace("^p", "\r").Replace("^&", "$0");
            return MatchWildcards ? Regex.Replace(with, @"\\(\d)", "$$$1") : with;
        }
    }

    public class Replacement
    {
        public string Text { get; set; } = "";
    }

    public class Paragraph
    {
        internal Paragraph(Range r) { Range = r; }
        public Range Range { get; private set; }
    }

    // The paragraphs touching a span of the document, found from the "\r" marks (1-based).
    public class Paragraphs : IEnumerable
    {
        readonly Document doc;
        readonly List<Paragraph> list = new List<Paragraph>();
        internal Paragraphs(Document doc, int s, int e)
        {
            this.doc = doc;
            string t = doc.text.ToString();
            for (int p = 0, q; p < t.Length; p = q)
            {
                q = t.IndexOf('\r', p);
                q = q < 0 ? t.Length : q + 1;
                if (q > s && (p < e || p == s)) list.Add(new Paragraph(new Range(doc, p, q)));
            }
        }
        public int Count { get { return list.Count; } }
        public Paragraph this[int Index] { get { return list[Index - 1]; } }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
        // Adds an empty paragraph at the end of the document, or before the given range.
        public Paragraph Add(ref object Range)
        {
            Range at = Range as Range;
            int pos = at != null ? at.start : doc.text.Length;
            doc.Replace(pos, pos, "\r");
            return new Paragraph(new Range(doc, pos, pos + 1));
        }
    }

    // A picture or control inside the text: kept as an entry at a character position.
    public class InlineShape
    {
        internal readonly Document doc;
        internal int pos;
        internal readonly string FileName;
        internal InlineShape(Document doc, int pos, string file, string progId) { this.doc = doc; this.pos = pos; FileName = file; OLEFormat = new OLEFormat { ProgID = progId, Object = progId == null ? null : new OLEControlObject() }; Width = 100; Height = 100; }
        public float Width { get; set; }
        public float Height { get; set; }
        public string AlternativeText { get; set; }
        public OLEFormat OLEFormat { get; private set; }
        public Range Range { get { return new Range(doc, pos, pos); } }
        public void Delete() { doc.inlines.Remove(this); }
        public void Select() { doc.selection.SetRange(pos, pos); }
        public Shape ConvertToShape()
        {
            doc.inlines.Remove(this);
            Shape s = new Shape(doc, FileName, OLEFormat.ProgID) { Width = Width, Height = Height, inline = this };
            s.OLEFormat.Object = OLEFormat.Object; // the same control
            doc.Shapes.list.Add(s);
            return s;
        }
    }

    public class InlineShapes
    {
        readonly Document doc;
        readonly int s, e;
        internal InlineShapes(Document doc, int s, int e) { this.doc = doc; this.s = s; this.e = e; }
        List<InlineShape> Items() { return doc.inlines.FindAll(i => i.pos >= s && (i.pos < e || i.pos == s)); }
        public int Count { get { return Items().Count; } }
        public InlineShape this[int Index] { get { return Items()[Index - 1]; } }
        public InlineShape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range) { return Add(FileName, null, Range); }
        public InlineShape AddOLEControl(ref object ClassType, ref object Range) { return Add(null, Convert.ToString(ClassType), Range); }
        InlineShape Add(string file, string progId, object range)
        {
            Range r = range as Range;
            InlineShape i = new InlineShape(doc, r != null ? r.start : s, file, progId);
            if (file != null && System.IO.File.Exists(file))
                using (System.Drawing.Image img = System.Drawing.Image.FromStream(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(file)))) { i.Width = img.Width * 0.75f; i.Height = img.Height * 0.75f; }
            doc.inlines.Add(i);
            return i;
        }
    }

    // Wrapping a floating shape in line with the text makes it an inline shape again.
    public class WrapFormat
    {
        internal Shape shape;
        WdWrapType type;
        public WdWrapType Type { get { return type; } set { type = value; if (value == WdWrapType.wdWrapInline) shape.ConvertToInlineShape(); } }
    }
    public class OLEFormat { internal string ProgID; public object Object { get; set; } }

    // A floating picture or control.
    public class Shape
    {
        readonly Document doc;
        internal readonly string FileName;
        internal float Width, Height;
        internal InlineShape inline; // the inline shape it was made from: its place and alternative text
        public float Left { get; set; }
        public float Top { get; set; }
        internal Shape(Document doc, string file, string progId) { this.doc = doc; FileName = file; OLEFormat = new OLEFormat { ProgID = progId }; WrapFormat = new WrapFormat { shape = this }; }
        public WrapFormat WrapFormat { get; private set; }
        public OLEFormat OLEFormat { get; private set; }
        public InlineShape ConvertToInlineShape()
        {
            doc.Shapes.list.Remove(this);
            InlineShape i = inline ?? new InlineShape(doc, 0, FileName, OLEFormat.ProgID);
            i.Width = Width; i.Height = Height;
            doc.inlines.Add(i);
            return i;
        }
    }

    public class Shapes : IEnumerable
    {
        internal readonly List<Shape> list = new List<Shape>();
        internal Shapes(Document doc) { }
        public int Count { get { return list.Count; } }
        public IEnumerator GetEnumerator() { return list.ToArray().GetEnumerator(); }
    }

    // Tables, equations and hyperlinks are not modelled: a document's text has none.
    public class Table { public Range Range { get { return null; } } }
    public class Tables
    {
        public int Count { get { return 0; } }
        public Table this[int Index] { get { throw new ArgumentOutOfRangeException("Index"); } }
    }
    public class OMath { public Range Range { get { return null; } } }
    public class OMaths : IEnumerable
    {
        public int Count { get { return 0; } }
        public OMath this[int Index] { get { throw new ArgumentOutOfRangeException("Index"); } }
        public IEnumerator GetEnumerator() { yield break; }
    }
    public class Hyperlink { }
    public class Hyperlinks
    {
        // The text to display replaces the anchor's text; the link itself is not kept.
        public Hyperlink Add(object Anchor, ref object Address, ref object SubAddress, ref object ScreenTip, ref object TextToDisplay, ref object Target)
        {
            if (TextToDisplay is string) ((Range)Anchor).Text = (string)TextToDisplay;
            return new Hyperlink();
        }
    }
}
