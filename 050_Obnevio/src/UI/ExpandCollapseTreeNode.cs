/*
 * Builds a tree node with an expanded and a collapsed image. The constructor turns both icons into
 * 16x16 bitmaps and adds the collapsed one to the tree view's ImageList under its key if that key
 * is absent. It then points all three of the node's image keys at the collapsed key.
 */
using System.Drawing;
using System.Windows.Forms;

using Obnevio.ComponentModel;

namespace Obnevio.UI
{
    public class ExpandCollapseTreeNode : TreeNode, IExpandCollapseImage
    {
        string expandedImageKey;
        string collapsedImageKey;
        Image expandedImage;
        Image collapsedImage;

        /// <summary>
        /// Every node built through this overload uses the same two keys, so the first node's
        /// collapsed image is the one stored in the list and later nodes reuse it.
        /// </summary>
        public ExpandCollapseTreeNode(TreeView treeView, string name, Icon expandedIcon, Icon collapsedIcon)
            : this(treeView, name, "ExpandedImage", expandedIcon, "CollapsedImage", collapsedIcon) { }

        public ExpandCollapseTreeNode(TreeView treeView, string name, 
            string expandedImageKey, Icon expandedIcon,
            string collapsedImageKey, Icon collapsedIcon)
            : base (name)
        {
            this.expandedImageKey = expandedImageKey;
            this.collapsedImageKey = collapsedImageKey;
            // The resized icon is disposed right away, and the bitmap made from it is kept in the
            // field.
            using(Icon tmpExpandedIcon = new Icon (expandedIcon, new Size (16, 16)))
            {
                this.expandedImage = tmpExpandedIcon.ToBitmap ();
            }
            using (Icon tmpCollapsedIcon = new Icon(collapsedIcon, new Size(16, 16)))
            {
                this.collapsedImage = tmpCollapsedIcon.ToBitmap();
            }

            // The tree view must already have an ImageList. The key check stops the same key from
            // being added twice.
            if (!treeView.ImageList.Images.ContainsKey(this.CollapsedImageKey))
            {
                treeView.ImageList.Images.Add(this.CollapsedImageKey, this.CollapsedImage);
            }

            this.ImageKey = this.CollapsedImageKey;
            this.StateImageKey = this.CollapsedImageKey;
            this.SelectedImageKey = this.CollapsedImageKey;
        }

        public string ExpandedImageKey
        {
            get { return this.expandedImageKey; }
        }

        public Image ExpandedImage
        {
            get { return this.expandedImage; }
        }

        public string CollapsedImageKey
        {
            get { return this.collapsedImageKey; }
        }

        public Image CollapsedImage
        {
            get { return this.collapsedImage; }
        }
    }
}
