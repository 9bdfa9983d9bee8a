/*
 * Turns a JSON string into an object of the requested type using DataContractJsonSerializer. It
 * returns a ReturnErrorInfo code and fills obj and errMsg by reference. The text is written into a
 * MemoryStream and rewound before reading. On any failure obj is set to null and the message is
 * logged.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using SolroRa.Utillity;
using Ionic.Zip;

namespace SolroRa.Utils
{
    public class SerializeUtils
    {
        /// <summary>
        /// json 字符串序列化
        /// </summary>
        /// <param name="json">需要序列化的Json</param>
        /// <param name="typeSerialize">类型</param>
        /// <param name="obj">返回值</param>
        /// <param name="errMsg">序列化错误消息</param>
        /// <returns></returns>
        public static int Serialize(string json, Type typeSerialize, ref object obj, ref string errMsg)
        {

            // Null or empty json returns ErrorNullParameters before anything is created, and obj
            // is left unchanged.
            if (string.IsNullOrEmpty(json))
            {
                errMsg = "JsonSerialize: ErrorNullParameters";
                return (int)ReturnErrorInfo.ErrorNullParameters;
            }
            int ret = (int)ReturnErrorInfo.Success;
            //创建MemoryStatus
            MemoryStream ms = new MemoryStream();

            //创建序列化
            DataContractJsonSerializer ds = new DataContractJsonSerializer(typeSerialize);

            StreamWriter sw = new StreamWriter(ms);

            try
            {
                InfoLog.write("Serialize: 开始=>" + json);

                //写入Memory
                sw.Write(json);

                // Flush pushes the writer's buffered text into ms. Without it, and without
                // resetting Position to 0, ReadObject would find no data to read.
                sw.Flush();

                //该方法将 当前 MemoryStream 的位置设置为指定值。 此处为开始
                ms.Position = 0;

                //读取（反序列化）
                obj = ds.ReadObject(ms);

                InfoLog.write("Serialize: 结束=<");
            }
            catch (Exception exs)
            {
                errMsg = exs.Message;
                obj = null;
                InfoLog.write("Serialize: 异常=>" + exs.Message);
                ret = (int)ReturnErrorInfo.Exception;
            }
            return ret;
        }
    }
}
