/*
 * Declares the state of a Windows Forms dialog, but not its logic: the designer controls for two
 * groups of settings, the delegate fields that call out for storage, authorization, structure,
 * share-range and usage data, and the fields the rest of the class reads and writes. Every field
 * starts at its type's default or an explicit null or 0, so any method or caller that uses one
 * must assign it first. Dispose is the one method here. It releases the designer's component
 * container and then hands off to the base Form.
 */
using SolroRa.Entities;
using SolroRa.Interface;
using SolroRa.Properties;
using SolroRa.BraneTec.Entities;
using SolroRa.BraneTec.entities;
using SolroRa.Utils;
using static SolroRa.Utils.DeleUtils;
using log4net;
using Microsoft.Office.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PdfToImage;
using System;
using System.Drawing;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using Form = System.Windows.Forms.Form;
using Thread = System.Threading.Thread;
using Button = System.Windows.Forms.Button;
using CheckBox = System.Windows.Forms.CheckBox;
using Process = System.Diagnostics.Process;
using ComboBox = System.Windows.Forms.ComboBox;
using TextBox = System.Windows.Forms.TextBox;
using Point = System.Drawing.Point;
using Message = System.Windows.Forms.Message;
using Word = Microsoft.Office.Interop.Word;
using PPT = Microsoft.Office.Interop.PowerPoint;
using ICSharpCode.SharpZipLib.Zip;
using SolroRa.Views;
using SolroRa.Interfaces;
using WindowsLoadingControls;

namespace SolroRa.Views
{
    public partial class UnionedCloudUploadForm : System.Windows.Forms.Form
    {
        ///<summary>
        /// 必需的设计器变量。
        ///</summary>
        private System.ComponentModel.IContainer components = null;

        #region 云盘设置
        /// <summary>
        /// The two group panels here, pQuestionUpload and pResourceUpload, are separate fields.
        /// Whatever shows one and hides the other is not in these declarations.
        /// </summary>
        private System.Windows.Forms.Panel pQuestionUpload;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelPaperType;
        private System.Windows.Forms.CheckBox cbQuesUnique;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ProgressBar progressBarPercent;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private WaterTextBox tbQuestionFrom;
        private System.Windows.Forms.Label labelQuestionFrom;
        private System.Windows.Forms.CheckBox cbQuestionFrom;
        private System.Windows.Forms.Label label3;
        private WaterTextBox tbPaperName;
        private System.Windows.Forms.Label labelPaperName;
        private System.Windows.Forms.CheckBox cbQuestionUsage;
        private System.Windows.Forms.Label labelQuestionUsage;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// A second DSTreeView and ComboBoxWithBorder pair is declared further down as dsTreeView1
        /// and dsComboBox1. Keep the two pairs apart when wiring events or reading selections.
        /// </summary>
        private SolroRa.Interfaces.DSTreeView treeView1;
        private ComboBoxWithBorder comboBox1;
        private Label label2;
        private GroupBox groupBox1;
        private Panel pResourceUpload;
        private GroupBox gpShareRange;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label TypeLable;
        private System.Windows.Forms.Panel panel2;
        private WaterTextBox textBox2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ProgressBar progressBarUpload;
        private System.Windows.Forms.GroupBox gpTypeFlow;

        private DoubleBufferFlowLayoutPanel TypeFlow;
        private Label label11;
        private Label label12;
        private Interfaces.DSTreeView dsTreeView1;
        private ComboBoxWithBorder dsComboBox1;
        private Label label13;
        private DoubleBufferTableLayoutPanel tlpBase;
        private DoubleBufferTableLayoutPanel tlpSplit;
        private DoubleBufferFlowLayoutPanel shareRangePanel;
        #endregion

        #region 备课设置
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.GroupBox groupBox3;
        /// <summary>
        /// WinForms makes radio buttons exclusive only among controls that share a parent. The
        /// designer's placement therefore decides which of these five options, and of rdbSaveNew
        /// and rdbOverlapSource, rule each other out.
        /// </summary>
        private System.Windows.Forms.RadioButton rdbBeiKe;
        private System.Windows.Forms.RadioButton rdbCloudSave;
        private System.Windows.Forms.RadioButton rdbQuestion;
        private System.Windows.Forms.RadioButton rdbPaper;
        private System.Windows.Forms.Panel pCloudSave;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnUpload;
        private WaterTextBox tbNewFileName;
        private System.Windows.Forms.RadioButton rdbSaveNew;
        private System.Windows.Forms.RadioButton rdbOverlapSource;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.RadioButton rdbResource;
        #endregion

        private Panel panelShowAll;

        private DoubleBufferFlowLayoutPanel flpPaperType;
        #region 委托方法
        /// <summary>
        /// The four upload delegates further down have the same types as these four. Each of the
        /// eight fields must be assigned on its own, because invoking a null delegate field throws
        /// NullReferenceException.
        /// </summary>
        private DeleGetOssInfo _GetOssInfo;//获取OSS存储信息
        private DeleGetSchemes _GetSchemes;//获取授权信息
        private DeleGetStructures _GetStructures;//获取学段学科教材授权
        private DeleGetShares _GetShares;//获取共享范围授权
  

        private DeleGetOssInfo _GetUploadOssInfo;//获取OSS存储信息
        private DeleGetSchemes _GetUploadSchemes;//获取授权信息
        private DeleGetStructures _GetUploadStructures;//获取学段学科教材授权
        private DeleGetShares _GetUploadShares;//获取共享范围授权
        private DeleGetAppTypes _GetAppTypes;//获取用途类型
        private DeleSetSelectIndex _SetSelectIndex;//设置文件类型
        #endregion

        #region 字段
        public EnumCloudUploadType UploadType;
        public bool SuccededUpload; //是否上传成功，为true时才需要更新回来
        /// <summary>
        /// Both dictionaries are keyed by string. Adding a key that is already present with Add
        /// throws ArgumentException, while the indexer overwrites the stored control.
        /// </summary>
        public Dictionary<string, CheckBox> dictCheckBoxs;
        public Dictionary<string, RadioButton> dictRadioButtons;

        private ConfigInfo info;
        private bool findSameInfo;
        private SolroRa.BraneTec.entities.EffectiveInfo effective;

        private Utils.DeleUtils.DeleUpdateTeacher ProcUpdateTeacher;
        private DeleUpdateTeacherEx ProcUpdateTeacherEx;
        #endregion

        #region 结构
        /// <summary>
        /// Each delegate type below pairs with exactly one field of that type. The fields start
        /// null and need an instance before any Invoke or BeginInvoke call on them.
        /// </summary>
        private ChangeFormSize changeFormSize;

        private delegate void OpenButton();
        private OpenButton openButton;

        /// <summary>
        /// The delegate type and its field are both public, so outside code can assign the
        /// callback. Its parameters give the total and the current value, in that order.
        /// </summary>
        public delegate void ChangeProgressBar(int total, int value);
        public ChangeProgressBar changeProgressBar;

        private delegate void GetPPTPath();
        private GetPPTPath getPPTPath;

        private delegate void SavePPT();
        private SavePPT savePPt;

        private delegate void SaveAsPPT(string path);
        private SaveAsPPT saveAsPPt;

        private delegate void SaveAsWord(string path);
        private SaveAsWord saveAsWord;

        private delegate void UpPPT(string url, string file_id, string extraInfos);
        private UpPPT upPPT;

        private CloseWinForm closeWinForm;

        private ChangeButton changeButton;

        /// <summary>
        /// This delegate and the upload thread field stay null until assigned. Code that joins,
        /// aborts or signals them has to check for null first.
        /// </summary>
        private ColseThreadDelegate colseThreadDelegate = null;

        private Thread upload;

        #endregion

        #region 拖拽添加标识框主要参数
        /// <summary>
        /// These public position and flag fields default to 0 and false until something sets them.
        /// </summary>
        public int PreLabelLeft;
        public int PreLabelTop;
        public int PreEdtBoxLeft;
        public int PreEdtBoxTop;
        public bool _isSecondaryEdit;

        /// <summary>
        /// The three custom-part delegates are public and start null. Callers must assign them
        /// before this form invokes them.
        /// </summary>
        public DeleUpdateDocCustomPart deleUpdateDocCustomPart = null;
        public DeleUpdatePptCustomPart deleUpdatePptCustomPart = null;
        public AddPptCustomPartDelegate deleAddPptCustomPart = null;
        #endregion

        public RegconizeResult rr;
        private bool _IsPapers;
        private string type_id;
        private string save_localpath;
        private BeiKeMsg_List bk_list;
        private ShareRange_List shareRange_List;
        private ShiJuanType_List sj_list;
        private BeiKeMsg current_bk;
        private ShiJuanType current_sj;
        private UsingType_List _AppType;
        private UsingType current_ut;
        private UpLoadMessage _currentShareRange;

        #region Function Delegate
        /// <summary>
        /// These delegates are public so that owners of the form can install them. None of them is
        /// assigned in these declarations.
        /// </summary>
        public deleShowProgress showProgress;
        public deleInitControls initControls;
        public deleReinitControls reinitControls;
        public deleCloseUpload closeUpload;
        public DeleCloseUploadInvoke closeUploadInvoke;
        public DelegateUtil.DeleUpdateProgressEx deleUpdateProgressEx;
        public deleUpdateProgress updateProgress;
        #endregion

        public bool ExceptionOccurs;

        /// <summary>
        /// LstPaperTypes and deleShowPaperType are explicitly null at construction. Code that lists
        /// or shows paper types has to handle that state.
        /// </summary>
        public PaperTypes LstPaperTypes = null;
        private DelegateUtil.ShowPaperTypeDelegate deleShowPaperType = null;

        /// <summary>
        /// These counters and the selected index start at 0. Any code that divides by
        /// SnapTotalCount has to guard against the zero it starts with.
        /// </summary>
        public int SnapTotalCount = 0;
        public int CurrentSnapIndex = 0;
        public bool ChangeFileName = false;
        private int _SelectedIndex = 0;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container only when called with disposing true, meaning from
            // an explicit Dispose rather than a finalizer. It also skips the call when the
            // container was never created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs whether or not the container existed. The base Form can then release its own
            // window handle and child controls in every case.
            base.Dispose(disposing);
        }
    }
}
