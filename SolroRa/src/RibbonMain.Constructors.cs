namespace SolroRa
{
    public partial class RibbonMain
    {
        /// <summary>
        /// 功能区：由宿主在加载项启动时创建，读入产品配置并建立按钮
        /// </summary>
        public RibbonMain()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
            InitialDataFromDLL();
        }

        /// <summary>
        /// 供自动化接口（AddInUtilities）调用功能区方法的实例，不建立界面
        /// </summary>
        public RibbonMain(string name)
            : base(Globals.Factory.GetRibbonFactory())
        {
        }
    }
}
