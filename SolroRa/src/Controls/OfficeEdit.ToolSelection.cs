using SolroRa.Utillity;

namespace SolroRa.Controls
{
    partial class OfficeEdit
    {
        /// <summary>
        /// 当前选中的是否学科工具生成的图片或动画对象：工具对象的替换文字中带有其参数（含 "&amp;tempresouceid=" 与 "&amp;id="）。
        /// 是则取出参数、大小和位置；Word 中 wordtype 为 "inilineshape"。
        /// </summary>
        public static bool CheckSelectIsEvredorTool(ref string CaseFoldername, ref float LiveVideoW, ref float LiveVideoH, ref float CaseTop, ref float CaseLeft, ref string wordtype)
        {
            string alt = null;
            try
            {
                if (Globals.ThisAddIn.Owner == (int)OwnerType.word)
                {
                    Microsoft.Office.Interop.Word.InlineShapes shapes = Globals.ThisAddIn.WordApplication.Selection.InlineShapes;
                    if (shapes.Count > 0)
                    {
                        alt = shapes[1].AlternativeText;
                        LiveVideoW = shapes[1].Width;
                        LiveVideoH = shapes[1].Height;
                        wordtype = "inilineshape";
                    }
                }
                else
                {
                    Microsoft.Office.Interop.PowerPoint.Selection sel = Globals.ThisAddIn.PptApplication.ActiveWindow.Selection;
                    if (sel.Type == Microsoft.Office.Interop.PowerPoint.PpSelectionType.ppSelectionShapes)
                    {
                        Microsoft.Office.Interop.PowerPoint.ShapeRange range = sel.ShapeRange;
                        alt = range.AlternativeText;
                        LiveVideoW = range.Width;
                        LiveVideoH = range.Height;
                        CaseTop = range.Top;
                        CaseLeft = range.Left;
                    }
                }
            }
            catch (System.Exception ex)
            {
                InfoLog.write("OfficeEdit类 CheckSelectIsEvredorTool 异常：" + ex.Message, true);
                return false;
            }
            if (string.IsNullOrEmpty(alt) || alt.IndexOf("&tempresouceid=") < 0 || alt.IndexOf("&id=") < alt.IndexOf("&tempresouceid="))
            {
                return false;
            }
            CaseFoldername = alt;
            return true;
        }
    }
}
