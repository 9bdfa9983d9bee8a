using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SolroRa.Interface;
using SolroRa.Interfaces;
using SolroRa.Utillity;

namespace SolroRa.Views
{
    public partial class MainUserControl : UserControl
    {
        /// <summary>Subjective question types (only text marks, no options).</summary>
        public static List<string> ZhuGuan = new List<string> { "填空题", "简答题", "解答题", "计算题", "作文", "作文题", "论述题", "翻译题", "实验题", "作图题" };
        /// <summary>Composite question types (made of sub-questions).</summary>
        public static List<string> FuHe = new List<string> { "复合题", "完形填空", "阅读理解", "综合题" };

        public MainUserControl()
        {
            InitializeComponent();
            Name = "MainUserControl";
            List<string> marks = new List<string>();
            Globals.ThisAddIn.InitEffectiveMarks(ref marks);
            foreach (string mark in marks)
            {
                Button b = new Button { Text = mark, AutoSize = true, Tag = mark };
                b.Click += markButton_Click;
                flowLayoutPanel1.Controls.Add(b);
            }
        }

        /// <summary>Loads the question types of the current stage and subject.</summary>
        public void InitLoad(string subjectName)
        {
            labelSubject.Text = subjectName;
            listBoxTypes.Items.Clear();
            try
            {
                if (FunctionUtil.RibbonButtonGaveMsg(subjectName))
                {
                    var types = GetWebMessage.QT(ThisAddIn._currentSemester.SemesterId, ThisAddIn._currentSubject.SubjectId);
                    if (types != null && types.Qt_list != null)
                        foreach (var t in types.Qt_list) listBoxTypes.Items.Add(t.Qt_name);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("获取题型出错：" + ex.Message, true);
            }
            if (listBoxTypes.Items.Count > 0) listBoxTypes.SelectedIndex = 0;
        }

        private void listBoxTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            ThisAddIn.itemName = listBoxTypes.SelectedItem as string ?? string.Empty;
        }

        private void markButton_Click(object sender, EventArgs e)
        {
            if (Globals.ThisAddIn.Owner != 0) return;
            string mark = (string)((Control)sender).Tag;
            if (mark == "【题型】") mark += ThisAddIn.itemName;
            try
            {
                AddinWordHelper.AddContent(mark, mark.StartsWith("【题型】") || mark.StartsWith("【小题号】"));
            }
            catch (Exception ex)
            {
                InfoLog.write("插入标记出错：" + ex.Message, true);
            }
        }
    }
}
