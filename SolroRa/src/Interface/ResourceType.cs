/*
 * Plain data holder pairing a resource type's name string with an ID string.
 */
namespace SolroRa.Interface
{
    public class ResourceType
    {
        public string TypeName { get; set; }
        public string ID { get; set; }
    }
}
