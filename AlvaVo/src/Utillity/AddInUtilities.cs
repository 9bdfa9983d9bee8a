/*
 * Exposes add-in operations through COM: one closes the task pane tied to the active Word or
 * PowerPoint window, and one finishes a login that arrives with a user name and a token. The login
 * path asks a CloudLoginForm to authenticate, gathers the user's subject ids into a query, and
 * loads the subject configuration into RibbonMain.personList. It then rebuilds the ribbon: the
 * subject drop-down, the user button, which groups are visible and which toggle buttons are
 * enabled. It writes static RibbonMain and ThisAddIn state, such as flags, lists and upload
 * permissions, that other ribbon code reads. Items' tags are read only after
 * galShapes_ItemsLoading has been called on the emptied drop-down.
 */
using System;
using Core = Microsoft.Office.Interop.Excel;
using MSO = Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;
using Microsoft.Office.Interop.PowerPoint;
using System.Collections.Generic;
using AlvaVo.Views;
using System.Windows.Forms;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Application = Microsoft.Office.Interop.PowerPoint.Application;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using AlvaVo.AlnoTro;
using AlvaVo.Utillity;
using AlvaVo.BraneTec.Entities;
using AlvaVo.Interface;
using AlvaVo.Model;
using AlvaVo.Interfaces;
using CloudConfigInforLibrary.Model;
using Microsoft.Office.Core;
using WindowsLoadingControls;
using Office = Microsoft.Office.Core;
using log4net;

using ThoughtWorks.QRCode.Codec;
using System.Drawing.Imaging;
using ThoughtWorks.QRCode.Codec.Data;

namespace AlvaVo.Utillity
{
    /// <summary>
    /// COM-visible with no generated class interface, so COM clients reach these methods through
    /// IAddInUtilities.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AddInUtilities : IAddInUtilities
    {
        /// <summary>
        /// Used here only to call RibbonMain's instance methods for the drop-down loading and the
        /// resource libraries; the rest of the ribbon state this class touches is static on
        /// RibbonMain.
        /// </summary>
        public RibbonMain rmobj = new RibbonMain("");

        /// <summary>
        /// 关闭自定义窗格
        /// </summary>
        public void ClosePane()
        {
            // Every error is swallowed, so a failure while removing or disposing a pane leaves the
            // remaining panes in place and also skips the reset of RibbonMain.myTaskPane below.
            try
            {
                Microsoft.Office.Tools.CustomTaskPane myTaskPane;
                //Word
                if (Globals.ThisAddIn.Owner == 0)
                {
                    // An Owner of 0 takes this Word branch and matches each pane's own Window
                    // against Word's active window.
                    for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
                    {
                        myTaskPane = Globals.ThisAddIn.CustomTaskPanes[i];

                        if (myTaskPane.Window == Globals.ThisAddIn.WordApplication.ActiveWindow)
                        {
                            Globals.ThisAddIn.CustomTaskPanes.Remove(myTaskPane);
                            myTaskPane.Dispose();
                            myTaskPane = null;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
                    {
                        myTaskPane = Globals.ThisAddIn.CustomTaskPanes[i];
                        // PowerPoint panes are matched through the Tag of their hosted control, so
                        // a pane is removed only if that Tag holds the same object as the active
                        // PowerPoint window.
                        if (myTaskPane.Control.Tag == Globals.ThisAddIn.PptApplication.ActiveWindow)
                        {
                            Globals.ThisAddIn.CustomTaskPanes.Remove(myTaskPane);
                            myTaskPane.Dispose();
                            myTaskPane = null;
                        }
                    }
                }

                // Cleared whether or not any pane matched, so RibbonMain holds no pane reference
                // after a call that got this far.
                RibbonMain.myTaskPane = null;
            }
            catch { }
        }

        /// <summary>
        /// Only shows a fixed message box; it reads and changes no add-in state.
        /// </summary>
        public void ShowEXM()
        {
            MessageBox.Show("ok");
        }

        /// <summary>
        /// 从网页登录启动
        /// </summary>
        /// <param name="user_name"></param>
        /// <param name="auth_token"></param>
        public void StartFromALIWeb(string user_name, string auth_token)
        {
            // Everything inside the following if depends on loginReturn equalling "succ" in any
            // letter case; on any other result only the upload-button check at the end of the
            // method runs.
            AlvaVo.Utillity.InfoLog.write("网页登录启动office，登录的名称：" + user_name, true);
            CloudLoginForm cl = new CloudLoginForm();
            cl.StartPosition = FormStartPosition.CenterScreen;
                        
            // After this call returns, the code reads the form's loginReturn and CurrentName and
            // the static CloudLoginForm.cookie.
            cl.LoginThreadFromWeb(user_name, auth_token);
            if (!string.IsNullOrEmpty(cl.loginReturn) && string.Compare("succ", cl.loginReturn, true) == 0)
            {
                RibbonMain.isCacheFlag = false;
                // Subject ids are taken only from products whose id is ybk or eduoffice, and the
                // dictionary keeps each XkId once even when several products list it.
                Dictionary<string, SSVT> tempSSVTDic = new Dictionary<string, SSVT>();
                string xkidstr = "xkid=";
                foreach (var product in CloudLoginForm.cookie.UserCrmInfo.Products)
                {
                    if (product.ProductId.Equals("ybk") || product.ProductId.Equals("eduoffice"))
                    {
                        foreach (var ssvt in product.SSVTs)
                        {
                            if (!tempSSVTDic.ContainsKey(ssvt.XkId))
                            {
                                tempSSVTDic.Add(ssvt.XkId, ssvt);
                                xkidstr = xkidstr + ssvt.XkId + ",";
                            }
                        }
                    }
                }
                // Drops the trailing comma: for ids 7, 9, 7 the loop builds "xkid=7,9," and this
                // leaves "xkid=7,9".
                xkidstr = xkidstr.Remove(xkidstr.Length - 1, 1);
                string res = string.Empty;
                // res receives the error text that is logged when the query returns null or
                // reports no success.
                AlvaVo.AlnoTro.XKConfigInfoList xk = AlvaVo.Interface.GetWebMessage.CrmXKConfigInfor(xkidstr, ref res);
                // Returning here skips the ribbon rebuild and also the upload-button check at the
                // end, and it leaves is_Login and loginFlag unchanged.
                if (xk == null || !xk.Success)
                {
                    AlvaVo.Utillity.InfoLog.write("用户获取学科配置信息初始化失败，错误信息：" + res, true);
                    MessageBox.Show("用户获取学科配置信息初始化失败，详细信息请参见日志！", "登录提示");
                    return;
                }

                // personList is rebuilt from scratch; every configuration entry is copied into a
                // ProductBean, but only those whose Success flag is set are added.
                RibbonMain.personList.Clear();

                foreach (var product in xk.List)
                {
                    ProductBean pb = new ProductBean();
                    pb.ProductId = product.Product_id;
                    pb.SchemeId = product.Scheme_id;
                    pb.XkId = product.Xkid;
                    pb.XdId = product.Xdid;
                    pb.ProductName = product.Name;
                    pb.Structure_id = product.Structure_id;
                    pb.Structure_name = product.Structure_name;
                    if (product.Success)
                    {
                        RibbonMain.personList.Add(pb);
                    }
                }
                // The drop-down is emptied, and galShapes_ItemsLoading is then called directly
                // with a null event argument; the loops below read each item's Tag as a
                // StructsObject.
                RibbonMain.switchBtn.Items.Clear();

                rmobj.galShapes_ItemsLoading(RibbonMain.switchBtn, null);

                // Login-dependent buttons are disabled, and the subject check boxes are unchecked
                // and disabled, before the module checks below enable group controls again.
                foreach (Microsoft.Office.Tools.Ribbon.RibbonControl btn in RibbonMain.loginChangeStateBtnList)
                {
                    btn.Enabled = false;
                }

                RibbonMain.isCacheFlag = false;
                foreach (Microsoft.Office.Tools.Ribbon.RibbonCheckBox cb in RibbonMain.xkBtnTemp)
                {
                    cb.Checked = false;
                    cb.Enabled = false;
                }
                Globals.ThisAddIn.is_Login = true;

                try
                {
                    // Hides every custom task pane; an error stops the loop and is ignored, so
                    // later panes stay visible.
                    int i = 0;
                    for (; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
                    {
                        if (Globals.ThisAddIn.CustomTaskPanes[i] != null)
                        {
                            Globals.ThisAddIn.CustomTaskPanes[i].Visible = false;
                        }
                    }
                }
                catch { }

                // Each login split button's first item is treated as the login or logout entry,
                // and the split button shows the signed-in name and, when one is returned, the
                // user's avatar.
                foreach (Microsoft.Office.Tools.Ribbon.RibbonSplitButton tbtn in RibbonMain.loginTBtnList)
                {
                    Microsoft.Office.Tools.Ribbon.RibbonButton loginTBtn = tbtn.Items[0] as Microsoft.Office.Tools.Ribbon.RibbonButton;
                    if (tbtn != null)
                    {
                        tbtn.Label = cl.CurrentName;
                        try
                        {

                            System.Drawing.Image roundImage = AlvaVo.Interface.GetWebMessage.UserImage();

                            // Each CreateRoundedCorner call works on the image returned by the
                            // previous one, so the four corners are rounded in turn; with no
                            // avatar the button keeps its old image.
                            if (roundImage != null)
                            {
                                //圆角处理
                                roundImage = DSUtillity.CreateRoundedCorner(roundImage, DSUtillity.RoundRectanglePosition.TopLeft);
                                roundImage = DSUtillity.CreateRoundedCorner(roundImage, DSUtillity.RoundRectanglePosition.TopRight);
                                roundImage = DSUtillity.CreateRoundedCorner(roundImage, DSUtillity.RoundRectanglePosition.BottomLeft);
                                roundImage = DSUtillity.CreateRoundedCorner(roundImage, DSUtillity.RoundRectanglePosition.BottomRight);
                                tbtn.Image = roundImage;
                            }
                        }
                        catch (Exception e)
                        {
                            InfoLog.write("登录用户获取头像异常 ：" + e.Message, true);
                        }
                        // Reached even when the avatar step threw, because that failure is only
                        // logged.
                        loginTBtn.Enabled = true;
                    }
                    // A visible login item becomes the logout entry, with the signout image.
                    if (loginTBtn.Visible)
                    {
                        loginTBtn.Label = "退出";
                        loginTBtn.Image = AlvaVo.Properties.Resources.signout;
                    }
                }
                // Links each drop-down item to the user's products by comparing its ProductName
                // with XdName + XkName of every SSVT; for example, XdName "A" and XkName "B" match
                // "AB".
                foreach (Microsoft.Office.Tools.Ribbon.RibbonDropDownItem item in RibbonMain.switchBtn.Items)
                {
                    //初始化下拉按钮的选择的 产品的信息

                    StructsObject stTag = item.Tag as StructsObject;
                    foreach (var product in CloudLoginForm.cookie.UserCrmInfo.Products)
                    {
                        foreach (var pro in product.SSVTs)
                        {
                            // The breaks leave only the SSVT loop, so later products are still
                            // checked: one item can get both a YbkProduct and an OfficeProduct,
                            // and a later product with the same id replaces an earlier one.
                            if (stTag.ProductName.Equals(pro.XdName + pro.XkName))
                            {
                                if (product.ProductId.Equals("ybk"))
                                {
                                    stTag.YbkProduct = product;
                                    break;
                                }
                                else if (product.ProductId.Equals("eduoffice"))
                                {
                                    stTag.OfficeProduct = product;
                                    break;
                                }
                                break;
                            }
                        }
                    }
                }
                // With no items, the else branch disables the drop-down and shows a placeholder
                // label.
                if (RibbonMain.switchBtn.Items.Count > 0)
                {
                    string xkHisto = "";
                    int indextmp = 0;
                    // Index 0 is the fallback: it stays when the stored last subject is empty,
                    // matches no label, or the lookup throws.
                    try
                    {
                        string his = AlvaVo.Interface.GetWebMessage.GetPersonXDKM("", ref xkHisto);
                        AlvaVo.Utillity.InfoLog.write("GetPersonXDKM返回的信息：" + xkHisto, true);
                        if (!his.Equals(""))
                        {
                            foreach (Microsoft.Office.Tools.Ribbon.RibbonDropDownItem dropItem in RibbonMain.switchBtn.Items)
                            {
                                if (dropItem.Label.Equals(his))
                                {
                                    indextmp = RibbonMain.switchBtn.Items.IndexOf(dropItem);
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        AlvaVo.Utillity.InfoLog.write("获取用户最后记录的学科异常：" + e, true);
                    }
                    // The item at indextmp becomes the chosen subject: it alone gets the xuanzhong
                    // image, and every other item is reset to daixuan.
                    Microsoft.Office.Tools.Ribbon.RibbonDropDownItem dropDownItem = RibbonMain.switchBtn.Items[indextmp];

                    foreach (Microsoft.Office.Tools.Ribbon.RibbonDropDownItem item in RibbonMain.switchBtn.Items)
                    {
                        item.Image = AlvaVo.Properties.Resources.daixuan;
                    }
                    dropDownItem.Image = AlvaVo.Properties.Resources.xuanzhong;
                    StructsObject stTemp = dropDownItem.Tag as StructsObject;

                    // Only the first personList entry with the chosen name loads resource
                    // libraries, once per ribbon group; if none matches, which can happen when
                    // that subject's configuration failed, nothing is loaded.
                    foreach (ProductBean prod in RibbonMain.personList)
                    {
                        if (prod.ProductName.Equals(stTemp.ProductName))
                        {
                            foreach (Microsoft.Office.Tools.Ribbon.RibbonGroup group in RibbonMain.ribbonGroupList)
                            {
                                rmobj.initialResourceLibrary(prod, group);
                            }
                            break;
                        }
                    }

                    // When isCloudUpload is "false" in any case, the "切换学科" and "在线编辑" groups are
                    // shown, "用户登录" keeps its current visibility, and every other group is hidden
                    // until a matching module shows it again below.
                    foreach (Microsoft.Office.Tools.Ribbon.RibbonGroup group in RibbonMain.ribbonGroupList)
                    {
                        if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                        {
                            if (!group.Label.Equals("切换学科") && !group.Label.Equals("用户登录"))
                            {
                                group.Visible = false;
                            }
                            if (group.Label.Equals("切换学科") || group.Label.Equals("在线编辑"))
                            {
                                group.Visible = true;
                            }
                        }
                        // Each group's Tag must be a StructsObject, because its ybk_Type and
                        // GroupType are compared with module ids without a null check.
                        StructsObject stGroup = group.Tag as StructsObject;
                        // The ybk_zxbj group has all its controls disabled when the chosen product
                        // has any ybk module; a module with that same id below can enable its
                        // toggle buttons again.
                        if (stGroup.ybk_Type.Equals("ybk_zxbj") && stTemp.YbkProduct != null && stTemp.YbkProduct.Modules.Count > 0)
                        {
                            //在线编辑
                            foreach (Microsoft.Office.Tools.Ribbon.RibbonControl ribcontrol in group.Items)
                            {
                                ribcontrol.Enabled = false;
                            }
                        }

                        //星空用户与统一用户 上传按钮启用
                        if (stTemp.YbkProduct != null)
                        {
                            // The four upload flags that the final loop reads are set here from
                            // the chosen product's module ids, on every pass through the group
                            // loop.
                            ThisAddIn.crm_upload_model.CRMSetFlag();
                            foreach (var module in stTemp.YbkProduct.Modules)
                            {
                                if (module.ModuleId.Equals("ybk_stsc"))
                                {
                                    ThisAddIn.crm_upload_model.Question_flag = true;
                                }
                                if (module.ModuleId.Equals("ybk_zyk"))
                                {
                                    ThisAddIn.crm_upload_model.Resource_flag = true;
                                }
                                if (module.ModuleId.Equals("ybk_sjk"))
                                {
                                    ThisAddIn.crm_upload_model.Paper_flag = true;
                                }
                                if (module.ModuleId.Equals("ybk_bkk"))
                                {
                                    ThisAddIn.crm_upload_model.Prepare_flag = true;
                                }
                                // A module whose id equals the group's ybk_Type shows the group
                                // and enables its toggle buttons under the rules below; controls
                                // that are not toggle buttons are left as they are.
                                if (stGroup.ybk_Type.Equals(module.ModuleId))
                                {
                                    if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                                    {
                                        group.Visible = true;
                                    }
                                    foreach (Microsoft.Office.Tools.Ribbon.RibbonControl ribcontrol in group.Items)
                                    {
                                        if (ribcontrol is Microsoft.Office.Tools.Ribbon.RibbonToggleButton)
                                        {
                                            Microsoft.Office.Tools.Ribbon.RibbonToggleButton rtBtn = ribcontrol as Microsoft.Office.Tools.Ribbon.RibbonToggleButton;
                                            // In the ybk_stk group the "试题库" button is enabled,
                                            // and the other toggle buttons only when the product
                                            // also has a ybk_stsc module.
                                            if (stGroup.ybk_Type.Equals("ybk_stk"))
                                            {
                                                if (rtBtn.Label.Equals("试题库"))
                                                {
                                                    ribcontrol.Enabled = true;
                                                }
                                                else
                                                {
                                                    foreach (var prod in stTemp.YbkProduct.Modules)
                                                    {
                                                        if (prod.ModuleId.Equals("ybk_stsc"))
                                                        {
                                                            ribcontrol.Enabled = true;
                                                        }
                                                    }
                                                }

                                            }
                                            else if (stGroup.ybk_Type.Equals("ybk_stsc"))
                                            {
                                                // The ybk_stsc group is the mirror case: every
                                                // button except "试题库" is enabled, and "试题库" as well
                                                // when the product also has a ybk_stk module.
                                                if (!rtBtn.Label.Equals("试题库"))
                                                {
                                                    ribcontrol.Enabled = true;
                                                }
                                                foreach (var prod in stTemp.YbkProduct.Modules)
                                                {
                                                    //云备课与中心库一起的情况下，同时启用中心题组的按钮
                                                    if (prod.ModuleId.Equals("ybk_stk"))
                                                    {
                                                        ribcontrol.Enabled = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Any other matched ybk group enables all of its
                                                // toggle buttons.
                                                ribcontrol.Enabled = true;
                                            }
                                        }
                                    }
                                }

                            }
                        }

                        // Office modules match a group by GroupType rather than ybk_Type, and they
                        // enable every toggle button except "学科工具".
                        if (stTemp.OfficeProduct != null)
                        {
                            foreach (var module in stTemp.OfficeProduct.Modules)
                            {
                                if (stGroup.GroupType.Equals(module.ModuleId))
                                {
                                    if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                                    {
                                        group.Visible = true;
                                    }
                                    foreach (Microsoft.Office.Tools.Ribbon.RibbonControl ribcontrol in group.Items)
                                    {
                                        if (ribcontrol is Microsoft.Office.Tools.Ribbon.RibbonToggleButton)
                                        {
                                            Microsoft.Office.Tools.Ribbon.RibbonToggleButton rtBtn = ribcontrol as Microsoft.Office.Tools.Ribbon.RibbonToggleButton;
                                            if (!rtBtn.Label.Equals("学科工具"))
                                            {
                                                ribcontrol.Enabled = true;
                                            }
                                        }
                                    }
                                }
                                else if (module.ModuleId.Equals("eduoffice_hx") && group.Label.Equals("云教学工具"))
                                {
                                    // When eduoffice_hx does not match the GroupType, it still
                                    // shows the "云教学工具" group and enables only that group's "辅助工具"
                                    // button.
                                    if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                                    {
                                        group.Visible = true;
                                    }
                                    foreach (Microsoft.Office.Tools.Ribbon.RibbonToggleButton rtBtn1 in group.Items)
                                    {
                                        if (rtBtn1.Label.Equals("辅助工具"))
                                        {
                                            rtBtn1.Enabled = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The drop-down and the tab both show the chosen product's name.
                    RibbonMain.switchBtn.Enabled = true;
                    RibbonMain.switchBtn.Label = stTemp.ProductName;
                    RibbonMain.tmpTab.Label = stTemp.ProductName;

                    // With only one item, the drop-down's whole parent group is hidden.
                    if (RibbonMain.switchBtn.Items.Count == 1 && RibbonMain.switchBtn.Parent != null)
                    {
                        (RibbonMain.switchBtn.Parent as Microsoft.Office.Tools.Ribbon.RibbonGroup).Visible = false;
                    }
                }
                else
                {
                    RibbonMain.switchBtn.Enabled = false;
                    RibbonMain.switchBtn.Label = "学科名称";
                }
                // Set only on the path that reached the subject configuration; a failed login
                // leaves it unchanged.
                RibbonMain.loginFlag = true;

            }
            // Runs after both a successful and a failed login, though not after the
            // configuration-failure return; it can only disable the "上传" button, and it always
            // makes that button's parent group visible.
            foreach (Microsoft.Office.Tools.Ribbon.RibbonControl btn in RibbonMain.loginChangeStateBtnList)
            {
                if (btn is Microsoft.Office.Tools.Ribbon.RibbonToggleButton)
                {
                    Microsoft.Office.Tools.Ribbon.RibbonToggleButton tButton = btn as Microsoft.Office.Tools.Ribbon.RibbonToggleButton;
                    if (tButton.Label.Equals("上传"))
                    {
                        // Under Word (Owner 0) the button is left as it is if any of the four
                        // flags is set; under any other host only Prepare_flag and Resource_flag
                        // count. For example, with only Question_flag set it stays as it is in
                        // Word but is disabled elsewhere.
                        if (Globals.ThisAddIn.Owner == 0)
                        {
                            if (ThisAddIn.crm_upload_model.Paper_flag == false && ThisAddIn.crm_upload_model.Prepare_flag == false
                            && ThisAddIn.crm_upload_model.Question_flag == false && ThisAddIn.crm_upload_model.Resource_flag == false)
                            {
                                tButton.Enabled = false;
                            }
                        }
                        else
                        {
                            if (ThisAddIn.crm_upload_model.Prepare_flag == false && ThisAddIn.crm_upload_model.Resource_flag == false)
                            {
                                tButton.Enabled = false;
                            }
                        }

                        if (tButton.Parent != null)
                        {

                            (tButton.Parent as Microsoft.Office.Tools.Ribbon.RibbonGroup).Visible = true;

                        }
                    }
                }
            }

        }


    }
}
