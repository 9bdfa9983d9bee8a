namespace SolroRa.Entities
{
    public class EduOfficeIds
    {
        // Program that holds add-in files open and is ended before an update is copied.
        public const string UpdateToolName = "ForOfficeDoc.exe";
        // Update service folders: renbeto/update/data/{AddinId}/{UpdateId | VersionId}/index.txt
        public const string AddinId = "office";
        public const string VersionId = "1.0";
        public const string UpdateId = "update";
        // Manual update: {UpdateOssPath}renbeto/update/data/{AddinId}/{ManualUpdateId}/{version file | content file}
        public const string ManualUpdateId = "manual";
        public const string ManualUpdateVersionName = "version.txt";
        public const string ManualUpdateVersionContent = "content.txt";
    }

    public enum EduOfficeAppErrCode { SUCCESS = 0, NULL_PARAMETER = 1, NOT_GET_DATA = 2 }
}
