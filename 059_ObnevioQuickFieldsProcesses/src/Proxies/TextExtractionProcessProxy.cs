/*
 * Holds the settings of a paged text extraction process: which file types to extract text from,
 * whether the PDF IFilter is used, and how many lines make a page. The settings are saved to
 * session XML after the base properties as UsePDFIFilter, ExtractTypes and LinesPerPage elements,
 * with the file types joined by a | character, and read back in that order. A published form lists
 * each file type separately. The process takes e-documents and not images.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.Serialization;
using Obnevio.BatchProcessor.UI;
using Obnevio.UI.EditPanel;
using Obnevio.QuickFields.ComponentModel.Design;

namespace Obnevio.QuickFields.Processes.Proxies
{
    [SRDisplayName("TextExtractionProcessDisplayName")]
    [SRDescription("TextExtractionProcessDesc")]
    [SRCategory("ProcessesCategory")]
    [SRBitmap("TextExtractionIcon")]
    [DesignerCategory("preprocess")]
    [ProcessTypeConversion(ProcessCategoryTypes.PostProcess)]
    [ProcessSupport(false, false, SupportLies = false)]
    [HelpTopic(Keyword = "Text Extraction")]
    [Designer(typeof(QFEDocProcessDesigner), typeof(BPItemDesigner))]
    public class TextExtractionProcessProxy : PagedProcessProxy
    {
        /// <summary>
        /// Created in the constructor; session reading changes its members in place rather than
        /// replacing it.
        /// </summary>
        private TextExtractionOptions options;
        private Int32 linesPerPage;

        public TextExtractionProcessProxy()
            : base("QFTextExtract.BPProcessEx.1")
        {
            this.options = new TextExtractionOptions();
            // Defaults to 60 lines per page, the same 60 passed to the numeric edit control along
            // with 1 and 254.
            this.linesPerPage = 60;
        }

        [Sortable(3)]
        [SRDisplayName("TextExtractionFileTypesDisplayName")]
        [SRInstructions("TextExtractionFileTypesDesc")]
        [EditControl(typeof(FileTypesEditControl2), false)]
        [HREditPanelHelp("TextExtraction_FileTypes_Title", "TextExtraction_FileTypes_Text")]
        public TextExtractionOptions ExtractionOptions
        {
            get
            {
                return this.options;
            }
            set
            {
                this.options = value;
            }
        }

        [Sortable(5)]
        [SRDisplayName("TextExtractionLinesPerPageDisplayName")]
        [SRInstructions("TextExtractionLinesPerPageInstructions")]
        [EditControl("Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI", new object[] { 1, 254, 60 }, false)]
        [HREditPanelHelp("TextExtraction_LinesPerPage_Title", "TextExtraction_LinesPerPage_Text")]
        public Int32 LinesPerPage
        {
            get
            {
                return this.linesPerPage;
            }
            set
            {
                if (this.linesPerPage != value)
                {
                    int i = this.linesPerPage;
                    this.linesPerPage = value;
                    this.OnPropertyChanged("LinesPerPage", i, value);
                }
            }
        }

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
            // UsePDFIFilter is optional in the session: when the reader is on that element its
            // boolean content is read, otherwise the filter is switched on.
            if (reader.Name == "UsePDFIFilter")
            {
                ExtractionOptions.UsePDFIFilter = XmlUtility.ReadElementContentAsBoolean(reader, "UsePDFIFilter");
            }
            else
            {
                ExtractionOptions.UsePDFIFilter = true;
            }

            // ExtractTypes must come next; its text is split on |, so "pdf|doc" gives two types,
            // while empty text gives a list holding one empty string.
            string[] fileTypes = reader.ReadElementString("ExtractTypes").Split('|');
            ExtractionOptions.FileTypes = new List<String>(fileTypes);
            // Assigned to the field directly, so loading raises no LinesPerPage change;
            // non-numeric text makes Convert.ToInt32 throw.
            this.linesPerPage = Convert.ToInt32(reader.ReadElementString("LinesPerPage"));
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);
            // The element order written here, UsePDFIFilter, ExtractTypes, LinesPerPage, is the
            // order the reader expects.
            XmlUtility.WriteElementString(writer, "UsePDFIFilter", options.UsePDFIFilter);
            // These are the only formats that should be extracted.
            // We store them as strings and separate each type with a | character.
            String fileTypes;
            // Joins the types with |: pdf and doc become "pdf|doc", a single type is written as
            // is, and an empty list writes an empty element.
            if (options.FileTypes.Count < 1)
            {
                fileTypes = String.Empty;
            }
            else
            {
                fileTypes = options.FileTypes[0];
                for (int i = 1; i < options.FileTypes.Count; i++)
                {
                    fileTypes += "|";
                    fileTypes += options.FileTypes[i];
                }
            }

            writer.WriteElementString("ExtractTypes", fileTypes);
            writer.WriteElementString("LinesPerPage", linesPerPage.ToString());
        }

        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteElementString("ExtractAllTypes", options.FileTypes.ToString());
            // Each file type is written as its own Type element inside FileTypes, instead of the
            // joined form used in the session.
            writer.WriteStartElement("FileTypes");
            foreach (String fileType in options.FileTypes)
            {
                writer.WriteElementString("Type", fileType);
            }
            writer.WriteEndElement();
            writer.WriteElementString("UsePDFIFilter", options.UsePDFIFilter.ToString());

            writer.WriteElementString("LinesPerPage", linesPerPage.ToString());
        }

        /// <summary>
        /// If <code>true</code>, the process can receive EDoc object (the EDoc object from current EDoc context).
        /// By default, this value is <code>false</code>.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsEDocRelevant
        {
            get
            {
                // True, so the process receives the e-document from the current context;
                // IsImageRelevant below returns false, so it does not take the image.
                return true;
            }
        }

        /// <summary>
        /// If <code>true</code>, the process can receive Image object (the Image object from current image context).
        /// By default, this value is <code>false</code>.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsImageRelevant
        {
            get
            {
                return false;
            }
        }
    }
}
