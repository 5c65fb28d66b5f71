using System;
using System.ComponentModel;
using System.Windows.Forms;
using AxSessionTreeLib;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Drag source of the revision tree: dragging a page node carries the page as an <see cref="IImageItem"/>[],
    /// which the tree itself (and the thumbnails) accept as a drop onto a document.
    /// </summary>
    public class DocumentRevisionDragDrop : Component
    {
        private AxSessionTree tree;

        public DocumentRevisionDragDrop()
        {
        }

        public DocumentRevisionDragDrop(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>Whether a page dragged from the tree is being dragged now.</summary>
        public bool IsDragging { get; private set; }

        /// <summary>The session tree whose nodes are dragged.</summary>
        public AxSessionTree Tree
        {
            get { return this.tree; }
            set
            {
                if (this.tree != null)
                    this.tree.ItemDrag -= this.Tree_ItemDrag;
                this.tree = value;
                if (this.tree != null)
                    this.tree.ItemDrag += this.Tree_ItemDrag;
            }
        }

        private void Tree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = e.Item as TreeNode;
            if (node == null || e.Button != MouseButtons.Left)
                return;
            IImageItem image = BPManager.Instance.ItemFinder.FindRevisionItem((string)node.Tag) as IImageItem;
            if (image == null)
                return;
            DataObject data = new DataObject();
            data.SetData(typeof(IImageItem[]), new IImageItem[] { image });
            this.IsDragging = true;
            try
            {
                this.tree.DoDragDrop(data, DragDropEffects.Move);
            }
            finally
            {
                this.IsDragging = false;
            }
        }
    }
}
