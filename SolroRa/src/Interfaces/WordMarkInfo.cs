namespace SolroRa.Interfaces
{
    public class WordMarkInfo
    {
        /// <summary>
        /// The mark text, e.g. "【题型】".
        /// </summary>
        public string Mark { get; set; }

        /// <summary>
        /// Start and (exclusive) end of the mark itself.
        /// </summary>
        public long MarkPositionStart { get; set; }
        public long MarkPositionEnd { get; set; }

        /// <summary>
        /// Start and end of the content that belongs to the mark, up to the next mark.
        /// </summary>
        public long PositionStart { get; set; }
        public long PositionEnd { get; set; }
    }
}
