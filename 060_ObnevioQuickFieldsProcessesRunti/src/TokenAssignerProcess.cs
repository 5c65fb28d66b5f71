/*
 * Assigns configured values to tokens, either as a single string or as a string array.
 * LoadProperties builds one TAOptions per CreateToken element, and SaveProperties writes them
 * back. OnProcess uses the page's token manager, or else the document's, and applies each option
 * in list order. Each option either updates an existing token or adds a new one, and the
 * assignment is reported through the status messages when they are available.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using BPINTERFACES81Lib;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.QuickFields.Processes.Runtime
{
	/// <summary>
	/// Process assigns data to new or existing variables for use in subsequent export attributes 
	/// or to be used by other processes. It can also use tokens defined for value data.
	/// </summary>
	[Guid("D22AAA54-F853-46BE-A60E-DB6F96BAC9C3")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("TokenAssigner.BPProcessEx.1")]
	[ComVisible(true)]
	public class TokenAssignerProcess : BPProcess, IBPProcessEx
	{
		/// <summary>
		/// One configured assignment. IsExistingToken comes from UpdateExistingTokens. AppendValues
		/// only affects existing multivalued tokens. TokenValue stays null when the values element
		/// is empty.
		/// </summary>
		private class TAOptions
		{
			public bool IsExistingToken { get; set; }
			public bool IsMultivalued { get; set; }
			public bool AppendValues { get; set; }
			public string TokenName { get; set; }
			public string[] TokenValue { get; set; }
		}

		/// <summary>
		/// Options are kept in file order, and OnProcess applies them in that same order.
		/// </summary>
		private List<TAOptions> options = new List<TAOptions>();

		/// <summary>
		/// Reads the XML.
		/// </summary>
		/// <param name="xmlReader">XML reader</param>
		public override void LoadProperties(IBPXMLMarkup xmlReader)
		{
			try
			{
				string node = xmlReader.GetCurrentElementName();
				// Header pass: elements are skipped until AssignedTokens, and Name and PageRange
				// are taken along the way.
				while (node != "AssignedTokens")
				{
					if (node == "Process")
					{
						Name = xmlReader.ReadAttribute("Name");
					}
					if (node == "PageRange")
					{
						string range = xmlReader.ReadAttribute("Range");
						PageRange.Range = range;
					}
					xmlReader.ReadToNextElement();
					node = xmlReader.GetCurrentElementName();
				}
				xmlReader.ReadToNextElement();
				node = xmlReader.GetCurrentElementName();
				while (node != "Process")
				{
					// The IsStartElement check keeps a closing CreateToken tag from being read as
					// a new option.
					if (node == "CreateToken" && xmlReader.IsStartElement())
					{
						TAOptions option = new TAOptions();
						option.IsMultivalued = bool.Parse(xmlReader.ReadAttribute("IsMultivalued"));
						option.IsExistingToken = bool.Parse(xmlReader.ReadAttribute("UpdateExistingTokens"));
						option.AppendValues = bool.Parse(xmlReader.ReadAttribute("AppendValues"));
						// The three attributes are read before moving on, because the reader then
						// advances to the name child.
						xmlReader.ReadToNextElement();

						//token name
						option.TokenName = xmlReader.ReadData();
						xmlReader.ReadToNextElement();

						//process name
						node = xmlReader.GetCurrentElementName();
						// ProcessName is optional; its data is read and discarded.
						if (node == "ProcessName")
						{
							xmlReader.ReadData();
							xmlReader.ReadToNextElement();
						}

						// A non-empty values element yields every consecutive TokenValue child.
						// Reading stops at the first element with a different name.
						if (!xmlReader.IsElementEmpty())
						{
							xmlReader.ReadToNextElement();
							node = xmlReader.GetCurrentElementName();
							List<string> tokenValues = new List<string>();
							while (node == "TokenValue")
							{
								tokenValues.Add(xmlReader.ReadData());
								xmlReader.ReadToNextElement();
								node = xmlReader.GetCurrentElementName();
							}
							option.TokenValue = tokenValues.ToArray();
						}
						xmlReader.ReadToNextElement();
						options.Add(option);
					}
					xmlReader.ReadToNextElement();
					node = xmlReader.GetCurrentElementName();
				}
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message, -2147221506);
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
				xmlWriter.WriteStartElement("AssignedTokens", null);
				for (int i = 0; i < options.Count; i++)
				{
					TAOptions option = options[i];
					xmlWriter.WriteStartElement("CreateToken", null);
					xmlWriter.WriteAttribute("IsMultivalued", option.IsMultivalued.ToString());
					xmlWriter.WriteAttribute("UpdateExistingTokens", option.IsExistingToken.ToString());
					xmlWriter.WriteAttribute("AppendValues", option.AppendValues.ToString());
					xmlWriter.WriteStartElement("Name", option.TokenName);
					xmlWriter.WriteEndElement();
					xmlWriter.WriteStartElement("TokenValues", null);
					if (option.TokenValue != null)
					{
						foreach (var values in option.TokenValue)
						{
							xmlWriter.WriteStartElement("TokenValue", values);
							xmlWriter.WriteEndElement();
						}
					}
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message, -2147221506);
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
				IBPPageEx page = context.Page;
				IBPTokenManager tokenManager = null;
				IBPStatusMessages statusMessages = null;

				if (page != null)
				{
					tokenManager = page.GetTokenManager();
					statusMessages = page.GetStatusMessages();
				}
				else if (context.Document != null)
				{
					tokenManager = context.Document.GetTokenManager();
					statusMessages = context.Document.GetStatusMessages();
				}

				// Without a token manager nothing can be assigned, so the process fails instead of
				// passing.
				if (tokenManager == null)
				{
					return false; //tokenManager is essential for process
				}

				// With no options, a warning is posted and the process passes. If statusMessages
				// is null, the empty loop below also ends in true.
				if (options.Count == 0 && statusMessages != null) // no tokens specified, warning
				{
					PrintMessage(Resources.NoTokensSpecified, statusMessages,
						BPStatusMessageType.Warning);
					return true;
				}

				foreach (var option in options)
				{
					if (option.IsMultivalued)
					{
						AssignMultivaluedToken(tokenManager, option, statusMessages);
					}
					else
					{
						AssignSingleValueToken(tokenManager, option, statusMessages);
					}
				}
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message, -2147221506);
			}
			return true;
		}

		private void AssignSingleValueToken(IBPTokenManager tokenManager, TAOptions option, IBPStatusMessages statusMessages)
		{
			// Only the first configured value is used; with no values the value is empty.
			string resolvedVal = ResolveTokens(tokenManager, option.TokenValue == null || option.TokenValue.Length == 0 ? string.Empty : option.TokenValue[0]);
			// The bare catch reports every failure while looking up or setting the token as "token
			// not found".
			if (option.IsExistingToken)
			{
				try
				{
					tokenManager.GetToken(option.TokenName).TokenValue = resolvedVal;
				}
				catch
				{
					string warningMsg = string.Format(Resources.TokenNotFound, option.TokenName);
					PrintMessage(warningMsg, statusMessages, BPStatusMessageType.Warning);
				}
			}
			else
			{
				IBPToken newToken = CreateToken(option.TokenName, resolvedVal);
				tokenManager.AddToken(newToken);
			}

			string reportMsg = string.Format(Resources.PatternMatchingTestFormat,
				option.TokenName, resolvedVal);
			if (statusMessages != null)
			{
				PrintMessage(reportMsg, statusMessages, BPStatusMessageType.PatternMatchingTest);
			}
		}

		/// <summary>
		/// Each configured value resolves to an array, and the arrays are concatenated. The printed
		/// text lists the raw configured strings, not the resolved values: values "A" and "B" print
		/// as "A; B; ".
		/// </summary>
		private void AssignMultivaluedToken(IBPTokenManager tokenManager,
			TAOptions option, IBPStatusMessages statusMessages)
		{
			List<object> resolvedVal = new List<object>();
			StringBuilder resolvedValToPrint = new StringBuilder();

			// With no values, the token still gets one empty-string element, which prints as ";".
			if (option.TokenValue == null || option.TokenValue.Length == 0) // empty multivalued token
			{
				resolvedVal.Add(string.Empty);
				resolvedValToPrint.Append(";");
			}
			else
			{
				foreach (var value in option.TokenValue)
				{
					var resolvedArr = ResolveTokensToArray(tokenManager, value);
					resolvedVal.AddRange(resolvedArr);
					resolvedValToPrint.Append(value + "; ");
				}
			}

			// The report is printed before the token is changed, so it appears even when the
			// update then fails.
			string reportMsg = string.Format(Resources.PatternMatchingTestFormat,
				option.TokenName, resolvedValToPrint.ToString());
			if (statusMessages != null)
			{
				PrintMessage(reportMsg, statusMessages, BPStatusMessageType.PatternMatchingTest);
			}

			if (option.IsExistingToken)
			{
				try
				{
					var token = tokenManager.GetToken(option.TokenName);
					// Appending keeps the existing elements first. For example, existing ["x"]
					// plus resolved ["y","z"] gives ["x","y","z"]. An existing value that is not
					// an array is replaced instead.
					if (option.AppendValues && token.TokenValueEx != null)
					{
						Array existingValues = token.TokenValueEx as Array;
						if (existingValues != null)
						{
							List<object> allValues = new List<object>();
							foreach (object existingVal in existingValues) { allValues.Add(existingVal); }
							allValues.AddRange(resolvedVal);
							token.TokenValueEx = allValues.ToArray();
						}
						else
						{
							token.TokenValueEx = resolvedVal.ToArray();
						}
					}
					else
					{
						// Without AppendValues, or when the token has no value, the resolved array
						// replaces the value outright.
						token.TokenValueEx = resolvedVal.ToArray();
					}
				}
				catch
				{
					string warningMsg = string.Format(Resources.TokenNotFound, option.TokenName);
					PrintMessage(warningMsg, statusMessages, BPStatusMessageType.Warning);
				}
			}
			else
			{
				var newToken = CreateToken(option.TokenName, resolvedVal.ToArray(), BPTokenDataType.StringArray);
				newToken.TokenType = 512;
				tokenManager.AddToken(newToken);
			}
		}
	}
}
