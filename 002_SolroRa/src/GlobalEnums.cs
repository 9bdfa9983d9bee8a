public enum OwnerType
{
    word = 0,
    ppt = 1,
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
