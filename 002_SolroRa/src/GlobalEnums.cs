public enum OwnerType
{
    word = 0,
    ppt = 1,
    branetec = 2,   // a Word document opened from the web for a secondary edit (cloud save)
}

internal enum TreeNodeType
{
    Path = 0,
    File = 1,
}

internal enum viewTypes
{
    Tree = 0,
    List = 1,
}
