/*
 * Swaps the view hosted inside an Office custom task pane according to a ribbon button type
 * string, and unchecks the ribbon toggle when the pane is hidden. GlobalgetToolPane either hands
 * off to getToolPane when no pane is passed, or checks whether the passed pane is still usable. A
 * usable pane has its children disposed and cleared, and one new view is docked into it. A stale
 * pane, or one whose type string matches no branch, is removed from the add-in's CustomTaskPanes.
 * The static myTaskPane, lastBtn, threadflag and MainControl fields carry this state between calls
 * and across the ribbon.
 */
#pragma warning disable CS1591

using System;
using System.Windows.Forms;

namespace AlvaVo
{
    
    
    public partial class RibbonMain : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// 解析与展示子面板，改成不重新加载
        /// </summary>
        public AlvaVo.Views.SubjectToolUserControl subjectControl;

        /// <summary>
        /// 展示与解析子面板，改成第一个不重新加载
        /// </summary>
        internal AlvaVo.Views.SubjectToolUserControlCache subjectControlCache;

        /// <summary>
        /// 展示资源面板
        /// </summary>
        public AlvaVo.Views.MyWorkSpace MyWorkControl;

        /// <summary>
        /// 展示资源面板
        /// </summary>
        public AlvaVo.Views.PageUserControl RuserControl;

        /// <summary>
        /// 展示云试卷的界面
        /// </summary>
        public AlvaVo.Views.CloudPaperUserControl CloudPaperControl;

        /// <summary>
        /// Static, unlike the other view fields, so every RibbonMain instance shares the view last
        /// created by the "shiti" branch of GlobalgetToolPane.
        /// </summary>
        public static AlvaVo.Views.MainUserControl MainControl;


        /// <summary>
        /// 展示预览备课面板
        /// </summary>
        public AlvaVo.Views.QuestionUserControl QuesControl;

        /// <summary>
        /// 展示预览备课面板
        /// </summary>
        public AlvaVo.Views.PrepareUserControl PrepareControl;

        /// <summary>
        /// The toggle button that myTaskPane_VisibleChanged unchecks when a pane is hidden, which
        /// keeps the ribbon state in line with the pane.
        /// </summary>
        public static Microsoft.Office.Tools.Ribbon.RibbonToggleButton lastBtn;

        private Microsoft.Office.Tools.CustomTaskPane taskPane;
        /// <summary>
        /// Set to true by the "gongju" and "gongjucache" branches of GlobalgetToolPane before their
        /// subject views are built. Nothing in this file sets it back to false.
        /// </summary>
        public static bool threadflag;
       
        /// <summary>
        /// Shared pane reference. GlobalgetToolPane clears it on entry and assigns the passed pane
        /// once that pane passes the staleness test. It is nulled again on the fallback and
        /// exception paths, so after a call it holds a pane only when one of the type branches
        /// finished.
        /// </summary>
        public static Microsoft.Office.Tools.CustomTaskPane myTaskPane;

        /// <summary>
        ///  监测一次面板相映时间
        /// </summary>
        private void myTaskPane_VisibleChanged(object sender, System.EventArgs e)
        {
            // The handler reads the pane's own state through sender, so one handler can serve any
            // pane it is attached to.
            Microsoft.Office.Tools.CustomTaskPane cus = sender as Microsoft.Office.Tools.CustomTaskPane;

            // Nothing is done when the pane becomes visible; only hiding triggers the cleanup
            // below.
            if (!cus.Visible)
            {
                // Only a pane whose title equals ThisAddIn._label_text releases the add-in hook,
                // and only when a hook exists. Other hidden panes leave the hook installed.
                if (cus.Title.Equals(AlvaVo.ThisAddIn._label_text) && ThisAddIn.hook != null)
                {
                    ThisAddIn.hook.UnHook();
                }
                // lastBtn may still be null if no toggle has been recorded, so the check avoids
                // dereferencing it on the first hide.
                if (lastBtn != null)
                {
                    lastBtn.Checked = false;
                }
            }
        }

        /// <summary>
        /// 获取面板
        /// </summary>
        /// <param name="typestr">按钮类型</param>
        /// <param name="tempXkName">学科ID（可为空）</param>
        /// <param name="taskPane">面板</param>
        public void GlobalgetToolPane(string typestr = "gongju", string tempXkName="", Microsoft.Office.Tools.CustomTaskPane taskPane = null)
        {

            // Two levels of handling: each Owner path has an inner catch that drops the pane, and
            // this outer try turns anything else into a message box.
            try
            {
                // This placeholder instance is replaced by the pane's own control in each matched
                // branch. It stays as-is only on the paths that fall through to the fallback at
                // the end of each Owner path.
                AlvaVo.Views.BaseUserControl bsControl = new AlvaVo.Views.BaseUserControl();
                // Without a pane argument, the pane for the active window is found or made.
                if (taskPane == null)
                {
                    // tempXkName is used only on this path. The code below never reads it once a
                    // pane has been passed in.
                    getToolPane(typestr, tempXkName);
                    return;
                }
                // Cleared before any test, so a stale or unmatched pane leaves myTaskPane null
                // rather than pointing at a pane about to be removed.
                myTaskPane = null;

                // Owner value 0 selects the path logged as running under Word. Any other value
                // takes the else path, whose staleness test checks the control and its Tag instead
                // of the pane's Window.
                if (Globals.ThisAddIn.Owner == 0)
                {
                    // Both log lines pass true as the second argument, the same as every other
                    // InfoLog call in this method.
                    Utillity.InfoLog.write("Word下运行", true);
                    Utillity.InfoLog.write("Globals.ThisAddIn.CustomTaskPanes.Count:" + Globals.ThisAddIn.CustomTaskPanes.Count, true);
                    try
                    {
                        // A hidden pane, or one with no Window, is treated as stale and discarded
                        // instead of reused. Example: a pane passed with Visible false is removed
                        // here even when typestr is "gongju".
                        if (!taskPane.Visible || taskPane.Window == null)
                        {
                            // Child views are disposed only when the pane hosts a BaseUserControl
                            // that has children. Other control types are removed with the pane and
                            // not disposed here.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && taskPane.Control.Controls.Count > 0)
                            {
                                foreach (Control c in taskPane.Control.Controls)
                                {
                                    c.Dispose();
                                }
                                taskPane.Control.Controls.Clear();
                            }
                            // After removal this path ends with no pane shown and myTaskPane still
                            // null. The caller gets no view for this request.
                            Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
                        }
                        else
                        {
                            // Set before the type dispatch so each branch can size the pane
                            // through myTaskPane. The fallback below sets it back to null if
                            // nothing matches.
                            myTaskPane = taskPane;
                            // Each branch requires the pane's control to be a BaseUserControl. A
                            // pane hosting another control type matches none of them and falls
                            // through to removal.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && typestr.Equals("gongju"))
                            {
                                // The pane's existing control is reused as the container, so only
                                // its children change and the pane itself is not recreated.
                                bsControl = (AlvaVo.Views.BaseUserControl)taskPane.Control;
                                threadflag = true;
                                // Old views are disposed before clearing so the previous panel's
                                // resources are released before the new view is created.
                                if (bsControl.Controls.Count > 0)
                                {
                                    foreach (System.Windows.Forms.Control c in bsControl.Controls)
                                    {
                                        c.Dispose();
                                    }
                                    bsControl.Controls.Clear();
                                }
                                // ChangeXmlTreeMsg runs with false only when xmlTree.Mode is set
                                // and differs from "gongju". A null Mode skips the call.
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                // A fresh SubjectToolUserControl is built on every call and
                                // overwrites the field, so earlier instances are reachable only
                                // through the disposed children above.
                                subjectControl = new Views.SubjectToolUserControl();
                                bsControl.Controls.Add(subjectControl);
                                subjectControl.Dock = DockStyle.Fill;
                                // Width is set through myTaskPane, which is the same object as
                                // taskPane at this point.
                                myTaskPane.Width = 360;
                                // The pane is already visible to reach this branch, so this
                                // assignment does not raise a hidden-to-visible VisibleChanged
                                // cleanup.
                                taskPane.Visible = true;
                                return;
                            }
                            // Same steps as the "gongju" branch, but the Mode test compares
                            // against "gongjucache". A tree already in "gongjucache" mode skips
                            // ChangeXmlTreeMsg, while one in "gongju" mode triggers it.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && typestr.Equals("gongjucache"))
                            {
                                bsControl = (AlvaVo.Views.BaseUserControl)taskPane.Control;
                                threadflag = true;
                                if (bsControl.Controls.Count > 0)
                                {
                                    foreach (System.Windows.Forms.Control c in bsControl.Controls)
                                    {
                                        c.Dispose();
                                    }
                                    bsControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongjucache"))
                                {
                                    Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                // Stored in the internal cached-subject field rather than
                                // subjectControl, so the two subject views are tracked separately.
                                subjectControlCache = new Views.SubjectToolUserControlCache();
                                bsControl.Controls.Add(subjectControlCache);
                                subjectControlCache.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                                return;
                            }
                            // Unlike the two subject branches, this one and those after it leave
                            // threadflag untouched. Their Mode test still compares against
                            // "gongju".
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && typestr.Equals("ziyuanku"))
                            {
                                bsControl = (AlvaVo.Views.BaseUserControl)taskPane.Control;
                                if (bsControl.Controls.Count > 0)
                                {
                                    foreach (System.Windows.Forms.Control c in bsControl.Controls)
                                    {
                                        c.Dispose();
                                    }
                                    bsControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                // 加载展示资源面板
                                RuserControl = new AlvaVo.Views.PageUserControl(1);
                                // Each remaining branch follows the same order: add the view, dock
                                // it to fill, set the width, then show the pane.
                                bsControl.Controls.Add(RuserControl);
                                RuserControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                                return;
                            }
                            // Builds MyWorkSpace with argument 1, the same constructor argument
                            // passed to the other numbered views in this method.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && typestr.Equals("Mygongzuoshi"))
                            {
                                bsControl = (AlvaVo.Views.BaseUserControl)taskPane.Control;
                                if (bsControl.Controls.Count > 0)
                                {
                                    foreach (System.Windows.Forms.Control c in bsControl.Controls)
                                    {
                                        c.Dispose();
                                    }
                                    bsControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                MyWorkControl = new AlvaVo.Views.MyWorkSpace(1);
                                bsControl.Controls.Add(MyWorkControl);
                                MyWorkControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                                return;
                            }
                            // The view created here goes into the static MainControl, so it
                            // replaces the shared instance for every RibbonMain.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && typestr.Equals("shiti"))
                            {
                                bsControl = (AlvaVo.Views.BaseUserControl)taskPane.Control;
                                if (bsControl.Controls.Count > 0)
                                {
                                    foreach (System.Windows.Forms.Control c in bsControl.Controls)
                                    {
                                        c.Dispose();
                                    }
                                    bsControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                MainControl = new AlvaVo.Views.MainUserControl();
                                bsControl.Controls.Add(MainControl);
                                MainControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                                return;
                            }
                            // This branch sets width 400, not the 360 used by every other type.
                            // Example: "shitiku" on a visible pane docks QuestionUserControl(1)
                            // and widens the pane to 400.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && typestr.Equals("shitiku"))
                            {
                                bsControl = (AlvaVo.Views.BaseUserControl)taskPane.Control;
                                if (bsControl.Controls.Count > 0)
                                {
                                    foreach (System.Windows.Forms.Control c in bsControl.Controls)
                                    {
                                        c.Dispose();
                                    }
                                    bsControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                QuesControl = new AlvaVo.Views.QuestionUserControl(1);
                                bsControl.Controls.Add(QuesControl);
                                QuesControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 400;
                                taskPane.Visible = true;
                                return;
                            }
                            // Builds the CloudPaperUserControl view with the same dispose, clear
                            // and replace steps as the branches above.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && typestr.Equals("shijuanku"))
                            {
                                bsControl = (AlvaVo.Views.BaseUserControl)taskPane.Control;
                                if (bsControl.Controls.Count > 0)
                                {
                                    foreach (System.Windows.Forms.Control c in bsControl.Controls)
                                    {
                                        c.Dispose();
                                    }
                                    bsControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                // 卷库界面
                                CloudPaperControl = new AlvaVo.Views.CloudPaperUserControl(1);
                                bsControl.Controls.Add(CloudPaperControl);
                                CloudPaperControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                                return;
                            }
                            // Last recognised type. Any other string, including the default
                            // "gongju" misspelled or in another case, reaches the fallback,
                            // because Equals here is an ordinal, case-sensitive comparison.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && typestr.Equals("beikeku"))
                            {
                                bsControl = (AlvaVo.Views.BaseUserControl)taskPane.Control;
                                if (bsControl.Controls.Count > 0)
                                {
                                    foreach (System.Windows.Forms.Control c in bsControl.Controls)
                                    {
                                        c.Dispose();
                                    }
                                    bsControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                // 备课界面
                                PrepareControl = new AlvaVo.Views.PrepareUserControl(1);
                                bsControl.Controls.Add(PrepareControl);
                                PrepareControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                                return;
                            }
                            // Reached when typestr matches none of the seven values or the control
                            // is not a BaseUserControl. The pane is dropped, and its children are
                            // not disposed on this path.
                            Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
                            myTaskPane = null;
                            // bsControl here is still the instance created at the top of the
                            // method, because only matched branches reassign it.
                            bsControl.Enabled = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception inside the Word path is logged with its full text, and the
                        // pane is removed so the next call does not retry it.
                        Utillity.InfoLog.write("解析taskpane面板异常：" + ex, true);
                        Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
                        myTaskPane = null;
                        Utillity.InfoLog.write("解析taskpane面板异常，移除了当前面板，并且 myTaskPane = null", true);
                    }
                }
                else
                {
                    try
                    {
                        // On this path a pane counts as stale when it is hidden, has no control,
                        // or its control has no Tag. Example: a visible pane whose control Tag is
                        // null is removed, not reused.
                        if (!taskPane.Visible || taskPane.Control == null || taskPane.Control.Tag == null)
                        {
                            // Mirrors the Word path: only a BaseUserControl with children gets
                            // those children disposed before the pane is removed.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && taskPane.Control.Controls.Count > 0)
                            {
                                foreach (System.Windows.Forms.Control c in taskPane.Control.Controls)
                                {
                                    c.Dispose();
                                }
                                taskPane.Control.Controls.Clear();
                            }
                            // As on the Word path, a removed pane ends the call with nothing shown
                            // and myTaskPane left null.
                            Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
                        }
                        else
                        {
                            // From here the type dispatch matches the Word path branch for branch,
                            // with the same views, Mode tests and widths.
                            myTaskPane = taskPane;
                            // Also sets threadflag and compares Mode against "gongju", exactly as
                            // the Word-path "gongju" branch does.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && typestr.Equals("gongju"))
                            {
                                bsControl = (AlvaVo.Views.BaseUserControl)taskPane.Control;
                                threadflag = true;
                                if (bsControl.Controls.Count > 0)
                                {
                                    foreach (System.Windows.Forms.Control c in bsControl.Controls)
                                    {
                                        c.Dispose();
                                    }
                                    bsControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                subjectControl = new Views.SubjectToolUserControl();
                                bsControl.Controls.Add(subjectControl);
                                subjectControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                                return;
                            }
                            // The Mode comparison again uses "gongjucache", matching the Word-path
                            // branch of the same type.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && typestr.Equals("gongjucache"))
                            {
                                bsControl = (AlvaVo.Views.BaseUserControl)taskPane.Control;
                                threadflag = true;
                                if (bsControl.Controls.Count > 0)
                                {
                                    foreach (System.Windows.Forms.Control c in bsControl.Controls)
                                    {
                                        c.Dispose();
                                    }
                                    bsControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongjucache"))
                                {
                                    Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                subjectControlCache = new Views.SubjectToolUserControlCache();
                                bsControl.Controls.Add(subjectControlCache);
                                subjectControlCache.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                                return;
                            }
                            // No threadflag change here, matching the Word-path "ziyuanku" branch.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && typestr.Equals("ziyuanku"))
                            {
                                bsControl = (AlvaVo.Views.BaseUserControl)taskPane.Control;
                                if (bsControl.Controls.Count > 0)
                                {
                                    foreach (System.Windows.Forms.Control c in bsControl.Controls)
                                    {
                                        c.Dispose();
                                    }
                                    bsControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                // 加载展示资源面板
                                RuserControl = new AlvaVo.Views.PageUserControl(1);
                                bsControl.Controls.Add(RuserControl);
                                RuserControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                                return;
                            }
                            // Creates MyWorkSpace(1) and docks it into the reused container, the
                            // same as the Word-path branch.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && typestr.Equals("Mygongzuoshi"))
                            {
                                bsControl = (AlvaVo.Views.BaseUserControl)taskPane.Control;
                                if (bsControl.Controls.Count > 0)
                                {
                                    foreach (System.Windows.Forms.Control c in bsControl.Controls)
                                    {
                                        c.Dispose();

                                    }
                                    bsControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                MyWorkControl = new AlvaVo.Views.MyWorkSpace(1);
                                bsControl.Controls.Add(MyWorkControl);
                                MyWorkControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                                return;
                            }
                            // Replaces the static MainControl shared across ribbon instances.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && typestr.Equals("shiti"))
                            {
                                bsControl = (AlvaVo.Views.BaseUserControl)taskPane.Control;
                                if (bsControl.Controls.Count > 0)
                                {
                                    foreach (System.Windows.Forms.Control c in bsControl.Controls)
                                    {
                                        c.Dispose();
                                    }
                                    bsControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                MainControl = new AlvaVo.Views.MainUserControl();
                                bsControl.Controls.Add(MainControl);
                                MainControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                                return;
                            }
                            // Keeps the 400 width used only for this type.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && typestr.Equals("shitiku"))
                            {
                                bsControl = (AlvaVo.Views.BaseUserControl)taskPane.Control;
                                if (bsControl.Controls.Count > 0)
                                {
                                    foreach (System.Windows.Forms.Control c in bsControl.Controls)
                                    {
                                        c.Dispose();
                                    }
                                    bsControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                QuesControl = new AlvaVo.Views.QuestionUserControl(1);
                                bsControl.Controls.Add(QuesControl);
                                QuesControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 400;
                                taskPane.Visible = true;
                                return;
                            }
                            // Same cloud paper view and 360 width as the Word-path branch.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && typestr.Equals("shijuanku"))
                            {
                                bsControl = (AlvaVo.Views.BaseUserControl)taskPane.Control;
                                if (bsControl.Controls.Count > 0)
                                {
                                    foreach (System.Windows.Forms.Control c in bsControl.Controls)
                                    {
                                        c.Dispose();
                                    }
                                    bsControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                // 卷库界面
                                CloudPaperControl = new AlvaVo.Views.CloudPaperUserControl(1);
                                bsControl.Controls.Add(CloudPaperControl);
                                CloudPaperControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                                return;
                            }
                            // Final recognised type on this path. Any unmatched string continues
                            // to the fallback removal below.
                            if (taskPane.Control is AlvaVo.Views.BaseUserControl && typestr.Equals("beikeku"))
                            {
                                bsControl = (AlvaVo.Views.BaseUserControl)taskPane.Control;
                                if (bsControl.Controls.Count > 0)
                                {
                                    foreach (System.Windows.Forms.Control c in bsControl.Controls)
                                    {
                                        c.Dispose();
                                    }
                                    bsControl.Controls.Clear();
                                }
                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                {
                                    Interfaces.GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                }
                                // 备课界面
                                PrepareControl = new AlvaVo.Views.PrepareUserControl(1);
                                bsControl.Controls.Add(PrepareControl);
                                PrepareControl.Dock = DockStyle.Fill;
                                myTaskPane.Width = 360;
                                taskPane.Visible = true;
                                return;
                            }
                            // The same fallback as the Word path: the pane is removed, myTaskPane
                            // is nulled, and the placeholder control is enabled.
                            Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
                            myTaskPane = null;
                            bsControl.Enabled = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The same logging and removal as the Word-path catch, so a failure on
                        // either path leaves myTaskPane null.
                        Utillity.InfoLog.write("解析taskpane面板异常：" + ex, true);
                        Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
                        myTaskPane = null;
                        Utillity.InfoLog.write("解析taskpane面板异常，移除了当前面板，并且 myTaskPane = null", true);
                    }
                }
  

            }
            catch (System.Exception ex)
            {
                // Only errors outside the two inner handlers reach this point, such as a failure
                // in getToolPane, the placeholder constructor or the inner catch's own logging or
                // removal. The user sees only the exception message, not the stack trace.
                MessageBox.Show("获取展示资源面板异常：" + ex.Message, "提示");
            }

        }

    }
}
