/*
 * Data contract for the signed-in user's server, person and identity ids, token and display name;
 * each public field is serialized under its own name.
 */
using System;
using System.Runtime.Serialization;

namespace SolroRa.BraneTec.Entities
{
    /// <summary>
    /// 登录用户信息
    /// </summary>
    [DataContractAttribute]
    public class Cookie
    {
        [DataMemberAttribute]
        public String server;
        [DataMemberAttribute]
        public String person_id;
        [DataMemberAttribute]
        public String identity_id;
        [DataMemberAttribute]
        public String token;
        [DataMemberAttribute]
        public String person_name;
    }
    
}
