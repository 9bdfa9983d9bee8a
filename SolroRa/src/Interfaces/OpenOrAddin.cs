/*
 * Internal flag that separates add-in and open modes; addin is the zero default.
 */
namespace SolroRa.Interfaces
{
    internal enum OpenOrAddin
    {
        addin = 0,
        open = 1,
    }
}
