/*
 * Open-or-close switch for a document operation; open is zero, the default.
 */
namespace SolroRa.Entities
{
    public enum EnumDocumentOperation
    {
        OperationOpen = 0,
        OperationClose = 1,
    }
}
