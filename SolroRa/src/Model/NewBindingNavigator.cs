/*
 * Paging toolbar on top of BindingNavigator that keeps its own page number instead of following a
 * data source. CurrentPage1 is the page shown and RecordCount1 the last page. Every button sets
 * DSUtillity.stopDown, lets pending window messages run, moves CurrentPage1 within 1 to
 * RecordCount1, and then asks the SubjectToolUserControl to load that page into the ListView given
 * to the constructor. SetBtnEnabled redraws the page labels and turns the four move buttons on or
 * off from those two numbers. So whenever the result count changes, RecordCount1 has to be set and
 * then SetBtnEnabled or BindDataWithPage1 called.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using SolroRa.Views;
using SolroRa.Utillity;

namespace SolroRa.Model
{
    //重写分页控件
    public class NewBindingNavigator:BindingNavigator
    {
        //声明一个类库的Usercontrol类型引用，方便使用
        private SubjectToolUserControl subjectToolUserControl;

        /// <summary>
        /// Used as the number of pages, not records: MoveLast jumps to it and the label shows it as
        /// / N. It is 0 until set, and while it is 0 or 1 all move buttons are disabled.
        /// </summary>
        public int RecordCount1 { get; set; }

        public int CurrentPage1
        {
            get { return currentPage1; }
            set { currentPage1 = value; }
        }
        /// <summary>
        /// Pages count from 1.
        /// </summary>
        private int currentPage1 = 1;

        /// <summary>
        /// Button images are read from SubjectToolUserControl's resources, so the MoveFirst,
        /// MovePrevious, MoveNext and MoveLast images must exist there.
        /// </summary>
        ComponentResourceManager resources = new ComponentResourceManager(typeof(SubjectToolUserControl));
        ToolStripLabel labTotlaPage = new ToolStripLabel();
        /// <summary>
        /// Public and hidden by default below, so the caller decides whether the jump box is shown;
        /// the jump button itself is added visible.
        /// </summary>
        public ToolStripTextBox gotoTextBox = new ToolStripTextBox();
        ToolStripButton gotoButton = new ToolStripButton();
        ToolStripButton MoveFirst = new ToolStripButton();
        ToolStripButton MovePrevious = new ToolStripButton();
        ToolStripSeparator toolStripSeparator1 = new ToolStripSeparator();
        ToolStripLabel labCurrentPage = new ToolStripLabel();
        ToolStripSeparator toolStripSeparator2 = new ToolStripSeparator();
        ToolStripButton MoveNext = new ToolStripButton();
        ToolStripButton MoveLast = new ToolStripButton();
        ToolStripSeparator toolStripSeparator3 = new ToolStripSeparator();
        private ListView listView;

        /// <summary>
        /// subject and listview are kept for every later page load. Neither is checked for null, so
        /// a null here only shows up on the first button click, where the exception is caught and
        /// logged.
        /// </summary>
        public NewBindingNavigator(string strName, SubjectToolUserControl subject,ListView listview)
        {
            if (subjectToolUserControl == null)
            {
                subjectToolUserControl = subject;
            }
            listView = listview;


            // Clearing AddNewItem, DeleteItem and PositionItem keeps the default add, delete and
            // position items off the bar. labTotlaPage becomes the count item and the four buttons
            // become the navigator's move items.
            this.AddNewItem = null;
            this.CountItem = this.labTotlaPage;
            this.CountItemFormat = "/ 0";
            this.DeleteItem = null;
            // The order here is the order on the bar: first, previous, page, / total, next, last,
            // then the jump box and button.
            this.Items.AddRange(new ToolStripItem[] { this.MoveFirst, this.MovePrevious, this.toolStripSeparator1, this.labCurrentPage, this.labTotlaPage, this.toolStripSeparator2, this.MoveNext, this.MoveLast, this.toolStripSeparator3, this.gotoTextBox, this.gotoButton });
            this.MoveFirstItem = this.MoveFirst;
            this.MoveLastItem = this.MoveLast;
            this.MoveNextItem = this.MoveNext;
            this.MovePreviousItem = this.MovePrevious;
            this.Name = strName;
            this.PositionItem = null;
            this.RenderMode = ToolStripRenderMode.System;
            this.Size = new System.Drawing.Size(327, 28);
            this.TabIndex = 4;
            // 
            // labTotlaPage
            //            
            this.labTotlaPage.Size = new System.Drawing.Size(24, 25);
            this.labTotlaPage.Text = "/ 0";
            this.labTotlaPage.ToolTipText = "总项数";
            // 
            // MoveFirst
            // 
            this.MoveFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MoveFirst.Image = ((System.Drawing.Image)(resources.GetObject("MoveFirst.Image")));
            this.MoveFirst.RightToLeftAutoMirrorImage = true;
            this.MoveFirst.Size = new System.Drawing.Size(23, 25);
            this.MoveFirst.Text = "移到第一条记录";
            this.MoveFirst.Click += new System.EventHandler(this.MoveFirst_Click);
            // 
            // MovePrevious
            // 
            this.MovePrevious.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MovePrevious.Image = ((System.Drawing.Image)(resources.GetObject("MovePrevious.Image")));
            this.MovePrevious.RightToLeftAutoMirrorImage = true;
            this.MovePrevious.Size = new System.Drawing.Size(23, 25);
            this.MovePrevious.Text = "移到上一条记录";
            this.MovePrevious.Click += new System.EventHandler(this.MovePrevious_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 28);
            // 
            // labCurrentPage
            // 
            this.labCurrentPage.Size = new System.Drawing.Size(15, 25);
            this.labCurrentPage.Text = "0";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 28);
            // 
            // MoveNext
            // 
            this.MoveNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MoveNext.Image = ((System.Drawing.Image)(resources.GetObject("MoveNext.Image")));
            this.MoveNext.RightToLeftAutoMirrorImage = true;
            this.MoveNext.Size = new System.Drawing.Size(23, 25);
            this.MoveNext.Text = "移到下一条记录";
            this.MoveNext.Click += new System.EventHandler(this.MoveNext_Click);
            // 
            // MoveLast
            // 
            this.MoveLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MoveLast.Image = ((System.Drawing.Image)(resources.GetObject("MoveLast.Image")));
            this.MoveLast.RightToLeftAutoMirrorImage = true;
            this.MoveLast.Size = new System.Drawing.Size(23, 25);
            this.MoveLast.Text = "移到最后一条记录";
            this.MoveLast.Click += new System.EventHandler(this.MoveLast_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 28);
            //
            // gotoTextBox
            //
            this.gotoTextBox.Size = new System.Drawing.Size(50, 28);
            this.gotoTextBox.Visible = false;
            this.gotoTextBox.Text = "1";
            this.gotoTextBox.TextBoxTextAlign = HorizontalAlignment.Center;
            this.gotoTextBox.KeyDown += new KeyEventHandler(this.gotoTextBox_KeyDown);
            this.gotoTextBox.KeyPress += new KeyPressEventHandler(this.toolStripTextBox1_KeyPress);
             // 
             // gotoButton
             // 
             this.gotoButton.AutoSize = false;
            this.gotoButton.BackColor = Color.LightGray;
            this.gotoButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.gotoButton.ImageTransparentColor = Color.Magenta;
            this.gotoButton.Size = new Size(45, 25);
            this.gotoButton.Text = "跳转";
            this.gotoButton.Click += new System.EventHandler(this.gotoButton_Click);
         }
        /// <summary>
        /// Returns this same instance, not a new control.
        /// </summary>
        public BindingNavigator CreateNew()   //建立新的分页控件对像 
        {   
            return this;                                       
        }

        /// <summary>
        /// 根据选择的页数，改变要显示的数据项
        /// </summary>
        /// <param name="Index1"></param>
        public void BindDataWithPage1(int Index1)
        {
            this.CurrentPage1 = Index1;
            this.SetBtnEnabled();
        }

        #region 按钮事件

        private void MoveFirst_Click(object sender, EventArgs e)
        {
            try
            {
                //主要原因是通过tab切换不会触发mouseenter事件，导致DownloadPool中任务并没有停止
                DSUtillity.stopDown = true;
                Application.DoEvents();

                // Always page 1; the label line after SetBtnEnabled writes the value that call
                // already wrote.
                this.CurrentPage1 = 1;
                this.SetBtnEnabled();
                this.labCurrentPage.Text = "1";
                subjectToolUserControl.GetResource("1", listView, null);
            }
            catch (Exception error)
            {
                InfoLog.write(error.Message, true);
            }
        }

        private void MovePrevious_Click(object sender, EventArgs e)
        {
            try
            {
                DSUtillity.stopDown = true;
                Application.DoEvents();
                int temp = this.CurrentPage1;
                try
                {
                    // Steps back one page but not below 1, so from page 1 the result is still 1
                    // and page 1 is reloaded.
                    int num = System.Convert.ToInt32(temp) - 1;
                    if (num <= 0) { num = 1; }

                    this.CurrentPage1 = num;
                    this.SetBtnEnabled();
                    if (this.CurrentPage1 >= 1)
                    { this.labCurrentPage.Text = this.CurrentPage1.ToString(); }
                    else { this.labCurrentPage.Text = "1"; }
                }
                catch (Exception) {; }
                // Loads whatever the label shows, so if the inner block failed, the old page is
                // requested again.
                subjectToolUserControl.GetResource(this.labCurrentPage.Text, listView, null);
            }
            catch (Exception error)
            {
                InfoLog.write(error.Message, true);
            }
        }

        private void MoveNext_Click(object sender, EventArgs e)
        {
            try
            {
                DSUtillity.stopDown = true;
                Application.DoEvents();
                int temp = this.CurrentPage1;
                try
                {
                    int num = System.Convert.ToInt32(temp) + 1;

                    // Caps at RecordCount1: with 5 pages, Next from page 5 stays on 5. With
                    // RecordCount1 at 0, the page becomes 0 and page 0 is requested.
                    if (num >= this.RecordCount1) { num = this.RecordCount1; }

                    this.CurrentPage1 = num;
                    this.SetBtnEnabled();
                    if (this.CurrentPage1 <= this.RecordCount1)
                    { this.labCurrentPage.Text = this.CurrentPage1.ToString(); }
                    else { this.labCurrentPage.Text = this.RecordCount1.ToString(); }
                }
                catch (Exception) {; }
                subjectToolUserControl.GetResource(this.labCurrentPage.Text, listView, null);
            }
            catch (Exception error)
            {
                InfoLog.write(error.Message, true);
            }
        }

        private void MoveLast_Click(object sender, EventArgs e)
        {
            try
            {

                //主要原因是通过tab切换不会触发mouseenter事件，导致DownloadPool中任务并没有停止
                DSUtillity.stopDown = true;
                Application.DoEvents();
                // Jumps to RecordCount1, which is 0 if it was never set.
                this.CurrentPage1 = this.RecordCount1;
                this.SetBtnEnabled();
                this.labCurrentPage.Text = this.RecordCount1.ToString();
                subjectToolUserControl.GetResource(this.labCurrentPage.Text, listView, null);
            }
            catch (Exception error)
            {
                InfoLog.write(error.Message, true);
            }
        }

        //分页跳转
        private void gotoButton_Click(object sender, EventArgs e)
        {
            try
            {
                DSUtillity.stopDown = true;
                Application.DoEvents();
                // Empty text or exactly 0 means page 1. Other text is parsed and capped at
                // RecordCount1 but not raised to 1, so 00 gives page 0. Text that does not parse,
                // such as 1_ which the key filter lets in, throws and is logged with nothing
                // changed.
                string numString = this.gotoTextBox.Text;
                int Pagesize = this.CurrentPage1;
                if (string.IsNullOrEmpty(numString)||numString == "0")
                {
                    Pagesize = 1;
                    this.labCurrentPage.Text = "1";
                }
                else
                {
                    Pagesize = System.Convert.ToInt32(numString);
                    if (Pagesize > this.RecordCount1) { Pagesize = this.RecordCount1; }
                } 
                // This first call still sees the old page; the call after the update is the one
                // that sets the buttons for the new page.
                this.SetBtnEnabled();
                this.CurrentPage1 = Pagesize;
                this.labCurrentPage.Text = this.CurrentPage1.ToString();
                // Writes the capped page back to the box, so typing 99 with 5 pages shows 5.
                this.gotoTextBox.Text = this.labCurrentPage.Text;
                this.SetBtnEnabled();
                subjectToolUserControl.GetResource(this.labCurrentPage.Text, listView, null);
            }
            catch (Exception error)
            {
                InfoLog.write(error.Message, true);
            }
        }

        private void gotoTextBox_KeyDown(Object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter runs the jump with a null sender and null args, which that handler does
                // not read.
                this.gotoButton_Click(null, null);
            }
        }

        private void toolStripTextBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            String regextxt = @"^[0-9_]*$";

            // Blocks each key except ASCII digits and underscore.
            e.Handled=!System.Text.RegularExpressions.Regex.IsMatch(e.KeyChar.ToString(),regextxt);
            // The byte cast keeps only the low 8 bits, so backspace (8) and any other character
            // whose code ends in 0x08 are let through. Of these, only the full-width parenthesis
            // （, U+FF08, is kept blocked.
            if (((byte)e.KeyChar) == ((byte)(char)8))
            {
                if (!e.KeyChar.ToString().Equals("（"))
                {
                    e.Handled = false;
                }
            }
            
        }
        #endregion

        /// <summary>
        /// Sets the buttons from RecordCount1 and CurrentPage1 in four cases. With 0 or 1 pages all
        /// four are disabled; on page 1, first and previous are disabled; on a middle page all are
        /// enabled; on the last page, next and last are disabled. A page outside 1..RecordCount1
        /// with more than one page, such as page 0 of 5, matches no case and leaves the buttons as
        /// they were.
        /// </summary>
        public void SetBtnEnabled()
        {
            this.labTotlaPage.Text = "/ " + this.RecordCount1.ToString();
            this.labCurrentPage.Text = this.CurrentPage1.ToString();
            if (this.RecordCount1 == 0 || this.RecordCount1==1 )
            {
                MoveFirst.Enabled = false;
                MovePrevious.Enabled = false;
                MoveNext.Enabled = false;
                MoveLast.Enabled = false;
            }
            else if (this.CurrentPage1 == 1)
            {
                MoveFirst.Enabled = false;
                MovePrevious.Enabled = false;
                MoveNext.Enabled = true;
                MoveLast.Enabled = true;
            }
            else if (this.CurrentPage1 > 1 && CurrentPage1 < this.RecordCount1)
            {
                MoveFirst.Enabled = true;
                MovePrevious.Enabled = true;
                MoveNext.Enabled = true;
                MoveLast.Enabled = true;
              
            }
            //最后一页
            else if (this.CurrentPage1 == this.RecordCount1)
            {
                MoveFirst.Enabled = true;
                MovePrevious.Enabled = true;
                MoveNext.Enabled = false;
                MoveLast.Enabled = false;
            }
        }
    }
}
