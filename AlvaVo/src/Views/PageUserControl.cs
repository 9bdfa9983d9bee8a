/*
 * A WinForms user control that fills its filter combo boxes from server lists, restores the
 * last-used scheme and subject-tree position, and runs a SmartThreadPool for background work. The
 * constructor builds the form, starts the pool, creates the graphics object used to measure text
 * and binds the delegates. ProcInitPage then drives DoWord on the UI thread. DoWord loads the
 * schemes, fills the type, application, range, group and sort lists, then picks a tree node
 * through LastLoginTreeNode or FineNode. The highlighted node is shared through tn, calteDex,
 * _currentTreeNodeID, _is_rootNode and ThisAddIn.xmlTree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;
using AlvaVo.Utillity;
using AlvaVo.Views;
using AlvaVo.Interface;
using AlvaVo.Interfaces;
using Amib.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlvaVo.Views
{
    public partial class PageUserControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Delegate fields bound in the constructor to this control's own handlers, so callers can
        /// invoke them or pass them to Invoke/BeginInvoke; changeControl points at DoWord.
        /// </summary>
        AddToOffice addToOffice;
        FileDialogDelFun fileDialogDel;
        ShowMsg showMsg;
        ChangeAllPicAndPro changeAllPicAndPro;
        public ChangePro changePro;
        public ChangeProStyle changeProStyle;
        public InsertFileToLocal insertFileToLocal;
        ChangeControl changeControl;

        /// <summary>
        /// Builds the thread pool and both work-item groups; it must run before any work item is
        /// queued on _groupItemsWork or _groupDownResWork. Any exception is only logged, leaving
        /// the pool fields unset.
        /// </summary>
        public void InitialWorkItemCallBack()
        {
            try
            {
				// The pool is created suspended and capped at 10 worker threads, then started
				// explicitly once the first group exists.
				STPStartInfo stp = new STPStartInfo
                {
                    StartSuspended = true,
                    MaxWorkerThreads =10,
                    MinWorkerThreads=1,
                  
                };

                _smartThreadPool = new SmartThreadPool(stp);
				// FillStateWithArgs makes the work-item state carry the queued arguments; both
				// groups share these start settings and a concurrency of 100.
				WIGStartInfo wig = new WIGStartInfo{ FillStateWithArgs = true };
                _groupItemsWork = _smartThreadPool.CreateWorkItemsGroup(100,wig);
                _smartThreadPool.Start();
				_groupItemsWork.Start();
                _groupItemsWork.WaitForIdle();

                _groupDownResWork = _smartThreadPool.CreateWorkItemsGroup(100, wig);
                _groupDownResWork.Start();
                _groupDownResWork.WaitForIdle();

			}
			catch (Exception err)
			{
                InfoLog.write(err.Message,true);
			}

		}
        /// <summary>
        /// Shows msg in a modal message form. When called off the UI thread it re-enters itself
        /// through the synchronous Invoke, so the caller blocks until the dialog closes.
        /// </summary>
        private void ShowMsgt(string msg)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new DsShowMsg(ShowMsgt),new  object[] { msg });
            }
            else
            {
                DSMessageBoxForm form = new DSMessageBoxForm();
                form.label1.Text = msg;
                // Owner 0 parents the dialog to the Word window; any other value uses the
                // PowerPoint window.
                if (Globals.ThisAddIn.Owner == 0)
                {
                    form.ShowDialog(Globals.ThisAddIn.WordApplication.ActiveWindow as IWin32Window);
                }
                else
                {
                    form.ShowDialog(Globals.ThisAddIn.PptApplication.ActiveWindow as IWin32Window);
                }
            }
        }
        #region 赋初值
        /// <summary>
        /// Fills comboBox7 from the resource-group list and selects the first entry when there is
        /// one. The list is fetched from the server only once and then kept on Globals.ThisAddIn.
        /// </summary>
        private void addMyGroup()
        {
            if (Globals.ThisAddIn.lstResourceTypes == null)
            {
                Globals.ThisAddIn.lstResourceTypes = (GetWebMessage.GetResourceType_List());
            }
            comboBox7.Items.Clear();
            foreach (ResourceTypes group in Globals.ThisAddIn.lstResourceTypes.type_list)
            {
                comboBox7.Items.Add(group.type_name);
                // The drop-down only widens, never shrinks: a name measuring 120.4 px is rounded
                // by Convert.ToInt32 to 120 and gives a width of 125.
                SizeF _sizeF = this.temp_g.MeasureString(group.type_name, new Font("宋体", 9.75f));
                if (_sizeF.Width > comboBox7.DropDownWidth)
                {
                    comboBox7.DropDownWidth = Convert.ToInt32(_sizeF.Width) + 5;
                }
            }
            if (comboBox7.Items.Count > 0)
            {
                comboBox7.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Rebuilds Types and comboBox2/comboBox6 so that item index n in either combo is Types[n];
        /// entry 0 is the ID "0" catch-all. Unlike the other lists, the type list is fetched again
        /// on every call.
        /// </summary>
        private void addToType()
        {
            comboBox2.Items.Clear();
            comboBox6.Items.Clear();
            Types = new List<AlvaVo.Interface.ResourceType>();
            Globals.ThisAddIn.lstResourceType = Globals.ThisAddIn.dataInterface.GetResourceTypes();
            ResourceType defaulttype = new ResourceType();
            defaulttype.ID = "0";
            defaulttype.TypeName = "全部媒体";
            Types.Add(defaulttype);
            foreach (ResourceType type in Types)
            {
                comboBox2.Items.Add(type.TypeName);
                comboBox6.Items.Add(type.TypeName);
                SizeF _sizeF = this.temp_g.MeasureString(type.TypeName, new Font("宋体", 9.75f));
                // The width test reads comboBox6 only, but both combos receive the same width.
                if (_sizeF.Width > comboBox6.DropDownWidth)
                {
                    comboBox2.DropDownWidth = Convert.ToInt32(_sizeF.Width) + 5;
                    comboBox6.DropDownWidth = Convert.ToInt32(_sizeF.Width) + 5;
                }
            }
            foreach (ResourceType t in Globals.ThisAddIn.lstResourceType)
            {
                Types.Add(t);
                comboBox2.Items.Add(t.TypeName);
                comboBox6.Items.Add(t.TypeName);
                SizeF _sizeF = this.temp_g.MeasureString(t.TypeName, new Font("宋体", 9.75f));
                if (_sizeF.Width > comboBox6.DropDownWidth)
                {
                    comboBox2.DropDownWidth = Convert.ToInt32(_sizeF.Width) + 5;
                    comboBox6.DropDownWidth = Convert.ToInt32(_sizeF.Width) + 5;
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
        /// Same pattern as addToType for application types: Usings stays index-aligned with
        /// comboBox8 and comboBox9, with an ID "0" catch-all first. The rest of the list depends on
        /// the scheme id passed in.
        /// </summary>
        private void addUsingTypr(Scheme _scheme)
        {
            comboBox8.Items.Clear();
            comboBox9.Items.Clear();
            Usings = new List<UsingType>();
            UsingType typeAll = new UsingType();
            typeAll.app_type_id = "0";
            typeAll.app_type_name = "全部应用";
            Usings.Add(typeAll);
            foreach (UsingType type in Usings)
            {
                comboBox8.Items.Add(type.app_type_name);
                comboBox9.Items.Add(type.app_type_name);
                SizeF _sizeF = this.temp_g.MeasureString(type.app_type_name, new Font("宋体", 9.75f));
                if (_sizeF.Width > comboBox8.DropDownWidth)
                {
                    comboBox8.DropDownWidth = Convert.ToInt32(_sizeF.Width) + 5;
                    comboBox9.DropDownWidth = Convert.ToInt32(_sizeF.Width) + 5;
                }
            }
            UsingType_List _list = GetWebMessage.UsType(_scheme.SchemeId);
            foreach (UsingType type in _list.list)
            {
                Usings.Add(type);
                comboBox8.Items.Add(type.app_type_name);
                comboBox9.Items.Add(type.app_type_name);
                SizeF _sizeF = this.temp_g.MeasureString(type.app_type_name, new Font("宋体", 9.75f));
                if (_sizeF.Width > comboBox8.DropDownWidth)
                {
                    comboBox8.DropDownWidth = Convert.ToInt32(_sizeF.Width) + 5;
                    comboBox9.DropDownWidth = Convert.ToInt32(_sizeF.Width) + 5;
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
        /// Rebuilds the shared lstGroups list so it runs parallel to comboBox1: organisations
        /// first, keyed by query_key, then groups keyed by group_id.
        /// </summary>
        private void addToRange()
        {
            comboBox1.Items.Clear();
            Globals.ThisAddIn.lstGroups.Clear();
            if (Globals.ThisAddIn.lstQueryRange == null)
            {
                Globals.ThisAddIn.lstQueryRange = (GetWebMessage.GetQueryRange_List());
            }
            foreach (QueryRange_ShareOrg org in Globals.ThisAddIn.lstQueryRange.org_List)
            {
                comboBox1.Items.Add(org.org_name);
                SizeF _sizeF = this.temp_g.MeasureString(org.org_name, new Font("宋体", 9.75f));
                if (_sizeF.Width > comboBox1.DropDownWidth)
                {
                    comboBox1.DropDownWidth = Convert.ToInt32(_sizeF.Width) + 5;
                }
                Globals.ThisAddIn.lstGroups.Add(new GetQueryRange(org.org_name, org.query_key));
            }
            foreach (QueryRange_ShareGroup group in Globals.ThisAddIn.lstQueryRange.group_List)
            {
                comboBox1.Items.Add(group.group_name);
                SizeF _sizeF = this.temp_g.MeasureString(group.group_name, new Font("宋体", 9.75f));
                if (_sizeF.Width > comboBox1.DropDownWidth)
                {
                    comboBox1.DropDownWidth = Convert.ToInt32(_sizeF.Width) + 5;
                }
                Globals.ThisAddIn.lstGroups.Add(new GetQueryRange(group.group_name, group.group_id));
            }
            // With no organisations or groups, a single catch-all range with key "0" is added, so
            // comboBox1 always ends with at least one item before index 0 is selected.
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
        /// Fills comboBox3 and comboBox5 with sort choices from the cached sort configuration.
        /// </summary>
        private void addToSort()
        {
            if (Globals.ThisAddIn.lstSotr == null)
            {
                Globals.ThisAddIn.lstSotr = GetWebMessage.GetSort_List();
            }
            // When the sort configuration cannot be read, both sort objects fall back to the time
            // field and the method returns before touching either combo.
            if (Globals.ThisAddIn.lstSotr == null || Globals.ThisAddIn.lstSotr.sort_config == null || Globals.ThisAddIn.lstSotr.sort_config.sj == null)
            {
                Sort_Item i = new Sort_Item();
                i.field_name = "时间";
                i.sort_type = "1";
                useSort1 = new SortObject(i, "2");
                useSort2 = new SortObject(i, "2");
                MessageBox.Show("错误代码ZY004：获取服务器排序接口信息失败，详细信息请参见日志！", "资源库提示");
                return;
            }

            comboBox3.Items.Clear();
            comboBox5.Items.Clear();
            // Each field adds two entries, ascending then descending. With fields [A, B] the items
            // are A↑, A↓, B↑, B↓, so field i has ascending at 2i and descending at 2i+1.
            for (int i = 0; i < Globals.ThisAddIn.lstSotr.sort_config.zy.Count; i++)
            {

                comboBox3.Items.Add(Globals.ThisAddIn.lstSotr.sort_config.zy[i].field_name + "↑");
                comboBox5.Items.Add(Globals.ThisAddIn.lstSotr.sort_config.zy[i].field_name + "↑");
                comboBox3.Items.Add(Globals.ThisAddIn.lstSotr.sort_config.zy[i].field_name + "↓");
                comboBox5.Items.Add(Globals.ThisAddIn.lstSotr.sort_config.zy[i].field_name + "↓");
            }
            if (comboBox3.Items.Count > 0)
            {
                // Descending time is preferred as the default; without it the first entry is used.
                int index3 = comboBox3.Items.IndexOf("时间↓");
                if (index3 != -1)
                {
                    comboBox3.SelectedIndex = index3;
                }
                else
                {
                    comboBox3.SelectedIndex = 0;
                }
            }
            if (comboBox5.Items.Count > 0)
            {
                int index3 = comboBox5.Items.IndexOf("时间↓");
                if (index3 != -1)
                {
                    comboBox5.SelectedIndex = index3;
                }
                else
                {
                   comboBox5.SelectedIndex = 0;
                }
            }
        }
        #endregion

        public DeleInitPage InitPage;
        public ResourceData resData = new ResourceData();
        public ResourceData resDatar = new ResourceData();
        private ResourceTypes _currentResourceGroup;
        private bool IsClick = true;
        private int CurrentPage1 = 1;
        private int CurrentPage2 = 1;
        private int LinkLength;
        /// <summary>
        /// The tree node currently highlighted in LightSkyBlue; the code that moves the highlight
        /// resets the old node to White first.
        /// </summary>
        private TreeNode tn;
        List<ResourceType> Types;
        List<UsingType> Usings;
        /// <summary>
        /// "1" when the selection is the tree root, "0" when a deeper node was restored from a
        /// saved path.
        /// </summary>
        private string _is_rootNode = "0";
        private CalteDex calteDex;
        private string _includeSubNode1 = "1";
        private string _includeSubNode2 = "1";
        /// <summary>
        /// For the root this holds TreeNode_Scheme_id, for any other node the node's ID.
        /// </summary>
        private string _currentTreeNodeID = string.Empty;
        private string _TreeNodeID1 = string.Empty;
        private LinkLabel _lastCheckLinkLable;
        private string _TreeNodeID2 = string.Empty;
        private Image pic;
        OpenOrAddin addinOrOpen;
        /// <summary>
        /// Graphics created in the constructor and used by the add* methods to measure item text,
        /// so those methods must not run before the constructor finishes.
        /// </summary>
        public Graphics temp_g;
        private DsShowMsg dsShowMessage;
        GetThumbnail Getpicture;
		SmartThreadPool _smartThreadPool;
		public IWorkItemsGroup _groupItemsWork;
        public IWorkItemsGroup _groupDownResWork;
		/// <summary>
		/// Callback bound to WorkerInstallProc for queuing onto the work-item groups.
		/// </summary>
		public WorkItemCallback _cbWorkerInstallProc;
        private CustomTaskPane mainTaskPane;
        private CustomTaskPane secondTaskPane;
        private CustomTaskPane threeTaskPane;
        private int RecordCount1;
        private int RecordCount2;
        private UsingType usingtype1;
        private UsingType usingtype2;
        private AlvaVo.Interface.GetQueryRange useGroup;
        private AlvaVo.Interface.ResourceType useResourceType1;
        private AlvaVo.Interface.ResourceType useResourceType2;
        private bool Is_DoEvent;
        private string keyword1;
        private string keyword2;
        /// <summary>
        /// Sort selections; addToSort sets both to a default time sort when the server sort list is
        /// missing.
        /// </summary>
        private SortObject useSort1;
        private SortObject useSort2;

        private System.ComponentModel.IContainer components;
        private SplitContainer splitContainer1;
        private StatusStrip statusStrip1;
        private ToolTip toolTip1;
        private RichTextBox richTextBox1;
        private ImageList imageList2;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private DSTreeView treeView1;
        private TabPage tabPage2;
        private TableLayoutPanel tableLayoutPanel1;
        private ListView listView1;
        private Panel panel1;
        private Button button1;
        private WaterTextBox textBox1;
        private TableLayoutPanel tableLayoutPanel2;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripProgressBar toolStripProgressBar1;
        private CheckBox checkBox1;
        private BindingNavigator bindingNavigator1;
        private ToolStripLabel labTotlaPage;
        private ToolStripButton MoveFirst;
        private ToolStripButton MovePrevious;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripLabel labCurrentPage;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton MoveNext;
        private ToolStripButton MoveLast;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripTextBox gotoTextBox;
        private ToolStripButton gotoButton;
        private FlowLayoutPanel flowLayoutPanel1;
        private TabPage tabPage3;
        private TableLayoutPanel tableLayoutPanel3;
        private FlowLayoutPanel flowLayoutPanel2;
        private ListView listView2;
        private Panel panel3;
        private CheckBox checkBox2;
        private Button button2;
        private WaterTextBox textBox2;
        private ComboBoxWithBorder comboBox5;
        private ComboBoxWithBorder comboBox6;
        private ComboBoxWithBorder comboBox7;
        private BindingNavigator bindingNavigator2;
        private ToolStripLabel toolStripLabel1;
        private ToolStripButton toolStripButton1;
        private ToolStripButton toolStripButton2;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripLabel toolStripLabel2;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton toolStripButton3;
        private ToolStripButton toolStripButton4;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripTextBox toolStripTextBox1;
        private ToolStripButton toolStripButton5;
        private BindingNavigator bindingNavigator3;
        private ToolStripLabel toolStripLabel3;
        private ToolStripButton toolStripButton6;
        private ToolStripButton toolStripButton7;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripLabel toolStripLabel4;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripButton toolStripButton8;
        private ToolStripButton toolStripButton9;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripTextBox toolStripTextBox2;
        private ToolStripButton toolStripButton10;
        private ComboBoxWithBorder comboBox8;
        private ComboBoxWithBorder comboBox9;
        private ContextMenuStrip Right;
        private ToolStripMenuItem Right_打开文件夹;
        private ToolStripMenuItem Right_插入到文档;
        private ContextMenuStrip Right2;
        private ToolStripMenuItem Right2_打开文件夹;
        private ToolStripMenuItem Right2_插入到文档;
        private Panel panel2;
        private Label label1;
        private ComboBoxWithBorder comboBox4;
        private ComboBoxWithBorder comboBox3;
        private ComboBoxWithBorder comboBox2;
        private ComboBoxWithBorder comboBox1;

        /// <summary>
        /// Order matters here: controls are created first, then the pool, then temp_g from this
        /// control's handle, then the delegates that route calls back to this control's methods.
        /// </summary>
        public PageUserControl(int type)
        {
            InitializeComponent();
            this.InitialWorkItemCallBack();
            fileDialogDel = new FileDialogDelFun(SaveFileDialogFunc);
            dsShowMessage = new DsShowMsg(ShowMsgt);
            temp_g = this.CreateGraphics();
            Getpicture = new GetThumbnail(GetPictureFromURL);
            InitPage = new DeleInitPage(ProcInitPage);
            changePro = new ChangePro(ChangeCurrentProgressBar);
            insertFileToLocal = new InsertFileToLocal(InsertFile);
            changeAllPicAndPro = new ChangeAllPicAndPro(ChangeProAndPic);
            changeControl = new ChangeControl(DoWord);
            showMsg = new ShowMsg(Show_Msg);
            addToOffice = new AddToOffice(DownLoadFile);
			_cbWorkerInstallProc = new WorkItemCallback(WorkerInstallProc);
		 }
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Adds an extended window style bit to the creation parameters of this control's
                // window.
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }
        protected override void WndProc(ref Message m)
        {
            // Message 0x14 is swallowed here, so base handling never runs for it.
            if (m.Msg == 0x14)
                return;
            base.WndProc(ref m);
        }

        /// <summary>
        /// Stores the subject and mode on the shared xml tree and updates the label. Only if the
        /// ribbon check accepts the subject does it pump pending messages and run DoWord; its
        /// return value reports that check.
        /// </summary>
        private bool ProcInitPage(string subject)
        {
            ThisAddIn.xmlTree.SubjectName = subject;
            ThisAddIn.xmlTree.Mode = "ziyuanku";
            label1.Text = subject + "：";
            if (Interfaces.FunctionUtil.RibbonButtonGaveMsg(subject))
            {
                System.Windows.Forms.Application.DoEvents();
                changeControl();
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Loads everything for the current subject. When called off the UI thread it re-posts
        /// itself with BeginInvoke and returns at once, so the caller does not wait for the load.
        /// </summary>
        private void DoWord()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ChangeControl(DoWord));
            }
            else
            {
                this.comboBox4.Items.Clear();
              
                this.DoubleBuffered = true;
                string[] _cbx = new string[3];
                //获取版本、学科树、快速检索框的默认值 
                _cbx = Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, true);
                this.tabControl1.SelectTab(0);
                bool flag = true;
                // An empty scheme list disables the whole control and stops here, leaving the
                // other lists unfilled.
                ThisAddIn.lstSchemes = Globals.ThisAddIn.dataInterface.GetSchemes(ThisAddIn._currentSubject, "1", "1");
                if (ThisAddIn.lstSchemes.Count < 1)
                {
                    InfoLog.write("返回版本为空，学科" + ThisAddIn._currentSubject, true);
                    this.Enabled = false;
                    MessageBox.Show("错误代码ZY005：当前学科获取版本信息失败，详细信息请参见日志！", "资源库提示");
                    return;
                }
                else
                {
                    int i = 0;
                    foreach (Scheme _scheme in ThisAddIn.lstSchemes)
                    {
                        // The saved scheme name in _cbx[0] selects the matching item. _cbx[1] is
                        // the backslash-separated tree path and _cbx[2] the saved search text.
                        this.comboBox4.Items.Add(_scheme.SchemeName);
                        //如果下拉框项等于xml树保存的值，则选中
                        if (_cbx[1] != null && _scheme.SchemeName == _cbx[0])
                        {
                            ThisAddIn._currentScheme = _scheme;
                            this.comboBox4.SelectedIndex = i;
                        }
                        else
                        {
                            i++;
                        }

                    }
                    if (this.comboBox4.SelectedIndex < 0 && this.comboBox4.Items.Count > 0)
                    {
                        //主动让下拉框重新运行学科树形加载
                        this.comboBox4.SelectedIndex = 0;
                    }
                    // The filter lists are filled only once a current scheme exists, because
                    // addUsingTypr needs its SchemeId.
                    if (flag && ThisAddIn._currentScheme != null)
                    {
                       
                        addToType();
                        
                        addUsingTypr(ThisAddIn._currentScheme);
                        addToRange();
                        addMyGroup();
                        addToSort();
                    }
                    //处理最近登陆情况
                    ThisAddIn.lastLogin = GetWebMessage.LL("");
                    // Last-login data wins when xdkm_list[2] and xdkm_list[3] concatenated equal
                    // the current subject name; xdkm_list[4] holds the scheme id to reselect.
                    if (ThisAddIn.lastLogin != null && ThisAddIn.lastLogin.xdkm_list.Length > 0 && (ThisAddIn.lastLogin.xdkm_list[2] + ThisAddIn.lastLogin.xdkm_list[3]) == ThisAddIn.xmlTree.SubjectName)
                    {
                        string scheme = (string)ThisAddIn.lastLogin.xdkm_list[4];
                        foreach(Scheme _scheme in ThisAddIn.lstSchemes)
                        {
                            if (_scheme.SchemeId.Equals(scheme.Trim()))
                            {
                                this.comboBox4.SelectedIndex = ThisAddIn.lstSchemes.IndexOf(_scheme);
                            }
                        }
                        LastLoginTreeNode();

                    }
                    else
                    {
                        // Without a saved scheme name the root node is highlighted and expanded. A
                        // saved path such as "Root\Unit\Lesson" splits into three parts and goes
                        // to FineNode; a single-part path only marks root mode.
                        if (String.IsNullOrEmpty(_cbx[0]))
                        {
                            _is_rootNode = "1";
                            this.treeView1.Nodes[0].Expand();
                            tn = this.treeView1.Nodes[0];
                            this.treeView1.SelectedNode = tn;
                            tn.BackColor = Color.LightSkyBlue;
                            calteDex = (CalteDex)tn.Tag;
                            ThisAddIn.xmlTree.TreeFullPath = tn.FullPath;
                            _currentTreeNodeID = calteDex.TreeNode_Scheme_id;

                        }
                        else
                        {
                            string[] _val = _cbx[1].Split(new char[] { '\\' });
                            if (_val.Length > 1)
                            {
                                _is_rootNode = "0";
                                FineNode(_val);
                            }
                            else
                            {
                                _is_rootNode = "1";
                            }
                        }
                    }
                    ThisAddIn.xmlTree.TextBoxMsg = _cbx[2];
                    this.textBox1.AutoCompleteSource = AutoCompleteSource.CustomSource;
                    this.textBox1.AutoCompleteMode = AutoCompleteMode.Suggest;
                    this.textBox2.AutoCompleteSource = AutoCompleteSource.CustomSource;
                    this.textBox2.AutoCompleteMode = AutoCompleteMode.Suggest;
                    if (!String.IsNullOrEmpty(ThisAddIn.xmlTree.TextBoxMsg))
                    {
                        // The saved search text is split on spaces, and each word becomes a
                        // suggestion in both search boxes.
                        string[] keystr = ThisAddIn.xmlTree.TextBoxMsg.Split(new char[] { ' ' });
                        this.textBox1.AutoCompleteCustomSource.AddRange(keystr);
                        this.textBox2.AutoCompleteCustomSource.AddRange(keystr);
                    }
                }
            }
        }
        /// <summary>
        /// Restores the tree node from last-login data. xdkm_list[6] equal to "1" keeps root mode
        /// with the current tn. Otherwise xdkm_list[7] is a comma-separated list of node IDs walked
        /// from the root, and xdkm_list[5] names the child to highlight.
        /// </summary>
        private void LastLoginTreeNode()
        {
            if (ThisAddIn.lastLogin.xdkm_list.Length > 0 && ThisAddIn.lastLogin.xdkm_list[6] == "1")
            {
                _is_rootNode = "1";
                calteDex = (CalteDex)tn.Tag;
                _currentTreeNodeID = calteDex.TreeNode_Scheme_id;
            }
            else if (ThisAddIn.lastLogin != null && ThisAddIn.lastLogin.xdkm_list.Length > 0)
            {
                string[] _val = ((string)ThisAddIn.lastLogin.xdkm_list[7]).Split(new char[] { ',' });
                this.treeView1.Nodes[0].Expand();
                TreeNode nodeNext = null;
                // The loop counts down, so lookups use the IDs from second-to-last down to the
                // first. With "10,20,30": i=2 finds child "20" of the root, i=1 finds child "10"
                // under it. Because "10" equals _val[0], its children are searched for
                // xdkm_list[5] and the loop stops. A failed lookup sets nodeNext to null, so the
                // next step restarts from the root.
                for (int i = (int)_val.LongLength - 1; i > 0; i--)
                {
                    if (_val[i] != "")
                    {
                        if (nodeNext == null)
                        {
                            nodeNext = this.treeView1.Nodes[0];
                        }
                        nodeNext = FindTreeNodeID(nodeNext, _val[i - 1]);
                        if (nodeNext != null && ((CalteDex)nodeNext.Tag).ID == _val[0])
                        {
                            foreach (TreeNode node in nodeNext.Nodes)
                            {
                                if (((CalteDex)node.Tag).ID == ThisAddIn.lastLogin.xdkm_list[5])
                                {
                                    tn.BackColor = Color.White;
                                    node.Checked = true;
                                    tn = node;
                                    tn.BackColor = Color.LightSkyBlue;
                                    calteDex = (CalteDex)tn.Tag;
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
        /// Searches only the direct children of node for a matching CalteDex ID and returns the
        /// first match or null. A match that has children is expanded so its own children show.
        /// </summary>
        private TreeNode FindTreeNodeID(TreeNode node, string id)
        {
            TreeNode tn = null;
            foreach (TreeNode tnc in node.Nodes)
            {
                if (((CalteDex)tnc.Tag).ID == id)
                {
                    if (tnc.Nodes.Count > 0)
                    {
                        tnc.Expand();
                    }
                    tn = tnc;
                    break;
                }
            }
            return tn;
        }

       
        /// <summary>
        /// Searches only direct children by CalteDex Name and skips nodes without a Tag. Unlike
        /// FindTreeNodeID it never expands the match.
        /// </summary>
        private TreeNode FindTreeNodeName(TreeNode node, string name)
        {
            TreeNode tn = null;
            foreach (TreeNode tnc in node.Nodes)
            {
                if (tnc.Tag != null && ((CalteDex)tnc.Tag).Name == name)
                {
                    tn = tnc;
                    break;
                }
            }
            return tn;
        }
        /// <summary>
        /// Walks a split path from the root, one level per part. s[0] stands for the root itself,
        /// so step i looks up s[i+1]. For ["Root","Unit","Lesson"]: step 0 finds "Unit" and expands
        /// it, step 1 finds "Lesson", which equals the last part. That node is then highlighted,
        /// selected and recorded as the current node, and the walk stops. Empty parts are skipped.
        /// </summary>
        private void FineNode(string[] s)
        {
            TreeNode nodeNext = null;
            for (int j = (int)s.LongLength - 1, i = 0; i < j; i++)
            {
                if (s[i] != "")
                {
                    if (nodeNext == null)
                    {
                        nodeNext = this.treeView1.Nodes[0];
                    }
                    nodeNext = FindTreeNodeName(nodeNext, s[i + 1]);
                    if (nodeNext != null)
                    {
                        if (((CalteDex)nodeNext.Tag).Name != s[j])
                        {
                            nodeNext.Expand();
                        }
                        else
                        {
                            tn.BackColor = Color.White;
                            nodeNext.Collapse(false);
                            nodeNext.Checked = true;
                            tn = nodeNext;
                            this.treeView1.SelectedNode = tn;
                            tn.BackColor = Color.LightSkyBlue;
                            calteDex = (CalteDex)tn.Tag;
                            _currentTreeNodeID = calteDex.ID;
                            ThisAddIn.xmlTree.TreeFullPath = tn.FullPath;

                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Searches every top-level node that has a Tag, depth first, and returns the first node
        /// whose ID matches, or null for a null tree, an empty ID or no match.
        /// </summary>
        private TreeNode FindParentTreeNode(DSTreeView tv, string treeNodeParentID)
        {
            if (tv == null || string.IsNullOrEmpty(treeNodeParentID))
            {
                return null;
            }
            if (tv.Nodes.Count == 0)
            {
                return null;
            }
            TreeNode treeNode = null;
            foreach (TreeNode node in tv.Nodes)
            {
               
                if (node.Tag != null && (treeNode = FindParentTreeNode(node, treeNodeParentID)) != null)
                {
                    break;
                }
            }
            return treeNode;
        }
        /// <summary>
        /// IDs are compared ignoring case. A node without children returns null before its ID is
        /// checked, so only nodes that have children can be returned.
        /// </summary>
        private TreeNode FindParentTreeNode(TreeNode tn, string treeNodeParentID)
        {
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
            CalteDex node = (CalteDex)tn.Tag;
            if (string.Compare(node.ID, treeNodeParentID, true) == 0)
            {
                return tn;
            }
            foreach (TreeNode tnChildren in tn.Nodes)
            {
                TreeNode returnTN = FindParentTreeNode(tnChildren, treeNodeParentID);
                if (returnTN != null)
                {
                    return returnTN;
                }
            }
            return null;
        }

    }

}
