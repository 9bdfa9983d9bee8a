/*
 * Builds one custom Office ribbon tab with groups for subject tools, login, cloud resources,
 * papers, tests, lesson preparation, subject switching, uploading and media editing, and handles
 * several of its clicks. initialRibbnControl creates the tab and its tool group, then calls
 * initialResourceLibrary to add the login and cloud groups (and, under Word, InitialSetData for
 * the test group), then adds the media group and finally attaches the tab to the ribbon. Every
 * group and most buttons are also registered in shared lists such as ribbonGroupList,
 * loginChangeStateBtnList, xkCacheStateBtnList, xkBtnTemp and ThisAddIn.bfCheckList, so that later
 * handlers can enable, disable, check or retag them as a set. xkBtn_Click toggles offline-resource
 * mode through isCacheFlag and walks those lists, so it relies on the tab, switchBtn and the lists
 * having been built first.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using SolroRa.Interfaces;
using SolroRa.Model;
using SolroRa.Properties;
using CloudConfigInforLibrary.Model;
using Microsoft.Office.Core;
using Core = Microsoft.Office.Core;
using Tools = Microsoft.Office.Tools;
using SolroRa.Utillity;
using System.IO;
using CloudConfigInforLibrary;
using SolroRa.Views;

namespace SolroRa
{
    public partial class RibbonMain : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Builds the whole custom tab in a fixed order: tool group, then the groups from
        /// initialResourceLibrary, then the media group, and only then the tab is added to Tabs.
        /// Any exception is caught and discarded, so if a step throws, the later steps are skipped
        /// and the tab is not added to the ribbon.
        /// </summary>
        public void initialRibbnControl(ArrayList lb, string iconurl, DataSet tempds)
        {
            try
            {
                // The tab label set from this string is later copied into group and button tags
                // through tmpTab.Label, and xkBtn_Click restores it when offline mode is switched
                // off.
                string tabname = "学科Office工具";
                // Because pname is empty, the tab Name becomes the label followed by a dot, for
                // example "学科Office工具.".
                string pname = "";

                InfoLog.write("初始化" + tabname + "的ribbon按钮", true);

                // Creates the officePath folder only when it is missing, so repeated
                // initialisation does not fail on an existing folder.
                string path = officePath;
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                // Kept in a field because xkBtn_Click relabels this same tab with the selected
                // product name.
                tmpTab = this.Factory.CreateRibbonTab();
                tmpTab.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Custom;
                tmpTab.Label = tabname;
                tmpTab.Name = tabname + "." + pname;

                //创建公共大组
                Microsoft.Office.Tools.Ribbon.RibbonGroup xkgjGroup = this.Factory.CreateRibbonGroup();
                // ribbonGroupList gathers every group built here; xkBtn_Click later passes each
                // one to initialResourceLibrary(person, group) when a subject is chosen.
                ribbonGroupList.Add(xkgjGroup);

                // The StructsObject tag marks this group as type "eduoffice_xkgj" with an empty
                // product name and id.
                StructsObject tmpTag = new StructsObject();

                xkgjGroup.Label = "云教学工具";
                tmpTag.ProductName = "";
                tmpTag.Product_id = "";
                tmpTag.GroupType = "eduoffice_xkgj";
                xkgjGroup.Tag = tmpTag;
                tmpTab.Groups.Add(xkgjGroup);

                //创建总按钮
                for (int i = 0; i < 15; i++)
                {
                    // The loop makes 15 toggle buttons. Index 0 is the visible large "学科工具" button
                    // with an image, and indexes 1 to 14 are hidden placeholders labelled "按钮1" to
                    // "按钮14" with an empty Tag.
                    if (i == 0)
                    {
                        Microsoft.Office.Tools.Ribbon.RibbonToggleButton showToolsbtn = this.Factory.CreateRibbonToggleButton();
                        showToolsbtn.ShowImage = true;
                        showToolsbtn.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
                        showToolsbtn.Label = "学科工具";
                        showToolsbtn.Image = Resources.xkgj;
                        // Starts disabled; it is enabled only through the state lists it joins
                        // below.
                        showToolsbtn.Enabled = false;
                        xkgjGroup.Items.Add(showToolsbtn);
                        // Every tool button joins both lists, so a login change and an
                        // offline-mode toggle can each enable or disable all 15 together.
                        loginChangeXKGJStateBtnList.Add(showToolsbtn);
                        xkCacheStateBtnList.Add(showToolsbtn);
                    }
                    else
                    {
                        Microsoft.Office.Tools.Ribbon.RibbonToggleButton showToolsbtn = this.Factory.CreateRibbonToggleButton();
                        showToolsbtn.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
                        showToolsbtn.Label = "按钮" + i;
                        showToolsbtn.Tag = "";
                        showToolsbtn.Enabled = false;
                        showToolsbtn.Visible = false;
                        xkgjGroup.Items.Add(showToolsbtn);
                        loginChangeXKGJStateBtnList.Add(showToolsbtn);
                        xkCacheStateBtnList.Add(showToolsbtn);
                    }
                }

                // tempds only decides which log line is written; the ribbon built afterwards is
                // the same either way.
                if (tempds == null)
                {
                    InfoLog.write("tempds结构数据库为空", true);
                }
                else
                {
                    InfoLog.write(tabname+"初始化", true);
                    showTool.Equals("1");
                }

                //外部资源目录
                initialResourceLibrary(tmpTab);

                //媒体资源组
                Microsoft.Office.Tools.Ribbon.RibbonGroup media = this.Factory.CreateRibbonGroup();
                // The media group is filled conditionally below and is added after the groups
                // created by initialResourceLibrary, so it sits to their right.
                media.Label = "媒体编辑";

                // Takes the host executable's file name. For example, "C:\Apps\WINWORD.EXE" is
                // split on backslashes, the last part "WINWORD.EXE" is kept, and it is lowercased
                // to "winword.exe" for the Word check below.
                string strFullName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
                string[] strArray = strFullName.Split(Convert.ToChar(@"\"));
                strFullName = strArray[strArray.Length - 1];
                strFullName = strFullName.ToLower();

                #region 设置代理服务器

                Microsoft.Office.Tools.Ribbon.RibbonButton setProxyIPbtn = this.Factory.CreateRibbonButton();
                setProxyIPbtn.Label = "代理服务器设置";
                setProxyIPbtn.Click += setProxyIPBtn_Click;
                // The handler is always attached, but the button is shown only when
                // ThisAddIn._show_proxy equals "true" ignoring case.
                if (ThisAddIn._show_proxy.ToLower().Equals("true"))
                {
                    media.Items.Add(setProxyIPbtn);
                }

                #endregion

                Microsoft.Office.Tools.Ribbon.RibbonButton FlashToolbtn = this.Factory.CreateRibbonButton();
                FlashToolbtn.Label = "编辑选中对象";
                FlashToolbtn.Click += editFlash;
                media.Items.Add(FlashToolbtn);

                // The host counts as Word when the process is winword.exe or when the add-in
                // already holds a Word application. presBtn_Click depends on this, because it
                // reads WordApplication.ActiveDocument.
                if ("winword.exe" == strFullName || Globals.ThisAddIn.WordApplication != null)
                {
                    Microsoft.Office.Tools.Ribbon.RibbonCheckBox presbtn = this.Factory.CreateRibbonCheckBox();
                    presbtn.Label = "媒体播放";
                    presbtn.Click += presBtn_Click;
                    // Starts checked, which presBtn_Click maps to forms design mode off.
                    // bfCheckList lets every such checkbox be kept in the same state.
                    presbtn.Checked = true;
                    media.Items.Add(presbtn);
                    ThisAddIn.bfCheckList.Add(presbtn);
                }

                // The offline checkbox exists only when ThisAddIn._offline_res equals "true"
                // ignoring case. Registering it in xkBtnTemp lets xkBtn_Click set its check state
                // from isCacheFlag.
                if (ThisAddIn._offline_res.ToLower().Equals("true"))
                {
                    Microsoft.Office.Tools.Ribbon.RibbonCheckBox xkbtn = this.Factory.CreateRibbonCheckBox();
                    xkbtn.Label = "离线资源";
                    xkbtn.Click += xkBtn_Click;
                    xkbtn.Checked = false;
                    xkBtnTemp.Add(xkbtn);
                    media.Items.Add(xkbtn);
                }
                tmpTab.Groups.Add(media);

                // Layout is suspended on the tab and the ribbon while the tab is attached, and
                // then resumed, so the new tab is laid out once with all its groups.
                tmpTab.SuspendLayout();
                this.SuspendLayout();
                this.Tabs.Add(tmpTab);
                tmpTab.ResumeLayout(false);
                tmpTab.PerformLayout();
                this.ResumeLayout(false);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Toggles offline-resource mode using isCacheFlag as the source of truth rather than the
        /// checkbox's own Checked value. Switching it off restores the default labels, unchecks the
        /// boxes, disables the cache-state controls and hides the task pane. Switching it on loads
        /// data, enables the controls, rebuilds the subject gallery and applies its first subject.
        /// </summary>
        private void xkBtn_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            if (isCacheFlag)//取消离线资源启用
            {
                isCacheFlag = false;
                // Restores the same default labels that initialResourceLibrary and
                // initialRibbnControl assign, so the ribbon looks as it did before a subject was
                // chosen.
                switchBtn.Label = "学科名称";
                tmpTab.Label = "学科Office工具";
                foreach (Microsoft.Office.Tools.Ribbon.RibbonCheckBox xxkk in xkBtnTemp)
                {
                    xxkk.Checked = false;
                }
                // xkCacheStateBtnList holds the 15 tool buttons and switchBtn, so all of them are
                // disabled together.
                foreach (Microsoft.Office.Tools.Ribbon.RibbonControl consss in xkCacheStateBtnList)
                {
                    consss.Enabled = false;     //清除状态重置
                }
                // Any exception while hiding the pane is ignored, so the reset above stays in
                // effect.
                try //学科工具在启用学科离线包之后会有隐藏bug
                {
                    if ((myTaskPane != null) && myTaskPane.Visible)
                    {
                        myTaskPane.Visible = false;
                    }
                }
                catch { }
            }
            else
            {
                isCacheFlag = true;
                // Refreshes ThisAddIn.XmlIdMsg each time offline mode is switched on.
                ThisAddIn.XmlIdMsg = GetXmlMessage.GetIdMsg();

                // The SQLite helper is initialised only if at least one of its four tables is
                // still null, so a second activation reuses the loaded tables.
                if (SqlLiteUtil.DSSqlLiteHelper.generDataTable == null || SqlLiteUtil.DSSqlLiteHelper.infoDataTable == null
                    || SqlLiteUtil.DSSqlLiteHelper.schemeDataTable == null || SqlLiteUtil.DSSqlLiteHelper.structureDataTable == null)
                {
                    SqlLiteUtil.DSSqlLiteHelper.inDSSqlLiteHelper();
                }

                foreach (Microsoft.Office.Tools.Ribbon.RibbonCheckBox xxkk in xkBtnTemp)
                {
                    xxkk.Checked = true;
                }
                foreach (Microsoft.Office.Tools.Ribbon.RibbonControl consss in xkCacheStateBtnList)
                {
                    consss.Enabled = true;
                }
                // The gallery is cleared before galShapes_ItemsLoading is called directly, with
                // null event arguments, so the reload does not add its items a second time.
                switchBtn.Items.Clear();

                galShapes_ItemsLoading(switchBtn, null);
                if (switchBtn.Items.Count > 0)
                {
                    try     //初始按钮处理不能影响上面的逻辑
                    {
                        // The first gallery item becomes the default subject: every item gets the
                        // "daixuan" image, then this one is switched to "xuanzhong".
                        Microsoft.Office.Tools.Ribbon.RibbonDropDownItem ti = switchBtn.Items[0];

                        foreach (Microsoft.Office.Tools.Ribbon.RibbonDropDownItem tti in switchBtn.Items)
                        {
                            tti.Image = Resources.daixuan;
                        }
                        ti.Image = Resources.xuanzhong;

                        // If the item's Tag is not a StructsObject, ntago is null, and reading
                        // ProductName throws; the catch below then rolls back the checkbox and
                        // control states.
                        StructsObject ntago = ti.Tag as StructsObject;

                        // Finds the first cached product whose name matches the selected item and
                        // passes every registered group to initialResourceLibrary with it. The
                        // break means only the first match is applied.
                        foreach (ProductBean person in personListCache)
                        {
                            if (person.ProductName.Equals(ntago.ProductName))
                            {
                                foreach (Tools.Ribbon.RibbonGroup group in ribbonGroupList)
                                {
                                    initialResourceLibrary(person, group);
                                }
                                break;
                            }
                        }

                        // The gallery and the tab both take the chosen product name as their
                        // label, and the disable branch later resets both.
                        switchBtn.Label = ntago.ProductName;
                        tmpTab.Label = ntago.ProductName;
                    }
                    catch (Exception ex)
                    {
                        // Rolls back the check and enable states set above. isCacheFlag stays
                        // true, so the next click takes the disable branch.
                        InfoLog.write("初始化默认学科数组中第一个位置的学科异常： " + ex.Message, true);

                        foreach (Microsoft.Office.Tools.Ribbon.RibbonCheckBox xxkk in xkBtnTemp)
                        {
                            xxkk.Checked = false;
                        }


                        foreach (Microsoft.Office.Tools.Ribbon.RibbonControl consss in xkCacheStateBtnList)
                        {
                            consss.Enabled = false;
                        }

                        InfoLog.write("异常处理，把学科工具按钮状态和离线资源复选框重置！", true);
                    }
                }
                else
                {
                    // With no gallery items, the controls stay enabled and the checkboxes stay
                    // checked; only a log line records the case.
                    InfoLog.write("在切换学科按钮中没有子项！", true);
                }
            }
        }

        /// <summary>
        /// 设置代理服务器地址
        /// </summary>
        private void setProxyIPBtn_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            
            // A form is created only when none is held. The field is set back to null after the
            // modal dialog closes, so each click opens a fresh form.
            if (proxyFrom == null) 
            {
                proxyFrom = new SetProxyIpForm();
            }
            proxyFrom.ShowDialog();
            // proxyFlag is read after ShowDialog returns; when it is true, the save-failure
            // message is shown.
            if (proxyFrom.proxyFlag) 
            {
                MessageBox.Show("代理服务器配置信息保存失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            proxyFrom = null;
           
        }

        /// <summary>
        /// 媒体播放按钮
        /// </summary>
        private void presBtn_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            // Assumes the sender is a ribbon checkbox; its new Checked value drives everything
            // below.
            Microsoft.Office.Tools.Ribbon.RibbonCheckBox two = sender as Microsoft.Office.Tools.Ribbon.RibbonCheckBox;

            bool bt = two.Checked;
            Microsoft.Office.Interop.Word.Document doc = Globals.ThisAddIn.WordApplication.ActiveDocument;
            //根据用户点击的图片按钮选中状态设置Word文档设计模式切换
            for (int i = 0; i < ThisAddIn.bfCheckList.Count; i++)
            {
                // Copies the clicked box's state to every checkbox in ThisAddIn.bfCheckList, so
                // all registered media-play boxes agree.
                Microsoft.Office.Tools.Ribbon.RibbonCheckBox tmp = ThisAddIn.bfCheckList[i] as Microsoft.Office.Tools.Ribbon.RibbonCheckBox;
                tmp.Checked = bt;
            }
            // Checked means design mode off and unchecked means design mode on. ToggleFormsDesign
            // is called only when the current state differs. For example, if Checked is true and
            // FormsDesign is true, it toggles once; if FormsDesign is already false, nothing is
            // done.
            bool tmpFormsDesign = doc.FormsDesign;
            if (bt)
            {
                if (tmpFormsDesign)
                {
                    doc.ToggleFormsDesign();
                }
            }
            else
            {
                if (!tmpFormsDesign)
                {
                    doc.ToggleFormsDesign();
                }
            }
        }

        /// <summary>
        /// 初始化外部资源目录，用来在没有结构数据库时，初始化用户登录按钮
        /// </summary>
        /// <param name="tmpTab"></param>
        private void initialResourceLibrary(Microsoft.Office.Tools.Ribbon.RibbonTab tmpTab)
        {
            //用户登录+切换学科
            Microsoft.Office.Tools.Ribbon.RibbonGroup loginGroup = this.Factory.CreateRibbonGroup();
            // The parameter tmpTab hides the field of the same name, so these groups go onto
            // whichever tab is passed in. Group order on the tab is decided by Add and Insert
            // calls further down.
            ribbonGroupList.Add(loginGroup);
            StructsObject loginGrTag = new StructsObject();

            loginGrTag.ShowAlways = true;
            // ProductName comes from the tab label, so at start-up every group tag here carries
            // "学科Office工具".
            loginGrTag.ProductName = tmpTab.Label;
            loginGrTag.GroupType = "login";

            loginGroup.Label = "用户登录";
            loginGroup.Tag = loginGrTag;

            ResourceAndTestBtnTagObj btn1Tag = new ResourceAndTestBtnTagObj();
            btn1Tag.TagLabel = tmpTab.Label;
            // SchemId copies whatever Scheme_id the new loginGrTag holds, since nothing in this
            // method assigns it; every button tag below copies that same value.
            btn1Tag.SchemId = loginGrTag.Scheme_id;

            Microsoft.Office.Tools.Ribbon.RibbonSplitButton loginBtn = this.Factory.CreateRibbonSplitButton();
            loginBtn.Label = "用户登录";
            loginBtn.Click += loginBtnStatic_Click;
            loginBtn.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
            loginBtn.Image = Resources.userlogin;

            Microsoft.Office.Tools.Ribbon.RibbonButton but1 = this.Factory.CreateRibbonButton();
            but1.Image = Resources.signin;
            but1.Tag = btn1Tag;
            but1.Click += loginBtnStatic_Click;
            but1.Label = "登录";
            but1.Tag = "登录";
            loginBtn.Items.Add(but1);
            // The split button and its item both call loginBtnStatic_Click, so clicking either
            // part runs the same handler.
            loginBtn.Tag = btn1Tag;

            //资源库+备课库+试卷库
            Microsoft.Office.Tools.Ribbon.RibbonGroup resourceGroup = this.Factory.CreateRibbonGroup();
            StructsObject resourceTag = new StructsObject();
            resourceTag.ProductName = tmpTab.Label;
            resourceTag.ShowAlways = true;
            resourceTag.GroupType = "eduoffice_zyk";

            resourceGroup.Label = "云资源";
            resourceGroup.Tag = resourceTag;

            Microsoft.Office.Tools.Ribbon.RibbonToggleButton ziyk = this.Factory.CreateRibbonToggleButton();
            ziyk.Image = Resources.ziyuanku;
            ziyk.Label = "资源库";
            ziyk.ShowImage = true;
            ziyk.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
            // ShowPan is shared by the resource, paper, lesson and test toggles; each button's Tag
            // object carries its TagLabel and SchemId.
            ziyk.Click += ShowPan;

            ResourceAndTestBtnTagObj btn5Tag = new ResourceAndTestBtnTagObj();
            btn5Tag.TagLabel = tmpTab.Label;
            btn5Tag.SchemId = loginGrTag.Scheme_id;

            ziyk.Tag = btn5Tag;
            resourceGroup.Items.Add(ziyk);
            ziyk.Enabled = false;
            // The button starts disabled and is registered in loginChangeStateBtnList, which ties
            // its enabled state to login.
            loginChangeStateBtnList.Add(ziyk);

            tmpTab.Groups.Add(resourceGroup);
            ribbonGroupList.Add(resourceGroup);

            // Uses the same executable-name test as initialRibbnControl, so the paper and test
            // groups appear only under Word.
            string strFullName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            string[] strArray = strFullName.Split(Convert.ToChar(@"\"));
            strFullName = strArray[strArray.Length - 1];
            strFullName = strFullName.ToLower();
            if ("winword.exe" == strFullName || Globals.ThisAddIn.WordApplication != null)
            {

                Microsoft.Office.Tools.Ribbon.RibbonGroup shijuanGroup = this.Factory.CreateRibbonGroup();
                ribbonGroupList.Add(shijuanGroup);
                StructsObject shijuanTag = new StructsObject();
                shijuanTag.ProductName = tmpTab.Label;
                shijuanTag.ShowAlways = true;
                shijuanTag.GroupType = "eduoffice_sjk";
                shijuanGroup.Label = "云试卷";
                shijuanGroup.Tag = shijuanTag;

                Microsoft.Office.Tools.Ribbon.RibbonToggleButton sjk = this.Factory.CreateRibbonToggleButton();
                sjk.Image = Resources.shijuanku;
                sjk.Label = "试卷库";
                sjk.ShowImage = true;
                sjk.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
                sjk.Click += ShowPan;

                ResourceAndTestBtnTagObj btn7Tag = new ResourceAndTestBtnTagObj();
                btn7Tag.TagLabel = tmpTab.Label;
                btn7Tag.SchemId = loginGrTag.Scheme_id;
                sjk.Tag = btn7Tag;
                shijuanGroup.Items.Add(sjk);
                sjk.Enabled = false;
                loginChangeStateBtnList.Add(sjk);

                // The upload toggle gets its own tag object and its handler, and is registered in
                // loginChangeStateBtnList.
                Microsoft.Office.Tools.Ribbon.RibbonToggleButton sjsc_button = this.Factory.CreateRibbonToggleButton();
                sjsc_button.Image = Resources.shijuanshangchuan;
                sjsc_button.Label = "试卷上传";
                sjsc_button.ShowImage = true;
                sjsc_button.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
                sjsc_button.Click += UpbeikeBtn_Click;

                ResourceAndTestBtnTagObj btn12Tag = new ResourceAndTestBtnTagObj();
                btn12Tag.TagLabel = tmpTab.Label;
                btn12Tag.SchemId = loginGrTag.Scheme_id;
                sjsc_button.Tag = btn12Tag;
                sjsc_button.Enabled = false;
                loginChangeStateBtnList.Add(sjsc_button);


                tmpTab.Groups.Add(shijuanGroup);

                //试题部分拦截words
                InitialSetData(tmpTab);
            }

            Microsoft.Office.Tools.Ribbon.RibbonGroup beikeGroup = this.Factory.CreateRibbonGroup();
            ribbonGroupList.Add(beikeGroup);
            StructsObject beikeTag = new StructsObject();
            beikeTag.ProductName = tmpTab.Label;
            beikeTag.ShowAlways = true;
            beikeTag.GroupType = "eduoffice_bkk";

            beikeGroup.Label = "云备课";
            beikeGroup.Tag = beikeTag;

            Microsoft.Office.Tools.Ribbon.RibbonToggleButton bkk = this.Factory.CreateRibbonToggleButton();
            bkk.Image = Resources.yunbeike;
            bkk.Label = "备课库";
            bkk.ShowImage = true;
            bkk.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
            bkk.Click += ShowPan;

            ResourceAndTestBtnTagObj btn3Tag = new ResourceAndTestBtnTagObj();
            btn3Tag.TagLabel = tmpTab.Label;
            btn3Tag.SchemId = loginGrTag.Scheme_id;
            bkk.Tag = btn3Tag;
            beikeGroup.Items.Add(bkk);
            bkk.Enabled = false;
            loginChangeStateBtnList.Add(bkk);

            Microsoft.Office.Tools.Ribbon.RibbonToggleButton bksc_button = this.Factory.CreateRibbonToggleButton();
            bksc_button.Image = Resources.kejianshangchuan;
            bksc_button.Label = "备课上传";
            bksc_button.ShowImage = true;
            bksc_button.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
            bksc_button.Click += UpbeikeBtn_Click;

            ResourceAndTestBtnTagObj btn4Tag = new ResourceAndTestBtnTagObj();
            btn4Tag.TagLabel = tmpTab.Label;
            btn4Tag.SchemId = loginGrTag.Scheme_id;
            bksc_button.Tag = btn4Tag;
            bksc_button.Enabled = false;
            loginChangeStateBtnList.Add(bksc_button);

            tmpTab.Groups.Add(beikeGroup);

            // 切经学科Office工具
            Microsoft.Office.Tools.Ribbon.RibbonGroup xkSwitch = this.Factory.CreateRibbonGroup();
            ribbonGroupList.Add(xkSwitch);
            StructsObject xkSwitchTab = new StructsObject();
            xkSwitch.Label = "切换学科";
            xkSwitch.Tag = xkSwitchTab;

            // Inserting at index 0 puts the subject-switch group first. Under Word the final order
            // is: switch, tool group, resource, paper, test, lesson, save, login, and then the
            // media group added by the caller.
            tmpTab.Groups.Insert(0, xkSwitch);

            // switchBtn is a field shared with xkBtn_Click. It starts disabled and is registered
            // in both the login list and the cache list below.
            switchBtn = this.Factory.CreateRibbonGallery();
            switchBtn.Enabled = false;

            //测试改动按钮
            switchBtn.ColumnCount = 0;
            switchBtn.RowCount = 0;
            switchBtn.ControlSize = RibbonControlSize.RibbonControlSizeLarge;

            switchBtn.Image = Resources.qhxk;
            switchBtn.Label = "学科名称";
            switchBtn.ShowImage = true;
            xkSwitch.Items.Add(switchBtn);

            // ItemsLoading fills the gallery when it opens, and xkBtn_Click also calls it directly
            // to rebuild the items.
            switchBtn.Click += galShapes_Click;
            switchBtn.ItemsLoading += galShapes_ItemsLoading;

            loginChangeStateBtnList.Add(switchBtn);
            xkCacheStateBtnList.Add(switchBtn);

            //资源库上传
            Microsoft.Office.Tools.Ribbon.RibbonGroup resUpGroup = Factory.CreateRibbonGroup();
            ribbonGroupList.Add(resUpGroup);

            StructsObject resUpTag = new StructsObject();
            resUpTag.ProductName = tmpTab.Label;
            resUpTag.ShowAlways = true;
            resUpTag.GroupType = "eduoffice_zxbj";

            resUpGroup.Tag = resUpTag;
            resUpGroup.Label = "云保存";
            resUpGroup.Visible = true;

            ResourceAndTestBtnTagObj resUpBtnTag = new ResourceAndTestBtnTagObj();

            Microsoft.Office.Tools.Ribbon.RibbonToggleButton resUpBtn = this.Factory.CreateRibbonToggleButton();
            resUpBtn.Image = Resources.resourceupload;
            resUpBtn.Label = "上传";
            resUpBtn.ShowImage = true;
            resUpBtn.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
            resUpBtn.Click += UpBranetecBtn_Click;

            // The upload button's tag gets the same TagLabel and SchemId as the other buttons in
            // this tab.
            resUpBtnTag.TagLabel = tmpTab.Label;
            resUpBtnTag.SchemId = loginGrTag.Scheme_id;
            resUpBtn.Tag = resUpBtnTag;

            resUpGroup.Items.Add(resUpBtn);
            resUpBtn.Enabled = false;
            loginChangeStateBtnList.Add(resUpBtn);

            tmpTab.Groups.Add(resUpGroup);

            // loginTBtnList holds the login split button so other code can reach it.
            loginTBtnList.Add(loginBtn);

            // The login group is added last, after all other Add calls, so it sits at the right
            // end of the groups built here; its button is attached after the group is on the tab.
            tmpTab.Groups.Add(loginGroup);
            loginGroup.Items.Add(loginBtn);
        }

        /// <summary>
        /// Builds the "云试题" group, type "eduoffice_stk", for the given tab. All its toggles start
        /// disabled, join loginChangeStateBtnList and share one tag object, so a change made
        /// through one button's Tag is seen by all of them.
        /// </summary>
        public void InitialSetData(Microsoft.Office.Tools.Ribbon.RibbonTab intab)
        {
            ResourceAndTestBtnTagObj btn1Tag = new ResourceAndTestBtnTagObj();
            // TagLabel is taken from the tab label; SchemId is not set on this tag.
            btn1Tag.TagLabel = intab.Label;

            StructsObject testGroupTag = new StructsObject();
            testGroupTag.ShowAlways = true;
            testGroupTag.GroupType = "eduoffice_stk";

            Microsoft.Office.Tools.Ribbon.RibbonGroup testGroup = this.Factory.CreateRibbonGroup();
            testGroupTag.ProductName = intab.Label;
            ribbonGroupList.Add(testGroup);

            testGroup.Tag = testGroupTag;
            testGroup.Label = "云试题";

            Microsoft.Office.Tools.Ribbon.RibbonToggleButton sk = this.Factory.CreateRibbonToggleButton();
            sk.Image = Resources.shiti;
            sk.Label = "试题库";
            sk.ShowImage = true;
            sk.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
            sk.Click += ShowPan;
            sk.Tag = btn1Tag;
            testGroup.Items.Add(sk);
            sk.Enabled = false;
            loginChangeStateBtnList.Add(sk);

            Microsoft.Office.Tools.Ribbon.RibbonSeparator split = this.Factory.CreateRibbonSeparator();
            testGroup.Items.Add(split);

            Microsoft.Office.Tools.Ribbon.RibbonToggleButton skbj = this.Factory.CreateRibbonToggleButton();
            skbj.Click += ShowPan;
            skbj.Label = "试题编辑";
            skbj.ShowImage = true;
            skbj.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
            skbj.Image = Resources.shitibianji;
            skbj.Tag = btn1Tag;
            testGroup.Items.Add(skbj);
            skbj.Enabled = false;
            loginChangeStateBtnList.Add(skbj);

            Microsoft.Office.Tools.Ribbon.RibbonToggleButton ckHead_button = this.Factory.CreateRibbonToggleButton();
            ckHead_button.Label = "检查";
            ckHead_button.ShowImage = true;
            ckHead_button.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
            ckHead_button.Image = Resources.jiancha;
            ckHead_button.Tag = btn1Tag;
            ckHead_button.Click += checkbtn_Click;
            testGroup.Items.Add(ckHead_button);
            ckHead_button.Enabled = false;
            loginChangeStateBtnList.Add(ckHead_button);

            // The upload toggle uses uploadbtn_Click instead of ShowPan and shares the same tag
            // object.
            Microsoft.Office.Tools.Ribbon.RibbonToggleButton upHead_button = this.Factory.CreateRibbonToggleButton();
            upHead_button.Label = "试题上传";
            upHead_button.ShowImage = true;
            upHead_button.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
            upHead_button.Image = Resources.shitishangchuan;
            upHead_button.Click += uploadbtn_Click;
            upHead_button.Tag = btn1Tag;
            upHead_button.Enabled = false;
            loginChangeStateBtnList.Add(upHead_button);

            intab.Groups.Add(testGroup);
        }

        /// <summary>
        /// Retags an existing group for a product without creating controls. The group gets a new
        /// "eduoffice_stk" StructsObject, and every item gets one shared tag whose TagLabel is the
        /// product name; for example, a product named "Physics" gives every item the TagLabel
        /// "Physics".
        /// </summary>
        public void InitialSetData(ProductBean person, Microsoft.Office.Tools.Ribbon.RibbonGroup group)
        {
            ResourceAndTestBtnTagObj btn1Tag = new ResourceAndTestBtnTagObj();
            btn1Tag.TagLabel = person.ProductName;

            StructsObject testGroupTag = new StructsObject();
            testGroupTag.ShowAlways = true;
            testGroupTag.GroupType = "eduoffice_stk";
            Microsoft.Office.Tools.Ribbon.RibbonGroup testGroup = group;
            testGroupTag.ProductName = person.ProductName;
            testGroup.Tag = testGroupTag;

            // Overwrites every item's Tag, whatever it held before, so an item that carried its
            // own tag object now shares this one.
            foreach (Microsoft.Office.Tools.Ribbon.RibbonControl conss in testGroup.Items)
            {
                conss.Tag = btn1Tag;
            }
        }
    }
}
