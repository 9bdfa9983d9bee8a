namespace SolroRa.Utils
{
    public class Define
    {
        public const string TYPE_CONTROL_TYPE_TEXT = "【题型】";
        public const string ANSWER_CONTROL_TYPE_TEXT = "【答案】";
        public const string DIFF_CONTROL_TYPE_TEXT = "【难度】";
        public const string SOLUTION_CONTROL_TYPE_TEXT = "【解析】";
        public const string KEYPOINT_CONTROL_TYPE_TEXT = "【知识点】";
        // The marks inserted after a question's options, one paragraph each.
        public const string InsertMarks = "【答案】\r【难度】易\r【解析】略\r【知识点】\r";
        public const int MarkCount = 4;
        public const string MarkLeft = "【";
        public const string MarkRight = "】";
    }
}
