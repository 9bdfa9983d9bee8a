/*
 * Internal holder pairing a string exName with an integer index as public fields.
 */
namespace SolroRa.Model
{
    internal class IconForExName
    {
        public string exName;
        public int index;
    }
}
