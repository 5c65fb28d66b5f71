/*
 * Holds the settings of a pattern-matching process: a list of PatternMatchingInformation entries,
 * each naming a token, a search type, lines, input data, a regular expression and flags for case,
 * return type and invalid-value handling. GetTokens turns every entry into a token, marking it
 * multi-value when the entry's return type is AllMatchMV. The list is saved to session XML as a
 * Patterns element holding one Pattern element per entry, written and read after the base class's
 * own properties, and is also written in a published form. The process reports that it takes both
 * image and text input.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using Obnevio.Serialization;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.UI;
using Obnevio.UI.EditPanel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Obnevio.QuickFields.ComponentModel.Design;

namespace Obnevio.QuickFields.Processes.Proxies
{
    [SRDisplayName("PatternMatchingProcessDisplayName")]
    [SRCategory("ProcessesCategory")]
    [SRDescription("PatternMatchingProcessDesc")]
    [SRBitmap("PatternMatchingIcon")]
    [DesignerCategory("preprocess")]
    [SerializationProcessConverter(ProcessCategoryTypes.PostProcess | ProcessCategoryTypes.Identification, ProcessCategoryTypes.Paged, typeof(PatternMatchingPagedProcessProxy))]
    [SerializationProcessConverter(ProcessCategoryTypes.PostProcess | ProcessCategoryTypes.Paged, ProcessCategoryTypes.Identification, typeof(PatternMatchingIdentificationProcessProxy))]
    [Designer(typeof(Obnevio.QuickFields.Processes.Designers.PatternMatchingItemDesigner), typeof(BPItemDesigner))]
    [LicenseFlag("Pattern Matching")]
    [ProcessSupport(false, false, SupportLies = false)]
    [HelpTopic(Keyword = "Pattern Matching")]
    public class PatternMatchingProcessProxy : PagedIdentificationProcessProxy
    {
        /// <summary>
        /// The constructor starts this as an empty list; the property setter and session reading
        /// swap in a different list object.
        /// </summary>
        private List<PatternMatchingInformation> patternMatching;

        public PatternMatchingProcessProxy()
            : base("PatternMatching.BPProcessEx.1")
        {
            this.patternMatching = new List<PatternMatchingInformation>();
        }

        [SRDisplayName("PatternsDisplayName")]
        [SRInstructions("PatternsInstructions")]
        [Sortable(2)]
        [EditControl(typeof(Obnevio.QuickFields.Processes.UI.PatternMatchingEditControl2), false)]
        [HREditPanelHelp("PatternMatching_Title", "PatternMatching_Text")]
        public virtual List<PatternMatchingInformation> PatternMatching
        {
            get
            {
                return this.patternMatching;
            }
            set
            {
                // List comparison is by reference, so assigning the same list object raises no
                // change, while any other list, even one with equal contents, raises a
                // PatternMatching change carrying the old and new lists.
                if (this.patternMatching != value)
                {
                    List<PatternMatchingInformation> oldPatterns = this.patternMatching;
                    this.patternMatching = value;
                    this.OnPropertyChanged("PatternMatching", oldPatterns, value);
                }
            }
        }

        public override ReadOnlyCollection<Token> GetTokens()
        {
            // Tokens registered on an earlier call are cleared first, so each call reflects the
            // current pattern list; with a null or empty list no pattern tokens are added.
            this.ClearTokens();

            if (this.PatternMatching != null)
            {
                foreach (PatternMatchingInformation pattern in this.PatternMatching)
                {
                    TokenType tokenType = TokenType.LFA;
                    // Every token is marked LFA; an entry whose return type is AllMatchMV also
                    // gets the MultiValue flag, so an entry with any other return type yields a
                    // plain LFA token.
                    if (pattern.ReturnType == PatternMatchingTokenType.AllMatchMV)
                    {
                        tokenType |= TokenType.MultiValue;
                    }
                    this.AddToken(new Token(pattern.TokenName, tokenType, ((BatchProcessor.ISessionItem)this), this.Name));
                }
            }

            // The pattern tokens are only registered through AddToken; the collection handed back
            // is whatever the base implementation returns.
            return base.GetTokens();
        }

        protected override void OnReadSessionXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.OnReadSessionXmlProperties(reader, version, provider);
            // A fresh list is always built and assigned at the end, so if the reader is not on a
            // Patterns element the process is left with an empty pattern list.
            List<PatternMatchingInformation> patterns = new List<PatternMatchingInformation>();
            if (reader.Name == "Patterns")
            {
                // An empty Patterns element is stepped over, giving an empty list.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else
                {
                    // Each Read moves to the next node; the loop continues while that node is
                    // named Pattern and stops at the first node with another name, such as the
                    // closing Patterns tag.
                    while (reader.Read() && reader.Name == "Pattern")
                    {
                        String tokenName = reader.GetAttribute("Name");
                        String type = reader.GetAttribute("Type");
                        // Enum.Parse needs an exact enum member name, as
                        // OnWriteSessionXmlProperties writes it; a missing or unknown Type or
                        // ReturnType attribute makes it throw and aborts the read.
                        SearchType searchType = (SearchType)Enum.Parse(typeof(SearchType), type);
                        String lines = reader.GetAttribute("Lines");
                        String inputData = reader.GetAttribute("Value");
                        String regExp = reader.GetAttribute("Regexp");
                        // Convert.ToBoolean accepts the True/False text that bool.ToString writes,
                        // and yields false when the attribute is absent.
                        bool matchCase = Convert.ToBoolean(reader.GetAttribute("MatchCase"));
                        String returnType = reader.GetAttribute("ReturnType");
                        PatternMatchingTokenType patternMatchingReturnType = (PatternMatchingTokenType)Enum.Parse(typeof(PatternMatchingTokenType), returnType);
                        bool markInvalid = Convert.ToBoolean(reader.GetAttribute("MarkInvalid"));
                        bool clearInvalid = Convert.ToBoolean(reader.GetAttribute("ClearInvalid"));
                        PatternMatchingInformation patternInformation = new PatternMatchingInformation(tokenName, searchType, lines, inputData, regExp, matchCase, patternMatchingReturnType, markInvalid, clearInvalid);
                        patterns.Add(patternInformation);
                    }
                    // The end tag is consumed only when the loop stopped on one, leaving the
                    // reader after the Patterns element for whatever is read next.
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        reader.ReadEndElement();
                    }
                }
            }
            this.PatternMatching = patterns;
        }

        protected override void OnWriteSessionXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            base.OnWriteSessionXmlProperties(writer, provider);

            // The element and attribute names here must match those OnReadSessionXmlProperties
            // looks for, and this block must follow the base properties, because reading expects
            // them in that order.
            writer.WriteStartElement("Patterns");
            foreach (PatternMatchingInformation pattern in this.PatternMatching)
            {
                writer.WriteStartElement("Pattern");
                XmlUtility.WritePreserveTextAttribute(writer);
                writer.WriteAttributeString("Name", pattern.TokenName);
                // Enums and booleans are written as their ToString names, for example ReturnType
                // as AllMatchMV and MatchCase as True, which the reader parses back.
                writer.WriteAttributeString("Type", pattern.Type.ToString());
                writer.WriteAttributeString("Lines", pattern.Lines);
                writer.WriteAttributeString("Value", pattern.InputData);
                writer.WriteAttributeString("Regexp", pattern.RegExp);
                writer.WriteAttributeString("MatchCase", pattern.MatchCase.ToString());
                writer.WriteAttributeString("ReturnType", pattern.ReturnType.ToString());
                writer.WriteAttributeString("MarkInvalid", pattern.MarkInvalid.ToString());
                writer.WriteAttributeString("ClearInvalid", pattern.ClearInvalid.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
        {
            // The published form mirrors the session form, except that the return type is written
            // under the attribute name MatchAll instead of ReturnType.
            writer.WriteStartElement("Patterns");
            foreach (PatternMatchingInformation pattern in this.PatternMatching)
            {
                writer.WriteStartElement("Pattern");
                XmlUtility.WritePreserveTextAttribute(writer);
                writer.WriteAttributeString("Name", pattern.TokenName);
                writer.WriteAttributeString("Type", pattern.Type.ToString());
                writer.WriteAttributeString("Lines", pattern.Lines);
                writer.WriteAttributeString("Value", pattern.InputData);
                writer.WriteAttributeString("Regexp", pattern.RegExp);
                writer.WriteAttributeString("MatchCase", pattern.MatchCase.ToString());
                writer.WriteAttributeString("MatchAll", pattern.ReturnType.ToString());
                writer.WriteAttributeString("MarkInvalid", pattern.MarkInvalid.ToString());
                writer.WriteAttributeString("ClearInvalid", pattern.ClearInvalid.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// If <code>true</code>, the process can receive Image object (the Image object from current image context).
        /// By default, this value is <code>false</code>.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsImageRelevant
        {
            // Returns true unconditionally, so together with IsTextRelevant this process takes
            // both image and text input.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// If <code>true</code>, the process can receive text from text context.
        /// By default, this value is <code>false</code>.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsTextRelevant
        {
            get
            {
                return true;
            }
        }
    }
}
