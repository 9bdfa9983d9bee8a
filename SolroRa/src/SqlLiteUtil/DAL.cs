using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace SolroRa.SqlLiteUtil
{
    public class DAL
    {
        private const int PageSize = 20;

        // Child structures of a node; empty when it has none (as DataTable.Select gives).
        public DataRow[] GetToolStructures(string id)
        {
            return Rows(DSSqlLiteHelper.Query("SELECT * FROM T_Structure_Info WHERE PARENT_ID=@id ORDER BY SORT_ID, STRUCTURE_ID", P("@id", id)));
        }

        // One page (20 rows) of the resources of a structure node, or of the whole scheme when is_root is "1".
        public DataRow[] Tool_ManagePrepareClass(string nodeId, string pageNumber, string is_root, string schemeId)
        {
            int page;
            if (!int.TryParse(pageNumber, out page) || page < 1) page = 1;
            return Rows(DSSqlLiteHelper.Query("SELECT * FROM T_Resource_Info WHERE " + ResourceFilter(is_root) + " ORDER BY id LIMIT @size OFFSET @skip",
                P("@node", nodeId), P("@scheme", schemeId), P("@size", PageSize), P("@skip", (page - 1) * PageSize)));
        }

        // Number of resources the same filter finds.
        public object GetPageNumberT_Resource_Info(string nodeId, string pageNumber, string is_root, string schemeId)
        {
            return DSSqlLiteHelper.Query("SELECT COUNT(*) FROM T_Resource_Info WHERE " + ResourceFilter(is_root), P("@node", nodeId), P("@scheme", schemeId)).Rows[0][0];
        }

        public DataRow GetSchemesTang(string schemeId)
        {
            return First(DSSqlLiteHelper.Query("SELECT * FROM T_Scheme_Info WHERE SCHEME_ID=@id", P("@id", schemeId)));
        }

        // Generation type of a tool resource; "" when unknown.
        public string Get_ToolType(string id)
        {
            DataRow row = First(DSSqlLiteHelper.Query("SELECT generation_type FROM T_Resource_Gener WHERE id=@id", P("@id", id)));
            return row == null ? "" : row[0].ToString();
        }

        // The tool resource a case opens with.
        public DataRow ToolRes_List(string caseId)
        {
            return First(DSSqlLiteHelper.Query("SELECT r.* FROM T_Resource_Info r JOIN T_Resource_Gener g ON r.id=g.tool_id WHERE g.id=@id", P("@id", caseId)));
        }

        public DataRow GetResourceByChar(string resourceIdChar)
        {
            return First(DSSqlLiteHelper.Query("SELECT * FROM T_Resource_Info WHERE resource_id_char=@id", P("@id", resourceIdChar)));
        }

        private static string ResourceFilter(string is_root)
        {
            return is_root == "1" ? "scheme_id_int=@scheme" : "structure_id=@node";
        }

        private static SQLiteParameter P(string name, object value) { return new SQLiteParameter(name, value); }

        private static DataRow[] Rows(DataTable t) { return t.Rows.Cast<DataRow>().ToArray(); }

        private static DataRow First(DataTable t) { return t.Rows.Count == 0 ? null : t.Rows[0]; }
    }
}
