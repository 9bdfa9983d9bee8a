namespace SolroRa.Interfaces
{
    public class QuestionOption
    {
        public string OptionMark
        {
            get;
            set;
        }

        public string OptionContent
        {
            get;
            set;
        }
    }
}
