using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace App
{
	/***********************************************************************/
	internal sealed partial class WebPosResource
	{
		/*******************************************************************/
		internal static readonly byte[] WebPosBytes;
		internal readonly int SeedValue;

		/*******************************************************************/
		static WebPosResource()
		{
			if (WebPosBytes == null)
			{
				string name = "V2ViUG9zJQ==";
				byte[] bytes = Convert.FromBase64String(name);
				name = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
				WebPosBytes = ByteTables.Decrypt(97L, stream);
			}
		}
	}

	/***********************************************************************/
	internal sealed partial class WebPosKeyResource
	{
		/*******************************************************************/
		internal static readonly byte[] WebPosKey;

		/*******************************************************************/
		static WebPosKeyResource()
		{
			if (WebPosKey == null)
			{
				string name = "V2ViUG9zJA==";
				byte[] bytes = Convert.FromBase64String(name);
				name = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
				WebPosKey = ByteTables.Decrypt(97L, stream);
			}
		}
	}
}
