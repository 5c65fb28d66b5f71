using System;
using System.IO;


namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// This class defines the FULL path of a repository entry, ie, the path that contains
    /// the repository name.
    /// </summary>
    public sealed class ObnevioPath
    {
        public string Repository { get; private set; }

        public string Path { get; private set; }

        public string Name { get; private set; }

        internal ObnevioPath()
            : this(string.Empty, string.Empty)
        {

        }

        public string FullPath
        {
            get
            {
                return Repository + Path;
            }
        }

        //  The path is a valid repository path. Note that it starts with "\"
        //  Convert to FULL path
        public ObnevioPath(string repo, string path)
        {
            this.Repository = repo;
            // Trailing backslashes are trimmed except on the root "\", so "\A\B\" becomes "\A\B".
            // A null path throws here.
            Path = path != @"\" ? path.TrimEnd('\\') : path;
            Name = string.Empty;
            int pos = Path.LastIndexOf('\\');
            if (pos >= 0)
            {
                Name = Path.Substring(pos + 1);
            }
        }

        /// <summary>
        /// Splits at the first backslash, so "Repo\A\B" gives repository "Repo" and path "\A\B".
        /// Returns null when there is no backslash or the string starts with one.
        /// </summary>
        public static ObnevioPath GetByFullPath(string v)
        {
            if (string.IsNullOrEmpty(v))
            {
                return null;
            }

            int pos = v.IndexOf('\\');
            // Note the call of IndexOf('\\')
            if (pos <= 0)
            {
                return null;
            }

            return new ObnevioPath(v.Substring(0, pos), v.Substring(pos));
        }

        /// <summary>
        /// The parent of "\A" and of the root "\" is the root itself, so this never returns null.
        /// </summary>
        public ObnevioPath GetParentPath()
        {
            int pos = Path.LastIndexOf('\\');
            if (pos <= 0)
            {
                return new ObnevioPath(Repository, @"\");
            }
            return new ObnevioPath(Repository, Path.Substring(0, pos));
        }

        public string ToRegString()
        {
            return this.FullPath;
        }

        #region object methods

        /// <summary>
        /// Full paths are compared ignoring case, and GetHashCode is based on them in the same way.
        /// </summary>
        public override bool Equals(Object obj)
        {
            ObnevioPath path = obj as ObnevioPath;

            if (path == null)
            {
                return false;
            }

            return String.Equals(this.FullPath, path.FullPath, StringComparison.InvariantCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(this.FullPath);
        }

        public override string ToString()
        {
            return FullPath;
        }

        #endregion

    }
}
