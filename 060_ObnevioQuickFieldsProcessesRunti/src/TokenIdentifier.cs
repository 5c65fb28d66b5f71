using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Xml;
using BPINTERFACES81Lib;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Conditions;

namespace Obnevio.QuickFields.Processes.Runtime
{
	/// <summary>
	/// Process contains token conditions to 
	/// find candidates for further processing and export based upon specific token values.
	/// </summary>
	[Guid("1520DE11-9BAD-4f9b-B814-D8D7F4D2A251")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("TokenIdentifier.BPProcessEx.1")]
	[ComVisible(true)]
	[LicenseProvider(typeof(QFLicenseProvider))]
	public class TokenIdentifier : BPProcess, IBPProcessEx
	{
		private CompositeConditionEx tokenIdCondition;
		/// <summary>
		/// Service key under which conditions look up the token manager during evaluation.
		/// </summary>
		private Type tokenManagerType = Type.GetTypeFromProgID("BPObjects81.BPTokenManager.1");

		/// <summary>
		/// TokenIdentifierProcess constructor
		/// </summary>
		public TokenIdentifier()
		{
			// Construction fails unless the license provider accepts this component.
			LicenseManager.Validate(typeof(TokenIdentifier), this);
		}

		/// <summary>
		/// Reads the XML.
		/// </summary>
		/// <param name="xmlReader">Xml reader</param>
		public override void LoadProperties(IBPXMLMarkup xmlReader)
		{
			try
			{
				tokenIdCondition = new CompositeConditionEx(); //new condition

				// The whole Process element is loaded into a DOM so the condition tree can be read
				// with a standard XmlReader.
				string nodeString = xmlReader.ReadNode();
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(nodeString);
				Name = doc.DocumentElement.GetAttribute("Name");

				using (XmlNodeReader reader = new XmlNodeReader(doc.DocumentElement.FirstChild))
				{
					// The condition reader must start at the first Property element after the
					// process element's first child.
					reader.ReadToFollowing("Property");
					tokenIdCondition.ReadXml(reader);
				}
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message, -2147221504);
			}
		}

		/// <summary>
		/// Main function that performs process action.
		/// </summary>
		/// <param name="context">Context object</param>
		protected override bool OnProcess(IBPContext context)
		{
			IBPPageEx page = null;
			try
			{
				page = context.Page;
				ServiceContainer services = new ServiceContainer();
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

				if (tokenManager == null)
				{
					return false; //tokenManager is essential for process
				}

				var messageMap = new Dictionary<string, HashSet<string>>();
				// Each distinct message is printed once per token, so repeated evaluations of the
				// same token give no duplicate lines.
				PrintMessageCallback msgCallback = (object sender, BPStatusMessageType messageType, string message, string processName) =>
				{
					if (sender is TokenCondition t)
					{
						string fullTokenString = t.Definition.FullTokenString;
						HashSet<string> messages = null;
						if (!messageMap.TryGetValue(fullTokenString, out messages))
						{
							messages = new HashSet<string>();
							messageMap[fullTokenString] = messages;
						}

						if (!messages.Contains(message))
						{
							messages.Add(message);
							PrintMessage(message, statusMessages, messageType, processName);
						}
					}
				};

				// Conditions receive the token manager and message callback only through this
				// container.
				services.AddService(tokenManagerType, tokenManager);
				services.AddService(typeof(PrintMessageCallback), msgCallback);
				var result = false;
				// A null condition, meaning nothing was loaded, yields false and the page does not
				// go on.
				if (((IConditionEvaluator)tokenIdCondition)?.Evaluate(services) == true)
				{
					result = true;
				}

				if (AlwaysDisplayResults || Mode == BPProcessMode.BP_RUNMODE_TEST)
				{
					string statusMessage = result ? TestSucceededMessage : TestFailedMessage;
					// The summary is printed only for pages, never at document level.
					if (page != null)
					{
						PrintMessage(statusMessage, statusMessages, BPStatusMessageType.PatternMatchingTest);
					}
				}
				return result;
			}
			catch (Exception ex)
			{
				// Errors stop the page rather than reaching the host as a COM exception, unlike
				// the load and save paths.
				PrintErrorMessage(ex.Message, page);
				return false;
			}
		}

		/// <summary>
		/// Specifies if the result summary is printed even when the process does not run in test mode
		/// </summary>
		protected virtual bool AlwaysDisplayResults
		{
			get { return false; }
		}

		/// <summary>
		/// Get the message string when the test succeeds
		/// </summary>
		protected virtual string TestSucceededMessage
		{
			get { return Resources.TokenIdSuccessMessage; }
		}

		/// <summary>
		/// Gets the message string when the test fails
		/// </summary>
		protected virtual string TestFailedMessage
		{
			get { return Resources.TokenIdFailedMessage; }
		}

		/// <summary>
		/// Write the XML
		/// </summary>
		/// <param name="xmlWriter">The XML writer</param>
		public override void SaveProperties(IBPXMLMarkup xmlWriter)
		{
			try
			{
				xmlWriter.WriteStartElement("PageRange", PageRange.Range);
				xmlWriter.WriteEndElement();
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message, -2147221504);
			}
		}
	}
}
