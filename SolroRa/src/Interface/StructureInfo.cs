namespace SolroRa.Interface
{
    public class StructureInfo
    {
        public string StructureId
        {
            get;
            set;
        }
    }
}
