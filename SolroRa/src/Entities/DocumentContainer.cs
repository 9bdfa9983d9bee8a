/*
 * Defines two data holders with no behavior of their own. QuesExistInfo carries a question's
 * existence and structure-repeat values through data-contract serialization. DocumentInfo pairs a
 * Word Application and Document with a description, source and destination paths, and an operation
 * value, which callers set and read.
 */
using System.Runtime.Serialization;
using SolroRa.Interfaces;
using SolroRa.Utillity;

namespace SolroRa.Entities
{
    /// <summary>
    /// DataMember sits on the private fields, so DataContractJsonSerializer (as used in
    /// SerializeUtils.Serialize) reads and writes JSON keys by the snake_case field names, not by
    /// the public property names.
    /// </summary>
    [DataContract]
    public class QuesExistInfo
    {
        [DataMember]
        private string question_id_char;
        [DataMember]
        private string repeat_structure;
        [DataMember]
        private string file_id;
        [DataMember]
        private string exist_ques_id_char;
        [DataMember]
        private int file_exist;
        [DataMember]
        private int is_struc_repeat;
        [DataMember]
        private int is_ques_exist;

        public string QuestionIdChar
        {
            get { return question_id_char; }
            set { question_id_char = value; }
        }

        public string RepeatStructure
        {
            get { return repeat_structure; }
            set { repeat_structure = value; }
        }

        public string FileId
        {
            get { return file_id; }
            set { file_id = value; }
        }

        public string ExistQuesIdChar
        {
            get { return exist_ques_id_char; }
            set { exist_ques_id_char = value; }
        }

        public int FileExist
        {
            get { return file_exist; }
            set { file_exist = value; }
        }

        public int IsStrucRepeat
        {
            get { return is_struc_repeat; }
            set { is_struc_repeat = value; }
        }

        public int IsQuesExist
        {
            get { return is_ques_exist; }
            set { is_ques_exist = value; }
        }
    }


    public class DocumentInfo
    {
        public Microsoft.Office.Interop.Word.Application App { get; set; }
        public Microsoft.Office.Interop.Word.Document Document { get; set; }
        public string DocumentDisc { get; set; }
        public string SrcPath { get; set; }
        public string DstPath { get; set; }
        public EnumDocumentOperation Operation { get; set; }
    }
}
