/*
 * Handles the paging toolbar for the second resource list, plus filter, context-menu, resize and
 * dispose events of the page control. Each paging handler runs only while IsClick is true. It sets
 * DSUtillity.stopDown, pumps pending messages, works out a page number into CurrentPage2,
 * refreshes the button states with SetBtnEnabled2, writes the page into toolStripLabel2 and loads
 * it with GetResource2, which takes the label text as its page argument. The checkbox and combo
 * handlers change filter fields (_includeSubNode1/2, usingtype1/2) and reload the matching list.
 * The context-menu handlers act on the focused list item, set addinOrOpen, and hand off to the
 * list double-click handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using AlvaVo.Interface;
using AlvaVo.Utillity;
using AlvaVo.Interfaces;
using AlvaVo.Properties;
namespace AlvaVo.Views
{
    public partial class PageUserControl : UserControl
    {
        /// <summary>
        /// First-page button: forces CurrentPage2 to 1 and loads that page, passing the label text
        /// "1" to GetResource2 as the page argument.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            if (IsClick)
            {
                try
                {
                    // Setting stopDown and pumping pending messages happens before IsClick is
                    // cleared and before a new page is requested, so the stop flag is in place
                    // before the next load.
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    // IsClick stays false until GetResource2 returns, so paging clicks handled
                    // during the load fall outside the guard and are ignored.
                    IsClick = false;
                    CurrentPage2 = 1;
                    SetBtnEnabled2();
                    toolStripLabel2.Text = "1";
                    GetResource2(toolStripLabel2.Text);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    // Restores the guard on failure so the toolbar keeps responding; without it a
                    // thrown load would leave every paging handler ignoring clicks.
                    IsClick = true;
                    InfoLog.write(ex.Message, true);
                }

            }
        }

        /// <summary>
        /// Previous-page button: steps CurrentPage2 down by one, clamped at 1. For example, page 1
        /// gives 0, which becomes 1, so the first page is simply reloaded.
        /// </summary>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    IsClick = false;
                    int CurPage = CurrentPage2;
                    // Exceptions while computing the new page are swallowed here, so GetResource2
                    // still runs with whatever text the label holds.
                    try
                    {
                        int Pages = Convert.ToInt32(CurPage) - 1;
                        if (Pages <= 0)
                            Pages = 1;
                        CurrentPage2 = Pages;
                        SetBtnEnabled2();
                        // After the clamp above this test always holds, so the label takes
                        // CurrentPage2; SetBtnEnabled2 has already written the same value.
                        if (CurrentPage2 >= 1)
                        {
                            toolStripLabel2.Text = CurrentPage2.ToString();
                        }
                        else
                        {
                            toolStripLabel2.Text = "1";
                        }

                    }
                    catch (Exception)
                    {
                    }
                    GetResource2(toolStripLabel2.Text);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    IsClick = true;
                    InfoLog.write(ex.Message, true);
                }

            }
        }

        /// <summary>
        /// Next-page button: steps up by one, clamped at RecordCount2, which this code treats as
        /// the last page number. With CurrentPage2 5 and RecordCount2 5, the result 6 is cut back
        /// to 5.
        /// </summary>
        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    IsClick = false;
                    int CurPage = CurrentPage2;
                    try
                    {
                        int Pages = Convert.ToInt32(CurPage) + 1;
                        if (Pages >= RecordCount2)
                            Pages = RecordCount2;
                        CurrentPage2 = Pages;
                        SetBtnEnabled2();
                        if (CurrentPage2 <= RecordCount2)
                        {
                            toolStripLabel2.Text = CurrentPage2.ToString();
                        }
                        else
                        {
                            toolStripLabel2.Text = RecordCount2.ToString();
                        }

                    }
                    catch (Exception)
                    {
                    }
                    GetResource2(toolStripLabel2.Text);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    IsClick = true;
                    InfoLog.write(ex.Message, true);
                }

            }
        }

        /// <summary>
        /// Last-page button: jumps straight to page RecordCount2 and loads it.
        /// </summary>
        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            if (IsClick)
            {
                try
                {
                    DSUtillity.stopDown = true;
                    Application.DoEvents();
                    IsClick = false;
                    CurrentPage2 = RecordCount2;
                    SetBtnEnabled2();
                    toolStripLabel2.Text = RecordCount2.ToString();
                    GetResource2(toolStripLabel2.Text);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    IsClick = true;
                    InfoLog.write(ex.Message, true);
                }

            }
        }

        /// <summary>
        /// Jump button: reads the target page from toolStripTextBox1; pressing Enter in that box
        /// also reaches this handler.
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
                    string number = toolStripTextBox1.Text;
                    int CurrentPage = CurrentPage2;
                    // Empty text or "0" means page 1. Other text is parsed, and a value above
                    // RecordCount2 is capped, e.g. "12" with RecordCount2 8 gives 8. Text that is
                    // not a number or overflows int makes Convert.ToInt32 throw, and the outer
                    // catch logs it after restoring IsClick.
                    if (string.IsNullOrEmpty(number) || number == "0")
                    {
                        CurrentPage = 1;
                        toolStripLabel2.Text = "1";
                    }
                    else
                    {
                        CurrentPage = Convert.ToInt32(number);
                        if (CurrentPage > RecordCount2) CurrentPage = RecordCount2;
                    }
                    // SetBtnEnabled2 runs here with the old CurrentPage2 and again after the
                    // update below; only the second call reflects the new page, and the label is
                    // rewritten from CurrentPage2 before it.
                    SetBtnEnabled2();
                    CurrentPage2 = CurrentPage;
                    toolStripLabel2.Text = CurrentPage2.ToString();
                    // Echoes the clamped page back into the text box, so an over-large entry shows
                    // the page actually loaded.
                    toolStripTextBox1.Text = toolStripLabel2.Text;
                    SetBtnEnabled2();
                    GetResource2(toolStripLabel2.Text);
                    IsClick = true;
                }
                catch (Exception ex)
                {
                    IsClick = true;
                    InfoLog.write(ex.Message, true);
                }
            }
            else
            {
                // When a load is already in progress the jump is not processed; the label is set
                // to RecordCount2 instead.
                toolStripLabel2.Text = RecordCount2.ToString();
            }
        }

        private void toolStripTextBox1_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the page box acts like the jump button; null sender and event arguments are
            // passed.
            if (e.KeyCode == Keys.Return)
            {
                toolStripButton5_Click(null, null);
            }
        }

        /// <summary>
        /// Digit filter: each typed character is tested alone against the pattern, and a non-match
        /// is marked handled so the text box drops it.
        /// </summary>
        private void toolStripTextBox1_KeyPress_1(object sender, KeyPressEventArgs e)
        {
            string pattern = "^[0-9]*$";
            e.Handled = !System.Text.RegularExpressions.Regex.IsMatch(e.KeyChar.ToString(), pattern);
            // Backspace (character code 8) fails the digit pattern, so it is let through again
            // here to keep the box editable.
            if ((byte)e.KeyChar == 8)
            {
                if (!e.KeyChar.ToString().Equals("（"))
                {
                    e.Handled = false;
                }
            }
        }

        /// <summary>
        /// 设置第二个上一页、下一页等按钮的enable属性
        /// </summary>
        public void SetBtnEnabled2()
        {
            // The total label reads "/ N"; a RecordCount2 of 0 is shown as 1, so an empty result
            // still reads "/ 1".
            toolStripLabel1.Text = "/ " + (RecordCount2 == 0 ? 1 : RecordCount2).ToString();
            toolStripLabel2.Text = CurrentPage2.ToString();
            // With zero or one page, all five buttons, including the jump button, are disabled.
            if (RecordCount2 == 0 || RecordCount2 == 1)
            {
                toolStripButton1.Enabled = false;
                toolStripButton2.Enabled = false;
                toolStripButton3.Enabled = false;
                toolStripButton4.Enabled = false;
                toolStripButton5.Enabled = false;
            }
            else
            {
                // Otherwise the state follows the position. On page 1, first and previous are off;
                // between the ends, all are on; on the last page, next and last are off. A
                // CurrentPage2 below 1 or above RecordCount2 matches no branch and leaves the
                // buttons as they were.
                if (CurrentPage2 == 1)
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
        }

        private void PageUserControl_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the progress bar 75 pixels narrower than the control as it resizes.
            toolStripProgressBar1.Width = this.Width - 75;
        }

        private void textBox2_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in textBox2 runs button2_Click with null arguments.
            if (e.KeyCode == Keys.Return)
            {
                button2_Click(null, null);
            }
        }

        /// <summary>
        /// Toggles whether sub nodes are included for the first list ("1" or "0"), stops any
        /// running download, then fetches and binds from page 1.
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
            GetResource1("1");
            BindDataWithPage1(1);
        }

        private void checkBox2_Click(object sender, EventArgs e)
        {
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
            // The second list is fetched with the page shown in toolStripLabel2, then bound from
            // page 1.
            GetResource2(toolStripLabel2.Text);
            BindDataWithPage2(1);
        }

        private void comboBox8_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected text is matched against app_type_name of each entry in Usings, and the
            // first match becomes usingtype1. With no match, usingtype1 keeps its earlier value.
            var sub = (ComboBox)sender;
            var str = sub.SelectedItem.ToString();

            foreach (UsingType item in Usings)
            {
                if (item.app_type_name == str)
                {
                    usingtype1 = item;
                    break;
                }
            }
            // Reloads only when the list already shows items, so changing the type before any
            // results exist does not trigger a fetch.
            if (listView1.Items.Count > 0)
            {
                GetResource1("1");
                BindDataWithPage1(1);
            }
        }

        /// <summary>
        /// Same lookup and conditional reload as comboBox8, but for usingtype2 and the second list
        /// at the label's current page.
        /// </summary>
        private void comboBox9_SelectedIndexChanged(object sender, EventArgs e)
        {
            var sub = (ComboBox)sender;
            var str = sub.SelectedItem.ToString();

            foreach (UsingType item in Usings)
            {
                if (item.app_type_name == str)
                {
                    usingtype2 = item;
                    break;
                }
            }
            if (listView2.Items.Count > 0)
            {
                GetResource2(toolStripLabel2.Text);
                BindDataWithPage2(1);
            }
        }

        /// <summary>
        /// Runs before the first list's context menu opens. If an item with real text has focus, it
        /// is selected so the menu actions apply to it. A missing item, empty text or the fixed
        /// placeholder text cancels the menu and moves focus back to the control.
        /// </summary>
        private void Right_Opening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip cms = sender as ContextMenuStrip;
            ListView clickListView = cms.SourceControl as ListView;
            if (clickListView.FocusedItem != null &&
                !string.IsNullOrEmpty(clickListView.FocusedItem.Text) &&
                !(clickListView.FocusedItem.Text.Equals("没有资源信息")))
            {
                clickListView.FocusedItem.Selected = true;
            }
            else
            {
                this.Focus();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Open action: the right button is ignored. The left button sets addinOrOpen to open and
        /// hands off to listView2_MouseDoubleClick with listView1 as sender and no event args. The
        /// mode must be set first because the same handler serves both menu items.
        /// </summary>
        private void 打开文件夹_Click(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            if (e.Button == MouseButtons.Left)
            {
                addinOrOpen = OpenOrAddin.open;
                listView2_MouseDoubleClick(listView1, null);
            }
        }

        /// <summary>
        /// Same hand-off, with addinOrOpen set to addin before the call.
        /// </summary>
        private void 插入到文档_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                addinOrOpen = OpenOrAddin.addin;
                listView2_MouseDoubleClick(listView1, null);
            }
        }

        /// <summary>
        /// Same check as Right_Opening, attached to the second list's menu.
        /// </summary>
        private void Right_Opening2(object sender, CancelEventArgs e)
        {
            ContextMenuStrip cms = sender as ContextMenuStrip;
            ListView clickListView = cms.SourceControl as ListView;
            if (clickListView.FocusedItem != null &&
                !string.IsNullOrEmpty(clickListView.FocusedItem.Text) &&
                !(clickListView.FocusedItem.Text.Equals("没有资源信息")))
            {
                clickListView.FocusedItem.Selected = true;
            }
            else
            {
                this.Focus();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Second-list counterpart: routes to listView2_MouseDoubleClick2 with listView2 as sender
        /// after setting the mode.
        /// </summary>
        private void 打开文件夹_Click2(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            if (e.Button == MouseButtons.Left)
            {
                addinOrOpen = OpenOrAddin.open;
                listView2_MouseDoubleClick2(listView2, null);
            }
        }

        private void 插入到文档_MouseUp2(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                addinOrOpen = OpenOrAddin.addin;
                listView2_MouseDoubleClick2(listView2, null);
            }
        }

        /// <summary>
        /// Designer components are released only on an explicit dispose, while the base class
        /// dispose always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
