/*
 * Inserts a downloaded resource file into the active PowerPoint presentation or Word document,
 * choosing how by the file's format. InsertFile is the entry point: it moves itself onto the UI
 * thread, reads the slide or page size, then either scales and inserts a picture or Flash object,
 * embeds a media object, runs an executable, offers to save an archive, hands the file to
 * SubjectToolUserControl, or shows a message and opens the file's folder. The constructor and
 * InitialWorkItemCallBack each build a SmartThreadPool with two work-item groups and store them in
 * public fields for callers to queue background work.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SolroRa.Utillity;
using System.IO;
using SolroRa.Interface;
using System.Diagnostics;
using SolroRa.Controls;
using SolroRa.Entities;

namespace SolroRa.Views
{
    /// <summary>
    /// baseusercontrol
    /// </summary>
    public class BaseUserControl : UserControl
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Shared holder for resource data; created with the control and never reassigned here.
        /// </summary>
        public ResourceData resData = new ResourceData();

        /// <summary>
        /// Public delegate field whose signature matches InsertFile, so a caller can keep a
        /// reference to it and invoke it later.
        /// </summary>
        public BaseUserControl.InsertFileToLocal insertFileToLocal;
        /// <summary>
        /// InsertFile also uses this type to marshal its own call onto the UI thread, so the two
        /// signatures must stay identical.
        /// </summary>
        public delegate void InsertFileToLocal(string localpath, string resourceFormat, string resource_id_char = "", string file_id = "", string material_type = "", string resource_title = "");

        /// <summary>
        /// Created the first time a message is needed and then reused for later unsupported files.
        /// </summary>
        private BaseUserControl.ShowMsg showMsg;
        private delegate void ShowMsg(string path);

        /// <summary>
        /// One pool serves both work-item groups, so their combined running threads never exceed
        /// the pool maximum of 10.
        /// </summary>
        private Amib.Threading.SmartThreadPool _smartThreadPool; 
        public Amib.Threading.IWorkItemsGroup _groupItemsWork;
        public Amib.Threading.IWorkItemsGroup _groupDownResWork;
        public Amib.Threading.WorkItemCallback _cbWorkerInstallProc;

        public BaseUserControl()
        {
            // Designer setup runs before the pool is built, so the control exists even if pool
            // creation throws.
            InitializeComponent();
              //初始化线路池，开始工作
            try
	        {	        
		        Amib.Threading.STPStartInfo stp_StartInfo = new Amib.Threading.STPStartInfo();
                // The pool is created suspended and only runs after the explicit Start below, once
                // the first group exists.
                stp_StartInfo.StartSuspended = true;
                stp_StartInfo.MaxWorkerThreads = 10;
                stp_StartInfo.MinWorkerThreads = 1;
                _smartThreadPool = new Amib.Threading.SmartThreadPool(stp_StartInfo);

                //WorkInfo
                Amib.Threading.WIGStartInfo wigStartInfo = new Amib.Threading.WIGStartInfo();
                // With FillStateWithArgs set, the arguments queued with a work item are also
                // passed as its state object.
                wigStartInfo.FillStateWithArgs = true;
                // The first argument is the group's concurrency limit; at 100 it is bounded in
                // practice by the pool's 10 threads.
                _groupItemsWork = _smartThreadPool.CreateWorkItemsGroup(100, wigStartInfo);
                _smartThreadPool.Start();
                _groupItemsWork.Start();
                // The group is empty at this point, so WaitForIdle returns at once and does not
                // block the UI thread.
                _groupItemsWork.WaitForIdle();

                // The same start info is reused, so this group also receives queued arguments as
                // state.
                _groupDownResWork = _smartThreadPool.CreateWorkItemsGroup(100, wigStartInfo);
                //有激活线程，则使用该激活的线程，如果没有，则启用新的线程
                _groupDownResWork.Start();
                _groupDownResWork.WaitForIdle();

	        }
	        catch (Exception ex)
	        {
                // Any failure is only logged, so the pool and group fields may stay null and
                // callers must not assume they exist.
                InfoLog.write(ex.Message, true);
	        }
        }

        /// <summary>
        /// This overload skips InitializeComponent and creates no thread pool, so every pool and
        /// group field stays null.
        /// </summary>
        public BaseUserControl(int number)
        {
        }
        protected override void Dispose(bool disposing)
        {
            // components is only set by designer code, so the null check keeps Dispose working
            // when it was never created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "BaseUserControl";
            this.Size = new System.Drawing.Size(340, 670);
            this.ResumeLayout(false);
        }
        #endregion

        #region 公共方法


        /// <summary>
        /// 初始化插入资源文件的回调方法
        /// </summary>
        public void InitialWorkItemCallBack()
        {
            // Rebuilds the pool and both groups with the same settings as the constructor,
            // replacing the current field values.
            try
            {
                Amib.Threading.STPStartInfo stp_StartInfo = new Amib.Threading.STPStartInfo();
                stp_StartInfo.StartSuspended = true;
                stp_StartInfo.MaxWorkerThreads = 10;
                stp_StartInfo.MinWorkerThreads = 1;
                _smartThreadPool = new Amib.Threading.SmartThreadPool(stp_StartInfo);

                //WorkInfo
                Amib.Threading.WIGStartInfo wigStartInfo = new Amib.Threading.WIGStartInfo();
                wigStartInfo.FillStateWithArgs = true;
                _groupItemsWork = _smartThreadPool.CreateWorkItemsGroup(100, wigStartInfo);
                _smartThreadPool.Start();
                _groupItemsWork.Start();
                // Returns immediately because the new group has no queued items yet.
                _groupItemsWork.WaitForIdle();

                _groupDownResWork = _smartThreadPool.CreateWorkItemsGroup(100, wigStartInfo);
                //有激活线程，则使用该激活的线程，如果没有，则启用新的线程
                _groupDownResWork.Start();
                _groupDownResWork.WaitForIdle();

            }
            catch (Exception ex)
            {
                // On failure the message is logged and the fields keep whatever was assigned
                // before the exception.
                InfoLog.write(ex.Message, true);
            }
        }

        /// <summary>
        /// 根据用户选择的进度，使用对象来完成插入操作
        /// </summary>
        public void InsertFile(string localPath, string resource_format, string resource_id_char = "", string file_id = "", string material_type = "", string resource_title = "")
        {
            // When called from a worker thread, the call is re-sent to the UI thread with the same
            // arguments; Invoke blocks the caller until the insert finishes.
            if (this.InvokeRequired)
            {
                this.Invoke(new BaseUserControl.InsertFileToLocal(this.InsertFile), new object[] { localPath, resource_format, resource_id_char, file_id, material_type, resource_title  });
                return;
            }
            // Pending window messages are processed before the Office document is touched.
            Application.DoEvents();

            // An empty path means the download produced no file, and only the failure message at
            // the end is shown.
            if (!string.IsNullOrEmpty(localPath))
            {
                float height;
                float width;
                // When Owner is 1 the active presentation's slide size is used; otherwise the
                // active Word document's page size is used.
                if (1 == Globals.ThisAddIn.Owner)
                {
                    height = Globals.ThisAddIn.PptApplication.ActivePresentation.PageSetup.SlideHeight;
                    width = Globals.ThisAddIn.PptApplication.ActivePresentation.PageSetup.SlideWidth;
                }
                else
                {
                    width = Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.PageWidth;
                    height = Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.PageHeight;
                }

                // Both sizes are rounded to whole points and serve as the upper bounds for scaling
                // below.
                int pptWidth = Convert.ToInt32(width);
                int pptHeight = Convert.ToInt32(height);

                // The format is tested against each extension list in turn; the first list that
                // matches decides how the file is inserted.
                if (OfficeEdit.ExName_Picture.IndexOf(resource_format) > 0)
                {
                    // The image is opened only to read its pixel size and is disposed at once,
                    // releasing the file lock before it is inserted.
                    Image tempSourcePic = Image.FromFile(localPath);
                    int picWidth = tempSourcePic.Width;
                    int picHeight = tempSourcePic.Height;
                    tempSourcePic.Dispose();

                    if (Globals.ThisAddIn.Owner == 1)
                    {
                        int tempWidth = picWidth;
                        int tempHeight = picHeight;
                        // Scaling keeps the aspect ratio. For example, 2000x1500 on a 960x540
                        // slide gives 0.48 and 960x720; 720 is still too tall, so 540/1500 = 0.36
                        // gives 720x540.
                        if (picWidth > pptWidth)
                        {
                            double para = Convert.ToDouble(pptWidth) / picWidth;
                            tempWidth = Convert.ToInt32(para * picWidth);
                            tempHeight = Convert.ToInt32(para * picHeight);
                        }
                        // The height check works on the width-scaled result but recomputes from
                        // the original size, so it overrides the first step whenever it applies.
                        if (tempHeight > pptHeight)
                        {
                            double para = Convert.ToDouble(pptHeight) / picHeight;
                            tempWidth = Convert.ToInt32(para * picWidth);
                            tempHeight = Convert.ToInt32(para * picHeight);
                        }
                        // SavePicToPpt takes height before width.
                        OfficeEdit.SavePicToPpt(localPath, "", tempHeight, tempWidth);
                    }
                    else
                    {
                        int temp_111 = picWidth;
                        int temp_11 = picHeight;
                        int right = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.RightMargin);  //右边距
                        int left = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.LeftMargin); //左边距
                        // In Word only the printable width matters. For example, a 612-point page
                        // with 90-point margins leaves 432, so an 864x600 picture becomes 432x300;
                        // the height is not limited.
                        if (picWidth > (pptWidth - right - left))
                        {
                            double tempPic = Convert.ToDouble(pptWidth - right - left) / picWidth;
                            temp_111 = Convert.ToInt32(tempPic * picWidth);
                            temp_11 = Convert.ToInt32(tempPic * picHeight);
                        }
                        OfficeEdit.SavePicToWord(localPath, "", temp_11, temp_111);
                    }
                }
                else if (OfficeEdit.ExName_Media.IndexOf(resource_format) > 0)
                {
                    // Media files are embedded through addMediaObject with a fixed class
                    // identifier and no explicit size.
                    OfficeEdit.addMediaObject("6BF52A52-394A-11D3-B153-00C04F79FAA6", string.Empty, localPath, string.Empty, false, resource_format);
                }
                else if (OfficeEdit.ExName_Real.IndexOf(resource_format) > 0)
                {
                    OfficeEdit.addMediaObject("CFCDAA03-8BE4-11CF-B84B-0020AFBBCCFA", string.Empty, localPath, string.Empty, false, resource_format);
                }
                else if (OfficeEdit.ExName_Flash.IndexOf(resource_format) > 0)
                {
                    FlashInfo flash = null;
                    int flashWidth = 0;
                    int flashHeight = 0;

                    // If FlashInfo cannot read the file's header, a default size of 640x480 is
                    // used instead of failing the insert.
                    try
                    {
                        flash = new FlashInfo(localPath);
                        flashWidth = flash.Width;
                        flashHeight = flash.Height;
                    }
                    catch
                    {
                        flashWidth = 640;
                        flashHeight = 480;
                    }

                    if (Globals.ThisAddIn.Owner == 1)
                    {
                        int tempWidth = flashWidth;
                        int tempHeight = flashHeight;
                        // Uses the same two-step, aspect-preserving fit to the slide as the
                        // picture branch.
                        if (flashWidth > pptWidth)
                        {
                            double para = Convert.ToDouble(pptWidth) / flashWidth;
                            tempWidth = Convert.ToInt32(para * flashWidth);
                            tempHeight = Convert.ToInt32(para * flashHeight);
                        }
                        if (tempHeight > pptHeight)
                        {
                            double para = Convert.ToDouble(pptHeight) / flashHeight;
                            tempWidth = Convert.ToInt32(para * flashWidth);
                            tempHeight = Convert.ToInt32(para * flashHeight);
                        }
                        OfficeEdit.addObject("D27CDB6E-AE6D-11cf-96B8-444553540000", "Movie", localPath, string.Empty, tempWidth, tempHeight, false, resource_format);
                    }
                    else
                    {
                        int temp_111 = flashWidth;
                        int temp_11 = flashHeight;
                        int right = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.RightMargin);  //右边距
                        int left = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.LeftMargin); //左边距
                        int top = Convert.ToInt32(Globals.ThisAddIn.WordApplication.ActiveDocument.PageSetup.TopMargin); //上边距
                        // The width is fitted to the printable width between the margins, as for
                        // pictures.
                        if (flashWidth > (pptWidth - right - left))
                        {
                            double tempFlash = Convert.ToDouble(pptWidth - right - left) / Convert.ToDouble(flashWidth);
                            temp_111 = Convert.ToInt32(tempFlash * flashWidth);
                            temp_11 = Convert.ToInt32(tempFlash * flashHeight);
                        }
                        // The height limit is the full page height, not the area inside the
                        // margins, and the result is recomputed from the original Flash size.
                        if (temp_11 > pptHeight)
                        {
                            double para = Convert.ToDouble(pptHeight) / flashHeight;
                            temp_111 = Convert.ToInt32(para * flashWidth);
                            temp_11 = Convert.ToInt32(para * flashHeight);
                        }
                        // Unlike the PowerPoint branch, the format is always passed as "swf" here,
                        // whatever resource_format held.
                        OfficeEdit.addObject("D27CDB6E-AE6D-11cf-96B8-444553540000", "Movie", localPath, "", temp_111, temp_11, false, "swf");
                    }
                }
                else if (OfficeEdit.ExName_exe.IndexOf(resource_format) > 0)
                {
                    try
                    {
                        // Executables are launched instead of inserted; a launch failure is logged
                        // and does not reach the caller.
                        System.Diagnostics.Process.Start(localPath);
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write(ex.Message, true);
                    }
                }
                else if ((resource_format.Equals("zip") && (material_type.Equals("7"))) || (resource_format.Equals("rar") && (material_type.Equals("7")) || resource_format.Equals("7z") && (material_type.Equals("7"))))
                {
                    // Archives of material type "7" cannot be embedded, so the user may save a
                    // copy; cancelling the dialog does nothing.
                    SaveFileDialog savefile = new SaveFileDialog();
                    savefile.Filter = resource_format + "文件(*." + resource_format + ")|*." + resource_format;
                    if (savefile.ShowDialog() == DialogResult.OK)
                    {
                        string fileName = savefile.FileName.ToString();
                        // An existing file at the chosen path is overwritten.
                        File.Copy(localPath, fileName, true);
                    }
                }
                else
                {
                    // The file is handed on only when all four resource values are non-empty; if
                    // any is missing, the unsupported-file message is shown instead.
                    if (!string.IsNullOrEmpty(resource_id_char) && !string.IsNullOrEmpty(file_id) && !string.IsNullOrEmpty(material_type) && !string.IsNullOrEmpty(resource_title))
                    {
                        InfoLog.write("resource_id_char=" + resource_id_char + ";file_id=" + file_id + ";material_type=" + material_type + ";resource_title=" + resource_title, true);
                        ZY resObj = new ZY();
                        resObj.resource_id_char = resource_id_char;
                        resObj.file_id = file_id;
                        resObj.material_type = material_type;
                        resObj.resource_title = resource_title;
                        // A temporary control performs the insert and is disposed right after
                        // useResource returns.
                        SubjectToolUserControl sUserControl = new SubjectToolUserControl();
                        sUserControl.useResource(localPath, resObj);
                        sUserControl.Dispose();
                    }
                    else
                    {
                        // The delegate is created once and cached in the field for later calls.
                        if (showMsg == null)
                        {
                            showMsg = new BaseUserControl.ShowMsg(this.Show_Msg);
                        }
                        showMsg.Invoke(localPath);
                        return;                        
                    }
                }
            }
            else
            {
                // Reached only when localPath is null or empty.
                System.Windows.Forms.MessageBox.Show("下载资源失败，详细信息请参见日志！", "提示");
            }
        }
        #endregion
        
        private void Show_Msg(string path)
        {
            // Marshals onto the UI thread so the message box is owned by this control.
            if (this.InvokeRequired)
            {
                this.Invoke(new BaseUserControl.ShowMsg(this.Show_Msg), new object[] { path });
                return;
            }

            if (MessageBox.Show(this, "当前资源类型不支持添加", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk) == DialogResult.OK)
            {
                // The path must contain a backslash; everything before the last one is taken as
                // the folder and opened in Explorer after the user clicks OK.
                path = path.Substring(0, path.LastIndexOf(@"\"));
                Process.Start("explorer.exe", path);
            }
        }
    }
}
