/*
 * Wraps a TimeSpan so it can be edited as text through LfTimeSpanConverter and serialized as one
 * Duration child element. Text enters through the lenient string constructor or the strict
 * ReadXml. ToString and WriteXml emit TimeSpan's default format, which TimeSpan.Parse reads back.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Obnevio.ComponentModel
{
    [Serializable]
    [TypeConverter(typeof(LfTimeSpanConverter))]
    public class LfTimeSpan : IXmlSerializable
    {
        private TimeSpan timeSpan;
        public LfTimeSpan()
        {
        }
        /// <summary>
        /// If TryParse fails, including on null, timeSpan is zero instead of an exception. For
        /// example, "1:30:00" gives 1 hour 30 minutes, while "abc" gives 00:00:00.
        /// </summary>
        public LfTimeSpan(string time)
        {
            TimeSpan.TryParse(time, out this.timeSpan);
        }

        public TimeSpan TimeSpan
        {
            get
            {
                return timeSpan;
            }
            set
            {
                timeSpan = value;
            }
        }
        public override string ToString()
        {
            return timeSpan.ToString();
        }
        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            throw Obnevio.ER.NewNotImplementedException();
        }

        /// <summary>
        /// An empty wrapper element has no end tag, so ReadEndElement runs only for non-empty ones.
        /// An empty Duration yields zero, but malformed text makes TimeSpan.Parse throw
        /// FormatException.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            bool isEmptyWrapper = reader.IsEmptyElement;
            reader.ReadStartElement();
            string s = isEmptyWrapper ? null : reader.ReadElementString("Duration");
            if (!isEmptyWrapper)
            {
                reader.ReadEndElement();
            }
            if (String.IsNullOrEmpty(s))
            {
                timeSpan = default(TimeSpan);
                return;
            }
            timeSpan = TimeSpan.Parse(s);
        }

        /// <summary>
        /// Only the child is written; XmlSerializer supplies the wrapper element. For example, 90
        /// minutes becomes &lt;Duration&gt;01:30:00&lt;/Duration&gt;.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("Duration",timeSpan.ToString());
        }

        #endregion
    }
    public class LfTimeSpanConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        /// <summary>
        /// Strings go through the lenient constructor, so unparsable text gives a zero span. Other
        /// source types fall back to the base converter, which throws NotSupportedException.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value != null && value is string)
            {
                return new LfTimeSpan(value as string);
            }
            return base.ConvertFrom(context, culture, value);
        }
        /// <summary>
        /// The text comes from LfTimeSpan.ToString, giving the same format WriteXml writes.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
