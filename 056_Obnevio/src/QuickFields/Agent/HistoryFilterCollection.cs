/*
 * Keeps the list of history filters and stores it as one XML file with a Filters root. Each entry
 * is written and read by HistoryFilter's own XML methods. Lookup and replacement by name go
 * through GetFilter and SetFilter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Obnevio.Serialization;
using System.IO;

namespace  Obnevio.QuickFields.Agent
{
  /// <summary>
  /// Filters are persisted under ApplicationData in Obnevio\Quick Fields Agent. Names match
  /// without regard to case.
  /// </summary>
  public class HistoryFilterCollection : List<HistoryFilter>
  {
    public HistoryFilterCollection()
      : base()
    {
    }

    /// <summary>
    /// Saves to the default file name and discards any exception, so the caller gets no sign that a
    /// write failed.
    /// </summary>
    public void Save()
    {
      try
      {
        Save( "HistoryFilter.xml" );
      }
      catch { }
    }

    /// <summary>
    /// FileMode.Create replaces any existing file, so the file holds exactly the current items. The
    /// folder is created first when it is missing.
    /// </summary>
    public void Save( string filename )
    {
      string dir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
      dir = Path.Combine(dir, "Obnevio\\Quick Fields Agent");
      if (!Directory.Exists(dir))
      {
        Directory.CreateDirectory(dir);
      }
      dir = Path.Combine(dir, filename);
      using (FileStream stream = new FileStream(dir, FileMode.Create, FileAccess.Write, FileShare.Delete))
      {
        using (XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8 ) )
        {
          writer.Formatting = Formatting.Indented;

          writer.WriteStartElement( "Filters" );
          foreach ( HistoryFilter filter in this )
          {
            filter.WriteXml( writer, null );
          }
          writer.WriteEndElement();
        }
      }
    }

    public void Load()
    {
      Load("HistoryFilter.xml");
    }

    /// <summary>
    /// Does nothing when the file is missing. Items are added without clearing the list first, so
    /// calling Load twice duplicates every entry.
    /// </summary>
    public void Load( string filename )
    {
      string dir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
      dir = Path.Combine(dir, "Obnevio\\Quick Fields Agent");
      dir = Path.Combine(dir, filename);

      if ( File.Exists( dir ) )
      {
        using ( FileStream stream = new FileStream( dir, FileMode.Open, FileAccess.Read,
FileShare.Read | FileShare.Write | FileShare.Delete ) )
        {
          // this ensures that the file is opened in read only mode, and ignores comments
          XmlReaderSettings settings = new XmlReaderSettings();
          settings.IgnoreComments = true;
          settings.IgnoreProcessingInstructions = true;
          settings.IgnoreWhitespace = true;

          using ( XmlReader reader = XmlReader.Create( stream, settings ) )
          {
            if ( reader.ReadToFollowing( "Filters" ) )
            {
              // An empty Filters element means no filters were saved, and there is no end tag to
              // consume.
              if ( reader.IsEmptyElement )
              {
                reader.Read();
                return;
              }
              reader.Read();
              // Each ReadXml call leaves the reader past one Filter element. The loop ends at the
              // closing Filters tag or the end of input. It runs at least once, which is why the
              // empty case is handled above.
              do
              {
                HistoryFilter servicehost = new HistoryFilter();
                servicehost.ReadXml( reader, null, null );
                this.Add( servicehost );
              } while ( reader.Name != "Filters" && reader.NodeType != XmlNodeType.None );
              reader.ReadEndElement();
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns the first filter whose name matches without regard to case, or null when none does.
    /// </summary>
    internal HistoryFilter GetFilter( string filterName )
    {
      foreach ( var filter in this )
      {
        if ( String.Equals( filter.Name, filterName, StringComparison.OrdinalIgnoreCase ) )
        {
          return filter;
        }
      }
      return null;
    }

    /// <summary>
    /// Replaces the first name match (ignoring case) in place, keeping its position in the list.
    /// When no name matches, the filter is appended.
    /// </summary>
    internal void SetFilter( HistoryFilter filter )
    {
      int count = this.Count;
      for ( int i = 0; i < count; i++ )
      {
        var currentFilter = this[ i ];
        if ( String.Equals( filter.Name, currentFilter.Name, StringComparison.OrdinalIgnoreCase ) )
        {
          this[ i ] = filter;
          return;
        }
      }
      Add( filter );
    }
  }
}
