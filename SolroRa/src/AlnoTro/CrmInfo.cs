/*
 * Serializes a CrmProduct list under the member name product_list, and Products reads and writes
 * that same field.
 */
using System.Runtime.Serialization;

namespace SolroRa.AlnoTro
{
    [DataContract]
    public class CrmInfo
    {
        [DataMember]
        System.Collections.Generic.List<CrmProduct> product_list;
        public System.Collections.Generic.List<CrmProduct> Products
        {
            get
            {
                // Null until assigned or deserialized.
                return product_list;
            }
            set
            {
                product_list = value;
            }
        }
    }
}
