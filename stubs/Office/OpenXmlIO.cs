// Stand-in host file handling: reads and writes .docx/.pptx (text, pictures, custom XML parts) with DocumentFormat.OpenXml, and writes a plain text PDF (not the real library)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;
using W = DocumentFormat.OpenXml.Wordprocessing;
using P = DocumentFormat.OpenXml.Presentation;
using D = DocumentFormat.OpenXml.Drawing;

namespace Microsoft.Office.Interop.Word
{
    internal static class OpenXmlIO
    {
        static void ReadParts(IEnumerable<CustomXmlPart> parts, CustomXMLParts into)
        {
            foreach (CustomXmlPart part in parts)
                using (StreamReader r = new StreamReader(part.GetStream()))
                {
                    string xml = r.ReadToEnd();
                    try { into.Add(xml); } catch (System.Xml.XmlException) { }
                }
        }

        static void WriteParts(OpenXmlPartContainer owner, IEnumerable<CustomXmlPart> old, CustomXMLParts parts, Func<CustomXmlPart> add)
        {
            foreach (CustomXmlPart p in old.ToList()) owner.DeletePart(p);
            foreach (CustomXMLPart p in parts)
            {
                CustomXmlPart part = add();
                using (Stream s = part.GetStream(FileMode.Create))
                {
                    byte[] b = new UTF8Encoding(false).GetBytes(p.XML);
                    s.Write(b, 0, b.Length);
                }
            }
        }

        // A file that is no package (e.g. old binary or plain text) is taken as plain text.
        public static void ReadDocx(string path, Document d)
        {
            WordprocessingDocument w;
            try { w = WordprocessingDocument.Open(path, false); }
            catch (Exception e) when (!(e is FileNotFoundException) && !(e is DirectoryNotFoundException))
            {
                d.text = new StringBuilder(File.ReadAllText(path).Replace("\r\n", "\r").Replace('\n', '\r') + "\r");
                return;
            }
            using (w)
            {
                StringBuilder sb = new StringBuilder();
                W.Body body = w.MainDocumentPart.Document.Body;
                foreach (W.Paragraph p in body.Descendants<W.Paragraph>().Where(x => !x.Ancestors<W.Paragraph>().Any()))
                {
                    foreach (OpenXmlElement e in p.Descendants())
                    {
                        if (e is W.Text) sb.Append(((W.Text)e).Text);
                        else if (e is W.TabChar) sb.Append('\t');
                        else if (e is W.Break) sb.Append('\v');
                        else if (e is W.Drawing)
                        {
                            D.Blip blip = e.Descendants<D.Blip>().FirstOrDefault();
                            string file = null;
                            if (blip != null && blip.Embed != null)
                            {
                                ImagePart ip = (ImagePart)w.MainDocumentPart.GetPartById(blip.Embed.Value);
                                file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + System.IO.Path.GetExtension(ip.Uri.OriginalString));
                                using (Stream src = ip.GetStream()) using (FileStream dst = File.Create(file)) src.CopyTo(dst);
                            }
                            d.inlines.Add(new InlineShape(d, sb.Length, file, null));
                        }
                    }
                    sb.Append('\r');
                }
                if (sb.Length == 0) sb.Append('\r');
                d.text = sb;
                ReadParts(w.MainDocumentPart.CustomXmlParts, d.CustomXMLParts);
            }
        }

        public static void WriteDocx(string path, Document d)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            using (WordprocessingDocument w = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                MainDocumentPart main = w.AddMainDocumentPart();
                W.Body body = new W.Body();
                string t = d.text.ToString();
                int pos = 0, pic = 0;
                foreach (string para in t.Substring(0, t.Length - 1).Split('\r'))
                {
                    W.Paragraph p = new W.Paragraph();
                    for (int i = 0; i <= para.Length; i++)
                    {
                        foreach (InlineShape s in d.inlines.Where(x => x.pos == pos + i && x.FileName != null && File.Exists(x.FileName)))
                            p.Append(new W.Run(Picture(main, s, ++pic)));
                        if (i == para.Length) break;
                        int j = i;
                        while (j < para.Length && para[j] != '\t' && para[j] != '\v' && !d.inlines.Any(x => x.pos == pos + j && j > i)) j++;
                        if (j > i) { p.Append(new W.Run(new W.Text(para.Substring(i, j - i)) { Space = SpaceProcessingModeValues.Preserve })); i = j - 1; }
                        else p.Append(new W.Run(para[i] == '\t' ? (OpenXmlElement)new W.TabChar() : new W.Break()));
                    }
                    body.Append(p);
                    pos += para.Length + 1;
                }
                main.Document = new W.Document(body);
                WriteParts(main, main.CustomXmlParts, d.CustomXMLParts, () => main.AddCustomXmlPart(CustomXmlPartType.CustomXml));
            }
        }

        // An inline picture as standard inline drawing markup.
        static W.Drawing Picture(MainDocumentPart main, InlineShape s, int id)
        {
            ImagePart ip = main.AddImagePart(System.IO.Path.GetExtension(s.FileName).ToLower() == ".png" ? ImagePartType.Png : ImagePartType.Jpeg);
            using (FileStream f = File.OpenRead(s.FileName)) ip.FeedData(f);
            long cx = (long)(s.Width * 12700), cy = (long)(s.Height * 12700);
            return new W.Drawing(new DocumentFormat.OpenXml.Drawing.Wordprocessing.Inline(
                new DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent { Cx = cx, Cy = cy },
                new DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties { Id = (uint)id, Name = "Picture " + id },
                new D.Graphic(new D.GraphicData(
                    new DocumentFormat.OpenXml.Drawing.Pictures.Picture(
                        new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureProperties(
                            new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualDrawingProperties { Id = (uint)id, Name = System.IO.Path.GetFileName(s.FileName) },
                            new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureDrawingProperties()),
                        new DocumentFormat.OpenXml.Drawing.Pictures.BlipFill(new D.Blip { Embed = main.GetIdOfPart(ip) }, new D.Stretch(new D.FillRectangle())),
                        new DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties(
                            new D.Transform2D(new D.Offset { X = 0, Y = 0 }, new D.Extents { Cx = cx, Cy = cy }),
                            new D.PresetGeometry(new D.AdjustValueList()) { Preset = D.ShapeTypeValues.Rectangle })))
                { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" })));
        }

        public static void ReadPptx(string path, PowerPoint.Presentation pres)
        {
            using (PresentationDocument doc = PresentationDocument.Open(path, false))
            {
                PresentationPart pp = doc.PresentationPart;
                P.SlideSize size = pp.Presentation.SlideSize;
                if (size != null) { pres.PageSetup.SlideWidth = size.Cx / 12700f; pres.PageSetup.SlideHeight = size.Cy / 12700f; }
                if (pp.Presentation.SlideIdList != null)
                    foreach (P.SlideId id in pp.Presentation.SlideIdList.Elements<P.SlideId>())
                    {
                        SlidePart sp = (SlidePart)pp.GetPartById(id.RelationshipId);
                        PowerPoint.Slide slide = pres.Slides.Add();
                        foreach (OpenXmlElement e in sp.Slide.CommonSlideData.ShapeTree.Elements())
                        {
                            D.Offset off = e.Descendants<D.Offset>().FirstOrDefault();
                            D.Extents ext = e.Descendants<D.Extents>().FirstOrDefault();
                            float l = off == null ? 0 : off.X / 12700f, t = off == null ? 0 : off.Y / 12700f;
                            float wd = ext == null ? 100 : ext.Cx / 12700f, ht = ext == null ? 100 : ext.Cy / 12700f;
                            if (e is P.Shape)
                            {
                                PowerPoint.Shape s = slide.Shapes.Add(MsoShapeType.msoTextBox, l, t, wd, ht, null);
                                s.TextFrame.text = string.Join("\r", e.Descendants<D.Paragraph>().Select(p => string.Concat(p.Descendants<D.Text>().Select(x => x.Text))));
                            }
                            else if (e is P.Picture) slide.Shapes.Add(MsoShapeType.msoPicture, l, t, wd, ht, null);
                        }
                    }
                ReadParts(pp.CustomXmlParts, pres.CustomXMLParts);
            }
            pres.sourceFile = path;
        }

        // Saving keeps the parts of the file the presentation came from (masters, pictures) and writes
        // its custom XML parts; a new presentation gets a bare package of slides with its text boxes.
        public static void WritePptx(string path, PowerPoint.Presentation pres)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            if (pres.sourceFile != null && File.Exists(pres.sourceFile))
            {
                if (!string.Equals(System.IO.Path.GetFullPath(pres.sourceFile), path, StringComparison.OrdinalIgnoreCase)) File.Copy(pres.sourceFile, path, true);
                using (PresentationDocument doc = PresentationDocument.Open(path, true))
                {
                    PresentationPart pp = doc.PresentationPart;
                    WriteParts(pp, pp.CustomXmlParts, pres.CustomXMLParts, () => pp.AddCustomXmlPart(CustomXmlPartType.CustomXml));
                }
                return;
            }
            using (PresentationDocument doc = PresentationDocument.Create(path, PresentationDocumentType.Presentation))
            {
                PresentationPart pp = doc.AddPresentationPart();
                P.SlideIdList ids = new P.SlideIdList();
                uint n = 256;
                foreach (PowerPoint.Slide slide in pres.Slides.list)
                {
                    SlidePart sp = pp.AddNewPart<SlidePart>();
                    P.ShapeTree tree = new P.ShapeTree(
                        new P.NonVisualGroupShapeProperties(new P.NonVisualDrawingProperties { Id = 1, Name = "" }, new P.NonVisualGroupShapeDrawingProperties(), new P.ApplicationNonVisualDrawingProperties()),
                        new P.GroupShapeProperties(new D.TransformGroup()));
                    uint sid = 2;
                    foreach (PowerPoint.Shape s in slide.Shapes.list)
                    {
                        if (s.TextFrame.text.Length == 0) continue;
                        tree.Append(new P.Shape(
                            new P.NonVisualShapeProperties(new P.NonVisualDrawingProperties { Id = sid++, Name = s.Name }, new P.NonVisualShapeDrawingProperties(new D.ShapeLocks { NoGrouping = true }), new P.ApplicationNonVisualDrawingProperties()),
                            new P.ShapeProperties(new D.Transform2D(new D.Offset { X = (long)(s.Left * 12700), Y = (long)(s.Top * 12700) }, new D.Extents { Cx = (long)(s.Width * 12700), Cy = (long)(s.Height * 12700) })),
                            new P.TextBody(new D.BodyProperties(), new D.ListStyle(), new D.Paragraph(new D.Run(new D.Text(s.TextFrame.text))))));
                    }
                    sp.Slide = new P.Slide(new P.CommonSlideData(tree));
                    ids.Append(new P.SlideId { Id = n++, RelationshipId = pp.GetIdOfPart(sp) });
                }
                pp.Presentation = new P.Presentation(ids, new P.SlideSize { Cx = (int)(pres.PageSetup.SlideWidth * 12700), Cy = (int)(pres.PageSetup.SlideHeight * 12700) }, new P.NotesSize { Cx = 6858000, Cy = 9144000 });
                WriteParts(pp, pp.CustomXmlParts, pres.CustomXMLParts, () => pp.AddCustomXmlPart(CustomXmlPartType.CustomXml));
            }
        }
    }

    // A one-font-per-line PDF of plain text lines (Helvetica for plain ASCII, a standard CJK font otherwise).
    internal static class SimplePdf
    {
        public static void Write(string path, IList<string> text)
        {
            List<string> lines = new List<string>(); // long lines are wrapped
            foreach (string raw in text)
            {
                string t = raw.Replace('\t', ' ');
                int width = t.All(ch => ch < 127) ? 90 : 45;
                for (int i = 0; i == 0 || i < t.Length; i += width) lines.Add(t.Substring(i, Math.Min(width, t.Length - i)));
            }
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)));
            const int perPage = 48;
            int pages = Math.Max(1, (lines.Count + perPage - 1) / perPage);
            List<string> objs = new List<string>();
            objs.Add("<< /Type /Catalog /Pages 2 0 R >>");
            StringBuilder kids = new StringBuilder();
            for (int i = 0; i < pages; i++) kids.Append(5 + 2 * i).Append(" 0 R ");
            objs.Add("<< /Type /Pages /Kids [" + kids + "] /Count " + pages + " >>");
            objs.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>");
            objs.Add("<< /Type /Font /Subtype /Type0 /BaseFont /STSong-Light /Encoding /UniGB-UTF16-H /DescendantFonts [<< /Type /Font /Subtype /CIDFontType0 /BaseFont /STSong-Light /CIDSystemInfo << /Registry (Adobe) /Ordering (GB1) /Supplement 2 >> /FontDescriptor << /Type /FontDescriptor /FontName /STSong-Light /Flags 6 /FontBBox [0 -200 1000 900] /ItalicAngle 0 /Ascent 880 /Descent -120 /CapHeight 880 /StemV 93 >> >>] >>");
            for (int pg = 0; pg < pages; pg++)
            {
                StringBuilder c = new StringBuilder("BT 14 TL 50 800 Td\n");
                for (int i = pg * perPage; i < Math.Min(lines.Count, (pg + 1) * perPage); i++)
                {
                    string l = lines[i];
                    if (l.All(ch => ch >= 32 && ch < 127))
                        c.Append("/F1 11 Tf (").Append(l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
                    else
                    {
                        c.Append("/F2 11 Tf <");
                        foreach (char ch in l) c.Append(((int)(ch < 32 ? ' ' : ch)).ToString("X4"));
                        c.Append("> '\n");
                    }
                }
                c.Append("ET");
                objs.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R /F2 4 0 R >> >> /Contents " + (6 + 2 * pg) + " 0 R >>");
                objs.Add("<< /Length " + Encoding.ASCII.GetByteCount(c.ToString()) + " >>\nstream\n" + c + "\nendstream");
            }
            using (MemoryStream ms = new MemoryStream())
            {
                List<long> offsets = new List<long>();
                Action<string> put = s => { byte[] b = Encoding.ASCII.GetBytes(s); ms.Write(b, 0, b.Length); };
                put("%PDF-1.4\n");
                for (int i = 0; i < objs.Count; i++) { offsets.Add(ms.Position); put((i + 1) + " 0 obj\n" + objs[i] + "\nendobj\n"); }
                long xref = ms.Position;
                put("xref\n0 " + (objs.Count + 1) + "\n0000000000 65535 f \n");
                foreach (long o in offsets) put(o.ToString("D10") + " 00000 n \n");
                put("trailer\n<< /Size " + (objs.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
                File.WriteAllBytes(path, ms.ToArray());
            }
        }
    }
}
