/*
 * Uploads one local file to a fixed path on a configured server as a multipart/form-data POST,
 * streaming it from disk in 4 KB chunks. BasicServer must be set before Upload_Request2 is called,
 * since the URL is built from it. The request carries the cookie from GetWebMessage.Cookiemsg and
 * sends a KeyPath text field holding address, followed by the file part. The method returns 1 when
 * the first line of the reply reports success, -1 for missing input or a missing file, and 0
 * otherwise.
 */
using System;
using System.IO;
using System.Net;
using log4net;
 
namespace MiveTix.utils
{
     /// <summary>
    /// 上传zip文件
    /// </summary>
    public class HttpUploadFile
    {
        /// <summary>
        /// 服务器地址
        /// </summary>
        public string BasicServer { get; set; }

        /// <summary>
        /// 发送报文到服务端（服务端已转UTF-8） （单文件multipart/form-data）
        /// </summary>
        /// <param name="fileNamePath">文件绝对路径</param>
      /// <param name="address"></param>
      /// <returns>1上传成功;0上传失败;-1参数为空或文件不存在</returns>
        public int Upload_Request2(string fileNamePath,string address)
      {
          if (string.IsNullOrEmpty(BasicServer) || string.IsNullOrEmpty(address) || string.IsNullOrEmpty(fileNamePath))
          {
              return -1;
          }
            if(!File.Exists(fileNamePath))
            {
               return -1;
            }
          int result = 0;
          InfoLog.WriteLog(address + "\r\n" + fileNamePath + "\r\n" + fileNamePath.Substring(fileNamePath.LastIndexOf("\\") + 1));
        // The boundary is ten dashes followed by the current tick count in hexadecimal; the same
        // value goes into the Content-Type header and into every delimiter.
        string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
        string url = string.Empty;
        byte[] postHeaderBytes;
        HttpWebRequest webRequest = null;
        WebResponse webResponse = null;
        FileStream fs = null;
        BinaryReader br = null;
        string filePath = string.Empty;
        string v_postContent;
        string strTmp = string.Empty;
          // Closing boundary written after the file bytes. The leading CRLF ends the file part; it
          // ends with the trailing "--".
          strTmp += "\r\n" + "--" + boundary + "--" + "\r\n";//后面发送开始比headerbyte多发了回车换行

          System.Text.StringBuilder writer = new System.Text.StringBuilder();
          byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes(strTmp);


        try
        {
            //文件流
            fs = new FileStream(fileNamePath, FileMode.Open, FileAccess.Read);

            br = new BinaryReader(fs);

            //http参数
            filePath = fileNamePath.Substring(fileNamePath.LastIndexOf("\\") + 1);


          writer.Append("--");
          writer.Append(boundary);
          writer.Append("\r\n");
          writer.Append("Content-Disposition: form-data; name=\"");
          writer.Append("KeyPath\";");
          writer.Append("\r\n");
          writer.Append("\r\n");
          writer.Append(address);
          writer.Append("\r\n");
          writer.Append("--");
          writer.Append(boundary);
          writer.Append("\r\n");
          writer.Append("Content-Disposition: form-data; name=\"");
          writer.Append("upload_file");
          writer.Append("\"; filename=\"");
          // filePath is the text after the last backslash, which is the bare file name; when there
          // is no backslash LastIndexOf returns -1, so the whole path is used.
          writer.Append(filePath);
          writer.Append("\";");
          writer.Append("\r\n");
          writer.Append("Content-Type: ");
          writer.Append("application/octet-stream");
          writer.Append("\r\n");
          writer.Append("\r\n");
          v_postContent = writer.ToString();
          postHeaderBytes = System.Text.Encoding.UTF8.GetBytes(v_postContent);

            url = string.Format("{0}{1}{2}", BasicServer.StartsWith("http://") ? BasicServer : "http://" + BasicServer,
                                                            BasicServer.EndsWith("/") ? "" : "/", "evredor_yy/ypt/uploadres/uploadFile");

            //组装请求报文，填写http参数
          long length = fs.Length + postHeaderBytes.Length + boundarybytes.Length;
          webRequest = (HttpWebRequest)WebRequest.Create(new Uri(url));
          #region 报文标头
          // ContentLength must equal the exact number of bytes written, because
          // AllowWriteStreamBuffering is false. For a 1000-byte file, a 300-byte header and a
          // 25-character boundary, the trailer is 33 bytes, giving 1333.
          webRequest.ContentLength = length;
          webRequest.Method = "POST";
          webRequest.AllowWriteStreamBuffering = false;
          // The timeout is 300000 ms, which is five minutes.
          webRequest.Timeout = 300000;
          webRequest.ContentType = "multipart/form-data; boundary=" + boundary;
          #endregion

          webRequest.Proxy = null;
          webRequest.Headers.Add("Cookie", GetWebMessage.Cookiemsg);

            //上传文件，写请求流
            int size = 4096;//4k缓冲
            byte[] datas = new byte[size];
            // The first chunk is read before the request stream opens; the loop then writes each
            // chunk and reads the next until Read returns 0.
            int bContinue = br.Read(datas, 0, size);
            //发送报文开始
            Stream stream = webRequest.GetRequestStream();
            stream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
          InfoLog.WriteLog("开始发送zip文件");
            while(bContinue > 0)
            {
               stream.Write(datas, 0, bContinue);
               bContinue = br.Read(datas, 0, size);
            }
          stream.Write(boundarybytes, 0, boundarybytes.Length);
            stream.Close();

            webResponse = webRequest.GetResponse();

          Stream receiveStream = webResponse.GetResponseStream();

          StreamReader readStream = new StreamReader(receiveStream);

          // Only the first line of the reply is checked, in lower case. A reply with no lines
          // makes ReadLine return null, and the exception that follows gives 0.
          string retMsg = readStream.ReadLine().ToLower();

          receiveStream.Close();
          readStream.Close();
            // A reply that contains neither "success":true nor error also leaves result at 0.
            if(retMsg.IndexOf("\"success\":true", StringComparison.Ordinal) != -1)
            {
               InfoLog.WriteLog("发送zip文件成功");
               result = 1;
            }
            else if(retMsg.IndexOf("error", StringComparison.Ordinal) != -1)
            {
               InfoLog.WriteLog("发送zip文件失败");
               result = 0;
            }
        }
        catch (Exception e)
        {
            InfoLog.WriteLog("上传失败: " + e.Message);
            result = 0;
        }
        finally
        {
            if (br != null) br.Close();
            if (fs != null) fs.Close();
        }

        return result;
      }
    }
}
