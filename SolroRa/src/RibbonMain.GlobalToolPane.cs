/*
 * Refills or discards an Office custom task pane for the ribbon, and reacts when a pane is hidden.
 * GlobalgetToolPane takes a type string and an optional pane. With no pane it hands off to
 * getToolPane. Otherwise it either removes the pane or empties its BaseUserControl host, docks one
 * new view chosen by the type string, and keeps the pane in myTaskPane. Each view is also stored
 * in its own field, such as subjectControl or QuesControl, so a given type string always fills the
 * same field. myTaskPane_VisibleChanged acts only when its sender pane is no longer visible: it
 * may call UnHook on ThisAddIn.hook and it unchecks lastBtn.
 */
namespace SolroRa
{
    using SolroRa.Interfaces;
    using SolroRa.Utillity;
    using SolroRa.Views;
    using Microsoft.Office.Interop.Word;
    using Microsoft.Office.Tools;
    using Microsoft.Office.Tools.Ribbon;
    using System;
    using System.Windows.Forms;

    public partial class RibbonMain : RibbonBase
    {
        /// <summary>
        /// Only the hide direction is handled; when the pane is visible after the change, the
        /// method returns without doing anything.
        /// </summary>
        private void myTaskPane_VisibleChanged(object sender, EventArgs e)
        {
            // The sender is the pane whose Visible property changed, so the title and visibility
            // read below belong to that pane, which need not be the one held in myTaskPane.
            CustomTaskPane ctp = sender as CustomTaskPane;
            if (!ctp.Visible)// 关闭面板，关闭钩子
            {
                // Both tests must pass before UnHook is called: a pane with any other title, or a
                // null hook, skips it. string.Equals here is ordinal and case-sensitive.
                if (ctp.Title.Equals(ThisAddIn._label_text) && ThisAddIn.hook != null)
                {
                    // 是课件助手面板，关闭钩子程序的运行
                    ThisAddIn.hook.UnHook();
                }
                // lastBtn is unchecked for any hidden pane, whatever its title, so the button no
                // longer shows as checked once a pane closes; a null lastBtn is skipped.
                if (lastBtn != null)
                {
                    lastBtn.Checked = false;
                }
            }
        }

        /// <summary>
        /// 获取配置项面板
        /// </summary>
        public void GlobalgetToolPane(string typestr = "gongju", string tempXkName = "", CustomTaskPane taskPane=null)
        {
            // typestr maps to one view each: gongju to SubjectToolUserControl, gongjucache to
            // SubjectToolUserControlCache, ziyuanku to PageUserControl, Mygongzuoshi to
            // MyWorkSpace, shiti to MainUserControl, shitiku to QuestionUserControl, shijuanku to
            // CloudPaperUserControl and beikeku to PrepareUserControl. The outer try turns any
            // exception that escapes into a message box. That includes one from getToolPane or one
            // thrown inside a catch block below.
            try
            {
                // This local starts as a fresh control that is never added to a pane. Each matched
                // branch replaces it with the pane's own control, so only the fall-through
                // branches still see this instance.
                BaseUserControl userControl = new BaseUserControl();
                // Without a pane argument, the pane for the active window is found or made.
                if (taskPane == null)
                {
                    // tempXkName is only read on this path; the pane-refilling code below ignores
                    // it.
                    getToolPane(typestr, tempXkName);
                    return;
                }
                // Cleared before any branch, so on return myTaskPane is non-null only when the
                // given pane was kept and filled. Every removal path, including both catch blocks,
                // leaves it null.
                myTaskPane = null;
                // In Word, a pane that is hidden or has no window is removed, and a visible pane
                // is refilled and shown. In the other branch, only a visible pane whose control
                // carries a Tag is refilled.
                if (Globals.ThisAddIn.Owner == 0) //   如果是WORD下运行
                {
                    // The pane count is logged before this call removes anything.
                    InfoLog.write("Word下运行", true);
                    InfoLog.write("Globals.ThisAddIn.CustomTaskPanes.Count:" + Globals.ThisAddIn.CustomTaskPanes.Count, true);
                    try
                    {
                        // A hidden pane, or one that has lost its window, is stale. Its child
                        // controls are disposed before the pane is removed from the collection.
                        if (!taskPane.Visible || (taskPane.Window == null))
                        {
                            // Children are disposed only when the host is a BaseUserControl with
                            // at least one child. A pane with any other control is removed with
                            // that control left untouched.
                            if (((taskPane.Control is BaseUserControl) && (taskPane.Control.Controls.Count > 0)))
                            {
                                foreach (Control ctr in taskPane.Control.Controls)
                                {
                                    ctr.Dispose();
                                }
                                taskPane.Control.Controls.Clear();
                            }
                            // Remove is reached for every stale pane, whether or not it had
                            // children to dispose.
                            Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
                        }
                        else
                        {
                            // Stored before the type test; if typestr matches none of the names,
                            // the last else branch resets it to null.
                            myTaskPane = taskPane;
                            // Each branch needs a BaseUserControl host and an exact,
                            // case-sensitive match of typestr. Branches are tested in order and
                            // the first match wins, so typestr "Gongju" matches none and the pane
                            // is removed.
                            if ((taskPane.Control is BaseUserControl) && typestr.Equals("gongju"))
                            {
                                userControl = (BaseUserControl)(taskPane.Control);
                                // Only the gongju and gongjucache branches set the static
                                // threadflag; the other views leave it as it was.
                                RibbonMain.threadflag = true;
                                // The old view is disposed and detached before the new one is
                                // added. After Clear the host has no children, so after the Add
                                // below it holds exactly one view, docked to fill it.
                                if (userControl.Controls.Count > 0)
                                {
                                    foreach (Control ct_trl in userControl.Controls)
                                    {
                                        ct_trl.Dispose();
                                    }
                                    userControl.Controls.Clear();
                                }
                                // ChangeXmlTreeMsg(..., false) runs only when the tree already has
                                // a Mode that differs from "gongju"; a null Mode skips it. For
                                // example, a Mode of "gongjucache" triggers the call and a Mode of
                                // "gongju" does not.
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                // A new view is built on every call, even when the host already
                                // showed the same type; nothing from the previous instance is
                                // reused.
                                subjectControl = new SubjectToolUserControl();
                                userControl.Controls.Add(subjectControl);
                                subjectControl.Dock = DockStyle.Fill;
                                // myTaskPane is the same object as taskPane here. 360 is the width
                                // for every view except the shitiku view, which uses 400.
                                myTaskPane.Width = 360;
                                // Keeps the pane shown. The VisibleChanged handler only acts
                                // when a pane is hidden, so this does not stop the hook or
                                // uncheck the button.
                                taskPane.Visible = true;
                            }
                            else if ((taskPane.Control is BaseUserControl) && (typestr.Equals("gongjucache")))
                            {
                                userControl = (BaseUserControl)(taskPane.Control);
                                RibbonMain.threadflag = true;
                                if (userControl.Controls.Count > 0)
                                {
                                    foreach (Control ct_trl in userControl.Controls)
                                    {
                                        ct_trl.Dispose();
                                    }
                                    userControl.Controls.Clear();
                                }
                                // Unlike the gongju branch, this one compares Mode with
                                // "gongjucache", so a Mode of "gongju" does trigger the call here.
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongjucache"))
                                {
                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                // The cache view goes into its own field, subjectControlCache, so
                                // subjectControl keeps whatever reference it held before.
                                subjectControlCache = new SubjectToolUserControlCache();
                                userControl.Controls.Add(subjectControlCache);
                                subjectControlCache.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                            }
                            else if ((taskPane.Control is BaseUserControl) && typestr.Equals("ziyuanku"))
                            {
                                userControl = (BaseUserControl)(taskPane.Control);
                                if (userControl.Controls.Count > 0)
                                {
                                    foreach (Control ct_trl in userControl.Controls)
                                    {
                                        ct_trl.Dispose();
                                    }
                                    userControl.Controls.Clear();
                                }
                                // From here on, every branch compares Mode with "gongju", not with
                                // its own type string. For these views a Mode of "gongjucache"
                                // triggers the call and "gongju" does not.
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                // This view and the MyWorkSpace, QuestionUserControl,
                                // CloudPaperUserControl and PrepareUserControl views below all get
                                // the constant 1; MainUserControl and the two subject-tool views
                                // take no argument.
                                RuserControl = new PageUserControl(1);
                                userControl.Controls.Add(RuserControl);
                                RuserControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                            }
                            else if ((taskPane.Control is BaseUserControl) && typestr.Equals("Mygongzuoshi"))
                            {
                                userControl = (BaseUserControl)(taskPane.Control);
                                if (userControl.Controls.Count > 0)
                                {
                                    foreach (Control ct_trl in userControl.Controls)
                                    {
                                        ct_trl.Dispose();
                                    }
                                    userControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                MyWorkControl = new MyWorkSpace(1);
                                userControl.Controls.Add(MyWorkControl);
                                MyWorkControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                            }
                            else if ((taskPane.Control is BaseUserControl) && typestr.Equals("shiti"))
                            {
                                userControl = (BaseUserControl)(taskPane.Control);

                                if (userControl.Controls.Count > 0)
                                {
                                    foreach (Control ct_trl in userControl.Controls)
                                    {
                                        ct_trl.Dispose();
                                    }
                                    userControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                MainControl = new MainUserControl();
                                userControl.Controls.Add(MainControl);
                                MainControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                            }
                            else if ((taskPane.Control is BaseUserControl) && typestr.Equals("shitiku"))
                            {
                                userControl = (BaseUserControl)(taskPane.Control);

                                if (userControl.Controls.Count > 0)
                                {
                                    foreach (Control ct_trl in userControl.Controls)
                                    {
                                        ct_trl.Dispose();
                                    }
                                    userControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                QuesControl = new QuestionUserControl(1);
                                userControl.Controls.Add(QuesControl);
                                QuesControl.Dock = DockStyle.Fill;
                                // This is the only branch that widens the pane to 400 instead of
                                // 360.
                                myTaskPane.Width = 400;
                                taskPane.Visible = true;
                            }
                            else if ((taskPane.Control is BaseUserControl) && typestr.Equals("shijuanku"))
                            {
                                userControl = (BaseUserControl)(taskPane.Control);
                                if (userControl.Controls.Count > 0)
                                {
                                    foreach (Control ct_trl in userControl.Controls)
                                    {
                                        ct_trl.Dispose();
                                    }
                                    userControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                CloudPaperControl = new CloudPaperUserControl(1);
                                userControl.Controls.Add(CloudPaperControl);
                                CloudPaperControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                            }
                            else if ((taskPane.Control is BaseUserControl) && typestr.Equals("beikeku"))
                            {
                                userControl = (BaseUserControl)(taskPane.Control);
                                if (userControl.Controls.Count > 0)
                                {
                                    foreach (Control ct_trl in userControl.Controls)
                                    {
                                        ct_trl.Dispose();
                                    }
                                    userControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                PrepareControl = new PrepareUserControl(1);
                                userControl.Controls.Add(PrepareControl);
                                PrepareControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                            }
                            else// 如果不是指定面板，则移除
                            {
                                Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
                                myTaskPane = null;
                                userControl.Enabled = true;
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("解析taskpane面板异常：" + ex, true);
                        Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
                        myTaskPane = null;
                        InfoLog.write("解析taskpane面板异常，移除了当前面板，并且 myTaskPane = null", true);
                    }
                }
                else
                {
                    // This branch repeats the Word branch's type mapping, widths and Mode tests;
                    // only the keep-or-remove test before them differs.
                    try
                    {
                        // Outside Word the test is stricter: only a visible pane with a control
                        // that has a Tag is reused. A hidden pane, or one without a control or a
                        // Tag, is emptied and removed in the else branch below.
                        if (taskPane.Visible && taskPane.Control != null && taskPane.Control.Tag != null)
                        {
                            // As in the Word branch, the pane is stored first, and the final else
                            // undoes this when typestr matches nothing.
                            myTaskPane = taskPane;
                            if ((taskPane.Control is BaseUserControl) && typestr.Equals("gongju"))
                            {
                                userControl = (BaseUserControl)(taskPane.Control);
                                RibbonMain.threadflag = true;
                                if (userControl.Controls.Count > 0)
                                {
                                    foreach (Control ct_trl in userControl.Controls)
                                    {
                                        ct_trl.Dispose();
                                    }
                                    userControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                subjectControl = new SubjectToolUserControl();
                                userControl.Controls.Add(subjectControl);
                                subjectControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                            }
                            else if ((taskPane.Control is BaseUserControl) && (typestr.Equals("gongjucache")))
                            {
                                userControl = (BaseUserControl)(taskPane.Control);
                                RibbonMain.threadflag = true;
                                if (userControl.Controls.Count > 0)
                                {
                                    foreach (Control ct_trl in userControl.Controls)
                                    {
                                        ct_trl.Dispose();
                                    }
                                    userControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongjucache"))
                                {
                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                subjectControlCache = new SubjectToolUserControlCache();
                                userControl.Controls.Add(subjectControlCache);
                                subjectControlCache.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                            }
                            else if ((taskPane.Control is BaseUserControl) && typestr.Equals("ziyuanku"))
                            {
                                userControl = (BaseUserControl)(taskPane.Control);
                                if (userControl.Controls.Count > 0)
                                {
                                    foreach (Control ct_trl in userControl.Controls)
                                    {
                                        ct_trl.Dispose();
                                    }
                                    userControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                RuserControl = new PageUserControl(1);
                                userControl.Controls.Add(RuserControl);
                                RuserControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                            }
                            else if ((taskPane.Control is BaseUserControl) && typestr.Equals("Mygongzuoshi"))
                            {
                                userControl = (BaseUserControl)(taskPane.Control);
                                if (userControl.Controls.Count > 0)
                                {
                                    foreach (Control ct_trl in userControl.Controls)
                                    {
                                        ct_trl.Dispose();
                                    }
                                    userControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                MyWorkControl = new MyWorkSpace(1);
                                userControl.Controls.Add(MyWorkControl);
                                MyWorkControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                            }
                            else if ((taskPane.Control is BaseUserControl) && typestr.Equals("shiti"))
                            {
                                userControl = (BaseUserControl)(taskPane.Control);

                                if (userControl.Controls.Count > 0)
                                {
                                    foreach (Control ct_trl in userControl.Controls)
                                    {
                                        ct_trl.Dispose();
                                    }
                                    userControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                MainControl = new MainUserControl();
                                userControl.Controls.Add(MainControl);
                                MainControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                            }
                            else if ((taskPane.Control is BaseUserControl) && typestr.Equals("shitiku"))
                            {
                                userControl = (BaseUserControl)(taskPane.Control);
                                if (userControl.Controls.Count > 0)
                                {
                                    foreach (Control ct_trl in userControl.Controls)
                                    {
                                        ct_trl.Dispose();
                                    }
                                    userControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                QuesControl = new QuestionUserControl(1);
                                userControl.Controls.Add(QuesControl);
                                QuesControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 400;
                                taskPane.Visible = true;
                            }
                            else if ((taskPane.Control is BaseUserControl) && typestr.Equals("shijuanku"))
                            {
                                userControl = (BaseUserControl)(taskPane.Control);

                                if (userControl.Controls.Count > 0)
                                {
                                    foreach (Control ct_trl in userControl.Controls)
                                    {
                                        ct_trl.Dispose();
                                    }
                                    userControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                CloudPaperControl = new CloudPaperUserControl(1);
                                userControl.Controls.Add(CloudPaperControl);
                                CloudPaperControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                            }
                            else if ((taskPane.Control is BaseUserControl) && typestr.Equals("beikeku"))
                            {
                                userControl = (BaseUserControl)(taskPane.Control);

                                if (userControl.Controls.Count > 0)
                                {
                                    foreach (Control ct_trl in userControl.Controls)
                                    {
                                        ct_trl.Dispose();
                                    }
                                    userControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                PrepareControl = new PrepareUserControl(1);
                                userControl.Controls.Add(PrepareControl);
                                PrepareControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                            }
                            else// 如果不是指定面板，则移除
                            {
                                Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
                                myTaskPane = null;
                                userControl.Enabled = true;
                            }
                        }
                        else
                        {
                            // This covers a hidden pane, a pane with a null control, or a control
                            // with a null Tag. For a null control the is test is false and
                            // short-circuits, so the pane is removed without reading its Controls.
                            if (((taskPane.Control is BaseUserControl) && (taskPane.Control.Controls.Count > 0)))
                            {
                                foreach (Control ctr in taskPane.Control.Controls)
                                {
                                    ctr.Dispose();
                                }
                                taskPane.Control.Controls.Clear();
                            }
                            Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
                        }

                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("解析taskpane面板异常：" + ex, true);
                        Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
                        myTaskPane = null;
                        InfoLog.write("解析taskpane面板异常，移除了当前面板，并且 myTaskPane = null", true);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("获取展示资源面板异常：" + ex.Message, "提示");
            }
    }
    }
}
