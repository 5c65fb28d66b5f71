/*
 * Defines a process proxy that picks a token name and publishes RetrieveToken True, under the same
 * program id the collector uses. It supplies an empty default value. It exposes exactly one string
 * token, and that token is named after this process itself. Session XML holds only the TokenName
 * element after the base properties.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using System.ComponentModel;

namespace Obnevio.QuickFields.Processes.Proxies
{
	[SRDisplayName("TokenRetrieverProcessDisplayName")]
	[SRDescription("TokenRetrieverProcessDesc")]
	[SRCategory("ProcessesCategory")]
	[SRBitmap("TokenRetrieverIcon")]
	[DesignerCategory("process")]
	[ProcessTypeConversion(ProcessCategoryTypes.DocumentAndPage)]
	[ProcessSupport(false, false, SupportLies = false)]
	[LicenseFlag("Document Classification")]
	[HelpTopic(Keyword = "Token Retriever")]
	public sealed class TokenRetrieverProcessProxy : ProcessProxy
	{
		#region fields

		private string tokenName;

		#endregion fields

		/// <summary>
		/// Shares the collector's program id; the published RetrieveToken flag separates the two.
		/// </summary>
		public TokenRetrieverProcessProxy()
			: base("TokenCollector.BPProcessEx.1")
		{}

		#region properties

		[Sortable(1)]
		[SRDisplayName("TokenRetrieverTokenDisplayName")]
		[SRInstructions("TokenRetrieverTokenInstructions")]
		[EditControl(typeof (TokenRetrieverTokenEditControl))]
        [HREditPanelHelp("TokenRetriever_TokenName_Title", "TokenRetriever_TokenName_Text")]		
		public string TokenName
		{
			get { return tokenName; }
			set
			{
				if (tokenName != value)
				{
					string previousValue = tokenName;
					tokenName = value;
					OnPropertyChanged("TokenName", previousValue, value);
				}
			}
		}

		#endregion properties

		#region methods

		/// <summary>
		/// The token takes the process Name, not TokenName. A retriever named "Lookup" therefore
		/// offers a single string token called Lookup, owned by this proxy.
		/// </summary>
		public override ReadOnlyCollection<Token> GetTokens()
		{
			List<Token> tokens = new List<Token>();
			tokens.Add(new Token(Name, TokenType.String, this, Name));
			return tokens.AsReadOnly();
		}

		#endregion methods

		#region IXmlSerializable methods

		protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
		{
			base.OnReadSessionXmlProperties(reader, version, provider);
			// Must match the single element written below. An empty element reads back as "".
			tokenName = reader.ReadElementString("TokenName");
		}

		protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
		{
			base.OnWriteSessionXmlProperties(writer, provider);
			writer.WriteElementString("TokenName", tokenName);
		}

		#endregion IXmlSerializable methods

		protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
		{
			// Writes "True". An empty DefaultValue is always sent, so the element layout matches
			// the collector's.
			writer.WriteElementString("RetrieveToken", true.ToString());
			writer.WriteElementString("TokenName", tokenName);
			writer.WriteElementString("DefaultValue", String.Empty);
		} 
    }
}
