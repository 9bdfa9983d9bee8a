#region


#endregion

namespace SolroRa.BraneTec.entities
{
    /// <summary>
    /// Pairs an info object with a text message.
    /// </summary>
    public class EffectiveInfo
    {
        public BranetecInfo ObjInfo;
        public string Info;
    }
}
