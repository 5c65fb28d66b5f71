/*
 * Holds one saved history query: a name, either a relative span ("last N units") or an absolute
 * date range, and a list of schedule names. It reads and writes itself as a Filter XML element.
 * CreateFilter turns it into the server's Filter of name/value items, computing a relative start
 * date back from the current UTC time.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.Serialization;
using Obnevio.QuickFields.Agent.Server;
using System.Globalization;

namespace Obnevio.QuickFields.Agent
{
  public class HistoryFilter
  {
    List<string> schedules = new List<string>();
    decimal lastValue;

    public decimal LastValue
    {
      get { return lastValue; }
      set { lastValue = value; }
    }

    HistoryUnit lastUnit;

    public HistoryUnit LastUnit
    {
      get { return lastUnit; }
      set { lastUnit = value; }
    }

    string name;

    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    DateTime startDate;

    public DateTime StartDate
    {
      get { return startDate; }
      set { startDate = value; }
    }

    DateTime endDate;

    public DateTime EndDate
    {
      get { return endDate; }
      set { endDate = value; }
    }

    HistoryType type;

    public HistoryType Type
    {
      get { return type; }
      set { type = value; }
    }

    public List<string> Schedules
    {
      get { return schedules; }
      set { schedules = value; }
    }

    /// <summary>
    /// Expects the reader on a Filter start tag; any other node leaves the object unchanged.
    /// Missing attributes fall back to Last, Hours, 24, MinValue and MaxValue. The schedule list is
    /// cleared before reading, so reused instances get replaced values, not appended ones. When
    /// Schedules is present, the reader ends up past the closing Filter tag, which
    /// HistoryFilterCollection.Load needs to reach the next filter.
    /// </summary>
    public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
    {
      const int DefaultLastValue = 24;
      if (reader.Name == "Filter")
      {
        name = reader.GetAttribute( "Name" );
        type = reader.GetAttributeAsEnum<HistoryType>( "Type", HistoryType.Last );
        lastUnit = reader.GetAttributeAsEnum<HistoryUnit>( "Unit", HistoryUnit.Hours );
        lastValue = reader.GetAttributeAsDecimal( "Value", DefaultLastValue );
        startDate = reader.GetAttributeAsInvariantDateTime( "Start", DateTime.MinValue );
        endDate = reader.GetAttributeAsInvariantDateTime( "End", DateTime.MaxValue );

        reader.Read();
        if (reader.Name == "Schedules")
        {
          schedules.Clear();
          // An empty Schedules element has no end tag, so one Read moves straight to the closing
          // Filter tag consumed below.
          if ( reader.IsEmptyElement )
          {
            reader.Read();
          }
          else
          {
            reader.Read();
            // Each ReadElementContentAsString consumes one Schedule element and advances. The loop
            // stops at the closing Schedules tag or the end of input. It runs at least once, so it
            // expects at least one child element.
            do
            {
              schedules.Add( reader.ReadElementContentAsString() );
            } while ( reader.Name != "Schedules" && reader.NodeType != XmlNodeType.None );
            reader.ReadEndElement();
          }
          reader.ReadEndElement();
        }
      }
    }

    /// <summary>
    /// Always writes a Schedules element, even an empty one, so files written here have the shape
    /// ReadXml consumes. Dates are converted to UTC and written in invariant culture.
    /// </summary>
    public void WriteXml( XmlWriter writer, IServiceProvider provider )
    {
    writer.WriteStartElement("Filter");
      // write name
      writer.WriteAttributeString("Name", name);
      writer.WriteAttributeString("Type", type.ToString());
      writer.WriteAttributeString("Unit", lastUnit.ToString());
      writer.WriteAttributeString( "Value", lastValue.ToString( CultureInfo.InvariantCulture ) );
      writer.WriteAttributeString( "Start", startDate.ToUniversalTime().ToString( CultureInfo.InvariantCulture ) );
      writer.WriteAttributeString("End", endDate.ToUniversalTime().ToString( CultureInfo.InvariantCulture ) );

      writer.WriteStartElement("Schedules");
      foreach (string schedule in schedules)
      {
        writer.WriteElementString("Schedule", schedule);
      }
      writer.WriteEndElement();
      writer.WriteEndElement();
    }

    /// <summary>
    /// Only the Last and Range types add a DATERANGE item of the form "start|end"; any other type
    /// yields schedule items only. The dates are formatted with the current culture. One SCHEDULE
    /// item follows for each schedule name.
    /// </summary>
    public Server.Filter CreateFilter()
    {
      var filter = new Filter();
      List<FilterItem> filterItems = new List<FilterItem>();

      switch ( Type )
      {
        case HistoryType.Last:
          // Example: Last with 24 Hours gives a range from now minus 24 hours up to now, in UTC.
          var endDateTime = DateTime.UtcNow;
          var startDateTime = GetStartDate( LastUnit, LastValue, endDateTime );
          var dateRangeValue = string.Format( "{0}|{1}", startDateTime, endDateTime );

          var item = new FilterItem();
          item.name = "DATERANGE";
          item.value = dateRangeValue;
          filterItems.Add( item );
          break;

        case HistoryType.Range:
          var dateRangeValue2 = string.Format( "{0}|{1}", StartDate, EndDate );
          var item2 = new FilterItem();
          item2.name = "DATERANGE";
          item2.value = dateRangeValue2;
          filterItems.Add( item2 );
          break;
      }

      foreach ( string schedule in Schedules )
      {
        var item3 = new FilterItem();
        item3.name = "SCHEDULE";
        item3.value = schedule;
        filterItems.Add( item3 );
      }
      filter.filterItems = filterItems.ToArray();
      return filter;
    }

    /// <summary>
    /// Counts back from endDate by value units. For Months the value is split: decimal.ToInt32
    /// truncates, so 2.5 months is AddMonths(-2) followed by 0.5 × 30 = 15 days back. Weeks are
    /// multiplied by 7, so 1.5 weeks is 10.5 days. Units not listed fall through to minutes.
    /// </summary>
    private DateTime GetStartDate( HistoryUnit historyUnit, decimal value, DateTime endDate )
    {
      switch ( historyUnit )
      {
        case HistoryUnit.Months:
          var fraction = decimal.ToDouble( value ) - decimal.ToInt32( value );
          return ( endDate.AddMonths( -decimal.ToInt32( value ) ) ).AddDays( -1.0 * fraction * 30.0 );
        case HistoryUnit.Weeks:
          return endDate.AddDays( -decimal.ToDouble( value ) * 7.0 );
        case HistoryUnit.Days:
          return endDate.AddDays( -decimal.ToDouble( value ) );
        case HistoryUnit.Hours:
          return endDate.AddHours( -decimal.ToDouble( value ) );
        default:
        case HistoryUnit.Minutes:
          return endDate.AddMinutes( -decimal.ToDouble( value ) );
      }
    }
  }
}
