/*
 * Finds, reuses or creates the add-in's custom task pane for the host's active window, then fills
 * it with one content control chosen by a type string. In Word, existing panes are matched by
 * their Window. In PowerPoint, they are matched by the window reference that the creation step
 * stores in the pane control's Tag. While scanning, panes that are hidden, windowless, untagged or
 * that throw are emptied and removed from CustomTaskPanes. A matched pane keeps its
 * BaseUserControl host, whose children are disposed and replaced; otherwise a new host is filled,
 * added as a right-docked pane, recorded in panelist and hooked to the visibility handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using AlvaVo.Config;
using AlvaVo.Interfaces;
using AlvaVo.Model;
using AlvaVo.Utillity;
using AlvaVo.Views;
using Microsoft.Office.Interop.Word;
using Microsoft.Win32;
using Microsoft.Office.Tools.Ribbon;
using log4net;
namespace AlvaVo
{
    public partial class RibbonMain
    {
         /// <summary>
         /// Shows the content named by typestr in the task pane of the active window. The
         /// recognised values are "gongju", "gongjucache", "ziyuanku", "Mygongzuoshi", "shiti",
         /// "shitiku", "shijuanku" and "beikeku", with "gongju" as the default. The method works
         /// through class fields rather than a return value. taskPane holds the pane being
         /// examined, myTaskPane holds the pane finally shown, and the content controls
         /// (subjectControl, RuserControl, QuesControl and the rest) hold whatever the pane
         /// currently displays. Any exception that escapes the per-pane handlers ends in a message
         /// box rather than propagating to the ribbon caller.
         /// </summary>
         public void getToolPane(string typestr = "gongju", string  tempXkName = "")
         {
             try
             {
                // This fresh host is used only when no existing pane is reused. In that case the
                // switch near the end fills it and it becomes the control of a newly added pane. A
                // reuse branch rebinds control to the matched pane's own BaseUserControl and
                // returns before the fresh host is ever added anywhere.
                BaseUserControl control = new BaseUserControl();
                // Clearing myTaskPane before the scan makes the final null check decide the
                // outcome. It stays null unless a reuse branch returns. The other-window,
                // unmatched-branch and exception paths all leave it null again, which leads to a
                // new pane being created.
                myTaskPane = null;
                // Owner 0 takes the Word path, which reads WordApplication. Any other value takes
                // the PowerPoint path, which reads PptApplication. The same Owner test is repeated
                // when the new pane is added, so both halves agree on the host.
                if(Globals.ThisAddIn.Owner ==0)
                {
                    InfoLog.write("Word下运行", true);
                    InfoLog.write("Globals.ThisAddIn.CustomTaskPanes.Count:" + Globals.ThisAddIn.CustomTaskPanes.Count, true);
                    if (Globals.ThisAddIn.CustomTaskPanes.Count > 0)
                    {
                        // Count is read again on every pass because panes are removed inside the
                        // loop. A bound cached before the loop would run past the end of the
                        // shrinking collection.
                        for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
                        {
                            // taskPane is a class field, not a local. After the loop it still
                            // refers to the last pane examined, or to a pane that has already been
                            // removed.
                            taskPane = Globals.ThisAddIn.CustomTaskPanes[i];
                            try
                            {
                                // A Word pane that is hidden or no longer has a window is
                                // discarded rather than reused. Visible is cast to bool before
                                // negation. If the property throws for a pane whose window has
                                // gone, the catch below removes the pane instead.
                                if (!(bool)taskPane.Visible || taskPane.Window == null)
                                {
                                        // Only a BaseUserControl host has its children emptied
                                        // before removal. A pane hosting any other control is
                                        // removed with its children untouched.
                                        if (taskPane.Control is BaseUserControl)
                                        {
                                            if (taskPane.Control.Controls.Count > 0)
                                            {
                                                // The children are disposed first to release their
                                                // window handles. Controls.Clear then detaches
                                                // whatever is still listed, so the host is empty by
                                                // the time the pane leaves the collection.
                                                foreach (Control ctr in taskPane.Control.Controls)
                                                {
                                                    ctr.Dispose();
                                                }
                                                taskPane.Control.Controls.Clear();
                                            }
                                        }
                                        // RemoveAt shifts the later panes down by one, so i is
                                        // stepped back and the pane that slides into slot i is
                                        // checked on the next pass. With panes [A, B, C], removing
                                        // A at i = 0 leaves [B, C], and the next pass at i = 0
                                        // looks at B.
                                        Globals.ThisAddIn.CustomTaskPanes.RemoveAt(i);
                                        i--;
                                        continue;
                                    
                                }
                                // Each Word document window has at most one pane that this method
                                // reuses: the one whose Window is the currently active window.
                                // Panes of other windows fall to the else below and are left in
                                // place.
                                if (taskPane.Window == Globals.ThisAddIn.WordApplication.ActiveWindow)
                                {
                                    myTaskPane = taskPane;
                       
                                    //只用1个userControl，不同的功能通过添加不同的内容
                                
                                    if (taskPane.Control is BaseUserControl && typestr.Equals("gongju"))
                                    {
                                        control = (BaseUserControl)taskPane.Control;
                                        // threadflag is set to true only in the "gongju" and
                                        // "gongjucache" branches, in both hosts. The other content
                                        // types leave it as it was.
                                        threadflag = true;
                                        if (control.Controls.Count > 0)
                                        {
                                            //销毁control
                                            foreach (Control ctr in control.Controls)
                                            {
                                                ctr.Dispose();
                                            }
                                            // The field is cleared together with the host's
                                            // children, so subjectControl never points at a
                                            // disposed control between the Dispose loop and its
                                            // replacement a few lines down.
                                            subjectControl = null;
                                            control.Controls.Clear();
                                        }
                                        // A null Mode skips the call entirely. For example, Mode
                                        // "gongju" skips it, while any other non-null value such
                                        // as "gongjucache" makes the call with false before the
                                        // new tool control is created.
                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        subjectControl = new SubjectToolUserControl();
                                        control.Controls.Add(subjectControl);
                                        subjectControl.Dock = DockStyle.Fill;
                                        // Reused panes get a fixed width of 360, except in the
                                        // "shitiku" branches, which use 400. Only newly created
                                        // panes take the host's version into account.
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                               
                                        // Returning here skips the creation block after the loop.
                                        // The remaining panes are not examined, so any hidden
                                        // panes after this one stay in the collection until a
                                        // later call reaches them.
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("gongjucache"))
                                    {
                                        control = (BaseUserControl)taskPane.Control;
                                        threadflag = true;
                                        if (control.Controls.Count > 0)
                                        {
                                            //销毁control
                                            foreach (Control ctr in control.Controls)
                                            {
                                                ctr.Dispose();
                                            }
                                            subjectControlCache = null;
                                            control.Controls.Clear();
                                        }
                                        // This branch compares Mode with "gongjucache" instead of
                                        // "gongju". Mode "gongju" therefore triggers the call
                                        // here, while Mode "gongjucache" does not.
                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongjucache"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        subjectControlCache = new SubjectToolUserControlCache();
                                        control.Controls.Add(subjectControlCache);
                                        subjectControlCache.Dock = DockStyle.Fill;
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                               
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("ziyuanku"))
                                    {
                                        control = (BaseUserControl) taskPane.Control;

                                        if (control.Controls.Count > 0)
                                        {
                                            //销毁control
                                            foreach (Control ctr in control.Controls)
                                            {
                                                ctr.Dispose();
                                            }
                                            RuserControl = null;
                                            control.Controls.Clear();
                                        }
                                        // Every branch from here on compares Mode with "gongju".
                                        // With Mode "gongju" no call is made, whichever of these
                                        // content types is being opened.
                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        RuserControl = new PageUserControl(1);
                                        control.Controls.Add(RuserControl);
                                        RuserControl.Dock = DockStyle.Fill;
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                               
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("Mygongzuoshi"))
                                    {
                                        control = (BaseUserControl) taskPane.Control;

                                        if (control.Controls.Count > 0)
                                        {
                                            //销毁control
                                            foreach (Control ctr in control.Controls)
                                            {
                                                ctr.Dispose();
                                            }
                                            MyWorkControl = null;
                                            control.Controls.Clear();
                                        }
                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        MyWorkControl = new MyWorkSpace(1);
                                        control.Controls.Add(MyWorkControl);
                                        MyWorkControl.Dock = DockStyle.Fill;
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                               
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("shiti"))
                                    {
                                        control = (BaseUserControl) taskPane.Control;

                                        if (control.Controls.Count > 0)
                                        {
                                            //销毁control
                                            foreach (Control ctr in control.Controls)
                                            {
                                                ctr.Dispose();
                                            }
                                            MainControl = null;
                                            control.Controls.Clear();
                                        }
                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        MainControl = new MainUserControl();
                                        control.Controls.Add(MainControl);
                                        MainControl.Dock = DockStyle.Fill;
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("shitiku"))
                                    {
                                        control = (BaseUserControl) taskPane.Control;

                                        if (control.Controls.Count > 0)
                                        {
                                            //销毁control
                                            foreach (Control ctr in control.Controls)
                                            {
                                                ctr.Dispose();
                                            }
                                            QuesControl = null;
                                            control.Controls.Clear();
                                        }
                                        
                                       
                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        QuesControl = new QuestionUserControl(1);
                                        control.Controls.Add(QuesControl);
                                        QuesControl.Dock = DockStyle.Fill;
                                        // The question-bank content gets the wider pane of 400.
                                        // The creation block applies the same 400 when this type
                                        // needs a new pane.
                                        myTaskPane.Width = 400;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("shijuanku"))
                                    {
                                        control = (BaseUserControl) taskPane.Control;

                                        if (control.Controls.Count > 0)
                                        {
                                            //销毁control
                                            foreach (Control ctr in control.Controls)
                                            {
                                                ctr.Dispose();
                                            }
                                            CloudPaperControl = null;
                                            control.Controls.Clear();
                                        }
                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        CloudPaperControl = new CloudPaperUserControl(1);
                                        control.Controls.Add(CloudPaperControl);
                                        CloudPaperControl.Dock = DockStyle.Fill;
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else if (taskPane.Control is BaseUserControl && typestr.Equals("beikeku"))
                                    {
                                        control = (BaseUserControl) taskPane.Control;

                                        if (control.Controls.Count > 0)
                                        {
                                            //销毁control
                                            foreach (Control ctr in control.Controls)
                                            {
                                                ctr.Dispose();
                                            }
                                            PrepareControl = null;
                                            control.Controls.Clear();
                                        }
                                        if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                        {
                                            GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                        }
                                        PrepareControl = new PrepareUserControl(1);
                                        control.Controls.Add(PrepareControl);
                                        PrepareControl.Dock = DockStyle.Fill;
                                        myTaskPane.Width = 360;
                                        taskPane.Visible = true;
                                        return;
                                    }
                                    else
                                    {
                                        // This branch is reached when the active window's pane
                                        // does not host a BaseUserControl, or when typestr matches
                                        // none of the values above. The pane is removed and
                                        // myTaskPane is cleared. The break then leaves the scan,
                                        // so the creation block builds a new pane around the fresh
                                        // host from the start of the method. control still refers
                                        // to that fresh host here, because no branch rebound it.
                                        Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
                                        myTaskPane = null;
                                        control.Enabled = true;
                                    
                                        break;
                                    }
                                }
                                else
                                {
                                    // The pane belongs to another window. It is kept, and
                                    // myTaskPane stays null so the scan moves on to the next pane.
                                    myTaskPane = null;
                                }
                            }
                            catch (Exception e)
                            {
                                InfoLog.write("解析taskpane面板异常：" + e, true);
                                // A pane whose properties throw, for example a pane whose window
                                // is already gone, is dropped so it cannot block every later call.
                                // RemoveAt shifts the later panes down here, so the next pane is skipped.
                                Globals.ThisAddIn.CustomTaskPanes.RemoveAt(i);
                                // Clearing myTaskPane lets a later matching pane set it again. If
                                // nothing later matches, the creation block adds a new pane.
                                myTaskPane = null;
                                InfoLog.write("解析taskpane面板异常，移除了当前面板，并且 myTaskPane = null", true);
                            }
                        }
                    }
                }
                else
                {
                    
                            // In PowerPoint the panes are scanned with the same removal rules, but
                            // they are matched through the control's Tag rather than the pane's
                            // Window.
                            if (Globals.ThisAddIn.CustomTaskPanes.Count > 0)
                            {
                                for (int i = 0; i < Globals.ThisAddIn.CustomTaskPanes.Count; i++)
                                {
                                    taskPane = Globals.ThisAddIn.CustomTaskPanes[i];
                                    try
                                    {
                                        // Here only hidden panes are discarded at this step. A
                                        // missing Window is not tested, and a pane without a
                                        // usable control or Tag is handled by the next check.
                                        if (!(bool)taskPane.Visible)
                                        {
                                            // The null check keeps the BaseUserControl test and
                                            // the disposal from touching a pane whose control is
                                            // missing. Such a pane is still removed.
                                            if (taskPane.Control != null)
                                            {
                                                if (taskPane.Control is BaseUserControl)
                                                {
                                                    if (taskPane.Control.Controls.Count > 0)
                                                    {
                                                        foreach (Control ctr in taskPane.Control.Controls)
                                                        {
                                                            ctr.Dispose();
                                                        }
                                                        taskPane.Control.Controls.Clear();
                                                    }
                                                }
                                            }
                                            Globals.ThisAddIn.CustomTaskPanes.RemoveAt(i);
                                            i--;
                                            continue;
                                        }
                                        // Tag is the only link between a PowerPoint pane and its
                                        // window, and it is written only by the creation block at
                                        // the end of the method. A pane with no control or no Tag
                                        // cannot be matched, so it is emptied where possible and
                                        // removed. When Control is null, the type test below is
                                        // false, so only the removal runs.
                                        if (taskPane.Control == null || taskPane.Control.Tag == null)
                                        {
                                            if (taskPane.Control is BaseUserControl)
                                            {
                                                if (taskPane.Control.Controls.Count > 0)
                                                {
                                                    foreach (Control ctr in taskPane.Control.Controls)
                                                    {
                                                        ctr.Dispose();
                                                    }
                                                    taskPane.Control.Controls.Clear();
                                                }
                                            }
                                            Globals.ThisAddIn.CustomTaskPanes.RemoveAt(i);
                                            i--;
                                            continue;
                                        }
                                        // Tag is typed as object, so == compares references: the
                                        // window stored at creation against the current
                                        // ActiveWindow. A pane matches only when both refer to the
                                        // same window object.
                                        if (taskPane.Control.Tag == ((object)Globals.ThisAddIn.PptApplication.ActiveWindow)
                                            )
                                        {
                                            myTaskPane = taskPane;

                                            //只用1个userControl，不同的功能通过添加不同的内容
                                           
                                            if (taskPane.Control is BaseUserControl && typestr.Equals("gongju"))
                                            {
                                                // These branches follow the Word ones, except that
                                                // the content field is reassigned without first
                                                // being cleared. Until the new control is created,
                                                // the field still refers to the disposed one.
                                                control = (BaseUserControl)taskPane.Control;
                                                threadflag = true;
                                                if (control.Controls.Count > 0)
                                                {
                                                    //销毁control
                                                    foreach (Control ctr in control.Controls)
                                                    {
                                                        ctr.Dispose();
                                                    }
                                                    control.Controls.Clear();
                                                }
                                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                                {
                                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                                }
                                                subjectControl = new SubjectToolUserControl();
                                                control.Controls.Add(subjectControl);
                                                subjectControl.Dock = DockStyle.Fill;
                                                myTaskPane.Width = 360;
                                                taskPane.Visible = true;
                               
                                                return;
                                            }
                                            else if (taskPane.Control is BaseUserControl && typestr.Equals("gongjucache"))
                                            {
                                                control = (BaseUserControl)taskPane.Control;
                                                threadflag = true;
                                                if (control.Controls.Count > 0)
                                                {
                                                    //销毁control
                                                    foreach (Control ctr in control.Controls)
                                                    {
                                                        ctr.Dispose();
                                                    }
                                                    control.Controls.Clear();
                                                }
                                                // As in the Word path, only this branch compares
                                                // Mode with "gongjucache". All the other branches
                                                // compare it with "gongju".
                                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongjucache"))
                                                {
                                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                                }
                                                subjectControlCache = new SubjectToolUserControlCache();
                                                control.Controls.Add(subjectControlCache);
                                                subjectControlCache.Dock = DockStyle.Fill;
                                                myTaskPane.Width = 360;
                                                taskPane.Visible = true;
                               
                                                return;
                                            }
                                            else if (taskPane.Control is BaseUserControl && typestr.Equals("ziyuanku"))
                                            {
                                                control = (BaseUserControl)taskPane.Control;

                                                if (control.Controls.Count > 0)
                                                {
                                                    //销毁control
                                                    foreach (Control ctr in control.Controls)
                                                    {
                                                        ctr.Dispose();
                                                    }
                                                    control.Controls.Clear();
                                                }
                                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                                {
                                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                                }
                                                RuserControl = new PageUserControl(1);
                                                control.Controls.Add(RuserControl);
                                                RuserControl.Dock = DockStyle.Fill;
                                                myTaskPane.Width = 360;
                                                taskPane.Visible = true;
                                                return;
                                            }
                                            else if (taskPane.Control is BaseUserControl && typestr.Equals("Mygongzuoshi"))
                                            {
                                                control = (BaseUserControl)taskPane.Control;

                                                if (control.Controls.Count > 0)
                                                {
                                                    //销毁control
                                                    foreach (Control ctr in control.Controls)
                                                    {
                                                        ctr.Dispose();
                                                    }
                                                    control.Controls.Clear();
                                                }
                                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                                {
                                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                                }

                                                MyWorkControl = new MyWorkSpace(1);
                                                control.Controls.Add(MyWorkControl);
                                                MyWorkControl.Dock = DockStyle.Fill;
                                                myTaskPane.Width = 360;
                                                taskPane.Visible = true;
                                                return;
                                            }
                                            else if (taskPane.Control is BaseUserControl && typestr.Equals("shiti"))
                                            {
                                                control = (BaseUserControl)taskPane.Control;

                                                if (control.Controls.Count > 0)
                                                {
                                                    //销毁control
                                                    foreach (Control ctr in control.Controls)
                                                    {
                                                        ctr.Dispose();
                                                    }
                                                    control.Controls.Clear();
                                                }
                                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                                {
                                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                                }
                                                MainControl = new MainUserControl();
                                                control.Controls.Add(MainControl);
                                                MainControl.Dock = DockStyle.Fill;
                                                myTaskPane.Width = 360;
                                                taskPane.Visible = true;
                                                return;
                                            }
                                            else if (taskPane.Control is BaseUserControl && typestr.Equals("shitiku"))
                                            {
                                                control = (BaseUserControl)taskPane.Control;

                                                if (control.Controls.Count > 0)
                                                {
                                                    //销毁control
                                                    foreach (Control ctr in control.Controls)
                                                    {
                                                        ctr.Dispose();
                                                    }
                                                    control.Controls.Clear();
                                                }
                                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                                {
                                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                                }
                                                QuesControl = new QuestionUserControl(1);
                                                control.Controls.Add(QuesControl);
                                                QuesControl.Dock = DockStyle.Fill;
                                                myTaskPane.Width = 400;
                                                taskPane.Visible = true;
                                                return;
                                            }
                                            else if (taskPane.Control is BaseUserControl && typestr.Equals("shijuanku"))
                                            {
                                                control = (BaseUserControl)taskPane.Control;

                                                if (control.Controls.Count > 0)
                                                {
                                                    //销毁control
                                                    foreach (Control ctr in control.Controls)
                                                    {
                                                        ctr.Dispose();
                                                    }
                                                    control.Controls.Clear();
                                                }
                                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                                {
                                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                                }
                                                CloudPaperControl = new CloudPaperUserControl(1);
                                                control.Controls.Add(CloudPaperControl);
                                                CloudPaperControl.Dock = DockStyle.Fill;
                                                myTaskPane.Width = 360;
                                                taskPane.Visible = true;
                                                return;
                                            }
                                            else if (taskPane.Control is BaseUserControl && typestr.Equals("beikeku"))
                                            {
                                                control = (BaseUserControl)taskPane.Control;

                                                if (control.Controls.Count > 0)
                                                {
                                                    //销毁control
                                                    foreach (Control ctr in control.Controls)
                                                    {
                                                        ctr.Dispose();
                                                    }
                                                    control.Controls.Clear();
                                                }
                                                if (ThisAddIn.xmlTree.Mode != null && !ThisAddIn.xmlTree.Mode.Equals("gongju"))
                                                {
                                                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                                                }
                                                PrepareControl = new PrepareUserControl(1);
                                                control.Controls.Add(PrepareControl);
                                                PrepareControl.Dock = DockStyle.Fill;
                                                myTaskPane.Width = 360;
                                                taskPane.Visible = true;
                                                return;
                                            }
                                            else
                                            {
                                                // This mirrors the Word fallback. The matched pane
                                                // is removed, and the break leaves myTaskPane null,
                                                // so a new pane wrapping the fresh host is created
                                                // next.
                                                Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
                                                myTaskPane = null;
                                                control.Enabled = true;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            myTaskPane = null;
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        InfoLog.write("解析taskpane面板异常：" + e, true);

                                        // This handles a failing pane the same way as the Word
                                        // catch, including not stepping the index back after
                                        // RemoveAt.
                                        Globals.ThisAddIn.CustomTaskPanes.RemoveAt(i);
                                        myTaskPane = null;
                                        InfoLog.write("解析taskpane面板异常，移除了当前面板，并且 myTaskPane = null", true);
                                    }
                                }
                            }
                }
                        // A pane is created when the scan found no panes, removed all it saw,
                        // found only other windows' panes, or ended in a fallback or catch. In
                        // every reuse case the method has already returned.
                        if (myTaskPane == null)
                        {
                            //添加新Control


                            string xkText = ThisAddIn._label_text;   //SubjectName
                            // The switch fills the fresh host with the control for typestr and
                            // stores it in the matching field. A typestr that matches no case adds
                            // nothing, and the pane is created with an empty host. The pane title
                            // comes from ThisAddIn._label_text.
                            switch (typestr)
                            {
                                case "gongjucache":
                                    // Unlike the reuse branches, these cases do not set threadflag
                                    // or call ChangeXmlTreeMsg. They only build and dock the
                                    // content.
                                    subjectControlCache = new SubjectToolUserControlCache();
                                    control.Controls.Add(subjectControlCache);
                                    subjectControlCache.Dock = DockStyle.Fill;
                                    break;
                                case "gongju":
                                    subjectControl = new SubjectToolUserControl();
                                    control.Controls.Add(subjectControl);
                                    subjectControl.Dock = DockStyle.Fill;

                                    break;
                                case "ziyuanku":
                                   
                                    RuserControl = new PageUserControl(1);
                                    control.Controls.Add(RuserControl);
                                    RuserControl.Dock = DockStyle.Fill;
                                    break;
                                case "shiti":
                                    MainControl = new MainUserControl();
                                    control.Controls.Add(MainControl);
                                    MainControl.Dock = DockStyle.Fill;
                                    break;
                                case "shitiku":
                                    QuesControl = new QuestionUserControl(1);
                                    control.Controls.Add(QuesControl);
                                    QuesControl.Dock = DockStyle.Fill;
                                    break;
                                case "shijuanku":
                                    CloudPaperControl = new CloudPaperUserControl(1);
                                    control.Controls.Add(CloudPaperControl);
                                    CloudPaperControl.Dock = DockStyle.Fill;
                                    break;
                                case "beikeku":
                                    PrepareControl = new PrepareUserControl(1);
                                    control.Controls.Add(PrepareControl);
                                    PrepareControl.Dock = DockStyle.Fill;
                                    break;
                                case "Mygongzuoshi":
                                    MyWorkControl = new MyWorkSpace(1);
                                    control.Controls.Add(MyWorkControl);
                                    MyWorkControl.Dock = DockStyle.Fill;
                                    break;

                            }
                            // With no window argument, the Word pane is added for the active
                            // document window. That Window is what the scan compares against on
                            // later calls.
                            if (Globals.ThisAddIn.Owner == 0)
                            {
                                //选择word
                                myTaskPane = Globals.ThisAddIn.CustomTaskPanes.Add(control, xkText);
                                // Every pane created here is also appended to panelist, whichever
                                // host it belongs to.
                                panelist.Add(myTaskPane);
                                // Width for a new Word pane: "shiti" always gets 360 and "shitiku"
                                // gets 400. Every other type gets 360 or 340 depending on the host
                                // version string.
                                if (typestr.Equals("shiti"))
                                {
                                     myTaskPane.Width = 360;
                                }
                                else if (typestr.Equals("shitiku"))
                                {
                                     myTaskPane.Width = 400;
                                }
                                else
                                {
                                    // The version test is a substring match. A version string
                                    // containing "15" or "16" gives 360, and any other string
                                    // gives 340.
                                    if (Globals.ThisAddIn.WordApplication.Version.Contains("15") || Globals.ThisAddIn.WordApplication.Version.Contains("16"))
                                    {
                                        myTaskPane.Width = 360;
                                    }
                                    else
                                    {
                                        myTaskPane.Width = 340;
                                    }
                                }
                       
                            }
                            else
                            { 
                                // The PowerPoint pane is bound explicitly to the active
                                // presentation window, which the Tag written below then records
                                // for later matching.
                                myTaskPane = Globals.ThisAddIn.CustomTaskPanes.Add(control, xkText, (object)Globals.ThisAddIn.PptApplication.ActiveWindow);
                                panelist.Add(myTaskPane);
                                // This uses the same substring rule as Word. Here it applies to
                                // every content type, so "shitiku" also gets 360 or 340 rather
                                // than 400.
                                if (Globals.ThisAddIn.PptApplication.Version.Contains("15") || Globals.ThisAddIn.PptApplication.Version.Contains("16"))
                                {
                                    myTaskPane.Width = 360;
                                }
                                else
                                {
                                    myTaskPane.Width = 340;
                                }
                            }
                            // Storing the pane's Window in its control's Tag is what lets the
                            // PowerPoint scan recognise this pane later. Without it, the
                            // untagged-pane check would remove the pane on the next call. The Tag
                            // is written in the Word path too, although Word matches on Window
                            // directly.
                            myTaskPane.Control.Tag = myTaskPane.Window;
                            // The visibility handler is attached only when a pane is created.
                            // Reused panes return before reaching this line, so a pane never
                            // receives the same handler twice from this method.
                            myTaskPane.VisibleChanged += new EventHandler(myTaskPane_VisibleChanged);

                            // New panes open docked on the right edge of the window.
                            myTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                            // The restriction prevents the pane from being docked horizontally, at
                            // the top or bottom, so it stays a side panel.
                            myTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;
                        }

                
             }
             catch (Exception e)
             {
                 // This catches failures outside the per-pane handlers, for example while reading
                 // the active window, building a content control or adding the new pane. Only the
                 // exception message is shown to the user, and the method returns without a pane
                 // being guaranteed.
                 MessageBox.Show("获取展示资源面板异常：" + e.Message, "提示");
             }
        }
    }
}
