/*
 * Shows one of several panels inside an Office custom task pane on the right edge of the current
 * Word or PowerPoint window, with the panel chosen by a type string. getToolPane first walks the
 * add-in's CustomTaskPanes collection. It drops panes that are hidden or no longer tied to a
 * window, and looks for the pane that belongs to the active window. If that pane's control is a
 * BaseUserControl and the type string is known, the method disposes the host's old children, adds
 * a freshly built panel, sets the width, shows the pane and returns. Otherwise it builds a new
 * BaseUserControl host, adds it as a new pane, records it in panelist and stores the pane's window
 * in the control's Tag, which the PowerPoint scan uses on later calls.
 */
using Office = Microsoft.Office.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SolroRa.Views;
using SolroRa.Utillity;
using PdfToImage;
using CloudConfigInforLibrary;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Office.Tools.Ribbon;
using System.Security.Cryptography;
using SolroRa.Interfaces;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using Microsoft.Office.Tools;
using System.Windows.Forms.DataVisualization.Charting;

namespace SolroRa
{
    public partial class RibbonMain
    {
        /// <summary>
        /// Known values of typestr are "gongju", "gongjucache", "ziyuanku", "Mygongzuoshi",
        /// "shiti", "shitiku", "shijuanku" and "beikeku". An unknown value still ends in a new
        /// pane, with an empty host, because the final switch has no default case. The class fields
        /// myTaskPane and taskPane are overwritten on every call, so after it returns myTaskPane
        /// refers to the pane that was reused or created.
        /// </summary>
        public void getToolPane(string typestr = "gongju", string tempXkName = "")
        {
            // Any exception not caught by the per-pane handlers is shown to the user in a message
            // box instead of being rethrown to the ribbon caller. This includes failures while
            // building the new pane.
            try
            {
                // This host is used only if no reusable pane is found. Every reuse branch replaces
                // this variable with the existing pane's control and returns, so this instance is
                // filled and added only on the creation path.
                BaseUserControl buc = new BaseUserControl();
                // Reset so that the test after the scan reflects only this call's search. A pane
                // left over from an earlier call would otherwise stop a new pane from being
                // created.
                myTaskPane = null;
                // Owner 0 takes the Word path, which matches a pane to a window through the pane's
                // Window property. Any other value takes the PowerPoint path below, which matches
                // through the control's Tag.
                if (Globals.ThisAddIn.Owner == 0)
                {
                    InfoLog.write("Word下运行", true);
                    InfoLog.write("Globals.ThisAddIn.CustomTaskPanes.Count:" + Globals.ThisAddIn.CustomTaskPanes.Count, true);
                    // With no panes in the collection the scan is skipped and myTaskPane stays
                    // null, so the creation block at the end builds the first pane.
                    if (Globals.ThisAddIn.CustomTaskPanes.Count > 0)
                    {
                        // The loop condition reads Count on every pass because panes are removed
                        // from the collection during the loop.
                        for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
                        {
                            taskPane = Globals.ThisAddIn.CustomTaskPanes[i];
                            try
                            {
                                // A hidden pane, or one whose window is gone, is discarded. If its
                                // control is a BaseUserControl, the children are disposed and
                                // cleared first so the old panels are released before the pane
                                // leaves the collection.
                                if (!taskPane.Visible || taskPane.Window == null)
                                {
                                    if (taskPane.Control is BaseUserControl && taskPane.Control.Controls.Count > 0)
                                    {
                                        foreach (Control item in taskPane.Control.Controls)
                                        {
                                            item.Dispose();
                                        }
                                        taskPane.Control.Controls.Clear();
                                    }
                                    // After RemoveAt, the next pane slides down to index i, so i
                                    // is decremented to look at that pane on the next pass. For
                                    // example, with three panes and index 0 removed, the pane that
                                    // was at index 1 is now at 0, and without the decrement it
                                    // would be skipped.
                                    Globals.ThisAddIn.CustomTaskPanes.RemoveAt(i);
                                    i--;
                                }
                                else if (taskPane.Window == Globals.ThisAddIn.WordApplication.ActiveWindow)
                                {
                                    // Both sides are window objects compared by reference. The
                                    // pane of the active Word window is reused instead of adding a
                                    // second pane for the same window.
                                    myTaskPane = taskPane;
                                    // Each branch below follows the same order: take the pane's
                                    // host, dispose and clear its old children, null the field
                                    // that held the old panel, update the XML tree if needed, then
                                    // add a new panel filling the host, set the width, show the
                                    // pane and return. Each branch requires the control to be a
                                    // BaseUserControl; if it is not, control falls through to the
                                    // final else.
                                    if (taskPane.Control is BaseUserControl && typestr.Equals("gongju"))
                                    {
                                        buc = (BaseUserControl)taskPane.Control;

                                        // threadflag is set to true only in the "gongju" and
                                        // "gongjucache" branches. The other panel types leave it
                                        // as it was.
                                        threadflag = true;

                                        // The old child may be any panel type, because the pane
                                        // could have shown a different panel before. Disposing
                                        // every child before clearing means the previous panel is
                                        // released rather than merely detached.
                                        if (buc.Controls.Count > 0)
                                        {
                                            foreach (Control item in buc.Controls)
                                            {
                                                item.Dispose();
                                            }


                                            // The field is nulled before the replacement is built,
                                            // so nothing in the class still points at the disposed
                                            // panel while the new one is being created.
                                            this.subjectControl = null;
                                            buc.Controls.Clear();

                                        }

                                        // ChangeXmlTreeMsg is called with false only when the
                                        // tree's Mode is set and differs from "gongju". A null
                                        // Mode skips the call, so the tree is left as it is.
                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }

                                        subjectControl = new SubjectToolUserControl();
                                        buc.Controls.Add(subjectControl);

                                        // Docking to fill makes the panel take the host's whole
                                        // area, so it follows the pane when the user resizes it.
                                        subjectControl.Dock = DockStyle.Fill;

                                        // Every reuse branch sets the width again, because the
                                        // previous panel may have left the pane at a different
                                        // width, such as 400 after "shitiku".
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        // Returning here skips the creation block, since
                                        // myTaskPane is already set to the reused pane.
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("gongjucache"))
                                    {
                                        // The "gongjucache" branch repeats the "gongju" steps but
                                        // shows SubjectToolUserControlCache and keeps it in
                                        // subjectControlCache.
                                        buc = (BaseUserControl)taskPane.Control;

                                        threadflag = true;

                                        if (buc.Controls.Count > 0)
                                        {
                                            foreach (Control item in buc.Controls)
                                            {
                                                item.Dispose();
                                            }


                                            this.subjectControlCache = null;
                                            buc.Controls.Clear();

                                        }

                                        // Here Mode is compared with "gongjucache" instead of
                                        // "gongju", so a tree already in "gongjucache" mode is not
                                        // changed, while one in "gongju" mode is.
                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongjucache"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }

                                        subjectControlCache = new SubjectToolUserControlCache();
                                        buc.Controls.Add(subjectControlCache);

                                        subjectControlCache.Dock = DockStyle.Fill;

                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("ziyuanku"))
                                    {
                                        // "ziyuanku" shows a PageUserControl built with the
                                        // argument 1 and stored in RuserControl. Unlike the two
                                        // tool branches, it does not set threadflag.
                                        buc = (BaseUserControl)taskPane.Control;
                                        if (buc.Controls.Count > 0)
                                        {
                                            foreach (Control item in buc.Controls)
                                            {
                                                item.Dispose();
                                            }

                                            this.RuserControl = null;
                                            buc.Controls.Clear();
                                        }

                                        // This branch, like every later one, compares Mode with
                                        // "gongju" even though it shows a different panel. A tree
                                        // in "gongju" mode is therefore left alone here as well.
                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        this.RuserControl = new PageUserControl(1);
                                        buc.Controls.Add(this.RuserControl);
                                        this.RuserControl.Dock = DockStyle.Fill;
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("Mygongzuoshi"))
                                    {
                                        // "Mygongzuoshi" shows a MyWorkSpace built with 1 and
                                        // stores it in MyWorkControl.
                                        buc = (BaseUserControl)taskPane.Control;
                                        if (buc.Controls.Count > 0)
                                        {
                                            foreach (Control item in buc.Controls)
                                            {
                                                item.Dispose();
                                            }
                                            this.MyWorkControl = null;
                                            buc.Controls.Clear();
                                        }

                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        this.MyWorkControl = new MyWorkSpace(1);
                                        buc.Controls.Add(this.MyWorkControl);
                                        this.MyWorkControl.Dock = DockStyle.Fill;
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("shiti"))
                                    {
                                        // "shiti" shows a MainUserControl, built without arguments
                                        // and stored in MainControl.
                                        buc = (BaseUserControl)taskPane.Control;
                                        if (buc.Controls.Count > 0)
                                        {
                                            foreach (Control item in buc.Controls)
                                            {
                                                item.Dispose();
                                            }

                                            MainControl = null;
                                            buc.Controls.Clear();
                                        }

                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        MainControl = new MainUserControl();
                                        buc.Controls.Add(MainControl);
                                        MainControl.Dock = DockStyle.Fill;
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("shitiku"))
                                    {
                                        // "shitiku" shows a QuestionUserControl built with 1 and
                                        // stored in QuesControl.
                                        buc = (BaseUserControl)taskPane.Control;
                                        if (buc.Controls.Count > 0)
                                        {
                                            foreach (Control item in buc.Controls)
                                            {
                                                item.Dispose();
                                            }

                                            this.QuesControl = null;
                                            buc.Controls.Clear();
                                        }

                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        this.QuesControl = new QuestionUserControl(1);
                                        buc.Controls.Add(this.QuesControl);
                                        this.QuesControl.Dock = DockStyle.Fill;
                                        // 400 is the only reuse width here that differs from 360.
                                        myTaskPane.Width = 400;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("shijuanku"))
                                    {
                                        // "shijuanku" shows a CloudPaperUserControl built with 1
                                        // and stored in CloudPaperControl.
                                        buc = (BaseUserControl)taskPane.Control;
                                        if (buc.Controls.Count > 0)
                                        {
                                            foreach (Control item in buc.Controls)
                                            {
                                                item.Dispose();
                                            }
                                            this.CloudPaperControl = null;
                                            buc.Controls.Clear();
                                        }

                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        this.CloudPaperControl = new CloudPaperUserControl(1);
                                        buc.Controls.Add(this.CloudPaperControl);
                                        this.CloudPaperControl.Dock = DockStyle.Fill;
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("beikeku"))
                                    {
                                        // "beikeku" shows a PrepareUserControl built with 1 and
                                        // stored in PrepareControl.
                                        buc = (BaseUserControl)taskPane.Control;
                                        if (buc.Controls.Count > 0)
                                        {
                                            foreach (Control item in buc.Controls)
                                            {
                                                item.Dispose();
                                            }
                                            this.PrepareControl = null;
                                            buc.Controls.Clear();

                                        }

                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        this.PrepareControl = new PrepareUserControl(1);
                                        buc.Controls.Add(this.PrepareControl);
                                        this.PrepareControl.Dock = DockStyle.Fill;
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else
                                    {
                                        // This branch runs when the active window's pane does not
                                        // hold a BaseUserControl, or when typestr matches no
                                        // branch. The pane is removed and myTaskPane reset, so a
                                        // new pane is built after the loop. Here buc is still the
                                        // fresh host created at the start of the method.
                                        Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
                                        myTaskPane = null;
                                        buc.Enabled = true;
                                    }
                                    // The scan stops once the active window's pane is handled, so
                                    // any panes after it are not checked for cleanup during this
                                    // call.
                                    break;
                                }
                                else
                                {
                                    // A pane of another Word window is left in place with its
                                    // panel untouched. myTaskPane stays null, because a match
                                    // always either returns or breaks before this point.
                                    myTaskPane = null;
                                }
                            }
                            catch (Exception ex)
                            {
                                // If reading or rebuilding a pane throws, it is logged with the
                                // full exception, removed from the collection and myTaskPane is
                                // reset. Unless a later pane matches, the method then falls back
                                // to creating a new pane.
                                InfoLog.write("解析taskpane面板异常：" + ex, true);
                                Globals.ThisAddIn.CustomTaskPanes.RemoveAt(i);
                                myTaskPane = null;
                                InfoLog.write("解析taskpane面板异常，移除了当前面板，并且 myTaskPane = null", true);
                            }
                        }
                    }
                }
                else
                {
                    // The PowerPoint path has the same structure as the Word path. The difference
                    // is how a pane is tied to a window: through its control's Tag, which the
                    // creation block sets to the pane's Window.
                    if (Globals.ThisAddIn.CustomTaskPanes.Count > 0)
                    {
                        for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
                        {
                            taskPane = Globals.ThisAddIn.CustomTaskPanes[i];
                            try
                            {
                                // Panes that are hidden, have no control, or have a control with
                                // no Tag are discarded. A pane whose host never had its Tag set is
                                // therefore removed on the first scan here.
                                if (!taskPane.Visible || taskPane.Control == null || taskPane.Control.Tag == null)
                                {
                                    if (taskPane.Control is BaseUserControl && taskPane.Control.Controls.Count > 0)
                                    {
                                        foreach (Control item in taskPane.Control.Controls)
                                        {
                                            item.Dispose();
                                        }
                                        taskPane.Control.Controls.Clear();
                                    }
                                    // Same index correction as in the Word loop, so the pane that
                                    // moves down into slot i is not skipped.
                                    Globals.ThisAddIn.CustomTaskPanes.RemoveAt(i);
                                    i--;
                                }
                                else if (taskPane.Control.Tag == Globals.ThisAddIn.PptApplication.ActiveWindow)
                                {
                                    // The Tag holds the window object stored when the pane was
                                    // created. Comparing it by reference with the active
                                    // presentation window picks out this window's pane.
                                    myTaskPane = taskPane;
                                    if (taskPane.Control is BaseUserControl && typestr.Equals("gongju"))
                                    {
                                        buc = (BaseUserControl)taskPane.Control;
                                        // As in Word, only the two tool panels set threadflag.
                                        threadflag = true;
                                        if (buc.Controls.Count > 0)
                                        {
                                            foreach (Control item in buc.Controls)
                                            {
                                                item.Dispose();
                                            }
                                            // In the PowerPoint branches the old panel's field is
                                            // not nulled before clearing. The matching field is
                                            // simply reassigned a few lines below.
                                            buc.Controls.Clear();
                                        }

                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }

                                        subjectControl = new SubjectToolUserControl();
                                        buc.Controls.Add(subjectControl);

                                        subjectControl.Dock = DockStyle.Fill;

                                        // The reused pane is sized to 360 whatever the application
                                        // version, unlike the creation block, which can choose
                                        // 340.
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("gongjucache"))
                                    {
                                        buc = (BaseUserControl)taskPane.Control;
                                        threadflag = true;
                                        if (buc.Controls.Count > 0)
                                        {
                                            foreach (Control item in buc.Controls)
                                            {
                                                item.Dispose();
                                            }
                                            buc.Controls.Clear();
                                        }

                                        // The cache panel compares Mode with "gongjucache" here as
                                        // well, just as in the Word branch.
                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongjucache"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }

                                        subjectControlCache = new SubjectToolUserControlCache();
                                        buc.Controls.Add(subjectControlCache);

                                        subjectControlCache.Dock = DockStyle.Fill;

                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("ziyuanku"))
                                    {
                                        buc = (BaseUserControl)taskPane.Control;
                                        if (buc.Controls.Count > 0)
                                        {
                                            foreach (Control item in buc.Controls)
                                            {
                                                item.Dispose();
                                            }

                                            buc.Controls.Clear();
                                        }

                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        // The same panel types and constructor argument 1 are used
                                        // as in Word, so both applications show identical panels
                                        // for a given typestr.
                                        this.RuserControl = new PageUserControl(1);
                                        buc.Controls.Add(this.RuserControl);
                                        this.RuserControl.Dock = DockStyle.Fill;
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("Mygongzuoshi"))
                                    {
                                        buc = (BaseUserControl)taskPane.Control;
                                        if (buc.Controls.Count > 0)
                                        {
                                            foreach (Control item in buc.Controls)
                                            {
                                                item.Dispose();
                                            }

                                            buc.Controls.Clear();
                                        }

                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        // MyWorkControl is replaced by the new MyWorkSpace.
                                        this.MyWorkControl = new MyWorkSpace(1);
                                        buc.Controls.Add(this.MyWorkControl);
                                        this.MyWorkControl.Dock = DockStyle.Fill;
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        return;
                                    }

                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("shiti"))
                                    {
                                        buc = (BaseUserControl)taskPane.Control;
                                        if (buc.Controls.Count > 0)
                                        {
                                            foreach (Control item in buc.Controls)
                                            {
                                                item.Dispose();
                                            }

                                            buc.Controls.Clear();
                                        }

                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        // MainControl is rebuilt without arguments, as in the Word
                                        // branch.
                                        MainControl = new MainUserControl();
                                        buc.Controls.Add(MainControl);
                                        MainControl.Dock = DockStyle.Fill;
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("shitiku"))
                                    {
                                        buc = (BaseUserControl)taskPane.Control;
                                        if (buc.Controls.Count > 0)
                                        {
                                            foreach (Control item in buc.Controls)
                                            {
                                                item.Dispose();
                                            }

                                            buc.Controls.Clear();
                                        }

                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        this.QuesControl = new QuestionUserControl(1);
                                        buc.Controls.Add(this.QuesControl);
                                        this.QuesControl.Dock = DockStyle.Fill;
                                        // As in Word, a reused "shitiku" pane is widened to 400.
                                        myTaskPane.Width = 400;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("shijuanku"))
                                    {
                                        buc = (BaseUserControl)taskPane.Control;
                                        if (buc.Controls.Count > 0)
                                        {
                                            foreach (Control item in buc.Controls)
                                            {
                                                item.Dispose();
                                            }

                                            buc.Controls.Clear();
                                        }

                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        // CloudPaperControl is set to the new
                                        // CloudPaperUserControl.
                                        this.CloudPaperControl = new CloudPaperUserControl(1);
                                        buc.Controls.Add(this.CloudPaperControl);
                                        this.CloudPaperControl.Dock = DockStyle.Fill;
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("beikeku"))
                                    {
                                        buc = (BaseUserControl)taskPane.Control;
                                        if (buc.Controls.Count > 0)
                                        {
                                            foreach (Control item in buc.Controls)
                                            {
                                                item.Dispose();
                                            }

                                            buc.Controls.Clear();
                                        }

                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        // PrepareControl is set to the new PrepareUserControl.
                                        this.PrepareControl = new PrepareUserControl(1);
                                        buc.Controls.Add(this.PrepareControl);
                                        this.PrepareControl.Dock = DockStyle.Fill;
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else
                                    {
                                        // An unusable or unmatched PowerPoint pane is dropped so
                                        // that a new one is built for the active window after the
                                        // loop.
                                        Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
                                        myTaskPane = null;
                                        buc.Enabled = true;
                                    }
                                    break;
                                }
                                else
                                {
                                    myTaskPane = null;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing PowerPoint pane is logged, removed and forgotten, just
                                // like a failing Word pane.
                                InfoLog.write("解析taskpane面板异常：" + ex, true);
                                Globals.ThisAddIn.CustomTaskPanes.RemoveAt(i);
                                myTaskPane = null;
                                InfoLog.write("解析taskpane面板异常，移除了当前面板，并且 myTaskPane = null", true);
                            }
                        }
                    }
                }
                // Reached when no pane belongs to the active window, when that pane was removed
                // because it could not be reused, or when inspecting it threw.
                if (myTaskPane == null)
                {
                    // Every created pane takes its title from the add-in's shared _label_text, not
                    // from typestr.
                    string labelName = ThisAddIn._label_text;
                    // The switch fills the fresh host from the start of the method. Unlike the
                    // reuse branches, it neither sets threadflag nor calls ChangeXmlTreeMsg, and
                    // an unknown typestr adds no child at all.
                    switch (typestr)
                    {
                        case "gongjucache":
                            subjectControlCache = new SubjectToolUserControlCache();
                            buc.Controls.Add(subjectControlCache);

                            subjectControlCache.Dock = DockStyle.Fill;
                            break;
                        case "gongju":
                            subjectControl = new SubjectToolUserControl();
                            buc.Controls.Add(subjectControl);

                            subjectControl.Dock = DockStyle.Fill;
                            break;
                        case "ziyuanku":

                            this.RuserControl = new PageUserControl(1);
                            buc.Controls.Add(this.RuserControl);
                            this.RuserControl.Dock = DockStyle.Fill;
                            break;
                        case "Mygongzuoshi":

                            this.MyWorkControl = new MyWorkSpace(1);
                            buc.Controls.Add(this.MyWorkControl);
                            this.MyWorkControl.Dock = DockStyle.Fill;
                            break;
                        case "shiti":

                            MainControl = new MainUserControl();
                            buc.Controls.Add(MainControl);
                            MainControl.Dock = DockStyle.Fill;
                            break;
                        case "shitiku":

                            this.QuesControl = new QuestionUserControl(1);
                            buc.Controls.Add(this.QuesControl);
                            this.QuesControl.Dock = DockStyle.Fill;
                            break;
                        case "shijuanku":
                            this.CloudPaperControl = new CloudPaperUserControl(1);
                            buc.Controls.Add(this.CloudPaperControl);
                            this.CloudPaperControl.Dock = DockStyle.Fill;
                            break;
                        case "beikeku":
                            this.PrepareControl = new PrepareUserControl(1);
                            buc.Controls.Add(this.PrepareControl);
                            this.PrepareControl.Dock = DockStyle.Fill;
                            break;
                    }
                    
                    // The same Owner test as above chooses between the Word and PowerPoint ways of
                    // adding the pane.
                    if (Globals.ThisAddIn.Owner == 0)
                    {
                        // In Word the pane is added without a window argument, while the
                        // PowerPoint call below passes the active window explicitly. panelist
                        // keeps every pane created here.
                        myTaskPane = Globals.ThisAddIn.CustomTaskPanes.Add(buc, labelName);
                        panelist.Add(myTaskPane);
                        // The width is chosen in order. "shiti" gets 360 and "shitiku" gets 400.
                        // Any other type goes by the application's Version string, tested by
                        // substring: "16.0" contains "16" and gets 360, while "14.0" contains
                        // neither "15" nor "16" and gets 340.
                        if (typestr.Equals("shiti")) {
                            myTaskPane.Width = 360;
                        }
                        else if(typestr.Equals("shitiku")){
                            myTaskPane.Width = 400;
                       }
                        else if (Globals.ThisAddIn.WordApplication.Version.Contains("15")|| Globals.ThisAddIn.WordApplication.Version.Contains("16"))
                        {
                            myTaskPane.Width = 360;
                        }
                        else
                        {
                            myTaskPane.Width = 340;
                        }
                    }
                    else
                    {
                        // The PowerPoint pane is bound to the active window. Its width here
                        // depends only on the version, so a new "shitiku" pane gets 360 or 340
                        // instead of the 400 set when such a pane is reused.
                        myTaskPane = Globals.ThisAddIn.CustomTaskPanes.Add(buc, labelName, Globals.ThisAddIn.PptApplication.ActiveWindow);
                        panelist.Add(myTaskPane);
                        // Same substring test as for Word: a Version such as "15.0" gives 360, and
                        // anything containing neither "15" nor "16" gives 340.
                        if (Globals.ThisAddIn.PptApplication.Version.Contains("15") || Globals.ThisAddIn.PptApplication.Version.Contains("16"))
                        {
                            myTaskPane.Width = 360;
                        }
                        else
                        {
                            myTaskPane.Width = 340;
                        }
                    }

                    // The PowerPoint scan compares this Tag with ActiveWindow on later calls.
                    // Without it, the pane would be treated as untagged and removed on the next
                    // scan. In Word the Tag is set too, but that scan reads Window directly.
                    myTaskPane.Control.Tag = myTaskPane.Window;
                    // The handler is attached only to panes created here. Reused panes were
                    // subscribed when they were first created and are not subscribed again.
                    myTaskPane.VisibleChanged += new EventHandler(myTaskPane_VisibleChanged);
                    // The pane opens docked on the right.
                    myTaskPane.DockPosition = Office.MsoCTPDockPosition.msoCTPDockPositionRight;
                    // The restriction prevents docking the pane at the top or bottom of the
                    // window.
                    myTaskPane.DockPositionRestrict = Office.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;

                }
            }
            catch (Exception ex)
            {
                // Only the exception's Message reaches the user; the exception is not logged here,
                // unlike the per-pane failures.
                MessageBox.Show("获取展示资源面板异常：" + ex.Message, "提示");
            }
        }
    }
}
