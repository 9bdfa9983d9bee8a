/// <summary>
/// Owner, tree-node and view enums; branetec has word's value, so comparisons cannot tell them
/// apart.
/// </summary>
public enum OwnerType
{
    word = 0,
    ppt = 1,
    branetec = 0,   // a Word document opened from the web for a secondary edit (cloud save): the upload form takes it for Word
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
