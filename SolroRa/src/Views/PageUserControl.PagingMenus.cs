/*
 * Handles paging, checkbox, type-selection and context-menu events for a control with two resource
 * lists, listView1 and listView2, and a paging toolbar tied to the second list. The paging and
 * checkbox handlers first raise DSUtillity.stopDown and pump queued messages with
 * Application.DoEvents, then change state and reload through GetResource1/GetResource2 and
 * BindDataWithPage1/BindDataWithPage2. Page state lives in CurrentPage2 and RecordCount2, which
 * these handlers treat as the current and last page numbers. SetBtnEnabled2 copies that state into
 * the toolbar labels and sets which buttons are enabled. Menu items store a mode in the shared
 * addinOrOpen field and then reuse the list double-click handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Threading;
using SolroRa.Utillity;
using SolroRa.Model;
using SolroRa.Views;
using SolroRa.Interface;
using SolroRa.Interfaces;
using ThreadPool = Amib.Threading.SmartThreadPool;
using WorkItem = Amib.Threading.IWorkItemResult<SolroRa.Model.ThumbObjectList>;
using WorkItems = System.Collections.Generic.List<Amib.Threading.IWorkItemResult<SolroRa.Model.ThumbObjectList>>;
namespace SolroRa.Views
{
    public partial class PageUserControl : UserControl
    {
        #region 翻页
        /// <summary>
        /// Jumps to the last page by setting CurrentPage2 to RecordCount2, refreshing the toolbar,
        /// and loading that page, passing the page number to GetResource2 as text.
        /// </summary>
        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            // IsClick blocks re-entry while a page load is running, because DoEvents below can
            // dispatch another click before this one finishes.
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    IsClick = false;
                    CurrentPage2 = RecordCount2; //当前页码赋值
                    SetBtnEnabled2();
                    toolStripLabel2.Text = RecordCount2.ToString();
                    // IsClick is reset on success here, and in the catch below if GetResource2
                    // throws, so later paging clicks still work.
                    GetResource2(toolStripLabel2.Text);              
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    InfoLog.write(ex.Message, true);
                    IsClick = true;
                }
            }
        }

        /// <summary>
        /// Goes to the page typed in toolStripTextBox1, where an empty box or "0" means page 1 and
        /// a number above RecordCount2 is clamped to it; with 7 pages, typing 12 loads page 7.
        /// </summary>
        private void toolStripButton5_Click(object sender, EventArgs e)
        {
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    IsClick = false;
                    string PageIndex = this.toolStripTextBox1.Text;
                    int pageNo = CurrentPage2;
                    if (String.IsNullOrEmpty(PageIndex) || PageIndex == "0")
                    {
                        pageNo = 1;
                        toolStripLabel2.Text = "1";
                    }
                    else
                    {
                        // Convert.ToInt32 throws for a digit string too large for an int, and the
                        // catch below logs it and clears the busy flag.
                        pageNo = Convert.ToInt32(PageIndex);
                        if (pageNo > RecordCount2)
                        {
                            pageNo = RecordCount2;
                        }
                    }
                    // This call still sees the old CurrentPage2, so button states are set again
                    // after the page is stored.
                    SetBtnEnabled2();
                    CurrentPage2 = pageNo; //当前页码赋值
                    toolStripLabel2.Text = CurrentPage2.ToString();
                    // Writes the clamped value back, so a typed 12 shows as 7 in the box.
                    this.toolStripTextBox1.Text = toolStripLabel2.Text;
                    // CurrentPage2 now holds the new page, so this call leaves the labels and
                    // buttons matching the page about to load.
                    SetBtnEnabled2();
                    GetResource2(toolStripLabel2.Text);                   
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    InfoLog.write(ex.Message, true);
                    IsClick = true;
                }
            }
            else
            {
                // A click that arrives while a load is still running does not change the page; it
                // only resets the page label to RecordCount2.
                toolStripLabel2.Text = RecordCount2.ToString();
            }
        }

        private void toolStripTextBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter takes the same path as the go button; the null sender and arguments are
                // harmless because that handler never reads them.
                toolStripButton5_Click(null, null);
            }
        }

        private void toolStripTextBox1_KeyPress_1(object sender, KeyPressEventArgs e)
        {
            // The pattern is tested against the single typed character, so only the digits 0 to 9
            // match.
            String value = "^" + "[0-9]*$";
            e.Handled = !Regex.IsMatch(e.KeyChar.ToString(), value);

            // Key code 8 is Backspace, which the digit test rejects; it is let through here so
            // typed digits can be deleted.
            if ((byte)e.KeyChar == 8)
            {
                if (!e.KeyChar.ToString().Equals("（"))
                {
                    e.Handled = false;
                }
            }
        }

        /// <summary>
        /// Enables buttons by position. With zero or one page, all five are off. On page 1, buttons
        /// 1 and 2 are off. On a middle page, all are on. On the last page, buttons 3 and 4 are off
        /// while 5 stays on. Example: page 3 of 3 enables 1, 2 and 5. If CurrentPage2 is outside
        /// 1..RecordCount2, no branch matches and the buttons keep their previous states.
        /// </summary>
        public void SetBtnEnabled2()
        {
            // A count of 0 is shown as "/ 1", so an empty result still reads as one page.
            toolStripLabel1.Text = "/ " + (RecordCount2 == 0 ? 1 : RecordCount2).ToString();
            toolStripLabel2.Text = CurrentPage2.ToString();
            if (RecordCount2 == 0 || RecordCount2 == 1)
            {
                toolStripButton1.Enabled = false;
                toolStripButton2.Enabled = false;
                toolStripButton3.Enabled = false;
                toolStripButton4.Enabled = false;
                toolStripButton5.Enabled = false;
            }
            else if (CurrentPage2 == 1)
            {
                toolStripButton1.Enabled = false;
                toolStripButton2.Enabled = false;
                toolStripButton3.Enabled = true;
                toolStripButton4.Enabled = true;
                toolStripButton5.Enabled = true;
            }
            else if (CurrentPage2 > 1 && CurrentPage2 < RecordCount2)
            {
                toolStripButton1.Enabled = true;
                toolStripButton2.Enabled = true;
                toolStripButton3.Enabled = true;
                toolStripButton4.Enabled = true;
                toolStripButton5.Enabled = true;
            }
            else if (CurrentPage2 == RecordCount2)
            {
                toolStripButton1.Enabled = true;
                toolStripButton2.Enabled = true;
                toolStripButton3.Enabled = false;
                toolStripButton4.Enabled = false;
                toolStripButton5.Enabled = true;
            }
        }

        private void PageUserControl_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the progress bar 75 pixels narrower than the control at every resize.
            this.toolStripProgressBar1.Width = this.Width - 75;
        }

        private void textBox2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter in textBox2 acts like clicking button2, with null sender and arguments.
                button2_Click(null, null);
            }
        }

        #endregion

        #region 查看父节点资源

        #region 父节点

        /// <summary>
        /// Switches _includeSubNode1 between "1" and "0" to match the checkbox, then reloads the
        /// first list from page 1.
        /// </summary>
        private void checkBox1_Click(object sender, EventArgs e)
        {
            DSUtillity.stopDown = true;
            Application.DoEvents();
            if (checkBox1.Checked)
            {
                _includeSubNode1 = "1";
            }
            else
            {
                _includeSubNode1 = "0";
            }
            GetResource1("1");       //为底部翻页控件赋值
            BindDataWithPage1(1);
        }

        // 子节点
        private void checkBox2_Click(object sender, EventArgs e)
        {
            // Unlike the first checkbox, this one passes the page number currently shown in
            // toolStripLabel2 to GetResource2, then binds page 1 of the second list.
            DSUtillity.stopDown = true;
            Application.DoEvents();
            if (checkBox2.Checked)
            {
                _includeSubNode2 = "1";
            }
            else
            {
                _includeSubNode2 = "0";
            }
            GetResource2(toolStripLabel2.Text);
            BindDataWithPage2(1);
        }
        #endregion

        #endregion

        #region 选卡和资源类型绑定

        /// <summary>
        /// Stores in usingtype1 the first UsingType whose app_type_name equals the selected text;
        /// if none matches, usingtype1 keeps its previous value.
        /// </summary>
        private void comboBox8_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox com = (ComboBox)sender;
            string type = com.SelectedItem.ToString();
            foreach (UsingType u in Usings)
            {
                if (u.app_type_name == type)
                {
                    usingtype1 = u;
                    break;
                }
            }
            // The first list is reloaded from page 1 only when it already shows items, so changing
            // the type before any load does not fetch anything.
            if (listView1.Items.Count > 0)
            {
                GetResource1("1");
                BindDataWithPage1(1);
            }
        }

        private void comboBox9_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox com = (ComboBox)sender;
            string type = com.SelectedItem.ToString();
            // Same lookup as comboBox8 but for usingtype2, and it reloads the second list only
            // when it already has items.
            foreach (UsingType u in Usings)
            {
                if (u.app_type_name == type)
                {
                    usingtype2 = u;
                    break;
                }
            }
            if (listView2.Items.Count > 0)
            {
                GetResource2(toolStripLabel2.Text);
                BindDataWithPage2(1);
            }
        }
        #endregion

        #region 号码段上右键菜单
        /// <summary>
        /// The menu opens only when the focused item exists and has text other than the placeholder
        /// compared here; that item is then selected. Otherwise focus moves to this control and the
        /// opening is cancelled.
        /// </summary>
        private void Right_Opening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip contextMenuStrip = sender as ContextMenuStrip;
            ListView listView = contextMenuStrip.SourceControl as ListView;
            if (listView.FocusedItem != null && !String.IsNullOrEmpty(listView.FocusedItem.Text)
                && !listView.FocusedItem.Text.Equals("没有资源信息"))
            {
                listView.FocusedItem.Selected = true;
            }
            else
            {
                this.Focus();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Only a left-button release acts; right and other buttons do nothing. The sender is
        /// ignored and listView1 is always used.
        /// </summary>
        private void 打开文件夹_Click(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;

            if (e.Button == MouseButtons.Left)
            {
                ListView listView = listView1;

                // addinOrOpen is set before the call so the mode is already in place when
                // listView2_MouseDoubleClick runs; the null event arguments go through unchanged.
                addinOrOpen = OpenOrAddin.open;
                listView2_MouseDoubleClick(listView, null);
            }
        }
        private void 插入到文档_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            if (e.Button == MouseButtons.Left)
            {
                ListView listView = listView1;

                // Same path as the open item, but with the addin mode stored first.
                addinOrOpen = OpenOrAddin.addin;
                listView2_MouseDoubleClick(listView, null);
            }
        }
        #endregion

        #region 号码段下右键菜单
        /// <summary>
        /// Applies the same focused-item and placeholder check as Right_Opening to the menu of the
        /// lower list.
        /// </summary>
        private void Right_Opening2(object sender, CancelEventArgs e)
        {
            ContextMenuStrip contextMenuStrip = sender as ContextMenuStrip;
            ListView listView = contextMenuStrip.SourceControl as ListView;
            if (listView.FocusedItem != null && !String.IsNullOrEmpty(listView.FocusedItem.Text)
                && !listView.FocusedItem.Text.Equals("没有资源信息"))
            {
                listView.FocusedItem.Selected = true;
            }
            else
            {
                this.Focus();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Lower-list open item: always uses listView2 and routes to listView2_MouseDoubleClick2
        /// instead of the upper list's handler.
        /// </summary>
        private void 打开文件夹_Click2(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            if (e.Button == MouseButtons.Left)
            {
                ListView listView = listView2;

                addinOrOpen = OpenOrAddin.open;
                listView2_MouseDoubleClick2(listView, null);
            }
        }

        private void 插入到文档_MouseUp2(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            if (e.Button == MouseButtons.Left)
            {
                ListView listView = listView2;

                // Stores the addin mode before handing listView2 to listView2_MouseDoubleClick2,
                // mirroring the upper list's insert item.
                addinOrOpen = OpenOrAddin.addin;
                listView2_MouseDoubleClick2(listView, null);
            }
        }
        #endregion

        #region 定义委托 事件（为多线程执行方法组做参数用）

        /// <summary>
        /// 在控制台输出调试信息的委托
        /// </summary>
        /// <param name="msg"></param>
        public delegate void DsShowMsg(string msg);

        /// <summary>
        /// 修改PictureBox和进度条的委托
        /// </summary>
        /// <param name="thumbObjectList">缩略图对象列表</param>
        public delegate void ChangeAllPicAndPro(ThumbObjectList thumbObjectList);
        /// <summary>
        /// 修改进度条上显示的文字
        /// </summary>
        /// <param name="prog">ToolStripProgressBar 进度条控件</param>
        /// <param name="style">ToolStripProgressBar 上样式文字</param>
        public delegate void ChangeProStyle(ToolStripProgressBar prog, string style);
        /// <summary>
        /// 修改进度条上加载的值
        /// </summary>
        /// <param name="prog">ToolStripProgressBar 进度条控件</param>
        /// <param name="maxValue">进度条的最大值</param>
        /// <param name="currentValue">当前加载进度值</param>
        public delegate void ChangePro(int maxValue, int currentValue, ToolStripProgressBar prog);

        /// <summary>
        /// 控件搜索方法（获取所有控件）
        /// </summary>
        /// <param name="subject"></param>
        /// <returns></returns>
        public delegate bool DeleInitPage(string subject);
        /// <summary>
        /// 改变控件方法
        /// </summary>
        public delegate void ChangeControl();
        /// <summary>
        /// 插入文档事件
        /// </summary>
        /// <param name="localPath"></param>
        public delegate void InsertFileToLocal(string localPath, string resource_format, string resource_id_char = "", string file_id = "", string material_type = "", string resource_title = "");

        /// <summary>
        /// Takes a file id, format, creation time, target progress bar and a bool flag, plus URL,
        /// title, resource id and material type strings, and returns nothing.
        /// </summary>
        private delegate void AddToOffice(string file_id, string resource_format, string create_time, ToolStripProgressBar prog, bool resFlag, string for_urlencoder_url, string tital, string resource_id_char, string material_type);

        // 列表缩略图委托事件
        public delegate void GetThumbnail(ThumbObjectList thumbList);

        /// <summary>
        /// Returns a bool for a filter, a path and a title string.
        /// </summary>
        private delegate bool FileDialogDelFun(string fileter, string path, string title);
        #endregion

        /// <summary>
        /// Takes a single path string and returns nothing.
        /// </summary>
        private delegate void ShowMsg(string path);
    }

}
