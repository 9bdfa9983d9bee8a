/*
 * Polls a notification channel over HTTP and raises Notify for each data message it receives,
 * either synchronously through Go or asynchronously through GoAsync and its CallBackResult
 * callback. Both paths build the request URL from the same properties, wrap the response body into
 * a message_list JSON object and deserialize it into MessageIcomets. They then advance Seq once
 * per message, so the next poll carries the updated position. AsyncGoing is cleared when an
 * asynchronous poll ends, and failures are swallowed with Seq left as it was.
 */
using System;
using System.Text;
using SolroRa.Entities;
namespace SolroRa.Utils
{
    class ICometClient : Notify.CometNotify
    {
        #region fields
        /// <summary>
        /// Composite format with placeholders {0} for the domain, {1} for the port part (":" plus
        /// the port, or empty), {2} for the channel name and {3} for the current sequence.
        /// </summary>
        private string _CometUrlFormat;
        private string _ServerDomain;
        private string _ServerPort;
        private string _CName;
        /// <summary>
        /// Sent as {3} in each poll; a noop message resets it to 0, a data message increments it
        /// and a next_seq message overwrites it.
        /// </summary>
        private long _SequenceNumber; //当前序列号
        /// <summary>
        /// Cleared in CallBackResult's finally whether or not the response parsed; nothing in this
        /// class sets it to true.
        /// </summary>
        public bool AsyncGoing = false;
        #endregion

        #region properties
        /// <summary>
        /// 通知接受格式
        /// </summary>
        public string CometUrlFormat
        {
            get { return _CometUrlFormat; }
            set { _CometUrlFormat = value; }
        }
        /// <summary>
        /// 消息服务器地址
        /// </summary>
        public string ServerDomain
        {
            get { return _ServerDomain; }
            set { _ServerDomain = value; }
        }
        /// <summary>
        /// 消息服务器端口
        /// </summary>
        public string ServerPort
        {
            get { return _ServerPort; }
            set { _ServerPort = value; }
        }
        /// <summary>
        /// 通道名称
        /// </summary>
        public string ChannelName
        {
            get { return _CName; }
            set { _CName = value; }
        }
        /// <summary>
        /// 当前序列号
        /// </summary>
        public long Seq
        {
            get { return _SequenceNumber; }
            set { _SequenceNumber = value; }
        }
        #endregion


        /// <summary>
        /// 获取新的通知
        /// </summary>
        public void Go()
        {
            string url = string.Empty;
            string content = string.Empty;
            string errMsg = string.Empty;
            string errCode = string.Empty;
            object MessageObj = null;
            MessageIcomet messageItem = null;  //通知消息体
            MessageIcomets messageItems = null;//通知集合消息体
            try
            {
                // With ServerPort empty, the port placeholder becomes an empty string, so no stray
                // colon appears in the URL.
                url = string.Format(CometUrlFormat, ServerDomain, string.IsNullOrEmpty(ServerPort) ? "" : ":" + ServerPort, ChannelName, Seq);
                Console.WriteLine(url);
                // Blocking GET with a 15000 timeout argument and utf-8 encoding; a nonzero result
                // skips parsing and leaves Seq unchanged.
                int nRet = DSWebUtil.WebMessageEx(url, "", ref content, ref errCode, "GET", "", 15000, "utf-8", "");
                if (0 != nRet)
                {
                    string strErr = "获取通知失败: " + errCode;
                }
                else
                {
                    if(!string.IsNullOrEmpty(content))
                    {
                        // The body may be a JSON array or a single object; both are wrapped as
                        // {"message_list": [...]} so that one MessageIcomets type deserializes
                        // either form.
                        if (content.StartsWith("["))
                        {
                            content = "{\"message_list\":" + content + "}";
                        }
                        else
                        {
                            content = "{\"message_list\":" + "[" + content + "]}";
                        }
                        if(0 == SerializeUtils.Serialize(content, typeof(MessageIcomets), ref MessageObj, ref errCode))
                        {
                            messageItems = MessageObj as MessageIcomets;
                            
                            if(messageItems.MessageLst.Count > 0)
                            {
                                // Every message in the batch is applied in order. Data messages
                                // before the last are notified here; the last one is notified in
                                // finally.
                                for (int i = 0; i < messageItems.MessageLst.Count; i++)
                                {
                                    MessageIcomet current = messageItems.MessageLst[i];
                                    // Type.ToLower throws on a null Type; the catch below then
                                    // ends the batch, and messages already handled keep their Seq
                                    // changes and notifications.
                                    switch(current.Type.ToLower())
                                    {
                                        case "noop":
                                            errMsg = "获取通知成功: " + content;
                                            // After a noop, the next poll URL carries sequence 0.
                                            Seq = 0;
                                            break;
                                        case "data":
                                            errMsg = "获取通知成功: " + content;
                                            Seq = Seq + 1;
                                            break;
                                        // Example: Seq 5 with the batch [data, data, next_seq 10]
                                        // goes to 6, then 7, then 10; the two data messages are
                                        // notified in the loop and nothing is notified in finally.
                                        case "next_seq":
                                            Seq = current.Seq;
                                            break;
                                        default:
                                            break;
                                    }
                                    if (i < messageItems.MessageLst.Count - 1)
                                    {
                                        if (string.Compare(current.Type, "data", true) == 0)
                                        {
                                            this.Notify(current);
                                        }
                                    }
                                    else
                                    {
                                        messageItem = current;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string strErr = "获取通知失败: " + e.Message;
            }
            finally
            {
                // The last message is notified only here, after Seq has been updated for the whole
                // batch; an exception raised before the loop ends leaves messageItem null.
                if(messageItem!=null && string.Compare(messageItem.Type, "data", true)==0)
                {
                    this.Notify(messageItem);
                }
            }
            
        }

        public void GoAsync()
        {
            string url = string.Empty;
            string content = string.Empty;
            string errMsg = string.Empty;
            string errCode = string.Empty;
            
            try
            {
                 url = string.Format(CometUrlFormat, ServerDomain, string.IsNullOrEmpty(ServerPort) ? "" : ":" + ServerPort, ChannelName, Seq);
                Console.WriteLine(url);
                // Starts the request and returns at once; parsing, Seq updates and notification
                // happen later in CallBackResult, so this URL carries whatever Seq the previous
                // poll left.
                int nRet = DSWebUtil.AsyncWebMessageEx(url, "", ref content, ref errCode, CallBackResult, "GET", "", 15000, "utf-8", "");
                if(0 !=nRet )
                {
                    string strErr = "获取通知失败: " + errCode;
                }
            }
            catch (Exception e)
            {
                string strErr = "获取通知失败: " + e.Message;
            }
           
        }

        private void CallBackResult(IAsyncResult ar)
        {
            // The response arrives in the StateObject passed as AsyncState; only the first
            // bufferRead bytes of its buffer are decoded as UTF-8 below.
            StateObject so = ar.AsyncState as StateObject;
            byte[] bytes = so.buffer;
            MessageIcomet messageItem = null;  //通知消息体
            MessageIcomets messageItems = null;//通知集合消息体
            string responseMsg = string.Empty;
            string responseMsgErr = string.Empty;
            object MessageObj = null;
            try
            {
                
                responseMsg = Encoding.UTF8.GetString(so.buffer, 0, so.bufferRead);
                if (!string.IsNullOrEmpty(responseMsg))
                {
                    // Same wrapping as in Go, so a single object and an array both deserialize
                    // into MessageIcomets.
                    if (responseMsg.StartsWith("["))
                    {
                        responseMsg = "{\"message_list\":" + responseMsg + "}";
                    }
                    else
                    {
                        responseMsg = "{\"message_list\":" + "[" + responseMsg + "]}";
                    }
                    if (0 == SerializeUtils.Serialize(responseMsg, typeof(MessageIcomets), ref MessageObj, ref responseMsgErr))
                    {
                        messageItems = MessageObj as MessageIcomets;

                        if (messageItems.MessageLst.Count > 0)
                        {
                            for (int i = 0; i < messageItems.MessageLst.Count; i++)
                            {
                                MessageIcomet current = messageItems.MessageLst[i];
                                // Applies the same Seq rules as Go: noop sets 0, data adds 1 and
                                // next_seq takes the message's own Seq.
                                switch (current.Type.ToLower())
                                {
                                    case "noop":
                                        Seq = 0;
                                        break;
                                    case "data":
                                         Seq = Seq + 1;
                                        break;
                                    case "next_seq":
                                        Seq = current.Seq;
                                        break;
                                    default:
                                        break;
                                }
                                if (i < messageItems.MessageLst.Count - 1)
                                {
                                    if (string.Compare(current.Type, "data", true) == 0)
                                    {
                                        this.Notify(current);
                                    }
                                }
                                else
                                {
                                    messageItem = current;
                                }
                            }
                        }
                    }
                }
                
            }
            catch {
            }
            finally
            {
                // Notify is guarded separately, so an exception from a handler cannot skip the
                // reset of AsyncGoing.
                try
                {
                    if (messageItem != null && string.Compare(messageItem.Type, "data", true) == 0)
                    {
                        this.Notify(messageItem);
                    }
                }
                catch
                {
                }
                this.AsyncGoing = false;
                
            }
        }
    }
}
