namespace SolroRa.ErrorsCenter
{
    public enum ERRORCODES { OPERATION_SUCCESSED = 0, OTHER_ERROR = 1, SYSTEM_ERROR = 2 }
}
