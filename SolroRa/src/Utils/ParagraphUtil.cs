using Microsoft.Office.Interop.Word;

namespace SolroRa.Utils
{
    public class ParagraphUtil
    {
        // Index of the paragraph holding the start of range; -1 if none.
        public static int GetRangeParagraphIndex(Document doc, Range range)
        {
            for (int i = 1; i <= doc.Paragraphs.Count; i++)
            {
                Range r = doc.Paragraphs[i].Range;
                if (range.Start >= r.Start && range.Start < r.End) return i - 1;
            }
            return -1;
        }

        // First paragraph from startIndex containing text, searching up (upward) or down; -1 if none.
        public static int GetParagraphIndex(Document doc, string text, int startIndex, bool upward)
        {
            int count = doc.Paragraphs.Count;
            for (int i = startIndex; i >= 0 && i < count; i += upward ? -1 : 1)
            {
                if (doc.Paragraphs[i + 1].Range.Text.Contains(text)) return i;
            }
            return -1;
        }
    }
}
