/*
 * Data contract for the login reply. The private fields are serialized as success and token, while
 * code reads them through Succeded and Token.
 */
using SolroRa.Entities;
using SolroRa.Interface;
using System.Runtime.Serialization;

namespace SolroRa.Interfaces
{
    /// <summary>
    /// 登录返回消息
    /// </summary>
    [DataContract]
    public class TokenInfo
    {
        [DataMember]
        private bool success;

        [DataMember]
        private string token;

        /// <summary>
        /// 是否登录成功
        /// </summary>
        public bool Succeded
        {
            get { return success; }
            set { success = value; }
        }

        /// <summary>
        /// 登录成功的token
        /// </summary>
        public string Token
        {
            get { return token; }
            set { token = value; }
        }
     }
}
