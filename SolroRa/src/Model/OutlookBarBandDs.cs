/*
 * Defines a collapsible panel type, derived from XPanderPanel, whose parameterless constructor
 * fixes its caption font, caption height and colour scheme. It also carries a set of public fields
 * for callers to fill in. The container constructor only registers the panel with the given
 * container and applies none of that styling. Both constructors end in InitializeComponent, which
 * creates the components container that Dispose later releases.
 */
using System.Windows.Forms;
using WindowsListViewXpanelList;
namespace SolroRa.Model
{
    public class OutlookBarBandDs : XPanderPanel
    {
        /// <summary>
        /// These public fields are plain storage, and nothing in this class reads or writes them
        /// after construction.
        /// </summary>
        public string path;
        public bool bchild;
        public bool bexpand;
        public int nodeflag;

        public string nodeid
        {
            get;
            set;
        }

        /// <summary>
        /// bnode starts at 1 and the three strings start empty, so they read as non-null unless a
        /// caller assigns null.
        /// </summary>
        public int bnode = 1;
        public string xkid = "";
        public string xl = "";
        public string xkname = "";
        /// <summary>
        /// Left null here, because the class never creates or fills it.
        /// </summary>
        public MyItemXpanelList list;
        /// <summary>
        /// Owned by this panel: created in InitializeComponent and disposed in Dispose(true).
        /// </summary>
        private System.ComponentModel.IContainer components;
        public OutlookBarBandDs()
        {

            // The class does not redeclare CustomColors, so the assignments below change the same
            // object whether they go through base or this.
            base.CaptionFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular);
            base.CaptionHeight = 25;
            base.CustomColors.BackColor = System.Drawing.SystemColors.Control;
            this.CustomColors.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(184)))), ((int)(((byte)(184)))));
            // Begin, middle and end share one colour for the checked, pressed and selected
            // captions, so each of those states shows a flat fill rather than a gradient.
            base.CustomColors.CaptionCheckedGradientBegin = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(204)))), ((int)(((byte)(255)))));
            base.CustomColors.CaptionCheckedGradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(204)))), ((int)(((byte)(255)))));
            base.CustomColors.CaptionCheckedGradientMiddle = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(204)))), ((int)(((byte)(255)))));
            this.CustomColors.CaptionCloseIcon = System.Drawing.SystemColors.ControlText;
            this.CustomColors.CaptionExpandIcon = System.Drawing.SystemColors.ControlText;
            this.CustomColors.CaptionGradientBegin = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.CustomColors.CaptionGradientEnd = System.Drawing.SystemColors.ButtonFace;
            this.CustomColors.CaptionGradientMiddle = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(248)))), ((int)(((byte)(248)))));
            base.CustomColors.CaptionPressedGradientBegin = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(204)))), ((int)(((byte)(255)))));
            base.CustomColors.CaptionPressedGradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(204)))), ((int)(((byte)(255)))));
            base.CustomColors.CaptionPressedGradientMiddle = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(204)))), ((int)(((byte)(255)))));
            base.CustomColors.CaptionSelectedGradientBegin = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(224)))), ((int)(((byte)(255)))));
            base.CustomColors.CaptionSelectedGradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(224)))), ((int)(((byte)(255)))));
            base.CustomColors.CaptionSelectedGradientMiddle = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(224)))), ((int)(((byte)(255)))));
            base.CustomColors.CaptionSelectedText = System.Drawing.SystemColors.ControlText;
            this.CustomColors.CaptionText = System.Drawing.SystemColors.ControlText;
            base.CustomColors.FlatCaptionGradientBegin = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(248)))), ((int)(((byte)(248)))));
            base.CustomColors.FlatCaptionGradientEnd = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
            this.CustomColors.InnerBorderColor = System.Drawing.SystemColors.Window;
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            // Every instance gets this same Name, so Name does not tell one panel from another.
            this.Name = "xPanderPanel1";
            this.PanelStyle = WindowsListViewXpanelList.PanelStyle.Default;
            this.ToolTipTextCloseIcon = null;
            this.ToolTipTextExpandIconPanelCollapsed = null;
            this.ToolTipTextExpandIconPanelExpanded = null;
            // Runs after the styling, and it only creates the components container, so it does not
            // affect the colours set above.
            this.InitializeComponent();
        }

        public OutlookBarBandDs(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            this.InitializeComponent();
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The null check covers a panel whose InitializeComponent never ran, for example when
            // container.Add threw first.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }

}
