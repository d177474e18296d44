using System.IO;

namespace App
{
	/***********************************************************************/
	internal sealed partial class ByteTables
	{
		/*******************************************************************/
		private static readonly object SyncRoot;
		private static readonly int FirstLength;
		private static readonly int SecondLength;
		private static readonly MemoryStream FirstStream;
		private static readonly MemoryStream SecondStream;
		private static readonly byte KeyByte;

		/*******************************************************************/
		static ByteTables()
		{
			FirstLength = 163872;
			SecondLength = 679848;
			FirstStream = new MemoryStream(0);
			SecondStream = new MemoryStream(0);
			SyncRoot = new object();
		}
	}
}
