namespace SolroRa.Interfaces
{
    /// <summary>
    /// Range对象构造函数中包含的start值和end值
    /// </summary>
    public class  WordFindPosition
    {
        /// <summary>
        /// Range对象构造函数中包含的start值
        /// </summary>
        public int PositionStart { get; set; }
        /// <summary>
        /// Range对象构造函数中包含的end值
        /// </summary>
        public int PositionEnd { get; set; }
    }
}
