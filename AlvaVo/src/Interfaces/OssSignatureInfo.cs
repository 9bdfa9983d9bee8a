/*
 * Public string fields that group a question id, a file name, a key, a signature and its time.
 */
namespace AlvaVo.Interfaces
{
    public class OssSignatureInfo
    {
        public string QuestionId;
        public string FileName;
        public string OssKey;
        public string OssSignature;
        public string SignatureTime;
    }
}
