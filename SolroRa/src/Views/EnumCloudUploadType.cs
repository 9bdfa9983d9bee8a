/*
 * Cloud upload kinds; CloudUploadTypeNull is 5, so default(EnumCloudUploadType) is Resource, not
 * Null.
 */
namespace SolroRa.Views
{
    public enum EnumCloudUploadType
    {
        CloudUploadTypeResource = 0,
        CloudUploadTypeBeike = 1,
        CloudUploadTypePaper = 2,
        CloudUploadTypeQuestion = 3,
        CloudUploadTypeSave = 4,       // 一开始是发布选项，但是当用户选择发布选项的时候，发现用户想要保存，并不想发布，which means 发布选项变成了保存选项
        CloudUploadTypeNull = 5,    //空类型
    }
}
