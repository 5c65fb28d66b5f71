using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.Collections;
using System.Drawing;
using System.Diagnostics;

namespace Obnevio.UI
{
	/// <summary>
	/// Summary description for <c>MultiLink</c>.
	/// </summary>
	[Serializable()]
	public class MultiLink
	{
		#region Fields (6) 

		/// <summary>
		/// Not serialized, so a deserialized link has no textbox until TextBox is set again. Until
		/// then Text returns the not-available resource string and no change handlers are attached.
		/// </summary>
		[NonSerialized()]
		private TextBox textbox;
		/// <summary>
		/// Cached result of GetRegions. It is rebuilt on the next Regions read whenever
		/// regionsAreDirty is set.
		/// </summary>
		private List<Pair<string, Rectangle>> regions = new List<Pair<string, Rectangle>>();
		private bool regionsAreDirty = true;
		private int startIndex;
		private int length;
		[NonSerialized()]
		private System.EventHandler clickHandler;
		private bool focused;



		#endregion Fields 

		#region Constructors (2) 

		/// <summary>
		/// Assigns through the TextBox property rather than the field so the change handlers get
		/// attached.
		/// </summary>
		public MultiLink(TextBox textbox)
		{

            TextBox = textbox;
		    }



		/// <summary>
		/// The chained constructor runs first, so the handlers are attached before the range is
		/// stored. The fields are written directly, and regionsAreDirty is still true from its
		/// initializer.
		/// </summary>
		public MultiLink(TextBox textbox, int startIndex, int length, EventHandler clickHandler, bool focused) : this(textbox)
		{
			this.startIndex = startIndex;
			this.length = length;
			this.clickHandler = clickHandler;
			this.focused = focused;
		}
		#endregion Constructors 
		#region Properties (5) 

		/// <summary>
		/// Gets or sets the start index of the link.
		/// </summary>
		public int StartIndex
		{
			get
			{
				return this.startIndex;
			}
			set
			{
				if (this.startIndex != value)
				{
					this.startIndex = value;
					this.regionsAreDirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the length of the link.
		/// </summary>
		public int Length
		{
			get
			{
				return this.length;
			}
			set
			{
				if (this.length != value)
				{
					this.length = value;
					this.regionsAreDirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the text of the link.
		/// </summary>
		public string Text
		{
			get
			{
				if (textbox == null)
					return Resource.LinkedTextItem_NA;

				// Substring throws ArgumentOutOfRangeException if StartIndex + Length runs past
				// the end of the textbox text, for example after the text was shortened.
				return textbox.Text.Substring(this.StartIndex, this.Length);
			}
			set
			{
				if (this.textbox != null)
				{
					// Subscribers see the old range, so this.Text in the event args is the old
					// text. StartIndex is restored afterwards, so any move a subscriber makes to
					// it is undone, and Length then follows the new value. A null value throws at
					// value.Length.
					int preservedIndex = this.StartIndex;

					//invoke text changed event
					if (this.TextChanged != null)
						this.TextChanged(this, new MultiLinkTextChangedEventArgs(this.StartIndex, this.Text, value));
					this.StartIndex = preservedIndex;
					this.Length = value.Length;

					this.regionsAreDirty = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the click handler for the link.
		/// </summary>
		public EventHandler ClickHandler
		{
			[DebuggerStepThrough]
			get
			{
				return clickHandler;
			}
			[DebuggerStepThrough]
			set
			{
				clickHandler = value;
			}
		}

		/// <summary>
		/// Gets or sets a flag indicating whether the link is focused.
		/// </summary>
		public bool Focused
		{
			get
			{
				return focused;
			}
			set
			{
				if (focused != value)
				{
					focused = value;
					this.regionsAreDirty = true;
					if (this.FocusChanged != null)
						this.FocusChanged(this, EventArgs.Empty);
				}
			}
		}

        /// <summary>
        /// Gets or sets the textbox that owns this link
        /// </summary>
        public TextBox TextBox
        {
            get
            {
                return this.textbox;
            }
            set
            {
                // Detach from the old textbox before swapping, so it no longer dirties this link.
                // Assigning the same instance does nothing, so handlers are never attached twice.
                if (this.textbox != value)
                {
                    if (this.textbox != null)
                    {
                        this.textbox.TextChanged -= this.Textbox_TextChanged;
                        this.textbox.FontChanged -= this.Textbox_FontChanged;
                        this.textbox.SizeChanged -= this.Textbox_SizeChanged;
                        this.textbox.RightToLeftChanged -= this.Textbox_RightToLeftChanged;
                    }
                    
                    this.textbox = value;

                    if (this.textbox != null)
                    {
                        this.textbox.TextChanged += this.Textbox_TextChanged;
                        this.textbox.FontChanged += this.Textbox_FontChanged;
                        this.textbox.SizeChanged += this.Textbox_SizeChanged;
                        this.textbox.RightToLeftChanged += this.Textbox_RightToLeftChanged;
                    }
                }
            }
        }

		#endregion Properties 
		#region Methods (3) 

		// Private Methods (3) 

		private List<Pair<string, Rectangle>> GetRegions()
		{
            // Shadows the field; the caller in Regions replaces the field with this list. Requires
            // a non-null textbox.
            List<Pair<string, Rectangle>> regions = new List<Pair<string, Rectangle>>();

            // start and end index of our link (added together)
            int endIndex = this.startIndex + this.length;

            // line numbers of the start and end of our link
            int startLine = this.textbox.GetLineFromCharIndex(this.startIndex);
            // endIndex is one past the last link character. For startIndex 5 and length 4,
            // endIndex is 9.
            int endLine = this.textbox.GetLineFromCharIndex(endIndex);

            // = single-line case =
            if (startLine == endLine - 1 &&
                this.textbox.GetFirstCharIndexFromLine(endLine) == endIndex)
            {
                // record the starting position, text, and bounds for the link
                Point p = this.textbox.GetPositionFromCharIndex(this.startIndex);
                string text = this.textbox.Text.Substring(this.startIndex, this.length);
                // First case: the link ends exactly where the next line starts, so the rectangle
                // runs from the link start to the textbox's right edge.
                Rectangle bounds = new Rectangle(p.X, startLine * this.textbox.Font.Height, this.textbox.Width - p.X, this.textbox.Font.Height);

                // add this region
                regions.Add(new Pair<string, Rectangle>(text, bounds));
            }
            // - end of single-line case -

            // = single-line case #2 =
            else if (startLine == endLine)
            {
                try
                {
                    // record the starting position, ending position, text, and bounds for the link
                    Point p = this.textbox.GetPositionFromCharIndex(this.startIndex);
                    Point p2 = this.textbox.GetPositionFromCharIndex(endIndex);
                    string text = this.textbox.Text.Substring(this.startIndex, this.length);
                    Rectangle bounds = new Rectangle(p.X, startLine * this.textbox.Font.Height, p2.X - p.X, this.textbox.Font.Height);

                    // add this region
                    regions.Add(new Pair<string, Rectangle>(text, bounds));
                }
                // for some silly reason they throw an exception if we are out of bounds :(
                catch (ArgumentOutOfRangeException)
                {
                }
            }
            // - end of single-line case #2 -


            // = multiple-line case =
            else
            {
                // get the index of the first character on the last line of the link
                int lastLineIndex = this.textbox.GetFirstCharIndexFromLine(endLine);

                // loop through the relevant lines
                for (int lineNum = startLine; lineNum <= endLine; ++lineNum)
                {
                    // calculate the y-position of the current line for bounding box drawing
                    int lineY = (lineNum * this.textbox.Font.Height);

                    // record values for the first line of a multi-line link
                    if (lineNum == startLine)
                    {
                        // record the starting position, text, and bounds for the link
                        Point startPoint = this.textbox.GetPositionFromCharIndex(this.startIndex);
                        // get the index of the first character of the next line
                        int nextLineIndex = this.textbox.GetFirstCharIndexFromLine(startLine + 1) - 1;
                        // nextLineIndex is the last character of the start line. If startIndex is
                        // 5 and the next line begins at 12, it is 11, and the text covers 5..11 (7
                        // characters).
                        Point endPoint = this.textbox.GetPositionFromCharIndex(nextLineIndex);
                        string text = this.textbox.Text.Substring(this.startIndex, nextLineIndex - this.startIndex + 1);
                        Rectangle bounds = new Rectangle(startPoint.X, lineY, endPoint.X - startPoint.X, this.textbox.Font.Height);

                        // add this region
                        regions.Add(new Pair<string, Rectangle>(text, bounds));
                    }
                    // record values for the last line of a multi-line link
                    else if (lineNum == endLine)
                    {
                        // this check covers the case where the last line is empty,
                        //  in which case we don't want to record these regions
                        if (lastLineIndex != endIndex)
                        {
                            // record the starting position, ending position, text, and bounds for the link
                            Point startPoint = this.textbox.GetPositionFromCharIndex(lastLineIndex);
                            Point endPoint = this.textbox.GetPositionFromCharIndex(endIndex);
                            // The last line's text runs from the line's first character up to, but
                            // not including, endIndex.
                            string text = this.textbox.Text.Substring(lastLineIndex, endIndex - lastLineIndex);
                            Rectangle bounds = new Rectangle(startPoint.X, lineY, endPoint.X - startPoint.X, this.textbox.Font.Height);

                            // add this region
                            regions.Add(new Pair<string, Rectangle>(text, bounds));
                        }
                    }
                    // got to a middle line, record its rectangle
                    else
                    {
                        // record the starting position, text, and bounds for the link
                        int lineStartIndex = this.textbox.GetFirstCharIndexFromLine(lineNum);
                        // lineEndIndex is the line's last character. With lines starting at 20 and
                        // 30 it is 29, and the text covers 20..28.
                        int lineEndIndex = this.textbox.GetFirstCharIndexFromLine(lineNum + 1) - 1;
                        Point startPoint = this.textbox.GetPositionFromCharIndex(lineStartIndex);
                        Point endPoint = this.textbox.GetPositionFromCharIndex(lineEndIndex);
                        string text = this.textbox.Text.Substring(lineStartIndex, lineEndIndex - lineStartIndex);
                        // Width is measured to the left edge of lineEndIndex's character.
                        Rectangle bounds = new Rectangle(startPoint.X, lineY, endPoint.X - startPoint.X, this.textbox.Font.Height);

                        // add this region
                        regions.Add(new Pair<string, Rectangle>(text, bounds));
                    }
                }
            }
            // - end of multiple-line case -

            return regions;
        }

        /// <summary>
        /// Calls GetPositionFromCharIndex with a one character index offset if RightToLeft is true
        /// </summary>
        /// <param name="index">Character index needed to be offset if needed</param>
        private Point GetPositionFromCharIndex(int index)
        {
            if (this.textbox.RightToLeft == RightToLeft.No)
            {
                return this.textbox.GetPositionFromCharIndex(index);
            }

            return this.textbox.GetPositionFromCharIndex(index - 1);
        }

        /// <summary>
        /// Gets a pair of link text and rectangle region. May have more than
        /// one region to account for multi-line links.
        /// </summary>
        public List<Pair<string, Rectangle>> Regions
		{
			get
			{
				if (this.regionsAreDirty)
				{
					// The old list is emptied before being replaced, so a list a caller got from
					// an earlier read becomes empty.
					this.regions.Clear();
					this.regions = GetRegions();
					this.regionsAreDirty = false;
				}
				
				return this.regions;
			}
		}



		/// <summary>
		/// Text, font, size and direction all change wrapping or character positions, so each one
		/// invalidates the cached regions.
		/// </summary>
		private void Textbox_TextChanged(object sender, EventArgs e)
		{
			this.regionsAreDirty = true;
		}

		private void Textbox_FontChanged(object sender, EventArgs e)
		{
			this.regionsAreDirty = true;
		}

		private void Textbox_SizeChanged(object sender, EventArgs e)
		{
			this.regionsAreDirty = true;
		}

		private void Textbox_RightToLeftChanged(object sender, EventArgs e)
		{
			this.regionsAreDirty = true;
		}

        #endregion Methods
        #region Delegates and Events (2) 

        // Events (2) 

        /// <summary>
        /// Raised when the MultiLink gains or loses focus
        /// </summary>
        public event EventHandler FocusChanged;
		
        /// <summary>
        /// Raised when the text changes.
        /// </summary>
        public event EventHandler<MultiLinkTextChangedEventArgs> TextChanged;
        #endregion Delegates and Events 
    }


    #region TextChangedEventArgs
    /// <summary>
    /// Raised when a MultiLink's text changes
    /// </summary>
    public class MultiLinkTextChangedEventArgs : EventArgs
    {
        #region Fields (3) 

        /// <summary>
        /// Index is the link's StartIndex when the change was raised, OldText is the link text
        /// before it, and Text is the value being assigned.
        /// </summary>
        private string text;
        private int index;
        private string oldText;
        #endregion Fields

        #region Constructors (1) 


        /// <summary>
        /// Constructs the object.
        /// </summary>
        /// <param name="insertIndex">The insert index.</param>
        /// <param name="oldText">The old text.</param>
        /// <param name="text">The new text.</param>
        public MultiLinkTextChangedEventArgs(int insertIndex, string oldText, string text)
        {
            this.index = insertIndex;
            this.oldText = oldText;
            this.text = text;
        }



        #endregion Constructors 

        #region Properties (3)

        /// <summary>
        /// Gets the insert index.
        /// </summary>
        public int Index
        {
            [DebuggerStepThrough]
            get { return this.index; }
        }

        /// <summary>
        /// Gets the old text.
        /// </summary>
        public string OldText
        {
            [DebuggerStepThrough]
            get { return this.oldText; }
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        public string Text
        {
            [DebuggerStepThrough]
            get { return this.text; }
        }

        #endregion Properties 
    }
    #endregion TextChangedEventArgs
}
