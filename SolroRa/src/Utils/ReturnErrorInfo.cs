namespace SolroRa.Utils
{
    public enum ReturnErrorInfo { Success = 0, ErrorNullParameters = 1, Exception = 2 }
}
