/*
 * Downloads resource files from a download server into a local cache, then hands each file to the
 * host through a delegate or shows it in Explorer. A double-click on a list item queues
 * ThreadDownFile2 on a work group; it unpacks the item's tag and calls DownLoadFileN. DownLoadFile
 * is a variant that runs the whole flow on the UI thread and uses its own save dialogs. Both build
 * a cache path from the sanitized file id and a URL from GlobalDownLoadIP, and skip the transfer
 * when CheckDownLoad accepts the cached copy. The shared addinOrOpen field picks the final action,
 * and most exit paths set it back to addin.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using SolroRa.Interface;
using SolroRa.Model;
using SolroRa.Interfaces;

namespace SolroRa.Views
{
    public partial class PageUserControl : UserControl
    {
        /// <summary>
        /// Works out which item was double-clicked and queues its download. With a null event
        /// argument it uses the focused item. With a real click it uses the item under the pointer,
        /// or the focused item when the click hits empty space. The outer catch swallows every
        /// exception, so a failed lookup or a null item just means nothing is downloaded.
        /// </summary>
        private void listView2_MouseDoubleClick2(object sender, MouseEventArgs e)
        {
            try
            {
                ListView listView = null;
                ListViewItem newListViewItem = null;
                try
                {             
                    listView = (ListView)sender;
                    if (e == null)
                    {
                        newListViewItem = listView.FocusedItem;
                    }
                    else
                    {
                        newListViewItem = listView.GetItemAt(e.X, e.Y);
                        if (newListViewItem == null)
                        {
                            newListViewItem = listView.FocusedItem;
                        }                                                                                           
                    }                 
                }
                catch
                {
                    newListViewItem = listView.FocusedItem;
                }

                // The flag is false when _groupItemsWork still has work running. It travels
                // through ThreadDownFile2 and DownLoadFileN into ResourceData.proFlag.
                bool resFlag = true;
                
                if (!_groupItemsWork.IsIdle)
                {
                    resFlag = false;
                }

                // The usage record is written only when the setting is the exact string "true". A
                // failure here, including a tag that is not a ZY, is logged and does not stop the
                // download.
                if (ThisAddIn.ResUseRecord.Equals("true"))
                {
                    try
                    {
                        ZY tmpZY = (ZY)newListViewItem.Tag;                    
                        SolroRa.Utillity.DSUtillity.SaveResUseRecord(newListViewItem.Text, tmpZY.parent_structure_name, RibbonMain.tmpTab.Label);
                    }
                    catch (Exception exp)
                    {
                        SolroRa.Utillity.InfoLog.write(exp.Message, true);
                    }
                }                                    
                                                                                                                                              
                // A list that has no results shows this placeholder text as an item, and
                // double-clicking it must not start a download.
                if (newListViewItem.Text != "没有资源信息")
                {
                    // QueueWorkItem passes a single argument, so the item and the flag are packed
                    // into an array. ThreadDownFile2 reads them by position: index 0 is the
                    // ListViewItem and index 1 is the bool.
                    _groupDownResWork.QueueWorkItem<object[]>(new Action<object[]>(ThreadDownFile2), new object[] { newListViewItem, resFlag });                                    
                }

            }
            catch
            {
                    
            }
        }
       
       
        /// <summary>
        /// Runs on a work-group thread. It unpacks the array built by the double-click handler,
        /// casts the item's Tag to MyZY and forwards the fields to DownLoadFileN.
        /// </summary>
        private void ThreadDownFile2(object obj)
        {
            object[] parameters = obj as object[];

            ListViewItem tmpLi = parameters[0] as ListViewItem;

            bool resFlag = (bool)parameters[1];


            MyZY clickZY = (MyZY)tmpLi.Tag;

            string for_urlencoder_url = "";
            string for_resource_title = clickZY.resource_title;
            
            // for_urlencoder_url is stored as Base64 and is decoded only in cloud-upload mode when
            // it is non-empty. Encoding.Default is the machine's ANSI code page, so the decoded
            // text depends on system locale. If decoding fails, the value stays "" and the error
            // is logged.
            if (ThisAddIn.isCloudUpload.Equals("true") && !string.IsNullOrEmpty(clickZY.for_urlencoder_url))
            {
                try
                {
                    byte[] bytearrytmp = Convert.FromBase64String(clickZY.for_urlencoder_url);
                    for_urlencoder_url = System.Text.Encoding.Default.GetString(bytearrytmp);
                }
                catch (Exception)
                {
                    SolroRa.Utillity.InfoLog.write("双击备课库中资源，转化资源for_urlencoder_url属性出错", true);
                }                                
            }
            
            // material_type is passed as "", so the material "102" import branch in DownLoadFileN
            // is never taken from this path. Progress is reported on toolStripProgressBar1.
            DownLoadFileN(clickZY.file_id, clickZY.resource_format, clickZY.create_time, toolStripProgressBar1, resFlag, for_urlencoder_url, for_resource_title, clickZY.resource_id_char, "");

           
        }


        


        /// <summary>
        /// Runs on whatever thread calls it; from ThreadDownFile2 that is a worker thread. Steps:
        /// build the cache path and URL, handle archives, download when the cache misses, then copy
        /// the file under its title and either pass it to insertFileToLocal or reveal it in
        /// Explorer. Only paths that reach the copy step or an explicit reset leave addinOrOpen as
        /// addin.
        /// </summary>
        [STAThreadAttribute()]
        public void DownLoadFileN(string file_id, string resource_format, string create_time, ToolStripProgressBar prog, bool resFlag, string for_urlencoder_url, string tital, string resource_id_char, string material_type)
         {
             bool is_ziparfile_flag = false;
            bool DownFileok = false;

            string file_url;

            // Sanitized names are used only for local paths. The URL below keeps the raw file_id
            // and resource_format.
            string fileIdName = ToFileName(file_id);
            string formatName = ToFileName(resource_format);
            string titleName = ToFileName(tital);

            // The cache layout is root\first two chars\id\id.format. For example, file_id "ab123"
            // with format "doc" gives cloudMaterialPath\ab\ab123\ab123.doc. An id shorter than two
            // characters makes Substring throw.
            string string_tital = RibbonMain.cloudMaterialPath + "\\" + fileIdName.Substring(0, 2) + "\\" + fileIdName;
            string dest = string_tital + "\\" + fileIdName + "." + formatName;

            // If GlobalDownLoadIP already contains "http", it is used as the full prefix and the
            // path is appended with no slash, so it must end with "/". Otherwise
            // RibbonMain.protocol is prepended and a slash inserted. For example, "host:8080" in
            // the non-OSS branch gives protocol +
            // "host:8080/evredor_yy/html/down/Material/ab/ab123.doc?flag=download".
            if (Globals.ThisAddIn.UseAliyunOss)
            {
                if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                {
                    file_url = ThisAddIn.GlobalDownLoadIP + "down/Material/" + file_id.Substring(0, 2) + "/" + file_id + "." + resource_format + "?flag=download";
                }
                else
                {
                    file_url = RibbonMain.protocol + ThisAddIn.GlobalDownLoadIP + "/down/Material/" + file_id.Substring(0, 2) + "/" + file_id + "." + resource_format + "?flag=download";
                }
            }
            else
            {
                if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                {
                    file_url = ThisAddIn.GlobalDownLoadIP + "evredor_yy/html/down/Material/" + file_id.Substring(0, 2) + "/" + file_id + "." + resource_format + "?flag=download";
                }
                else
                {
                    file_url = RibbonMain.protocol + ThisAddIn.GlobalDownLoadIP + "/evredor_yy/html/down/Material/" + file_id.Substring(0, 2) + "/" + file_id + "." + resource_format + "?flag=download";
                }
            }
                               
            // Archives are split by material type. Type "102" is only flagged here, so it is
            // downloaded and imported later. Any other archive type is checked against the cache
            // first.
            if (resource_format.Equals("zip")||resource_format.Equals("rar")||resource_format.Equals("7z"))
            {
                if (material_type.Equals("102"))
                {
                    is_ziparfile_flag = true;
                }
                else
                {
                    //备课库中压缩包 文件存在
                    if (SolroRa.Interfaces.FolderAndFile.CheckDownLoad(dest, create_time))
                    {

                        // A cached archive is never copied or inserted. In addin mode it goes to
                        // fileDialogDel with (format, path, title). In open mode Explorer opens
                        // with the file selected. The method then returns without downloading.
                        switch (addinOrOpen)
                        {
                            case OpenOrAddin.addin:
                                fileDialogDel.Invoke(resource_format, dest, tital);
                                break;
                            case OpenOrAddin.open:
                                System.Diagnostics.Process prc = new System.Diagnostics.Process();
                                prc.StartInfo.FileName = "explorer";
                                prc.StartInfo.Arguments = "/select,\"" + dest + "\"";
                                prc.Start();
                                break;
                        }


                        // Resetting here makes the next call default to addin, whatever mode this
                        // call used.
                        addinOrOpen = OpenOrAddin.addin;

                        return;
                    }
                    else
                    {
                        // On a cache miss in addin mode with zykziptip set to "false", a modal
                        // notice is shown before the download. In every mode, cloud-upload
                        // switches the URL to the decoded for_urlencoder_url.
                        switch (addinOrOpen)
                        {
                            case OpenOrAddin.addin:
                                if (SolroRa.Utillity.DSUtillity.GetAppConfig("zykziptip").Equals("false"))
                                {
                                    PageUserMessageBoxForZipR zyzipMsg = new PageUserMessageBoxForZipR();
                                    zyzipMsg.ShowDialog();                                    
                                    if (ThisAddIn.isCloudUpload.Equals("true")) file_url = for_urlencoder_url;
                                }
                                else
                                {
                                    if (ThisAddIn.isCloudUpload.Equals("true")) file_url = for_urlencoder_url;
                                }
                                break;
                            case OpenOrAddin.open:
                                if (ThisAddIn.isCloudUpload.Equals("true")) file_url = for_urlencoder_url;
                                break;
                        }
                       
                        
                        
                        
                    }
                }
            }


            // Logged before the cache check, so the URL is recorded even when no download happens.
            SolroRa.Utillity.InfoLog.write("下载文件地址：" + file_url, true);
            //资源库中文件 文件存在
            string file_type = string.Empty;
            
            // For archives a miss is already known here. For every other format this is the only
            // cache check, so a cached file goes straight to the copy step below.
            if (SolroRa.Interfaces.FolderAndFile.CheckDownLoad(dest, create_time))
            {
                SolroRa.Utillity.InfoLog.write("文件" + dest + "不用重新下载，直接使用", true);
            }
            else
            {
                SolroRa.Utillity.InfoLog.write("文件" + dest + "需要重新下载", true);
                // Each download gets a new ResourceData, stored in resDatar. httpDownFile receives
                // the URL, the target file, its folder, the progress bar, this control and
                // ManagerVarible.ziyunaku, and reports success as a bool.
                resDatar = new SolroRa.Interface.ResourceData();
                resDatar.proFlag = resFlag;
                DownFileok = resDatar.httpDownFile(file_url, dest, string_tital, prog, this,SolroRa.Model.ManagerVarible.ziyunaku);
                if (DownFileok)
                {
                    //预下载压缩包 资源  导入专题库                    
                    if (is_ziparfile_flag)
                    {
                        // This branch handles type "102" archives. The archive is unzipped into a
                        // folder named after it without its extension, and an exe named after the
                        // sanitized title is expected inside. For example, ...\ab123\ab123.zip
                        // with title "Unit 1" gives ...\ab123\ab123\Unit 1.exe. The ZY built here
                        // describes that resource for useResource.
                        ZY tmpZY = new ZY();
                        tmpZY.resource_id_char = resource_id_char;
                        tmpZY.file_id = file_id;
                        tmpZY.material_type = material_type;
                        tmpZY.resource_format = resource_format;
                        tmpZY.resource_title = tital;

                        SubjectToolUserControl fromSubjectObj = new SubjectToolUserControl();

                        string unzipError = "";
                        try
                        {
                            // If UnZipFile throws, dest is left as the archive path. useResource
                            // still receives it, and the captured error text is logged.
                            SolroRa.Utillity.DSUtillity.UnZipFile(dest, dest.Substring(0, dest.LastIndexOf(".")), out unzipError);
                            dest = dest.Substring(0, dest.LastIndexOf(".")) + "\\" + titleName +".exe";
                        }
                        catch (Exception)
                        {

                            SolroRa.Utillity.InfoLog.write(unzipError, true);
                        }


                        fromSubjectObj.useResource(dest, tmpZY);
                        // This return skips the copy step and does not reset addinOrOpen.
                        return;
                    }



                    // Freshly downloaded archives and flv files skip the copy step: fileDialogDel
                    // in addin mode, Explorer in open mode. Other formats only log success and
                    // fall through to the copy.
                    switch (addinOrOpen)
                    {
                        case OpenOrAddin.addin:
                            if (resource_format.Equals("zip") || resource_format.Equals("rar") || resource_format.Equals("7z") || resource_format.Equals("flv"))
                            {
                                fileDialogDel.Invoke(resource_format, dest, tital);
                                addinOrOpen = OpenOrAddin.addin;
                                return;
                            }
                            else
                            {
                                SolroRa.Utillity.InfoLog.write("文件" + dest + "下载成功", true);    
                            }
                            break;
                        case OpenOrAddin.open:
                            if (resource_format.Equals("zip") || resource_format.Equals("rar") || resource_format.Equals("7z") || resource_format.Equals("flv"))
                            {
                                System.Diagnostics.Process prc = new System.Diagnostics.Process();
                                prc.StartInfo.FileName = "explorer";
                                prc.StartInfo.Arguments = "/select,\"" + dest + "\"";
                                prc.Start();
                                addinOrOpen = OpenOrAddin.addin;
                                return;
                            }
                            else
                            {
                                SolroRa.Utillity.InfoLog.write("文件" + dest + "下载成功", true);    
                            }
                            break;
                    }
                }
                else
                {
                    // A failed download resets the mode, shows error ZY001 through ShowMsgt and
                    // stops. No copy is attempted.
                    addinOrOpen = OpenOrAddin.addin;
                    ShowMsgt("错误代码ZY001:文件下载失败，详细信息请参见日志！");
                    return;
                }
            }
            // The copy step is reached for cached files that are not archives, and for fresh
            // downloads not handled above; a cached flv file also lands here.
            string tempFile = dest;
            
            string CopyFilePath="";
            
            {
                {
                    //CopyFile           
                    CopyFilePath = SolroRa.Interfaces.FolderAndFile.CreateFolder(file_id, tital);
                    // file_type is the text after the last dot of the cached file name. For
                    // example, "ab123.doc" gives "doc", which is the sanitized format.
                    file_type = tempFile.Substring(tempFile.LastIndexOf(".") + 1, tempFile.Length - tempFile.LastIndexOf(".") - 1);
                    
                    // CreateFolder(file_id, tital) returns the folder the copy goes into. The copy
                    // is named after the sanitized title so the user sees a readable name.
                    CopyFilePath = CopyFilePath + "\\" + titleName + "." + file_type;
                    // If copying under the title name fails, the copy is retried in the same
                    // folder under the sanitized file id. A second failure is not caught here and
                    // reaches the caller. Both attempts overwrite any existing file.
                    try
                    {
                        System.IO.File.Copy(tempFile, CopyFilePath, true);
                    }
                    catch (Exception)
                    {
                        CopyFilePath = System.IO.Path.GetDirectoryName(CopyFilePath) + "\\" + fileIdName + "." + file_type;
                        System.IO.File.Copy(tempFile, CopyFilePath, true);
                    }

                    tempFile = CopyFilePath;

                    // Addin mode passes the copied file and the resource metadata to
                    // insertFileToLocal. Open mode selects the cached file at dest in Explorer,
                    // not the copy.
                    switch (addinOrOpen)
                    {
                        case OpenOrAddin.addin:
                            insertFileToLocal.Invoke(tempFile, resource_format, resource_id_char, file_id,material_type,tital);

                            break;
                        case OpenOrAddin.open:
                            System.Diagnostics.Process prc = new System.Diagnostics.Process();
                            prc.StartInfo.FileName = "explorer";
                            prc.StartInfo.Arguments = "/select,\"" + dest + "\"";
                            prc.Start();
                            break;
                    }

                    addinOrOpen = OpenOrAddin.addin;
                    
                }
            }
        }

         /// <summary>
         /// Each character that Path.GetInvalidFileNameChars lists becomes "_". For example,
         /// "a/b:c" gives "a_b_c". Slashes are on that list, so a name can never add subfolders.
         /// null is returned as null, and later Substring calls on it would throw.
         /// </summary>
         private static string ToFileName(string name)
         {
             if (name == null)
             {
                 return name;
             }
             return string.Join("_", name.Split(System.IO.Path.GetInvalidFileNameChars()));
         }

         /// <summary>
         /// Off the UI thread, the call is marshalled through Invoke and its result discarded; the
         /// method returns true either way. On the UI thread it copies path to the chosen file,
         /// overwriting it. Cancelling resets addinOrOpen. For example, filter "zip" builds
         /// "zip文件(*.zip)|*.zip".
         /// </summary>
         public bool SaveFileDialogFunc(string filter, string path, string title)
         {
             if (this.InvokeRequired)
             {
                 this.Invoke(new FileDialogDelFun(SaveFileDialogFunc), filter, path, title);
             }
             else
             {
                 SaveFileDialog diag = new SaveFileDialog();
                 diag.RestoreDirectory = true;
                 diag.Filter = filter + "文件(*." + filter + ")|*." + filter;
                 diag.FileName = title;
                 if (diag.ShowDialog() == DialogResult.OK)
                 {
                     string desPath = diag.FileName.ToString();

                     System.IO.File.Copy(path, desPath, true);
                 }
                 else
                 {
                     addinOrOpen = OpenOrAddin.addin;
                 }
             }
             return true;
         }

        #region zhongyaotiao

        

         /// <summary>
         /// This version performs the whole download on the UI thread through Invoke, so dialogs
         /// are shown directly. Its cache folder has no per-id subfolder. Non-"102" archives are
         /// cached under the sanitized title instead of the id. The copy step has no fallback name.
         /// </summary>
         public void DownLoadFile(string file_id, string resource_format, string create_time, ToolStripProgressBar prog, bool resFlag, string for_urlencoder_url, string tital, string resource_id_char, string material_type)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new AddToOffice(DownLoadFile), file_id, resource_format, create_time, prog, resFlag, for_urlencoder_url, tital, resource_id_char, material_type);
            }
            else
            {
                bool is_ziparfile_flag = false;
                bool DownFileok = false;

                string file_url;

                string fileIdName = ToFileName(file_id);
                string formatName = ToFileName(resource_format);
                string titleName = ToFileName(tital);

                // For example, file_id "ab123", format "zip" and title "Unit 1" give string_tital
                // = cloudMaterialPath\ab and dest = ...\ab\ab123.zip. For a non-"102" archive,
                // dest later becomes ...\ab\Unit 1.zip.
                string string_tital = RibbonMain.cloudMaterialPath + "\\" + fileIdName.Substring(0, 2);
                string dest = string_tital + "\\" + fileIdName + "." + formatName;

                if (Globals.ThisAddIn.UseAliyunOss)
                {
                    if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                    {
                        file_url = ThisAddIn.GlobalDownLoadIP + "down/Material/" + file_id.Substring(0, 2) + "/" + file_id + "." + resource_format + "?flag=download";
                    }
                    else
                    {
                        file_url = RibbonMain.protocol + ThisAddIn.GlobalDownLoadIP + "/down/Material/" + file_id.Substring(0, 2) + "/" + file_id + "." + resource_format + "?flag=download";
                    }
                }
                else
                {
                    if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                    {
                        file_url = ThisAddIn.GlobalDownLoadIP + "evredor_yy/html/down/Material/" + file_id.Substring(0, 2) + "/" + file_id + "." + resource_format + "?flag=download";
                    }
                    else
                    {
                        file_url = RibbonMain.protocol + ThisAddIn.GlobalDownLoadIP + "/evredor_yy/html/down/Material/" + file_id.Substring(0, 2) + "/" + file_id + "." + resource_format + "?flag=download";
                    }
                }


                if (resource_format.Equals("zip") || resource_format.Equals("rar") || resource_format.Equals("7z"))
                {
                    if (material_type.Equals("102"))
                    {
                        is_ziparfile_flag = true;
                    }
                    else
                    {
                        //备课库中压缩包 文件存在
                        if (SolroRa.Interfaces.FolderAndFile.CheckDownLoad(string_tital + "\\" + titleName + "." + formatName, create_time))
                        {
                            

                            // A cached archive found under its title name is copied to a
                            // user-chosen path in addin mode, or selected in Explorer in open
                            // mode. Cancelling the dialog returns at once. Both other paths reset
                            // the mode and return without downloading.
                            switch (addinOrOpen)
                            {
                                case OpenOrAddin.addin:
                                    SaveFileDialog save = new SaveFileDialog();
                                    save.Filter = resource_format + "文件(*." + resource_format + ")|*." + resource_format;
                                    if (save.ShowDialog() == DialogResult.OK)
                                    {
                                        string desPath = save.FileName.ToString();

                                        System.IO.File.Copy(string_tital + "\\" + titleName + "." + formatName, desPath, true);
                                    }
                                    else
                                    {
                                        addinOrOpen = OpenOrAddin.addin;
                                        return;
                                    }
                                    break;
                                case OpenOrAddin.open:
                                    System.Diagnostics.Process prc = new System.Diagnostics.Process();
                                    prc.StartInfo.FileName = "explorer";
                                    prc.StartInfo.Arguments = "/select,\"" + string_tital + "\\" + titleName + "." + formatName + "\"";
                                    prc.Start();
                                    break;
                            }

                            
                            addinOrOpen = OpenOrAddin.addin;

                            return;
                        }
                        else
                        {
                            // On a miss, every branch retargets dest to the title-based name. Only
                            // cloud-upload mode also swaps the URL for the decoded
                            // for_urlencoder_url.
                            switch (addinOrOpen)
                            {
                                case OpenOrAddin.addin:
                                    if (SolroRa.Utillity.DSUtillity.GetAppConfig("zykziptip").Equals("false"))
                                    {
                                        
                                        if (ThisAddIn.isCloudUpload.Equals("true"))
                                        {
                                            file_url = for_urlencoder_url;
                                            dest = string_tital + "\\" + titleName + "." + formatName;
                                        }
                                        else
                                        {
                                            dest = string_tital + "\\" + titleName + "." + formatName;
                                        }
                                    }
                                    else
                                    {
                                        if (ThisAddIn.isCloudUpload.Equals("true"))
                                        {
                                            file_url = for_urlencoder_url;
                                            dest = string_tital + "\\" + titleName + "." + formatName;
                                        }
                                        else
                                        {
                                            dest = string_tital + "\\" + titleName + "." + formatName;
                                        }
                                    }
                                    break;
                                case OpenOrAddin.open:
                                    if (ThisAddIn.isCloudUpload.Equals("true"))
                                    {
                                        file_url = for_urlencoder_url;
                                        dest = string_tital + "\\" + titleName + "." + formatName;
                                    }
                                    else
                                    {
                                        dest = string_tital + "\\" + titleName + "." + formatName;
                                    }
                                    break;
                            }
                        }
                    }
                }

                
                SolroRa.Utillity.InfoLog.write("下载文件地址：" + file_url, true);
                //资源库中文件 文件存在
                string file_type = string.Empty;
                // For non-archive formats this is the only cache check. A hit skips straight to
                // the copy step.
                if (SolroRa.Interfaces.FolderAndFile.CheckDownLoad(dest, create_time))
                {
                    SolroRa.Utillity.InfoLog.write("文件" + dest + "不用重新下载，直接使用", true);
                }
                else
                {
                    SolroRa.Utillity.InfoLog.write("文件" + dest + "需要重新下载", true);
                    // Same download call as DownLoadFileN, but it runs on the UI thread, so
                    // progress updates take the direct, non-Invoke path.
                    resDatar = new SolroRa.Interface.ResourceData();
                    resDatar.proFlag = resFlag;
                    DownFileok = resDatar.httpDownFile(file_url, dest, string_tital, prog, this, SolroRa.Model.ManagerVarible.ziyunaku);
                    if (DownFileok)
                    {                        
                        //预下载压缩包 资源  导入专题库                    
                        if (is_ziparfile_flag)
                        {
                            // This is the same unzip-and-import handling for type "102" archives
                            // as in DownLoadFileN. It returns before the copy step and does not
                            // reset addinOrOpen.
                            ZY tmpZY = new ZY();
                            tmpZY.resource_id_char = resource_id_char;
                            tmpZY.file_id = file_id;
                            tmpZY.material_type = material_type;
                            tmpZY.resource_format = resource_format;
                            tmpZY.resource_title = tital;

                            SubjectToolUserControl fromSubjectObj = new SubjectToolUserControl();

                            string unzipError = "";
                            try
                            {
                                SolroRa.Utillity.DSUtillity.UnZipFile(dest, dest.Substring(0, dest.LastIndexOf(".")), out unzipError);
                                dest = dest.Substring(0, dest.LastIndexOf(".")) + "\\" + titleName + ".exe";
                            }
                            catch (Exception)
                            {

                                SolroRa.Utillity.InfoLog.write(unzipError, true);
                            }


                            fromSubjectObj.useResource(dest, tmpZY);
                            return;
                        }



                        // Fresh archives and flv files skip the copy. Addin mode offers a save
                        // dialog that copies dest to the chosen file. Open mode selects the
                        // title-based path in Explorer. Every one of these paths resets the mode
                        // and returns.
                        switch (addinOrOpen)
                        {
                            case OpenOrAddin.addin:
                                if (resource_format.Equals("zip") || resource_format.Equals("rar") || resource_format.Equals("7z") || resource_format.Equals("flv"))
                                {

                                    SaveFileDialog save = new SaveFileDialog();
                                    save.Filter = resource_format + "文件(*." + resource_format + ")|*." + resource_format;
                                    if (save.ShowDialog() == DialogResult.OK)
                                    {
                                        string desPath = save.FileName.ToString();
                                        
                                        System.IO.File.Copy(dest, desPath, true);
                                    }
                                    else
                                    {
                                        addinOrOpen = OpenOrAddin.addin;
                                        return;
                                    }
                                    addinOrOpen = OpenOrAddin.addin;
                                    return;
                                }
                                else
                                {
                                    SolroRa.Utillity.InfoLog.write("文件" + dest + "下载成功", true);    
                                }
                                break;
                            case OpenOrAddin.open:
                                if (resource_format.Equals("zip") || resource_format.Equals("rar") || resource_format.Equals("7z") || resource_format.Equals("flv"))
                                {

                                    System.Diagnostics.Process prc = new System.Diagnostics.Process();
                                    prc.StartInfo.FileName = "explorer";
                                    prc.StartInfo.Arguments = "/select,\"" + string_tital + "\\" + titleName + "." + formatName + "\"";
                                    prc.Start(); 

                                    addinOrOpen = OpenOrAddin.addin;
                                    return;
                                }
                                else
                                {
                                    SolroRa.Utillity.InfoLog.write("文件" + dest + "下载成功", true);    
                                }
                                break;
                        }
                    }
                    else
                    {
                        // A failed download resets the mode, reports ZY001 and returns before any
                        // copy.
                        addinOrOpen = OpenOrAddin.addin;
                        ShowMsgt("错误代码ZY001:文件下载失败，详细信息请参见日志！");
                        return;
                    }
                }
                // Unlike DownLoadFileN, a failed File.Copy here is not retried under the id name;
                // it propagates to the caller.
                string tempFile = dest;
                string CopyFilePath = "";

                {
                    {
                        //CopyFile           
                        CopyFilePath = SolroRa.Interfaces.FolderAndFile.CreateFolder(file_id, tital);
                        file_type = tempFile.Substring(tempFile.LastIndexOf(".") + 1, tempFile.Length - tempFile.LastIndexOf(".") - 1);

                        CopyFilePath = CopyFilePath + "\\" + titleName + "." + file_type;
                        System.IO.File.Copy(tempFile, CopyFilePath, true);

                        tempFile = CopyFilePath;

                        switch (addinOrOpen)
                        {
                            case OpenOrAddin.addin:
                                insertFileToLocal.Invoke(tempFile, resource_format, resource_id_char, file_id, material_type,tital);

                                break;
                            case OpenOrAddin.open:
                                System.Diagnostics.Process prc = new System.Diagnostics.Process();
                                prc.StartInfo.FileName = "explorer";
                                prc.StartInfo.Arguments = "/select,\"" + dest + "\"";
                                prc.Start();
                                break;
                        }

                        addinOrOpen = OpenOrAddin.addin;

                    }
                }
            }
        }
        #endregion

        #region zhongyaotiao
        /// <summary>
        /// Looks up the download URL for the item whose id is in Keys. When GetResourceUrl returns
        /// "no", changeAllPicAndPro runs and the thumbnail work group is cancelled. Getpicture is
        /// invoked unless an exception other than ThreadAbortException escapes. The method always
        /// returns null.
        /// </summary>
        public object WorkerInstallProc(object objp)
        {
            ThumbObjectList p_k = objp as ThumbObjectList;
            string item_id = p_k.Keys;
            string tmp_file ="";
            
            

            try
            {
                resData = new SolroRa.Interface.ResourceData();
                tmp_file = resData.GetResourceUrl(item_id);
                if (tmp_file.Equals("no"))
                {
                    if (!DownLoadFileMessage.Is_Show)
                    {
                            DownLoadFileMessage.Is_Show = false;
                    }
                    if (_groupItemsWork != null)
                    {
                        changeAllPicAndPro.Invoke(p_k);
                        _groupItemsWork.Cancel(true); //取消资源 缩略图 下载                                                
                    }

                }
            }
            catch (ThreadAbortException)
            {
            }
            
            Getpicture.Invoke(p_k);
            
            return null;
        }
        #endregion  

        /// <summary>
        /// Marshals to the UI thread, then shows error ZY002. On OK it opens Explorer on the folder
        /// part of path; for example, "C:\a\b.doc" opens "C:\a". A path with no backslash makes
        /// Substring throw.
        /// </summary>
        private void Show_Msg(string path)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ShowMsg(Show_Msg), path);
            }
            else
            {
                DialogResult result = MessageBox.Show(this, "错误代码ZY002:当前资源类型不支持添加", "资源库提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                if (result == DialogResult.OK)
                {
                    path = path.Substring(0, path.LastIndexOf("\\"));
                    System.Diagnostics.Process.Start("explorer.exe", path);
                }
            }
        }

        /// <summary>
        /// Only the exact strings "Continuous" and "Marquee" change the style; any other value
        /// leaves the bar as it is. Calls from other threads are marshalled through Invoke.
        /// </summary>
        public void ChangeProgressBarSytle(ToolStripProgressBar prog, string style)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ChangeProStyle(ChangeProgressBarSytle), prog, style);
            }
            else
            {
                if (style.Equals("Continuous"))
                {
                    prog.Style = ProgressBarStyle.Continuous;
                    return;
                }
                else if (style.Equals("Marquee"))
                {
                    prog.Style = ProgressBarStyle.Marquee;
                }


            }
        }

        /// <summary>
        /// A new maximum resets Value to 0 before the current value is applied. For example, (200,
        /// 50) shows 50 of 200. An out-of-range currentValue throws inside the try and is logged.
        /// Application.DoEvents repaints the bar even when the caller is busy on the UI thread, as
        /// DownLoadFile is.
        /// </summary>
        public void ChangeCurrentProgressBar(int maxValue, int currentValue, ToolStripProgressBar prog)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ChangePro(ChangeCurrentProgressBar), maxValue, currentValue, prog);
            }
            else
            {
                try
                {
                    if (prog.Maximum != maxValue)
                    {
                        prog.Maximum = maxValue;
                        prog.Value = 0;
                    }
                    if (prog.Maximum >= maxValue)
                    {
                        prog.Value = currentValue;
                    }
                    Application.DoEvents();
                }
                catch (Exception exp)
                {
                    SolroRa.Utillity.InfoLog.write("资源下载更改进度条出错：" + exp.Message, true);
                }
                
            }
        }



    }
}
