using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolroRa.Entities;
using SolroRa.Interface;
using SolroRa.Interfaces;
using SolroRa.BraneTec.Entities;
using SolroRa.Utils;
using SolroRa.Utillity;
using System.Windows.Forms.DataVisualization.Charting;

namespace SolroRa.Views
{
    public partial class UnionedCloudUploadForm
    {
        /// <summary>
        /// 将获取到的共享范围信息对象赋值给Panel
        /// </summary>
        /// <param name="resShareRange">获取到的共享范围信息对象</param>
        /// <param name="cont">控件容器</param>
        /// <param name="errMsg">失败输出信息</param>
        /// <returns>成功返回0，失败返回其它</returns>
        public int AddRangeInfoToPanelUpload(List<Interfaces.UpLoadMessage> resShareRange, Control cont, ref string errMsg)
        {
            if(resShareRange == null)
            {
                errMsg = "ErrorNullParameters";
                InfoLog.write("将试题共享范围对象赋值给Panel显示时发生错误, 参数为空", true);
                return 1;
            }

            int nResult = 0;
            Panel panel = null;
            CheckBox cb = null;
            RadioButton rb = null;

            int nX = 0, nY = 0, Yscale = 23, Xlen = 160, XWeightcale = 0, YWeightScale = 0, index = 0;
            try
            {
                panel = new FlowLayoutPanel();
                panel.AutoScroll = true;
                panel.Left = 5;
                panel.Top = 9;
                panel.Margin = new Padding(0);
                panel.Width = groupBox1.Width - 7;
                panel.Height = groupBox1.Height - 12;

                nX += XWeightcale;
                nY += YWeightScale;

                if((index % 2) != 0)
                {
                    nX = nX + Xlen + (3) * XWeightcale;//向右进位
                }
                else// = 0该换行了
                {
                    nX = XWeightcale;//置换到该行的初始位置
                    nY = Yscale * (index / 2) + YWeightScale;//向下进位
                }

                cont.Controls.Clear();
                this.dictRadioButtons.Clear();
                this.dictCheckBoxs.Clear();
                bool isAddSelf = false;//标记是否已经添加“自己”选项
                foreach(Interfaces.UpLoadMessage info in resShareRange)
                {
                    if (info.is_org)
                    {
                        #region 是单位类型则添加单选按钮
                        rb = new RadioButton();
                        //将无边框样式设置为Flat
                        rb.FlatStyle = FlatStyle.Flat;

                        rb.Text = info.upLoadMessage_name;
                        rb.TabIndex = int.Parse(info.upLoadMessage_id);
                        rb.Tag = info.is_org;
                        rb.SetBounds(nX, nY, Xlen + (3) * XWeightcale, Yscale);
                        try
                        {
                            this.dictRadioButtons.Add(info.upLoadMessage_id, rb);
                            panel.Controls.Add(rb);
                        }
                        catch(Exception ex)
                        {
                            InfoLog.write("共享范围ID异常: " + ex.Message, true);
                        }
                        #endregion
                    }
                    else
                    {
                        #region 添加“自己”选项
                        if (!isAddSelf)
                        {
                            rb = new RadioButton();
                            //将无边框样式设置为Flat
                            rb.FlatStyle = FlatStyle.Flat;

                            rb.Text = "自己";
                            rb.TabIndex = 0;
                            rb.Tag = info.is_org;
                            rb.SetBounds(nX, nY, Xlen + (3) * XWeightcale, Yscale);
                            rb.Checked = true;
                            try
                            {
                                this.dictRadioButtons.Add("0", rb);
                                panel.Controls.Add(rb);
                                isAddSelf = true;

                                index++;

                                if ((index % 3) != 0)
                                {
                                    nX = nX + Xlen + (3) * XWeightcale;//向右进位
                                }
                                else// = 0该换行了
                                {
                                    nX = XWeightcale;//置换到该行的初始位置
                                    nY = Yscale * (index / 2) + YWeightScale;//向下进位
                                }
                            }
                            catch(Exception ex)
                            {
                                InfoLog.write("共享范围ID异常: " + ex.Message, true);
                            }
                        }
                        #endregion

                        #region 如果不是单位类型的其他类型才添加多选框
                        cb = new CheckBox();
                        //将无边框样式设置为Flat
                        cb.FlatStyle = FlatStyle.Flat;

                        cb.Text = info.upLoadMessage_name;
                        cb.TabIndex = int.Parse(info.upLoadMessage_id);
                        cb.Tag = info.is_org;
                        cb.SetBounds(nX, nY, Xlen + (3) * XWeightcale, Yscale);

                        if(info.upLoadMessage_name.Length > 11)
                        {
                            int w = info.upLoadMessage_name.Length / 11;
                            int k = info.upLoadMessage_name.Length % 11;
                            if(k == 0)
                            {
                                cb.Height = 40;
                            }
                            else
                            {
                                cb.Height = 20 * (w + 1);
                            }
                        }

                        try
                        {
                            this.dictCheckBoxs.Add(info.upLoadMessage_id, cb);
                            cb.CheckedChanged += checkBox_CheckedChangedUpload;
                            panel.Controls.Add(cb);
                        }
                        catch(Exception ex)
                        {
                            InfoLog.write("共享范围ID异常: " + ex.Message, true);
                        }
                        #endregion
                    }

                    index++;

                    if((index % 3) != 0)
                    {
                        nX = nX + Xlen + (3) * XWeightcale;//向右进位
                    }
                    else//该换行了
                    {
                        nX = XWeightcale;//置换到该行的初始位置
                        nY = Yscale * (index / 3) + YWeightScale;//向下进位
                    }
                }

                #region 添加“自己”选项
                //尚未添加“自己”时，将“自己”添加到后面
                if (!isAddSelf)
                {
                    rb = new RadioButton();
                    //将无边框样式设置为Flat
                    rb.FlatStyle = FlatStyle.Flat;

                    rb.Text = "自己";
                    rb.TabIndex = 0;
                    rb.Tag = true;
                    rb.SetBounds(nX, nY, Xlen + (3) * XWeightcale, Yscale);
                    rb.Checked = true;
                    try
                    {
                        this.dictRadioButtons.Add("0", rb);
                        panel.Controls.Add(rb);
                        isAddSelf = true;
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("共享范围ID异常: " + ex.Message, true);
                    }
                }
                #endregion

                cont.Controls.Add(panel);
            }
            catch(Exception ex)
            {
                errMsg = ex.Message;
                nResult = 4;
                InfoLog.write("将试题共享范围对象赋值给Panel显示时发生错误, 信息如下: " + ex.Message, true);
            }

            return nResult;
        }

        #region 自创组件 事件
        /// <summary>
        /// 复选框数据变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void checkBox_CheckedChangedUpload(object sender, EventArgs e)
        {
            if (use_change)
            {
                CheckBox btn = (CheckBox)sender;
                var dd = new List<CheckBox>();
                var ddd = new List<CheckBox>();
                if (((bool)btn.Tag) == true)
                {
                    #region
                    var fName = btn.TabIndex;
                    bool hasCheckedSel = false;
                    foreach (var de in dictCheckBoxs.Keys)
                    {
                        var deName = int.Parse(de);
                        CheckBox _box;
                        dictCheckBoxs.TryGetValue(de, out _box);
                        if (_box != null && ((bool)_box.Tag) == true && deName < fName && _box.Checked == true)
                        {
                            hasCheckedSel = true;
                        }
                    }
                    if (!hasCheckedSel)
                    {
                        foreach (var de in dictCheckBoxs.Keys)
                        {
                            var deName = int.Parse(de);
                            CheckBox _box;
                            dictCheckBoxs.TryGetValue(de, out _box);
                            if (_box != null && ((bool)_box.Tag) == true)
                            {
                                if (deName >= fName)
                                {
                                    dd.Add(_box);
                                }
                                else
                                {
                                    ddd.Add(_box);
                                }
                            }
                        }
                    }
                    else
                    {
                        btn.Checked = true;
                        foreach (var de in dictCheckBoxs.Keys)
                        {
                            var deName = int.Parse(de);
                            CheckBox _box;
                            dictCheckBoxs.TryGetValue(de, out _box);
                            if (_box != null && ((bool)_box.Tag) == true && deName < fName)
                            {
                                ddd.Add(_box);
                            }
                        }
                    }
                    #endregion
                }

                use_change = false;//不使用联动选中指令

                foreach (var item in dd)
                {
                    item.Checked = btn.Checked;
                }

                foreach (var item in ddd)
                {
                    item.Checked = false;
                }

                use_change = true;//重新可以使用联动选中指令
            }
        }

        /// <summary>
        /// 修改与之相关联的多选框状态
        /// </summary>
        /// <param name="checkedState">修改之后指针所在多选框的状态</param>
        /// <param name="level">节点层级</param>
        /// <param name="dicCheckBoxs"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public int CheckRelate(bool checkedState, int level, Dictionary<string, CheckBox> dicCheckBoxs, ref string message)
        {
            int nResult = 0;
            CheckBox cb = null;

            ///存储单双选框修改与之相关联的多选框状态
            List<string> lstChildName = new List<string>();
            bool ischeck = false, isenable = false;

            try
            {
                switch(level)
                {
                    ///载体类型根节点
                    case 0:
                        lstChildName.Add("OrgInfoProvince");
                        lstChildName.Add("OrgInfoCity");
                        lstChildName.Add("OrgInfoDistrict");
                        lstChildName.Add("OrgInfoBureau");
                        lstChildName.Add("OrgInfoOrg");
                        break;
                    ///省
                    case 4:
                        lstChildName.Add("OrgInfoCity");
                        lstChildName.Add("OrgInfoDistrict");
                        lstChildName.Add("OrgInfoBureau");
                        lstChildName.Add("OrgInfoOrg");
                        break;
                    ///市
                    case 5:
                        lstChildName.Add("OrgInfoDistrict");
                        lstChildName.Add("OrgInfoBureau");
                        lstChildName.Add("OrgInfoOrg");
                        break;
                    ///区县
                    case 1:
                        lstChildName.Add("OrgInfoBureau");
                        lstChildName.Add("OrgInfoOrg");
                        break;
                    ///区县单位类型
                    case 2:
                        lstChildName.Add("OrgInfoOrg");
                        break;
                   
                }

                if (checkedState)
                {
                    isenable = true;
                }
                else
                {
                    ischeck = true;
                }

                foreach (var item in lstChildName)
                {
                    if (dicCheckBoxs.ContainsKey(item))
                    {
                        if (dicCheckBoxs.TryGetValue(item, out cb))
                        {
                            cb.Checked = isenable;
                            cb.Enabled = ischeck;
                        }
                    }
                }

                if (level == 0)
                {
                    foreach (var item in dicCheckBoxs.Keys)
                    {
                        if (!item.Contains("Org"))
                        {
                            if (dicCheckBoxs.TryGetValue(item, out cb))
                            {
                                cb.Checked = isenable;
                                cb.Enabled = ischeck;
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                InfoLog.write("修改关联多选框状态时出错,信息: " + ex.Message, true);
                nResult = 4;
            }

            return nResult;
        }

        /// <summary>
        /// 恢复上一次使用的目录选项
        /// </summary>
        private void LastLoginTreeNodeUpload()
        {
            if (ThisAddIn.lastLogin == null || treeView1.Nodes == null)
            {
                //如果登录树未加载则返回
                InfoLog.write("获取上次登录信息出错！", true);
                MessageBox.Show("错误代码SC026：获取用户上一次使用的\"章节目录\"记录出错，详细信息请参见日志！", "上传提示");
                return;
            }
            //如果目录树没有节点
            if (treeView1.Nodes.Count == 0)
            {
                InfoLog.write("获取上次登录信息出错！", true);
                MessageBox.Show("错误代码SC026：获取用户上一次使用的\"章节目录\"记录出错，详细信息请参见日志！", "上传提示");
                return;
            }

            if (ThisAddIn.lastLogin.xdkm_list.Length != 0 && ThisAddIn.lastLogin.xdkm_list[6] == "1")
            {
                treeView1.Nodes[0].Checked = true;
                //获取最后记录的结点
                _lastCheckNode = treeView1.Nodes[0];
            }
            else
            {
                if (ThisAddIn.lastLogin != null && ThisAddIn.lastLogin.xdkm_list.Length != 0)
                {
                    //创建指向节点
                    TreeNode treeNode = null;
                    //计算每个层级的结点
                    string[] xdkm_list1 = ThisAddIn.lastLogin.xdkm_list[7].Split(',');

                    treeView1.Nodes[0].Expand();
                    //由下往上逐级找起
                    if (xdkm_list1.Length == 2 && xdkm_list1[1] == "")
                    {
                        treeNode = treeView1.Nodes[0];//指向根节点
                        treeNode = FindTreeNodeEx(treeNode, ThisAddIn.lastLogin.xdkm_list[5]);
                    }
                    else
                    {
                        for (int j = xdkm_list1.Length - 1; j > -1; j--)
                        {
                            if (xdkm_list1[j] != "")
                            {
                                if (treeNode == null)
                                {
                                    treeNode = treeView1.Nodes[0];//指向根节点
                                }
                                treeNode = FindTreeNodeUpload(treeNode, xdkm_list1[j]);
                                if (treeNode != null && ((CalteDex)treeNode.Tag).ID == xdkm_list1[0])
                                {
                                    //将结点转移到子节点
                                    foreach (TreeNode childtreeNode in treeNode.Nodes)
                                    {
                                        if (((CalteDex)childtreeNode.Tag).ID == ThisAddIn.lastLogin.xdkm_list[5])
                                        {
                                            childtreeNode.Checked = true;
                                            _lastCheckNode = childtreeNode;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 在指定节点的子节点中查找指定ID的结点
        /// </summary>
        /// <param name="node">从此节点开始查</param>
        /// <param name="id">被查找的节点ID</param>
        /// <returns></returns>
        private TreeNode FindTreeNodeUpload(TreeNode node, string id)
        {
            if (node == null)
            {
                InfoLog.write("查找树结点时出错,传入参数node为空！", true);
                return null;
            }
            TreeNode newNode = null;
            foreach (TreeNode tn in node.Nodes)
            {
                if (((CalteDex)tn.Tag).ID == id)
                {
                    if (tn.Nodes.Count > 0)
                    {
                        tn.Expand();//为了选中下级选项，必须将节点展开
                    }
                    newNode = tn;//节点选中之后退出遍历
                    break;
                }
            }
            return newNode;
        }

        /// <summary>
        /// 树结点展开时改变图标并加载子节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView1_AfterExpandUpload(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 1;
            e.Node.SelectedImageIndex = 1;

            TreeView tv = (TreeView)sender;
            CalteDex dsn = (CalteDex)e.Node.Tag;
            InfoLog.write("展开Tree节点" + dsn.Name, true);

            Interface.Scheme scheme = null;
            if (ThisAddIn.lstSchemes != null && ThisAddIn.lstSchemes.Count != 0)
            {
                foreach (var item in ThisAddIn.lstSchemes)
                {
                    if (string.Compare(item.SchemeName, comboBox1.Text, true) == 0)
                    {
                        scheme = item;
                        break;
                    }
                }
            }
            if (scheme != null && dsn != null && !string.IsNullOrEmpty(dsn.ID))
            {
                List<CalteDex> calteDex = Globals.ThisAddIn.dataInterface.GetStructures(scheme, dsn.ID);
                InfoLog.write("获取Tree子节点个数为：" + calteDex.Count, true);
                InitTreeView(treeView1, calteDex, true);
            }
        }
        /// <summary>
        /// 确保只相选中同一根结点下的子节点（大节点和和它的子节点被算作一个独立的集合,）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView1_AfterCheckUpload(object sender, TreeViewEventArgs e)
        {
            if (_lastCheckNode != e.Node)
            {
                if (_lastCheckNode != null && _lastCheckNode.Checked == true)
                {
                    _lastCheckNode.Checked = false;
                }

                _SelectTreeNode = (Interface.CalteDex)e.Node.Tag;
                _lastCheckNode = e.Node;

                //清除保存的路径
                ThisAddIn._selectTreeNodePath = null;

                TreeNode preNode = _lastCheckNode;
                if (_lastCheckNode.Checked == true)
                {
                    //存储路径
                    if (preNode.Parent != null)
                    {
                        while (preNode.Parent != null)
                        {
                            ThisAddIn._selectTreeNodePath += GetTreeParentNodeID(preNode) + ",";
                            preNode = preNode.Parent;

                        }
                    }
                    //当节点选择的是根节点
                    else
                    {
                        ThisAddIn._selectTreeNodePath = "";
                    }
                }
            }
        }

        /// <summary>
        /// 版本切换上传界面的combox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox1_SelectedIndexChangedUpload(object sender, EventArgs e)
        {
            InfoLog.write("切换版本", true);
            string name = comboBox1.SelectedItem.ToString();
            foreach (var info in ThisAddIn.lstSchemes)
            {
                if (info.SchemeName == name)
                {
                    ThisAddIn._currentScheme = info;//当前选择方案
                    break;
                }
            }

            if (calteDex != null)
            {
                calteDex.Clear();
            }
            calteDex = Globals.ThisAddIn.dataInterface.GetStructures(ThisAddIn._currentScheme, null);

            InitTreeView(treeView1, calteDex, true);

            if (calteDex != null && calteDex.Count > 0)
            {
                calteDex = Globals.ThisAddIn.dataInterface.GetStructures(ThisAddIn._currentScheme, calteDex[0].ID);
                InitTreeView(treeView1, calteDex, true);
            }
        }

        /// <summary>
        /// 用来创建上传所需要的Json
        /// </summary>
        /// <returns></returns>
        public string CreateFileMessageEx()
        {
            InfoLog.write("创建上传所需Json", true);
            Interface.FileMessageEx fileMessage = new Interface.FileMessageEx();
            try
            {
                fileMessage.P_title = "Title1";
                fileMessage.Person_id = ThisAddIn.person_id;
                fileMessage.Identity_id = ThisAddIn.identity;
                fileMessage.Create_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                fileMessage.Stage_id = ThisAddIn._currentSemester.SemesterId;
                fileMessage.Subject_id = ThisAddIn._currentSubject.SubjectId;
                fileMessage.Scheme_id = ThisAddIn._currentScheme.SchemeId;
                fileMessage.Structure_id = this._SelectTreeNode.ID;
                fileMessage.Is_share = "0";
                fileMessage.Share_range = "";
                fileMessage.Question_list = new Interface.QuestionList[100];
                int count = 0;
                foreach (var info in ThisAddIn.qr.regconizeResult.Questions)
                {
                    Interface.QuestionList ques_list = new Interface.QuestionList();
                    ques_list.Question_id_char = info.QuestionId;
                    ques_list.Question_title = info.QuestionMain;
                    fileMessage.Question_list[count++] = ques_list;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("创建Json出错：" + ex.Message, true);
            }
            Interface.GetWebMessage getWM = new Interface.GetWebMessage();
            string msg = getWM.CreateJsonEx(fileMessage);
            string msg_new = msg.Replace(",null", "");
            return msg_new;
        }

        public string CreateFileMessage(Interfaces.RegconizeResult regconizeResult = null, Interface.QuestionShareInfo questionShareInfo = null)
        {
            InfoLog.write("创建上传所需Json", true);
            Interface.FileMessage fileMessage = new Interface.FileMessage();
            fileMessage.QuestionSize = 0;
            try
            {
                if (cbQuestionFrom.Checked)
                {
                    fileMessage.P_title = tbQuestionFrom.Text.Trim();
                }
                else
                {
                    fileMessage.P_title = "";
                }

                fileMessage.Person_id = ThisAddIn.person_id;
                fileMessage.Identity_id = ThisAddIn.identity;
                fileMessage.Create_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                fileMessage.Stage_id = ThisAddIn._currentSemester.SemesterId;
                fileMessage.Subject_id = ThisAddIn._currentSubject.SubjectId;
                fileMessage.Scheme_id = ThisAddIn._currentScheme.SchemeId;
                fileMessage.Structure_id = this._SelectTreeNode.ID;

                if (questionShareInfo == null)
                {
                    fileMessage.Is_share = "0";
                    fileMessage.Share_range = "";
                }
                else
                {
                    fileMessage.Is_share = questionShareInfo.UseQuestionShare ? "1" : "0";
                    fileMessage.Share_range = questionShareInfo.UseQuestionShare ? questionShareInfo.QuestionShareGroupIds : "";
                }
                if (questionShareInfo != null)
                {
                    fileMessage.AppTypeId = questionShareInfo.PaperTypeId;
                    fileMessage.AppTypeName = questionShareInfo.PaperTypeName;
                }
                fileMessage.Zy_cs = ThisAddIn._shareType.ToString();
                fileMessage.Zy_title = "";
                string mbzx = String.Empty;
                fileMessage.Zy_range = fileMessage.Zy_cs == "1" ? mbzx : "";
                fileMessage.Is_Paper = cbQuestionUsage.Checked ? "1" : "0";
                fileMessage.Paper_Name = cbQuestionUsage.Checked ? tbPaperName.Text.Trim() : "";
                fileMessage.Cs_zt = fileMessage.Zy_cs == "2" ? mbzx : "";
                int questionCount = regconizeResult == null ? ThisAddIn.qr.regconizeResult.Questions.Count() : regconizeResult.Questions.Count();
                fileMessage.Question_list = new Interface.QuestionList[Math.Max(100, questionCount)];
                int count = 0;
                //未传入识别结果时使用当前的识别结果
                if (regconizeResult == null)
                {
                    foreach (var info in ThisAddIn.qr.regconizeResult.Questions)
                    {
                        Interface.QuestionList ques_list = new Interface.QuestionList();
                        ques_list.Question_id_char = info.QuestionId;
                        fileMessage.QuestionSize += info.QuestionSize;
                        ques_list.Question_title = info.QuestionMain.Replace("\"", "\\\"");//将识别的试题中的双引号转义
                        ques_list.ContentMd5 = info.ExistCheckMd5;
                        if (!string.IsNullOrEmpty(info.ExistCheckMd5NewUnique))
                        {
                            ques_list.ContentMd5NewUnique = info.ExistCheckMd5NewUnique;
                        }
                        ques_list.FileExist = info.FileExist ? 1 : 0;
                        ques_list.IsStrucRepeat = info.IsStrucRepeat;
                        ques_list.IsQuesExist = info.IsQuesExist;
                        fileMessage.Question_list[count++] = ques_list;
                    }
                }
                else
                {
                    foreach (var info in regconizeResult.Questions)
                    {
                        Interface.QuestionList ques_list = new Interface.QuestionList();
                        ques_list.Question_id_char = info.QuestionId;
                        fileMessage.QuestionSize += info.QuestionSize;
                        ques_list.Question_title = info.QuestionMain.Replace("\"", "\\\"");//将识别的试题中的双引号转义
                        ques_list.ContentMd5 = info.ExistCheckMd5;
                        if (!string.IsNullOrEmpty(info.ExistCheckMd5NewUnique))
                        {
                            ques_list.ContentMd5NewUnique = info.ExistCheckMd5NewUnique;
                        }
                        ques_list.FileExist = info.FileExist ? 1 : 0;
                        ques_list.IsStrucRepeat = info.IsStrucRepeat;
                        ques_list.IsQuesExist = info.IsQuesExist;
                        fileMessage.Question_list[count++] = ques_list;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("创建Json出错：" + ex.Message, true);
            }
            Interface.GetWebMessage getWM = new Interface.GetWebMessage();
            string msg = getWM.CreateJson(fileMessage);
            string msg_new = msg.Replace(",null", "");
            return msg_new;
        }
        /// <summary>
        /// 用于生成Json文件
        /// </summary>
        /// <param name="path">Json文件所在文件夹</param>
        /// <param name="Json">要写入Json的信息</param>
        public void CreateFile(string path, string Json)
        {
            string fileName = "info.json";
            if (!File.Exists(path + fileName))
            {
                InfoLog.write("生成Json文件", true);
                FileStream fs = new FileStream(path + fileName, FileMode.Create, FileAccess.Write);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(Json);
                sw.Close();
                fs.Close();
            }
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            ThisAddIn._shareType = cb.Checked ? 1 : 0;
        }

        private void cbQuestionUsage_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            if (cb.Checked)
            {
                this.labelPaperName.ForeColor = Color.Black;
            }
            else
            {
                this.labelPaperName.ForeColor = Color.DarkGray;
            }
            this.tbPaperName.Enabled = cb.Checked;
            if (this.deleShowPaperType != null)
            {
                this.BeginInvoke(deleShowPaperType, cb.Checked);
            }
        }

        private void cbQuestionFrom_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            if (cb.Checked)
            {
                this.labelQuestionFrom.ForeColor = Color.Black;
            }
            else
            {
                this.labelQuestionFrom.ForeColor = Color.DarkGray;
            }

            this.tbQuestionFrom.Enabled = cb.Checked;
        }

        /// <summary>
        /// 这个文本框是真的长，所以应该多加一些符号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbQuestionFrom_KeyPress(object sender, KeyPressEventArgs e)
        {
            string input = @"^[\u4e00-\u9fa5A-Za-z0-9_]*$";
            e.Handled = !System.Text.RegularExpressions.Regex.IsMatch(e.KeyChar.ToString(), input);

            if ((byte)e.KeyChar == 8)
            {
                if (!e.KeyChar.ToString().Equals("（"))
                {
                    e.Handled = false;
                }
            }
        }

        private void tbPaperName_KeyPress(object sender, KeyPressEventArgs e)
        {
            if ((byte)e.KeyChar == 8)
            {
                e.Handled = false;
                return;
            }

            if (e.KeyChar == '\\')
            {
                e.Handled = true;
                return;
            }

            string input = @"^[/:*?\""<>|]*$";
            e.Handled = System.Text.RegularExpressions.Regex.IsMatch(e.KeyChar.ToString(), input);
        }

        /// <summary>
        /// **************控件显示方法**************
        /// </summary>
        /// <param name="show">是否显示试卷类型</param>
        public void ProcShowPaperType(bool show)
        {
            int changeHeight = 0;
            if (show)
            {
                if (LstPaperTypes == null)
                {
                    string url = string.Format(RibbonMain.protocol + "{0}/evredor_yy/ypt/question/getPaperTypeList?random_num=1547164", ThisAddIn.GlobalIP);
                    string responseTxt = string.Empty;
                    string cookie_rp = string.Empty;
                    object obj = null;
                    try
                    {
                        if (GetWebMessage.WebMessageEx(url, GetWebMessage.Cookiemsg, ref responseTxt, ref cookie_rp, "GET", "", false, 10000, "utf-8", "param_json")
                            == 0)
                        {
                            if (SerializeUtils.Serialize(responseTxt, typeof(PaperTypes), ref obj, ref cookie_rp) == 0)
                            {
                                LstPaperTypes = obj as PaperTypes;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("获取试卷类型出错: " + ex.Message, true);
                    }
                }

                if (LstPaperTypes == null)
                {
                    return;
                }

                this.groupBox2.Controls.Clear();
                int X = 10, Y = 10, Yscale = 23, Xlen = 160, XWeightcale = 0, YWeightScale = 0;
                int index = 0;
                bool isSetSel = false;
                Panel panel = new FlowLayoutPanel();
                panel.AutoScroll = true;
                panel.Left = 5;
                panel.Top = 9;
                panel.Margin = new Padding(0);
                panel.Width = this.groupBox2.Width - 7;
                panel.Height = this.groupBox2.Height - 12;

                RadioButton rb = null;
                foreach (var pt in LstPaperTypes.PaperTypeLst)
                {
                    rb = new RadioButton();
                    rb.Text = pt.TypeName;
                    rb.Tag = pt.Id;
                    rb.SetBounds(X, Y, Xlen + (3) * XWeightcale, Yscale);
                    rb.FlatStyle = FlatStyle.Flat;
                    if (!isSetSel)
                    {
                        rb.Checked = true;
                        isSetSel = true;
                    }

                    panel.Controls.Add(rb);

                    index++;

                    if ((index % (3)) != 0)
                    {
                        X = X + Xlen + (3) * XWeightcale;//向右进位
                    }
                    else
                    {
                        X = XWeightcale;//一直为0
                        Y = Yscale * (index / 3) + YWeightScale;//index / 3代表进行了几次公约数3的除法，即得到进行了几轮(3)换行
                    }
                }

                this.groupBox2.Controls.Add(panel);

                changeHeight = this.groupBox2.Height + 10;//调整在下方的控件位置

            }
            else
            {
                changeHeight = -(this.groupBox2.Height + 10);//调整在下方的控件位置
            }
            if (LstPaperTypes == null)
            {
                return;
            }
            this.Height += changeHeight;

            if (this.groupBox1.Visible)
            {
                this.groupBox1.Top += changeHeight;
                this.label1.Top += changeHeight;
            }

            this.label8.Top += changeHeight;
            this.label7.Top += changeHeight;
            this.progressBar1.Top += changeHeight;
            this.progressBarPercent.Top += changeHeight;
            this.button1.Top += changeHeight;
            this.button2.Top += changeHeight;
            this.labelPaperType.Visible = cbQuestionUsage.Checked;
            this.groupBox2.Visible = cbQuestionUsage.Checked;
            if (!cbQuestionUsage.Checked)
            {
                ResizeHeight(false);
            }
        }
        #endregion

        private void UpLoad_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                //还原上传按钮
                this.button1.Enabled = true;
                foreach (var item in lstWorkerThreads)
                {
                    item.Abort();
                }

                lstWorkerThreads.RemoveRange(0, lstWorkerThreads.Count);

                //点击取消则继续读取快捷键
                InfoLog.write("点击上传页面的“取消”按钮，取消上传", true);
                // 只要右侧区域可见且展现的是菜单区域，就会读取侧边栏按钮信息
                if (RibbonMain.myTaskPane != null && RibbonMain.myTaskPane.Visible && RibbonMain.myTaskPane.Control.Controls[0].Name.Equals("MainUserControl"))
                {
                    try
                    {
                        if (ThisAddIn.hook != null)
                        {
                            ThisAddIn.hook.UnHook();
                            ThisAddIn.hook.InitHook();
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("启动钩子出现错误：" + ex.Message + "。停止钩子", true);
                        if (ThisAddIn.hook != null)
                        {
                            ThisAddIn.hook.UnHook();//关闭钩子
                        }
                    }
                }
                else
                {
                    if (ThisAddIn.hook != null)
                    {
                        ThisAddIn.hook.UnHook();//关闭钩子
                    }
                }
            }
                
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
            }
            finally
            {
                CloseUpload();//关闭此窗口
            }
        }
    }
}
