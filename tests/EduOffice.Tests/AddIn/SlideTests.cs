using System.Drawing;
using System.IO;
using SolroRa.Controls;
using Xunit;

namespace EduOffice.Tests.AddIn
{
    public class SlideTests
    {
        [Fact]
        public void TwoPicturesInsertedOneAfterTheOther_OnABlankSlide_BothStay()
        {
            string picture = Path.Combine(TestDir.New(), "p.png");
            using (var b = new Bitmap(8, 8)) b.Save(picture);
            var shapes = AddinHost.Ppt.ActivePresentation.Windows[1].Selection.SlideRange.Shapes;
            OfficeEdit.SavePicToPpt(picture, "first");
            OfficeEdit.SavePicToPpt(picture, "second");
            Assert.Equal(new[] { "first", "second" }, new[] { shapes[1].AlternativeText, shapes[2].AlternativeText });
        }
    }
}
