using System;
using Microsoft.Office.Interop.Word;

namespace AlvaVo.Entities
{
    /// <summary>
    /// Carries one Word operation: the application and document it acts on, a log description,
    /// source and target paths, and the operation kind.
    /// </summary>
    public class DocumentInfo
    {
        /// <summary>
        /// WORD应用程序
        /// </summary>
        public Application App { get; set; }
        /// <summary>
        /// WORD文档
        /// </summary>
        public Document Document { get; set; }
        /// <summary>
        /// 日志描述
        /// </summary>
        public String DocumentDisc
        {
            get;
            set;
        }
        /// <summary>
        /// 源路径
        /// </summary>
        public string SrcPath
        {
            get;
            set;
        }
        /// <summary>
        /// 目标路径
        /// </summary>
        public string DstPath
        {
            get;
            set;
        }
        /// <summary>
        /// 操作类型
        /// </summary>
        public EnumDocumentOperation Operation
        {
            get;
            set;
        }
    }
}
