using System.Collections;
using System.Windows.Forms;
using SolroRa.Interface;
using SolroRa.Model;
using SolroRa.Utillity;

namespace SolroRa.Views
{
    /// <summary>Lesson library: public and "my" lessons; the chosen lesson is downloaded and handed to BaseUserControl.InsertFile (documents are opened).</summary>
    public class PrepareUserControl : LibraryPaneBase
    {
        public PrepareUserControl(int type) : base(type) { Name = "PrepareUserControl"; }

        protected override string SchemeType { get { return "4"; } }

        protected override IList GetList(bool mine, string schemeId, string nid, string isRoot, string page, string keyword, ref int totalPage)
        {
            Prepare_List list = mine ? GetWebMessage.CloudPrepareClass("1", "1", "0", "2", nid, isRoot, "1", page, keyword, schemeId, "", "", "0")
                : GetWebMessage.PrepareClass("1", nid, isRoot, page, keyword, schemeId, "", "", "0", "1");
            if (list == null) return null;
            int.TryParse(list.totalPage, out totalPage);
            return list.list;
        }

        protected override string ItemTitle(object item) { return ((Prepare)item).resource_title; }

        protected override void UseItem(object item)
        {
            Prepare p = (Prepare)item;
            string url = DSUtillity.GetServiceMaterialPath() + p.file_id.Substring(0, 2) + "/" + p.file_id + "." + p.resource_format + "?flag=download";
            InsertLocal(Download(url, p.file_id, p.resource_format, ManagerVarible.beikeku), p.resource_id_char, p.file_id, p.material_type, p.resource_title);
        }
    }

    /// <summary>Paper library: public and "my" papers; the chosen paper is downloaded through downloadPaper's address and opened (BaseUserControl.InsertFile).</summary>
    public class CloudPaperUserControl : LibraryPaneBase
    {
        public CloudPaperUserControl(int type) : base(type) { Name = "CloudPaperUserControl"; }

        protected override string SchemeType { get { return "3"; } }

        protected override IList GetList(bool mine, string schemeId, string nid, string isRoot, string page, string keyword, ref int totalPage)
        {
            if (mine)
            {
                MyCloudPapers_List my = GetWebMessage.MyCloudPapersClass("1", "0", nid, schemeId, isRoot, "", "0", "", keyword, page);
                if (my == null) return null;
                int.TryParse(my.totalPage, out totalPage);
                return my.list;
            }
            CloudPapers_List list = GetWebMessage.CloudPapersClass("1", "0", nid, schemeId, isRoot, "", "0", "", keyword, page);
            if (list == null) return null;
            int.TryParse(list.totalPage, out totalPage);
            return list.list;
        }

        protected override string ItemTitle(object item) { return ((CloudPapers)item).paper_name; }

        protected override void UseItem(object item)
        {
            CloudPapers p = (CloudPapers)item;
            FormatMsg msg = GetWebMessage.FormatMsgClass(p.paper_base_id, "1", "1", "1");
            if (msg == null) return;
            InsertLocal(Download(msg.forUrlencoderUrl, p.file_id, p.paper_format, ManagerVarible.shijuanku), p.paper_base_id, p.file_id, "", p.paper_name);
        }
    }

    /// <summary>Question library: public and "my" questions; the question's picture is inserted at the Word selection.</summary>
    public class QuestionUserControl : LibraryPaneBase
    {
        public QuestionUserControl(int type) : base(type) { Name = "QuestionUserControl"; }

        protected override string SchemeType { get { return "2"; } }

        protected override IList GetList(bool mine, string schemeId, string nid, string isRoot, string page, string keyword, ref int totalPage)
        {
            QusetionType all = new QusetionType { Qt_id = "0" };
            if (mine)
            {
                MyQstn_List my = Globals.ThisAddIn.dataInterface.GetQuestions2(ref totalPage, schemeId, "", nid, page, "1", new ResourceTypes { type_id = "1" }, all, keyword, isRoot);
                return my == null ? null : my.list;
            }
            Qstn_List list = Globals.ThisAddIn.dataInterface.GetQuestions(ref totalPage, schemeId, "", nid, page, "1", new GetQueryRange("", "1"), all, keyword, isRoot);
            return list == null ? null : list.List;
        }

        protected override string ItemTitle(object item) { return ((Qstn)item).question_title; }

        protected override void UseItem(object item)
        {
            if (Globals.ThisAddIn.Owner != 0)
            {
                MessageBox.Show("试题只能插入到Word文档中！", "试题库提示");
                return;
            }
            Qstn q = (Qstn)item;
            string png = Globals.ThisAddIn.dataInterface.GetQuestionUrlReturnString(q.question_id_char);
            if (png != "no") InsertLocal(png, q.question_id_char, q.question_id_char, "", q.question_title);
        }
    }
}
