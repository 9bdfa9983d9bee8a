/*
 * Sets up ribbon groups and opens toolbox resources, mostly by loading them on a worker thread
 * while a loading form is shown. The ribbon thread handles a toggle-button click and starts
 * LoadingShowTool with the user control, the form and the button's StructsObject. That thread
 * looks up the scheme and resource record, either online or from the SQLite cache depending on
 * isCacheFlag. It then works out a local path under cloudMaterialPath, downloads the file if it is
 * missing or stale, closes the form and opens the resource. The threadflag gate, lastBtn and the
 * load form field are shared between the two threads, and threadflag must be set back to true on
 * every exit or later clicks are refused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.Office.Tools.Ribbon;
using System.Windows.Forms;
using Timer = System.Timers.Timer;
using CloudConfigInforLibrary.Model;
using SolroRa.Interface;
using SolroRa.Utillity;
using SolroRa.Views;
using SolroRa.Model;

namespace SolroRa
{
    public partial class RibbonMain
    {
        #region 加载页上工具条事件

        //初始化打开备课包组
        private void initialYBK(ProductBean person, RibbonGroup group)
        {
            RibbonGroup structGroup = group; //工具类
            // The group tag marks it as always shown, with group type "eduoffice_bkk", for the
            // given product.
            structGroup.Tag = new StructsObject { ProductName = person.ProductName, ShowAlways = true, GroupType = "eduoffice_bkk" };

            // Each control gets its own ResourceAndTestBtnTagObj instance carrying the product
            // name and scheme id.
            foreach (RibbonControl button in structGroup.Items)//遍历该组包含的每个控件
            {
                ResourceAndTestBtnTagObj tagObj = new ResourceAndTestBtnTagObj();
                tagObj.TagLabel = person.ProductName;
                tagObj.SchemId = person.SchemeId;
                button.Tag = tagObj;
            }
        }

        /// <summary>
        /// 初始化云保存        
        /// </summary>
        /// <param name="person"></param>
        /// <param name="group"></param>
        private void initialYSC(ProductBean person, RibbonGroup group)
        {
            // The group and button are built and tagged here, and the group is added to the tab
            // that holds the given group.
            RibbonGroup structGroup = this.Factory.CreateRibbonGroup();
            structGroup.Tag = new StructsObject { ProductName = person.ProductName, ShowAlways = true, GroupType = "eduoffice_zxbj" };
            structGroup.Label = "在线编辑";
            ResourceAndTestBtnTagObj tagObj = new ResourceAndTestBtnTagObj();
            // The toggle button's click is wired to UpBranetecBtn_Click. Its tag carries the same
            // product name and scheme id that initialYBK puts on each control.
            RibbonToggleButton UpBranetecbtn = this.Factory.CreateRibbonToggleButton();
            UpBranetecbtn.Image = global::SolroRa.Properties.Resources.resourceupload;
            UpBranetecbtn.Label = "云保存";
            UpBranetecbtn.ShowImage = true;
            UpBranetecbtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            UpBranetecbtn.Click += new RibbonControlEventHandler(this.UpBranetecBtn_Click);
            tagObj.TagLabel = person.ProductName;
            tagObj.SchemId = person.SchemeId;
            UpBranetecbtn.Tag = tagObj;
            structGroup.Items.Add(UpBranetecbtn);
            ((RibbonTab)group.Parent).Groups.Add(structGroup);
        }
        #endregion

        #region 工具箱图库控件
        /// <summary>
        /// 工具箱图库控件加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void structsBtnGalShapes_ItemsLoading(object sender, RibbonControlEventArgs e)
        {
            RibbonGallery btnGal = (RibbonGallery)sender;
            // Items are built only while the gallery is empty, so opening the gallery again does
            // not add duplicates.
            if (btnGal.Items.Count == 0)
            {
                IList<RibbonDropDownItem> btnGalItems = btnGal.Items;
                // The gallery's Tag must hold an ArrayList of StructsObject; any other tag makes
                // this cast throw.
                ArrayList structsList = (ArrayList)btnGal.Tag;
                foreach (StructsObject structsObj in structsList)
                {
                    RibbonDropDownItem item2 = makeRibbonDropDownItem(structsObj.Structure_name, global::SolroRa.Properties.Resources.flag);
                    // The StructsObject is kept on the item so the click handler can read its
                    // structure id, name and product.
                    item2.Tag = structsObj;
                    btnGalItems.Add(item2);
                }
            }
        }
        /// <summary>
        /// 工具箱图库控件单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void structsBtnGalShapes_Click(object sender, RibbonControlEventArgs e)
        {
            RibbonGallery btnGal = (RibbonGallery)sender;
            // With no selected item the click does nothing.
            RibbonDropDownItem item2 = btnGal.SelectedItem;
            if (item2 != null)
            {
                object objs = item2.Tag;
                StructsObject structObj = (StructsObject)objs;

                RibbonToggleButton item = sender as RibbonToggleButton;
                // A previously active toggle button that is a different control is unchecked and
                // relaid out.
                if (lastBtn != null && lastBtn != sender)
                {
                    lastBtn.Checked = false;
                    lastBtn.ResumeLayout();
                    lastBtn.PerformLayout();
                }
                if (lastBtn == sender)
                {
                    item.Checked = true;
                }
                try
                {
                    // removeCustomPanes only sets _changePanel, and any exception from it is
                    // ignored.
                    removeCustomPanes();
                }
                catch { }
                try
                {
                    // The pane is requested under the key "gongju" with the structure name
                    // prefixed by "-".
                    getToolPane("gongju", "-" + structObj.Structure_name.Trim());
                    subjectControl.UseWaitCursor = true;
                    if (subjectControl != null)
                    {
                        // InitPage runs on subjectControl's UI thread through Invoke, with the
                        // trimmed structure id, structure name and product name in that order.
                        subjectControl.Invoke(subjectControl.InitPage, new object[] { structObj.Structure_id.Trim(), structObj.Structure_name.Trim(), structObj.ProductName.Trim() });
                    }
                    myTaskPane.Visible = true;
                    subjectControl.UseWaitCursor = false;
                }
                catch
                {
                    // On any failure the wait cursor is cleared so the pane is not left busy.
                    subjectControl.UseWaitCursor = false;
                }
            }
        }
        /// <summary>
        /// 工具箱按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ShowToolFunction(object sender, RibbonControlEventArgs e)
        {
            // A false threadflag means a load is still running. The click then only fixes the
            // button's check state, hands SubjectToolUserControl.proc to DSUtillity.HandleProcess
            // when it is set, and returns.
            if (threadflag == false)
            {
                try
                {
                    RibbonToggleButton item = sender as RibbonToggleButton;
                    if (lastBtn != null && item != lastBtn)
                    {
                        // Clicking a button other than the active one leaves it unchecked, so the
                        // active button stays the only checked one while loading.
                        item.Checked = false;
                    }
                    else
                    {
                        item.Checked = true;
                    }
                    
                    if (SubjectToolUserControl.proc != null)
                    {
                        DSUtillity.HandleProcess(SubjectToolUserControl.proc);
                    }
                }
                catch { }
                return;
            }
            else
            {
                // Clearing the gate here blocks re-entry until LoadingShowTool, the refused-tool
                // branch or the catch below sets it back.
                threadflag = false;
            }
            InfoLog.write("ShowToolFunction 进入弹出工具事件", true);
            //先取消上一次选择的按钮选中状态,在选中当前按钮
            RibbonToggleButton item1 = sender as RibbonToggleButton;
            // The previous button is unchecked before the new one is marked, keeping a single
            // checked tool button.
            if (lastBtn != null && item1 != lastBtn)
            {
                lastBtn.Checked = false;
                lastBtn.ResumeLayout();
                lastBtn.PerformLayout();
            }
            if (lastBtn == item1)
            {
                item1.Checked = true;
            }
            try
            {
                removeCustomPanes();
            }
            catch
            {
                // If clearing panes fails, the gate is reopened so the next click is not refused.
                threadflag = true;
            }
            try
            {
                // lastBtn is updated before the load starts, and again in the catch below, so the
                // next click compares against this button.
                lastBtn = item1;//将当前点击的按钮保存到临时变量中
                try
                {
                    //如果当前pane没有隐藏,则将其隐藏
                    if (myTaskPane != null && myTaskPane.Visible == true)
                    {
                        // Owner 0 selects the Word window; any other value uses the PowerPoint
                        // window. There a pane is matched by its control's Tag holding the window.
                        if (Globals.ThisAddIn.Owner == 0)
                        {
                            if (myTaskPane.Window == Globals.ThisAddIn.WordApplication.ActiveWindow)
                            {
                                myTaskPane.Visible = false;
                            }
                        }
                        else
                        {
                            if (myTaskPane.Control.Tag == Globals.ThisAddIn.PptApplication.ActiveWindow)
                            {
                                myTaskPane.Visible = false;
                            }
                        }
                    }
                }
                catch { }

                RibbonToggleButton btn = sender as RibbonToggleButton;
                btn.Checked = true;
                object objs = btn.Tag;
                // Here the button's tag must be a StructsObject; its CloudFlag is copied into
                // cloudDownFlag.
                StructsObject structsObj = (StructsObject)objs;
                cloudDownFlag = structsObj.CloudFlag;
                SubjectToolUserControl user = new SubjectToolUserControl(1);
                load = new Loading();
                load.loadingCircle1.Active = true;
                // Pending UI messages are pumped before the check so the ribbon stays responsive.
                Application.DoEvents();
                // RibbonButtonGaveMsg, given the button's description, decides whether the tool
                // may load. When it refuses, the form is disposed and the gate reopened.
                if (user.RibbonButtonGaveMsg(item1.Description) == true)
                {
                    // The array order must match the casts in LoadingShowTool: index 0 is the user
                    // control, index 1 the loading form, index 2 the StructsObject.
                    object[] objss = new object[3];
                    objss[0] = user;
                    objss[1] = load;
                    objss[2] = structsObj;
                    Thread th = new Thread(new ParameterizedThreadStart(LoadingShowTool));//开启加载线程

                    // The worker is started before the form is shown. Show is modeless, so this
                    // handler returns, and the worker closes the form later through closeLoding.
                    th.Start(objss);
                    if (Globals.ThisAddIn.Owner == 0)
                    {
                        if (load != null)
                            load.Show(Globals.ThisAddIn.WordApplication.ActiveWindow as IWin32Window);
                    }
                    else
                    {
                        if (load != null)
                            load.Show(Globals.ThisAddIn.PptApplication.ActiveWindow as IWin32Window);
                    }
                }
                else
                {
                    load.Dispose();
                    threadflag = true;
                }
            }
            catch (Exception ex)
            {
                lastBtn = item1;//将当前点击的按钮保存到临时变量中
                InfoLog.write("ShowToolFunction 进入弹出工具事件异常：" + ex.Message, true);
                threadflag = true;
            }
        }

        public void LoadingShowTool(Object objs)
        {
            Object[] obj = (Object[])objs;
            StructsObject structsObj = (StructsObject)obj[2];

            SubjectToolUserControl user = (SubjectToolUserControl)obj[0];
            Loading load1 = (Loading)obj[1];
            // The close delegate is created once and reused on every later load.
            if (closeLoding == null)
            {
                closeLoding = new CloseShowLoading(CloseShowLoadingFunction);//回调一个委托实例，用于关闭正在加载界面
            }
            try
            {
                // Online mode fetches schemes for the current subject; cache mode reads them from
                // SQLite by the tool's Scheme_id.
                if (!isCacheFlag)
                {
                    ThisAddIn.lstSchemes = Globals.ThisAddIn.dataInterface.GetSchemesTang(ThisAddIn._currentSubject, "1", "1");//获取当前学科下的所有教材版本
                }
                else
                {
                    ThisAddIn.lstSchemes = sqllite_bll.GetSchemesTang(structsObj.Scheme_id);
                }
                // Only the first scheme and the first resource record are used. An empty list
                // throws, and the catch at the end logs it, closes the form and reopens the gate.
                Scheme sapi = ThisAddIn.lstSchemes[0];
                ZY_List list = null;
                if (!isCacheFlag)
                {
                    list = GetWebMessage.Tool_PrepareClass(structsObj.Structure_id, "1", "0", sapi.SchemeId);
                }
                else
                {
                    list = sqllite_bll.Tool_PrepareClass(structsObj.Structure_id, "1", "0", sapi.SchemeId);
                }
                ZY zy = list.list[0];

                string respath;
                string zippage = "";
                string path = cloudMaterialPath;
                string urlPath = DSUtillity.GetServiceMaterialPath();
                if (ThisAddIn.ResUseRecord.Equals("true"))//保存教学资源使用记录
                {
                    try
                    {
                        DSUtillity.SaveResUseRecord(zy.resource_title, zy.parent_structure_name, tmpTab.Label);//保存教学资源使用记录
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write(ex.Message, true);
                    }
                }
                // Path layout under path P for file_id "ab1234" and format "pdf" gives
                // P\ab\ab1234\ab1234.pdf. Archives with material type "102" instead use the title:
                // the download target is P\ab\ab1234\title.zip. The opened file is
                // P\ab\ab1234\title\title.exe if it exists, otherwise P\ab\ab1234\title.exe.
                if (zy.resource_format.Equals("zip") || zy.resource_format.Equals("rar") || zy.resource_format.Equals("7z"))
                {
                    if (zy.material_type.Equals("102"))
                    {
                        // A file_id shorter than two characters makes Substring throw, which ends
                        // in the catch below.
                        zippage = path + "\\" + zy.file_id.Substring(0, 2) + "\\" + zy.file_id + "\\" + zy.resource_title + ".zip";
                        string exepage1 = path + "\\" + zy.file_id.Substring(0, 2) + "\\" + zy.file_id + "\\" + zy.resource_title + ".exe";
                        string exepage2 = path + "\\" + zy.file_id.Substring(0, 2) + "\\" + zy.file_id + "\\" + zy.resource_title + "\\" + zy.resource_title + ".exe";

                        if (!System.IO.File.Exists(exepage2))
                        {
                            respath = exepage1;
                        }
                        else
                        {
                            respath = exepage2;
                        }
                    }
                    else
                    {
                        respath = path + "\\" + zy.file_id.Substring(0, 2) + "\\" + zy.file_id + "\\" + zy.file_id + "." + zy.resource_format;
                    }
                }
                else
                {
                    respath = path + "\\" + zy.file_id.Substring(0, 2) + "\\" + zy.file_id + "\\" + zy.file_id + "." + zy.resource_format;
                }

                // The title and id from the resource record are part of these paths. So both the
                // resource path and any archive path are checked with IsInsideFolder against path,
                // and a failure throws into the catch.
                if (!IsInsideFolder(path, respath) || (zippage.Length > 0 && !IsInsideFolder(path, zippage)))
                {
                    throw new InvalidOperationException("资源路径无效：" + respath);
                }

                // In cache mode a missing local file is reported and the load ends without any
                // download. The gate is reopened and the form closed before returning.
                if (isCacheFlag && !System.IO.File.Exists(respath))
                {
                    MessageBox.Show("单击当前工具并没有使用缓存记录！", "提示");
                    threadflag = true;
                    closeLoding(string.Empty, user, load1);
                    return;
                }

                //获取文件下载地址
                string getshowtoolurl = urlPath + zy.file_id.Substring(0, 2) + "/" + zy.file_id + "." + zy.resource_format
                    + "?flag=download";
                FileInfo fl = new FileInfo(respath);
                // A download happens when the file is absent or its last write time is earlier
                // than the record's create_time; CompareTo returns -1 for earlier.
                if (!System.IO.File.Exists(respath) || (System.IO.File.Exists(respath)
                    && (fl.LastWriteTime.CompareTo(Convert.ToDateTime(zy.create_time)) == -1)))//第一次下载或者其中压缩文件有更新
                {
                    // Only a zip with material type "102" downloads to the archive path; every
                    // other case downloads straight to respath.
                    if (zy.resource_format.Equals("zip") && zy.material_type.Equals("102"))
                    {

                        if (!user.UpdateDownFileInfoToUser(zippage, getshowtoolurl, zy, load1))
                        {
                            InfoLog.write("下载路径：" + getshowtoolurl, true);
                            MessageBox.Show("错误代码RM003：下载资源失败，详细信息请参考日志！", "提示");
                            Application.DoEvents();
                            closeLoding(string.Empty, user, load1);
                        }
                        else
                        {
                            // The loading form is closed before useResource opens the file.
                            Application.DoEvents();
                            closeLoding(string.Empty, user, load1);
                            user.useResource(respath, zy);
                        }
                    }
                    else if (!user.UpdateDownFileInfoToUser(respath, getshowtoolurl, zy, load1))
                    {
                        InfoLog.write("下载路径：" + getshowtoolurl, true);
                        MessageBox.Show("错误代码RM004：下载资源失败，详细信息请参考日志！", "提示");
                        Application.DoEvents();
                        closeLoding(string.Empty, user, load1);
                    }
                    else
                    {
                        Application.DoEvents();
                        closeLoding(string.Empty, user, load1);
                        user.useResource(respath, zy);
                    }
                }
                else //如果有文件判断文件更新时间
                {
                    // A file that is present and not older by write time is still compared by
                    // creation time. If it was created before create_time it is deleted and
                    // downloaded again.
                    DateTime dt = Convert.ToDateTime(zy.create_time);
                    DateTime dt2 = System.IO.File.GetCreationTime(respath);
                    if (DateTime.Compare(dt2, dt) < 0)
                    {
                        System.IO.File.Delete(respath);
                        if (zy.resource_format.Equals("zip") && zy.material_type.Equals("102"))
                        {
                            if (!user.UpdateDownFileInfoToUser(zippage, getshowtoolurl, zy, load1))
                            {
                                InfoLog.write("下载路径：" + getshowtoolurl, true);
                                MessageBox.Show("错误代码RM003：下载资源失败，详细信息请参见日志！", "提示");
                                Application.DoEvents();
                                closeLoding(string.Empty, user, load1);
                            }
                        }
                        else if (!user.UpdateDownFileInfoToUser(respath, getshowtoolurl, zy, load1))
                        {
                            InfoLog.write("下载路径：" + getshowtoolurl, true);
                            MessageBox.Show("错误代码RM004：下载资源失败，详细信息请参见日志！", "提示");
                            Application.DoEvents();
                            closeLoding(string.Empty, user, load1);
                        }
                    }
                    // After any refresh, the form is closed and the resource at respath is opened.
                    Application.DoEvents();
                    closeLoding(string.Empty, user, load1);
                    user.useResource(respath, zy);
                }
                // Reopening the gate here lets the next tool click start a new load.
                threadflag = true;
            }
            catch (Exception ex)
            {
                // Every exception reopens the gate and closes the form, so a failed load does not
                // block later clicks.
                threadflag = true;
                closeLoding(string.Empty, user, load1);
                InfoLog.write("ShowToolFunction 异常：" + ex.Message, true);
            }
        }

        public bool CheckShowToolResource(string respath, string file_id, Object objj, SubjectToolUserControl user, Loading load1)
        {
            // The result is true only when respath exists.
            bool flag = false;
            if (System.IO.File.Exists(respath))
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
            if (!flag)
            {
                InfoLog.write("UserControl1类 useResource 没有检测到改文件在所述文件夹下", true);
                // The null check is on the load field, but closing goes through closeLoding, which
                // acts on that field.
                if (load != null)
                {
                    closeLoding(string.Empty, user, load1);
                }
                // On Yes, a new loading form is shown on its own thread and LoadingShowTool runs
                // again on the calling thread with the same argument array. The method still
                // returns false.
                if (MessageBox.Show("错误代码RM005：资源下载失败，是否需要重新下载?", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    //文件需要重新下载
                    Thread th = new Thread(new ThreadStart(ShowDialogLoading));
                    Loading oldLoad = load;
                    th.Start();
                    // Waits until the thread has put its new form into load, so the retry closes that one.
                    while (th.IsAlive && (load == oldLoad || load == null || !load.IsHandleCreated))
                    {
                        Thread.Sleep(10);
                    }
                    LoadingShowTool(objj);
                }
            }
            return flag;
        }

        #endregion
        #region 个人信息界面
        /// <summary>
        /// The parameter list matches the calls in LoadingShowTool, so one delegate type serves
        /// both the callback field and the Invoke marshalling.
        /// </summary>
        private delegate void CloseShowLoading(string info, SubjectToolUserControl user1, Loading load1);

        /// <summary>
        /// The body acts on the load field as it stands at the call; info, user1 and load1 only
        /// travel through the marshalled call.
        /// </summary>
        public void CloseShowLoadingFunction(string info, SubjectToolUserControl user1, Loading load1)
        {
            // Called from a worker thread, the call is sent to the thread that created the form,
            // and the method returns after it has run there.
            if (load.InvokeRequired)
            {
                load.Invoke(new CloseShowLoading(CloseShowLoadingFunction), new object[] { info, user1, load1 });
                return;
            }
            if (load != null)
            {
                load.Close();
                load.Dispose();
            }
        }

        /// <summary>
        /// Runs on its own thread. ShowDialog blocks that thread in the form's message loop until
        /// the form is closed, which is why closing must go through Invoke.
        /// </summary>
        public void ShowDialogLoading()
        {
            // The new form replaces the load field, which is what CheckShowToolResource waits for
            // before retrying.
            load = new Loading();
            load.loadingCircle1.Active = true;
            System.Windows.Forms.Application.DoEvents();
            if (Globals.ThisAddIn.Owner == 0)
                load.ShowDialog(Globals.ThisAddIn.WordApplication.ActiveWindow as IWin32Window);
            else
                load.ShowDialog(Globals.ThisAddIn.PptApplication.ActiveWindow as IWin32Window);
        }


        /// <summary>
        /// 移除列表中除了自身外的元素，用于更新状态
        /// </summary>
        public void removePaneList(Microsoft.Office.Tools.CustomTaskPane tempPane)
        {
            // Only panes on the active window are considered: Word panes by their Window,
            // PowerPoint panes by their control's Tag. Each one except tempPane is removed from
            // the add-in's CustomTaskPanes, and panelist itself is left as it is.
            foreach (Microsoft.Office.Tools.CustomTaskPane ctp in panelist)
            {
                if (Globals.ThisAddIn.Owner == 0)
                {
                    if (ctp.Window == Globals.ThisAddIn.WordApplication.ActiveWindow)
                    {
                        if (ctp != tempPane)
                        {
                            Globals.ThisAddIn.CustomTaskPanes.Remove(ctp);
                        }
                    }
                }
                else
                {
                    if (ctp.Control.Tag == Globals.ThisAddIn.PptApplication.ActiveWindow)
                    {
                        if (ctp != tempPane)
                        {
                            Globals.ThisAddIn.CustomTaskPanes.Remove(ctp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 标记当前panel已改变
        /// </summary>
        private void removeCustomPanes()
        {
            // No pane is removed here; the flag is left for code that checks _changePanel.
            _changePanel = true;

        }

        /// <summary>
        /// Uses the System.Timers Elapsed signature, so it runs on a thread-pool thread. Any
        /// exception is logged rather than raised from the timer.
        /// </summary>
        public void checkLicenseFlagTimer(object source, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                InfoLog.write("进入timer", true);
                // When userCtrl reports CloudFlagControlLabel, the handler returns early after
                // logging; otherwise the body ends without further work.
                if (userCtrl != null && userCtrl.CloudFlagControlLabel == true)//在方块体中点用过退出登录的，返回时不显示未连接---主要是云版本存在，因此只能通过这种方式实现
                {
                    InfoLog.write("为云版本 不显示未连接", true);
                    return;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("timer异常：" + ex.Message, true);
            }

        }

        public delegate void ChangeToolStripStatusLabel(string info);

        //改变label状态
        private void ChangeLabelState(int a)
        {
            // The number is passed on as text to ChangeSatausLabel.
            ChangeSatausLabel(a.ToString());
        }

        //改变tool里label状态
        private void DelChangeToolStripStatusLabel(string info)
        {
            // Label changes are marshalled to userCtrl's UI thread before the text is parsed.
            if (userCtrl.InvokeRequired)
            {
                userCtrl.Invoke(new ChangeToolStripStatusLabel(DelChangeToolStripStatusLabel), new object[] { info });
                return;
            }
            // Text that is not an integer throws a FormatException here.
            int s = Convert.ToInt32(info);
            // Values above 3 show "未连接" in red and 0 shows "已连接" in green; 1 to 3 leave the label
            // unchanged. For example, "5" turns it red.
            if (s > 3 && userCtrl != null)
            {
                userCtrl.toolStripStatusLabel3.Text = "未连接";
                userCtrl.toolStripStatusLabel3.ForeColor = System.Drawing.Color.Red;
            }

            if (s == 0 && userCtrl != null)
            {
                userCtrl.toolStripStatusLabel3.Text = "已连接";
                userCtrl.toolStripStatusLabel3.ForeColor = System.Drawing.Color.Green;
            }
        }

        #endregion
    }
}
