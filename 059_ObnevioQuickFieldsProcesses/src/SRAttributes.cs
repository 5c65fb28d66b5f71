/*
 * Attribute classes that take a resource id in place of display text and swap in the text or
 * object from SR when the value is first asked for. The string attributes each keep a flag per
 * value: the first read calls SR.GetString with the stored id, writes the result back into the
 * base class's value, and later reads return that result without another lookup. The category
 * attributes override GetLocalizedString instead, and the image attributes override GetObject to
 * fetch a resource object by ResourceId.
 */
namespace Obnevio.QuickFields.Processes
{
	/// <summary>
	/// An attribute that allows localization of value in the Displayed Name attribute.
	/// </summary>
	[global::System.AttributeUsage( global::System.AttributeTargets.All )]
	internal sealed class SRDisplayNameAttribute : global::System.ComponentModel.DisplayNameAttribute
	{
		/// <summary>
		/// Set after the first lookup. From then on the stored value is the localized text, not the
		/// id, so looking it up again would treat that text as an id.
		/// </summary>
		private bool replaced;

		public SRDisplayNameAttribute( string stringId )
			: base( stringId )
		{ }

		public override string DisplayName
		{
			get
			{
				if ( !this.replaced )
				{
					// If no resource has this id, GetString returns null, so the display name
					// becomes null and the id is no longer kept.
					DisplayNameValue = QuickFields.Processes.SR.GetString( base.DisplayName );
					this.replaced = true;
				}
				return base.DisplayName;
			}
		}
	}

	/// <summary>
	/// An attribute that allows localization of value in the Description attribute.
	/// </summary>
	[global::System.AttributeUsage( global::System.AttributeTargets.All )]
	internal sealed class SRDescriptionAttribute : global::System.ComponentModel.DescriptionAttribute
	{
		private bool replaced;

		public SRDescriptionAttribute( string stringId )
			: base( stringId )
		{ }

		public override string Description
		{
			get
			{
				if ( !this.replaced )
				{
					DescriptionValue = QuickFields.Processes.SR.GetString( base.Description );
					this.replaced = true;
				}
				return base.Description;
			}
		}
	}

	/// <summary>
	/// An attribute that allows localization of value in the Category attribute.
	/// </summary>
	[global::System.AttributeUsage( global::System.AttributeTargets.All )]
	internal sealed class SRCategoryAttribute : global::System.ComponentModel.CategoryAttribute
	{
		public SRCategoryAttribute( string stringId )
			: base( stringId )
		{ }

		/// <summary>
		/// CategoryAttribute calls this once from its Category getter and keeps the original id
		/// when the result is null, so an unknown id is shown as itself.
		/// </summary>
		protected override string GetLocalizedString( string value )
		{
			return QuickFields.Processes.SR.GetString( value );
		}
	}

	/// <summary>
	/// An attribute that allows localization of value in the Category attribute.
	/// </summary>
	[global::System.AttributeUsage( global::System.AttributeTargets.All )]
	internal sealed class SRTabbedCategoryAttribute : global::System.ComponentModel.CategoryAttribute
	{
		private int tabs;

		public SRTabbedCategoryAttribute( string stringId, int tabs )
			: base( stringId )
		{
			this.tabs = tabs;
		}

		protected override string GetLocalizedString( string value )
		{
			global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
			// For example, tabs of 2 and a resource text of "Output" give "\t\tOutput". A count of
			// zero or less adds no tabs, and a missing resource leaves only the tabs, because
			// appending a null string adds nothing.
			for ( int i = 0; i < this.tabs; i++ )
				builder.Append( '\t' );
			builder.Append( QuickFields.Processes.SR.GetString( value ) );
			return builder.ToString();
		}
	}

	/// <summary>
	/// An attribute that assigns a bitmap reference to a type or member for use in visual designers.
	/// </summary>
	[global::System.AttributeUsage( global::System.AttributeTargets.All )]
	internal sealed class SRBitmapAttribute : global::Obnevio.ComponentModel.BitmapAttribute
	{
		public SRBitmapAttribute( string id )
			: base( id )
		{ }

		protected override object GetObject()
		{
			return QuickFields.Processes.SR.GetObject( this.ResourceId );
		}
	}

	/// <summary>
	/// An attribute that specifies user instructions for a class.
	/// </summary>
	[global::System.AttributeUsage( global::System.AttributeTargets.All )]
	internal sealed class SRInstructionsAttribute : Obnevio.ComponentModel.InstructionsAttribute
	{
		/// <summary>
		/// Separate flags let the primary and secondary instructions each be localized on their own
		/// first read, in either order.
		/// </summary>
		private bool replaced;
		private bool secondaryReplaced;

		public SRInstructionsAttribute( string stringId )
			: base( stringId )
		{ }

		public SRInstructionsAttribute( string stringId, string secondaryId )
			: base( stringId, secondaryId )
		{ }

		public override string Instructions
		{
			get
			{
				if ( !this.replaced )
				{
					this.InstructionsValue = QuickFields.Processes.SR.GetString( base.Instructions );
					this.replaced = true;
				}
				return base.Instructions;
			}
		}

		public override string SecondaryInstructions
		{
			get
			{
				if ( !this.secondaryReplaced )
				{
					this.SecondaryInstructionsValue = QuickFields.Processes.SR.GetString( base.SecondaryInstructions );
					this.secondaryReplaced = true;
				}
				return base.SecondaryInstructions;
			}
		}
	}

	internal sealed class SRBeforeProcessImageAttribute : Obnevio.BatchProcessor.ComponentModel.BeforeProcessImageAttribute
	{
		public SRBeforeProcessImageAttribute( string id )
			: base( id )
		{ }

		protected override object GetObject()
		{
			return QuickFields.Processes.SR.GetObject( this.ResourceId );
		}
	}

	internal sealed class SRAfterProcessImageAttribute : Obnevio.BatchProcessor.ComponentModel.AfterProcessImageAttribute
	{
		public SRAfterProcessImageAttribute( string id )
			: base( id )
		{ }

		protected override object GetObject()
		{
			return QuickFields.Processes.SR.GetObject( this.ResourceId );
		}
	}

	[global::System.AttributeUsage( global::System.AttributeTargets.All )]
	internal sealed class SRWarningLinkAttribute : Obnevio.ComponentModel.WarningLinkAttribute
	{
		private bool linkTextReplaced;
		private bool warningTextReplaced;

		public SRWarningLinkAttribute( string linkTextId, string warningTextId )
			: base( linkTextId, warningTextId )
		{ }

		public override string LinkText
		{
			get
			{
				if ( !this.linkTextReplaced )
				{
					LinkTextValue = Processes.SR.GetString( base.LinkText );
					linkTextReplaced = true;
				}

				return base.LinkText;
			}
		}

		public override string WarningText
		{
			get
			{
				if ( !this.warningTextReplaced )
				{
					WarningTextValue = Processes.SR.GetString( base.WarningText );
					warningTextReplaced = true;
				}

				return base.WarningText;
			}
		}
	}

	/// <summary>
	/// An attribute that links to metadata. The data is either contained directly or in a
	/// manifest file.
	/// </summary>
	internal sealed class SRMetadataAttribute : Obnevio.ComponentModel.MetadataAttribute
	{
		/// <summary>
		/// One flag serves both File and Metadata. Whichever is used first sets it; after that File
		/// ignores every assignment and Metadata returns its values without localizing them.
		/// </summary>
		private bool replaced;

		public SRMetadataAttribute() { }

		public SRMetadataAttribute( params string[] stringIds )
			: base( stringIds )
		{ }

		public override string File
		{
			get
			{
				return base.File;
			}
			set
			{
				// Only the first assignment takes effect. The id is resolved with GetObject, and
				// the result is kept only if it is a string; otherwise File becomes null.
				if ( !this.replaced )
				{
					// set to the localized, fully qualified manifest resource name
					base.File = QuickFields.Processes.SR.GetObject( value ) as string;
					this.replaced = true;
				}
			}
		}

		public override string[] Metadata
		{
			get
			{
				if ( !this.replaced )
				{
					// localize the strings
					for ( int i = 0; i < MetadataValues.Length; i++ )
					{
						try
						{
							MetadataValues[i] = QuickFields.Processes.SR.GetString( MetadataValues[i] );
						}
						catch
						{
							// A lookup that throws, such as one for a null entry, leaves an empty
							// string in that slot and lets the loop continue. A missing resource
							// returns null without throwing.
							MetadataValues[i] = global::System.String.Empty;
						}
					}
					this.replaced = true;
				}

				return MetadataValues;
			}
		}

		protected override void ExtractMetadataFromFile( string file )
		{
			// Splits the file text into one entry per line. On Windows "\r\n" is matched as a
			// whole, and RemoveEmptyEntries drops blank lines, so "a\r\nb\n\nc" gives a, b and c.
			MetadataValues = file.Split( new string[] { global::System.Environment.NewLine, "\n" }, global::System.StringSplitOptions.RemoveEmptyEntries );
		}
	}
}
