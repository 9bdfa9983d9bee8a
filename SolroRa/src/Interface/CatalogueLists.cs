/*
 * Data contracts for catalogue replies; each list type wraps a list, or a single record, of its
 * element type. Most classes put [DataMember] on private fields, so the data member names are the
 * field names and the public properties only wrap them. Tree_List, BB_List, BB, MTLX_List and MTLX
 * mark auto-properties instead, and Tree mixes both styles. Members missing from the input are
 * left at their defaults, null for strings and lists.
 */
using System.Collections.Generic;
using System.Runtime.Serialization; 

namespace SolroRa.Interface 
{
    [DataContract] 
    public class XDKM_list 
    { 
        /// <summary>
        /// Only the field is marked, so the member is named xd_subject_list and the property is not
        /// serialized.
        /// </summary>
        [DataMember] 
        private List<XK_list> xd_subject_list; 
        public List<XK_list> Xd_subject_list 
        { 
            get { return xd_subject_list; } 
            set { xd_subject_list = value; } 
        } 
    } 

    [DataContract] 
    public class XK_list 
    {
        /// <summary>
        /// The wire names are xd_id, xd_name and subject_list, the last nesting XK items.
        /// </summary>
        [DataMember] 
         private string xd_id; 
         [DataMember] 
         private string xd_name;
         [DataMember] 
         private List<XK> subject_list;
         public string Xd_id 
         { 
             get { return xd_id; } 
             set { xd_id = value; } } 
             public string Xd_name { get { return xd_name; } 
             set { xd_name = value; } } 
             public List<XK> Subject_list 
             { 
                 get { return subject_list; } 
                 set { subject_list = value; } } 
    } 
  
    [DataContract] 
    public class XK 
    { 
        /// <summary>
        /// subject_id and subject_name are kept as strings, so any numeric id arrives as text.
        /// </summary>
        [DataMember] 
        private string subject_id; 
        [DataMember] 
        private string subject_name; 
        public string Subject_id 
        { 
            get { return subject_id; } 
            set { subject_id = value; } 
        } 
        public string Subject_name 
        { 
            get { return subject_name; } 
            set { subject_name = value; } 
        }
    }

    [DataContract] 
    public class QusetionType_list 
    {
        /// <summary>
        /// Serialized under the field name qt_list; the Qt_list property is only an accessor.
        /// </summary>
        [DataMember] 
        private List<QusetionType> qt_list; 
        public List<QusetionType> Qt_list 
        { 
            get { return qt_list; } 
            set { qt_list = value; } 
        } 
    }
    [DataContract] 
    public class QusetionType 
    {
        [DataMember] 
        private string qt_id;
        [DataMember] 
        private string qt_name;
        [DataMember]
        private string qt_type;

        public string Qt_id
        { 
            get { return qt_id; } 
            set { qt_id = value; } 
        } 
        public string Qt_name 
        { 
            get { return qt_name; } 
            set { qt_name = value; } 
        } 
        public string Qt_type 
        { 
            get { return qt_type; } 
            set { qt_type = value; } 
        }
    } 
    [DataContract] 
    public class Share_list 
    {
        /// <summary>
        /// Holds a single Share record, not a list.
        /// </summary>
        [DataMember] 
        private Share groupInfo;
        public Share GroupInfo 
        {
            get { return groupInfo; } 
            set { groupInfo = value; } 
        }
    } 
    [DataContract] 
    public class Share 
    { 
        /// <summary>
        /// The upper-case field names are the data member names, and the m-prefixed properties
        /// below only wrap them, so renaming a field changes the member name the serializer reads
        /// and writes. CREATE_TIME is a plain string with no date parsing.
        /// </summary>
        [DataMember] 
        private string B_REQUEST; 
        [DataMember] 
        private string CREATE_TIME;
        [DataMember] 
        private string ID;
        [DataMember] 
        private string MEMBER_TYPE;
        [DataMember] 
        private string ORG_ID;
        [DataMember] 
        private string ORG_NAME;
        [DataMember] 
        private string STATE_ID;

        public string mB_REQUEST 
        { 
            get { return B_REQUEST; } 
            set { B_REQUEST = value; } 
        }
        public string mCREATE_TIME 
        { 
            get { return CREATE_TIME; } 
            set { CREATE_TIME = value; } 
        } 
        public string mID 
        { 
            get { return ID; } 
            set { ID = value; } 
        } 
        public string mMEMBER_TYPE 
        { 
            get { return MEMBER_TYPE; } 
            set { MEMBER_TYPE = value; } 
        } 
        public string mORG_ID 
        { 
            get { return ORG_ID; } 
            set { ORG_ID = value; } 
        }
        public string mORG_NAME
        {
            get { return ORG_NAME; }
            set { ORG_NAME = value; }
        }
        public string mSTATE_ID
        {
            get { return STATE_ID; }
            set { STATE_ID = value; }
        }
    }
    [DataContract]
    public class Tree_List
    {
        [DataMember]
        public List<Tree> tree_list { get; set; }
    }
    [DataContract]
    public class Tree
    {
        [DataMember]
        public string id { get; set; }
        [DataMember]
        public string pId { get; set; }
        /// <summary>
        /// Serialized as 'name', matching the lower-case auto-property names around it, while Name
        /// is only an accessor.
        /// </summary>
        [DataMember]
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// Typed as string rather than bool, so the value is kept as text.
        /// </summary>
        [DataMember]
        public string isParent { get; set; }
        [DataMember]
        public string structure_code { get; set; }
    }
    [DataContract]
    public class BB_List
    {
        /// <summary>
        /// success is a bool here but a string in MTLX_List.
        /// </summary>
        [DataMember]
        public bool success { get; set; }
        [DataMember]
        public List<BB> version_list { get; set; }
    }
    [DataContract]
    public class BB
    {
        [DataMember]
        public string version_id { get; set; }
        [DataMember]
        public string version_name { get; set; }
    }

    [DataContract]
    public class  MTLX_List
    {
        /// <summary>
        /// Kept as a string, unlike the bool success of BB_List.
        /// </summary>
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public List<MTLX> mt_list { get; set; }
    }
    
     [DataContract]
        public class MTLX
        {
            [DataMember]
            public string id { get; set; }
            [DataMember]
            public string media_type { get; set; }
    }
}
