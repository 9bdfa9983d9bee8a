/*
 * Holds the shared state for one part of the question-recognition class: the question and
 * knowledge ids, the question type map, the Word document in use, a knowledge XML document,
 * delegates for logging, snapshots, progress and formatting, and a thread pool with its work
 * groups and callbacks. Every field starts null except the existing-info holder and the upload
 * error flag.
 */
using System.Collections.Generic;
using SolroRa.Entities;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using SolroRa.Interfaces;
using System.Xml;
using CloudConfigInforLibrary;

namespace SolroRa.Interfaces
{
    public partial class QuestionRegconizationEx
    {

        #region 公用变量
        public string QuestionId = null;
        public List<string> QuestionIds = null;
        public List<string> KnowledgeIds = null;
        public List<QuestionType> QuestionTypeMap = null;
        public string QuestionFrom = null;
        public Document docuGlobalUse = null;
        public DelegateUtil.DeleWriteLog ProcWriteLog = null;
        public DelegateUtil.DeleSnapWord ProcSnapWord = null;
        public DelegateUtil.DeleShowProgress ProcShowProgress = null;
        public DelegateUtil.DeleFormat ProcFormat = null;
        public XmlDocument xmlDocumentKnowledge = null;

        /// <summary>
        /// The pool is private, while the work-item groups and callbacks below are public, so code
        /// outside this class can queue work only through those groups.
        /// </summary>
        private Amib.Threading.SmartThreadPool _smartThreadPool;
        public Amib.Threading.IWorkItemsGroup _groupItemsWork;
        public Amib.Threading.IWorkItemsGroup _groupItemsOutputJson;
        public Amib.Threading.IWorkItemsGroup _groupItemsWorkSnap;
        public Amib.Threading.IWorkItemsGroup _groupItemsOpDocument;
        public Amib.Threading.IWorkItemsGroup _groupItemsOssUpload;
        public Amib.Threading.WorkItemCallback _cbSnapDoc;
        public Amib.Threading.WorkItemCallback _cbOutputJson;
        public Amib.Threading.WorkItemCallback _cbSnapDetail;
        public Amib.Threading.WorkItemCallback _cbSnapOpDocument;
        public Amib.Threading.WorkItemCallback _cbSnapOssUpload;

        public DelegateUtil.DeleSnapWordFail deleSnapWordFail = null;
        public DelegateUtil.DeleUpdateSnapProcess deleUpdateSnapProcess = null;
        /// <summary>
        /// Unlike the other reference fields, this one is created with the object, so it is never
        /// null right after construction.
        /// </summary>
        public QuesExistInfos ExistInfos = new QuesExistInfos();

        /// <summary>
        /// Starts false, and nothing shown here resets it.
        /// </summary>
        public bool ErrorOccursWhileUsingOssUpload = false;//标记使用OSS上传时是否出现了错误
        #endregion
    }
}
