namespace SolroRa.Interfaces
{
    public enum CHECK_STATE { REQUEST_SUCCESS = 0, CHECK_ERROR = 1, REQUEST_FAILURE = 2, UNKOW_ERROR = 3 }
}
