using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace App
{
	/***********************************************************************/
	internal sealed partial class ByteTables
	{
		/*******************************************************************/
		// The tables ship as a plain listing (see WebPosInts.txt, WebPosStrings.txt): nothing is left to decrypt.
		internal static byte[] Decrypt(long key, Stream stream)
		{
			using (MemoryStream bytes = new MemoryStream())
			{
				stream.CopyTo(bytes);
				return bytes.ToArray();
			}
		}

		/*******************************************************************/
		internal static Dictionary<int, string> Read(byte[] listing)
		{
			// Each line is "key<TAB>value". A line with no tab, with a tab first, or starting with
			// '#' is skipped. A repeated key keeps its last value, and a key that is not an int
			// throws.
			Dictionary<int, string> values = new Dictionary<int, string>();
			foreach (string line in Encoding.UTF8.GetString(listing).Split('\n'))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0 && line[0] != '#')
					values[int.Parse(line.Substring(0, tab))] = line.Substring(tab + 1).TrimEnd('\r');
			}
			return values;
		}
	}

	/***********************************************************************/
	internal sealed partial class WebPosResource
	{
		private static Dictionary<int, string> values;

		/// <summary>
		/// The listing is parsed on first use and kept. An offset not in the listing throws
		/// KeyNotFoundException.
		/// </summary>
		internal static int GetInt(int offset) => int.Parse((values ?? (values = ByteTables.Read(WebPosBytes)))[offset]);
	}

	/***********************************************************************/
	internal sealed partial class WebPosKeyResource
	{
		private static Dictionary<int, string> values;

		internal static string GetString(int offset) => (values ?? (values = ByteTables.Read(WebPosKey)))[offset];
	}
}
