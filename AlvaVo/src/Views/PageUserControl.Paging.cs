/*
 * Serves the resource-library panel: a worker method resolves a resource and drives thumbnails,
 * UI-thread helpers update progress bars and thumbnails, and InsertFile places a downloaded file
 * into the active PowerPoint or Word document. Most helpers check InvokeRequired and, if called
 * off the UI thread, re-invoke themselves through a matching delegate, so they can be called from
 * any thread. Two result lists share this code: listView1 and its `*1` fields (group, type, sort,
 * keyword, page), and listView2 and its `*2` fields (channel, type, sort, keyword). Filter changes
 * re-query page 1. Paging and keyword buttons first set DSUtillity.stopDown and pump messages so a
 * running load can stop.
 */
using AlvaVo.Controls;
using AlvaVo.Interface;
using AlvaVo.Interfaces;
using AlvaVo.Model;
using AlvaVo.Properties;
using AlvaVo.Utillity;
using DSOfficeInstallLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
namespace AlvaVo.Views
{
    public partial class PageUserControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Runs with a ThumbObjectList as its state object, using its Keys value as the file id. If
        /// ResourceData returns the URL "no" and _groupItemsWork exists, it calls
        /// changeAllPicAndPro with the same list and cancels that work item. Getpicture is then
        /// invoked with the list on both paths, including after a ThreadAbortException is
        /// swallowed. It always returns null.
        /// </summary>
        public object WorkerInstallProc(object objp)
        {
            ThumbObjectList ListView = objp as ThumbObjectList;
            string file_id = ListView.Keys;
            string resultUrl = "";
            try
            {
                resData = new ResourceData();
                resultUrl = resData.GetResourceUrl(file_id);

                // "no" is compared case-sensitively with Equals. Any other string, including an
                // empty one, skips the cancel step.
                if (resultUrl.Equals("no"))
                {
                    if (!DownLoadFileMessage.Is_Show)
                    {
                        DownLoadFileMessage.Is_Show = false;
                    }
                    if (_groupItemsWork != null)
                    {
                        // Called before Cancel, so the list's progress and pictures are updated
                        // even though the remaining grouped work is abandoned.
                        changeAllPicAndPro.Invoke(ListView);
                        _groupItemsWork.Cancel(true);
                    }   
                }
            }
            catch (ThreadAbortException)
            {

            }
                
            Getpicture.Invoke(ListView);

            return null;
        }
     
        /// <summary>
        /// Shows error ZY002 on the UI thread. After OK, it opens Explorer on the folder that
        /// contains path. Off the UI thread, it blocks in Invoke until the dialog closes.
        /// </summary>
        private void Show_Msg(string path)
        {
           if (this.InvokeRequired)
            {
                ShowMsg msg = new ShowMsg(Show_Msg);
                this.Invoke(msg, new object[] { path });
            }
            else
            {
                DialogResult dr = MessageBox.Show(this, "错误代码ZY002:当前资源类型不支持添加", "资源库提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                if (dr == DialogResult.OK)
                {//打开文件目录
                    // Keeps everything before the last backslash, so "C:\res\a.dat" opens
                    // "C:\res". The path must contain a backslash: otherwise LastIndexOf gives -1
                    // and Substring throws.
                    path = path.Substring(0, path.LastIndexOf("\\"));
                    System.Diagnostics.Process.Start("explorer.exe", path);
                }
            }
        }
        /// <summary>
        /// Maps the exact, case-sensitive strings "Continuous" and "Marquee" to the bar's style.
        /// Any other string leaves the style unchanged.
        /// </summary>
        public void ChangeProgressBarSytle(ToolStripProgressBar prog, string style)
        {
            if (this.InvokeRequired)
            {
                ChangeProStyle change = new ChangeProStyle(ChangeProgressBarSytle);
                this.Invoke(change, new object[] { prog, style });
            }
            else
            {
                if (style.Equals("Continuous"))
                {
                    prog.Style = ProgressBarStyle.Continuous;
                }
                else
                {
                    if (style.Equals("Marquee"))
                        prog.Style = ProgressBarStyle.Marquee;
                }
            }
        }
        #region //多线程下载使用的委托方法
        /// <summary>
        /// Sets a progress bar to currentValue out of maxValue on the UI thread. A worker calling
        /// this waits in Invoke until the UI update and DoEvents finish.
        /// </summary>
        public void ChangeCurrentProgressBar(int maxValue, int currentValue, ToolStripProgressBar prog)
        {
            if (this.InvokeRequired)
            {
                ChangePro change = new ChangePro(ChangeCurrentProgressBar);
                this.Invoke(change, new object[] { maxValue, currentValue, prog });
            }
            else
            {
                try
                {
                    // When the maximum changes, Value is reset to 0 so an old position is not
                    // carried over to the new range. Example: Maximum 50 and new max 200 gives
                    // Maximum 200, Value 0.
                    if (prog.Maximum != maxValue)
                    {
                        prog.Maximum = maxValue;
                        prog.Value = 0;
                    }
                    // After the block above Maximum equals maxValue, so this is always true. A
                    // currentValue above Maximum or below Minimum makes the Value setter throw,
                    // and the catch below logs it.
                    if (prog.Maximum >= maxValue)
                    {
                        prog.Value = currentValue;
                    }
                    // Pumps pending messages so the bar repaints while the caller continues with
                    // long work.
                    Application.DoEvents();
                }
                catch (Exception ERR)
                {
                    InfoLog.write("资源下载更改进度条出错：" + ERR.Message, true);
                }
            }
        }
        /// <summary>
        /// Inserts or opens the file at localPath by format. The branches are tested in order
        /// (picture, media, RealMedia, Flash, executable, archive), then the fallback; the first
        /// match wins. Off the UI thread it re-invokes itself with all six arguments. An empty
        /// localPath shows download-failure error ZY003.
        /// </summary>
        public void InsertFile(string localPath, string resource_format, string resource_id_char = "", string file_id = "", string material_type = "", string resource_title = "")
        {
            if (this.InvokeRequired)
            {
                InsertFileToLocal helper = new InsertFileToLocal(InsertFile);
                this.Invoke(helper, new object[] { localPath, resource_format, resource_id_char, file_id, material_type, resource_title });

            }
            else
            {
                Application.DoEvents();
                if (!string.IsNullOrEmpty(localPath))
                {
                    string resPath = "";
                    bool notizc = false;
                    // When getRealRes returns true it has filled resPath. Each branch that uses
                    // the file then swaps localPath for resPath before reading or inserting it.
                    if (XpanelUserControl.getRealRes(localPath, ref resPath))
                    {
                        notizc = true;
                    }
                    // These defaults are kept if reading the host's page setup throws, for example
                    // with no active presentation or document.
                    float SlideHeight = 841f;
                    float SlideWidth = 595f;
                    try
                    {
                        // Owner 1 takes the size of the active PowerPoint slide. Any other value
                        // takes the active Word document's page width and height.
                        if (Globals.ThisAddIn.Owner == 1)
                        {
                            SlideHeight = Globals.ThisAddIn.PptApplication.ActivePresentation.PageSetup.SlideHeight;
                            SlideWidth = Globals.ThisAddIn.PptApplication.ActivePresentation.PageSetup.SlideWidth;
                        }
                        else
                        {
                            SlideWidth = Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.PageWidth;
                            SlideHeight = Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.PageHeight;
                        }
                    }
                    catch { }
                    // Convert.ToInt32 rounds to the nearest integer, with ties to even, so 595.5
                    // becomes 596.
                    int cols_picMax_col = Convert.ToInt32(SlideWidth);
                    int cols_picMax_row = Convert.ToInt32(SlideHeight);
                    // The format must be found at a position greater than 0 in the extension list;
                    // IndexOf > 0 is the test used in every branch below.
                    if (OfficeEdit.ExName_Picture.IndexOf(resource_format) > 0)
                    {
                        if (notizc)
                        {
                            localPath = resPath;
                        }
                        // The image is loaded only to read its pixel size. It is disposed at once
                        // so the file is not held open while Office inserts it.
                        System.Drawing.Image _img = System.Drawing.Image.FromFile(localPath);
                        int pic_col = _img.Width;
                        int pic_row = _img.Height;
                        _img.Dispose();
                        if (Globals.ThisAddIn.Owner == 1)
                        {
                            int temp_pic_width = pic_col;
                            int temp_pic_height = pic_row;
                            // Width is fitted first with the aspect ratio kept. Example with a
                            // 720x540 slide: 1920x1080 scales by 720/1920 = 0.375 to 720x405,
                            // which fits, so the height check is skipped.
                            if (pic_col > cols_picMax_col)
                            {
                                double _result = (Convert.ToDouble(cols_picMax_col) / pic_col);
                                temp_pic_width = Convert.ToInt32(_result * pic_col);
                                temp_pic_height = Convert.ToInt32(_result * pic_row);
                            }
                            // If the fitted height is still too tall, the scale is recomputed from
                            // the original size against the slide height. Example: 1000x2000 first
                            // becomes 720x1440, then 540/2000 = 0.27 gives 270x540.
                            if (temp_pic_height > cols_picMax_row)
                            {
                                double _result = (Convert.ToDouble(cols_picMax_row) / pic_row);
                                temp_pic_width = Convert.ToInt32(_result * pic_col);
                                temp_pic_height = Convert.ToInt32(_result * pic_row);
                            }
                            OfficeEdit.SavePicToPpt(localPath, "", temp_pic_height, temp_pic_width);
                        }
                        else
                        {
                            int temp_pic_width = pic_col;
                            int temp_pic_height = pic_row;
                            // Word limits only the width, to the page width minus the left and
                            // right margins. Example: page 595, margins 90 and 90, image 830x600
                            // scales by 415/830 = 0.5 to 415x300. Height is not capped.
                            int ridi = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.RightMargin);
                            int lidi = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.LeftMargin);
                            if (pic_col > cols_picMax_col - ridi - lidi)
                            {
                                double _result = Convert.ToDouble(cols_picMax_col - ridi - lidi) / pic_col;
                                temp_pic_width = Convert.ToInt32(_result * pic_col);
                                temp_pic_height = Convert.ToInt32(_result * pic_row);
                            }
                            OfficeEdit.SavePicToWord(localPath, "", temp_pic_height, temp_pic_width);
                        }
                    }
                    else if (OfficeEdit.ExName_Media.IndexOf(resource_format) > 0)
                    {//插入音视频
                        if (notizc)
                        {
                            localPath = resPath;
                        }
                        // In PowerPoint the flag passed to SaveMediaToPpt is true for audio
                        // formats and false for video. A media format found in neither the audio
                        // nor the video list inserts nothing.
                        if (Globals.ThisAddIn.Owner == 1)
                        {
                            if (OfficeEdit.ExName_Audio.IndexOf(resource_format) > 0)
                            {
                                OfficeEdit.SaveMediaToPpt(localPath, true);
                            }
                            else if (OfficeEdit.ExName_Video.IndexOf(resource_format) > 0)
                            {
                                OfficeEdit.SaveMediaToPpt(localPath, false);
                            }
                        }
                        else
                        {
                            // Word inserts every media format through addMediaObject with this
                            // class id, at offset 10,10.
                            OfficeEdit.addMediaObject("6BF52A52-394A-11D3-B153-00C04F79FAA6", string.Empty, localPath, string.Empty, false, resource_format, 10, 10);
                        }
                    }
                    else if(OfficeEdit.ExName_Real.IndexOf(resource_format) > 0)//插入realmedia格式的音视频
                    {
                        if (notizc)
                        {
                            localPath = resPath;
                        }
                        // RealMedia uses addMediaObject with its own class id for both hosts, at
                        // offset 10,10.
                        OfficeEdit.addMediaObject("CFCDAA03-8BE4-11CF-B84B-0020AFBBCCFA",String.Empty,localPath,String.Empty,false, resource_format, 10, 10);
                    }
                    else if (OfficeEdit.ExName_Flash.IndexOf(resource_format) > 0)
                    {//插入falsh动画
                        if (notizc)
                        {
                            localPath = resPath;
                        }
                        FlashInfo info = null;
                        int x = 0;
                        int y = 0;
                        // FlashInfo supplies the movie's own size. If it throws for any reason,
                        // 640x480 is used instead.
                        try
                        {
                            info = new FlashInfo(localPath);
                            x = info.Width;
                            y = info.Height;
                        }
                        catch
                        {
                            x = 640;
                            y = 480;
                        }
                        // Same fitting as pictures: width to the slide width first, then, if
                        // needed, height to the slide height from the original size.
                        if (Globals.ThisAddIn.Owner == 1)
                        {
                            int temp_pic_width = x;
                            int temp_pic_height = y;
                            if (x > cols_picMax_col)
                            {
                                double _result = (Convert.ToDouble(cols_picMax_col) / x);
                                temp_pic_width = Convert.ToInt32(_result * x);
                                temp_pic_height = Convert.ToInt32(_result * y);
                            }
                            if (temp_pic_height > cols_picMax_row)
                            {
                                double _result = (Convert.ToDouble(cols_picMax_row) / y);
                                temp_pic_width = Convert.ToInt32(_result * x);
                                temp_pic_height = Convert.ToInt32(_result * y);
                            }
                            OfficeEdit.addObject("D27CDB6E-AE6D-11cf-96B8-444553540000", "Movie", localPath, string.Empty, temp_pic_width, temp_pic_height, false, resource_format, 10, 10);
                        }
                        else
                        {
                            int temp_pic_width = x;
                            int temp_pic_height = y;
                            int ridi = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.RightMargin);
                            int lidi = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.LeftMargin);
                            int dingb = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.TopMargin);
                            // Width is fitted to the page width minus the side margins. Height is
                            // then capped at the full page height, recomputed from the original
                            // size as in the PowerPoint case.
                            if (x > (cols_picMax_col - ridi - lidi))
                            {
                                double _result = Convert.ToDouble(cols_picMax_col - ridi - lidi) / Convert.ToDouble(x);
                                temp_pic_width = Convert.ToInt32(_result * x);
                                temp_pic_height = Convert.ToInt32(_result * y);
                            }
                            if (temp_pic_height > cols_picMax_row)
                            {
                                double _result = Convert.ToDouble(cols_picMax_row) / (y);
                                temp_pic_width = Convert.ToInt32(_result * (x));
                                temp_pic_height = Convert.ToInt32(_result * (y));
                            }
                            // Word gets the format "swf" and offset 0,0, unlike the PowerPoint
                            // call, which passes resource_format and 10,10.
                            OfficeEdit.addObject("D27CDB6E-AE6D-11cf-96B8-444553540000", "Movie", localPath, "", temp_pic_width, temp_pic_height, false, "swf", 0, 0);
                        }
                    }
                    else if (OfficeEdit.ExName_exe.IndexOf(resource_format) > 0)
                    {
                        if (notizc)
                        {
                            localPath = resPath;
                        }
                        try
                        {
                            // Executables are started rather than inserted. Any failure to start
                            // is only logged.
                            System.Diagnostics.Process.Start(localPath);
                        }
                        catch (Exception err)
                        {
                            InfoLog.write(err.Message, true);
                        }
                    }
                    else if ((resource_format.Equals("zip") && material_type.Equals("7")) || (resource_format.Equals("rar") && material_type.Equals("7")) ||
                        (resource_format.Equals("7z") && material_type.Equals("7")))
                    {
                        // zip, rar and 7z files with material_type "7" are saved, not inserted.
                        // The user picks a target in a dialog filtered to that extension, for
                        // example "zip文件(*.zip)|*.zip", and the file is copied there. Cancelling
                        // does nothing.
                        SaveFileDialog saveDialog = new SaveFileDialog();
                        saveDialog.Filter = resource_format + "文件(*." + resource_format + ")|*." + resource_format;
                        if (saveDialog.ShowDialog() == DialogResult.OK)
                        {
                            string localPaths = saveDialog.FileName.ToString();
                            // The third argument true lets the copy overwrite an existing file
                            // that the user chose.
                            System.IO.File.Copy(localPath, localPaths, true);

                        }
                    }
                    else
                    {
                        // Any other format is handed to SubjectToolUserControl only when all four
                        // metadata strings are non-empty. If any is missing, showMsg is called
                        // instead.
                        if ((!string.IsNullOrEmpty(resource_id_char)) && (!string.IsNullOrEmpty(file_id)) && (!string.IsNullOrEmpty(material_type))
                            && (!string.IsNullOrEmpty(resource_title)))
                        {
                            if (notizc)
                            {
                                localPath = resPath;
                            }
                            InfoLog.write("resource_id_char=" + resource_id_char + ";file_id=" + file_id + ";material_type=" + material_type + ";resource_title=" + resource_title, true);
                            ZY zy = new ZY();
                            zy.resource_id_char = resource_id_char;
                            zy.file_id = file_id;
                            zy.material_type = material_type;
                            zy.resource_format = resource_format;
                            zy.resource_title = resource_title;
                            // A temporary control is created just to run useResource and is
                            // disposed right after.
                            SubjectToolUserControl stUserControl = new SubjectToolUserControl();
                            stUserControl.useResource(localPath, zy);
                            stUserControl.Dispose();
                        }
                        else
                        {
                            this.showMsg(localPath);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("错误代码ZY003:资源下载失败，详细信息请参见日志！", "资源库提示");
                }
            }
        }
        /// <summary>
        /// Called once per thumbnail with its ThumbObjectList. It advances the shared progress bar
        /// and loads the cached thumbnail, or the empty image when the file is missing. All items
        /// in ObjList then point to the newly added image. Any exception is logged rather than
        /// thrown.
        /// </summary>
        private void GetPictureFromURL(ThumbObjectList thumbList)
        {
            if (this.InvokeRequired)
            {
                GetThumbnail moveHelper = new GetThumbnail(GetPictureFromURL);
                this.Invoke(moveHelper, new object[] { thumbList });
            }
            else
            {
                try
                {
                    FileStream inFile = null;
                    byte[] bytes = null;
                    inFile = null;
                    bytes = null;

                    ToolStripProgressBar prog = thumbList.ProBar;
                    int TotalCount = thumbList.TotalCount;
                    ListView lv = thumbList.Lv;
                    ImageList InsertImageList = thumbList.ImageList;
                    string thumbPath = thumbList.Keys;

                    // Adds one step only while there is room, so Value never goes past Maximum.
                    if (prog.Maximum >= prog.Value + 1)
                    {
                        prog.Value = prog.Value + 1;
                    }
                    InfoLog.write("异步方法将进度条加1", true);
                    Application.DoEvents();
                    // When the count reaches TotalCount, all thumbnails are treated as done: the
                    // bar goes back to 0 and the list view is redrawn.
                    if (prog.Value == TotalCount)
                    {
                        prog.Value = 0;
                        lv.Refresh();
                    }
                    string SaveFilePath = ThisAddIn.SaveFilePath + "\\Thumbs";
                    // Cache files are grouped by the first two characters of the key. Example: key
                    // "ab12cd" gives ...\Thumbs\ab\ab12cd.thumb. A key shorter than two characters
                    // makes Substring throw, and the catch logs it.
                    string sonSaveFilePath = SaveFilePath + "\\" + thumbPath.Substring(0, 2);
                    string SavePath = sonSaveFilePath + "\\" + thumbPath + ".thumb";
                    Image img = null;
                    if ((!string.IsNullOrEmpty(SavePath)))
                    {
                        if (System.IO.File.Exists(SavePath))
                        {
                            // The whole file is read into memory and the image is built from a
                            // MemoryStream, so the FileStream can be closed right after.
                            inFile = new FileStream(SavePath, FileMode.Open);
                            bytes = new byte[inFile.Length];
                            inFile.Read(bytes, 0, int.Parse(inFile.Length.ToString()));
                            if (inFile != null)
                            {
                                img = System.Drawing.Image.FromStream(new MemoryStream(bytes));
                            }
                            else
                            {
                                img = Resources.empty;
                            }
                            inFile.Close();
                            inFile.Dispose();
                        }
                        else
                        {
                            img = Resources.empty;
                        }
                    }
                    else
                    {
                        img = Resources.empty;
                    }
                    // The image is appended to the list's ImageList. Count - 1 is then its index,
                    // which every item in ObjList uses.
                    thumbList.ImageList.Images.Add(img);
                    foreach (ThumbObject thumb in thumbList.ObjList)
                    {
                        ListViewItem item = thumb.Item;
                        item.ImageIndex = thumbList.ImageList.Images.Count - 1;
                    }
                }
                catch (Exception ERR)
                {
                    AlvaVo.Utillity.InfoLog.write("资源库加载图片出错：" + ERR.Message, true);
                }
            }
        }
        /// <summary>
        /// On the UI thread it resets the bar to 0 and appends the empty resource image. Each item
        /// whose ImageIndex is still 0 is switched to that new image; items already showing a
        /// thumbnail keep it.
        /// </summary>
        private void ChangeProAndPic(ThumbObjectList thumbObjectList)
        {
            if (this.InvokeRequired)
            {
                ChangeAllPicAndPro change = new ChangeAllPicAndPro(ChangeProAndPic);
                this.Invoke(change, new object[] { thumbObjectList });
            }
            else
            {
                ListView ListView = thumbObjectList.Lv;
                ToolStripProgressBar prog = thumbObjectList.ProBar;
                prog.Value = 0;
                ImageList InsertImageList = thumbObjectList.ImageList;
                InsertImageList.Images.Add(Resources.empty);
                foreach (ListViewItem lItem in ListView.Items)
                {
                    if (lItem.ImageIndex == 0)
                    {
                        lItem.ImageIndex = InsertImageList.Images.Count - 1;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// 下拉框切换触发方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)//选择分组
        {
            // Finds the group whose GroupName equals the selected text. If none matches, useGroup
            // keeps its previous value. The list is re-queried only if it already shows items.
            ComboBox cbo = ((ComboBox)sender);
            string GroupName1 = cbo.SelectedItem.ToString();
            foreach (GetQueryRange _gq in Globals.ThisAddIn.lstGroups)
            {
                if (_gq.GroupName == GroupName1)
                {
                    useGroup = _gq;
                    break;
                }
            }
            if (this.listView1.Items.Count > 0)
            {
                GetResource1("1");//重新查询数据
                BindDataWithPage1(1);//设置页码按钮以及当前页
            }
        }

        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)//资源类型：视频，文档，音频等
        {
            // Picks the first ResourceType whose TypeName matches the selection as list 1's type
            // filter. List 1 is then reloaded at page 1 if it has items.
            ComboBox cbo = ((ComboBox)sender);
            string useResourceTypeName = cbo.SelectedItem.ToString();
            foreach (ResourceType _rt in Types)
            {
                if (_rt.TypeName == useResourceTypeName)
                {
                    useResourceType1 = _rt;
                    break;
                }
            }
            if (this.listView1.Items.Count > 0)
            {
                GetResource1("1");//重新查询数据
                BindDataWithPage1(1);//设置页码按钮以及当前页
            }
        }

        private void comboBox5_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cbo = ((ComboBox)sender);
             string use_sort = cbo.SelectedItem.ToString();
            // Takes the first sort item whose field_name occurs in the selected text. An up arrow
            // means ascending and a down arrow descending. Text with neither arrow keeps scanning,
            // so useSort2 may stay unchanged.
            foreach (Sort_Item si in Globals.ThisAddIn.lstSotr.sort_config.zy)
            {
                if (use_sort.Contains(si.field_name))
                {
                    if (use_sort.Contains("↑"))
                    {
                        useSort2 = new SortObject(si,Globals.ThisAddIn.lstSotr.sort_config.sort_value.asc);
                        break;
                    }
                    else if (use_sort.Contains("↓"))
                    {
                        useSort2 = new SortObject(si, Globals.ThisAddIn.lstSotr.sort_config.sort_value.desc);
                        break;
                    }
                }
            }
            // List 2 is re-queried with the current text of toolStripLabel2, while its paging
            // display is reset to page 1.
            if (this.listView2.Items.Count > 0)
            {
                GetResource2(toolStripLabel2.Text);//重新查询数据
                BindDataWithPage2(1);//设置页码按钮以及当前页
            }
        }

        private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cbo = ((ComboBox)sender);
            string use_sort = cbo.SelectedItem.ToString();
            // Same matching as the list 2 sort box, but it sets useSort1 and reloads list 1 from
            // page 1.
            foreach (Sort_Item si in Globals.ThisAddIn.lstSotr.sort_config.zy)
            {
                if (use_sort.Contains(si.field_name))
                {
                    if (use_sort.Contains("↑"))
                    {
                        useSort1 = new SortObject(si, Globals.ThisAddIn.lstSotr.sort_config.sort_value.asc);
                        break;
                    }
                    else if (use_sort.Contains("↓"))
                    {
                        useSort1 = new SortObject(si, Globals.ThisAddIn.lstSotr.sort_config.sort_value.desc);
                        break;
                    }
                }
            }
            if (this.listView1.Items.Count > 0)
            {
                GetResource1("1");//重新查询数据
                BindDataWithPage1(1);//设置页码按钮以及当前页
            }
        }
 
        private void comboBox4_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Makes the named scheme current for both ThisAddIn and the XML tree. If no scheme
            // matches, the previous scheme stays and is still reloaded below.
            foreach(Scheme s in ThisAddIn.lstSchemes)
            {
                if (s.SchemeName == comboBox4.SelectedItem.ToString())
                {
                    ThisAddIn._currentScheme = s;
                    ThisAddIn.xmlTree.EditionName = s;
                    break;                    
                }
            }
            addUsingTypr(ThisAddIn._currentScheme);
            {
                // Reloads the structure tree for the current scheme, with null as the second
                // argument. treeView1 must then hold at least one node, or Nodes[0] throws. The
                // first node is stored in tn and expanded.
                List<CalteDex> _listNode = Globals.ThisAddIn.dataInterface.GetStructures(ThisAddIn._currentScheme, null);
                InitTreeView(treeView1, _listNode, true);
                tn = treeView1.Nodes[0];
                tn.Expand();
            }
        }
        /// <summary>
        /// 频道下拉框变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox7_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cbo = ((ComboBox)sender);
            // Sets _currentResourceGroup to the channel whose type_name matches the selection.
            // List 2 is reloaded only if it has items.
            foreach (ResourceTypes rt in Globals.ThisAddIn.lstResourceTypes.type_list)
            {
                if (rt.type_name == comboBox7.SelectedItem.ToString())
                {
                  _currentResourceGroup = rt;
                  break;
                }
            }
            if (this.listView2.Items.Count > 0)
            {
                GetResource2(toolStripLabel2.Text);//重新查询数据
                BindDataWithPage2(1);//设置页码按钮以及当前页
            }
        }
        /// <summary>
        /// 资源类型下拉变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox6_SelectedIndexChanged(object sender, EventArgs e)//资源类型：视频，文档，音频等
        {
            // Sets list 2's type filter, useResourceType2, from the matching ResourceType and
            // reloads list 2 if it has items.
            ComboBox cbo = ((ComboBox)sender);
            string useResourceTypeName = cbo.SelectedItem.ToString();
            foreach (ResourceType _rt in Types)
            {
                if (_rt.TypeName == useResourceTypeName)
                {
                    useResourceType2 = _rt;
                    break;
                }
            }
            if (this.listView2.Items.Count > 0)
            {
                GetResource2(toolStripLabel2.Text);//重新查询数据
                BindDataWithPage2(1);//设置页码按钮以及当前页
            }
        }
         
         

        private void button1_Click(object sender, EventArgs e)//根据添加一个关键字
        {
            // Setting stopDown and pumping messages lets a running load thread see the stop
            // request before a new query starts.
            DSUtillity.stopDown = true;//添加立刻停止之前正在执行的数据加载线程
            Application.DoEvents();
            string text_search = "";
            // A new keyword resets RecordCount1 to 1 page. It re-queries only when a group, a type
            // and a sort are all chosen. keyword1 keeps the space appended below, so the next
            // click compares "abc " with "abc" and queries again.
            if (keyword1 != textBox1.Text)
            {
                keyword1 = textBox1.Text;
                RecordCount1 = 1;
                if (useGroup != null && useResourceType1 != null && useSort1 != null)
                {
                    GetResource1("1");//重新查询数据
                    BindDataWithPage1(1);//设置页码按钮以及当前页
                }
            }
            if (!string.IsNullOrEmpty(keyword1))
            {
                // The history in TextBoxMsg is a space-separated list, newest first. A keyword is
                // matched with its trailing space, as a substring, so "ab " also matches inside
                // "cab ".
                keyword1 += " ";
                if (ThisAddIn.xmlTree.TextBoxMsg == null)
                {
                    ThisAddIn.xmlTree.TextBoxMsg = text_search;
                }
                // A keyword already in the history is removed wherever it occurs and put at the
                // front. The assignment on the next line but one is overwritten by the final
                // assignment.
                if (ThisAddIn.xmlTree.TextBoxMsg.Contains(keyword1))
                {
                    text_search = ThisAddIn.xmlTree.TextBoxMsg.ToString().Replace(keyword1, "");
                    ThisAddIn.xmlTree.TextBoxMsg = keyword1 + ThisAddIn.xmlTree.TextBoxMsg;

                    text_search = keyword1 + text_search;
                    ThisAddIn.xmlTree.TextBoxMsg = text_search;
                }
                else
                {
                    // k becomes the index just after the 9th space. With more than 9 spaces only
                    // the first 9 entries are kept before the new one is added. Example: "a b c d
                    // e f g h i j " plus "k " gives "k a b c d e f g h i ".
                    int kong = 0, k = 0;
                    for (int i = 0; i < ThisAddIn.xmlTree.TextBoxMsg.Length; i++)
                    {
                        if (ThisAddIn.xmlTree.TextBoxMsg[i] == ' ')
                            kong++;

                        if (kong == 9 && k == 0)
                            k = i + 1;
                    }
                    if (kong <= 9)
                    {
                        text_search = keyword1 + ThisAddIn.xmlTree.TextBoxMsg.ToString();
                        ThisAddIn.xmlTree.TextBoxMsg = text_search;
                    }
                    else if (kong > 9)
                    {
                        text_search = ThisAddIn.xmlTree.TextBoxMsg.ToString().Substring(0, k);
                        text_search = keyword1 + text_search;
                        ThisAddIn.xmlTree.TextBoxMsg = text_search;
                    }
                }
            }
        }

        private void button2_Click(object sender, EventArgs e)//根据添加一个关键字
        {
            // Same keyword and history handling as button1_Click, but for list 2. It re-queries
            // only when a channel is selected, using toolStripLabel2's text.
            DSUtillity.stopDown = true;//添加立刻停止之前正在执行的数据加载线程
            Application.DoEvents();
            string text_search = "";
            if (keyword2 != textBox2.Text)
            {
                keyword2 = textBox2.Text;
                RecordCount2 = 1;
                if (_currentResourceGroup != null)
                {
                    GetResource2(toolStripLabel2.Text);//重新查询数据
                    BindDataWithPage2(1);//设置页码按钮以及当前页
                }
            }
            if (!string.IsNullOrEmpty(keyword2))
            {
                keyword2 += " ";
                if (ThisAddIn.xmlTree.TextBoxMsg == null)
                {
                    ThisAddIn.xmlTree.TextBoxMsg = text_search;
                }
                if (ThisAddIn.xmlTree.TextBoxMsg.Contains(keyword2))
                {
                    text_search = ThisAddIn.xmlTree.TextBoxMsg.ToString().Replace(keyword2, "");
                    ThisAddIn.xmlTree.TextBoxMsg = keyword2 + ThisAddIn.xmlTree.TextBoxMsg;

                    text_search = keyword2 + text_search;
                    ThisAddIn.xmlTree.TextBoxMsg = text_search;
                }
                else
                {
                    int kong = 0, k = 0;
                    for (int i = 0; i < ThisAddIn.xmlTree.TextBoxMsg.Length; i++)
                    {
                        if (ThisAddIn.xmlTree.TextBoxMsg[i] == ' ')
                            kong++;

                        if (kong == 9 && k == 0)
                            k = i + 1;
                    }
                    if (kong <= 9)
                    {
                        text_search = keyword2 + ThisAddIn.xmlTree.TextBoxMsg.ToString();
                        ThisAddIn.xmlTree.TextBoxMsg = text_search;
                    }
                    else if (kong > 9)
                    {
                        text_search = ThisAddIn.xmlTree.TextBoxMsg.ToString().Substring(0, k);
                        text_search = keyword2 + text_search;
                        ThisAddIn.xmlTree.TextBoxMsg = text_search;
                    }
                }
            }
        }
        /// <summary>
        /// Enter in the keyword box acts like button1. sender and e are passed as null, which
        /// button1_Click does not read.
        /// </summary>
        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                this.button1_Click(null, null);
        }
         /// <summary>
         /// RecordCount1 is used as the page count. The label shows at least "/ 1". The buttons
         /// depend on where CurrentPage1 lies between 1 and RecordCount1.
         /// </summary>
         public void SetBtnEnabled1()
        {
            labTotlaPage.Text = "/ " + (RecordCount1 == 0 ? 1 : RecordCount1);
            labCurrentPage.Text = CurrentPage1.ToString();
            // With 0 or 1 pages, all navigation is disabled. A CurrentPage1 below 1 or above
            // RecordCount1 matches no branch and leaves the buttons as they were. Example: 5 pages
            // and page 5 disables Next and Last only.
            if (RecordCount1 == 0 || RecordCount1 == 1)
            {//都禁用
                MoveFirst.Enabled = false;
                MovePrevious.Enabled = false;
                MoveNext.Enabled = false;
                MoveLast.Enabled = false;
                gotoButton.Enabled = false;
            }
            else if (CurrentPage1 == 1)
            {
                MoveFirst.Enabled = false;
                MovePrevious.Enabled = false;
                MoveNext.Enabled = true;
                MoveLast.Enabled = true;
                gotoButton.Enabled = true;
            }
            else if (CurrentPage1 > 1 && CurrentPage1 < RecordCount1)
            {
                MoveFirst.Enabled = true;
                MovePrevious.Enabled = true;
                MoveNext.Enabled = true;
                MoveLast.Enabled = true;
                gotoButton.Enabled = true;
            }
            else if (CurrentPage1 == RecordCount1)
            {
                MoveFirst.Enabled = true;
                MovePrevious.Enabled = true;
                MoveNext.Enabled = false;
                MoveLast.Enabled = false;
                gotoButton.Enabled = true;
            }
        }
        /// <summary>
        /// Only sets the page and refreshes the buttons and labels; the query itself is left to the
        /// caller.
        /// </summary>
        private void BindDataWithPage1(int Index1)
        {
            CurrentPage1 = Index1;
            SetBtnEnabled1();
        }

        private void MoveFirst_Click(object sender, EventArgs e)//首页
        {
            // IsClick blocks re-entry while DoEvents and the query run. It is set true again on
            // success and in the catch, so an error does not leave paging locked.
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;//添加立刻停止之前正在执行的数据加载线程
                    Application.DoEvents();
                    IsClick = false;
                    CurrentPage1 = 1;
                    SetBtnEnabled1();
                    labCurrentPage.Text = "1";
                    GetResource1(labCurrentPage.Text);
                    IsClick = true;
                }
                catch (Exception err)
                {
                    IsClick = true;
                    InfoLog.write(err.Message, true);
                }
            }
        }
        private void MovePrevious_Click(object sender, EventArgs e) //上页
        {
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;//添加立刻停止之前正在执行的数据加载线程
                    Application.DoEvents();
                    IsClick = false;
                    int currentPage = CurrentPage1;
                    try
                    {
                        // Steps back one page and clamps at 1. The label then passes the new page
                        // to GetResource1.
                        int PageNumber1 = System.Convert.ToInt32(currentPage) - 1;
                        if (PageNumber1 <= 0)
                        {                           
                            PageNumber1 = 1;
                        }

                        CurrentPage1 = PageNumber1;
                        SetBtnEnabled1();
                        if (CurrentPage1 >= 1)
                        {
                            this.labCurrentPage.Text = CurrentPage1.ToString();
                        }
                        else
                        {
                            this.labCurrentPage.Text = "1";
                        }
                    }
                    catch (Exception)
                    {
                    }
                    GetResource1(labCurrentPage.Text);
                    IsClick = true;
                }
                catch (Exception err)
                {
                    IsClick = true;
                    InfoLog.write(err.Message, true);
                }
            }
        }
        private void MoveNext_Click(object sender, EventArgs e) //下页
        {
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;//添加立刻停止之前正在执行的数据加载线程
                    Application.DoEvents();
                    IsClick = false;
                    int currentPage = CurrentPage1;
                    try
                    {
                        // Steps forward and clamps at RecordCount1. With RecordCount1 0 this
                        // yields page 0.
                        int PageNumber1 = System.Convert.ToInt32(currentPage) + 1;
                        if (PageNumber1 >= RecordCount1)
                        {
                            PageNumber1 = RecordCount1;
                        }

                        CurrentPage1 = PageNumber1;
                        SetBtnEnabled1();
                        if (CurrentPage1 <= RecordCount1)
                        {
                            this.labCurrentPage.Text = CurrentPage1.ToString();
                        }
                        else
                        {
                            this.labCurrentPage.Text = RecordCount1.ToString();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    GetResource1(labCurrentPage.Text);
                    IsClick = true;
                }
                catch (Exception err)
                {
                    IsClick = true;
                    InfoLog.write(err.Message, true);
                }
            }
        }
        private void MoveLast_Click(object sender, EventArgs e) //尾页
        {
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;//添加立刻停止之前正在执行的数据加载线程
                    Application.DoEvents();
                    IsClick = false;
                    // Jumps to the last page, RecordCount1.
                    CurrentPage1 = RecordCount1;
                    SetBtnEnabled1();
                    labCurrentPage.Text = RecordCount1.ToString();
                    GetResource1(labCurrentPage.Text);
                    IsClick = true;
                }
                catch (Exception err)
                {
                    IsClick = true;
                    InfoLog.write(err.Message, true);
                }
            }
        }
        /// <summary>
        /// Empty text or "0" goes to page 1, and numbers above the page count are clamped to it.
        /// Text that Convert.ToInt32 cannot parse throws, and the outer catch logs it. When a page
        /// change is already running, only the current-page label is set to the page count.
        /// </summary>
        private void gotoButton_Click(object sender, EventArgs e) //跳转
        {
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;//添加立刻停止之前正在执行的数据加载线程
                    Application.DoEvents();
                    IsClick = false;
                    string temp = this.gotoTextBox.Text;//文本框中的数值
                    int currentPage1 = CurrentPage1;
                    if (string.IsNullOrEmpty(temp) || temp == "0")
                    {
                        currentPage1 = 1;
                        labCurrentPage.Text = "1";
                    }
                    else
                    {
                        currentPage1 = System.Convert.ToInt32(temp);
                        if (currentPage1 > RecordCount1)
                        {
                            currentPage1 = RecordCount1;
                        }
                    }
                    // The first SetBtnEnabled1 still sees the old page. The second, after
                    // CurrentPage1 is updated, sets the buttons for the target page, and the
                    // normalized page is written back to the textbox.
                    SetBtnEnabled1();
                    CurrentPage1 = currentPage1;
                    labCurrentPage.Text = CurrentPage1.ToString();
                    gotoTextBox.Text = labCurrentPage.Text;
                    SetBtnEnabled1();
                    GetResource1(labCurrentPage.Text);
                    IsClick = true;
                }
                catch (Exception err)
                {
                    IsClick = true;
                    InfoLog.write(err.Message, true);
                }
            }
            else
            {
                labCurrentPage.Text = RecordCount1.ToString();
            }
        }
        private void gotoTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                this.gotoButton_Click(null, null);
        }
        /// <summary>
        /// Blocks any key that is not an ASCII digit 0 to 9. Example: '5' passes and 'a' is
        /// dropped.
        /// </summary>
        private void toolStripTextBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            string txtNum = @"^[0-9]*$";
            e.Handled = !System.Text.RegularExpressions.Regex.IsMatch(e.KeyChar.ToString(), txtNum);
            // Character code 8 (backspace) fails the digit test, so it is re-allowed here; it
            // never equals the full-width bracket.
            if ((byte)e.KeyChar == 8)
            {
                if (!e.KeyChar.ToString().Equals("（"))
                {
                    e.Handled = false;
                }
            }
        }
        /// <summary>
        /// List 2 counterpart of BindDataWithPage1: sets CurrentPage2 and refreshes list 2's
        /// buttons without querying.
        /// </summary>
        private void BindDataWithPage2(int Index1)
        {
            CurrentPage2 = Index1;
            SetBtnEnabled2();
        }
    }
}
