/*
 * Edits and inspects Word text through interop ranges by sliding a window one character position
 * at a time and comparing its text with a given string. Replace rewrites matches in a range and
 * hands the caller back a range resized to cover the new text, while FindOption only records where
 * matches lie. CheckSequenceNum and DeleteSequenceNum share the same prefix test against
 * TextReplaceRule dictionaries; one reports a hit and the other removes it from the paragraph.
 * Except FindOption, each method swallows exceptions raised during its work and reports failure
 * only through its return value.
 */
using System;
using System.Collections.Generic;
using SolroRa.Entities;
using SolroRa.Interfaces;
using Word = Microsoft.Office.Interop.Word;

namespace SolroRa.Utils
{
    /// <summary>
    /// All methods are static and keep no state between calls.
    /// </summary>
    public class TextReplaceUtil
    {
        /// <summary>
        /// 替换指定范围内的文本内容
        /// 将从range的开始查找
        /// 找到匹配的字符串及将其替换
        /// </summary>
        /// <param name="doc">要处理的文档</param>
        /// <param name="range">指定的文本范围</param>
        /// <param name="key">要替换的关键字</param>
        /// <param name="value">替换后的字符串</param>
        public static bool Replace(Word.Document doc, ref Word.Range range, string key, string value)
        {
            // An empty value is rejected as well, so this method cannot be used to delete a key
            // outright.
            if (doc == null || range == null || string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
            {
                return false;
            }
            bool flag = false;
            long rgStart = range.Start;
            long rgEnd = range.End;
            int keyLength = key.Length;
            // Scanning starts at the last window that fits inside the range. If the key is longer
            // than the range, start falls below rgStart, the loop never runs, and the method still
            // returns true with the range rebuilt over the same bounds.
            long start = rgEnd - keyLength;
            //需要记录所有的replace操作，将rgEnd累加
            int strDif = value.Length - keyLength;
            try
            {
                // Walks backwards so that text inserted at i only shifts positions after i, which
                // have already been checked; the windows still to visit keep their offsets.
                // Example: range 0–20, key length 3, value length 5: the scan covers i = 17 down
                // to 0, and a match at 10 turns rgEnd into 22.
                for (long i = start; i >= rgStart; i--)
                {
                    Word.Range replaceRange = doc.Range(i, i + keyLength);
                    if (string.Compare(replaceRange.Text, key) == 0)
                    {
                        // The key is deleted and the value inserted at the same offset, so the new
                        // text starts exactly where the key started and the formatting below can
                        // target i to i + value.Length.
                        replaceRange.Delete();
                        doc.Range(i, i).InsertAfter(value);

                        //新添加的设置字体格式
                        Word.Range tempRange = doc.Range(i, i + value.Length);
                        tempRange.Font.Color = Word.WdColor.wdColorBlue;
                        tempRange.Font.Bold = 1;
                        tempRange.Font.Name = "宋体";
                        tempRange.Font.Size = float.Parse("10.5");
                        // Tracks the net growth so the returned range still ends after the last
                        // replaced text.
                        rgEnd += strDif;
                    }
                }
                // Clamps the end to the document content so the returned range never reaches past
                // it.
                if (doc.Content.End < rgEnd)
                {
                    range = doc.Range(rgStart, doc.Content.End);
                }
                else
                {
                    range = doc.Range(rgStart, rgEnd);
                }
                flag = true;
            }
            catch (Exception e)
            {
                
            }
            // On an exception the document may already hold some replacements while range keeps
            // its old bounds, and false is returned.
            return flag;
        }

        /// <summary>
        /// 帮助用户批量标记选项信息
        /// </summary>
        /// <param name="docu">指定的文档</param>
        /// <param name="range">指定的文本范围</param>
        /// <param name="option">选项</param>
        /// <returns></returns>
        public static List<WordMarkInfo> FindOption(Word.Document docu, Word.Range range, string option = "【选项A】")
        {
            // Null marks invalid arguments; a valid call with no match returns an empty list.
            if (docu == null || range == null || string.IsNullOrEmpty(option))
            {
                return null;
            }
            List<WordMarkInfo> markInfos = new List<WordMarkInfo>();
            long rgStart = range.Start;
            long rgEnd = range.End;
            int optionLenght = option.Length;
            // Forward scan that only reads the document; each hit stores its start and start plus
            // the option length. With the default 【选项A】 (5 characters), a hit at 40 records 40–45.
            for (long i = rgStart; i < rgEnd - optionLenght; i++)
            {
                if (docu.Range(i, i + optionLenght).Text == option)
                {
                    markInfos.Add(new WordMarkInfo() { MarkPositionStart = i, MarkPositionEnd = i + optionLenght });
                }
            }
            return markInfos;
        }

        /// <summary>
        /// 删除段落的序列号
        /// </summary>
        /// <param name="docu"></param>
        /// <param name="para"></param>
        /// <param name="rules"></param>
        /// <returns></returns>
        public static bool DeleteSequenceNum(Word.Document docu, Word.Paragraph para, List<TextReplaceRule> rules)
        {
            if (docu == null || para == null || rules == null)
            {
                return false;
            }
            bool flag = false;
            bool found = false;
            Word.Range range;
            string text = string.Empty;
            //修正，中文试题，句首有回车，会干扰段落首字符的检测
            string incomingText = para.Range.Text.TrimStart();

            try {
                // Rules are tried in list order and, within a rule, in the order its MakeRules
                // dictionary yields keys; only the keys are used, and the first case-insensitive
                // prefix match wins.
                foreach (TextReplaceRule tr in rules)
                {
                    Dictionary<string, string> rule = tr.MakeRules();
                    foreach (string k in rule.Keys)
                    {
                        // Skips keys longer than the trimmed text so Substring cannot throw.
                        if (incomingText.Length < k.Length)
                        {
                            continue;
                        }
                        //取出段落的前段字符串的序号规则长度，遍历所有规则，如果规则命中
                        text = incomingText.Substring(0, k.Length);
                        if (string.Compare(text, k, true) == 0)
                        {
                            // The match was found on trimmed text, so its offset in the untrimmed
                            // paragraph tells how much leading whitespace precedes it. Example:
                            // text "\r 1.abc" with key "1." gives offset 2, so 4 characters from
                            // the paragraph start are deleted, whitespace included.
                            int indexInParaText = para.Range.Text.IndexOf(text);
                            if (indexInParaText == 0)
                            {
                                range = docu.Range(para.Range.Start, para.Range.Start + k.Length);
                            }
                            else
                            {
                                range = docu.Range(para.Range.Start, para.Range.Start + k.Length + indexInParaText);
                            }

                            range.Delete();

                            found = true;
                            break;
                        }
                    }
                    //如果命中，将结束外层此次循环
                    if (found)
                    {
                        break;
                    }
                }

                // True means only that no exception occurred; it is set whether or not any key
                // matched, so a caller that needs to know uses CheckSequenceNum.
                flag = true;
            }
            catch (Exception e)
            {

            }
            return flag;
        }

        /// <summary>
        /// 检测段落的前端是否包含序列号
        /// </summary>
        /// <param name="docu"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static bool CheckSequenceNum(Word.Document docu, Word.Paragraph para, List<TextReplaceRule> rules)
        {
            // docu is only checked for null; the test reads nothing else from it.
            if (docu == null || para == null || rules == null)
            {
                return false;
            }
            bool flag = false;
            bool found = false;
            string text = string.Empty;
            // Unlike DeleteSequenceNum, trimming is repeated per key here, but the prefix test is
            // the same.
            string incomingText = para.Range.Text;
            try
            {
                foreach (TextReplaceRule tr in rules)
                {
                    Dictionary<string, string> rule = tr.MakeRules();
                    foreach (string k in rule.Keys)
                    {
                        if (incomingText.TrimStart().Length < k.Length)
                        {
                            continue;
                        }
                        //取出段落的前段字符串的序号规则长度，遍历所有规则，如果规则命中
                        text = incomingText.TrimStart().Substring(0, k.Length);
                        if (string.Compare(text, k, true) == 0)
                        {
                            found = true;
                            break;
                        }
                    }
                    //如果命中，将结束外层此次循环
                    if (found)
                    {
                        break;
                    }
                }
                // Returns whether a key matched; exceptions and invalid arguments both yield
                // false.
                flag = found;
            }
            catch (Exception e)
            {

            }
            return flag;
        }
    }
}
