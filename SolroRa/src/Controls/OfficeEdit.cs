/*
 * Inserts pictures, media, embedded files and ActiveX controls into the active PowerPoint slide or
 * the Word selection of the hosting Office add-in. Globals.ThisAddIn.Owner picks the host: 1 takes
 * the PowerPoint path and any other value takes the Word path. Each PowerPoint insert here first
 * calls clear_msoShapeNotPrimitive to strip leading non-primitive shapes from the selected slide.
 * Control inserts turn a CLSID string into a ProgID through Ole32, create the control, then set
 * its properties by late-bound reflection on the OLE automation object; the extra settings are
 * chosen by comparing the CLSID to the constants here. Most errors are caught and written through
 * InfoLog.write, sometimes with a MessageBox, so callers usually get no exception back.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using SolroRa.Utillity;

namespace SolroRa.Controls
{
    partial class OfficeEdit
    {

        /*-----------------------ocx--guid---------------------*/
        public const string clsid_Flash = "D27CDB6E-AE6D-11cf-96B8-444553540000";
        /// <summary>
        /// The CLSID constants are const so they can serve as case labels in the switch statements
        /// of addObject and addMediaObject. Matching is an exact, ordinal string comparison, so the
        /// same GUID passed in another letter case or wrapped in braces falls through to the
        /// default branch.
        /// </summary>
        public const string clsid_Media = "6BF52A52-394A-11D3-B153-00C04F79FAA6";
        public const string clsid_Real = "CFCDAA03-8BE4-11CF-B84B-0020AFBBCCFA";

        /*------------------------支持格式-----------------------*/
        public static string ExName_Picture = "*.emf; "+"*.wmf; "+"*.jpg; "+"*.jpeg; "+"*.jfif; "+"*.jpe; "+"*.png; "+"*.bmp; "+"*.dib; "+"*.rle; "+"*.bmz; "+"*.gif; "+"*.gfa; "+"*.emz; "+"*.wmz; "+"*.pcz; "+"*.tif; "+"*.tiff; "+"*.cdr; "+"*.cgm; "+"*.eps; "+"*.pct; "+"*.pict; "+"*.wpg";
        /// <summary>
        /// Each ExName_ string is a list of wildcard patterns joined by semicolons. The lists
        /// overlap: *.mp2 appears in the media, audio and real lists, and *.wmz in both the picture
        /// and media lists, so one file can match more than one category.
        /// </summary>
        public static string ExName_Media = "*.asf; "+"*.asx; "+"*.wpl; "+"*.wm; "+"*.wmx; "+"*.wmd; "+"*.wmz; "+"*.wmv; "+"*.wvx; "+"*.avi; "+"*.mpeg; "+"*.mpg; "+"*.mpe; "+"*.m1v; "+"*.mp2; "+"*.mpv2; "+"*.mp2v; "+"*.mpa; "+"*.dvr-ms; "+"*.wma; "+"*.wax; "+"*.cda; "+"*.wav; "+"*.mp3; "+"*.mid; "+"*.midi; "+"*.rmi; "+"*.aif; "+"*.aifc; "+"*.aiff; "+"*.au; "+"*.snd; "+"*.mp4";
        public static string ExName_Audio = "*.asf;  " + "*.wmd; " + "*.mp2;  " + "*.wma; " + "*.wav; " + "*.wax; " + "*.cda; " + "*.mp3; " + "*.mid; " + "*.midi ";
        public static string ExName_Video = "*.asx;  " + "*.wpl; " + "*.wm; " + "*.wmx; " + "*.wmz; " + "*.wmv; " + "*.wvx; " + "*.avi; " + "*.mpeg; " + "*.mpg; " + "*.m1v;  " + "*.mpv2; " + "*.mp2v;  " + "*.mpa; " + "*.dvr-ms;  " + "*.rmi; " + "*.aif; " + "*.aifc; " + "*.aiff; " + "*.au; " + "*.snd; " + "*.mp4";
        public static string ExName_Real = "*.rnx; " + "*.rmp; " + "*.rms; " + "*.ram; " + "*.rmm; " + "*.rsml; " + "*.rmj; " + "*.rjt; " + "*.rmx; " + "*.rmvb; " + "*.rmra; " + "*.rp; " + "*.rv; " + "*.rt; " + "*.mov; " + "*.qt; " + "*.rm; " + "*.ra; " + "*.acc; " + "*.m4a; " + "*.m4p; " + "*.mp2; " + "*.mp1; " + "*.mpga; " + "*.acp; " + "*.divx";
        public static string ExName_Flash = "*.swf";
        public static string ExName_exe = "*.doc;*.docx;*.ppt;*.pptx;*.exe;*.xlsx;*.xls;*.exe";

        /// <summary>
        /// Ole32 lookup of the ProgID registered for a CLSID. addObject and addMediaObject use it
        /// to turn their CLSID argument into the class name that AddOLEObject and AddOLEControl
        /// expect, and they treat a null or empty result as an unregistered control.
        /// </summary>
        [DllImport("Ole32.dll")]
        private static extern long ProgIDFromCLSID([In] ref Guid clsid, [MarshalAs(UnmanagedType.LPWStr)] out string lplpszProgID);


        #region cpp中Visible的转换

        /// <summary>
        /// Derives from AxHost only to reach its protected static picture converters, which the
        /// methods below republish as public static members. No instance is needed to call them;
        /// the base constructor just receives the CLSID string that AxHost requires.
        /// </summary>
        public class ImageConverter2 : AxHost
        {
            public ImageConverter2()
                : base("59EE46BA-677D-4d20-BF10-8D8067CB8B33")
            {

            }
            /// <summary>
            /// Converts a managed Image to the COM IPictureDisp interface through AxHost's helper
            /// and casts the result to the stdole type.
            /// </summary>
            public static stdole.IPictureDisp ImageToIpicture(System.Drawing.Image image)
            {
                return (stdole.IPictureDisp) AxHost.GetIPictureDispFromPicture(image);
            }

            /// <summary>
            /// Reverse direction: builds a managed Image from an OLE picture object.
            /// </summary>
            public static System.Drawing.Image IPictureToImage(stdole.StdPicture picture)
            {
                return AxHost.GetPictureFromIPicture(picture);
            }

            /// <summary>
            /// Same source as ImageToIpicture, but returns the IPicture form cast to StdPicture.
            /// </summary>
            public static stdole.StdPicture ImageToStdPicture(System.Drawing.Image image)
            {
                return (stdole.StdPicture) AxHost.GetIPictureFromPicture(image);
            }
        }


        #endregion

        #region 清理幻灯片上自动生成的占位符
        /// <summary>
        /// Runs in two independent guarded phases. The first matters only when nothing is selected
        /// in the first document window: if the presentation then has no slides, the user is told
        /// to create one and the method returns without touching shapes. The second phase removes
        /// shapes from the front of the selected slide's shape collection while each one has
        /// AutoShapeType msoShapeNotPrimitive, and stops at the first shape that does not.
        /// </summary>
        private static void clear_msoShapeNotPrimitive()
        {
            try
            {
                // Compares the enum's name as text. Any other selection type skips the slide-count
                // check entirely.
                if (Globals.ThisAddIn.PptApplication.ActivePresentation.Windows[1].Selection.Type.ToString() == "ppSelectionNone")
                {
                    var slides = Globals.ThisAddIn.PptApplication.ActivePresentation.Slides;
                    int totalSlides = slides.Count;
                    if (totalSlides <= 0)
                    {
                        MessageBox.Show("请首先建立一个POWERPOINT幻灯片！", "提示");
                        return;
                    }

                }
            }
            catch(Exception ex)
            {
                // A failure here is only logged, and the method still goes on to the deletion
                // phase.
                InfoLog.write("判断是否有slide选中异常！"+ex.Message , true);
            }
            try
            {
                // Reading SlideRange throws when the selection holds no slide; that lands in the
                // catch below, which shows the select-a-slide message and logs it.
                Microsoft.Office.Interop.PowerPoint.Shapes shs = Globals.ThisAddIn.PptApplication.ActivePresentation.Windows[1].Selection.SlideRange.Shapes;

                while (shs.Count > 0)
                {
                    // Always index 1: Shapes is 1-based and Delete shifts the remaining shapes
                    // down, so the front shape is reread on each pass. Example: for shapes
                    // [non-primitive, non-primitive, rectangle], two deletes run and the loop
                    // stops at the rectangle; any shapes after it stay, even non-primitive ones.
                    Microsoft.Office.Interop.PowerPoint.Shape sh = shs[1];
                    if (sh.AutoShapeType != Microsoft.Office.Core.MsoAutoShapeType.msoShapeNotPrimitive)
                    {
                        break;
                    }
                    sh.Delete();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("请首先选中一个幻灯片！"+ex.Message, "提示");
                 InfoLog.write("清除PPT占位符异常！" + ex.Message, true);
            }
        }

        #endregion

        #region  savePicto()器

        /**
         * 图片资源保存
         */
        public static void SavePicToPpt(string path, string flashVars)
        {
            try
            {
                // Two-argument calls resolve to this overload rather than the one below, because
                // C# prefers the candidate that needs no default parameter values. Both overloads
                // end in the same AddPicture call; this one writes no start or success log lines.
                clear_msoShapeNotPrimitive();

                // LinkToFile msoFalse with SaveWithDocument msoTrue embeds the image rather than
                // linking it. Left and top of 0 put it at the slide's top-left corner, and width
                // and height of -1 keep the picture's own size.
                Microsoft.Office.Interop.PowerPoint.Shape sh = Globals.ThisAddIn.PptApplication.ActivePresentation.Windows[1].Selection.SlideRange.Shapes.AddPicture(path, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue, 0, 0, -1, -1);
                // The caller's flashVars string is stored on the shape as its alternative text.
                sh.AlternativeText = flashVars;
            }
            catch (Exception ex)
            {
                InfoLog.write("OfficeEdit类 SavePicToPpt 插入图片类型资源异常：" + ex.Message, true);
            }
        }

        /// <summary>
        /// Omitted size arguments default to -1, the picture's own size, and an omitted position
        /// defaults to the slide's top-left corner. A failed insert is logged with the start line
        /// but without the success line, and nothing is rethrown.
        /// </summary>
        public static void SavePicToPpt(string path, string flashVars, float height = -1, float width = -1, float top = 0, float left = 0)
        {
            try
            {
                clear_msoShapeNotPrimitive();
                InfoLog.write("OfficeEdit类 SavePicToPpt插入图片到ppt中,开始",true);
                // Callers pass height before width and top before left, while AddPicture takes
                // left, top, width, height; the argument list here reorders them.
                Microsoft.Office.Interop.PowerPoint.Shape sh = Globals.ThisAddIn.PptApplication.ActivePresentation.Windows[1].Selection.SlideRange.Shapes.AddPicture(path, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue, left, top, width, height);
                sh.AlternativeText = flashVars;
                InfoLog.write("OfficeEdit类 SavePicToPpt插入图片到ppt中,成功", true);
            }
            catch (Exception ex)
            {
                InfoLog.write("OfficeEdit类 SavePicToPpt插入图片到ppt中,异常" + ex.Message, true);
            }
        }

        /// <summary>
        /// Inserts the picture inline at the Word selection and sizes it, then converts it to a
        /// floating Shape so that top and left can be applied. When RibbonMain.wordtype is empty or
        /// "inilineshape", the wrap type is then set back to inline; any other value leaves the
        /// picture floating at the given position. Failures are logged, not rethrown.
        /// </summary>
        public static void SavePicToWord(string path, string flashVars, float height, float width, float top = 0, float left = 0)
        {

            try
            {
                InfoLog.write("OfficeEdit类 SavePicToWord插入图片到word中,开始", true);
                object LinkToFile = Microsoft.Office.Core.MsoTriState.msoFalse;
                object SaveWithDocument = Microsoft.Office.Core.MsoTriState.msoTrue;
                object Anchor = Globals.ThisAddIn.WordApplication.Selection.Range;
                // Anchor is the current selection range; LinkToFile false and SaveWithDocument
                // true embed the image in the document.
                Microsoft.Office.Interop.Word.InlineShape shape = Globals.ThisAddIn.WordApplication.Selection.InlineShapes.AddPicture(path, ref LinkToFile, ref SaveWithDocument, ref Anchor);
                shape.Select();
                shape.AlternativeText = flashVars;
                // Width and height are applied while the picture is still inline, before
                // ConvertToShape. They have no defaults, so the caller must supply real point
                // sizes.
                shape.Width = width;
                shape.Height = height;
                Microsoft.Office.Interop.Word.Shape shape1 = shape.ConvertToShape();
                shape1.Top = top;
                shape1.Left = left;
                if (RibbonMain.wordtype.Equals("") || RibbonMain.wordtype.Equals("inilineshape"))
                {
                    shape1.WrapFormat.Type = Microsoft.Office.Interop.Word.WdWrapType.wdWrapInline;

                }
                InfoLog.write("OfficeEdit类 SavePicToWord插入图片到word中,成功", true);
            }
            catch (Exception ex)

            {
                InfoLog.write("OfficeEdit类 SavePicToWord插入图片到word中,异常" + ex.Message, true);
            }
        }
        //插入word单个图片
        public static void SavePicToWord(string path, string flashVars)
        {
            // Same embedding as the sized overload, but at the picture's own size, with no
            // positioning and no try block, so a failure here reaches the caller. The picture
            // always ends up with inline wrapping, whatever RibbonMain.wordtype holds.
            object LinkToFile = Microsoft.Office.Core.MsoTriState.msoFalse;
            object SaveWithDocument = Microsoft.Office.Core.MsoTriState.msoTrue;
            object Anchor = Globals.ThisAddIn.WordApplication.Selection.Range;
            Microsoft.Office.Interop.Word.InlineShape shape = Globals.ThisAddIn.WordApplication.Selection.InlineShapes.AddPicture(path, ref LinkToFile, ref SaveWithDocument, ref Anchor);
            shape.Select();

            shape.AlternativeText = flashVars;

            Microsoft.Office.Interop.Word.Shape shape1 = shape.ConvertToShape();
            shape1.WrapFormat.Type = Microsoft.Office.Interop.Word.WdWrapType.wdWrapInline;

        }
        /**
         * 媒体资源保存
         */
        public static void SaveMediaToPpt(string path, bool changeSize = false)
        {
            // The cleanup and the slide-size reads run before the try block, so a failure reading
            // PageSetup propagates to the caller; only the shape lookup and AddMediaObject can
            // produce the OE001 message.
            clear_msoShapeNotPrimitive();
            float slideWidth, slideHeight;


            // changeSize picks a fixed 100 by 100 point box. Otherwise the media frame covers the
            // whole slide, so a 720 by 540 slide gives a 720 by 540 object at the origin.
            if (changeSize)
            {
                slideWidth = 100.0f;
                slideHeight = 100.0f;
            }
            else
            {
                slideWidth = Globals.ThisAddIn.PptApplication.ActivePresentation.PageSetup.SlideWidth;
                slideHeight = Globals.ThisAddIn.PptApplication.ActivePresentation.PageSetup.SlideHeight;

            }

            try
            {
                Microsoft.Office.Interop.PowerPoint.Shapes shapes = Globals.ThisAddIn.PptApplication.ActivePresentation.Windows[1].Selection.SlideRange.Shapes;

                float left = 0;

                float top = 0;

                float width = slideWidth;

                float height = slideHeight;

                // AddMediaObject receives the file path and places the media at the top-left
                // corner with the size chosen above.
                shapes.AddMediaObject(path, left, top, width, height);
            }
            catch (Exception ex)
            {
                MessageBox.Show("错误代码OE001:" + ex.Message, "提示");
            }
        }
        public static void SaveMediaToWord(string path)
        {
        }
        /// <summary>
        /// Embeds a whole file named by SourceURL. In PowerPoint the file becomes an unlinked OLE
        /// object at the slide's top-left with its default size; in Word the file's contents are
        /// inserted at the selection.
        /// </summary>
        public static void addObjectFromDocx(string clsid, string ParamName, string SourceURL, string paramList, int width, int height)
        {

            try
            {
                string flashVars = SourceURL;
                InfoLog.write("OfficeEdit类 addObjectFromDocx插入资源word文档到word或者ppt中,初始",true);
                if (Globals.ThisAddIn.Owner == 1)
                {
                    clear_msoShapeNotPrimitive();
                    Microsoft.Office.Interop.PowerPoint.Shapes shs = Globals.ThisAddIn.PptApplication.ActivePresentation.Windows[1].Selection.SlideRange.Shapes;
                    // ClassName is empty and FileName is the source path, so PowerPoint takes the
                    // object type from the file. Link msoFalse embeds a copy, and DisplayAsIcon
                    // msoFalse shows the content instead of an icon.
                    Microsoft.Office.Interop.PowerPoint.Shape sh = shs.AddOLEObject(0.0f, 0.0f, -1, -1, "", flashVars, Microsoft.Office.Core.MsoTriState.msoFalse, "", 0, "", Microsoft.Office.Core.MsoTriState.msoFalse);
                    object c = sh.OLEFormat.Object;

                }
                else
                {
                    // 文件路径
                    string obj_path_name = flashVars;
                    // 缺少变量
                    object missing = Type.Missing;

                    Microsoft.Office.Interop.Word.Application wordApp = Globals.ThisAddIn.WordApplication;
                    Microsoft.Office.Interop.Word.Selection oRng = wordApp.Selection;
                    // InsertFile merges the file's content into the document at the selection.
                    // Passing Type.Missing leaves the range, conversion confirmation, link and
                    // attachment options at their defaults.
                    oRng.InsertFile(obj_path_name, ref missing, ref missing, ref missing, ref missing);
                   
                }
                InfoLog.write("OfficeEdit类 addObjectFromDocx插入资源word文档到word或者ppt中,成功", true);
            }
            catch (Exception ex)
            {
                InfoLog.write("OfficeEdit类 addObjectFromDocx插入资源word文档到word或者ppt中,异常" + ex.Message, true);
            }
        }
        /// <summary>
        /// Creates the ActiveX control named by a CLSID in the active host, optionally sizes and
        /// positions it, then sets the property named by ParamName to SourceURL and applies each
        /// pair from paramList. When clsid equals clsid_Flash, it also sets embedding and scaling,
        /// with scaling values that differ between PowerPoint and Word. A width or height of 0
        /// keeps the default size. Top and left apply only in PowerPoint and to Word controls
        /// converted to floating shapes.
        /// </summary>
        public static void addObject(string clsid, string ParamName, string SourceURL, string paramList, int width, int height, bool swftype = false, string strtype = "swf", float top = 0, float left = 0)
        {


            try
            {
               
                InfoLog.write("OfficeEdit类 addObject插入swf到word或者ppt中,初始", true);
                // new Guid throws FormatException on a malformed string, which the catch below
                // logs.
                Guid m_guid = new Guid(clsid);
                Type ocxType = Type.GetTypeFromCLSID(m_guid, true);

                string progID;

                // Resolves the class name from the registration. A CLSID with no ProgID leaves
                // progID null or empty and ends the method with a message before anything is
                // inserted.
                ProgIDFromCLSID(ref m_guid, out progID);
                if (progID == null || progID == "")
                {
                    System.Windows.Forms.MessageBox.Show("未找到支持该文件类型的插件！", "提示");
                    return;
                }


                object obj;

                object[] paramArr;
                if (Globals.ThisAddIn.Owner == 1)
                {
                    clear_msoShapeNotPrimitive();
                    Microsoft.Office.Interop.PowerPoint.Shapes shs = Globals.ThisAddIn.PptApplication.ActivePresentation.Windows[1].Selection.SlideRange.Shapes;
                    // Width and height of -1 create the control at its default size, placed at
                    // left and top.
                    Microsoft.Office.Interop.PowerPoint.Shape sh = shs.AddOLEObject(left, top, -1, -1, progID, "", Microsoft.Office.Core.MsoTriState.msoFalse, "", 0, "", Microsoft.Office.Core.MsoTriState.msoFalse);
                    // strtype "dws" tags the shape through AlternativeText; any other strtype
                    // leaves the alternative text untouched.
                    if (strtype.Equals("dws"))
                    {
                        sh.AlternativeText = "dws";

                    }
                    // Both sizes must be nonzero to resize: width 400 with height 0 keeps the
                    // default size in both dimensions.
                    if (width != 0 && height != 0)
                    {
                        sh.Width = width;
                        sh.Height = height;
                    }
                    // OLEFormat.Object is the control's automation object, and all property
                    // setting below goes through it by reflection.
                    obj = sh.OLEFormat.Object;

                }
                else
                {
                    object param1 = Globals.ThisAddIn.WordApplication.Selection.Range;
                    object param2 = progID;

                    // AddOLEControl inserts the control inline at the selection range.
                    Microsoft.Office.Interop.Word.InlineShape shape = Globals.ThisAddIn.WordApplication.Selection.InlineShapes.AddOLEControl(ref param2, ref param1);
                    Microsoft.Office.Interop.Word.Document activedocument = Globals.ThisAddIn.WordApplication.ActiveDocument;
                    // Paired with the ToggleFormsDesign call at the end of this branch, so the
                    // resizing and set-up run with design mode flipped, and on success the
                    // document returns to its former mode.
                    activedocument.ToggleFormsDesign();
                    if (width != 0 && height != 0)
                    {
                        shape.Width = width;
                        shape.Height = height;
                    }
                    if (strtype.Equals("dws"))
                    {
                        shape.AlternativeText = "dws";
                    }
                    // Only the exact value "shape" turns the control into a floating Shape
                    // positioned at top and left. Any other value, including an empty one, keeps
                    // it inline and ignores top and left.
                    if (RibbonMain.wordtype.Equals("shape"))
                    {
                        Microsoft.Office.Interop.Word.Shape shape1 = shape.ConvertToShape();
                        obj = shape1.OLEFormat.Object;
                        shape1.Top = top;
                        shape1.Left = left;
                    }
                    else
                    {
                        obj = shape.OLEFormat.Object;
                    }

                    // Word only: the control's own Width and Height are set from the arguments,
                    // under the same zero check as the shape resize above.
                    if (width != 0 && height != 0)
                    {
                        paramArr = new object[1];
                        paramArr[0] = width;
                        obj.GetType().InvokeMember("Width",
                                                   System.Reflection.BindingFlags.SetProperty, null,
                                                   obj, paramArr);
                        paramArr = new object[1];
                        paramArr[0] = height;
                        obj.GetType().InvokeMember("Height",
                                                   System.Reflection.BindingFlags.SetProperty, null,
                                                   obj, paramArr);
                    }


                    // Inline controls are reselected before design mode is toggled back; floating
                    // ones are not.
                    if (!RibbonMain.wordtype.Equals("shape"))
                    {
                        shape.Select();
                    }
                    activedocument.ToggleFormsDesign();
                }

                // Sets the property named by ParamName to SourceURL. If the control lacks that
                // property, InvokeMember throws, the exception is logged, and the remaining steps
                // are skipped.
                paramArr = new object[1];

                paramArr[0] = SourceURL;
                obj.GetType().InvokeMember(ParamName,
                                                System.Reflection.BindingFlags.SetProperty, null,
                                                obj, paramArr);
                // paramList holds name:value pairs separated by semicolons, and each value is
                // passed as a string. Example: "Loop:true;Menu:false" sets Loop to "true" and Menu
                // to "false". Entries that do not split into exactly two parts are skipped, so an
                // empty list, an entry without a colon and a value containing a second colon are
                // all ignored.
                string[] plist = paramList.Split(';');
                string[] ps;
                foreach (string p in plist)
                {
                    ps = p.Split(':');
                    if (ps.Length == 2)
                    {
                        paramArr = new object[1];
                        paramArr[0] = ps[1];
                        obj.GetType().InvokeMember(ps[0],
                                                System.Reflection.BindingFlags.SetProperty, null,
                                                obj, paramArr);
                    }
                }
                // String switch on the raw clsid argument. Only the clsid_Flash case adds extra
                // settings; the media, real and any other CLSID fall through with nothing more to
                // do.
                switch (clsid)
                {
                    case OfficeEdit.clsid_Flash:
                        paramArr = new object[1];
                        paramArr[0] = true;
                        // EmbedMovie is always set to true in this case.
                        obj.GetType().InvokeMember("EmbedMovie",
                                                   System.Reflection.BindingFlags.SetProperty, null,
                                                   obj, paramArr);
                        // swftype additionally sets WMode to the string "Direct".
                        if (swftype)
                        {
                            paramArr = new object[1];
                            paramArr[0] = "Direct";
                            obj.GetType().InvokeMember("WMode",
                                                   System.Reflection.BindingFlags.SetProperty, null,
                                                   obj, paramArr);
                        }
                        // PowerPoint gets Scale "ShowAll" with ScaleMode 0; Word gets Scale
                        // "ExactFit" with ScaleMode 2.
                        if (Globals.ThisAddIn.Owner == 1)
                        {
                            paramArr = new object[1];
                            paramArr[0] = "ShowAll";
                            obj.GetType().InvokeMember("Scale",
                                                       System.Reflection.BindingFlags.SetProperty, null,
                                                       obj, paramArr);
                            paramArr = new object[1];
                            paramArr[0] = 0;
                            obj.GetType().InvokeMember("ScaleMode",
                                                       System.Reflection.BindingFlags.SetProperty, null,
                                                       obj, paramArr);
                        }
                        else
                        {
                            paramArr = new object[1];
                            paramArr[0] = "ExactFit";
                            obj.GetType().InvokeMember("Scale",
                                                       System.Reflection.BindingFlags.SetProperty, null,
                                                       obj, paramArr);
                            paramArr = new object[1];
                            paramArr[0] = 2;
                            obj.GetType().InvokeMember("ScaleMode",
                                                       System.Reflection.BindingFlags.SetProperty, null,
                                                       obj, paramArr);

                        }
                        break;
                    case OfficeEdit.clsid_Media:
                    case OfficeEdit.clsid_Real:
                    default:

                        break;
                }
                InfoLog.write("OfficeEdit类 addObject插入swf到word或者ppt中,成功", true);
            }
            catch (Exception ex)
            {
                InfoLog.write("OfficeEdit类 addObject插入swf到word或者ppt中,异常" + ex.Message, true);
            }


        }

		/// <summary>
        /// 获得一个OLE插件的FlashVar，并判断格式是否符合要求
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>如果不存在或者格式不符合，则为空字符串。否则为flashvar字符串</returns>
        private static string getFlashVars(object obj)
        {
            // Reads the FlashVars property by late binding; a control without that property makes
            // InvokeMember throw.
            object flashvars = obj.GetType().InvokeMember("FlashVars",
                                                      System.Reflection.BindingFlags.GetProperty, null,
                                                      obj, new object[0]);
            string fv = (string)flashvars;
            // All three markers must appear, in any order. "data=1&id=2&evredor" is returned
            // whole, while "data=1&evredor" lacks "&id=" and yields an empty string. A null
            // property value throws at IndexOf.
            if (fv.IndexOf("data=") != -1 && fv.IndexOf("&id=") != -1 && fv.IndexOf("&evredor") != -1)
            {
                return fv;
            }
            else
            {
                return "";
            }

        }

        /// <summary>
        /// Inserts the control with the fixed ProgID below and passes it the resource identifiers
        /// and title through late-bound properties. In PowerPoint its width comes from the title
        /// length; in Word it passes through a floating shape and ends inline at 101 by 101 points.
        /// Errors are caught per host, but in PowerPoint the AddOLEObject call sits before the try
        /// block, so a failure to create the control reaches the caller.
        /// </summary>
        public static void addObjectFromEXE(string tittle, string thumbs, string resourceID, string file_id, string index_file)
        {
            if (Globals.ThisAddIn.Owner == 1)
            {
                clear_msoShapeNotPrimitive();
                Microsoft.Office.Interop.PowerPoint.Shapes shs = Globals.ThisAddIn.PptApplication.ActivePresentation.Windows[1].Selection.SlideRange.Shapes;
                // Created at the slide's top-left, 50 by 50 points, embedded and not shown as an
                // icon.
                Microsoft.Office.Interop.PowerPoint.Shape sh = shs.AddOLEObject(0.0f, 0.0f, 50f, 50f, "RENBETOOFFICEOCX.RenbeToOfficeOcxCtrl.1", "", Microsoft.Office.Core.MsoTriState.msoFalse, "", 0, "", Microsoft.Office.Core.MsoTriState.msoFalse);

                try
                {
                    var paramArr = new object[1];
                    paramArr = new object[1];
                    paramArr[0] = file_id;
                    sh.OLEFormat.Object.GetType().InvokeMember("file_id",
                                               System.Reflection.BindingFlags.SetProperty, null,
                                               sh.OLEFormat.Object, paramArr);

                    paramArr = new object[1];
                    paramArr[0] = resourceID;
                    sh.OLEFormat.Object.GetType().InvokeMember("resourceID",
                                               System.Reflection.BindingFlags.SetProperty, null,
                                               sh.OLEFormat.Object, paramArr);
                    paramArr = new object[1];
                    paramArr[0] = tittle;
                    sh.OLEFormat.Object.GetType().InvokeMember("title",
                                               System.Reflection.BindingFlags.SetProperty, null,
                                               sh.OLEFormat.Object, paramArr);
                    paramArr = new object[1];
                    paramArr[0] = index_file;
                    sh.OLEFormat.Object.GetType().InvokeMember("index_file",
                                               System.Reflection.BindingFlags.SetProperty, null,
                                               sh.OLEFormat.Object, paramArr);

                    paramArr = new object[1];
                    // The PowerPoint path passes nFunctionType as the string "1", while the Word
                    // path passes the integer 1.
                    paramArr[0] = "1";
                    sh.OLEFormat.Object.GetType().InvokeMember("nFunctionType",
                                               System.Reflection.BindingFlags.SetProperty, null,
                                               sh.OLEFormat.Object, paramArr);

                    // Width grows by 35 points per title character: a 4-character title gives a
                    // shape 140 points wide and 50 high, and an empty title gives width 0.
                    int noOfChar = tittle.Length;
                    sh.Width = noOfChar * 35;
                    sh.Height = 50;
                }
                catch (Exception ex)
                {
                    // When the registration batch file exists in the add-in folder, the user is
                    // told to run it as administrator and DSUtillity.PositionFile is called with
                    // its path; otherwise the message only asks for technical support.
                    if (File.Exists(RibbonMain.list.AddinPath + "\\ocxregist.bat"))
                    {

                        MessageBox.Show("错误代码OCX001：插入3D资源失败，点击\"确定\"以后，在弹出的文件夹中请以管理员权限运行ocxregist.bat文件。注册成功后请重新启动OFFICE文档！", "提示");
                        DSUtillity.PositionFile(RibbonMain.list.AddinPath + "\\ocxregist.bat");



                    }
                    else
                    {
                        MessageBox.Show("错误代码OCX001：插入3D资源失败，请联系技术支持人员注册OCX文件！", "提示");
                    }
                    InfoLog.write("插入3D动画到PPT出错：" + ex.Message, true);
                }
            }
            else
            {
                try
                {
                    object param1 = Globals.ThisAddIn.WordApplication.Selection.Range;
                    object param2 = "RENBETOOFFICEOCX.RenbeToOfficeOcxCtrl.1";
                    Microsoft.Office.Interop.Word.Document activedocument = Globals.ThisAddIn.WordApplication.ActiveDocument;
                    // Here design mode is toggled before the control is added, and it is toggled
                    // back after the final resize.
                    activedocument.ToggleFormsDesign();
                    Microsoft.Office.Interop.Word.InlineShape shape = Globals.ThisAddIn.WordApplication.Selection.InlineShapes.AddOLEControl(ref param2, ref param1);
                    shape.Width = 100;
                    shape.Height = 50;
                    // The inline control is converted to a floating Shape before its properties
                    // are set, and converted back to inline once they are.
                    Microsoft.Office.Interop.Word.Shape shape1 = shape.ConvertToShape();
                    var paramArr = new object[1];
               

                    paramArr = new object[1];
                    paramArr[0] = file_id;
                    shape1.OLEFormat.Object.GetType().InvokeMember("file_id",
                                               System.Reflection.BindingFlags.SetProperty, null,
                                               shape1.OLEFormat.Object, paramArr);

                    paramArr = new object[1];
                    paramArr[0] = resourceID;
                    shape1.OLEFormat.Object.GetType().InvokeMember("resourceID",
                                               System.Reflection.BindingFlags.SetProperty, null,
                                               shape1.OLEFormat.Object, paramArr);
                    paramArr = new object[1];
                    paramArr[0] = tittle;
                    shape1.OLEFormat.Object.GetType().InvokeMember("title",
                                               System.Reflection.BindingFlags.SetProperty, null,
                                               shape1.OLEFormat.Object, paramArr);
                    paramArr = new object[1];
                    paramArr[0] = index_file;
                    shape1.OLEFormat.Object.GetType().InvokeMember("index_file",
                                               System.Reflection.BindingFlags.SetProperty, null,
                                               shape1.OLEFormat.Object, paramArr);

                    paramArr = new object[1];
                    paramArr[0] = 1;
                    shape1.OLEFormat.Object.GetType().InvokeMember("nFunctionType",
                                               System.Reflection.BindingFlags.SetProperty, null,
                                               shape1.OLEFormat.Object, paramArr);

                    // The final inline shape is resized to 101 by 101 points, replacing the 100 by
                    // 50 set earlier.
                    Microsoft.Office.Interop.Word.InlineShape inplineShape = shape1.ConvertToInlineShape();
                    inplineShape.Width = 101;
                    inplineShape.Height = 101;
                    activedocument.ToggleFormsDesign();
                }
                catch (Exception ex)
                {
                    InfoLog.write("插入3D动画到Word出错：" + ex.Message, true);
                }


            }
        }

        /// <summary>
        /// Copies the bitmap onto a canvas two pixels wider and two pixels taller, filled with
        /// bkColor, with the source drawn at offset (1,1), which leaves a one-pixel border.
        /// Example: a 100 by 40 bitmap returns a 102 by 42 bitmap. The caller owns the returned
        /// bitmap, and the input bitmap is not disposed.
        /// </summary>
        public static Bitmap KiRotate(Bitmap bmp, Color bkColor)
        {
            int h = bmp.Width + 2;
            int w = bmp.Height + 2;
            PixelFormat pf;

            // A transparent background needs an alpha channel, so 32bppArgb is used. Otherwise the
            // source pixel format is kept, unless it is indexed, which Graphics cannot draw on.
            if (bkColor == Color.Transparent)
            {
                pf = PixelFormat.Format32bppArgb;
            }
            else
            {
                pf = (bmp.PixelFormat & PixelFormat.Indexed) != 0 ? PixelFormat.Format32bppArgb : bmp.PixelFormat;
            }

            // h holds the source width plus 2 and w the source height plus 2; they are passed to
            // the Bitmap constructor as width then height.
            Bitmap tmp = new Bitmap(h, w, pf);
            Graphics g = Graphics.FromImage(tmp);
            g.Clear(bkColor);
            // DrawImageUnscaled draws at the image's physical size, so a source whose resolution
            // differs from the canvas can cover more or fewer pixels than its pixel dimensions.
            g.DrawImageUnscaled(bmp, 1, 1);
            g.Dispose();

            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(new RectangleF(0f, 0f, h, w));
            Matrix mtrx = new Matrix();
            // With an identity matrix, the bounds equal the canvas rectangle, so dst has the same
            // size as tmp and the translation below is by (0,0).
            RectangleF rct = path.GetBounds(mtrx);

            Bitmap dst = new Bitmap((int)rct.Width, (int)rct.Height, pf);
            g = Graphics.FromImage(dst);
            g.Clear(bkColor);
            g.TranslateTransform(-rct.X, -rct.Y);
            g.InterpolationMode = InterpolationMode.HighQualityBilinear;
            g.DrawImageUnscaled(tmp, 0, 0);
            g.Dispose();
            // The intermediate bitmap is disposed here, and only dst is returned.
            tmp.Dispose();

            return dst;
        }

        //封装Media播放模块
        public static void addMediaObject(string clsid, string ParamName, string SourceURL, string paramList, bool swftype, string strtype, float top = 0, float left = 0)
        {
            // Creates a player control from a CLSID the same way addObject does, but caps its size
            // at 720 by 540 points instead of taking a size, and sets a source only for
            // clsid_Media, through the URL property. Top and left apply only in PowerPoint; the
            // Word control stays inline.
            try
            {
             
                InfoLog.write("OfficeEdit类 addMediaObject插入视频到word或者ppt中,初始", true);
                Guid m_guid = new Guid(clsid);
                Type ocxType = Type.GetTypeFromCLSID(m_guid, true);

                string progID;

                ProgIDFromCLSID(ref m_guid, out progID);
                if (progID == null || progID == "")
                {
                    System.Windows.Forms.MessageBox.Show("未找到支持该文件类型的插件！", "提示");
                    return;
                }


                object obj;

                object[] paramArr;
                if (Globals.ThisAddIn.Owner == 1)
                {
                    clear_msoShapeNotPrimitive();
                    Microsoft.Office.Interop.PowerPoint.Shapes shs = Globals.ThisAddIn.PptApplication.ActivePresentation.Windows[1].Selection.SlideRange.Shapes;
                    Microsoft.Office.Interop.PowerPoint.Shape sh = shs.AddOLEObject(left, top, -1, -1, progID, "", Microsoft.Office.Core.MsoTriState.msoFalse, "", 0, "", Microsoft.Office.Core.MsoTriState.msoFalse);
                    // Each dimension is capped separately: an 800 by 600 default becomes 720 by
                    // 540, while a 400 by 300 one is kept.
                    if (sh.Width > 720)
                    {
                        sh.Width = 720;
                    }
                    if (sh.Height > 540)
                    {
                        sh.Height = 540;
                    }
                    obj = sh.OLEFormat.Object;

                }
                else
                {
                    object param1 = Globals.ThisAddIn.WordApplication.Selection.Range;
                    object param2 = progID;

                    Microsoft.Office.Interop.Word.InlineShape shape = Globals.ThisAddIn.WordApplication.Selection.InlineShapes.AddOLEControl(ref param2, ref param1);
                    Microsoft.Office.Interop.Word.Document activedocument = Globals.ThisAddIn.WordApplication.ActiveDocument;
                    activedocument.ToggleFormsDesign();
                    if (shape.Width > 720)
                    {
                        shape.Width = 720;
                    }
                    if (shape.Height > 540)
                    {
                        shape.Height = 540;
                    }
                    obj = shape.OLEFormat.Object;

                    // The control's own Width and Height are set to the capped size, read back
                    // from the inline shape.
                    paramArr = new object[1];
                    paramArr[0] = shape.Width;
                    obj.GetType().InvokeMember("Width",
                                               System.Reflection.BindingFlags.SetProperty, null,
                                               obj, paramArr);
                    paramArr = new object[1];
                    paramArr[0] = shape.Height;
                    obj.GetType().InvokeMember("Height",
                                               System.Reflection.BindingFlags.SetProperty, null,
                                               obj, paramArr);


                    activedocument.ToggleFormsDesign();
                }

                paramArr = new object[1];

                paramArr[0] = SourceURL;
                // Only an exact match with clsid_Media assigns SourceURL to URL, in either host.
                // Any other CLSID ends with the control created and no source set.
                switch (clsid)
                {
                    case OfficeEdit.clsid_Media:

                        if (Globals.ThisAddIn.Owner == 1)
                        {
                            obj.GetType().InvokeMember("URL",
                                                       System.Reflection.BindingFlags.SetProperty, null,
                                                       obj, paramArr);
                        }
                        else
                        {
                            obj.GetType().InvokeMember("URL",
                                                       System.Reflection.BindingFlags.SetProperty, null,
                                                       obj, paramArr);
                        }


                        break;
                    default:

                        break;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("OfficeEdit类 addObject插入swf到word或者ppt中,异常" + ex.Message, true);
            }


        }
        #endregion
    }
}
