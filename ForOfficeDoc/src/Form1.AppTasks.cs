using System;
using System.IO;

namespace ForOfficeDoc
{
    public partial class Form1
    {
        /// <summary>
        /// 取得或启动任务所需的Word/PowerPoint应用
        /// </summary>
        private bool IsAppValid(appitem task)
        {
            try
            {
                if (task.Apptype == Enum_apptype.Apptype_word)
                {
                    try
                    {
                        int count = _appWord.Documents.Count;
                    }
                    catch
                    {
                        _appWord = new Microsoft.Office.Interop.Word.Application();
                        _appWord.DocumentBeforeClose += _appWord_DocumentBeforeClose;
                        _appWord.Visible = true;
                    }
                }
                else
                {
                    try
                    {
                        int count = _appPPT.Presentations.Count;
                    }
                    catch
                    {
                        _appPPT = new Microsoft.Office.Interop.PowerPoint.Application();
                        _appPPT.PresentationBeforeClose += _appPPT_PresentationBeforeClose;
                        _appPPT.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("启动应用失败: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 下载云端文档，在应用中打开，并写入加载项读取的 /MiveTix 信息
        /// </summary>
        private bool WriteData(appitem task, ref string errmsg)
        {
            try
            {
                ConfigInfo info = task.Info;
                string fileId = info.ossConfig.file_id;
                string server = info.cookie.server.EndsWith("/") ? info.cookie.server : info.cookie.server + "/";
                string url = server + info.ossConfig.materialDownPath + fileId.Substring(0, 2) + "/" + fileId + Path.GetExtension(info.ossConfig.filename);
                string dir = Path.Combine(Path.GetTempPath(), "ForOfficeDoc", fileId);
                Directory.CreateDirectory(dir);
                string file = Path.Combine(dir, Path.GetFileName(info.ossConfig.filename));
                using (Downloader down = new Downloader(url, dir))
                {
                    down.FileName = Path.GetFileName(file);
                    down.mycookie = "person_id=" + info.cookie.person_id + ";identity_id=" + info.cookie.identity_id + ";token=" + info.cookie.token + ";person_name=" + info.cookie.person_name;
                    File.Delete(Path.Combine(dir, down.TempName));
                    down.Init();
                    long last = -1;
                    while (!down.IsFinished && down.CurrentSize != last)
                    {
                        last = down.CurrentSize;
                        down.Download();
                    }
                    if (!down.IsFinished || down.CurrentSize == 0)
                    {
                        errmsg = "下载文档失败: " + url;
                        return false;
                    }
                    down.Dispose();
                    File.Delete(file);
                    File.Move(down.FilePath, file);
                }
                string xml = "<MiveTix info=\"" + System.Security.SecurityElement.Escape(task.Content) + "\" />";
                if (task.Apptype == Enum_apptype.Apptype_word)
                {
                    task.Docu = _appWord.Documents.Open(file);
                    task.Docu.CustomXMLParts.Add(xml);
                }
                else
                {
                    task.Pres = _appPPT.Presentations.Open(file);
                    task.Pres.CustomXMLParts.Add(xml);
                }
                return true;
            }
            catch (Exception ex)
            {
                errmsg = ex.Message;
                return false;
            }
        }
    }
}
