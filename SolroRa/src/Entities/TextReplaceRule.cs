using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Word;

namespace SolroRa.Entities
{
    public class TextReplaceRule : AbstractReplaceRule, ITextReplace
    {
        /// <summary>
        /// Replaces the first rule key the range text starts with; false when none matches.
        /// </summary>
        public bool Replace(Document doc, ref Range range)
        {
            string text = range.Text ?? string.Empty;
            foreach (KeyValuePair<string, string> rule in MakeRules())
            {
                if (text.StartsWith(rule.Key, StringComparison.OrdinalIgnoreCase))
                {
                    doc.Range(range.Start, range.Start + rule.Key.Length).Text = rule.Value;
                    return true;
                }
            }
            return false;
        }
    }
}
