using System;
using System.Runtime.Serialization.Json;
using System.IO;

namespace SolroRa.Interfaces
{
    public class JsonSerrialization
    {
        public static int KnowledgeSerialize(string json, ref KnowledgeSerialization knowledgeSerialization, ref string errMsg)
        {
            if (string.IsNullOrEmpty(json))
            {
                errMsg = "ErrorNullParameters";//字符串解析为空
                return 1;
            }
            int functionReturnValue = 0;
            MemoryStream objMemory = new MemoryStream();
            DataContractJsonSerializer objDataContractJsonSerializer = new DataContractJsonSerializer(typeof(KnowledgeSerialization));
            StreamWriter objStreamWriter = new StreamWriter(objMemory);

            try
            {
                objStreamWriter.Write(json);
                objStreamWriter.Flush();
                objMemory.Position = 0;
                object objResponse = objDataContractJsonSerializer.ReadObject(objMemory);
                knowledgeSerialization = (KnowledgeSerialization)objResponse;
            }
            catch(Exception ex)
            {
                errMsg = ex.Message;//解析错误
                functionReturnValue = 4;
            }
            return functionReturnValue;


        }
    }
}
