using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BPINTERFACES81Lib;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Processes.Runtime
{
	/// <summary>
	/// Process takes variable values from tokens and establishes 
	/// new values created by concatenating existing values for use in further processing.
	/// </summary>
	[Guid("1583221D-423F-4273-9AB1-D053A25C03B5")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("TokenAggregator.BPProcessEx.1")]
	[ComVisible(true)]
	public class TokenAggregatorProcess : BPProcess, IBPProcessEx
	{
		/// <summary>
		/// Path or value text with embedded tokens; its resolved values are appended to the token
		/// named after this process.
		/// </summary>
		private string tokenToCapture;

		/// <summary>
		/// Reads the XML.
		/// </summary>
		/// <param name="xmlReader">The XML reader.</param>
		public override void LoadProperties(IBPXMLMarkup xmlReader)
		{
			try
			{
				// Only a "Process" element is read; any other current element leaves Name, the
				// page range and the capture text unchanged.
				using (BpXmlReader reader = new BpXmlReader(xmlReader, false))
				{
					if (reader.Name == "Process")
					{
						Name = reader.GetAttribute("Name");
						reader.Read();

						if (reader.Name == "PageRange")
						{
							PageRange.Range = reader.GetAttribute("Range");
							reader.Read();
						}
						// TokenCapture is optional; when it is absent the capture text stays null
						// and OnProcess does nothing.
						if (reader.Name == "TokenCapture")
						{
							tokenToCapture = reader.ReadElementContentAsString();
							reader.ReadEndElement();
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any load failure reaches the host as a COM error with this fixed HRESULT,
				// whatever the original exception type.
				throw new COMException(ex.Message, -2147221505);
			}
		}

		/// <summary>
		/// Write the XML
		/// </summary>
		/// <param name="xmlWriter">The XML writer</param>
		public override void SaveProperties(IBPXMLMarkup xmlWriter)
		{
			try
			{
				xmlWriter.WriteStartElement("PageRange", null);
				xmlWriter.WriteAttribute("Range", PageRange.Range);
				xmlWriter.WriteEndElement();
				xmlWriter.WriteStartElement("TokenCapture", tokenToCapture);
				xmlWriter.WriteEndElement();
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message, -2147221505);
			}
		}

		/// <summary>
		/// Main function that performs process action.
		/// </summary>
		/// <param name="context">Context object</param>
		protected override bool OnProcess(IBPContext context)
		{
			try
			{
				// Blank or whitespace-only capture text is a no-op that still lets the page pass.
				if (!string.IsNullOrWhiteSpace(tokenToCapture))
				{
					IBPTokenManager tokenManager = null;
					if (context.Page != null)
					{
						tokenManager = context.Page.GetTokenManager();
					}
					else if (context.Document != null)
					{
						tokenManager = context.Document.GetTokenManager();
					}

					if (tokenManager == null)
					{
						// With neither a page nor a document there is nothing to aggregate into,
						// so the page goes on.
						return true; //settings are invalid, just pass on
					}

					// Text holding no tokens is never appended, so literal capture text has no
					// effect.
					if (TokenResolver.ContainsTokens(tokenToCapture))
					{
						IBPToken token = null;
						var resolvedVal = ResolveTokensToArray(tokenManager, tokenToCapture);

						try
						{
							// A lookup failure is swallowed so that a missing token falls through
							// to creation below.
							token = tokenManager.GetToken(Name);
						}
						catch (Exception) { }
						if (token == null) // Token not found, create it with the name as provided in process
						{
							token = CreateToken(Name);
						}

						//aggregate
						token.TokenType = 518;
						var origValue = token.TokenValueEx;
						List<object> values = null;
						bool addToken = false;
						// A stored non-empty value is assumed to be an object array; a single
						// string other than empty would fail the cast.
						if (origValue != null)
						{
							if (origValue is string && string.IsNullOrEmpty((string)origValue)) // empty string represents no value
							{
								values = null;
							}
							else
							{
								values = new List<object>((object[])origValue);
							}
						}
						// Only a token with no prior values is added to the manager; one that
						// already held values is updated in place.
						if (values == null)
						{
							values = new List<object>();
							addToken = true;
						}
						// Example: stored {"A"} plus resolved {"B","C"} gives {"A","B","C"};
						// values are appended, never replaced, and duplicates are kept.
						values.AddRange(resolvedVal);
						token.TokenValueEx = values.ToArray();
						if (addToken)
						{
							tokenManager.AddToken(token);
						}
					}
				}
				return true; //always pass
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message, -2147221505);
			}
		}
	}
}
