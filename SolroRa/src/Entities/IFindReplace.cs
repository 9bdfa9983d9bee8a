/*
 * Contract for a find-and-replace step run against a whole Word application, returning success.
 */
using Microsoft.Office.Interop.Word;
using System;

namespace SolroRa.Entities
{
    public interface IFindReplace
    {
        Boolean Replace(Microsoft.Office.Interop.Word.Application wApp);
    }
}
