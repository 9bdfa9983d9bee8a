/*
 * Drives a user control hosted by the Word or PowerPoint add-in: it starts a SmartThreadPool with
 * two work-item groups, fills the filter and sort combo boxes from GetWebMessage and the add-in's
 * data interface, and builds a scheme's structure tree lazily as nodes are expanded. ProcInitPage
 * is the entry point: it stores the subject on the shared ThisAddIn.xmlTree and, when allowed,
 * runs DoWord on the UI thread, which loads schemes, fills the combo boxes and restores the last
 * selected tree node from the last-login record or from saved XML messages. Tree clicks,
 * expansions and positioning all write the same selection state (tn, calteDex, _currentTreeNodeID,
 * _is_rootNode and xmlTree.TreeFullPath). The tab-change handler compares that state with per-tab
 * node IDs and keywords to decide whether a resource list must be reloaded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using System.Drawing;
using SolroRa.Interface;
using SolroRa.Interfaces;
using Amib.Threading;
using SolroRa.Utillity;
using System.Management;

namespace SolroRa.Views
{
    /// <summary>
    /// 添加用户控件到WORD
    /// </summary>
    public partial class PageUserControl : UserControl 
    {
        /// <summary>
        /// Builds the pool and both groups once, from the constructor. The pool caps real
        /// concurrency at 10 threads, so although each group accepts a concurrency of 100, at most
        /// 10 items from both groups together run at the same time.
        /// </summary>
        public void InitialWorkItemCallBack()
        {
            try
            {
                STPStartInfo stp = new STPStartInfo();
                // Nothing runs until _smartThreadPool.Start() below, so both the pool and the
                // first group are fully configured before any worker thread picks up work.
                stp.StartSuspended = true;
                //转图线程数
                stp.MaxWorkerThreads = 10;
                stp.MinWorkerThreads = 1;
                _smartThreadPool = new SmartThreadPool(stp);
                ////WorkItemsGroup允许将WorkItems作为一个组使用。
                WIGStartInfo wigstp = new WIGStartInfo();
                // With FillStateWithArgs set, SmartThreadPool places the arguments passed when
                // queuing an item into that item's state, so callbacks can read them from there;
                // both groups share this setting because they share wigstp.
                wigstp.FillStateWithArgs = true;
                _groupItemsWork = _smartThreadPool.CreateWorkItemsGroup(100, wigstp);
                _smartThreadPool.Start();
                _groupItemsWork.Start();
                // The group has just been created and nothing is queued yet, so this wait finds it
                // idle and returns; the same holds for the download group below.
                _groupItemsWork.WaitForIdle();
                //下载线程
                _groupDownResWork = _smartThreadPool.CreateWorkItemsGroup(100, wigstp);
                _groupDownResWork.Start();
                _groupDownResWork.WaitForIdle();
            }
            catch (Exception ex)
            {
                // The exception is only logged and the constructor carries on, so any group
                // assigned after the failing call remains unset.
                SolroRa.Utillity.InfoLog.write(ex.Message, true);
            }
        }

        public SolroRa.Interface.ResourceData resData = new SolroRa.Interface.ResourceData();
        public SolroRa.Interface.ResourceData resDatar = new SolroRa.Interface.ResourceData();
        /// <summary>
        /// 用来防止连击下载按钮造成多次下载
        /// </summary>
        private bool IsClick = true;
        /// <summary>
        /// 当前资源库查询页数
        /// </summary>
        private int CurrentPage1 = 1;
        /// <summary>
        /// 当前版本资源查询页数
        /// </summary>
        private int CurrentPage2 = 1;
        /// <summary>
        /// 是否是根节点
        /// </summary>
        private string _is_rootNode = "0";
        /// <summary>
        /// 资源库页面树是否包含子节点
        /// </summary>
        private string _includeSubNode1 = "1"; 
        /// <summary>
        /// 版本资源页面树是否包含子节点
        /// </summary>
        private string _includeSubNode2 = "1"; 
        /// <summary>
        /// 当前树节点ID
        /// </summary>
        private string _currentTreeNodeID = string.Empty;
        /// <summary>
        /// 资源库树当前节点ID
        /// </summary>
        private string _TreeNodeID1 = string.Empty;
        /// <summary>
        /// 版本资源树当前节点ID
        /// </summary>
        private string _TreeNodeID2 = string.Empty;
        /// <summary>
        /// 初始化界面
        /// </summary>
        /// <param name="type"></param>
        public PageUserControl(int type)
        {
            // InitializeComponent must come first because later steps and the delegate targets use
            // the designer-created controls.
            InitializeComponent();
            InitialWorkItemCallBack();
            fileDialogDel = SaveFileDialogFunc;
            dsShowMessage = ShowMsgt;
            // A single Graphics object is kept for the control's lifetime and is used only to
            // measure combo-box item text when dropdown widths are sized.
            temp_g=this.CreateGraphics();

            // Binds the delegate fields to their methods, so other code can call, for example,
            // changeControl (used by ProcInitPage) without knowing which method carries it out.
            this.Getpicture = this.GetPictureFromURL;
            this.InitPage = this.ProcInitPage;
            this.changePro = this.ChangeCurrentProgressBar;
            this.insertFileToLocal = this.InsertFile;
            this.changeAllPicAndPro = this.ChangeProAndPic;
            this.changeControl = this.DoWord;
            this.showMsg = this.Show_Msg;
            this.addToOffice = this.DownLoadFile;

            // Wraps WorkerInstallProc once so the same callback instance can be queued into the
            // thread pool whenever it is needed.
            _cbWorkerInstallProc = new WorkItemCallback(this.WorkerInstallProc);
        }

        /// <summary>
        /// Shows msg in a modal DSMessageBoxForm; when called from a worker thread it re-enters
        /// itself through the synchronous Invoke, so the caller blocks until the dialog is closed.
        /// </summary>
        private void ShowMsgt(string msg)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new DsShowMsg(ShowMsgt), new object[] { msg});
                return;
            }
            DSMessageBoxForm mFrm = new DSMessageBoxForm();
            mFrm.label1.Text = msg;//设置展示提示消息
            // Owner 0 selects the Word window as the dialog's owner, and any other value selects
            // PowerPoint; if the active window object is not an IWin32Window, the cast yields null
            // and the dialog opens with no explicit owner.
            if (Globals.ThisAddIn.Owner == 0)//获取打开的文件类型[word or ppt]
            {
                mFrm.ShowDialog(Globals.ThisAddIn.WordApplication.ActiveWindow as IWin32Window);
            }
            else
            {
                mFrm.ShowDialog(Globals.ThisAddIn.PptApplication.ActiveWindow as IWin32Window);
            }

        }

        /// <summary>
        /// 获取下来菜单中资源类型等内容
        /// </summary>
        private void addMyGroup()
        {
            // The resource-type list is fetched once and cached on the add-in, so later calls only
            // refill comboBox7 from memory.
            if (Globals.ThisAddIn.lstResourceTypes == null)
            {
                Globals.ThisAddIn.lstResourceTypes = GetWebMessage.GetResourceType_List();
            }
            comboBox7.Items.Clear();
            SizeF temp;
            foreach (ResourceTypes rt in Globals.ThisAddIn.lstResourceTypes.type_list)
            {
                comboBox7.Items.Add(rt.type_name);
                //获得资源类型长度
                temp = temp_g.MeasureString(rt.type_name, new Font("宋体", 9.75f));
                // The dropdown only ever grows: each name wider than the current DropDownWidth
                // raises it to the measured width plus 5 pixels. For example, a 142.6-pixel name
                // raises the width to 147 (142.6 rounds to 143, plus 5).
                if (temp.Width > comboBox7.DropDownWidth) 
                {
                    comboBox7.DropDownWidth = Convert.ToInt32(temp.Width) + 5;
                }
            }
            comboBox7.SelectedIndex = 0;

        }
        /// <summary>
        /// 获取下拉菜单中的媒体分类等信息
        /// </summary>
        private void addToType()
        {
            // Rebuilds Types in step with comboBox2 and comboBox6. The synthetic entry "全部媒体" (ID
            // "0") is always at index 0, so a combo index i refers to Types[i].
            comboBox2.Items.Clear();
            comboBox6.Items.Clear();
            Types = new List<ResourceType>();
            // Unlike the cached lists, the media types are fetched again from the data interface
            // on every call.
            Globals.ThisAddIn.lstResourceType = Globals.ThisAddIn.dataInterface.GetResourceTypes();
            ResourceType res1 = new ResourceType();
            res1.ID = "0";
            res1.TypeName = "全部媒体";
            Types.Add(res1);
            SizeF temp;
            foreach (ResourceType res in Types)
            {
                comboBox2.Items.Add(res.TypeName);
                comboBox6.Items.Add(res.TypeName);
                temp = temp_g.MeasureString(res.TypeName, new Font("宋体", 9.75f));
                // The width is compared against comboBox6 only, but both dropdowns receive the new
                // width, which keeps the two boxes the same width.
                if (temp.Width > comboBox6.DropDownWidth)
                {
                    comboBox2.DropDownWidth = Convert.ToInt32(temp.Width) + 5;
                    comboBox6.DropDownWidth = Convert.ToInt32(temp.Width) + 5;
                }
            }
            SizeF temp1;
            foreach (ResourceType res in Globals.ThisAddIn.lstResourceType)
            {
                Types.Add(res);
                comboBox2.Items.Add(res.TypeName);
                comboBox6.Items.Add(res.TypeName);
                temp1 = temp_g.MeasureString(res.TypeName, new Font("宋体", 9.75f));
                if (temp1.Width > comboBox6.DropDownWidth)
                 {
                     comboBox2.DropDownWidth = Convert.ToInt32(temp1.Width) + 5;
                     comboBox6.DropDownWidth = Convert.ToInt32(temp1.Width) + 5;
                 }
            }
            if (comboBox2 != null && comboBox2.Items.Count > 0)
            {
                comboBox2.SelectedIndex = 0;
            }
            if (comboBox6 != null && comboBox6.Items.Count > 0)
            {
                comboBox6.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 获取应用类型
        /// </summary>
        private void addUsingTypr(SolroRa.Interface.Scheme _scheme)
        {
            // Same pattern as addToType for application types: Usings holds "全部应用" (ID "0") first,
            // followed by the types returned for the given scheme, so the indexes of comboBox8 and
            // comboBox9 match the indexes of Usings.
            comboBox8.Items.Clear();
            comboBox9.Items.Clear();
            Usings = new List<UsingType>();
            UsingType ut = new UsingType();
            ut.app_type_id = "0";
            ut.app_type_name = "全部应用";
            Usings.Add(ut);
            SizeF temp;
            foreach (UsingType type in Usings)
            {
                comboBox8.Items.Add(type.app_type_name);
                comboBox9.Items.Add(type.app_type_name);
                temp = temp_g.MeasureString(type.app_type_name, new Font("宋体", 9.75f));
                if (temp.Width > comboBox8.DropDownWidth)
                {
                    comboBox8.DropDownWidth = Convert.ToInt32(temp.Width) + 5;
                    comboBox9.DropDownWidth = Convert.ToInt32(temp.Width) + 5;
                }
            }
            SizeF temp1;
            // Application types depend on the scheme, so they are requested again for
            // _scheme.SchemeId on every call and are not cached.
            UsingType_List it = GetWebMessage.UsType(_scheme.SchemeId);
            foreach (UsingType type in it.list)
            {
                Usings.Add(type);
                comboBox8.Items.Add(type.app_type_name);
                comboBox9.Items.Add(type.app_type_name);
                temp1 = temp_g.MeasureString(type.app_type_name, new Font("宋体", 9.75f));
                if (temp1.Width > comboBox8.DropDownWidth)
                {
                    comboBox8.DropDownWidth = Convert.ToInt32(temp1.Width) + 5;
                    comboBox9.DropDownWidth = Convert.ToInt32(temp1.Width) + 5;
                }
            }
            if (comboBox8 != null && comboBox8.Items.Count > 0)
            {
                comboBox8.SelectedIndex = 0;
            }
            if (comboBox9 != null && comboBox9.Items.Count > 0)
            {
                comboBox9.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// 获取查询范围
        /// </summary>
        private void addToRange()
        {
            // lstGroups is cleared and rebuilt together with comboBox1, so a combo index maps to
            // the same index in lstGroups; without the clear, repeated calls would append
            // duplicates and break that mapping.
            comboBox1.Items.Clear();
            Globals.ThisAddIn.lstGroups.Clear();
            if (Globals.ThisAddIn.lstQueryRange == null)
            {
                Globals.ThisAddIn.lstQueryRange = GetWebMessage.GetQueryRange_List();
            }
            SizeF temp;
            // Organisations are added first, each with its query_key, and share groups follow,
            // each with its group_id. With 2 orgs and 3 groups, indexes 0–1 are orgs and 2–4 are
            // groups.
            foreach (QueryRange_ShareOrg qr in Globals.ThisAddIn.lstQueryRange.org_List)
            {
                comboBox1.Items.Add(qr.org_name);
                temp = temp_g.MeasureString(qr.org_name, new Font("宋体", 9.75f));
                if (temp.Width > comboBox1.DropDownWidth)
                {
                    comboBox1.DropDownWidth = Convert.ToInt32(temp.Width) + 5;
                }
                Globals.ThisAddIn.lstGroups.Add(new GetQueryRange(qr.org_name, qr.query_key));
            }

            SizeF temp1;
            foreach (QueryRange_ShareGroup qr in Globals.ThisAddIn.lstQueryRange.group_List)
            {
                comboBox1.Items.Add(qr.group_name);
                temp1 = temp_g.MeasureString(qr.group_name, new Font("宋体", 9.75f));
                if (temp1.Width > comboBox1.DropDownWidth)
                {
                    comboBox1.DropDownWidth = Convert.ToInt32(temp1.Width) + 5;
                }
                Globals.ThisAddIn.lstGroups.Add(new GetQueryRange(qr.group_name, qr.group_id));
            }
            // When the server returns neither orgs nor groups, one "全部范围" entry with key "0" is
            // added, so comboBox1 always has an item to select.
            if (Globals.ThisAddIn.lstGroups.Count == 0)
            {
                Globals.ThisAddIn.lstGroups.Add(new GetQueryRange("全部范围", "0"));
                comboBox1.Items.Add("全部范围");
            }
            if (comboBox1 != null)
            {
                comboBox1.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// 获取排序范围
        /// </summary>
        private void addToSort()
        {
            // The sort configuration is fetched once and cached; later calls rebuild the two sort
            // boxes from the cache.
            if (Globals.ThisAddIn.lstSotr == null)
            {
                Globals.ThisAddIn.lstSotr = GetWebMessage.GetSort_List();
            }
            // If the sort configuration is missing, both sort objects fall back to a "时间" sort
            // built with the arguments "1" and "2", an error is shown, and comboBox3 and comboBox5
            // keep whatever items they already had.
            if (Globals.ThisAddIn.lstSotr == null
                || Globals.ThisAddIn.lstSotr.sort_config == null
                || Globals.ThisAddIn.lstSotr.sort_config.sj == null)
            {
                Sort_Item sort_1 = new Sort_Item();
                sort_1.field_name = "时间";
                sort_1.sort_type = "1";
                useSort1 = new SortObject(sort_1, "2");
                useSort2 = new SortObject(sort_1, "2");
                MessageBox.Show("错误代码ZY004：获取服务器排序接口信息失败，详细信息请参见日志！", "资源库提示");
                return;
            }
            comboBox3.Items.Clear();
            comboBox5.Items.Clear();
            // Each sort field produces two entries, first ascending (↑) and then descending (↓).
            // For fields A and B the order is A↑, A↓, B↑, B↓, so index 2k is field k ascending and
            // 2k+1 is field k descending.
            for (int i = 0; i < Globals.ThisAddIn.lstSotr.sort_config.zy.Count; i++)
            {
                comboBox3.Items.Add(Globals.ThisAddIn.lstSotr.sort_config.zy[i].field_name + "↑");
                comboBox5.Items.Add(Globals.ThisAddIn.lstSotr.sort_config.zy[i].field_name + "↑");

                comboBox3.Items.Add(Globals.ThisAddIn.lstSotr.sort_config.zy[i].field_name + "↓");
                comboBox5.Items.Add(Globals.ThisAddIn.lstSotr.sort_config.zy[i].field_name + "↓");
            }
            if (comboBox3.Items.Count > 0)
            {
                // "时间↓" (time, descending) is preferred as the default; when the server lists no
                // such field, the first entry is selected.
                int index = comboBox3.Items.IndexOf("时间↓");
                if (index != -1)
                {
                    comboBox3.SelectedIndex = index;
                }
                else
                {
                    comboBox3.SelectedIndex = 0;
                }
            }
            if (comboBox5.Items.Count > 0)
            {
                int index = comboBox5.Items.IndexOf("时间↓");
                if (index != -1)
                {
                    comboBox5.SelectedIndex = index;
                }
                else
                {
                    comboBox5.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// 闪烁
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // Message 20 is WM_ERASEBKGND; swallowing it skips the background erase before each
            // paint, which removes the flash between erase and redraw.
            if (m.Msg == 20)
            {
                return;
            }
            base.WndProc(ref m);
        }
        /// <summary>
        /// 闪烁
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams param = base.CreateParams;
                // 0x02000000 is WS_EX_COMPOSITED, which double-buffers the window together with
                // all its child controls and further reduces flicker.
                param.ExStyle |= 0x02000000;
                return param;
            }
        }

        /// <summary>
        /// Records the subject and the "ziyuanku" mode on the shared xmlTree before asking
        /// FunctionUtil whether to proceed. It returns true only when the page was actually loaded
        /// through changeControl.
        /// </summary>
        private bool ProcInitPage(string subject)
        {
            ThisAddIn.xmlTree.SubjectName = subject;
            ThisAddIn.xmlTree.Mode = "ziyuanku";
            this.label1.Text = subject + "：";
            if (FunctionUtil.RibbonButtonGaveMsg(subject))
            {
                // Pending window messages, such as the repaint of the new label text, are
                // processed before the slow loading in DoWord starts.
                Application.DoEvents();
                this.changeControl();
                return true;
            }
            return false;
        }
        /// <summary>
        /// From a worker thread this uses BeginInvoke, so the caller returns at once and the work
        /// runs later on the UI thread, unlike ShowMsgt, which blocks.
        /// </summary>
        private void DoWord()
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new ChangeControl(this.DoWord));
                return;
            }
            this.comboBox4.Items.Clear();
            this.DoubleBuffered = true;
            string[] LastMsg = new string[3];
            // Reads the saved tree state from xmlTree; index 0 is the version name, index 1 the
            // backslash-separated directory path, and index 2 the search keywords.
            LastMsg = GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, true);
            /*
           LastMsg [1]文档显示目录
           LastMsg [2]搜索框关键词
           LastMsg [0]显示当前版本   
            */
            this.tabControl1.SelectTab(0);//当前跳转至[资源库]
            bool IsChangecomboBox4 = true;
            
            // When no scheme is returned, the whole control is disabled and loading stops, so none
            // of the combo boxes or tree positioning below run.
            ThisAddIn.lstSchemes = Globals.ThisAddIn.dataInterface.GetSchemes(
                ThisAddIn._currentSubject,
                    "1",
                     "1");
            if (ThisAddIn.lstSchemes.Count < 1)
            {
                SolroRa.Utillity.InfoLog.write("返回版本为空，学科" + ThisAddIn._currentSubject, true);
                this.Enabled = false;
                MessageBox.Show("错误代码ZY005：当前学科获取版本信息失败，详细信息请参见日志！", "资源库提示");
                return;
            }
            // j tracks the index of the matching scheme. With schemes A, B, C and saved version
            // "B", A does not match (j becomes 1), then B matches and comboBox4 selects index 1. A
            // match also requires a saved directory path in LastMsg[1].
            int j = 0;
            foreach (SolroRa.Interface.Scheme scheme in ThisAddIn.lstSchemes)
            {
                comboBox4.Items.Add(scheme.SchemeName);
                if (LastMsg[1] != null && scheme.SchemeName == LastMsg[0])
                {
                    ThisAddIn._currentScheme = scheme;
                    comboBox4.SelectedIndex = j;
                }
                else
                {
                    ++j;
                }
            }
            // With no saved match, the first scheme is selected; _currentScheme is not assigned
            // here.
            if (comboBox4.SelectedIndex < 0 && comboBox4.Items.Count > 0)
            {
                comboBox4.SelectedIndex = 0;
            }
            // The filter combo boxes are filled only when a current scheme exists, because
            // application types are requested per scheme.
            if (IsChangecomboBox4 && ThisAddIn._currentScheme != null)
            {
                addToType();
                addUsingTypr(ThisAddIn._currentScheme);
                addToRange();
                addMyGroup();
                addToSort();
            }

            ThisAddIn.lastLogin = GetWebMessage.LL("");
            
            // A last-login record is used only when its entries 2 and 3, joined, equal the current
            // subject name; entry 4 is the scheme ID, entries 5–7 are read by LastLoginTreeNode.
            if(ThisAddIn.lastLogin !=null&&ThisAddIn.lastLogin.xdkm_list.Length>0
                    &&ThisAddIn.lastLogin.xdkm_list[2] + ThisAddIn.lastLogin.xdkm_list[3] == ThisAddIn.xmlTree.SubjectName)
            {
                string _scheme = ThisAddIn.lastLogin.xdkm_list[4].ToString();
                foreach (SolroRa.Interface.Scheme scheme in ThisAddIn.lstSchemes)
                {
                    if (scheme.SchemeId.Equals(_scheme.Trim()))
                    {
                        // Every scheme whose ID equals the trimmed saved ID is selected in turn,
                        // so if several match, the last one wins.
                        comboBox4.SelectedIndex = ThisAddIn.lstSchemes.IndexOf(scheme);
                    }
                }
                //LastLoginTreeNode=根据最后一次登陆进行树状菜单定位
                
                LastLoginTreeNode();
            }
            else if (string.IsNullOrEmpty(LastMsg[0]))
            {
                // With no saved version, the root node is selected and highlighted. For the root,
                // _currentTreeNodeID takes TreeNode_Scheme_id rather than ID, matching the click
                // handlers.
                _is_rootNode = "1";
                treeView1.Nodes[0].Expand();
                tn = treeView1.Nodes[0];
                treeView1.SelectedNode = tn; 
                tn.BackColor = Color.LightSkyBlue;
                calteDex = (SolroRa.Interface.CalteDex)tn.Tag;
                ThisAddIn.xmlTree.TreeFullPath = tn.FullPath;
                _currentTreeNodeID = calteDex.TreeNode_Scheme_id;
                ////在当天无登陆时，默认定位至学科根节点
            }
            else
            {
                // A saved path such as "数学\第一章" splits into more than one segment and is resolved
                // by FineNode; a single segment means the root itself was selected.
                string[] s = LastMsg[1].Split(new char[] { '\\' });
                if (s.Length > 1)
                {
                    _is_rootNode = "0";
                    FineNode(s);
                }
                else
                {
                    _is_rootNode = "1";
                }
            }
            ThisAddIn.xmlTree.TextBoxMsg = LastMsg[2];
            textBox1.AutoCompleteSource = AutoCompleteSource.CustomSource;
            textBox1.AutoCompleteMode = AutoCompleteMode.Suggest;
            textBox2.AutoCompleteSource = AutoCompleteSource.CustomSource;
            textBox2.AutoCompleteMode = AutoCompleteMode.Suggest;
            if (!string.IsNullOrEmpty(ThisAddIn.xmlTree.TextBoxMsg))
            {
                // Saved keywords separated by spaces become autocomplete suggestions for both
                // search boxes, so "a b" offers "a" and "b".
                string[] s = ThisAddIn.xmlTree.TextBoxMsg.Split(new char[] { ' ' });
                textBox1.AutoCompleteCustomSource.AddRange(s);
                textBox2.AutoCompleteCustomSource.AddRange(s);
            }
        }
        /// <summary>
        /// 最后一次登陆
        /// </summary>
        private void LastLoginTreeNode()
        {
          
            // Entry 6 equal to "1" means the root was last selected, so the node already held in
            // tn is reused and its TreeNode_Scheme_id becomes the current ID.
            if (ThisAddIn.lastLogin.xdkm_list.Length > 0
                && ThisAddIn.lastLogin.xdkm_list[6] == "1")
            {
                _is_rootNode = "1";
                calteDex = (SolroRa.Interface.CalteDex)tn.Tag;
                _currentTreeNodeID = calteDex.TreeNode_Scheme_id;
            }
            else if(ThisAddIn.lastLogin != null && ThisAddIn.lastLogin.xdkm_list.Length > 0)
            {
                // Entry 7 is a comma-separated ID path, with the target's parent at index 0 and
                // ancestors at higher indexes. The loop walks from the highest index down to 1
                // and, at each non-empty entry k, looks up the child with ID k-1 below the last
                // node found.
                string[] mydoc_list = ThisAddIn.lastLogin.xdkm_list[7].Split(new char[]{','});
                treeView1.Nodes[0].Expand();
                TreeNode treeFind = null;
                // Trace for "p,q,r,": k=3 is empty and skipped; k=2 searches the root for "q"; k=1
                // searches q for "p", which equals entry 0, so p's child with ID entry 5 is
                // highlighted and the loop stops. If a lookup fails, the next step starts again
                // from the root.
                for (int k = mydoc_list.Length - 1; k > 0; k--)
                {
                    if (mydoc_list[k] != "")
                    {
                        if (treeFind == null)
                        {
                            treeFind = treeView1.Nodes[0];
                        }
                        // FindTreeNodeID expands the node it finds; expanding raises AfterExpand,
                        // which loads the real children that the next lookup searches.
                        treeFind = this.FindTreeNodeID(treeFind,mydoc_list[k-1]);
                        if (treeFind != null && ((CalteDex)treeFind.Tag).ID == mydoc_list[0])
                        {
                            foreach (TreeNode node1 in treeFind.Nodes)
                            {
                                if (((CalteDex)node1.Tag).ID == ThisAddIn.lastLogin.xdkm_list[5])
                                {
                                    this.tn.BackColor = Color.White;
                                    node1.Checked = true;
                                    this.tn = node1;
                                    this.tn.BackColor = Color.LightSkyBlue;
                                    calteDex = (SolroRa.Interface.CalteDex)tn.Tag;
                                    _currentTreeNodeID = calteDex.ID;
                                    ThisAddIn.xmlTree.TreeFullPath = tn.FullPath;
                                }
                            }
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 节点定位
        /// </summary>
        /// <param name="node">上级节点</param>
        /// <param name="id">子节点id</param>
        /// <returns>自节点</returns>
        private TreeNode FindTreeNodeID(TreeNode node, string id)
        {
            // Searches only the direct children of node, returns the first child whose ID matches,
            // or null if none does, and expands that child when it has children (including the
            // placeholder) so its contents get loaded.
            TreeNode nodeFind = null;
            foreach (TreeNode node1 in node.Nodes)
            {
                if (((CalteDex)node1.Tag).ID == id)
                {
                    if (node1.Nodes.Count > 0)
                    {
                        node1.Expand();
                    }
                    nodeFind = node1;
                    break;
                }
            }
            return nodeFind;
        }
        /// <summary>
        /// 节点定位
        /// </summary>
        /// <param name="node">上级节点</param>
        /// <param name="name">子节点名</param>
        /// <returns></returns>
        private TreeNode FindTreeNodeName(TreeNode node, string name)
        {
            // Matches direct children by display name; the Tag check skips the "没有子节点" placeholder
            // children, which have no CalteDex.
            TreeNode nodeFind = null;
            foreach (TreeNode node1 in node.Nodes)
            {
                if (node1.Tag != null && ((CalteDex)node1.Tag).Name == name)
                {
                    nodeFind = node1;
                    break;
                }
            }
            return nodeFind;
        }

        /// <summary>
        /// Resolves a name path in which s[0] is the root and s[last] is the target. Each step
        /// searches the current node for the next name, starting from the root; intermediate nodes
        /// are expanded and the target is selected, collapsed and highlighted.
        /// </summary>
        private void FineNode(string[] s)
        {
            TreeNode node = null;
            // Trace for ["数学","第一章","第一节"]: i=2; j=0 finds "第一章" under the root, which is not the
            // target, so it expands; j=1 finds "第一节" under it, which is the target, so it is
            // selected and the loop stops. A failed lookup leaves node null, so the next step
            // starts again from the root.
            for (int i = s.Length - 1, j = 0; j < i; j++)
            {
                if (s[j] != "")
                {
                    if (node == null)
                    {
                        node = treeView1.Nodes[0];
                    }
                    node = FindTreeNodeName(node, s[j + 1]);
                    if (node != null)
                    {
                        if (((SolroRa.Interface.CalteDex)node.Tag).Name != s[i])
                        {
                            node.Expand();
                        }
                        else
                        {
                            tn.BackColor = Color.White;
                            node.Collapse(false);
                            node.Checked = true;
                            tn = node;
                            treeView1.SelectedNode = tn;
                            tn.BackColor = Color.LightSkyBlue;
                            calteDex = (SolroRa.Interface.CalteDex)tn.Tag;
                            _currentTreeNodeID = calteDex.ID;
                            ThisAddIn.xmlTree.TreeFullPath = tn.FullPath;
                            break;
                        }
                    }
                }
            }
        }
      
        /// <summary>
        /// 查找父节点
        /// </summary>
        /// <param name="Tv"></param>
        /// <param name="treeNodeParentID"></param>
        /// <returns></returns>
        private TreeNode FindParentTreeNode(DSTreeView Tv, string treeNodeParentID)
        {
            // Entry point for the recursive search: it tries each root that has a Tag in turn and
            // returns the first match, or null for an empty tree or an empty ID.
            if (Tv == null || string.IsNullOrEmpty(treeNodeParentID))
            {
                return null;
            }
            if (Tv.Nodes.Count == 0)
            {
                return null;
            }
           
            TreeNode resTn = null;
            foreach (TreeNode tn1 in Tv.Nodes)
            {
                if (tn1.Tag != null)
                {
                    if ((resTn = FindParentTreeNode(tn1, treeNodeParentID)) != null)
                    {
                        break;
                    }
                }
            }
            return resTn;
        }
        /// <summary>
        /// 查找父节点
        /// </summary>
        /// <param name="tn"></param>
        /// <param name="treeNodeParentID"></param>
        /// <returns></returns>
        private TreeNode FindParentTreeNode(TreeNode tn, string treeNodeParentID)
        {
            // Depth-first search for the node whose CalteDex ID equals treeNodeParentID, ignoring
            // case. Nodes without children are rejected before their ID is checked, so only nodes
            // that can be parents are returned.
            if (tn == null)
            {
                return null;
            }
            if (tn.Nodes == null || tn.Nodes.Count == 0)
            {
                return null;
            }
            if (tn.Tag == null)
            {
                return null;
            }
            CalteDex dsTn = (CalteDex)tn.Tag;
            if (string.Compare(dsTn.ID, treeNodeParentID, true) == 0)
            {
                return tn;
            }
            TreeNode node = null;
            foreach (TreeNode tn1 in tn.Nodes)
            {
                if ((node = FindParentTreeNode(tn1, treeNodeParentID)) != null)
                {
                    return node;
                }
            }
            return null;
        }
        /// <summary>
        /// 初始化树
        /// </summary>
        /// <param name="Tv"></param>
        /// <param name="nodes"></param>
        /// <param name="update"></param>
        /// <returns></returns>
        private bool InitTreeView(DSTreeView Tv, List<CalteDex> nodes ,bool update=true)
        {
            // Returns false on every path; its effect is only to rebuild nodes in Tv, and only
            // when update is true.
            bool res = false;
            if (nodes == null || Tv == null || nodes.Count == 0)
            {
                return res;
            }
            TreeNode tn=null;
            if (update)
            {

                // The parent is located through the ParentID of the first entry only, so all
                // entries are expected to share one parent. If no such parent is in the tree, the
                // entries are treated as roots and the whole tree is replaced.
                tn = FindParentTreeNode(Tv, nodes[0].ParentID);
                if (tn != null)
                {
                    /*
                     * 当展开节点时，在此为节点填充数据时应该
                     *  首先清空这个节点下的所有子节点
                     *  然后为其下的子节点赋值
                     */
                    tn.Nodes.Clear();
                    foreach(CalteDex dsTn in nodes)
                    {
                        TreeNode newTreeNode = new TreeNode();
                        newTreeNode.Text = dsTn.Name;
                        newTreeNode.Tag = dsTn;
                        // A node flagged as a parent gets one placeholder child, so the expand
                        // glyph appears and expanding it triggers the real load. Leaves get image
                        // 1 instead.
                        if (dsTn.IsParent == "true")
                        {
                            TreeNode _child = new TreeNode();
                            _child.Text = "没有子节点";
                            newTreeNode.Nodes.Add(_child);
                        }
                        else
                        {
                            newTreeNode.ImageIndex =1;
                            newTreeNode.SelectedImageIndex = 1;
                        }
                        tn.Nodes.Add(newTreeNode);
                    }
                }
                else
                {
                    /*
                     * 设置根节点
                     * 首先清除添加的根节点
                     * 然后从根节点开始赋值
                     */
                    Tv.Nodes.Clear();
                    foreach (CalteDex dsTn in nodes)
                    {
                        TreeNode newTreeNode = new TreeNode();
                        newTreeNode.Text = dsTn.Name;
                        newTreeNode.Tag = dsTn;
                        if (dsTn.IsParent == "true")
                        {
                            TreeNode _child = new TreeNode();
                            _child.Text = "没有子节点";
                            newTreeNode.Nodes.Add(_child);
                        }
                        else
                        {
                            newTreeNode.ImageIndex = 1;
                            newTreeNode.SelectedImageIndex = 1;
                        }
                        Tv.Nodes.Add(newTreeNode);
                    }
                }
            }
            return res;

        }
        
        /// <summary>
        /// 树节点折叠激发此事件   树菜单[+]-->[-]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // Image 0 marks a collapsed node; AfterExpand switches it to image 2.
            e.Node.ImageIndex = 0;
            e.Node.SelectedImageIndex = 0;
        }
        /// <summary>
        /// 树节点展开激发此事件  树菜单[-]-->[+]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 2;
            e.Node.SelectedImageIndex = 2;
            DSTreeView tv = (DSTreeView)sender;
            CalteDex _tn=(CalteDex)e.Node.Tag;
            // Loading is skipped when no scheme is current or when the node is the placeholder or
            // has no ID, which stops expand events on incomplete nodes from calling the data
            // interface.
            if (ThisAddIn._currentScheme == null || _tn==null ||string.IsNullOrEmpty(_tn.ID))
            {
                return;
            }
            List<CalteDex> nodes = Globals.ThisAddIn.dataInterface.GetStructures(ThisAddIn._currentScheme, _tn.ID);
            // Replaces the placeholder with the fetched children; when the fetch returns an empty
            // list, InitTreeView does nothing and the placeholder remains.
            InitTreeView(treeView1, nodes, true);
            if (e.Node.Nodes != null)
            {
                /*
                 * 树菜单的节点是有重复利用机制的,所以不管选取的节点是否有子节点,必须将之前选中的节点的背景颜色清除
                 */
                tn.BackColor = Color.White;
                // The expanded node also becomes the selected and highlighted node, so a
                // programmatic expand during positioning moves the selection too. The old tn must
                // be non-null here.
                tn = e.Node;
                tn.Checked = true;
                tn.BackColor = Color.LightSkyBlue;
                tv.SelectedNode = tn;
                calteDex = (CalteDex)tn.Tag;
                ThisAddIn.xmlTree.TreeFullPath = tn.FullPath;
                _currentTreeNodeID = calteDex.ID;
            }
        }

        /// <summary>
        /// 树节点点击右键会选中节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView1_MouseClick(object sender, MouseEventArgs e)
        {
            // The highlight of the previous node is cleared first; a click on empty space then
            // leaves tn null and nothing is selected.
            if (tn != null)
            {
                tn.BackColor = Color.White;
            }
            DSTreeView tv = (DSTreeView)sender;
            tn = tv.GetNodeAt(e.X, e.Y);
            if (tn == null)
            {
                return;
            }
            RecordCount1 = 1;
            calteDex = (CalteDex)tn.Tag;
            // Clicks up to 20 pixels left of the node's text still count as selecting it. With
            // Bounds.Left 60, x=45 gives -15 and is accepted, while x=35 gives -25 and is ignored.
            // Nodes named "noSubject" are never selected.
            if ((e.X - tn.Bounds.Left) > -20 && string.Compare(tn.Name, "noSubject", true) != 0)
            {
                CalteDex node = (CalteDex)tn.Tag;
                if (node != null)
                {
                    // The root identifies itself by TreeNode_Scheme_id, while every other node
                    // uses its own ID.
                    if (tn.Parent == null)
                    {
                        _currentTreeNodeID = calteDex.TreeNode_Scheme_id;
                    }
                    else
                    {
                        _currentTreeNodeID = calteDex.ID;
                    }
                    // The root flag is decided by comparing names with the first root's text, so
                    // any node sharing that name also counts as root.
                    if (calteDex.Name == treeView1.Nodes[0].Text)
                    {
                        _is_rootNode = "1";
                    }
                    else
                    {
                      _is_rootNode = "0";
                    }
                    ThisAddIn.xmlTree.TreeFullPath = tn.FullPath;
                }
            }
       }
        /// <summary>
        ///  树节点双击指定触发--向word添加层次目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (tn != null)
            {
                tn.BackColor = Color.White;
            }

            DSTreeView tv = (DSTreeView)sender;
            // Uses the same hit test and selection rules as a single click; afterwards the
            // selection is saved into xmlTree and the view switches to the resource tab.
            tn = tv.GetNodeAt(e.X, e.Y);
            if (tn == null)
            {
                return;
            }
            RecordCount1 = 1;
            calteDex = (CalteDex)tn.Tag;
            if ((e.X - tn.Bounds.Left) > -20 && string.Compare(tn.Name, "noSubject", true) != 0)
            {
                CalteDex node = (CalteDex)tn.Tag;
                if (node != null)
                {
                    if (tn.Parent == null)
                    {
                        _currentTreeNodeID = calteDex.TreeNode_Scheme_id;
                    }
                    else
                    {
                        _currentTreeNodeID = calteDex.ID;
                    }
                    if (calteDex.Name == treeView1.Nodes[0].Text)
                    {
                        _is_rootNode = "1";
                    }
                    else
                    {
                        _is_rootNode = "0";
                    }

                    ThisAddIn.xmlTree.TreeFullPath = tn.FullPath;
                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                    // Changing the tab raises SelectedIndexChanged, which loads the resources for
                    // the newly selected node; if tab 1 was already showing, no reload happens
                    // here.
                    tabControl1.SelectedTab = tabControl1.TabPages[1];
                }
            }
        }
        /// <summary>
        /// tab页的选择触发
        /// 用于触发资源库和版本资源树节点切换时取到对应的查询条件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs only after a node has been selected; the root flag is recomputed because the
            // selection may have changed on another tab.
            if (tn != null)
            {
                if (calteDex != null && calteDex.Name == treeView1.Nodes[0].Text)
                {
                    _is_rootNode = "1";
                }
                else
                {
                    _is_rootNode = "0";
                }
                this.Is_DoEvent = true;
                if (tabControl1.SelectedTab == tabControl1.TabPages[1])
                {
                    
                    /*
                     * 当切换tabpage的时候,之前空间中存在的树节点将是该空间上一次操作时所保存的
                     * 如果是选择的学科树节点则可能出现获取不到资源类型的情况,因为上一次节点可能并没有资源类型.
                     * 所以在tabpage切的时候必须初始化资源类型信息
                     * 譬如在资源库的学科选择节点默认是选择的历史中心,然后选择版本下拉菜单,则此时树节点对应的保存
                     * 资源类型的地方是没有值，为了完成点击学科树节点时获取该学科下所有资源,必须这样处理.
                     */
                    if (_TreeNodeID1 != _currentTreeNodeID || keyword1 != textBox1.Text)
                    {
                        if (textBox1.Text != "")
                        {
                            textBox1.Text = "";
                        }
                        keyword1 = "";
                        listView1.Clear();
                        AddLinkLable(tn);
                        // The reload always starts again from page "1", after the keyword and the
                        // search box have been cleared.
                        GetResource1("1");
                        _TreeNodeID1 = _currentTreeNodeID;
                    }
                    // The highlight is reapplied even when nothing reloads, because the click
                    // handlers clear it without setting it again.
                    tn.BackColor = Color.LightSkyBlue;
                }
                else if (tabControl1.SelectedTab == tabControl1.TabPages[2])
                {
                    if (_TreeNodeID2 != _currentTreeNodeID || keyword2 != textBox2.Text)
                    {
                        if (textBox2.Text != "")
                        {
                            textBox2.Text = "";
                        }
                        keyword2 = "";
                        listView2.Clear();
                        AddLinkLable2(tn);
                        // The version-resource tab reloads at the page shown in toolStripLabel2
                        // rather than restarting at page 1.
                        GetResource2(this.toolStripLabel2.Text);
                        _TreeNodeID2 = _currentTreeNodeID;
                    }
                    tn.BackColor = Color.LightSkyBlue;
                }
            }
        }
    }
}
