/*
 * An XPanderPanelList subclass whose parameterless constructor applies a fixed gray Win2000-style
 * look and fills its parent. The container constructor only registers the panel with that
 * container. Both constructors then create the components container that Dispose releases.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using WindowsListViewXpanelList;
using WindowsForms;

namespace SolroRa.Model
{
    /// <summary>
    /// VSTO的OutlookStyle面板
    /// </summary>
    public class MyItemXpanelList : XPanderPanelList
    {
        private System.ComponentModel.IContainer components;

        public MyItemXpanelList()
        {
            // A new Color() equals Color.Empty, and that empty value is what GradientBackground
            // receives.
            System.Drawing.Color col=new Color();
            this.CaptionHeight = 18;
            this.CaptionStyle = WindowsListViewXpanelList.CaptionStyle.Win2000;
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GradientBackground = col;
            this.Location = new System.Drawing.Point(0, 25);
            this.Name = "xPanderPanelList2";
            this.PanelColors = null;
            // With Dock set to Fill, the parent's layout replaces this location and size, so the
            // zero height is not kept.
            this.Size = new System.Drawing.Size(200, 0);
            this.TabIndex = 0;
            this.PanelStyle = WindowsListViewXpanelList.PanelStyle.Gray;
            this.Text = "xPanderPanelList2";
            InitializeComponent();
        }

        /// <summary>
        /// This path skips every appearance setting of the parameterless constructor, so such a
        /// panel keeps the base defaults.
        /// </summary>
        public MyItemXpanelList(System.ComponentModel.IContainer container)
        {
            // Required for Windows.Forms Class Composition Designer support
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Neither constructor assigns this, so it stays null until it is set from outside.
        /// </summary>
        public OutlookBarBandDs ParentBand { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
