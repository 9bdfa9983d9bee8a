/*
 * Data contract that wraps a list of MessageIcomet; MessageLst only reads and writes the
 * serialized message_list field.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroRa.Entities
{
    [DataContract]
    class MessageIcomets
    {
        [DataMember]
        private List<MessageIcomet> message_list;

        public List<MessageIcomet> MessageLst
        {
            get
            {
                return message_list;
            }
            set
            {
                message_list = value;
            }
        }

    }
}
