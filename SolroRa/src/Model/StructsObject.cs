/*
 * Holds one structure record as mutable properties: ids, codes, names, the parent link and
 * timestamps as strings, plus display flags, a check result and two CrmProduct references. Most
 * properties are plain wrappers over fields that start empty or with fixed defaults, so a fresh
 * object returns null only from OfficeProduct. The GroupType setter is the one member with logic.
 * It also derives the public ybk_Type field from the second underscore-separated segment of the
 * group type.
 */
using SolroRa.AlnoTro;
namespace SolroRa.Model
{
    internal class StructsObject
    {
        private int checkResult;

        private bool cloudFlag = false;
        private bool showAlways = false;

        /// <summary>
        /// Defaults to true, unlike the two flags above, which start false.
        /// </summary>
        private bool visibleFlag = true;
        /// <summary>
        /// All ids, codes, levels and times are kept as strings and start empty, not null.
        /// </summary>
        private string structure_id = "";
        private string structure_code = "";
        private string scheme_id = "";
        private string level = "";
        private string structure_name = "";
        private string sort_id = "";
        private string b_use = "";
        private string is_root = "";
        private string create_time = "";
        private string ts = "";
        private string product_id = "";
        private string parent_id = "";
        private string show_type = "";

        private string productType = "";
        /// <summary>
        /// A public field that callers can write directly and that the GroupType setter also
        /// overwrites. It keeps its old value when a group type without an underscore is set.
        /// </summary>
        public string ybk_Type = "";
        private string productName = "";
        private string groupType = "";

        public bool VisibleFlag
        {
            get { return visibleFlag; }
            set { visibleFlag = value; }
        }
        /// <summary>
        /// 结构ID
        /// </summary>
        public string Structure_id
        {//结构id
            get { return structure_id; }
            set { structure_id = value; }
        }
        /// <summary>
        /// 结构编码
        /// </summary>
        public string Structure_code
        {
            get { return structure_code; }
            set { structure_code = value; }
        }

        public string Scheme_id
        {
            get { return scheme_id; }
            set { scheme_id = value; }
        }

        public string Level
        {
            get { return level; }
            set { level = value; }
        }
        /// <summary>
        /// 结构名称
        /// </summary>
        public string Structure_name
        {
            get { return structure_name; }
            set { structure_name = value; }
        }

        public string Sort_id
        {
            get { return sort_id; }
            set { sort_id = value; }
        }

        public string B_use
        {
            get { return b_use; }
            set { b_use = value; }
        }

        public string Is_root
        {
            get { return is_root; }
            set { is_root = value; }
        }

        public string Create_time
        {
            get { return create_time; }
            set { create_time = value; }
        }

        public string Ts
        {
            get { return ts; }
            set { ts = value; }
        }
        /// <summary>
        /// 产品id
        /// </summary>
        public string Product_id
        {
            get { return product_id; }
            set { product_id = value; }
        }
        /// <summary>
        /// 结构的父节点id
        /// </summary>
        public string Parent_id
        {
            get { return parent_id; }
            set { parent_id = value; }
        }       

        public string Show_type
        {
            get { return show_type; }
            set { show_type = value; }
        }

        /// <summary>
        /// Defaults to 0, since the field has no initializer.
        /// </summary>
        public int CheckResult
        {
            get { return checkResult; }
            set { checkResult = value; }
        }

        public string ProductType
        {
            get { return productType; }
            set { productType = value; }
        }
        public bool CloudFlag
        {
            get { return cloudFlag; }
            set { cloudFlag = value; }
        }

        public string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }

        public bool ShowAlways
        {
            get { return showAlways; }
            set { showAlways = value; }
        }

        public string GroupType
        {
            get { return groupType; }
            set { groupType = value;
            // The value must not be null, since Contains is called on it. For example, "a_b_c"
            // splits into a, b and c and gives ybk_b, while "x_" gives just ybk_ because the
            // second segment is empty.
            if (groupType.Contains("_"))
            {
                ybk_Type = "ybk_" + groupType.Split('_')[1];
            }
            }
        }

        /// <summary>
        /// Created up front, so YbkProduct is not null unless a caller sets it so; OfficeProduct
        /// has no such default.
        /// </summary>
        private CrmProduct ybkProduct = new CrmProduct();

        public CrmProduct YbkProduct
        {
            get { return ybkProduct; }
            set { ybkProduct = value; }
        }

        public CrmProduct OfficeProduct { get; set; }
    }
}
