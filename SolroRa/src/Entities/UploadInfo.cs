/*
 * Property bag with no logic that groups source and target names, a signature and its time, a
 * client object and UI state.
 */
using SolroRa.Interfaces;

namespace SolroRa.Entities
{
    public class UploadInfo
    {
        public string SourceObject {get;set;}
        public string TargetObject {get;set;}
        public string Signature {get;set;}
        public string SignatureTime { get; set; }
        public PelleRiaSDK OssClient { get; set; }
        public UploadUiAsyncInfo UiAsyncInfo { get; set; }
    }
}
