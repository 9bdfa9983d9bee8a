/*
 * Handles the resource side panel of an Office add-in that works with PowerPoint or Word, chosen
 * by Globals.ThisAddIn.Owner. InsertFile places a downloaded resource into the active slide or
 * document according to its format. GetPictureFromURL and ChangeProAndPic are marshalled to the UI
 * thread to fill list-view thumbnails and the shared progress bar. The combo boxes, search buttons
 * and paging buttons drive two resource lists: each handler updates a filter or page field, calls
 * GetResource1 or GetResource2, and then BindDataWithPage1/2 or SetBtnEnabled1/2 refresh the
 * pager. Page handlers share the IsClick flag, and both search buttons keep one keyword history in
 * ThisAddIn.xmlTree.TextBoxMsg.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SolroRa.Controls;
using SolroRa.Interface;
using SolroRa.Interfaces;
using SolroRa.Model;
using SolroRa.Utillity;

namespace SolroRa.Views
{
    public partial class PageUserControl : UserControl
    {
        /// <summary>
        /// Inserts or opens the resource at localPath, picking the action from resource_format.
        /// Pictures, media, ExName_Real and ExName_Flash formats are placed into the active slide
        /// or document, and ExName_exe files are started. Archives of material type "7" are saved
        /// through a dialog. Anything else goes to the subject tool when all four id fields are
        /// given, or to showMsg otherwise. The optional id arguments default to empty strings and
        /// only matter in that last branch.
        /// </summary>
        public void InsertFile(string localPath, string resource_format, string resource_id_char = "", string file_id = "", string material_type = "", string resource_title = "")
        {
            // When called from a worker thread, the call is re-dispatched to the UI thread with
            // the same six arguments; Invoke blocks until that run finishes, so the background
            // caller waits for the insertion.
            if (this.InvokeRequired)
            {
                this.Invoke(new InsertFileToLocal(InsertFile), localPath, resource_format, resource_id_char, file_id, material_type, resource_title);
            }
            else
            {
                System.Windows.Forms.Application.DoEvents();
                if (!string.IsNullOrEmpty(localPath))
                {
                    #region 判断是否为来源文件,是来源文件则替换
                    // getRealRes may supply a replacement path in outLocalPath. The branches below
                    // swap it into localPath only after the format has been matched, so the choice
                    // of branch depends on resource_format alone.
                    string outLocalPath = "";
                    bool hasRealRes = false;
                    if (XpanelUserControl.getRealRes(localPath, ref outLocalPath))
                    {
                        hasRealRes = true;
                    }

                    #endregion
                    // Fallback page size, kept when reading the active presentation or document
                    // throws, for example when none is open.
                    float WordHei = 841f;
                    float WordWit = 595f;
                    try
                    {
                        // Owner 1 selects the PowerPoint host, so slide height and width are read
                        // from the active presentation; any other value reads the Word page width
                        // and height.
                        if (Globals.ThisAddIn.Owner == 1)
                        {
                            WordHei = Globals.ThisAddIn.PptApplication.ActivePresentation.PageSetup.SlideHeight;
                            WordWit = Globals.ThisAddIn.PptApplication.ActivePresentation.PageSetup.SlideWidth;
                        }
                        else
                        {
                            WordWit = Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.PageWidth;
                            WordHei = Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.PageHeight;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // The sizes are rounded to whole numbers once, and all the fit calculations
                    // below compare against these integers.
                    int intWord = Convert.ToInt32(WordWit);
                    int intHei = Convert.ToInt32(WordHei);
                    // Format lists are tried in the order picture, media, ExName_Real,
                    // ExName_Flash, exe, so a format found in more than one list is handled by the
                    // first.
                    if (OfficeEdit.ExName_Picture.IndexOf(resource_format) > 0)
                    {
                        if (hasRealRes)
                        {
                            localPath = outLocalPath;
                        }
                        System.Drawing.Image image = System.Drawing.Image.FromStream(new MemoryStream(File.ReadAllBytes(localPath))); // read through managed IO: Mono maps the Windows path there, not in GDI+
                        int Width = image.Width;
                        int Height = image.Height;
                        // Only the pixel size is needed, so the decoded image is disposed before
                        // the file is handed to OfficeEdit.
                        image.Dispose();
                        if (Globals.ThisAddIn.Owner == 1)
                        {
                            // On a slide the picture is shrunk with its aspect ratio kept, first
                            // to the slide width and then to the slide height. Each scale is
                            // computed from the original size, so the second replaces the first.
                            // Example: 1200x900 on a 960x540 slide gives 960x720 after the width
                            // step, then 540/900 = 0.6 yields 720x540. Pictures that already fit
                            // keep their own size.
                            int pictureWidth = Width;
                            int pictureHeight = Height;
                            if (Width > intWord)
                            {
                                double wei = Convert.ToDouble(intWord) / Width;
                                pictureWidth = Convert.ToInt32(wei * Width);
                                pictureHeight = Convert.ToInt32(wei * Height);
                            }
                            if (pictureHeight > intHei)
                            {
                                double wei = Convert.ToDouble(intHei) / Height;
                                pictureWidth = Convert.ToInt32(wei * Width);
                                pictureHeight = Convert.ToInt32(wei * Height);
                            }
                            OfficeEdit.SavePicToPpt(localPath, "", pictureHeight, pictureWidth, 0, 0);
                        }
                        else
                        {
                            // In Word only the width is limited, to the page width minus both side
                            // margins; height is not checked. Example: a page of 595 with margins
                            // of 90 each leaves 415, so an 830x600 picture is scaled by 0.5 to
                            // 415x300.
                            int pictureWidth = Width;
                            int pictureHeight = Height;
                            int leftmar = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.RightMargin);//右页面
                            int rightmar = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.LeftMargin);//左页面边距
                            if (Width > intWord - leftmar - rightmar)
                            {
                                double wei = Convert.ToDouble(intWord - leftmar - rightmar) / Width;
                                pictureWidth = Convert.ToInt32(wei * Width);
                                pictureHeight = Convert.ToInt32(wei * Height);

                            }
                            OfficeEdit.SavePicToWord(localPath, "", pictureHeight, pictureWidth, 0, 0);
                        }
                    }
                    else if (OfficeEdit.ExName_Media.IndexOf(resource_format) > 0)
                    {
                        if (hasRealRes)
                        {
                            localPath = outLocalPath;
                        }
                        #region 处理音频
                        // In PowerPoint, audio and video both go through SaveMediaToPpt, with the
                        // flag true for audio. A media format found in neither ExName_Audio nor
                        // ExName_Video is inserted nowhere, and the method just ends.
                        if (Globals.ThisAddIn.Owner == 1)
                        {
                            if (OfficeEdit.ExName_Audio.IndexOf(resource_format) > 0)
                            {
                                OfficeEdit.SaveMediaToPpt(localPath, true);
                                return;
                            }
                            else if (OfficeEdit.ExName_Video.IndexOf(resource_format) > 0)
                            {
                                OfficeEdit.SaveMediaToPpt(localPath, false);
                                return;
                            }
                        }
                        else
                        {
                            // Word inserts every media format through addMediaObject with a fixed
                            // class-id string and an offset of 10, 10, without splitting audio
                            // from video.
                            OfficeEdit.addMediaObject("6BF52A52-394A-11D3-B153-00C04F79FAA6", string.Empty, localPath, string.Empty, false, resource_format, 10, 10);
                            return;
                        }
                        #endregion
                    }
                    else if (OfficeEdit.ExName_Real.IndexOf(resource_format) > 0)
                    {
                        if (hasRealRes)
                        {
                            localPath = outLocalPath;
                        }
                        // ExName_Real formats use addMediaObject with a different class-id string,
                        // and this branch makes no Owner check, so both hosts take the same call.
                        OfficeEdit.addMediaObject("CFCDAA03-8BE4-11CF-B84B-0020AFBBCCFA", string.Empty, localPath, string.Empty, false, resource_format, 10, 10);
                    }
                    else if (OfficeEdit.ExName_Flash.IndexOf(resource_format) > 0)
                    {
                        if (hasRealRes)
                        {
                            localPath = outLocalPath;
                        }
                        // FlashInfo supplies the file's own width and height; if it throws,
                        // 640x480 is used so the object can still be sized.
                        FlashInfo flashinfo = null;
                        int Width = 0;
                        int Heigth = 0;
                        try
                        {
                            flashinfo = new FlashInfo(localPath);
                            Width = flashinfo.Width;
                            Heigth = flashinfo.Height;
                        }
                        catch
                        {
                            Width = 640;
                            Heigth = 480;
                        }

                        // Slide fitting mirrors the picture case: the object is shrunk to the
                        // slide width, then to the slide height, each time from the original size.
                        // It is then inserted with the caller's resource_format and a 10, 10
                        // offset.
                        if (Globals.ThisAddIn.Owner == 1)
                        {
                            int pictureWidth = Width;
                            int pictureHeight = Heigth;
                            if (Width > intWord)
                            {
                                double wei = Convert.ToDouble(intWord) / Width;
                                pictureWidth = Convert.ToInt32(wei * Width);
                                pictureHeight = Convert.ToInt32(wei * Heigth);
                            }
                            if (pictureHeight > intHei)
                            {
                                double wei = Convert.ToDouble(intHei) / Heigth;
                                pictureWidth = Convert.ToInt32(wei * Width);
                                pictureHeight = Convert.ToInt32(wei * Heigth);
                            }
                            OfficeEdit.addObject("D27CDB6E-AE6D-11cf-96B8-444553540000", "Movie", localPath, string.Empty, pictureWidth, pictureHeight, false, resource_format, 10, 10);//插入Falsh
                        }
                        else
                        {
                            int pictureWidth = Width;
                            int pictureHeight = Heigth;
                            int leftmar = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.RightMargin);//右页面
                            int rightmar = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.LeftMargin);//左页面边距
                            int topmar = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.TopMargin);
                            double wei;
                            // Word fitting first shrinks to the page width minus both side
                            // margins. If the result is still taller than the full page height, it
                            // rescales from the original to that height. Example: 830x2000 with
                            // 415 usable and page height 841 gives 415x1000, then 841/2000 =
                            // 0.4205 yields 349x841.
                            if (Width > intWord - leftmar - rightmar)
                            {
                                wei = Convert.ToDouble(intWord - leftmar - rightmar) / Convert.ToDouble(Width);
                                pictureWidth = Convert.ToInt32(wei * Width);
                                pictureHeight = Convert.ToInt32(wei * Heigth);

                            }
                            if (pictureHeight > intHei)
                            {
                                wei = Convert.ToDouble(intHei) / Heigth;
                                pictureWidth = Convert.ToInt32(wei * Width);
                                pictureHeight = Convert.ToInt32(wei * Heigth);

                            }

                            // Unlike the slide call, the format is passed as the literal "swf" and
                            // the offset as 0, 0.
                            OfficeEdit.addObject("D27CDB6E-AE6D-11cf-96B8-444553540000", "Movie", localPath, "", pictureWidth, pictureHeight, false, "swf", 0, 0);
                        }
                    }
                    else if (OfficeEdit.ExName_exe.IndexOf(resource_format) > 0)
                    {

                        if (hasRealRes)
                        {
                            localPath = outLocalPath;
                        }
                        try
                        {
                            // The file is started as a separate process; a failure to start is
                            // only logged, with no message to the user.
                            System.Diagnostics.Process.Start(localPath);
                        }
                        catch (Exception e)
                        {

                            InfoLog.write(e.Message, true);
                        }
                    }
                    else if ((resource_format.Equals("zip") && material_type.Equals("7")) || (resource_format.Equals("rar") && material_type.Equals("7")) || (resource_format.Equals("7z") && material_type.Equals("7")))
                    {
                        // Archives of material type "7" are not inserted. The user picks a target
                        // with a filter for that extension, and the downloaded file is copied
                        // there, overwriting any existing file. Cancelling the dialog does
                        // nothing.
                        SaveFileDialog sfd = new SaveFileDialog();
                        sfd.Filter = resource_format + "文件(*." + resource_format + ")|*." + resource_format;
                        if (sfd.ShowDialog() == DialogResult.OK)
                        {
                            string sqlPath = sfd.FileName.ToString();
                            File.Copy(localPath, sqlPath, true);
                        }
                    }
                    else
                    {
                        // The resource is handed to the subject tool only when all four ids are
                        // present; if any is missing, the path goes to showMsg instead.
                        if (!string.IsNullOrEmpty(resource_id_char) && !string.IsNullOrEmpty(file_id) && !string.IsNullOrEmpty(material_type) && !string.IsNullOrEmpty(resource_title))
                        {
                            if (hasRealRes)
                            {
                                localPath = outLocalPath;
                            }
                            InfoLog.write("resource_id_char=" + resource_id_char + ";file_id=" + file_id + ";material_type=" + material_type + ";resource_title=" + resource_title, true);
                            //插入到学科工具
                            ZY aa = new ZY();
                            aa.resource_id_char = resource_id_char;
                            aa.file_id = file_id;
                            aa.material_type = material_type;
                            aa.resource_format = resource_format;
                            aa.resource_title = resource_title;
                            // A temporary SubjectToolUserControl is created just to call
                            // useResource and is disposed right after that call returns.
                            SubjectToolUserControl ss = new SubjectToolUserControl();
                            ss.useResource(localPath, aa);
                            ss.Dispose();
                        }
                        else
                        {
                            showMsg.Invoke(localPath);
                        }
                    }
                }
                else
                {
                    // An empty localPath is treated as a failed download and reported with error
                    // code ZY003.
                    MessageBox.Show("错误代码ZY003:资源下载失败，详细信息请参见日志！", "资源库提示");
                }
            }

        }
        /// <summary>
        /// 通过后台线程加载图片
        /// </summary>
        /// <param name="thumbList"></param>
        private void GetPictureFromURL(ThumbObjectList thumbList)
        {
            // Runs once per finished thumbnail. On the UI thread it steps the shared progress bar
            // and loads the cached thumbnail for thumbList.Keys from disk. It then appends that
            // image to the ImageList and points every item in thumbList.ObjList at it.
            if (this.InvokeRequired)
            {
                this.Invoke(new GetThumbnail(GetPictureFromURL), thumbList);
            }
            else
            {
                try
                {

                    FileStream aaa = null;
                    byte[] by = null;
                    aaa = null;
                    by = null;
                    ToolStripProgressBar bar = thumbList.ProBar;
                    int threadNum = thumbList.TotalCount;
                    ListView lv = thumbList.Lv;
                    ImageList imageList = thumbList.ImageList;
                    string key = thumbList.Keys;
                    // The bar is advanced only while it is below Maximum, so extra callbacks do
                    // not push it out of range. Once the value reaches TotalCount, it is reset to
                    // zero and the list view is repainted.
                    if (bar.Maximum >= (bar.Value + 1))
                    {
                        bar.Value += 1;
                    }
                    InfoLog.write("异步方法将进度条加1", true);
                    Application.DoEvents();
                    if (bar.Value == threadNum)
                    {
                        bar.Value = 0;
                        lv.Refresh();
                    }
                    // Thumbnails are cached under SaveFilePath\Thumbs in a folder named after the
                    // key's first two characters; key "ab1234" maps to Thumbs\ab\ab1234.thumb. A
                    // key shorter than two characters makes Substring throw, which the catch below
                    // logs.
                    string filepath = ThisAddIn.SaveFilePath + "\\Thumbs";
                    string fileD1 = filepath + "\\" + key.Substring(0, 2);
                    string filename = fileD1 + "\\" + key + ".thumb";
                    Image imagea = null;
                    if (!string.IsNullOrEmpty(filename))
                    {
                        // The whole file is read into a byte array and decoded from a
                        // MemoryStream, so the image does not depend on the file handle that is
                        // closed just after.
                        if (File.Exists(filename))
                        {
                            aaa = new FileStream(filename, FileMode.Open);
                            by = new byte[aaa.Length];
                            aaa.Read(by, 0, int.Parse(aaa.Length.ToString()));
                            if (aaa != null)
                            {
                                imagea = Image.FromStream(new MemoryStream(by));
                            }
                            else
                            {
                                imagea = Properties.Resources.empty;
                            }
                            aaa.Close();
                            aaa.Dispose();
                        }
                        else
                        {

                            // A thumbnail not yet on disk is shown as the built-in empty image, so
                            // the items still get an image.
                            imagea = Properties.Resources.empty;
                        }
                    }
                    else
                    {
                        imagea = Properties.Resources.empty;
                    }

                    // Each call appends one image, so the ImageList grows by one per callback and
                    // Count - 1 is the index of the image just added. Every item in ObjList shares
                    // that index.
                    thumbList.ImageList.Images.Add(imagea);
                    foreach (ThumbObject item in thumbList.ObjList)
                    {
                        ListViewItem cc = (ListViewItem)item.Item;
                        cc.ImageIndex = thumbList.ImageList.Images.Count - 1;
                    }
                }
                catch (Exception e)
                {

                    // Any failure, including an undecodable thumbnail file, is logged and leaves
                    // the items on their previous image index.
                    InfoLog.write("资源库加载图片出错：" + e.Message, true);
                }

            }
        }
        /// <summary>
        /// 刷新视图中图片进度条
        /// </summary>
        /// <param name="thumbObjectList"></param>
        private void ChangeProAndPic(ThumbObjectList thumbObjectList)
        {
            // Resets the progress bar and appends the built-in empty image. Every list item still
            // on image index 0 is moved to that new image; items with other indexes are left
            // alone.
            if (this.InvokeRequired)
            {
                this.Invoke(new ChangeAllPicAndPro(ChangeProAndPic), thumbObjectList);
            }
            else
            {
                ListView LISTVIEW = thumbObjectList.Lv;
                ToolStripProgressBar pbar = thumbObjectList.ProBar;
                pbar.Value = 0;
                ImageList imageBacker = thumbObjectList.ImageList;
                imageBacker.Images.Add((Image)Properties.Resources.empty);
                foreach (ListViewItem item in LISTVIEW.Items)
                {
                    if (item.ImageIndex == 0)
                    {
                        item.ImageIndex = imageBacker.Images.Count - 1;
                    }
                }
            }
        }
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Finds the query group whose GroupName equals the selected text; if none matches,
            // useGroup keeps its old value.
            ComboBox Cb1 = (ComboBox)sender;
            string Str1 = Cb1.SelectedItem.ToString();
            foreach (GetQueryRange model in Globals.ThisAddIn.lstGroups)
            {
                if (model.GroupName == Str1)
                {
                    useGroup = model;
                    break;
                }
            }
            // The list is reloaded only when it already shows items, so changing a filter on an
            // empty list just stores the choice for the next search. The reload asks for page "1"
            // and resets the pager to page 1.
            if (this.listView1.Items.Count > 0)
            {
                this.GetResource1("1");
                BindDataWithPage1(1);
            }
        }
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox Cb1 = (ComboBox)sender;
            string Str1 = Cb1.SelectedItem.ToString();
            // Same lookup as the group box, but for the list-1 resource type, matched by TypeName
            // into useResourceType1.
            foreach (ResourceType model in Types)
            {
                if (model.TypeName == Str1)
                {
                    useResourceType1 = model;
                    break;
                }
            }
            if (this.listView1.Items.Count > 0)
            {
                this.GetResource1("1");
                BindDataWithPage1(1);
            }
        }
        private void comboBox5_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox Cb1 = (ComboBox)sender;
            string Str1 = Cb1.SelectedItem.ToString();
            // Sort entries are matched by substring: the selected text must contain an item's
            // field_name and an arrow, ↑ for ascending or ↓ for descending. Example: "time↓" with
            // field_name "time" becomes a descending SortObject. An entry with the name but no
            // arrow is skipped and the search continues; if nothing matches, useSort2 is
            // unchanged.
            foreach (Sort_Item item in Globals.ThisAddIn.lstSotr.sort_config.zy)
            {
                if (Str1.Contains(item.field_name))
                {
                    if (Str1.Contains("↑"))
                    {
                        useSort2 = new SortObject(item, Globals.ThisAddIn.lstSotr.sort_config.sort_value.asc);
                        break;
                    }
                    else if (Str1.Contains("↓"))
                    {
                        useSort2 = new SortObject(item, Globals.ThisAddIn.lstSotr.sort_config.sort_value.desc);
                        break;
                    }
                }
            }
            // List 2 reloads using the page number shown in toolStripLabel2, and only then is the
            // pager reset to page 1.
            if (this.listView2.Items.Count > 0)
            {
                this.GetResource2(toolStripLabel2.Text);
                BindDataWithPage2(1);
            }
        }
        private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox Cb1 = (ComboBox)sender;
            string Str1 = Cb1.SelectedItem.ToString();
            // Same arrow-based matching as the list-2 sort box, stored in useSort1 and applied to
            // list 1 with a reload from page 1.
            foreach (Sort_Item item in Globals.ThisAddIn.lstSotr.sort_config.zy)
            {
                if (Str1.Contains(item.field_name))
                {
                    if (Str1.Contains("↑"))
                    {
                        useSort1 = new SortObject(item, Globals.ThisAddIn.lstSotr.sort_config.sort_value.asc);
                        break;
                    }
                    else if (Str1.Contains("↓"))
                    {
                        useSort1 = new SortObject(item, Globals.ThisAddIn.lstSotr.sort_config.sort_value.desc);
                        break;
                    }
                }
            }
            if (this.listView1.Items.Count > 0)
            {
                this.GetResource1("1");
                BindDataWithPage1(1);
            }
        }

        private void comboBox4_SelectedIndexChanged(object sender, EventArgs e)
        {

            // The selected scheme becomes the shared current scheme and is also set as
            // xmlTree.EditionName. If no name matches, the previous _currentScheme is used for the
            // rebuild below.
            foreach (Scheme model in ThisAddIn.lstSchemes)
            {
                if (model.SchemeName == this.comboBox4.SelectedItem.ToString())
                {
                    ThisAddIn._currentScheme = model;
                    ThisAddIn.xmlTree.EditionName = model;
                    break;
                }
            }
            // addUsingTypr runs before the tree is rebuilt. The structure list for the scheme,
            // fetched with a null second argument, is then passed to InitTreeView. The first root
            // node is expanded and kept in tn, so an empty tree makes Nodes[0] throw.
            addUsingTypr(ThisAddIn._currentScheme);
            {
                List<CalteDex> lstNode2 = Globals.ThisAddIn.dataInterface.GetStructures(ThisAddIn._currentScheme, null);
                this.InitTreeView(this.treeView1, lstNode2, true);
                tn = treeView1.Nodes[0];
                tn.Expand();
            }
        }

        private void comboBox7_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox Cb1 = (ComboBox)sender;
            // Resource group for list 2, matched by type_name against the selected text; unmatched
            // text leaves _currentResourceGroup as it was.
            foreach (ResourceTypes model in Globals.ThisAddIn.lstResourceTypes.type_list)
            {
                if (model.type_name == comboBox7.SelectedItem.ToString())
                {
                    _currentResourceGroup = model;
                    break;
                }
            }
            if (this.listView2.Items.Count > 0)
            {
                this.GetResource2(toolStripLabel2.Text);
                BindDataWithPage2(1);
            }
        }
        /// <summary>
        /// 资源列表类型2变更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox6_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox Cb1 = (ComboBox)sender;
            string Str1 = Cb1.SelectedItem.ToString();
            // Type filter for list 2, matched by TypeName into useResourceType2; the reload
            // follows the same rule as the other list-2 boxes.
            foreach (ResourceType model in Types)
            {
                if (model.TypeName == Str1)
                {
                    useResourceType2 = model;
                    break;
                }
            }
            if (this.listView2.Items.Count > 0)
            {
                this.GetResource2(toolStripLabel2.Text);
                BindDataWithPage2(1);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Sets the shared DSUtillity.stopDown flag and pumps pending messages before the
            // search starts.
            DSUtillity.stopDown = true;
            Application.DoEvents();
            string showText1 = "";
            // A new keyword resets RecordCount1 to 1 and reloads page 1, but only when group, type
            // and sort have all been chosen. An unchanged keyword skips the reload and only
            // updates the history.
            if (keyword1 != textBox1.Text)
            {
                this.keyword1 = textBox1.Text;
                RecordCount1 = 1;
                if (useGroup != null && useResourceType1 != null&&useSort1!=null)
                {
                    this.GetResource1("1");
                    BindDataWithPage1(1);
                }
            }
            if (!string.IsNullOrEmpty(this.keyword1))
            {
                // A trailing space is added because TextBoxMsg stores the history as
                // space-terminated entries.
                keyword1 += " ";
                // A null history is started as an empty string so the Contains check and the loop
                // below can run.
                if (ThisAddIn.xmlTree.TextBoxMsg == null)
                {
                    ThisAddIn.xmlTree.TextBoxMsg = showText1;
                }
                // A keyword already in the history is moved to the front: its occurrences are
                // removed and it is prepended, so it appears only once.
                if (ThisAddIn.xmlTree.TextBoxMsg.Contains(this.keyword1))
                {
                    showText1 = ThisAddIn.xmlTree.TextBoxMsg.ToString().Replace(this.keyword1, "");
                    ThisAddIn.xmlTree.TextBoxMsg = this.keyword1 + ThisAddIn.xmlTree.TextBoxMsg;
                    showText1 = this.keyword1 + showText1;
                    ThisAddIn.xmlTree.TextBoxMsg = showText1;
                }
                else
                {
                    // Otherwise the spaces are counted to size the history, and Index3 records the
                    // position just after the ninth space, which is the end of the ninth entry.
                    int count1 = 0;
                    int Index3 = 0;
                    for (int j = 0; j < ThisAddIn.xmlTree.TextBoxMsg.Length; j++)
                    {
                        if (ThisAddIn.xmlTree.TextBoxMsg[j] == ' ')
                        {
                            count1++;
                        }
                        if (count1 == 9 && Index3 == 0)
                        {
                            Index3 = j + 1;
                        }
                    }

                    // The history is kept at ten entries. With nine or fewer, the keyword is
                    // simply prepended; with more, only the first nine are kept. Example: ten
                    // entries "a b c d e f g h i j " plus new "k " give "k a b c d e f g h i ".
                    if (count1 <= 9)
                    {
                        showText1 = this.keyword1 + ThisAddIn.xmlTree.TextBoxMsg.ToString();
                        ThisAddIn.xmlTree.TextBoxMsg = showText1;
                    }
                    if (count1 > 9)
                    {
                        showText1 = ThisAddIn.xmlTree.TextBoxMsg.ToString().Substring(0, Index3);
                        showText1 = this.keyword1 + showText1;
                        ThisAddIn.xmlTree.TextBoxMsg = showText1;
                    }

                }
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            DSUtillity.stopDown = true;
            Application.DoEvents();
            string showText2 = "";
            // Same search flow for list 2, but the reload needs only _currentResourceGroup and
            // uses the page number shown in toolStripLabel2.
            if (keyword2 != textBox2.Text)
            {
                this.keyword2 = textBox2.Text;
                RecordCount2 = 1;
                if (_currentResourceGroup != null)
                {
                    this.GetResource2(toolStripLabel2.Text);
                    BindDataWithPage2(1);
                }
            }
            // The keyword history is shared with the list-1 search, so both boxes feed the same
            // ten-entry TextBoxMsg.
            if (!string.IsNullOrEmpty(this.keyword2))
            {
                keyword2 += " ";
                if (ThisAddIn.xmlTree.TextBoxMsg == null)
                {
                    ThisAddIn.xmlTree.TextBoxMsg = showText2;
                }
                if (ThisAddIn.xmlTree.TextBoxMsg.Contains(this.keyword2))
                {
                    showText2 = ThisAddIn.xmlTree.TextBoxMsg.ToString().Replace(this.keyword2, "");
                    ThisAddIn.xmlTree.TextBoxMsg = this.keyword2 + ThisAddIn.xmlTree.TextBoxMsg;
                    showText2 = this.keyword2 + showText2;
                    ThisAddIn.xmlTree.TextBoxMsg = showText2;
                }
                else
                {
                    int count1 = 0;
                    int Index3 = 0;
                    for (int j = 0; j < ThisAddIn.xmlTree.TextBoxMsg.Length; j++)
                    {
                        if (ThisAddIn.xmlTree.TextBoxMsg[j] == ' ')
                        {
                            count1++;
                        }
                        if (count1 == 9 && Index3 == 0)
                        {
                            Index3 = j + 1;
                        }
                    }

                    if (count1 <= 9)
                    {
                        showText2 = this.keyword2 + ThisAddIn.xmlTree.TextBoxMsg.ToString();
                        ThisAddIn.xmlTree.TextBoxMsg = showText2;
                    }
                    if (count1 > 9)
                    {
                        showText2 = ThisAddIn.xmlTree.TextBoxMsg.ToString().Substring(0, Index3);
                        showText2 = this.keyword2 + showText2;
                        ThisAddIn.xmlTree.TextBoxMsg = showText2;
                    }

                }
            }
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {

            // Enter in the keyword box runs the same search as clicking button1; button1_Click
            // does not use the null sender and args.
            if (e.KeyCode == Keys.Return)
            {

                this.button1_Click(null, null);

            }
        }


        /// <summary>
        /// 翻页按钮事件
        /// </summary>
        /// <param name="Index1"></param>
        private void BindDataWithPage1(int Index1)
        {
            // Only records the page and refreshes the pager buttons; loading the data is left to
            // the caller's GetResource1 call.
            CurrentPage1 = Index1;
            this.SetBtnEnabled1();
        }
        /// <summary>
        /// 首页点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveFirst_Click(object sender, EventArgs e)
        {
            // IsClick guards against re-entry, because DoEvents below can dispatch another pager
            // click while this one runs. Such a click is ignored, and IsClick is restored in both
            // the success and the error path.
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    IsClick = false;
                    CurrentPage1 = 1;
                    SetBtnEnabled1();
                    labCurrentPage.Text = "1";
                    this.GetResource1(labCurrentPage.Text);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    InfoLog.write(ex.Message, true);
                    IsClick = true;
                }
            }
        }
        /// <summary>
        /// 前一页点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MovePrevious_Click(object sender, EventArgs e)
        {
            if (IsClick)
            {

                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    IsClick = false;
                    string CurPage = CurrentPage1.ToString();
                    try
                    {
                        // Steps back one page with a floor of 1, so on page 1 the list is reloaded
                        // at page 1. Errors in this step are swallowed, and the reload still runs
                        // with whatever labCurrentPage shows.
                        int CurrPageIndex = Convert.ToInt32(CurPage) - 1;
                        if (CurrPageIndex <= 0)
                        {
                            CurrPageIndex = 1;
                        }
                        CurrentPage1 = CurrPageIndex;
                        SetBtnEnabled1();
                        if (CurrentPage1 >= 1)
                        {
                            labCurrentPage.Text = Convert.ToString(CurrentPage1);
                        }
                        else
                        {
                            labCurrentPage.Text = "1";
                        }
                    }
                    catch (Exception)
                    {

                    }

                    this.GetResource1(labCurrentPage.Text);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    InfoLog.write(ex.Message, true);
                    IsClick = true;
                }
            }
        }
        /// <summary>
        /// 下一页点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveNext_Click(object sender, EventArgs e)
        {


            if (IsClick)
            {

                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    IsClick = false;
                    string CurPage = CurrentPage1.ToString();
                    try
                    {
                        // Steps forward, clamped to RecordCount1 as the last page number. Example:
                        // on page 5 of 5, index 6 becomes 5 and page 5 is reloaded.
                        int CurrPageIndex = Convert.ToInt32(CurPage) + 1;
                        if (CurrPageIndex >= RecordCount1)
                        {
                            CurrPageIndex = RecordCount1;
                        }
                        CurrentPage1 = CurrPageIndex;
                        SetBtnEnabled1();
                        if (CurrentPage1 <= RecordCount1)
                        {
                            labCurrentPage.Text = Convert.ToString(CurrentPage1);
                        }
                        else
                        {
                            labCurrentPage.Text = Convert.ToString(RecordCount1);
                        }
                    }
                    catch (Exception)
                    {

                    }

                    this.GetResource1(labCurrentPage.Text);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    InfoLog.write(ex.Message, true);
                    IsClick = true;
                }
            }
        }

        /// <summary>
        /// 最后一页点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveLast_Click(object sender, EventArgs e)
        {

            if (IsClick)
            {

                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    IsClick = false;
                    // Jumps to RecordCount1, which the pager treats as the total page count.
                    CurrentPage1 = RecordCount1;
                    SetBtnEnabled1();
                    labCurrentPage.Text = RecordCount1.ToString();

                    this.GetResource1(labCurrentPage.Text);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    InfoLog.write(ex.Message, true);
                    IsClick = true;
                }
            }
        }

        /// <summary>
        /// 转到
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gotoButton_Click(object sender, EventArgs e)
        {

            if (IsClick)
            {

                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    IsClick = false;
                    string PageNo = gotoTextBox.Text;
                    int CurPage = CurrentPage1;
                    // Empty input or "0" goes to page 1, and other numbers are capped at
                    // RecordCount1. Text that is not a number makes Convert.ToInt32 throw; the
                    // error is logged, IsClick is restored and the current page stays as it was.
                    if (string.IsNullOrEmpty(PageNo) || (PageNo == "0"))
                    {
                        CurPage = 1;
                        labCurrentPage.Text = "1";
                    }
                    else
                    {
                        CurPage = Convert.ToInt32(PageNo);
                        if (CurPage > RecordCount1)
                        {
                            CurPage = RecordCount1;
                        }
                    }

                    SetBtnEnabled1();
                    CurrentPage1 = CurPage;
                    labCurrentPage.Text = Convert.ToString(CurrentPage1);

                    // The text box is rewritten with the page actually shown, so an entry of 99 on
                    // a 5-page list reads 5.
                    gotoTextBox.Text = labCurrentPage.Text;
                    SetBtnEnabled1();
                    this.GetResource1(labCurrentPage.Text);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    InfoLog.write(ex.Message, true);
                    IsClick = true;
                }
            }
            else
            {
                // While another page change is running, the click only sets the page label to the
                // last page number and loads nothing.
                labCurrentPage.Text = RecordCount1.ToString();
            }

        }

        private void gotoTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the page box acts as a click on gotoButton.
            if (e.KeyCode == Keys.Return)
            {
                this.gotoButton_Click(null, null);
            }
        }

        private void toolStripTextBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            string patter = @"^[0-9]*$";
            // Only digit keys get through: a key is marked handled unless it matches the
            // digits-only pattern. Backspace (char 8) is then let through as well, so the entry
            // can still be edited.
            e.Handled = !System.Text.RegularExpressions.Regex.IsMatch(e.KeyChar.ToString(), patter);

            //允许输入删除键 

            if (e.KeyChar == (char)8)
            {

                if (!e.KeyChar.ToString().Equals("（"))
                {
                    e.Handled = false;
                }

            }


        }

        /// <summary>
        /// 设置翻页按钮显示
        /// </summary>
        public void SetBtnEnabled1()
        {
            // RecordCount1 is shown as the page total, and zero is displayed as "/ 1" so an empty
            // list still reads as one page.
            labTotlaPage.Text = "/ " + (RecordCount1 == 0 ? 1 : RecordCount1).ToString();
            labCurrentPage.Text = CurrentPage1.ToString();

            // Button states follow the position: with at most one page all are off, and on page 1
            // only First and Previous are off. Between the first and last pages all are on, and on
            // the last page Next and Last are off. A CurrentPage1 outside 1..RecordCount1 matches
            // no case and leaves the buttons as they were.
            if ((RecordCount1 == 0) || (RecordCount1 == 1))
            {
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
            else if ((CurrentPage1 > 1) && (CurrentPage1 < RecordCount1))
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

        private void BindDataWithPage2(int Index1)
        {
            // List-2 counterpart of BindDataWithPage1: stores the page and refreshes the list-2
            // pager buttons.
            CurrentPage2 = Index1;
            this.SetBtnEnabled2();
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // First-page button for list 2, using the same IsClick guard and stopDown flag as the
            // list-1 pager.
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    IsClick = false;
                    CurrentPage2 = 1;
                    SetBtnEnabled2();
                    toolStripLabel2.Text = "1";
                    this.GetResource2(toolStripLabel2.Text);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    InfoLog.write(ex.Message, true);
                    IsClick = true;
                }
            }
        }
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            if (IsClick)
            {

                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    IsClick = false;
                    string CurPage = CurrentPage2.ToString();
                    try
                    {
                        // Previous page for list 2 with a floor of 1; errors here are swallowed,
                        // and the reload uses toolStripLabel2.
                        int CurrPageIndex = Convert.ToInt32(CurPage) - 1;
                        if (CurrPageIndex <= 0)
                        {
                            CurrPageIndex = 1;
                        }
                        CurrentPage2 = CurrPageIndex;
                        SetBtnEnabled2();
                        if (CurrentPage2 >= 1)
                        {
                            toolStripLabel2.Text = Convert.ToString(CurrentPage2);
                        }
                        else
                        {
                            toolStripLabel2.Text = "1";
                        }
                    }
                    catch (Exception)
                    {

                    }

                    this.GetResource2(toolStripLabel2.Text);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    InfoLog.write(ex.Message, true);
                    IsClick = true;
                }
            }
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {


            if (IsClick)
            {

                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    IsClick = false;
                    string CurPage = CurrentPage2.ToString();
                    try
                    {
                        // Next page for list 2, clamped to RecordCount2. Example: page 3 of 3
                        // stays 3 and is reloaded.
                        int CurrPageIndex = Convert.ToInt32(CurPage) + 1;
                        if (CurrPageIndex >= RecordCount2)
                        {
                            CurrPageIndex = RecordCount2;
                        }
                        CurrentPage2 = CurrPageIndex;
                        SetBtnEnabled2();
                        if (CurrentPage2 <= RecordCount2)
                        {
                            toolStripLabel2.Text = Convert.ToString(CurrentPage2);
                        }
                        else
                        {
                            toolStripLabel2.Text = Convert.ToString(RecordCount2);
                        }
                    }
                    catch (Exception)
                    {

                    }

                    this.GetResource2(toolStripLabel2.Text);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    InfoLog.write(ex.Message, true);
                    IsClick = true;
                }
            }
        }
    }
}
