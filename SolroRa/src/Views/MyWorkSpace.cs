using System;
using System.Windows.Forms;
using SolroRa.Interface;
using SolroRa.Utillity;

namespace SolroRa.Views
{
    public class MyWorkSpace : UserControl
    {
        private readonly ListBox listBox1 = new ListBox { Dock = DockStyle.Fill };
        private readonly Label label1 = new Label { Dock = DockStyle.Top, Height = 22, Text = "我的工作室" };

        public MyWorkSpace(int type)
        {
            Name = "MyWorkSpace";
            Controls.Add(listBox1);
            Controls.Add(label1);
            try
            {
                string personId = CloudLoginForm.cookie != null ? CloudLoginForm.cookie.Person_id : ThisAddIn.person_id;
                CurrentWorkroom_List rooms = string.IsNullOrEmpty(personId) ? null : GetWebMessage.CurrentWorkroom(personId);
                if (rooms != null && rooms.workroom_list != null)
                    foreach (CurrentWorkroom room in rooms.workroom_list) listBox1.Items.Add(room.name);
            }
            catch (Exception ex)
            {
                InfoLog.write("获取工作室出错：" + ex.Message, true);
            }
            if (listBox1.Items.Count == 0) listBox1.Items.Add("没有工作室信息");
        }
    }
}
