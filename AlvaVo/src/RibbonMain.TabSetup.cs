/*
 * Builds the add-in's custom Office ribbon tab at runtime and wires its controls to click
 * handlers. initialRibbnControl creates the tab and a subject-tools group, calls
 * initialResourceLibrary to add the login, resource, paper, question, lesson, subject-switch and
 * save groups, then adds a media-editing group and finally attaches the tab to the ribbon.
 * Controls are recorded in shared lists (ribbonGroupList, loginChangeStateBtnList,
 * loginChangeXKGJStateBtnList, xkCacheStateBtnList, xkBtnTemp, ThisAddIn.bfCheckList) so that
 * later handlers can enable, check or retag whole sets at once. Some groups and controls exist
 * only when the host process executable is winword.exe. xkBtn_Click switches offline mode on and
 * off through isCacheFlag; switching it on reloads the SQLite-backed tables when needed and
 * selects the first entry in the subject gallery.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using Office = Microsoft.Office.Core;
using System.IO;
using System.Linq;
using CloudConfigInforLibrary.Model;
using log4net;
using CloudConfigInforLibrary;
using AlvaVo.Interfaces;
using System.Drawing;
using AlvaVo.Utillity;
using AlvaVo.Model;
using System.Diagnostics;
using AlvaVo.Views;
using AlvaVo.SqlLiteUtil;
using AlvaVo;
using AlvaVo.WebServicePackage;
using Microsoft.Office.Tools.Ribbon;
using CloudConfigInforLibrary.ConvertFormat;
using Microsoft.Office.Tools;
using AlvaVo.Properties;
using System.Web;
using Microsoft.Win32;
using CloudConfigInforLibrary.Encrypt;
using AlvaVo.Views.Subjects.ExamExtends;
using AlvaVo.POST;
using System.IO.Compression;
using System.Windows;


namespace AlvaVo
{
    public partial class RibbonMain : RibbonBase
    {
        /// <summary>
        /// 初始化Ribbon按钮（调用公共方法的函数）
        /// </summary>
        /// <param name="lb">教育版,学科版</param>
        /// <param name="iconurl">图片url</param>
        /// <returns></returns>
        public void initialRibbnControl(System.Collections.ArrayList lb, string iconurl, DataSet tempds)
        {
            // Any exception ends the build at the point where it is thrown. The tab is added to
            // Tabs only in the final steps, so a failure earlier than that keeps the tab off the
            // ribbon.
            try
            {
                string addinName = "学科Office工具";
                string appName = "";
                InfoLog.write("初始化" + addinName + "的ribbon按钮", true);
                // officePath must exist before anything else runs. CreateDirectory also creates
                // any missing parent folders.
                string path = officePath;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                tmpTab = this.Factory.CreateRibbonTab();
                // A Custom control id makes this a new tab rather than a reference to a built-in
                // Office tab.
                tmpTab.ControlId.ControlIdType = RibbonControlIdType.Custom;
                tmpTab.Label = addinName;
                tmpTab.Name = addinName + "." + appName;
                // 创建学科工具Group
                RibbonGroup group2 = this.Factory.CreateRibbonGroup();
                // The group goes into ribbonGroupList, which xkBtn_Click walks when it loads a
                // subject. Its GroupType "eduoffice_xkgj" distinguishes it from the groups created
                // in initialResourceLibrary.
                ribbonGroupList.Add(group2);
                StructsObject objgroup2 = new StructsObject();
                group2.Label = "云教学工具";
                objgroup2.ProductName = "";
                objgroup2.Product_id = "";
                objgroup2.GroupType = "eduoffice_xkgj";
                group2.Tag = objgroup2;
                tmpTab.Groups.Add(group2);
                // Fifteen toggle buttons are created. Index 0 is the visible "学科工具" button with an
                // image. Indices 1 to 14 are hidden placeholders labelled "按钮1" through "按钮14".
                // Every one starts disabled and is appended to loginChangeXKGJStateBtnList in
                // creation order, so position 0 in that list is always the visible button.
                for (int i = 0; i < 15; i++)
                {
                    if (i == 0)
                    {
                        RibbonToggleButton btn1 = this.Factory.CreateRibbonToggleButton();
                        btn1.ShowImage = true;
                        btn1.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
                        btn1.Label = "学科工具";
                        btn1.Image = Resources.xkgj;
                        btn1.Enabled = false;
                        group2.Items.Add(btn1);
                        loginChangeXKGJStateBtnList.Add(btn1);
                    }
                    else
                    {
                        RibbonToggleButton btnInTool = this.Factory.CreateRibbonToggleButton();
                        btnInTool.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
                        btnInTool.Label = "按钮" + i;
                        btnInTool.Tag = "";
                        btnInTool.Enabled = false;
                        btnInTool.Visible = false;
                        group2.Items.Add(btnInTool);
                        loginChangeXKGJStateBtnList.Add(btnInTool);
                    }
                }

                // tempds only decides which log line is written here; the ribbon is built the same
                // way in both cases.
                if (tempds == null)
                {
                    InfoLog.write("tempds结构数据库为空", true);
                }
                else
                {
                    InfoLog.write(addinName + "初始化", true);
                    showTool.Equals("1");
                }
                // The groups added by initialResourceLibrary land after group2, and the media
                // group created next lands after them. The final order is traced in
                // initialResourceLibrary.
                initialResourceLibrary(tmpTab);
                RibbonGroup group1 = this.Factory.CreateRibbonGroup();
                group1.Label = "媒体编辑";



                // Keeps only the last backslash-separated segment of the host executable path, in
                // lower case. For example, a path ending in "\WINWORD.EXE" yields "winword.exe". A
                // path with no backslash is kept whole.
                string applicationName = Process.GetCurrentProcess().MainModule.FileName;
                string[] appliactionNames = applicationName.Split('\\');
                applicationName = appliactionNames[appliactionNames.Length - 1];
                applicationName = applicationName.ToLower();
                // The proxy button is always created and wired, but it is placed in the group only
                // when ThisAddIn._show_proxy reads "true" in any letter case.
                RibbonButton setProxyIPBtn = this.Factory.CreateRibbonButton();
                setProxyIPBtn.Label = "代理服务器设置";
                setProxyIPBtn.Click += new RibbonControlEventHandler(setProxyIPBtn_Click);
                if (ThisAddIn._show_proxy.ToLower().Equals("true"))
                {
                    group1.Items.Add(setProxyIPBtn);
                }

                RibbonButton flashbtn = this.Factory.CreateRibbonButton();
                flashbtn.Label = "编辑选中对象";
                flashbtn.Click += new RibbonControlEventHandler(editFlash);
                group1.Items.Add(flashbtn);
                // The media-playback checkbox exists only in Word, because presBtn_Click works on
                // Word's ActiveDocument. It starts checked and is added to ThisAddIn.bfCheckList
                // so that all copies can be kept in the same state.
                if ("winword.exe" == applicationName)
                {
                    RibbonCheckBox preBtn = this.Factory.CreateRibbonCheckBox();
                    preBtn.Label = "媒体播放";
                    preBtn.Click += new RibbonControlEventHandler(presBtn_Click);
                    preBtn.Checked = true;
                    group1.Items.Add(preBtn);
                    ThisAddIn.bfCheckList.Add(preBtn);
                }

                // The offline-resource checkbox appears only when ThisAddIn._offline_res reads
                // "true" in any case. It starts unchecked and is kept in xkBtnTemp so that
                // xkBtn_Click can set every copy together.
                if (ThisAddIn._offline_res.ToLower().Equals("true"))
                {


                    RibbonCheckBox xkbtn = this.Factory.CreateRibbonCheckBox();
                    xkbtn.Label = "离线资源";
                    xkbtn.Click += new RibbonControlEventHandler(xkBtn_Click);
                    xkbtn.Checked = false;
                    xkBtnTemp.Add(xkbtn);
                    group1.Items.Add(xkbtn);

                }

                tmpTab.Groups.Add(group1);


                // Layout is suspended while the tab is added, then resumed and performed once, so
                // the tab is laid out a single time with all its groups in place.
                tmpTab.SuspendLayout();
                this.SuspendLayout();
                this.Tabs.Add(tmpTab);
                tmpTab.ResumeLayout(false);
                tmpTab.PerformLayout();
                this.ResumeLayout(false);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Toggles offline mode. When isCacheFlag is true, it clears the flag, resets the labels,
        /// unchecks every offline checkbox, disables the controls in xkCacheStateBtnList and hides
        /// the task pane. Otherwise it sets the flag, checks the boxes, enables those controls and
        /// activates the first subject in the gallery.
        /// </summary>
        private void xkBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (isCacheFlag)
            {
                isCacheFlag = false;


                // Puts the gallery and tab labels back to their defaults, undoing the subject name
                // written when the mode was switched on.
                switchBtn.Label = "学科名称";
                tmpTab.Label = "学科Office工具";
                foreach (RibbonCheckBox btntemp in xkBtnTemp)
                {
                    btntemp.Checked = false;
                }
                foreach (RibbonControl controlBtn in xkCacheStateBtnList)
                {
                    controlBtn.Enabled = false;
                }
                // Hiding the task pane is guarded so that a failure there does not stop the
                // switch-off from finishing.
                try
                {
                    if (myTaskPane != null && myTaskPane.Visible)
                    {
                        myTaskPane.Visible = false;
                    }
                }
                catch
                {
                }


            }
            else
            {
                isCacheFlag = true;
                // The id message is reloaded on every switch-on. The SQLite helper is initialised
                // only when any of its four static tables is still null, so toggling repeatedly
                // does not reload tables that are already present.
                ThisAddIn.XmlIdMsg = GetXmlMessage.GetIdMsg();
                if (DSSqlLiteHelper.generDataTable == null || DSSqlLiteHelper.infoDataTable == null || DSSqlLiteHelper.schemeDataTable == null || DSSqlLiteHelper.structureDataTable == null)
                {
                    DSSqlLiteHelper.inDSSqlLiteHelper();
                }
              
                foreach (RibbonCheckBox btntemp in xkBtnTemp)
                {
                    btntemp.Checked = true;
                }
                foreach (RibbonControl controlBtn in xkCacheStateBtnList)
                {
                    controlBtn.Enabled = true;
                }
                // The gallery is emptied and its ItemsLoading handler is called directly, so Items
                // is repopulated before Items[0] is read below.
                switchBtn.Items.Clear();
                galShapes_ItemsLoading(switchBtn, null);
                if (switchBtn.Items.Count > 0)
                {
                    try
                    {
                        RibbonDropDownItem item = switchBtn.Items[0];
                        // Every item first gets the unselected image, then only the first item
                        // gets the selected one. The first subject is therefore shown as the
                        // active choice.
                        switchBtn.Items.ToList().ForEach((ribbonitem) => { ribbonitem.Image = Resources.daixuan; });
                        item.Image = Resources.xuanzhong;
                        StructsObject item2 = item.Tag as StructsObject;
                        // Only the first ProductBean in personListCache whose ProductName equals
                        // the item's name is used. It is applied to every group in
                        // ribbonGroupList, and the break stops the search after that match.
                        foreach (ProductBean pb in personListCache)
                        {
                            if (pb.ProductName.Equals(item2.ProductName))
                            {
                                foreach (RibbonGroup tempgroup in ribbonGroupList)
                                {
                                    initialResourceLibrary(pb, tempgroup);
                                }
                                break;
                            }
                        }

                        switchBtn.Label = item2.ProductName;
                        tmpTab.Label = item2.ProductName;
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("初始化默认学科数组中第一个位置的学科异常： " + ex.Message, true);
                        foreach (RibbonCheckBox btntemp in xkBtnTemp)
                        {
                            btntemp.Checked = false;
                        }
                        foreach (RibbonControl controlBtn in xkCacheStateBtnList)
                        {
                            controlBtn.Enabled = false;
                        }
                        InfoLog.write("异常处理，把学科工具按钮状态和离线资源复选框重置！", true);
                    }
                }
                else
                {
                    InfoLog.write("在切换学科按钮中没有子项！", true);
                }
            }
        }



        /// <summary>
        /// The proxy form is created when needed and shown modally. The reference is then cleared,
        /// so each click works with a fresh form.
        /// </summary>
        private void setProxyIPBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (proxyFrom == null)
            {
                proxyFrom = new SetProxyIpForm();
            }
            proxyFrom.ShowDialog();
            // The error message is shown when the form leaves proxyFlag true after it closes.
            if (proxyFrom.proxyFlag)
            {
                System.Windows.Forms.MessageBox.Show("代理服务器配置信息保存失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
            proxyFrom = null;
        }

        /// <summary>
        /// Copies the clicked checkbox's state to every checkbox in bfCheckList. It then puts the
        /// active document out of forms design mode when checked and into it when unchecked.
        /// Because ToggleFormsDesign only flips the mode, it is called only when the current mode
        /// differs from the target. For example, checked with FormsDesign true calls it once and
        /// design mode ends; checked with FormsDesign false leaves the document alone.
        /// </summary>
        private void presBtn_Click(object sender, RibbonControlEventArgs e)
        {
            RibbonCheckBox rcb = sender as RibbonCheckBox;
            bool currentState = rcb.Checked;
            Microsoft.Office.Interop.Word.Document nowDoc = Globals.ThisAddIn.WordApplication.ActiveDocument;
            for (int i = 0; i < ThisAddIn.bfCheckList.Count; i++)
            {
                RibbonCheckBox p = ThisAddIn.bfCheckList[i] as RibbonCheckBox;
                p.Checked = currentState;
            }
            bool formsDesign = nowDoc.FormsDesign;
            if (currentState)
            {
                if (formsDesign)
                {
                    nowDoc.ToggleFormsDesign();
                }

            }
            else
            {
                if (!formsDesign)
                {
                    nowDoc.ToggleFormsDesign();
                }
            }




        }

        /// <summary>
        /// Adds the tab's login, cloud-resource, Word-only paper and question, lesson,
        /// subject-switch and save groups. Starting from [group2], the tab ends up as [switch
        /// group8, group2, group3, group4, group7, group6, group9, login group1]. group8 is
        /// inserted at index 0 and the login group is added last, and the caller appends its media
        /// group after these.
        /// </summary>
        private void initialResourceLibrary(RibbonTab tmpTab)
        {
            RibbonGroup group1 = this.Factory.CreateRibbonGroup();
            ribbonGroupList.Add(group1);
            // The login group's StructsObject supplies Scheme_id to every ResourceAndTestBtnTagObj
            // built here. This method reads Scheme_id but never assigns it.
            StructsObject rgroup1obj = new StructsObject();
            rgroup1obj.ShowAlways = true;
            rgroup1obj.ProductName = tmpTab.Label;
            rgroup1obj.GroupType = "login";
            group1.Label = "用户登录";
            group1.Tag = rgroup1obj;
            ResourceAndTestBtnTagObj logininBtnTag = new ResourceAndTestBtnTagObj();
            logininBtnTag.TagLabel = tmpTab.Label;
            logininBtnTag.SchemId = rgroup1obj.Scheme_id;

            // The split button and its single "登录" menu item both use loginBtnStatic_Click, so
            // clicking either part starts the same login handler.
            RibbonSplitButton logininBtn = this.Factory.CreateRibbonSplitButton();
            logininBtn.Label = "用户登录";
            logininBtn.Click += new RibbonControlEventHandler(loginBtnStatic_Click);
            logininBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            logininBtn.Image = Resources.userlogin;
            RibbonButton logininButton = this.Factory.CreateRibbonButton();
            logininButton.Image = Resources.signin;
            logininButton.Tag = logininBtnTag;
            logininButton.Click += new RibbonControlEventHandler(loginBtnStatic_Click);
            logininButton.Label = "登录";
            logininButton.Tag = "登录";
            logininBtn.Items.Add(logininButton);
            logininBtn.Tag = logininBtnTag;


            RibbonGroup group3 = Factory.CreateRibbonGroup();
            StructsObject revnobj = new StructsObject();
            revnobj.ProductName = tmpTab.Label;
            revnobj.ShowAlways = true;
            revnobj.GroupType = "eduoffice_zyk";
            group3.Label = "云资源";
            group3.Tag = revnobj;

            // Each cloud toggle button here starts disabled and is added to
            // loginChangeStateBtnList, so the whole set can be enabled together once the user has
            // logged in.
            RibbonToggleButton ServerBtn = this.Factory.CreateRibbonToggleButton();
            ServerBtn.Image = Resources.ziyuanku;
            ServerBtn.Label = "资源库";
            ServerBtn.ShowImage = true;
            ServerBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            ServerBtn.Click += new RibbonControlEventHandler(ShowPan);


            ResourceAndTestBtnTagObj resourceTagObj = new ResourceAndTestBtnTagObj();
            resourceTagObj.TagLabel = tmpTab.Label;
            resourceTagObj.SchemId = rgroup1obj.Scheme_id;
            ServerBtn.Tag = resourceTagObj;
            group3.Items.Add(ServerBtn);
            ServerBtn.Enabled = false;
            loginChangeStateBtnList.Add(ServerBtn);//在点击后设置状态
            tmpTab.Groups.Add(group3);
            ribbonGroupList.Add(group3);

             // The same host-executable check as in initialRibbnControl: it keeps the last path
             // segment in lower case.
             string applicationName = Process.GetCurrentProcess().MainModule.FileName;
                string[] appliactionNames = applicationName.Split('\\');
                applicationName = appliactionNames[appliactionNames.Length - 1];
                applicationName = applicationName.ToLower();
            if ("winword.exe" == applicationName)
            {

                //策包库
                RibbonGroup group4 = this.Factory.CreateRibbonGroup();
                ribbonGroupList.Add(group4);
                StructsObject rces = new StructsObject();
                rces.ProductName = tmpTab.Label;
                rces.ShowAlways = true;
                rces.GroupType = "eduoffice_sjk";
                group4.Label = "云试卷";
                group4.Tag = rces;
                // The paper-library button shares ShowPan with the resource, lesson and question
                // buttons. Each one carries its own ResourceAndTestBtnTagObj holding the tab label
                // and Scheme_id.
                RibbonToggleButton lessonBtn = this.Factory.CreateRibbonToggleButton();
                lessonBtn.Image = Resources.shijuanku;
                lessonBtn.Label = "试卷库";
                lessonBtn.ShowImage = true;
                lessonBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
                lessonBtn.Click += new RibbonControlEventHandler(ShowPan);
                ResourceAndTestBtnTagObj logininBtnTags = new ResourceAndTestBtnTagObj();
                logininBtnTags.TagLabel = tmpTab.Label;
                logininBtnTags.SchemId = rgroup1obj.Scheme_id;
                lessonBtn.Tag = logininBtnTags;
                group4.Items.Add(lessonBtn);
                lessonBtn.Enabled = false;
                loginChangeStateBtnList.Add(lessonBtn);//在点击后设置状态

                RibbonToggleButton lessonUpBtn = this.Factory.CreateRibbonToggleButton();
                lessonUpBtn.Image = Resources.shijuanshangchuan;
                lessonUpBtn.Label = "试卷上传";
                lessonUpBtn.ShowImage = true;
                lessonUpBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
                // The paper-upload button shares UpbeikeBtn_Click with the lesson-upload button
                // created further down.
                lessonUpBtn.Click += new RibbonControlEventHandler(UpbeikeBtn_Click);
                ResourceAndTestBtnTagObj logininBtnTagss = new ResourceAndTestBtnTagObj();
                logininBtnTagss.TagLabel = tmpTab.Label;
                logininBtnTagss.SchemId = rgroup1obj.Scheme_id;
                lessonUpBtn.Tag = logininBtnTagss;
                lessonUpBtn.Enabled = false;
                loginChangeStateBtnList.Add(lessonUpBtn);//在点击后设置状态
                tmpTab.Groups.Add(group4);

                // Called after group4 is added, so the question group follows the paper group and
                // is created only in Word.
                InitialSetData(tmpTab);
            }

            RibbonGroup group6 = Factory.CreateRibbonGroup();
            ribbonGroupList.Add(group6);
            StructsObject rout = new StructsObject();
            rout.ProductName = tmpTab.Label;
            rout.ShowAlways = true;
            rout.GroupType = "eduoffice_bkk";
            group6.Label = "云备课";
            group6.Tag = rout;
            RibbonToggleButton outLine = this.Factory.CreateRibbonToggleButton();
            outLine.Image = Resources.yunbeike;
            outLine.Label = "备课库";
            outLine.ShowImage = true;
            outLine.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            outLine.Click += new RibbonControlEventHandler(ShowPan);

            ResourceAndTestBtnTagObj logininBtnTagsss = new ResourceAndTestBtnTagObj();
            logininBtnTagsss.TagLabel = tmpTab.Label;
            logininBtnTagsss.SchemId = rgroup1obj.Scheme_id;
            
            outLine.Tag = logininBtnTagsss;
            group6.Items.Add(outLine);
            outLine.Enabled = false;
            loginChangeStateBtnList.Add(outLine);//在点击后设置状态

            RibbonToggleButton upOutLine = this.Factory.CreateRibbonToggleButton();
            upOutLine.Image = Resources.kejianshangchuan;
            upOutLine.Label = "备课上传";
            upOutLine.ShowImage = true;
            upOutLine.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            upOutLine.Click += new RibbonControlEventHandler(UpbeikeBtn_Click);
            ResourceAndTestBtnTagObj logininBtnTagssss = new ResourceAndTestBtnTagObj();
            logininBtnTagssss.TagLabel = tmpTab.Label;
            logininBtnTagssss.SchemId = rgroup1obj.Scheme_id;
            upOutLine.Tag = logininBtnTagssss;
            upOutLine.Enabled = false;
            loginChangeStateBtnList.Add(upOutLine);//在点击后设置状态
            tmpTab.Groups.Add(group6);

            // The subject-switch group's StructsObject has no ProductName or GroupType set, unlike
            // every other group built here. Inserting it at index 0 makes it the leftmost group on
            // the tab.
            RibbonGroup group8 = Factory.CreateRibbonGroup();
            ribbonGroupList.Add(group8);
            StructsObject qhus = new StructsObject();
            group8.Label = "切换学科";
            group8.Tag = qhus;
            tmpTab.Groups.Insert(0, group8);
            // The gallery is stored in the switchBtn field, which xkBtn_Click reads. It is in both
            // loginChangeStateBtnList and xkCacheStateBtnList, so both the login state and the
            // offline toggle enable and disable it.
            switchBtn = this.Factory.CreateRibbonGallery();
            switchBtn.Enabled = false;
            switchBtn.ColumnCount = 0;
            switchBtn.RowCount = 0;
            switchBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            switchBtn.Image = Resources.qhxk;
            switchBtn.Label = "学科名称";
            switchBtn.ShowImage = true;
            group8.Items.Add(switchBtn);
            switchBtn.Click += new RibbonControlEventHandler(galShapes_Click);
            // ItemsLoading fills the gallery when it opens. xkBtn_Click also calls the same
            // handler directly to fill it before choosing the first item.
            switchBtn.ItemsLoading += new RibbonControlEventHandler(galShapes_ItemsLoading);
            loginChangeStateBtnList.Add(switchBtn);
            xkCacheStateBtnList.Add(switchBtn);


            RibbonGroup group9 = this.Factory.CreateRibbonGroup();
            ribbonGroupList.Add(group9);
            StructsObject BJstruct = new StructsObject();
            BJstruct.ProductName = tmpTab.Label;
            BJstruct.ShowAlways = true;
            BJstruct.GroupType = "eduoffice_zxbj";
            group9.Tag = BJstruct;
            group9.Label = "云保存";
            group9.Visible = true;
            // This tag is filled later than the others, but in the same way: tab label and
            // Scheme_id.
            ResourceAndTestBtnTagObj logininBtnTag1 = new ResourceAndTestBtnTagObj();

            RibbonToggleButton outLines = this.Factory.CreateRibbonToggleButton();
            outLines.Image = Resources.resourceupload;
            outLines.Label = "上传";
            outLines.ShowImage = true;
            outLines.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            outLines.Click += new RibbonControlEventHandler(UpBranetecBtn_Click);
            logininBtnTag1.TagLabel = tmpTab.Label;
            logininBtnTag1.SchemId = rgroup1obj.Scheme_id;

            outLines.Tag = logininBtnTag1;
            group9.Items.Add(outLines);
            outLines.Enabled = false;
            loginChangeStateBtnList.Add(outLines);//在点击后设置状态
            tmpTab.Groups.Add(group9);

            // The login split button is kept in loginTBtnList, and its group is added to the tab
            // only at the very end of this method.
            loginTBtnList.Add(logininBtn);

            tmpTab.Groups.Add(group1);
            group1.Items.Add(logininBtn);
        }


        /// <summary>
        /// Builds the "云试题" question group on the given tab. The question-library, edit, check and
        /// upload toggles all share one ResourceAndTestBtnTagObj instance whose TagLabel is the tab
        /// label, so a change to that tag is seen through all four.
        /// </summary>
        public void InitialSetData(RibbonTab intab)
        {

            //教研员用的试题按钮（限定中文vsto插件的tab名称）


            ResourceAndTestBtnTagObj logininBtnTagsss = new ResourceAndTestBtnTagObj();
            logininBtnTagsss.TagLabel = intab.Label;
            StructsObject rgroup2obj = new StructsObject();
            rgroup2obj.ShowAlways = true;
            rgroup2obj.GroupType = "eduoffice_stk";
            RibbonGroup group7 = this.Factory.CreateRibbonGroup();
            rgroup2obj.ProductName = intab.Label;
            ribbonGroupList.Add(group7);
            group7.Tag = rgroup2obj;
            group7.Label = "云试题";

            RibbonToggleButton shenpi = this.Factory.CreateRibbonToggleButton();
            shenpi.Image = Resources.shiti;
            shenpi.Label = "试题库";
            shenpi.ShowImage = true;
            shenpi.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            // The library and edit buttons both open through ShowPan. The check and upload buttons
            // have their own handlers.
            shenpi.Click += new RibbonControlEventHandler(ShowPan);
            shenpi.Tag = logininBtnTagsss;
            group7.Items.Add(shenpi);
            shenpi.Enabled = false;
            loginChangeStateBtnList.Add(shenpi);


            //新加的三个按钮
            RibbonSeparator separator = this.Factory.CreateRibbonSeparator();
            group7.Items.Add(separator);

            RibbonToggleButton editbtn = this.Factory.CreateRibbonToggleButton();
            editbtn.Click += new RibbonControlEventHandler(ShowPan);
            editbtn.Label = "试题编辑";
            editbtn.ShowImage = true;
            editbtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            editbtn.Image = Resources.shitibianji;
            editbtn.Tag = logininBtnTagsss;
            group7.Items.Add(editbtn);
            editbtn.Enabled = false;
            loginChangeStateBtnList.Add(editbtn);

            RibbonToggleButton checkbtn = this.Factory.CreateRibbonToggleButton();
            checkbtn.Label = "检查";
            checkbtn.ShowImage = true;
            checkbtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            checkbtn.Image = Resources.jiancha;
            checkbtn.Tag = logininBtnTagsss;
            checkbtn.Click += new RibbonControlEventHandler(checkbtn_Click);
            group7.Items.Add(checkbtn);
            checkbtn.Enabled = false;
            loginChangeStateBtnList.Add(checkbtn);

            RibbonToggleButton uploadbtn = this.Factory.CreateRibbonToggleButton();
            uploadbtn.Label = "试题上传";
            uploadbtn.ShowImage = true;
            uploadbtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            uploadbtn.Image = Resources.shitishangchuan;
            uploadbtn.Click += new RibbonControlEventHandler(uploadbtn_Click);
            uploadbtn.Tag = logininBtnTagsss;
            uploadbtn.Enabled = false;
            loginChangeStateBtnList.Add(uploadbtn);

            intab.Groups.Add(group7);
        }

        /// <summary>
        /// Retags an existing group for a chosen product instead of building new controls. The
        /// group gets a new StructsObject holding the product name and GroupType "eduoffice_stk".
        /// Every item in the group, separators included, receives one shared
        /// ResourceAndTestBtnTagObj labelled with that name, replacing its previous tag. An empty
        /// group gets only the new group tag, and a null person throws before anything is changed.
        /// </summary>
        public void InitialSetData(ProductBean person, RibbonGroup group) {

            //教研员用的试题按钮（限定中文vsto插件的tab名称）


            ResourceAndTestBtnTagObj logininBtnTagsss = new ResourceAndTestBtnTagObj();
            logininBtnTagsss.TagLabel = person.ProductName;
            StructsObject rgroup2obj = new StructsObject();
            rgroup2obj.ShowAlways = true;
            rgroup2obj.GroupType = "eduoffice_stk";
            RibbonGroup group7 = group;
            rgroup2obj.ProductName = person.ProductName;
            group7.Tag = rgroup2obj;

            // The loop assigns the same tag object to each control, so all controls in the group
            // end up sharing one ResourceAndTestBtnTagObj.
            foreach (RibbonControl rc in group7.Items)
            {
                rc.Tag = logininBtnTagsss;
            }
        }
    }
}
