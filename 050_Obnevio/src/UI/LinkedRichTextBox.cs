/*
 * A read-only RichTextBox that marks spans of its own text as clickable links. Each Link stores a
 * start index and length into the box's text plus an optional click handler, and lazily computes
 * the rectangles its span covers, recomputing after the box's text, font or size change or after
 * its own position or focus changes. Links live in a NoisyList whose add and remove events recolor
 * just that span, while UpdateLinkText resets all formatting and repaints every link. Mouse move
 * and mouse up hit-test those rectangles to switch to a hand cursor and to focus and invoke a
 * link. InsertText and RemoveText move the start of links lying after the edit.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio;
using Obnevio.Collections;

namespace Obnevio.UI
{
	[Serializable]
	public class LinkedRichTextBox : RichTextBox
	{
		#region Nested Types
		/// <summary>
		/// A linked span; it subscribes to the owning box's text, font and size events so its
		/// cached regions are marked stale whenever layout may have moved.
		/// </summary>
		public class Link
		{
			private LinkedRichTextBox textbox;
			private int startIndex;
			private int length;
			private EventHandler clickHandler;
			private bool focused;
			private List<Rectangle> regions = new List<Rectangle>();
			/// <summary>
			/// Starts true so the first read of Regions computes the rectangles.
			/// </summary>
			private bool regionsAreDirty = true;

			public Link(LinkedRichTextBox textbox)
			{
				if (textbox == null)
				{
					throw ER.NewArgumentNullException("textbox");
				}
				this.textbox = textbox;
				this.textbox.TextChanged += new EventHandler(Textbox_TextChanged);
				this.textbox.FontChanged += new EventHandler(Textbox_FontChanged);
				this.textbox.SizeChanged += new EventHandler(Textbox_SizeChanged);
			}

			/// <summary>
			/// No range checks happen here; LinkedRichTextBox.AddLink validates start and length
			/// before constructing.
			/// </summary>
			public Link(LinkedRichTextBox textbox, int startIndex, int length, EventHandler clickHandler, bool focused)
				: this(textbox)
			{
				this.startIndex = startIndex;
				this.length = length;
				this.clickHandler = clickHandler;
				this.focused = focused;
			}

			#region Property Accessors
			public int StartIndex
			{
				get
				{
					return this.startIndex;
				}
				set
				{
					// Only a real change marks the regions stale, so assigning the same value
					// costs no recomputation.
					if (this.startIndex != value)
					{
						this.startIndex = value;
						this.regionsAreDirty = true;
					}
				}
			}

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

			public string Text
			{
				get
				{
					// String.Substring throws if the stored span no longer fits inside the box's
					// current text.
					return textbox.Text.Substring(this.StartIndex, this.Length);
				}
			}

			public EventHandler ClickHandler
			{
				get
				{
					return this.clickHandler;
				}
				set
				{
					this.clickHandler = value;
				}
			}

			public bool Focused
			{
				get
				{
					return this.focused;
				}
				set
				{
					if (this.focused != value)
					{
						this.focused = value;
						this.regionsAreDirty = true;
					}
				}
			}

			public List<Rectangle> Regions
			{
				get
				{
					if (this.regionsAreDirty)
					{
						this.regions.Clear();

						// endIndex is the last linked character; endLine is the line of the
						// character just after the span, which decides the three cases below.
						int endIndex = this.startIndex + this.length - 1;
						int startLine = textbox.GetLineFromCharIndex(this.startIndex);
						int endLine = textbox.GetLineFromCharIndex(endIndex + 1);
						if (startLine == endLine - 1 && textbox.GetFirstCharIndexFromLine(endLine) == endIndex + 1)
						{
							Point startPosition = textbox.GetPositionFromCharIndex(this.startIndex);
							this.regions.Add(new Rectangle(startPosition.X, startLine * textbox.Font.Height, textbox.Width - startPosition.X, textbox.Font.Height));
						}
						else if (startLine == endLine)
						{
							// Same line: width is the X of the character after the span minus the
							// X of the first. Example: start 2 length 3 spans from X(2) to X(5).
							Point start = textbox.GetPositionFromCharIndex(this.startIndex);
							Point end = textbox.GetPositionFromCharIndex(endIndex + 1);
							this.regions.Add(new Rectangle(start.X, startLine * textbox.Font.Height, end.X - start.X, textbox.Font.Height));
						}
						else
						{
							int endLineStartIndex = textbox.GetFirstCharIndexFromLine(endLine);
							// First line runs from the start to the right edge, middle lines take
							// the full width, and the last line runs from 0 to the character after
							// the span.
							for (int line = startLine; line <= endLine; line++)
							{
								// Rows are placed at multiples of Font.Height measured from the
								// control's top.
								int y = line * textbox.Font.Height;
								if (line == startLine)
								{
									Point start = textbox.GetPositionFromCharIndex(this.startIndex);
									this.regions.Add(new Rectangle(start.X, y, textbox.Width - start.X, textbox.Font.Height));
								}
								else if (line == endLine)
								{
									// When the span ends right before endLine begins, nothing of
									// it lies on that line, so no rectangle is added.
									if (endLineStartIndex != endIndex + 1)
									{
										Point end = textbox.GetPositionFromCharIndex(endIndex + 1);
										this.regions.Add(new Rectangle(0, y, end.X, textbox.Font.Height));
									}
								}
								else
								{
									this.regions.Add(new Rectangle(0, y, textbox.Width, textbox.Font.Height));
								}
							}
						}
						this.regionsAreDirty = false;
					}
					return this.regions;
				}
			}
			#endregion

			#region Change Handlers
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
			#endregion
		}
		#endregion

		#region Fields
		private IContainer components;
		private NoisyList<Link> links = new NoisyList<Link>();
		/// <summary>
		/// Starts true to match InitializeComponent, which already attaches the MouseUp and
		/// MouseMove handlers.
		/// </summary>
		private bool showLinks = true;
		/// <summary>
		/// Saved on mouse enter and restored on mouse leave.
		/// </summary>
		private Cursor prevCursor = Cursors.Default;
		#endregion

		#region Constructors
		public LinkedRichTextBox()
		{
			this.InitializeComponent();
			// These list events color a span on add and restore plain formatting on removal.
			this.links.ItemAdded += new NoisyList<Link>.ItemAddedEventHandler(Links_ItemAdded);
			this.links.ItemRemoved += new NoisyList<Link>.ItemRemovedEventHandler(Links_ItemRemoved);
			this.TextChanged += new EventHandler(this.LinkedRichTextBox_TextChanged);
			this.MouseEnter += new EventHandler(this.LinkedRichTextBox_MouseEnter);
			this.MouseLeave += new EventHandler(this.LinkedRichTextBox_MouseLeave);
		}
		#endregion

		#region Public Members
		/// <summary>
		/// Links only the first occurrence. Example: in "see help and help", AddLink("help", ...)
		/// links start 4 length 4.
		/// </summary>
		public bool AddLink(string textToLink, EventHandler clickHandler, bool focused)
		{
			if (string.IsNullOrEmpty(textToLink))
				throw ER.NewArgumentNullException("textToLink");
			if (textToLink.Contains(Environment.NewLine))
				throw ER.NewInvalidOperationException(ER.ST("text_to_link_must_not_contain_newline_characters"));
			if (!this.Text.Contains(textToLink))
				throw ER.NewInvalidOperationException(ER.ST("can_not_link_text_not_found_in_richtextbox", textToLink));

			// Throws on bad input instead of returning false; a successful call returns true.
			return this.AddLink(this.Text.IndexOf(textToLink), textToLink.Length, clickHandler, focused);
		}

		public bool AddLink(int start, int length, EventHandler clickHandler, bool focused)
		{
			if (start < 0)
				throw ER.NewArgumentOutOfRangeException("start", start, "Must be greater than or equal to zero.");
			if (length <= 0)
				throw ER.NewArgumentOutOfRangeException("length", length, "Must be greater than zero.");
			if (start + length > this.Text.Length)
				throw ER.NewInvalidOperationException(ER.ST("start_{0}_and_length_{1}_indexes_go_out_of_bounds_of_the_text_{2}.", start, length, this.Text.Length));

			// Adding raises ItemAdded, which colors the span at once when links are shown.
			links.Add(new Link(this, start, length, clickHandler, focused));
			return true;
		}

		/// <summary>
		/// Resolves to the first occurrence, so if that occurrence is not the linked one the result
		/// is false.
		/// </summary>
		public bool RemoveLink(string linkedText)
		{
			if (!this.Text.Contains(linkedText))
				throw ER.NewInvalidOperationException(ER.ST("cannot_remove_text_text_not_found_in_richtextbox", linkedText, this.Text));
			return RemoveLink(this.Text.IndexOf(linkedText), linkedText.Length);
		}

		public bool RemoveLink(int start, int length)
		{
			// Needs an exact start and length match.
			Link link = this[start, length];
			if (link != null)
				return links.Remove(link);
			else
				return false;
		}

		public void InsertText(int start, string text)
		{
			List<Link> prevLinks = new List<Link>(this.links);
			// Assigning Text replaces the whole content and its formatting, so UpdateLinkText
			// reapplies link colors afterwards.
			this.Text = this.Text.Insert(start, text);
			foreach (Link link in prevLinks)
			{
				// Links starting at or after the insertion point move right; a link starting
				// before it keeps its start and length. Example: InsertText(3, "ab") moves a link
				// at 5 to 7.
				if (link.StartIndex >= start)
				{
					link.StartIndex += text.Length;
				}
			}
			this.UpdateLinkText();
		}

		public void RemoveText(string text)
		{
			if (!this.Text.Contains(text))
				throw ER.NewInvalidOperationException(ER.ST("cannot_remove_text_text_not_found_in_richtextbox", text, this.Text));

			this.RemoveText(this.Text.IndexOf(text), text.Length);
		}

		public void RemoveText(int start, int length)
		{
			List<Link> prevLinks = new List<Link>(this.links);
			this.Text = this.Text.Remove(start, length);
			foreach (Link link in prevLinks)
			{
				// Only links starting at or beyond the end of the removed range move left.
				// Example: removing (2,3) moves a link at 6 to 3, while a link at 4 stays.
				if (link.StartIndex >= start + length)
				{
					link.StartIndex -= length;
				}
			}
			this.UpdateLinkText();
		}

		public void ReplaceLinkedText(string oldText, string newText)
		{
			if (!this.Text.Contains(oldText))
				throw ER.NewInvalidOperationException(ER.ST("cannot_remove_text_text_not_found_in_richtextbox", oldText, this.Text));

			this.ReplaceLinkedText(this.Text.IndexOf(oldText), oldText.Length, newText);
		}

		public void ReplaceLinkedText(int start, int oldLength, string newText)
		{
			Link linkToReplace = this[start, oldLength];
			if (linkToReplace == null)
				throw ER.NewArgumentOutOfRangeException("start", start, "No link exists with this start and length.");
			// Order matters: the link is removed while its indexes still match the text, so its
			// plain formatting is restored, then the text is swapped and a link with the same
			// handler and focus state is added. Example: a link at 10 length 4 replaced by
			// "Settings" becomes start 10 length 8.
			this.RemoveLink(start, oldLength);
			this.RemoveText(start, oldLength);
			this.InsertText(start, newText);
			this.AddLink(start, newText.Length, linkToReplace.ClickHandler, linkToReplace.Focused);
		}
		#endregion

		#region Property Accessors
		public Link this[int start, int length]
		{
			get
			{
				Link retVal = null;
				// Scans every link, so with duplicates the last match wins; null when none match.
				foreach (Link link in this.links)
				{
					if (link.StartIndex == start && link.Length == length)
					{
						retVal = link;
					}
				}
				return retVal;
			}
		}
		
		public Link this[string linkedText]
		{
			get
			{
				if (this.Text.Contains(linkedText))
				{
					// Uses the first occurrence of the text, like the other string overloads.
					return this[this.Text.IndexOf(linkedText), linkedText.Length];
				}
				else
				{
					return null;
				}
			}
		}
		
		public bool ShowLinks
		{
			get
			{
				return this.showLinks;
			}
			set
			{
				if (this.showLinks != value)
				{
					this.showLinks = value;
					// Attaching or detaching the mouse handlers makes hover and click work only
					// while links are shown.
					if (this.showLinks)
					{
						this.MouseMove += new MouseEventHandler(LinkedRichTextBox_MouseMove);
						this.MouseUp += new MouseEventHandler(this.LinkedRichTextBox_MouseUp);
					}
					else
					{
						this.MouseMove -= new MouseEventHandler(LinkedRichTextBox_MouseMove);
						this.MouseUp -= new MouseEventHandler(this.LinkedRichTextBox_MouseUp);
					}
					this.UpdateLinkText();
				}
			}
		}
		
		public int SelectedLinkIndex
		{
			get
			{
				// Returns the first focused link, or -1 if none is focused.
				for (int i = 0; i < this.links.Count; i++)
				{
					if (this.links[i].Focused)
					{
						return i;
					}
				}
				return -1;
			}
			set
			{
				for (int i = 0; i < this.links.Count; i++)
				{
					// Focuses only the link at value; an out-of-range value such as -1 unfocuses
					// every link.
					this.links[i].Focused = (i == value);
				}
				this.UpdateLinkText();
			}
		}
		
		public NoisyList<Link> Links
		{
			get
			{
				return this.links;
			}
		}
		#endregion

		#region Private Helpers
		private void UpdateLinkText()
		{
			// Resets all text to the box's color and font before recoloring, so with ShowLinks
			// false the text ends up plain.
			this.SelectAll();
			this.SelectionColor = this.ForeColor;
			this.SelectionFont = this.Font;
			if (this.ShowLinks)
			{
				foreach (Link link in this.links)
				{
					this.SetTextAsLinked(link.StartIndex, link.Length, link.Focused, true);
				}
			}
		}

		private void SetTextAsLinked(int start, int length, bool focused, bool showLinked)
		{
			if (showLinked)
			{
				this.Select(start, length);
				// Every link gets the same fixed color; focused ones are also underlined, then the
				// selection is collapsed to the start.
				this.SelectionColor = 	 ColorTranslator.FromHtml("#0069BA");
				if (focused)
				{
					this.SelectionFont = new Font(this.Font, FontStyle.Underline);
				}
				this.Select(0, 0);
			}
			else
			{
				this.Select(start, length);
				this.SelectionColor = this.ForeColor;
				this.SelectionFont = this.Font;
				this.Select(0, 0);
			}
		}

		private void Links_ItemAdded(object sender, NoisyList<Link>.ItemAddedEventArgs e)
		{
			if (this.ShowLinks)
			{
				this.SetTextAsLinked(e.Item.StartIndex, e.Item.Length, e.Item.Focused, true);
			}
		}

		private void Links_ItemRemoved(object sender, NoisyList<Link>.ItemRemovedEventArgs e)
		{
			// Runs whether or not links are shown, restoring plain formatting over the removed
			// span.
			this.SetTextAsLinked(e.Item.StartIndex, e.Item.Length, e.Item.Focused, false);
		}

		public void AdvanceLinkSelection(bool forward)
		{
			if (this.links.Count == 0)
			{
				return;
			}
			int toSelect = this.SelectedLinkIndex + (forward ? 1 : -1);
			// Wraps around. Example with 3 links: focused 0 moving backward gives (-1+3)%3 = 2;
			// none focused moving forward gives 0.
			toSelect = (toSelect + this.links.Count) % this.links.Count;
			this.SelectedLinkIndex = toSelect;
		}

		public void ClickLink(Link link)
		{
			if (link.ClickHandler != null)
			{
				link.ClickHandler(this, EventArgs.Empty);
			}
		}

		private void LinkedRichTextBox_TextChanged(object sender, EventArgs e)
		{
			// Raises the minimum height to the preferred height at the current width, so the box
			// grows to fit its content.
			Size prefSize = this.GetPreferredSize(new Size(this.Width, int.MaxValue));
			this.MinimumSize = new Size(this.Width, prefSize.Height);
		}

		private void LinkedRichTextBox_MouseUp(object sender, MouseEventArgs e)
		{
			Link clickedLink = null;
			foreach (Link link in this.links)
			{
				// Only links with a handler are hit-tested; the first such link in list order
				// containing the point wins.
				if (link.ClickHandler != null)
				{
					foreach (Rectangle region in link.Regions)
					{
						if (region.Contains(e.Location))
						{
							clickedLink = link;
							break;
						}
					}
				}
				if (clickedLink != null)
				{
					break;
				}
			}
			if (clickedLink != null)
			{
				// Focusing first repaints the underline before the handler runs.
				this.SelectedLinkIndex = this.links.IndexOf(clickedLink);
				this.ClickLink(clickedLink);
			}
		}

		private void LinkedRichTextBox_MouseEnter(object sender, EventArgs e)
		{
			prevCursor = Cursor.Current;
			this.Cursor = Cursors.Arrow;
			Cursor.Current = Cursors.Arrow;
		}

		private void LinkedRichTextBox_MouseLeave(object sender, EventArgs e)
		{
			Cursor.Current = this.prevCursor;
		}

		private void LinkedRichTextBox_MouseMove(object sender, MouseEventArgs e)
		{
			bool hasStartedLink = false;
			// Every link is scanned on each move; hovering any clickable region gives the hand
			// cursor.
			foreach (Link link in this.links)
			{
				if (link.ClickHandler != null)
				{
					foreach (Rectangle region in link.Regions)
					{
						if (region.Contains(e.Location))
						{
							hasStartedLink = true;
							break;
						}
					}
				}
			}
			this.Cursor = hasStartedLink ? Cursors.Hand : Cursors.Arrow;
			Cursor.Current = this.Cursor;
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
				this.components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Read-only, control-colored and vertically scrollable, with the mouse handlers attached
		/// to match ShowLinks starting true.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Cursor = Cursors.Arrow;
			this.ReadOnly = true;
			this.ScrollBars = RichTextBoxScrollBars.Vertical;
			this.MouseUp += new MouseEventHandler(this.LinkedRichTextBox_MouseUp);
			this.MouseMove += new MouseEventHandler(LinkedRichTextBox_MouseMove);
			this.ResumeLayout(false);
		}
	}
}
