// Return codes of SerializeUtils and FileHelper.
namespace SolroRa.Utils
{
    public enum ReturnErrorInfo { Success = 0, ErrorNullParameters = 1, Exception = 2 }
}
