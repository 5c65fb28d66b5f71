/*
 * Applies a list of regular-expression substitution rules either to token values or to the lines
 * of the page's text file. LoadProperties fills nine lists so that index i in each list describes
 * rule i, and SaveProperties writes those lists back. OnProcess runs the rules in order. A token
 * rule resolves its search text and then either overwrites a single existing token or adds a new
 * token named after the rule. A text rule edits the lines in its line range, and the file is
 * rewritten once at the end. LoadProperties must run first, and if it fails, OnProcess returns
 * false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using BPINTERFACES81Lib;

namespace Obnevio.QuickFields.Processes.Runtime
{
	/// <summary>
	/// Process performs text transformations on the page text document or any available tokens and adds them.
	/// </summary>
	[Guid("62FD3AA6-D93F-4daa-879A-9B9CC1EC7698")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("TokenSubstitution.BPProcessEx.1")]
	[ComVisible(true)]
	[LicenseProvider(typeof(QFLicenseProvider))]
	public class TextSubstitutionProcess : BPProcess, IBPProcessEx
	{
		/// <summary>
		/// These lists run in parallel: each Substitution element adds one entry to every list, so
		/// when loading succeeds their counts stay equal and index i refers to one rule throughout.
		/// </summary>
		private List<string> names = new List<string>();
		private List<bool> matchTokens = new List<bool>();
		private List<string> searchInputs = new List<string>();
		private List<string> lines = new List<string>();
		private List<string> regexps = new List<string>();
		private List<string> substitutions = new List<string>();
		private List<bool> matchCases = new List<bool>();
		private List<bool> subInPlaces = new List<bool>();
		private List<bool> clearInvalids = new List<bool>();
		/// <summary>
		/// Set when LoadProperties throws, so that OnProcess refuses to run on a partly loaded rule
		/// set.
		/// </summary>
		private bool loadError = false;
		/// <summary>
		/// True if any rule has Type Text. This makes OnProcess read the page text file and skip
		/// runs that have no page.
		/// </summary>
		private bool useText = false;

		/// <summary>
		/// Token Substitution Process constructor
		/// </summary>
		public TextSubstitutionProcess()
		{
			LicenseManager.Validate(typeof(TextSubstitutionProcess), this);
		}

		/// <summary>
		/// Reads the XML.
		/// </summary>
		/// <param name="xmlReader">The XML reader.</param>
		public override void LoadProperties(IBPXMLMarkup xmlReader)
		{
			try
			{
				string node = xmlReader.GetCurrentElementName();
				// Header pass: elements are skipped until Substitutions, and along the way the
				// Name is taken from Process and the range from PageRange.
				while (node != "Substitutions") //read header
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
				// Steps past the Substitutions element itself so the rule loop starts at its first
				// child.
				xmlReader.ReadToNextElement();
				node = xmlReader.GetCurrentElementName();
				// The next element named Process ends the rule list.
				while (node != "Process") // go and read till end element
				{
					if (node == "Substitution") //read each specification
					{
						names.Add(xmlReader.ReadAttribute("Name"));
						string searchType = xmlReader.ReadAttribute("Type");
						// Enum.Parse throws for a Type that is not a SearchType member, and the
						// catch turns that into a load error.
						SearchType st = (SearchType)Enum.Parse(typeof(SearchType), searchType);
						matchTokens.Add(st == SearchType.Token);
						if (st == SearchType.Text)
						{
							useText = true;
						}
						searchInputs.Add(xmlReader.ReadAttribute("SearchText"));
						lines.Add(xmlReader.ReadAttribute("Lines"));
						string regExp = xmlReader.ReadAttribute("RegExp");
						// ".*" is stored as ".+" because Regex.Replace("abc", ".*", "X") gives
						// "XX": the pattern also matches the empty string at the end. With ".+"
						// the result is "X". The stored ".+" is also what SaveProperties writes
						// back.
						if (regExp == ".*")
						{
							regexps.Add(".+"); //match everythign but new lines
						}
						else
						{
							regexps.Add(regExp);
						}
						substitutions.Add(xmlReader.ReadAttribute("Replacement"));
						// bool.Parse accepts only "True" or "False" in any case, so a missing or
						// malformed MatchCase or SubstituteInPlace value fails the whole load.
						matchCases.Add(bool.Parse(xmlReader.ReadAttribute("MatchCase")));
						subInPlaces.Add(bool.Parse(xmlReader.ReadAttribute("SubstituteInPlace")));
						string invalidValue = xmlReader.ReadAttribute("ClearNotFound");
						bool value = false;
						// ClearNotFound is optional: a missing, empty or unparsable value means
						// false.
						if (!string.IsNullOrEmpty(invalidValue) && bool.TryParse(invalidValue, out value))
						{
							clearInvalids.Add(value);
						}
						else
						{
							clearInvalids.Add(false);
						}
					}
					xmlReader.ReadToNextElement();
					node = xmlReader.GetCurrentElementName();
				}
			}
			catch (Exception ex)
			{
				loadError = true;
				// Any failure marks the load as failed and rethrows the original message as a
				// COMException.
				throw new COMException(ex.Message, -2147221499);
			}
		}

		/// <summary>
		/// Main function that performs process action.
		/// </summary>
		/// <param name="context">Context object</param>
		protected override bool OnProcess(IBPContext context)
		{
			if (loadError)
			{
				return false;
			}

			IBPTokenManager tokenManager;
			IBPStatusMessages statusMessages;
			// Without a page, any text rule makes the whole process return true untouched, which
			// skips the token rules as well.
			if (context.Page == null)
			{
				if (useText)
				{
					return true;
				}
				tokenManager = context.Document.GetTokenManager(); //may be null
				statusMessages = context.Document.GetStatusMessages();
			}
			else
			{
				tokenManager = context.Page.GetTokenManager();
				statusMessages = context.Page.GetStatusMessages();
			}

			List<string> page = null;
			bool hasText = false;
			IBPPageRange pageRange = null;
			if (useText)
			{
				// A page without text gets a quality-control message and hasText stays false, so
				// text rules are skipped while token rules still run.
				if (context.Page.Text == null) //no text, send out warning
				{
					PrintMessage(Resources.NoTextFound, statusMessages, BPStatusMessageType.QualityControl);
				}
				else
				{
					page = new List<string>();
					pageRange = CreatePageRange();
					pageRange.set_Properties("SUPPORTSNEGATIVES", true); //make sure the page range is the same as code

					//open file, read into list
					FileStream fs = new FileStream(context.Page.Text.Filename, FileMode.Open);
					// ReadLine drops line endings; they are restored as Environment.NewLine when
					// the file is written.
					StreamReader sr = new StreamReader(fs);
					string line;
					while ((line = sr.ReadLine()) != null)
					{
						page.Add(line);
					}
					fs.Close();
					// Each line counts as one page for the range, so line j is tested as position
					// j+1 at the InRange check.
					pageRange.set_Properties("NUMPAGES", page.Count);
					// An empty file leaves hasText false, so the file is not rewritten.
					if (page.Count > 0)
					{
						hasText = true; //writing later
					}
				}
			}

			// Rules run in configuration order, and text rules change the page list in place, so
			// each later rule sees the output of the earlier ones.
			for (int i = 0; i < regexps.Count; i++) //loop searches with replaces
			{
				// Multiline makes ^ and $ match at every line break inside a value. IgnoreCase
				// applies unless MatchCase is set.
				RegexOptions reOptions = RegexOptions.Multiline
					| (matchCases[i] ? RegexOptions.None : RegexOptions.IgnoreCase);
				var regexp = new Regex(regexps[i], reOptions);
				if (matchTokens[i]) //if not using text, then ok to do this
				{
					string value = ResolveTokens(context, searchInputs[i]);
					string result = regexp.Replace(value, substitutions[i]);
					// If nothing changed, the result is cleared. For example, value "ABC" with
					// pattern "\d+" yields "ABC" again, so the result becomes empty. A match
					// replaced by identical text is also cleared.
					if (clearInvalids[i] && value == result)
					{
						result = string.Empty;
					}
					// If only one token is specified in the search text
					// then the token is resolved and can be used
					// for the "Substitute in Place" option.
					bool canSubstitute = true;
					if (subInPlaces[i])
					{
						// Substitution in place happens only when the search text holds exactly
						// one token and the manager knows it. Otherwise the value falls through to
						// a new token named after the rule.
						List<TokenParserMatch> tokens = TokenParser.RetrieveTokens(searchInputs[i]);
						if (tokens.Count == 1 && tokenManager.IsToken(tokens[0].TokenName))
						{
							tokenManager.GetToken(tokens[0].TokenName).TokenValue = result;
							canSubstitute = false;
						}
					}

					if (canSubstitute)
					{
						IBPToken token = CreateToken(names[i], result);
						tokenManager.AddToken(token);
					}

					string message;
					// The reported name is the token that actually received the value.
					if (!canSubstitute)
					{
						message = string.Format(Resources.PatternMatchingTestFormat,
							TokenParser.RetrieveTokens(searchInputs[i])[0].TokenName, result);
					}
					else
					{
						message = string.Format(Resources.PatternMatchingTestFormat, names[i], result);
					}
					PrintMessage(message, statusMessages, BPStatusMessageType.PatternMatchingTest);
				}
				else if (hasText) // do for page text
				{
					// The shared range object is retargeted to this rule's Lines before the line
					// scan.
					pageRange.Range = lines[i];
					for (int j = 0; j < page.Count; j++)
					{
						if (pageRange.InRange(j + 1))
						{
							page[j] = regexp.Replace(page[j], substitutions[i]);
						}
					}
				}
			}

			if (hasText) //write out page
			{
				// Overwrites the file as UTF-16 and joins lines with Environment.NewLine, with
				// none after the last line. page[0] exists because hasText requires at least one
				// line.
				TextWriter output = new StreamWriter(context.Page.Text.Filename, false, Encoding.Unicode);
				output.Write(page[0]);
				for (int i = 1; i < page.Count; i++) //catch line breaks
				{
					output.Write(Environment.NewLine);
					output.Write(page[i]);
				}
				output.Close();
			}
			return true;
		}

		/// <summary>
		/// Write the XML
		/// </summary>
		/// <param name="xmlWriter">The XML writer</param>
		public override void SaveProperties(IBPXMLMarkup xmlWriter)
		{
			try
			{
				// Attribute names written here match those read by LoadProperties.
				xmlWriter.WriteStartElement("PageRange", null);
				xmlWriter.WriteAttribute("Range", PageRange.Range);
				xmlWriter.WriteEndElement();
				xmlWriter.WriteStartElement("Substitutions", null);
				// One Substitution element is written per rule index, using the same attribute
				// names the loader expects.
				for (int i = 0; i < regexps.Count; i++)
				{
					xmlWriter.WriteStartElement("Substitution", null);
					xmlWriter.WriteAttribute("Name", names[i]);
					xmlWriter.WriteAttribute("Type", (matchTokens[i] ? SearchType.Token : SearchType.Text).ToString());
					xmlWriter.WriteAttribute("SearchText", searchInputs[i]);
					xmlWriter.WriteAttribute("Lines", lines[i]);
					xmlWriter.WriteAttribute("RegExp", regexps[i]);
					xmlWriter.WriteAttribute("Replacement", substitutions[i]);
					xmlWriter.WriteAttribute("MatchCase", matchCases[i].ToString());
					xmlWriter.WriteAttribute("SubstituteInPlace", subInPlaces[i].ToString());
					xmlWriter.WriteAttribute("ClearNotFound", clearInvalids[i].ToString());
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message, -2147221499);
			}
		}
	}
}
