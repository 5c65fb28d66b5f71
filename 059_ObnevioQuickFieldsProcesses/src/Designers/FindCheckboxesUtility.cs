using System;
using System.Diagnostics;
using System.Drawing;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using System.Xml;
using Obnevio.Project;
using Obnevio.QuickFields.Processes.Proxies;


namespace Obnevio.QuickFields.Processes.Designers
{
	/// <summary>
	/// This is a class for accessing and manipulating bubble checkbox findin utilities.
	/// </summary>
	public class FindCheckboxesUtility : IDisposable
	{

		private Process findRegionsProcess = null;
		private int lastExitCode = 0;
		/// <summary>
		/// By default both exchange files are fixed names in the temp folder, so instances that
		/// share these defaults use the same files.
		/// </summary>
		private string optionsXmlPath = System.IO.Path.GetTempPath() + "LFOMROptions.xml";
		private string outputXmlPath = System.IO.Path.GetTempPath() + "LocationInfo.xml";
		private string utilityPath = "CheckBoxDetection.exe";
		private ZonePropertiesTemplate checkboxTemplate = null;

		/// <summary>
		/// Default FindCheckboxes method.  Call SetPath before calling FindCheckboxes
		/// to set the paths of the options Xml File, and the output file. These files
		/// will be created and deleted by the utility.
		/// </summary>
		public FindCheckboxesUtility() { }

		/// <summary>
		/// FindCheckboxes Method.
		/// </summary>
		/// <param name="optionsXmlPath">The location of the xml file to write options to.</param>
		/// <param name="outputXmlPath">The location of the file to output results of the utility to.</param>
		public FindCheckboxesUtility(string optionsXmlPath, string outputXmlPath)
		{
			this.optionsXmlPath = optionsXmlPath;
			this.outputXmlPath = outputXmlPath;
		}

		/// <summary>
		/// Gets the exit code of the last run of the checkbox utility.
		/// </summary>
		/// <value>The exit code.</value>
		public int ExitCode
		{
			get
			{
				// Returns 0 before any run, which looks the same as a successful run.
				if ( findRegionsProcess == null )
					return 0;
				else
					return lastExitCode;
			}
		}

		/// <summary>
		/// Zone properties template to apply to all found annotations.
		/// Will be created by default if set to null.
		/// </summary>
		/// <value>The template.</value>
		public ZonePropertiesTemplate Template
		{
			get
			{
				if ( checkboxTemplate == null )
					checkboxTemplate = new AutoOMRZoneTemplate( "FindCheckboxesUtility" );
				return checkboxTemplate;
			}
			set
			{
				checkboxTemplate = value;
			}
		}

		/// <summary>
		/// Sets the utility path.
		/// </summary>
		/// <param name="utilityFilePath">The utility file path.</param>
		public void SetUtilityPath( string utilityFilePath )
		{
			utilityPath = utilityFilePath;
		}

		/// <summary>
		/// Finds the checkboxes.
		/// </summary>
		/// <param name="matchRegion">The match region.</param>
		/// <param name="lookRegion">The search region.</param>
		/// <param name="searchEntireImage">This option overrides all of the lookRegion paramaters and forces the searcher to look over the entire page.</param>
		/// <param name="confidence">The confidence.</param>
		/// <param name="imageFile">The image filepath.</param>
		/// <param name="designer">The designer.</param>
		/// <returns></returns>
		public AutoOMRCollectionZoneCollection FindCheckboxes(Rectangle matchRegion, Rectangle lookRegion, bool searchEntireImage, int confidence, string imageFile, AutoOMRItemDesigner designer)
		{
			AutoOMRCollectionZoneCollection checkboxAnnotations = new AutoOMRCollectionZoneCollection( designer );
			try
			{
				// The utility runs only when both regions have positive size; otherwise an
				// existing output file is parsed as it stands.
				if ( matchRegion.Size.Height > 0 && matchRegion.Size.Width > 0 && lookRegion.Size.Height > 0 && lookRegion.Size.Width > 0 )
				{
					this.findRegionsProcess = new Process();
					this.findRegionsProcess.StartInfo.FileName = this.utilityPath;
					this.findRegionsProcess.StartInfo.UseShellExecute = false;
					this.findRegionsProcess.StartInfo.RedirectStandardOutput = true;
					this.findRegionsProcess.StartInfo.CreateNoWindow = true;
					this.findRegionsProcess.StartInfo.ErrorDialog = true;
					// The options path is quoted so a temp path that contains spaces reaches the
					// utility as one argument.
					this.findRegionsProcess.StartInfo.Arguments = string.Format("\"{0}\"", this.optionsXmlPath);
					using ( XmlTextWriter writer = new XmlTextWriter( this.optionsXmlPath, null ) )
					{
						writer.Formatting = Formatting.Indented;
						writer.WriteStartElement( "OMROptions" );
						writer.WriteElementString( "Left", matchRegion.Left.ToString() );
						writer.WriteElementString( "Right", matchRegion.Right.ToString() );
						writer.WriteElementString( "Top", matchRegion.Top.ToString() );
						writer.WriteElementString( "Bottom", matchRegion.Bottom.ToString() );
						// The percentage becomes a fraction, so 85 is written as 0.85, with a point
						// in every culture.
						writer.WriteElementString( "Confidence", ( ( (double) confidence ) / 100 ).ToString( System.Globalization.CultureInfo.InvariantCulture ) );
						writer.WriteElementString( "ImagePath", imageFile );
						writer.WriteElementString( "OutputPath", this.outputXmlPath );
						writer.WriteElementString( "LookLeft", lookRegion.Left.ToString() );
						writer.WriteElementString( "LookRight", lookRegion.Right.ToString() );
						writer.WriteElementString( "LookTop", lookRegion.Top.ToString() );
						writer.WriteElementString( "LookBottom", lookRegion.Bottom.ToString() );
						// When true, the utility is told to ignore the Look* bounds and search the
						// whole page.
						writer.WriteElementString( "LookWholePage", searchEntireImage.ToString() );
						writer.WriteEndElement();
					}
					this.findRegionsProcess.Start();
					// Blocks the calling thread with no timeout until the utility exits.
					this.findRegionsProcess.WaitForExit();
					this.lastExitCode = this.findRegionsProcess.ExitCode;
					if ( this.findRegionsProcess.ExitCode != 0 )
					{
						// A nonzero exit returns an empty collection; the exit code is kept
						// before closing so the ExitCode property can still report it.
						this.findRegionsProcess.Close();
						return checkboxAnnotations;
					}
				}

				// A missing output file is treated as no checkboxes found, not as an error.
				if ( !System.IO.File.Exists( this.outputXmlPath ) )
				{
					return checkboxAnnotations;
				}

				XmlReaderSettings readerSettings = new XmlReaderSettings();
				readerSettings.IgnoreComments = true;
				readerSettings.IgnoreWhitespace = true;
				readerSettings.IgnoreProcessingInstructions = true;
				readerSettings.CheckCharacters = false;
				using ( XmlReader xmlReader = XmlReader.Create( this.outputXmlPath, readerSettings ) )
				{
					if ( xmlReader.ReadToFollowing( "CheckBoxes" ) )
					{
						if ( !xmlReader.IsEmptyElement )
						{
							// Moves onto the first child, and each element is read as a CheckBox;
							// the loop ends at the first sibling with any other name.
							xmlReader.Read();
							do
							{
								int x1, y1, x2, y2, row, col, index;
								x1 = Serialization.XmlUtility.GetAttributeAsInt32( xmlReader, "x1" );
								y1 = Serialization.XmlUtility.GetAttributeAsInt32( xmlReader, "y1" );

								x2 = Serialization.XmlUtility.GetAttributeAsInt32( xmlReader, "x2" );
								y2 = Serialization.XmlUtility.GetAttributeAsInt32( xmlReader, "y2" );

								row = Serialization.XmlUtility.GetAttributeAsInt32( xmlReader, "row" );
								col = Serialization.XmlUtility.GetAttributeAsInt32( xmlReader, "col" );
								index = Serialization.XmlUtility.GetAttributeAsInt32( xmlReader, "subcol" );
								string name = xmlReader.GetAttribute( "name" );

								// The utility gives corner coordinates, so the width and height
								// are computed; x1=10 and x2=40 give a width of 30.
								Rectangle newRectangle = new Rectangle( x1, y1, x2 - x1, y2 - y1 );
								// The zone type comes from the template, and the cast needs that
								// type to derive from AutoOMRZone.
								AutoOMRZone checkboxZone = (AutoOMRZone) Activator.CreateInstance( this.Template.ZoneType );
								this.Template.ApplyAnnotationProperties( checkboxZone );
								checkboxZone.Rectangle = newRectangle;
								checkboxZone.Name = name;
								checkboxZone.Row = row;
								checkboxZone.Column = col;
								checkboxZone.Index = index;

								checkboxAnnotations.Add( checkboxZone );
							}
							while ( xmlReader.Read() && xmlReader.Name == "CheckBox" );
						}
					}
				}
			}
			catch ( Exception e )
			{
				// Win32Exception comes from Process.Start when the executable cannot be launched,
				// so the user is told the utility is missing.
				if ( e is System.ComponentModel.Win32Exception )
				{
					BPManager.ShowErrorBox( Resources.FindCheckboxesMissing );
					BaseProject.ShowErrorMessage( new Exception( Resources.FindCheckboxesMissing ), true );
				}
				else
				{
					BPManager.ShowErrorBox( e.Message );
					BaseProject.ShowErrorMessage( e, true );
				}
			}
			// Errors are reported to the user and never thrown; the caller receives whatever zones
			// were collected before the failure.
			return checkboxAnnotations;
		}


		/// <summary>
		/// Deletes the temp files that were used by the utility.
		/// </summary>
		public void Dispose()
		{
			try
			{
				// File.Delete does not throw for a missing file; only IOException is suppressed,
				// so other errors such as access denied still propagate.
				System.IO.File.Delete( this.optionsXmlPath );
			}
			catch ( System.IO.IOException ) { }
			try
			{
				System.IO.File.Delete( this.outputXmlPath );
			}
			catch ( System.IO.IOException ) { }
			try
			{
				if ( findRegionsProcess != null )
				{
					findRegionsProcess.Dispose();
					findRegionsProcess = null;
				}
			}
			catch ( System.IO.IOException ) { }
		}

	}
}
