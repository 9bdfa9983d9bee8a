// The lesson (备课库), paper (试卷库) and question (试题库) library panes.
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using SolroRa.Interface;

namespace SolroRa.Views
{
    /// <summary>Lesson library: public and "my" lessons; a lesson document is inserted into the active document.</summary>
    public class PrepareUserControl : LibraryPaneBase
    {
        public PrepareUserControl(int type) : base(type) { Name = "PrepareUserControl"; }

        protected override string SchemeType { get { return "4"; } }

        protected override string ListUrl(bool mine, string schemeId, string nid, string isRoot, string page, string keyword)
        {
            string basePath = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/" + (mine ? "personal/getResourceMyList?bType=1&" : "resource/getResourceList?");
            return basePath + "view=1&rtype=0&res_type=2&nid=" + nid + "&is_root=" + isRoot + "&cnode=1&pageSize=20&pageNumber=" + page
                + "&keyword=" + keyword + "&scheme_id=" + schemeId + "&sort_type=&sort_num=&beike_type=0&app_type_id=0";
        }

        protected override void UseItem(JObject item) { InsertItem(item); }
    }

    /// <summary>Paper library: public and "my" papers; a paper document is inserted into the active document.</summary>
    public class CloudPaperUserControl : LibraryPaneBase
    {
        public CloudPaperUserControl(int type) : base(type) { Name = "CloudPaperUserControl"; }

        protected override string SchemeType { get { return "3"; } }

        protected override string ListUrl(bool mine, string schemeId, string nid, string isRoot, string page, string keyword)
        {
            string basePath = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/papers/" + (mine ? "getPaperMyList?btype=1&" : "getPaperList?");
            return basePath + "view=1&ptype=0&nid=" + nid + "&scheme_id=" + schemeId + "&is_root=" + isRoot + "&cnode=1&sort_type=&sort_num=&paper_app_type=0&keyword="
                + keyword + "&pageSize=20&pageNumber=" + page;
        }

        protected override void UseItem(JObject item) { InsertItem(item); }
    }

    /// <summary>Question library: public and "my" questions; the question's text is inserted at the Word selection.</summary>
    public class QuestionUserControl : LibraryPaneBase
    {
        public QuestionUserControl(int type) : base(type) { Name = "QuestionUserControl"; }

        protected override string SchemeType { get { return "2"; } }

        protected override string ListUrl(bool mine, string schemeId, string nid, string isRoot, string page, string keyword)
        {
            string basePath = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/question/" + (mine ? "getQuestionMyList?bType=1&" : "getQuestionList?view=1&");
            return basePath + "qtype=0&nd_id=&nid=" + nid + "&is_root=" + isRoot + "&cnode=1&pageSize=20&pageNumber=" + page + "&keyword=" + keyword + "&scheme_id=" + schemeId;
        }

        protected override string ItemTitle(JObject item)
        {
            string text = PlainText(Str(item, "content", "question_content", "question_title", "title"));
            return text.Length > 60 ? text.Substring(0, 60) + "..." : text;
        }

        private static string PlainText(string html)
        {
            return System.Net.WebUtility.HtmlDecode(Regex.Replace(html ?? "", "<[^>]+>", "")).Trim();
        }

        protected override void UseItem(JObject item)
        {
            string text = PlainText(Str(item, "content", "question_content", "question_title", "title"));
            string answer = PlainText(Str(item, "answer", "t_answer"));
            if (Globals.ThisAddIn.Owner != 0)
            {
                MessageBox.Show("试题只能插入到Word文档中！", "试题库提示");
                return;
            }
            try
            {
                Microsoft.Office.Interop.Word.Selection sel = Globals.ThisAddIn.WordApplication.Selection;
                sel.Text = text + (answer.Length > 0 ? "\r【答案】" + answer : "") + "\r";
                sel.SetRange(sel.End, sel.End);
            }
            catch (Exception ex)
            {
                MessageBox.Show("插入试题失败：" + ex.Message, "试题库提示");
            }
        }
    }
}
