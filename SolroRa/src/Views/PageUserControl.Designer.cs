using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Amib.Threading;
using Microsoft.Office.Tools;
using SolroRa.Interface;
using SolroRa.Interfaces;

namespace SolroRa.Views
{
    partial class PageUserControl
    {
        #region state
        AddToOffice addToOffice;
        FileDialogDelFun fileDialogDel;
        ShowMsg showMsg;
        ChangeAllPicAndPro changeAllPicAndPro;
        public ChangePro changePro;
        public InsertFileToLocal insertFileToLocal;
        ChangeControl changeControl;
        public DeleInitPage InitPage;
        private ResourceTypes _currentResourceGroup;
        private int LinkLength;
        private TreeNode tn;
        List<ResourceType> Types;
        List<UsingType> Usings;
        private CalteDex calteDex;
        private LinkLabel _lastCheckLinkLable;
        OpenOrAddin addinOrOpen;
        public Graphics temp_g;
        private DsShowMsg dsShowMessage;
        GetThumbnail Getpicture;
        SmartThreadPool _smartThreadPool;
        public IWorkItemsGroup _groupItemsWork;
        public IWorkItemsGroup _groupDownResWork;
        public WorkItemCallback _cbWorkerInstallProc;
        private CustomTaskPane mainTaskPane;
        private CustomTaskPane secondTaskPane;
        private CustomTaskPane threeTaskPane;
        private int RecordCount1;
        private int RecordCount2;
        private UsingType usingtype1;
        private UsingType usingtype2;
        private GetQueryRange useGroup;
        private ResourceType useResourceType1;
        private ResourceType useResourceType2;
        private bool Is_DoEvent;
        private string keyword1;
        private string keyword2;
        private SortObject useSort1;
        private SortObject useSort2;
        #endregion

        private System.ComponentModel.IContainer components;
        private TabControl tabControl1;
        private Label label1;
        private ComboBoxWithBorder comboBox4;
        private DSTreeView treeView1;
        // public resources (tab 1)
        private ComboBoxWithBorder comboBox1, comboBox2, comboBox3, comboBox8;
        private TextBox textBox1;
        private Button button1;
        private CheckBox checkBox1;
        private FlowLayoutPanel flowLayoutPanel1;
        private ListView listView1;
        private BindingNavigator bindingNavigator1;
        private ToolStripButton MoveFirst, MovePrevious, MoveNext, MoveLast, gotoButton;
        private ToolStripLabel labCurrentPage, labTotlaPage;
        private ToolStripTextBox gotoTextBox;
        // my resources (tab 2)
        private ComboBoxWithBorder comboBox5, comboBox6, comboBox7, comboBox9;
        private TextBox textBox2;
        private Button button2;
        private CheckBox checkBox2;
        private FlowLayoutPanel flowLayoutPanel2;
        private ListView listView2;
        private BindingNavigator bindingNavigator2;
        private ToolStripButton toolStripButton1, toolStripButton2, toolStripButton3, toolStripButton4, toolStripButton5;
        private ToolStripLabel toolStripLabel1, toolStripLabel2;
        private ToolStripTextBox toolStripTextBox1;
        private StatusStrip statusStrip1;
        private ToolStripProgressBar toolStripProgressBar1;
        private ContextMenuStrip Right, Right2;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private static ComboBoxWithBorder NewCombo(EventHandler changed)
        {
            ComboBoxWithBorder c = new ComboBoxWithBorder { DropDownStyle = ComboBoxStyle.DropDownList, Width = 95 };
            c.SelectedIndexChanged += changed;
            return c;
        }

        private static ToolStripButton NewNavButton(string text, EventHandler click)
        {
            ToolStripButton b = new ToolStripButton(text) { DisplayStyle = ToolStripItemDisplayStyle.Text };
            b.Click += click;
            return b;
        }

        private ContextMenuStrip NewMenu(System.ComponentModel.CancelEventHandler opening, MouseEventHandler open, MouseEventHandler insert)
        {
            ContextMenuStrip m = new ContextMenuStrip(components);
            ToolStripMenuItem openItem = new ToolStripMenuItem("打开文件夹");
            ToolStripMenuItem insertItem = new ToolStripMenuItem("插入到文档");
            openItem.MouseUp += open;
            insertItem.MouseUp += insert;
            m.Items.AddRange(new ToolStripItem[] { insertItem, openItem });
            m.Opening += opening;
            return m;
        }

        /// <summary>Builds one list tab: filter row, keyword row, type links, list and page navigator.</summary>
        private static TabPage NewListPage(string title, Control[] filters, TextBox box, Button search, CheckBox sub, FlowLayoutPanel links, ListView list, BindingNavigator nav)
        {
            TabPage page = new TabPage(title);
            FlowLayoutPanel filterRow = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 58, WrapContents = true };
            filterRow.Controls.AddRange(filters);
            FlowLayoutPanel searchRow = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 30, WrapContents = false };
            box.Width = 170;
            search.Text = "搜索";
            search.Width = 50;
            sub.Text = "含子目录";
            sub.Checked = true;
            sub.AutoSize = true;
            searchRow.Controls.AddRange(new Control[] { box, search, sub });
            links.Dock = DockStyle.Top;
            links.Height = 28;
            list.Dock = DockStyle.Fill;
            list.View = View.LargeIcon;
            list.MultiSelect = false;
            nav.Dock = DockStyle.Bottom;
            nav.AddNewItem = null;
            nav.DeleteItem = null;
            nav.CountItem = null;
            nav.MoveFirstItem = nav.MoveLastItem = nav.MoveNextItem = nav.MovePreviousItem = null;
            nav.PositionItem = null;
            page.Controls.Add(list);
            page.Controls.Add(links);
            page.Controls.Add(searchRow);
            page.Controls.Add(filterRow);
            page.Controls.Add(nav);
            return page;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            // catalogue tab: subject, edition and chapter tree
            this.label1 = new Label { AutoSize = true, Location = new Point(4, 8) };
            this.comboBox4 = NewCombo(this.comboBox4_SelectedIndexChanged);
            this.comboBox4.Location = new Point(60, 4);
            this.comboBox4.Width = 220;
            this.treeView1 = new DSTreeView { Location = new Point(0, 32), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, HideSelection = false };
            this.treeView1.AfterCollapse += this.treeView1_AfterCollapse;
            this.treeView1.AfterExpand += this.treeView1_AfterExpand;
            this.treeView1.MouseClick += this.treeView1_MouseClick;
            this.treeView1.MouseDoubleClick += this.treeView1_MouseDoubleClick;
            TabPage page0 = new TabPage("资源目录");
            page0.Controls.AddRange(new Control[] { this.label1, this.comboBox4, this.treeView1 });
            page0.Resize += (s, e) => this.treeView1.Size = new Size(page0.ClientSize.Width, page0.ClientSize.Height - 32);
            // public resources
            this.comboBox1 = NewCombo(this.comboBox1_SelectedIndexChanged);
            this.comboBox2 = NewCombo(this.comboBox2_SelectedIndexChanged);
            this.comboBox3 = NewCombo(this.comboBox3_SelectedIndexChanged);
            this.comboBox8 = NewCombo(this.comboBox8_SelectedIndexChanged);
            this.textBox1 = new TextBox();
            this.textBox1.KeyDown += this.textBox1_KeyDown;
            this.button1 = new Button();
            this.button1.Click += this.button1_Click;
            this.checkBox1 = new CheckBox();
            this.checkBox1.Click += this.checkBox1_Click;
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.listView1 = new DoubleBufferListView();
            this.listView1.MouseDoubleClick += this.listView2_MouseDoubleClick;
            this.Right = NewMenu(this.Right_Opening, this.打开文件夹_Click, this.插入到文档_MouseUp);
            this.listView1.ContextMenuStrip = this.Right;
            this.MoveFirst = NewNavButton("首页", this.MoveFirst_Click);
            this.MovePrevious = NewNavButton("上页", this.MovePrevious_Click);
            this.labCurrentPage = new ToolStripLabel("1");
            this.labTotlaPage = new ToolStripLabel("/ 1");
            this.MoveNext = NewNavButton("下页", this.MoveNext_Click);
            this.MoveLast = NewNavButton("末页", this.MoveLast_Click);
            this.gotoTextBox = new ToolStripTextBox { Width = 35 };
            this.gotoTextBox.KeyDown += this.gotoTextBox_KeyDown;
            this.gotoTextBox.KeyPress += this.toolStripTextBox1_KeyPress;
            this.gotoButton = NewNavButton("跳转", this.gotoButton_Click);
            this.bindingNavigator1 = new BindingNavigator(false);
            this.bindingNavigator1.Items.AddRange(new ToolStripItem[] { this.MoveFirst, this.MovePrevious, this.labCurrentPage, this.labTotlaPage, this.MoveNext, this.MoveLast, this.gotoTextBox, this.gotoButton });
            TabPage page1 = NewListPage("资源库", new Control[] { this.comboBox1, this.comboBox2, this.comboBox3, this.comboBox8 }, this.textBox1, this.button1, this.checkBox1, this.flowLayoutPanel1, this.listView1, this.bindingNavigator1);
            // my resources
            this.comboBox7 = NewCombo(this.comboBox7_SelectedIndexChanged);
            this.comboBox6 = NewCombo(this.comboBox6_SelectedIndexChanged);
            this.comboBox5 = NewCombo(this.comboBox5_SelectedIndexChanged);
            this.comboBox9 = NewCombo(this.comboBox9_SelectedIndexChanged);
            this.textBox2 = new TextBox();
            this.textBox2.KeyDown += this.textBox2_KeyDown;
            this.button2 = new Button();
            this.button2.Click += this.button2_Click;
            this.checkBox2 = new CheckBox();
            this.checkBox2.Click += this.checkBox2_Click;
            this.flowLayoutPanel2 = new FlowLayoutPanel();
            this.listView2 = new DoubleBufferListView();
            this.listView2.MouseDoubleClick += this.listView2_MouseDoubleClick2;
            this.Right2 = NewMenu(this.Right_Opening2, this.打开文件夹_Click2, this.插入到文档_MouseUp2);
            this.listView2.ContextMenuStrip = this.Right2;
            this.toolStripButton1 = NewNavButton("首页", this.toolStripButton1_Click);
            this.toolStripButton2 = NewNavButton("上页", this.toolStripButton2_Click);
            this.toolStripLabel2 = new ToolStripLabel("1");
            this.toolStripLabel1 = new ToolStripLabel("/ 1");
            this.toolStripButton3 = NewNavButton("下页", this.toolStripButton3_Click);
            this.toolStripButton4 = NewNavButton("末页", this.toolStripButton4_Click);
            this.toolStripTextBox1 = new ToolStripTextBox { Width = 35 };
            this.toolStripTextBox1.KeyDown += this.toolStripTextBox1_KeyDown;
            this.toolStripTextBox1.KeyPress += this.toolStripTextBox1_KeyPress_1;
            this.toolStripButton5 = NewNavButton("跳转", this.toolStripButton5_Click);
            this.bindingNavigator2 = new BindingNavigator(false);
            this.bindingNavigator2.Items.AddRange(new ToolStripItem[] { this.toolStripButton1, this.toolStripButton2, this.toolStripLabel2, this.toolStripLabel1, this.toolStripButton3, this.toolStripButton4, this.toolStripTextBox1, this.toolStripButton5 });
            TabPage page2 = NewListPage("我的资源", new Control[] { this.comboBox7, this.comboBox6, this.comboBox5, this.comboBox9 }, this.textBox2, this.button2, this.checkBox2, this.flowLayoutPanel2, this.listView2, this.bindingNavigator2);
            // tabs and status strip
            this.tabControl1 = new TabControl { Dock = DockStyle.Fill };
            this.tabControl1.TabPages.AddRange(new TabPage[] { page0, page1, page2 });
            this.tabControl1.SelectedIndexChanged += this.tabControl1_SelectedIndexChanged;
            this.toolStripProgressBar1 = new ToolStripProgressBar { Width = 200 };
            this.statusStrip1 = new StatusStrip();
            this.statusStrip1.Items.Add(this.toolStripProgressBar1);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.statusStrip1);
            this.Name = "PageUserControl";
            this.Size = new Size(340, 700);
            this.SizeChanged += this.PageUserControl_SizeChanged;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
