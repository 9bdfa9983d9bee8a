/*
 * Pairs a Sort_Item with a type string; the constructor sets both, and both stay writable
 * afterwards.
 */
using SolroRa.Interface;

namespace SolroRa.Interfaces
{
    public  class SortObject
    {
        public SortObject(Sort_Item m_sort,string type)
        {
            sort = m_sort;
            sort_type = type;
        }

        public Sort_Item sort { get; set; }

        public string sort_type { get; set; }
    }
}
