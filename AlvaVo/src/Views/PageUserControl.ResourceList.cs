/*
 * Drives the resource-library side of the task pane. It fills the category tree lazily, with each
 * branch getting a placeholder child until it is expanded and its children are fetched. Clicks,
 * expands, tab switches and breadcrumb links all funnel into shared state: the selected node tn,
 * its CalteDex, _currentTreeNodeID, _is_rootNode and the tree path stored on ThisAddIn.xmlTree.
 * GetResource1 and GetResource2 read that state to fetch one page of resources.
 * AddResourceToCloudListView shows cached thumbnails at once and queues downloads for the rest,
 * grouped by thumbnail id, on the _groupItemsWork pool.
 */
using Amib.Threading;
using AlvaVo.Interface;
using AlvaVo.Interfaces;
using AlvaVo.Model;
using AlvaVo.Properties;
using AlvaVo.Utillity;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AlvaVo.Views
{
    public partial class PageUserControl : UserControl
    {
        /// <summary>
        /// Builds TreeNodes from the CalteDex list, which is expected to hold siblings sharing
        /// nodes[0].ParentID. If that parent node is found, its children are replaced. Otherwise
        /// the whole top level of the tree is replaced. Nothing is built when update is false, and
        /// the method returns false on every path.
        /// </summary>
        private bool InitTreeView(DSTreeView tv, List<CalteDex> nodes, bool update = true)
        {
            bool isNeedToLoadResource = false;
            // Returning before any Clear keeps the existing children when a fetch yields nothing,
            // so an expanded branch keeps its placeholder child.
            if (nodes == null || tv == null || nodes.Count == 0)
            {
                return isNeedToLoadResource;
            }
            TreeNode parentNode = null;
            if (update)
            {
                parentNode = FindParentTreeNode(tv, nodes[0].ParentID);
                if (parentNode != null)
                {
                    parentNode.Nodes.Clear();
                    foreach (CalteDex node in nodes)
                    {
                        TreeNode itemnode = new TreeNode();
                        itemnode.Text = node.Name;
                        itemnode.Tag = node;
                        // IsParent is compared as the literal text "true". Branches get one dummy
                        // child so the tree draws an expand glyph, and the real children replace
                        // it on AfterExpand. Leaves get image 1 instead.
                        if (node.IsParent == "true")
                        {
                            TreeNode TreeflyNode = new TreeNode();
                            TreeflyNode.Text = "没有子节点";
                            itemnode.Nodes.Add(TreeflyNode);
                        }
                        else
                        {
                            itemnode.ImageIndex = 1;
                            itemnode.SelectedImageIndex = 1;
                        }
                        parentNode.Nodes.Add(itemnode);
                    }
                }
                else
                {
                    // No node carries nodes[0].ParentID, so this list is treated as the top level
                    // and everything currently in the tree is discarded.
                    tv.Nodes.Clear();
                    foreach (CalteDex node in nodes)
                    {
                        TreeNode itemnode = new TreeNode();
                        itemnode.Text = node.Name;
                        itemnode.Tag = node;
                        if (node.IsParent == "true")
                        {
                            TreeNode TreeflyNode = new TreeNode();
                            TreeflyNode.Text = "没有子节点";
                            itemnode.Nodes.Add(TreeflyNode);
                        }
                        else
                        {
                            itemnode.ImageIndex = 1;
                            itemnode.SelectedImageIndex = 1;
                        }
                        tv.Nodes.Add(itemnode);
                    }
                }
            }
            return isNeedToLoadResource;
        }

        private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // Image 0 is the closed-folder icon and image 2, set on expand, is the open one.
            e.Node.ImageIndex = 0;
            e.Node.SelectedImageIndex = 0;
        }

        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = 2;
            e.Node.SelectedImageIndex = 2;
            DSTreeView tv = (DSTreeView)sender;
            CalteDex node_a = (CalteDex)e.Node.Tag;
            // Children are fetched only when a scheme is loaded and the node has a non-empty ID.
            // Otherwise the expand just switches the icon and leaves any placeholder child in
            // place.
            if (ThisAddIn._currentScheme != null && node_a != null && !string.IsNullOrEmpty(node_a.ID))
            {
                var _nodes = Globals.ThisAddIn.dataInterface.GetStructures(ThisAddIn._currentScheme, node_a.ID);
                // The fetched list carries the expanded node's ID as ParentID, so InitTreeView
                // locates this node and swaps its placeholder for the real children.
                this.InitTreeView(this.treeView1, _nodes);
                if (e.Node.Nodes != null)
                {
                    // Only one node is highlighted at a time: the previous one is reset to white
                    // before the expanded node becomes tn.
                    if (this.tn != null)
                    {
                        this.tn.BackColor = Color.White;
                    }
                    this.tn = e.Node;
                    this.tn.Checked = true;
                    this.tn.BackColor = Color.LightSkyBlue;
                    tv.SelectedNode = this.tn;//修复在资源库页面点击展开时无选中的BUG                    
                    this.calteDex = (CalteDex)this.tn.Tag;
                    // Expanding also selects the node, so the stored tree path and
                    // _currentTreeNodeID follow it just as a click would.
                    ThisAddIn.xmlTree.TreeFullPath = this.tn.FullPath;
                    this._currentTreeNodeID = this.calteDex.ID;
                }
            }
        }

        private void treeView1_MouseClick(object sender, MouseEventArgs e)
        {
            if (this.tn != null)
            {
                this.tn.BackColor = Color.White;
            }
            DSTreeView tv = (DSTreeView)sender;
            // GetNodeAt returns null when the click lands on empty space. The previous highlight
            // has already been cleared, and tn is left null, so later handlers that test tn skip
            // their work.
            this.tn = tv.GetNodeAt(e.X, e.Y);
            if (this.tn == null)
            {
                return;
            }
            // Resetting the record count to 1 discards the count from the previous node's listing
            // before the next fetch updates it by reference.
            RecordCount1 = 1;
            this.calteDex = (CalteDex)this.tn.Tag;            
            // The offset test accepts clicks up to 20 pixels left of the label, which covers the
            // icon area. With Bounds.Left 40, a click at X=25 gives -15 and passes, while X=15
            // gives -25 and is ignored. Nodes named "noSubject", in any letter case, are ignored
            // too.
            if ((e.X - this.tn.Bounds.Left) > -20 && string.Compare(this.tn.Name, "noSubject", true) != 0)
            {
                CalteDex calteDex = (CalteDex)this.tn.Tag;
                if (calteDex != null)
                {
                    // A top-level node is identified to the server by its scheme's tree-node id,
                    // and deeper nodes by their own ID.
                    if (this.tn.Parent == null)
                    {
                        this._currentTreeNodeID = this.calteDex.TreeNode_Scheme_id;
                    }
                    else
                    {
                        this._currentTreeNodeID = this.calteDex.ID;
                    }
                    // Root status is decided by display name, so any node whose Name equals the
                    // first top-level node's text counts as root. The "1"/"0" string is passed
                    // as-is to the resource queries.
                    if (this.calteDex.Name == treeView1.Nodes[0].Text)
                    {
                        this._is_rootNode = "1";
                    }
                    else
                    {
                        this._is_rootNode = "0";
                    }
                    ThisAddIn.xmlTree.TreeFullPath = this.tn.FullPath;
                }
            }
        }

        private void treeView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.tn != null)
            {
                this.tn.BackColor = Color.White;
            }
            DSTreeView tv = (DSTreeView)sender;
            this.tn = tv.GetNodeAt(e.X, e.Y);
            if (this.tn == null)
            {
                return;
            }
            RecordCount1 = 1;
            this.calteDex = (CalteDex)this.tn.Tag;
            if ((e.X - this.tn.Bounds.Left) > -20 && string.Compare(this.tn.Name, "noSubject", true) != 0)
            {
                CalteDex tag = (CalteDex)this.tn.Tag;
                if (tag != null)
                {
                    // Unlike a single click, a double click always uses the node's own ID, even
                    // for a top-level node.
                    this._currentTreeNodeID = this.calteDex.ID;
                    if (this.calteDex.Name == treeView1.Nodes[0].Text)
                    {
                        this._is_rootNode = "1";
                    }
                    else
                    {
                        this._is_rootNode = "0";
                    }
                    ThisAddIn.xmlTree.TreeFullPath = this.tn.FullPath;
                    // After the path is recorded, the XML tree message is refreshed. The view then
                    // switches to the second tab, which raises SelectedIndexChanged and loads that
                    // tab's list.
                    GetXmlMessage.ChangeXmlTreeMsg(ThisAddIn.xmlTree, false);
                    this.tabControl1.SelectedTab = this.tabControl1.TabPages[1];
                }
            }
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.tn != null)
            {
                // The root flag is recomputed here because GetResource1 and GetResource2 pass it
                // straight to the server query.
                if (this.calteDex != null && this.calteDex.Name == treeView1.Nodes[0].Text)//判断树是否在根目录
                {
                    this._is_rootNode = "1";
                }
                else
                {
                    this._is_rootNode = "0";
                }
                // Is_DoEvent asks AddResourceToCloudListView to pump pending UI messages once
                // after filling the list, and it resets the flag itself.
                Is_DoEvent = true;
                if (this.tabControl1.SelectedTab == this.tabControl1.TabPages[1])
                {
                    // The list reloads only when the node or the search text differs from what was
                    // loaded last time. Switching back to the tab without changing either keeps
                    // the existing items and thumbnails.
                    if (_TreeNodeID1 != this._currentTreeNodeID || keyword1 != this.textBox1.Text)
                    {
                        if (this.textBox1.Text != "")
                        {
                            this.textBox1.Text = "";
                        }
                        keyword1 = "";
                        this.listView1.Clear();
                        this.AddLinkLable(this.tn);
                        // The first tab always restarts at page 1. The second tab reuses whatever
                        // page number toolStripLabel2 currently shows, which must be integer text
                        // for Convert.ToInt32 to accept.
                        GetResource1("1");
                        // The node ID is recorded after loading, so a fetch that throws leaves the
                        // old ID in place and the next tab switch retries.
                        _TreeNodeID1 = this._currentTreeNodeID;
                    }
                    this.tn.BackColor = Color.LightSkyBlue;
                }
                else if (this.tabControl1.SelectedTab == this.tabControl1.TabPages[2])
                {
                    if (_TreeNodeID2 != this._currentTreeNodeID || keyword2 != this.textBox2.Text)
                    {                        
                        if (this.textBox2.Text != "")
                        {
                            this.textBox2.Text = "";
                        }
                        keyword2 = "";
                        this.listView2.Clear();
                        this.AddLinkLable2(this.tn);
                        this.GetResource2(this.toolStripLabel2.Text);
                        _TreeNodeID2 = this._currentTreeNodeID;
                    }
                    this.tn.BackColor = Color.LightSkyBlue;                    
                }                
            }
        }

        public CustomTaskPane MainTaskPane
        {
            get
            {
                return mainTaskPane;
            }
            set
            {
                // The setter tags the pane's control with the pane's window, then fixes a
                // 340-pixel left dock with horizontal (top/bottom) docking disallowed. Reading the
                // property returns the stored pane with no side effects.
                mainTaskPane = value;
                mainTaskPane.Control.Tag = mainTaskPane.Window;
                mainTaskPane.Width = 340;
                mainTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionLeft;
                mainTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;
            }
        }

        public CustomTaskPane SecondTaskPane
        {
            get
            {
                return secondTaskPane;
            }
            set
            {
                // Docked at the bottom, 300 pixels high, with left/right docking disallowed.
                secondTaskPane = value;
                secondTaskPane.Control.Tag = secondTaskPane.Window;
                secondTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionBottom;
                secondTaskPane.Height = 300;
                secondTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoVertical;
            }
        }

        public CustomTaskPane ThreeTaskPane
        {
            get
            {
                return threeTaskPane;
            }
            set
            {
                // Docked at the right, 420 pixels wide, with top/bottom docking disallowed.
                threeTaskPane = value;
                threeTaskPane.Control.Tag = threeTaskPane.Window;
                threeTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
                threeTaskPane.Width = 420;
                threeTaskPane.DockPositionRestrict = Microsoft.Office.Core.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoHorizontal;
            }
        }

       

        #region 树目录中的地址轨迹

        private void AddLinkLable(TreeNode _tn)
        {
            // Rebuilds the breadcrumb for the first tab from the node's FullPath. LinkLength is
            // reset and then accumulates the pixel width of every link and separator added.
            this.LinkLength = 0;
            this.flowLayoutPanel1.Controls.Clear();
            if (this.keyword1 != "")
            {
                this.keyword1 = "";
                this.textBox1.Text = "";
            }
            if (_tn != null)
            {
                // FullPath joins node texts with the TreeView's backslash separator, so each
                // segment is one ancestor's text. A node whose text itself contains a backslash
                // would split into extra segments.
                string[] strpath = _tn.FullPath.Split(new char[] { '\\' });
                // The 1×1 bitmap exists only to obtain a Graphics object for measuring text
                // widths.
                Graphics g = Graphics.FromImage(new Bitmap(1, 1));
                if (strpath.Length == 1)
                {
                    LinkLabel link = new LinkLabel();
                    link.Tag = _tn;
                    link.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
                    link.Text = strpath[0];
                    link.Font = new System.Drawing.Font("宋体", 10);
                    SizeF size = g.MeasureString(link.Text, link.Font);
                    // The link is sized to its measured text width plus one pixel, and its height
                    // is fixed at 13.
                    link.Width = Convert.ToInt32(size.Width) + 1;
                    link.Height = 13;
                    link.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
                    link.Margin = new Padding(0, 0, 0, 0);
                    this.flowLayoutPanel1.Controls.Add(link);
                }
                else
                {
                    List<LinkLabel> list = new List<LinkLabel>();
                    // Segments are walked from the deepest one up to index 1, stepping _tn to its
                    // parent each time, so every link's Tag is the TreeNode whose text it shows.
                    // Segment 0, the top-level ancestor, gets no link on this path.
                    for (int i = strpath.Length - 1; i > 0; i--)
                    {
                        LinkLabel link = new LinkLabel();
                        link.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
                        link.Text = strpath[i];
                        link.Font = new System.Drawing.Font("宋体", 10);
                        SizeF size = g.MeasureString(link.Text, link.Font);
                        link.Width = Convert.ToInt32(size.Width) + 1;
                        link.Height = 13;
                        link.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
                        link.Margin = new Padding(0, 0, 0, 0);
                        // The deepest segment, the current node, is highlighted and remembered as
                        // the last checked link.
                        if (i == (strpath.Length - 1))
                        {
                            link.BackColor = Color.LightBlue;
                            this._lastCheckLinkLable = link;
                        }
                        try
                        {
                            link.Tag = _tn;
                            _tn = _tn.Parent;
                        }
                        catch (Exception ex)
                        {
                            AlvaVo.Utillity.InfoLog.write(ex.Message, true);
                        }
                        list.Add(link);
                    }
                    // The list was built deepest-first, so it is added in reverse. For "A\B\C" the
                    // panel shows B 》 C, and LinkLength = width(B) + 13 + width(C).
                    for (int j = list.Count - 1; j >= 0; j--)
                    {
                        this.flowLayoutPanel1.Controls.Add(list[j]);
                        this.LinkLength += list[j].Size.Width;
                        if (j != 0)
                        {
                            Label label = new Label();
                            label.Font = new System.Drawing.Font("宋体", 10);
                            label.Text = "》";
                            label.Size = new Size(13, 13);
                            label.Margin = new Padding(0, 0, 0, 0);
                            this.flowLayoutPanel1.Controls.Add(label);
                            this.LinkLength += label.Size.Width;
                        }
                    }
                }
            }
        }

        private void AddLinkLable2(TreeNode _tn)
        {
            // Same breadcrumb construction as AddLinkLable, but for the second tab's panel and
            // search box. It shares LinkLength and _lastCheckLinkLable with the first tab and uses
            // the same click handler, which tells the panels apart by the link's Parent.
            this.LinkLength = 0;
            this.flowLayoutPanel2.Controls.Clear();
            if (this.keyword2 != "")
            {
                this.keyword2 = "";
                this.textBox2.Text = "";
            }
            if (_tn != null)
            {
                // As in the first breadcrumb, only segments 1 and deeper become links when the
                // path has more than one segment.
                string[] strpath = _tn.FullPath.Split(new char[] { '\\' });
                Graphics g = Graphics.FromImage(new Bitmap(1, 1));
                if (strpath.Length == 1)
                {
                    LinkLabel link = new LinkLabel();
                    link.Tag = _tn;
                    link.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
                    link.Text = strpath[0];
                    link.Font = new System.Drawing.Font("宋体", 10);
                    SizeF size = g.MeasureString(link.Text, link.Font);
                    link.Width = Convert.ToInt32(size.Width) + 1;
                    link.Height = 13;
                    link.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
                    link.Margin = new Padding(0, 0, 0, 0);
                    this.flowLayoutPanel2.Controls.Add(link);
                }
                else
                {
                    List<LinkLabel> list = new List<LinkLabel>();
                    for (int i = strpath.Length - 1; i > 0; i--)
                    {
                        LinkLabel link = new LinkLabel();
                        link.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
                        link.Text = strpath[i];
                        link.Font = new System.Drawing.Font("宋体", 10);
                        SizeF size = g.MeasureString(link.Text, link.Font);
                        link.Width = Convert.ToInt32(size.Width) + 1;
                        link.Height = 13;
                        link.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
                        link.Margin = new Padding(0, 0, 0, 0);
                        if (i == (strpath.Length - 1))
                        {
                            link.BackColor = Color.LightBlue;
                            this._lastCheckLinkLable = link;
                        }
                        try
                        {
                            link.Tag = _tn;
                            _tn = _tn.Parent;
                        }
                        catch (Exception ex)
                        {
                            AlvaVo.Utillity.InfoLog.write(ex.Message, true);
                        }
                        list.Add(link);
                    }
                    for (int j = list.Count - 1; j >= 0; j--)
                    {
                        this.flowLayoutPanel2.Controls.Add(list[j]);
                        this.LinkLength += list[j].Size.Width;
                        if (j != 0)
                        {
                            Label label = new Label();
                            label.Font = new System.Drawing.Font("宋体", 10);
                            label.Text = "》";
                            label.Size = new Size(13, 13);
                            label.Margin = new Padding(0, 0, 0, 0);
                            this.flowLayoutPanel2.Controls.Add(label);
                            this.LinkLength += label.Size.Width;
                        }
                    }
                }
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
           // Setting the shared stopDown flag and pumping messages lets running thumbnail work see
           // the flag before the list is cleared and refetched.
           DSUtillity.stopDown = true;
           System.Windows.Forms.Application.DoEvents();
            // Both search keywords are cleared whichever breadcrumb was clicked, so the reload is
            // unfiltered.
            if (this.keyword1 != "")
            {
                this.keyword1 = "";
                this.textBox1.Text = "";
            }
            if (this.keyword2 != "")
            {
                this.keyword2 = "";
                this.textBox2.Text = "";
            }
            // tn is dereferenced without a null check. The links are only created from a non-null
            // node, and tn is assumed to still be set.
            this.tn.BackColor = Color.White;
            LinkLabel linkLab = (LinkLabel)sender;
            // Every link in the clicked link's panel is reset to white before the clicked one is
            // highlighted, leaving exactly one highlighted crumb.
            for (int i = 0; i < linkLab.Parent.Controls.Count; i++)
            {
                if (linkLab.Parent.Controls[i] is LinkLabel)
                {
                    linkLab.Parent.Controls[i].BackColor = Color.White;
                }
            }
            linkLab.BackColor = Color.LightBlue;
            // The remembered link changes only if one was already set. The single-segment
            // breadcrumb never sets it.
            if (this._lastCheckLinkLable != null)
            {
                this._lastCheckLinkLable = linkLab;
            }
            if (!string.IsNullOrEmpty(linkLab.Text))
            {
                // The link's Tag is the TreeNode it was built for. That node's CalteDex supplies
                // the ID used for the next query, and the node becomes the selection.
                this._currentTreeNodeID = ((CalteDex)((TreeNode)linkLab.Tag).Tag).ID;
                this.tn = ((TreeNode)linkLab.Tag);
                if (this.tn == this.treeView1.Nodes[0])
                {
                    this.tn.Expand();
                }
                this.tn.BackColor = Color.LightSkyBlue;
                ThisAddIn.xmlTree.TreeFullPath = this.tn.FullPath;
                // Both branches reload the panel that owns the link. They differ only in the root
                // flag, which has to be set before GetResource runs because it is sent with the
                // query.
                if (linkLab.Text == treeView1.Nodes[0].Text)
                {
                    this._is_rootNode = "1";
                    if (linkLab.Parent == this.flowLayoutPanel1)
                    {
                        this.listView1.Clear();
                        GetResource1("1");
                        // GetResource1 has already bound paging to its current page, so this
                        // second call resets the pager display to page 1.
                        BindDataWithPage1(1);
                    }
                    else if (linkLab.Parent == this.flowLayoutPanel2)
                    {
                        this.listView2.Clear();
                        GetResource2(this.toolStripLabel2.Text);
                        BindDataWithPage2(1);
                    }
                }
                else
                {
                    this._is_rootNode = "0";
                    if (linkLab.Parent == this.flowLayoutPanel1)
                    {
                        this.listView1.Clear();
                        GetResource1("1");
                        BindDataWithPage1(1);
                    }
                    else if (linkLab.Parent == this.flowLayoutPanel2)
                    {
                        this.listView2.Clear();
                        GetResource2(this.toolStripLabel2.Text);
                        BindDataWithPage2(1);
                    }
                }
            }
        }
        #endregion

        #region 获取数据 绑定数据

        private void GetResource1(string pageNumber1)
        {
            // The page number arrives as text and must parse as an integer. RecordCount1 is passed
            // by reference and holds the server's record count after the call.
            ZY_List list_a = new ZY_List();
            if (this.useGroup != null)
            {
                // With a group selected, the query carries the group, resource type, keyword, sort
                // settings and root flag. Without one, it falls back to fixed defaults: no group,
                // no type, an empty keyword, sort values "1" and "2", and root flag "0".
                list_a = Globals.ThisAddIn.dataInterface.GetResources(ref RecordCount1, ThisAddIn._currentScheme.SchemeId, _currentTreeNodeID, pageNumber1, this.usingtype1.app_type_id, this._includeSubNode1, this.useGroup, this.useResourceType1, keyword1, this.useSort1.sort.sort_type, this.useSort1.sort_type, this._is_rootNode);
            }
            else
            {
                list_a = Globals.ThisAddIn.dataInterface.GetResources(ref RecordCount1, ThisAddIn._currentScheme.SchemeId, _currentTreeNodeID, pageNumber1, this.usingtype1.app_type_id, this._includeSubNode1, null, null, "", "1", "2", "0");
            }
            this.CurrentPage1 = Convert.ToInt32(pageNumber1);
            // Page "0" is treated as the first page whenever the result reports at least one page.
            // For example, pageNumber1 "0" with totalPage "3" binds page 1, while "0" with
            // totalPage "0" stays at 0.
            if (Convert.ToInt32(list_a.totalPage) >= 1 && Convert.ToInt32(pageNumber1) == 0)
            {
                this.CurrentPage1 = 1;
            }
            // The pager is bound before the items are added, so the page display updates even if
            // filling the list later fails inside its own catch.
            this.BindDataWithPage1(this.CurrentPage1);
            this.AddResourceToCloudListView(this.listView1, list_a);
        }

        private void GetResource2(string pageNumber1)
        {
            // Mirrors GetResource1 for the second tab. The switch here is _currentResourceGroup,
            // and in the filtered call the resource type comes before the group.
            MyZY_List ResourceList = new MyZY_List();
            if (this._currentResourceGroup != null)
            {
                ResourceList = Globals.ThisAddIn.dataInterface.GetResources2(ref RecordCount2, ThisAddIn._currentScheme.SchemeId, _currentTreeNodeID, pageNumber1, this.usingtype2.app_type_id, this._includeSubNode2, this.useResourceType2, this._currentResourceGroup, keyword2, useSort2.sort.sort_type, useSort2.sort_type, _is_rootNode);
            }
            else
            {
                ResourceList = Globals.ThisAddIn.dataInterface.GetResources2(ref RecordCount2, ThisAddIn._currentScheme.SchemeId, _currentTreeNodeID, pageNumber1, this.usingtype2.app_type_id, this._includeSubNode2, null, null, "", "1", "2", "0");
            }
            // Convert.ToInt32 throws on non-numeric page text, and the label text passed by the
            // callers is parsed here.
            this.CurrentPage2 = Convert.ToInt32(pageNumber1);
            if (Convert.ToInt32(ResourceList.totalPage) >= 1 && Convert.ToInt32(pageNumber1) == 0)
            {
                this.CurrentPage2 = 1;
            }
            this.BindDataWithPage2(this.CurrentPage2);
            this.AddResourceToListView2(this.listView2, ResourceList);
        }

        /// <summary>
        /// 将资源添加到资源库列表，本地缩略图不可用时放入异步下载
        /// </summary>
        private void AddResourceToCloudListView(ListView lv, ZY_List ResourceList)
        {
            try
            {
                bool resFlag = false;
                // resFlag is false whichever way this check goes, and that value is copied into
                // every queued group.
                if (!this._groupDownResWork.IsIdle)
                {
                    resFlag = false;
                }
                if (this._groupItemsWork != null)
                {
                    // Cancels the previous listing's queued thumbnail work before the items it
                    // would update are removed from the view.
                    this._groupItemsWork.Cancel(true);
                    System.Windows.Forms.Application.DoEvents();
                }
                ImageList imageList = null;
                Dictionary<string, ThumbObjectList> thumbGroups = new Dictionary<string, ThumbObjectList>();
                lv.Controls.Clear();
                lv.Clear();
                lv.ContextMenuStrip = this.Right;
                // A null list leaves the view empty with no image list. No work is queued because
                // no groups are collected.
                if (ResourceList != null)
                {
                    imageList = new ImageList();
                    imageList.ColorDepth = ColorDepth.Depth32Bit;
                    imageList.ImageSize = new Size(100, 75);
                    // An empty page shows a single "empty" image item instead of a blank view, and
                    // the progress bar is reset.
                    if (ResourceList.list.Count == 0)
                    {
                        this.toolStripProgressBar1.Value = 0;
                        InfoLog.write("资源库没有资源信息，资源库页面显示空", true);
                        imageList.Images.Add(Resources.empty);
                        lv.LargeImageList = imageList;
                        ListViewItem emptyItem = new ListViewItem();
                        emptyItem.ImageIndex = 0;
                        emptyItem.Text = "没有资源信息";
                        lv.Items.Add(emptyItem);
                    }
                    else
                    {
                        lv.LargeImageList = imageList;
                        int position = 0;
                        this.toolStripProgressBar1.Minimum = 0;
                        this.toolStripProgressBar1.Value = 0;
                        InfoLog.write("资源库创建ArrayList对象", true);
                        // Image index 0 is the loading picture. Every placeholder item points at
                        // it until its thumbnail arrives.
                        imageList.Images.Add(Resources.jiazai1);
                        foreach (ZY resource in ResourceList.list)
                        {
                            // Thumbnails are cached under Thumbs, bucketed by the first two
                            // characters of the id. For example, "ab1234" maps to
                            // Thumbs\ab\ab1234.thumb. An id shorter than two characters throws
                            // here, and the outer catch then stops adding the remaining resources.
                            string thumbPath = ThisAddIn.SaveFilePath + "\\Thumbs\\" + resource.thumb_id.Substring(0, 2) + "\\" + resource.thumb_id + ".thumb";
                            // Ids whose resolved path falls outside the Thumbs folder keep the
                            // loading picture and are never queued for download, though they still
                            // take a position.
                            if (!IsInsideThumbFolder(thumbPath))
                            {
                                ListViewItem placeholderItem = new ListViewItem();
                                placeholderItem.ImageIndex = 0;
                                placeholderItem.Text = resource.resource_title;
                                placeholderItem.Tag = resource;
                                lv.Items.Add(placeholderItem);
                                InfoLog.write("缩略图编号无效：" + resource.thumb_id, true);
                                position++;
                                continue;
                            }
                            if (File.Exists(thumbPath))
                            {
                                InfoLog.write("文件=>" + thumbPath + "已经存在", true);
                                FileInfo fileInfo = new FileInfo(thumbPath);
                                bool loaded = false;
                                Image thumbImage = null;
                                // The cached file is used only if it was written no earlier than
                                // the resource's create_time. An older file is treated like an
                                // unreadable one: deleted and downloaded again. Convert.ToDateTime
                                // throws on unparseable text, which ends the listing via the outer
                                // catch.
                                if (fileInfo.LastWriteTime.CompareTo(Convert.ToDateTime(resource.create_time)) != -1)
                                {
                                    FileStream stream = null;
                                    try
                                    {
                                        stream = new FileStream(thumbPath, FileMode.Open);
                                        byte[] buffer = new byte[stream.Length];
                                        stream.Read(buffer, 0, (int)stream.Length);
                                        // Copying the bytes into a MemoryStream lets the file be
                                        // closed and later deleted while the Image still reads
                                        // from memory.
                                        thumbImage = Image.FromStream(new MemoryStream(buffer));
                                        loaded = true;
                                    }
                                    catch (Exception ex)
                                    {
                                        InfoLog.write("添加已经存在文件出现错误：" + ex.Message, true);
                                        loaded = false;
                                    }
                                    finally
                                    {
                                        if (stream != null)
                                        {
                                            stream.Close();
                                            stream.Dispose();
                                        }
                                    }
                                }
                                if (loaded)
                                {
                                    // The new image's index is the count before the add, so the
                                    // item points at the image just appended.
                                    int imageIndex = imageList.Images.Count;
                                    imageList.Images.Add(thumbImage);
                                    ListViewItem item = new ListViewItem();
                                    item.ImageIndex = imageIndex;
                                    item.Tag = resource;
                                    item.Text = resource.resource_title;
                                    lv.Items.Add(item);
                                }
                                else
                                {
                                    try
                                    {
                                        File.Delete(thumbPath);
                                        InfoLog.write("删除已经存在的文件：" + thumbPath, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        InfoLog.write("删除已经存在的缩略图thumb文件出错：" + ex.Message, true);
                                    }
                                    // The failed cache file is removed before queueing, so the
                                    // download writes a fresh one. The placeholder is added
                                    // whether or not the delete succeeded.
                                    this.AddPendingThumbItem(lv, resource, position, thumbGroups);
                                    InfoLog.write("原文件已经删除，将文件信息添加到异步下载中", true);
                                }
                            }
                            else
                            {
                                this.AddPendingThumbItem(lv, resource, position, thumbGroups);
                                InfoLog.write("文件:" + thumbPath + "不存在，将文件信息添加到异步下载中", true);
                            }
                            // position advances once per resource, matching the index each
                            // resource's item takes in the view.
                            position++;
                        }
                        lv.Refresh();
                        if (Is_DoEvent)
                        {
                            System.Windows.Forms.Application.DoEvents();
                            Is_DoEvent = false;
                        }
                    }
                }
                lv.Focus();
                this.toolStripProgressBar1.Value = 0;
                // The progress maximum is the number of distinct thumbnail ids, not the number of
                // resources. It is 0 when nothing needs downloading.
                this.toolStripProgressBar1.Maximum = thumbGroups.Count;
                foreach (string thumbId in thumbGroups.Keys)
                {
                    ThumbObjectList group = thumbGroups[thumbId];
                    // Every group shares the same list view, image list and progress bar. Keys
                    // holds the thumbnail id the worker downloads.
                    group.ProBar = this.toolStripProgressBar1;
                    group.Lv = lv;
                    group.TotalCount = thumbGroups.Count;
                    group.ImageList = imageList;
                    group.Keys = thumbId;
                    group.ResFlag = resFlag;
                    // One work item is queued per distinct thumbnail id, each handled by
                    // _cbWorkerInstallProc on the _groupItemsWork pool.
                    this._groupItemsWork.QueueWorkItem(this._cbWorkerInstallProc, group);
                }
            }
            catch (Exception ex)
            {
                // Any exception in this method is logged and swallowed, leaving whatever items
                // were added so far in the view.
                InfoLog.write("添加图片到ListView出现错入：" + ex.Message, true);
            }
        }

        /// <summary>
        /// 判断缩略图路径是否位于缩略图目录内
        /// </summary>
        private static bool IsInsideThumbFolder(string path)
        {
            try
            {
                // The base path ends with a backslash, so a sibling folder such as "Thumbs2" does
                // not count as inside. For example, "D:\data\Thumbs\ab\ab12.thumb" resolves under
                // "D:\data\Thumbs\" and passes.
                string baseDir = Path.GetFullPath(ThisAddIn.SaveFilePath + "\\Thumbs\\");
                string fullPath = Path.GetFullPath(path);
                // GetFullPath resolves relative segments before the case-insensitive prefix test,
                // so the test sees the final location.
                return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // A path GetFullPath rejects, such as one with invalid characters, is treated as
                // outside the folder.
                return false;
            }
        }

        /// <summary>
        /// 添加占位项，并按缩略图编号归组等待下载
        /// </summary>
        private void AddPendingThumbItem(ListView lv, ZY resource, int position, Dictionary<string, ThumbObjectList> thumbGroups)
        {
            // The item shows the loading picture (index 0) until its group's download replaces it.
            ListViewItem item = new ListViewItem();
            item.ImageIndex = 0;
            item.Text = resource.resource_title;
            item.Tag = resource;
            lv.Items.Add(item);
            ThumbObject thumb = new ThumbObject();
            thumb.IndexPosition = position;
            thumb.Item = item;
            thumb.ThumbID = resource.thumb_id;
            // Resources sharing a thumbnail id share one group, so the image is fetched once and
            // applied to every item. For ids X, Y, X the groups are X with positions 0 and 2 and Y
            // with position 1, giving two work items.
            if (thumbGroups.ContainsKey(resource.thumb_id))
            {
                thumbGroups[resource.thumb_id].ObjList.Add(thumb);
            }
            else
            {
                ThumbObjectList group = new ThumbObjectList();
                group.ObjList.Add(thumb);
                thumbGroups.Add(resource.thumb_id, group);
            }
        }

        #endregion
    }
}
