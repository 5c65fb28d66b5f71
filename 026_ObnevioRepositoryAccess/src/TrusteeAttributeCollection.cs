using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	///   A collection of attributes (user-defined fields) for a <see cref="Group" />
	///   or <see cref="User" />. After obtaining a <c>TrusteeAttributeCollection</c>,
	///   call Refresh() to load the items in the collection. For improved performance, set
	///   the <c>Filter</c> property to a query to restrict the attributes that are retrieved,
	///   or use <see cref="AddPrefix(string)"/>. When done making
	///   changes, call Save() to commit the changes.
	/// </summary>
	[Serializable]
	public class TrusteeAttributeCollection :
		ObnevioObject,
		ITrusteeAttributeCollection,
		ICollection,
		IDictionary<string, string>,
		ISerializable
	{
		#region Data Members

		[NonSerialized] LFSecurityIdentifier trusteeSid;

		/// <summary>
		/// Live entries, not map.Count: entries marked deleted stay in the map until Save, so this
		/// can be smaller than map.Count.
		/// </summary>
		private int count;

		/// <summary>
		/// Set only by deserialization; every public member that reads or changes the map calls
		/// Refresh(true) first while it is set.
		/// </summary>
		private bool needsRefresh;

		#endregion Data Members

		#region Constructors

		internal TrusteeAttributeCollection(ISession session)
			: base()
		{
			mySession = session;
		}

		internal TrusteeAttributeCollection(
			LFSecurityIdentifier trusteeSid,
			ISession session)
			: base()
		{
			this.trusteeSid = trusteeSid;
			mySession = session;
		}

		internal TrusteeAttributeCollection(
			System.Security.Principal.SecurityIdentifier trusteeSid,
			ISession session)
			: base()
		{
			this.trusteeSid = LFSecurityIdentifier.ToLFSid(trusteeSid);
			mySession = session;
		}

		#endregion Constructors

		/// <summary>
		/// The identifier of the trustee whose attributes are held.
		/// </summary>
		public LFSecurityIdentifier TrusteeIdentifier
		{
			get { return trusteeSid; }
			internal set { trusteeSid = value; }
		}

		/// <summary>
		/// Returns a list of attributes prefixes that will be retrieved and synchronized. 
		/// </summary>
		public IReadOnlyList<string> GetPrefixes()
		{
			return prefixes.AsReadOnly();
		}

		/// <summary>
		/// Adds an attribute prefix that will be retrieved and synchronized.
		/// </summary>
		public void AddPrefix(string prefix)
		{
			if (prefix == null)
            {
				throw new ArgumentNullException("prefix");
            }
			if(prefix.Length != 0)
            {
				prefixes.Add(prefix);
            }
		}
		/// <summary>
		/// Clears the stored attribute prefixes. 
		/// </summary>		
		public void ClearPrefixes()
        {
			prefixes.Clear();
        }

#region Private Classes
		
		[Serializable]
		private class AttributeValue
        {
			public bool IsDeleted;
			public bool IsModified;
			public bool IsNew;
			public string Value;
		}
#endregion

#region Deserialization Constructor

		/// <summary>
		///   Initializes a new instance of the <c>TrusteeAttributeCollection</c>
		///   class with the serialized data contained in the specified
		///   <c>SerializationInfo</c> structure.
		///   </summary>
		///   <param name="info">
		///   A <c>SerializationInfo</c> that contains the serialized data to be
		///   deserialized.
		///   </param>
		protected TrusteeAttributeCollection(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context)
		{
			// Reconstruct the instance.
			trusteeSid = SerializationUtil.
				LFDeserializeSecurityIdentifier(
					(byte[])info.GetValue("trusteeSid", typeof(Byte[])));


			Filter = (String)info.GetValue("Filter", typeof(String));
		
			string[] keys = (string[])info.GetValue("Keys", typeof(string[]));
			AttributeValue[] values = (AttributeValue[])info.GetValue("Values", typeof(AttributeValue[]));

			// Only null on a fresh object, so a map built by a field initializer is kept and the
			// restored entries are merged into it; keys and values are parallel arrays written by
			// GetObjectData, so entry i of one pairs with entry i of the other.
			if(map==null)
				map = new Dictionary<String, AttributeValue>(keys.Length, StringComparer.OrdinalIgnoreCase);

				for(int i=0;i<keys.Length;i++)
					map[keys[i]]=values[i];
			
			count = (Int32)info.GetValue("Count", typeof(Int32));
			// Only pending entries travel, so the next read, write or enumeration reloads from the
			// server with keepChanges and lays these entries over the fresh values.
			needsRefresh = true;
		}
#endregion

#region ObnevioObject overrides
		#region ISerializable Implementation

		/// <summary>
		///   Populates the <c>SerializationInfo</c> with the data needed to
		///   serialize the target <c>TrusteeAttributeCollection</c>.
		///   </summary>
		///   <param name="info">The <c>SerializationInfo</c> to populate
		///   with data.</param>
		[SecurityCritical]
		void ISerializable.GetObjectData(
			SerializationInfo info,
			StreamingContext context)
		{
			base.GetObjectData(info,context);

			info.AddValue("trusteeSid", SerializationUtil.LFSerializeSecurityIdentifier(trusteeSid));
			info.AddValue("Filter", Filter);

			List<string> keys = new List<string>();
			List<AttributeValue> values = new List<AttributeValue>();

			// Unchanged entries are left out to keep the payload small; they come back from the
			// server on the refresh that deserialization forces.
			foreach(KeyValuePair<string,AttributeValue> saved in map)
			{
				if (saved.Value.IsDeleted || saved.Value.IsModified || saved.Value.IsNew)
				{
					keys.Add(saved.Key);
					values.Add(saved.Value);
				}
			}

			info.AddValue("Count", count);
			info.AddValue("Keys", keys.ToArray());
			info.AddValue("Values", values.ToArray());
		}

		#endregion ISerializable Implementation

		//-------------------------------------

		#region Public Methods
		/// <summary>
		///   Implementation of IObnevioObject.Refresh().  Refreshes the
		///   metadata from the server.
		///   Unlike the Repository-specific Refresh() methods, this method
		///   always applies to the entire collection.
		///   </summary>
		///   <param name="keepChanges">
		///   Controls whether uncommitted changes are retained.
		///   </param>
		///   <exception cref="NoConnectionException">
		///   No Obnevio session is attached to the object.
		///   </exception>
		///   <exception cref="LfWebException">
		///   If a Obnevio server-side error occurs.
		///   </exception>
		///   <exception cref="MalformedDataException">
		///   The response from the server is improperly formatted, and
		///   the specified routine cannot process the data.
		///   </exception>
		public override void Refresh(bool keepChanges)
		{
			MethodTracer mt = MethodTracer.GetMethodTracer();

			mt.TraceMethod();

			if (this.IsNew)
				throw new InvalidOperationException(
					Obnevio.RepositoryAccess.Properties.Resources.EIC_NOT_IDENTIFIED);

			// Make sure we are actually connected to a server.
			if (!IsConnected)
				throw new NoConnectionException();

			Dictionary<String, AttributeValue> newMap =
				new Dictionary<String, AttributeValue>(16, StringComparer.OrdinalIgnoreCase);

			HttpUrl uri = GetUri();

			if (!String.IsNullOrEmpty(Filter))
				uri.InsertQuery("filter", Filter);

			using (Obnevio.HttpClient.HttpRequest req = SessionHelper.CreateRequest(Session, uri))
			{
				req.Method = "PROPFIND";

				req.Headers.Add("Depth", "0");

				req.ContentType = "application/xml; charset=\"utf-8\"";

				System.Xml.XmlWriter xw =
					System.Xml.XmlWriter.Create(
							req.GetRequestStream());

				xw.WriteStartElement("D", WebDav.propfind, WebDav.NsDAV);
				xw.WriteAttributeString("xmlns", "LF", null, Xml.NsCR);

				if (prefixes.Count == 0)
				{
					xw.WriteElementString(Xml.lfprops, Xml.NsCR, "");
				}
				else
				{
					xw.WriteStartElement("D", Xml.prop, "DAV:");
					foreach (string prefix in prefixes)
					{
						xw.WriteElementString(XmlUtil.ToWebDavName(prefix), "");
					}
					xw.WriteEndElement(); // prop
				}

				xw.Close();

				using (Obnevio.HttpClient.HttpResponse resp = SessionHelper.SendRequest(Session, req)) 
				{

					if ((int)resp.StatusCode != 207)
					{
						throw ProtocolUtil.DecodeError(resp);
					}

					if (resp.ContentLength == 0)
					{
						throw new MalformedDataException(
							Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
					}

					System.Xml.XmlReader xr = XmlUtil.GetStdReader(resp.GetResponseStream());

					if (xr.ReadToFollowing(Xml.lfprops, Xml.NsCR))
					{
						while (xr.ReadToFollowing("prop", Xml.NsCR))
						{
							if (xr.IsEmptyElement)
								break;

							String attrName = null;

							AttributeValue value = new AttributeValue();

							attrName = xr.GetAttribute(WebDav.name);

							if (attrName != null)
							{
								if (xr.ReadToDescendant(WebDav.v, Xml.NsCR))
								{
									string strValue = xr.ReadString();

									value.Value = XmlUtil.UnEscapeXML(strValue);
								}

								newMap.Add(attrName, value);
							}
						}
					}
				}
			}

			// Merge: start from the server values and lay pending local changes over them, keeping
			// count equal to the entries not marked deleted.
			if (keepChanges)
			{
				// act like we just loaded from the server
				count = newMap.Count;

				// copy all new modifications back into the newMap
				foreach (KeyValuePair<string, AttributeValue> saved in map)
				{
					if (saved.Value.IsDeleted || saved.Value.IsModified || saved.Value.IsNew)
					{
						AttributeValue val;

						newMap.TryGetValue(saved.Key, out val);

						if (saved.Value.IsDeleted)
						{
							// record the delete into the new map, but no need to
							// increment count
							if (val != null)
							{
								val.IsDeleted = true;
								// The server copy is counted in newMap.Count, so marking it
								// deleted must take one off; a delete of a key the server no
								// longer has is dropped without a count change.
								count--;
							}
						}
						else if (saved.Value.IsModified)
						{
							if (val != null)
							{
								// copy the newvalue into the value, but keep IsModified
								// NOTE: whether or not saved.IsDeleted was true
								// is now irrelavent since it will get copied back
								val.Value = saved.Value.Value;
								val.IsModified = true;
							}
							else
							{
								// not really a mod, more like a new
								// this one hasn't been refreshed from the server,
								// but it was modified in the client
								newMap.Add(saved.Key, saved.Value);
								// The key is gone on the server, so the local edit is carried over
								// as an entry of its own and counted.
								count++;
							}
						}

						// Note that it's currently impossible for the saved object to have IsNew
						// and to be in the newMap, because the saved IsNew items are not purged
						// by a refresh, merely passed on.

						else if (val != null)
						{
							// Apply any unsaved values back into the refreshed copy if they don't match
							// the server value. This avoids surprising the user if they list directory values
							// and then for the DVE, change a value to the same, then later list again.
							// Thus, a natural thing would be to simply copy newMap.Value back to oldMap.Value, 
							// but then one trusts the cache more than the server. This way, if the server value really did 
							// change independently, then the IsModified is reset for the item, and they also can drop any attempt
							// to save, though perhaps needlessly.

							if (val.Value != saved.Value.Value)
							{
								val.IsModified = true;
								val.Value = saved.Value.Value;
							}
						}
						else
						{
							// A new entry the server has not seen yet is carried over unchanged
							// and added to the count.
							newMap.Add(saved.Key, saved.Value);
							count++;
						}
					}
				}
				// IsModified value is handled OK by the Add() and the assignment to
				// this.map
			}
			else
			{
				count = newMap.Count;
				// Discarding local changes also clears the pending state of the base object.
				ClearPending();
			}

			//Since newMap now has the unsaved items, just replace this.map.
			map = newMap;
			needsRefresh = false;
		}

		/// <summary>
		///   Implementation of IObnevioObject.Save(). Saves the changes to
		///  the metadata
		///   back to the server.
		///   Although it's possible to use WebRequest directly to POST to the
		///   server; apparently
		///   WebRequest forces a "100 Continue" to happen before it
		///   will send the POST data.  In this case sending Expect:Continue
		///   to the server results in an immediate 417 error, causing
		///   .NET to throw an error on Close().
		///   </summary>
		///   <exception cref="NoConnectionException">
		///   No Obnevio session is attached to the object.
		///   </exception>
		///   <exception cref="LfWebException">
		///   If a Obnevio server-side error occurs.
		///   </exception>
		public override void Save()
		{
			MethodTracer mt = MethodTracer.GetMethodTracer();

			mt.TraceMethod();

			if (this.IsNew)
				throw new InvalidOperationException(
					Obnevio.RepositoryAccess.Properties.Resources.EIC_NOT_IDENTIFIED);

			// Make sure we are actually connected to a server.
			if (!IsConnected)
				throw new NoConnectionException();

			List<KeyValuePair<string, AttributeValue>> remove = new List<KeyValuePair<string, AttributeValue>>();
			List<KeyValuePair<string, AttributeValue>> setNew = new List<KeyValuePair<string, AttributeValue>>();

			// An entry both deleted and modified lands in both lists; the PROPPATCH then sets and
			// removes the same property.
			foreach (KeyValuePair<string, AttributeValue> values in map)
			{
				if (values.Value.IsDeleted)
				{
					remove.Add(values);
				}
				if (values.Value.IsModified || values.Value.IsNew)
				{
					setNew.Add(values);
				}
			}

			// Nothing pending means no request is sent at all.
			if (remove.Count == 0 && setNew.Count == 0)
				return;

			using (Obnevio.HttpClient.HttpRequest req = SessionHelper.CreateRequest(Session, GetUri()))
			{
				req.Method = "PROPPATCH";
				req.ContentType = "application/xml; charset=\"utf-8\"";

				System.Xml.XmlWriter xw =
					System.Xml.XmlWriter.Create(
							req.GetRequestStream());

				xw.WriteStartElement("D", WebDav.propertyupdate, WebDav.NsDAV);
				xw.WriteAttributeString("xmlns", "LF", null, Xml.NsCR);
				xw.WriteAttributeString("xmlns", "F", null, Xml.NsField);

				// LDAP trustees are also named by distinguished name in the request, taken from an
				// account lookup.
				if (AccountReference.IsLdapAccountSid(TrusteeIdentifier))
				{
					xw.WriteAttributeString(WebDav.distinguishedname, 
						new AccountReference(TrusteeIdentifier, this.Session).AccountName);
				}

				// Only emit <set>...</set> if there are set operations.
				if (setNew.Count > 0)
				{
					xw.WriteStartElement(WebDav.set, WebDav.NsDAV);
					
					foreach (KeyValuePair<string, AttributeValue> pair in setNew)
					{
						xw.WriteStartElement(WebDav.prop, WebDav.NsDAV);
						xw.WriteElementString(XmlUtil.ToWebDavName(pair.Key), Xml.NsField, XmlUtil.EscapeXML(pair.Value.Value));
						xw.WriteEndElement();
					}
					xw.WriteEndElement(); // <set>
				}

				// Only emit <remove>...</remove> if there are remove operations.
				if (remove.Count > 0)
				{
					xw.WriteStartElement(WebDav.remove, WebDav.NsDAV);

					foreach (KeyValuePair<string, AttributeValue> pair in remove)
					{
						xw.WriteStartElement(WebDav.prop, WebDav.NsDAV);
						xw.WriteStartElement(XmlUtil.ToWebDavName(pair.Key), Xml.NsField);
						xw.WriteEndElement();
						xw.WriteEndElement();
					}
					xw.WriteEndElement(); // <remove>
				}

				xw.WriteEndElement(); // <propertyupdate>
				xw.Close();

				using (Obnevio.HttpClient.HttpResponse resp = SessionHelper.SendRequest(Session, req))
				{
					if ((int)resp.StatusCode != 207)
					{
						throw ProtocolUtil.DecodeError(resp);
					}

					ProtocolUtil.CheckMultiStatusError(resp);
				}
			}

			// Flags are cleared only after a 207 reply with no per-property error; if anything
			// throws before this, all pending flags stay so Save can be called again.
			for (int i = 0; i < setNew.Count; i++)
			{
				setNew[i].Value.IsModified = false;
				setNew[i].Value.IsNew = false;
			}

			foreach (KeyValuePair<string, AttributeValue> pair in remove)
			{
				map.Remove(pair.Key);
			}

			// Deleted entries were already taken off count when removed and have now left the map,
			// so every entry still in the map is live.
			count = map.Count;
			ClearPending();
		}

		#endregion Public Methods

		#endregion ObnevioObject overrides
		
			#region IDictionary<string, string> Members
			public IEqualityComparer<string> Comparer {
				get { return map.Comparer; }
			}

			public Int32 Count {
				get { return count; }
			}

			private HttpUrl GetUri()
			{
				HttpUrl uri = null;

				// A sid matching none of these account kinds leaves uri null, and the next line
				// then throws NullReferenceException.
				if (AccountReference.IsWindowsAccountSid(this.trusteeSid) ||
					AccountReference.IsLFDSAccountSid(this.trusteeSid))
				{
					uri = new HttpUrl("/+LF/winacct");
				}
				else if (AccountReference.IsLdapAccountSid(this.trusteeSid))
				{
					uri = new HttpUrl("/+LF/ldapacct");
				}
				else if (AccountReference.IsAccountSid(this.trusteeSid))
				{
					uri = new HttpUrl("/+LF/trustee");
				}

				uri.InsertQuery("sid", this.trusteeSid.Value);

				return uri;
			}

		private Dictionary<String, AttributeValue> map =
			new Dictionary<String, AttributeValue>(16, StringComparer.OrdinalIgnoreCase);

		private List<string> prefixes = new List<string>();

        public string Filter { get; set; }


        public ICollection<String> Keys {
				get {
					if (needsRefresh) {
						Refresh(true);
					}

					List<String> toReturn = new List<String>(count);

					foreach (KeyValuePair<String, AttributeValue> metadata in map) {
						if (!metadata.Value.IsDeleted)
							toReturn.Add(metadata.Key);
					}

					return toReturn;
				}
			}

			public ICollection<String> Values {
				get {
					if (needsRefresh) {
						Refresh(true);
					}

					// Sized by count, which equals the number of entries not marked deleted, so
					// every slot is filled.
					String[] toReturn = new String[count];
					int i=0;

					foreach (KeyValuePair<String, AttributeValue> metadata in map) {
						if (!metadata.Value.IsDeleted)
							toReturn[i++] = metadata.Value.Value;
					}

					return toReturn;
				}
			}

			public String this[String key]
			{
				get {
					if (needsRefresh) {
						Refresh(true);
					}

					string val;

					if (TryGetValue(key, out val))
						return val;
					else
						throw new KeyNotFoundException();
				}
				set
				 {
					if (value == null) {
						throw new ArgumentNullException("value");
					}

					if (needsRefresh) {
						Refresh(true);
					}

					AttributeValue val;

					// If no existing value, add one.
					if (!map.TryGetValue(key, out val)) {
						// A key not in the map is added as new; Save sends it in the set part of
						// the PROPPATCH.
						map.Add(key, val=new AttributeValue());
						val.IsNew=true;
						count++;
					}
					else {
						// Restoring a deleted entry counts it again and marks it modified even
						// when the value is unchanged.
						if (val.IsDeleted) {
							val.IsDeleted = false;
							count++;
						}
						else if (val.Value == value )
							return;

						// Mark it as modified and record the new value.
						val.IsModified = true;
					}

					val.Value = value;

					SetPending();
				}
			}

			public void Add(String key, String value) {
				if (key == null)
					throw new ArgumentNullException("key");

				if (key.Length == 0)
					throw new ArgumentException("Attribute name must not be empty.", "key");

				if (value == null)
					throw new ArgumentNullException("value");

				// Be sure the map is refreshed before we try to add a new value.
				if (needsRefresh) {
					Refresh(true);
				}

				AttributeValue val;

				// If a prior attribute exists, update it.  Else create a new
				// one.
				if (map.TryGetValue(key, out val)) {
					// Unlike the indexer, Add rejects a live key; a deleted key is brought back as
					// a modification.
					if (!val.IsDeleted) {
						throw new ArgumentException("Key already exists in collection.");
					}

					// Mark it as modified and record the new value.
					val.IsDeleted = false;
					val.IsModified = true;
				}
				else {
					val = new AttributeValue();
					val.IsNew = true;
					map.Add(key, val);
				}

				val.Value = value;
				++count;
				SetPending();
			}

			public Boolean ContainsKey(String key) {
				if (key == null) {
					throw new ArgumentNullException("key");
				}

				if (needsRefresh) {
					Refresh(true);
				}

				AttributeValue val;

				return map.TryGetValue(key, out val) && ! val.IsDeleted;
			}

			public Boolean Remove(String key)
			{
				if (key == null) {
					throw new ArgumentNullException("key");
				}
                
				if (needsRefresh) {
					Refresh(true);
				}
                
				AttributeValue val;

					// Key exists, mark it as deleted if it's
				if (map.TryGetValue(key, out val)) {
					if (!val.IsDeleted) {
						// An entry the server never had is dropped outright, since there is
						// nothing to remove on the server.
						if (val.IsNew)
							map.Remove(key);
						else
							val.IsDeleted = true;
						count--;
						SetPending();
						return true;
					}
				}
				else {
					// Key doesn't exist, so add it as a new deleted item.
					map[key] = new AttributeValue() {IsDeleted = true};
					SetPending();
					return true;
				}
                
				return false;
			}

			public Boolean TryGetValue(String key, out String value)
			{
				if (needsRefresh) {
					Refresh(true);
				}

				value = null;

				if (key == null) {
					throw new System.ArgumentNullException("key");
				}

				AttributeValue search;

				if (map.TryGetValue(key, out search) && !search.IsDeleted) {
					value = search.Value;
					return true;
				}

				return false;
			}

			#endregion

		#region ICollection<KeyValuePair<string,string>> Members

		public void Add(KeyValuePair<string, string> item)
		{
			this.Add(item.Key, item.Value);
		}

		public void Clear()
		{
			if (needsRefresh) {
				Refresh(true);
			}

			if (map.Count == 0)
				return;

			List<string> newKeys = new List<string>();

			foreach (KeyValuePair<string,AttributeValue> element in map) {
				AttributeValue metadata = element.Value;
                
				// Key exists, mark it as deleted if it's
				if (!metadata.IsDeleted) {
					// New entries are collected and removed after the loop, because a Dictionary
					// cannot be changed while it is enumerated.
					if (metadata.IsNew)
						newKeys.Add(element.Key);
					else
						metadata.IsDeleted = true;
				}
			}

			foreach (string key in newKeys)
				map.Remove(key);

			// Every live entry is now gone or marked deleted, so none are left to count.
			count = 0;

			SetPending();
		}


		public bool Contains(KeyValuePair<string, string> item)
		{
			String value;
			return TryGetValue(item.Key, out value) && item.Value == value;
		}

		public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
		{
			if (needsRefresh) Refresh(true);

			if (array == null) throw new ArgumentNullException("array");
			if (arrayIndex < 0 || (arrayIndex + count) > array.Length) throw new ArgumentOutOfRangeException("index");

			foreach (KeyValuePair<string, AttributeValue> metadata in map) {
				if (!metadata.Value.IsDeleted)
					array[arrayIndex++] = new KeyValuePair<string, string>(metadata.Key, metadata.Value.Value);
			}
		}

		public Boolean IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(KeyValuePair<string, string> item)
		{
			if (needsRefresh) {
				Refresh(true);
			}

			AttributeValue val;

			// Key exists, mark it as deleted if it's
			if (map.TryGetValue(item.Key, out val)) {
				// Unlike Remove(key), a present key is removed only when its value matches too.
				if (!val.IsDeleted && item.Value == val.Value) {
					if (val.IsNew)
						map.Remove(item.Key);
					else
						val.IsDeleted = true;
					count--;
					SetPending();
					return true;
				}
			}
			else {
				// Key doesn't exist, so add it as a new deleted item.
				map[item.Key] = new AttributeValue() {IsDeleted = true};
				SetPending();
				return true;
			}

			return false;
		}

		#endregion

		#region Private Classes

		/// <summary>
		/// Wraps the map enumerator and skips entries marked deleted, so callers only see live
		/// key/value pairs.
		/// </summary>
		private class Enumerator : IEnumerator<KeyValuePair<String,String>> {
			private IEnumerator<KeyValuePair<String,AttributeValue>>e;

			public Enumerator(IEnumerator<KeyValuePair<String,AttributeValue>> source) {
				e = source;
			}
				
			
			public KeyValuePair<string,string> Current
			{
				get
				{
					return new KeyValuePair<String,String>(currentSource.Key, currentSource.Value.Value); 
						
				}
			}

			private  KeyValuePair<String, AttributeValue> currentSource;

			public void Dispose() {
				;
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}

			public bool MoveNext()
			{
				// make sure there is another, non-deleted value.
				while (e.MoveNext()) {
					if (!e.Current.Value.IsDeleted) {
						currentSource = e.Current;
						return true;
					}
				}
				return false;
			}

			public void Reset()
			{
				e.Reset();
				// Clears the current pair so that Current does not hand back an entry left from
				// before the reset.
				currentSource = new KeyValuePair<string, AttributeValue>(null, null);
			}
		}

		#endregion Private Classes

		#region IEnumerable<KeyValuePair<string,string>> Members

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			if (needsRefresh) Refresh(true);

			return new Enumerator(map.GetEnumerator());
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		#region PendingList Support

		/// <summary>
		/// Implementation of the non-generic ICollection interface.
		/// </summary>
		void ICollection.CopyTo(System.Array array, int index)
		{
			if (array == null) throw new ArgumentNullException("array");
			if (array.Rank != 1) throw new ArgumentException("Array must be one dimensional.", "array");
			// Checked against count, the number of live entries, which is how many slots the loop
			// below fills.
			if (index < 0 || (index + count) > array.Length) throw new ArgumentOutOfRangeException("index");

			foreach (KeyValuePair<string, AttributeValue> metadata in map) {
				if (!metadata.Value.IsDeleted)
					array.SetValue(new KeyValuePair<string, string>(metadata.Key, metadata.Value.Value), index++);
			}
		}

		int ICollection.Count
		{
			get { return this.Count; }
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return ((ICollection)map).SyncRoot; }
		}

		#endregion

		#region PendingList Support (copied from PendingList)


		#region public ObnevioObject state properties
		public override Boolean IsModified
		{
			get { return this.IsPending; }
		}

		public override Boolean IsNew
		{
			// An object without a trustee sid has no server address, so Refresh and Save refuse to
			// run on it.
			get { return this.trusteeSid == null; }
		}

		#endregion

		#endregion
	}
}
