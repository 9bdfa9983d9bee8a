/*
 * Turns a JSON string into an object of a caller-given type using DataContractJsonSerializer. The
 * object and any error text go back through the ref parameters, and the method returns a status
 * code.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using AlvaVo.Utillity;

namespace AlvaVo.Utils
{
    public class SerializeUtils
    {
        /// <summary>
        /// 序列化结果到type里
        /// </summary>
        /// <param name="json"></param>
        /// <param name="typeSerialize"></param>
        /// <param name="obj"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static int Serialize(string json, Type typeSerialize, ref object obj, ref string errMsg)
        {
            // Null or empty input returns 1 at once and leaves obj as the caller passed it.
            if (string.IsNullOrEmpty(json))
            {
                errMsg = "JsonSerialize: ErrorNullParameters";
                return 1;
            }
            var ret = Define.Success;
            //将字符串转为json
            MemoryStream msLoginInfo = new MemoryStream();
            DataContractJsonSerializer deserialize = new DataContractJsonSerializer(typeSerialize);
            StreamWriter swLoginInfo = new StreamWriter(msLoginInfo);
            try
            {
                InfoLog.write("Serialize: 开始=>" + json, true);
                swLoginInfo.Write(json);
                swLoginInfo.Flush();
                // Rewinds the stream so ReadObject starts at the first written byte; otherwise the
                // reader would sit at the end and find no data.
                msLoginInfo.Position = 0;
                //定义对象
                obj = deserialize.ReadObject(msLoginInfo);//ReadObject
                InfoLog.write("Serialize: 结束=<", true);

            }
            catch (Exception ex)
            {
                // On any parse failure obj is cleared to null, the exception message goes to
                // errMsg, and Define.Failed is returned.
                errMsg = ex.Message;
                obj = null;
                InfoLog.write("Serialize: 异常=>" + ex.Message, true);
                ret = Define.Failed;
            }

            return ret;
        }
    }
}
