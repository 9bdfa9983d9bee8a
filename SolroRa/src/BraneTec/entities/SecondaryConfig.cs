/*
 * Holds the state of one signed-in session as public mutable fields: login identity, upload
 * endpoints and upload clients, local working folders for cutting papers into question images,
 * parsed ids and check results, and the current semester, subject and scheme choice. There are no
 * methods, so nothing here checks or orders the assignments. Fields without an initializer, such
 * as OssClient, LastLogin, dataInterface, the three lists of choices and the three current
 * selections, stay null until something assigns them.
 */
using System;
using System.Collections.Generic;
using SolroRa.Entities;
using SolroRa.Utillity;
using SolroRa.Interface;
using Microsoft.Office.Interop.Word;
using SolroRa.Interfaces;

namespace SolroRa.BraneTec.entities
{
    public class SecondaryConfig
    {
        //教师权限
        public OwnerType ownerType;
        public string GlobalIp = string.Empty;//ip地址
        public String PersonId;//自己的Id
        public String IdentityId;//登录 随机产生的Id       
        public LastLogin_list LastLogin; //上次登录信息
        public bool UseBase64Signature = false;
        public string SecondaryUpdatePath = "evredor_yy/ypt/secondary/secondaryUpdateResOrBeike";//资源上传
        public string SecondaryUpdatePaperPath = "evredor_yy/ypt/secondary/secondaryUpdatePaper";//试卷上传
        /// <summary>
        /// Always created with exactly two slots.
        /// </summary>
        public string[] UserMsg = new string[2];//根据登录用户名存储密码
        public BTeacherInfo TeacherInfo = new BTeacherInfo();//老师登陆成功获取的老师信息        
        public bool UseAliyunOss = true;
        public PelleRiaSDK OssClient;
        public HttpUploadFile HttpUploadClient = new HttpUploadFile();//带参数的上传文件
        public string Policy = string.Empty;
        public string BucketName = string.Empty;
        public string OssAccessId = string.Empty;
        public string QuesParsedPath = string.Empty;//题目PdfToImage 解析pdf临时路径
        public string QuestPngPath = string.Empty; //存放截取图片png路径
        public string QuesPrimitivePath = string.Empty; //存放带题号的原始切图       
        public string ResourcePath = string.Empty;//资源路径
        public ResourceData dataInterface;//资源 
        public string OssPath = string.Empty;
        public List<XmlMsg> XmlIdMsg = new List<XmlMsg>();//xml解析出来的id存放对象
        public List<EffectiveInfo> LstEffectInfos = new List<EffectiveInfo>();//校验信息对象

        public List<Semester> lstSemesters;//学段 集合
        public List<Subject> lstSubject;//学科  集合
        public List<Interface.Scheme> lstSchemes;//版本 集合

        public Semester _currentSemester;//当前学段
        public Subject _currentSubject; //当前学科
        public Interface.Scheme _currentScheme;//当前版本
        public string _selectTreeNodePath;//记录左侧树节点的路径            
        
        
    }
    /// <summary>
    /// Pairs an object with a text message; instances fill the LstEffectInfos list above.
    /// </summary>
    public  class EffectiveInfo
    {
        public BranetecInfo ObjInfo;
        public string Info;
    }
}
