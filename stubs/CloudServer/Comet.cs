// Stand-in for the cloud service's comet channels (not the real service): iComet-style long polling.
//   icomet/sub?cname=C&seq=N       message N of channel C (numbered from 0), waiting up to 10 s for it:
//                                  {"type":"data","seq":N,"content":...}, or {"type":"next_seq","seq":...} when none came
//   icomet/pub?cname=C&content=T   publishes T on channel C
using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    public static partial class Api
    {
        static readonly Dictionary<string, List<string>> Channels = new Dictionary<string, List<string>>();

        static object Comet(Req q, string p)
        {
            List<string> channel;
            lock (Channels)
                if (!Channels.TryGetValue(q.Query["cname"] ?? "", out channel)) Channels[q.Query["cname"] ?? ""] = channel = new List<string>();
            lock (channel)
            {
                if (p.EndsWith("/pub", StringComparison.OrdinalIgnoreCase))
                {
                    channel.Add(q.Query["content"] ?? "");
                    Monitor.PulseAll(channel);
                    return new JObject { ["type"] = "ok", ["seq"] = channel.Count - 1 };
                }
                int seq;
                int.TryParse(q.Query["seq"], out seq);
                if (seq >= channel.Count) Monitor.Wait(channel, 10000);
                if (seq < channel.Count) return new JObject { ["type"] = "data", ["seq"] = seq, ["content"] = channel[seq] };
                return new JObject { ["type"] = "next_seq", ["seq"] = Math.Min(seq, channel.Count) };
            }
        }
    }
}
