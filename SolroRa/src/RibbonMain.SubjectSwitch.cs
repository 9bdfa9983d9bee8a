/*
 * Switches the add-in to the subject picked in a ribbon gallery. galShapes_Click finds the product
 * behind the selection and has initialResourceLibrary refill each group in
 * RibbonMain.ribbonGroupList. That method dispatches by group label to the builders here or to
 * InitialSetData and initialYBK, and CloneObject, IsInsideFolder and ThreadMethodDown support the
 * 云教学工具 icon handling. In the non-cache branch, galShapes_Click then enables buttons from the
 * product's licensed modules and rebuilds each open task pane for the new subject. The static
 * threadflag is false only while a switch is running. isCacheFlag chooses between personList with
 * live structure queries and personListCache with rows from tempds.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SolroRa.AlnoTro;
using SolroRa.Model;
using SolroRa.Properties;
using SolroRa.Utillity;
using SolroRa.Views;
using Microsoft.Office.Tools.Ribbon;
using CloudConfigInforLibrary.Model;
using SolroRa.FileDownload;
using DsOfficeInstallLib.Config;

namespace SolroRa
{
    public partial class RibbonMain : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// 资源库，备课库，试卷库，试题库
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void galShapes_Click(object sender, RibbonControlEventArgs e)
        {
            // threadflag is false while an earlier switch is still running, so a second click does
            // not start another switch. It only hands the subject tool control's process of the
            // current mode to DSUtillity.HandleProcess, and then returns.
            if (!threadflag)
            {
                try
                {
                    // The cache mode and the live mode keep separate subject tool controls, so the
                    // flag decides which static proc to use.
                    if (!RibbonMain.isCacheFlag)
                    {
                        if (SubjectToolUserControl.proc != null)
                        {
                            DSUtillity.HandleProcess(SubjectToolUserControl.proc);
                        }
                    }
                    else if (SubjectToolUserControlCache.proc != null)
                    {
                        DSUtillity.HandleProcess(SubjectToolUserControlCache.proc);
                    }
                }
                catch { }
                // Any failure in handling the process is ignored, and the click is dropped in
                // every case.
                return;
            }
            // Clearing the flag marks a switch in progress. The finally block at the end sets it
            // back to true on every exit path, including thrown exceptions.
            threadflag = false;
            try
            {
                // Subject tool toggles are disabled for the whole switch. In cache mode the
                // existing loop below turns xkCacheStateBtnList back on.
                foreach (RibbonToggleButton obj in loginChangeXKGJStateBtnList)
                {
                    obj.Enabled = false;
                }
                RibbonGallery gp = (RibbonGallery)sender;
                // All gallery entries get the unselected image, and only the chosen entry gets the
                // selected one. Exactly one item looks selected after each click.
                foreach (RibbonDropDownItem item in gp.Items)
                {
                    item.Image = Resources.daixuan;
                }
                RibbonDropDownItem selectedItem = gp.SelectedItem;
                selectedItem.Image = Resources.xuanzhong;
                // The gallery item's Tag carries the StructsObject whose ProductName is used to
                // find the matching product bean.
                StructsObject iobj = selectedItem.Tag as StructsObject;

                if (!RibbonMain.isCacheFlag)
                {
                    ProductBean person = null;
                    // The products are matched by exact ProductName. Only the first match is used,
                    // because of the break, and if nothing matches no group is re-initialised.
                    foreach (ProductBean item2 in personList)
                    {
                        if (item2.ProductName.Equals(iobj.ProductName))
                        {
                            person = item2;
                            // Every ribbon group is rebuilt for the chosen product.
                            // initialResourceLibrary decides from the group's label what to do
                            // with it.
                            foreach (RibbonGroup ribGroup in RibbonMain.ribbonGroupList)
                            {
                                initialResourceLibrary(person, ribGroup);
                            }
                            #region ThisAddIn全局变量初始化
                            // The add-in's global semester and subject are created on first use
                            // and then overwritten on every switch, so other code reads the
                            // current selection from them.
                            if (ThisAddIn._currentSemester == null)
                            {
                                ThisAddIn._currentSemester = new Interface.Semester();
                            }
                            ThisAddIn._currentSemester.SemesterId = item2.XdId;
                            // The product name is split by position: its first two characters are
                            // the semester and the rest is the subject. For example, "高中数学" gives
                            // the semester "高中" and the subject "数学". A name shorter than two
                            // characters throws here, and the outer catch ends the switch.
                            ThisAddIn._currentSemester.SemesterName = item2.ProductName.Substring(0, 2);
                            if (ThisAddIn._currentSubject == null)
                            {
                                ThisAddIn._currentSubject = new Interface.Subject();
                            }
                            ThisAddIn._currentSubject.SubjectId = item2.XkId;
                            ThisAddIn._currentSubject.SubjectName = item2.ProductName.Substring(2);
                            #endregion
                            break;
                        }
                    }
                }
                else
                {
                    // The cache path looks in personListCache by the same name rule. It does not
                    // touch the global semester and subject.
                    foreach (ProductBean item2 in personListCache)
                    {
                        if (item2.ProductName.Equals(iobj.ProductName))
                        {
                            foreach (RibbonGroup ribGroup in RibbonMain.ribbonGroupList)
                            {
                                initialResourceLibrary(item2, ribGroup);
                            }
                            break;
                        }
                    }
                    // The new subject's structure buttons are usable again, as xkBtn_Click leaves them.
                    foreach (RibbonControl control in xkCacheStateBtnList)
                    {
                        control.Enabled = true;
                    }
                }
                // The gallery label and the tab label both show the product name, so the visible
                // tab title follows the selection.
                gp.Label = iobj.ProductName;
                tmpTab.Label = iobj.ProductName;
                if (!RibbonMain.isCacheFlag)
                {
                    // Every toggle button tied to the login state is disabled before the module
                    // checks below enable some of them again. Only the "云保存" button keeps its
                    // current state.
                    foreach (RibbonControl control in loginChangeStateBtnList)
                    {
                        if (control is RibbonToggleButton)
                        {
                            RibbonToggleButton tb = control as RibbonToggleButton;

                            if (!string.IsNullOrEmpty(tb.Name))
                            {
                                InfoLog.write("当前执行退出操作控件名称为：" + tb.Name, true);
                            }
                            // The match is on the visible label, so renaming this button changes
                            // which control survives the reset.
                            if (!tb.Label.Equals("云保存"))
                            {
                                tb.Enabled = false;
                            }
                        }
                    }

                    // Each group's Tag, set by initialResourceLibrary or elsewhere, holds a
                    // StructsObject. Its ybk_Type and GroupType are compared with the module ids
                    // licensed for the selected product.
                    foreach (RibbonGroup group in RibbonMain.ribbonGroupList)
                    {
                        StructsObject groupSo = group.Tag as StructsObject;
                        //登陆状态改变单独处理编辑库内容
                        if (groupSo.ybk_Type.Equals("ybk_zxbj") && iobj.YbkProduct != null && iobj.YbkProduct.Modules.Count > 0)
                        {
                            // This runs only for the editing group and only when the product
                            // licenses at least one ybk module. The group's items start disabled,
                            // and a matching module below can enable them again.
                            foreach (RibbonControl control in group.Items)
                            {
                                control.Enabled = false;
                            }
                        }

                        // For each licensed ybk module whose id equals the group's ybk_Type, the
                        // group's toggle buttons are enabled. The paper and question groups add
                        // cross rules.
                        if (iobj.YbkProduct != null)
                        {
                            foreach (CrmModule item in iobj.YbkProduct.Modules)
                            {
                                if (groupSo.ybk_Type.Equals(item.ModuleId))
                                {
                                    foreach (RibbonControl control in group.Items)
                                    {
                                        if (control is RibbonToggleButton)
                                        {
                                            RibbonToggleButton tb = control as RibbonToggleButton;
                                            //如果是试题库功能被授权显示试卷库和试题库功能按钮 同时 试卷库被授权
                                            if (groupSo.ybk_Type.Equals("ybk_stk"))
                                            {
                                                // In the ybk_stk group, the "试题库" button is enabled
                                                // by that module alone. Any other button in the
                                                // group also needs a ybk_stsc module in the same
                                                // product. For example, with only ybk_stk licensed,
                                                // just "试题库" turns on.
                                                if (tb.Label.Equals("试题库"))
                                                {

                                                    control.Enabled = true;
                                                }
                                                else
                                                {
                                                    foreach (CrmModule mm in iobj.YbkProduct.Modules)
                                                    {
                                                        if (mm.ModuleId.Equals("ybk_stsc"))
                                                        {
                                                            control.Enabled = true;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                //如果是试卷库被授权显示试卷库和试题库功能按钮 同时 试题库被授权
                                                if (groupSo.ybk_Type.Equals("ybk_stsc"))
                                                {
                                                    // In the ybk_stsc group, every button except "试题库"
                                                    // is enabled. "试题库" turns on only if the product
                                                    // also has a ybk_stk module.
                                                    if (!tb.Label.Equals("试题库"))
                                                    {
                                                        control.Enabled = true;
                                                    }
                                                    foreach (CrmModule mm in iobj.YbkProduct.Modules)
                                                    {
                                                        if (mm.ModuleId.Equals("ybk_stk"))
                                                        {
                                                            control.Enabled = true;
                                                        }
                                                    }
                                                    // This skips the unconditional enable below, so the
                                                    // ybk_stsc rules above are the only ones that apply
                                                    // to this control.
                                                    continue;

                                                }

                                                // In any other matched group, every toggle button is
                                                // enabled.
                                                control.Enabled = true;
                                            }

                                        }

                                    }
                                }

                            }
                        }

                        // The Office modules are matched against the group's GroupType instead of
                        // ybk_Type.
                        if (iobj.OfficeProduct != null)
                        {
                            foreach (CrmModule item in iobj.OfficeProduct.Modules)
                            {
                                // On a match, every toggle except "学科工具" is enabled. That button
                                // is left as the earlier steps set it.
                                if (groupSo.GroupType.Equals(item.ModuleId))
                                {
                                    foreach (RibbonControl control in group.Items)
                                    {
                                        if (control is RibbonToggleButton)
                                        {
                                            RibbonToggleButton tb = control as RibbonToggleButton;

                                            if (!tb.Label.Equals("学科工具"))
                                            {
                                                control.Enabled = true;
                                            }

                                        }

                                    }
                                    // This moves on to the next module, so the eduoffice_hx check
                                    // below runs only for modules that did not match this group.
                                    continue;

                                }
                                else if (item.ModuleId.Equals("eduoffice_hx") && group.Label.Equals("云教学工具"))
                                {
                                    // The eduoffice_hx module enables just the "辅助工具" button, and
                                    // only in the 云教学工具 group.
                                    foreach (RibbonToggleButton tb in group.Items)
                                    {
                                        if (tb.Label.Equals("辅助工具"))
                                        {
                                            tb.Enabled = true;
                                        }

                                    }
                                }
                            }
                        }
                    }


                    try
                    {
                        InfoLog.write("进入切换学科功能逻辑，准备刷新customtaskpane面板的准备工作 当前为word文档", true);
                        InfoLog.write("Globals.ThisAddIn.CustomTaskPanes.Count:" + Globals.ThisAddIn.CustomTaskPanes.Count, true);
                        // Each open task pane is either closed or rebuilt for the new subject,
                        // depending on which user control it hosts.
                        if (Globals.ThisAddIn.CustomTaskPanes.Count > 0)
                        {
                            bool isUnhook = false;
                            // paneCount is taken on every pass so that the check after the body
                            // can tell whether the body removed a pane.
                            for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
                            {
                                int paneCount = Globals.ThisAddIn.CustomTaskPanes.Count;
                                taskPane = Globals.ThisAddIn.CustomTaskPanes[i];
                                // A pane hosting the subject tool control is hidden, its panel1 is
                                // hidden too, and then removeCustomPanes is called instead of
                                // rebuilding it.
                                if (taskPane != null && taskPane.Control is BaseUserControl && taskPane.Control.Controls[0] is SubjectToolUserControl)
                                {
                                    try
                                    {
                                        if (taskPane.Visible)
                                        {
                                            taskPane.Visible = false;
                                        }
                                        SubjectToolUserControl stdc = taskPane.Control.Controls[0] as SubjectToolUserControl;
                                        if (stdc != null)
                                        {
                                            stdc.panel1.Visible = false;
                                        }

                                    }
                                    catch (Exception ex) { }
                                    removeCustomPanes();
                                }
                                else
                                {
                                    try
                                    {
                                        // The hosted control's Tag holds the ribbon toggle button
                                        // that opened the pane. That button's Tag holds the
                                        // ResourceAndTestBtnTagObj that initialZYK or initialYSJ
                                        // stored.
                                        UserControl tmpUc = taskPane.Control.Controls[0] as UserControl;
                                        RibbonToggleButton tempBtn = tmpUc.Tag as RibbonToggleButton;
                                        // When several panes are open, the previously pressed
                                        // button is unchecked. With a single pane it stays
                                        // checked.
                                        if (Globals.ThisAddIn.CustomTaskPanes.Count != 1)
                                        {
                                            if (lastBtn != null)
                                            {
                                                lastBtn.Checked = false;
                                            }
                                        }
                                        // Pending window messages are processed here, before the
                                        // pane is rebuilt.
                                        Application.DoEvents();
                                        ResourceAndTestBtnTagObj rot = tempBtn.Tag as ResourceAndTestBtnTagObj;
                                        // The flag is set to true before the pane code runs, so
                                        // that code sees no switch in progress.
                                        RibbonMain.threadflag = true;
                                        switch (tempBtn.Label)
                                        {
                                            case "试卷库":
                                                #region
                                                // The keyboard hook is released before a library
                                                // pane is shown. Only the "试题编辑" case turns it back
                                                // on.
                                                if (ThisAddIn.hook != null)
                                                {
                                                    ThisAddIn.hook.UnHook();
                                                }
                                                // GlobalgetToolPane is given the pane key and "-"
                                                // plus the product name, for example "-高中数学", along
                                                // with the existing pane to reuse.
                                                GlobalgetToolPane("shijuanku", "-" + rot.TagLabel.Trim(), taskPane);

                                                if (CloudPaperControl != null)
                                                {
                                                    CloudPaperControl.Tag = tempBtn;
                                                    // InitPage is queued with BeginInvoke on the
                                                    // control's UI thread, so the library page loads
                                                    // after this handler has moved on.
                                                    CloudPaperControl.BeginInvoke(CloudPaperControl.InitPage, new object[] { rot.TagLabel.Trim() });
                                                }

                                                #endregion
                                                break;
                                            case "备课库":
                                                #region
                                                if (ThisAddIn.hook != null)
                                                {
                                                    ThisAddIn.hook.UnHook();
                                                }
                                                GlobalgetToolPane("beikeku", "-" + rot.TagLabel.Trim(), taskPane);
                                                if (PrepareControl != null)
                                                {
                                                    PrepareControl.Tag = tempBtn;
                                                    PrepareControl.BeginInvoke(PrepareControl.InitPage, new object[] { rot.TagLabel.Trim() });
                                                }
                                                #endregion
                                                break;
                                            case "试题库":
                                                #region
                                                if (ThisAddIn.hook != null)
                                                {
                                                    ThisAddIn.hook.UnHook();
                                                }
                                                GlobalgetToolPane("shitiku", "-" + rot.TagLabel.Trim(), taskPane);
                                                if (QuesControl != null)
                                                {
                                                    QuesControl.Tag = tempBtn;
                                                    QuesControl.BeginInvoke(QuesControl.InitPage, new object[] { rot.TagLabel.Trim() });
                                                }
                                                #endregion
                                                break;
                                            case "资源库":
                                                #region
                                                if (ThisAddIn.hook != null)
                                                {
                                                    ThisAddIn.hook.UnHook();
                                                }
                                                GlobalgetToolPane("ziyuanku", "-" + rot.TagLabel.Trim(), taskPane);
                                                if (RuserControl != null)
                                                {
                                                    RuserControl.Tag = tempBtn;
                                                    RuserControl.BeginInvoke(RuserControl.InitPage, new object[] { rot.TagLabel.Trim() });
                                                }
                                                #endregion
                                                break;
                                            case "试题编辑":
                                                #region
                                                try
                                                {
                                                    // This records that the question editing pane is
                                                    // open, so the hook is set up once more after all
                                                    // panes are processed.
                                                    isUnhook = true;
                                                    if (ThisAddIn.hook != null)
                                                    {
                                                        ThisAddIn.hook.UnHook();
                                                        // The hook is reset by unhooking and hooking again.
                                                        // If that throws, the catch below leaves it unhooked
                                                        // and logs the error.
                                                        ThisAddIn.hook.InitHook();
                                                    }
                                                }
                                                catch (Exception e2)
                                                {
                                                    InfoLog.write("弹出试题编辑面板时钩子出错,停止使用钩子", true);
                                                    InfoLog.write(e2.Message, true);
                                                    if (ThisAddIn.hook != null)
                                                    {
                                                        ThisAddIn.hook.UnHook();
                                                    }
                                                }
                                                GlobalgetToolPane("shiti", "-" + rot.TagLabel.Trim(), taskPane);
                                                if (RibbonMain.MainControl != null)
                                                {
                                                    RibbonMain.MainControl.Tag = tempBtn;
                                                    // The editing control is loaded directly with the
                                                    // product name, not queued like the library pages.
                                                    RibbonMain.MainControl.InitLoad(rot.TagLabel.Trim());
                                                }
                                                #endregion
                                                break;
                                            default:
                                                break;
                                        }
                                        // The pane is shown again after being rebuilt. If anything
                                        // in the rebuild throws, the catch only restores the flag.
                                        myTaskPane.Visible = true;
                                        threadflag = true;
                                    }
                                    catch
                                    {
                                        threadflag = true;
                                    }
                                }
                                // GlobalgetToolPane removes a hidden pane, and the next pane shifts
                                // down into slot i. The decrement cancels the loop's increment so
                                // that pane is still refilled, as in getToolPane.
                                if (Globals.ThisAddIn.CustomTaskPanes.Count < paneCount)
                                {
                                    i--;
                                }
                            }
                            // Re-initialising the hook after the loop keeps it active even if a
                            // later pane's unhook call ran after the "试题编辑" pane was rebuilt.
                            if (isUnhook)
                            {
                                if (ThisAddIn.hook != null)
                                {
                                    ThisAddIn.hook.UnHook();
                                    ThisAddIn.hook.InitHook();
                                }
                            }
                        }
                    }
                    catch (Exception ee)
                    {
                        InfoLog.write("切换学科功能，刷新右侧展示面板出错：" + ee.Message, true);
                    }
                }
                else
                {
                    // In cache mode the panes are not rebuilt one by one. Either the last button's
                    // pane is shown again through ShowPan, or all custom panes are removed.
                    if ((lastBtn != null) && (lastBtn.Enabled)) //如果上一个按钮是选中的就自动刷新右侧面板
                    {
                        // The flag is set to true before ShowPan runs, so nothing it reaches
                        // treats the call as a switch still in progress.
                        threadflag = true;
                        ShowPan(lastBtn, null);
                    }
                    else
                    {
                        removeCustomPanes();
                    }
                }
            }
            catch { }
            finally
            {
                // Every exit from the switch path, including the catch, sets the flag back to true
                // so that the next gallery click is handled.
                threadflag = true;
            }
        }



        /// <summary>
        /// Makes a shallow copy through reflection. It creates a new instance of the same runtime
        /// type and copies each public writable property. Reference-typed values are shared between
        /// the copy and the source, and fields are not copied.
        /// </summary>
        private object CloneObject(object o)
        {
            Type t = o.GetType();
            PropertyInfo[] pi = t.GetProperties();

            // CreateInstance with no arguments calls the type's public parameterless constructor,
            // so this works only for types that have one.
            Object p = (Object)t.InvokeMember("",
             BindingFlags.CreateInstance,
             null, o, null);

            foreach (PropertyInfo pis in pi)
            {
                // Read-only properties are skipped. Their values in the copy are whatever the
                // constructor set.
                if (pis.CanWrite)
                {
                    object value = pis.GetValue(o, null);
                    pis.SetValue(p, value, null);
                }
            }
            return p;
        }


        /// <summary>
        /// Runs on its own thread, started by initialResourceLibrary, to download one icon. Errors
        /// are logged and not rethrown, so a failed download leaves no file and the default icon
        /// keeps being used.
        /// </summary>
        private static void ThreadMethodDown(object obj)
        {
            try
            {
                // The argument must be an object array with the URL at index 0 and the target file
                // path at index 1.
                object[] ob = obj as object[];
                string url = ob[0].ToString();
                string saveFile = ob[1].ToString();
                HttpDownload hd = new HttpDownload();
                hd.DownloadFile(url, saveFile);
            }
            catch (Exception ex)
            {
                InfoLog.write("下载图标异常：" + ex.Message, true);
            }
        }

        /// <summary>
        /// Returns true when file, after resolving "." and "..", lies under folder. The check is a
        /// case-insensitive prefix match on full paths.
        /// </summary>
        private static bool IsInsideFolder(string folder, string file)
        {
            // Trailing separators are trimmed and then exactly one is added. This way "C:\o\881"
            // does not count as containing "C:\o\8812\a.png".
            string baseDir = Path.GetFullPath(folder.Replace('\\', Path.DirectorySeparatorChar)).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(file.Replace('\\', Path.DirectorySeparatorChar));
            // For example, with folder "C:\o\881", the file "C:\o\881\画图.png" passes. The file
            // "C:\o\881\..\画图.png" resolves to "C:\o\画图.png" and fails.
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }


        /// <summary>
        /// Fills one ribbon group for the given product, chosen by the group's label. The 云教学工具
        /// group is built here from structure data, and the other four labels go to their own
        /// builders. A label not listed leaves the group untouched.
        /// </summary>
        public void initialResourceLibrary(ProductBean person, RibbonGroup group)
        {
            if (group.Label.Equals("云教学工具"))
            {
                group.Visible = true;
                string path = RibbonMain.officePath;
                // officePath is the local icon cache root. It is created if it is missing so that
                // per-scheme icon folders can be added under it.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                RibbonGroup ribGroup = group as RibbonGroup;

                StructsObject firstSo = null;
                #region
                // The root StructsObject comes from the cached tempds table in cache mode, or from
                // the product bean otherwise.
                if (isCacheFlag)
                {
                    // Only the first row with this PRODUCT_ID and IS_ROOT = 1 is used. If no row
                    // matches, indexing [0] throws.
                    DataRow structureRow = tempds.Tables[0].Select("PRODUCT_ID='" + person.ProductId + "' AND IS_ROOT = 1")[0];
                    firstSo = DSUtillity.getObjectFromDataRow(structureRow, person);
                }
                else
                {
                    firstSo = DSUtillity.getObjectFromProductBean(person);
                }


                #endregion
                #region
                // The root object is tagged as the subject tool group with Show_type "1" before it
                // is stored on the group. Each button's clone starts from these values.
                firstSo.GroupType = "eduoffice_xkgj";
                firstSo.Show_type = "1";
                #endregion
                ribGroup.Tag = firstSo;
                // The buttons are filled only when the root's ybk_Type is "ybk_xkgj". For any
                // other type, the group is made visible but its buttons are not changed.
                if (firstSo.ybk_Type.Equals("ybk_xkgj"))
                {
                    #region
                    // The structure list is requested from the data interface first. If that fails
                    // or returns no structures, the structure list stored locally by the installer
                    // is used.
                    StructureInfos infos = Globals.ThisAddIn.dataInterface.GetOfficeStructureByScheme(firstSo.Scheme_id);
                    if (infos != null && infos.Success && infos.Structures != null && infos.Structures.Count > 0)
                    {
                        // Buttons are matched to structures by position. Button k shows structure
                        // k, and buttons beyond the structure count are hidden. For example, with
                        // 6 buttons and 4 structures, buttons 4 and 5 are hidden.
                        for (int k = 0; k < group.Items.Count; k++)
                        {
                            RibbonToggleButton tb = group.Items[k] as RibbonToggleButton;
                            tb.Checked = false;
                            if (k < infos.Structures.Count)
                            {
                                // Both handlers are removed before one is added, because the same
                                // buttons are refilled on every subject switch and repeated +=
                                // calls would stack handlers.
                                tb.Click -= ShowToolFunction;
                                tb.Click -= ShowPan;

                                tb.Visible = true;
                                tb.Label = infos.Structures[k].StructureName;
                                #region
                                // Each button gets its own clone of the root, so the structure
                                // fields set next stay separate per button.
                                StructsObject so = (StructsObject)CloneObject(firstSo);
                                so.Structure_code = infos.Structures[k].StructureCode;
                                so.Structure_id = infos.Structures[k].StructureId.ToString();
                                so.Structure_name = infos.Structures[k].StructureName;
                                so.Parent_id = infos.Structures[k].ParentId.ToString();
                                so.Show_type = infos.Structures[k].ShowType.ToString();
                                so.GroupType = "eduoffice_xkgj";
                                #endregion
                                tb.Description = person.ProductName;
                                tb.Tag = so;

                                // Show_type "1" opens a pane through ShowPan and "2" runs
                                // ShowToolFunction. Any other value leaves the button with no
                                // click handler.
                                if (so.Show_type.Equals("1"))
                                {
                                    tb.Click += ShowPan;
                                }
                                else if (so.Show_type.Equals("2"))
                                {
                                    tb.Click += ShowToolFunction;
                                }

                                //填充初始化message对象
                                #region
                                if (File.Exists(path + "\\" + firstSo.Scheme_id + "1\\" + infos.Structures[k].StructureName.Trim() + ".png"))
                                {
                                    // Icons are cached as officePath\<Scheme_id>1\<trimmed
                                    // structure name>.png. For example, scheme "88" and structure
                                    // "画图" give officePath\881\画图.png. The file is opened with
                                    // FileShare.ReadWrite so that reading does not deny other
                                    // writers or readers.
                                    using (Stream fs = new FileStream(path + "\\" + firstSo.Scheme_id + "1\\" + infos.Structures[k].StructureName.Trim() + ".png", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))//图标
                                    {
                                        try
                                        {
                                            tb.Image = new Bitmap(fs);
                                            fs.Close();
                                        }
                                        catch (Exception ex)
                                        {
                                            //加载失败时使用默认的图标

                                            InfoLog.write("图标存在但是异常，异常信息：" + ex.Message, true);
                                            // An icon file that exists but cannot be decoded falls
                                            // back to the built-in default image.
                                            tb.Image = Resources.xkgj;
                                        }
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        string iconUrl = "";
                                        if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                                        {
                                            iconUrl = ThisAddIn.GlobalDownLoadIP + "down/icon/" + so.Product_id + "/" + so.Scheme_id + "/" + infos.Structures[k].StructureIdChar + ".png";
                                        }
                                        else
                                        {
                                            iconUrl = RibbonMain.protocol + ThisAddIn.GlobalDownLoadIP + "/down/icon/" + so.Product_id + "/" + so.Scheme_id + "/" + infos.Structures[k].StructureIdChar + ".png";
                                        }

                                        string savepath = path + "\\" + firstSo.Scheme_id + "1\\" + infos.Structures[k].StructureName.Trim() + ".png";
                                        // The save path is built from the structure name, so the
                                        // download runs only when the resolved path stays inside
                                        // the scheme's icon folder.
                                        if (IsInsideFolder(path + "\\" + firstSo.Scheme_id + "1", savepath))
                                        {
                                            Directory.CreateDirectory(path + "\\" + firstSo.Scheme_id + "1");
                                            Thread showThread = new Thread(new ParameterizedThreadStart(ThreadMethodDown));
                                            // The download runs in the background. This pass still
                                            // shows the default icon, and the downloaded file is
                                            // picked up the next time the group is built.
                                            showThread.Start(new object[] { iconUrl, savepath });
                                        }
                                    }
                                    catch (Exception ee)
                                    {
                                        InfoLog.write("下载没有的图标异常：" + ee.Message, true);
                                    }

                                    InfoLog.write("新版office没有找到图标：" + path + "\\" + firstSo.Scheme_id + "1\\" + infos.Structures[k].StructureName.Trim() + ".png", true);
                                    tb.Image = Resources.xkgj;
                                }
                                #endregion
                            }
                            else
                            {
                                // Buttons with no matching structure are hidden. Their old Tag and
                                // handlers are left in place.
                                tb.Visible = false;
                            }
                        }
                        // After a successful online query, this return skips the local fallback.
                        return;
                    }
                    else
                    {
                        // The installer is configured for this product's scheme with Replace
                        // synchronisation, and only its local structure data is read through
                        // QueryLocal.
                        InstallConfig config = new InstallConfig
                        {
                            SchemeId = person.SchemeId,
                            SyncConfig = new SynchronizeConfig
                            {
                                SynchronizeType = EnumSynchronizeType.Replace
                            }
                        };
                        DsOfficeInstallLib.Installer installer = new DsOfficeInstallLib.Installer(config);
                        DsOfficeInstallLib.Entities.StructureInfos entity = installer.QueryLocal();
                        if (entity != null && entity.Structures != null && entity.Structures.Count > 0)
                        {
                            Console.WriteLine("Succ");

                            if (entity != null && entity.Structures.Count > 0)
                            {
                                // The local fallback fills buttons by the same position rule as
                                // the online path. However, it does not reset Checked and does not
                                // download missing icons.
                                for (int k = 0; k < group.Items.Count; k++)
                                {

                                    RibbonToggleButton tb = group.Items[k] as RibbonToggleButton;
                                    if (k < entity.Structures.Count)
                                    {
                                        tb.Click -= ShowToolFunction;
                                        tb.Click -= ShowPan;

                                        tb.Visible = true;
                                        tb.Label = entity.Structures[k].StructureName;
                                        #region
                                        // The clone keeps the root's GroupType "eduoffice_xkgj",
                                        // so it is not set again here.
                                        StructsObject so = (StructsObject)CloneObject(firstSo);
                                        so.Structure_code = entity.Structures[k].StructureCode;
                                        so.Structure_id = entity.Structures[k].StructureId.ToString();
                                        so.Structure_name = entity.Structures[k].StructureName;
                                        so.Parent_id = entity.Structures[k].ParentId.ToString();
                                        so.Show_type = entity.Structures[k].ShowType.ToString();
                                        #endregion
                                        tb.Description = person.ProductName;
                                        tb.Tag = so;

                                        if (so.Show_type.Equals("1"))
                                        {
                                            tb.Click += ShowPan;
                                        }
                                        else if (so.Show_type.Equals("2"))
                                        {
                                            tb.Click += ShowToolFunction;
                                        }

                                        //填充初始化message对象
                                        #region
                                        if (File.Exists(path + "\\" + firstSo.Scheme_id + "1\\" + entity.Structures[k].StructureName.Trim() + ".png"))
                                        {
                                            using (Stream fs = new FileStream(path + "\\" + firstSo.Scheme_id + "1\\" + entity.Structures[k].StructureName.Trim() + ".png", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))//图标
                                            {

                                                // Here an undecodable icon file is not caught
                                                // locally, and an error from it goes to the caller.
                                                tb.Image = new Bitmap(fs);
                                                fs.Close();
                                            }
                                        }
                                        else
                                        {
                                            // A missing icon is logged and replaced by the default
                                            // image.
                                            InfoLog.write("新版office没有找到图标：" + path + "\\" + firstSo.Scheme_id + "1\\" + entity.Structures[k].StructureName.Trim() + ".png", true);
                                            tb.Image = Resources.xkgj;

                                        }
                                        #endregion
                                    }
                                    else
                                    {
                                        tb.Visible = false;
                                    }
                                }
                            }
                            else
                            {
                                InfoLog.write("结构id为：" + firstSo.Structure_id + ",返回的数据为空或者异常。", true);
                                for (int k = 0; k < group.Items.Count; k++)
                                {
                                    RibbonToggleButton tb = group.Items[k] as RibbonToggleButton;

                                    if (k == 0)
                                    {
                                        tb.Visible = true;
                                        tb.Enabled = false;
                                        tb.Label = "学科工具";
                                        tb.Image = Resources.xkgj;
                                    }
                                    else
                                    {
                                        tb.Visible = false;
                                        tb.Enabled = false;
                                    }
                                }
                                group.Visible = false;
                            }
                        }
                        else
                        {
                            // When no structures are available at all, the first button shows as a
                            // disabled "学科工具" with the default icon, and the rest are hidden and
                            // disabled.
                            Console.WriteLine("Failed");
                            InfoLog.write("结构id为：" + firstSo.Structure_id + ",返回的数据为空或者异常。", true);
                            for (int k = 0; k < group.Items.Count; k++)
                            {
                                RibbonToggleButton tb = group.Items[k] as RibbonToggleButton;

                                if (k == 0)
                                {
                                    tb.Visible = true;
                                    tb.Enabled = false;
                                    tb.Label = "学科工具";
                                    tb.Image = Resources.xkgj;
                                }
                                else
                                {
                                    tb.Visible = false;
                                    tb.Enabled = false;
                                }
                            }
                            // The whole group is hidden, which undoes the Visible = true set at
                            // the start of this branch.
                            group.Visible = false;
                        }
                    }
                    #endregion
                }
            }
            else if (group.Label.Equals("云资源"))
            {
                // The resource, paper, question and lesson groups are each filled by their own
                // builder.
                initialZYK(person, group);
            }
            else if (group.Label.Equals("云试卷"))
            {
                this.initialYSJ(person, group);
            }
            else if (group.Label.Equals("云试题"))
            {
                this.InitialSetData(person, group);
            }
            else if (group.Label.Equals("云备课"))
            {
                this.initialYBK(person, group);
            }

        }

        /// <summary>
        /// Sets up the resource library group. The group Tag marks it as always shown with
        /// GroupType "eduoffice_zyk". Each control's Tag gets a ResourceAndTestBtnTagObj, and
        /// galShapes_Click reads its TagLabel as the product name passed to the pane.
        /// </summary>
        private void initialZYK(ProductBean person, RibbonGroup group)
        {
            RibbonGroup ribGroup = group as RibbonGroup;
            StructsObject firstSo = new StructsObject();
            firstSo.ProductName = person.ProductName;
            firstSo.ShowAlways = true;
            firstSo.GroupType = "eduoffice_zyk";
            ribGroup.Tag = firstSo;
            // Every control gets a new tag object, so the tags of different buttons never share an
            // instance.
            foreach (RibbonControl c in ribGroup.Items)
            {
                ResourceAndTestBtnTagObj rot = new ResourceAndTestBtnTagObj();
                rot.TagLabel = person.ProductName;
                rot.SchemId = person.SchemeId;
                c.Tag = rot;
            }
        }
        /// <summary>
        /// Sets up the paper library group like initialZYK, with GroupType "eduoffice_sjk". It does
        /// so only inside Word, and in any other host the group's tags keep their previous values.
        /// </summary>
        private void initialYSJ(ProductBean person, RibbonGroup group)
        {
            // The host is found from the last backslash-separated part of the current process's
            // main module path, lowercased. For example, "C:\...\WINWORD.EXE" gives "winword.exe".
            string pName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            string[] strArr = pName.Split('\\');
            pName = strArr[strArr.Length - 1];
            pName = pName.ToLower();
            // A non-null WordApplication also counts as running in Word, even if the executable
            // name differs.
            if ("winword.exe" == pName || Globals.ThisAddIn.WordApplication != null)
            {
                RibbonGroup ribGroup = group as RibbonGroup;
                StructsObject firstSo = new StructsObject();
                firstSo.ProductName = person.ProductName;
                firstSo.ShowAlways = true;
                firstSo.GroupType = "eduoffice_sjk";
                ribGroup.Tag = firstSo;
                foreach (RibbonControl c in ribGroup.Items)
                {
                    ResourceAndTestBtnTagObj rot = new ResourceAndTestBtnTagObj();
                    rot.TagLabel = person.ProductName;
                    rot.SchemId = person.SchemeId;
                    c.Tag = rot;
                }
            }
        }
    }
}
