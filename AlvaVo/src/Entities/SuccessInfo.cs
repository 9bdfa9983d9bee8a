/*
 * Carries a success flag and a matching message as a data contract; the serializer reads the
 * private fields, so success and info are the serialized names, not the properties.
 */
namespace AlvaVo.Entities
{
    /// <summary>
    /// 判断是否成功
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    class SuccessInfo
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        bool success;
        /// <summary>
        /// 对应的信息
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        string info;
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Success
        {
            // The property only forwards to the field.
            get { return success; }
            set { success = value; }
        }
        /// <summary>
        /// 对应的信息
        /// </summary>
        public string Info
        {
            get { return info; }
            set { info = value; }
        }
    }
}
