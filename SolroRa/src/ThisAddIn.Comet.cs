using System;
using System.Threading;
using System.Web;
using SolroRa.Notify;
using SolroRa.Utils;
using SolroRa.Utillity;

namespace SolroRa
{
    public partial class ThisAddIn
    {
        internal ICometClient cometClient;

        /// <summary>
        /// 监听云端文档的通知通道（icomet_url），通知交给 DsCometNotifier
        /// </summary>
        public void StartComet(string icometUrl)
        {
            Uri uri = new Uri(icometUrl);
            string channel = HttpUtility.ParseQueryString(uri.Query)["cname"];
            if (cometClient != null && cometClient.ChannelName == channel)
            {
                return;
            }
            ICometClient client = new ICometClient
            {
                CometUrlFormat = uri.Scheme + "://{0}{1}" + uri.AbsolutePath + "?cname={2}&seq={3}",
                ServerDomain = uri.Host,
                ServerPort = uri.Port.ToString(),
                ChannelName = channel
            };
            client.AddNotifier(new DsCometNotifier { DelegateNotifyEx = message => InfoLog.write("收到通知: " + message.Content, true) });
            cometClient = client;
            new Thread(() => { while (cometClient == client) { client.Go(); Thread.Sleep(1000); } }) { IsBackground = true }.Start();
        }
    }
}
