using System.Windows.Forms;

namespace SolroRa.Model
{
    /// <summary>
    /// 树形结构节点类，包含树形结构的数据和方法
    /// </summary>
    class TreeItem : TreeNode
    {
        /// <summary>
        /// 1表示文件夹
        /// </summary>
        public int itemType;

        /// <summary>
        /// 节点的值
        /// </summary>
        public string itemText;

        /// <summary>
        /// 子节点集合
        /// </summary>
        public TreeNodeCollection col;

        /// <summary>
        /// 节点所在的TreeView
        /// </summary>
        public TreeNode node;

        /// <summary>
        /// 文件路径
        /// </summary>
        public string path;
    }
}
