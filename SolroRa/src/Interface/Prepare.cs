using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroRa.Interface
{
    /// <summary>
    /// Reply of getResourceMyList/getResourceList for prepared lessons: one page of lessons.
    /// </summary>
    [DataContract]
    public class Prepare_List
    {
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public string totalPage { get; set; }
        [DataMember]
        public List<Prepare> list { get; set; }
    }

    /// <summary>
    /// One lesson of the lesson library.
    /// </summary>
    [DataContract]
    public class Prepare
    {
        [DataMember]
        public string resource_id_char { get; set; }
        [DataMember]
        public string resource_title { get; set; }
        [DataMember]
        public string resource_format { get; set; }
        [DataMember]
        public string file_id { get; set; }
        [DataMember]
        public string material_type { get; set; }
    }

    /// <summary>
    /// Reply of getPackageById.
    /// </summary>
    [DataContract]
    public class Bag_List
    {
        [DataMember]
        public string success { get; set; }
    }

    /// <summary>
    /// Reply of getPaperList: one page of papers.
    /// </summary>
    [DataContract]
    public class CloudPapers_List
    {
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public string totalPage { get; set; }
        [DataMember]
        public List<CloudPapers> list { get; set; }
    }

    /// <summary>
    /// Reply of getPaperMyList: one page of papers.
    /// </summary>
    [DataContract]
    public class MyCloudPapers_List
    {
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public string totalPage { get; set; }
        [DataMember]
        public List<CloudPapers> list { get; set; }
    }

    /// <summary>
    /// One paper of the paper library (public or "my").
    /// </summary>
    [DataContract]
    public class CloudPapers
    {
        [DataMember]
        public string paper_base_id { get; set; }
        [DataMember]
        public string paper_name { get; set; }
        [DataMember]
        public string paper_format { get; set; }
        [DataMember]
        public string file_id { get; set; }
    }

    /// <summary>
    /// Reply of downloadPaper: the two download addresses come base64-encoded.
    /// </summary>
    [DataContract]
    public class FormatMsg
    {
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public string forIsoUrl { get; set; }
        [DataMember]
        public string forUrlencoderUrl { get; set; }
    }

    /// <summary>
    /// Question upload message sent to the service as JSON (GetWebMessage.CreateJson); the keys are
    /// the private field names. Unset fields are written as null.
    /// </summary>
    [DataContract]
    public class FileMessage
    {
        [DataMember]
        private string p_title;
        [DataMember]
        private string person_id;
        [DataMember]
        private string identity_id;
        [DataMember]
        private string create_time;
        [DataMember]
        private string stage_id;
        [DataMember]
        private string subject_id;
        [DataMember]
        private string scheme_id;
        [DataMember]
        private string structure_id;
        [DataMember]
        private string is_share;
        [DataMember]
        private string share_range;
        [DataMember]
        private int app_type_id;
        [DataMember]
        private string app_type_name;
        [DataMember]
        private string zy_cs;
        [DataMember]
        private string zy_title;
        [DataMember]
        private string zy_range;
        [DataMember]
        private string is_paper;
        [DataMember]
        private string paper_name;
        [DataMember]
        private string cs_zt;
        [DataMember]
        private long question_size;
        [DataMember]
        private QuestionList[] question_list;

        public string P_title { get { return p_title; } set { p_title = value; } }
        public string Person_id { get { return person_id; } set { person_id = value; } }
        public string Identity_id { get { return identity_id; } set { identity_id = value; } }
        public string Create_time { get { return create_time; } set { create_time = value; } }
        public string Stage_id { get { return stage_id; } set { stage_id = value; } }
        public string Subject_id { get { return subject_id; } set { subject_id = value; } }
        public string Scheme_id { get { return scheme_id; } set { scheme_id = value; } }
        public string Structure_id { get { return structure_id; } set { structure_id = value; } }
        public string Is_share { get { return is_share; } set { is_share = value; } }
        public string Share_range { get { return share_range; } set { share_range = value; } }
        public int AppTypeId { get { return app_type_id; } set { app_type_id = value; } }
        public string AppTypeName { get { return app_type_name; } set { app_type_name = value; } }
        public string Zy_cs { get { return zy_cs; } set { zy_cs = value; } }
        public string Zy_title { get { return zy_title; } set { zy_title = value; } }
        public string Zy_range { get { return zy_range; } set { zy_range = value; } }
        public string Is_Paper { get { return is_paper; } set { is_paper = value; } }
        public string Paper_Name { get { return paper_name; } set { paper_name = value; } }
        public string Cs_zt { get { return cs_zt; } set { cs_zt = value; } }
        public long QuestionSize { get { return question_size; } set { question_size = value; } }
        public QuestionList[] Question_list { get { return question_list; } set { question_list = value; } }
    }
}
