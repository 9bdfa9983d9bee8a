/*
 * Two replacement rules a caller picks between; ReplaceRuleADot is the zero default.
 */
namespace SolroRa.Entities
{
    public enum EnumReplaceRule
    {
        ReplaceRuleADot = 0,
        ReplaceRuleADun = 1,
    }
}
