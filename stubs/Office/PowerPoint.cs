// Stand-in for the slide-show host object model (namespace Microsoft.Office.Interop.PowerPoint): in-memory presentations of slides and shapes (not the real library)
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSaveAsFileType { ppSaveAsDefault = 11 }
    public enum PpSelectionType { ppSelectionSlides = 1, ppSelectionShapes = 2 }
    public enum PpActionType { ppActionHyperlink = 7, ppActionRunProgram = 8 }
    public enum PpMouseActivation { ppMouseClick = 1 }

    public delegate void EApplication_PresentationBeforeCloseEventHandler(Presentation Pres, ref bool Cancel);
    public delegate void EApplication_WindowSelectionChangeEventHandler(Selection Sel);
    public delegate void EApplication_SlideShowBeginEventHandler(SlideShowWindow Wn);

    public class Application
    {
        internal Presentation active;
        MsoTriState visible = MsoTriState.msoFalse;
        public Application() { Presentations = new Presentations(this); COMAddIns = new COMAddIns(); HostRuntime.LoadRegistered(this, "PowerPoint"); }
        public Presentations Presentations { get; private set; }
        public COMAddIns COMAddIns { get; private set; }
        public string Version { get { return "16.0"; } }
        public Presentation ActivePresentation { get { if (active == null) throw new InvalidOperationException("No presentation is open."); return active; } }
        public DocumentWindow ActiveWindow { get { return active == null ? null : active.Window; } }
        public event EApplication_PresentationBeforeCloseEventHandler PresentationBeforeClose;
        public event EApplication_WindowSelectionChangeEventHandler WindowSelectionChange;
#pragma warning disable CS0067 // the stand-in has no slide show, so this is never raised
        public event EApplication_SlideShowBeginEventHandler SlideShowBegin;
#pragma warning restore CS0067
        // Showing the application opens the plain host window.
        public MsoTriState Visible
        {
            get { return visible; }
            set { visible = value; HostWindow.ShowFor(this, value != MsoTriState.msoFalse); }
        }
        public void Activate() { HostWindow.ShowFor(this, visible != MsoTriState.msoFalse); }
        public void Quit() { foreach (Presentation p in Presentations.List.ToArray()) p.Close(); HostWindow.ShowFor(this, false); }

        internal bool RaiseBeforeClose(Presentation p) { bool cancel = false; if (PresentationBeforeClose != null) PresentationBeforeClose(p, ref cancel); return cancel; }
        internal void RaiseSelectionChange() { if (WindowSelectionChange != null && active != null) WindowSelectionChange(active.Window.Selection); }
    }

    public class Presentations
    {
        readonly Application app;
        internal readonly List<Presentation> List = new List<Presentation>();
        internal Presentations(Application app) { this.app = app; }
        public int Count { get { return List.Count; } }
        // Used by the host to start a new presentation of one empty slide.
        public Presentation Add(MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            Presentation p = new Presentation(app);
            p.Slides.Add();
            List.Add(p); app.active = p;
            return p;
        }
        public Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            string path = System.IO.Path.GetFullPath(FileName);
            Presentation p = new Presentation(app);
            Word.OpenXmlIO.ReadPptx(path, p);
            if (p.Slides.Count == 0) p.Slides.Add();
            p.fullName = path;
            List.Add(p); app.active = p;
            return p;
        }
        internal void Remove(Presentation p) { List.Remove(p); if (app.active == p) app.active = List.Count > 0 ? List[List.Count - 1] : null; }
    }

    public class PageSetup
    {
        public float SlideWidth { get; set; } = 720f;
        public float SlideHeight { get; set; } = 540f;
    }

    public class Presentation
    {
        internal string fullName;
        internal string sourceFile; // the file it came from: saving keeps its parts
        static int counter;
        internal Presentation(Application app)
        {
            Application = app;
            fullName = "Presentation" + (++counter);
            slides = new Slides(this);
            CustomXMLParts = new CustomXMLParts();
            PageSetup = new PageSetup();
            Window = new DocumentWindow(this);
            Windows = new DocumentWindows(Window);
        }
        internal readonly Application Application;
        readonly Slides slides;
        internal bool closed; // a closed presentation is gone from the host: using it throws, like a disconnected COM object
        public Slides Slides { get { if (closed) throw new System.Runtime.InteropServices.COMException("The object invoked has disconnected from its clients.", unchecked((int)0x80010108)); return slides; } }
        public CustomXMLParts CustomXMLParts { get; private set; }
        public PageSetup PageSetup { get; private set; }
        internal DocumentWindow Window;
        public DocumentWindows Windows { get; private set; }
        public string Name { get { return System.IO.Path.GetFileName(fullName); } }
        public string Path { get { return System.IO.Path.IsPathRooted(fullName) ? System.IO.Path.GetDirectoryName(fullName) : ""; } }
        public void Save() { SaveAs(fullName); }
        public void SaveAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed)
        {
            SaveCopyAs(FileName, FileFormat, EmbedTrueTypeFonts);
            fullName = sourceFile = System.IO.Path.GetFullPath(FileName);
        }
        public void SaveCopyAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed)
        {
            Word.OpenXmlIO.WritePptx(System.IO.Path.GetFullPath(FileName), this);
        }
        public void Close()
        {
            if (Application.RaiseBeforeClose(this)) return;
            Application.Presentations.Remove(this);
            closed = true;
        }
    }

    public class DocumentWindow
    {
        internal DocumentWindow(Presentation p) { Selection = new Selection(p); }
        public Selection Selection { get; private set; }
    }

    public class DocumentWindows
    {
        readonly DocumentWindow w;
        internal DocumentWindows(DocumentWindow w) { this.w = w; }
        public DocumentWindow this[int Index] { get { if (Index != 1) throw new ArgumentOutOfRangeException("Index"); return w; } }
    }

    public class SlideShowWindow { }

    // The window selection: the slide (first by default) and the shapes picked in the host window's slide list.
    public class Selection
    {
        readonly Presentation p;
        internal readonly List<Shape> shapes = new List<Shape>();
        internal Slide slide;
        internal Selection(Presentation p) { this.p = p; }
        public PpSelectionType Type { get { return shapes.Count > 0 ? PpSelectionType.ppSelectionShapes : PpSelectionType.ppSelectionSlides; } }
        public SlideRange SlideRange { get { return new SlideRange(p.Slides.list.Contains(slide) ? slide : p.Slides.list[0]); } }
        public ShapeRange ShapeRange { get { return new ShapeRange(new List<Shape>(shapes)); } }
        public void Delete() { foreach (Shape s in shapes.ToArray()) s.Delete(); }
    }

    public class Slides
    {
        readonly Presentation p;
        internal readonly List<Slide> list = new List<Slide>();
        internal Slides(Presentation p) { this.p = p; }
        public int Count { get { return list.Count; } }
        internal Slide Add() { Slide s = new Slide(p); list.Add(s); return s; }
    }

    public class Slide
    {
        internal readonly Presentation p;
        internal Slide(Presentation p) { this.p = p; Shapes = new Shapes(this); }
        internal readonly Shapes Shapes;
        internal int SlideIndex { get { return p.Slides.list.IndexOf(this) + 1; } }
    }

    public class SlideRange
    {
        readonly Slide slide;
        internal SlideRange(Slide slide) { this.slide = slide; }
        public Shapes Shapes { get { return slide.Shapes; } }
    }

    public class Hyperlink { public string Address { get; set; } }
    public class ActionSetting
    {
        internal ActionSetting() { Hyperlink = new Hyperlink(); }
        public PpActionType Action { get; set; }
        public Hyperlink Hyperlink { get; private set; }
    }
    public class ActionSettings
    {
        readonly Dictionary<PpMouseActivation, ActionSetting> map = new Dictionary<PpMouseActivation, ActionSetting>();
        internal ActionSettings() { }
        public ActionSetting this[PpMouseActivation Index] { get { ActionSetting a; if (!map.TryGetValue(Index, out a)) map[Index] = a = new ActionSetting(); return a; } }
    }

    public class TextRange
    {
        readonly TextFrame frame;
        internal TextRange(TextFrame frame) { this.frame = frame; ActionSettings = new ActionSettings(); }
        public ActionSettings ActionSettings { get; private set; }
        public TextRange InsertAfter(string NewText = "") { frame.text += NewText; return this; }
    }
    public class TextFrame
    {
        internal string text = "";
        internal TextFrame() { TextRange = new TextRange(this); }
        public TextRange TextRange { get; private set; }
    }

    public class OLEFormat { internal string ProgID; public object Object { get; internal set; } }

    public class Shape
    {
        internal readonly Slide slide;
        internal string FileName;
        internal Shape(Slide slide, MsoShapeType type, float l, float t, float w, float h)
        {
            this.slide = slide; Type = type; Left = l; Top = t; Width = w < 0 ? 100 : w; Height = h < 0 ? 100 : h;
            TextFrame = new TextFrame(); ActionSettings = new ActionSettings(); OLEFormat = new OLEFormat();
            Name = type.ToString().Substring(3) + " " + (slide.Shapes.list.Count + 1);
        }
        internal string Name;
        internal MsoShapeType Type;
        internal float Left, Top;
        // Every shape here has a rectangular frame; PowerPoint gives msoShapeNotPrimitive to the empty placeholders it makes, which the stand-in does not make.
        public MsoAutoShapeType AutoShapeType { get { return MsoAutoShapeType.msoShapeRectangle; } }
        public float Width { get; set; }
        public float Height { get; set; }
        public string AlternativeText { get; set; }
        public TextFrame TextFrame { get; private set; }
        public ActionSettings ActionSettings { get; private set; }
        public OLEFormat OLEFormat { get; private set; }
        public void Delete() { slide.Shapes.list.Remove(this); slide.p.Window.Selection.shapes.Remove(this); }
    }

    // Shapes picked in the window; the single-shape members act on the first one.
    public class ShapeRange
    {
        readonly List<Shape> list;
        internal ShapeRange(List<Shape> list) { this.list = list; }
        public int Count { get { return list.Count; } }
        public MsoShapeType Type { get { return list[0].Type; } }
        public OLEFormat OLEFormat { get { return list[0].OLEFormat; } }
        public string AlternativeText { get { return list[0].AlternativeText; } set { foreach (Shape s in list) s.AlternativeText = value; } }
        public float Width { get { return list[0].Width; } }
        public float Height { get { return list[0].Height; } }
        public float Top { get { return list[0].Top; } }
        public float Left { get { return list[0].Left; } }
    }

    public class Shapes
    {
        readonly Slide slide;
        internal readonly List<Shape> list = new List<Shape>();
        internal Shapes(Slide slide) { this.slide = slide; }
        public int Count { get { return list.Count; } }
        public Shape this[object Index] { get { return list[Convert.ToInt32(Index) - 1]; } }

        internal Shape Add(MsoShapeType type, float l, float t, float w, float h, string file)
        {
            Shape s = new Shape(slide, type, l, t, w, h) { FileName = file };
            list.Add(s);
            return s;
        }
        public Shape AddPicture(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1)
        {
            if (!System.IO.File.Exists(FileName)) throw new System.IO.FileNotFoundException(FileName);
            if (Width < 0 || Height < 0)
                using (System.Drawing.Image img = System.Drawing.Image.FromStream(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(FileName)))) { if (Width < 0) Width = img.Width * 0.75f; if (Height < 0) Height = img.Height * 0.75f; }
            return Add(MsoShapeType.msoPicture, Left, Top, Width, Height, FileName);
        }
        public Shape AddMediaObject(string FileName, float Left = 0, float Top = 0, float Width = -1, float Height = -1)
        {
            return Add(MsoShapeType.msoMedia, Left, Top, Width, Height, FileName);
        }
        public Shape AddOLEObject(float Left = 0, float Top = 0, float Width = -1, float Height = -1, string ClassName = "", string FileName = "",
            MsoTriState DisplayAsIcon = MsoTriState.msoFalse, string IconFileName = "", int IconIndex = 0, string IconLabel = "", MsoTriState Link = MsoTriState.msoFalse)
        {
            Shape s = Add(string.IsNullOrEmpty(ClassName) ? MsoShapeType.msoEmbeddedOLEObject : MsoShapeType.msoOLEControlObject, Left, Top, Width, Height, FileName);
            s.OLEFormat.ProgID = ClassName;
            if (s.Type == MsoShapeType.msoOLEControlObject) s.OLEFormat.Object = new OLEControlObject();
            return s;
        }
        public Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height)
        {
            return Add(MsoShapeType.msoTextBox, Left, Top, Width, Height, null);
        }
    }
}
