using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Obnevio.Collections;
namespace Obnevio.Project
{
	/// <summary>
	/// This is an undo action 
	/// </summary>
	public struct UndoAction
	{
		/// <summary>
		/// Both fields are null, so ToString renders this as ": ".
		/// </summary>
		public static UndoAction Empty = new UndoAction(null, null);
		public object Operation;
		public object Data;
		public UndoAction(object operation, object data)
		{
			this.Operation = operation;
			this.Data = data;
		}

		public override string ToString()
		{
            string op = string.Empty;
            string data = string.Empty;
            if (this.Operation != null)
                op = this.Operation.ToString();
            if (this.Data != null)
                data = this.Data.ToString();

			return op
				+ ": " + data;
		}
	}

    /// <summary>
    /// One undoable step made of several actions; being a stack, it enumerates the last-pushed
    /// action first.
    /// </summary>
    public class UndoTransaction : Stack<UndoAction>
    {
        string name;

        public UndoTransaction()
        {
        }

        public UndoTransaction(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public override string ToString()
        {
            StringBuilder buffer = new StringBuilder();
            foreach (UndoAction undoAction in this)
            {
                if (undoAction.Operation != null)
                    buffer.Append(undoAction.Operation.ToString() + ", ");
            }

            // Trims the trailing ", " after the last operation; pushing A then B gives "B, A".
            if (buffer.Length > 2)
                buffer.Remove(buffer.Length - 2, 2);

            return buffer.ToString();

        }
    }

	public class UndoStack : NoisyStack<UndoTransaction>
	{
        /// <summary>
        /// Null or empty transactions are dropped; because this hides rather than overrides, a push
        /// through a NoisyStack reference skips the check.
        /// </summary>
        public new void Push(UndoTransaction item)
        {
            if (item != null && item.Count > 0)
                base.Push(item);
        }
	}

    public class UndoMenuItem : ToolStripMenuItem
    {
        public UndoMenuItem(string name)
            : base(name)
        {
            this.Padding = Padding.Empty;
        }

        /// <summary>
        /// The selection state is kept on the parent by remembering the selected index 
        /// on its tag.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                if (Parent != null && Parent.Tag is int)
                    return (int)Parent.Tag;
                // -2 means no parent or no stored index; it sits below Index's -1, so an
                // unparented item never counts as selected.
                return -2;
            }
            set
            {
                // Assumes Parent is set; siblings are invalidated because their Selected state
                // depends on this shared index.
                if (SelectedIndex != value)
                {
                    Parent.Tag = value;
                    foreach (ToolStripItem sibling in Parent.Items)
                        sibling.Invalidate();
                }
            }
        }

        //on mouse enter, change the index on the parent
        protected override void OnMouseEnter( EventArgs e )
        {
            base.OnMouseEnter(e);
            SelectedIndex = Index;
        }

        /// <summary>
        /// This wezzy little routine lets us figure out what our index is, via the 
        /// parent control
        /// </summary>
        private int Index
        {
            get
            {
                if (Parent != null)
                    return this.Parent.Items.IndexOf(this);
                return -1;
            }
        }

        /// <summary>
        /// Selected is a property that is maintained by the base class.  We need to 
        /// override it and add in the notion of also being enabled in order to be 
        /// selected.
        /// </summary>
        public override bool Selected
        {
            get
            {
                // Selection covers every item at or above the hovered one, so hovering index 2
                // selects items 0, 1 and 2.
                return Index <= SelectedIndex && Enabled;
            }
        }

        /// <summary>
        /// Hides the base Enabled property and forwards to it.
        /// </summary>
        public new bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }

    }

}
