/*
 * Holds the settings of the Custom process for editing in the designer and for storage. These are
 * an executable path, its arguments, and three switch-plus-path pairs for text, annotation and
 * location output. Each property setter raises a property-changed notification, with the old and
 * new value, only when the value differs. OnWriteSessionXmlProperties and
 * OnReadSessionXmlProperties write and read one fixed element sequence after the base class's
 * elements, so the two must change together. OnPublishProperties writes the same element names but
 * leaves out each output path whose switch is off.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.UI;
using Obnevio.QuickFields.Processes.Designers;
using Obnevio.UI;
using System;
using System.ComponentModel;
using System.Xml;

namespace Obnevio.QuickFields.Processes.Proxies
{
	/// <summary>
	/// Designer proxy for the Custom process.
	/// </summary>
	[SRDisplayName("CustomProcessDisplayName"),
	SRCategory("ProcessesCategory"),
	SRDescription("CustomProcessDesc"),
	SRBitmap("CustomProcessIcon"),
	DesignerCategory("preprocess|identification"),
	ProcessType(ProcessTypes.Desktop),
	SerializationProcessConverter(ProcessCategoryTypes.HostProcess,
	  ProcessCategoryTypes.ProxyProcess, typeof(CustomPagedProcessProxy)),
	ProcessSupport(false, false),
	HelpTopic(Keyword = "Custom Process"),
	LicenseFlag("Toolkit"),
	ProcessContext(ModifyImage = true),
	Designer(typeof(CustomProcessDesigner), typeof(BPItemDesigner))]
	public class CustomProcessProxy : PagedProcessProxy
	{
		#region Fields

		private string exePath;

		private string cmdLine;

		/// <summary>
		/// In each pair, First is the switch written as the Writes… element and Second is the path
		/// written beside it.
		/// </summary>
		private Pair<bool, string> textFile;
		private Pair<bool, string> annotationFile;
		private Pair<bool, string> locationFile;
		#endregion

		/// <summary>
		/// All three output pairs start switched off with empty paths, while exePath and cmdLine
		/// stay null until set or read from a session.
		/// </summary>
		public CustomProcessProxy()
			: base("CustomProcess.BPProcessEx.1")
		{

			this.textFile = new Pair<bool, string>(false, string.Empty);
			this.annotationFile = new Pair<bool, string>(false, string.Empty);
			this.locationFile = new Pair<bool, string>(false, string.Empty);
		}

		#region Properties

		[Sortable(2),
		SRDisplayName("CustomProcessPathDisplayName"),
		SRInstructions("CustomProcessPathInstructions"),
		HREditPanelHelp("CustomProcessPath_Title", "CustomProcessPath_Text"),
		EditControl(typeof(ExecutableFileBrowserEditControl), false, ShowInstructions = true)]
		public string ExecutablePath
		{
			get
			{
				return this.exePath;
			}
			set
			{
				// String equality is used, so assigning the same text raises no notification, but
				// going from null to an empty string does count as a change.
				if (this.exePath != value)
				{
					string oldValue = this.exePath;
					this.exePath = value;
					this.OnPropertyChanged("ExecutablePath", oldValue, value);
				}
			}
		}

		[Sortable(3),
		SRDisplayName("CustomProcessCmdLineDisplayName"),
		SRInstructions("CustomProcessCmdLineInstructions"),
		HREditPanelHelp("CustomProcessArgs_Title", "CustomProcessArgs_Text"),
		EditControl(typeof(TextBoxWithTokensEditControl), false, ShowInstructions = true)]
		public string CommandLine
		{
			get
			{
				return this.cmdLine;
			}
			set
			{
				if (this.cmdLine != value)
				{
					string oldValue = this.cmdLine;
					this.cmdLine = value;
					this.OnPropertyChanged("CommandLine", oldValue, value);
				}
			}
		}

		[Sortable(4),
		SRDisplayName("CustomProcessTextFileDisplayName"),
		SRInstructions("CustomProcessTextFileInstructions"),
		HREditPanelHelp("CustomProcessText_Title", "CustomProcessText_Text"),
		EditControl(typeof(CheckBoxWithTextTokensEditControl), false, ShowInstructions = false)]
		public Pair<bool, string> TextFile
		{
			get
			{
				return this.textFile;
			}
			set
			{
				if (this.textFile != value)
				{
					Pair<bool, string> oldValue = this.textFile;
					this.textFile = value;
					this.OnPropertyChanged("TextFile", oldValue, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether and to where the process instance should output location information.
		/// </summary>
		[Sortable(25),
		SRDisplayName("CustomProcess_LocationFileDisplayName"),
		SRInstructions("CustomProcess_LocationFileInstr"),
		HREditPanelHelp("CustomProcessLocations_Title", "CustomProcessLocations_Text"),
		EditControl(typeof(CheckBoxWithLocationTokensEditControl), false, ShowInstructions = false)]
		public virtual Pair<bool, string> LocationFile
		{
			get
			{
				return this.locationFile;
			}
			set
			{
				if (this.locationFile != value)
				{
					Pair<bool, string> oldValue = this.locationFile;
					this.locationFile = value;
					this.OnPropertyChanged("LocationFile", oldValue, value);
				}
			}
		}

		[Sortable(30),
		SRDisplayName("CustomProcessAnnotationFileDisplayName"),
		SRInstructions("CustomProcessAnnotationFileInstructions"),
		HREditPanelHelp("CustomProcessAnnotations_Title", "CustomProcessAnnotations_Text"),
		EditControl(typeof(CheckBoxWithAnnotationTokensEditControl), false, ShowInstructions = false)]
		public Pair<bool, string> AnnotationFile
		{
			get
			{
				return this.annotationFile;
			}
			set
			{
				if (this.annotationFile != value)
				{
					Pair<bool, string> oldValue = this.annotationFile;
					this.annotationFile = value;
					this.OnPropertyChanged("AnnotationFile", oldValue, value);
				}
			}
		}

		#endregion

		#region Process Features

		/// <summary>
		/// Loads the state of custom process from a session xml
		/// </summary>
		/// <param name="reader">The XmlReader to read from.</param>
		/// <param name="version">The version of the process.</param>
		/// <param name="provider">A service provider.</param>
		protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
		{
			// ReadElementString consumes elements in document order and throws if the current
			// element has a different name, so the base elements must be read first and this order
			// must match the writer exactly.
			base.OnReadSessionXmlProperties(reader, version, provider);

			this.ExecutablePath = reader.ReadElementString("ExePath");

			this.CommandLine = reader.ReadElementString("Arguments");

			// bool.Parse accepts the "True"/"False" text that bool.ToString writes; any other
			// content throws FormatException and stops the load.
			bool writesToCustomText = bool.Parse(reader.ReadElementString("WritesText"));
			string textLocation = reader.ReadElementString("TextPath");
			this.TextFile = new Pair<bool, string>(writesToCustomText, textLocation);

			writesToCustomText = bool.Parse(reader.ReadElementString("WritesAnnotations"));
			textLocation = reader.ReadElementString("AnnotationPath");
			this.AnnotationFile = new Pair<bool, string>(writesToCustomText, textLocation);
			writesToCustomText = bool.Parse(reader.ReadElementString("WritesLocations"));
			textLocation = reader.ReadElementString("LocationPath");
			// Unlike the lines above, this assigns the field rather than the property, so no
			// LocationFile change notification is raised and an override of LocationFile is not
			// called.
			this.locationFile = new Pair<bool, string>(writesToCustomText, textLocation);
		}

		/// <summary>
		/// Save state of custom process in a session xml
		/// </summary>
		/// <param name="writer">The XMLWriter to write to.</param>
		/// <param name="provider">A service provider.</param>
		protected override void OnWriteSessionXmlProperties(System.Xml.XmlWriter writer, IServiceProvider provider)
		{
			base.OnWriteSessionXmlProperties(writer, provider);

			// Paths are written whether or not their switch is on, so a disabled output keeps its
			// path across a save and a later load. A null path or argument string is written as an
			// empty element and reads back as an empty string.
			writer.WriteElementString("ExePath", this.ExecutablePath);

			writer.WriteElementString("Arguments", this.cmdLine);

			// bool.ToString yields "True" or "False", the forms the reader parses back.
			writer.WriteElementString("WritesText", this.textFile.First.ToString());
			writer.WriteElementString("TextPath", this.textFile.Second);

			writer.WriteElementString("WritesAnnotations", this.annotationFile.First.ToString());
			writer.WriteElementString("AnnotationPath", this.annotationFile.Second);
			writer.WriteElementString("WritesLocations", this.locationFile.First.ToString());
			writer.WriteElementString("LocationPath", this.locationFile.Second);
		}

		/// <summary>
		/// Save current runtime state of custom process to a process class xml
		/// </summary>
		/// <param name="writer">The XmlWriter to write to.</param>
		/// <param name="provider">A service provider.</param>
		protected override void OnPublishProperties(System.Xml.XmlWriter writer,
			IServiceProvider provider)
		{
			// No base elements are written here, only this process's own settings.
			writer.WriteElementString("ExePath", ExecutablePath);

			writer.WriteElementString("Arguments", cmdLine);

			writer.WriteElementString("WritesText", this.textFile.First.ToString());
			// The path is written only when its switch is on. For example, a textFile of (false,
			// "out.txt") produces just WritesText with False, so anything reading this output must
			// treat the path elements as optional.
			if (this.textFile.First)
			{
				writer.WriteElementString("TextPath", this.textFile.Second);
			}

			writer.WriteElementString("WritesAnnotations", this.annotationFile.First.ToString());
			if (this.annotationFile.First)
			{
				writer.WriteElementString("AnnotationPath", this.annotationFile.Second);
			}
			writer.WriteElementString("WritesLocations", this.locationFile.First.ToString());
			if (this.locationFile.First)
			{
				writer.WriteElementString("LocationPath", this.locationFile.Second);
			}


		}

		#endregion

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override bool IsTextRelevant
		{
			// Always reports true; the attributes hide it from property grids and from code
			// completion.
			get { return true; }
		}

		#region Nested Types

		/// <summary>
		/// File-browser edit control named by the EditControl attribute on ExecutablePath; its only
		/// change is setting the browse filter from the resource string.
		/// </summary>
		protected class ExecutableFileBrowserEditControl : FileBrowserEditControl
		{
			public ExecutableFileBrowserEditControl()
			{
				Filter = Resources.CustomProcess_FileFilter;
			}

		}

		#endregion

	}

	
}
