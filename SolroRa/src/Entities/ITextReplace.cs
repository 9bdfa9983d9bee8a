/*
 * Replace step on a Word document range; because the range is passed by ref, an implementation can
 * move the caller's range.
 */
using System;

namespace SolroRa.Entities
{
    public interface ITextReplace
    {
        Boolean Replace(Microsoft.Office.Interop.Word.Document doc, ref Microsoft.Office.Interop.Word.Range range);
    }
}
