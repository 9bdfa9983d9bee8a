namespace SolroRa.Behaviors
{
    public abstract class UploadBehavior
    {
        public abstract int Upload(string url, string filePath, ref string errorMessage, ref string result,
            string extraInfos = "", bool useCookie = false, string cookie = "");

        public abstract int Upload(Interfaces.PelleRiaSDK pelleRiaSdk, string sourceObject, string targetObject, ref string errMsg);

        public abstract int Upload(string host, string baseUrl, string sourceObject, string targetObject, ref string errMsg, ref string result);
    }
}
