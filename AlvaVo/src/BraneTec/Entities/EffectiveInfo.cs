/*
 * Holds a BranetecInfo object and a related string as public fields.
 */
#region


#endregion

namespace AlvaVo.BraneTec.entities
{
    public class EffectiveInfo
    {
        public BranetecInfo ObjInfo;
        public string Info;
    }
}
