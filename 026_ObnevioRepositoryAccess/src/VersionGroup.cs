using System.Collections.Generic;
using System.Xml;
using System;
using System.Globalization;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
  /// <summary>
  /// Represents a set of document versions that are logically grouped together.
  /// </summary>
  [Serializable()]
  public sealed class VersionGroup : ObnevioObject
  {
    /// <summary>
    /// Holds every entry, including ones marked WillDelete, until Save sends those deletes and
    /// removes them; the public getters filter marked entries out.
    /// </summary>
    private List<VersionGroupEntry> versions = new List<VersionGroupEntry>(8);
    /// <summary>
    /// -1 means not known yet; GetVersionGroupEntriesFromServer fills it from the maxver element,
    /// and otherwise MaxVersion computes the value from the local entries on each call.
    /// </summary>
    private int maxVersion = -1;

    public int Id { get; private set; }

    public int VersionCount
    {
        get
        {
          return versions.FindAll(rule => !rule.WillDelete).Count;
        }
    }

    public int MaxVersion
    {
      get
      {
        // Once set, the cached value is returned even if versions are added or removed later, so
        // it may not track local changes.
        if (maxVersion != -1)
          return maxVersion;

        // If not saved yet, then get max version count, like for documents
        versions.Sort(VersionGroupEntry.LastestVersionFirst);
        // After the descending sort, the first entry not marked for deletion holds the highest
        // version; for versions 5 (marked), 4 and 2 it returns 4.
        int index = versions.FindIndex(rule => !rule.WillDelete);
        if(index != -1)
          return versions[index].Version;

        // With no live entries the result is 0, and nothing is cached, so the next call checks
        // again.
        return 0;
      }
    }

    public int MinVersion 
    {
      get
      {
        // Have to sort first because we have the ability to insert versions
        versions.Sort(VersionGroupEntry.LastestVersionFirst);
        // FindLastIndex on the descending list gives the lowest live version; for 4, 3 and 1 it
        // returns 1.
        int index = versions.FindLastIndex(rule => !rule.WillDelete);
        if (index != -1)
          return versions[index].Version;

        return 0;
      }
    }

    public override bool IsModified
    {
      get
      {
        // True when at least one entry is new, modified or marked for deletion.
        return versions.FindAll(rule => rule.WillDelete || rule.IsNew || rule.IsModified).Count != 0;
      }
    }

    public VersionGroupEntry[] Versions
    {
        get
        {
          // Sorting reorders the backing list itself, so enumeration order of versions changes
          // after any call to this getter.
          versions.Sort(VersionGroupEntry.LastestVersionFirst);
          return versions.FindAll(rule => !rule.WillDelete).ToArray();
        }
    }

    public override bool IsNew
    {
      // Id 0 means the group has no server identity; Save sets Id back to 0 after a server delete.
      get { return Id == 0; }
    }

    /// <param name="session">The connection to the repository</param>
    public VersionGroup(ISession session):base(session)
    {
    }

    /// <summary>
    /// Constructs an existing VersionGroup given by its version group id.
    /// </summary>
    /// <param name="id">Version group ID.</param>
    /// <param name="session">The connection to the repository</param>
    public VersionGroup(Int32 id, ISession session) : base(session)
    {
      Id = id;
      // Loads entries straight away, so this constructor needs a live connection and throws
      // NoConnectionException without one.
      Refresh(false);
    }

    /// <summary>
    /// Given a version identifier, returns the id of the entry. 
    /// </summary>
    /// <param name="version">Version number.  Must be greater than zero.</param>
    /// <returns>Id of the entry</returns>
    public int GetEntryIdFromVersion(int version)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      if (version < 1)
        throw new ArgumentOutOfRangeException("version");

      foreach (VersionGroupEntry rule in versions)
      {
        // Entries marked for deletion are skipped, so a removed version returns 0 just like one
        // that never existed.
        if (rule.WillDelete == false && rule.Version == version)
          return rule.EntryId;
      }

      return 0;
    }

    /// <summary>
    /// Given an entry, returns the associated version identifier and notes. 
    /// </summary>
    /// <param name="entryId">Entry ID</param>
    /// <param name="note">Notes associated with the version identifier</param>
    /// <returns>Zero if entry does not exist</returns>
    public int GetVersionFromEntryId(int entryId, out string note)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      if (entryId < 1)
        throw new ArgumentOutOfRangeException("entryId");

      foreach (VersionGroupEntry rule in versions)
      {
        if (rule.WillDelete == false && rule.EntryId == entryId)
        {
          note = rule.Note;
          return rule.Version;
        }
      }

      note = null;
      return 0;
    }

    /// <summary>
    /// Removes an entry from a VersionGroup provided by a version number.  Note 
    /// that all higher version numbers reduces by one after removing a version. 
    /// E.g. RemoveVersion(2) removes the second version, then the third version becomes the second.
    /// </summary>
    /// <param name="version">Version number. Must be greater than zero.</param>
    /// <returns>True if it marks a saved entry for removal from the VersionGroup</returns>
    public bool RemoveVersion(int version)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      if (version < 1)
        throw new ArgumentOutOfRangeException("version");

      // This search also matches entries already marked WillDelete, so removing the same version
      // twice returns true both times.
      int index = versions.FindIndex(rule => rule.Version == version);

      if (index == -1)
        return false;

      // A new entry was never sent to the server, so it is dropped from the list at once and false
      // is returned because nothing is waiting to be deleted.
      if (versions[index].IsNew)
      {
        versions.RemoveAt(index);
        return false;
      }

      // A saved entry stays in the list, marked, so that Save can send the DELETE request for it.
      versions[index].Delete();

      SetPending();
      return true;
    }

    /// <summary>
    /// Modifies a version's entry and notes or adds a new entry if version does not currently exist. 
    /// </summary>
    /// <param name="entryId">ID of entry</param>
    /// <param name="version">Version number. Must be greater than zero.</param> 
    /// <param name="note">Notes associated with the version identifier</param>
    public void SetDocumentVersion(int entryId, int version, string note)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      if (entryId < 1)
        throw new ArgumentOutOfRangeException("entryId");

      if (version < 1)
        throw new ArgumentOutOfRangeException("version");
      
      // Create new object with same version
      VersionGroupEntry newEntry = new VersionGroupEntry(version, note, entryId);
      // Every set is treated as new, even when it replaces an existing version, so Save always
      // sends it with PUT.
      newEntry.SetNew();

      // Update if version already exists, otherwise Add
      int index = versions.FindIndex(rule => rule.Version == version);
      if (index == -1)
      {
        versions.Add(newEntry);
      }
      else
      {
        // Replacing the entry in place drops any WillDelete mark the old entry carried for this
        // version number.
        versions[index] = newEntry;
      }

      SetPending();
    }

    /// <summary>
    /// Deletes all the versions in the version group from the repository.  
    /// VersionGroup must exist in the repository to be able to delete it.
    /// </summary>
    public void Delete()
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      if (IsNew)
        throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);

      // Only marks the group; the server delete happens in Save.
      WillDelete = true;
    }

    /// <inheritdoc />
    public override void Refresh(bool keepChanges)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      if (IsNew)    // Can't refresh a new version group, also can't delete
        throw new InvalidOperationException(Resources.EIC_NOT_IDENTIFIED);

      if (!IsConnected)
        throw new NoConnectionException();

      // This call also sets maxVersion as a side effect, so it must run before anything reads
      // MaxVersion.
      int[] serverEntries = GetVersionGroupEntriesFromServer();  // Will also get MaxVersion

      // Refresh entries, and also get any new ones
      if (keepChanges == false)
      {
        versions.Clear();
      }
      else // Remove all matched rules that weren't queued for delete, modified, or new
      {
        // Keeps only local changes; entries the server already matches are dropped and fetched
        // again below.
        versions.RemoveAll(rule => rule.WillDelete == false && rule.IsModified == false && rule.IsNew == false);
      }

      // Add version groups that are on the server, but not locally
      foreach (int item in serverEntries)
      {
        // An entry kept from the local changes is not fetched again, so it takes priority over the
        // server copy.
        int index = versions.FindIndex(rule => rule.EntryId == item);
        if (index == -1)
        {
          string itemNote;
          int itemVer = GetItemFromServer(item, out itemNote);
          // A result of 0 means the server returned 404 for that entry, and the entry is skipped.
          if (itemVer > 0)
            versions.Add(new VersionGroupEntry(itemVer, itemNote, item));
        }
      }

      // Clear the pending flag if the properties haven't changed.  Otherwise, leave the pending flag set.
      if (WillDelete == false && IsModified == false)
        ClearPending();
    }

    /// <inheritdoc />
    public override void Save()
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      if (!IsConnected)
        throw new NoConnectionException();

      if (WillDelete)
      {
        DeleteFromServer();
        // Clearing the list and resetting Id leaves the object in the same state as a new, unsaved
        // group.
        versions.Clear();
        Id = 0;
      }
      else if(IsModified || IsNew)
      {
        foreach (VersionGroupEntry item in versions)
        {
          if (item.WillDelete)
          {
            DeleteItemFromServer(item);
          }
          else if (item.IsNew || item.IsModified)
          {
            // When the group is new, every call can replace Id with the id the server returns.
            SaveItemToServer(item.Version, item);
          }
        }

        //Removes all entries that were marked for deletion and clear the pending flags on other entries
        for (int index = versions.Count-1; index >= 0; index--)
        {
          if (versions[index].WillDelete)
            versions.RemoveAt(index);
          else
            versions[index].ClearPending();
        }
      }
      
      // Also runs when nothing was sent, which resets the group's pending state anyway.
      ClearPending();
    }

    private void DeleteItemFromServer(VersionGroupEntry item)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      using (HttpRequest request = SessionHelper.CreateRequest(this.Session, GetUri(item.EntryId)))
      {
        request.Method = "DELETE";
        using (HttpResponse response = SessionHelper.SendRequest(this.Session, request))
        {
            if (response.StatusCode != 200)
                throw ProtocolUtil.DecodeError(response);
        }
      }
    }

    /// <summary>
    /// Get all the entry ids from server.
    /// </summary>
    private int[] GetVersionGroupEntriesFromServer()
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      List<int> entries = new List<int>();
      using (HttpRequest request = SessionHelper.CreateRequest(this.Session, this.GetUri()))
      {
        request.Method = "GET";
        
        using (HttpResponse response = SessionHelper.SendRequest(this.Session, request))
        {
            // A 201 status is accepted the same way as 200.
            if ((response.StatusCode != 200) && (response.StatusCode != 201))
                throw ProtocolUtil.DecodeError(response);
            XmlReader xmlReader = XmlUtil.GetStdReader( response.GetResponseStream() );

            while ( !xmlReader.EOF )
            {
                // Each entry element's tocid attribute holds an entry id; a missing or non-numeric
                // value makes XmlConvert throw.
                if ( xmlReader.NodeType == XmlNodeType.Element && xmlReader.NamespaceURI == ProtocolUtil.STDNS && xmlReader.LocalName == "vergroupentries" )
                {
                    while ( xmlReader.Read() )
                    {
                        // The inner loop stops at the closing vergroupentries tag, and the outer
                        // loop then goes on reading any maxver element after it.
                        if ( xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.NamespaceURI == ProtocolUtil.STDNS && xmlReader.LocalName == "vergroupentries" )
                            break;
                        if ( xmlReader.LocalName == "entry" && xmlReader.NamespaceURI == ProtocolUtil.STDNS )
                        {
                            entries.Add( XmlConvert.ToInt32( xmlReader.GetAttribute( "tocid" ) ) );
                        }
                    }
                }
                else if ( xmlReader.NodeType == XmlNodeType.Element && xmlReader.NamespaceURI == ProtocolUtil.STDNS && xmlReader.LocalName == "maxver" )
                {
                    // ReadElementContentAsInt moves past the element, so no extra Read call is
                    // needed on this branch.
                    maxVersion = xmlReader.ReadElementContentAsInt();
                }
                else
                    xmlReader.Read();
            }
        }
      }
      return entries.ToArray();
    }

    private void DeleteFromServer()
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      using (HttpRequest request = SessionHelper.CreateRequest(this.Session, this.GetUri()))
      {
        request.Method = "DELETE";
        using (HttpResponse response = SessionHelper.SendRequest(this.Session, request))
        {
            if (response.StatusCode != 200)
                throw ProtocolUtil.DecodeError(response);
        }
      }
    }

    private void SaveItemToServer(int vNum, VersionGroupEntry item)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      using (HttpRequest request = SessionHelper.CreateRequest(this.Session, GetUriById(item.EntryId)))
      {
        request.Method = "PUT";
        request.ContentType = "application/xml; charset=\"utf-8\"";

        XmlWriter xmlWriter = XmlWriter.Create(request.GetRequestStream());
        xmlWriter.WriteStartElement("LF", "docversion", ProtocolUtil.STDNS);
        xmlWriter.WriteAttributeString("xmlns", "D", null, "DAV:"); // WebDAV

        // The group Id is sent only while the group is new; the reply to that request supplies the
        // server-assigned id.
        if (IsNew)
        {
          // if new, newly created Id is sent
          xmlWriter.WriteElementString("vgroupid", ProtocolUtil.STDNS, Id.ToString(CultureInfo.InvariantCulture));
        }
        xmlWriter.WriteElementString( "notes", ProtocolUtil.STDNS, item.Note );
        xmlWriter.WriteElementString("docversionnumber", ProtocolUtil.STDNS, vNum.ToString(CultureInfo.InvariantCulture));
        xmlWriter.WriteEndElement();

        // The writer has to be closed before SendRequest so that the request body is complete.
        xmlWriter.Close();

        using (HttpResponse response = SessionHelper.SendRequest(this.Session, request))
        {
            if ((response.StatusCode != 200) && (response.StatusCode != 201))
                throw ProtocolUtil.DecodeError(response);

            if (IsNew)
            {
              // entry was created on the server, get its vergroupid
              XmlReader xmlReader = XmlUtil.GetStdReader(response.GetResponseStream());
              if (xmlReader.ReadToFollowing("versiongroup", ProtocolUtil.STDNS ))
              {
                  // A missing or invalid id attribute makes XmlConvert throw after the entry has
                  // already been written on the server.
                  Id = XmlConvert.ToInt32(xmlReader.GetAttribute("id"));
              }
            }
        }
      }
    }

    /// <returns>Zero if entry doesn't exist</returns>
    private int GetItemFromServer(int entryId, out string note)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      int version = 0;
      note = null;

      using (HttpRequest request = SessionHelper.CreateRequest(this.Session, GetUri(entryId)))
      {
        request.Method = "GET";

        using (HttpResponse response = SessionHelper.SendRequest(this.Session, request))
        {
            // A 404 is not treated as an error; the caller reads the 0 result as "not in the
            // history".
            if (response.StatusCode == 404) // Entry isn't part of server version history
                return 0;
            if ((response.StatusCode != 200) && (response.StatusCode != 201))
                throw ProtocolUtil.DecodeError(response);

            XmlReader xmlReader = XmlUtil.GetStdReader( response.GetResponseStream() );

            while ( !xmlReader.EOF )
            {
                if ( xmlReader.NodeType == XmlNodeType.Element && xmlReader.NamespaceURI == ProtocolUtil.STDNS )
                {
                    if ( xmlReader.LocalName == "docversionnumber" )
                    {
                        version = XmlConvert.ToInt32( xmlReader.ReadString() );
                    }
                    else if( xmlReader.LocalName == "notes" )
                    {
                        note = xmlReader.ReadString();
                    }
                }
                // Read runs even after ReadString has moved the reader, so the reader can step
                // past a node, though an end tag gets no match.
                xmlReader.Read();
            }
            xmlReader.Close();
        }
      }

      return version;
    }

    /// <summary>
    /// Get HttpUrl for the VersionGroup
    /// </summary>
    private HttpUrl GetUri()
    {
      return new HttpUrl("/+LF/vergroup" + "?id=" + Id.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Get HttpUrl for a particular entry
    /// </summary>
    private static HttpUrl GetUri(int entryId)
    {
      // The vgroupid=0 query is used for both reading and deleting single entries, whatever the Id
      // of this group.
      return new HttpUrl("/+LF/entry/" + entryId.ToString(CultureInfo.InvariantCulture) + "?vgroupid=0");
    }

    /// <summary>
    /// Get HttpUrl to update an entry by its id
    /// </summary>
    private HttpUrl GetUriById(int entryId)
    {
      return new HttpUrl("/+LF/entry/" + entryId.ToString(CultureInfo.InvariantCulture) + "?vgroupid=" + Id.ToString(CultureInfo.InvariantCulture));
    }
  }
}
