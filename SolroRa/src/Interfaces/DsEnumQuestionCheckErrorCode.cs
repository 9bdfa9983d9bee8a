/*
 * Result codes for checking a question's structure, running from 0 for success through 37. Each
 * code names one failed rule, such as a missing answer, difficulty or knowledge point, so a caller
 * can report a specific reason. The values are explicit and have no gaps, so casting to and from
 * int round-trips.
 */
namespace SolroRa.Interfaces
{
    public enum DsEnumQuestionCheckErrorCode
    {
        /// <summary>
        /// Only zero means success, and it is also the enum's default value, so a result that was
        /// never set reads as success.
        /// </summary>
        ErrorQuestionCheckSucc = 0,                         //校验成功
        ErrorQuestionCheckException = 1,                    //算法运行时异常
        ErrorQuestionCheckNullParameter = 2 ,               //空参数
        ErrorQuestionCheckNoQuestionType = 3 ,              //无题目类型
        ErrorQuestionCheckInvalidQuestionType = 4,          //无效题目类型
        ErrorQuestionCheckNoQuestionMain = 5,               //无法识别出题目主体内容
        ErrorQuestionCheckInvalidQuestionOption = 6,        //题目中无合法的选项
        ErrorQuestionCheckInvalidQuestionAnswer = 7,        //题目中无合法的答案
        ErrorQuestionCheckNoQuestionAnswerMark = 8,         //缺少the_answer:
        ErrorQuestionCheckInvalidJudgeQuestionAnswer = 9,   //判断题的答案无效
        ErrorQuestionCheckNoQuestionOption = 10,             //没有选项   
        ErrorQuestionCheckNoQuestionKnowledge = 11,          //没有知识点
        ErrorQuestionCheckNoQuestionDifficulty = 12,         //没有难度
        ErrorQuestionCheckNoQuestionDifficultyMark = 13,     //难度标记不存在
        ErrorQuestionCheckNoQuestionAnswer = 14,             //没有答案
        ErrorQuestionCheckHasMoreQuestionAnswer = 15,        //答案处多余的字符
        ErrorQuestionCheckNoQuestionResolve = 16,            //没有填空题解析
        ErrorQuestionCheckHasMoreQuestionResolve = 17,       //解析后多余字符
        ErrorQuestionCheckInvalidQuestionDifficulty = 18,    //无效的题目难度
        /// <summary>
        /// Codes 19 to 22 form a group that reports a part already set in the properties, with one
        /// code for each part: title, answer, difficulty and knowledge.
        /// </summary>
        ErrorQuestionCheckAlreadyHasTitle = 19,              //属性中已经有题干
        ErrorQuestionCheckAlreadyHasAnswer = 20,              //属性中已经有答案
        ErrorQuestionCheckAlreadyHasDifficulty = 21,          //属性中已经有难度
        ErrorQuestionCheckAlreadyHasKnowledge = 22,           //属性中已经有知识点
        ErrorQuestionCheckNoQuestionTypeMap = 23,              //没有本地化的题目标记映射表
        ErrorQuestionCheckNoKnowledgeData = 24,                //没有本地化知识点数据
        ErrorQuestionCheckKnowledgeDataSerializeFail = 25,     //知识点数据串行化失败
        ErrorQuestionCheckKnowledgeDataSerializeGetFail = 26, //获取串行化好的知识点数据失败
        ErrorQuestionCheckInvalidQuestionKnowledge = 27,      //无效的知识点跟章节数据
        ErrorQuestionCheckInvalidContentFormat = 28,    //无效的题面格式
        ErrorQuestionCheckInvalidComplexFormat = 29,     //无效的复合题结构
        ErrorQuestionCheckComplexHasNoSubQuestion = 30,  //复合类型无子题
        ErrorQuestionCheckIgnoreKnowledgeData = 31,     //暂时无知识点数据
        ErrorQuestionCheckHasOneOrMoreShapeInDoc = 32,  //文档中有图形 

        //遗留问题
        ErrorQuestionCheckOptionStartsWithoutA = 33,    //遗留问题，只支持选项从A开始
        /// <summary>
        /// Codes 33 to 36 report formats the checker does not support, rather than a question that
        /// is malformed in itself.
        /// </summary>
        ErrorQuestionCheckOptionStartsWithoutSequence = 34,  //遗留问题，选项必须是连续的
        ErrorQuestionCheckOptionStartsWithoutComplexEnd = 35, //遗留问题，复合题型需要复合行结束标记
        ErrorQuestionCheckInvalidJudgeQuestionAnswerNotSupported = 36,   // 不支持ga:题型答案，需要转换
        ErrorQuestionCheckInvalidQuestionAnswerJude = 37,    //公共银行题库格式要求解析结果不为空
    }
}
