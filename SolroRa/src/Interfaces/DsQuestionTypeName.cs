using System.Collections.Generic;


namespace SolroRa.Interfaces
{
    public class DsQuestionTypeName
    {

        public DsQuestionTypeName()
        {
        }

        /// <summary>
        /// 题型标题
        /// </summary>
        public static string[] QuestionTypeNames = { "选择题", "单项选择", "单项选择题", "多项选择", "多项选择题", "填空题", "计算题", "解答题", "简答题", "论述题", "判断题", "完形填空", "阅读理解", "复合题", "书面表达", "补全句子", "连线题", "写作", "排序题", "改写句子", "作图与实验", "探究与应用", "实验题", "材料分析", "综合题","实验探究题","实验探究","组合列举题","组合列举","综合探究","综合探究题","材料分析题" };

        /// <summary>
        /// 标准题型
        /// </summary>
        public static List<string> BasicQuestionTypeNames = new List<string> { "选择题", "单项选择", "单项选择题", "多项选择", "多项选择题", "填空题", "计算题", "解答题", "简答题", "论述题", "判断题", "书面表达", "补全句子", "连线题", "写作", "排序题", "改写句子", "作图与实验", "探究与应用", "实验题", "材料分析", "综合题", "实验探究题", "实验探究", "组合列举题", "组合列举", "综合探究", "综合探究题", "材料分析题"};
        /// <summary>
        /// 复合题型
        /// </summary>
        public static List<string> ComplexQuestionTypeNames = new List<string> { "完形填空", "阅读理解", "复合题" };


        /// <summary>
        /// 题型标记
        /// </summary>
        public static string[] QuestionMarkNames = { "题型", "题文", "答案", "解析", "知识点", "选项?", "难度" ,"选择题","子试题","小题号"};

        public static List<string> LQuestionMarkNames = new List<string> { "题型", "题文", "答案", "解析", "知识点", "选项?", "难度", "选择题", "子试题", "小题号" };

        /// <summary>
        /// 题型
        /// </summary>
        public static string QuestionTypeName = "题型";
        /// <summary>
        /// 题文
        /// </summary>
        public static string QuestionTitleName = "题文";
        /// <summary>
        /// 答案
        /// </summary>
        public static string QuestionAnswerName = "答案";
        /// <summary>
        /// 解析
        /// </summary>
        public static string QuestionResolveName = "解析";
        /// <summary>
        /// 知识点
        /// </summary>
        public static string QuestionKnowledgeName = "知识点";
        /// <summary>
        /// 选项
        /// </summary>
        public static string QuestionOptionName = "选项?";
        /// <summary>
        /// 难度
        /// </summary>
        public static string QuestionDifficultyName = "难度";
        /// <summary>
        /// 选择题总结标识
        /// </summary>
        public static string QuestionChoiceName = "选择题";
        /// <summary>
        /// 子试题
        /// </summary>
        public static string QuestionSubName = "子试题";



        //复合题

        /// <summary>
        /// 复合题语尾
        /// </summary>
        public static string ComplexQuestionEndName = "结束";

        /// <summary>
        /// 复合题基础类型
        /// </summary>
        public static string ComplexQuestionBase = "复合题";
        /// <summary>
        /// 完形填空
        /// </summary>
        public static string ComplexQuestionCloze = "完形填空";

        /// <summary>
        /// 阅读理解
        /// </summary>
        public static string ComplexQuestionReading = "阅读理解";
    }
}
