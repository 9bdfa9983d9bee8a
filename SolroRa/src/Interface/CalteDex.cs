/*
 * Tree-node record in which every member, IsParent included, is a string; BLL.GetToolStructures
 * sets IsParent to "true" or "false".
 */
namespace SolroRa.Interface
{
   public class CalteDex
    {
        public string TreeNode_Scheme_id { get; set; }
        public string ParentID { get; set; }

        public string ID { get; set; }

        public string Name { get; set; }
        
        public string IsParent { get;set;}

        public string Structure_code { get; set; }
    }
}
