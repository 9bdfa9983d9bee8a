/*
 * A plain settings holder for teacher-platform requests: a request URL, an integer true value, a
 * workroom URL, an update callback and a flag saying whether responses are already base64-decoded.
 * The constructor starts it with empty URLs, a true value of 1, no callback and the flag set to
 * true.
 */
using System;
using static SolroRa.Utils.DeleUtils;
using System.Windows.Forms;
using SolroRa.Interface;
namespace SolroRa.Entities
{
    public class BTeacherInfo
    {
        
        private string _bteacherUrl;
        /// <summary>
        /// 平台获取并是否审核备课老师请求链接
        /// </summary>
        public string BTeacherUrl
        {
            get { return _bteacherUrl; }

            set { _bteacherUrl = value; }
        }

        private int _bteacherTrueValue;
        /// <summary>
        /// 真值
        /// </summary>
        public int BTeacherTrueValue
        {
            get { return _bteacherTrueValue; }

            set { _bteacherTrueValue = value; }
        }

        private string _getWorkroomByPersonIdUrl;
        /// <summary>
        /// 获取老师所有工作室的链接
        /// </summary>
        public string GetWorkroomByPersonIdUrl
        {
            get { return _getWorkroomByPersonIdUrl; }
            set { _getWorkroomByPersonIdUrl = value; }
        }

        /// <summary>
        /// The constructor leaves this null, so invoking DUpdateTeacher before a caller assigns it
        /// throws NullReferenceException.
        /// </summary>
        private DeleUpdateTeacher _deleUpdateTeacher;

        public DeleUpdateTeacher DUpdateTeacher
        {
            get { return _deleUpdateTeacher; }
            set { _deleUpdateTeacher = value; }
        }

        private bool _base64DecodeTeacher;
        /// <summary>
        /// 相应结果 是否已经经过base64解码
        /// </summary>
        public bool Base64DecodeTeacher
        {
            get { return _base64DecodeTeacher; }
            set { _base64DecodeTeacher = value; }
        }

        public BTeacherInfo()
        {
            DUpdateTeacher = null;
            GetWorkroomByPersonIdUrl = String.Empty;
            BTeacherTrueValue = 1;
            BTeacherUrl = String.Empty;
            // This assigns the backing field directly rather than going through
            // Base64DecodeTeacher; the effect is the same because that setter only stores the
            // value.
            _base64DecodeTeacher = true;
        }
    }
}
