/*
 * Picks which upload an Aliyun operation performs: question or resource.
 */
namespace SolroRa.Interfaces
{
    public enum EnumAliyunOperation
    {
        AliyunOperationUploadQuestion = 0,
        AliyunOperationUploadResource = 1,
    }
}
