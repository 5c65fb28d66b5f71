/*
 * Holds the Bates numbering settings for a process: a pattern and starting count pair, a page or
 * document frequency, and an increment. The count is mirrored in a session variable named after
 * the process and scoped by document class. Reading NumberingFormat pulls that count in, and
 * assigning it pushes the count back out. GetTokens exposes the values for the chosen frequency.
 * The settings are saved to session XML in a fixed element order and published flat with the
 * document class and session keys.
 */
using System;
using System.Collections.ObjectModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using Obnevio.ComponentModel;

namespace Obnevio.QuickFields.Processes.Proxies
{
	/// <summary>
	/// Provides a process proxy to increment Numbers in placement and overlay.
	/// </summary>
	[SRDisplayName("BatesNumberingProcessDisplayName")]
	[SRCategory("ProcessesCategory")]
	[SRDescription("BatesNumberingProcessDesc")]
	[SRBitmap("BatesProcessIcon")]
	[System.ComponentModel.DesignerCategory("preprocess|process")]
	[ProcessTypeConversion(ProcessCategoryTypes.Process | ProcessCategoryTypes.Preprocess)]
	[ProcessSupport(false, false, SupportLies = false)]
	[LicenseFlag("Bates Numbering")]
	[HelpTopic(Keyword = "Bates Numbering")]
	public sealed class BatesProcessProxy : ProcessProxy
	{
		/// <summary>
		/// First is the numbering pattern and Second is the count as text. The getter may swap in a
		/// new pair carrying the session's count.
		/// </summary>
		private Pair<string, string> format;
		private NumberingFrequency numbering;
		private int increment;

		/// <summary>
		/// Assigning through the properties raises change events and calls UpdateSessionVariable.
		/// That call changes nothing unless the session already holds a count variable.
		/// </summary>
		public BatesProcessProxy()
			: base("QFBates.BPProcessEx.1")
		{
			this.NumberingFormat = new Pair<string, string>("[####]", "1");
			this.Numbering = NumberingFrequency.Page;
			this.Increment = 1;
		}

		#region Properties

		[Sortable(3)]
		[SRDisplayName("BatesFormatDisplayName")]
		[EditControl("Obnevio.BatchProcessor.UI.NumberingFormatEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = false)]
		[HREditPanelHelpItem("Bates_Format_Title", "Bates_Format_Text", 1)]
		[HREditPanelHelpItem("Bates_Count_Title", "Bates_Count_Text", "Bates_Count_Example", 2)]
		public Pair<string, string> NumberingFormat
		{
			get
			{
				// Callers see the session's current count rather than the last assigned one. For
				// example, a stored "1" with a session value of "17" returns a pair ending in
				// "17".
				RefreshNumberingCount();
				return format;
			}
			set
			{
				if (format != value)
				{
					Pair<string, string> oldVal = format;
					format = value;
					// This runs before the change notification, so a listener that reads
					// NumberingFormat meets the new count in the session instead of being pulled
					// back to the old one.
					UpdateSessionVariable();
					OnPropertyChanged("NumberingFormat", oldVal, value);
				}
			}
		}

		[Sortable(4)]
		[SRDisplayName("BatesNumberingDisplayName")]
		[SRInstructions("BatesNumberingInstructions")]
		[EditControl(typeof(BatesTypeEditControl), false)]
		[HREditPanelHelpItem("Bates_NumberingPage_Title", "Bates_NumberingPage_Text", 1)]
		[HREditPanelHelpItem("Bates_NumberingDoc_Title", "Bates_NumberingDoc_Text", 2)]
		public NumberingFrequency Numbering
		{
			get { return numbering; }
			set
			{
				if (numbering != value)
				{
					NumberingFrequency oldType = numbering;
					numbering = value;
					OnPropertyChanged("Numbering", oldType, value);
				}
			}
		}

		[Sortable(5)]
		[SRDisplayName("BatesIncrementDisplayName")]
		[SRInstructions("BatesIncrementInstructions")]
		[EditControl("Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI", new object[] { 1, 99999, 55 }, false)]
		[HREditPanelHelp("Bates_Increment_Title", "Bates_Increment_Text")]
		public int Increment
		{
			get { return increment; }
			set
			{
				if (increment != value)
				{
					int oldValue = increment;
					increment = value;
					OnPropertyChanged("Increment", oldValue, value);
				}
			}
		}

		#endregion

		#region Overridden ProcessProxy methods

		public override ReadOnlyCollection<Token> GetTokens()
		{
			// Clearing first stops repeated calls from piling up tokens.
			ClearTokens();

			// Document numbering gives one current-value token, and page numbering gives first and
			// latest tokens. Each name comes from a resource pattern formatted with the process
			// Name.
			if (Numbering == NumberingFrequency.Document)
			{
				Token currentToken = new Token(string.Format(Resources.BatesCurrentToken, Name), TokenType.QFVariable, this, Name);
				AddToken(currentToken);
			}
			else
			{
				Token latestToken = new Token(string.Format(Resources.BatesFirstToken, Name), TokenType.QFVariable, this, Name);
				Token stampedToken = new Token(string.Format(Resources.BatesLatestToken, Name), TokenType.QFVariable, this, Name);
				AddToken(latestToken);
				AddToken(stampedToken);
			}

			return base.GetTokens();
		}

		protected override void OnReadSessionXmlProperties(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
		{
			base.OnReadSessionXmlProperties(reader, version, provider);

			// DO NOT CHANGE THE ORDER OF THESE ELEMENTS!!!
			reader.ReadStartElement("NumberingFormat");
			// The reader is strictly sequential. Elements must appear exactly as
			// OnWriteSessionXmlProperties writes them, or the read throws, as do an unknown enum
			// name or a non-numeric increment.
			string numFormat = reader.ReadElementString("Format");
			string numCount = reader.ReadElementString("Count");
			NumberingFormat = new Pair<string, string>(numFormat, numCount);
			reader.ReadEndElement();
			Numbering = (NumberingFrequency)Enum.Parse(typeof(NumberingFrequency), reader.ReadElementString("Numbering"));
			Increment = int.Parse(reader.ReadElementString("Increment"));
		}

		protected override void OnWriteSessionXmlProperties(System.Xml.XmlWriter writer, IServiceProvider provider)
		{
			base.OnWriteSessionXmlProperties(writer, provider);

			// DO NOT CHANGE THE ORDER OF THESE ELEMENTS!!!
			writer.WriteStartElement("NumberingFormat");
			// Getting NumberingFormat refreshes it first, so the saved count is the session's
			// current value.
			writer.WriteElementString("Format", NumberingFormat.First);
			writer.WriteElementString("Count", NumberingFormat.Second);
			writer.WriteEndElement();
			writer.WriteElementString("Numbering", Numbering.ToString());
			writer.WriteElementString("Increment", Increment.ToString());
		}

		/// <summary>
		/// Write the xml of this process's custom properties to the provided XmlWriter.
		/// </summary>
		/// <param name="writer">The XmlWriter to write the xml to.</param>
		/// <param name="provider">The service provider.</param>
		protected override void OnPublishProperties(System.Xml.XmlWriter writer, IServiceProvider provider)
		{
			base.OnPublishProperties(writer, provider);

			// DO NOT CHANGE THE ORDER OF THESE ELEMENTS!!!
			writer.WriteElementString("Format", NumberingFormat.First);
			writer.WriteElementString("Count", NumberingFormat.Second);
			writer.WriteElementString("Numbering", Numbering.ToString());
			writer.WriteElementString("Increment", Increment.ToString());

			Session session = QFManager.CurrentSession;
			DocumentClass docClass = BPManager.Instance.FindDocumentClass(this);

			// The literal text "null" stands in when no document class or session is found.
			writer.WriteElementString("DocumentClassGuid", docClass != null ? docClass.Key : "null");
			writer.WriteElementString("SessionGuid", session != null ? session.Key : "null");
		}

		#endregion

		private void RefreshNumberingCount()
		{
			// For a process named "Bates1" this builds the key "Bates1_CurrentCount". It is looked
			// up under the document class name, or under an empty name when there is no class.
			string currCountString = string.Format("{0}_{1}", Name, "CurrentCount");
			QuickFields.Runtime.QFSessionProcessor sessionProc = BPManager.Instance.SessionProcessor as QuickFields.Runtime.QFSessionProcessor;
			if (sessionProc != null)
			{
				DocumentClass docClass = BPManager.Instance.FindDocumentClass(this);
				string docClassName = docClass != null ? docClass.Name : string.Empty;

				string currentCountFromSessionVar = sessionProc.SessionVariables.GetVariable(currCountString, docClassName) as string;
				if (currentCountFromSessionVar != null)
				{
					try
					{
						int curInt;
						// A non-integer stored count means the session value is ignored. A
						// non-integer session value throws inside the try, leaving format
						// unchanged.
						if (int.TryParse(format.Second, out curInt))
						{
							int sessInt = int.Parse(currentCountFromSessionVar);
							if (curInt != sessInt)
							{
								// This writes the field directly, so no change event is raised.
								format = new Pair<string, string>(format.First, currentCountFromSessionVar);
							}
						}
					}
					catch (Exception) //Don't care about these if they happen
					{ }
				}
			}
		}

		private void UpdateSessionVariable()
		{
			int val;
			// The session is never touched for a non-integer count. It is also only updated when
			// the variable already exists, since it is never created here.
			if (int.TryParse(format.Second, out val))
			{
				string currCountString = string.Format("{0}_{1}", Name,
					"CurrentCount");
				if (BPManager.Instance != null)
				{
					QuickFields.Runtime.QFSessionProcessor sessionProc = BPManager.Instance.SessionProcessor as QuickFields.Runtime.QFSessionProcessor;
					if (sessionProc != null)
					{
						DocumentClass docClass = BPManager.Instance.FindDocumentClass(this);
						string docClassName = docClass != null ? docClass.Name : string.Empty;

						string currentCountFromSessionVar = sessionProc.SessionVariables.GetVariable(currCountString, docClassName) as string;
						if (currentCountFromSessionVar != null)
						{
							try
							{
								// The comparison is on text, so "01" and "1" count as different
								// and the new text is written.
								if (string.Compare(format.Second, currentCountFromSessionVar) != 0)
								{
									sessionProc.SessionVariables.SetVariable(currCountString, format.Second.ToString(), docClassName);
								}
							}
							catch (Exception) //Don't care, don't propogate
							{ }
						}
					}
				}
			}
		}
	}
}
