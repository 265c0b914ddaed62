/*
 * Renders one folder as an HTML list item and builds its subfolder nodes only when the node is
 * open. Child nodes come from WebUserContext.GetUserFolders for this folder. Each child shares the
 * parent's TreeView, whose request-derived open and selected ids set its state.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using com.rendaria.lorroria.dao;

namespace LorroRiaPermissions.Controls
{
    public class TreeNode : WebControl, INamingContainer
    {
        
        /// <summary>
        /// Must be set before rendering, since Render reads its Id and Name and passes it to
        /// GetUserFolders.
        /// </summary>
        Folder folder;

        public TreeView treeView;

        bool isclosed = true;

        public TreeNode()
        {
        }

        public TreeView TreeView
        {
            get
            {
                return treeView;
            }
            set
            {
                treeView = value;
            }
        }

        public Folder Folder
        {
            get
            {
                return folder;
            }
            set
            {
                folder = value;
            }
        }

        public bool IsClosed
        {
            get
            {
                return isclosed; 
            }
            set
            {
                isclosed = value;
            }
        }


        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            // A closed node creates no child controls, so its subtree is never built. Render then
            // writes a placeholder list instead.
            if (!IsClosed)
            {
                foreach (var child in WebUserContext.GetUserFolders(folder, "online"))
                {
                    var node = new TreeNode();
                    node.Folder = child;
                    node.TreeView = this.treeView;
                    Controls.Add(node);
                    // A child is open only if its id appears in the TreeView's openNodes list.
                    // With no list, every child starts closed.
                    node.IsClosed = (treeView.OpenNodes != null) ? !treeView.OpenNodes.Contains(child.Id.ToString()) : true;

                }
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string classes = "preloaded";
            
            // Classes build up in order, e.g. a closed, selected node with subfolders gets
            // "preloaded closed hasChildren selected-node". Since classes is never empty, the
            // class attribute is always written.
            classes += isclosed ? " closed" : " open";
            
            int childrenCount = WebUserContext.GetUserFolders( folder , "online" ).Count;
            
            if (childrenCount > 0)
            {
                classes += " hasChildren";
            }


            // Ids are compared as strings against the request's selectedNode value. An empty
            // selection matches nothing.
            if (folder.Id.ToString() == treeView.SelectedNode)
            {
                classes += " selected-node";
            }

            writer.Write(String.Format("<li id=\"{0}\" {1}><span class=\"folder folder-node\">{2}</span>", folder.Id.ToString(),
                (!String.IsNullOrEmpty(classes) ? " class=\"" + classes + "\"" : ""), HttpUtility.HtmlEncode(folder.Name)));

            // A closed node with subfolders gets a one-item placeholder list in place of its real
            // children.
            if (childrenCount > 0 && IsClosed)
            {
                writer.Write("<ul><li><span class=\"placeholder\"> &nbsp; </span></li></ul>");
            }

            // Only open nodes have child controls. An open node with no subfolders writes no
            // nested list.
            if (Controls.Count > 0)
            {
                writer.Write("<ul>");
                RenderChildren(writer);
                writer.Write("</ul>");
            }


        }


    }
}
