using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SolroRa.Views
{
    public partial class DSExamQuesStatistics : Form
    {
        public DSExamQuesStatistics(Dictionary<string, int> types)
        {
            InitializeComponent();
            int total = 0;
            foreach (KeyValuePair<string, int> kv in types)
            {
                listView1.Items.Add(new ListViewItem(new[] { kv.Key, kv.Value.ToString() }));
                total += kv.Value;
            }
            label1.Text = "试题格式检查通过，共 " + total + " 道题。";
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
