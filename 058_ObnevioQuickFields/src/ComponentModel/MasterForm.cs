using System;
using System.ComponentModel;
using System.IO;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Project;
using System.Diagnostics;

namespace Obnevio.QuickFields.ComponentModel
{
	public class MasterForm : BaseTreeItemImpl, INamedItem, IImageItem, ISampleImage
	{
		#region member variables
		FileSaveType saveType = FileSaveType.Filepath;
		/// <summary>
		/// Shared by all instances and computed once, so every generated file name in this process
		/// carries the same suffix.
		/// </summary>
		static string processId;
		static readonly object ticksLock = new object();
		static long lastTicks;
		string filename, userId, id;
		bool canRename;
		private Size cachedSize = Size.Empty;
		#endregion
		
		public MasterForm()
		{
			// A new, not yet existing file path is reserved for every instance; the image itself
			// is written later through ImageFile or ImageBytes.
			filename = GenerateMasterImageFile();
			id = MasterFormManager.NextMasterFormId;
			KeepFile = false;
		}

		public virtual int RemoteId { get; set; }

		public virtual string Filename
		{
			get
			{
				return filename;
			}
			set
			{
				filename = value;
			}
		}

		public virtual string UserId
		{
			get
			{
				return userId;
			}
			set
			{
				this.userId = value;
			}
		}

		public virtual string Id
		{
			get
			{
				return this.id;
			}
			protected internal set
			{
				this.id = value;
			}
		}

		#region ISessionItem Members
		public string Name
		{
			get
			{
				return userId;
			}
			set
			{
				this.userId = value;
			}
		}

		bool INamedItem.CanRename
		{
			get
			{
				return canRename;
			}
		}
		#endregion

		#region IImageItem Members
		string IImageItem.FileName
		{
			get
			{
				return filename;
			}
		}

		[Browsable(false)]
		public Size Size
		{
			get
			{
				// Size.Empty means not read yet; if the file is missing or empty it stays empty
				// and the file is checked again on each access.
				if (cachedSize != Size.Empty)
					return cachedSize;
				ReadImageSize();
				return cachedSize;
			}
		}

		[Browsable(false)]
		public byte[] ImageBytes
		{
			get
			{
				if (File.Exists(Filename))
				{
					return File.ReadAllBytes(Filename);
				}
				else
				{
					return null;
				}
			}
			set
			{
				// Writes to the current file name and clears the cached size so it is read again.
				File.WriteAllBytes(Filename, value);
				cachedSize = Size.Empty;
			}
		}

		[Browsable(false)]
		public virtual string ImageFile
		{
			get
			{
				return filename;
			}
			set
			{
				try
				{
					if (File.Exists(value))
					{
						string extension = Path.GetExtension(value);
						string masterFormExtension = Path.GetExtension(filename);
						// Keeps the template file's extension matching the source image; the base
						// name is kept and only the extension changes, for example "8D9A(1234)"
						// with ".tif" becomes "8D9A(1234).tif".
						if (!String.Equals(extension, masterFormExtension, StringComparison.InvariantCultureIgnoreCase))
						{
							//we need to create a new file

							//save the old filename so we can delete it later
							string oldFilename = filename;

							//set the new filename
							filename = MasterFormManager.MasterFormImageDirectory + Path.GetFileNameWithoutExtension(filename) + extension;

							//delete the old file
							if (File.Exists(oldFilename))
							{
								try
								{
									File.Delete(oldFilename);
								}
								catch (IOException)
								{}
							}
						}

						//delete the cached size
						cachedSize = Size.Empty;

						//overwrite the file at the end
						File.Copy(value, filename, true);
						// The copy may inherit read-only from the source; normal attributes let it
						// later be overwritten or deleted.
						File.SetAttributes(filename, FileAttributes.Normal);
					}
				}
				catch (IOException ioe)
				{
					BaseProject.ShowErrorMessage(ioe);
					// If copying into the template directory fails, the image goes to a random
					// file in the temp folder instead; a failure of this second copy is not
					// caught.
					filename = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
					File.Copy(value, filename, true);
				}
			}
		}

		[Browsable(false)]
		public virtual Image Image
		{
			get
			{
				// Each access opens a new Bitmap that holds the file open until the caller
				// disposes it.
				return new Bitmap(Filename);
			}
		}

		/// <summary>
		/// Gets a value indicating whether an image on an existing page can be converted to a master form image.
		/// </summary>
		public bool IsConvertible
		{
			get
			{
				return true;
			}
		}

		internal enum FileSaveType
		{
			Encoded,
			Filepath
		}

		public bool KeepFile { get; set; }
		internal FileSaveType SaveType
		{
			get
			{
				return saveType;
			}
			set
			{
				saveType = value;
			}
		}

		/// <summary>
		/// The parent process if this masterForm belongs to one, otherwise null.
		/// </summary>
		protected internal virtual ProcessProxy ParentProcessProxy { get { return ((ISessionItem)this).Parent as ProcessProxy; } }
		#endregion

		protected override SessionItemType ItemType
		{
			get
			{
				return SessionItemType.MasterForm;
			}
		}

		/// <summary>
		/// Deletes this MasterForm's file.
		/// </summary>
		public void Delete()
		{
			// Delete honours KeepFile but, unlike Dispose, ignores the save type.
			if (!KeepFile && File.Exists(filename))
			{
				try
				{
					File.Delete(filename);

				}
				catch (IOException)
				{}
			}
		}

		public static String GenerateMasterImageFile()
		{
			//Set the filename for the masterForm
			DateTime dt = DateTime.Now;
			long ticks;
			lock (ticksLock)
			{
				ticks = Math.Max(dt.Ticks, lastTicks + 1);
				lastTicks = ticks;
			}

			if (String.IsNullOrEmpty(processId))
			{
				try
				{
					processId = Process.GetCurrentProcess().Id.ToString();
				}
				catch (Exception)
				{
					processId = "0";
				}
			}

			// File name is the directory, the current ticks (advanced if needed so each call in this
			// process differs) in hexadecimal, then the process id in brackets, such as
			// "...\8D9A1B2C3D4E5F6(1234)"; the process id keeps concurrent instances apart.
			return String.Format("{0}{1}({2})", MasterFormManager.MasterFormImageDirectory, ticks.ToString("X"), processId);
		}

		public void CopyMasterFormToUniqueFile()
		{
			string currentFile = this.filename;
			// The new name is set before copying, so ImageFile copies the old file onto the new
			// one rather than onto itself.
			this.filename = GenerateMasterImageFile();
			SetMasterImage(currentFile);
		}

		public override string ToString()
		{
			return userId;
		}

		/// <summary>
		/// Sets the master image of this MasterForm.
		/// </summary>
		/// <param name="fileName">The absolute path of the image file.</param>
		protected internal virtual void SetMasterImage(string fileName)
		{
			// A path whose directory does not exist is treated as relative to the executing path.
			if (!Directory.Exists(Path.GetDirectoryName(fileName)))
			{
				fileName = Path.Combine(BaseProject.ExecutingPath, fileName);
			}
			ImageFile = fileName;
		}

		protected virtual void ReadImageSize()
		{
			try
			{
				if (File.Exists(Filename) && new FileInfo(Filename).Length > 0)
				{
					// Image is disposed straight away so the file is not left locked.
					using (Image image = Image.FromFile(Filename))
					{
						cachedSize = image.Size;
					}
				}
			}
			catch (IOException ioe)
			{
				BaseProject.ShowErrorMessage(ioe);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Only encoded images are removed on dispose; file-path images are left in place.
			if (!KeepFile && saveType == FileSaveType.Encoded && File.Exists(filename))
			{
				try
				{
					File.Delete(filename);

				}
				catch (IOException ioe)
				{
					BaseProject.ShowErrorMessage(ioe, true);
				}
			}
			base.Dispose(disposing);
		}

		#region IImageItem Members


		private string thumbnailKey;

		public string ThumbnailKey
		{
			get
			{
				if (thumbnailKey == null)
				{
					thumbnailKey = Guid.NewGuid().ToString();
				}
				return thumbnailKey;
			}
			set
			{
				this.thumbnailKey = value;
			}
		}

		public string TextFile
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public string Text
		{
			get { throw new NotSupportedException(); }
		}

		public string LocFile
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		#endregion
	}
}
