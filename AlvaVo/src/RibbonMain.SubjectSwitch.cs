/*
 * Switches the add-in's ribbon to the subject product picked in a gallery and rebuilds everything
 * that depends on that choice. galShapes_Click marks the chosen gallery item and finds the
 * matching ProductBean. It then calls initialResourceLibrary for every ribbon group, records the
 * current semester and subject, re-enables buttons from the product's permission modules and
 * reopens open task panes for the new product. initialResourceLibrary dispatches on the group
 * label: the "云教学工具" group gets one button per structure, fetched online or from the local
 * installer, with icons read from or downloaded into officePath, while other labels go to
 * initialZYK, initialYSJ, InitialSetData or initialYBK. The static threadflag is a busy guard
 * shared with other handlers: it is cleared while a switch runs and restored in a finally block,
 * and isCacheFlag chooses between the online lists and the cached personListCache and tempds data
 * throughout.
 */
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Ribbon;
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlvaVo.CustomControl;
using AlvaVo.AlnoTro;
using AlvaVo.FileDownload;
using AlvaVo.Interface;
using AlvaVo.Model;
using AlvaVo.Ole;
using AlvaVo.Properties;
using AlvaVo.Tasks;
using AlvaVo.Utillity;
using AlvaVo.Views;
using AlvaVo.WebService;
using DsOfficeInstallLib;
using DsOfficeInstallLib.Config;
using DsOfficeInstallLib.Entities;

namespace AlvaVo
{
    public partial class RibbonMain
    {
        /// <summary>
        /// Handles a click on the subject gallery. The sender must be the RibbonGallery, and its
        /// selected item's Tag a StructsObject whose ProductName is looked up among the
        /// ProductBeans. Exceptions in the main body are swallowed by an empty catch, and the guard
        /// is still reset in finally.
        /// </summary>
        public void galShapes_Click(object sender, RibbonControlEventArgs e)
        {
            // threadflag false means a switch is already running, so no second one starts. Instead
            // the current subject tool control's proc, from the cached or non-cached control as
            // chosen by isCacheFlag, is passed to DSUtillity.HandleProcess and the click ends.
            // Failures there are ignored.
            if (!threadflag)
            {
                try
                {
                    if (!isCacheFlag)
                    {
                        if (SubjectToolUserControl.proc != null)
                        {
                            DSUtillity.HandleProcess(SubjectToolUserControl.proc);
                        }
                    }
                    else
                    {
                        if (SubjectToolUserControlCache.proc != null)
                        {
                            DSUtillity.HandleProcess(SubjectToolUserControlCache.proc);
                        }
                    }
                }
                catch
                {
                }
                return;
            }
            // Claims the guard before touching any control, so a second gallery click during this
            // switch takes the early-return branch above; the finally block at the end releases
            // it.
            threadflag = false;
            try
            {
                // Disables each toggle in loginChangeXKGJStateBtnList before the new product is
                // loaded; whether they come back on depends on the permission pass below or on
                // other handlers.
                foreach (RibbonToggleButton rib in loginChangeXKGJStateBtnList)
                {
                    rib.Enabled = false;
                }
                Microsoft.Office.Tools.Ribbon.RibbonGallery gal = (Microsoft.Office.Tools.Ribbon.RibbonGallery)sender;
                // Every gallery item is reset to the daixuan image and only the selected one then
                // gets xuanzhong, so after each click exactly one item carries the selected image.
                foreach (Microsoft.Office.Tools.Ribbon.RibbonDropDownItem opt in gal.Items)
                {
                    opt.Image = Resources.daixuan;
                }
                Microsoft.Office.Tools.Ribbon.RibbonDropDownItem ddi = gal.SelectedItem;

                ddi.Image = Resources.xuanzhong;
                // Only ProductName, YbkProduct and OfficeProduct of this tag are read below.
                StructsObject structsObject = ddi.Tag as StructsObject;
                // Online mode searches personList, cached mode personListCache. Only the first
                // ProductBean whose ProductName equals the chosen one is used, because of the
                // break. If none matches, no group is rebuilt, yet the gallery and tab labels
                // below still change.
                if (!isCacheFlag)
                {
                    foreach (CloudConfigInforLibrary.Model.ProductBean person in personList)
                    {
                        if (person.ProductName.Equals(structsObject.ProductName))
                        {
                            foreach (Microsoft.Office.Tools.Ribbon.RibbonGroup group in ribbonGroupList)
                            {
                                // Each ribbon group is rebuilt for the chosen product;
                                // initialResourceLibrary picks the work by the group's label, and
                                // groups with other labels are left as they are.
                                initialResourceLibrary(person, group);
                            }
                            // The current semester and subject are created on first use and
                            // afterwards overwritten in place, and only in online mode; the cached
                            // branch below leaves them unchanged.
                            if (ThisAddIn._currentSemester == null)
                            {
                                ThisAddIn._currentSemester = new Semester();
                            }
                            ThisAddIn._currentSemester.SemesterId = person.XdId;
                            // ProductName is split by position: the first two characters become
                            // the semester name and the rest the subject name. For a six-character
                            // name "ABCDEF" this gives "AB" and "CDEF". A name shorter than two
                            // characters throws here, the empty catch swallows it, and the
                            // remaining steps of the switch are skipped.
                            ThisAddIn._currentSemester.SemesterName = person.ProductName.Substring(0, 2);
                            if (ThisAddIn._currentSubject == null)
                            {
                                ThisAddIn._currentSubject = new Interface.Subject();
                            }
                            ThisAddIn._currentSubject.SubjectId = person.XkId;
                            ThisAddIn._currentSubject.SubjectName = person.ProductName.Substring(2);
                            break;
                        }
                    }
                }
                else
                {
                    foreach (CloudConfigInforLibrary.Model.ProductBean person in personListCache)
                    {
                        if (person.ProductName.Equals(structsObject.ProductName))
                        {
                            foreach (Microsoft.Office.Tools.Ribbon.RibbonGroup group in ribbonGroupList)
                            {
                                initialResourceLibrary(person, group);
                            }
                            break;
                        }
                    }
                }
                // Both the gallery and the ribbon tab show the chosen product name, whether or not
                // a matching ProductBean was found.
                gal.Label = structsObject.ProductName;
                tmpTab.Label = structsObject.ProductName;

                if (!isCacheFlag)
                {
                    // Permission reset: every toggle in loginChangeStateBtnList except the one
                    // labelled "云保存" is disabled, and its name is logged when it has one. The
                    // group loop below then enables only what the product's modules allow.
                    foreach (Microsoft.Office.Tools.Ribbon.RibbonControl boom in loginChangeStateBtnList)
                    {
                        if (boom is RibbonToggleButton)
                        {
                            RibbonToggleButton cb = boom as RibbonToggleButton;
                            if (!string.IsNullOrEmpty(cb.Name))
                                Utillity.InfoLog.write("当前执行退出操作控件名称为：" + cb.Name, true);
                            if (!cb.Label.Equals("云保存"))
                            {
                                cb.Enabled = false;
                            }
                        }
                    }
                    // Each group's Tag is read as a StructsObject. Its ybk_Type is compared with
                    // the ids of the YbkProduct modules and its GroupType with the ids of the
                    // OfficeProduct modules.
                    foreach (Microsoft.Office.Tools.Ribbon.RibbonGroup group in ribbonGroupList)
                    {
                        StructsObject temp = group.Tag as StructsObject;
                        // Order matters: the ybk_zxbj group is blanked whenever the product has
                        // any YbkProduct module, before the module loop runs. A module whose id is
                        // ybk_zxbj then re-enables the group's toggle buttons, while other item
                        // types in it stay disabled.
                        if (temp.ybk_Type.Equals("ybk_zxbj"))
                        {
                            //判断云组题是否需要临时隐藏
                            if (structsObject.YbkProduct != null && structsObject.YbkProduct.Modules.Count > 0)
                            {
                                foreach (Microsoft.Office.Tools.Ribbon.RibbonControl btn in group.Items)
                                { btn.Enabled = false; }
                            }

                        }
                        // This pass only enables; nothing in it disables a button. A group
                        // therefore stays as the reset above left it unless one of the modules
                        // matches its ybk_Type, and only RibbonToggleButton items are touched.
                        if (structsObject.YbkProduct != null)
                        {
                            foreach (CrmModule module in structsObject.YbkProduct.Modules)
                            {
                                if (temp.ybk_Type.Equals(module.ModuleId))
                                {
                                    foreach (Microsoft.Office.Tools.Ribbon.RibbonControl btn in group.Items)
                                    {
                                        if (btn is RibbonToggleButton)
                                        {
                                            RibbonToggleButton cb = btn as RibbonToggleButton;
                                            // In a ybk_stk group the "试题库" button needs only the
                                            // matching ybk_stk module, while every other button
                                            // also needs a ybk_stsc module. With modules {ybk_stk}
                                            // only "试题库" is enabled; with {ybk_stk, ybk_stsc} all
                                            // of them are.
                                            if (temp.ybk_Type.Equals("ybk_stk"))
                                            {
                                                if (cb.Label.Equals("试题库"))
                                                {
                                                    btn.Enabled = true;
                                                }
                                                else
                                                {
                                                    //当判断到是知识结构 题目收藏按钮 添加时判断有没有试题库权限
                                                    foreach (CrmModule module2 in structsObject.YbkProduct.Modules)
                                                    {
                                                        if (module2.ModuleId.Equals("ybk_stsc"))
                                                        {
                                                            btn.Enabled = true;
                                                        }
                                                    }

                                                }

                                            }
                                            else if (temp.ybk_Type.Equals("ybk_stsc"))
                                            {
                                                // In a ybk_stsc group, reached because a ybk_stsc
                                                // module matched, every button except "试题库" is
                                                // enabled. The inner loop enables the current button
                                                // whatever its label when a ybk_stk module is also
                                                // present. With {ybk_stsc} alone, "试题库" stays
                                                // disabled.
                                                if (!cb.Label.Equals("试题库"))
                                                {
                                                    btn.Enabled = true;
                                                }
                                                //当判断到是知识结构添加时判断有没有题目收藏权限
                                                foreach (CrmModule module2 in structsObject.YbkProduct.Modules)
                                                {
                                                    if (module2.ModuleId.Equals("ybk_stk"))
                                                    {
                                                        btn.Enabled = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Any other matching ybk_Type enables all of the
                                                // group's toggle buttons.
                                                btn.Enabled = true;
                                            }

                                        }
                                    }
                                }
                            }
                        }
                        // Office modules are matched against the group's GroupType.
                        // initialResourceLibrary sets eduoffice_xkgj on the "云教学工具" group, and
                        // initialZYK and initialYSJ set eduoffice_zyk and eduoffice_sjk.
                        if (structsObject.OfficeProduct != null)
                        {
                            foreach (CrmModule module in structsObject.OfficeProduct.Modules)
                            {
                                if (temp.GroupType.Equals(module.ModuleId))
                                {
                                    foreach (Microsoft.Office.Tools.Ribbon.RibbonControl btn in group.Items)
                                    {
                                        if (btn is RibbonToggleButton)
                                        {
                                            RibbonToggleButton cb = btn as RibbonToggleButton;
                                            // Buttons labelled "学科工具" are skipped. The placeholder
                                            // that initialResourceLibrary leaves disabled when no
                                            // structures are found is therefore not switched back
                                            // on by a matching module.
                                            if (!cb.Label.Equals("学科工具"))
                                            {
                                                btn.Enabled = true;
                                            }
                                        }
                                    }
                                }
                                else if (module.ModuleId.Equals("eduoffice_hx"))
                                {
                                    //辅助工具作为独立权限点加入配置
                                    if (group.Label.Equals("云教学工具"))
                                    {
                                        // An eduoffice_hx module enables only the "辅助工具" button of
                                        // the "云教学工具" group, whether or not eduoffice_xkgj also
                                        // matched that group.
                                        foreach (RibbonToggleButton tempBtn in group.Items)
                                        {
                                            if (tempBtn.Label.Equals("辅助工具"))
                                            {
                                                tempBtn.Enabled = true;
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }

                    // Re-points every open task pane at the new product. Panes are read by index
                    // into the taskPane field. An error anywhere in this pass is logged, and the
                    // finally block still releases the guard.
                    try
                    {
                        Utillity.InfoLog.write("进入切换学科功能逻辑，准备刷新customtaskpane面板的准备工作 当前为word文档", true);

                        Utillity.InfoLog.write("Globals.ThisAddIn.CustomTaskPanes.Count:" + Globals.ThisAddIn.CustomTaskPanes.Count, true);
                        if (Globals.ThisAddIn.CustomTaskPanes.Count > 0)
                        {
                            // Records whether a "试题编辑" pane was reopened, so the hook can be
                            // re-initialized once after all panes are handled.
                            bool valueflag = false;
                            for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
                            {
                                taskPane = Globals.ThisAddIn.CustomTaskPanes[i];

                                // A pane hosting SubjectToolUserControl belongs to the previous
                                // subject's tools. It is hidden, its panel1 is hidden, and
                                // removeCustomPanes is called instead of reopening it.
                                if (taskPane != null && taskPane.Control is BaseUserControl && (taskPane.Control.Controls[0] is SubjectToolUserControl))
                                {
                                    try
                                    {
                                        if (taskPane.Visible)
                                        {
                                            taskPane.Visible = false;
                                        }

                                        SubjectToolUserControl stuc = taskPane.Control.Controls[0] as SubjectToolUserControl;


                                        if (stuc != null)
                                        {
                                            stuc.panel1.Visible = false;
                                        }
                                    }
                                    catch
                                    {

                                    }
                                    removeCustomPanes();
                                }
                                else
                                {
                                    try
                                    {
                                        // Other panes are rebuilt for the new product. The hosted
                                        // control's Tag is the ribbon toggle button that opened
                                        // it. That button's Tag is the ResourceAndTestBtnTagObj
                                        // whose TagLabel group initializers such as initialZYK and
                                        // initialYSJ have just set to the new product name.
                                        UserControl uc = taskPane.Control.Controls[0] as UserControl;


                                        Microsoft.Office.Tools.Ribbon.RibbonToggleButton btn = uc.Tag as Microsoft.Office.Tools.Ribbon.RibbonToggleButton;



                                        // Unless this is the only open pane, the last toggled
                                        // button is unchecked before the pane is rebuilt.
                                        if (Globals.ThisAddIn.CustomTaskPanes.Count != 1 && lastBtn != null)
                                        {
                                            lastBtn.Checked = false;
                                        }


                                        // Lets pending window messages run before the pane is
                                        // rebuilt.
                                        System.Windows.Forms.Application.DoEvents();
                                        ResourceAndTestBtnTagObj tagObjTmp = btn.Tag as ResourceAndTestBtnTagObj;
                                        // Sets threadflag back to true before the pane is
                                        // reopened, so the guard no longer blocks other handlers
                                        // while GlobalgetToolPane and the pane controls run.
                                        RibbonMain.threadflag = true;
                                        // The button label decides which pane to rebuild. Each
                                        // library pane (试卷库, 备课库, 试题库, 资源库) unhooks ThisAddIn.hook
                                        // and calls GlobalgetToolPane with its key and "-" plus
                                        // the trimmed product label. It then queues InitPage on
                                        // its control with BeginInvoke, so page loading finishes
                                        // after this method returns. Labels not listed rebuild
                                        // nothing.
                                        switch (btn.Label)
                                        {
                                            case "试卷库":
                                                if (ThisAddIn.hook != null)
                                                { ThisAddIn.hook.UnHook(); }
                                                GlobalgetToolPane("shijuanku", "-" + tagObjTmp.TagLabel.Trim(), taskPane);
                                                if (CloudPaperControl != null)
                                                {
                                                    CloudPaperControl.Tag = btn;
                                                    CloudPaperControl.BeginInvoke(CloudPaperControl.InitPage, tagObjTmp.TagLabel.Trim());
                                                }
                                                break;
                                            case "备课库":
                                                if (ThisAddIn.hook != null)
                                                { ThisAddIn.hook.UnHook(); }
                                                GlobalgetToolPane("beikeku", "-" + tagObjTmp.TagLabel.Trim(), taskPane);
                                                if (PrepareControl != null)
                                                {
                                                    PrepareControl.Tag = btn;
                                                    PrepareControl.BeginInvoke(PrepareControl.InitPage, tagObjTmp.TagLabel.Trim());
                                                }
                                                break;
                                            case "试题库":
                                                if (ThisAddIn.hook != null)
                                                { ThisAddIn.hook.UnHook(); }
                                                GlobalgetToolPane("shitiku", "-" + tagObjTmp.TagLabel.Trim(), taskPane);
                                                if (QuesControl != null)
                                                {
                                                    QuesControl.Tag = btn;
                                                    QuesControl.BeginInvoke(QuesControl.InitPage, tagObjTmp.TagLabel.Trim());
                                                }
                                                break;
                                            case "资源库":
                                                if (ThisAddIn.hook != null)
                                                { ThisAddIn.hook.UnHook(); }
                                                GlobalgetToolPane("ziyuanku", "-" + tagObjTmp.TagLabel.Trim(), taskPane);
                                                if (RuserControl != null)
                                                {
                                                    RuserControl.Tag = btn;
                                                    RuserControl.BeginInvoke(RuserControl.InitPage, tagObjTmp.TagLabel.Trim());
                                                }

                                                break;
                                            // Question editing keeps the hook active: it is
                                            // unhooked and re-initialized, and valueflag is set.
                                            // If that throws, the hook is removed, the error is
                                            // logged and the pane is still opened.
                                            // MainControl.InitLoad runs synchronously, unlike the
                                            // queued InitPage calls above.
                                            case "试题编辑":
                                                try
                                                {
                                                    valueflag = true;
                                                    if (ThisAddIn.hook != null)
                                                    {
                                                        ThisAddIn.hook.UnHook();
                                                        ThisAddIn.hook.InitHook();
                                                    }

                                                }
                                                catch (Exception ex)
                                                {
                                                    Utillity.InfoLog.write("弹出试题编辑面板时钩子出错,停止使用钩子", true);
                                                    Utillity.InfoLog.write(ex.Message, true);
                                                    if (ThisAddIn.hook != null)
                                                    { ThisAddIn.hook.UnHook(); }
                                                }
                                                GlobalgetToolPane("shiti", "-" + tagObjTmp.TagLabel.Trim(), taskPane);
                                                if (MainControl != null)
                                                {
                                                    MainControl.Tag = btn;
                                                    MainControl.InitLoad(tagObjTmp.TagLabel.Trim());
                                                }
                                                break;

                                        }
                                        // myTaskPane is made visible whichever case ran. An
                                        // exception while handling this pane only restores
                                        // threadflag, and the loop goes on to the next pane.
                                        myTaskPane.Visible = true;
                                        RibbonMain.threadflag = true;
                                    }
                                    catch
                                    {
                                        RibbonMain.threadflag = true;
                                    }
                                }
                            }

                            // Panes handled later in the loop may have unhooked the hook. So if
                            // any question-editing pane was reopened, the hook is unhooked and
                            // re-initialized once more at the end.
                            if (valueflag)
                            {
                                if (ThisAddIn.hook != null)
                                {
                                    ThisAddIn.hook.UnHook();
                                    ThisAddIn.hook.InitHook();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Utillity.InfoLog.write("切换学科功能，刷新右侧展示面板出错：" + ex.Message, true);
                    }
                }
                else
                {
                    // Cached mode applies no module permissions and walks no panes. It reopens
                    // only the last button through ShowPan when that button is still enabled,
                    // setting threadflag to true first, and otherwise removes the custom panes.
                    if (lastBtn != null && lastBtn.Enabled)
                    {
                        RibbonMain.threadflag = true;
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
                // Releases the guard once the switch body ends, including after an exception
                // swallowed by the empty catch, so the next gallery click is processed normally.
                threadflag = true;
            }
        }

        /// <summary>
        /// 微软官方思路进行克隆对象
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private object CloneObject(object o)
        {
            // Makes a shallow copy. A new instance of o's runtime type is created, then every
            // public property with a setter is read from o and written to the copy. Reference-type
            // values end up shared by both objects. Read-only properties and fields keep the
            // values the constructor gave them. initialResourceLibrary uses this to give each
            // structure button its own StructsObject.
            Type t = o.GetType();
            PropertyInfo[] pi = t.GetProperties();

            // InvokeMember with CreateInstance and an empty name calls the public parameterless
            // constructor; a type without one makes this throw MissingMethodException.
            Object p = t.InvokeMember("",
                BindingFlags.CreateInstance, null, o, null);

            foreach (PropertyInfo pp in pi)
            {
                if (pp.CanWrite)
                {
                    Object value = pp.GetValue(o, null);

                    pp.SetValue(p, value, null);
                }

            }
            return p;
        }

        /// <summary>
        /// 下载图标
        /// </summary>
        /// <param name="obj"></param>
        private static void ThreadMethodDown(object obj)
        {
            try
            {
                // Expects an object[] of {download url, target file path}, as passed to
                // Thread.Start by initialResourceLibrary. It runs on its own thread, so a failure
                // is only logged and never reaches the ribbon.
                object[] xArray = obj as object[];

                string url = xArray[0].ToString();
                string filepath = xArray[1].ToString();
                HttpDownload http = new HttpDownload();
                http.DownloadFile(url, filepath);
            }
            catch (Exception ex)
            {
                Utillity.InfoLog.write("下载图标异常：" + ex.Message, true);
            }
        } 

        private static bool IsInsideFolder(string folder, string path)
        {
            // Both paths are made absolute, so ".." segments are resolved before comparing. The
            // trailing separator keeps a sibling folder with the same prefix from matching: folder
            // C:\icons\71 gives root C:\icons\71\, which C:\icons\710\a.png does not start with.
            // Case is ignored, as Windows paths are.
            string root = Path.GetFullPath(folder).TrimEnd('\\', '/') + "\\";
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 新版本产品切换->云资源库和云试卷库 需要添加属性面板相关逻辑

        /// </summary>
        /// <param name="person">切换学科以后需要的人员信息</param>
        /// <param name="group">ribbon对应的group</param>
        public void initialResourceLibrary(CloudConfigInforLibrary.Model.ProductBean person, Microsoft.Office.Tools.Ribbon.RibbonGroup group)
        {

            // Only this label gets structure buttons. Other labels are dispatched to their own
            // initializers at the end, and unknown labels are ignored.
            if (group.Label.Equals("云教学工具"))
            {
                group.Visible = true;

                // officePath holds the icon cache and is created when missing before any icon file
                // is checked.
                string localPath = officePath;
                if (!Directory.Exists(localPath))
                {
                    Directory.CreateDirectory(localPath);
                }

                Microsoft.Office.Tools.Ribbon.RibbonGroup ribbonGroup = group;
                StructsObject structsObject = null;
                // Cached mode takes the product's root row (IS_ROOT = 1) from tempds. When Select
                // returns no row, the [0] index throws, which ends the switch through
                // galShapes_Click's catch. Online mode builds the object directly from the
                // ProductBean.
                if (isCacheFlag)
                {
                    DataRow dr = tempds.Tables[0].Select("PRODUCT_ID=' " + person.ProductId + " ' AND IS_ROOT = 1")[0];
                    structsObject = DSUtillity.getObjectFromDataRow(dr, person);
                }
                else
                {
                    structsObject = DSUtillity.getObjectFromProductBean(person);
                }
                //构造学科工具的GroupType变量,用于切换学科改变可用性
                structsObject.GroupType = "eduoffice_xkgj";
                structsObject.Show_type = "1";
                ribbonGroup.Tag = structsObject;

                // Only a product whose ybk_Type is ybk_xkgj gets structure buttons. For any other,
                // the group is shown and its tag replaced, but its buttons are left untouched.
                if (structsObject.ybk_Type.Equals("ybk_xkgj"))
                {
                    // Structures are first requested online for the scheme. The local installer is
                    // the fallback when that call fails or returns none.
                    Model.StructureInfos struInfos2 = Globals.ThisAddIn.dataInterface.GetOfficeStructureByScheme(structsObject.Scheme_id);
                    if (struInfos2 != null && struInfos2.Success && struInfos2.Structures != null && struInfos2.Structures.Count > 0)
                    {
                        // Buttons are matched to structures by index: button j shows structure j,
                        // surplus buttons are hidden, and structures beyond the button count get
                        // no button. With 3 structures and 5 buttons, buttons 0 to 2 are shown and
                        // 3 and 4 hidden.
                        for (int j = 0; j < group.Items.Count; j++)
                        {
                            RibbonToggleButton btn = group.Items[j] as RibbonToggleButton;
                            btn.Checked = false;
                            if (j < struInfos2.Structures.Count)
                            {
                                // Both handlers are removed before one is added, so repeated
                                // subject switches never stack handlers on the same button;
                                // removing a handler that was not attached does nothing.
                                btn.Click -= ShowToolFunction;
                                btn.Click -= ShowPan;
                                btn.Visible = true;
                                btn.Label = struInfos2.Structures[j].StructureName;
                                // Each button gets its own clone, so per-structure fields do not
                                // overwrite the shared group tag. Numeric ids are cast to int and
                                // turned into strings.
                                StructsObject myTags = (StructsObject)CloneObject(structsObject);
                                myTags.Structure_code = struInfos2.Structures[j].StructureCode;
                                myTags.Structure_id = (int)struInfos2.Structures[j].StructureId + "";
                                myTags.Structure_name = struInfos2.Structures[j].StructureName;
                                myTags.Parent_id = (int)struInfos2.Structures[j].ParentId + "";
                                myTags.Show_type = (int)struInfos2.Structures[j].ShowType + "";
                                myTags.GroupType = "eduoffice_xkgj";
                                btn.Description = person.ProductName;
                                btn.Tag = myTags;
                                // Show_type 1 opens a pane through ShowPan and 2 runs
                                // ShowToolFunction. Any other value leaves the button with no
                                // click handler.
                                if (myTags.Show_type.Equals("1"))
                                {
                                    btn.Click += ShowPan;
                                }
                                else if (myTags.Show_type.Equals("2"))
                                {
                                    btn.Click += ShowToolFunction;
                                }
                                // Icons are cached at officePath\{Scheme_id}1\{trimmed structure
                                // name}.png, with the digit 1 appended to the scheme id. For
                                // Scheme_id 42 and structure name "Map", the file is
                                // officePath\421\Map.png.
                                if (File.Exists(localPath + "\\" + structsObject.Scheme_id + "1\\" + struInfos2.Structures[j].StructureName.Trim() + ".png"))
                                {
                                    // FileShare.ReadWrite lets the file open even if another
                                    // handle has it open for writing. A file that cannot be
                                    // decoded is logged and replaced by the default xkgj image.
                                    using (FileStream f = new FileStream(localPath + "\\" + structsObject.Scheme_id + "1\\" + struInfos2.Structures[j].StructureName.Trim() + ".png", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                    {
                                        try
                                        {
                                            btn.Image = new Bitmap(f);
                                            f.Close();
                                        }
                                        catch (Exception ex)
                                        {
                                            InfoLog.write("图标存在但是异常，异常信息：" + ex.Message, true);
                                            btn.Image = Resources.xkgj;
                                        }
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        // GlobalDownLoadIP is used as it is when it already
                                        // contains "http"; otherwise the protocol field is put in
                                        // front. The remote icon is addressed by Product_id,
                                        // Scheme_id and StructureIdChar, not by the structure name
                                        // used for the local file.
                                        string downloadUrl;
                                        if (ThisAddIn.GlobalDownLoadIP.Contains("http"))
                                        {
                                            downloadUrl = ThisAddIn.GlobalDownLoadIP + "down/icon/" + myTags.Product_id + "/" + myTags.Scheme_id + "/" + struInfos2.Structures[j].StructureIdChar + ".png";
                                        }
                                        else
                                        {
                                            downloadUrl = protocol + ThisAddIn.GlobalDownLoadIP + "down/icon/" + myTags.Product_id + "/" + myTags.Scheme_id + "/" + struInfos2.Structures[j].StructureIdChar + ".png";
                                        }
                                        string downloadpath = localPath + "\\" + structsObject.Scheme_id + "1\\" + struInfos2.Structures[j].StructureName.Trim() + ".png";
                                        //如果没有，先从网上下载
                                        if (IsInsideFolder(localPath + "\\" + structsObject.Scheme_id + "1", downloadpath))
                                        {
                                            // The download runs on a new thread and is not waited
                                            // for. This button gets the default xkgj image now,
                                            // and the downloaded icon is only used on a later
                                            // switch, once File.Exists finds it.
                                            Thread myThread = new Thread(ThreadMethodDown);
                                            myThread.Start(new object[] { downloadUrl, downloadpath });
                                        }
                                        else
                                        {
                                            InfoLog.write("图标路径不在图标目录内：" + downloadpath, true);
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                        InfoLog.write("下载没有的图标异常：" + ex.Message, true);
                                    }
                                    // The missing-icon message is logged whether or not a download
                                    // was started.
                                    InfoLog.write("新版office没有找到图标：" + localPath + "\\" + structsObject.Scheme_id + "1\\" + struInfos2.Structures[j].StructureName.Trim() + ".png", true);
                                    btn.Image = Resources.xkgj;
                                }

                            }
                            else
                            {
                                btn.Visible = false;
                            }
                        }
                    }
                    else
                    {
                        // Fallback: structures are queried from the local installer for
                        // person.SchemeId with DIRECT synchronization. They are mapped onto
                        // buttons by the same index rule as the online path.
                        InstallConfig config = new InstallConfig()
                        {
                            SchemeId = person.SchemeId,
                            SyncConfig = new SynchronizeConfig()
                            {
                                SynchronizeType = EnumSynchronizeType.DIRECT
                            }
                        };
                        Installer installer = new Installer(config);
                        DsOfficeInstallLib.Entities.StructureInfos installStructureInfos = installer.QueryLocal();
                        if (installStructureInfos != null && installStructureInfos.Structures != null && installStructureInfos.Structures.Count > 0)
                        {
                            Console.WriteLine("Succ");
                            if (installStructureInfos != null && installStructureInfos.Structures.Count > 0)
                            {
                                for (int j = 0; j < group.Items.Count; j++)
                                {
                                    RibbonToggleButton btn = group.Items[j] as RibbonToggleButton;
                                    if (j < installStructureInfos.Structures.Count)
                                    {
                                        btn.Click -= ShowToolFunction;
                                        btn.Click -= ShowPan;
                                        btn.Visible = true;
                                        btn.Label = installStructureInfos.Structures[j].StructureName;
                                        // GroupType is not set per button here, so each button
                                        // keeps whatever CloneObject copied from structsObject.
                                        StructsObject myTags1 = (StructsObject)CloneObject(structsObject);
                                        myTags1.Structure_code = installStructureInfos.Structures[j].StructureCode;
                                        myTags1.Structure_id = (int)installStructureInfos.Structures[j].StructureId + "";
                                        myTags1.Structure_name = installStructureInfos.Structures[j].StructureName;
                                        myTags1.Parent_id = (int)installStructureInfos.Structures[j].ParentId + "";
                                        myTags1.Show_type = (int)installStructureInfos.Structures[j].ShowType + "";
                                        btn.Description = person.ProductName;
                                        btn.Tag = myTags1;
                                        if (myTags1.Show_type.Equals("1"))
                                        {
                                            btn.Click += ShowPan;
                                        }
                                        else if (myTags1.Show_type.Equals("2"))
                                        {
                                            btn.Click += ShowToolFunction;
                                        }
                                        // This path only reads icons from the local cache. A
                                        // missing icon is logged and replaced by xkgj, and no
                                        // download is tried.
                                        if (File.Exists(localPath + "\\" + structsObject.Scheme_id + "1\\" + installStructureInfos.Structures[j].StructureName.Trim() + ".png"))
                                        {
                                            using (FileStream f = new FileStream(localPath + "\\" + structsObject.Scheme_id + "1\\" + installStructureInfos.Structures[j].StructureName.Trim() + ".png", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                            {
                                                btn.Image = new Bitmap(f);
                                                f.Close();
                                            }
                                        }
                                        else
                                        {
                                            InfoLog.write("新版office没有找到图标：" + localPath + "\\" + structsObject.Scheme_id + "1\\" + installStructureInfos.Structures[j].StructureName.Trim() + ".png", true);
                                            btn.Image = Resources.xkgj;
                                        }
                                    }
                                    else
                                    {
                                        btn.Visible = false;
                                    }
                                }
                            }
                            else
                            {
                                InfoLog.write("结构id为：" + structsObject.Structure_id + ",返回的数据为空或者异常。", true);
                                for (int j = 0; j < group.Items.Count; j++)
                                {
                                    RibbonToggleButton btn = group.Items[j] as RibbonToggleButton;
                                    if (j == 0)
                                    {
                                        btn.Visible = true;
                                        btn.Enabled = false;
                                        btn.Label = "学科工具";
                                        btn.Image = Resources.xkgj;
                                    }
                                    else
                                    {
                                        btn.Visible = false;
                                        btn.Enabled = false;
                                    }
                                }
                                group.Visible = false;
                            }
                        }
                        else
                        {
                            Console.WriteLine("Failed");
                            InfoLog.write("结构id为：" + structsObject.Structure_id + ",返回的数据为空或者异常。", true);
                            // With no structures from either source, the first button stays as a
                            // disabled "学科工具" placeholder and the rest are hidden and disabled.
                            // The whole group is then hidden, undoing the group.Visible set at the
                            // start.
                            for (int j = 0; j < group.Items.Count; j++)
                            {
                                RibbonToggleButton btn = group.Items[j] as RibbonToggleButton;
                                if (j == 0)
                                {
                                    btn.Visible = true;
                                    btn.Enabled = false;
                                    btn.Label = "学科工具";
                                    btn.Image = Resources.xkgj;
                                }
                                else
                                {
                                    btn.Visible = false;
                                    btn.Enabled = false;
                                }
                            }
                            group.Visible = false;
                        }

                    }

                }
            }
            else if (group.Label.Equals("云资源"))
            {
                // The remaining groups are re-tagged for the new product by their own
                // initializers. These branches use no officePath or structure data.
                this.initialZYK(person, group);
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
        /// Tags the group with a new StructsObject carrying the product name, ShowAlways and
        /// GroupType eduoffice_zyk, which galShapes_Click matches against OfficeProduct modules.
        /// Each control in the group gets its own ResourceAndTestBtnTagObj holding the product name
        /// as TagLabel and the scheme id. galShapes_Click later reads that TagLabel to reopen panes
        /// for the new product.
        /// </summary>
        private void initialZYK(CloudConfigInforLibrary.Model.ProductBean person, Microsoft.Office.Tools.Ribbon.RibbonGroup group)
        {
            Microsoft.Office.Tools.Ribbon.RibbonGroup ribbonGroup = group;
            StructsObject sb = new StructsObject();
            sb.ProductName = person.ProductName;
            sb.ShowAlways = true;
            //构造资源库控件分组-->资源库GroupType字段值
            sb.GroupType = "eduoffice_zyk";
            ribbonGroup.Tag = sb;
            foreach (Microsoft.Office.Tools.Ribbon.RibbonControl ribCon in ribbonGroup.Items)
            {
                ResourceAndTestBtnTagObj tagObj = new ResourceAndTestBtnTagObj();
                tagObj.TagLabel = person.ProductName;
                tagObj.SchemId = person.SchemeId;
                ribCon.Tag = tagObj;

            }
        }

        /// <summary>
        /// Does the same tagging as initialZYK but with GroupType eduoffice_sjk, and only when the
        /// host process is Word. In any other host, the group and its controls keep their previous
        /// tags.
        /// </summary>
        private void initialYSJ(CloudConfigInforLibrary.Model.ProductBean person, Microsoft.Office.Tools.Ribbon.RibbonGroup group)
        {
            // The executable name is the text after the last backslash, lowercased, so a module
            // path ending in \WINWORD.EXE becomes winword.exe.
            string fileName = Process.GetCurrentProcess().MainModule.FileName;
            string[] temp = fileName.Split(new char[] { '\\' });

            fileName = temp[temp.Length - 1];
            fileName = fileName.ToLower();

            if ("winword.exe" == fileName)
            {
                Microsoft.Office.Tools.Ribbon.RibbonGroup ribbonGroup = group;
                StructsObject sb = new StructsObject();
                sb.ProductName = person.ProductName;
                sb.ShowAlways = true;
                //构造试卷库的GroupType变量
                sb.GroupType = "eduoffice_sjk";
                ribbonGroup.Tag = sb;
                foreach (Microsoft.Office.Tools.Ribbon.RibbonControl ribCon in ribbonGroup.Items)
                {
                    ResourceAndTestBtnTagObj tagObj = new ResourceAndTestBtnTagObj();
                    tagObj.TagLabel = person.ProductName;
                    tagObj.SchemId = person.SchemeId;
                    ribCon.Tag = tagObj;

                }
            }
        }
    }
}
