/*
 * Declares data-contract shapes that a serializer fills from returned data, plus two plain
 * classes, HeartBeat and CalteDex, that carry no contract attributes. Most result types pair a
 * string success with a payload, which is either a List of item objects or one nested object, so a
 * caller checks success and then walks the payload. Paged results carry totalRow, pageNumber,
 * pageSize and totalPage as strings, so any arithmetic on them needs parsing first. No DataMember
 * sets a Name, so each member name is the exact key in the data, and renaming or recasing one
 * breaks matching.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroRa.Interface
{
    #region *** 文件上传的参数formvalue(未使用)

    /// <summary>
    /// Only the private fields are marked as data members, so the serialized keys are the
    /// snake_case field names such as p_title and is_pack. The public properties, with names cased
    /// differently like Is_Pack and Pack_Title, take no part in serialization.
    /// </summary>
    [DataContract]
    public class FileMessageEx
    {
        [DataMember]
        private string p_title;

        [DataMember]
        private string person_id;

        [DataMember]
        private string identity_id;

        /// <summary>
        /// Kept as a string, so no date format is checked or parsed here.
        /// </summary>
        [DataMember]
        private string create_time;

        [DataMember]
        private string stage_id;

        [DataMember]
        private string subject_id;

        [DataMember]
        private string scheme_id;

        [DataMember]
        private string structure_id;

        [DataMember]
        private string is_share;

        [DataMember]
        private string share_range;

        [DataMember]
        private string is_pack;

        [DataMember]
        private string pack_title;

        /// <summary>
        /// An array rather than a List. If the key is absent the field stays null, because
        /// deserialization runs no initializer, so callers must test it before iterating.
        /// </summary>
        [DataMember]
        private QuestionList[] question_list;

        /// <summary>
        /// Each property below passes straight through to its field. The fields carry the contract,
        /// so a value set here is exactly what gets serialized under the field's name.
        /// </summary>
        public string P_title
        {
            get
            {
                return p_title;
            }
            set
            {
                p_title = value;
            }
        }

        public string Person_id
        {
            get
            {
                return person_id;
            }
            set
            {
                person_id = value;
            }
        }

        public string Identity_id
        {
            get
            {
                return identity_id;
            }
            set
            {
                identity_id = value;
            }
        }

        public string Create_time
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

        public string Stage_id
        {
            get
            {
                return stage_id;
            }
            set
            {
                stage_id = value;
            }
        }

        public string Subject_id
        {
            get
            {
                return subject_id;
            }
            set
            {
                subject_id = value;
            }
        }

        public string Scheme_id
        {
            get
            {
                return scheme_id;
            }
            set
            {
                scheme_id = value;
            }
        }

        public string Structure_id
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

        public string Is_share
        {
            get
            {
                return is_share;
            }
            set
            {
                is_share = value;
            }
        }

        public string Share_range
        {
            get
            {
                return share_range;
            }
            set
            {
                share_range = value;
            }
        }

        public string Is_Pack
        {
            get
            {
                return is_pack;
            }
            set
            {
                is_pack = value;
            }
        }

        public string Pack_Title
        {
            get
            {
                return pack_title;
            }
            set
            {
                pack_title = value;
            }
        }

        /// <summary>
        /// Hands out and replaces the array reference itself, so writing to elements through this
        /// property changes this object's contents.
        /// </summary>
        public QuestionList[] Question_list
        {
            get
            {
                return question_list;
            }
            set
            {
                question_list = value;
            }
        }
    }
    /// <summary>
    /// 题目信息(未使用)
    /// </summary>
    [DataContract]
    public class QuestionList
    {
        /// <summary>
        /// 题目ID
        /// </summary>
        [DataMember]
        private string question_id_char;

        /// <summary>
        /// The properties in this class read and write their private fields, which are what the
        /// serializer uses. The property names, such as ContentMd5, never appear as keys.
        /// </summary>
        public string Question_id_char
        {
            get
            {
                return question_id_char;
            }
            set
            {
                question_id_char = value;
            }
        }

        /// <summary>
        /// 题目标题
        /// </summary>
        [DataMember]
        private string question_title;
        public string Question_title
        {
            get
            {
                return question_title;
            }
            set
            {
                question_title = value;
            }
        }

        /// <summary>
        /// 题目文本的 MD5编码
        /// </summary>
        [DataMember]
        private string content_md5;

        /// <summary>
        /// Any lookup by key must use content_md5, not the property name.
        /// </summary>
        public string ContentMd5
        {
            get
            {
                return content_md5;
            }
            set
            {
                content_md5 = value;
            }
        }

        /// <summary>
        /// 原题目文本的编码与题目文件ID的拼接后新的 MD5编码
        /// （含有题目文件则是必填项，前端复制的题目需传的字段）
        /// </summary>
        [DataMember]
        private string content_md5_new_unique;

        public string ContentMd5NewUnique
        {
            get
            {
                return content_md5_new_unique;
            }
            set
            {
                content_md5_new_unique = value;
            }
        }

        /// <summary>
        /// 是否存在对应题目文件（0：否 1：是）
        /// （含有题目文件则是必填项，前端复制的题目需传的字段）
        /// </summary>
        [DataMember]
        private int file_exist;
        /// <summary>
        /// If the key is missing, the int stays at 0, the same as the documented "no" value, so an
        /// absent value and an explicit 0 cannot be told apart.
        /// </summary>
        public int FileExist
        {
            get
            {
                return file_exist;
            }
            set
            {
                file_exist = value;
            }
        }

        /// <summary>
        /// 题目知识结构是否重复（0：不重复
        /// 1：重复）（含有题目文件则是必填项，前端复制的题目需传的字段）
        /// </summary>
        [DataMember]
        private int is_struc_repeat;
        /// <summary>
        /// Like FileExist, a missing key leaves this at 0, which reads as "not repeated".
        /// </summary>
        public int IsStrucRepeat
        {
            get
            {
                return is_struc_repeat;
            }
            set
            {
                is_struc_repeat = value;
            }
        }

        /// <summary>
        /// 题目是否已存在 （0：不存在
        /// 1：存在）
        /// </summary>
        [DataMember]
        private int is_ques_exist;
        /// <summary>
        /// A missing key leaves 0 here as well, which reads the same as "does not exist".
        /// </summary>
        public int IsQuesExist
        {
            get
            {
                return is_ques_exist;
            }
            set
            {
                is_ques_exist = value;
            }
        }
    }
    #endregion

    #region *** 10.1  返回该人在云端版里选择的工作室(31)

    /// <summary>
    /// Carries the chosen workrooms twice: workroom_ids as one string and workroom_list as objects
    /// with an id and a name. Nothing here keeps the two in step.
    /// </summary>
    [DataContract]
    public class CurrentWorkroom_List
    {
        [DataMember]
        public string success { get; set; }

        [DataMember]
        public string workroom_ids { get; set; }

        /// <summary>
        /// Stays null when the key is absent, since deserialization assigns only the members
        /// present in the input.
        /// </summary>
        [DataMember]
        public List<CurrentWorkroom> workroom_list { get; set; }
    }

    [DataContract]
    public class CurrentWorkroom
    {
        [DataMember]
        public string workroom_id { get; set; }

        [DataMember]
        public string name { get; set; }
    }

    #endregion

    #region *** 10.3  返回工作室详情
    /// <summary>
    /// Flags such as isteacher and iscur, and the default stage and subject ids, are all strings,
    /// so callers compare text, not bools or numbers. The stage list nests Stages, and each of
    /// those holds its own Subjects list, giving a two-level stage-to-subject tree.
    /// </summary>
    [DataContract]
    public class WorkroomDetail_List
    {
        [DataMember]
        public string logo_url { get; set; }

        [DataMember]
        public string isteacher { get; set; }

        [DataMember]
        public string region_id { get; set; }

        [DataMember]
        public string default_stage_id { get; set; }

        [DataMember]
        public string iscur { get; set; }

        [DataMember]
        public string default_subject_id { get; set; }

        [DataMember]
        public string success { get; set; }

        [DataMember]
        public string teacher_id { get; set; }

        [DataMember]
        public string workroom_id { get; set; }

        [DataMember]
        public string name { get; set; }

        [DataMember]
        public string description { get; set; }

        [DataMember]
        public List<Stages> stage { get; set; }
    }

    [DataContract]
    public class Stages
    {
        [DataMember]
        public List<Subjects> subject { get; set; }

        [DataMember]
        public string stage_name { get; set; }

        [DataMember]
        public string stage_id { get; set; }

        /// <summary>
        /// teacher_num appears on both Stages and Subjects as a string. The stage figure is not
        /// computed from the subject figures here; each is kept as sent.
        /// </summary>
        [DataMember]
        public string teacher_num { get; set; }
    }

    [DataContract]
    public class Subjects
    {
        [DataMember]
        public string subject_name { get; set; }

        [DataMember]
        public string subject_id { get; set; }

        [DataMember]
        public string teacher_num { get; set; }
    }

    #endregion

    #region *** 10.4  返回工作室下面的教师-获取教师列表-按工作室ID(30)

    /// <summary>
    /// Page data arrives as text. For example, totalRow "45" and pageSize "20" must be parsed to 45
    /// and 20 before any math, which would give 3 pages. This class does not compute that and
    /// simply keeps totalPage as sent.
    /// </summary>
    [DataContract]
    public class TeachersByWSS_List
    {
        [DataMember]
        public string totalRow { get; set; }

        [DataMember]
        public string success { get; set; }

        [DataMember]
        public string pageNumber { get; set; }

        [DataMember]
        public string pageSize { get; set; }

        [DataMember]
        public string totalPage { get; set; }

        [DataMember]
        public List<TeachersByWSS> list { get; set; }
    }

    /// <summary>
    /// Each entry carries both the id and the display name for stage, subject and school, plus its
    /// workroom_id and teacher_id, all as strings.
    /// </summary>
    [DataContract]
    public class TeachersByWSS
    {
        [DataMember]
        public string level { get; set; }

        [DataMember]
        public string person_name { get; set; }

        [DataMember]
        public string avatar_url { get; set; }

        [DataMember]
        public string stage_name { get; set; }

        [DataMember]
        public string subject_id { get; set; }

        [DataMember]
        public string subject_name { get; set; }

        [DataMember]
        public string stage_id { get; set; }

        [DataMember]
        public string school_name { get; set; }

        [DataMember]
        public string school_id { get; set; }

        [DataMember]
        public string person_id { get; set; }

        [DataMember]
        public string workroom_id { get; set; }

        [DataMember]
        public string teacher_id { get; set; }

        [DataMember]
        public string description { get; set; }
    }

    #endregion

    #region *** 10.6  返回该教师的详细信息(32)

    /// <summary>
    /// Returns one teacher as a flat object, with success alongside the teacher fields and no list
    /// wrapper, so the caller reads the data straight off the result.
    /// </summary>
    [DataContract]
    public class TeacherById_List
    {
        [DataMember]
        public string person_name { get; set; }

        [DataMember]
        public string teacher_id { get; set; }

        [DataMember]
        public string description { get; set; }

        [DataMember]
        public string level { get; set; }

        [DataMember]
        public string workroom_name { get; set; }

        [DataMember]
        public string iscur { get; set; }

        [DataMember]
        public string isteacher { get; set; }

        [DataMember]
        public string avatar_url { get; set; }

        [DataMember]
        public string person_id { get; set; }

        [DataMember]
        public string workroom_logo_url { get; set; }

        [DataMember]
        public string subject_name { get; set; }

        [DataMember]
        public string stage_name { get; set; }

        [DataMember]
        public string stage_id { get; set; }

        [DataMember]
        public string success { get; set; }

        [DataMember]
        public string school_id { get; set; }

        [DataMember]
        public string workroom_id { get; set; }

        [DataMember]
        public string school_name { get; set; }

        [DataMember]
        public string subject_id { get; set; }
    }

    #endregion

    #region *** 1.7 根据工作室ID 或教师ID 获取资源库列表(26)
    /// <summary>
    /// Same paging fields as TeachersByWSS_List. The item list property is named list, which
    /// matches that key exactly.
    /// </summary>
    [DataContract]
    public class GetWorkRoomRes_List
    {
        [DataMember]
        public string totalRow { get; set; }

        [DataMember]
        public string success { get; set; }

        [DataMember]
        public string pageNumber { get; set; }

        [DataMember]
        public List<GetWorkRoomRes> list { get; set; }

        [DataMember]
        public string pageSize { get; set; }

        [DataMember]
        public string totalPage { get; set; }
    }

    /// <summary>
    /// Sizes, dimensions, counts and times are all strings, so width and height, for instance, need
    /// parsing before any layout math. resource_size and resource_size_int are two separate values,
    /// and neither is derived from the other here.
    /// </summary>
    [DataContract]
    public class GetWorkRoomRes
    {
        [DataMember]
        public string for_iso_url { get; set; }

        [DataMember]
        public string width { get; set; }

        [DataMember]
        public string down_count { get; set; }

        [DataMember]
        public string thumb_id { get; set; }

        [DataMember]
        public string resource_size_int { get; set; }

        [DataMember]
        public string for_urlencoder_url { get; set; }

        [DataMember]
        public string resource_type_name { get; set; }

        [DataMember]
        public string beike_type { get; set; }

        [DataMember]
        public string url_code { get; set; }

        [DataMember]
        public string create_time { get; set; }

        [DataMember]
        public string resource_format { get; set; }

        [DataMember]
        public string file_id { get; set; }

        [DataMember]
        public string height { get; set; }

        [DataMember]
        public string resource_title { get; set; }

        [DataMember]
        public string resource_page { get; set; }

        [DataMember]
        public string resource_size { get; set; }

        [DataMember]
        public string iid { get; set; }

        [DataMember]
        public string preview_status { get; set; }
    }

    #endregion

    #region *** 1.10  通过资源ID 获取资源属性信息(28)
    /// <summary>
    /// Wraps a single ResourceByChar in res_info instead of a list. If that key is absent, res_info
    /// stays null, and callers must check it before reading fields.
    /// </summary>
    [DataContract]
    public class ResourceByChar_List
    {
        [DataMember]
        public string success { get; set; }

        [DataMember]
        public ResourceByChar res_info { get; set; }
    }

    /// <summary>
    /// Shares many keys with GetWorkRoomRes, such as iid, file_id, thumb_id and resource_format,
    /// but it is a separate class, so a change to one shape is not carried over to the other.
    /// resource_id_char and resource_id_int are both strings despite their names.
    /// </summary>
    [DataContract]
    public class ResourceByChar
    {
        [DataMember]
        public string iid { get; set; }

        [DataMember]
        public string for_urlencoder_url { get; set; }

        [DataMember]
        public string resource_id_char { get; set; }

        [DataMember]
        public string preview_status { get; set; }

        [DataMember]
        public string resource_size { get; set; }

        [DataMember]
        public string height { get; set; }

        [DataMember]
        public string resource_title { get; set; }

        [DataMember]
        public string resource_page { get; set; }

        [DataMember]
        public string resource_size_int { get; set; }

        [DataMember]
        public string scheme_id_int { get; set; }

        [DataMember]
        public string file_id { get; set; }

        [DataMember]
        public string resource_type { get; set; }

        [DataMember]
        public string resource_format { get; set; }

        [DataMember]
        public string resource_type_name { get; set; }

        [DataMember]
        public string for_iso_url { get; set; }

        [DataMember]
        public string resource_id_int { get; set; }

        [DataMember]
        public string person_name { get; set; }

        [DataMember]
        public string bk_type_name { get; set; }

        [DataMember]
        public string width { get; set; }

        [DataMember]
        public string create_time { get; set; }

        [DataMember]
        public string down_count { get; set; }

        [DataMember]
        public string beike_type { get; set; }

        [DataMember]
        public string release_status { get; set; }

        [DataMember]
        public string thumb_id { get; set; }

        [DataMember]
        public string structure_id { get; set; }
    }
    #endregion

    #region *** 1.34 获取备课资源类别(29)

    /// <summary>
    /// A success string plus a list of type_name and id pairs.
    /// </summary>
    [DataContract]
    public class BeiKeMsg_List
    {
        [DataMember]
        public string success { get; set; }

        [DataMember]
        public List<BeiKeMsg> list { get; set; }
    }

    [DataContract]
    public class BeiKeMsg
    {
        [DataMember]
        public string type_name { get; set; }

        [DataMember]
        public string id { get; set; }
    }

    #endregion

    #region *** 1.35 获取试卷类别(63)

    /// <summary>
    /// Same shape as BeiKeMsg_List, but a distinct type, so one cannot be assigned to the other
    /// without copying the items.
    /// </summary>
    [DataContract]
    public class ShiJuanType_List
    {
        [DataMember]
        public string success { get; set; }

        [DataMember]
        public List<ShiJuanType> list { get; set; }
    }

    [DataContract]
    public class ShiJuanType
    {
        [DataMember]
        public string type_name { get; set; }

        [DataMember]
        public string id { get; set; }
    }

    #endregion

    #region *** 1.36 获取排序类型(64)

    /// <summary>
    /// sort_config nests one Sort_List_Msg, which holds a Sort_Type and four Sort_Item lists.
    /// </summary>
    [DataContract]
    public class Sort_List
    {
        [DataMember]
        public Sort_List_Msg sort_config { get; set; }

        [DataMember]
        public string success { get; set; }
    }

    /// <summary>
    /// sj, zy, wk and bk each bind to their own key but share the Sort_Item shape. If one key is
    /// missing from the input, only that list stays null while the others still fill.
    /// </summary>
    [DataContract]
    public class Sort_List_Msg
    {
        [DataMember]
        public Sort_Type sort_value { get; set; }

        [DataMember]
        public List<Sort_Item> sj { get; set; }

        [DataMember]
        public List<Sort_Item> zy { get; set; }

        [DataMember]
        public List<Sort_Item> wk { get; set; }

        [DataMember]
        public List<Sort_Item> bk { get; set; }
    }

    [DataContract]
    public class Sort_Item
    {
        [DataMember]
        public string sort_type { get; set; }

        [DataMember]
        public string field_name { get; set; }
    }

    /// <summary>
    /// desc and asc are held once, in sort_value, and not on each Sort_Item.
    /// </summary>
    [DataContract]
    public class Sort_Type
    {
        [DataMember]
        public string desc { get; set; }

        [DataMember]
        public string asc { get; set; }
    }

    #endregion

    #region *** 1.37 获取难度等级(65)

    /// <summary>
    /// The list binds only to the key nd_list, so data under any other name leaves it null.
    /// </summary>
    [DataContract]
    public class Difficulity_List
    {
        [DataMember]
        public List<Difficulity> nd_list { get; set; }

        [DataMember]
        public string success { get; set; }
    }

    /// <summary>
    /// nd_star is a string like the other two fields, so ordering by it compares text, and "10"
    /// sorts before "9" unless it is parsed first.
    /// </summary>
    [DataContract]
    public class Difficulity
    {
        [DataMember]
        public string nd_name { get; set; }

        [DataMember]
        public string nd_star { get; set; }

        [DataMember]
        public string nd_id { get; set; }
    }

    #endregion

    #region *** 1.38 获取资源类型列表(66)

    /// <summary>
    /// Uses the key type_list, as PaperTypes_List does, but its items are ResourceTypes, so the two
    /// results are not interchangeable.
    /// </summary>
    [DataContract]
    public class ResourceTypes_List
    {
        [DataMember]
        public string success { get; set; }

        [DataMember]
        public List<ResourceTypes> type_list { get; set; }
    }

    [DataContract]
    public class ResourceTypes
    {
        [DataMember]
        public string type_id { get; set; }

        [DataMember]
        public string type_name { get; set; }
    }
    #endregion

    #region *** 1.39 获取试卷类型列表(67)

    [DataContract]
    public class PaperTypes_List
    {
        [DataMember]
        public string success { get; set; }

        [DataMember]
        public List<PaperTypes> type_list { get; set; }
    }

    [DataContract]
    public partial class PaperTypes
    {
        /// <summary>
        /// Same two keys as ResourceTypes, type_id and type_name, both strings.
        /// </summary>
        [DataMember]
        public string type_id { get; set; }

        [DataMember]
        public string type_name { get; set; }
    }

    #endregion

    #region *** 1.40 文件共享 - 1,26 获取共享范围结果集(68)
    /// <summary>
    /// org_List and group_List use a capital L. Keys match case-sensitively, so input spelled
    /// org_list would leave the list null.
    /// </summary>
    [DataContract]
    public class ShareRange_List
    {
        [DataMember]
        public string success { get; set; }

        [DataMember]
        public List<ShareRange_ShareOrg> org_List { get; set; }

        [DataMember]
        public List<ShareRange_ShareGroup> group_List { get; set; }
    }

    /// <summary>
    /// display is a string like every other field here, not a bool.
    /// </summary>
    [DataContract]
    public class ShareRange_ShareOrg
    {
        [DataMember]
        public string org_id { get; set; }

        [DataMember]
        public string display { get; set; }

        [DataMember]
        public string org_name { get; set; }
    }

    [DataContract]
    public class ShareRange_ShareGroup
    {
        [DataMember]
        public string group_id { get; set; }

        [DataMember]
        public string group_name { get; set; }
    }
    #endregion

    #region *** 1.41 文件共享 - 1,26 查询共享分组及机构(69)

    /// <summary>
    /// Mirrors ShareRange_List, but its org entries carry query_key and org_name instead of org_id
    /// and display. The group entries have the same shape yet are a separate type.
    /// </summary>
    [DataContract]
    public class QueryRange_List
    {
        [DataMember]
        public string success { get; set; }

        [DataMember]
        public List<QueryRange_ShareOrg> org_List { get; set; }

        [DataMember]
        public List<QueryRange_ShareGroup> group_List { get; set; }
    }

    [DataContract]
    public class QueryRange_ShareOrg
    {
        [DataMember]
        public string query_key { get; set; }

        [DataMember]
        public string org_name { get; set; }
    }

    [DataContract]
    public class QueryRange_ShareGroup
    {
        [DataMember]
        public string group_id { get; set; }

        [DataMember]
        public string group_name { get; set; }
    }
    #endregion

    #region *** 1.58 文件共享 - 返回权限范围XML1(70)
    /// <summary>
    /// Like FileMessageEx, this marks the private fields, so the keys are the camelCase groupInfo,
    /// hasGroupShare, orgInfo and success. The PascalCase properties are not serialized.
    /// </summary>
    [DataContract]
    public class ResShareRange
    {
        [DataMember]
        private List<Share> groupInfo;

        /// <summary>
        /// A real bool, unlike the string flags elsewhere in these contracts, so the input must
        /// carry true or false. A missing key leaves it false.
        /// </summary>
        [DataMember]
        private bool hasGroupShare;

        [DataMember]
        private OrgInfo orgInfo;

        [DataMember]
        private string success;

        /// <summary>
        /// Hands out the list reference itself, so adding through it changes this object. The list
        /// is null until set or deserialized.
        /// </summary>
        public List<Share> GroupInfo
        {
            get
            {
                return groupInfo;
            }
            set
            {
                groupInfo = value;
            }
        }

        public bool HasGroupShare
        {
            get
            {
                return hasGroupShare;
            }
            set
            {
                hasGroupShare = value;
            }
        }

        public OrgInfo OrgInfo
        {
            get
            {
                return orgInfo;
            }
            set
            {
                orgInfo = value;
            }
        }

        public string Success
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
    }
    #endregion

    #region *** 关键字知识结构 接口返回参数
    /// <summary>
    /// table_List keeps its capital L and holds a flat list of entries, not nested nodes.
    /// </summary>
    [DataContract]
    public class Keyword_Knowledge_List 
    {
        [DataMember]
        public string success { get; set; }

        [DataMember]
        public List<Keyword_Knowledge> table_List { get; set; }
    }

    /// <summary>
    /// The upper-case member names must match upper-case keys exactly. There is no child list, so
    /// any hierarchy comes only from the PARENT_ID and STRUCTURE_ID values, and IS_ROOT is a
    /// string, not a bool.
    /// </summary>
    [DataContract]
    public class Keyword_Knowledge
    {
        [DataMember]
        public string IS_ROOT { get; set; }
        [DataMember]
        public string PARENT_ID { get; set; }
        [DataMember]
        public string STRUCTURE_ID { get; set; }
        [DataMember]
        public string STRUCTURE_NAME { get; set; }
    }
    #endregion

    #region *** 心跳 解析
    /// <summary>
    /// Plain auto-properties without contract attributes. Until set, NeedHeartBeat is false,
    /// HeartBeatInterval is 0 and HeartbeatUrl is null.
    /// </summary>
    public class HeartBeat
    {
        /// <summary>
        /// 是否需要心跳
        /// </summary>
        public bool NeedHeartBeat { get;  set; }

        /// <summary>
        /// 心跳间隔
        /// </summary>
        public int HeartBeatInterval { get; set; }

        /// <summary>
        /// 心跳地址
        /// </summary>
        public string HeartbeatUrl { get; set; }
    }
    #endregion

    #region *** 树【Tag】 - string对象直接返回的响应流（1.65 对直接返回string直接转化的对象）
    /// <summary>
    /// 1.65 对应的树
    /// </summary>
    public class CalteDex
    {
        #region ** professional
        /// <summary>
        /// All six values are strings, IsParent included, so a parent check compares text rather
        /// than reading a bool. ParentID and ID relate nodes only by value, since no child
        /// collection is held.
        /// </summary>
        public string TreeNode_Scheme_id { get; set; }
        public string ParentID { get; set; } 
        public string ID { get; set; }
        public string Name { get; set; }
        public string IsParent { get; set; }
        // 目录树要用到的结构ID(加Q实现,因为节点是数字,不加Q会加载出多个数字相同的节点)
        public string Structure_code { get; set; }
        #endregion
    }

    #endregion
}
