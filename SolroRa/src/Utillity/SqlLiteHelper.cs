/*
 * Declares an internal utility class that has no members.
 */
namespace SolroRa.Utillity
{
    class SqlLiteHelper
    {
    }
}
