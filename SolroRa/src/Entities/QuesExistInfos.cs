/*
 * Data contract holding a success flag and a list of QuesExistInfo entries, each exposed through a
 * plain get/set property.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroRa.Entities
{
    [DataContractAttribute]
    public class QuesExistInfos
    {
        /// <summary>
        /// The attributes sit on the private fields, so the serializer reads and writes the names
        /// success and ques_list, not the property names.
        /// </summary>
        [DataMemberAttribute]
        private Boolean success;
        public Boolean Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }
        [DataMemberAttribute]
        private List<QuesExistInfo> ques_list;
        public List<QuesExistInfo> QueList
        {
            get
            {
                return ques_list;
            }
            set
            {
                ques_list = value;
            }

        }

    }





}
