/*
 * Holds two plain data carriers with no behaviour of their own. BranetecInfo groups open Office
 * handles, a Word document and a PowerPoint presentation, with user identity, file, resource and
 * storage details, all freely settable. OrgInfo is a data contract: its private fields carry the
 * serialized values, and the public properties only read and write those same fields, so both
 * views always agree.
 */
using System.Runtime.Serialization;
using Word = Microsoft.Office.Interop.Word;
using PPT = Microsoft.Office.Interop.PowerPoint;
namespace AlvaVo.BraneTec.entities
{
    /// <summary>
    /// Nothing here is validated or initialised, so each string stays null, each number zero and
    /// UseAliyun false until a caller sets it.
    /// </summary>
    public class BranetecInfo
    {

        /// <summary>
        /// Public fields rather than properties; they hold live Word and PowerPoint interop
        /// objects, so anything done through them acts on the open file itself.
        /// </summary>
        public Word.Document Docu;
        public PPT.Presentation Pres;

        /// <summary>
        /// Identity, token, display name and client address travel together; nothing in this class
        /// checks that IdentityId belongs to PersonId or that Token is valid.
        /// </summary>
        public string PersonId { get; set; } /// 用户ID  Y 
        public string IdentityId { get; set; } /// 用户的默认身份ID，为了防止更换身份，请使用Token验证  Y

        public string Token { get; set; } /// 用户登录Token  Y 

        public string PersonName { get; set; } /// 用户显示名称，页面显示使用  Y 

        public string Ip { get; set; } /// 客户端IP地址  Y 

        /// <summary>
        /// 文件ID
        /// </summary>
        public string FileId { get; set; }

        /// <summary>
        /// 变更之前的文件ID，如果文件ID已经变更，请填写此参数，如果涉及到MineMegar的变更，必须填写
        /// </summary>
        public string PreFileId { get; set; }

        /// <summary>
        /// 资源类型 Example: lektien_ppt_mediaresource 
        /// </summary>
        public string ResourceType { get; set; }

        /// <summary>
        /// 资源ID 
        /// </summary>
        public string ResourceId { get; set; }

        /// <summary>
        /// 变更之前的资源ID，如果资源ID已经变更，请填写此参数
        /// </summary>
        public string PreResourceId { get; set; }

        /// <summary>
        /// 上个对应资源的拥有者Ids
        /// </summary>
        public string OwnerId { get; set; }

        /// <summary>
        /// 变更之前的资源拥有者IDS，如果拥有者IDs已经变更，请填写此参数
        /// </summary>
        public string PreOwnerId { get; set; }

        /// <summary>
        /// 整体文件阿里云地址 Example：officeUpgrade/9931db8b4fde586887724f3fa56583e1.zip 
        /// </summary>
        public string OssPath { get; set; }

        /// <summary>
        /// 文件是否保存在阿里云 
        /// </summary>
        public bool UseAliyun { get; set; }

        /// <summary>
        /// 文件已经用过的大小，单位为字节
        /// </summary>
        public int nowsum { get; set; }

        /// <summary>
        /// 文件的总大小，单位为字节
        /// </summary>
        public int allowsum { get; set; }
        /// <summary>
        /// 文件名称
        /// </summary>
        public string ResourceName { get; set; }
        /// <summary>
        /// Icomet给客户端返回的地址标示在doc
        /// </summary>
        public string IcometUrl { get; set; }

        /// <summary>
        /// 所属模块标示
        /// </summary>
        public string AddResCode { get; set; }

        /// <summary>
        /// 试卷ID
        /// </summary>
        public string paper_id_char { get; set; }
    }

    /// <summary>
    /// Only members marked [DataMember] take part in data contract serialization; here those are
    /// the private fields, so the serialized names are the uppercase field names such as BUREAU_ID,
    /// and the public properties below are not serialized themselves.
    /// </summary>
    [DataContract]
    public class OrgInfo
    {
        /// <summary>
        /// Every value is kept as a string; when incoming data lacks a member, its field is left
        /// null.
        /// </summary>
        [DataMember]
        private string BUREAU_ID;
        [DataMember]
        private string BUREAU_NAME;
        [DataMember]
        private string DISTRICT_ID;
        [DataMember]
        private string DISTRICT_NAME;
        [DataMember]
        private string IDENTITY_ID;
        [DataMember]
        private string ORG_ID;
        [DataMember]
        private string ORG_NAME;
        [DataMember]
        private string PERSON_ID;

        [DataMember]
        private string CITY_ID;
        [DataMember]
        private string CITY_NAME;
        [DataMember]
        private string PROVINCE_ID;
        [DataMember]
        private string PROVINCE_NAME;

        /// <summary>
        /// Each property passes straight through to its field with no conversion, so setting
        /// BureauId changes the value written out as BUREAU_ID.
        /// </summary>
        public string BureauId { get { return BUREAU_ID; } set { BUREAU_ID = value; } }

        public string BureauName { get { return BUREAU_NAME; } set { BUREAU_NAME = value; } }

        public string DistrictId { get { return DISTRICT_ID; } set { DISTRICT_ID = value; } }

        public string DistrictName { get { return DISTRICT_NAME; } set { DISTRICT_NAME = value; } }

        public string IdentityId { get { return IDENTITY_ID; } set { IDENTITY_ID = value; } }

        public string OrgId { get { return ORG_ID; } set { ORG_ID = value; } }

        public string OrgName { get { return ORG_NAME; } set { ORG_NAME = value; } }

        public string PersonId { get { return PERSON_ID; } set { PERSON_ID = value; } }

        public string CityId { get { return CITY_ID; } set { CITY_ID = value; } }

        public string CityName { get { return CITY_NAME; } set { CITY_NAME = value; } }

        public string ProvinceId { get { return PROVINCE_ID; } set { PROVINCE_ID = value; } }

        public string ProvinceName { get { return PROVINCE_NAME; } set { PROVINCE_NAME = value; } }
    }
}
