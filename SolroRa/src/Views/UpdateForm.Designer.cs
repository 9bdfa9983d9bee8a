namespace SolroRa.Views
{
    partial class UpdateForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox skinPanel3;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private Views.DSButton dsButton1;
        private System.Windows.Forms.Label label3;
        private Views.DSButton dsButton2;
        private System.Windows.Forms.Panel panel3;
        private Views.PoorBox richTextBox1;
        private System.Windows.Forms.Panel panel2;
        private Utillity.FlashRightKey axShockwaveFlash1;
        public System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label4;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label2 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.skinPanel3 = new System.Windows.Forms.PictureBox();
            this.richTextBox1 = new SolroRa.Views.PoorBox();
            this.dsButton2 = new SolroRa.Views.DSButton();
            this.axShockwaveFlash1 = new SolroRa.Utillity.FlashRightKey();
            this.dsButton1 = new SolroRa.Views.DSButton();
            this.groupBox1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.skinPanel3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axShockwaveFlash1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.White;
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.panel3);
            this.groupBox1.Controls.Add(this.dsButton2);
            this.groupBox1.Controls.Add(this.panel2);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.progressBar1);
            this.groupBox1.Controls.Add(this.dsButton1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(3, 28);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(458, 256);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(276, 222);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(155, 12);
            this.label4.TabIndex = 11;
            this.label4.Text = "正在为您更新中，请稍后...";
            this.label4.Visible = false;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.richTextBox1);
            this.panel3.Location = new System.Drawing.Point(27, 61);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(405, 134);
            this.panel3.TabIndex = 10;
            this.panel3.Visible = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.axShockwaveFlash1);
            this.panel2.Location = new System.Drawing.Point(26, 67);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(405, 135);
            this.panel2.TabIndex = 9;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(25, 222);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "当前版本：";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(26, 47);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(405, 12);
            this.progressBar1.Step = 1;
            this.progressBar1.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(25, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(137, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "正在获取新版信息......";
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(0, 26);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(464, 8);
            this.panel1.TabIndex = 8;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(4, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(153, 14);
            this.label1.TabIndex = 9;
            this.label1.Text = "学科Office工具-升级";
            this.label1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UpdateForm_MouseDown);
            this.label1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.UpdateForm_MouseMove);
            this.label1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UpdateForm_MouseUp);
            // 
            // skinPanel3
            // 
            this.skinPanel3.Image = global::SolroRa.Properties.Resources.btn_close_disable;
            this.skinPanel3.Location = new System.Drawing.Point(423, 2);
            this.skinPanel3.Name = "skinPanel3";
            this.skinPanel3.Size = new System.Drawing.Size(39, 20);
            this.skinPanel3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.skinPanel3.TabIndex = 6;
            this.skinPanel3.TabStop = false;
            this.skinPanel3.Click += new System.EventHandler(this.skinPanel3_Click);
            this.skinPanel3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.skinPanel3_MouseDown);
            this.skinPanel3.MouseEnter += new System.EventHandler(this.skinPanel3_MouseEnter);
            this.skinPanel3.MouseLeave += new System.EventHandler(this.skinPanel3_MouseLeave);
            this.skinPanel3.MouseUp += new System.Windows.Forms.MouseEventHandler(this.skinPanel3_MouseUp);
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.Color.White;
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox1.Cursor = System.Windows.Forms.Cursors.Default;
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Location = new System.Drawing.Point(0, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.richTextBox1.Size = new System.Drawing.Size(405, 134);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            // 
            // dsButton2
            // 
            this.dsButton2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.dsButton2.Location = new System.Drawing.Point(262, 217);
            this.dsButton2.Name = "dsButton2";
            this.dsButton2.Size = new System.Drawing.Size(75, 23);
            this.dsButton2.TabIndex = 7;
            this.dsButton2.Text = "立即升级";
            this.dsButton2.UseVisualStyleBackColor = true;
            this.dsButton2.Visible = false;
            this.dsButton2.Click += new System.EventHandler(this.dsButton2_Click);
            // 
            // axShockwaveFlash1
            // 
            this.axShockwaveFlash1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axShockwaveFlash1.Enabled = true;
            this.axShockwaveFlash1.Location = new System.Drawing.Point(0, 0);
            this.axShockwaveFlash1.Name = "axShockwaveFlash1";
            this.axShockwaveFlash1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axShockwaveFlash1.OcxState")));
            this.axShockwaveFlash1.Size = new System.Drawing.Size(405, 135);
            this.axShockwaveFlash1.TabIndex = 6;
            // 
            // dsButton1
            // 
            this.dsButton1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.dsButton1.Location = new System.Drawing.Point(356, 217);
            this.dsButton1.Name = "dsButton1";
            this.dsButton1.Size = new System.Drawing.Size(75, 23);
            this.dsButton1.TabIndex = 1;
            this.dsButton1.Text = "取   消";
            this.dsButton1.UseVisualStyleBackColor = true;
            this.dsButton1.Click += new System.EventHandler(this.dsButton1_Click);
            // 
            // UpdateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.ClientSize = new System.Drawing.Size(464, 287);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.skinPanel3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "UpdateForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "UpdateForm";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UpdateForm_FormClosing);
            this.Load += new System.EventHandler(this.UpdateForm_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UpdateForm_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.UpdateForm_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UpdateForm_MouseUp);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.skinPanel3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axShockwaveFlash1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
