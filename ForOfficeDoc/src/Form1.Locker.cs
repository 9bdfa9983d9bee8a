/*
 * Holds the lock that serializes Form1's task list and its Office calls.
 */
using Microsoft.Office.Interop.Word;

namespace ForOfficeDoc
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        private object locker = new object();
    }
}
