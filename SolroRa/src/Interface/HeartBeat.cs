using SolroRa.Interfaces;
using System.Windows.Forms;

namespace SolroRa.Interface
{
    /// <summary>
    /// 心跳接口数据模块
    /// </summary>
    public class HeartBeat
    {
        /// <summary>
        /// 获取或设置是否需要进行心跳
        /// </summary>
        public bool NeedHeartBeat { get; set; }
        /// <summary>
        /// 获取或设置心跳时间间隔（单位秒）
        /// </summary>
        public int HeartBeatInterval { get; set; }

        /// <summary>
        /// 获取或设置心跳 URL
        /// </summary>
        public string HeartbeatUrl { get; set; }
    }
}
