/*
 * Stores string settings in a dictionary and reads and writes them as key=value text lines. Load
 * merges lines into the existing entries, with later duplicates winning. Save writes every entry
 * with backslash, newline, carriage return and = escaped, so Load can split and restore them. The
 * typed GetProperty overloads parse the stored text on each call and fall back to the default when
 * the key is missing or its value is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace RecordingAnalyzer.Core
{
	public class Properties : IEnumerable<KeyValuePair<String, String>>
	{
		private readonly Dictionary<String, String> _dict = new Dictionary<String, String>();

		public Properties()
		{
			// nothing to do
		}

		public void Clear()
		{
			_dict.Clear();
		}

		public void PutProperty(String key, String value)
		{
			_dict[key] = value;
		}

		public String GetProperty(String key, String defaultValue)
		{
			if (_dict.ContainsKey(key))
			{
				return _dict[key];
			}
			else
			{
				return defaultValue;
			}
		}
		/// <summary>
		/// This and the following overloads return the default for a missing or empty value; other
		/// text is parsed with the current culture and throws FormatException or OverflowException
		/// when it does not fit, e.g. "12" gives 12 but "abc" throws.
		/// </summary>
		public int GetProperty(String key, int defaultValue)
		{
			if (_dict.ContainsKey(key) && !String.IsNullOrEmpty(_dict[key]))
			{
				return int.Parse(_dict[key]);
			}
			else
			{
				return defaultValue;
			}
		}
		public uint GetProperty(String key, uint defaultValue)
		{
			if (_dict.ContainsKey(key) && !String.IsNullOrEmpty(_dict[key]))
			{
				return uint.Parse(_dict[key]);
			}
			else
			{
				return defaultValue;
			}
		}
		public double GetProperty(String key, double defaultValue)
		{
			if (_dict.ContainsKey(key) && !String.IsNullOrEmpty(_dict[key]))
			{
				return double.Parse(_dict[key]);
			}
			else
			{
				return defaultValue;
			}
		}
		public bool GetProperty(String key, bool defaultValue)
		{
			if (_dict.ContainsKey(key) && !String.IsNullOrEmpty(_dict[key]))
			{
				return bool.Parse(_dict[key]);
			}
			else
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Returns null for a missing key; the null literal selects the string overload.
		/// </summary>
		public String GetProperty(String key)
		{
			return this.GetProperty(key, null);
		}

		public void Load(String filename)
		{
			using (StreamReader reader = new StreamReader(filename))
			{
				Load(reader);
			}
		}

		public void Save(String filename)
		{
			using (StreamWriter writer = new StreamWriter(filename))
			{
				this.Save(writer);
			}
		}

		/// <summary>
		/// Lines are trimmed on the left first, so indented # lines are comments too. Lines without
		/// an unescaped = are ignored, and key and value are trimmed, so outer spaces are lost.
		/// </summary>
		public void Load(StreamReader streamReader)
		{
			String line;

			while ((line = streamReader.ReadLine()) != null)
			{
				line = line.TrimStart();
				if (line.Length == 0 || line[0] == '#')
				{
					continue;
				}

				// Finds the first = outside a backslash escape pair. Example: a\=b=c splits at
				// the second =, giving key a=b and value c, while a\\=b splits at the first =,
				// giving key a\ and value b.
				Match match = Regex.Match(line, @"(?<=^(?:[^\\]|\\.)*)=");
				if (match.Success)
				{
					int index = match.Index;

					String key = UnescapeString(line.Substring(0, index).Trim());
					String value = UnescapeString(line.Substring(index + 1).Trim());
					_dict[key] = value;
				}
			}
		}

		public void Save(StreamWriter streamWriter)
		{
			// Entries follow this comment line in dictionary enumeration order, which is not
			// guaranteed to be sorted.
			streamWriter.WriteLine("# Auto-generated on " + System.DateTime.Now);

			foreach (String key in _dict.Keys)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(EscapeString(key));
				sb.Append("=");
				// A null value escapes to null and appends nothing, so it is saved as key= and
				// loads back as an empty string.
				sb.Append(EscapeString(_dict[key]));
				streamWriter.WriteLine(sb.ToString());
			}
		}

		public IEnumerator<KeyValuePair<String, String>> GetEnumerator()
		{
			return _dict.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _dict.GetEnumerator();
		}

		public override String ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(this.GetType().FullName);
			sb.Append('@');
			sb.Append(this.GetHashCode ().ToString("X8"));
			sb.Append("[");

			bool first = true;
			foreach (String key in _dict.Keys)
			{
				if (first)
				{
					first = false;
				}
				else
				{
					sb.Append(", ");
				}

				sb.Append(key);
				sb.Append("=");
				sb.Append(_dict[key]);
			}

			sb.Append("]");
			return sb.ToString();
		}

		private static String EscapeString(String str)
		{
			if (str == null)
			{
				return null;
			}

			StringBuilder sb = new StringBuilder();
			foreach (char c in str.ToCharArray())
			{
				switch (c)
				{
				case '\\':
					{
						sb.Append("\\\\");
						continue;
					}
				case '\n':
					{
						sb.Append("\\n");
						continue;
					}
				case '\r':
					{
						sb.Append("\\r");
						continue;
					}
				case '=':
					{
						sb.Append("\\=");
						continue;
					}
				}

				sb.Append(c);
			}

			return sb.ToString();
		}

		private static String UnescapeString(String str)
		{
			if (str == null)
			{
				return null;
			}

			StringBuilder sb = new StringBuilder();
			bool escaped = false;
			foreach (char c in str.ToCharArray())
			{
				if (escaped)
				{
					escaped = false;

					switch (c)
					{
					case '\\':
						{
							sb.Append('\\');
							continue;
						}
					case 'n':
						{
							sb.Append('\n');
							continue;
						}
					case 'r':
						{
							sb.Append('\r');
							continue;
						}
					case '=':
						{
							sb.Append('=');
							continue;
						}
					// An unknown escape keeps only the character after the backslash, so \t
					// becomes t; a trailing lone backslash is dropped.
					default:
						{
							sb.Append(c);
							continue;
						}
					}
				}

				if (c == '\\')
				{
					escaped = true;
				}
				else
				{
					sb.Append(c);
				}
			}

			return sb.ToString();
		}
	}
}
