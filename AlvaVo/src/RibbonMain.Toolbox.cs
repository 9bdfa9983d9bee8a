/*
 * Builds the resource-tool parts of the ribbon and runs the flow that opens a tool resource in a
 * Word or PowerPoint host, where Globals.ThisAddIn.Owner 0 selects Word and other values mostly
 * select PowerPoint. A toggle click in ShowToolFunction reads the StructsObject in the button Tag
 * and shows a Loading form. It then starts LoadingShowTool on a worker thread, which resolves a
 * cache path under cloudMaterialPath, downloads the file when it is missing or stale, closes the
 * form and passes the file to SubjectToolUserControl.useResource. The threadflag field lets only
 * one load run at a time; lastBtn, load, closeLoding and myTaskPane are shared across these
 * handlers and threads.
 */
using Microsoft.Office.Tools.Ribbon;
using System;
using System.Collections.Generic;
using System.Collections;

using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualStudio.Tools.Office;
using AlvaVo.Model;
using AlvaVo.Utillity;
using AlvaVo.Views;
using Microsoft.Office.Tools;
using System.Threading;
using CloudConfigInforLibrary.Model;
using CloudConfigInforLibrary;
using AlvaVo.Interface;
using System.Timers;

namespace AlvaVo
{
    public partial class RibbonMain : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Reuses the passed group: it tags the group with a StructsObject of type "eduoffice_bkk"
        /// that stays shown, and gives each control already in it a ResourceAndTestBtnTagObj
        /// holding the product's name and scheme id.
        /// </summary>
        private void initialYBK(ProductBean person, RibbonGroup group)
        {
            RibbonGroup tempGroup = group;
            StructsObject tt = new StructsObject()
            {
                ProductName = person.ProductName,
                ShowAlways = true,
                GroupType = "eduoffice_bkk"
            };            
            tempGroup.Tag = tt;
            foreach (RibbonControl control in tempGroup.Items)
            {
                // Each control gets its own tag object, so changing one control's tag leaves the
                // others alone.
                control.Tag = new ResourceAndTestBtnTagObj()
                {
                    TagLabel =  person.ProductName,
                    SchemId = person.SchemeId
                };
            }
        }
        /// <summary>
        /// The toggle's Tag carries the product name and scheme id that UpBranetecBtn_Click reads.
        /// </summary>
        private void initialYSC(ProductBean person, RibbonGroup group)
        {
            
            // A new group is built here; the passed group only supplies the tab that the new group
            // is added to.
            RibbonGroup tempGroup = this.Factory.CreateRibbonGroup();
            StructsObject tt = new StructsObject()
            {
                ProductName = person.ProductName,
                ShowAlways = true,
                GroupType = "eduoffice_zxbj"
            };
            tempGroup.Tag = tt;
            tempGroup.Label = "在线编辑";
            ResourceAndTestBtnTagObj tagObj = new ResourceAndTestBtnTagObj();

            RibbonToggleButton btn = this.Factory.CreateRibbonToggleButton();
            btn.Image = Properties.Resources.resourceupload;
            btn.Label = "云保存";
            btn.ShowImage = true;
            btn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            // Each call adds a fresh handler to a fresh button, so calling this twice gives two
            // groups rather than two handlers on one button.
            btn.Click += new RibbonControlEventHandler(this.UpBranetecBtn_Click);
            tagObj.TagLabel = person.ProductName;
            tagObj.SchemId = person.SchemeId;
            btn.Tag = tagObj;
            // The next line casts group.Parent to RibbonTab, so the passed group must already sit
            // on a tab or an InvalidCastException is thrown.
            tempGroup.Items.Add(btn);
            ((RibbonTab)group.Parent).Groups.Add(tempGroup);
        }

        #region structsBtnGal_ItemsLoading,结构按钮加载动态数据加载，改版本仅用于数学物理
        /// <summary>
        /// structsBtnGal_ItemsLoading,结构按钮加载动态数据加载，改版本仅用于数学物理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void structsBtnGalShapes_ItemsLoading(object sender, RibbonControlEventArgs e)
        {
            //构建数据
            RibbonGallery btn = (RibbonGallery)sender;
            // The gallery is filled only while it is empty, so the first ItemsLoading builds the
            // list and later openings reuse the same items.
            if (btn.Items.Count == 0)
            {
                //根据结构体的信息取得页面的信息                
                IList<RibbonDropDownItem> menu = btn.Items;
                // The gallery Tag must hold an ArrayList whose entries are all StructsObject; any
                // other type throws an InvalidCastException out of this handler.
                ArrayList stlist = (ArrayList)btn.Tag;
                foreach (StructsObject st in stlist)
                {
                    RibbonDropDownItem shape1 = makeRibbonDropDownItem(st.Structure_name, Properties.Resources.flag);
                    // The item keeps its StructsObject so that structsBtnGalShapes_Click can read
                    // the structure id, name and product back from SelectedItem.Tag.
                    shape1.Tag = st;
                    menu.Add(shape1);
                }
            }
        }
        #endregion
        #region structsBtnGal_Click事件 触发结构下级工具列表
        /// <summary>
        /// Opens the tool pane for the gallery item the user picked, and does nothing when no item
        /// is selected.
        /// </summary>
        public void structsBtnGalShapes_Click(object sender, RibbonControlEventArgs e)
        {
            RibbonGallery btn = (RibbonGallery)sender;
            /// <summary>
            /// 下级工具列表
            /// </summary>
            RibbonDropDownItem selectedItem = btn.SelectedItem;
            /// <summary>
            ///按键所存放的结构体            
            /// </summary>
            if (selectedItem != null)
            {
                object objSelectedItem = (object)selectedItem.Tag;
                // The item Tag is expected to be the StructsObject that
                // structsBtnGalShapes_ItemsLoading stored.
                StructsObject objSelectStruct = (StructsObject)objSelectedItem;                

                RibbonToggleButton _btn = sender as RibbonToggleButton;
                // Unchecks the previously pressed toggle whenever one is recorded and it is not
                // this sender, and refreshes its layout so the ribbon redraws it.
                if (lastBtn != null && _btn != lastBtn)
                {
                    lastBtn.Checked = false;//判断是否重复点击
                    lastBtn.ResumeLayout();
                    lastBtn.PerformLayout();
                }
                if (lastBtn == sender)
                {
                    _btn.Checked = true;
                }
                try
                {
                    // Failures while walking the COM add-ins are ignored so that the tool pane
                    // still opens.
                    removeCustomPanes();//关闭页面
                }
                catch { }

                try
                {
                    // The pane key is "gongju", and the title is the trimmed structure name with a
                    // leading "-".
                    getToolPane("gongju", "-" + objSelectStruct.Structure_name.Trim());//打开工具箱
                    subjectControl.UseWaitCursor = true;//加载光标
                    if (subjectControl != null)
                    {
                        // Invoke runs InitPage on the control's UI thread with the trimmed
                        // structure id, structure name and product name, in that order.
                        subjectControl.Invoke(subjectControl.InitPage, new object[] { objSelectStruct.Structure_id.Trim(), objSelectStruct.Structure_name.Trim(), objSelectStruct.ProductName.Trim() });
                    }
                    myTaskPane.Visible = true;
                    subjectControl.UseWaitCursor = false;

                }
                catch
                {
                    // Any failure while opening or filling the pane ends here, and the wait cursor
                    // is cleared so it does not stay on.
                    subjectControl.UseWaitCursor = false;//取消加载光标
                }              
            }           
         
        }
        #endregion

        #region //工具面板显示
        /// <summary>
        /// 工具面板显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>        
        public void ShowToolFunction(object sender, RibbonControlEventArgs e)
        {
            //防止重复点击
            if (!threadflag)
            {
                // threadflag is false while LoadingShowTool is running, so this branch only
                // updates the check state of the clicked toggle and returns without starting a
                // second load.
                try
                {
                    RibbonToggleButton _btn = sender as RibbonToggleButton;
                    if (lastBtn != null && _btn != lastBtn)
                    {
                        _btn.Checked = false;//判断是否已经选中按键
                    }
                    else
                    {
                        _btn.Checked = true;
                    }
                    // Passes the process held in SubjectToolUserControl.proc to
                    // DSUtillity.HandleProcess, so a click during a load still acts on that
                    // running process.
                    if (SubjectToolUserControl.proc != null)
                    {
                        DSUtillity.HandleProcess(SubjectToolUserControl.proc as System.Diagnostics.Process);
                    }
                }
                catch
                {
                }
                return;
            }

            // Cleared here and set again by LoadingShowTool when it finishes or fails, or when the
            // tool is refused below, so only one load runs at a time.
            threadflag = false;
         
            // Logs entry with the second argument true, the same form every InfoLog call in this
            // code uses.
            InfoLog.write("ShowToolFunction 进入弹出工具事件", true);

            RibbonToggleButton btn = sender as RibbonToggleButton;

            // Unchecks the toggle pressed before, when it differs from this one, and refreshes its
            // layout.
            if (lastBtn != null && btn != (lastBtn as RibbonToggleButton))
            {
                lastBtn.Checked = false;
                lastBtn.ResumeLayout();
                lastBtn.PerformLayout();
            }
            if (lastBtn == (object)btn)
            {
                btn.Checked = true;
            }
            try
            {
                // If the COM add-in walk fails, threadflag is set back to true here, but the rest
                // of the method still runs.
                removeCustomPanes();
            }
            catch 
            {
                threadflag = true;
            }
            try
            {
                
                // Records this toggle first so that the next click, and the busy branch above,
                // compare against it.
                lastBtn = btn;
                //获取当前所启用的面板
                try
                {
                    // A visible pane is hidden only when it belongs to the active window: Word
                    // panes are matched by their Window, and PowerPoint panes by the window kept
                    // in the pane control's Tag. Errors here are swallowed.
                    if (myTaskPane != null && myTaskPane.Visible == true)
                    {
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
                catch
                {
                }
                #region 显示稻壳工具箱
                RibbonToggleButton _btn = sender as RibbonToggleButton;
                _btn.Checked = true;//设置按键状态
                // The toggle Tag must be a StructsObject; a cast failure goes to the outer catch,
                // which logs it and sets threadflag back to true.
                object objLastBtn = _btn.Tag;//取得按键的tag中所存放的结构体的对象
                StructsObject so = (StructsObject)objLastBtn;//调用类中的方法取得按键的tag中所存放的模型
                // Copies the structure's cloud flag into cloudDownFlag before the load starts.
                cloudDownFlag = so.CloudFlag;
                SubjectToolUserControl user = new AlvaVo.Views.SubjectToolUserControl(1);
                load = new Loading();
                load.loadingCircle1.Active = true;
                // Lets the UI thread process pending messages, such as the newly activated loading
                // circle, before the slower steps start.
                System.Windows.Forms.Application.DoEvents();
                //获取各个书签的代号
                if (user.RibbonButtonGaveMsg(_btn.Description))
                {
                    // The order user, load, so must match the indexes 0, 1 and 2 that
                    // LoadingShowTool casts back.
                    object[] objs = new object[3] { user, load, so };
                    // The worker starts before the form is shown, and Show is not modal, so the
                    // click returns while the worker downloads and later closes the form through
                    // closeLoding.
                    Thread t = new Thread(LoadingShowTool);
                    t.Start(objs);
                    if (Globals.ThisAddIn.Owner == 0)
                    {
                        if (load != null)
                        {
                            load.Show(Globals.ThisAddIn.WordApplication.ActiveWindow as System.Windows.Forms.IWin32Window);
                        }                      
                    }
                    else
                    {
                        if (load != null)
                        {
                            load.Show(Globals.ThisAddIn.PptApplication.ActiveWindow as System.Windows.Forms.IWin32Window);
                        }                                                
                    }
                }
                else
                {
                    // When RibbonButtonGaveMsg refuses the button's Description, no thread is
                    // started, so the unused form is disposed and threadflag is reset here.
                    load.Dispose();
                    threadflag = true;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Keeps this toggle as lastBtn even on failure, and sets threadflag back so that a
                // later click can start a new load.
                lastBtn = btn;
                InfoLog.write("ShowToolFunction 进入弹出工具事件异常：" + ex.Message, true);
                threadflag = true;
            }
        }
        #endregion
        //加载线程的执行方法
        public void LoadingShowTool(object objs)
        {
            // Unpacks the array built in ShowToolFunction; any other argument layout throws an
            // InvalidCastException before the try block.
            object[] objss = (object[])objs;
            AlvaVo.Model.StructsObject so = (AlvaVo.Model.StructsObject)objss[2];
            SubjectToolUserControl user = (SubjectToolUserControl)objss[0];
            Loading load1 = (Loading)objss[1];
            // The delegate is created once, on first use, and reused by every later load and
            // close.
            if (closeLoding == null)
            {
                closeLoding = new CloseShowLoading(CloseShowLoadingFunction);
            }
            try
            {
                //根据结构id和学科的编号取得学科和结构id

                if (!isCacheFlag)
                {
                    ThisAddIn.lstSchemes = Globals.ThisAddIn.dataInterface.GetSchemesTang(ThisAddIn._currentSubject, "1", "1");
                }
                else
                {
                    ThisAddIn.lstSchemes = sqllite_bll.GetSchemesTang(so.Scheme_id);
                }
                // Only the first scheme is used; an empty list throws and the catch closes the
                // form and resets threadflag.
                Scheme sch = ThisAddIn.lstSchemes[0];
                ZY_List zs = null;
                if (!isCacheFlag)
                {
                    // The resource list comes from the web service or from SQLite, with the same
                    // arguments; only its first entry zy is opened.
                    zs = GetWebMessage.Tool_PrepareClass(so.Structure_id, "1", "0", sch.SchemeId);
                }
                else
                {
                    zs = sqllite_bll.Tool_PrepareClass(so.Structure_id, "1", "0", sch.SchemeId);
                }
                ZY zy = zs.list[0];
                string respath;
                string respath1 = "";
                string cachefile = cloudMaterialPath;
                string materialPath = DSUtillity.GetServiceMaterialPath();
                // Usage is recorded only when the setting is exactly "true", since Equals is
                // case-sensitive; a failed record is logged and does not stop the load.
                if (ThisAddIn.ResUseRecord.Equals("true"))
                {
                    try
                    {
                        DSUtillity.SaveResUseRecord(zy.resource_title, zy.parent_structure_name, tmpTab.Label);
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write(ex.Message, true);
                    }
                }
                // Archives of material type "102" are opened through an executable named after
                // resource_title; every other resource is stored as file_id plus its format.
                if (zy.resource_format.Equals("zip") || zy.resource_format.Equals("rar") || zy.resource_format.Equals("7z"))
                {
                    if (zy.material_type.Equals("102"))
                    {
                        // respath1 is the archive path that a type-"102" zip download writes to.
                        // Example: file_id "ab12" and title "T" give cache\ab\ab12\T.zip.
                        respath1 = cachefile + "\\" + zy.file_id.Substring(0, 2) + "\\" + zy.file_id + "\\" + zy.resource_title + ".zip";
                        string respath1_2 = cachefile + "\\" + zy.file_id.Substring(0, 2) + "\\" + zy.file_id + "\\" + zy.resource_title + ".exe";
                        string respath1_3 = cachefile + "\\" + zy.file_id.Substring(0, 2) + "\\" + zy.file_id + "\\" + zy.resource_title + "\\" + zy.resource_title + ".exe"; ;
                        // Prefers the executable unpacked into a folder named after the title
                        // (cache\ab\ab12\T\T.exe) and otherwise uses cache\ab\ab12\T.exe.
                        if (File.Exists(respath1_3))
                        {
                            respath = respath1_3;
                        }
                        else
                        {
                            respath = respath1_2;
                        }                        
                    }
                    else
                    {
                        respath = cachefile + "\\" + zy.file_id.Substring(0, 2) + "\\" + zy.file_id + "\\" + zy.file_id + "." + zy.resource_format;
                    }
                }
                else
                {
                    // Example: file_id "ab12" with format "pdf" gives cache\ab\ab12\ab12.pdf;
                    // file_id must have at least 2 characters or Substring throws.
                    respath = cachefile + "\\" + zy.file_id.Substring(0, 2) + "\\" + zy.file_id + "\\" + zy.file_id + "." + zy.resource_format;
                }
                // Refuses any path that resolves outside the cache folder, such as a title
                // containing "..\". The exception goes to the catch, which closes the form and
                // logs the file_id.
                if (!IsPathInFolder(cachefile, respath) || (respath1.Length > 0 && !IsPathInFolder(cachefile, respath1)))
                {
                    throw new InvalidDataException("资源路径不在缓存目录内：" + zy.file_id);
                }
                // In cache mode nothing is downloaded, so a missing file only shows a notice,
                // resets threadflag, closes the form and returns.
                if (isCacheFlag && !File.Exists(respath))
                {
                    MessageBox.Show("单击当前工具并没有使用缓存记录！", "提示");
                    threadflag = true;
                    closeLoding.Invoke("", user, load1);
                    return;
                }
                string url = materialPath + zy.file_id.Substring(0, 2) + "/" + zy.file_id + "." + zy.resource_format + "?flag=download";
                FileInfo file = new FileInfo(respath);
                // Downloads when the file is missing or was last written before the resource's
                // create_time; a create_time that Convert.ToDateTime cannot parse throws into the
                // catch.
                if (!File.Exists(respath) || (File.Exists(respath) && file.LastWriteTime.CompareTo(Convert.ToDateTime(zy.create_time)) == -1))
                {
                    // Only the "zip" format with type "102" downloads into the archive path
                    // respath1, while useResource still receives respath; other formats, rar and
                    // 7z included, download straight to respath.
                    if (zy.resource_format.Equals("zip") && zy.material_type.Equals("102"))
                    {
                        // UpdateDownFileInfoToUser gets the loading form so the download can
                        // report through it; on failure the URL is logged and an error code is
                        // shown.
                        if (!user.UpdateDownFileInfoToUser(respath1, url, zy, load1))
                        {
                            InfoLog.write("下载路径：" + url, true);
                            MessageBox.Show("错误代码RM003：下载资源失败，详细信息请参考日志！", "提示");
                            System.Windows.Forms.Application.DoEvents();
                            closeLoding.Invoke("", user, load1);
                        }
                        else
                        {
                            System.Windows.Forms.Application.DoEvents();
                            closeLoding.Invoke("", user, load1);
                            // The form is closed before useResource runs, so opening the resource
                            // happens with the loading form gone.
                            user.useResource(respath, zy);
                        }
                    }
                    else
                    {
                        if (!user.UpdateDownFileInfoToUser(respath, url, zy, load1))
                        {
                            InfoLog.write("下载路径：" + url, true);
                            MessageBox.Show("错误代码RM004：下载资源失败，详细信息请参考日志！", "提示");
                            System.Windows.Forms.Application.DoEvents();
                            closeLoding.Invoke("", user, load1);
                        }
                        else
                        {
                            System.Windows.Forms.Application.DoEvents();
                            closeLoding.Invoke("", user, load1);
                            user.useResource(respath, zy);
                        }
                    }
                }
                else
                {
                    //如果缓存文件的创建时间早于资源的创建时间，则重新下载
                    DateTime createDate = Convert.ToDateTime(zy.create_time);
                    // A file that exists and is new enough by write time is still fetched again
                    // when its creation time is earlier than create_time; it is deleted first so
                    // the download starts from nothing.
                    DateTime dateCreationCache = File.GetCreationTime(respath);
                    if (DateTime.Compare(dateCreationCache, createDate) < 0)
                    {
                        File.Delete(respath);
                        if (zy.resource_format.Equals("zip") && zy.material_type.Equals("102"))
                        {
                            if (!user.UpdateDownFileInfoToUser(respath1, url, zy, load1))
                            {
                                InfoLog.write("下载路径：" + url, true);
                                MessageBox.Show("错误代码RM003：下载资源失败，详细信息请参见日志！", "提示");
                                System.Windows.Forms.Application.DoEvents();
                                closeLoding.Invoke("", user, load1);
                            }
                        }
                        else
                        {
                            if (!user.UpdateDownFileInfoToUser(respath, url, zy, load1))
                            {
                                InfoLog.write("下载路径：" + url, true);
                                MessageBox.Show("错误代码RM004：下载资源失败，详细信息请参见日志！", "提示");
                                System.Windows.Forms.Application.DoEvents();
                                closeLoding.Invoke("", user, load1);
                            }                           
                        }
                    }
                    // This close and useResource run on every path through the stale check,
                    // including after a failed download.
                    System.Windows.Forms.Application.DoEvents();
                    closeLoding.Invoke("", user, load1);
                    user.useResource(respath, zy);
                }
                // Reached only after a normal finish; every failure path resets threadflag in its
                // own branch or in the catch.
                threadflag = true;
            }
            catch (Exception ex)
            {
                // The form is closed and threadflag reset so the ribbon does not stay locked after
                // an error.
                threadflag = true;
                closeLoding.Invoke("", user, load1);
                InfoLog.write("ShowToolFunction 异常："+ex.Message, true);
            }
        }

        /// <summary>
        /// Tells whether path resolves inside baseFolder, comparing normalized full paths without
        /// regard to case.
        /// </summary>
        private static bool IsPathInFolder(string baseFolder, string path)
        {
            // The trailing separator keeps a sibling such as D:\cache2\x from matching D:\cache; a
            // null base becomes "\", the root of the current drive.
            string root = Path.GetFullPath((baseFolder ?? "") + "\\");
            if (!root.EndsWith("\\"))
            {
                root += "\\";
            }
            string full = Path.GetFullPath(path);
            // Example: base D:\cache with path D:\cache\..\other\x resolves to D:\other\x, which
            // does not start with D:\cache\, so the result is false.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        #region 改版使用，老版本中需要调用
        /// <summary>
        /// 原先使用的是routed方法，改该方法后启用新方法
        /// </summary>
        /// <param name="respath"></param>
        /// <param name="file_id"></param>
        /// <param name="objj"></param>
        /// <param name="user"></param>
        /// <param name="load1"></param>
        /// <returns></returns>
        public bool CheckShowToolResource(string respath, string file_id, object objj, SubjectToolUserControl user, Loading load1)
        {
            // The result is true only when respath already exists at the time of the call.
            bool flagFile = false;
            if (File.Exists(respath))
            {
                flagFile = true;
            }
            else
            {
               flagFile = false;
            }
            if (!flagFile)
            {
                //流下来的文件找不到
                InfoLog.write("UserControl1类 useResource 没有检测到改文件在所述文件夹下", true);
                // The current form is closed only when the load field is set, using the
                // closeLoding delegate that LoadingShowTool creates.
                if (load != null)
                {
                    closeLoding.Invoke("", user, load1);
                }
                // The retry runs only when the user answers Yes; otherwise the method returns
                // false with nothing more done.
                if (MessageBox.Show("错误代码RM005：资源下载失败，是否需要重新下载?", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Thread t = null;
                    // ShowDialogLoading puts a new form into load and blocks its own thread in
                    // ShowDialog, so it runs on a separate thread.
                    t = new Thread(ShowDialogLoading);
                    Loading oldLoad = load;
                    t.Start();
                    // Polls every 10 ms until the thread ends or load holds a new form with a
                    // created handle, so that the close Invoke inside LoadingShowTool has a live
                    // window to target.
                    while (t.IsAlive && (load == oldLoad || load == null || !load.IsHandleCreated))
                    {
                        Thread.Sleep(10);
                    }
                    // Runs the whole load again on the calling thread, so objj must be the same
                    // user, load, structure array that LoadingShowTool expects.
                    LoadingShowTool(objj);
                }
            }
            // Still returns false after a retry, because flagFile records only the first check.
            return flagFile;
        }
        #endregion

        #region 关闭LoadingForm的invoke方法
        /// <summary>
        /// 关闭LoadingForm的invoke方法
        /// </summary>
        public void CloseShowLoadingFunction(string info,SubjectToolUserControl user1, Loading load1)
        {
            // The form must be closed on the thread that created it, so a call from a worker
            // re-invokes this method on that thread and returns.
            if (load.InvokeRequired)
            {
                load.Invoke(new CloseShowLoading(CloseShowLoadingFunction), new object[] { info, user1, load1 });
                return;
            }
            // Closes and disposes whatever form is in the load field; info, user1 and load1 are
            // only passed along when the method re-invokes itself.
            if (load != null)
            {
                load.Close();
                load.Dispose();
            }
        }
        #endregion

        #region 显示Loading框并等待加载，改方法要异步开启线程来使用
        /// <summary>
        /// 显示Loading框并等待加载，改方法要异步开启线程来使用
        /// </summary>
        public void ShowDialogLoading()
        {
            // Replaces the shared load field, which CheckShowToolResource watches for the change.
            load = new Loading();
            load.loadingCircle1.Active = true;
            System.Windows.Forms.Application.DoEvents();
            if (Globals.ThisAddIn.Owner == 0)
            {
                // ShowDialog blocks this thread until CloseShowLoadingFunction closes the form,
                // and the form is owned by the active Word or PowerPoint window.
                load.ShowDialog(Globals.ThisAddIn.WordApplication.ActiveWindow as System.Windows.Forms.IWin32Window);
            }
            else
            {
                load.ShowDialog(Globals.ThisAddIn.PptApplication.ActiveWindow as System.Windows.Forms.IWin32Window);
            }
        }
        #endregion

        #region 移除CustomPanel
        /// <summary>
        /// 移除CustomPanel.
        /// </summary>
        public void removePaneList(CustomTaskPane tempPane)
        {          
            // Removes from the host every listed pane that belongs to the active window, except
            // tempPane; panelist itself is left unchanged.
            foreach (CustomTaskPane cp in panelist)
            {
                if (Globals.ThisAddIn.Owner == 0)
                {
                    //Window document
                    if (cp.Window == Globals.ThisAddIn.WordApplication.ActiveWindow)
                    {
                        // tempPane is kept even when it sits on the active window.
                        if (cp!=tempPane)
                        {
                            Globals.ThisAddIn.CustomTaskPanes.Remove(cp);
                        }
                    }
                }
                else
                {
                    //Control document
                    if (cp.Control.Tag == Globals.ThisAddIn.PptApplication.ActiveWindow)
                    {
                        if (cp!=tempPane)
                        {
                            Globals.ThisAddIn.CustomTaskPanes.Remove(cp);
                        }
                    }
                }
            }
        }
        #endregion

        #region 遍历COM加载项并设置面板切换标记
        /// <summary>
        /// 遍历COM加载项并设置面板切换标记
        /// </summary>
        private void removeCustomPanes()
        {
            // Here Owner 1 selects PowerPoint and any other value selects Word.
            if (Globals.ThisAddIn.Owner == 1)
            {
                int cnt = Globals.ThisAddIn.PptApplication.COMAddIns.Count;
                // COM collections are indexed from 1, so the loop runs from 1 to cnt and passes
                // the boxed index by ref as Item requires.
                for (int i = 1; i < cnt + 1; i++)
                {
                    object obj = i;
                    Microsoft.Office.Core.COMAddIn comaddin = Globals.ThisAddIn.PptApplication.COMAddIns.Item(ref obj);
                    var description = comaddin.Description.ToLower();
                }
            }
            else
            {
                //word 窗口
                int cnt = Globals.ThisAddIn.WordApplication.COMAddIns.Count;
                for (int i = 1; i < cnt + 1; i++)
                {
                    object obj = i;
                    Microsoft.Office.Core.COMAddIn comaddin = Globals.ThisAddIn.WordApplication.COMAddIns.Item(ref obj);
                    var description = comaddin.Description.ToLower();
                }
            }
            // Sets _changePanel to true after the walk; an exception from COM skips this and
            // reaches the caller.
            _changePanel = true;
        }
        #endregion

        #region Timer方法，云版本时不显示未连接状态
        /// <summary>
        /// Timer方法，云版本时不显示未连接状态
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public void checkLicenseFlagTimer(Object source, ElapsedEventArgs e)
        {
            // Runs as a System.Timers Elapsed handler, which fires on a thread-pool thread and not
            // on the UI thread.
            try
            {
                InfoLog.write("进入timer", true);
                // When the control is marked as cloud, the handler logs this and returns early;
                // otherwise it ends after the entry log with nothing else done.
                if (userCtrl != null && userCtrl.CloudFlagControlLabel == true)
                {
                    InfoLog.write("为云版本 不显示未连接", true);
                    return;                    
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("timer异常："+ex.Message,true);
            }
        }
        #endregion


        #region 改变lable状态
        /// <summary>
        /// 改变lable状态
        /// </summary>
        /// <param name="a"></param>
        private void ChangeLabelState(int a)
        {
            // The number is passed as text, in the form that DelChangeToolStripStatusLabel parses
            // back with Convert.ToInt32.
            ChangeSatausLabel.Invoke(a.ToString());//传递所需要执行的标号
        }
        #endregion

        #region 委托改变状态栏方法
        /// <summary>
        /// 委托改变状态栏方法
        /// </summary>
        /// <param name="info"></param>
        private void DelChangeToolStripStatusLabel(String info)
        {        
           
            // Label changes must run on userCtrl's UI thread, so a call from another thread
            // re-invokes this method there and returns.
            if (userCtrl.InvokeRequired)
            {
                userCtrl.Invoke(new ChangeToolStripStatusLabel(DelChangeToolStripStatusLabel), new object[] { info });
                return;
            }

            //info为标号
            int i = Convert.ToInt32(info);

            
            // Values above 3 show "未连接" in red, 0 shows "已连接" in green, and 1 to 3 or negative
            // values leave the label as it is. Example: "5" turns it red, and "2" changes nothing.
            if (i > 3 && userCtrl != null)
            {
                userCtrl.toolStripStatusLabel3.Text = "未连接";
                userCtrl.toolStripStatusLabel3.ForeColor = Color.Red;
            }
            if (i == 0 && userCtrl != null)
            {
                userCtrl.toolStripStatusLabel3.Text = "已连接";
                userCtrl.toolStripStatusLabel3.ForeColor = Color.Green;
            }        
        }
        #endregion


    }
}
