/*
 * Defines the data contracts for a CRM product licence record and its modules, for use with
 * DataContractSerializer. Each class marks its private fields as data members, so the serializer
 * reads and writes those fields directly under their snake_case names. The public properties are
 * plain pass-throughs and are not serialized themselves. A CrmProduct holds its modules as a list
 * of CrmModule objects.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace SolroRa.AlnoTro
{
    /// <summary>
    /// CRM产品类
    /// </summary>
    [DataContract]
    public class CrmProduct
    {
        /// <summary>
        /// Stored as a string exactly as received; nothing here parses it or checks it as a date.
        /// </summary>
        [DataMember]
        private string expire_time;
        /// <summary>
        /// Has no initializer, so it is null on a new CrmProduct until the setter or the serializer
        /// assigns a list.
        /// </summary>
        [DataMember]
        private List<SSVT> ssvt_list;
        /// <summary>
        /// 产品名称
        /// </summary>
        [DataMember]
        private string product_name;
        /// <summary>
        /// 客户端上线数量
        /// </summary>
        [DataMember]
        private int client_limit;
        /// <summary>
        /// 版本类型ID
        /// </summary>
        [DataMember]
        private int version_type_id;
        /// <summary>
        /// CRM上授权产品唯一ID
        /// </summary>
        [DataMember]
        private string product_id;
        /// <summary>
        /// 过期时间
        /// </summary>
        public string ExpireTime
        {
            get { return this.expire_time; }
            set { this.expire_time = value; }
        }
        /// <summary>
        /// 维度列表
        /// </summary>
        public List<SSVT> SSVTs
        {
            get { return this.ssvt_list; }
            set { this.ssvt_list = value; }
        }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName
        {
            get { return this.product_name; }
            set { this.product_name = value; }
        }
        /// <summary>
        /// 客户端上线数量
        /// </summary>
        public int ClientLimit
        {
            get { return this.client_limit; }
            set { this.client_limit = value; }
        }
        /// <summary>
        /// 版本类型ID
        /// </summary>
        public int VersionTypeId
        {
            get { return this.version_type_id; }
            set { this.version_type_id = value; }
        }
        /// <summary>
        /// CRM上授权产品唯一ID
        /// </summary>
        public string ProductId
        {
            get { return this.product_id; }
            set { this.product_id = value; }
        }
        /// <summary>
        /// 模块列表
        /// </summary>
        [DataMember]
        private List<CrmModule> module_list = new List<CrmModule>();
        /// <summary>
        /// 模块列表
        /// </summary>
        public List<CrmModule> Modules
        {
            // Returns the same list instance, so callers that add to it change the product
            // directly. A new product starts with an empty list. DataContractSerializer does not
            // run field initializers when it deserializes, so this is null if the input has no
            // module_list.
            get { return this.module_list; }
            set { this.module_list = value; }
        }

    }
    /// <summary>
    /// Has no initializers, so both values are null until they are set or deserialized.
    /// </summary>
    [DataContract]
    public class CrmModule
    {
        /// <summary>
        /// 模块ID
        /// </summary>
        [DataMember]
        private string module_id;
        /// <summary>
        /// 模块名称
        /// </summary>
        [DataMember]
        private string module_name;
        /// <summary>
        /// 模块ID
        /// </summary>
        public string ModuleId
        {
            get { return this.module_id; }
            set { this.module_id = value; }
        }
        /// <summary>
        /// 模块名称
        /// </summary>
        public string ModuleName
        {
            get { return this.module_name; }
            set { this.module_name = value; }
        }
    }
}
