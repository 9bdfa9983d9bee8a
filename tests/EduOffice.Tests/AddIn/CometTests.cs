using System;
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using Xunit;

namespace EduOffice.Tests.AddIn
{
    public class CometTests
    {
        private class Received : SolroRa.Notify.CometNotifier
        {
            public readonly BlockingCollection<string> Contents = new BlockingCollection<string>();
            public override bool Notify(string notifyContent) { return false; }
            public override bool Notify(SolroRa.Entities.MessageIcomet message) { Contents.Add(message.Content); return true; }
        }

        [Fact]
        public void ANoticePublishedOnTheChannelOfACloudDocument_ReachesItsNotifier()
        {
            var addin = AddinHost.Word != null ? AddinHost.AddIn : null;
            string url = "http://" + TestServer.Address + "/icomet/sub?cname=doc" + Guid.NewGuid().ToString("N");
            string json = "{\"cookie\":{},\"ossConfig\":{},\"opInfo\":{\"icomet_url\":\"" + url + "\"},\"logininfo\":{\"maclist\":[]}}";
            var info = new SolroRa.BraneTec.entities.BranetecInfo();
            var saved = addin.info;
            string err = string.Empty, content;
            try
            {
                using (var form = new SolroRa.Views.UnionedCloudUploadForm())
                    Assert.Equal(0, form.GetSecondaryInfo(Convert.ToBase64String(Encoding.UTF8.GetBytes(json)), ref info, ref err));
                var received = new Received();
                addin.cometClient.AddNotifier(received);
                using (var web = new WebClient()) web.DownloadString(url.Replace("/sub?", "/pub?") + "&content=saved");
                Assert.True(received.Contents.TryTake(out content, 20000));
                Assert.Equal("saved", content);
            }
            finally
            {
                addin.info = saved;
            }
        }
    }
}
