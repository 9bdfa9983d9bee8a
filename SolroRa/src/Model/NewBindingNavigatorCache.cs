/*
 * Paging toolbar built on BindingNavigator that keeps its own page number in CurrentPage1 and
 * treats RecordCount1 as the last page. The constructor creates and lays out first, previous, next
 * and last buttons, a current-page label, a total label, and a hidden go-to text box with its
 * button, taking images from SubjectToolUserControlCache's resources. Each navigation handler sets
 * DSUtillity.stopDown, pumps messages, computes and clamps the new page, and calls SetBtnEnabled
 * to refresh labels and button states. It then asks the owning SubjectToolUserControlCache to load
 * that page into the shared ListView through GetResource. Callers set RecordCount1 before
 * BindDataWithPage1 so the button states match.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using SolroRa.Utillity;
using System.ComponentModel;
using System.Text.RegularExpressions;
using SolroRa.Views;

namespace SolroRa.Model
{
    public class NewBindingNavigatorCache : BindingNavigator
    {
        /// <summary>
        /// Backing field for CurrentPage1, 1-based and starting at 1; the property stores any value
        /// unchecked, so each click handler clamps before assigning.
        /// </summary>
        private int currentPage1 = 1;
        /// <summary>
        /// Read everywhere as the number of the last page: MoveNext and the go-to button clamp to
        /// it, MoveLast jumps to it, and SetBtnEnabled shows it after the slash.
        /// </summary>
        public int RecordCount1 { get; set; }
        public int CurrentPage1
        {
            get 
            {
                return currentPage1;
            }
            set
            {
                currentPage1 = value;
            }
        }

        /// <summary>
        /// Owner that loads pages; every handler calls its GetResource, so if it is null each click
        /// ends in an exception that the handler's catch logs.
        /// </summary>
        SubjectToolUserControlCache subjectToolUserControl;

        /// <summary>
        /// ListView passed unchanged to GetResource on every page change.
        /// </summary>
        private ListView listView;

       
        /// <summary>
        /// The four move button images are read from SubjectToolUserControlCache's resource set
        /// under keys such as MoveFirst.Image, so those entries must exist there.
        /// </summary>
        private ComponentResourceManager resources = new ComponentResourceManager(typeof(SubjectToolUserControlCache));
       
        private ToolStripLabel labTotlaPage = new ToolStripLabel();
        private ToolStripButton gotoButton = new ToolStripButton();

        private ToolStripButton MoveFirst = new ToolStripButton(); 
        private ToolStripButton MovePrevious = new ToolStripButton(); 
        private ToolStripSeparator toolStripSeparator1 = new ToolStripSeparator(); 
        private ToolStripLabel labCurrentPage = new ToolStripLabel();
        private ToolStripSeparator toolStripSeparator2 = new ToolStripSeparator(); 
        private ToolStripButton MoveNext = new ToolStripButton(); 
        private ToolStripButton MoveLast = new ToolStripButton(); 
        private ToolStripSeparator toolStripSeparator3 = new ToolStripSeparator(); 
        /// <summary>
        /// Public so the owner can reach it; the constructor hides it, restricts typing through the
        /// KeyPress filter and wires Enter to the go-to button.
        /// </summary>
        public  ToolStripTextBox gotoTextBox = new ToolStripTextBox();

        public NewBindingNavigatorCache(string  strName, SubjectToolUserControlCache subject, ListView listview)
        {
            // The field is still null in a new instance, so the passed control is always stored.
            if (subjectToolUserControl == null)
            {
                subjectToolUserControl = subject;
            }
            
            this.listView = listview;

            // Only the four move buttons and CountItem are handed to BindingNavigator; AddNewItem,
            // DeleteItem and PositionItem are cleared, so labCurrentPage is written only by this
            // class.
            this.AddNewItem = null;
            this.CountItem = this.labTotlaPage;
            this.CountItemFormat = "/ 0";
            this.DeleteItem = null;
            // The array order is the order on the strip: backward buttons, the "current / total"
            // labels, forward buttons, then the go-to box and button.
            this.Items.AddRange(new ToolStripItem[] {
            this.MoveFirst,this.MovePrevious,this.toolStripSeparator1,
            this.labCurrentPage, this.labTotlaPage, this.toolStripSeparator2,
            this.MoveNext, this.MoveLast, this.toolStripSeparator3,
            this.gotoTextBox, this.gotoButton });
            this.MoveFirstItem = this.MoveFirst;
            this.MoveLastItem = this.MoveLast;
            this.MoveNextItem = this.MoveNext;
            this.MovePreviousItem = this.MovePrevious;
            this.Name = strName;
            this.PositionItem = null;
            this.RenderMode = ToolStripRenderMode.System;
            this.Size = new System.Drawing.Size(327, 28);
            this.TabIndex = 4;

            this.labTotlaPage.Size = new System.Drawing.Size(24, 25);
            this.labTotlaPage.Text = "/ 0";
            this.labTotlaPage.ToolTipText = "总项数";

            this.MoveFirst.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.MoveFirst.Image = ((Image)(resources.GetObject("MoveFirst.Image")));
            this.MoveFirst.RightToLeftAutoMirrorImage = true;
            this.MoveFirst.Size = new System.Drawing.Size(23, 25);
            this.MoveFirst.Text = "移到第一条记录";
            this.MoveFirst.Click += new System.EventHandler(this.MoveFirst_Click);

            this.MovePrevious.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.MovePrevious.Image = ((Image)(resources.GetObject("MovePrevious.Image")));
            this.MovePrevious.RightToLeftAutoMirrorImage = true;
            this.MovePrevious.Size = new System.Drawing.Size(23, 25);
            this.MovePrevious.Text = "移到上一条记录";
            this.MovePrevious.Click += new System.EventHandler(this.MovePrevious_Click);

            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 28);
            this.labCurrentPage.Size = new System.Drawing.Size(15, 25);
            this.labCurrentPage.Text = "0";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 28);

            this.MoveNext.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.MoveNext.Image = ((Image)(resources.GetObject("MoveNext.Image")));
            this.MoveNext.RightToLeftAutoMirrorImage = true;
            this.MoveNext.Size = new System.Drawing.Size(23, 25);
            this.MoveNext.Text = "移到下一条记录";
            this.MoveNext.Click += new System.EventHandler(this.MoveNext_Click);

            this.MoveLast.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.MoveLast.Image = ((Image)(resources.GetObject("MoveLast.Image")));
            this.MoveLast.RightToLeftAutoMirrorImage = true;
            this.MoveLast.Size = new System.Drawing.Size(23, 25);
            this.MoveLast.Text = "移到最后一条记录";
            this.MoveLast.Click += new System.EventHandler(this.MoveLast_Click);

            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 28);
            this.gotoTextBox.Size = new System.Drawing.Size(50, 28);
            // The box starts hidden with text 1, so the go-to button alone jumps to page 1 until
            // that text changes.
            this.gotoTextBox.Visible = false;
            this.gotoTextBox.Text = "1";
            this.gotoTextBox.TextBoxTextAlign = HorizontalAlignment.Center;
            // Enter in the box runs gotoButton_Click directly with null sender and args, which
            // that handler never reads.
            this.gotoTextBox.KeyDown += new KeyEventHandler(gotoTextBox_KeyDown);

            this.gotoTextBox.KeyPress += new KeyPressEventHandler(toolStripTextBox1_KeyPress);

            this.gotoButton.AutoSize = false;
            this.gotoButton.BackColor = Color.LightGray;
            this.gotoButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.gotoButton.ImageTransparentColor = Color.Magenta;
            this.gotoButton.Size = new System.Drawing.Size(45, 25);
            this.gotoButton.Text = "跳转";
            this.gotoButton.Click += new System.EventHandler(this.gotoButton_Click);

        }

        /// <summary>
        /// Returns this same instance, not a new navigator.
        /// </summary>
        public BindingNavigator CreateNew()
        {
            return this;
        }

        /// <summary>
        /// Sets the page and refreshes labels and buttons without calling GetResource, so no data
        /// is loaded here; RecordCount1 should be set first because SetBtnEnabled reads it.
        /// </summary>
        public void BindDataWithPage1(int Index1)
        {
            this.CurrentPage1 = Index1;
            this.SetBtnEnabled();
        }

#region 页码导航工具事件

        /// <summary>
        /// 工具栏按钮事件
        /// 首页按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveFirst_Click(object sender, EventArgs e)
        {
            try
            {//首先停止当前的下载操作

                // Every handler raises the shared DSUtillity.stopDown flag and runs
                // Application.DoEvents so pending window messages are processed before the new
                // page is requested.
                DSUtillity.stopDown = true;
                Application.DoEvents();
                this.CurrentPage1 = 1;
                SetBtnEnabled();
                labCurrentPage.Text = "1";
                // Pages go to GetResource as strings, and every handler passes null as the third
                // argument.
                subjectToolUserControl.GetResource("1", listView,null);
               
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
            }
        }

        /// <summary>
        /// 工具栏按钮事件
        /// 上一页点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MovePrevious_Click(object sender, EventArgs e)
        {
            try
            {
                DSUtillity.stopDown = true;
                Application.DoEvents();

                int currPage = CurrentPage1;

                // This inner catch swallows errors silently, and GetResource is still called
                // afterwards with whatever labCurrentPage holds.
                try
                {
                    // Example: page 3 becomes 2, while page 1 becomes 0 and is raised back to 1
                    // below.
                    int GotoPage = Convert.ToInt32(currPage) - 1;

                    if (GotoPage <= 0)//假设当前是1页，那么上一页默认还是1页
                    {
                        GotoPage = 1;
                    }
                    CurrentPage1 = GotoPage;
                    SetBtnEnabled();
                    if (CurrentPage1 >= 1)
                    {
                        labCurrentPage.Text = this.CurrentPage1.ToString();
                    }
                    else
                    {
                        labCurrentPage.Text = "1";
                    }


                }
                catch (Exception ex)
                {

                }

                // SetBtnEnabled has already written CurrentPage1 into labCurrentPage, so this text
                // is the clamped page.
                subjectToolUserControl.GetResource(labCurrentPage.Text, listView,null);

            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
            }
        }

        /// <summary>
        /// 工具栏按钮事件
        /// 下一页按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveNext_Click(object sender, EventArgs e)
        {
            try
            {
                DSUtillity.stopDown = true;
                Application.DoEvents();

                int CurrentPage = CurrentPage1;

                try
                {
                    // Example with RecordCount1 7: page 4 gives 5, and page 7 gives 8, which is
                    // cut back to 7.
                    int GotoPage = Convert.ToInt32(CurrentPage) + 1;

                    if (GotoPage >= this.RecordCount1)//假设当前是总共20页，那么下一页默认还是20页
                    {
                        GotoPage = this.RecordCount1;
                    }
                    CurrentPage1 = GotoPage;

                    this.SetBtnEnabled();
                    if (CurrentPage1 <= RecordCount1)
                    {
                        labCurrentPage.Text = CurrentPage1.ToString();
                    }
                    else
                    {
                        labCurrentPage.Text = RecordCount1.ToString();
                    }
                   

                }
                catch (Exception ex)
                {

                }


                subjectToolUserControl.GetResource(labCurrentPage.Text,listView,null);
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
            }
        }

        /// <summary>
        /// 工具栏按钮事件
        /// 尾页按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveLast_Click(object sender, EventArgs e)
        {
            try
            {
                DSUtillity.stopDown = true;
                Application.DoEvents();
                // No lower bound: with RecordCount1 at 0 the page becomes 0 and GetResource gets
                // "0", though SetBtnEnabled keeps this button disabled for counts 0 and 1.
                this.CurrentPage1 = this.RecordCount1;
                this.SetBtnEnabled();
                labCurrentPage.Text = this.RecordCount1.ToString();

                subjectToolUserControl.GetResource(this.labCurrentPage.Text, listView, null);
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
            }

        }

        /// <summary>
        /// 1.工具栏按钮事件。2.跳转页面按钮
        /// 每页数据按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gotoButton_Click(object sender, EventArgs e)
        {
            try
            {
                DSUtillity.stopDown = true;
                Application.DoEvents();
                // Example with RecordCount1 12: text "50" is cut to 12, empty text or "0" gives 1,
                // and the box is rewritten to the page actually chosen.
                String GotoBoxText = this.gotoTextBox.Text;
                int GotoPage = CurrentPage1;

                //跳转页码为0或空的时候跳转到首页
                if (string.IsNullOrEmpty(GotoBoxText) || GotoBoxText == "0")
                {
                    GotoPage = 1;

                    this.labCurrentPage.Text = "1";
                }
                else
                {
                    // Text the KeyPress filter lets through can still fail here, such as one with
                    // an underscore or a digit string too long for an int; Convert.ToInt32 then
                    // throws and the outer catch logs it, leaving the page unchanged.
                    GotoPage = Convert.ToInt32(GotoBoxText);

                    if (GotoPage > this.RecordCount1)
                    {
                        GotoPage = RecordCount1;
                    }
                }
                // This call still sees the old page; the call after the assignment is the one that
                // leaves labels and buttons matching GotoPage.
                SetBtnEnabled();
                CurrentPage1 = GotoPage;
                labCurrentPage.Text = CurrentPage1.ToString();
                gotoTextBox.Text = labCurrentPage.Text;

                this.SetBtnEnabled();
    
                subjectToolUserControl.GetResource(this.labCurrentPage.Text, listView,null);
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
            }


        }

        private void gotoTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return triggers the jump; all other keys go through the KeyPress filter.
            if (e.KeyCode == Keys.Return)
                this.gotoButton_Click(null, null);
        }

        private void toolStripTextBox1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Each key press is tested as one character: digits and underscore pass, and every
            // other character is marked handled and dropped.
            string a = "^[0-9_]*$";
            e.Handled = !Regex.IsMatch(e.KeyChar.ToString(), a);
            // The byte cast keeps only the low 8 bits, so backspace and any character whose code
            // ends in 0x08, such as the full-width left parenthesis U+FF08, reach this branch; the
            // inner test keeps that parenthesis blocked and lets backspace and the others through.
            if ((byte)e.KeyChar == 8)
            {
                if (!e.KeyChar.ToString().Equals("（"))
                {
                    e.Handled = false;
                }
            }
        }


#endregion 页码导航工具事件

        #region // 方法封装

        /// <summary>
        /// 所有方法的封装
        /// 设置页码导航工具按钮可用性
        /// </summary>
        public void SetBtnEnabled()
        {


            // Labels are rewritten first: RecordCount1 5 on page 3 shows "3" and "/ 5".
            this.labTotlaPage.Text = "/ " + RecordCount1.ToString();
            labCurrentPage.Text = CurrentPage1.ToString();
            //判断是否为第一页
            if (RecordCount1 == 0 || RecordCount1 == 1)
            {
                // Zero or one page leaves nothing to move to, so all four move buttons are off.
                this.MoveFirst.Enabled = false;
                this.MovePrevious.Enabled = false;
                this.MoveNext.Enabled = false;
                this.MoveLast.Enabled = false;
            }
            else if (CurrentPage1 == 1)
            {
                // On page 1 of several, only forward moves are offered.
                this.MoveFirst.Enabled = false;
                this.MovePrevious.Enabled = false;
                this.MoveNext.Enabled = true;
                this.MoveLast.Enabled = true;
            }
            else if (CurrentPage1 > 1 && CurrentPage1 < RecordCount1)
            {
                // Example: page 3 of 5 enables all four.
                this.MoveFirst.Enabled = true;
                this.MovePrevious.Enabled = true;
                this.MoveNext.Enabled = true;
                this.MoveLast.Enabled = true;

            }
            else if (CurrentPage1 == RecordCount1)
            {
                // On the last page only backward moves remain; a page outside 1..RecordCount1,
                // such as 0 with RecordCount1 above 1, matches no branch and leaves the buttons as
                // they were.
                this.MoveFirst.Enabled = true;
                this.MovePrevious.Enabled = true;
                this.MoveNext.Enabled = false;
                this.MoveLast.Enabled = false;
            }
        }


        #endregion

    }
}
