/*
 * Data contract for one node of a structure tree: its level, parent and sort position, the scheme
 * it belongs to, root and type flags, name, code and timestamps. The [DataMember] attributes sit
 * on the private snake_case fields and not on the properties, so serialized member names are names
 * such as structure_id and parent_id. Each property only reads or writes its field without checks.
 * ToString writes all fifteen values as one JSON-style object followed by a comma.
 */
using System.Runtime.Serialization;

namespace SolroRa.Model
{
    [DataContract]
    public class StructureInfo
    {
        [DataMember]
        private int level;

        /// <summary>
        /// The scheme id is held twice, as an int here and as a string in scheme_id_char; nothing
        /// in this class keeps the two in step.
        /// </summary>
        [DataMember]
        private int scheme_id_int;

        [DataMember]
        private string create_time;

        /// <summary>
        /// The structure id is likewise stored as a string alongside the int structure_id, and the
        /// two are set independently.
        /// </summary>
        [DataMember]
        private string structure_id_char;

        [DataMember]
        private int structure_id;

        /// <summary>
        /// is_root is an int rather than a bool, so ToString writes it unquoted as a number.
        /// </summary>
        [DataMember]
        private int is_root;

        [DataMember]
        private int type_id;

        [DataMember]
        private int sort_id;

        [DataMember]
        private int parent_id;

        /// <summary>
        /// b_use is also an int flag, written unquoted by ToString.
        /// </summary>
        [DataMember]
        private int b_use;

        [DataMember]
        private string scheme_id_char;

        [DataMember]
        private string structure_name;

        [DataMember]
        private string structure_code;

        [DataMember]
        private int show_type;

        /// <summary>
        /// ts and create_time are kept as plain strings and are never parsed here.
        /// </summary>
        [DataMember]
        private string ts;

        public int Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }

        public int SchemeIdInt
        {
            get
            {
                return scheme_id_int;
            }
            set
            {
                scheme_id_int = value;
            }
        }

        public string CreateTime
        {
            get
            {
                return create_time;
            }
            set
            {
                create_time = value;
            }
        }


        public string StructureIdChar
        {
            get
            {
                return structure_id_char;
            }
            set
            {
                structure_id_char = value;
            }
        }

        public int StructureId
        {
            get
            {
                return structure_id;
            }
            set
            {
                structure_id = value;
            }
        }

        public int IsRoot
        {
            get
            {
                return is_root;
            }
            set
            {
                is_root = value;
            }
        }

        public int TypeId
        {
            get
            {
                return type_id;
            }
            set
            {
                type_id = value;
            }
        }

        public int SortId
        {
            get
            {
                return sort_id;
            }
            set
            {
                sort_id = value;
            }
        }

        public int ParentId
        {
            get
            {
                return parent_id;
            }
            set
            {
                parent_id = value;
            }
        }

        public int BUse
        {
            get
            {
                return b_use;
            }
            set
            {
                b_use = value;
            }
        }

        public string SchemeIdChar
        {
            get
            {
                return scheme_id_char;
            }
            set
            {
                scheme_id_char = value;
            }
        }

        public string StructureName
        {
            get
            {
                return structure_name;
            }
            set
            {
                structure_name = value;
            }
        }

        public string StructureCode
        {
            get
            {
                return structure_code;
            }
            set
            {
                structure_code = value;
            }
        }

        public int ShowType
        {
            get
            {
                return show_type;
            }
            set
            {
                show_type = value;
            }
        }

        public string TS
        {
            get
            {
                return ts;
            }
            set
            {
                ts = value;
            }
        }

        /// <summary>
        /// Ints are written bare and strings inside quotes, in the same order as the fields. A null
        /// string comes out as an empty quoted value, because string.Format renders null arguments
        /// as empty text. Example: Level 2, StructureId 15 and StructureName "A" yield
        /// "{\"level\":2,…,\"structure_id\":15,…,\"structure_name\":\"A\",…},".
        /// </summary>
        public override string ToString()
        {
            string msg = string.Empty;
            msg += "{";
            msg += string.Format("\"level\":{0},\"scheme_id_int\":{1},\"create_time\":\"{2}\",\"structure_id_char\":\"{3}\",\"structure_id\":{4},\"is_root\":{5},\"type_id\":{6},\"sort_id\":{7},\"parent_id\":{8},\"b_use\":{9},\"scheme_id_char\":\"{10}\",\"structure_name\":\"{11}\",\"structure_code\":\"{12}\",\"show_type\":{13},\"ts\":\"{14}\"",
                Level,
                SchemeIdInt,
                CreateTime,
                StructureIdChar,
                StructureId,
                IsRoot,
                TypeId,
                SortId,
                ParentId,
                BUse,
                SchemeIdChar,
                StructureName,
                StructureCode,
                ShowType,
                TS);
            // The closing brace is followed by a comma, so joining several results gives
            // comma-separated objects with one trailing comma.
            msg += "},";

            return msg;
        }
    }
}
