namespace SolroRa
{
    /// <summary>
    /// 加载项的全局对象：加载项本身、宿主工厂和功能区集合（VSTO 生成的部分）
    /// </summary>
    internal sealed partial class Globals
    {
        private Globals()
        {
        }

        private static ThisAddIn _ThisAddIn;
        private static global::Microsoft.Office.Tools.Word.ApplicationFactory _factory;
        private static ThisRibbonCollection _ThisRibbonCollection;

        internal static ThisAddIn ThisAddIn
        {
            get { return _ThisAddIn; }
            set { _ThisAddIn = value; }
        }

        internal static global::Microsoft.Office.Tools.Word.ApplicationFactory Factory
        {
            get { return _factory; }
            set { _factory = value; _ThisRibbonCollection = null; }
        }

        internal static ThisRibbonCollection Ribbons
        {
            get
            {
                if (_ThisRibbonCollection == null)
                {
                    _ThisRibbonCollection = new ThisRibbonCollection(_factory.GetRibbonFactory());
                }
                return _ThisRibbonCollection;
            }
        }
    }

    internal sealed partial class ThisRibbonCollection
    {
        internal ThisRibbonCollection(global::Microsoft.Office.Tools.Ribbon.RibbonFactory factory) : base(factory)
        {
        }
    }

    public sealed partial class ThisAddIn
    {
        public ThisAddIn(global::Microsoft.Office.Tools.Word.ApplicationFactory factory, global::System.IServiceProvider serviceProvider)
            : base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            Globals.Factory = factory;
        }

        protected override global::Microsoft.Office.Tools.Ribbon.IRibbonExtension[] CreateRibbonObjects()
        {
            return new global::Microsoft.Office.Tools.Ribbon.IRibbonExtension[] { new RibbonMain() };
        }
    }
}
