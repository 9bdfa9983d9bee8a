/*
 * Exposed to script in web pages hosted in the add-in's task panes, through IAddInUtilities, so a
 * page can close its pane or start a signed-in session. ClosePane chooses Word or PowerPoint panes
 * by Globals.ThisAddIn.Owner and removes the pane tied to the active window. StartFromALIWeb logs
 * in with a user name and token, loads the user's subject configuration into RibbonMain.personList
 * and the subject dropdown, and picks the default subject. It then shows and enables ribbon groups
 * and buttons from the modules of the matching products. Everything it changes lives in static
 * fields of RibbonMain and ThisAddIn, so its effects are shared by every window.
 */
using CloudConfigInforLibrary.Model;
using SolroRa.Model;
using SolroRa.Properties;
using SolroRa.Views;
using DsOfficeInstallLib;
using Microsoft.Office.Tools.Ribbon;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;

namespace SolroRa.Utillity
{
    /// <summary>
    /// 与 Javascript 关联，以关闭 Web 表单中的 CustomTaskPane
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class AddInUtilities : IAddInUtilities
    {
        /// <summary>
        /// 设置web页面上传的数据
        /// </summary>
        public RibbonMain rmobj = new RibbonMain("");
        /// <summary>
        /// 关闭CustomTaskPane
        /// </summary>
        public void ClosePane()
        {
            // Any failure in either branch is swallowed, and RibbonMain.myTaskPane is then left as
            // it was.
            try
            {
                // Owner 0 means Word; every other value is handled as PowerPoint.
                if (Globals.ThisAddIn.Owner == 0)
                {//owner=0当前为word的taskpane
                    //word的taskpane
                    for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; ++i)
                    {
                        Microsoft.Office.Tools.CustomTaskPane expCustomTaskPane = Globals.ThisAddIn.CustomTaskPanes[i];
                        // Word panes are matched by comparing their Window with the active Word
                        // window.
                        if (expCustomTaskPane.Window == Globals.ThisAddIn.WordApplication.ActiveWindow)
                        {
                            Globals.ThisAddIn.CustomTaskPanes.Remove(expCustomTaskPane);
                            // The pane is removed from the collection before it is disposed.
                            expCustomTaskPane.Dispose();
                            expCustomTaskPane = null;
                        }
                    }
                }
                else//owner=1当前为Ppt的taskpane
                {
                    //ppt的taskpane
                    for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; ++i)
                    {
                        Microsoft.Office.Tools.CustomTaskPane expCustomTaskPane = Globals.ThisAddIn.CustomTaskPanes[i];
                        // PowerPoint panes are matched through the hosted control's Tag, compared
                        // by reference with the active window, so only panes whose control Tag
                        // holds that window object are closed.
                        if (expCustomTaskPane.Control.Tag == Globals.ThisAddIn.PptApplication.ActiveWindow)
                        {
                            Globals.ThisAddIn.CustomTaskPanes.Remove(expCustomTaskPane);
                            expCustomTaskPane.Dispose();
                            expCustomTaskPane = null;
                        }
                    }
                    
                }
                // Cleared whichever branch ran, so the static reference does not keep pointing at
                // a pane that may just have been disposed.
                RibbonMain.myTaskPane = null;
            }
            catch
            {
                //错误忽略
            }
        }

        /// <summary>
        /// 显示winform窗口
        /// </summary>
        public void ShowEXM()
        {
            // Only shows a fixed message box; nothing else happens.
            MessageBox.Show("ok");
        }

        public void StartFromALIWeb(string user_name, string auth_token)
        {
          
           
            // The user name is logged before the login attempt.
            InfoLog.write("网页登录启动office，登录的名称：" + user_name, true);
            CloudLoginForm bObj = new CloudLoginForm();

            bObj.StartPosition = FormStartPosition.CenterScreen;
            // Login runs through the form object without showing it; the outcome is read back from
            // loginReturn and the display name from CurrentName.
            bObj.LoginThreadFromWeb(user_name,auth_token);

            // Only a case-insensitive "succ" runs the setup below. Any other result, including
            // null or empty, skips straight to the upload-button loop at the end.
            if (!String.IsNullOrEmpty(bObj.loginReturn) && string.Compare("succ",bObj.loginReturn,true) == 0)
            {
                RibbonMain.isCacheFlag = false;
                //获取学科集合
                Dictionary<string, AlnoTro.SSVT> SSVTList = new Dictionary<string, AlnoTro.SSVT>();
                // Builds the query from the unique subject ids of the "ybk" and "eduoffice"
                // products only. The dictionary stops an id that appears in both products from
                // being added twice.
                string strconfigxkid = "xkid=";
                foreach (var item in CloudLoginForm.cookie.UserCrmInfo.Products)
                {
                    if ((item.ProductId.Equals("ybk")) || (item.ProductId.Equals("eduoffice")))
                    {
                        foreach (var pval in item.SSVTs)
                        {
                            if (!SSVTList.ContainsKey(pval.XkId))
                            {
                                SSVTList.Add(pval.XkId, pval);
                                strconfigxkid += pval.XkId + ",";
                            }
                        }
                    }
                }
                // Drops the last character: ids 01, 02, 01 give "xkid=01,02," and then
                // "xkid=01,02". With no matching subjects, "xkid=" loses its "=" instead.
                strconfigxkid = strconfigxkid.Remove(strconfigxkid.Length - 1, 1);
                string errInfo = string.Empty;
                // errInfo receives the service's error text and is used only in the failure log.
                AlnoTro.XKConfigInfoList configInfoJson = Interface.GetWebMessage.CrmXKConfigInfor(strconfigxkid, ref errInfo);

                // On failure the method returns before touching the ribbon, so personList, the
                // dropdown, loginFlag and the upload button all keep their earlier state.
                if (configInfoJson == null || !configInfoJson.Success)
                {
                    InfoLog.write("用户获取学科配置信息初始化失败，错误信息：" + errInfo, true);
                    MessageBox.Show("用户获取学科配置信息初始化失败，详细信息请参见日志！", "登录提示");
                    return;
                }
                // Rebuilt on every login. A bean is built for every entry, but only entries whose
                // Success is true are kept.
                RibbonMain.personList.Clear();
                foreach (var val in configInfoJson.List)
                {
                    ProductBean bean = new ProductBean();
                    bean.ProductId = val.Product_id;
                    bean.SchemeId = val.Scheme_id;
                    bean.XkId = val.Xkid;
                    bean.XdId = val.Xdid;
                    bean.ProductName = val.Name;
                    bean.Structure_id = val.Structure_id;
                    bean.Structure_name = val.Structure_name;
                    if (val.Success)
                    {
                        RibbonMain.personList.Add(bean);
                    }
                }
                //切换学科按钮必须先清空才能添加
                RibbonMain.switchBtn.Items.Clear();

                // The items-loading handler is called directly, with a null event argument, to
                // refill the dropdown that was just emptied.
                rmobj.galShapes_ItemsLoading(RibbonMain.switchBtn, null);
                // Every control in loginChangeStateBtnList is disabled before permissions are
                // applied.
                foreach (RibbonControl val in RibbonMain.loginChangeStateBtnList)
                {
                    val.Enabled = false;
                }
                //设置加载全部的题目按钮为false
                RibbonMain.isCacheFlag = false;
                // The subject checkboxes are reset to unchecked and disabled.
                foreach (RibbonCheckBox val in RibbonMain.xkBtnTemp)
                {
                    val.Checked = false;
                    val.Enabled = false;
                }

                Globals.ThisAddIn.is_Login = true;

                // Every task pane is hidden; errors here are ignored so the rest of the setup
                // still runs.
                try
                {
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

                // Each login split button shows the user's name and a rounded avatar, and its
                // first item is enabled as the sign-out entry.
                foreach (RibbonSplitButton spbtn in RibbonMain.loginTBtnList)
                {
                    RibbonButton sp = spbtn.Items[0] as RibbonButton;
                    if (spbtn != null)
                    {
                        spbtn.Label = bObj.CurrentName;

                        try
                        {
                            // The avatar is fetched again for every split button and rounded one
                            // corner at a time. A failure is only logged, and the button keeps its
                            // previous image.
                            Image temp = Interface.GetWebMessage.UserImage();
                            if (temp != null)
                            {
                                temp = DSUtillity.CreateRoundedCorner(temp, DSUtillity.RoundRectanglePosition.TopLeft);
                                temp = DSUtillity.CreateRoundedCorner(temp, DSUtillity.RoundRectanglePosition.TopRight);
                                temp = DSUtillity.CreateRoundedCorner(temp, DSUtillity.RoundRectanglePosition.BottomLeft);
                                temp = DSUtillity.CreateRoundedCorner(temp, DSUtillity.RoundRectanglePosition.BottomRight);
                                spbtn.Image = temp;
                            }


                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("登录用户获取头像异常 ：" + ex.Message, true);
                        }

                        sp.Enabled = true;
                    }

                    // Relabelled as sign-out only when that first item is visible.
                    if (sp.Visible)
                    {
                        sp.Label = "退出";
                        sp.Image = Resources.signout;
                    }

                }

                //添加其他的学科版本
                foreach (RibbonDropDownItem val in RibbonMain.switchBtn.Items)
                {
                    // Links each dropdown item to the user's products: a product is attached when
                    // one of its SSVTs has XdName + XkName equal to the item's ProductName, for
                    // example XdName "X" and XkName "Y" match "XY". The breaks leave only the SSVT
                    // loop, so the product loop goes on. An item can therefore get both a ybk and
                    // an eduoffice product, and a later match with the same id overwrites an
                    // earlier one.
                    StructsObject val_ = val.Tag as StructsObject;
                    foreach (var folder1 in CloudLoginForm.cookie.UserCrmInfo.Products)
                    {
                        foreach (var folder2 in folder1.SSVTs)
                        {
                            if (val_.ProductName.Equals(folder2.XdName + folder2.XkName))
                            {
                                if (folder1.ProductId.Equals("ybk"))
                                {
                                    val_.YbkProduct = folder1;
                                    break;
                                }
                                else if (folder1.ProductId.Equals("eduoffice"))
                                {
                                    val_.OfficeProduct = folder1;
                                    break;
                                }
                                break;
                            }
                        }

                    }


                }
                //第一次初始化下拉框，现在最后一次退出学科记录为默认
                if (RibbonMain.switchBtn.Items.Count > 0)
                {
                    string webMsg = "";
                    int defaultIndex = 0;
                    try
                    {
                        // Asks the server for the last-used subject label. If the label is empty,
                        // matches no item, or the call throws, the first item stays the default; a
                        // null result throws in Equals and is caught the same way.
                        string lastlp = Interface.GetWebMessage.GetPersonXDKM("", ref webMsg);
                        InfoLog.write("GetPersonXDKM返回的信息：" + webMsg, true);
                        if (!lastlp.Equals(""))
                        {
                            foreach (RibbonDropDownItem val in RibbonMain.switchBtn.Items)
                            {
                                if (val.Label.Equals(lastlp))
                                {
                                    defaultIndex = RibbonMain.switchBtn.Items.IndexOf(val);
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception exe)
                    {
                        InfoLog.write("获取用户最后记录的学科异常：" + exe, true);
                    }
                    //初始化人班科目按钮
                    RibbonDropDownItem val3 = RibbonMain.switchBtn.Items[defaultIndex];
                    // Every item gets the unselected image, then the chosen item gets the selected
                    // image.
                    foreach (RibbonDropDownItem val in RibbonMain.switchBtn.Items)
                    {
                        val.Image = Resources.daixuan;
                    }
                    val3.Image = Resources.xuanzhong;
                    StructsObject structObj = val3.Tag as StructsObject;
                    // The first person entry with the chosen product name initializes the resource
                    // library in every ribbon group. If no entry matches, no group is initialized.
                    foreach (ProductBean val in RibbonMain.personList)
                    {
                        if (val.ProductName.Equals(structObj.ProductName))
                        {
                            foreach (RibbonGroup group in RibbonMain.ribbonGroupList)
                            {
                                rmobj.initialResourceLibrary(val, group);
                            }
                            break;

                        }
                    }

                    //初始化esun加载按钮
                    foreach (RibbonGroup group in RibbonMain.ribbonGroupList)
                    {
                        // When isCloudUpload is "false" in any letter case, all groups except the
                        // subject-switch and login groups are hidden, and the subject-switch and
                        // online-edit groups are forced visible. The login group keeps its current
                        // visibility, and matching modules below can make hidden groups visible
                        // again.
                        if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                        {
                            if (!group.Label.Equals("切换学科") && (!group.Label.Equals("用户登录")))
                            {
                                group.Visible = false;
                            }
                            if (group.Label.Equals("切换学科") || (group.Label.Equals("在线编辑")))
                            {
                                group.Visible = true;
                            }
                        }
                        // Each group's Tag is read as a StructsObject that supplies its ybk_Type
                        // and GroupType.
                        StructsObject stuctObj1 = group.Tag as StructsObject;

                        //如果是在线编辑登录时禁用掉在线编辑内容,只可以使用选择学科，如果不是继续执行。
                        if (stuctObj1.ybk_Type.Equals("ybk_zxbj") && structObj.YbkProduct != null && (structObj.YbkProduct.Modules.Count > 0))
                        {
                            // In the online-edit group, every item is disabled when the chosen
                            // subject has a ybk product with at least one module.
                            foreach (var item in group.Items)
                            {
                                item.Enabled = false;
                            }
                        }
                        if (structObj.YbkProduct != null)
                        {
                            // Called on every group pass, before the permission flags are set from
                            // the modules.
                            ThisAddIn.crm_upload_model.CRMSetFlag();
                            // Four module ids set the upload permission flags: ybk_stsc for
                            // questions, ybk_zyk for resources, ybk_sjk for papers and ybk_bkk for
                            // lesson preparation. The flags are only ever set to true here.
                            foreach (AlnoTro.CrmModule item in structObj.YbkProduct.Modules)
                            {

                                //官网用户试题上传，专有库，试卷库，备课库权限
                                if (item.ModuleId.Equals("ybk_stsc"))
                                {
                                    ThisAddIn.crm_upload_model.Question_flag = true;
                                }//资源库开启
                                if (item.ModuleId.Equals("ybk_zyk"))
                                {
                                    ThisAddIn.crm_upload_model.Resource_flag = true;
                                }//试卷库开启
                                if (item.ModuleId.Equals("ybk_sjk"))
                                {
                                    ThisAddIn.crm_upload_model.Paper_flag = true;
                                }//备课库开启
                                if (item.ModuleId.Equals("ybk_bkk"))
                                {
                                    ThisAddIn.crm_upload_model.Prepare_flag = true;
                                }
                                // A module whose id equals the group's ybk_Type shows the group
                                // when cloud upload is off and enables its toggle buttons; other
                                // control types in the group keep their state.
                                if (stuctObj1.ybk_Type.Equals(item.ModuleId))
                                {
                                    if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                                    {
                                        group.Visible = true;
                                    }
                                    foreach (RibbonControl group1 in group.Items)
                                    {
                                        if (group1 is RibbonToggleButton)
                                        {
                                            RibbonToggleButton tmp = group1 as RibbonToggleButton;


                                            if (stuctObj1.ybk_Type.Equals("ybk_stk"))//如果当前展开的Group是试题库，则把对应的试题库标准查询工具开启以做提醒上传，操作是用试题编辑，所以不开启试题编辑
                                            {

                                                // In the question-bank group, the question-bank
                                                // toggle is always enabled, and every other toggle
                                                // only if the user also has ybk_stsc.
                                                if (tmp.Label.Equals("试题库"))
                                                {
                                                    group1.Enabled = true;
                                                }
                                                else
                                                {

                                                    foreach (AlnoTro.CrmModule temp in structObj.YbkProduct.Modules)
                                                    {
                                                        if (temp.ModuleId.Equals("ybk_stsc"))
                                                        {
                                                            group1.Enabled = true;
                                                        }
                                                    }
                                                }

                                            }
                                            else if (stuctObj1.ybk_Type.Equals("ybk_stsc"))
                                            {
                                                // In the ybk_stsc group, every toggle except the
                                                // question-bank one is enabled, and any toggle, that
                                                // one included, is enabled when the user also has
                                                // ybk_stk.
                                                if (!tmp.Label.Equals("试题库"))
                                                {
                                                    group1.Enabled = true;
                                                }

                                                foreach (AlnoTro.CrmModule temp in structObj.YbkProduct.Modules)
                                                {
                                                    if (temp.ModuleId.Equals("ybk_stk"))
                                                    {
                                                        group1.Enabled = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Groups of any other module type get all their
                                                // toggles enabled.
                                                group1.Enabled = true;
                                            }
                                        }


                                    }
                                }

                            }
                        }
                        // eduoffice modules are matched against the group's GroupType rather than
                        // ybk_Type; every toggle except the subject-tools one is enabled.
                        if (structObj.OfficeProduct != null)
                        {
                            foreach (AlnoTro.CrmModule item in structObj.OfficeProduct.Modules)
                            {
                                if (stuctObj1.GroupType.Equals(item.ModuleId))
                                {
                                    if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                                    {
                                        group.Visible = true;
                                    }
                                    foreach (RibbonControl group1 in group.Items)
                                    {
                                        if (group1 is RibbonToggleButton)
                                        {
                                            RibbonToggleButton tmp = group1 as RibbonToggleButton;
                                            if (!tmp.Label.Equals("学科工具"))
                                            {
                                                group1.Enabled = true;
                                            }
                                        }


                                    }
                                }
                                else if (((item as AlnoTro.CrmModule).ModuleId.Equals("eduoffice_hx")) && group.Label.Equals("云教学工具"))
                                {
                                    // For the eduoffice_hx module, the cloud teaching tools group
                                    // is shown and only its auxiliary-tools toggle is enabled.
                                    if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                                    {
                                        group.Visible = true;
                                    }
                                    foreach (RibbonToggleButton group1 in group.Items)
                                    {

                                        if (group1.Label.Equals("辅助工具"))
                                        {
                                            group1.Enabled = true;
                                        }

                                    }
                                }
                            }
                        }
                    }

                    // The dropdown is enabled, and both it and the tab take the chosen subject's
                    // name.
                    RibbonMain.switchBtn.Enabled = true;
                    RibbonMain.switchBtn.Label = structObj.ProductName;
                    RibbonMain.tmpTab.Label = structObj.ProductName;
                    //在仅有一个元素的时候自动隐藏切换学科菜单
                    if (RibbonMain.switchBtn.Items.Count == 1)
                    {
                        // With a single subject, the whole group holding the dropdown is hidden.
                        if (RibbonMain.switchBtn.Parent != null)
                        {
                            (RibbonMain.switchBtn.Parent as RibbonGroup).Visible = false;
                        }
                    }
                }
                else//如果没有获取到学科配置信息
                {
                    // With no subjects, the dropdown is disabled and shows a placeholder name.
                    RibbonMain.switchBtn.Enabled = false;
                    RibbonMain.switchBtn.Label = "学科名称";

                }
                // Set only on the successful path.
                RibbonMain.loginFlag = true;
            }
            // Runs after every attempt except the early return on a configuration failure, so it
            // also runs after a failed login.
            foreach (RibbonControl group in RibbonMain.loginChangeStateBtnList)
            {
                if (group is RibbonToggleButton)
                {
                    RibbonToggleButton tmp = group as RibbonToggleButton;
                    if (tmp.Label.Equals("上传"))  //增加试题上传按钮和上传功能，在未登授权用户登陆时该按钮无效
                    {
                        // This loop only disables the upload toggle and never enables it. In Word,
                        // it stays enabled if any of the four flags is set; in PowerPoint, only
                        // the lesson-preparation and resource flags count.
                        if (Globals.ThisAddIn.Owner==0)
                        {
                            if (!ThisAddIn.crm_upload_model.Paper_flag && !ThisAddIn.crm_upload_model.Prepare_flag && !ThisAddIn.crm_upload_model.Question_flag && !ThisAddIn.crm_upload_model.Resource_flag)
                            {
                                tmp.Enabled = false; //如果所有权限模块均无效，则上传按钮控制无效
                            }
                        }
                        else
                        {
                            if (!ThisAddIn.crm_upload_model.Prepare_flag && !ThisAddIn.crm_upload_model.Resource_flag)
                            {
                                tmp.Enabled = false; //如果所有权限模块均无效，则上传按钮控制无效
                            }
                        
                        }
                        
                        // The upload toggle's parent group is made visible whatever its enabled
                        // state.
                        if (tmp.Parent != null)
                        {
                            (tmp.Parent as RibbonGroup).Visible = true;
                        }
                    }
                }
            }
            
        }
    }
}
