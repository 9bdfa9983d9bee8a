/*
 * Deserializes a JSON string into an object of a type chosen at runtime with
 * DataContractJsonSerializer, returning Success or ProcessFail and passing the object and any
 * error back by ref.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
 
namespace MiveTix.utils
{

    public class SerializeUtils
    {

        /// <summary>
        /// 将JSON字符串反序列化为指定类型的对象
        /// </summary>
        /// <param name="json"></param>
        /// <param name="typeSerialize"></param>
        /// <param name="obj"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static int Serialize(string json, Type typeSerialize, ref object obj, ref string errMsg)
        {
            // Empty input returns 1 with errMsg set and obj left unchanged.
            if (string.IsNullOrEmpty(json))
            {
               errMsg="JsonSerialize: ErrorNullParameters";
               return 1;
            }
            var result = (int)DataDownloadMessage.Success;
 
            var ms = new MemoryStream();
            var js = new DataContractJsonSerializer(typeSerialize);
            var sw = new StreamWriter(ms);
            try
            {
                sw.Write(json);
                sw.Flush();
                // Rewinding the MemoryStream after Flush lets ReadObject read the text just
                // written; the caller must cast obj to the requested type.
                ms.Position = 0;
                obj = js.ReadObject(ms);
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                obj =null;
                result = (int)DataDownloadMessage.ProcessFail;
            }
            return result;
        }

    }
}
