using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using CloudConfigInforLibrary.Model;
using SolroRa.Interface;
using SolroRa.Model;
using SolroRa.Views;

namespace SolroRa.Utillity
{
    public class DSUtillity
    {
        public enum RoundRectanglePosition { TopLeft, TopRight, BottomLeft, BottomRight }

        // Set true to stop the downloads that run in the panes.
        public static bool stopDown = false;
        public static readonly string DefaultUserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

        // Brings the running tool (EditFlash and the like) back to the front.
        public static void HandleProcess(Process proc)
        {
            try
            {
                if (proc != null && !proc.HasExited) Microsoft.VisualBasic.Interaction.AppActivate(proc.Id);
            }
            catch (Exception ex) { InfoLog.write("HandleProcess: " + ex.Message, true); }
        }

        // Cuts one corner of the image round (radius a quarter of the shorter side): the part of the
        // corner square outside the quarter circle becomes transparent.
        public static Image CreateRoundedCorner(Image image, RoundRectanglePosition pos)
        {
            Bitmap bmp = new Bitmap(image.Width, image.Height);
            int w = image.Width, h = image.Height, r = Math.Min(w, h) / 4;
            int x = pos == RoundRectanglePosition.TopLeft || pos == RoundRectanglePosition.BottomLeft ? 0 : w - r;
            int y = pos == RoundRectanglePosition.TopLeft || pos == RoundRectanglePosition.TopRight ? 0 : h - r;
            using (Graphics g = Graphics.FromImage(bmp))
            using (GraphicsPath circle = new GraphicsPath())
            using (Region corner = new Region(new Rectangle(x, y, r, r)))
            {
                g.DrawImage(image, 0, 0, w, h);
                // The circle has its centre at the inner corner of the square.
                circle.AddEllipse(x == 0 ? 0 : w - 2 * r, y == 0 ? 0 : h - 2 * r, 2 * r, 2 * r);
                corner.Exclude(circle);
                g.CompositingMode = CompositingMode.SourceCopy;
                g.FillRegion(Brushes.Transparent, corner);
            }
            return bmp;
        }

        // appSettings of the add-in's own SolroRa.dll.config; "" when the key is missing.
        public static string GetAppConfig(string key)
        {
            try
            {
                var setting = ConfigurationManager.OpenExeConfiguration(typeof(DSUtillity).Assembly.Location).AppSettings.Settings[key];
                return setting == null ? "" : setting.Value;
            }
            catch (Exception ex)
            {
                InfoLog.write("GetAppConfig " + key + ": " + ex.Message, true);
                return "";
            }
        }

        // Base URL of the material files: {host}[evredor_yy/html/]down/Material/
        public static string GetServiceMaterialPath()
        {
            string host = ThisAddIn.GlobalDownLoadIP.Contains("http") ? ThisAddIn.GlobalDownLoadIP : RibbonMain.protocol + ThisAddIn.GlobalDownLoadIP + "/";
            return host + (Globals.ThisAddIn.UseAliyunOss ? "" : "evredor_yy/html/") + "down/Material/";
        }

        // Records the use of a teaching resource on the server (config ResUseRecord).
        public static void SaveResUseRecord(string title, string structureName, string tabLabel)
        {
            string url = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/saveResUseRecord";
            string body = "resource_title=" + Uri.EscapeDataString(title ?? "") + "&structure_name=" + Uri.EscapeDataString(structureName ?? "")
                + "&tab_name=" + Uri.EscapeDataString(tabLabel ?? "");
            string json = "", err = "";
            if (GetWebMessage.WebMessageEx(url, GetWebMessage.Cookiemsg, ref json, ref err, "POST", body, false, 10000, "utf-8", "") != 0)
                InfoLog.write("保存资源使用记录失败: " + err, true);
        }

        // A ribbon structure button from a row of the offline structure table (columns as in DsStructureForOffice.xml).
        internal static StructsObject getObjectFromDataRow(DataRow row, ProductBean person)
        {
            StructsObject so = getObjectFromProductBean(person);
            Func<string, string> col = c => row.Table.Columns.Contains(c) ? row[c].ToString() : "";
            so.Structure_id = col("STRUCTURE_ID");
            so.Structure_code = col("STRUCTURE_CODE");
            so.Structure_name = col("STRUCTURE_NAME");
            so.Parent_id = col("PARENT_ID");
            so.Show_type = col("SHOW_TYPE");
            so.Is_root = col("IS_ROOT");
            return so;
        }

        internal static StructsObject getObjectFromProductBean(ProductBean person)
        {
            StructsObject so = new StructsObject();
            so.ProductName = person.ProductName;
            so.Product_id = person.ProductId;
            so.Scheme_id = person.SchemeId;
            so.Structure_id = person.Structure_id;
            so.Structure_name = person.Structure_name;
            so.CloudFlag = person.CloudVersion.Equals("true");
            return so;
        }

        // Opens the folder of the file in the file manager with the file selected.
        public static void PositionFile(string path)
        {
            try { Process.Start("explorer.exe", "/select,\"" + path + "\""); }
            catch (Exception ex) { InfoLog.write("PositionFile: " + ex.Message, true); }
        }

        // Writes the string gzip-compressed to the file (the tool reads its arguments from it).
        public static void CompressString2File(string str, string path)
        {
            File.WriteAllBytes(path, Utils.ZipUtils.GZipCompressString2(str));
        }

        // DES-CBC, key and IV the first 8 bytes of the key text, PKCS7; Base64 of the UTF-8 text.
        public static string DESEnCode(string str, string key)
        {
            if (string.IsNullOrEmpty(str)) return "";
            using (var des = NewDes(key))
            {
                byte[] data = Encoding.UTF8.GetBytes(str);
                return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string DESDeCode(string str, string key)
        {
            if (string.IsNullOrEmpty(str)) return "";
            using (var des = NewDes(key))
            {
                byte[] data = Convert.FromBase64String(str);
                return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        // Key text shorter than 8 characters is padded with '0'.
        private static DESCryptoServiceProvider NewDes(string key)
        {
            byte[] k = Encoding.ASCII.GetBytes(key.PadRight(8, '0').Substring(0, 8));
            return new DESCryptoServiceProvider { Key = k, IV = k };
        }

        // Plain download (the HttpDownload behaviour); "true" on success.
        public static string DownloadFile(string url, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return new SolroRa.FileDownload.HttpDownload().DownloadFile(url, path) ? "true" : "false";
        }

        public static bool UnZipFile(string zipPath, string dir, out string err)
        {
            err = "";
            if (Utils.ZipUtils.UnZipFile(zipPath, dir, ref err) == 0) return true;
            InfoLog.write("解压失败 " + zipPath + ": " + err, true);
            return false;
        }

        // Download with progress in a status bar progress bar and label.
        public bool httpDownFile(string url, string path, ToolStripProgressBar prog, ToolStripStatusLabel label)
        {
            return Download(url, path, p =>
            {
                if (prog.Owner != null && prog.Owner.InvokeRequired) { prog.Owner.BeginInvoke(new Action(() => { prog.Value = p; label.Text = p + "%"; })); }
                else { prog.Value = p; label.Text = p + "%"; Application.DoEvents(); }
            });
        }

        // Download with the percentage shown in the Loading window's text.
        public bool httpDownFileShowPercentage(string url, string path, Loading load = null)
        {
            return Download(url, path, p =>
            {
                if (load == null || load.IsDisposed) return;
                Action show = () => { foreach (Control c in load.Controls) if (c is Label) c.Text = "正在下载 " + p + "%"; };
                if (load.InvokeRequired) load.BeginInvoke(show); else show();
            });
        }

        private static bool Download(string url, string path, Action<int> progress)
        {
            string temp = path + ".tmp";
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.UserAgent = DefaultUserAgent;
                req.Timeout = 30000;
                if (GetWebMessage.Cookiemsg != null) req.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                using (WebResponse resp = req.GetResponse())
                using (Stream s = resp.GetResponseStream())
                using (FileStream fs = new FileStream(temp, FileMode.Create))
                {
                    long total = resp.ContentLength, done = 0;
                    byte[] buf = new byte[8192];
                    int n, last = -1;
                    while ((n = s.Read(buf, 0, buf.Length)) > 0)
                    {
                        if (stopDown) return false;
                        fs.Write(buf, 0, n);
                        done += n;
                        int p = total > 0 ? (int)(done * 100 / total) : 0;
                        if (p != last) { last = p; progress(p); }
                    }
                }
                if (File.Exists(path)) File.Delete(path);
                File.Move(temp, path);
                return true;
            }
            catch (Exception ex)
            {
                InfoLog.write("下载失败 " + url + ": " + ex.Message, true);
                return false;
            }
            finally
            {
                if (File.Exists(temp)) File.Delete(temp);
            }
        }
    }

    // Name the AlvaVo code uses for the same helpers.
    public class ElmeRia : DSUtillity { }
}
