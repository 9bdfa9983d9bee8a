// Callbacks a view hands to the thumbnail work items (ThumbObject, ThumbObjectList) to receive the loaded images.
namespace SolroRa.Model
{
    public delegate void ShowPicture(ThumbObjectList thumbs);

    public delegate void ShowFormatTeacher(ThumbObject thumb);
}
