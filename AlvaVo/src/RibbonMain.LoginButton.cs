/*
 * Handles the ribbon's login/logout button, the check button for teaching tools, and the filling
 * of the subject switch gallery for a Word or PowerPoint add-in. When the clicked control's label
 * is "退出", the click logs out: it asks for confirmation, clears the server cookie, and puts the
 * ribbon back into its logged-out layout. Otherwise it shows the login form. On a successful login
 * it fetches subject configurations, rebuilds personList and the gallery through
 * galShapes_ItemsLoading, and enables ribbon groups and buttons from the modules of the user's
 * products. The handlers share the ribbon's control lists, personList, isCacheFlag, loginFlag and
 * the upload flags on ThisAddIn.crm_upload_model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using CloudConfigInforLibrary.DB.Dao;
using CloudConfigInforLibrary.Model;
using AlvaVo.Interfaces;
using AlvaVo.Interface;
using AlvaVo.Model;
using AlvaVo.Utillity;
using AlvaVo.Views;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Utilities;
using Word = Microsoft.Office.Interop.Word;
using Thread = System.Threading.Thread;
using AlvaVo.Properties;
using AlvaVo.AlnoTro;
using AlvaVo.DataAccess;

namespace AlvaVo
{
    public partial class RibbonMain
    {
        #region 修改后的登录方法
        /// <summary>
        /// 新登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void loginBtnStatic_Click(object sender, RibbonControlEventArgs e)
        {
            // The form is created before the branch so that login.loginReturn can be tested after
            // either path. On the logout path the form is never shown.
            CloudLoginForm login = new CloudLoginForm();
            login.StartPosition = FormStartPosition.CenterScreen;

            // The label decides the action. A split button reports the label of its first item,
            // and a plain button reports its own label. "退出" means a user is logged in, because
            // login renames that item to "退出" further down.
            string flagLabel = "";
            if (sender is RibbonSplitButton)
            {
                RibbonSplitButton rb = sender as RibbonSplitButton;
                // Split buttons are forced to show their label so the user name set after login is
                // visible.
                rb.ShowLabel = true;
                RibbonButton rbbb = rb.Items[0] as RibbonButton;
                flagLabel = rbbb.Label;
            }
            if (sender is RibbonButton)
            {
                RibbonButton rbl = sender as RibbonButton;
                RibbonGroup group = rbl.Parent as RibbonGroup;
                flagLabel = rbl.Label;
            }
            
            if (flagLabel == "退出")
            {
                // b.flag is true only when the user confirms the logout dialog. Nothing is changed
                // otherwise.
                LoginMessageBoxButtons b = new LoginMessageBoxButtons();
                b.ShowDialog();
                if (b.flag)
                {
                    InfoLog.write("开始进行退出操作", true);
                    // The ribbon is reset only when the cookie is cleared. If it fails, the user
                    // stays logged in on screen and a network message is shown.
                    if (GetWebMessage.CleanCookie())
                    {
                        
                        InfoLog.write("执行退出操作时CustomTaskPanes个数为："+Globals.ThisAddIn.CustomTaskPanes.Count, true);
                        
                        // The panes are hidden first. They are removed later in this block, after
                        // the ribbon state has been reset.
                        for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count ;i++)
                        {
                            if (Globals.ThisAddIn.CustomTaskPanes[i] != null)
                            {
                                Globals.ThisAddIn.CustomTaskPanes[i].Visible = false;
                            }
                        }
                        // lastBtn is cleared so no button from the previous session is kept as the
                        // last one used.
                        lastBtn = null;
                        
                        InfoLog.write("执行退出操作时Tabs个数为："+this.Tabs.Count, true);
                        #region 版本二注销方式2012-05-11

                        // The switch button gets its placeholder caption back, and its group is
                        // shown again in case login hid it because there was a single subject.
                        switchBtn.Label = "学科名称";
                        if (switchBtn.Parent != null)
                        {
                            (switchBtn.Parent as RibbonGroup).Visible = true;
                        }

                        InfoLog.write("loginTBtnList中控件个数："+loginTBtnList.Count, true);
                        // Every login split button goes back to "用户登录" with the default image. Its
                        // first item is reset to "登录" only if it currently reads "退出", which is
                        // the state a successful login leaves it in.
                        foreach (RibbonSplitButton rbb in loginTBtnList)
                        {
                            RibbonButton re = rbb.Items[0] as RibbonButton;
                            if (rbb != null)
                            {
                                rbb.Enabled = true;
                                InfoLog.write("登录按钮可用，名称更改为“用户登录”", true);
                                rbb.Label = "用户登录";
                                rbb.Image = Resources.userlogin;
                            }

                            if (re.Label.Equals("退出"))
                            {
                                re.Enabled = true;
                                InfoLog.write("当前按钮名称更改为登录", true);
                                re.Label = "登录";
                                re.Image = Resources.signin;
                            }
                        }
                        // The tab caption goes back to its default. During login it follows the
                        // selected subject name.
                        tmpTab.Label = "学科Office工具";
                        Globals.ThisAddIn.is_Login = false;
                        // Toggle buttons and galleries in loginChangeStateBtnList are disabled
                        // while logged out. The upload and non-upload toggle branches both
                        // disable.
                        foreach (RibbonControl c in loginChangeStateBtnList)
                        {
                            if (c is RibbonToggleButton)
                            {
                                RibbonToggleButton rt = c as RibbonToggleButton;
                                if (!String.IsNullOrEmpty(rt.Name))
                                {
                                    InfoLog.write("当前执行退出操作控件名称为："+rt.Name, true);
                                }
                                if (rt.Label.Equals("上传"))
                                {
                                    rt.Enabled = false;
                                }
                                else
                                {
                                    rt.Enabled = false;
                                }
                            }
                            else if (c is RibbonGallery)
                            {
                                c.Enabled = false;
                            }
                        }
                        // The first subject-tool toggle stays visible as "学科工具" and its group is
                        // shown. The others are renamed with their position and hidden. With three
                        // toggles the labels become "学科工具", "学科工具1" and "学科工具2", and only the
                        // first stays visible.
                        int count = 0;
                        //没登录的时候就要卸载的工具列表
                    
                        foreach (RibbonToggleButton rtb in loginChangeXKGJStateBtnList)
                        {
                            rtb.Enabled =false;
                            if (count==0)
                            {
                                rtb.Label = "学科工具";
                                rtb.Image = Resources.xkgj;
                                rtb.Visible = true;
                                if (rtb.Parent != null
                                    && rtb.Parent is RibbonGroup)
                                {
                                    RibbonGroup rg1 = rtb.Parent as RibbonGroup;
                                    rg1.Visible = true;
                                }
                            }
                            else
                            {
                                rtb.Label = "学科工具"+count+"";
                                rtb.Image = Resources.xkgj;
                                rtb.Visible = false;
                            }
                           
                            count++;
                        }
                        // The ribbon layout is resumed so the reset controls are drawn in their
                        // logged-out state.
                        this.ResumeLayout(false); //将RIbbon恢复到没登录的状态
                        loginFlag = false;//将是否登录变量设置为false

                        #region 缓存学科注销
                        // The cached subject check boxes are enabled again on logout. Login
                        // unchecks and disables them.
                        foreach (RibbonCheckBox rcb in xkBtnTemp)
                        {
                            rcb.Enabled = true;
                        }
                        #endregion
                        ThisAddIn.crm_upload_model.CRMSetFlag();
                        // When cloud upload is configured off (compared case-insensitively), every
                        // group except the login group is hidden.
                        if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                        {
                            foreach (RibbonGroup rg in ribbonGroupList)
                            {
                                if (!rg.Label.Equals("用户登录"))
                                {
                                    rg.Visible = false;
                                }
                            }
                        }
                        #region 删除根据状态自定义窗口
                        if (Globals.ThisAddIn.CustomTaskPanes.Count > 0)
                        {
                            // Panes are removed from the highest index down so each RemoveAt
                            // leaves the indices still to be visited unchanged. A failing removal
                            // is logged and the loop continues with the next index.
                            for (int y = Globals.ThisAddIn.CustomTaskPanes.Count - 1; y >= 0; y-- )
                            {
                                try
                                {
                                    Globals.ThisAddIn.CustomTaskPanes.RemoveAt(y);
                                }
                                catch (Exception er)
                                {
                                    InfoLog.write("移除CustomTaskPanes异常： 个数"+Globals.ThisAddIn.CustomTaskPanes.Count+" 个   异常信息："+er.Message, true);
                                }
                            }
                        }
                        #endregion
                        // A garbage collection is requested after the panes and their controls are
                        // released.
                        GC.Collect();
                        #endregion
                    }
                    else
                    {
                        InfoLog.write("当前执行退出操作AlvaVo.Interface.GetWebMessage.CleanCookie()失败了！",true);
                        MessageBox.Show("注销操作失败，请检测网络是否能连接上服务器！","提示");
                    }
                }
            }
            else
            {
                // Owner 0 means the add-in runs in Word, so the Word window owns the dialog. Any
                // other value uses the PowerPoint window.
                if (Globals.ThisAddIn.Owner == 0)
                {
                    login.ShowDialog(Globals.ThisAddIn.WordApplication.ActiveWindow as IWin32Window);
                }
                else
                {
                    login.ShowDialog(Globals.ThisAddIn.PptApplication.ActiveWindow as IWin32Window);
                }
            }
            // The success test ignores case, so "succ" and "SUCC" both count. An empty or missing
            // result skips all login processing.
            if (!String.IsNullOrEmpty(login.loginReturn) && String.Compare("succ", login.loginReturn, true) == 0)
            {
                isCacheFlag = false;
                // Subject ids are collected only from the "ybk" and "eduoffice" products. The
                // dictionary keeps the first SSVT seen for each XkId so an id appears once in the
                // query string.
                Dictionary<string, SSVT> SSVTDic = new Dictionary<string, SSVT>();
                string configTemp = "xkid=";
  
                foreach (CrmProduct cpp in CloudLoginForm.cookie.UserCrmInfo.Products)
                {
                    if (cpp.ProductId.Equals("ybk") || cpp.ProductId.Equals("eduoffice"))
                    {
                        foreach (SSVT s in cpp.SSVTs)
                        {
                            if (!SSVTDic.ContainsKey(s.XkId))
                            {
                                SSVTDic.Add(s.XkId, s);

                                configTemp += s.XkId + ",";
                            }
                        }
                    }
                }
                // The trailing comma is removed. Ids A and B give "xkid=A,B," which becomes
                // "xkid=A,B".
                configTemp = configTemp.Remove(configTemp.Length - 1, 1);
                string errorMsg = string.Empty;
                XKConfigInfoList lstConfig = GetWebMessage.CrmXKConfigInfor(configTemp, ref errorMsg);
                // A failed configuration request stops the login processing before any ribbon
                // control is changed. isCacheFlag has already been cleared at this point.
                if (lstConfig == null || !lstConfig.Success)
                {
                    InfoLog.write("用户获取学科配置信息初始化失败，错误信息：" + errorMsg, true);
                    System.Windows.Forms.MessageBox.Show("错误代码RM009：用户获取学科配置信息初始化失败，详细信息请参见日志！", "登录提示");
                    return;
                }
                // personList is rebuilt from scratch. A ProductBean is created for every
                // configuration, but only those marked Success are kept.
                personList.Clear();
                foreach (XKConfigInfo xkcfg in lstConfig.List)
                {
                    ProductBean pb = new ProductBean();
                    pb.ProductId = xkcfg.Product_id;
                    pb.SchemeId = xkcfg.Scheme_id;
                    pb.XkId = xkcfg.Xkid;
                    pb.XdId = xkcfg.Xdid;
                    pb.ProductName = xkcfg.Name;
                    pb.Structure_id = xkcfg.Structure_id;
                    pb.Structure_name = xkcfg.Structure_name;

                    if (xkcfg.Success)
                    {
                        personList.Add(pb);
                    }
                }
               
                // The gallery is emptied first because galShapes_ItemsLoading fills it only when
                // it has no items. isCacheFlag is false here, so the items come from the new
                // personList.
                switchBtn.Items.Clear();
                this.galShapes_ItemsLoading(switchBtn, null);

                // All state-dependent controls start disabled. The module checks below enable only
                // the ones the user's products allow.
                foreach (RibbonControl rc in loginChangeStateBtnList)
                {
                    rc.Enabled = false;
                }
                isCacheFlag = false;
                // Cached subject check boxes are cleared and disabled while a live login is
                // active.
                foreach (RibbonCheckBox rb in xkBtnTemp)
                {
                    rb.Checked = false;
                    rb.Enabled = false;
                }
                Globals.ThisAddIn.is_Login = true;
                #region 关闭自定义窗口
                try
                {
                    // Any error while hiding task panes is ignored so it cannot stop the login
                    // from finishing.
                    for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
                    {
                        if (Globals.ThisAddIn.CustomTaskPanes[i] != null)
                        {
                            Globals.ThisAddIn.CustomTaskPanes[i].Visible = false;
                        }
                    }
                }
                catch 
                {
                }
                #endregion
                foreach (RibbonSplitButton rbb in loginTBtnList)
                {
                    RibbonButton rqq = rbb.Items[0] as RibbonButton;
                    // The split button shows the user's name. Its image becomes the server avatar
                    // with all four corners rounded, one corner per call. If the avatar fetch
                    // fails, it is logged and the default image stays.
                    if (rbb != null)
                    {
                        rbb.Label = login.CurrentName;
                        try
                        {
                            Image photo = GetWebMessage.UserImage();
                            if (photo != null)
                            {
                                photo = DSUtillity.CreateRoundedCorner(photo, DSUtillity.RoundRectanglePosition.TopLeft);
                                photo = DSUtillity.CreateRoundedCorner(photo, DSUtillity.RoundRectanglePosition.TopRight);
                                photo = DSUtillity.CreateRoundedCorner(photo, DSUtillity.RoundRectanglePosition.BottomLeft);
                                photo = DSUtillity.CreateRoundedCorner(photo, DSUtillity.RoundRectanglePosition.BottomRight);
                                rbb.Image =photo;

                            }
                        }
                        catch (Exception er)
                        {
                            InfoLog.write("登录用户获取头像异常 ："+er.Message,true);
                        }
                    }
                      // The first item becomes "退出" only if it is visible. That label is what
                      // makes the next click take the logout branch.
                      if (rqq.Visible)
                      {
                        rqq.Label = "退出";
                        rqq.Image = Resources.signout;
                      }
                   
                }
                //遍历菜单进行用户信息赋值
                foreach (RibbonDropDownItem rii in  switchBtn.Items)
                {
                    StructsObject so = rii.Tag as StructsObject;
                    foreach (CrmProduct cp1 in CloudLoginForm.cookie.UserCrmInfo.Products)
                    {
                        foreach (SSVT sv in cp1.SSVTs)
                        {
                            if (so.ProductName.Equals(sv.XdName + sv.XkName))
                            {
                                if (cp1.ProductId.Equals("ybk"))
                                {
                                    so.YbkProduct = cp1;
                                }
                                else if (cp1.ProductId.Equals("eduoffice"))
                                {
                                    so.OfficeProduct = cp1;
                                }
                                break;
                             }
                        }
                    }
                }
                //登录的时候获取用户最后记录的学段学科学科版本
                if (switchBtn.Items.Count > 0)
                {
                    // index stays 0 when the server returns an empty name, no label matches, or
                    // the call throws. In those cases the first gallery item is selected.
                    string resultMsg = "";
                    int index = 0;
                    try
                    {
                        string xkname = GetWebMessage.GetPersonXDKM("", ref resultMsg);

                        InfoLog.write("GetPersonXDKM返回的信息：" + resultMsg, true);
                        if (!xkname.Equals(""))
                        {
                            foreach (RibbonDropDownItem rr in switchBtn.Items)
                            {
                                if (rr.Label.Equals(xkname))
                                {
                                    index = switchBtn.Items.IndexOf(rr);
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception er)
                    {
                        InfoLog.write("获取用户最后记录的学科异常："+ er, true);
                    }
                    // All items get the unselected image, then the chosen item gets the selected
                    // image.
                    RibbonDropDownItem rddi = switchBtn.Items[index];
                    foreach (RibbonDropDownItem r1 in switchBtn.Items)
                    {
                        r1.Image = Resources.daixuan;
                    }
                    rddi.Image = Resources.xuanzhong;
                    StructsObject so1 = rddi.Tag as StructsObject;
                    // Only the first personList entry with the selected product name is used. It
                    // initializes the resource library for every ribbon group.
                    foreach (ProductBean pb1 in personList)
                    {
                        if (pb1.ProductName.Equals(so1.ProductName))
                        {
                            foreach (RibbonGroup rg1 in ribbonGroupList)
                            {
                                initialResourceLibrary(pb1, rg1);
                               
                            }
                            break;
                        }
                      
                    }
                    // Each group's visibility and enabled buttons are decided from the selected
                    // item's products. When cloud upload is off, every group except the switch and
                    // login groups is hidden first, then shown again if a module grants it.
                    foreach (RibbonGroup rg1 in ribbonGroupList)
                    {
                        if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                        {
                            if (!rg1.Label.Equals("切换学科") && !rg1.Label.Equals("用户登录"))
                            {
                                rg1.Visible = false;
                            }
                            if (rg1.Label.Equals("切换学科"))
                            {
                                rg1.Visible = true;
                            }
                        }
                        StructsObject so = rg1.Tag as StructsObject;
                        // A group of type "ybk_zxbj" has all its controls disabled whenever the
                        // selected ybk product has at least one module.
                        if (so.ybk_Type.Equals("ybk_zxbj") && so1.YbkProduct != null && so1.YbkProduct.Modules.Count > 0)
                        {
                            foreach (RibbonControl rcc in rg1.Items)
                            {
                                rcc.Enabled = false;
                            }
                        }
                        if (so1.YbkProduct != null)
                        {
                            // Each ybk module id sets its matching upload flag: question,
                            // resource, paper or prepare. These flags decide below whether the
                            // upload button stays enabled.
                            foreach (CrmModule cm in so1.YbkProduct.Modules)
                            {
                                if (cm.ModuleId.Equals("ybk_stsc"))
                                {
                                    ThisAddIn.crm_upload_model.Question_flag = true;
                                }
                                else if (cm.ModuleId.Equals("ybk_zyk"))
                                {
                                    ThisAddIn.crm_upload_model.Resource_flag = true;
                                }
                                else if (cm.ModuleId.Equals("ybk_sjk"))
                                {
                                    ThisAddIn.crm_upload_model.Paper_flag = true;
                                }
                                else if (cm.ModuleId.Equals("ybk_bkk"))
                                {
                                    ThisAddIn.crm_upload_model.Prepare_flag = true;
                                }
                                if (so.ybk_Type.Equals(cm.ModuleId))
                                {
                                    if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                                    {
                                        rg1.Visible = true;
                                    }
                                    foreach (RibbonControl rc2 in rg1.Items)
                                    {
                                        if (rc2 is RibbonToggleButton)
                                        {
                                            RibbonToggleButton rb = rc2 as RibbonToggleButton;
                                            // In a "ybk_stk" group, the "试题库" toggle is enabled by
                                            // that module alone. The other toggles also need a
                                            // "ybk_stsc" module. A "ybk_stsc" group works the
                                            // other way around: non-"试题库" toggles are enabled, and
                                            // all of them are enabled when "ybk_stk" is also
                                            // present. Toggles in other matching groups are simply
                                            // enabled.
                                            if (so.ybk_Type.Equals("ybk_stk"))
                                            {
                                                if (rb.Label.Equals("试题库"))
                                                {
                                                    rc2.Enabled = true;
                                                }
                                                else
                                                {
                                                    foreach (CrmModule cm1 in so1.YbkProduct.Modules)
                                                    {
                                                        if (cm1.ModuleId.Equals("ybk_stsc"))
                                                        {
                                                            rc2.Enabled = true;
                                                        }
                                                    }
                                                }

                                            }
                                            else if (so.ybk_Type.Equals("ybk_stsc"))
                                            {

                                                if (!rb.Label.Equals("试题库"))
                                                {
                                                    rc2.Enabled = true;
                                                }
                                                foreach (CrmModule cm1 in so1.YbkProduct.Modules)
                                                {
                                                    if (cm1.ModuleId.Equals("ybk_stk"))
                                                    {
                                                        rc2.Enabled = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                rc2.Enabled = true;
                                            }
                                        }

                                    }
                                }
                            }
                        }
                        #region 检测云教学工具是否有权限
                        if (so1.OfficeProduct != null)
                        {
                            // An office module whose id equals the group's GroupType shows that
                            // group and enables its toggles, except "学科工具". Independently, an
                            // "eduoffice_hx" module enables the "辅助工具" toggle of the "云教学工具"
                            // group.
                            foreach (CrmModule cm2 in so1.OfficeProduct.Modules)
                            {
                                if (so.GroupType.Equals(cm2.ModuleId))
                                {
                                    if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                                    {
                                        rg1.Visible = true;
                                    }
                                    foreach (RibbonControl rc3 in rg1.Items)
                                    {
                                        if (rc3 is RibbonToggleButton)
                                        {
                                            RibbonToggleButton rcbb = rc3 as RibbonToggleButton;
                                            if (!rcbb.Label.Equals("学科工具"))
                                            {
                                                rc3.Enabled = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (cm2.ModuleId.Equals("eduoffice_hx") && rg1.Label.Equals("云教学工具"))
                                    {
                                        if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                                        {
                                            rg1.Visible = true;
                                        }
                                        foreach (RibbonToggleButton rctb in rg1.Items)
                                        {
                                            if (rctb.Label.Equals("辅助工具"))
                                            {
                                                rctb.Enabled = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                    // The first "上传" toggle found is handled, and then the loop stops. In Word it
                    // stays enabled if any of the four upload flags is set. In PowerPoint only the
                    // prepare or resource flag counts. Its group is shown either way.
                    foreach (RibbonControl rc in loginChangeStateBtnList)
                    {
                        if (rc is RibbonToggleButton)
                        {
                            RibbonToggleButton bb = rc as RibbonToggleButton;
                            if (bb.Label.Equals("上传"))
                            {
                                if (Globals.ThisAddIn.Owner == 0)
                                {
                                    if (!ThisAddIn.crm_upload_model.Paper_flag
                                        && !ThisAddIn.crm_upload_model.Prepare_flag
                                        && !ThisAddIn.crm_upload_model.Question_flag
                                        && !ThisAddIn.crm_upload_model.Resource_flag)//试课本直接按钮不可用
                                        bb.Enabled = false;
                                }
                                else if (!ThisAddIn.crm_upload_model.Prepare_flag
                                    && !ThisAddIn.crm_upload_model.Resource_flag)
                                {
                                    bb.Enabled = false;
                                }
                                if (bb.Parent != null)
                                {
                                    (bb.Parent as RibbonGroup).Visible = true;
                                }
                                break;
                            }
                        }
                    }
                    // The switch button and the tab caption both show the selected subject name.
                    switchBtn.Enabled = true;
                    switchBtn.Label = so1.ProductName;
                    //windows word菜单名称跟随
                    tmpTab.Label = so1.ProductName;
                    // With a single subject there is nothing to switch to, so the switch group is
                    // hidden.
                    if (switchBtn.Items.Count == 1)
                    {
                        if (switchBtn.Parent != null)
                        {
                            (switchBtn.Parent as RibbonGroup).Visible = false;
                        }
                    }
                }
                else
                {
                    // If no subject configuration succeeded, the gallery is empty and the switch
                    // button is disabled with its placeholder caption.
                    switchBtn.Enabled = false;
                    switchBtn.Label = "学科名称";
                }
                // loginFlag is set only at the end of a successful login.
                loginFlag = true;
                #endregion
            }
        }
        #region 修改后的checkbtn
        /// <summary>
        /// 教学工具按钮提示事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkbtn_Click(object sender, RibbonControlEventArgs e)
        {
            // threadflag true means no check is running. While a check runs, a click only unchecks
            // the toggle and passes SubjectToolUserControl.proc to DSUtillity.HandleProcess. Any
            // error there is ignored.
            RibbonToggleButton rbtn1;

            //如果正在执行生成，按钮没点击无效
            if (!threadflag)
            {
                try
                {
                    rbtn1 = sender as RibbonToggleButton;
                    rbtn1.Checked = false;

                    if (SubjectToolUserControl.proc != null)
                    {
                        DSUtillity.HandleProcess(SubjectToolUserControl.proc);
                    }
                }
                catch
                {

                }
                return;

            }
            //按钮可用
            threadflag = false;
            RibbonToggleButton rtb = sender as RibbonToggleButton;
            ResourceAndTestBtnTagObj o = rtb.Tag as ResourceAndTestBtnTagObj;

            #region 学科判断
            if (ThisAddIn._currentSubject == null)
            {
                // With no current subject, a message is shown for the button's tag label.
                // Execution then continues into the try block.
                FunctionUtil.RibbonButtonGaveMsg(o.TagLabel.Trim());
            }
            #endregion
            try
            {
                // The question types for the current semester and subject replace the whole
                // contents of QuestionTypeMap before the document check runs.
                QusetionType_list list1 = GetWebMessage.QT(ThisAddIn._currentSemester.SemesterId, ThisAddIn._currentSubject.SubjectId);
                Globals.ThisAddIn.QuestionTypeMap.RemoveRange(0, Globals.ThisAddIn.QuestionTypeMap.Count);
                foreach (QusetionType item in list1.Qt_list)
                {
                    QuestionType item2 = new QuestionType
                    {
                        Qt_id = item.Qt_id,
                        Qt_name = item.Qt_name,
                        Qt_type = item.Qt_type
                    };
                    Globals.ThisAddIn.QuestionTypeMap.Add(item2);
                }
                rtb.Checked = false;
                #region 修改题库业务提示

                string strContent = "";
                QuestionRegconizationEx qrEx = new QuestionRegconizationEx();

                List<WordMarkInfo> markinfoList = new List<WordMarkInfo>();
                string str1 = string.Empty;
                // The active Word document is checked with the "【*】" marker pattern. The mark list
                // and the two strings are filled by reference, but this handler does not read them
                // afterwards.
                qrEx.PerformCheckEx(Globals.ThisAddIn.WordApplication, Globals.ThisAddIn.WordApplication.ActiveDocument, ref markinfoList, ref str1, ref strContent, "【*】",true,false,null,false,null,false);
                threadflag = true;

                #endregion
            }
            catch (Exception er)
            {
                // Any failure in fetching question types or checking the document is logged, and
                // threadflag is restored so the button works again.
                threadflag = true;
                InfoLog.write(er.Message,true);
                return;
            }

        } 
        #endregion

        #region 创建按钮的下拉菜单
        /// <summary>
        /// 要创建的下拉项
        /// </summary>
        /// <param name="Label"></param>
        /// <param name="img"></param>
        /// <returns></returns>
        private RibbonDropDownItem makeRibbonDropDownItem(string Label, Image img)
        {
            // Items are made through the ribbon Factory, which allows them to be added to a
            // gallery at run time.
            RibbonDropDownItem rs = this.Factory.CreateRibbonDropDownItem();
            rs.Label = Label;
            rs.Image = img;
            return rs;
        }


        /// <summary>
        /// 加载最近浏览过的学科
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void galShapes_ItemsLoading(object sender, RibbonControlEventArgs e)
        {
            // The sender must be a RibbonGallery, because the cast throws otherwise. Login calls
            // this directly with switchBtn and a null event.
            RibbonGallery ribbonGallery = (RibbonGallery)sender;

            //加载折叠菜单项
            if (ribbonGallery.Items.Count == 0)
            {
                IList<RibbonDropDownItem> list = ribbonGallery.Items;

                RibbonDropDownItem item;
                StructsObject st;
                // isCacheFlag selects the cached product list instead of personList. Both paths
                // build identical items: the unselected image plus a StructsObject tag holding
                // name, scheme and product ids.
                if (isCacheFlag)
                {
                    foreach (ProductBean pb in personListCache)
                    {
                        item = this.makeRibbonDropDownItem(pb.ProductName, Properties.Resources.daixuan);
                        st = new StructsObject();
                        st.ProductName = pb.ProductName;
                        st.Scheme_id = pb.SchemeId;
                        st.Product_id = pb.ProductId;
                        // CloudFlag is true only when CloudVersion is exactly "true". The
                        // comparison is case-sensitive, so "True" gives false.
                        st.CloudFlag = pb.CloudVersion.Equals("true");
                        item.Tag = st;
                        list.Add(item);
                    }
                }
                else
                {
                    foreach (ProductBean pb in personList)
                    {
                        item = this.makeRibbonDropDownItem(pb.ProductName, Properties.Resources.daixuan);
                        st = new StructsObject();
                        st.ProductName = pb.ProductName;
                        st.Scheme_id = pb.SchemeId;
                        st.Product_id = pb.ProductId;
                        st.CloudFlag = pb.CloudVersion.Equals("true");
                        item.Tag = st;
                        list.Add(item);
                    }
                }
                int count = ribbonGallery.Items.Count;
            }
        }
        #endregion
    }
}
