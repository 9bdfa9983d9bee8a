namespace SolroRa.Model
{
    public delegate void ShowPicture(ThumbObjectList thumbs);

    public delegate void ShowFormatTeacher(ThumbObject thumb);
}
