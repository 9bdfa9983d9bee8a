/*
 * Holds the settings for sharing questions by sub-group and for a paper type. The constructor
 * switches both features off, makes the strings empty rather than null, and starts the type id at
 * -1 instead of the default 0.
 */
namespace SolroRa.Interface
{
    //观摩备课题组 试题按子题组授权 使用的结构体 试题按子题组授权
    public class QuestionShareInfo
    {
        public bool UseQuestionShare { get; set; }
        public string QuestionShareGroupIds { get; set; }
        public string DocSavePath { get; set; }
        //试卷类型 
        public bool UsePaperType { get; set; }
        public string PaperTypeName { get; set; }
        public int PaperTypeId { get; set; }
        public QuestionShareInfo()
        {
            UseQuestionShare = false;
            QuestionShareGroupIds = string.Empty;
            DocSavePath = string.Empty;
            UsePaperType = false;
            PaperTypeName = string.Empty;
            PaperTypeId = -1;
        }
    }

}
