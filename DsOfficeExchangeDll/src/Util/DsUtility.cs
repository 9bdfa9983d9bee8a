using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DsOfficeExchangeDll.com.evredor.Util
{
    public class DsUtility
    {
        /// <summary>
        /// 许可文件的DES密钥：程序不带密钥
        /// </summary>
        public const string DES_Key = "";

        /// <summary>
        /// DES解密（Base64密文，密钥前8字节同作向量）
        /// </summary>
        public static string DESDeCode(string pToDecrypt, string sKey)
        {
            byte[] input = Convert.FromBase64String(pToDecrypt);
            byte[] key = Encoding.UTF8.GetBytes(sKey.Length > 8 ? sKey.Substring(0, 8) : sKey);
            using (var des = new DESCryptoServiceProvider { Key = key, IV = key })
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(input, 0, input.Length);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }
}
