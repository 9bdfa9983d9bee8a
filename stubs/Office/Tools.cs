// Stand-in for the add-in runtime (namespaces Microsoft.Office.Tools, .Tools.Word, .Tools.Ribbon, Microsoft.VisualStudio.Tools.Applications.Runtime): add-in base, task panes, ribbon model (not the real library)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Win32;
using Microsoft.Office.Tools.Ribbon;
using WordApp = Microsoft.Office.Interop.Word.Application;
using PptApp = Microsoft.Office.Interop.PowerPoint.Application;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index) { }
    }
}

namespace Microsoft.Office.Tools
{
    public interface ICachedDataProvider
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostItem);
        void StartCaching(object hostItem, string memberName);
        void StopCaching(object hostItem, string memberName);
        bool IsCached(object hostItem, string memberName);
        bool NeedsFill(object hostItem, string memberName);
    }

    // The host side: the ribbons and task panes the host window shows, and the add-in start-up.
    public static class HostRuntime
    {
        internal static readonly List<RibbonBase> Ribbons = new List<RibbonBase>();
        internal static readonly List<CustomTaskPane> TaskPanes = new List<CustomTaskPane>();
        internal static int Version; // bumped on every ribbon or pane change; the host window redraws on it

        static readonly List<AddInBase> loaded = new List<AddInBase>();

        // Starts an add-in the way the runtime does and lists it in the application's COMAddIns.
        public static COMAddIn Load(AddInBase addIn, object application, string description)
        {
            addIn.Host = application;
            addIn.RunStartup();
            loaded.Add(addIn);
            COMAddIns list = application is WordApp ? ((WordApp)application).COMAddIns : ((PptApp)application).COMAddIns;
            return list.Add(description, addIn.AutomationObject());
        }

        // Loads the add-ins registered for the host when it starts, as Office does: the keys
        // HKLM\SOFTWARE\Microsoft\Office\<host>\Addins\<name> with LoadBehavior 3; Manifest names the add-in's
        // manifest, the stand-in loads the dll of the same name beside it; Description is its name in COMAddIns.
        // An add-in keeps static state, of which each Office process has its own: here all applications share one
        // process, so an add-in already started is not started again for a later application (such as a hidden one it makes).
        // A worker thread of a program with a UI thread of its own loads them on that thread, where the host windows are.
        internal static void LoadRegistered(object application, string host)
        {
            Form ui = System.Threading.Thread.CurrentThread.IsBackground ? HostWindow.ProgramUi() : null;
            if (ui != null && ui.InvokeRequired) { ui.Invoke((Action)(() => LoadRegistered(application, host))); return; }
            using (RegistryKey addins = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Office\" + host + @"\Addins"))
                foreach (string name in addins == null ? new string[0] : addins.GetSubKeyNames())
                    using (RegistryKey key = addins.OpenSubKey(name))
                        try
                        {
                            if (Convert.ToInt32(key.GetValue("LoadBehavior", 0)) != 3) continue;
                            string manifest = new Uri(Convert.ToString(key.GetValue("Manifest")).Split('|')[0]).LocalPath;
                            Type type = Assembly.LoadFrom(Path.ChangeExtension(manifest, ".dll")).GetExportedTypes().First(t => t.IsSubclassOf(typeof(AddInBase)));
                            if (loaded.Exists(a => a.GetType() == type)) continue;
                            var factory = new Microsoft.Office.Tools.Word.ApplicationFactory(application);
                            Load((AddInBase)Activator.CreateInstance(type, factory, factory), application, Convert.ToString(key.GetValue("Description", name)));
                        }
                        catch (Exception e) { Console.Error.WriteLine("add-in " + name + " not loaded: " + e); }
        }

        // Shuts the loaded add-ins down (the host window does this when it closes).
        internal static void Unload() { foreach (AddInBase a in loaded) a.RunShutdown(); loaded.Clear(); }
    }

    public class Factory : IServiceProvider
    {
        readonly RibbonFactory ribbonFactory = new RibbonFactory();
        public Factory(object hostApplication) { HostApplication = hostApplication; }
        internal readonly object HostApplication;
        public RibbonFactory GetRibbonFactory() { return ribbonFactory; }
        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object hostItem, string primaryCookie, string identifier, object container)
        {
            return new CustomTaskPaneCollection(HostApplication);
        }
        public object GetService(Type serviceType) { return serviceType.IsInstanceOfType(HostApplication) ? HostApplication : null; }
    }

    public abstract class AddInBase
    {
        IServiceProvider services;
        bool started;
        internal object Host; // the application it was loaded for: its ribbons and panes show in that application's window only
        protected AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            services = serviceProvider ?? factory;
        }
        public event EventHandler Startup;
        public event EventHandler Shutdown;
        public object DataHost { get { return null; } }

        protected T GetHostItem<T>(Type type, string primaryCookie) { object o = services.GetService(type); return o is T ? (T)o : default(T); }
        protected virtual void Initialize() { }
        protected virtual void FinishInitialization() { }
        protected virtual void InitializeDataBindings() { }
        protected virtual void OnStartup() { if (Startup != null) Startup(this, EventArgs.Empty); }
        protected virtual void OnShutdown() { if (Shutdown != null) Shutdown(this, EventArgs.Empty); }
        protected void BeginInit() { }
        protected void EndInit() { }
        protected virtual object RequestComAddInAutomationService() { return null; }
        protected virtual IRibbonExtension[] CreateRibbonObjects() { return new IRibbonExtension[0]; }
        // The ribbons of CreateRibbonObjects go on the host window.
        protected virtual object CreateRibbonExtensibilityObject()
        {
            foreach (IRibbonExtension r in CreateRibbonObjects())
                if (r is RibbonBase && !HostRuntime.Ribbons.Contains((RibbonBase)r)) { ((RibbonBase)r).Host = Host; HostRuntime.Ribbons.Add((RibbonBase)r); }
            return null;
        }

        internal void RunStartup()
        {
            if (started) return;
            started = true;
            Initialize();
            InitializeDataBindings();
            CreateRibbonExtensibilityObject();
            FinishInitialization();
            foreach (RibbonBase r in HostRuntime.Ribbons.ToArray()) r.RaiseLoad();
            HostRuntime.Version++;
        }
        internal void RunShutdown() { if (started) { started = false; OnShutdown(); } }
        internal object AutomationObject() { return RequestComAddInAutomationService(); }
    }

    public class CustomTaskPane : IDisposable
    {
        bool visible;
        MsoCTPDockPosition dock = MsoCTPDockPosition.msoCTPDockPositionRight;
        int width = 300, height = 200;
        internal CustomTaskPane(UserControl control, string title, object window)
        {
            Control = control; Title = title; Window = window;
        }
        public UserControl Control { get; private set; }
        public string Title { get; private set; }
        public object Window { get; private set; }
        internal object Host; // the application of the add-in that made it
        public event EventHandler VisibleChanged;
        public bool Visible
        {
            get { return visible; }
            set { if (visible == value) return; visible = value; HostRuntime.Version++; if (VisibleChanged != null) VisibleChanged(this, EventArgs.Empty); }
        }
        public MsoCTPDockPosition DockPosition
        {
            get { return dock; }
            set { dock = value; HostRuntime.Version++; }
        }
        public MsoCTPDockPositionRestrict DockPositionRestrict { get; set; }
        public int Width { get { return width; } set { width = value; HostRuntime.Version++; } }
        public int Height { get { return height; } set { height = value; HostRuntime.Version++; } }
        public void Dispose() { visible = false; HostRuntime.TaskPanes.Remove(this); HostRuntime.Version++; }
    }

    public class CustomTaskPaneCollection : IDisposable
    {
        readonly List<CustomTaskPane> panes = new List<CustomTaskPane>();
        readonly object host;
        internal CustomTaskPaneCollection(object host) { this.host = host; }
        public int Count { get { return panes.Count; } }
        public CustomTaskPane this[int index] { get { return panes[index]; } }
        public CustomTaskPane Add(UserControl control, string title)
        {
            object w = host is WordApp ? (object)((WordApp)host).ActiveWindow : host is PptApp ? ((PptApp)host).ActiveWindow : null;
            return Add(control, title, w);
        }
        public CustomTaskPane Add(UserControl control, string title, object window)
        {
            CustomTaskPane p = new CustomTaskPane(control, title, window) { Host = host };
            IntPtr handle = control.Handle; // Office puts the control in its pane window at once, so it can take BeginInvoke
            panes.Add(p); HostRuntime.TaskPanes.Add(p); HostRuntime.Version++;
            return p;
        }
        public bool Remove(CustomTaskPane customTaskPane) { customTaskPane.Dispose(); return panes.Remove(customTaskPane); }
        public void RemoveAt(int index) { Remove(panes[index]); }
        public void BeginInit() { }
        public void EndInit() { }
        public void Dispose() { foreach (CustomTaskPane p in panes.ToArray()) Remove(p); }
    }
}

namespace Microsoft.Office.Tools.Word
{
    // Globals.Factory: the factory of the host the add-in was loaded into (text-document or slide-show stand-in).
    public class ApplicationFactory : Factory
    {
        public ApplicationFactory(object hostApplication) : base(hostApplication) { }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);
    public enum RibbonControlIdType { Custom }

    public interface IRibbonExtension { }

    public class RibbonControlEventArgs : EventArgs
    {
        internal RibbonControlEventArgs(RibbonControl control) { Control = control; }
        public RibbonControl Control { get; private set; }
    }
    public class RibbonUIEventArgs : EventArgs { }

    public class RibbonControlId { public RibbonControlIdType ControlIdType { get; set; } }

    public class RibbonComponent
    {
        string name;
        public string Name { get { return name; } set { name = value; HostRuntime.Version++; } }
        public object Tag { get; set; }
        public RibbonComponent Parent { get; internal set; }
        public void SuspendLayout() { }
        public void ResumeLayout() { HostRuntime.Version++; }
        public void ResumeLayout(bool performLayout) { HostRuntime.Version++; }
        public void PerformLayout() { HostRuntime.Version++; }
        internal static void Changed() { HostRuntime.Version++; }
    }

    // List that sets Parent on its items and tells the host window about changes.
    internal class RibbonList<T> : System.Collections.ObjectModel.Collection<T> where T : RibbonComponent
    {
        readonly RibbonComponent owner;
        internal RibbonList(RibbonComponent owner) { this.owner = owner; }
        protected override void InsertItem(int index, T item) { if (item != null) item.Parent = owner; base.InsertItem(index, item); HostRuntime.Version++; }
        protected override void SetItem(int index, T item) { if (item != null) item.Parent = owner; base.SetItem(index, item); HostRuntime.Version++; }
        protected override void RemoveItem(int index) { base.RemoveItem(index); HostRuntime.Version++; }
        protected override void ClearItems() { base.ClearItems(); HostRuntime.Version++; }
    }

    public class RibbonControl : RibbonComponent
    {
        bool enabled = true, visible = true;
        string label;
        public bool Enabled { get { return enabled; } set { enabled = value; Changed(); } }
        public bool Visible { get { return visible; } set { visible = value; Changed(); } }
        public string Label { get { return label; } set { label = value; Changed(); } }
        public string Description { get; set; }
        public System.Drawing.Image Image { get; set; }
        public bool ShowImage { get; set; }
        public bool ShowLabel { get; set; } = true;
        public RibbonControlSize ControlSize { get; set; }
        public event RibbonControlEventHandler Click;
        // Raised by the host window when the user clicks the control.
        internal void PerformClick() { if (Click != null) Click(this, new RibbonControlEventArgs(this)); }
    }

    public class RibbonButton : RibbonControl { }
    public class RibbonToggleButton : RibbonControl
    {
        bool isChecked;
        public bool Checked { get { return isChecked; } set { isChecked = value; Changed(); } }
    }
    public class RibbonCheckBox : RibbonToggleButton { }
    public class RibbonSeparator : RibbonControl { }
    public class RibbonSplitButton : RibbonControl
    {
        public RibbonSplitButton() { Items = new RibbonList<RibbonControl>(this); }
        public IList<RibbonControl> Items { get; private set; }
    }
    public class RibbonDropDownItem : RibbonComponent
    {
        public string Label { get; set; }
        public System.Drawing.Image Image { get; set; }
    }
    public class RibbonGallery : RibbonControl
    {
        public RibbonGallery() { Items = new RibbonList<RibbonDropDownItem>(this); }
        public IList<RibbonDropDownItem> Items { get; private set; }
        public RibbonDropDownItem SelectedItem { get; set; }
        public int ColumnCount { get; set; }
        public int RowCount { get; set; }
        public event RibbonControlEventHandler ItemsLoading;
        internal void RaiseItemsLoading() { if (ItemsLoading != null) ItemsLoading(this, new RibbonControlEventArgs(this)); }
    }

    public class RibbonGroup : RibbonControl
    {
        public RibbonGroup() { Items = new RibbonList<RibbonControl>(this); }
        public IList<RibbonControl> Items { get; private set; }
    }
    public class RibbonTab : RibbonControl
    {
        public RibbonTab() { Groups = new RibbonList<RibbonGroup>(this); ControlId = new RibbonControlId(); }
        public IList<RibbonGroup> Groups { get; private set; }
        public RibbonControlId ControlId { get; private set; }
    }

    public class RibbonFactory
    {
        public RibbonTab CreateRibbonTab() { return new RibbonTab(); }
        public RibbonGroup CreateRibbonGroup() { return new RibbonGroup(); }
        public RibbonButton CreateRibbonButton() { return new RibbonButton(); }
        public RibbonToggleButton CreateRibbonToggleButton() { return new RibbonToggleButton(); }
        public RibbonCheckBox CreateRibbonCheckBox() { return new RibbonCheckBox(); }
        public RibbonSplitButton CreateRibbonSplitButton() { return new RibbonSplitButton(); }
        public RibbonGallery CreateRibbonGallery() { return new RibbonGallery(); }
        public RibbonDropDownItem CreateRibbonDropDownItem() { return new RibbonDropDownItem(); }
        public RibbonSeparator CreateRibbonSeparator() { return new RibbonSeparator(); }
    }

    public class RibbonBase : RibbonComponent, IRibbonExtension
    {
        bool loaded;
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            Tabs = new RibbonList<RibbonTab>(this);
        }
        public RibbonFactory Factory { get; private set; }
        public IList<RibbonTab> Tabs { get; private set; }
        public string RibbonType { get; set; }
        internal object Host;
        public event RibbonUIEventHandler Load;
        internal void RaiseLoad() { if (loaded) return; loaded = true; if (Load != null) Load(this, new RibbonUIEventArgs()); }
        protected virtual void Dispose(bool disposing) { }
    }

    public class RibbonCollectionBase
    {
        public RibbonCollectionBase(RibbonFactory factory) { }
        protected T GetRibbon<T>() where T : RibbonBase
        {
            foreach (RibbonBase r in HostRuntime.Ribbons) if (r is T) return (T)r;
            return null;
        }
    }
}
