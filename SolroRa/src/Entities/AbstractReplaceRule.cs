/*
 * Builds a dictionary that maps source codes to formatted replacement strings, starting from
 * either the letter 'A' or the digit '1'. Each of RuleCharactorsCount successive codes gets the
 * mark appended as its key, and its value is RuleFormat filled with successive letters from
 * RuleCharactorTo.
 */
using System;

namespace SolroRa.Entities
{
    /// <summary>
    /// 编号串替换规则抽象基类规则说明：A每次替换多个字符自动加1， 1每次替换多个数字自动加1
    /// 
    /// 源编号规则模板  自动替换字符/数字个数  出现字符  替换后编号模板格式
    /// A1~A10000       10                          .  <This,A,0.1>  替换后模板.doc
    /// </summary>
    public abstract class AbstractReplaceRule
    {
        /// <summary>
        /// 规则中将被替换的字符起始字符或者起始数字
        /// </summary>
        public char RuleCharactorFrom;
        /// <summary>
        /// 规则中将替换成的字符起始字符
        /// </summary>
        public char RuleCharactorTo;
        /// <summary>
        /// 规则中被替换的字符数量
        /// </summary>
        public int RuleCharactorsCount;
        /// <summary>
        /// 规则中替换完毕字符后紧跟的标识如 .
        /// </summary>
        public char RuleCharactorMark;
        /// <summary>
        /// 规则中替换后的字符的格式
        /// </summary>
        public string RuleFormat;

        public AbstractReplaceRule()
        {
            // RuleCharactorFrom keeps its default '\0' here, so MakeRules returns an empty
            // dictionary until it is set to 'A' or '1'.
            RuleCharactorTo = 'A'; //替换后默认以A、B、C开始
        }
        /// <summary>
        /// 创建规则
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.Dictionary<string,string> MakeRules()
        {
            System.Collections.Generic.Dictionary<string, string> dic = new System.Collections.Generic.Dictionary<string, string>();
            char replaceFrom;
            char replaceTo;
            if (RuleCharactorFrom == 'A')
            {
                for (int i = 0; i < RuleCharactorsCount ; i++)
                {
                    replaceFrom = Convert.ToChar(RuleCharactorFrom + i);
                    replaceTo = Convert.ToChar(RuleCharactorTo + i);
                    // With count 3, mark '.' and format "<This,{0}>", the keys "A.", "B." and "C."
                    // map to "<This,A>", "<This,B>" and "<This,C>". A space mark adds no suffix.
                    dic.Add(replaceFrom + (RuleCharactorMark == ' ' ? "" : RuleCharactorMark.ToString()), String.Format(RuleFormat, replaceTo));
                }
            }
            else if (RuleCharactorFrom == '1')
            {
                string replaceFromStr = String.Empty;
                int num;
                // RuleCharactorFrom is '1' on this branch, so the parse succeeds and num is 1.
                if (int.TryParse(RuleCharactorFrom.ToString(), out num))
                {
                    for (int i = 0; i < RuleCharactorsCount ; i++)
                    {

                        // Keys run as decimal numbers 1, 2, …, 10, while the letters continue A,
                        // B, …, J.
                        replaceFromStr = (num + i).ToString();
                        replaceTo = Convert.ToChar(RuleCharactorTo + i);
                        dic.Add(replaceFromStr + (RuleCharactorMark == ' ' ? "" : RuleCharactorMark.ToString()), String.Format(RuleFormat, replaceTo));
                    }
                }
            }
            // Any other start character skips both loops and returns an empty dictionary.
            return dic;
        }
    }
}
