namespace nsoftware.core.j2cs {
	using System;
	using System.Collections;
	/** Provides functionality of the Java RandomAccessFile Class. */
	class RandomAccessFile
	{
		/** FileStream reference. */
	private System.IO.FileStream stream;

	/** Opens the file with the access given by the mode. */
	private void Open(string fileName, string mode)
	{
		try
		{
			// Modes follow Java: "r" read-only, "w" write-only on an existing file, "rw" creates
			// the file if it is missing. Any other mode throws IOException.
			if (mode.Equals("r")) stream = System.IO.File.OpenRead(fileName); else if (mode.Equals("w")) stream = System.IO.File.OpenWrite(fileName); else if (mode.Equals("rw")) stream = System.IO.File.Open(fileName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite); else throw new System.IO.IOException("Invalid argument to RandomAccessFile constructor.");
		}

		catch (System.UnauthorizedAccessException ex)
		{
			// Access-denied errors are rethrown as IOException, so callers handle only the
			// Java-style I/O error.
			throw new System.IO.IOException(ex.Message);
		}
	}

	/** Constructor, Instantiates a new RandomAccessFile object.
		<param name="fileName">The name of the file to use.</param>
		<param name="mode">The access to use: "r" (read only), "w" (write only)
			or "rw" (read and write, the file is created if it does not exist).</param>
	*/
	internal RandomAccessFile(string fileName, string mode)
	{
		Open(fileName, mode);
	}

	/** Closes the file associated with this RandomAccessFile */
	public void b()
	{
		stream.Close();
	}

	/** Method to read the bytes in a file into a byte array.
		<param name="buffer">The byte array to copy the file data into.</param>
		<param name="offset">Position in buffer to begin copying bytes.</param>
		<param name="count">The number of bytes to read.</param> */
	public virtual int b(byte[] buffer, int offset, int count)
	{
		if (count == 0) return 0;
		int read = stream.Read(buffer, offset, count);
		// Mimics Java's read contract: 0 bytes from the stream means end of file and is reported
		// as -1, while a request for 0 bytes returns 0 before touching the stream.
		return read == 0 ? -1 : read;
	}

	/** Reads the next line of text from this file. */
	public virtual string a()
	{
		ipe81eq line = new ipe81eq();
		int current = -1;
		while ((current = stream.ReadByte()) != -1)
		{
			if (current == '\r')
			{
				int next = stream.ReadByte();
				current = next;
				// After a '\r', the next byte is consumed to swallow a "\r\n" pair; if it is
				// anything else it is pushed back by stepping Position back one, so a lone '\r'
				// still ends the line without eating the next line's first byte.
				if (next != '\n' && current != -1) stream.Position -= 1;
				break;
			}

			if (current == '\n')
			{
				break;
			}
			line.a((byte)current);
		}

		// End of file with no bytes read returns whatever the converter makes of an empty buffer,
		// so callers cannot tell a blank last line from end of file by this value alone.
		return ipe81bl.b(line.e());
	}

	/** Sets the position offset from the beginning of the file where the read and write methods will begin reading or writing
		<param name="position">An offset from the beginning of the file.</param>
	*/
	public void a(long position)
	{
		stream.Seek(position, System.IO.SeekOrigin.Begin);
	}

	/** Sets the length of the file. If the specified length is smaller than the file's existing length, the file will be truncated
		<param name="length">The new length.</param>
	*/
	public void b(long length)
	{
		stream.SetLength(length);
	}

	/** Writes a byte array to this file.
		<param name="buffer">A byte array to be written to the file.</param>
	*/
	public void a(byte[] buffer)
	{
		a(buffer, 0, buffer.Length);
	}

	/** Writes a specified number bytes to this file.
		<param name="buffer">A byte array to be written to the file.</param>
		<param name="offset">Starting index within buffer to write from.</param>
		<param name="count">Number of bytes to write.</param>
	*/
	public void a(byte[] buffer, int offset, int count)
	{
		stream.Write(buffer, offset, count);
	}
	}

	class ipe81o
	{
		/** Gets the UTC time in milliseconds since January 1, 1970.
			<returns>UTC time in milliseconds</returns>
		*/
	internal static long a()
	{
		// Converts .NET ticks (100 ns units since year 1) to Unix milliseconds: 621355968000000000
		// is the tick count at 1970-01-01, and dividing by 10000 turns 100 ns units into ms.
		// Example: 621355968000010000 ticks gives 1.
		return (System.DateTime.UtcNow.Ticks - 621355968000000000L) / 10000;
	}

	/** Copy the source array into the target array.
		<param name="source">the array to copy data from.</param>
		<param name="sourceStart">the starting offset into source.</param>
		<param name="target">the array to copy data into.</param>
		<param name="targetStart">starting offset into target.</param>
		<param name="count">Amount of elements to copy.</param>
	*/
	internal static void a(System.Array source, int sourceStart, System.Array target, int targetStart, int count)
	{
		System.Array.Copy(source, sourceStart, target, targetStart, count);
	}

	}

	class ipe81p
	{
	private System.IO.FileInfo fileInfo;

	private string path;

	private System.IO.FileNotFoundException notFoundException = null;

	internal ipe81p(string fileName)
	{
		path = fileName;
		// An empty name gives an object with no FileInfo; exists, isDirectory and isAbsolute then
		// report false, while e() throws the prepared not-found exception.
		if (fileName.Equals(""))
		{
			fileInfo = null;
		}

		else
		{
			try
			{
				fileInfo = new System.IO.FileInfo(fileName);
			}

			catch (System.Exception)
			{
				fileInfo = null;
			}
		}

		notFoundException = new System.IO.FileNotFoundException("File " + fileName + " not found.");
	}

	internal ipe81p(string parent, string child) : this(CombinePath(parent, child))
	{
	}

	private static string CombinePath(string parent, string child)
	{
		// Two empty parts stay empty instead of going to Path.Combine, so the empty-name behaviour
		// above still applies.
		if (parent.Equals("") && child.Equals("")) return "";
		return System.IO.Path.Combine(parent, child);
	}

	/*@returns the directory name of the specified file. (this should be the parent abstract file name of this object) */
	internal string m()
	{
		return fileInfo == null ? "" : fileInfo.DirectoryName;
	}

	/*@returns the name of this specified file. */
	internal string k()
	{
		if (fileInfo == null)
		{
			return "";
		}

		return fileInfo.Name;
	}

	/*@return whether or not the specified file or directory exists */
	internal bool j()
	{
		if (fileInfo == null)
		{
			return false;
		}
		// Directories count as existing too, because FileInfo.Exists is false for a directory
		// path.
		return fileInfo.Exists || n();
	}

	/*@return whether or not the delete was successful */
	internal bool l()
	{
		try
		{
			if (n())
			{
				System.IO.Directory.Delete(fileInfo.FullName);
			}

			else
			{
				fileInfo.Delete();
			}

			return true;
		}
		catch (System.Exception)
		{
			return false;
		}
	}

	/*@returns length of the file represented by this object in bytes */
	internal long c()
	{
		try
		{
			return fileInfo.Length;
		}

		catch (System.Exception)
		{
			return 0;
		}
	}

	/*Creates a File object representing a new temporary file.
	The prefix and suffix are not used.
	@return a file representing a new temporary file
	*/
	internal static ipe81p a(string prefix, string suffix)
	{
		return new ipe81p(System.IO.Path.GetTempFileName());
	}

	/*Creates a temporary file and moves it into the given directory.
	@param directory the directory for the temporary file; the default temp directory if empty
	@return a file representing a new temporary file
	*/
	internal static ipe81p a(string directory)
	{
		string tempFile;
		if ((directory != null) && (directory.Length > 0))
		{
			tempFile = System.IO.Path.GetTempFileName();

			// The temp file is created in the system temp folder and then moved, which keeps its
			// unique name inside the target directory.
			if (!directory.EndsWith("/"))
			{
				directory += "/";
			}
			directory += new System.IO.FileInfo(tempFile).Name;
			System.IO.File.Move(tempFile, directory);
		}

		else
		{
			directory = System.IO.Path.GetTempFileName();
		}

		return new ipe81p(directory);
	}

	/*@return the directory separator as a string */
	public static string b()
	{
		return "" + System.IO.Path.DirectorySeparatorChar;
	}

	/*Creates the specified file. */
	internal void f()
	{
		fileInfo.Create().Close();
	}

	/*Rename the specified file to the specified target.
	@param target file to rename to
	@return whether or not the operation was successful
	*/
	internal bool a(ipe81p target)
	{
		try
		{
			fileInfo.MoveTo(target.e());
		}
		catch (System.Exception)
		{
			return false;
		}
		return true;
	}

	/*@return the absolute normalized path name */
	internal string e()
	{
		if (fileInfo == null)
		{
			throw notFoundException;
		}
		return fileInfo.FullName;
	}

	/*@return the absolute normalized path name */
	internal string i()
	{
		// Unlike e(), this has no null check, so an empty-name object throws
		// NullReferenceException here.
		return fileInfo.FullName;
	}

	/*@return true if the specified file is a directory */
	internal bool n()
	{
		if (fileInfo == null)
		{
			return false;
		}
		return System.IO.Directory.Exists(fileInfo.FullName);
	}

	/*Determines if this abstract pathname is absolute.
		@return if the path is absolute
	*/
	internal bool h()
	{
		if (fileInfo == null)
		{
			return false;
		}
		return System.IO.Path.IsPathRooted(path);
	}

	/*Creates the directory of this path; for a path with an extension its parent directory is created.
		@return whether or not the directory was successfully created
	*/
	internal bool d()
	{
		try
		{
			string fullName = fileInfo.FullName;
			// A path with an extension is treated as a file, so only its parent directory is
			// created. Example: "out/a.txt" creates "out".
			if (System.IO.Path.HasExtension(fileInfo.FullName))
			{
				System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fileInfo.FullName));
			}

			else
			{
				System.IO.Directory.CreateDirectory(System.IO.Path.GetFullPath(fileInfo.FullName));
			}
		}

		catch (System.Exception)
		{
			return false;
		}
		return true;
	}

	/*@return A list of file in this directory */
	internal string[] g()
	{
		try
		{
			string[] entries = System.IO.Directory.GetFileSystemEntries(fileInfo.FullName);
			string[] names = new string[entries.Length];
			for (int index = 0; index < names.Length; index++)
			{
				names[index] = ipe81bl.g(entries[index]);
				// Both separator styles are stripped in turn so only the bare entry name is left,
				// whatever separator the path uses.
				int slash = names[index].LastIndexOf('/');
				names[index] = names[index].Substring(slash + 1);
				int backslash = names[index].LastIndexOf('\\');
				names[index] = names[index].Substring(backslash + 1);
			}
			return names;
		}

		catch (System.Exception)
		{
			// Any failure, such as a missing directory, returns null instead of an empty array.
			return null;
		}
	}

	/*@return A list of file in this directory, that match the passed in filter
	@param filter The filter class defining our filter criteria
	@return a list of files filtered by the passed in filter object
	*/
	internal string[] a(ipe81q filter)
	{
		try
		{
			string[] entries = System.IO.Directory.GetFileSystemEntries(fileInfo.FullName);
			System.Collections.ArrayList accepted = new System.Collections.ArrayList();
			for (int index = 0; index < entries.Length; index++)
			{
				string name = ipe81bl.g(entries[index]);
				int slash = name.LastIndexOf('/');
				name = name.Substring(slash + 1);
				int backslash = name.LastIndexOf('\\');
				name = name.Substring(backslash + 1);
				// The filter receives this directory object and the bare name; only accepted names
				// are returned.
				if (filter.al(this, name))
					accepted.Add(name); //Accept file name.
			}

			string[] result = new string[accepted.Count];
			for (int index = 0; index < result.Length; index++)
			{
				result[index] = (string)accepted[index];
			}

			return result;
		}

		catch (System.Exception)
		{
			return null;
		}
	}

	internal static char a()
	{
		return System.IO.Path.DirectorySeparatorChar;
	}

	}

	/*Base class utility used to create and maintain lists*/
	class ipe81h
	{
		private int count;

	private System.Collections.ArrayList items;

	internal ipe81h()
	{
		count = 0;
		items = null;
	}
	}
}
