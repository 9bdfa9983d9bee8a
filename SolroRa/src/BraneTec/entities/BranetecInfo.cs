namespace SolroRa.BraneTec.entities
{
    public class BranetecInfo
    {
        //添加文档
        public Microsoft.Office.Interop.Word.Document Docu;

        public Microsoft.Office.Interop.PowerPoint.Presentation Pres;
        /// <summary>
        /// 当前登录用户PERSON_ID
        /// </summary>
        public string PersonId { get; set; }

        /// <summary>
        /// 当前登录用户IDENTITY_ID
        /// </summary>
        public string IdentityId { get; set; }
        /// <summary>
        /// 令牌标示符
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// 当前用户姓名
        /// </summary>
        public string PersonName { get; set; }

        /// <summary>
        /// 用户登录IP
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// 当前资源ID
        /// </summary>
        public string FileId { get; set; }

        /// <summary>
        /// 当前资源的上一个版本ID
        /// </summary>
        public string PreFileId { get; set; }

        /// <summary>
        /// 资源类型
        /// </summary>
        public string ResourceType { get; set; }

        /// <summary>
        /// 资源ID
        /// </summary>
        public string ResourceId { get; set; }

        /// <summary>
        /// 上一节点资源ID
        /// </summary>
        public string PreResourceId { get; set; }

        /// <summary>
        /// 当前资源所有者
        /// </summary>
        public string OwnerId { get; set; }

        /// <summary>
        /// 上一节点资源所有者
        /// </summary>
        public string PreOwnerId { get; set; }

        /// <summary>
        /// 保存路径
        /// </summary>
        public string OssPath { get; set; }

        /// <summary>
        /// 是否使用阿里OSS存储  true 使用  
        /// </summary>
        public bool UseAliyun { get; set; }

        /// <summary>
        /// 阿里上传进度
        /// </summary>
        public int nowsum { get; set; }

        /// <summary>
        /// 阿里上传总进度
        /// </summary>
        public int allowsum { get; set; }

        /// <summary>
        /// 资源名称
        /// </summary>
        public string ResourceName { get; set; }

        public string IcometUrl { get; set; }
        public string AddResCode { get; set; }

        /// <summary>
        /// 试卷ID编号字符串
        /// </summary>
        public string paper_id_char { get; set; }
    }
}
