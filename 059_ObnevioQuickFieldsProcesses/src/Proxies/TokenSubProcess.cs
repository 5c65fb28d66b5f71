/*
 * Defines a substitution process that keeps a list of substitution entries. Each entry not
 * substituted in place is exposed as a string token named after the entry. Session XML stores each
 * entry as a fixed sequence of child elements, while published XML puts the same fields in
 * attributes. A sealed paged subclass adds an editable page range, and the converter attributes
 * pair the two classes for moving between the image and document-and-page categories.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;

namespace Obnevio.QuickFields.Processes.Proxies
{
	[SRDisplayName("SubstitutionProcessDisplayName")]
	[SRDescription("SubstitutionProcessDesc")]
	[SRCategory("ProcessesCategory")]
	[SRBitmap("TokenSubstitutionIcon")]
	[DesignerCategory("preprocess|identification")]
	[SerializationProcessConverter(ProcessCategoryTypes.Image, ProcessCategoryTypes.DocumentAndPage, typeof(QuickFields.Processes.Proxies.TokenSubPagedProcessProxy))]
	[LicenseFlag("Substitution")]
	[HelpTopic(Keyword = "Substitution")]
	[ProcessSupport(false, false, SupportLies = false)]
    [Designer(typeof(Obnevio.QuickFields.Processes.Designers.SubstitutionItemDesigner), typeof(Obnevio.BatchProcessor.BPItemDesigner))]
	public class TokenSubProcessProxy : PagedProcessProxy
	{
		#region fields

		/// <summary>
		/// Never null after construction, but a null assigned through the property would make
		/// GetTokens and both writers throw.
		/// </summary>
		private List<SubstitutionInformation> substitutions;

		#endregion fields

		public TokenSubProcessProxy()
			: base("TokenSubstitution.BPProcessEx.1")
		{
			substitutions = new List<SubstitutionInformation>();
		}

		#region properties

		[SRDisplayName("SubstitutionsDisplayName")]
		[SRInstructions("SubstitutionsInstructions")]
		[Sortable(2)]
        [EditControl(typeof(QuickFields.Processes.UI.TokenSubEditControl2))]
		[HREditPanelHelp("Substitutions_Title", "Substitutions_Text")]
		public List<SubstitutionInformation> Substitutions
		{
			get { return substitutions; }
			set
			{
				if (substitutions != value)
				{
					List<SubstitutionInformation> previousValue = substitutions;
					substitutions = value;
					OnPropertyChanged("Substitutions", previousValue, value);
				}
			}
		}

		#endregion properties

		#region methods

		/// <summary>
		/// With entries A (in place) and B (not in place), the result is one token, B, recording
		/// this process and its Name.
		/// </summary>
		public override ReadOnlyCollection<Token> GetTokens()
		{
			List<Token> tokens = new List<Token>();

			foreach (SubstitutionInformation information in substitutions)
			{
				if (information.SubInPlace == false)
					tokens.Add(new Token(information.Name, TokenType.String, this, Name));
			}

			return tokens.AsReadOnly();
		}

		#endregion methods

		#region IXmlSerializable methods

		protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
		{
			base.OnReadSessionXmlProperties(reader, version, provider);

			List<QuickFields.ComponentModel.SubstitutionInformation> newSubs = new List<QuickFields.ComponentModel.SubstitutionInformation>();

			// A missing Substitutions element yields an empty list. An empty element is stepped
			// past with Read.
			if (reader.IsStartElement("Substitutions"))
			{
				if (reader.IsEmptyElement)
				{
					reader.Read();
				}
				else
				{
					reader.ReadStartElement("Substitutions");
					while(reader.IsStartElement("Substitution"))
					{
						reader.ReadStartElement("Substitution");

						// The child elements must appear in exactly the written order. Any other
						// order makes ReadElementString throw.
						string name = reader.ReadElementString("Name");
						// Enum.Parse throws for a Type name that SearchType does not define.
						SearchType type = (SearchType)Enum.Parse(typeof(SearchType), reader.ReadElementString("Type"));
						string sub = reader.ReadElementString("SearchText");
						string lines = reader.ReadElementString("Lines");
						string rgx = reader.ReadElementString("RegExp");
						string replace = reader.ReadElementString("Replacement");
						bool match = reader.ReadElementContentAsBoolean("MatchCase", string.Empty);
						bool subInPlace = reader.ReadElementContentAsBoolean("SubstituteInPlace", string.Empty);
						bool clearNotFound = false;
						// ClearNotFound is optional, so data saved without it loads as false.
						if (reader.Name == "ClearNotFound")
							clearNotFound = (bool) reader.ReadElementContentAsBoolean("ClearNotFound", string.Empty);

						reader.ReadEndElement();
						// The constructor takes its arguments in a different order from the XML:
						// the regex and replacement come before lines.
						QuickFields.ComponentModel.SubstitutionInformation info = new QuickFields.ComponentModel.SubstitutionInformation(name, type, sub, rgx, replace, lines, match, subInPlace, clearNotFound);
						newSubs.Add(info);
					}
					reader.ReadEndElement();
				}
			}

			// Assigned through the property, so a load raises a Substitutions change notice when
			// the list instance differs.
			Substitutions = newSubs;
		}

		protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
		{
			base.OnWriteSessionXmlProperties(writer, provider);

			// The wrapper is always written. Element order here defines what the reader above
			// expects.
			writer.WriteStartElement("Substitutions");
			foreach(SubstitutionInformation info in Substitutions)
			{
				writer.WriteStartElement("Substitution");
				writer.WriteElementString("Name", info.Name);
				writer.WriteElementString("Type", info.Type.ToString());
				// The SearchText element carries TokenValue.
				writer.WriteElementString("SearchText", info.TokenValue);
				writer.WriteElementString("Lines", info.Lines);
				// RegExp and Replacement go through XmlUtility helpers, while the other strings
				// are written with the plain writer.
				XmlUtility.WriteElementStringPreservingWhitespace(writer, "RegExp", info.RegExp);
				XmlUtility.WriteElementStringPreservingWhitespace(writer, "Replacement", info.Replacement);
				XmlUtility.WriteElementString(writer, "MatchCase", info.MatchCase);
				XmlUtility.WriteElementString(writer, "SubstituteInPlace", info.SubInPlace);
				XmlUtility.WriteElementString(writer, "ClearNotFound", info.ClearNotFound);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		#endregion IXmlSerializable methods

		/// <summary>
		/// Publishes the same fields as attributes of one Substitution element per entry, after the
		/// preserve-text attribute; base publishing is not called.
		/// </summary>
		protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
		{
			writer.WriteStartElement("Substitutions");
			foreach(SubstitutionInformation info in Substitutions)
			{
				writer.WriteStartElement("Substitution");
				XmlUtility.WritePreserveTextAttribute(writer);
				writer.WriteAttributeString("Name", info.Name);
				writer.WriteAttributeString("Type", info.Type.ToString());
				writer.WriteAttributeString("SearchText", info.TokenValue);
				writer.WriteAttributeString("Lines", info.Lines);
				writer.WriteAttributeString("RegExp", info.RegExp);
				writer.WriteAttributeString("Replacement", info.Replacement);
				XmlUtility.WriteAttributeString(writer, "MatchCase", info.MatchCase);
				XmlUtility.WriteAttributeString(writer, "SubstituteInPlace", info.SubInPlace);
				XmlUtility.WriteAttributeString(writer, "ClearNotFound", info.ClearNotFound);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		} 

		[ Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override bool IsImageRelevant
		{
			get { return true; }
		}

		[ Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override bool IsTextRelevant 
		{ 
			get { return true; } 
		}
	}

	[SRDisplayName("SubstitutionProcessDisplayName")]
	[SRDescription("SubstitutionProcessDesc")]
	[SRCategory("ProcessesCategory")]
	[SRBitmap("TokenSubstitutionIcon")]
	[DesignerCategory("process")]
	[SerializationProcessConverter(ProcessCategoryTypes.DocumentAndPage, ProcessCategoryTypes.Image, typeof(QuickFields.Processes.Proxies.TokenSubProcessProxy))]
	public sealed class TokenSubPagedProcessProxy : TokenSubProcessProxy, IPageRange
	{
		#region properties

		[Sortable(1)]
		[SRDisplayName("PageRangeDisplayName")]
		[SRInstructions("PageRangeInstructions")]
		[Browsable(true)]
		[EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
		[HREditPanelHelpItem("PageRange_Title", "PageRange_Text", 1)]
        public override string PageRange
        {
            get { return base.PageRange; }
            set { base.PageRange = value; }
        }

		#endregion properties
	}
}
