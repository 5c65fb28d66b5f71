namespace Obnevio.RepositoryAccess
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Obnevio.RepositoryAccess.Properties;

  /// <summary>
  /// An immutable-by-API path held as an array of components plus an absolute flag. Components
  /// never contain a backslash, "." or a ".." that could cancel a preceding name, so two equal
  /// paths compare component by component.
  /// </summary>
  [Serializable]
  public sealed class EntryPath
  {
    #region Public static methods
    /// <summary>
    /// Normalizes a path according to the algorithm used on Windows systems.
    /// This method does not access the file system or care whether the path
    /// exists.
    /// </summary>
    /// <param name="path">the path to be normalized</param>
    /// <returns>the normalized path, or null if <paramref name="path"/> is null</returns>
    /// <exception cref="ArgumentException"> if path contains empty components.</exception>
    public static string Normalize (string path)
    {
      if (path == null)
      {
        return null;
      }

      // normalizing an empty path is idempotent
      if (path.TrimEnd().Length == 0)
      {
        return String.Empty;
      }

      // Only a leading backslash marks an absolute path. A drive letter or a forward slash is
      // treated as part of an ordinary relative component.
      bool isAbsolute = path.StartsWith("\\");

      // first normalize away "." and ".." components
      string[] inParts = path.Split(SPLITCHAR);
      Stack<string> outParts = new Stack<string>(inParts.Length);
      foreach (string part in inParts)
      {
        // Empty parts come from doubled, leading or trailing separators and are dropped. For
        // example, "\\a\\\\b\\" yields "a" and "b".
        if (part.Length == 0)
        {
          continue;
        }

        // Only trailing spaces are trimmed, so "a  " and "a" normalize to the same component,
        // while leading spaces are kept.
        string name = part.TrimEnd(' ');

        // non-empty path should not have empty components
        if (name.Length == 0)
        {
          // This is reached for a component made only of spaces, such as "a\\  \\b".
          throw new ArgumentException("Path contains empty components.", nameof(path));
        }

        if (name == ".")
        {
          // skip "." components
        }
        else if (name == "..")
        {
          // move out one level on ".." components
          if (outParts.Count != 0 && outParts.Peek() != "..")
          {
            // The top is popped only when it is a real name. A ".." already on the stack must stay
            // so that "..\\..\\x" keeps both levels.
            outParts.Pop();
          }
          else if (!isAbsolute)
          {
            // ".." components should only accumulate at
            // the beginning of a relative path
            outParts.Push(name);
          }

          // otherwise the component is ignored
          // (e.g. /a/b/../../../c.txt --> /c.txt)
        }
        else
        {
          // non-special path components are added normally
          outParts.Push(name);
        }
      }

      // handle empty path
      if (outParts.Count == 0)
      {
        // "\\a\\.." gives the root "\\", and "a\\.." gives ".", never an empty string.
        return isAbsolute ? "\\" : ".";
      }

      // reverse the stack into a normal array
      string[] revParts = new string[outParts.Count];
      // Enumerating a Stack yields the last pushed item first, so the array is filled from the end
      // to restore the original order.
      int len = outParts.Count;
      foreach (string s in outParts)
      {
        revParts[--len] = s;
      }

      string retval = String.Join("\\", revParts);
      return isAbsolute ? "\\" + retval : retval;
    }

    /// <summary>
    /// Splits a path by separating it into its parent path and its entry name
    /// components. This method does not access the file system or care whether any
    /// of the components exist.
    /// </summary>
    /// <param name="path">The path to split.</param>
    /// <param name="folderPath">The parent path of <paramref name="path"/>.</param>
    /// <param name="entryName">The entry name</param>
    /// <exception cref="ArgumentNullException"><paramref name="path"/> must not be null.</exception>
    /// <exception cref="ArgumentException">The path must not be empty</exception>
    public static void Split (string path, out string folderPath,
      out string entryName)
    {
      // Split, GetFolderPath and GetEntryName share the same trailing-separator and root rules, so
      // a change to one must be mirrored in the others.
      if (path == null)
      {
        throw new ArgumentNullException(nameof(path));
      }
      if (path.Length == 0)
      {
        throw new ArgumentException("Path is an empty string.", nameof(path));
      }

      if (path.EndsWith("\\"))
      {
        // All trailing separators are removed, so "\\a\\b\\\\" splits as "\\a\\b". A path made
        // only of separators is the root, with an empty entry name.
        path = path.TrimEnd(SPLITCHAR);
        if (path.Length == 0)
        {
          folderPath = "\\";
          entryName = String.Empty;
          return;
        }
      }

      int pos = path.LastIndexOf('\\');

      if (pos == -1)
      {
        // A bare name with no separator has the current folder "." as its parent.
        folderPath = ".";
        entryName = path;
      }
      else
      {
        // A separator at index 0 means the parent is the root. For example, "\\a" gives "\\" and
        // "a".
        folderPath = (pos > 0) ? path.Substring(0, pos) : "\\";
        entryName = path.Substring(pos + 1);
      }
    }

    /// <summary>
    /// Splits a path and returns only the parent path. This is equivalent
    /// to calling the Split overload and ignoring the entry name out param.
    /// </summary>
    /// <param name="path">The path to split.</param>
    /// <returns>The parent path of <paramref name="path"/>.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="path"/> must not be null.</exception>
    /// <exception cref="ArgumentException">The path must not be empty.</exception>
    public static string GetFolderPath (string path)
    {
      if (path == null)
      {
        throw new ArgumentNullException(nameof(path));
      }
      if (path.Length == 0)
      {
        throw new ArgumentException("Path is an empty string.", nameof(path));
      }

      // remove trailing "\\" so that root and all other folders
      // are handled uniformly
      if (path.EndsWith("\\"))
      {
        path = path.TrimEnd(SPLITCHAR);
        if (path.Length == 0)
        {
          return "\\";
        }
      }

      int pos = path.LastIndexOf('\\');
      if (pos == -1)
      {
        return ".";
      }
      else
      {
        return (pos == 0) ? "\\" : path.Substring(0, pos);
      }
    }

    /// <summary>
    /// Splits a path and returns only the entry name, which is the
    /// terminal path component.
    /// </summary>
    /// <param name="path">the path to split</param>
    /// <returns>the entry name</returns>
    /// <exception cref="ArgumentNullException"><paramref name="path"/> must not be null.</exception>
    /// <exception cref="ArgumentException"><paramref name="path"/> must not be empty.</exception>
    public static string GetEntryName (string path)
    {
      if (path == null)
      {
        throw new ArgumentNullException(nameof(path));
      }
      if (path.Length == 0)
      {
        throw new ArgumentException("Path is an empty string.", nameof(path));
      }

      // remove trailing "\\" if present
      if (path.EndsWith("\\"))
      {
        path = path.TrimEnd(SPLITCHAR);
        if (path.Length == 0)
        {
          return String.Empty;
        }
      }

      // for a relative path using this representation
      // there is no parent path
      if (!path.StartsWith("\\"))
      {
        // A relative path with a separator still returns the whole string, so "a\\b" gives "a\\b"
        // rather than "b", unlike Split.
        return path;
      }

      // absolute path
      int pos = path.LastIndexOf('\\');
      return (pos == -1) ? path : path.Substring(pos + 1);
    }

    /// <summary>
    /// Combines two path components to form a single path string. This method does
    /// not access the file system or care whether any of the components exist.
    /// </summary>
    /// <param name="folderPath">the parent path component</param>
    /// <param name="childName">the child name component</param>
    /// <returns>a normalized path string formed by combining <paramref name="folderPath"/>
    /// and <paramref name="childName"/></returns>
    /// <exception cref="ArgumentNullException">Parameters should not be null.</exception>
    /// <exception cref="InvalidOperationException"><paramref name="childName"/> should not
    /// contain path separators</exception>
    public static string Make (string folderPath, string childName)
    {
      return MakeInternal(folderPath, childName, true);
    }

    /// <summary>
    /// Combines a root-relative or absolute path with a parent path component
    /// to form a single path string. This method does not access the file system
    /// or care whether any of the components exist. Arbitrary path components
    /// may be specified in <paramref name="relPath"/>.
    /// </summary>
    /// <param name="folderPath">the parent path component</param>
    /// <param name="relPath">the root-relative or absolute path</param>
    /// <returns>an absolute normalized path string formed by combining <paramref name="folderPath"/>
    /// and <paramref name="relPath"/></returns>
    public static string Merge (string folderPath, string relPath)
    {
      return MakeInternal(folderPath, relPath, false);
    }

    /// <summary>
    /// With relPathIsEntryName set, relPath must be a single name. Otherwise relPath may hold
    /// several components. The result always starts with a backslash.
    /// </summary>
    internal static string MakeInternal (string folderPath, string relPath,
      bool relPathIsEntryName)
    {
      if (folderPath == null)
      {
        throw new ArgumentNullException("folderPath");
      }
      if (relPath == null)
      {
        throw new ArgumentNullException("relPath");
      }
      if (relPathIsEntryName && relPath.Contains("\\"))
      {
        throw new InvalidOperationException(Resources.EIC_INVALID_NAME);
      }

      string[] parent = folderPath.Split(
        SPLITCHAR, StringSplitOptions.RemoveEmptyEntries);
      string[] child = relPath.Split(
        SPLITCHAR, StringSplitOptions.RemoveEmptyEntries);

      System.Text.StringBuilder resultPrefix = new System.Text.StringBuilder(
        32);

      int iChild;
      int skip = 0;
      // The child components are walked from last to first, prepending each one. A ".." skips
      // itself and the component before it.
      for (iChild = child.Length - 1; iChild >= 0; iChild--)
      {
        // skip "." components
        if (child[iChild] == ".")
        {
          continue;
        }

        // skip "..", move out one level
        if (child[iChild] == "..")
        {
          skip++;
          continue;
        }
        if (skip > 0)
        {
          skip--;
          continue;
        }

        resultPrefix.Insert(0, child[iChild]);
        resultPrefix.Insert(0, "\\");
      }

      // The parent loop starts at the index left by the child loop plus the parent length, and ".."
      // components left over from the child still count against the parent.
      for (int iParent = iChild + parent.Length; iParent >= 0; iParent--)
      {
        // skip "." components
        if (parent[iParent] == ".")
        {
          continue;
        }

        // skip "..", move out one level
        if (parent[iParent] == "..")
        {
          skip++;
          continue;
        }
        if (skip > 0)
        {
          skip--;
          continue;
        }

        resultPrefix.Insert(0, parent[iParent]);
        resultPrefix.Insert(0, "\\");
      }

      string retval = resultPrefix.ToString();
      // An empty result, such as when both inputs are empty, becomes the root "\\".
      return retval.StartsWith("\\") ? retval : "\\" + retval;
    }

    /// <summary>
    /// Returns a value indicating whether a given path is absolute. This method does
    /// not access the file system or care whether any of the components exist.
    /// </summary>
    /// <param name="path">the path</param>
    /// <returns>true if the path is absolute</returns>
    public static bool IsAbsolute (string path)
    {
      if (path == null)
      {
        throw new ArgumentNullException(nameof(path));
      }
      return path.StartsWith("\\");
    }

    /// <summary>
    /// Tests whether two paths are equivalent. Note that the case sensitivity of normalized
    /// path comparison does <i>not</i> depend on case sensitivity of the underlying operating
    /// system. It always performs case-insensitive comparison.
    /// </summary>
    public static bool AreEquivalent (string path1, string path2)
    {
      if (path1 != null)
      {
        // Trailing whitespace alone never makes two paths differ. Whitespace-only input counts as
        // empty.
        path1 = path1.TrimEnd();
      }
      if (path2 != null)
      {
        path2 = path2.TrimEnd();
      }

      // we treat empty, null, and "" all the same
      if (String.IsNullOrEmpty(path1) && String.IsNullOrEmpty(path2))
      {
        return true;
      }
      if (String.IsNullOrEmpty(path1) || String.IsNullOrEmpty(path2))
      {
        return false;
      }

      // Normalize can throw ArgumentException for a component made only of spaces, so this
      // comparison can throw rather than return false.
      return String.Equals(Normalize(path1), Normalize(path2),
        StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Converts a relative or absolute URI path to a native path.
    /// This method does not access the file system or care whether the path
    /// exists.
    /// </summary>
    /// <param name="url">The URI</param>
    /// <returns>A normalized path in native format.</returns>
    /// <exception cref="MalformedDataException">if <paramref name="url"/> is malformed</exception>
    internal static string ConvertFromUrl (string url)
    {
      return ProtocolUtil.ToUserPath(HttpUrl.EscapeUrl(url));
    }

    /// <summary>
    /// Returns a value indicating whether the path is absolute.
    /// </summary>
    /// <returns><b>true</b> if the path is absolute (starts with a slash).</returns>
    public bool Absolute
    {
      get
      {
        return this.isAbsolute;
      }
    }

    /// <summary>
    /// The full path, as a string. For an absolute path, a leading backslash
    /// is prepended.
    /// </summary>
    /// <returns>the full path, as a string</returns>
    public string FullPath
    {
      get
      {
        string path = String.Join("\\", this.components);
        return isAbsolute ? "\\" + path : path;
      }
    }

    /// <summary>
    /// DEPRECATED: Use FolderPath.
    /// </summary>
    /// <returns>Use FolderPath.</returns>
    public string BasePath
    {
      get
      {
        // This is defined only for absolute paths. A relative path throws instead of returning a
        // parent.
        if (!this.isAbsolute)
        {
          throw new InvalidOperationException(
            "Path must be absolute.");
        }
        return this.components.Length > 1 ?
          "\\" + String.Join("\\",
          this.components, 0, this.components.Length - 1) :
          "\\";
      }
    }

    /// <summary>
    /// Returns the entry name, which is the terminal path component.
    /// Returns the empty string if the path is absolute and is root.
    /// </summary>
    /// <returns>The entry name.</returns>
    public string EntryName
    {
      get
      {
        // An empty component array occurs only for the root or a fully collapsed path, and gives
        // an empty name.
        return (this.components.Length > 0) ?
          this.components[this.components.Length - 1] : String.Empty;
      }
    }
    #endregion

    #region contructors
    /// <summary>
    /// Constructs an absolute path to the root of the repository.
    /// </summary>
    public EntryPath ()
    {
      // An empty component array with the absolute flag set represents the root, and FullPath
      // renders it as "\\".
      this.components = new string[0];
      this.isAbsolute = true;
    }

    /// <summary>
    /// Constructs a path from a given string. The path is normalized.
    /// </summary>
    public EntryPath (string strPath)
    {
      if (strPath == null)
      {
        throw new ArgumentNullException(nameof(strPath));
      }

      if (strPath.TrimEnd().Length == 0)
      {
        throw new ArgumentException("Path is an empty string.", nameof(strPath));
      }

      // Control characters such as tab or newline are rejected here, while Normalize accepts them.
      if (strPath.Any(p => Char.IsControl(p)))
      {
        throw new ArgumentException("Path contains invalid character.", nameof(strPath));
      }

      this.isAbsolute = strPath.StartsWith("\\");

      string[] inParts = strPath.Split(SPLITCHAR);
      Stack<string> outParts = new Stack<string>(inParts.Length);

      foreach (string part in inParts)
      {
        if (part.Length == 0)
        {
          continue;
        }

        // Unlike Normalize, components are compared untrimmed, so "a " stays distinct from "a". A
        // space-only component is rejected.
        if (part.TrimEnd().Length == 0)
        {
          throw new ArgumentException("Path contains empty components.", nameof(strPath));
        }

        if (part == ".")
        {
          // skip "."
        }
        else if (part == "..")
        {
          if (outParts.Count != 0 && outParts.Peek() != "..")
          {
            outParts.Pop();
          }
          else if (!isAbsolute)
          {
            outParts.Push(part);
          }
          // ignore outermost ".." components in absolute paths
          // and keep them in relative paths
        }
        else
        {
          outParts.Push(part);
        }
      }

      // copy from stack into normal array backwards, but retain rel/abs flag
      this.components = new string[outParts.Count];
      int i = outParts.Count;
      foreach (string part in outParts)
      {
        this.components[--i] = part;
      }
    }

    /// <summary>Copy constructor. Instantiates an EntryPath that is a copy of the method's parameter.</summary>
    public EntryPath (EntryPath otherPath)
    {
      // The array is cloned so the copy never shares component storage with the original.
      this.components = (string[]) otherPath.components.Clone();
      this.isAbsolute = otherPath.isAbsolute;
    }
    #endregion

    #region methods
    /// <summary>
    /// Returns a URI string (escaped) corresponding to this path.
    /// No host name or repository name is included in the resulting
    /// URI string.
    /// </summary>
    /// <returns>URI string corresponding to this path</returns>
    public string ToUriString ()
    {
      return new HttpUrl(this).ToString();
    }

    /// <summary>
    /// Compares two EntryPath objects for equality. Uses case-insensitive
    /// comparison.
    /// </summary>
    /// <param name="p1">first EntryPath to compare</param>
    /// <param name="p2">second EntryPath to compare</param>
    /// <returns>true iff both p1 and p2 refer to the same path</returns>
    public static bool operator == (EntryPath p1, EntryPath p2)
    {
      if (ReferenceEquals(p1, p2))
      {
        return true;
      }

      // This is reached only when exactly one side is null, since reference equality already
      // handled both being null.
      if (p1 is null || p2 is null)
      {
        return false;
      }

      // check basic equality of path objects
      if (p1.isAbsolute != p2.isAbsolute
        || (p1.components.Length != p2.components.Length))
      {
        return false;
      }

      // check component-wise equality of path objects
      for (int i = 0; i < p1.components.Length; i++)
      {
        // The comparison is ordinal and ignores case. GetHashCode lowercases components to stay
        // consistent with this.
        if (!String.Equals(p1.components[i], p2.components[i],
          StringComparison.OrdinalIgnoreCase))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Compares two EntryPath objects for inequality. Uses case-insensitive
    /// comparison.
    /// </summary>
    /// <param name="p1">first EntryPath to compare</param>
    /// <param name="p2">second EntryPath to compare</param>
    /// <returns>true iff either p1 or p2 do not refer to the same path</returns>
    public static bool operator != (EntryPath p1, EntryPath p2)
    {
      return !(p1 == p2);
    }

    /// <summary>
    /// A convenience method to check equivalence between this path and a string.
    /// The string is normalized and case-insensitive comparison is used.
    /// </summary>
    /// <param name="strPath">path to check</param>
    /// <returns>true iff path matches the normalized string</returns>
    public bool EquivalentTo (string strPath)
    {
      if (strPath == null)
      {
        return false;
      }

      strPath = strPath.TrimEnd();
      if (strPath.Length == 0)
      {
        return false;
      }

      // This can throw ArgumentException when the string has control characters or space-only
      // components.
      return this == new EntryPath(strPath);
    }

    /// <summary>
    /// Returns the path string. This method is equivalent to FullPath.
    /// </summary>
    /// <returns>the string corresponding to this path</returns>
    public override string ToString ()
    {
      return this.FullPath;
    }

    /// <summary>
    /// Overridden equality method (calls == operator).
    /// </summary>
    public override bool Equals (object obj)
    {
      EntryPath o = obj as EntryPath;
      if (o == null)
      {
        return false;
      }
      return this == o;
    }

    /// <summary>
    /// Overridden GetHashCode method uses XOR of all path components
    /// and the absolute flag.
    /// </summary>
    public override int GetHashCode ()
    {
      // The absolute flag seeds the hash, so "\\a" and "a" differ. Shifts cycle through 1, 2, 3, 0
      // for successive components.
      int hash = isAbsolute ? 0 : 1;
      int shift = 1;
      foreach (var p in components)
      {
        // XOR in a shifted component hashcode
        hash ^= (p.ToLowerInvariant().GetHashCode()) << (shift++ & 3);
      }

      return hash;
    }
    #endregion

    #region data members
    private string[] components;
    private bool isAbsolute;
    private static readonly char[] SPLITCHAR = new char[] { '\\' };
    #endregion
  }
}
