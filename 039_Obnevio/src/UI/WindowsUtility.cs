using System;
using System.Text;
using System.IO;

namespace Obnevio.UI
{
	/// <summary>
	/// Provides file system helper operations.
	/// </summary>
	public static class WindowsUtility
	{
		/// <summary>
		/// Gets the name of the first unique non-existent file in the given directory (or the
		/// temporary directory if none is given), built from the prefix and extension.
		/// </summary>
		public static string CreateTempFile(string directory, string prefix, string extension)
		{
			// if no directory specified, use the Windows environment variable to determine the path
			if (string.IsNullOrEmpty(directory))
			{
				// Falls back to the user's temporary folder when no directory is supplied.
				directory = Path.GetTempPath();
			}

			// ensure that diretory exists
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}


			// create our base filename directory\blah
			StringBuilder filenameBase = new StringBuilder(directory);
			// Reads the last character, so an empty directory would fail here; the check above
			// rules that out.
			if (filenameBase[filenameBase.Length - 1] != Path.DirectorySeparatorChar)
			{
				filenameBase.Append(Path.DirectorySeparatorChar);
			}
			if (string.IsNullOrEmpty(prefix))
			{
				// Without a prefix a random name is used.
				prefix = Path.GetRandomFileName();
			}
			filenameBase.Append(prefix);


			// create our extension, make sure its .ext
			if (string.IsNullOrEmpty(extension))
			{
				extension = ".tmp";
			}
			else if (extension[0] != '.')
			{
				// Accepts either "txt" or ".txt".
				extension = "." + extension;
			}


			// start with directory\base.ext
			string tempFile = filenameBase.ToString() + extension;

			int numberIncrement = 1;
			int countOfSequence = 1;
			int sequenceIncrement = 1;
			string randomSequencing = String.Empty;

			// Seeding from the millisecond gives a seed from 0 to 999.
			Random rnd = new Random(DateTime.Now.Millisecond);
			// Only finds a name that is free at this moment; the file is not created, so another
			// process can take the name before the caller uses it.
			while (File.Exists(tempFile))
			{
				// keep trying directory\base(c-r).ext
				tempFile = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{4}({1}-{3}){2}",
					filenameBase.ToString(), numberIncrement, extension, countOfSequence, randomSequencing);

				numberIncrement += sequenceIncrement;


				// after too many intrenmentally incremented attempts 
				// start over and randomize another sequence
				if (numberIncrement > 200)
				{
					// A random hex tag from 0 to FE sits in front of the bracket, for example
					// base3A(2-1).ext, so later rounds try fresh names instead of repeating the
					// same 200.
					randomSequencing = ((int)(rnd.NextDouble() * 0xFF)).ToString("X");
					countOfSequence++;
					numberIncrement = 1;
					sequenceIncrement = 1;
				}

			}
			return tempFile;
		}

	}

}
