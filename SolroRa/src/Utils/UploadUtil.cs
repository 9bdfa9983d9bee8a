using System;
using SolroRa.Behaviors;
using SolroRa.Utillity;
using Word = Microsoft.Office.Interop.Word;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace SolroRa.Utils
{
    public class UploadUtil
    {
        private UploadBehavior behavior;

        public void SetUploadBehavior(UploadBehavior uploadBehavior)
        {
            behavior = uploadBehavior;
        }

        // Posts extraInfos to url for the file fileId of the document; saveFirst saves the document
        // before. 0 on success, the reply in result.
        public int PerformUpload(Word.Document doc, string url, ref string errMsg, ref string result, string fileId, bool saveFirst,
            string extraInfos, bool useCookie, string cookie, bool logResult)
        {
            if (saveFirst) doc.Save();
            return Perform(System.IO.Path.Combine(doc.Path, doc.Name), url, ref errMsg, ref result, fileId, extraInfos, useCookie, cookie, logResult);
        }

        // PowerPoint variant; returns the server's reply ("" on failure).
        public string PerformUpload(PowerPoint.Presentation pres, string url, ref string errMsg, string fileId, bool saveFirst,
            string extraInfos, bool useCookie, string cookie, bool logResult)
        {
            if (saveFirst) pres.Save();
            string result = "";
            return Perform(System.IO.Path.Combine(pres.Path, pres.Name), url, ref errMsg, ref result, fileId, extraInfos, useCookie, cookie, logResult) == 0 ? result : "";
        }

        private int Perform(string filePath, string url, ref string errMsg, ref string result, string fileId, string extraInfos,
            bool useCookie, string cookie, bool logResult)
        {
            if (behavior == null) { errMsg = "UploadBehavior not set"; return (int)UploadStatus.ErrorNullParameters; }
            int ret = behavior.Upload(url, filePath, ref errMsg, ref result, extraInfos, useCookie, cookie);
            if (logResult || ret != 0) InfoLog.write("上传登记 " + fileId + ": " + ret + " " + result + " " + errMsg, true);
            return ret;
        }
    }
}
