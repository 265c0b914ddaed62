/*
 * Top of the folder tree. It turns the Nodes list into TreeNode controls and renders them under a
 * fixed, always-open "All Folders" root item. Open and selected state comes from the current
 * request's openNodes and selectedNode values, which each TreeNode reads back through its TreeView
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using com.rendaria.lorroria.dao;

namespace LorroRiaPermissions.Controls
{
    public class TreeView : WebControl, INamingContainer
    {
        private IList<Folder> folders;

        public TreeView()
        {
            
        }

        
        /// <summary>
        /// Each read parses the request again and returns a new list, e.g. "12|40" gives ["12",
        /// "40"]. It returns null when the value is missing or empty, and callers then treat every
        /// node as closed.
        /// </summary>
        public List<string> OpenNodes
        {
            get
            {
                if (!String.IsNullOrEmpty(HttpContext.Current.Request["openNodes"]))
                {
                    return new List<string>(HttpContext.Current.Request["openNodes"].Split('|'));
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Falls back to an empty string so the string comparison in TreeNode.Render never sees
        /// null.
        /// </summary>
        public string SelectedNode 
        {
            get
            {
                return HttpContext.Current.Request["selectedNode"] ?? "";
            }

        }

        /// <summary>
        /// Returns 0 when scrolly is absent. Convert.ToInt32 throws a FormatException for
        /// non-numeric text.
        /// </summary>
        public int ScrollY
        {
            get
            {
                if (!string.IsNullOrEmpty(HttpContext.Current.Request["scrolly"]))
                {
                    return Convert.ToInt32(HttpContext.Current.Request["scrolly"]);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Same parsing as ScrollY, for the scrollx request value.
        /// </summary>
        public int ScrollX
        {
            get
            {
                if (!string.IsNullOrEmpty(HttpContext.Current.Request["scrollx"]))
                {
                    return Convert.ToInt32(HttpContext.Current.Request["scrollx"]);
                }
                else
                {
                    return 0;
                }
            }
        }


        /// <summary>
        /// Top-level folders. If this is null, CreateChildControls adds nothing and only the root
        /// item renders.
        /// </summary>
        public IList<Folder> Nodes
        {
            set
            {
                this.folders = value;
            }
            get
            {
                return this.folders;
            }
        }

        protected override void CreateChildControls()
        {
            if (folders != null)
            {
                foreach (var folder in folders)
                {
                    var node = new TreeNode();
                    node.Folder = folder;
                    node.TreeView = this;
                    // Uses the same open-id rule as TreeNode, so an open top-level node builds its
                    // own subfolder nodes.
                    node.IsClosed = (OpenNodes != null) ? !OpenNodes.Contains(folder.Id.ToString()) : true;
                    Controls.Add(node);
                }
            }

        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<ul id=\"main-tree\" class=\"filetree\">");
            // The root item has id "0" and is always rendered open, with the top-level nodes as
            // its children.
            writer.Write("<li id=\"0\" class=\"preloaded open\"> <span class=\"folder folder-node\">All Folders</span><ul>");
            RenderChildren(writer);
            writer.Write("</ul></li>");
            writer.Write("</ul>");

            
        }

    }
}
