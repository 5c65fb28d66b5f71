/*
 * Defines an identification process that keeps a list of named regular-expression searches, each
 * with a match-case flag. The constructor builds a root condition holding one string-token
 * condition, "<process Name> Equals True", and a rename later repoints that condition's token to
 * the new name. Session XML stores the searches as attribute-only Search elements inside Searches.
 * Published XML uses the same shape without the preserve-text attribute, and it spells the pattern
 * attribute "RegExp" where session XML uses "Regexp". Each reader must use the matching spelling.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace Obnevio.QuickFields.Processes.Proxies
{
	[SRDisplayName("TextIdentificationProcessDisplayName")]
	[SRCategory("ProcessesCategory")]
	[SRDescription("TextIdentificationProcessDesc")]
	[SRBitmap("TextIdentificationIcon")]
	[DesignerCategory("identification")]
	[ProcessTypeConversion(ProcessCategoryTypes.Identification)]
	[LicenseFlag("Text Identification")]
    [HelpTopic(Keyword="Text Identification")]
	[ProcessSupport(false, false, SupportLies = false)]
	public sealed class TextIdentificationProcessProxy : IdentificationProcessProxy, IIdentificationCondition
	{
		#region fields

		private List<TextIdentificationInformation> searches;

		#endregion fields

		public TextIdentificationProcessProxy()
			: base("TextIdentification.BPProcessEx.1")
		{
			searches = new List<TextIdentificationInformation>();

			// Create the base Condition with an equals true token condition.

			CompositeConditionEx rootCondition = new CompositeConditionEx();

			rootCondition = ((IConditionExFactory)this).CreateRootCondition();

			// The token is built from the current Name, so a process named "Invoice" yields the
			// condition Invoice Equals True.
			ConditionEx condition = ((IConditionExFactory)this).CreateBlankCondition();
			condition.IndexValue = new TokenConditionDefinition(Name, TokenParser.CreateToken(Name), TokenType.String);
			condition.OperatorValue = "Equals";
			
			// The blank condition's value list may arrive empty or prefilled, so its first slot is
			// set to "True" either way.
			if (condition.Value.Count == 0)
				condition.Value.Add("True");
			else
				condition.Value[0] = "True";

			rootCondition.Add(condition);
			// Assigned through the override, which forwards straight to the base property.
			IdentificationCondition = rootCondition;
		}

		#region properties

		[SRDisplayName("TextIdentificationSearchesDisplayName")]
		[SRInstructions("TextIdentificationSearchesInstructions")]
		[Sortable(2), EditControl(typeof (QuickFields.Processes.UI.TextIdentificationEditControl2))]
		public List<TextIdentificationInformation> Searches
		{
			get { return searches; }
			set
			{
				if (searches != value)
				{
					List<TextIdentificationInformation> previousValue = searches;
					searches = value;
					OnPropertyChanged("Searches", previousValue, value);
				}
			}
		}

		#endregion properties

		#region IXmlSerializable methods

		protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
		{
			base.OnReadSessionXmlProperties(reader, version, provider);

			// If no Searches element is present, the loaded list ends up empty and replaces
			// whatever the constructor or a previous load left.
			List<TextIdentificationInformation> newSearches = new List<TextIdentificationInformation>();

			if (reader.Name == "Searches")
			{
				if (reader.IsEmptyElement)
				{
					reader.Read();
				}
				else
				{
					// Each Read moves to the next node. The loop ends at the first node not named
					// Search, usually the closing Searches tag, and that end tag is consumed
					// below.
					while(reader.Read() && reader.Name == "Search")
					{
						string name = reader.GetAttribute("Name");
						string regExp = reader.GetAttribute("Regexp");
                        // Convert.ToBoolean on a missing attribute, which is null, gives false, so
                        // older entries without MatchCase load as case-insensitive.
                        bool matchCase = Convert.ToBoolean(reader.GetAttribute("MatchCase"));
						var newValue = new TextIdentificationInformation(name, regExp, matchCase);
						newSearches.Add(newValue);
					}
					if (reader.NodeType == XmlNodeType.EndElement)
						reader.ReadEndElement();
				}
			}

			// This sets the field directly, so loading raises no Searches change notice.
			searches = newSearches;
		}

		protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
		{
			base.OnWriteSessionXmlProperties(writer, provider);

			// Searches is always written, even when empty, so the reader always finds its starting
			// element.
			writer.WriteStartElement("Searches");
			foreach (TextIdentificationInformation search in searches)
			{
				writer.WriteStartElement("Search");
				XmlUtility.WritePreserveTextAttribute(writer);
				writer.WriteAttributeString("Name", search.Name);
				writer.WriteAttributeString("Regexp", search.RegExp);
                writer.WriteAttributeString("MatchCase", search.MatchCase.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		#endregion IXmlSerializable methods

		#region protected methods

		/// <summary>
		/// Unlike session writing, publishing does not call the base method first and omits the
		/// preserve-text attribute.
		/// </summary>
		protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
		{
			writer.WriteStartElement("Searches");
			foreach (TextIdentificationInformation search in searches)
			{
				writer.WriteStartElement("Search");
				writer.WriteAttributeString("Name", search.Name);
				writer.WriteAttributeString("RegExp", search.RegExp);
                writer.WriteAttributeString("MatchCase", search.MatchCase.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The Name condition runs before the base call, so listeners notified by the base see a
		/// condition already pointing at the new token. The cast assumes the first node is the
		/// ConditionEx built in the constructor.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
		{
			if (propertyName == "Name")
			{
				if (IdentificationCondition != null)
					((ConditionEx)IdentificationCondition[0]).IndexValue = new TokenConditionDefinition(Name, TokenParser.CreateToken(Name), TokenType.String);
			}
			base.OnPropertyChanged(propertyName, oldValue, newValue);
		}

		#endregion protected methods

		#region IIdentificationCondition members

		IEnumerable IIdentificationCondition.ConditionNodes
		{
			get
			{
				// Gives null rather than an empty sequence when no condition is set.
				if (IdentificationCondition != null)
					return IdentificationCondition.Conditions;
				else
					return null;
			}
		}

		IConditionNode IIdentificationCondition.Condition
		{
			get
			{
				// Falls back to a fresh empty composite, so callers of this view never receive
				// null.
				if (base.IdentificationCondition == null)
					return new CompositeConditionEx();
				else
					return base.IdentificationCondition;
			}
		}

		#endregion IIdentificationCondition members

		[Browsable(false)]
		public override CompositeConditionEx IdentificationCondition
		{
			get { return base.IdentificationCondition; }
			set { base.IdentificationCondition = value; }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override bool IsImageRelevant
		{
			get { return true; }
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override bool IsTextRelevant
		{
			get { return true; }
		}
	}
}
