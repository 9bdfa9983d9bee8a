namespace ForOfficeDoc
{
    /// <summary>
    /// 任务的应用类型
    /// </summary>
    internal enum Enum_apptype
    {
        Apptype_word = 0,
        Apptype_ppt = 1
    }
}
