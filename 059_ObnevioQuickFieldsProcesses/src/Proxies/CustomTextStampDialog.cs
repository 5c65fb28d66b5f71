/*
 * Lets the user set up a custom text stamp (token-aware text, color, font, border width, padding
 * and rotation) and previews it on the current sample image. Each edit handler calls
 * RedrawPreview, which only raises a pending flag; the Application.Idle handler then clears the
 * flag and calls RedrawPreviewNow. That method builds a CustomStampInfo through GetInfo, renders
 * it and replaces the viewer's annotations with it. Redraws stay disabled until OnLoad has created
 * the annotation facade. Callers read the result through GetInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
	using Obnevio.BatchProcessor;
	using Obnevio.BatchProcessor.ComponentModel;
	using Obnevio.BatchProcessor.ComponentModel.Annotations;
	using Obnevio.BatchProcessor.ComponentModel.Design;
	using Obnevio.BatchProcessor.UI;
	using Obnevio.Collections;
	using Obnevio.Project;
	using Obnevio.UI;
	using static Obnevio.UI.ControlWithTokens;

	/// <summary>
	/// Dialog that lets you create a new custom stamp.
	/// </summary>
	[Obnevio.ComponentModel.HelpTopic(Keyword = "Fixed Annotation")]
	public partial class CustomTextStampDialog : Form
	{
		/// <summary>
		/// Backing field for Provider; HandleResolveTokens reads it to look up extra token
		/// services.
		/// </summary>
		private IServiceProvider provider;
		/// <summary>
		/// Null until OnLoad; Dispose removes its annotations when it exists.
		/// </summary>
		private ImageViewerAnnotationFacade annotationFacade;
		private Font font;
		/// <summary>
		/// Preset palette that fills the color combo; FindColor searches it to name colors.
		/// </summary>
		private List<Display<Color>> colors = new List<Display<Color>>();
		/// <summary>
		/// False until OnLoad, so edits made while constructing do not queue a preview.
		/// </summary>
		private bool canRedrawPreview;
		/// <summary>
		/// Pending redraw request; Application_Idle consumes it.
		/// </summary>
		private bool shouldRedrawPreview;

		/// <summary>
		/// Creates a new CustomTextStampDialog.
		/// </summary>
		public CustomTextStampDialog()
		{
			this.InitializeComponent();
			this.uxStampText.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(this.HandleResolveTokens);
			// Dispose unsubscribes this handler.
			Application.Idle += new EventHandler(this.Application_Idle);

			// The presets must be built before Colors is read on the next line.
			this.InitializeColors();
			this.uxColor.Colors.AddRange(this.Colors);
			this.uxColor.AddMoreItemChoice(Resources.StampColorMoreOptions);
			// Index 0 is the first preset, black.
			this.uxColor.SelectedIndex = 0;
			this.uxColor.ResolveColorName += new EventHandler<RequestEventArgs<string, Color>>(this.HandleResolveColorName);

			this.SelectedFont = SystemFonts.DefaultFont;

			// initialize rotation list
			this.uxRotation.DataSource = Enum.GetValues(typeof(Interop.BPINTERFACES10Lib.BPRotation));

			// Dispose makes the matching UnregisterControl call.
			DordaRio.RegisterControl(this);
		}

		/// <summary>
		/// Creates a new CustomTextStampDialog with the given stamp information.
		/// </summary>
		/// <param name="info">The information to initialize this dialog with.</param>
		public CustomTextStampDialog(CustomStampInfo info)
			: this()
		{
			// A null info leaves the defaults from the parameterless constructor. Redraws are
			// still disabled here, so the ValueChanged handlers queue nothing.
			if (info != null)
			{
				this.uxStampText.Text = info.StampText;
				this.SelectedColor = info.Color;
				this.SelectedFont = info.Font == null ? null : (Font)info.Font.Clone();
				// NumericUpDown throws ArgumentOutOfRangeException for values outside 0 to 999.
				this.uxBorderWidth.Value = info.BorderWidth;
				this.uxHorizontalPadding.Value = info.HorizontalPadding;
				this.uxVerticalPadding.Value = info.VerticalPadding;
				this.uxRotation.SelectedItem = info.Rotation;
			}
		}

		/// <summary>
		/// Gets the colors that the user can choose from in this dialog.
		/// </summary>
		[Browsable(false)]
		public IEnumerable<Color> Colors
		{
			get
			{
				// Lazy iterator, so it yields the list's contents at the time it is enumerated.
				foreach (Display<Color> color in this.colors)
				{
					yield return color.Value;
				}
			}
		}

		/// <summary>
		/// Gets the custom stamp information from this dialog.
		/// </summary>
		/// <returns>The stamp information.</returns>
		public CustomStampInfo GetInfo()
		{
			// Font is the dialog's own instance, not a copy. The Rotation cast needs an item to be
			// selected in uxRotation.
			return new CustomStampInfo()
			{
				StampText = this.uxStampText.Text,
				Color = this.SelectedColor,
				Font = this.font,
				BorderWidth = (int)this.uxBorderWidth.Value,
				HorizontalPadding = (int)this.uxHorizontalPadding.Value,
				VerticalPadding = (int)this.uxVerticalPadding.Value,
				Rotation = (Interop.BPINTERFACES10Lib.BPRotation)this.uxRotation.SelectedItem
			};
		}

		/// <summary>
		/// The OnLoad method.
		/// </summary>
		/// <param name="e">The EventArgs.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The facade and image file must be in place before redraws are enabled. RedrawPreview
			// then only queues the first render for the next idle pass.
			this.uxImageViewer.ZoomFit(ImageZoomFit.ActualSize);
			this.annotationFacade = new ImageViewerAnnotationFacade();
			this.annotationFacade.InitializeControl(this.uxImageViewer);
			this.uxImageViewer.Filename = BPManager.Instance.CurrentItemDesigner.CurrentSampleImage.ImageFile;
			this.canRedrawPreview = true;
			this.RedrawPreview();
		}

		private void HandleSelectFont(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				using (FontDialog fontDialog = new FontDialog())
				{
					// The current font seeds the dialog.
					fontDialog.Font = this.SelectedFont;
					if (fontDialog.ShowDialog(this) == DialogResult.OK)
					{
						if (!this.SelectedFont.Equals(fontDialog.Font) || this.SelectedColor != fontDialog.Color)
						{
							// Redraws are held off while the font is swapped, then one redraw is
							// requested. Any exception from the dialog is swallowed.
							this.canRedrawPreview = false;

							this.SelectedFont = fontDialog.Font;

							this.canRedrawPreview = true;
							this.RedrawPreview();
						}
					}
				}
			}
			catch
			{
			}
		}

		private void HandleChangeFormatting(object sender, EventArgs e)
		{
			this.RedrawPreview();
		}

		private void HandleChangeText(object sender, EventArgs e)
		{
			this.RedrawPreview();
		}

		private void HandleChangeColor(object sender, EventArgs e)
		{
			this.RedrawPreview();
		}

		/// <summary>
		/// Only sets a flag, so several quick changes (for example, typing a few characters) merge
		/// into one render on the next idle pass.
		/// </summary>
		private void RedrawPreview()
		{
			if (this.canRedrawPreview)
			{
				this.shouldRedrawPreview = true;
			}
		}

		private void Application_Idle(object sender, EventArgs e)
		{
			if (this.canRedrawPreview && this.shouldRedrawPreview)
			{
				// The flag is cleared before drawing, so a change made during the draw queues
				// another pass.
				this.shouldRedrawPreview = false;
				this.RedrawPreviewNow();
			}
		}

		private void RedrawPreviewNow()
		{
			try
			{
				CustomStampInfo info = this.GetInfo();

				// The stamp is rendered at the sample image's horizontal resolution. A 300 dpi
				// sample gives a 300 dpi stamp image.
				int dpi = (int)BPManager.Instance.CurrentItemDesigner.CurrentSampleImage.Image.HorizontalResolution;
				Image stampImage = info.GetImage(dpi);

				// Clearing all annotations keeps at most one preview stamp. If GetImage returns
				// null, the preview stays empty.
				this.annotationFacade.RemoveAllAnnotations();

				if (stampImage != null)
				{
					StampAnnotation annotation = new StampAnnotation();
					annotation.IsVisible = true;
					annotation.Opacity = 100;
					annotation.FillColor = info.Color;
					annotation.Rotation = info.Rotation;

					// Only 0 and 180 keep the image size; any other rotation swaps width and
					// height. For example, a 200x50 stamp becomes a 50x200 rectangle.
					if ((info.Rotation == Interop.BPINTERFACES10Lib.BPRotation.BPRotate0)
						|| (info.Rotation == Interop.BPINTERFACES10Lib.BPRotation.BPRotate180))
					{
						annotation.Rectangle = new Rectangle(this.StampLocation, stampImage.Size);
					}
					else
					{
						annotation.Rectangle = new Rectangle(this.StampLocation, new Size(stampImage.Size.Height, stampImage.Size.Width));
					}

					annotation.Data = CustomStampInfo.GetData(stampImage);
					this.annotationFacade.SynchronizeAnnotation(annotation);
				}
			}
			catch
			{
			}
		}

		private Color SelectedColor
		{
			get
			{
				// The combo's extra "more" entry is a string, not a Color, and maps to
				// SystemColors.Window.
				return this.uxColor.SelectedItem is String ? SystemColors.Window : (Color)this.uxColor.SelectedItem;
			}
			set
			{
				// Matches on ToArgb, so alpha counts. A color not found is added, and the
				// second-to-last item is selected.
				int index = this.uxColor.Colors.FindIndex(delegate(Color color) { return (color.ToArgb() == value.ToArgb()); });

				if (index == -1)
				{
					this.uxColor.Colors.Add(value);
					index = this.uxColor.Items.Count - 2;
				}

				this.uxColor.SelectedIndex = index;
			}
		}

		/// <summary>
		/// Assigning the same instance does nothing. A null font clears the field but leaves the
		/// link labels unchanged.
		/// </summary>
		private Font SelectedFont
		{
			get
			{
				return this.font;
			}
			set
			{
				if (this.font != value)
				{
					// System fonts are shared and must not be disposed, but any other font held
					// here is owned by this dialog. A font passed in through CustomStampInfo is
					// copied first, so only the dialog's copy is disposed when it is replaced.
					if (this.font != null && !this.font.IsSystemFont)
					{
						this.font.Dispose();
					}

					this.font = value;

					if (this.font != null)
					{
						this.uxChangeFont.Text = this.font.Name;
						this.uxChangeFont2.Text = GetFontDetails(this.font);
					}
				}
			}
		}

		private void InitializeColors()
		{
			if (this.colors == null)
			{
				this.colors = new List<Display<Color>>();
			}

			this.colors.Clear();
			// Their order fixes the combo indexes and FindColor's results.
			this.colors.Add(new Display<Color>(Color.FromArgb(0, 0, 0), Resources.Color_Black));
			this.colors.Add(new Display<Color>(Color.FromArgb(255, 0, 0), Resources.Color_Red));
			this.colors.Add(new Display<Color>(Color.FromArgb(0, 192, 0), Resources.Color_Green));
			this.colors.Add(new Display<Color>(Color.FromArgb(0, 0, 255), Resources.Color_Blue));
			this.colors.Add(new Display<Color>(Color.FromArgb(255, 255, 0), Resources.Color_Yellow));
			this.colors.Add(new Display<Color>(Color.FromArgb(128, 128, 128), Resources.Color_Gray));
		}

		private static string GetFontDetails(Font font)
		{
			StringBuilder sb = new StringBuilder();
			// Math.Round rounds half to even, so a 10.5 pt bold italic font gives "Size 10, Bold,
			// Italic".
			sb.AppendFormat("Size {0}", (int)Math.Round(font.SizeInPoints));

			if (font.Bold)
			{
				sb.AppendFormat(", {0}", "Bold");
			}
			if (font.Italic)
			{
				sb.AppendFormat(", {0}", "Italic");
			}
			if (font.Underline)
			{
				sb.AppendFormat(", {0}", "Underline");
			}
			if (font.Strikeout)
			{
				sb.AppendFormat(", {0}", "Strikeout");
			}

			return sb.ToString();
		}

		private void uxRotation_Format(object sender, ListControlConvertEventArgs e)
		{
			// Shows each rotation as its underlying integer rather than its enum name.
			e.Value = ((int)e.ListItem).ToString();
		}

		private void HandleResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
		{
			// Lists the session's tokens for the current item, marking built-in ones, then appends
			// any extra tokens and custom names from the provider's ITokenTextboxService.
			ISessionItem sessionItem = BPManager.Instance.CurrentItem;
			Session session = BPManager.Instance.CurrentSession as Session;
			var tokenList = new List<TokenListMenuItem>();
			foreach (Token token in session.GetItemAvailableTokens(sessionItem))
			{
				tokenList.Add(new TokenListMenuItem(token.DisplayName, token.Name, token.Type.HasFlag(TokenType.BuiltIn)));
			}

			if (this.Provider != null)
			{
				ITokenTextboxService tokenService = (ITokenTextboxService)this.Provider.GetService(typeof(ITokenTextboxService));

				if (tokenService != null)
				{
					tokenList.AddRange(tokenService.AdditionalTokens);
					e.CustomTokens = tokenService.CustomTokenNames;
				}
			}

			e.Tokens = tokenList;
		}

		private List<Token> GetTokens()
		{
			// Combines the item's own tokens with the session's tokens; returns an empty list when
			// there is no current item.
			ISessionItem sessionItem = BPManager.Instance.CurrentItem;
			Session session = BPManager.Instance.CurrentSession as Session;
			List<Token> tokens = new List<Token>();

			if (sessionItem != null)
			{
				if (sessionItem is ISupportTokens)
				{
					tokens.AddRange(((ISupportTokens)sessionItem).GetTokens());
				}

				tokens.AddRange(session.GetItemAvailableTokens(sessionItem));
			}

			return tokens;
		}

		/// <summary>
		/// The stamp's preview location.
		/// </summary>
		public Point StampLocation
		{
			// Top-left corner of the preview rectangle; it is (0,0) unless set.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the service provider.
		/// </summary>
		public IServiceProvider Provider
		{
			get
			{
				// Read on each token resolution, so it can be set any time before the user edits
				// the text.
				return this.provider;
			}
			set
			{
				this.provider = value;
			}
		}

		private void CustomTextStampDialog_Resize(object sender, EventArgs e)
		{
			// Draws at once instead of queueing.
			this.RedrawPreviewNow();
		}

		private void uxHelp_Click(object sender, EventArgs e)
		{
			this.ShowHelp();
		}

		private void ShowHelp()
		{
			DordaRio.ShowHelp(this);
		}

		private void HandleResolveColorName(object sender, RequestEventArgs<string, Color> e)
		{
			// Colors outside the palette leave e.Value unset.
			int index = this.FindColor(e.UserData);
			if (index != -1)
			{
				e.Value = this.colors[index].DisplayValue;
			}
		}

		private int FindColor(Color color)
		{
			// Compares only R, G and B, so alpha is ignored, and returns the first match.
			for (int i = 0; i < this.colors.Count; i++)
			{
				Display<Color> displayColor = this.colors[i];

				if (displayColor.Value.R == color.R && displayColor.Value.G == color.G && displayColor.Value.B == color.B)
				{
					return i;
				}
			}

			return -1;
		}
	}
}
