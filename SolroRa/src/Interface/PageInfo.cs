/*
 * Public class with no fields and only a parameterless constructor.
 */
using System.Windows.Forms;

namespace SolroRa.Interface
{
    public class PageInfo
    {
        public PageInfo() { }
    }
}
