using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroRa.Interface
{
    /// <summary>
    /// One page of the question library.
    /// </summary>
    [DataContract]
    public class Qstn_List
    {
        [DataMember]
        private string success;
        [DataMember]
        private string totalPage;
        [DataMember]
        private List<Qstn> list;

        public string Success
        {
            get { return success; }
            set { success = value; }
        }

        public string TotalPage
        {
            get { return totalPage; }
            set { totalPage = value; }
        }

        public List<Qstn> List
        {
            get { return list; }
            set { list = value; }
        }
    }

    /// <summary>
    /// One question of the question library; its content is the picture down/PaperPng/xx/{id}_QUESTION.png.
    /// </summary>
    [DataContract]
    public class Qstn
    {
        [DataMember]
        public string question_id_char { get; set; }
        [DataMember]
        public string question_title { get; set; }
    }

    /// <summary>
    /// One page of the user's own questions.
    /// </summary>
    [DataContract]
    public class MyQstn_List
    {
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public string totalPage { get; set; }
        [DataMember]
        public List<Qstn> list { get; set; }
    }

    /// <summary>
    /// Reply of getBasicAndComplexType: the names of the basic and of the complex (compound) question types.
    /// </summary>
    [DataContract]
    public class QuestionTypeInfos
    {
        [DataMember]
        private List<string> basic_question_types;
        [DataMember]
        private List<string> complex_question_types;

        public List<string> BasicQuestionTypes
        {
            get { return basic_question_types; }
            set { basic_question_types = value; }
        }

        public List<string> ComplexQuestionTypes
        {
            get { return complex_question_types; }
            set { complex_question_types = value; }
        }
    }
}
