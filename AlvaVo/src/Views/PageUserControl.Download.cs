/*
 * Loads resource thumbnails into a ListView and downloads a double-clicked resource, then hands
 * the local file to insertion, a save dialog or Explorer. AddResourceToListView2 shows cached
 * .thumb files at once and groups missing ones by thumb id into work items queued on
 * _groupItemsWork. A double-click picks the item under the pointer, optionally records the use,
 * and queues ThreadDownFile or ThreadDownFile2 on _groupDownResWork. These decode the cloud URL
 * and call DownLoadFileN. DownLoadFileN and the UI-thread DownLoadFile build the server URL and
 * skip the download when the cached copy is current. They read the shared addinOrOpen mode to
 * choose the hand-off, and most exit paths reset it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using AlvaVo.Interface;
using AlvaVo.Interfaces;
using AlvaVo.Model;
using AlvaVo.Properties;
using AlvaVo.Utillity;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using Amib.Threading;

namespace AlvaVo.Views
{
    public partial class PageUserControl : UserControl
    {

        /// <summary>
        /// 将资源库中资源添加到Lv中
        /// </summary>
        /// <param name="lv"></param>
        /// <param name="ResourceList"></param>
        private void AddResourceToListView2(ListView lv, MyZY_List ResourceList)
        {
            // Rebuilds lv from scratch. Index 0 of a new 100x75 image list is a placeholder,
            // cached thumbnails are appended after it, and resources without a usable thumbnail
            // are grouped by thumb_id for background download. Any exception is logged by the
            // outer catch, and the list stays as far as it got.
            try
            {
                // resFlag ends false whether or not the download group is busy, so every queued
                // thumbnail list gets ResFlag false.
                bool resFlag = false;
                if (!_groupDownResWork.IsIdle)
                {
                    resFlag = false;
                }
                ///取消工作队列
                if (_groupItemsWork != null)
                {
                    // Stops thumbnail work left from a previous fill before the list and its image
                    // list are replaced; with Cancel(true), items already executing are targeted
                    // as well as queued ones.
                    _groupItemsWork.Cancel(true);
                    Application.DoEvents();
                }

                ImageList imagelist = null;
                ListViewItem lvitem;
                ThumbObject thbo = null;
                ThumbObjectList thboList = new ThumbObjectList();
                // Maps each thumb_id that needs downloading to every list entry showing it, so a
                // thumbnail shared by several resources is fetched once and applied to all of
                // them.
                Dictionary<string, ThumbObjectList> thumbHashTable = new Dictionary<string, ThumbObjectList>();



                Image pic = null;


                // Removes embedded controls as well as items and columns before refilling.
                lv.Controls.Clear();
                lv.Clear();
                // A null list skips straight to the queueing step with an empty table, so nothing
                // is queued and the progress maximum becomes 0.
                if (ResourceList != null)
                {

                    // Counts every item added from the resource list, cached or not, so it equals
                    // that item's index in lv and is the value ThumbObject.IndexPosition records.
                    int imageIndex = 0;
                    imagelist = new ImageList();
                    imagelist.ColorDepth = ColorDepth.Depth32Bit;
                    // An empty list shows a single placeholder item with a null Tag; the
                    // double-click handlers recognise it by this text and ignore it.
                    if (ResourceList.list.Count == 0)
                    {
                        toolStripProgressBar1.Value = 0;
                        //没有资源信息

                        InfoLog.write("没有资源信息，资源库页面显示空", true);
                        imagelist.ImageSize = new Size(100, 75);
                        pic = Resources.empty;
                        imagelist.Images.Add(pic);
                        lv.LargeImageList = imagelist;
                        lvitem = new ListViewItem();
                        lvitem.ImageIndex = 0;
                        lvitem.Text = "没有资源信息";
                        lv.Items.Add(lvitem);
                    }
                    else
                    {
                        imagelist.ImageSize = new Size(100, 75);
                        lv.LargeImageList = imagelist;
                        toolStripProgressBar1.Minimum = 0;
                        toolStripProgressBar1.Value = 0;
                        ArrayList aryList = new ArrayList();
                        InfoLog.write("资源库创建ArrayList对象", true);
                        // Placeholder image at index 0; every item still waiting for its thumbnail
                        // points here until background work supplies the real one.
                        pic = Resources.jiazai1;
                        imagelist.Images.Add(pic);

                        foreach (MyZY r in ResourceList.list)
                        {
                            lvitem = new ListViewItem();
                            // Thumbnails are cached as Thumbs\<first two chars of
                            // thumb_id>\<thumb_id>.thumb, with both parts passed through
                            // ToLocalName; e.g. thumb_id "ab12" gives Thumbs\ab\ab12.thumb. A
                            // thumb_id shorter than two characters throws here, and the outer
                            // catch ends the whole fill before anything is queued.
                            string filename = ThisAddIn.SaveFilePath + "\\Thumbs\\" + ToLocalName(r.thumb_id.Substring(0, 2)) +
                                              "\\" + ToLocalName(r.thumb_id) + ".thumb";
                            if (File.Exists(filename))
                            {
                                InfoLog.write("文件=>" + filename + "已经存在", true);
                                FileInfo fileinfo = new FileInfo(filename);
                                bool fileFlag = false;
                                FileStream fs = null;
                                Image Pic = null;
                                byte[] thumbStream = null;
                                // The cache is used only when the file was written no earlier than
                                // the resource's create_time; an older file falls to the
                                // delete-and-queue branch below. An unparsable create_time throws
                                // to the outer catch.
                                if (fileinfo.LastWriteTime.CompareTo(Convert.ToDateTime(r.create_time)) != -1)
                                {
                                    try
                                    {
                                        fs = null;
                                        thumbStream = null;
                                        // The whole file is read into memory first so the file
                                        // handle can be closed in finally while the decoded image
                                        // stays usable.
                                        fs = new FileStream(filename, FileMode.Open);
                                        thumbStream = new byte[fs.Length];
                                        fs.Read(thumbStream, 0, int.Parse(fs.Length.ToString()));
                                        // The MemoryStream is left open because a GDI+ image
                                        // created from a stream needs that stream for the image's
                                        // lifetime.
                                        Pic = Image.FromStream(new MemoryStream(thumbStream));
                                        fileFlag = true;
                                    }
                                    catch (Exception e)
                                    {
                                        InfoLog.write("添加已经存在文件出现错误：" + e.Message, true);
                                        fileFlag = false;
                                    }
                                    finally
                                    {
                                        if (fs != null)
                                        {
                                            fs.Close();
                                            fs.Dispose();
                                        }
                                    }
                                }
                                // A decoded thumbnail gets its own image-list slot at the current
                                // count and needs no download.
                                if (fileFlag)
                                {
                                    int tempPic = imagelist.Images.Count;
                                    imagelist.Images.Add(Pic);
                                    ListViewItem lvitem1 = new ListViewItem();
                                    lvitem1.ImageIndex = tempPic;
                                    lvitem1.Tag = r;
                                    lvitem1.Text = r.resource_title;
                                    lv.Items.Add(lvitem1);
                                }
                                else
                                {
                                    try
                                    {
                                        // A stale or undecodable cache file is deleted so the
                                        // background download can write a fresh one. A failed
                                        // delete is only logged, and the item is still queued.
                                        File.Delete(filename);
                                        InfoLog.write("删除已经存在的文件：" + filename, true); 
                                    }
                                    catch (Exception exception)
                                    {
                                        InfoLog.write("删除已经存在的缩略图thumb文件出错：" + exception.Message, true);
                                    }
                                    
                                    // Shows the placeholder for now; the ThumbObject remembers
                                    // this item and its position so the worker can swap in the
                                    // real image.
                                    lvitem.ImageIndex = 0;
                                    lvitem.Text = r.resource_title;
                                    lvitem.Tag = r;
                                    lv.Items.Add(lvitem);

                                    thbo = new ThumbObject();
                                    thbo.IndexPosition = imageIndex;
                                    thbo.Item = lvitem;
                                    thbo.ThumbID = r.thumb_id;
                                    // Duplicate thumb_ids share one ThumbObjectList; e.g.
                                    // resources at positions 0, 1, 2 with missing thumbnails A, B,
                                    // A produce two keys, and A's list holds positions 0 and 2.
                                    if (thumbHashTable.ContainsKey(r.thumb_id))
                                    {
                                        thboList = thumbHashTable[r.thumb_id];
                                        thboList.ObjList.Add(thbo);
                                    }
                                    else
                                    {
                                        thboList = new ThumbObjectList();
                                        thboList.ObjList.Add(thbo);
                                        thumbHashTable.Add(r.thumb_id, thboList);
                                    }
                                    InfoLog.write("原文件已经删除，将文件信息添加到异步下载中", true);
                                }


                            }
                            else
                            {
                                // No cache file at all: the same queueing as the stale case above,
                                // without the delete.
                                lvitem.ImageIndex = 0;
                                lvitem.Text = r.resource_title;
                                lvitem.Tag = r;
                                lv.Items.Add(lvitem);

                                thbo = new ThumbObject();
                                thbo.IndexPosition = imageIndex;
                                thbo.Item = lvitem;
                                thbo.ThumbID = r.thumb_id;
                                if (thumbHashTable.ContainsKey(r.thumb_id))
                                {
                                    thboList = thumbHashTable[r.thumb_id];
                                    thboList.ObjList.Add(thbo);
                                }
                                else
                                {
                                    thboList = new ThumbObjectList();
                                    thboList.ObjList.Add(thbo);
                                    thumbHashTable.Add(r.thumb_id, thboList);
                                }
                                InfoLog.write("文件:" + filename + "不存在，将文件信息添加到异步下载中", true);
                            }

                            // Advanced for every resource so positions stay aligned with lv.Items.
                            imageIndex = imageIndex + 1;
                            
                           
                            
                            
                        }
                        lv.Refresh();
                        // Is_DoEvent is a one-shot request: messages are pumped once after this
                        // fill, and the flag is cleared so later fills skip it.
                        if (Is_DoEvent)
                        {
                            Application.DoEvents();
                            Is_DoEvent = false;
                        }
                    }
                }
                // Focus and the progress reset run for null, empty and filled lists alike.
                lv.Focus();
                toolStripProgressBar1.Value = 0;
                // Progress counts distinct thumb ids, one step per queued work item, not one per
                // list item.
                toolStripProgressBar1.Maximum = thumbHashTable.Count;
                ThumbObjectList tObjectList1;
                // Each list gets the context it needs off the UI thread (progress bar, list view,
                // image list, its key and the total) before it is queued to _cbWorkerInstallProc.
                foreach (string para in thumbHashTable.Keys)
                {
                    tObjectList1 = thumbHashTable[para];
                    tObjectList1.ProBar = toolStripProgressBar1;
                    tObjectList1.Lv = lv;
                    tObjectList1.TotalCount = thumbHashTable.Count;
                    tObjectList1.ImageList = imagelist;
                    tObjectList1.Keys = para;
                    tObjectList1.ResFlag = resFlag;
                    _groupItemsWork.QueueWorkItem(_cbWorkerInstallProc, tObjectList1);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("添加图片到ListView出现错入：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 双击资源库中图片，并异步下载资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView2_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Any failure in this handler, such as no item being found, ends in the empty outer
            // catch, and the double-click does nothing.
            try
            {
                ListView lv = null;
                ListViewItem item = null;
                // Prefers the item under the pointer. It falls back to the focused item when there
                // is no mouse position or nothing is under it. If the cast of sender fails, the
                // fallback itself throws into the outer catch.
                try
                {
                    lv = (ListView)sender;
                    if (e == null)
                    {
                        item = lv.FocusedItem;
                    }
                    else
                    {
                        item = lv.GetItemAt(e.X, e.Y);
                        if (item == null)
                        {
                            item = lv.FocusedItem;
                        }
                    }
                }
                catch
                {
                    item = lv.FocusedItem;
                }
                // resFlag is true only while the thumbnail work group is idle; it travels with the
                // download and ends up in ResourceData.proFlag.
                bool resFlag = true;
                if (!_groupItemsWork.IsIdle)
                {
                    resFlag = false;
                }
                else
                {
                    resFlag = true;
                }
                // Usage recording is a config switch compared with the exact string "true"; a
                // failed record is logged and does not stop the download.
                if (ThisAddIn.ResUseRecord.Equals("true"))
                {
                    try
                    {
                        ZY resource = (ZY)item.Tag;

                        ElmeRia.SaveResUseRecord(item.Text, resource.parent_structure_name,
                                                    RibbonMain.tmpTab.Label);
                    }
                    catch (Exception exception)
                    {
                        InfoLog.write(exception.Message, true);
                    }

                }

                if (item.Text != "没有资源信息")
                {
                    // The download runs on the _groupDownResWork pool so the UI thread is not
                    // held. The item and resFlag travel in an object array that ThreadDownFile
                    // unpacks.
                    _groupDownResWork.QueueWorkItem<object[]>(ThreadDownFile, new object[] {item, resFlag});
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 异步下载资源线程
        /// </summary>
        /// <param name="obj"></param>
        private void ThreadDownFile(object obj)
        {
            // Runs on a pool thread and expects the {ListViewItem, bool} array built by
            // listView2_MouseDoubleClick, with a ZY in the item's Tag.
            object[] objArray = obj as object[];
            ListViewItem item = objArray[0] as ListViewItem;
            bool resFlag = (bool)objArray[1];

            ZY r = (ZY)item.Tag;
            string forEncodeUrl = "";
            string tital = r.resource_title;
            // In cloud-upload mode, for_urlencoder_url holds Base64 text. It is decoded with the
            // system default ANSI code page into the alternate download URL. A bad value is logged
            // and leaves the URL empty.
            if (ThisAddIn.isCloudUpload.Equals("true"))
            {
                if (!string.IsNullOrEmpty(r.for_urlencoder_url))
                {
                    try
                    {
                        byte[] outputb = Convert.FromBase64String(r.for_urlencoder_url);
                        forEncodeUrl = System.Text.Encoding.Default.GetString(outputb);
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("双击资源库中资源，转化资源for_urlencoder_url属性出错",true);
                    }

                }
            }


            // Passes the resource's material_type so DownLoadFileN can pick out type "102"
            // archives.
            DownLoadFileN(r.file_id, r.resource_format, r.create_time, toolStripProgressBar1, resFlag, forEncodeUrl,
                          tital, r.resource_id_char, r.material_type);

        }


        /// <summary>
        /// 双击备课库中资源图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView2_MouseDoubleClick2(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Same selection, usage recording and queueing as listView2_MouseDoubleClick, but for
            // items whose download is routed to ThreadDownFile2, which reads a MyZY tag.
            try
            {
                ListView lv = null;
                ListViewItem item = null;
                try
                {
                    lv = (ListView)sender;
                    if (e == null)
                    {
                        item = lv.FocusedItem;
                    }
                    else
                    {
                        item = lv.GetItemAt(e.X, e.Y);
                        if (item == null)
                        {
                            item = lv.FocusedItem;
                        }
                    }
                }
                catch
                {
                    item = lv.FocusedItem;
                }
                bool resFlag = true;
                if (!_groupItemsWork.IsIdle)
                {
                    resFlag = false;
                }
                else
                {
                    resFlag = true;
                }
                if (ThisAddIn.ResUseRecord.Equals("true"))
                {
                    try
                    {
                        ZY resource = (ZY)item.Tag;

                        ElmeRia.SaveResUseRecord(item.Text, resource.parent_structure_name, RibbonMain.tmpTab.Label);
                    }
                    catch (Exception exception)
                    {
                        InfoLog.write(exception.Message, true);
                    }

                }

                if (item.Text != "没有资源信息")
                {
                    _groupDownResWork.QueueWorkItem<object[]>(ThreadDownFile2, new object[] { item, resFlag });
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// 异步下载资源
        /// </summary>
        /// <param name="obj"></param>
        private void ThreadDownFile2(object obj)
        {
            object[] objArray = obj as object[];
            ListViewItem item = objArray[0] as ListViewItem;
            bool resFlag = (bool)objArray[1];

            // Items here carry MyZY rather than ZY.
            MyZY r = (MyZY)item.Tag;
            string forEncodeUrl = "";
            #region 备课库中的资源转化下载字符串
            string tital = r.resource_title;
            if (ThisAddIn.isCloudUpload.Equals("true"))
            {
                if (!string.IsNullOrEmpty(r.for_urlencoder_url))
                {
                    try
                    {
                        byte[] outputb = Convert.FromBase64String(r.for_urlencoder_url);
                        forEncodeUrl = System.Text.Encoding.Default.GetString(outputb);
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("双击备课库中资源，转化资源for_urlencoder_url属性出错", true);
                    }

                }
            }
            #endregion
            // material_type is passed empty, so DownLoadFileN never marks these archives as type
            // "102".
            DownLoadFileN(r.file_id, r.resource_format, r.create_time, toolStripProgressBar1, resFlag, forEncodeUrl,
                          tital, r.resource_id_char, "");
        }

        [STAThread]
        public void DownLoadFileN(string file_id, string resource_format, string create_time, ToolStripProgressBar prog, bool resFlag, 
            string for_urlencoder_url, string tital, string resource_id_char, string material_type)
        {
            // Downloads one resource into a per-file cache folder unless a current copy is already
            // there, then hands it off according to addinOrOpen. Called from ThreadDownFile and
            // ThreadDownFile2 on a pool thread.
            bool buke = false;

            bool isNewMaterial = false;
            string stringUrl;
            string localId = ToLocalName(file_id);
            string localFormat = ToLocalName(resource_format);
            string localTitle = ToLocalName(tital);
            // Local paths use ToLocalName-cleaned parts; e.g. file_id "ab123" with format "pdf"
            // gives <cloudMaterialPath>\ab\ab123\ab123.pdf, while the URL below uses the raw
            // values. A file_id shorter than two characters throws.
            string override_file_path = RibbonMain.cloudMaterialPath + "\\" + ToLocalName(file_id.Substring(0, 2)) + "\\" + localId;
            string filename = override_file_path + "\\" + localId + "." + localFormat;
            // With OSS the URL is .../down/Material/<first two>/<file_id>.<format>?flag=download;
            // otherwise evredor_yy/html is inserted before /down. If GlobalDownLoadIP contains
            // "http", it is the prefix with nothing inserted after it. Otherwise
            // RibbonMain.protocol goes in front and a slash after it.
            if (Globals.ThisAddIn.UseAliyunOss)
            {
                if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                {
                    stringUrl = ThisAddIn.GlobalDownLoadIP + "down/Material/" + file_id.Substring(0, 2) + "/" +
               file_id + "." + resource_format + "?flag=download";
                }else
                {
                    stringUrl = RibbonMain.protocol+ThisAddIn.GlobalDownLoadIP + "/down/Material/" + file_id.Substring(0, 2) + "/" +
               file_id + "." + resource_format + "?flag=download";
                }
                
            }
            else
            {
                if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                {
                    
                    stringUrl = ThisAddIn.GlobalDownLoadIP + "evredor_yy/html" + "/down/Material/" + file_id.Substring(0, 2) + "/" +
               file_id + "." + resource_format + "?flag=download";
                }else
                {
                    stringUrl = RibbonMain.protocol+ThisAddIn.GlobalDownLoadIP + "/evredor_yy/html" + "/down/Material/" + file_id.Substring(0, 2) + "/" +
               file_id + "." + resource_format + "?flag=download";
                }
                
            }
            // Archives take a separate route. Type "102" is marked for extraction after download.
            // Any other archive is handed off directly when cached; when not cached, it may have
            // its download URL replaced.
            if ((resource_format.Equals("zip") || resource_format.Equals("rar") || resource_format.Equals("7z")))
            {
                if (material_type.Equals("102"))
                {
                    isNewMaterial = true;
                }
                else
                {
                    // A current cached archive is handed off without downloading: in addin mode
                    // through fileDialogDel with format, path and title, in open mode by selecting
                    // it in Explorer. addinOrOpen is then reset to addin, so an open request
                    // applies to this one file.
                    if (FolderAndFile.CheckDownLoad(filename ,create_time))
                    {
                        switch (addinOrOpen)
                        {
                            case OpenOrAddin.addin:
                                fileDialogDel.Invoke(resource_format, filename, tital);
                                break;
                            case OpenOrAddin.open:
                                Process.Start(new ProcessStartInfo { FileName = "explorer", Arguments = "/select,\"" + filename + "\"" });;
                                
                                break;
                            default:
                                break;
                        }
                        addinOrOpen = OpenOrAddin.addin;
                        return;
                    }
                    else
                    {
                        // For an archive that must be fetched, cloud-upload mode swaps in the
                        // decoded for_urlencoder_url. In addin mode, when config key zykziptip is
                        // "false", a modal PageUserMessageBoxForZipR is shown first.
                        switch (addinOrOpen)
                        {
                            case OpenOrAddin.addin:
                                #region 显示压缩文件广告对话框
                                if (ElmeRia.GetAppConfig("zykziptip").Equals("false"))
                                {
                                    PageUserMessageBoxForZipR userMessage = new PageUserMessageBoxForZipR();
                                    userMessage.ShowDialog();
                                    if (ThisAddIn.isCloudUpload.Equals("true"))
                                        stringUrl = for_urlencoder_url;
                                }
                                else
                                {
                                    if (ThisAddIn.isCloudUpload.Equals("true"))
                                        stringUrl = for_urlencoder_url;
                                }
                                #endregion
                                break;
                            case OpenOrAddin.open:
                                #region 直接下载广告

                                if (ThisAddIn.isCloudUpload.Equals("true"))
                                    stringUrl = for_urlencoder_url;
                                #endregion
                                break;
                            default:
                                break;
                        }
                    }
                    
                }
            }
            InfoLog.write("下载文件地址：" + stringUrl, true);

            string revertExtendsName = string.Empty;
            string fileTitle;
            {
                // This check decides whether to download: a current file goes straight to the copy
                // step, so an already-current type "102" archive is copied and inserted as the
                // archive itself without extraction.
                if (FolderAndFile.CheckDownLoad(filename ,create_time))
                {
                    InfoLog.write("文件" + filename + "不用重新下载，直接使用", true);
                }
                else
                {
                    InfoLog.write("文件" + filename + "需要重新下载", true);
                    // A new ResourceData is stored in resDatar for each download. httpDownFile
                    // writes filename inside override_file_path and reports on prog; its bool
                    // result decides the branch below.
                    resDatar = new ResourceData();
                    resDatar.proFlag = resFlag;
                    buke = resDatar.httpDownFile(stringUrl, filename, override_file_path, prog, this,
                                                 ManagerVarible.ziyunaku);
                    if (buke)
                    {
                        #region 从压缩包中取出文档
                        // A type "102" archive is extracted into a folder named after the archive
                        // without its extension, and <title>.exe inside it goes to a new
                        // SubjectToolUserControl.useResource. If extraction throws, the archive
                        // path itself is passed. This path returns without resetting addinOrOpen.
                        if (isNewMaterial)
                        {
                            ZY zy = new ZY();
                            zy.resource_id_char = resource_id_char;
                            zy.file_id = file_id;
                            zy.material_type = material_type;
                            zy.resource_format = resource_format;
                            zy.resource_title = tital;
                            SubjectToolUserControl sub = new SubjectToolUserControl();
                            string messageUnZip = "";
                            try
                            {
                                ElmeRia.UnZipFile(filename, filename.Substring(0, filename.LastIndexOf(".")), out messageUnZip);
                                filename = filename.Substring(0, filename.LastIndexOf(".")) + "\\" + localTitle + ".exe";
                            }
                            catch (Exception exception)
                            {
                                InfoLog.write(messageUnZip, true);
                            }


                            sub.useResource(filename, zy);
                            return;
                        }
                        #endregion
                        else
                        {
                            // Freshly downloaded archives and flv files are handed off like cached
                            // archives above and never reach the copy step.
                            if (resource_format.Equals("zip") || resource_format.Equals("rar") || resource_format.Equals("7z") || resource_format.Equals("flv"))
                            {
                                switch (addinOrOpen)
                                {
                                    case OpenOrAddin.addin:
                                        //保存文件
                                        fileDialogDel.Invoke(resource_format, filename, tital);
                                        break;
                                    case OpenOrAddin.open:
                                        Process.Start(new ProcessStartInfo { FileName = "explorer", Arguments = "/select,\"" + filename + "\"" });;
                                        
                                        break;
                                    default:
                                        break;
                                }
                                addinOrOpen = OpenOrAddin.addin;
                                return;
                            }
                            InfoLog.write("文件" + filename + "下载成功", true);
                        }
                    }
                    else
                    {
                        // On failure the mode is reset and the ZY001 message is shown; nothing is
                        // copied or inserted.
                        addinOrOpen = OpenOrAddin.addin;
                        ShowMsgt("错误代码ZY001:文件下载失败，详细信息请参见日志！");
                        return;
                    }
                }


            }

            {

                // fileTitle keeps the cache path, which open mode selects in Explorer; the copy
                // made below is what addin mode inserts.
                fileTitle = filename;
                string pathTemp2 = FolderAndFile.CreateFolder(localId, localTitle);

                // The extension comes from the file actually present; e.g. ...\ab123\ab123.pdf
                // gives "pdf", so the copy becomes <CreateFolder result>\<title>.pdf.
                revertExtendsName = filename.Substring(filename.LastIndexOf(".") + 1, filename.Length - filename.LastIndexOf(".") - 1);
                pathTemp2 += "\\" + localTitle + "." + revertExtendsName;
                // If copying under the title name throws, the copy is retried under the id name,
                // e.g. ab123.pdf in the same folder. A second failure propagates to the caller.
                try
                {
                    File.Copy(filename, pathTemp2, true);
                }
                catch (Exception)
                {
                    pathTemp2 = pathTemp2.Substring(0, pathTemp2.LastIndexOf("\\")) + "\\" + localId + "." + revertExtendsName;
                    File.Copy(filename, pathTemp2, true);
                }
                filename = pathTemp2;
                // Addin mode passes the copy and the resource identifiers to insertFileToLocal;
                // open mode shows the cache file. Either way the mode is reset for the next
                // download.
                switch (addinOrOpen)
                {
                    case OpenOrAddin.addin:
                        insertFileToLocal.Invoke(filename, resource_format, resource_id_char, file_id, material_type, tital);
                        break;
                    case OpenOrAddin.open:
                        Process.Start(new ProcessStartInfo { FileName = "explorer", Arguments = "/select,\"" + fileTitle + "\"" });;

                        break;
                    default:
                        break;
                }
                addinOrOpen = OpenOrAddin.addin;
            }
        }

        private static string ToLocalName(string name)
        {
            // Makes a string usable as a file or folder name: each invalid character becomes "_",
            // e.g. "a/b:c" gives "a_b_c". A result made only of dots, such as "..", has them
            // replaced too ("__"), so it cannot name the current or parent folder. An empty string
            // stays empty.
            string local = string.Join("_", name.Split(Path.GetInvalidFileNameChars()));
            return local.Trim('.').Length == 0 ? local.Replace('.', '_') : local;
        }

        public bool SaveFileDialogFunc(string filter, string path, string title)
        {
            // Always returns true. Off the UI thread, the method re-runs itself synchronously on
            // the UI thread through Invoke and ignores that call's result.
            if (this.InvokeRequired)
            {

                this.Invoke(new FileDialogDelFun(SaveFileDialogFunc), filter, path, title);
            }
            else
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.RestoreDirectory = true;
                // The filter offers one file type, e.g. filter "zip" gives "zip文件(*.zip)|*.zip";
                // title is the suggested file name.
                sfd.Filter = filter + "文件(*." + filter + ")|*." + filter;

                sfd.FileName = title;
                // OK copies path to the chosen target, overwriting any existing file; cancel
                // copies nothing and resets addinOrOpen.
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    string bcPath = sfd.FileName.ToString();
                    File.Copy(path, bcPath, true);
                }
                else
                {
                    addinOrOpen = OpenOrAddin.addin;
                    return true;
                }
            }
            return true;
        }

        public void DownLoadFile(string file_id, string resource_format, string create_time, ToolStripProgressBar prog, bool resFlag, 
            string for_urlencoder_url, string tital, string resource_id_char, string material_type)
        {

            // Runs entirely on the UI thread: a call from another thread is re-issued through
            // Invoke, which blocks until it finishes. Unlike DownLoadFileN, files live directly in
            // the <first two chars> folder, archives are stored and looked up under the title
            // name, and save dialogs are shown inline.
            if (this.InvokeRequired)
            {
                this.Invoke(new AddToOffice(this.DownLoadFile), new object[] { file_id, resource_format, create_time, prog, resFlag, for_urlencoder_url, tital, resource_id_char, material_type });
                return;
            }
            string fileTitle;
            bool buke = false;

            bool isNewMaterial = false;
            string stringUrl;
            string localId = ToLocalName(file_id);
            string localFormat = ToLocalName(resource_format);
            string localTitle = ToLocalName(tital);
            // There is no per-file subfolder here: file_id "ab123" with format "pdf" gives
            // <cloudMaterialPath>\ab\ab123.pdf.
            string override_file_path = RibbonMain.cloudMaterialPath + "\\" + ToLocalName(file_id.Substring(0, 2));
            string filename = override_file_path + "\\" + localId + "." + localFormat;
            // Same four URL shapes as DownLoadFileN.
            if (Globals.ThisAddIn.UseAliyunOss)
            {
                if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                {
                    stringUrl = ThisAddIn.GlobalDownLoadIP + "down/Material/" + file_id.Substring(0, 2) + "/" +
                                file_id + "." + resource_format + "?flag=download";
                }
                else
                {
                    stringUrl = RibbonMain.protocol+ThisAddIn.GlobalDownLoadIP + "/down/Material/" + file_id.Substring(0, 2) + "/" +
                                file_id + "." + resource_format + "?flag=download";
                }
            }
            else
            {
                if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                {
                    stringUrl = ThisAddIn.GlobalDownLoadIP + "evredor_yy/html" + "/down/Material/" + file_id.Substring(0, 2) + "/" +
                                file_id + "." + resource_format + "?flag=download";
                }
                else
                {
                    stringUrl = RibbonMain.protocol+ThisAddIn.GlobalDownLoadIP + "/evredor_yy/html" + "/down/Material/" + file_id.Substring(0, 2) + "/" +
                                file_id + "." + resource_format + "?flag=download";
                }     
            }
            if ((resource_format.Equals("zip") || resource_format.Equals("rar") || resource_format.Equals("7z")))
            {
                if (material_type.Equals("102"))
                {
                    isNewMaterial = true;
                }
                else
                {
                    // Cached archives are looked up under the title name, e.g.
                    // <cloudMaterialPath>\ab\Lesson.zip, not under file_id.
                    if (FolderAndFile.CheckDownLoad(override_file_path+"\\"+localTitle+"."+ localFormat ,  create_time))
                    {
                        switch (addinOrOpen)
                        {
                            case OpenOrAddin.addin:
                                //保存文件
                                SaveFileDialog sfd = new SaveFileDialog();
                                sfd.Filter = resource_format + "文件(*." + resource_format + ")|*." + resource_format;
                                if (sfd.ShowDialog() == DialogResult.OK)
                                {
                                    string bcPath = sfd.FileName.ToString();
                                    File.Copy(override_file_path + "\\" + localTitle + "." + localFormat, bcPath, true);
                                }
                                else
                                {
                                    addinOrOpen = OpenOrAddin.addin;
                                    return;
                                }
                                break;
                            case OpenOrAddin.open:
                                Process.Start(new ProcessStartInfo { FileName = "explorer", Arguments = "/select,\"" + override_file_path + "\\" + localTitle + "." + localFormat
                                                                                                           + "\"" });;
                                
                                break;
                            default:
                                break;
                        }
                        addinOrOpen = OpenOrAddin.addin;
                        return;
                    }
                    else
                    {
                        // An archive to fetch is always saved under the title name, and
                        // cloud-upload mode also swaps in the decoded URL. Both zykziptip arms act
                        // the same here and show no dialog.
                        switch (addinOrOpen)
                        {
                            case OpenOrAddin.addin:
                                #region 显示压缩文件广告对话框
                                if (ElmeRia.GetAppConfig("zykziptip").Equals("false"))
                                {
                                    if (ThisAddIn.isCloudUpload.Equals("true"))
                                    {
                                        stringUrl = for_urlencoder_url;
                                        filename = override_file_path + "\\" + localTitle + "." + localFormat;
                                    }
                                    else
                                    {
                                        filename = override_file_path + "\\" + localTitle + "." + localFormat;
                                    }


                                }
                                else
                                {
                                    if (ThisAddIn.isCloudUpload.Equals("true"))
                                    {
                                        stringUrl = for_urlencoder_url;
                                        filename = override_file_path + "\\" + localTitle + "." + localFormat;
                                    }
                                    else
                                    {
                                        filename = override_file_path + "\\" + localTitle + "." + localFormat;
                                    }



                                }
                                #endregion
                                break;
                            case OpenOrAddin.open:
                                #region 直接下载广告

                                if (ThisAddIn.isCloudUpload.Equals("true"))
                                {
                                    stringUrl = for_urlencoder_url;
                                    filename = override_file_path + "\\" + localTitle + "." + localFormat;
                                }
                                else
                                {
                                    filename = override_file_path + "\\" + localTitle + "." + localFormat;
                                }

                                #endregion
                                break;
                            default:
                                break;
                        }
                    }

                }
            }
            InfoLog.write("下载文件地址：" + stringUrl, true);
            

            string revertExtendsName = string.Empty;
            {
                // The freshness check always uses the title-named path in the shared folder,
                // whatever the format.
                if (FolderAndFile.CheckDownLoad(override_file_path+"\\"+localTitle+"."+localFormat , create_time))
                {
                    InfoLog.write("文件" + filename + "不用重新下载，直接使用", true);
                }
                else
                {
                    InfoLog.write("文件" + filename + "需要重新下载", true);
                    // Same per-download ResourceData and progress handling as in DownLoadFileN.
                    resDatar = new ResourceData();
                    resDatar.proFlag = resFlag;
                    buke = resDatar.httpDownFile(stringUrl, filename, override_file_path, prog, this,
                                                 ManagerVarible.ziyunaku);
                    if (buke)
                    {
                        #region 从压缩包中取出文档
                        // Same extraction and useResource hand-off as in DownLoadFileN, also
                        // returning without resetting the mode.
                        if (isNewMaterial)
                        {
                            ZY zy = new ZY();
                            zy.resource_id_char = resource_id_char;
                            zy.file_id = file_id;
                            zy.material_type = material_type;
                            zy.resource_format = resource_format;
                            zy.resource_title = tital;
                            SubjectToolUserControl sub = new SubjectToolUserControl();
                            string messageUnZip = "";
                            try
                            {
                                ElmeRia.UnZipFile(filename, filename.Substring(0, filename.LastIndexOf(".")), out messageUnZip);
                                filename = filename.Substring(0, filename.LastIndexOf(".")) + "\\" + localTitle + ".exe";
                            }
                            catch (Exception exception)
                            {
                                InfoLog.write(messageUnZip, true);
                            }


                            sub.useResource(filename, zy);
                            return;
                        }
                        #endregion
                        else
                        {
                            // Fresh archives and flv files go to an inline save dialog in addin
                            // mode or are shown in Explorer under the title name in open mode,
                            // then the method returns without copying.
                            if (resource_format.Equals("zip") || resource_format.Equals("rar") || resource_format.Equals("7z") || resource_format.Equals("flv"))
                            {
                                switch (addinOrOpen)
                                {
                                    case OpenOrAddin.addin:
                                        //保存文件
                                        SaveFileDialog sfd = new SaveFileDialog();
                                        sfd.Filter = resource_format + "文件(*." + resource_format + ")|*." + resource_format;
                                        if (sfd.ShowDialog() == DialogResult.OK)
                                        {
                                            string bcPath = sfd.FileName.ToString();
                                            File.Copy(filename, bcPath, true);
                                        }
                                        else
                                        {
                                            addinOrOpen = OpenOrAddin.addin;
                                            return;
                                        }
                                        break;
                                    case OpenOrAddin.open:
                                        Process.Start(new ProcessStartInfo { FileName = "explorer", Arguments = "/select,\"" + override_file_path + "\\" + localTitle + "." + localFormat
                                                                + "\"" });;
                                        
                                        break;
                                    default:
                                        break;
                                }
                                addinOrOpen = OpenOrAddin.addin;
                                return;
                            }
                            InfoLog.write("文件" + filename + "下载成功", true);
                        }
                    }
                    else
                    {
                        // On failure the mode is reset and the ZY001 message is shown.
                        addinOrOpen = OpenOrAddin.addin;
                        ShowMsgt("错误代码ZY001:文件下载失败，详细信息请参见日志！");
                        return;
                    }
                }


            }

            {

                fileTitle = filename;
                string pathTemp2 = FolderAndFile.CreateFolder(localId, localTitle);

                revertExtendsName = filename.Substring(filename.LastIndexOf(".") + 1, filename.Length - filename.LastIndexOf(".") - 1);
                pathTemp2 += "\\" + localTitle + "." + revertExtendsName;
                // Copies to <CreateFolder result>\<title>.<ext> with no id-name fallback; a copy
                // failure propagates to the caller.
                File.Copy(filename, pathTemp2, true);
                filename = pathTemp2;
                // Same hand-off as DownLoadFileN: insertion of the copy in addin mode, Explorer on
                // the cache file in open mode, then the mode is reset.
                switch (addinOrOpen)
                {
                    case OpenOrAddin.addin:
                        insertFileToLocal.Invoke(filename, resource_format, resource_id_char, file_id, material_type, tital);
                        break;
                    case OpenOrAddin.open:
                        Process.Start(new ProcessStartInfo { FileName = "explorer", Arguments = "/select,\"" + fileTitle + "\"" });;
                        break;
                    default:
                        break;
                }
                addinOrOpen = OpenOrAddin.addin;
            }
        }


    }
}
