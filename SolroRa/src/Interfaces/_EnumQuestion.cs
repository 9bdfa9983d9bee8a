namespace SolroRa.Interfaces
{
    /// <summary>
    /// 题目类型枚举值：独立题、复合题
    /// </summary>
    public enum EnumQuestionType
    { 
        /// <summary>
        /// 异常值 无效的题目类型
        /// </summary>
        DsQuestionTypeNone = 0,
        /// <summary>
        /// 独立题    说明：复合题里的子题当作独立题算
        /// </summary>
        DsQuestionTypeBase = 1,
        /// <summary>
        /// 复合题
        /// </summary>
        DsQuestoinTypeExternal = 2,
    }

    /// <summary>
    /// 题目子类型
    /// </summary>
    public enum EnumQuestionTypeEx
    {
        /// <summary>
        /// 填空题、解答题、计算题、作图题
        /// </summary>
        EnumSubjectiveQuestion = 0,
        /// <summary>
        /// 选择题、判断题
        /// </summary>
        EnumObjectiveQuestion =1,
    }

    /// <summary>
    /// 复合题类型
    /// </summary>
    public enum EnumComplexQuestionType
    {
        /// <summary>
        /// 默认状态：不是复合题
        /// </summary>
        ComplexQuestionNone = -1,
        /// <summary>
        /// 基于备课包复合题，一定为备课包类型，且resource_info存在
        /// </summary>
        ComplexQuestionBase = 0,
        /// <summary>
        /// 完形填空
        /// </summary>
        ComplexQuestionCloze = 1,
        /// <summary>
        /// 阅读理解
        /// </summary>
        ComplexQuestionReadingComp = 2,
    }
}
