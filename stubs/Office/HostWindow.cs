// Stand-in host window: draws the add-in ribbons as WinForms controls that raise the ribbon events, shows the document text and docks the custom task panes (not the real library)
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;
using WordApp = Microsoft.Office.Interop.Word.Application;
using PptApp = Microsoft.Office.Interop.PowerPoint.Application;

namespace Microsoft.Office.Tools
{
    public class HostWindow : Form
    {
        static readonly Dictionary<object, HostWindow> windows = new Dictionary<object, HostWindow>();
        readonly object app;
        readonly TabControl ribbon = new TabControl { Dock = DockStyle.Top, Height = 170 };
        readonly TextBox body = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = true };
        readonly Timer timer = new Timer { Interval = 300 };
        readonly List<Control> paneHolders = new List<Control>();
        int seen = -1;

        // The window of a host application (made on first use); the host example passes it to Application.Run.
        public static HostWindow Of(object application)
        {
            HostWindow w;
            if (!windows.TryGetValue(application, out w)) windows[application] = w = new HostWindow(application);
            return w;
        }

        internal static void ShowFor(object application, bool show)
        {
            HostWindow w;
            if (windows.TryGetValue(application, out w) && w.InvokeRequired) { w.BeginInvoke((Action)(() => ShowFor(application, show))); return; }
            if (w == null && show && System.Threading.Thread.CurrentThread.IsBackground && (hostThread == null || hostThread.InvokeRequired)) { OnHostThread(() => ShowFor(application, show)); return; }
            if (show) { w = Of(application); w.Show(); w.Activate(); }
            else if (w != null) w.Hide();
        }

        // A worker thread that shows the host (a program driving it from outside) has the host windows on a UI thread,
        // as the real host runs its own: the program's own where it runs one (Mono's X11 driver does not stand two UI
        // threads on one display), else one the stand-in starts.
        static Control hostThread;
        static void OnHostThread(Action a)
        {
            lock (windows)
                if (hostThread == null && (hostThread = ProgramUi()) == null)
                {
                    var ready = new System.Threading.ManualResetEvent(false);
                    var t = new System.Threading.Thread(() => { hostThread = new Control(); hostThread.CreateControl(); ready.Set(); System.Windows.Forms.Application.Run(); }) { IsBackground = true };
                    t.SetApartmentState(System.Threading.ApartmentState.STA);
                    t.Start();
                    ready.WaitOne();
                }
            hostThread.Invoke(a);
        }

        // A form of the program's own, on the program's UI thread: a program whose Main is [STAThread] shows one at start,
        // which a worker thread it started may have to wait for (null where none shows).
        internal static Form ProgramUi()
        {
            System.Reflection.MethodInfo main = System.Reflection.Assembly.GetEntryAssembly()?.EntryPoint;
            for (int i = 0; i < 50; i++, System.Threading.Thread.Sleep(100))
            {
                Form own = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is HostWindow) && f.IsHandleCreated);
                if (own != null || main == null || !main.IsDefined(typeof(STAThreadAttribute), false)) return own;
            }
            return null;
        }

        HostWindow(object application)
        {
            app = application;
            Text = application is WordApp ? "Document host" : "Slides host";
            Size = new Size(1100, 750);
            body.Font = new Font(FontFamily.GenericSansSerif, 10f);
            body.ReadOnly = application is PptApp;
            body.TextChanged += (s, e) => { if (body.Focused) PushText(); };
            body.MouseUp += (s, e) => Pick();
            Controls.Add(body);
            Controls.Add(ribbon);
            timer.Tick += (s, e) => Sync();
            Activated += (s, e) => { if (app is PptApp) ((PptApp)app).RaiseSelectionChange(); };
            timer.Start();
            Sync();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            windows.Remove(app);
            HostRuntime.Unload();
            if (app is WordApp) ((WordApp)app).Quit(); else ((PptApp)app).Quit();
        }

        void Sync()
        {
            if (!body.Focused || !body.Modified) { string t = DocText(); if (t != body.Text) body.Text = t; }
            if (seen == HostRuntime.Version) return;
            seen = HostRuntime.Version;
            SuspendLayout();
            try { BuildRibbon(); BuildPanes(); }
            catch (InvalidOperationException) { seen = -1; } // the add-in changed a list meanwhile: draw again on the next tick
            ResumeLayout();
        }

        string DocText()
        {
            if (app is WordApp)
            {
                WordApp w = (WordApp)app;
                return w.Documents.Count == 0 ? "" : w.ActiveDocument.text.ToString(0, w.ActiveDocument.text.Length - 1).Replace("\r", "\r\n").Replace("\v", "\r\n");
            }
            PptApp p = (PptApp)app;
            if (p.Presentations.Count == 0) return "";
            StringBuilder sb = new StringBuilder();
            foreach (Interop.PowerPoint.Slide s in p.ActivePresentation.Slides.list)
            {
                sb.Append("[").Append(s.SlideIndex).Append("]\r\n");
                foreach (Interop.PowerPoint.Shape sh in s.Shapes.list)
                    sb.Append("  ").Append(sh.TextFrame.text.Length > 0 ? sh.TextFrame.text : "<" + sh.Name + ">").Append("\r\n");
            }
            return sb.ToString();
        }

        // A click in a text document's text puts the document's selection there. In the slide list, clicking a slide's
        // line selects that slide, and clicking a shape's line selects that shape in the window, as clicking it on the slide does.
        void Pick()
        {
            WordApp w = app as WordApp;
            if (w != null && w.Documents.Count > 0) w.Selection.SetRange(DocPos(body.SelectionStart), DocPos(body.SelectionStart + body.SelectionLength));
            PptApp p = app as PptApp;
            if (p == null || p.Presentations.Count == 0) return;
            int line = body.Text.Substring(0, body.SelectionStart).Count(c => c == '\n'), n = 0;
            Interop.PowerPoint.Selection sel = p.ActivePresentation.Window.Selection;
            sel.shapes.Clear();
            foreach (Interop.PowerPoint.Slide s in p.ActivePresentation.Slides.list)
            {
                if (n++ == line) sel.slide = s; // the slide's own line
                foreach (Interop.PowerPoint.Shape sh in s.Shapes.list) if (n++ == line) { sel.shapes.Add(sh); sel.slide = s; }
            }
            p.RaiseSelectionChange();
        }

        // The document position of a place in the text box (a line end there is "\r\n", or "\n" where the user typed one).
        int DocPos(int i) { return body.Text.Substring(0, i).Replace("\r\n", "\r").Length; }

        // Typing in the text box of a text document changes the part of the document that was edited.
        void PushText()
        {
            WordApp w = app as WordApp;
            if (w == null || w.Documents.Count == 0) return;
            string t = body.Text.Replace("\r\n", "\r").Replace('\n', '\r') + "\r", old = w.ActiveDocument.text.ToString().Replace('\v', '\r'); // a line break shows as a line end
            int p = 0, q = 0;
            while (p < old.Length && p < t.Length && old[p] == t[p]) p++;
            while (q < old.Length - p && q < t.Length - p && old[old.Length - 1 - q] == t[t.Length - 1 - q]) q++;
            if (p < old.Length - q || p < t.Length - q) w.ActiveDocument.Replace(p, old.Length - q, t.Substring(p, t.Length - q - p));
        }

        void BuildRibbon()
        {
            int sel = ribbon.SelectedIndex, scroll = sel < 0 ? 0 : -((ScrollableControl)ribbon.TabPages[sel].Controls[0]).AutoScrollPosition.X;
            TabPage[] old = ribbon.TabPages.Cast<TabPage>().ToArray();
            ribbon.TabPages.Clear();
            foreach (TabPage o in old) o.Dispose(); // their windows go with them
            foreach (RibbonBase rb in HostRuntime.Ribbons.Where(r => r.Host == app)) // an add-in loaded for another application is not in this one
                foreach (RibbonTab tab in rb.Tabs.Where(t => t.Visible))
                {
                    TabPage page = new TabPage(tab.Label ?? tab.Name ?? "Add-in");
                    FlowLayoutPanel groups = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true };
                    foreach (RibbonGroup g in tab.Groups.Where(x => x.Visible))
                    {
                        GroupBox box = new GroupBox { Text = g.Label };
                        FlowLayoutPanel items = new FlowLayoutPanel { Location = new Point(3, 16), FlowDirection = FlowDirection.TopDown, WrapContents = true };
                        foreach (RibbonControl c in g.Items.Where(x => x.Visible)) items.Controls.Add(Make(c));
                        items.Size = items.GetPreferredSize(new Size(0, 90)); // every column of the group (Mono's auto-size keeps one)
                        box.Size = new Size(Math.Max(60, items.Width + 6), Math.Max(90, items.Height + 20));
                        box.Controls.Add(items);
                        groups.Controls.Add(box);
                    }
                    page.Controls.Add(groups);
                    ribbon.TabPages.Add(page);
                }
            if (sel >= 0 && sel < ribbon.TabPages.Count) { ribbon.SelectedIndex = sel; ((ScrollableControl)ribbon.SelectedTab.Controls[0]).AutoScrollPosition = new Point(scroll, 0); } // stay where the user scrolled
        }

        // As in Office, an exception out of an add-in's ribbon handler ends only that callback; one out of a dialog it opens
        // (which Mono would let end every message loop) closes the callback's dialogs. A modal form that disposes itself
        // leaves its owner disabled under Mono: the window is enabled again after the callback.
        void Raise(Action handler)
        {
            System.Threading.ThreadExceptionEventHandler end = (s, e) =>
            {
                Console.WriteLine(e.Exception);
                foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(x => x.Modal).ToArray()) f.Close();
            };
            System.Windows.Forms.Application.ThreadException += end;
            try { handler(); }
            catch (Exception ex) { Console.WriteLine(ex); }
            finally { System.Windows.Forms.Application.ThreadException -= end; Enabled = true; }
        }

        Control Make(RibbonControl c)
        {
            Control w;
            if (c is RibbonSeparator) return new Label { Width = 2, Height = 70, BorderStyle = BorderStyle.Fixed3D };
            if (c is RibbonToggleButton)
            {
                RibbonToggleButton t = (RibbonToggleButton)c;
                CheckBox cb = new CheckBox { Checked = t.Checked, Appearance = c is RibbonCheckBox ? Appearance.Normal : Appearance.Button };
                cb.Click += (s, e) => Raise(() => { t.Checked = cb.Checked; t.PerformClick(); });
                w = cb;
            }
            else if (c is RibbonGallery || c is RibbonSplitButton)
            {
                Button b = new Button();
                b.Click += (s, e) => Raise(() =>
                {
                    ContextMenuStrip menu = new ContextMenuStrip();
                    if (c is RibbonGallery)
                    {
                        RibbonGallery g = (RibbonGallery)c;
                        g.RaiseItemsLoading();
                        foreach (RibbonDropDownItem it in g.Items)
                        {
                            RibbonDropDownItem item = it;
                            menu.Items.Add(item.Label, item.Image, (s2, e2) => Raise(() => { g.SelectedItem = item; g.PerformClick(); }));
                        }
                    }
                    else
                    {
                        RibbonSplitButton sb = (RibbonSplitButton)c;
                        menu.Items.Add(sb.Label, null, (s2, e2) => Raise(sb.PerformClick));
                        foreach (RibbonControl it in sb.Items.Where(x => x.Visible))
                        {
                            RibbonControl item = it;
                            menu.Items.Add(item.Label, item.Image, (s2, e2) => Raise(() => { if (item is RibbonToggleButton) ((RibbonToggleButton)item).Checked = !((RibbonToggleButton)item).Checked; item.PerformClick(); }));
                        }
                    }
                    menu.Show(b, new Point(0, b.Height));
                });
                w = b;
            }
            else
            {
                Button b = new Button();
                b.Click += (s, e) => Raise(c.PerformClick);
                w = b;
            }
            w.Text = (c.ShowLabel ? c.Label : "") + (c is RibbonGallery || c is RibbonSplitButton ? " ▾" : "");
            w.Enabled = c.Enabled;
            w.AutoSize = true;
            w.Name = c.Name ?? "";
            if (c.ShowImage && c.Image != null && w is ButtonBase)
            {
                int px = c.ControlSize == RibbonControlSize.RibbonControlSizeLarge ? 32 : 16;
                ((ButtonBase)w).Image = new Bitmap(c.Image, px, px);
                ((ButtonBase)w).TextImageRelation = px == 32 ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText;
            }
            return w;
        }

        // Each visible task pane sits in a titled panel docked as it asks.
        void BuildPanes()
        {
            foreach (Control h in paneHolders) { h.Controls.Clear(); Controls.Remove(h); h.Dispose(); }
            paneHolders.Clear();
            Controls.Remove(ribbon);
            foreach (CustomTaskPane p in HostRuntime.TaskPanes.Where(x => x.Host == app && x.Visible && x.Control != null))
            {
                DockStyle dock = p.DockPosition == MsoCTPDockPosition.msoCTPDockPositionLeft ? DockStyle.Left
                    : p.DockPosition == MsoCTPDockPosition.msoCTPDockPositionTop ? DockStyle.Top
                    : p.DockPosition == MsoCTPDockPosition.msoCTPDockPositionBottom ? DockStyle.Bottom : DockStyle.Right;
                Panel holder = new Panel { Dock = dock, Width = p.Width, Height = p.Height, BorderStyle = BorderStyle.FixedSingle };
                p.Control.Dock = DockStyle.Fill;
                holder.Controls.Add(p.Control);
                holder.Controls.Add(new Label { Text = p.Title, Dock = DockStyle.Top, Height = 20, BackColor = SystemColors.ControlDark });
                Controls.Add(holder);
                paneHolders.Add(holder);
            }
            Controls.Add(ribbon);
        }
    }
}
