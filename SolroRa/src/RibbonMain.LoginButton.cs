/*
 * Drives the ribbon's login and logout and fills the subject switcher that login depends on.
 * loginBtnStatic_Click takes an action label from the clicked control. The label 退出 runs logout
 * after a confirmation. A null sender logs in through the login form without showing it. Any other
 * sender opens the login dialog over the active Word or PowerPoint window. When the form reports
 * "succ", the handler rebuilds personList, refills switchBtn through galShapes_ItemsLoading, links
 * each subject to its CRM products, selects the last-used subject and enables ribbon groups by the
 * modules that product grants. checkbtn_Click uses threadflag as a busy guard around a question
 * check on the active Word document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Tools.Ribbon;
using SolroRa.Utillity;
using CloudConfigInforLibrary.Model;
using SolroRa.Views;
using Microsoft.Office.Tools.Word;
using SolroRa.Interface;
using SolroRa.Properties;
using System.Drawing;
using System.Windows.Forms;
using SolroRa.Model;
using SolroRa.AlnoTro;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Core;
using CloudConfigInforLibrary;


namespace SolroRa
{
    public partial class RibbonMain
    {
        /// <summary>
        /// The login form is created before the mode is known because both the silent path and the
        /// dialog path leave their result on it (loginReturn, CurrentName). The success block at
        /// the end runs after whichever branch was taken, and only proceeds when loginReturn
        /// matches "succ".
        /// </summary>
        internal void loginBtnStatic_Click(object sender, RibbonControlEventArgs e)
        {
            CloudLoginForm clf = new CloudLoginForm();
            clf.StartPosition = FormStartPosition.CenterScreen;

            string title = "";
            // After login a split button's own label holds the user name, so the action is read
            // from its first item, which carries 登录 or 退出.
            if (sender is RibbonSplitButton)
            {
                RibbonSplitButton ctb = sender as RibbonSplitButton;
                ctb.ShowLabel = true;
                RibbonButton rb2 = ctb.Items[0] as RibbonButton;
                title = rb2.Label;
            }
            // A plain button carries the action in its own label. For a sender of any other type,
            // title stays empty and the dialog branch below runs.
            if (sender is RibbonButton)
            {
                RibbonButton ctb = sender as RibbonButton;
                RibbonGroup rg = ctb.Parent as RibbonGroup;
                title = ctb.Label;
            }
            #region 退出
            // Logout needs two things: the confirmation dialog must set flag, and the cookie clear
            // must succeed. If the clear fails, the user sees a network message and the ribbon is
            // left unchanged.
            if (title == "退出")
            {
                LoginMessageBoxButtons lmb = new LoginMessageBoxButtons();
                lmb.ShowDialog();
                if (lmb.flag)
                {
                    InfoLog.write("开始进行退出操作", true);

                    if (GetWebMessage.CleanCookie())
                    {

                        InfoLog.write("执行退出操作时CustomTaskPanes个数为：" + Globals.ThisAddIn.CustomTaskPanes.Count, true);
                        // Panes are only hidden here. They are removed near the end of this block,
                        // after the ribbon controls are reset.
                        for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
                        {
                            if (Globals.ThisAddIn.CustomTaskPanes[i] != null)
                            {
                                Globals.ThisAddIn.CustomTaskPanes[i].Visible = false;
                            }
                        }
                        lastBtn = null;

                        InfoLog.write("执行退出操作时Tabs个数为：" + this.Tabs.Count, true);
                        // The switcher goes back to its placeholder label, and its group is shown
                        // again because a login with a single subject hides it.
                        switchBtn.Label = "学科名称";
                        if (switchBtn.Parent != null)
                        {
                            ((switchBtn.Parent as RibbonGroup)).Visible = true;
                        }
                        InfoLog.write("loginTBtnList中控件个数：" + loginTBtnList.Count, true);
                        // Each login split button is re-enabled with the 用户登录 caption and image.
                        // Its first item switches from 退出 back to 登录, so the next click on the
                        // item starts a login. Items with any other label keep their text.
                        foreach (object obj in loginTBtnList)
                        {
                            RibbonButton rb = (obj as RibbonSplitButton).Items[0] as RibbonButton;
                            if (obj is RibbonSplitButton)
                            {
                                RibbonSplitButton ctb = obj as RibbonSplitButton;

                                if (ctb != null)
                                {
                                    ctb.Enabled = true;
                                    InfoLog.write("登录按钮可用，名称更改为“用户登录”", true);
                                    ctb.Label = "用户登录";
                                    ctb.Image = Resources.userlogin;
                                }
                                if (rb.Label.Equals("退出"))
                                {
                                    rb.Enabled = true;
                                    InfoLog.write("当前按钮名称更改为登录", true);
                                    rb.Label = "登录";
                                    rb.Image = Resources.signin;
                                }
                            }

                        }
                        // Both tmpTab's label and is_Login are reset before the dependent controls
                        // are disabled.
                        tmpTab.Label = "学科Office工具";
                        Globals.ThisAddIn.is_Login = false;

                        // Only toggle buttons and galleries in this list are disabled. Controls of
                        // other types keep whatever state they had.
                        foreach (RibbonControl rc in loginChangeStateBtnList)
                        {
                            if (rc is RibbonToggleButton)
                            {
                                RibbonToggleButton rtb = rc as RibbonToggleButton;
                                if (!string.IsNullOrEmpty(rtb.Name))
                                {
                                    InfoLog.write("当前执行退出操作控件名称为：" + rtb.Name, true);
                                }
                                if (rtb.Label.Equals("上传"))
                                {
                                    rtb.Enabled = false;
                                }
                                else
                                {
                                    rtb.Enabled = false;
                                }
                            }
                            else if (rc is RibbonGallery)
                            {
                                rc.Enabled = false;
                            }

                        }
                        // i1 numbers the subject-tool toggles, and all of them are disabled. The
                        // first one is relabelled 学科工具, shown, and its group made visible. Each
                        // later one gets its index appended and is hidden; for example, the third
                        // becomes 学科工具2.
                        int i1 = 0;
                        foreach (RibbonToggleButton rtb in loginChangeXKGJStateBtnList)
                        {
                            rtb.Enabled = false;
                            if (i1 == 0)
                            {
                                rtb.Label = "学科工具";
                                rtb.Image = Resources.xkgj;
                                rtb.Visible = true;
                                if (rtb.Parent != null && rtb.Parent is RibbonGroup)
                                {
                                    RibbonGroup rg = rtb.Parent as RibbonGroup;
                                    rg.Visible = true;
                                }
                            }
                            else
                            {
                                rtb.Label = "学科工具" + i1;
                                rtb.Image = Resources.xkgj;
                                rtb.Visible = false;
                            }
                            i1++;
                        }
                        this.ResumeLayout(false);
                        loginFlag = false;
                        // These checkboxes are unchecked and disabled during login (see the
                        // success block), so logout makes them usable again.
                        foreach (RibbonCheckBox item in xkBtnTemp)
                        {
                            item.Enabled = true;
                        }
                        // The login path only ever raises the upload model's module flags to true.
                        // This call on the same shared model is made once the user has logged out.
                        ThisAddIn.crm_upload_model.CRMSetFlag();
                        // When isCloudUpload is "false", compared case-insensitively, every group
                        // except 用户登录 is hidden. A logged-out ribbon then shows only the login
                        // group.
                        if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                        {
                            foreach (RibbonGroup item in ribbonGroupList)
                            {
                                if (!item.Label.Equals("用户登录"))
                                {
                                    item.Visible = false;
                                }
                            }
                        }
                        if (Globals.ThisAddIn.CustomTaskPanes.Count > 0)
                        {
                            // Removal runs from the last index down, so each RemoveAt leaves the
                            // indices still to be visited unchanged. A failing removal is logged
                            // and the loop continues with the next lower index.
                            for (int i2 = Globals.ThisAddIn.CustomTaskPanes.Count - 1; i2 >= 0; i2--)
                            {
                                try
                                {
                                    Globals.ThisAddIn.CustomTaskPanes.RemoveAt(i2);
                                }
                                catch (Exception ex)
                                {
                                    InfoLog.write("移除CustomTaskPanes异常： 个数" + Globals.ThisAddIn.CustomTaskPanes.Count + " 个   异常信息：" + ex.Message, true);
                                }
                            }
                        }
                        GC.Collect();
                    }
                    else
                    {
                        InfoLog.write("当前执行退出操作SolroRa.Interface.GetWebMessage.CleanCookie()失败了！",true);
                        MessageBox.Show("注销操作失败，请检测网络是否能连接上服务器！", "提示");
                    }
                }
            }
            #endregion
            else if (sender == null)
            {
                // AutoLogin at start (ThisAddIn_Startup): the remembered name and password, without the dialog.
                clf.btnLogin_Click(null, null);
            }
            else
            {
                // An Owner of 0 means Word is the host. Any other value is treated as PowerPoint.
                // The dialog is parented to that application's active window.
                if (Globals.ThisAddIn.Owner == 0)
                    clf.ShowDialog(Globals.ThisAddIn.WordApplication.ActiveWindow as IWin32Window);
                else
                    clf.ShowDialog(Globals.ThisAddIn.PptApplication.ActiveWindow as IWin32Window);
            }
            #region 登录
            // The comparison ignores case, so "SUCC" also counts. A null or empty loginReturn
            // skips the whole block and leaves the ribbon as it was.
            if (!string.IsNullOrEmpty(clf.loginReturn) && string.Compare("succ", clf.loginReturn, true) == 0)
            {

                isCacheFlag = false;
                // Only products with id ybk or eduoffice contribute subject ids. dic drops an XkId
                // already seen in either product, so each id appears once. For example, ids 3, 7
                // and 3 again produce "xkid=3,7," before the trailing character is cut.
                Dictionary<string, SSVT> dic = new Dictionary<string, SSVT>();
                string xkids = "xkid=";
                foreach (CrmProduct cpd in CloudLoginForm.cookie.UserCrmInfo.Products)
                {
                    if (cpd.ProductId.Equals("ybk") || cpd.ProductId.Equals("eduoffice"))
                    {
                        foreach (SSVT item in cpd.SSVTs)
                        {
                            if (!dic.ContainsKey(item.XkId))
                            {
                                dic.Add(item.XkId, item);
                                xkids += item.XkId + ",";
                            }
                        }
                    }
                }
                // Drops the last character, so "xkid=3,7," becomes "xkid=3,7".
                xkids = xkids.Remove(xkids.Length-1,1);
                string message = string.Empty;
                XKConfigInfoList lists = GetWebMessage.CrmXKConfigInfor(xkids, ref message);
                // On failure the handler logs, shows error RM009 and returns. This happens before
                // personList, the switcher or is_Login are touched.
                if (lists == null || !lists.Success)
                {
                    InfoLog.write("用户获取学科配置信息初始化失败，错误信息：" + message, true);
                    MessageBox.Show("错误代码RM009：用户获取学科配置信息初始化失败，详细信息请参见日志！", "登录提示");
                    return;
                }
                // personList is rebuilt from scratch. An entry whose own Success is false is built
                // but not added, so it never reaches the switcher.
                personList.Clear();
                foreach (XKConfigInfo xkConfigInfo in lists.List)
                {
                    ProductBean pb = new ProductBean();
                    pb.ProductId = xkConfigInfo.Product_id;
                    pb.SchemeId = xkConfigInfo.Scheme_id;
                    pb.XkId = xkConfigInfo.Xkid;
                    pb.XdId = xkConfigInfo.Xdid;
                    pb.ProductName = xkConfigInfo.Name;
                    pb.Structure_id = xkConfigInfo.Structure_id;
                    pb.Structure_name = xkConfigInfo.Structure_name;
                    if (xkConfigInfo.Success)
                    {
                        personList.Add(pb);
                    }
                }
                // The gallery must be cleared first because galShapes_ItemsLoading only fills an
                // empty gallery. With isCacheFlag false, it reads the personList just built.
                switchBtn.Items.Clear();
                this.galShapes_ItemsLoading(switchBtn, null);
                // Every login-state control starts disabled. The module checks below re-enable
                // only what the chosen subject's products grant.
                foreach (RibbonControl rc in loginChangeStateBtnList)
                {
                    rc.Enabled = false;
                }
                isCacheFlag = false;
                // Subject checkboxes are unchecked and disabled while a user is logged in. The
                // logout path re-enables them.
                foreach (RibbonCheckBox item in xkBtnTemp)
                {
                    item.Checked = false;
                    item.Enabled = false;
                }

                Globals.ThisAddIn.is_Login = true;
                string ossError = string.Empty;
                Globals.ThisAddIn.ossClient.get_OSSInfo(ref ossError, 0); // the storage access id and bucket the upload buttons need
                try
                {
                    // Exceptions while hiding panes are swallowed, so login continues regardless.
                    for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
                    {
                        if (Globals.ThisAddIn.CustomTaskPanes[i] != null)
                        {
                            Globals.ThisAddIn.CustomTaskPanes[i].Visible = false;
                        }
                    }
                }
                catch { }

                // Each login split button shows the user's name and, if one is fetched, the avatar
                // with all four corners rounded. A failure while fetching the avatar is only
                // logged.
                foreach (object obj in loginTBtnList)
                {
                    RibbonButton rb = (obj as RibbonSplitButton).Items[0] as RibbonButton;
                    if (obj is RibbonSplitButton)
                    {
                        RibbonSplitButton ctb = obj as RibbonSplitButton;
                        if (ctb != null)
                        {
                            ctb.Label = clf.CurrentName;
                            try
                            {
                                System.Drawing.Image image = GetWebMessage.UserImage();
                                if (image != null)
                                {
                                    image = DSUtillity.CreateRoundedCorner(image, DSUtillity.RoundRectanglePosition.TopLeft);
                                    image = DSUtillity.CreateRoundedCorner(image, DSUtillity.RoundRectanglePosition.TopRight);
                                    image = DSUtillity.CreateRoundedCorner(image, DSUtillity.RoundRectanglePosition.BottomLeft);
                                    image = DSUtillity.CreateRoundedCorner(image, DSUtillity.RoundRectanglePosition.BottomRight);
                                    ctb.Image = image;
                                }
                            }
                            catch (Exception e1)
                            {
                                InfoLog.write("登录用户获取头像异常 ：" + e1.Message, true);
                            }
                        }
                        // The item becomes 退出 only when it is visible. That label is what the
                        // title check at the top reads on the next click, routing it to logout.
                        if (rb.Visible)
                        {
                            rb.Label = "退出";
                            rb.Image = Resources.signout;
                        }
                    }
                }

                #region--添加对切换学科菜单切换列表的验证
                // Links each dropdown item's StructsObject to the products whose SSVT has XdName
                // plus XkName equal to the item's ProductName; for example, XdName "A" with XkName
                // "B" matches "AB". The break leaves only the SSVT loop, so later products are
                // still scanned. One item can therefore receive both a YbkProduct and an
                // OfficeProduct.
                foreach (RibbonDropDownItem rddi in switchBtn.Items)
                {
                    StructsObject so = rddi.Tag as StructsObject;
                    foreach (CrmProduct crpt in CloudLoginForm.cookie.UserCrmInfo.Products)
                    {
                        foreach (SSVT ssvt in crpt.SSVTs)
                        {
                            if (so.ProductName.Equals(ssvt.XdName + ssvt.XkName))
                            {
                                if (crpt.ProductId.Equals("ybk"))
                                {
                                    so.YbkProduct = crpt;
                                    break;
                                }
                                else if (crpt.ProductId.Equals("eduoffice"))
                                {
                                    so.OfficeProduct = crpt;
                                    break;
                                }
                            }
                        }
                    }
                }
                #endregion
                // With no subjects, the else branch disables the switcher and resets its label,
                // and no group is re-enabled.
                if (switchBtn.Items.Count > 0)
                {
                    #region--设置登录上次学科
                    String messageRet = "";
                    // Index 0 is the fallback. The first subject is selected when the server
                    // returns an empty name, a name that matches no item, or throws.
                    int firstShowLogin = 0;
                    try
                    {
                        String currentSubjectName = GetWebMessage.GetPersonXDKM("", ref messageRet);
                        InfoLog.write("GetPersonXDKM返回的信息：" + messageRet, true);
                        if (!currentSubjectName.Equals(""))
                        {
                            foreach (RibbonDropDownItem rddi in switchBtn.Items)
                            {
                                if (rddi.Label.Equals(currentSubjectName))
                                {
                                    firstShowLogin = switchBtn.Items.IndexOf(rddi);
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception e1)
                    {
                        InfoLog.write("获取用户最后记录的学科异常：" + e1, true);
                    }

                    // Every item gets the unselected image, then only the chosen item gets the
                    // selected image.
                    RibbonDropDownItem rddi2 = switchBtn.Items[firstShowLogin];
                    foreach (RibbonDropDownItem rddi in switchBtn.Items)
                    {
                        rddi.Image = Resources.daixuan;
                    }
                    rddi2.Image = Resources.xuanzhong;
                    StructsObject so = rddi2.Tag as StructsObject;
                    // initialResourceLibrary runs for every ribbon group with the first
                    // ProductBean whose name matches the chosen item. If none matches, no group is
                    // initialized.
                    foreach (ProductBean pb in personList)
                    {
                        if (pb.ProductName.Equals(so.ProductName))
                        {
                            foreach (RibbonGroup rg in ribbonGroupList)
                            {
                                this.initialResourceLibrary(pb, rg);
                            }
                            break;
                        }
                    }
                    #endregion

                    foreach (RibbonGroup rg in ribbonGroupList)
                    {
                        // When cloud upload is "false", only 切换学科 and 用户登录 stay visible at this
                        // point. The module matches below can show a group again.
                        if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                        {
                            if (!rg.Label.Equals("切换学科") && !rg.Label.Equals("用户登录"))
                            {
                                rg.Visible = false;
                            }
                            if (rg.Label.Equals("切换学科"))
                            {
                                rg.Visible = true;
                            }
                        }
                        // Each group's Tag is read as a StructsObject. Its ybk_Type and GroupType
                        // are compared with the module ids of the chosen subject's products.
                        StructsObject so2 = rg.Tag as StructsObject;
                        // In a ybk_zxbj group, all controls are disabled whenever the chosen ybk
                        // product has at least one module.
                        if (so2.ybk_Type.Equals("ybk_zxbj"))
                        {
                            if (so.YbkProduct != null && so.YbkProduct.Modules.Count > 0)
                            {
                                foreach (RibbonControl rc in rg.Items)
                                {
                                    rc.Enabled = false;
                                }
                            }
                        }
                        if (so.YbkProduct != null)
                        {
                            // Each ybk module raises one flag on the shared upload model: ybk_stsc
                            // raises the question flag, ybk_zyk the resource flag, ybk_sjk the
                            // paper flag and ybk_bkk the prepare flag. The upload check after this
                            // loop reads these flags.
                            foreach (CrmModule cm in so.YbkProduct.Modules)
                            {
                                #region 答题特性判断
                                if (cm.ModuleId.Equals("ybk_stsc"))
                                {
                                    ThisAddIn.crm_upload_model.Question_flag = true;
                                }
                                if (cm.ModuleId.Equals("ybk_zyk"))
                                {
                                    ThisAddIn.crm_upload_model.Resource_flag = true;
                                }
                                if (cm.ModuleId.Equals("ybk_sjk"))
                                {
                                    ThisAddIn.crm_upload_model.Paper_flag = true;
                                }
                                if (cm.ModuleId.Equals("ybk_bkk"))
                                {
                                    ThisAddIn.crm_upload_model.Prepare_flag = true;
                                }
                                #endregion
                                // A group whose ybk_Type equals a module id is shown and its
                                // toggles enabled, with two special cases. In a ybk_stk group, 试题库
                                // is enabled, and other toggles only if ybk_stsc is also granted.
                                // In a ybk_stsc group, toggles other than 试题库 are enabled, and 试题库
                                // too when ybk_stk is granted.
                                if (so2.ybk_Type.Equals(cm.ModuleId))
                                {
                                    if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                                    {
                                        rg.Visible = true;
                                    }
                                    foreach (RibbonControl obj2 in rg.Items)
                                    {
                                        if (obj2 is RibbonToggleButton)
                                        {
                                            RibbonToggleButton rtb = obj2 as RibbonToggleButton;
                                            if (so2.ybk_Type.Equals("ybk_stk"))
                                            {
                                                if (rtb.Label.Equals("试题库"))
                                                {
                                                    obj2.Enabled = true;
                                                }
                                                else
                                                {
                                                    foreach (CrmModule cm2 in so.YbkProduct.Modules)
                                                    {
                                                        if (cm2.ModuleId.Equals("ybk_stsc"))
                                                        {
                                                            obj2.Enabled = true;
                                                        }
                                                    }
                                                }
                                            }
                                            else if (so2.ybk_Type.Equals("ybk_stsc"))
                                            {
                                                if (!rtb.Label.Equals("试题库"))
                                                {
                                                    obj2.Enabled = true;
                                                }
                                                foreach (CrmModule cm2 in so.YbkProduct.Modules)
                                                {
                                                    if (cm2.ModuleId.Equals("ybk_stk"))
                                                    {
                                                        obj2.Enabled = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                obj2.Enabled = true;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                        if (so.OfficeProduct != null)
                        {
                            foreach (CrmModule cm in so.OfficeProduct.Modules)
                            {
                                // A group whose GroupType equals an eduoffice module id is shown,
                                // with every toggle except 学科工具 enabled. Module eduoffice_hx
                                // additionally enables only the 辅助工具 toggle in the 云教学工具 group.
                                if (so2.GroupType.Equals(cm.ModuleId))
                                {
                                    if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                                    {
                                        rg.Visible = true;
                                    }
                                    foreach (RibbonControl obj2 in rg.Items)
                                    {
                                        if (obj2 is RibbonToggleButton)
                                        {
                                            RibbonToggleButton rtb = obj2 as RibbonToggleButton;
                                            if (!rtb.Label.Equals("学科工具"))
                                            {
                                                obj2.Enabled = true;
                                            }
                                        }
                                    }
                                }
                                else if (cm.ModuleId.Equals("eduoffice_hx") && rg.Label.Equals("云教学工具"))
                                {

                                    if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                                    {
                                        rg.Visible = true;
                                    }
                                    foreach (RibbonToggleButton rtb in rg.Items)
                                    {
                                        if (rtb.Label.Equals("辅助工具"))
                                        {
                                            rtb.Enabled = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Only the first toggle labelled 上传 is handled. In Word it is disabled unless
                    // at least one of the four module flags is set. In PowerPoint only the
                    // resource and prepare flags count. Its group is made visible either way.
                    foreach (RibbonControl rc in loginChangeStateBtnList)
                    {
                        if (rc is RibbonToggleButton)
                        {
                            RibbonToggleButton rtb = rc as RibbonToggleButton;
                            if (rtb.Label.Equals("上传"))
                            {
                                //2010.12.2  如果一个模块都没有开通，那么上传功能不允许使用
                                if (Globals.ThisAddIn.Owner == 0)
                                {
                                    if (!ThisAddIn.crm_upload_model.Paper_flag && !ThisAddIn.crm_upload_model.Prepare_flag && !ThisAddIn.crm_upload_model.Question_flag && !ThisAddIn.crm_upload_model.Resource_flag)
                                    {
                                        rtb.Enabled = false;
                                    }
                                }
                                else//2012.11.28 powerpoint的只有资源和备课
                                {
                                    if (!ThisAddIn.crm_upload_model.Prepare_flag && !ThisAddIn.crm_upload_model.Resource_flag)
                                    {
                                        rtb.Enabled = false;
                                    }
                                }
                                if (rtb.Parent != null)
                                {
                                    RibbonGroup rg = rtb.Parent as RibbonGroup;
                                    rg.Visible = true;
                                }
                                break;
                            }
                        }
                    }

                    // Both the switcher and the tab take the chosen subject's name.
                    switchBtn.Enabled = true;
                    switchBtn.Label = so.ProductName;
                    tmpTab.Label = so.ProductName;
                    // With exactly one subject there is nothing to switch to, so the switcher's
                    // group is hidden. Logout shows it again.
                    if (switchBtn.Items.Count == 1)
                    {
                        if (switchBtn.Parent != null)//单个学科时切换学科组设置不可见
                        {
                            RibbonGroup rg = switchBtn.Parent as RibbonGroup;
                            rg.Visible = false;
                        }
                    }
                }
                else
                {
                    switchBtn.Enabled = false;
                    switchBtn.Label = "学科名称";
                }
                // loginFlag is set after a successful login whether or not any subject was found.
                loginFlag = true;
            }
            #endregion
        }
        /// <summary>
        /// threadflag works as a busy flag. The first click clears it, runs the check, and sets it
        /// back on both success and exception. A click while it is false only unchecks the button
        /// and passes SubjectToolUserControl.proc, when set, to DSUtillity.HandleProcess.
        /// </summary>
        private void checkbtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (threadflag)
            {
                threadflag = false;
                RibbonToggleButton tbtn = sender as RibbonToggleButton;
                ResourceAndTestBtnTagObj tagobj = tbtn.Tag as ResourceAndTestBtnTagObj;
                // With no subject selected, a message keyed by the tag's trimmed label is shown.
                // Execution still continues into the try, whose catch logs any exception and
                // restores threadflag.
                if (ThisAddIn._currentSubject == null)
                {
                    SolroRa.Interfaces.FunctionUtil.RibbonButtonGaveMsg(tagobj.TagLabel.Trim());
                }
                try
                {
                    //设置题型map对象
                    QusetionType_list qt = GetWebMessage.QT(ThisAddIn._currentSemester.SemesterId, ThisAddIn._currentSubject.SubjectId);//云平台所有类型的题型数据
                    // The shared QuestionTypeMap is emptied and refilled from the server's list.
                    // Afterwards it holds only the types for the current semester and subject.
                    Globals.ThisAddIn.QuestionTypeMap.RemoveRange(0, Globals.ThisAddIn.QuestionTypeMap.Count);//把题型map中所有的数据清除

                    foreach (QusetionType qus in qt.Qt_list)
                    {
                        SolroRa.Interfaces.QuestionType qt_map = new SolroRa.Interfaces.QuestionType()
                        {
                            Qt_id = qus.Qt_id,
                            Qt_name = qus.Qt_name,
                            Qt_type = qus.Qt_type
                        };
                        Globals.ThisAddIn.QuestionTypeMap.Add(qt_map);
                    }
                    tbtn.Checked = false;
                    string UnknowedType = "";
                    SolroRa.Interfaces.QuestionRegconizationEx QRE = new SolroRa.Interfaces.QuestionRegconizationEx();

                    List<SolroRa.Interfaces.WordMarkInfo> ret = new List<SolroRa.Interfaces.WordMarkInfo>();
                    string dsErrorInfo = string.Empty;
                    // Checks the active Word document with the marker string "【*】" and the fixed
                    // flag arguments shown. The outputs go into ret, dsErrorInfo and UnknowedType
                    // by reference.
                    QRE.PerformCheckEx(Globals.ThisAddIn.WordApplication, Globals.ThisAddIn.WordApplication.ActiveDocument, ref ret, ref dsErrorInfo, ref UnknowedType, "【*】", true, false, null, false, null, false);


                    threadflag = true;
                }
                catch (Exception ex)
                {
                    threadflag = true;
                    InfoLog.write(ex.Message, true);
                }
            }
            else
            {
                try
                {
                    RibbonToggleButton tbtn = sender as RibbonToggleButton;
                    tbtn.Checked = false;
                    if (Views.SubjectToolUserControl.proc != null)
                    {
                        DSUtillity.HandleProcess(Views.SubjectToolUserControl.proc);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// 创建试题类型库显示Item
        /// </summary>
        /// <param name="Label"></param>
        /// <param name="img"></param>
        /// <returns></returns>
        private RibbonDropDownItem makeRibbonDropDownItem(string Label, System.Drawing.Image img)
        {

            // Ribbon items have to come from the ribbon's Factory. Only the label and image are
            // set here, and callers attach their own Tag.
            RibbonDropDownItem pb = this.Factory.CreateRibbonDropDownItem();
            pb.Label = Label;
            pb.Image = img;
            return pb;
        }

        /// <summary>
        /// 切换学科功能集
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void galShapes_ItemsLoading(object sender, RibbonControlEventArgs e)
        {
            // sender is cast directly to RibbonGallery, so the login handler passes switchBtn. The
            // gallery is filled only when empty, so repeated ItemsLoading events keep the existing
            // items. A caller that wants a refresh clears Items first.
            RibbonGallery qustion = (RibbonGallery)sender;
            if (qustion.Items.Count == 0)
            {
                IList<RibbonDropDownItem> qs = qustion.Items;
                // isCacheFlag picks personListCache over personList. Each item starts with the
                // unselected image and carries a StructsObject with the product's name, scheme id
                // and product id.
                if (isCacheFlag)
                {
                    foreach (ProductBean c in personListCache)
                    {
                        RibbonDropDownItem pb = makeRibbonDropDownItem(c.ProductName, Resources.daixuan);
                        StructsObject so = new StructsObject();
                        so.ProductName = c.ProductName;
                        so.Scheme_id = c.SchemeId;
                        so.Product_id = c.ProductId;
                        // CloudFlag is true only when CloudVersion equals "true" exactly; the
                        // comparison is case-sensitive, so "True" gives false.
                        so.CloudFlag = c.CloudVersion.Equals("true");
                        pb.Tag = so;
                        qs.Add(pb);
                    }
                }
                else
                {
                    foreach (ProductBean c in personList)
                    {
                        RibbonDropDownItem pb = makeRibbonDropDownItem(c.ProductName, Resources.daixuan);
                        StructsObject so = new StructsObject();
                        so.ProductName = c.ProductName;
                        so.Scheme_id = c.SchemeId;
                        so.Product_id = c.ProductId;
                        so.CloudFlag = c.CloudVersion.Equals("true");
                        pb.Tag = so;
                        qs.Add(pb);
                    }
                }
            }
        }
    }
}
