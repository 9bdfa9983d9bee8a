/*
 * Carries a server reply's success flag and error text. The [DataMember] marks sit on the private
 * fields, so serialization reads and writes success and info directly, while the public properties
 * only wrap them.
 */
using System;
using System.Runtime.Serialization;

namespace SolroRa.Entities
{
    /// <summary>
    /// 服务端返回信息实体类
    /// </summary>
    [DataContract]
    class SuccessInfo
    {
        [DataMember]
        private Boolean success;
        [DataMember]
        private string info;

        /// <summary>
        /// true:成功返回数据,false：出错
        /// </summary>
        public Boolean Success
        {
            get { return success; }
            set { success = value; }
        }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string Info
        {
            get { return info; }
            set { info = value; }
        }
        
    }
}
