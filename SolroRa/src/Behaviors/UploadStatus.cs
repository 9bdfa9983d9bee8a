namespace SolroRa.Behaviors
{
    public enum UploadStatus { Success = 0, Error = 1, ErrorNullParameters = 2, ErrorNormalUpload = 3, AliSdkWrongInfo = 4 }
}
