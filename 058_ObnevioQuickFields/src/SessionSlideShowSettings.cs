using System;
using System.Xml;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Class representing the slide show settings to be stored with a session
    /// </summary>
    public class SessionSlideShowSettings : ICloneable
    {
        /// <summary>
        /// These defaults stay in place when an object is created but not read from XML.
        /// </summary>
        bool slideShowFullScreen = false;
        decimal slideShowFrequency = 1.0M;
        bool slideShowScaleFitToHeight = true;
        QFSettings.SlideShowEndOption slideShowEnd;
        int slideShowLoopCount = 2;
        bool slideShowLoopStop = false;

        /// <summary>
        /// Gets or sets whether a Session should use fullscreen mode when it enters slide show view.
        /// </summary>
        public bool SlideShowFullScreen
        {
            get { return slideShowFullScreen; }
            set { slideShowFullScreen = value; }
        }

        /// <summary>
        /// Gets or sets the frequency in seconds that a Session's images update when it's in slide show view.
        /// </summary>
        public decimal SlideShowFrequency
        {
            get { return slideShowFrequency; }
            set { slideShowFrequency = value; }
        }

        /// <summary>
        /// Gets or sets whether a Session scales its' images to fit the screen height when it's in slide show view.
        /// </summary>
        public bool SlideShowScaleFitToHeight
        {
            get { return slideShowScaleFitToHeight; }
            set { slideShowScaleFitToHeight = value; }
        }

        /// <summary>
        /// Gets or sets the method that Quick Fields will use to determine when to end a Session's slide show.
        /// </summary>
        public QFSettings.SlideShowEndOption SlideShowEnd
        {
            get { return slideShowEnd; }
            set { slideShowEnd = value; }
        }

        /// <summary>
        /// Gets or sets the loop count before a Session's slide show will end.
        /// </summary>
        public int SlideShowLoopCount
        {
            get { return slideShowLoopCount; }
            set { slideShowLoopCount = value; }
        }

        /// <summary>
        /// Gets or sets whether a Session will loop indefinitely until the user manually stops a slide show.
        /// </summary>
        public bool SlideShowLoopStop
        {
            get { return slideShowLoopStop; }
            set { slideShowLoopStop = value; }
        }

        /// <summary>
        /// Reads the xml.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public void ReadXml(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == "slideshow")
            {
                string value = reader.GetAttribute("end");
                // A missing or unknown "end" attribute makes Enum.Parse throw; the other
                // attributes are parsed leniently.
                slideShowEnd = (QFSettings.SlideShowEndOption)Enum.Parse(typeof(QFSettings.SlideShowEndOption), value);
                value = reader.GetAttribute("freq");
                // TryParse writes its default into the field when it fails, so a missing attribute
                // gives 0, false, 0 or false, not the initial defaults. For example, a missing
                // "fit" sets fit-to-height to false.
                decimal.TryParse(value, out slideShowFrequency);
                value = reader.GetAttribute("fullscreen");
                bool.TryParse(value, out slideShowFullScreen);
                value = reader.GetAttribute("loop");
                int.TryParse(value, out slideShowLoopCount);
                value = reader.GetAttribute("stop");
                bool.TryParse(value, out slideShowLoopStop);
                value = reader.GetAttribute("fit");
                bool.TryParse(value, out slideShowScaleFitToHeight);

                // Only the start tag is consumed, so the element is expected to be empty, as
                // WriteXml writes it.
                reader.Read();
            }
        }

        /// <summary>
        /// Writes the xml.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void WriteXml(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("slideshow");

            writer.WriteAttributeString("end", slideShowEnd.ToString());
            // The decimal is formatted with the current culture, and ReadXml parses with the
            // current culture too, so a file written under one decimal separator may not read back
            // under another.
            writer.WriteAttributeString("freq", slideShowFrequency.ToString());
            writer.WriteAttributeString("fullscreen", slideShowFullScreen.ToString());
            writer.WriteAttributeString("loop", slideShowLoopCount.ToString());
            writer.WriteAttributeString("stop", slideShowLoopStop.ToString());
            writer.WriteAttributeString("fit", slideShowScaleFitToHeight.ToString());

            writer.WriteEndElement();
        }

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public virtual object Clone()
        {
            SessionSlideShowSettings clone = new SessionSlideShowSettings();

            // Every field is a value type, so a field-by-field copy is a full copy.
            clone.slideShowEnd = this.slideShowEnd;
            clone.slideShowFrequency = this.slideShowFrequency;
            clone.slideShowFullScreen = this.slideShowFullScreen;
            clone.slideShowLoopCount = this.slideShowLoopCount;
            clone.slideShowLoopStop = this.slideShowLoopStop;
            clone.slideShowScaleFitToHeight = this.slideShowScaleFitToHeight;

            return clone;
        }

        #endregion
    }
}
