/*
 * Percent-encodes every UTF-8 byte of a string as lowercase hex, escaping even letters and digits.
 */
using System;
using System.Linq;
using System.Text;

namespace SolroRa.BraneTec.utils
{
    public class UrlEncode
    {
        public static string ToUrlEncode(string str)
        {
            StringBuilder sb = new StringBuilder();
            // Encoding a null string throws here.
            byte[] byStr = System.Text.Encoding.UTF8.GetBytes(str); //默认是System.Text.Encoding.Default.GetBytes(str)系统当前编码格式 
            for (int i = 0; i < byStr.Length; i++)
            {
                // Base-16 conversion drops leading zeros, so PadLeft turns byte 10 from "a" into
                // "%0a"; 'A' becomes "%41".
                sb.Append(@"%" + Convert.ToString(byStr[i], 16).PadLeft(2, '0'));
            }

            return (sb.ToString());
            
        }
    }
}
