using System;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Represents a file format, i.e. file extension and MIME type.
	/// <para>
	/// Used as a return type for <see cref="IRepository.GetSupportedImportFormats"/>
	/// </para>
	/// </summary>
	[Serializable]
	public struct FileType : IComparable, IComparable<FileType>, IEquatable<FileType>
	{
		/// <summary>
		/// The file extension (including the leading period).
		/// </summary>
		public string Extension { get; set; }

		/// <summary>
		/// The associated MIME type.
		/// </summary>
		public string MimeType { get; set; }

		/// <summary>
		/// A description of the file format.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Compares this instance to another sorted by extension, then by MIME type.
		/// </summary>
		/// <param name="obj">The object to compare to.</param>
		/// <returns>an integer indicating the relationship between this object and <paramref name="obj"/></returns>
		public int CompareTo(object obj)
		{
			// Any object that is not a FileType, null included, sorts before this one, so mixed
			// lists order FileType values last.
			if (obj is FileType)
			{
				return CompareTo((FileType)obj);
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Compares this instance to another sorted by extension, then by MIME type.
		/// </summary>
		/// <param name="other">The other instance to compare to.</param>
		/// <returns>an integer indicating the relationship between this object and <paramref name="other"/></returns>
		public int CompareTo(FileType other)
		{
			// string.Compare is culture-sensitive and treats null as less than any string, so a
			// type with no extension sorts first.
			int ret = string.Compare(Extension, other.Extension);
			if (ret != 0)
			{
				return ret;
			}

			return string.Compare(MimeType, other.MimeType);
		}

		/// <summary>
		/// Compares this instance to another.
		/// </summary>
		/// <param name="other">The other instance to compare to.</param>
		/// <returns><c>true</c> if the two instances are equal.</returns>
		public bool Equals(FileType other)
		{
			// Description plays no part in equality, which matches CompareTo, where it also plays
			// no part in ordering.
			return string.Equals(Extension, other.Extension) &&
				string.Equals(MimeType, other.MimeType);
		}
	}
}
