using System;
using System.Collections.Generic;
using SolroRa.Interface;
using SolroRa.Interfaces;

namespace SolroRa.Utils
{
    public class SignatureDictUtils
    {
        // dict: question id -> its files. Each signature goes to the file of the same name and OSS
        // key. 0 when every signature found its file.
        public static int Update(SignatureReturn signature, ref Dictionary<string, List<OssSignatureInfo>> dict, ref string errMsg)
        {
            if (signature == null || signature.SignatureList == null || dict == null)
            {
                errMsg = "ErrorNullParameters";
                return 1;
            }
            int ret = 0;
            foreach (Signature sig in signature.SignatureList)
            {
                bool found = false;
                foreach (List<OssSignatureInfo> files in dict.Values)
                {
                    foreach (OssSignatureInfo info in files)
                    {
                        if (string.Equals(info.FileName, sig.FileName, StringComparison.OrdinalIgnoreCase)
                            && (string.IsNullOrEmpty(sig.Key) || info.OssKey.Trim('\n') == sig.Key.Trim('\n')))
                        {
                            info.OssSignature = sig.Sign;
                            info.SignatureTime = sig.SignatureTime;
                            found = true;
                        }
                    }
                }
                if (!found)
                {
                    errMsg += "no file for signature " + sig.FileName + ";";
                    ret = 2;
                }
            }
            return ret;
        }
    }
}
