/*
 * Reads and writes name=value lines in a file under Settings.UserDataDirectory, keeping every
 * value of a repeated name; Read gives an empty collection when the file is missing.
 */
using System.Collections.Specialized;
using System.IO;

namespace Quest.LogReader.SqlServer.Utility
{
	/// <summary>
	/// A file of "name=value" lines in the user's application data; a name may repeat.
	/// </summary>
	public static class ValueFile
	{
		public static NameValueCollection Read(string name)
		{
			NameValueCollection values = new NameValueCollection();
			string path = Path.Combine(Settings.UserDataDirectory, name);
			if(File.Exists(path))
				foreach(string line in File.ReadAllLines(path))
				{
					int index = line.IndexOf('=');
					// Lines without '=' or starting with it are skipped; only the first '='
					// splits, so "a=b=c" gives name a and value b=c.
					if(index > 0)
						values.Add(line.Substring(0, index), line.Substring(index + 1));
				}
			return values;
		}

		public static void Write(string name, NameValueCollection values)
		{
			Directory.CreateDirectory(Settings.UserDataDirectory);
			using(StreamWriter writer = new StreamWriter(Path.Combine(Settings.UserDataDirectory, name)))
				foreach(string key in values.AllKeys)
					foreach(string value in values.GetValues(key))
						writer.WriteLine(key + "=" + value);
		}
	}
}
