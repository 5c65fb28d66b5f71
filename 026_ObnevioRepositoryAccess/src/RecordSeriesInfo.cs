#define TRACE

using System;
using System.IO;
using System.Runtime.Serialization;
using Obnevio.RepositoryAccess.Records;

namespace Obnevio.RepositoryAccess {
    /// <summary>
    /// Class containing information on a record series in the repository.
    /// Objects of this class are generally obtained using one of the <c>SDKItemFactory</c>
    /// methods, such as <see cref="Item.Get(string,ISession)">Item.Get</see>.
    /// </summary>
    [Serializable]
    public class RecordSeriesInfo : FolderInfo, ISerializable, IRecordSeriesInfo {
        /// <summary>
        /// Gets/sets the record series code.  Note that at some point in the future,
        /// the record series retention code will be able to contain alphanumeric characters.
        /// </summary>
        public string Code {
            // Code is never null once set through this setter, because the setter rejects null.
            get { return code_; }
            set {
                // Rejecting null here keeps ShortName, which calls Name.StartsWith(Code), fed with
                // a non-null Code for any value set through this property.
                if(value == null) { throw new ArgumentNullException("value"); }
                // Assigning the current value again does not mark the Code property as modified,
                // so it triggers no needless save.
                if(value != code_) {
                    code_ = value;
                    NotePropertyModified(EntryProperties.Code);
                }
            }
        }

        /// <summary>
        /// Ges the retention schedule short name.  Used for legacy compatibility.
        /// If the name begins with the retention code, the remainder
        /// is returned.  Otherwise, the name is returned.
        /// </summary>
        public string ShortName {
            // The prefix test ignores case, so a name of "ab12 Tax" with Code "AB12" gives " Tax",
            // keeping the leading space.
            get {
                if(Code == null || !Name.StartsWith(Code, StringComparison.OrdinalIgnoreCase))
                    return Name;
                // Only the leading Code characters are removed. No separator or whitespace is
                // trimmed.
                return Name.Substring(Code.Length);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordSeriesInfo"/> class.
        /// </summary>
        /// <param name="session">The session.</param>
        public RecordSeriesInfo(ISession session)
            : base(session) {
            // A new series is typed as RecordSeries at construction, so it is created as a record
            // series rather than a plain folder.
            EntryType = EntryType.RecordSeries;
        }

        internal RecordSeriesInfo(int entryId, ISession session)
            : this(null, entryId, session) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordSeriesInfo"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="session">The session.</param>
        internal RecordSeriesInfo(string path, ISession session)
            : this(path, 0, session) {
        }

        /// <summary>
        /// Path and id may be null and 0 when the object is known by only one of them.
        /// </summary>
        internal RecordSeriesInfo(string path, int folderId, ISession session)
            : base(session) {
            Path = path;
            Id = folderId;
            EntryType = EntryType.RecordSeries;
        }

        /// <summary>
        /// In the copy constructor, code_ is copied here after the base copy and EntryType is set
        /// again.
        /// </summary>
        internal RecordSeriesInfo(RecordSeriesInfo source)
            : base(source) {
            EntryType = EntryType.RecordSeries;
            code_ = source.code_;
        }

        /// <summary>
        /// No fields are read here beyond what the base deserializes. code_ is neither read here
        /// nor written by GetObjectData.
        /// </summary>
        [System.Security.SecurityCritical]
        protected RecordSeriesInfo(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }

        [System.Security.SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// The volume is taken from the parent, so the new series goes in the parent's volume.
        /// </summary>
        public override void Create(IFolderInfo parent, string name, EntryNameOption options) {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Delegate
            Create(parent, name, parent.VolumeName, options);
        }
        /// <summary>
        /// Only a new, connected object can be created. Checking state before the arguments means a
        /// reused object fails with InvalidOperationException even when the arguments are good.
        /// </summary>
        public override void Create(IFolderInfo parent, string name, string volumeName, EntryNameOption options) {
            MethodTracer.GetMethodTracer().TraceMethod();
            if(!IsNew)
                throw new InvalidOperationException("Only new objects support this operation");
            if(!IsConnected)
                throw new NoConnectionException();

            if(parent == null)
                throw new ArgumentNullException("parent");
            if(string.IsNullOrEmpty(name))
                throw new ArgumentException("Record series name cannot be null or empty.", "name");

            // The full path is built from the parent's path and the child name before handing off
            // to the path-based Create.
            string path = EntryPath.Make(parent.Path, name);

            // Delegate
            Create(path, volumeName, options);
        }
        /// <summary>
        /// A null volume name means no volume override. The later string.IsNullOrEmpty test leaves
        /// VolumeName untouched.
        /// </summary>
        public override void Create(string path, EntryNameOption options) {
            MethodTracer.GetMethodTracer().TraceMethod();
			// The string cast picks the (path, volumeName, options) overload out of the overload
			// set.
			Create(path, (string) null, options);
        }
		public override void Create(string path, string volumeName, EntryNameOption options)
		{
			MethodTracer.GetMethodTracer().TraceMethod();
			if(!IsNew)
				throw new InvalidOperationException("Only new objects support this operation");
			if(!IsConnected)
				throw new NoConnectionException();

			if(path == null)
				throw new ArgumentNullException("path");

			// The path is normalized before splitting, so the name taken from its last element
			// matches what the server receives.
			path = EntryPath.Normalize(path);
			string parPath, elem;
			EntryPath.Split(path, out parPath, out elem);

			Name = elem;

			// An empty volume name is treated the same as null, and the current VolumeName is
			// kept.
			if (!string.IsNullOrEmpty(volumeName)) VolumeName = volumeName;

			Entry.MakeRecordSeries(path, this, options, Session);
			// A save runs only if properties other than EntryType or ParentId were set before
			// creation, since creation itself covers those two.
			if(IsModified && (setProps & ~(EntryProperties.EntryType | EntryProperties.ParentId)) != 0)
				Save();
			// Modified flags are cleared so that the Refresh below does not leave stale pending
			// changes.
			setProps = 0;
			// pick up other properties that have been filled in
			Refresh(false);
		}

        /// <summary>
        /// Gets the record series properties.  This call can be expensive since requesting the record series
        /// properties requires several round-trips to the server.
        /// </summary>
        /// <returns>An instance of <c>RecordSeriesProperties</c> class containing sweep and rule posting information for the current record series.</returns>
        public RecordSeriesProperties GetSeriesProperties() {
            // This builds a new RecordSeriesProperties for this series' Id and loads it from the
            // server on every call. Nothing is cached.
            MethodTracer.GetMethodTracer().TraceMethod();
            var result = new RecordSeriesProperties(Id, Session);
            result.Refresh(false);
            return result;
        }
    }
}
