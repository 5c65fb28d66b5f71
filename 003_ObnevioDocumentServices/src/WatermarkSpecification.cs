using System.Collections.Generic;
using System;
using Obnevio.RepositoryAccess;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// A class specifying the text used for a particular watermark, as well as
    /// the layout of the watermark.  Note that this class is <tt>Serializable</tt>.
    /// </summary>
    [Serializable()]
    public sealed class WatermarkSpecification
    {
        /* INV: Text is never null. */
        private String text;
        /* INV: HeaderText is never null. */
        private String headerText;
        /* INV: FooterText is never null. */
        private String footerText;
        private int span;
        private int angle;
        private int headerScale;
        private int footerScale;
        private WatermarkPosition position;
        // A watermark intensity level, or -1 to use the default level.
        private int intensity = -1;

        /// <summary>
        /// Returns the text represented by this watermark specification.
        /// </summary>
        public String Text
        {
            get
            {
                return text;
            }

            set
            {
                // Null is rejected to keep the field non-null; use "" for no text.
                if (value == null) throw new ArgumentNullException("value");
                text = value;
            }
        }

        /// <summary>
        /// Returns the header text represented by this watermark specification.
        /// </summary>
        public String HeaderText
        {
            get
            {
                return headerText;
            }

            set
            {
                // Same rule as Text: "" means no header, null is rejected.
                if (value == null) throw new ArgumentNullException("value");
                headerText = value;
            }
        }

        /// <summary>
        /// Returns the footer text represented by this watermark specification.
        /// </summary>
        public String FooterText
        {
            get
            {
                return footerText;
            }

            set
            {
                // Same rule as Text: "" means no footer, null is rejected.
                if (value == null) throw new ArgumentNullException("value");
                footerText = value;
            }
        }

        /// <summary>
        /// Returns the text span represented by this watermark specification.
        /// </summary>
        public int Span
        {
            get
            {
                return span;
            }

            set
            {
                span = value;
            }
        }

        /// <summary>
        /// Returns the angle represented by this watermark specification.
        /// </summary>
        public int Angle
        {
            get
            {
                return angle;
            }

            set
            {
                angle = value;
            }
        }

        /// <summary>
        /// Returns the watermark position represented by this watermark specification.
        /// </summary>
        public WatermarkPosition Position
        {
            get
            {
                return position;
            }

            set
            {
                position = value;
            }
        }

        /// <summary>
        /// Returns the header text scale of this watermark specification.
        /// </summary>
        public int HeaderScale
        {
            get
            {
                return headerScale;
            }

            set
            {
                headerScale = value;
            }
        }

        /// <summary>
        /// Returns the footer text scale of this watermark specification.
        /// </summary>
        public int FooterScale
        {
            get
            {
                return footerScale;
            }

            set
            {
                footerScale = value;
            }
        }

        /// <summary>
        /// Returns or sets the intensity of this watermark specification.
        /// A value of -1 means the default intensity level is used.
        /// </summary>
        public int Intensity
        {
            get
            {
                return intensity;
            }

            set
            {
                intensity = value;
            }
        }

        /// <summary>
        /// Constructs a WatermarkSpecification with empty text, header and footer,
        /// positioned at the center.
        /// </summary>
        public WatermarkSpecification ()
        {
            // Strings start as "" so the non-null rule holds even before any setter runs; numeric
            // fields stay 0 and intensity stays -1.
            text = "";
            headerText = "";
            footerText = "";
            position = WatermarkPosition.DeadCenter;
        }

        /// <summary>
        /// Constructs a WatermarkSpecification that draws the given text, header, and footer
        /// text at the given text size and the specified angle and position.
        /// </summary>
        /// <param name="text">text to draw</param>
        /// <param name="span">size of the text</param>
        /// <param name="angle">angle in degrees the text will be drawn</param>
        /// <param name="pos">position of the watermark</param>
        /// <param name="headerText">text to draw in the header of the watermark</param>
        /// <param name="headerScale">size of the header text</param>
        /// <param name="footerText">text to draw in the footer of the watermark</param>
        /// <param name="footerScale">size of the footer text</param>
        public WatermarkSpecification (String text, int span, int angle, WatermarkPosition pos,
            String headerText, int headerScale, String footerText, int footerScale)
        {
            // The three strings are checked before any field is assigned, so a failed call leaves
            // no partly built object.
            if (text == null) throw new ArgumentNullException("text");
            if (headerText == null) throw new ArgumentNullException("headerText");
            if (footerText == null) throw new ArgumentNullException("footerText");
            this.text = text;
            this.span = span;
            this.angle = angle;
            this.position = pos;
            this.headerText = headerText;
            this.headerScale = headerScale;
            this.footerText = footerText;
            this.footerScale = footerScale;
        }

        /// <summary>
        /// Constructs a WatermarkSpecification that draws the given text, header, footer
        /// text, intensity level at the given text size and the specified angle and position.
        /// </summary>
        /// <param name="text">text to draw</param>
        /// <param name="span">size of the text</param>
        /// <param name="angle">angle in degrees the text will be drawn</param>
        /// <param name="pos">position of the watermark</param>
        /// <param name="headerText">text to draw in the header of the watermark</param>
        /// <param name="headerScale">size of the header text</param>
        /// <param name="footerText">text to draw in the footer of the watermark</param>
        /// <param name="footerScale">size of the footer text</param>
        /// <param name="intensity">strength of the watermark, or -1 to use the default level</param>
        public WatermarkSpecification(String text, int span, int angle, WatermarkPosition pos,
            String headerText, int headerScale, String footerText, int footerScale, int intensity)
        {
            // Same checks as the eight-argument constructor; this overload differs only in also
            // setting intensity.
            if (text == null) throw new ArgumentNullException("text");
            if (headerText == null) throw new ArgumentNullException("headerText");
            if (footerText == null) throw new ArgumentNullException("footerText");
            this.text = text;
            this.span = span;
            this.angle = angle;
            this.position = pos;
            this.headerText = headerText;
            this.headerScale = headerScale;
            this.footerText = footerText;
            this.footerScale = footerScale;
            // -1 selects the default intensity level; the other constructors leave it at -1.
            this.intensity = intensity;
        }

        /// <summary>
        /// Constructs a WatermarkSpecification that draws the given text at the given text size and
        /// the specified angle and position.  The header and footer text of the watermark is not set.
        /// </summary>
        /// <param name="text">text to draw</param>
        /// <param name="span">size of the text</param>
        /// <param name="angle">angle in degrees the text will be drawn</param>
        /// <param name="pos">position of the watermark</param>
        public WatermarkSpecification (String text, int span, int angle, WatermarkPosition pos)
            : this(text, span, angle, pos, "", 100, "", 100)
        {
        }

        /// <summary>
        /// Builds a list of WatermarkSpecification instances using the specified group watermark,
        /// the specified additional watermarks (for example, from the tags of a particular volume file),
        /// and the session whose repository is used for the watermark options.  The resulting list
        /// consists of one watermark specification for the specified group watermark,
        /// followed by one watermark specification for each of the additional watermarks,
        /// in no particular order.  If neither the specified group watermark nor any of the specified
        /// additional watermarks are specified, then an empty list is returned.
        ///
        /// <p>The specification for the group watermark is based on the repository watermark layout options;
        /// if the repository returns no options, the default watermark layout options are used.
        /// A session is required whenever a group watermark is specified.  The specifications for the
        /// additional watermarks are specified by the <tt>TagWatermark</tt> instances, and do not depend
        /// on the watermark layout options in the repository.
        ///
        /// <p>Note that the order of the watermarks may be important due to the rules for
        /// merging contiguous stamping operations.  The group watermark is always first, so
        /// this behavior is compatible with how older versions of the server
        /// applied tag watermarks, as follows:
        ///
        /// <ul>
        /// <li>If the first page has the group watermark, then all pages that are contiguously
        /// stamped starting from the first page will have the group watermark -- unless
        /// a tag watermark as also applied to the page, in which case those pages
        /// will have the group watermark merged with the tag watermark.
        ///
        /// <li>If the first page does not have a group watermark, but a tag watermark
        /// is applied to it, then all pages that are contiguously stamped beginning
        /// with the tag watermark will have the tag watermark and the group watermark,
        /// merged.
        /// </ul>
        /// </summary>
        /// <param name="groupWM">the group watermark text, or null to not specify a group watermark</param>
        /// <param name="tagWMs">the additional watermarks, represented by an instance of the <tt>TagWatermark</tt>
        /// class.  If this argument is null, no additional watermarks are used.</param>
        /// <param name="session">the session whose repository is used to determine the watermark layout options,
        /// or <tt>null</tt> if no group watermark is specified.</param>
        /// <returns>the list of <tt>WatermarkSpecification</tt> instances, as described above.
        /// If no watermarks are specified, then an empty list is returned.</returns>
        public static IList<WatermarkSpecification> BuildWMSpecificationList (String groupWM,
            IEnumerable<TagWatermark> tagWMs, ISession session)
        {
            // Entries are appended in a fixed order, group watermark first and then tag watermarks
            // in enumeration order, because merging of contiguous stamping operations depends on
            // which watermark comes first.
            List<WatermarkSpecification> ret = new List<WatermarkSpecification>();
            // An empty group string counts as no group watermark, so the parameterless-group
            // overload passes "" and no session is needed.
            if (!String.IsNullOrEmpty(groupWM)) {
                // Add specification for the group watermark.
                if (session == null) throw new ArgumentNullException("session");
                // Options are read fresh for each call, so a change to repository layout options
                // takes effect on the next list built.
                RepositoryOptions opt = Repository.GetOptions(session);
                // A null options object falls back to fixed defaults: angle 0, centered, span and
                // header/footer scales of 100, empty header and footer.
                if (opt != null) {
                    // Header and footer text from the options may be null; they are coalesced to
                    // "" because the property setters throw on null. Intensity is not set here, so
                    // the group watermark keeps -1, the default level.
                    ret.Add(new WatermarkSpecification() {
                        Text = groupWM,
                        Angle = opt.WatermarkRotationAngle,
                        FooterScale = opt.WatermarkFooterPointSize,
                        FooterText = opt.WatermarkFooter ?? "",
                        HeaderScale = opt.WatermarkHeaderPointSize,
                        HeaderText = opt.WatermarkHeader ?? "",
                        Position = opt.WatermarkPosition,
                        Span = opt.WatermarkPointSize,
                    });
                } else {
                    ret.Add(new WatermarkSpecification() {
                        Text = groupWM,
                        Angle = 0,
                        FooterScale = 100,
                        FooterText = "",
                        HeaderScale = 100,
                        HeaderText = "",
                        Position = WatermarkPosition.DeadCenter,
                        Span = 100,
                    });
                }
            }
            // A null tag sequence is treated the same as an empty one.
            if (tagWMs != null) {
                // Add specifications for the tag watermarks.
                foreach (TagWatermark tagWM in tagWMs) {
                    // Null entries and tags with null or empty text are skipped silently, so the
                    // list can be shorter than the input sequence.
                    if (tagWM != null && !String.IsNullOrEmpty(tagWM.WatermarkText)) {
                        // Tag watermarks never carry header or footer text and always use scale
                        // 100, but unlike the group watermark they pass their own intensity.
                        ret.Add(new WatermarkSpecification(tagWM.WatermarkText, tagWM.WatermarkTextSize,
                            tagWM.WatermarkRotation,
                            tagWM.WatermarkPosition, "", 100, "", 100,
                            tagWM.WatermarkIntensity));
                    }
                }
            }
            // Never null; empty when there is no group text and no usable tag watermark.
            return ret;
        }

        /// <summary>
        /// Builds a list of WatermarkSpecification instances using the specified group watermark
        /// and the session whose repository is used for the watermark options.  The
        /// resulting list consists of one watermark specification for the specified group watermark.
        /// If no group watermark is specified, then an empty list is returned.
        ///
        /// <p>The specification for the group watermark is based on the repository watermark layout options;
        /// if the repository returns no options, the default watermark layout options are used.
        /// </summary>
        /// <param name="groupWM">the group watermark text, or null to not specify a group watermark</param>
        /// <param name="session">the session whose repository is used to determine the watermark layout options,
        /// or <tt>null</tt> if no group watermark is specified.</param>
        /// <returns>the list of <tt>WatermarkSpecification</tt> instances, as described above.
        /// If no watermarks are specified, then an empty list is returned.</returns>
        public static IList<WatermarkSpecification> BuildWMSpecificationList(String groupWM, ISession session)
        {
            // An empty array rather than null is passed, but both yield no tag entries.
            return BuildWMSpecificationList(groupWM, new TagWatermark[] { }, session);
        }

        /// <summary>
        /// Builds a list of WatermarkSpecification instances using the specified
        /// additional watermarks (for example, from the tags of a particular volume file).
        /// This function does not specify any group watermark.
        /// </summary>
        /// <param name="tagWMs">the additional watermarks, represented by an instance of the <tt>TagWatermark</tt>
        /// class.  If this argument is null, an empty list is returned.</param>
        /// <returns>the list of <tt>WatermarkSpecification</tt> instances, as described above.
        /// If no watermarks are specified, then an empty list is returned.</returns>
        public static IList<WatermarkSpecification> BuildWMSpecificationList(IEnumerable<TagWatermark> tagWMs)
        {
            // "" marks the group watermark as absent, which is what allows the null session.
            return BuildWMSpecificationList("", tagWMs, null);
        }
    }
}
