using System.Drawing;
using System.Windows.Forms;

namespace SolroRa.Views
{
    public class DSButton : Button
    {
        public DSButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderColor = Color.FromArgb(0, 122, 204);
            Cursor = Cursors.Hand;
        }
    }
}
