/*
 * An image viewer that can also show a list of instructions. Given instructions, it hides its
 * image control and paints each description, with an optional image, as a vertically centered
 * stack. AddInstructions replaces the list, and UpdateInstructionBounds computes one Bounds per
 * instruction, again on every resize. OnPaint draws from those bounds, and a double-click
 * hit-tests them to raise InstructionClicked with a command id. Viewing an image clears the
 * instructions and shows the image control again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel.Design;


using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;

using Obnevio.QuickFields.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Configuration;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Configuration;
using Obnevio.UI;
using Obnevio.QuickFields.Configuration;
using Obnevio.UI.Viewer;
using Obnevio.Project.Script;

namespace Obnevio.QuickFields.UI.Display
{
	public class InstructionsViewer : Obnevio.BatchProcessor.Viewers.ImageViewer
	{
		#region Variables
		/// <summary>
		/// Widest instruction image. Every description is shifted by this value plus imageTextGap,
		/// so all text starts in the same column.
		/// </summary>
		private int maxImageWidth = 0;
		private List<Instruction> instructions = new List<Instruction>();
		/// <summary>
		/// Keyed by instance, so an instruction passed twice shares one entry.
		/// </summary>
		private Dictionary<Instruction, Bounds> instructionBounds = new Dictionary<Instruction, Bounds>();
		private int imageTextGap = 6;
		private int instructionGap = 18;
		private System.ComponentModel.IContainer components;
		#endregion

		#region Constructor
		public InstructionsViewer()
		{
			InitializeComponent();

			// The control never takes focus. ResizeRedraw repaints it whenever its size changes.
			SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);
			SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
			TabStop = false;
		}
		#endregion

		#region Events
		public event EventHandler<EventArgs<string>> InstructionClicked;
		#endregion

		#region Methods
		/// <summary>
		/// Replaces the current list rather than adding to it. The image control stays visible only
		/// when the new list is empty.
		/// </summary>
		public void AddInstructions(Instruction[] instructions)
		{
			this.instructions.Clear();
			instructionBounds.Clear();
			maxImageWidth = 0;
			this.instructions.AddRange(instructions);

			UpdateInstructionBounds();
			ImageControl.Visible = (this.instructions.Count == 0);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Wraps words, centers vertically and prints '&amp;' literally. Right-to-left mode adds
		/// right alignment and right-to-left reading.
		/// </summary>
		private TextFormatFlags Flags
		{
			get
			{
				TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak;
				if (this.RightToLeft == RightToLeft.Yes)
					flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;

				return flags;
			}
		}

		private bool InstructionHasImage
		{
			get
			{
				foreach (Instruction instruction in instructions)
					if (instruction.Image != null)
						return true;
				return false;
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// The column is two thirds of Width, centered, and text wraps within the column minus the
		/// image width and gap. Each row is as tall as the taller of its text and image, and rows
		/// are stacked 18 px apart and centered vertically. For example, Width 600 gives a column
		/// 400 wide at X 100. Rows of height 40 and 32 total 90, so in a 300 px control they start
		/// at y 105 and y 163. Any exception is swallowed, leaving the previous bounds.
		/// </summary>
		private void UpdateInstructionBounds()
		{
			try
			{
				int width = Width * 2 / 3;

				maxImageWidth = 0;
				foreach (Instruction instruction in instructions)
				{
					if (instruction.Image != null)
						maxImageWidth = Math.Max(instruction.Image.Width, maxImageWidth);

					if (!instructionBounds.ContainsKey(instruction))
						instructionBounds.Add(instruction, new Bounds());
					else
						instructionBounds[instruction].Clear();
				}

				int available_width = width - ((maxImageWidth > 0) ? maxImageWidth + imageTextGap : 0);				
				foreach (Instruction instruction in instructions)
				{
					Size textSize = TextRenderer.MeasureText(instruction.Description, Font, new Size(available_width, int.MaxValue), Flags);
					instructionBounds[instruction].X = ((Width - width) / 2);
					instructionBounds[instruction].Width = width;
					instructionBounds[instruction].Height = Math.Max(textSize.Height, (instruction.Image != null) ? instruction.Image.Height : 0);
				}

				int totalHeight = 0;
				for (int i = 0; i < instructions.Count; i++)
				{
					if (i > 0)
						totalHeight += instructionGap;
					totalHeight += instructionBounds[instructions[i]].Height;
				}

				int y = (Height - totalHeight) / 2;
				for (int i = 0; i < instructions.Count; i++)
				{
					if (i > 0)
						y += instructionGap;
					Instruction instruction = instructions[i];
					instructionBounds[instruction].Y = y;
					y += instructionBounds[instruction].Height;
				}

				Invalidate();
			}
			catch
			{
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			try
			{
				UpdateInstructionBounds();
			}
			catch
			{
			}
		}

		protected override void OnRightToLeftChanged(EventArgs e)
		{
			base.OnRightToLeftChanged(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (instructions.Count > 0)
			{
				bool isRightToLeft = (this.RightToLeft == RightToLeft.Yes);
				foreach (KeyValuePair<Instruction, Bounds> kvp in instructionBounds)
				{
					Instruction instruction = kvp.Key;
					Bounds instructionBounds = kvp.Value;

					// In left-to-right mode the text starts after the image column. In
					// right-to-left mode it starts at X and the image is placed at the right edge.
					// The text width is reduced by the image column even for rows without an
					// image.
					Rectangle textBounds = new Rectangle(
						(isRightToLeft) ? instructionBounds.X : instructionBounds.X + imageTextGap + maxImageWidth,
						instructionBounds.Y,
						instructionBounds.Width - maxImageWidth - imageTextGap,
						instructionBounds.Height);
					TextRenderer.DrawText(e.Graphics, instruction.Description, Font, textBounds, SystemColors.ControlText, Flags);

					if (instruction.Image != null)
					{
						int xGap = 0;
						int x = (isRightToLeft) ? instructionBounds.X + (instructionBounds.Width - instruction.Image.Width - xGap) : instructionBounds.X + xGap;
						Rectangle imageBounds = new Rectangle(x, instructionBounds.Y, instruction.Image.Width, instruction.Image.Height);
						e.Graphics.DrawImage(instruction.Image, imageBounds);
					}
				}
			}
			else
				base.OnPaint(e);
		}
		#endregion

		#region ImageViewer overrides
		/// <summary>
		/// Clearing the instructions makes OnPaint fall back to the base image painting.
		/// </summary>
		protected override void OnBeforeViewImage(string imageFile, ImageViewerDisplayOptions options)
		{
			instructions.Clear();
			ImageControl.Visible = true;
			base.OnBeforeViewImage(imageFile, options);
		}
		#endregion

		#region Handlers
		/// <summary>
		/// With one instruction, a double-click anywhere raises its command. With several, the
		/// first entry whose Rectangle contains the click wins. No event is raised when nothing is
		/// hit or the command id is empty.
		/// </summary>
		private void HandleInstructionsDoubleClick(object sender, MouseEventArgs e)
		{
			try
			{
				if (InstructionClicked != null)
				{
					string command =null;
					if (instructions.Count == 1)
					{
						command = instructions[0].CommandId;
					}
					else if (instructions.Count > 1)
					{
						foreach (KeyValuePair<Instruction, Bounds> kvp in instructionBounds)
						{
							if (kvp.Value.Rectangle.Contains(e.Location))
							{
								command = kvp.Key.CommandId;
								break;
							}
						}
					}

					if (!String.IsNullOrEmpty(command))
						InstructionClicked(this, new EventArgs<string>(command));
				}
			}
			catch (Exception ex)
			{
				BaseProject.ShowErrorMessage(ex);
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// The images of the instructions are disposed and set to null here, so this viewer takes
		/// ownership of images passed to AddInstructions.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				if (instructions != null)
				{
					foreach (Instruction instruction in instructions)
					{
						if (instruction.Image != null)
							instruction.Image.Dispose();
						instruction.Image = null;
					}
					instructions.Clear();
					instructionBounds.Clear();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code

		/* Commenting out lines of the WFD generated code here or there may result in
		 * errors in the InitializeComponent method due to missing delegates.  You could
		 * use the Replace method to remove anything you've changed before recompiling. */
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(InstructionsViewer));
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Window;
			this.Name = "InstructionsViewer";
			this.MouseDoubleClick += new MouseEventHandler(HandleInstructionsDoubleClick);
			this.ResumeLayout(false);
		}
		#endregion
	}

}
