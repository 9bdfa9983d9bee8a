/*
 * Selects which part of a question recognition targets, with one value per part; the numbers run
 * from zero to six with no gaps.
 */
namespace SolroRa.Interfaces
{
    /// <summary>
    /// 算法识别题目的类型
    /// </summary>
    public enum RegconizeType
    {
        DsRegconizeTypeOption = 0,        //识别选项
        DsRegconizeTypeMain = 1,          //识别题干
        DsRegconizeTypeAnswer= 2,         // 识别答案
        DsRegconizeTypeKnowledge= 3,      //识别知识点
        DsRegconizeTypeDificulty= 4,      //识别难度
        DsRegconizeTypeResolvation= 5,    //识别解析
        DsRegconizeTypeSubQuestion = 6,   //识别子题目
    }
}
